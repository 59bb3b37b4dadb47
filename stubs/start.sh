#!/usr/bin/env bash
# 启动替身服务器:把程序调用的服务器名指向本机(只加一次 /etc/hosts 行),
# 编译替身升级程序,在 80 端口启动替身服务器并等它就绪。
# 用法:bash stubs/start.sh [静态文件目录,默认 stubs/]
set -e
here=$(cd "$(dirname "$0")" && pwd)
static=$(cd "${1:-$here}" && pwd)
if ! grep -q "seo-stubs" /etc/hosts; then
  sites=$(grep -o 'url="http://[^"/]*' "$here/sites.xml" | sed 's|url="http://||' | tr '\n' ' ')
  echo "127.0.0.1 seo.talravio.cn www.baidu.com suggestion.baidu.com cn.bing.com www.soso.com $sites # seo-stubs" >> /etc/hosts
fi
if (echo > /dev/tcp/127.0.0.1/80) 2>/dev/null; then
  echo "port 80 already answers: stub server left as it is"
  exit 0
fi
dotnet build -nologo -v q "$here/liveupdate"
dotnet build -nologo -v q "$here/server"
nohup dotnet "$here/server/bin/Debug/net10.0/SeoStubServer.dll" "$here" "$static" > /tmp/seo-stubs.log 2>&1 &
for i in $(seq 1 60); do
  if (echo > /dev/tcp/127.0.0.1/80) 2>/dev/null; then
    echo "stub server started (log: /tmp/seo-stubs.log)"
    exit 0
  fi
  sleep 0.5
done
cat /tmp/seo-stubs.log
exit 1
