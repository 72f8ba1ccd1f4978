/* Test helper: Linux pseudo-terminals refuse the modem-line ioctls (TIOCMGET/TIOCMSET) that Mono's
 * SerialPort.Open asks for; preloaded into the test run, this answers them so a socat pty pair can
 * stand in for a serial device. Other calls pass through unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
int ioctl(int fd, unsigned long req, ...) {
    static int (*real)(int, unsigned long, ...);
    va_list ap; va_start(ap, req); void *arg = va_arg(ap, void *); va_end(ap);
    if (!real) real = dlsym(RTLD_NEXT, "ioctl");
    int r = real(fd, req, arg);
    if (r == -1 && errno == ENOTTY && (req == TIOCMGET || req == TIOCMSET)) { if (req == TIOCMGET) *(int *)arg = 0; r = 0; }
    return r;
}
