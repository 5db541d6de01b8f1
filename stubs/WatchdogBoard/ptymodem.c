/* Part of the watchdog board stand-in (see WatchdogBoard.cs). A pseudo-terminal has no modem
   control lines, so the modem ioctls fail there with ENOTTY and Mono's SerialPort.Open gives up.
   Loaded with LD_PRELOAD into the server, this answers those ioctls on pseudo-terminals as a
   serial port would: lines set are kept per descriptor, DSR, CTS and CD read as on. Every other
   call goes to the real ioctl. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines[1024];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    result = real_ioctl(fd, request, arg);
    if (result != -1 || errno != ENOTTY || fd < 0 || fd >= 1024)
        return result;

    switch (request) {
    case TIOCMGET:
        *(int *)arg = lines[fd] | TIOCM_DSR | TIOCM_CTS | TIOCM_CD;
        return 0;
    case TIOCMSET:
        lines[fd] = *(int *)arg;
        return 0;
    case TIOCMBIS:
        lines[fd] |= *(int *)arg;
        return 0;
    case TIOCMBIC:
        lines[fd] &= ~*(int *)arg;
        return 0;
    }
    return result;
}
