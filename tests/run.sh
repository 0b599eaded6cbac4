#!/usr/bin/env bash
# Builds everything, then runs all tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build SneakVault.sln -nologo -v q
export MONO_IOMAP=all
xvfb-run -a mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/SneakVault.Tests/bin/Debug/net48/SneakVault.Tests.dll -noshadow -parallel none
