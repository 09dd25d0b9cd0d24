#!/usr/bin/env bash
# Builds the native helper, the program and its tests, then runs every test.
set -euo pipefail
cd "$(dirname "$0")"
make -C native all test
dotnet build tests -nologo
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/bin/Debug/net48/WindowPositionRestore.Tests.dll
