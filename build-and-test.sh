#!/usr/bin/env bash
# Builds the solution and runs the tests under Mono (Windows Forms tests need a display: xvfb-run).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build MetaExtractor.slnx -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
set +e
xvfb-run -a mono "$runner" tests/bin/Debug/net48/tests.dll -noshadow 2>&1 | tee /tmp/xunit-run.log
status=${PIPESTATUS[0]}
set -e
# One closing line in the plain "N passed, N failed" form.
awk '/Total: /{gsub(",","");for(i=1;i<=NF;i++){if($i=="Total:")t=$(i+1);if($i=="Errors:")e=$(i+1);if($i=="Failed:")f=$(i+1)}} END{if(t!="")print "tests: " t-f-e " passed, " f+e " failed"}' /tmp/xunit-run.log
exit $status
