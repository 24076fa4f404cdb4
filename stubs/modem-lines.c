/* Stand-in for a real serial port's modem lines: lets SerialPort.Open set RTS/DTR on a pseudo-terminal. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = dlsym(RTLD_NEXT, "ioctl");
    int r = real(fd, request, arg);
    if (r == -1 && errno == ENOTTY && request == TIOCMGET)
        *(int *)arg = lines;
    else if (r == -1 && errno == ENOTTY && request == TIOCMSET)
        lines = *(int *)arg;
    else
        return r;
    return 0;
}
