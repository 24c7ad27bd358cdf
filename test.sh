#!/bin/bash
# Builds every project and runs the tests under Mono (windows under Xvfb).
set -e
cd "$(dirname "$0")"
dotnet build Demo.sln -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
set +e
# Mono's default (hybrid) thread suspension aborts when the renderer suspends its window thread.
export MONO_THREADS_SUSPEND=preemptive
xvfb-run -a mono "$runner" tests/bin/Tests.dll -noshadow | tee /tmp/xunit.out
status=${PIPESTATUS[0]}
awk '/Tests  Total:/ { gsub(",", ""); print $3 - $5 - $7 - $9 " passed, " $5 + $7 " failed" }' /tmp/xunit.out
exit $status
