#!/bin/sh
# Starts RemoteCalendar under Mono, in the working folder, as the device would: lays the device's
# files where Mono resolves the paths the code names, then runs the program with the given arguments
# (none, "Sync" or "Upload <item id>"). Needs an X display of a device screen size (README.md).
here=$(cd "$(dirname "$0")" && pwd)
# System.IO paths such as \Windows\X map to /Windows/X; the sync's saved ID list lives there.
export MONO_IOMAP=all
mkdir -p /Windows
cp "$here/src/Device/RemoteCalendar.htm" /Windows/
# new Bitmap("\Windows\rc_p_02.png") opens that literal name in the working folder.
for f in "$here"/src/Device/*.png; do cp "$f" "\\Windows\\$(basename "$f")"; done
exec mono "$here/src/bin/Debug/net48/RemoteCalendar.exe" "$@"
