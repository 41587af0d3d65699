/*
 * Stand-in for the TM4 map program (tm4.exe), the program SampleCADScreen starts from its
 * TMProgramLocation setting with the map file (TM5MapFileLocation) as argument. It shows no map: it
 * marks that map as running for the stand-in tm4dll library by writing tm4.state in its own folder
 * (see tm4state.h), then waits. It ends when the library sends "Exit" (the file is removed), when
 * another start of the program takes its place, or when the program that started it ends.
 */
#include <stdlib.h>
#include <fcntl.h>
#include <libgen.h>
#include <limits.h>
#include "tm4state.h"

int main(int argc, char **argv)
{
	char szExe[PATH_MAX], szDir[PATH_MAX];
	tm4state oState;
	pid_t iParent = getppid();
	ssize_t iLength;
	int i, iNull;

	iLength = readlink("/proc/self/exe", szExe, sizeof(szExe) - 1);
	if (iLength <= 0)
		return 1;
	szExe[iLength] = 0;
	snprintf(szDir, sizeof(szDir), "%s", dirname(szExe));

	// The map path is the whole command line after the program name, as the Windows program
	// would receive it, so a path with spaces arrives whole.
	memset(&oState, 0, sizeof(oState));
	oState.pid = getpid();
	for (i = 1; i < argc; i++)
	{
		if (i > 1)
			strncat(oState.map, " ", sizeof(oState.map) - strlen(oState.map) - 1);
		strncat(oState.map, argv[i], sizeof(oState.map) - strlen(oState.map) - 1);
	}
	if (!tm4_write_state(szDir, &oState))
		return 1;

	// Holds none of its starter's streams open while it waits.
	iNull = open("/dev/null", O_RDWR);
	for (i = 0; i < 3; i++)
		dup2(iNull, i);

	while (tm4_read_state(szDir, &oState) && oState.pid == (long)getpid())
	{
		if (getppid() != iParent)
		{
			tm4_remove_state(szDir);
			break;
		}
		usleep(200000);
	}
	return 0;
}
