/* Stand-in for the serial driver's modem-line ioctls: a socat pty pair has no modem lines, and Mono 6.8's
 * SerialPort.Open fails on a pty with "Inappropriate ioctl for device" when TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC
 * answer ENOTTY. Loaded with LD_PRELOAD, this lets those four calls succeed (no lines set); all else passes on.
 * Build: gcc -shared -fPIC -O2 -o libttyshim.so ttyshim.c -ldl */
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
	if (ret == -1 && (errno == ENOTTY || errno == EINVAL) &&
	    (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
		if (request == TIOCMGET && arg)
			*(int *)arg = 0;
		return 0;
	}
	return ret;
}
