#!/usr/bin/env bash
# Builds the solution and runs the tests under Mono, with a virtual X display for the windows.
# Mono's test host now and then crashes while it exits, after every test has reported ("Test Run
# Aborted"); such a run is repeated once. The tests get a user data folder of their own
# (XDG_DATA_HOME, where Mono puts LocalApplicationData), so the user's Settings.xml stays as it is.
cd "$(dirname "$0")" || exit 1
log=$(mktemp)
data=$(mktemp -d)
for try in 1 2; do
  xvfb-run -a env MONO_IOMAP=all XDG_DATA_HOME="$data" dotnet test "$@" 2>&1 | tee "$log"
  status=${PIPESTATUS[0]}
  [ "$status" -ne 0 ] && grep -q "^Test Run Aborted" "$log" && [ "$try" -eq 1 ] && continue
  break
done
rm -rf "$log" "$data" tests/mono_crash.*.json
exit "$status"
