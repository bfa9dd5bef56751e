/*
 * Part of the stand-in for the tracking generator board (see trackgen.py beside this file); NOT
 * part of the program. trackgen.py builds it and starts the program with it in LD_PRELOAD.
 *
 * The board stand-in is a pseudo-terminal. Since Linux 5.13 a pseudo-terminal answers the
 * modem-line ioctls (TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC) with ENOTTY, and Mono 6.8's
 * SerialPort.Open, which sets RTS (and DTR) through them, then throws "Inappropriate ioctl for
 * device". This wraps ioctl so that where the device refuses them, they act on a modem-line word
 * kept here, as a serial port with nothing on its control lines would.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int modemLines;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*realIoctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!realIoctl)
        realIoctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    int result = realIoctl(fd, request, arg);
    if (result == -1 && (errno == ENOTTY || errno == EINVAL) &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
            *(int *)arg = modemLines;
        else if (request == TIOCMSET)
            modemLines = *(int *)arg;
        else if (request == TIOCMBIS)
            modemLines |= *(int *)arg;
        else
            modemLines &= ~*(int *)arg;
        return 0;
    }
    return result;
}
