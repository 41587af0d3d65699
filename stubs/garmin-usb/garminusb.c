/*
 * Stand-in for a Garmin USB GPS receiver and the Windows calls that reach it (setupapi.dll,
 * kernel32.dll), for DORRELIO.GPS.Core's USBDevice under Mono. DORRELIO.GPS.Core.dll.config maps
 * both DLL names to this library, which the build compiles with gcc.
 *
 * One unit is present, under the device interface class in GARMIN_USB_CLASS (default: the class
 * GPS.USB.config holds by default). It plays the packet protocol that GARMIN.cs speaks:
 *   start session (protocol id 5)        -> session started (id 6, unit id) on the interrupt pipe
 *   product request (application 254)    -> product data (id 255: product id, software version,
 *                                           strings) on the bulk pipe, announced by id 2
 *   command 49 / 50 (application id 10)  -> start / stop position packets
 *   command 8                            -> power off: the track ends
 * While started, it sends one position packet (id 51) a second, announced the same way, made from
 * the lines of the track file named in GARMIN_USB_TRACK: "latitude longitude [east north up]" in
 * degrees and m/s, '#' starts a comment. After the last point the packets carry no fix (fix 1).
 */
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define DEFAULT_CLASS "2C9C45C2-8E7D-4C08-A12D-816BBAE722C0"
#define DEVICE_PATH "\\\\?\\usb#gps-stand-in"
#define IOCTL_ASYNC_IN 0x222140
#define UNIT_ID 1
#define PRODUCT_ID 1
#define SOFTWARE_VERSION 100
#define MAX_POINTS 10000

typedef struct { uint8_t bytes[16]; } guid_t;
typedef struct { guid_t guid; } info_set_t;
typedef struct { uint8_t data[4096]; uint32_t length; } pipe_t;
typedef struct { double lat, lon; float east, north, up; } point_t;

static int s_open, s_streaming, s_loaded, s_count, s_next;
static double s_due;
static pipe_t s_interrupt, s_bulk;
static point_t s_track[MAX_POINTS];

static double now(void)
{
	struct timespec t;
	clock_gettime(CLOCK_MONOTONIC, &t);
	return t.tv_sec + t.tv_nsec / 1e9;
}

/* The class GUID in its in-memory layout: three little-endian fields, then eight bytes. */
static guid_t class_guid(void)
{
	const char *text = getenv("GARMIN_USB_CLASS");
	unsigned int d1, d2, d3, b[8];
	guid_t guid;
	memset(&guid, 0, sizeof guid);
	if (text == NULL || sscanf(text, "%8x-%4x-%4x-%2x%2x-%2x%2x%2x%2x%2x%2x", &d1, &d2, &d3,
		&b[0], &b[1], &b[2], &b[3], &b[4], &b[5], &b[6], &b[7]) != 11)
		sscanf(DEFAULT_CLASS, "%8x-%4x-%4x-%2x%2x-%2x%2x%2x%2x%2x%2x", &d1, &d2, &d3,
			&b[0], &b[1], &b[2], &b[3], &b[4], &b[5], &b[6], &b[7]);
	memcpy(guid.bytes, &d1, 4);
	memcpy(guid.bytes + 4, &d2, 2);
	memcpy(guid.bytes + 6, &d3, 2);
	for (int i = 0; i < 8; i++)
		guid.bytes[8 + i] = (uint8_t)b[i];
	return guid;
}

static void load_track(void)
{
	const char *name = getenv("GARMIN_USB_TRACK");
	char line[512];
	FILE *file;
	s_loaded = 1;
	if (name == NULL || (file = fopen(name, "r")) == NULL)
		return;
	while (s_count < MAX_POINTS && fgets(line, sizeof line, file) != NULL) {
		point_t *p = &s_track[s_count];
		p->east = p->north = p->up = 0;
		if (line[0] != '#' && sscanf(line, "%lf %lf %f %f %f", &p->lat, &p->lon, &p->east, &p->north, &p->up) >= 2)
			s_count++;
	}
	fclose(file);
}

/* Appends one packet: 12-byte header (type, id, data length) and its data. */
static void send_packet(pipe_t *pipe, uint8_t type, uint16_t id, const void *data, uint32_t length)
{
	uint8_t *p = pipe->data + pipe->length;
	if (pipe->length + 12 + length > sizeof pipe->data)
		return;
	memset(p, 0, 12);
	p[0] = type;
	memcpy(p + 4, &id, 2);
	memcpy(p + 8, &length, 4);
	memcpy(p + 12, data, length);
	pipe->length += 12 + length;
}

/* Application data goes out on the bulk pipe, with a data-available packet on the interrupt pipe. */
static void send_bulk(uint16_t id, const void *data, uint32_t length)
{
	send_packet(&s_bulk, 20, id, data, length);
	send_packet(&s_interrupt, 0, 2, NULL, 0);
}

static uint32_t take(pipe_t *pipe, uint8_t *buffer, uint32_t size)
{
	uint32_t n = pipe->length < size ? pipe->length : size;
	if (buffer == NULL)
		return 0;
	memcpy(buffer, pipe->data, n);
	memmove(pipe->data, pipe->data + n, pipe->length - n);
	pipe->length -= n;
	return n;
}

