#!/usr/bin/env bash
# Builds everything, then runs all tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build SneakVault.sln -nologo -v q
export MONO_IOMAP=all
bin=tests/SneakVault.Tests/bin/Debug/net48
xvfb-run -a mono "$bin/xunit.console.exe" "$bin/SneakVault.Tests.dll" -noappdomain -parallel none
