#!/bin/bash
# Stand-in for the device's screen: an X screen of the device's size (SCREEN, 240x320 by default;
# 320x240 landscape, 240x240 square) on display DEVICE (:7), Xvfb, or Xephyr's window where a
# desktop's DISPLAY is set, with openbox drawing no title bars; then the game under Mono from its
# output folder, where it keeps scatto.ini, with the device's Tahoma (stubs/fonts.conf). A second
# start on a running screen starts only the game.
set -e
cd "$(dirname "$0")/.."
SCREEN=${SCREEN:-240x320}
DEVICE=${DEVICE:-:7}
dotnet build src/Scatto.csproj -nologo -v q -clp:ErrorsOnly
if [ ! -e /tmp/.X11-unix/X${DEVICE#:} ]; then
	if [ -n "$DISPLAY" ] && command -v Xephyr >/dev/null; then
		Xephyr $DEVICE -screen $SCREEN &
	else
		Xvfb $DEVICE -screen 0 ${SCREEN}x24 &
	fi
	server=$!
	trap 'kill $server' EXIT
	while [ ! -e /tmp/.X11-unix/X${DEVICE#:} ]; do sleep 0.1; done
	ready=$(mktemp -u)
	DISPLAY=$DEVICE openbox --config-file "$PWD/stubs/openbox.xml" --startup "touch $ready" &
	while [ ! -e $ready ]; do sleep 0.1; done
	rm $ready
fi
export FONTCONFIG_FILE="$PWD/stubs/fonts.conf"
cd src/bin/Debug/net48
# MONO_XSYNC hands each drawing to the X server at once, as the device's screen shows it: the
# splash is drawn just before the UI thread sleeps for a second.
DISPLAY=$DEVICE MONO_XSYNC=1 mono Scatto.exe
