#!/bin/bash
# Installs what the converter needs on a new Debian machine: Mono (runs the program and the tests),
# libgdiplus (System.Drawing), Xvfb and xauth (a display for the forms) and libtidy (the HTML tidy library).
set -e
export DEBIAN_FRONTEND=noninteractive
apt-get update
apt-get install -y --no-install-recommends mono-devel libgdiplus xvfb xauth libtidy5deb1
# The VC++ 2010 runtime is what the Windows tidy library needs; here libtidy takes its place. Record it in
# Mono's registry, as the runtime's own installer does on Windows, so that Program.CheckDependencies finds it.
key=/etc/mono/registry/LocalMachine/software/microsoft/visualstudio/10.0/vc/vcredist/x86
mkdir -p "$key"
echo '<values><value name="Installed" type="int">1</value></values>' > "$key/values.xml"
