#!/usr/bin/env python3
"""Stand-in for the ROM emulator device (Ostrich style) driven by zaldaria's EmulatorUtil.

It is NOT the device: it opens a pseudo-terminal, prints the path of its slave end (the "serial port"
to point the program at) and answers on the master end the protocol as EmulatorUtil/SerialCom speak it,
holding a 32 KB image for ROM addresses 0x8000-0xFFFF:
  56 56 ("VV")                  probe      -> 3 bytes: 'V' 2 'O'
  6B 61 ("ka")                  heartbeat  -> 'O'
  52 n hi lo 00 cs              read       -> n bytes of the image at hi:lo (n 0 = 256; past the end 0xFF),
                                              then their sum % 256; cs = (52+n+hi+lo) % 256
  57 n hi lo <n bytes> cs       write      -> 'O' and the bytes go into the image ('X' on a bad checksum);
                                              cs = sum of all bytes before it % 256
  53 07 5A                      goodbye    -> 'O'
Each write is also printed on stdout as "W <offset hex> <bytes hex>".

usage: python3 stubs/emulator_standin.py [--link PATH] [--image FILE]
  --link PATH   also make PATH a symlink to the slave device (a fixed name to put in the settings)
  --image FILE  start with FILE's bytes in the image (else all 0xFF)
Stop it with Ctrl-C or a signal: the port then goes away, as a pulled cable would.
"""
import os, sys, select
from serial_pty import serial_pty

# probe, heartbeat and goodbye: command byte -> (request length, reply)
FIXED = {0x56: (2, b'V\x02O'), 0x6B: (2, b'O'), 0x53: (3, b'O')}

def main():
    args = sys.argv[1:]
    link = image_file = None
    while args:
        a = args.pop(0)
        if a == '--link':
            link = args.pop(0)
        elif a == '--image':
            image_file = args.pop(0)
        else:
            sys.exit(__doc__)
    image = bytearray(b'\xff' * 0x8000)
    if image_file:
        data = open(image_file, 'rb').read()[:0x8000]
        image[:len(data)] = data

    buf = bytearray()
    with serial_pty(link) as master:
        while True:
            select.select([master], [], [])
            buf += os.read(master, 4096)
            while buf:
                c = buf[0]
                if c in FIXED:
                    k, reply = FIXED[c]
                    if len(buf) < k:
                        break
                    del buf[:k]
                    os.write(master, reply)
                elif c == 0x52:
                    if len(buf) < 6:
                        break
                    n = buf[1] or 256
                    off = (buf[2] << 8 | buf[3]) - 0x8000
                    ok = (0x52 + buf[1] + buf[2] + buf[3]) % 256 == buf[5]
                    del buf[:6]
                    if ok:
                        data = bytes(image[off + i] if 0 <= off + i < 0x8000 else 0xFF for i in range(n))
                        os.write(master, data + bytes([sum(data) % 256]))
                elif c == 0x57:
                    if len(buf) < 2:
                        break
                    n = buf[1] or 256
                    if len(buf) < n + 5:
                        break
                    block = bytes(buf[:n + 5])
                    del buf[:n + 5]
                    if sum(block[:-1]) % 256 != block[-1]:
                        os.write(master, b'X')
                        continue
                    off = (block[2] << 8 | block[3]) - 0x8000
                    for i in range(n):
                        if 0 <= off + i < 0x8000:
                            image[off + i] = block[4 + i]
                    print('W %04x %s' % (off, block[4:-1].hex()), flush=True)
                    os.write(master, b'O')
                else:
                    del buf[:1]

if __name__ == '__main__':
    main()
