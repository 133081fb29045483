#!/usr/bin/env bash
# STAND-IN for a Windows 10 host with .NET Framework 4.8 (and 3.5): seeds Mono's own registry with the values the
# program reads where Windows keeps them (Windows version, .NET Framework releases), so its checks answer here as on
# such a host. Run it before starting the program under Mono (the README's start commands do). Idempotent.
set -euo pipefail
RAIZ="${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/software/microsoft"

clave() {   # clave <carpeta> <valores xml...>
    mkdir -p "$RAIZ/$1"
    { echo "<values>"; shift; printf '%s\n' "$@"; echo "</values>"; } > "$RAIZ/$1/values.xml"
}

clave "windows nt/currentversion" \
    '<value name="CurrentMajorVersionNumber" type="int">10</value>' \
    '<value name="CurrentMinorVersionNumber" type="int">0</value>' \
    '<value name="CurrentBuildNumber" type="string">19045</value>' \
    '<value name="CurrentVersion" type="string">6.3</value>' \
    '<value name="ProductName" type="string">Windows 10 Pro</value>'
clave "net framework setup/ndp/v4/full" \
    '<value name="Install" type="int">1</value>' \
    '<value name="Release" type="int">528040</value>' \
    '<value name="Version" type="string">4.8.04084</value>'
clave "net framework setup/ndp/v3.5" \
    '<value name="Install" type="int">1</value>' \
    '<value name="Version" type="string">3.5.30729.4926</value>'
