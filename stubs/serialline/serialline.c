/* Stands in for the modem lines and serial settings of a real serial line on a pseudo-terminal.
 * Loaded with LD_PRELOAD, its ioctl passes every call on and answers success only where a
 * modem-line or serial-info request fails with ENOTTY or EINVAL (a pty has none), so that Mono's
 * SerialPort can open a pty made by socat. TIOCMGET then reports CTS, DSR and CD up, TIOCGSERIAL
 * an empty serial_struct.
 * Build: gcc -shared -fPIC -o serialline.so serialline.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <linux/serial.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*next)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!next)
        next = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    rc = next(fd, request, arg);
    if (rc == -1 && (errno == ENOTTY || errno == EINVAL) &&
        (request == TIOCMBIS || request == TIOCMBIC || request == TIOCMSET || request == TIOCMGET ||
         request == TIOCGSERIAL || request == TIOCSSERIAL)) {
        if (request == TIOCMGET)
            *(int *)arg = TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        if (request == TIOCGSERIAL)
            memset(arg, 0, sizeof(struct serial_struct));
        return 0;
    }
    return rc;
}
