#!/usr/bin/env bash
# Builds both generators and the SQL Server stand-in, runs all the tests and prints
# "N passed, N failed". Needs the .NET 10 SDK, mono-devel, libmono-system-windows-forms4.0-cil
# and xvfb (see README.md).
set -uo pipefail
cd "$(dirname "$0")/.."

dotnet tool restore || exit 1
dotnet build tests/CodeGeneratorTests || exit 1
dotnet build tests/WinFormsTests || exit 1

dotnet test tests/CodeGeneratorTests --no-build 2>&1 | tee /tmp/codegenerator-tests.log
console=${PIPESTATUS[0]}

packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
MONO_IOMAP=all xvfb-run -a mono "$runner" tests/WinFormsTests/bin/Debug/net48/WinFormsTests.dll -noshadow 2>&1 | tee /tmp/winforms-tests.log
winforms=${PIPESTATUS[0]}

passed=$(grep -oP 'Passed: +\K\d+' /tmp/codegenerator-tests.log | tail -1)
failed=$(grep -oP 'Failed: +\K\d+' /tmp/codegenerator-tests.log | tail -1)
read -r total wfailed werrors < <(grep -oP 'Total: \K\d+, Errors: \d+, Failed: \d+' /tmp/winforms-tests.log | tail -1 | tr -d ',' | awk '{print $1, $5, $3}')
passed=$(( ${passed:-0} + ${total:-0} - ${wfailed:-0} - ${werrors:-0} ))
failed=$(( ${failed:-0} + ${wfailed:-0} + ${werrors:-0} ))
echo "$passed passed, $failed failed"
[ "$console" -eq 0 ] && [ "$winforms" -eq 0 ] && [ "$failed" -eq 0 ]
