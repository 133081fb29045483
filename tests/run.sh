#!/usr/bin/env bash
# Compila el programa y las pruebas y las pasa con el ejecutor de xunit bajo Mono y Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
bash stubs/registro-windows.sh
dotnet build tests/Instalador.Tests/Instalador.Tests.csproj -nologo -v q
RUNNER=$(find ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48 -name xunit.console.exe | head -1)
export MONO_IOMAP=all
xvfb-run -a mono "$RUNNER" tests/Instalador.Tests/bin/Debug/net48/Instalador.Tests.dll \
    -noshadow -parallel none -xml tests/Instalador.Tests/bin/resultados.xml "$@"
