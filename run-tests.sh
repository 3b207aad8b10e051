#!/usr/bin/env bash
# 构建全部部分，在Mono和Xvfb下运行测试；最后一行为“N passed, N failed”
cd "$(dirname "$0")" || exit 1
dotnet build NewsSpider.sln -nologo -v q || exit 1
cd tests/NewsSpider.Tests/bin/Debug || exit 1
out=$(MONO_IOMAP=all xvfb-run -a mono xunit.console.exe NewsSpider.Tests.dll -noappdomain 2>&1)
rc=$?
echo "$out"
read -r total errors failed skipped < <(echo "$out" | sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' | tail -n 1)
echo "$(( ${total:-0} - ${errors:-0} - ${failed:-0} - ${skipped:-0} )) passed, $(( ${failed:-0} + ${errors:-0} )) failed"
exit $rc
