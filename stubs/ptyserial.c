/* Stand-in for the modem lines of a serial port, for the device stand-in's pseudo-terminal.
 * Preloaded (LD_PRELOAD) into mono: where TIOCMGET, TIOCMSET, TIOCMBIS or TIOCMBIC fail with
 * ENOTTY, as they do on a pseudo-terminal, it answers as a port whose lines are all low.
 * Every other ioctl goes to the real one.
 * Build: gcc -shared -fPIC -o stubs/libptyserial.so stubs/ptyserial.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int ret;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    ret = real_ioctl(fd, request, arg);
    if (ret == -1 && errno == ENOTTY) {
        switch (request) {
        case TIOCMGET:
            *(int *)arg = 0;
            return 0;
        case TIOCMSET:
        case TIOCMBIS:
        case TIOCMBIC:
            return 0;
        }
    }
    return ret;
}
