#!/bin/sh
# Stand-in for the Visual Studio 2010 installer, not Visual Studio itself: lays out DIR with
# Common7/IDE/devenv.com (the stand-in beside this script) and records DIR/ as ProductDir
# of HKLM\SOFTWARE\Microsoft\VisualStudio\10.0\Setup\VS in Mono's registry.
# Usage: MONO_REGISTRY_PATH=... stubs/vs2010.sh DIR
set -e
mkdir -p "$1/Common7/IDE"
dir=$(cd "$1" && pwd)/
cp -p "$(dirname "$0")/devenv.com" "${dir}Common7/IDE/devenv.com"
key="${MONO_REGISTRY_PATH:?set MONO_REGISTRY_PATH}/LocalMachine/software/microsoft/visualstudio/10.0/setup/vs"
mkdir -p "$key"
echo "<values><value name=\"ProductDir\" type=\"string\">$dir</value></values>" > "$key/values.xml"
