#!/usr/bin/env bash
# Builds EncodingConvertor and runs it as a user does, checking what it writes against iconv.
set -u
cd "$(dirname "$0")/.."
t=$(mktemp -d); trap 'rm -rf "$t"' EXIT
dotnet build src/EncodingConvertor -o "$t/bin" >"$t/build.log" || { cat "$t/build.log"; echo "0 passed, 1 failed"; exit 1; }
pass=0; fail=0
check() { if eval "$2"; then pass=$((pass+1)); else fail=$((fail+1)); echo "FAILED: $1"; fi; }
run() { dotnet "$t/bin/EncodingConvertor.dll" "$@"; }
# Converts $t/in from utf-8 to $1 and compares the output file with iconv's.
same() { run "$t/in" utf-8 "$t/out" "$1" && iconv -f utf-8 -t "$1" "$t/in" | cmp -s - "$t/out"; }

check "usage lists the encodings" 'run | grep -qx windows-1255'
printf 'שלום עולם\n' >"$t/in"
check "utf-8 to windows-1255 equals iconv" 'same windows-1255'
{ head -c 8191 /dev/zero | tr '\0' a; printf 'ש\n'; } >"$t/in"
check "a character across the 8K read boundary survives" 'same windows-1255'
printf 'abc 日本語' >"$t/in"
check "the last shift state is flushed" 'same iso-2022-jp'
check "a missing input file is reported" 'run "$t/none" utf-8 "$t/out" utf-8 | grep -q "^Error EncodingConvertor:"'
echo "$pass passed, $fail failed"
[ "$fail" -eq 0 ]
