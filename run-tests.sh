#!/bin/bash
# Builds the library, the stand-ins and the tests, and runs all tests under Mono with an X display,
# the serial line stand-in preloaded (so that Mono opens the pty of a tester stand-in).
set -euo pipefail
cd "$(dirname "$0")"
export LANG=en_GB.ISO-8859-1 MONO_IOMAP=all
gcc -shared -fPIC -o stubs/serialline/serialline.so stubs/serialline/serialline.c -ldl
LD_PRELOAD="$PWD/stubs/serialline/serialline.so" xvfb-run -a dotnet test tests/Selvivo.Instruments.Tests.csproj "$@"
