#!/bin/sh
# Builds every project of the solution and runs the xunit tests under Mono (forms need a display: xvfb-run).
# Prints the totals as a last line "N passed, N failed"; exits non-zero when a test fails or none ran.
set -e
cd "$(dirname "$0")"
dotnet build IMTalk.sln -nologo -v q -clp:ErrorsOnly
export MONO_IOMAP=all
# A home of their own, so that no earlier run's settings (Mono keeps its file dialog's last folder there) matter.
rm -rf out/home
mkdir -p out/home
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
set +e
HOME="$PWD/out/home" xvfb-run -a -s "-screen 0 1280x1024x24" mono --debug "$runner" tests/IMTalk.Tests/bin/Debug/IMTalk.Tests.dll -noshadow -xml out/tests.xml "$@"
rc=$?
set -e
python3 - <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    a = ET.parse("out/tests.xml").getroot().find("assembly")
    total, failed, skipped = int(a.get("total")), int(a.get("failed")) + int(a.get("errors")), int(a.get("skipped"))
except Exception:
    total, failed, skipped = 0, 0, 0
print(f"{total - failed - skipped} passed, {failed} failed")
sys.exit(1 if failed or total == 0 else 0)
PY
[ $rc -eq 0 ]