/* Position, velocity and time data: 64 bytes, positions in radians. */
static void send_position(void)
{
	uint8_t d[64];
	uint16_t fix = 3;
	double tow = (double)(time(NULL) % 604800);
	float zero = 0;
	point_t p;
	memset(d, 0, sizeof d);
	if (s_next < s_count) {
		p = s_track[s_next++];
	} else {
		fix = 1;
		memset(&p, 0, sizeof p);
		if (s_count > 0)
			p = s_track[s_count - 1];
	}
	double lat = p.lat * M_PI / 180, lon = p.lon * M_PI / 180;
	memcpy(d + 0, &zero, 4);
	memcpy(d + 16, &fix, 2);
	memcpy(d + 18, &tow, 8);
	memcpy(d + 26, &lat, 8);
	memcpy(d + 34, &lon, 8);
	memcpy(d + 42, &p.east, 4);
	memcpy(d + 46, &p.north, 4);
	memcpy(d + 50, &p.up, 4);
	send_bulk(51, d, sizeof d);
}

static void receive(const uint8_t *packet, uint32_t length)
{
	uint16_t id, command = 0;
	if (packet == NULL || length < 12)
		return;
	memcpy(&id, packet + 4, 2);
	if (length >= 14)
		memcpy(&command, packet + 12, 2);
	if (packet[0] == 0 && id == 5) {
		uint32_t unit = UNIT_ID;
		send_packet(&s_interrupt, 0, 6, &unit, 4);
	} else if (packet[0] == 20 && id == 254) {
		uint8_t d[256];
		int16_t version = SOFTWARE_VERSION;
		uint16_t product = PRODUCT_ID;
		const char *track = getenv("GARMIN_USB_TRACK");
		int n = 4 + snprintf((char *)d + 4, sizeof d - 4, "USB GPS stand-in (stubs/garmin-usb)%ctrack %s",
			0, track != NULL ? track : "(none)") + 1;
		memcpy(d, &product, 2);
		memcpy(d + 2, &version, 2);
		send_bulk(255, d, (uint32_t)(n < (int)sizeof d ? n : (int)sizeof d));
	} else if (packet[0] == 20 && id == 10 && command == 49) {
		s_streaming = 1;
		s_due = 0;
	} else if (packet[0] == 20 && id == 10 && command == 50) {
		s_streaming = 0;
	} else if (packet[0] == 20 && id == 10 && command == 8) {
		s_streaming = 0;
		s_next = s_count;
	}
}

/* ---- setupapi.dll ---- */

void *SetupDiGetClassDevs(const guid_t *classGuid, uint32_t enumerator, void *parent, uint32_t flags)
{
	info_set_t *set = malloc(sizeof *set);
	set->guid = *classGuid;
	return set;
}

int SetupDiEnumDeviceInterfaces(info_set_t *set, uint32_t deviceInfo, const guid_t *classGuid, uint32_t index, uint8_t *interfaceData)
{
	guid_t unit = class_guid();
	if (set == NULL || index != 0 || memcmp(&set->guid, &unit, sizeof unit) != 0)
		return 0;
	memcpy(interfaceData + 4, &unit, sizeof unit);
	interfaceData[20] = 1;
	return 1;
}

/* The detail is a 4-byte size followed by the device path and its terminating NUL. */
int SetupDiGetDeviceInterfaceDetail(info_set_t *set, uint8_t *interfaceData, uint8_t *detail, uint32_t size, uint32_t *required, void *deviceInfo)
{
	uint32_t needed = 4 + sizeof DEVICE_PATH;
	if (required != NULL)
		*required = needed;
	if (detail == NULL || size < needed)
		return 0;
	memcpy(detail + 4, DEVICE_PATH, sizeof DEVICE_PATH);
	return 1;
}

int SetupDiDestroyDeviceInfoList(info_set_t *set)
{
	free(set);
	return 1;
}

/* ---- kernel32.dll ---- */

void *CreateFile(const char *name, uint32_t access, uint32_t share, int security, uint32_t mode, int flags, void *templateFile)
{
	if (name == NULL || strcmp(name, DEVICE_PATH) != 0 || s_open)
		return (void *)(intptr_t)-1;
	if (!s_loaded)
		load_track();
	s_open = 1;
	s_streaming = 0;
	s_interrupt.length = s_bulk.length = 0;
	return &s_open;
}

int CloseHandle(void *handle)
{
	if (handle != &s_open)
		return 0;
	s_open = 0;
	return 1;
}

int WriteFile(void *handle, const uint8_t *buffer, uint32_t size, uint32_t *written, void *overlapped)
{
	if (handle != &s_open)
		return 0;
	receive(buffer, size);
	*written = size;
	return 1;
}

int ReadFile(void *handle, uint8_t *buffer, uint32_t size, uint32_t *read, void *overlapped)
{
	if (handle != &s_open)
		return 0;
	*read = take(&s_bulk, buffer, size);
	return 1;
}

int DeviceIoControl(void *handle, uint32_t code, const void *in, uint32_t inSize, uint8_t *out, uint32_t outSize, uint32_t *returned, void *overlapped)
{
	if (handle != &s_open || code != IOCTL_ASYNC_IN)
		return 0;
	if (s_streaming && s_interrupt.length == 0 && s_bulk.length == 0 && now() >= s_due) {
		send_position();
		s_due = now() + 1;
	}
	*returned = take(&s_interrupt, out, outSize);
	return 1;
}
