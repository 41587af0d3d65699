/*
 * Stand-in for tmsid3.dll, the MrSID raster renderer that SIDDrawer (011) calls, for Mono on Linux
 * where it doesn't exist. Built by 011's project into libtmsid3.so. It reads no MrSID file and
 * draws nothing: sid_draw2 returns 0, the status SIDDrawer takes as drawn.
 *
 * SIDDrawer imports the Visual C++ name "?sid_draw2@@YAJPADPAUHDC__@@UtagRECT@@UtagFRECT@@@Z",
 * which Mono looks up as it is; the GNU linker reads "@@" in a symbol name as a symbol version,
 * so this exports plain sid_draw2 and DORRELIO.WelveNia.dll.config maps that name to it (dllentry).
 */
typedef struct { int left, top, right, bottom; } RECT;
typedef struct { double left, top, right, bottom; } FRECT;

long sid_draw2(const char *fileName, void *hdc, RECT destRect, FRECT srcRect)
{
	return 0;
}
