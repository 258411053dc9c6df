#!/usr/bin/env bash
# Starts RankTracker: installs what is missing, builds if not built, starts the stand-in for the
# search engines' sites (stubs/SearchEngines) and runs the program with Mono. The program reaches
# the stand-in only through http_proxy/https_proxy.
set -uo pipefail
cd "$(dirname "$0")/.."

# --- Debian packages ---
packages="mono-complete xvfb libsqlite3-0 python3 openssl gcc libc6-dev libfreetype-dev fonts-droid-fallback"
missing=""
for p in $packages; do dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"; done
if [ -n "$missing" ]; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $missing || exit 1
fi

# --- build ---
bin=002_RankTrackerUi/bin/Debug/net48
[ -f "$bin/RankTracker.exe" ] || dotnet build RankTracker.slnx -nologo -v q -clp:ErrorsOnly || exit 1

# --- the search engines' stand-in: a local certificate authority for https, then the proxy ---
# One stand-in serves the machine on its port, so its authority is kept per port, not per HOME;
# each HOME that runs the program registers it for Mono.
port="${SEARCH_ENGINES_PORT:-3128}"
state="/tmp/search-engines-stand-in-$port"
mkdir -p "$state"
if [ ! -f "$state/ca.crt" ]; then
  rm -rf "$state/hosts"
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=Search engines stand-in CA" \
    -keyout "$state/ca.key" -out "$state/ca.crt" 2>/dev/null || exit 1
fi
cert-sync --quiet --user "$state/ca.crt" || exit 1
listening() { (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; }
if ! listening; then
  setsid python3 stubs/SearchEngines/server.py --port "$port" --ca-dir "$state" \
    </dev/null >"$state/server.log" 2>&1 &
  for _ in $(seq 50); do listening && break; sleep 0.1; done
  listening || { echo "the search engines' stand-in did not start, see $state/server.log"; exit 1; }
fi

# --- the program ---
export http_proxy="http://127.0.0.1:$port" https_proxy="http://127.0.0.1:$port"
export no_proxy="localhost,127.0.0.1"
export MONO_IOMAP=all
cd "$bin" || exit 1
if [ -n "${DISPLAY:-}" ]; then
  exec mono RankTracker.exe "$@"
else
  exec xvfb-run -a mono RankTracker.exe "$@"
fi
