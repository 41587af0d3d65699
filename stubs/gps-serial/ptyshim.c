/*
 * Stand-in for a serial port's modem lines, so that a pseudo-terminal can play a serial GPS
 * receiver for DORRELIO.GPS.Adapters' Serial under Mono. Loaded with LD_PRELOAD, it passes every
 * ioctl on; only where a pseudo-terminal refuses the modem-line and break requests that Mono's
 * SerialPort makes (DTR/RTS on open, BreakState on close) does it let them succeed, reading no line
 * set. The build compiles it with gcc; stubs/gps-serial/gps-serial.sh makes the pseudo-terminal.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*next)(int, unsigned long, ...);
	va_list list;
	void *argument;
	int result;

	va_start(list, request);
	argument = va_arg(list, void *);
	va_end(list);
	if (next == NULL)
		next = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	result = next(fd, request, argument);
	if (result == -1 && (errno == ENOTTY || errno == EINVAL))
	{
		switch (request)
		{
			case TIOCMGET:
				*(int *)argument = 0;
				/* fall through */
			case TIOCMSET:
			case TIOCMBIS:
			case TIOCMBIC:
			case TIOCSBRK:
			case TIOCCBRK:
				errno = 0;
				return 0;
		}
	}
	return result;
}
