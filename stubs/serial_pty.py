"""The pseudo-terminal both stand-ins answer on (not a device): opens it, prints the path of its slave end
(the "serial port" to point the program at), optionally links a fixed name to it, and removes the link on exit."""
import os, sys, tty, signal, contextlib

@contextlib.contextmanager
def serial_pty(link):
    master, slave = os.openpty()
    tty.setraw(slave)
    path = os.ttyname(slave)
    if link:
        if os.path.lexists(link):
            os.remove(link)
        os.symlink(path, link)
    print(path, flush=True)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    try:
        yield master
    finally:
        if link and os.path.islink(link):
            os.remove(link)
