// Stands in for what a pseudo-terminal lacks beside a real UART. Mono's SerialPort asks for the
// modem lines (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC) and, for a baud rate such as 250000, the
// serial settings (TIOCGSERIAL, TIOCSSERIAL). Loaded with LD_PRELOAD, this answers those when
// the real call fails with ENOTTY or EINVAL, and passes everything else through.
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <linux/serial.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);
    if (!real)
    {
        real = dlsym(RTLD_NEXT, "ioctl");
    }
    int result = real(fd, request, arg);
    if (result == -1 && (errno == ENOTTY || errno == EINVAL))
    {
        switch (request)
        {
        case TIOCMGET:
            *(int *)arg = 0;
            return 0;
        case TIOCGSERIAL:
            memset(arg, 0, sizeof(struct serial_struct));
            return 0;
        case TIOCMSET:
        case TIOCMBIS:
        case TIOCMBIC:
        case TIOCSSERIAL:
            return 0;
        }
    }
    return result;
}
