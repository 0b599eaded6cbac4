#!/usr/bin/env bash
# Starts Sneak Vault with what it needs from stubs/: the search engine stand-in on 127.0.0.1, with
# the program's search address pointed at it, then the program under Mono (in Xvfb when no display
# is set). Arguments are handed to the program, e.g. a .sneak file. Build first (see README).
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
port="${SEARCH_PORT:-8089}"
bin="$root/SneakVault/bin/Debug/net48"
mono "$root/stubs/SearchEngine/bin/Debug/net48/SearchEngine.exe" "$port" &
engine=$!
trap 'kill $engine 2>/dev/null' EXIT
sed -i "s|key=\"GoogleSearchAddress\" value=\"[^\"]*\"|key=\"GoogleSearchAddress\" value=\"http://127.0.0.1:$port/search\"|" "$bin/SneakVault.exe.config"
export MONO_IOMAP=all
# Mono's X input method code can crash when a second thread opens a window, as the live update
# message does; typing works without it.
export MONO_WINFORMS_XIM_STYLE=disabled
if [ -n "${DISPLAY:-}" ]; then
    mono "$bin/SneakVault.exe" "$@"
else
    xvfb-run -a mono "$bin/SneakVault.exe" "$@"
fi
