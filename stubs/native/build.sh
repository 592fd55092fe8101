#!/bin/sh
# Builds the stand-ins of the native libraries (unitybridge, djianalytics) into lib<name>.so in $1 (default stubs/native/out),
# with the robot's state (robot-state.txt) that the unitybridge stand-in reads beside itself.
set -e
here=$(cd "$(dirname "$0")" && pwd)
out=${1:-$here/out}
mkdir -p "$out"
for name in unitybridge djianalytics
do
    gcc -shared -fPIC -O2 -Wall -Wextra -pthread -o "$out/lib$name.so" "$here/$name.c" -ldl
done
cp "$here/robot-state.txt" "$out/"
