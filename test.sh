#!/usr/bin/env bash
# Builds the program and its tests, runs them under Mono and Xvfb, and prints "N passed, N failed".
set -eu
cd "$(dirname "$0")"
dotnet build tests -nologo -v q
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48)/xunit.console.exe
set +e
# A window manager activates the windows, as on a desktop.
xvfb-run -a -s "-screen 0 1280x1024x24" sh -c "matchbox-window-manager -use_titlebar no & sleep 1;
  mono '$runner' tests/bin/Debug/net48/ZENLEREX.Client.Tests.dll -noshadow -parallel none" | tee test.log
rc=${PIPESTATUS[0]}
set -e
total=$(grep -o 'Total: [0-9]*' test.log | tail -1 | grep -o '[0-9]*')
failed=$(grep -o 'Failed: [0-9]*' test.log | tail -1 | grep -o '[0-9]*')
errors=$(grep -o 'Errors: [0-9]*' test.log | tail -1 | grep -o '[0-9]*')
echo "$(( ${total:-0} - ${failed:-0} )) passed, $(( ${failed:-0} + ${errors:-0} )) failed"
rm -f test.log
exit $rc
