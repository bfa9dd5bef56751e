#!/usr/bin/env python3
"""Stand-in for the tracking generator board (an Arduino driving a DDS chip), so that the analyser's
serial link is run and tested without one. It is NOT the board's firmware: it is written from the
commands the program sends (src/Spectrum/frmMain.TrackGen.cs and OptionsApply in frmMain.Operation.cs).

It opens a pseudo-terminal and links PORT (default /dev/ttyUSB0; Mono's SerialPort.GetPortNames
lists /dev/ttyS*, /dev/ttyUSB* and /dev/ttyACM*) to it, so the program lists PORT among its comms
ports. While the program has the port open it sends "heartbeat" every half second and answers each
line it is sent with one line:
    clockpin=N datapin=N resetpin=N updatepin=N syncoutpin=N   DDS pins      -> "name=N"
    setDDStype=N (0 AD9850, 1 AD9851, 2 custom)                DDS type      -> "setDDStype=N"
    ppmtrim=X                                                   clock trim    -> "ppmtrim=X"
    rf=0|1                                                      RF output     -> "rf=N"
    mode=N (frmMain.TrackingMode_t: 1 off, 2 spot, 4 tracking)  mode          -> "mode=N"
    spotfreq=MHz startfreq=MHz stopfreq=MHz stepfreq=MHz steptime=ms        -> "name=X"
    sweep=0|1                                                   track sweep   -> "sweep=N"
    pins                                                        -> "clk=N data=N rst=N upd=N sync=N"
anything else -> "error: ...". It keeps what it is sent and works out its output frequency: the spot
frequency in spot mode; in tracking mode with the sweep on, start to stop in steps of stepfreq, one
step every steptime ms. With RF off the output is 0.

Usage:
    trackgen.py [--port PORT] [--state FILE] [-- COMMAND ...]
        --state FILE  after each line received, writes the board's state and every line received
                      so far to FILE as JSON
        -- COMMAND    runs COMMAND (e.g. stubs/start) with the preload below, and stops with it
    trackgen.py --shim
        builds the preload library (ptyserial.c) if needed and prints its path. A process that opens
        the port must have it in LD_PRELOAD (see ptyserial.c).
"""
import argparse
import errno
import json
import os
import pty
import select
import signal
import subprocess
import sys
import tempfile
import termios
import time
import tty

HERE = os.path.dirname(os.path.abspath(__file__))
INT_NAMES = ("clockpin", "datapin", "resetpin", "updatepin", "syncoutpin", "setDDStype", "rf", "mode", "sweep")
FLOAT_NAMES = ("ppmtrim", "spotfreq", "startfreq", "stopfreq", "stepfreq", "steptime")
MODE_SPOT = 2
MODE_TRACKING = 4


def build_shim():
    src = os.path.join(HERE, "ptyserial.c")
    lib = os.path.join(tempfile.gettempdir(), "trackgen", "libptyserial.so")
    if not os.path.exists(lib) or os.path.getmtime(lib) < os.path.getmtime(src):
        os.makedirs(os.path.dirname(lib), exist_ok=True)
        tmp = "%s.%d" % (lib, os.getpid())
        subprocess.check_call(["gcc", "-O2", "-Wall", "-shared", "-fPIC", "-o", tmp, src, "-ldl"])
        os.replace(tmp, lib)
    return lib


class Board:
    def __init__(self, state_file):
        self.state_file = state_file
        self.state = {name: 0 for name in INT_NAMES}
        self.state.update({name: 0.0 for name in FLOAT_NAMES})
        self.state["mode"] = 1
        self.state["output"] = 0.0
        self.received = []
        self.step_due = 0.0
        self.save()

    def command(self, line):
        self.received.append(line)
        name, sep, value = line.partition("=")
        if line == "pins":
            s = self.state
            reply = "clk=%d data=%d rst=%d upd=%d sync=%d" % (
                s["clockpin"], s["datapin"], s["resetpin"], s["updatepin"], s["syncoutpin"])
        elif sep and name in INT_NAMES + FLOAT_NAMES:
            try:
                self.state[name] = int(value) if name in INT_NAMES else float(value)
                reply = "%s=%s" % (name, self.state[name])
            except ValueError:
                reply = "error: bad value in '%s'" % line
            if name in ("mode", "sweep", "startfreq"):
                self.state["output"] = self.state["startfreq"]
                self.step_due = time.time() + self.state["steptime"] / 1000.0
        else:
            reply = "error: unknown command '%s'" % line
        self.update_output()
        self.save()
        return reply

    def update_output(self):
        s = self.state
        if not s["rf"]:
            s["output"] = 0.0
        elif s["mode"] == MODE_SPOT:
            s["output"] = s["spotfreq"]
        elif s["mode"] == MODE_TRACKING and s["sweep"] and time.time() >= self.step_due:
            s["output"] += s["stepfreq"]
            if s["output"] > s["stopfreq"] or s["output"] < s["startfreq"]:
                s["output"] = s["startfreq"]
            self.step_due = time.time() + s["steptime"] / 1000.0

    def save(self):
        if self.state_file:
            tmp = self.state_file + ".tmp"
            with open(tmp, "w") as f:
                json.dump(dict(self.state, received=self.received), f)
            os.replace(tmp, self.state_file)


def make_port(port):
    master, slave = pty.openpty()
    tty.setraw(slave)
    if os.path.islink(port):
        os.unlink(port)
    os.symlink(os.ttyname(slave), port)
    os.close(slave)     # the program opens the slave through PORT; with nobody on it, reads give EIO
    return master


def serve(master, board, child=None):
    listening = False
    pending = b""
    next_heartbeat = 0.0
    while child is None or child.poll() is None:
        readable, _, _ = select.select([master], [], [], 0.05)
        if readable:
            try:
                data = os.read(master, 4096)
            except OSError as e:
                if e.errno != errno.EIO:
                    raise
                # Nobody has the port open: like a real line, what the board sends now is lost.
                listening = False
                pending = b""
                termios.tcflush(master, termios.TCIOFLUSH)
                time.sleep(0.1)
                continue
            listening = True
            pending += data
            while b"\n" in pending:
                line, pending = pending.split(b"\n", 1)
                line = line.decode("ascii", "replace").strip()
                if line:
                    os.write(master, (board.command(line) + "\r\n").encode())
        else:
            listening = True
        board.update_output()
        if listening and time.time() >= next_heartbeat:
            os.write(master, b"heartbeat\r\n")
            next_heartbeat = time.time() + 0.5
    return child.returncode


def main():
    argv = sys.argv[1:]
    command = []
    if "--" in argv:
        command = argv[argv.index("--") + 1:]
        argv = argv[:argv.index("--")]
    parser = argparse.ArgumentParser(description="Tracking generator board stand-in")
    parser.add_argument("--port", default="/dev/ttyUSB0")
    parser.add_argument("--state")
    parser.add_argument("--shim", action="store_true")
    args = parser.parse_args(argv)

    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
    if args.shim:
        print(build_shim())
        return 0
    child = None
    if command:
        env = dict(os.environ, LD_PRELOAD=build_shim())
    master = make_port(args.port)
    try:
        if command:
            child = subprocess.Popen(command, env=env)
        print("tracking generator board stand-in on " + args.port, flush=True)
        return serve(master, Board(args.state), child)
    except KeyboardInterrupt:
        return 0
    finally:
        if os.path.islink(args.port):
            os.unlink(args.port)


if __name__ == "__main__":
    sys.exit(main())
