#!/usr/bin/env python3
"""Stand-in for the Honda OBD0 ECU's datalog port as zaldaria's loggers read it (19200 baud; for each
command byte b sent, the ECU answers one byte: its RAM at address b).

It is NOT an ECU: it opens a pseudo-terminal, prints the path of its slave end (the "serial port" to
point the logger at) and answers on the master end from a 256-byte RAM, which moves as it is told:
  ADDR=V          RAM[ADDR] holds V                    e.g. 0x15=120
  ADDR=V1:V2      RAM[ADDR] sweeps V1 -> V2 -> V1 over --period seconds
  --rpm R[:R2]    rpm (as Vt0Logger reads it: 1852000/(lo+256*hi) - 50) into 0x16/0x17, fixed or swept
  --period S      sweep period (default 10)
  --link PATH     also make PATH a symlink to the slave device
With no RAM arguments it runs a demo sweep: rpm 1000:7000, TPS (0x15) 20:227, MAP (0x14) 30:160,
speed (0x1F) 0:200, map image (0x1B) 0:223, fuel row (0x25) 0:14, O2 (0x23) 40:200.
Addresses used by the program's Vt0Logger: 1A 16 17 1F 15 14 20 1B 12 13 18 25 27 23 24 22 21 29 2A.
"""
import os, sys, select, time
from serial_pty import serial_pty

def main():
    args = sys.argv[1:]
    fixed, sweeps, rpm, period, link = {}, {}, None, 10.0, None
    while args:
        a = args.pop(0)
        if a == '--rpm':
            rpm = [float(v) for v in args.pop(0).split(':')]
        elif a == '--period':
            period = float(args.pop(0))
        elif a == '--link':
            link = args.pop(0)
        elif '=' in a:
            k, v = a.split('=')
            vals = [int(x, 0) for x in v.split(':')]
            if len(vals) == 1:
                fixed[int(k, 0)] = vals[0]
            else:
                sweeps[int(k, 0)] = vals
        else:
            sys.exit(__doc__)
    if not fixed and not sweeps and rpm is None:
        rpm = [1000, 7000]
        sweeps = {0x15: [20, 227], 0x14: [30, 160], 0x1F: [0, 200], 0x1B: [0, 223], 0x25: [0, 14], 0x23: [40, 200]}
    ram = bytearray(256)
    for k, v in fixed.items():
        ram[k] = v & 0xFF

    t0 = time.time()

    def between(a, b):
        # triangle wave a -> b -> a over period
        ph = ((time.time() - t0) / period) % 1.0
        f = ph * 2 if ph < 0.5 else 2 - ph * 2
        return a + (b - a) * f

    with serial_pty(link) as master:
        while True:
            select.select([master], [], [])
            cmds = os.read(master, 4096)
            for k, (a, b) in sweeps.items():
                ram[k] = int(between(a, b)) & 0xFF
            if rpm is not None:
                r = rpm[0] if len(rpm) == 1 else between(rpm[0], rpm[1])
                raw = int(1852000 / (r + 50))
                ram[0x16], ram[0x17] = raw & 0xFF, (raw >> 8) & 0xFF
            os.write(master, bytes(ram[c] for c in cmds))

if __name__ == '__main__':
    main()
