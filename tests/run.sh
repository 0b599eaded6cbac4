#!/usr/bin/env bash
# Builds everything, then runs all tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build SneakVault.sln -nologo -v q
export MONO_IOMAP=all
# Mono's X input method code can crash when a second thread opens a window, as the live update
# message does; typing works without it.
export MONO_WINFORMS_XIM_STYLE=disabled
bin=tests/SneakVault.Tests/bin/Debug/net48
log=$(mktemp)
xvfb-run -a mono "$bin/xunit.console.exe" "$bin/SneakVault.Tests.dll" -noappdomain -parallel none | tee "$log"
# The summary again as "N passed, N failed".
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" |
    awk '{ print "tests: " $1 - $2 - $3 - $4 " passed, " $2 + $3 " failed, " $4 " skipped" }'
