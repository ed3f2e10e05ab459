/* Stand-in for a serial port's modem lines, not part of MiniLab: a preload library (LD_PRELOAD) that
 * answers the modem-line ioctls (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC) that a pseudo-terminal refuses,
 * as a real port would, so that Mono's SerialPort opens the bench's end of a socat pair. Every other
 * call, and these on any other device, goes to the real ioctl unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

static int lines = TIOCM_DSR | TIOCM_CTS | TIOCM_CAR;

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real)(int, unsigned long, ...);
	va_list ap;
	va_start(ap, request);
	void *arg = va_arg(ap, void *);
	va_end(ap);
	if (!real)
		real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	int result = real(fd, request, arg);
	int modem = request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC;
	if (result == 0 || !modem || !isatty(fd))
		return result;
	if (request == TIOCMGET)
		*(int *)arg = lines;
	else if (request == TIOCMSET)
		lines = *(int *)arg;
	else if (request == TIOCMBIS)
		lines |= *(int *)arg;
	else
		lines &= ~*(int *)arg;
	return 0;
}
