#!/usr/bin/env bash
# Builds the whole solution and runs the test exe under Wine (Xvfb gives the forms a screen).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build ZalbeVel.sln -c Release -nologo -v:q
rid=win-x64; [ "$(uname -m)" = aarch64 ] && rid=win-arm64
exe=tests/ZalbeVel.Tests/bin/Release/net10.0-windows/$rid/ZalbeVel.Tests.exe
export WINEDEBUG=-all WINEPREFIX="${WINEPREFIX:-$HOME/.wine-zalbevel}"
[ -d "$WINEPREFIX" ] || { wineboot --init >/dev/null 2>&1 || true; wineserver -w || true; }
xvfb-run -a wine "$exe" "$@"
