#!/bin/bash
# Starts ModbusTest beside the device stand-in at /tmp/ttyModbus: bash run.sh
# Runs the tests beside a stand-in of their own at /tmp/ttyModbusTest: bash run.sh test
cd "$(dirname "$0")"
[ "$1" = test ] && project=tests
dotnet build -v q -nologo $project || exit 1
[ -f stubs/libptyserial.so ] || gcc -shared -fPIC -o stubs/libptyserial.so stubs/ptyserial.c -ldl || exit 1
export LD_PRELOAD=$PWD/stubs/libptyserial.so
if [ "$1" = test ]; then
    python3 stubs/modbus_device.py /tmp/ttyModbusTest > device.log & device=$!
    packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
    xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
        tests/bin/Debug/net48/ModbusTest.Tests.dll -parallel none
else
    python3 stubs/modbus_device.py /tmp/ttyModbus & device=$!
    mono src/ModbusTest/bin/Debug/net48/ModbusTest.exe
fi
rc=$?
kill $device
exit $rc
