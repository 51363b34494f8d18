#!/bin/bash
# Builds both programs and tests them: RemovePreviousVersions as a console program, Uninstall on an
# Xvfb display of its own, its dialogs answered with xdotool as a person would.
cd "$(dirname "$0")/.." || exit 1
dotnet build -nologo -v q RemovePreviousVersions && dotnet build -nologo -v q Uninstall || exit 1
remove=RemovePreviousVersions/bin/Debug/net48/RemovePreviousVersions.exe
uninstall=Uninstall/bin/Debug/net48/Uninstall.exe
stubs=$PWD/stubs out=$(mktemp) passed=0 failed=0
exec 3< <(exec Xvfb -displayfd 1 -nolisten tcp 2>/dev/null); xvfb=$!
trap 'kill $xvfb; rm -f "$out"' EXIT
read -r -t 20 -u 3 display && export DISPLAY=:$display

# Prints the id of the first window whose title matches $1, waiting 20 s at the most.
window() {
  for _ in $(seq 40); do xdotool search --name "$1" 2>/dev/null | head -1 | grep . && return; sleep 0.5; done
  return 1
}

test_remove_runs_msiexec() {
  PATH=$stubs:$PATH timeout 60 mono $remove >"$out" 2>&1 && grep -q '^Checking for and uninstalling' "$out" &&
    grep -qF 'MsiExec /x{91DE2AC0-F576-4BAC-B640-DD36567385ED} /passive' "$out"
}
test_remove_without_msiexec() {
  timeout 60 mono $remove >"$out" 2>&1; grep -q 'Unable to uninstall previous' "$out"
}
test_uninstall_ok() {
  PATH=$stubs:$PATH timeout 60 mono $uninstall >"$out" 2>&1 & pid=$!
  id=$(window '^Uninstall ') && xdotool key --window "$id" Return && id=$(window '^Successfully Uninstalled$') &&
    grep -qF 'MsiExec /x{2FADA641-50FA-4ED6-8513-1734900F0581} /passive' "$out" &&
    xdotool key --window "$id" Return && wait $pid
}
test_uninstall_cancel() {
  PATH=$stubs:$PATH timeout 60 mono $uninstall >"$out" 2>&1 & pid=$!
  id=$(window '^Uninstall ') && xdotool key --window "$id" Escape && wait $pid && ! grep -q MsiExec "$out"
}
test_uninstall_without_msiexec() {
  timeout 60 mono $uninstall >"$out" 2>&1 & pid=$!
  id=$(window '^Uninstall ') && xdotool key --window "$id" Return && window '^Failed to Uninstall$' >/dev/null
}
test_uninstall_msiexec_fails() {
  MSIEXEC_EXIT=1605 PATH=$stubs:$PATH timeout 60 mono $uninstall >"$out" 2>&1 & pid=$!
  id=$(window '^Uninstall ') && xdotool key --window "$id" Return && window '^Failed to Uninstall$' >/dev/null
}

for t in remove_runs_msiexec remove_without_msiexec uninstall_ok uninstall_cancel uninstall_without_msiexec \
  uninstall_msiexec_fails; do
  pid=
  if test_$t; then passed=$((passed + 1)); echo "ok   $t"; else failed=$((failed + 1)); echo "FAIL $t"; cat "$out"; echo; fi
  [ -z "$pid" ] || { kill $pid 2>/dev/null; wait $pid 2>/dev/null; }
done
echo "$passed passed, $failed failed"
[ $failed -eq 0 ]
