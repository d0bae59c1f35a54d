#!/bin/bash
# Builds every project and runs the tests under Mono with an X display (see README.md), one test at a
# time: WinForms controls made on several threads at once can crash Mono.
set -e
cd "$(dirname "$0")"
dotnet build FilerStudio.slnx -nologo -v q
cd tests/bin/Debug
MONO_IOMAP=all xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe Tests.dll -parallel none "$@"
