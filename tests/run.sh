#!/usr/bin/env bash
# Builds the whole solution and runs the test exe under Wine (Xvfb gives the forms a screen).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build ZalbeVel.sln -c Release -nologo -v:q
rid=win-x64; [ "$(uname -m)" = aarch64 ] && rid=win-arm64
exe=tests/ZalbeVel.Tests/bin/Release/net10.0-windows/$rid/ZalbeVel.Tests.exe
export WINEDEBUG=-all WINEPREFIX="${WINEPREFIX:-$HOME/.wine-zalbevel}"
if [ ! -d "$WINEPREFIX" ]; then
  wineboot --init >/dev/null 2>&1 || true; wineserver -w || true
  # GDI+ under Wine finds the host's fonts only by their own names: map the Windows UI fonts the forms use.
  for f in "Microsoft Sans Serif" "Tahoma"; do
    wine reg add 'HKCU\Software\Wine\Fonts\Replacements' /v "$f" /d "Liberation Sans" /f >/dev/null 2>&1 || true
  done
  wineserver -w || true
fi
xvfb-run -a wine "$exe" "$@"
