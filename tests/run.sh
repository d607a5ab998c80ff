#!/usr/bin/env bash
# Runs Program.exe as a user would, in a fresh copy of the build for each case,
# against the server stand-in on loopback under its own Xvfb, pressing OK on each box.
cd "$(dirname "$0")/.." && T=$(mktemp -d) && A=$T/app || exit 2
dotnet build src -o $T/build >/dev/null && mcs -out:stubs/chatclient/autoupdater.exe stubs/autoupdater.cs || exit 1
mkdir $T/bad && cp stubs/chatclient/version.txt $T/bad && echo text > $T/bad/autoupdater.exe && ln -s "$PWD/stubs/chatclient" $T
Xvfb :97 -nolisten tcp 2>/dev/null & python3 -m http.server 8765 --bind 127.0.0.1 --directory $T &>/dev/null &
trap 'kill $(jobs -p); rm -rf $T' EXIT
export DISPLAY=:97 pass=0 fail=0; sleep 2
shows() { local n=$(xdotool search --onlyvisible --name . getwindowname %@ 2>/dev/null); grep -q "$1" <<<"$n" && grep -qx OK <<<"$n"; }
fresh() { rm -rf $A && cp -r $T/build $A; }
run() { # against server folder $1; presses OK on each box named next; fails if one doesn't show or it doesn't end
  (cd $A && UPDATE_URL=http://127.0.0.1:8765/$1/ exec timeout 30 mono Program.exe >out.txt 2>&1) & local pid=$! ok=0
  for box in "${@:2}"; do
    for i in {1..100}; do shows "$box" && break; sleep .3; done
    shows "$box" || ok=1; sleep .5; xdotool key Return
  done
  wait $pid && return $ok
}
t() { if [ $? = 0 ]; then pass=$((pass+1)); else fail=$((fail+1)); echo "FAIL: $1"; fi; }

fresh; run chatclient '업데이트 발견' && grep -qx V1.0.1 $A/version.txt && cmp $A/autoupdater.exe stubs/chatclient/autoupdater.exe &&
  ! ls $A/*.temp 2>/dev/null && timeout 10 sh -c "until [ -f $A/autoupdater.log ]; do sleep .2; done"
t "newer version: update box, files swapped, autoupdater started"
fresh; echo V1.0.1 > $A/version.txt; run chatclient && grep -qx 101 $A/out.txt && grep -q V1.0.1 $A/out.txt && ! ls $A/*.temp $A/autoupdater* 2>/dev/null
t "equal versions: both printed, no box, nothing downloaded"
fresh; rm $A/version.txt; run chatclient '^OK$' && ! ls $A/*.temp $A/autoupdater* 2>/dev/null
t "no local version.txt: error box, ends after OK, nothing downloaded"
fresh; run bad '업데이트 발견' '에러' && grep -qx V1.0.1 $A/version.txt && grep -qx text $A/autoupdater.exe
t "autoupdater.exe not a program: files swapped, its box shows"
echo "$pass passed, $fail failed"
[ $fail = 0 ]
