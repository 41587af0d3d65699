/*
 * Stand-in for the TM4 map program (tm4.exe) and its API tm4dll.dll: the state the stand-in map
 * program (tm4.c) and the stand-in library (tm4dll.c) share. Both live in one folder, the "program
 * directory", and meet there in the text file tm4.state:
 *
 *	pid <id of the running stand-in map program>
 *	view <west> <north> <east> <south>	(the box the last "ZoomTo" set, 0 0 0 0 at the start)
 *	map <map file the program was started with or "OpenMap" opened>
 *
 * The map counts as running while that file names a live process. "Exit" removes the file.
 */
#ifndef TM4STATE_H
#define TM4STATE_H

#include <stdio.h>
#include <string.h>
#include <signal.h>
#include <errno.h>
#include <unistd.h>
#include <limits.h>

typedef struct
{
	long	pid;
	int		view[4];
	char	map[1024];
} tm4state;

/* Builds <dir>/<name> in path. */
static inline void tm4_path(char *path, size_t size, const char *dir, const char *name)
{
	snprintf(path, size, "%s/%s", dir, name);
}

/* Reads the state file; returns 1 when it exists and holds a pid. */
static inline int tm4_read_state(const char *dir, tm4state *state)
{
	char path[PATH_MAX + 16];
	FILE *file;
	int found = 0;

	memset(state, 0, sizeof(*state));
	tm4_path(path, sizeof(path), dir, "tm4.state");
	file = fopen(path, "r");
	if (file == NULL)
		return 0;

	found = fscanf(file, "pid %ld\nview %d %d %d %d\nmap ", &state->pid, &state->view[0],
		&state->view[1], &state->view[2], &state->view[3]) == 5;
	if (found && fgets(state->map, sizeof(state->map), file) != NULL)
		state->map[strcspn(state->map, "\n")] = 0;
	fclose(file);
	return found;
}

/* Writes the state file whole, through a temporary file renamed over it. */
static inline int tm4_write_state(const char *dir, const tm4state *state)
{
	char path[PATH_MAX + 16], temp[PATH_MAX + 48];
	FILE *file;

	tm4_path(path, sizeof(path), dir, "tm4.state");
	snprintf(temp, sizeof(temp), "%s.%ld", path, (long)getpid());
	file = fopen(temp, "w");
	if (file == NULL)
		return 0;

	fprintf(file, "pid %ld\nview %d %d %d %d\nmap %s\n", state->pid, state->view[0], state->view[1],
		state->view[2], state->view[3], state->map);
	fclose(file);
	return rename(temp, path) == 0;
}

/* Removes the state file: the map program is no longer running. */
static inline void tm4_remove_state(const char *dir)
{
	char path[PATH_MAX + 16];

	tm4_path(path, sizeof(path), dir, "tm4.state");
	unlink(path);
}

/* A process that exists, even one owned by another user, counts as alive. */
static inline int tm4_alive(long pid)
{
	return pid > 0 && (kill((pid_t)pid, 0) == 0 || errno == EPERM);
}

#endif
