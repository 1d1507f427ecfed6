#!/usr/bin/env bash
# Starts DrateVex on this machine with the stand-ins from stubs/: the warehouse server stand-in
# on 127.0.0.1:5171 (or $DRATEVEX_URL), the device plug-ins in the device folder, and the app's
# URL setting pointed at the server. Needs a display (e.g. xvfb-run -a ./start.sh).
set -e
cd "$(dirname "$0")"
dotnet build DrateVex.sln -nologo -v q
bin=bin/Debug/net48
mkdir -p /FlashDisk/DrateVex/_dll /temp
cp stubs/Handheld/$bin/Handheld.dev.dll BarcodeScanner/$bin/BarcodeScanner.dev.dll \
   BarcodeScanner/$bin/Calib.dll BarcodeScanner/$bin/libcoredll.so /FlashDisk/DrateVex/_dll/
url=${DRATEVEX_URL:-http://127.0.0.1:5171/}
reg=~/.mono/registry/CurrentUser/software/asp/dratevex
mkdir -p "$reg"
printf '<values>\n<value name="URL"\ntype="string">%s</value>\n</values>\n' "$url" > "$reg/values.xml"
mkdir -p /tmp/dratevex-server
mono stubs/Server/$bin/DrateVexServer.exe "$url" /tmp/dratevex-server &
server=$!
trap 'kill $server' EXIT
export MONO_IOMAP=all MONO_PATH=/FlashDisk/DrateVex/_dll LD_LIBRARY_PATH=/FlashDisk/DrateVex/_dll
mono DrateVex/$bin/DrateVex.exe
