#!/bin/bash
# Builds every part into out/ and runs all tests under Mono inside Xvfb.
set -e
cd "$(dirname "$0")/.."
dotnet build solvoDor.slnx -nologo -v q
dotnet build tests/solvoDor.Tests.csproj -nologo -v q
runner=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48)/xunit.console.exe
export MONO_IOMAP=all
set +e

# Runs the runner on a display from Display up into Output (a file, not a pipe: a service a
# test started may outlive the run holding the pipe open), each test shown with its time. A run
# is ended after an hour: Mono's crash report can hang after a native crash. The tests run in the
# runner's own application domain (their config holds only binding redirects, which Mono does not
# need): Mono's unload of a test domain could livelock on its timer thread after the last test.
run() {
	output=$1 display=$2
	shift 2
	timeout -k 10 60m xvfb-run -a -n $display mono "$runner" tests/bin/solvoDor.Tests.dll -noshadow -noappdomain -parallel none -verbose "$@" > $output 2>&1
}

if [ $# -gt 0 ]; then
	outputs=/tmp/xunit.out
	run /tmp/xunit.out 99 "$@" &
	runs=$!
else
	# The tests without the GUI mostly wait for the service's scheduler: they run beside the
	# GUI's, with a registry of their own (the service's start moves old registry settings).
	only= rest=
	for class in ServiceTests ScanTests ScanControlTests ReportTests FileScanTests DatabaseUpgradeTests ConfigurationManagerTests DatabaseTests; do
		only="$only -class solvoDor.Tests.$class"
		rest="$rest -noclass solvoDor.Tests.$class"
	done
	rm -rf /tmp/xunit.registry && mkdir /tmp/xunit.registry
	outputs="/tmp/xunit.out /tmp/xunit.service.out"
	run /tmp/xunit.out 99 $rest &
	runs=$!
	MONO_REGISTRY_PATH=/tmp/xunit.registry run /tmp/xunit.service.out 90 $only &
	runs="$runs $!"
fi
sleep 1
tail -n +1 -f $outputs &
shown=$!
rc=0
for r in $runs; do
	wait $r || rc=1
done
sleep 1
kill $shown
awk '/Total: [0-9]+/ { gsub(",", ""); for (i = 1; i <= NF; i++) { if ($i == "Total:") t += $(i+1); if ($i == "Failed:") f += $(i+1); if ($i == "Errors:") f += $(i+1) } } END { print t - f " passed, " f " failed" }' $outputs
exit $rc
