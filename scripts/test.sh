#!/usr/bin/env bash
# Installs what is missing, builds everything and runs all tests.
# Ends with one line "N passed, N failed"; exits non-zero when a test fails.
set -uo pipefail
cd "$(dirname "$0")/.."

# --- Debian packages ---
packages="mono-complete xvfb libsqlite3-0 mariadb-server"
packages="$packages gcc libc6-dev libfreetype-dev" # gcc builds stubs/WinApi
missing=""
for p in $packages; do dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"; done
if [ -n "$missing" ]; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $missing || exit 1
fi

# --- services the tests need ---
# MariaDB for the MySQL tests: a throw-away server on 127.0.0.1 (first free port from 3307) with
# the database ranktracker_test and the account ranktracker; the tests read RANKTRACKER_TEST_MYSQL.
mysql_dir=$(mktemp -d)
mysql_port=3307
while (exec 3<>"/dev/tcp/127.0.0.1/$mysql_port") 2>/dev/null; do mysql_port=$((mysql_port + 1)); done
mysql_stop() { [ -f "$mysql_dir/mysqld.pid" ] && kill "$(cat "$mysql_dir/mysqld.pid")" && sleep 2; rm -rf "$mysql_dir"; }
trap mysql_stop EXIT
mariadb-install-db --user="$(id -un)" --datadir="$mysql_dir/data" --auth-root-authentication-method=normal >"$mysql_dir/install.log" 2>&1 || { cat "$mysql_dir/install.log"; exit 1; }
/usr/sbin/mariadbd --no-defaults --user="$(id -un)" --datadir="$mysql_dir/data" --socket="$mysql_dir/mysqld.sock" \
  --pid-file="$mysql_dir/mysqld.pid" --bind-address=127.0.0.1 --port="$mysql_port" --log-error="$mysql_dir/error.log" &
for _ in $(seq 60); do mariadb-admin --no-defaults --socket="$mysql_dir/mysqld.sock" -u root ping >/dev/null 2>&1 && break; sleep 1; done
mariadb --no-defaults --socket="$mysql_dir/mysqld.sock" -u root -e "CREATE DATABASE ranktracker_test CHARACTER SET utf8mb4;
  CREATE USER 'ranktracker'@'127.0.0.1' IDENTIFIED BY 'ranktracker';
  GRANT ALL ON ranktracker_test.* TO 'ranktracker'@'127.0.0.1';" || { cat "$mysql_dir/error.log"; exit 1; }
export RANKTRACKER_TEST_MYSQL="Server=127.0.0.1;Port=$mysql_port;Database=ranktracker_test;Uid=ranktracker;Pwd=ranktracker"

# --- build ---
dotnet build RankTracker.slnx -nologo -v q -clp:ErrorsOnly || exit 1

# --- tests ---
export MONO_IOMAP=all
packages_dir=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages_dir/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
out=$(mktemp)
# one test class at a time: Mono's System.Web configuration and GDI+ are not safe across parallel test classes
xvfb-run -a mono "$runner" tests/bin/Debug/net48/RankTracker.Tests.dll -noshadow -parallel none 2>&1 | tee "$out"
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
