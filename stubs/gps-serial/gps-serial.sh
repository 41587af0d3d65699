#!/bin/sh
# Stand-in for a serial NMEA GPS receiver: makes PORT a pseudo-terminal (socat) and, once a
# program opens it, sends it the lines of NMEAFILE, one a second; after the last one it goes on
# sending a GGA sentence without a fix each second, as a receiver that has lost its fix does. Name
# PORT as ComPort in GPS.Serial.config and start the program with LD_PRELOAD=<path of
# libptyshim.so> (built from ptyshim.c beside this file).
#   gps-serial.sh PORT NMEAFILE
if [ "$1" = --send ]; then
	while IFS= read -r line; do
		sleep 1
		printf '%s\r\n' "$line" || exit 0
	done < "$2"
	while sleep 1; do
		printf '%s\r\n' '$GPGGA,,,,,,0,00,,,M,,M,,*66' || exit 0
	done
fi
[ $# -eq 2 ] || { echo "usage: $0 PORT NMEAFILE" >&2; exit 2; }
exec socat pty,raw,echo=0,wait-slave,link="$1" EXEC:"$0 --send $2"
