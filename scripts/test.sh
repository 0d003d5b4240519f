#!/bin/bash
# Builds every part into out/ and runs all tests under Mono inside Xvfb.
set -e
cd "$(dirname "$0")/.."
dotnet build solvoDor.slnx -nologo -v q
dotnet build tests/solvoDor.Tests.csproj -nologo -v q
runner=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48)/xunit.console.exe
export MONO_IOMAP=all
set +e
# Into a file, not a pipe: a service a test started may outlive the run holding the pipe open.
xvfb-run -a mono "$runner" tests/bin/solvoDor.Tests.dll -noshadow -parallel none "$@" > /tmp/xunit.out 2>&1
rc=$?
cat /tmp/xunit.out
awk '/Total: [0-9]+/ { gsub(",", ""); for (i = 1; i <= NF; i++) { if ($i == "Total:") t += $(i+1); if ($i == "Failed:") f += $(i+1); if ($i == "Errors:") f += $(i+1) } } END { print t - f " passed, " f " failed" }' /tmp/xunit.out
exit $rc
