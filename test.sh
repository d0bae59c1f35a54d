#!/bin/bash
# Builds every project and runs the tests under Mono with an X display (see README.md), one test at a
# time: WinForms controls made on several threads at once can crash Mono. LANG as in README's start
# command, so Encoding.Default is US-ASCII as in the running program.
set -e
cd "$(dirname "$0")"
dotnet build FilerStudio.slnx -nologo -v q
cd tests/bin/Debug
LANG=ja_JP.UTF-8 MONO_IOMAP=all xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe Tests.dll -parallel none "$@"
