#!/usr/bin/env bash
# Installs what is missing, builds everything and runs all tests.
# Ends with one line "N passed, N failed"; exits non-zero when a test fails.
set -uo pipefail
cd "$(dirname "$0")/.."

# --- Debian packages ---
packages="mono-complete xvfb libsqlite3-0"
packages="$packages gcc libc6-dev" # gcc builds stubs/WinApi (issue 10)
missing=""
for p in $packages; do dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"; done
if [ -n "$missing" ]; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $missing || exit 1
fi

# --- services the tests need ---

# --- build ---
dotnet build RankTracker.slnx -nologo -v q -clp:ErrorsOnly || exit 1

# --- tests ---
export MONO_IOMAP=all
packages_dir=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages_dir/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
out=$(mktemp)
xvfb-run -a mono "$runner" tests/bin/Debug/net48/RankTracker.Tests.dll -noshadow 2>&1 | tee "$out"
code=${PIPESTATUS[0]}
summary=$(grep -E 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' "$out" | tail -n 1)
total=$(echo "$summary" | sed -E 's/.*Total: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
rm -f "$out"
if [ -z "$summary" ]; then echo "0 passed, 1 failed"; exit 1; fi
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ "$code" -eq 0 ] && [ "$failed" -eq 0 ] && [ "$errors" -eq 0 ]
