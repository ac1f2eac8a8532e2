#!/usr/bin/env bash
# Builds the solution and runs the tests under Mono, with a virtual X display for the windows.
cd "$(dirname "$0")" && exec xvfb-run -a env MONO_IOMAP=all dotnet test "$@"
