#!/bin/bash
# Builds the game and its tests, then runs them under Mono on a private Xvfb screen of the
# device's size, from the tests' output folder (where the game keeps scatto.ini).
set -e
cd "$(dirname "$0")"
dotnet build Scatto.Tests.csproj -nologo -v q -clp:ErrorsOnly
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
cd bin/Debug/net48
xvfb-run -a -s "-screen 0 240x320x24" mono "${packages}xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" Scatto.Tests.dll -noshadow "$@"
