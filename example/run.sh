#!/bin/bash
# Runs the example program against a tester stand-in on a pseudo-terminal:
#   ./example/run.sh DRIVER JOB SCRIPT [ARGS...]
# e.g. ./example/run.sh Secutest download stubs/testers/secutest.txt
# Jobs without a tester (list, eul FILE, DRIVER parse|file|code ...) take no SCRIPT and run alone:
#   ./example/run.sh Secutest parse FILE
# Builds the example (with the library), the tester stand-in (stubs/Tester) and the serial line
# stand-in (stubs/serialline), starts socat with the tester stand-in playing SCRIPT on a new pty,
# runs `Example.exe DRIVER JOB PTY ARGS...` (topath: `Example.exe DRIVER topath ARGS... PTY`) under
# xvfb-run with the serial line stand-in preloaded, then stops socat. The bytes the driver sent are
# left in $RUN/received (printed on stderr). Output goes to $OUT (default /tmp/selvivo-example).
set -euo pipefail
cd "$(dirname "$0")/.."
DRIVER=$1
shift
OUT=${OUT:-/tmp/selvivo-example}
export LANG=en_GB.ISO-8859-1 MONO_IOMAP=all

mkdir -p "$OUT"
dotnet build example/Example.csproj -p:OutputPath="$OUT/bin/" -p:IntermediateOutputPath="$OUT/obj/" >"$OUT/build.log" &&
dotnet build stubs/Tester/Tester.csproj -p:OutputPath="$OUT/bin/" -p:IntermediateOutputPath="$OUT/obj-tester/" >>"$OUT/build.log" ||
{ cat "$OUT/build.log" >&2; exit 1; }
gcc -shared -fPIC -o "$OUT/serialline.so" stubs/serialline/serialline.c -ldl

case "$DRIVER ${1:-}" in
    "list "*|"eul "*|*" parse"|*" file"|*" code")
        exec xvfb-run -a mono "$OUT/bin/Example.exe" "$DRIVER" "$@";;
esac
JOB=$1 SCRIPT=$2
shift 2

RUN=$(mktemp -d)
socat pty,link="$RUN/tty",raw,echo=0 EXEC:"mono $OUT/bin/Tester.exe $SCRIPT $RUN/received" &
SOCAT=$!
trap 'kill $SOCAT 2>/dev/null; echo "tester stand-in received: $RUN/received" >&2' EXIT
while [ ! -e "$RUN/tty" ]; do sleep 0.1; done

if [ "$JOB" = topath ]; then set -- "$@" "$RUN/tty"; else set -- "$RUN/tty" "$@"; fi
xvfb-run -a env LD_PRELOAD="$OUT/serialline.so" mono "$OUT/bin/Example.exe" "$DRIVER" "$JOB" "$@"
