#!/bin/bash
# Builds the library, the stand-ins and the tests, and runs all tests under Mono with an X display.
set -euo pipefail
cd "$(dirname "$0")"
export LANG=en_US.ISO-8859-1 MONO_IOMAP=all
xvfb-run -a dotnet test tests/Selvivo.Instruments.Tests.csproj
