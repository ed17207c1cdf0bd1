#!/usr/bin/env bash
# ./run.sh test   builds every project and runs all the tests under Mono
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all

build() {
    dotnet build ZenvaNix.sln -nologo -v q -clp:ErrorsOnly
}

case "${1:-}" in
    build)
        build
        ;;
    test)
        build
        mono tests/ZenvaNix.Tests/bin/Debug/net48/xunit.console.exe tests/ZenvaNix.Tests/bin/Debug/net48/ZenvaNix.Tests.dll -appdomains denied
        ;;
    *)
        echo "usage: $0 build|test" >&2
        exit 2
        ;;
esac
