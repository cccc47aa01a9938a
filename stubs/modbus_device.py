#!/usr/bin/env python3
"""Stand-in for the Modbus RTU device and its serial line: a pseudo-terminal whose slave end is
linked at PATH, answering as unit ADDRESS with 65536 holding registers, all 0 at the start.
Serves function 3 (read holding registers) and 16 (write multiple registers); a frame with a bad
CRC or for another unit gets no reply. Prints each frame in and out as hex.
Usage: python3 stubs/modbus_device.py [PATH] [ADDRESS]   (defaults /tmp/ttyModbus 1)"""
import os
import select
import signal
import struct
import sys
import tty


def crc16(data):
    crc = 0xFFFF
    for b in data:
        crc ^= b
        for _ in range(8):
            crc = (crc >> 1) ^ 0xA001 if crc & 1 else crc >> 1
    return struct.pack("<H", crc)


def answer(unit, regs, req):
    """The reply frame to a request frame, or None where a device stays silent."""
    if len(req) < 4 or req[0] != unit or crc16(req[:-2]) != req[-2:]:
        return None
    func, pdu = req[1], req[2:-2]
    if func == 0x03 and len(pdu) == 4:
        start, count = struct.unpack(">HH", pdu)
        if not 1 <= count <= 125:
            reply = bytes([func | 0x80, 3])
        elif start + count > len(regs):
            reply = bytes([func | 0x80, 2])
        else:
            reply = bytes([func, 2 * count]) + struct.pack(">%dH" % count, *regs[start:start + count])
    elif func == 0x10 and len(pdu) >= 5:
        start, count, nbytes = struct.unpack(">HHB", pdu[:5])
        if not 1 <= count <= 123 or nbytes != 2 * count or len(pdu) != 5 + nbytes:
            reply = bytes([func | 0x80, 3])
        elif start + count > len(regs):
            reply = bytes([func | 0x80, 2])
        else:
            regs[start:start + count] = struct.unpack(">%dH" % count, pdu[5:])
            reply = bytes([func]) + pdu[:4]
    else:
        reply = bytes([func | 0x80, 1])
    frame = bytes([unit]) + reply
    return frame + crc16(frame)


def main():
    path = sys.argv[1] if len(sys.argv) > 1 else "/tmp/ttyModbus"
    unit = int(sys.argv[2]) if len(sys.argv) > 2 else 1
    master, slave = os.openpty()
    tty.setraw(slave)
    if os.path.lexists(path):
        os.remove(path)
    os.symlink(os.ttyname(slave), path)
    print("device %d at %s -> %s" % (unit, path, os.ttyname(slave)), flush=True)
    regs = [0] * 65536
    signal.signal(signal.SIGTERM, lambda *args: sys.exit(0))
    try:
        while True:
            req = os.read(master, 512)
            # a frame ends with about 20 ms of silence
            while select.select([master], [], [], 0.02)[0]:
                req += os.read(master, 512)
            print("in: ", req.hex(" ").upper(), flush=True)
            reply = answer(unit, regs, req)
            if reply:
                print("out:", reply.hex(" ").upper(), flush=True)
                os.write(master, reply)
    finally:
        os.remove(path)


if __name__ == "__main__":
    main()
