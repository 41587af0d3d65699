/*
 * Replacement (stand-in) for Windows' gdi32.dll, for DORRELIO.WelveNia (011) under Mono on Linux,
 * where no gdi32.dll exists. Built by 011's project into libgdi32.so, which
 * DORRELIO.WelveNia.dll.config maps gdi32.dll to.
 *
 * It does the drawing for real through libgdiplus, the library Mono's System.Drawing uses, by its
 * flat API. Under Mono, Graphics.GetHdc() returns libgdiplus' GdipGetDC handle, which is the
 * GpGraphics itself, marked busy until ReleaseHdc; each call here releases it, draws on the
 * graphics and takes it again. A device context keeps GDI's state (selected pen, brush, font and
 * bitmap, current position, text and background colours, background mode, text alignment, ROP2
 * and stretch mode). Pens, brushes, fonts and memory DCs are handles of this library; a bitmap
 * handle is the GpBitmap that Mono's Bitmap.GetHbitmap() returns.
 *
 * Only the functions that 011's and 002's code calls: CreatePen, CreateSolidBrush, CreateFont,
 * SelectObject, DeleteObject, GetObject (bitmaps), CreateCompatibleDC, DeleteDC, MoveToEx, LineTo,
 * Ellipse, TextOut (rotated by the font's escapement), SetTextAlign, SetTextColor, SetBkColor,
 * SetBkMode, SetROP2, SetStretchBltMode, SetPixel, GetPixel (memory DCs) and StretchDIBits (1-32
 * bits a pixel, uncompressed, either row order, mirrored by negative extents). Lines are drawn
 * without antialiasing and in copy mode whatever the ROP2 (XOR can't be had on a GDI+ graphics).
 * Handles are 64-bit values with bit 62 set, which no libgdiplus pointer has.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef int GpStatus;
typedef void GpGraphics, GpPen, GpBrush, GpFont, GpFontFamily, GpStringFormat, GpImage;
typedef uint16_t WCHAR;
typedef struct { float X, Y, Width, Height; } RectF;
typedef struct { int X, Y, Width, Height; } GpRect;

GpStatus GdipGetDC(GpGraphics *, void **);
GpStatus GdipReleaseDC(GpGraphics *, void *);
GpStatus GdipGetSmoothingMode(GpGraphics *, int *);
GpStatus GdipSetSmoothingMode(GpGraphics *, int);
GpStatus GdipGetVisibleClipBoundsI(GpGraphics *, GpRect *);
GpStatus GdipCreateMatrix(void **);
GpStatus GdipDeleteMatrix(void *);
GpStatus GdipGetWorldTransform(GpGraphics *, void *);
GpStatus GdipSetWorldTransform(GpGraphics *, void *);
GpStatus GdipTranslateWorldTransform(GpGraphics *, float, float, int);
GpStatus GdipRotateWorldTransform(GpGraphics *, float, int);
GpStatus GdipCreatePen1(uint32_t, float, int, GpPen **);
GpStatus GdipSetPenDashStyle(GpPen *, int);
GpStatus GdipSetPenLineCap197819(GpPen *, int, int, int);
GpStatus GdipSetPenLineJoin(GpPen *, int);
GpStatus GdipDeletePen(GpPen *);
GpStatus GdipCreateSolidFill(uint32_t, GpBrush **);
GpStatus GdipDeleteBrush(GpBrush *);
GpStatus GdipDrawLineI(GpGraphics *, GpPen *, int, int, int, int);
GpStatus GdipDrawEllipseI(GpGraphics *, GpPen *, int, int, int, int);
GpStatus GdipFillEllipseI(GpGraphics *, GpBrush *, int, int, int, int);
GpStatus GdipFillRectangleI(GpGraphics *, GpBrush *, int, int, int, int);
GpStatus GdipFillRectangle(GpGraphics *, GpBrush *, float, float, float, float);
GpStatus GdipCreateFontFamilyFromName(const WCHAR *, void *, GpFontFamily **);
GpStatus GdipGetGenericFontFamilySansSerif(GpFontFamily **);
GpStatus GdipDeleteFontFamily(GpFontFamily *);
GpStatus GdipGetEmHeight(GpFontFamily *, int, uint16_t *);
GpStatus GdipGetCellAscent(GpFontFamily *, int, uint16_t *);
GpStatus GdipGetCellDescent(GpFontFamily *, int, uint16_t *);
GpStatus GdipCreateFont(GpFontFamily *, float, int, int, GpFont **);
GpStatus GdipDeleteFont(GpFont *);
GpStatus GdipStringFormatGetGenericTypographic(GpStringFormat **);
GpStatus GdipCloneStringFormat(GpStringFormat *, GpStringFormat **);
GpStatus GdipDeleteStringFormat(GpStringFormat *);
GpStatus GdipMeasureString(GpGraphics *, const WCHAR *, int, GpFont *, const RectF *, GpStringFormat *,
	RectF *, int *, int *);
GpStatus GdipDrawString(GpGraphics *, const WCHAR *, int, GpFont *, const RectF *, GpStringFormat *, GpBrush *);
GpStatus GdipCreateBitmapFromScan0(int, int, int, int, uint8_t *, GpImage **);
GpStatus GdipDrawImageRectRectI(GpGraphics *, GpImage *, int, int, int, int, int, int, int, int, int,
	void *, void *, void *);
GpStatus GdipDisposeImage(GpImage *);
GpStatus GdipGetImageWidth(GpImage *, unsigned *);
GpStatus GdipGetImageHeight(GpImage *, unsigned *);
GpStatus GdipGetImageGraphicsContext(GpImage *, GpGraphics **);
GpStatus GdipDeleteGraphics(GpGraphics *);
GpStatus GdipBitmapGetPixel(GpImage *, int, int, uint32_t *);
GpStatus GdipBitmapSetPixel(GpImage *, int, int, uint32_t);

enum { UnitPixel = 2, SmoothingModeNone = 3, LineCapRound = 2, DashCapRound = 2, LineJoinRound = 2, PixelFormat32bppARGB = 0x26200A };
enum { PS_NULL = 5, TRANSPARENT = 1, OPAQUE = 2, R2_COPYPEN = 13, TA_RIGHT = 2, TA_CENTER = 6,
	TA_BOTTOM = 8, TA_BASELINE = 24, BLACKONWHITE = 1 };
enum { FREE, PEN, BRUSH, FONT, DC };

typedef struct {
	int mem;				/* a memory DC of CreateCompatibleDC, else a GpGraphics */
	GpGraphics *g;
	uintptr_t pen, brush, font;
	GpImage *bitmap;
	int x, y, bkmode, align, rop2, stretch;
	uint32_t textcolor, bkcolor;
} DCState;

typedef struct {
	int kind, gen, stock;
	uint32_t color;			/* COLORREF 0x00BBGGRR */
	int style, width;		/* pens */
	int height, escapement, weight, italic, underline, strikeout;	/* fonts */
	char face[64];
	DCState dc;
} Obj;

#define TAG ((uintptr_t)1 << 62)
static Obj *objs;
static int nobjs;
static DCState **gdcs;		/* states of the GpGraphics handed out by GetHdc */
static int ngdcs;

static uintptr_t handle(int i) { return TAG | ((uintptr_t)objs[i].gen << 24) | (uintptr_t)i; }

static Obj *get(uintptr_t h, int kind)
{
	int i = (int)(h & 0xFFFFFF);
	if ((h & TAG) == 0 || i >= nobjs || objs[i].kind != kind || handle(i) != h)
		return NULL;
	return &objs[i];
}

static uintptr_t create(int kind)
{
	int i;
	for (i = nobjs < 3 ? nobjs : 3; i < nobjs && objs[i].kind != FREE; i++)	/* 0-2: stock objects */
		;
	if (i == nobjs) {
		objs = realloc(objs, ++nobjs * sizeof(Obj));
		objs[i].gen = 0;
	}
	int gen = objs[i].gen + 1;
	memset(&objs[i], 0, sizeof(Obj));
	objs[i].kind = kind;
	objs[i].gen = gen & 0x3FFFFFFF;
	return handle(i);
}

static void stock(void)
{
	if (nobjs)
		return;
	create(PEN); create(BRUSH); create(FONT);	/* black pen, white brush, system font */
	objs[0].stock = objs[1].stock = objs[2].stock = 1;
	objs[0].width = 1;
	objs[1].color = 0xFFFFFF;
	objs[2].height = 16;
	strcpy(objs[2].face, "Sans");
}

static void init_dc(DCState *d, int mem, GpGraphics *g)
{
	memset(d, 0, sizeof(*d));
	d->mem = mem;
	d->g = g;
	d->pen = handle(0);
	d->brush = handle(1);
	d->font = handle(2);
	d->bkmode = OPAQUE;
	d->rop2 = R2_COPYPEN;
	d->stretch = BLACKONWHITE;
	d->bkcolor = 0xFFFFFF;
}

static DCState *dc(void *hdc)
{
	stock();
	Obj *o = get((uintptr_t)hdc, DC);
	if (o)
		return &o->dc;
	if (hdc == NULL || ((uintptr_t)hdc & TAG))
		return NULL;
	for (int i = 0; i < ngdcs; i++)
		if (gdcs[i]->g == hdc)
			return gdcs[i];
	gdcs = realloc(gdcs, ++ngdcs * sizeof(DCState *));
	gdcs[ngdcs - 1] = malloc(sizeof(DCState));
	init_dc(gdcs[ngdcs - 1], 0, hdc);
	return gdcs[ngdcs - 1];
}

static uint32_t argb(uint32_t cr)
{
	return 0xFF000000u | (cr & 0xFF) << 16 | (cr & 0xFF00) | (cr >> 16 & 0xFF);
}

/* Opens drawing on the DC's graphics (for a memory DC, on its bitmap); end() undoes it. */
typedef struct { GpGraphics *g; int held, smoothing; } Drawing;

static GpGraphics *begin(DCState *d, Drawing *t)
{
	t->held = 0;
	t->g = NULL;
	if (d->mem) {
		if (d->bitmap == NULL || GdipGetImageGraphicsContext(d->bitmap, &t->g) != 0)
			return NULL;
	} else {
		t->g = d->g;
		t->held = GdipReleaseDC(d->g, d->g) == 0;
	}
	GdipGetSmoothingMode(t->g, &t->smoothing);
	GdipSetSmoothingMode(t->g, SmoothingModeNone);
	return t->g;
}

static void end(DCState *d, Drawing *t)
{
	void *hdc;
	GdipSetSmoothingMode(t->g, t->smoothing);
	if (d->mem)
		GdipDeleteGraphics(t->g);
	else if (t->held)
		GdipGetDC(t->g, &hdc);
}

static GpPen *make_pen(DCState *d)
{
	Obj *p = get(d->pen, PEN);
	GpPen *pen = NULL;
	int style = p ? p->style & 15 : 0, width = p && p->width > 1 ? p->width : 1;
	if (style == PS_NULL || GdipCreatePen1(argb(p ? p->color : 0), (float)width, UnitPixel, &pen) != 0)
		return NULL;
	if (style >= 1 && style <= 4)
		GdipSetPenDashStyle(pen, style);
	if (width > 1) {
		GdipSetPenLineCap197819(pen, LineCapRound, LineCapRound, DashCapRound);
		GdipSetPenLineJoin(pen, LineJoinRound);
	}
	return pen;
}

static GpBrush *make_brush(uint32_t colorref)
{
	GpBrush *b = NULL;
	GdipCreateSolidFill(argb(colorref), &b);
	return b;
}

/* UTF-8 (Mono's marshalling of string on Linux) to UTF-16, at most max UTF-16 units. */
static WCHAR *utf16(const char *s, int max, int *len)
{
	const unsigned char *p = (const unsigned char *)s;
	WCHAR *w = malloc((strlen(s) + 1) * sizeof(WCHAR));
	int n = 0;
	while (*p && n < max) {
		uint32_t c = *p++;
		int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
		if (more)
			c &= 0x3F >> more;
		for (; more && (*p & 0xC0) == 0x80; more--)
			c = c << 6 | (*p++ & 0x3F);
		if (c >= 0x10000 && n + 1 < max) {
			w[n++] = 0xD800 + ((c - 0x10000) >> 10);
			c = 0xDC00 + (c & 0x3FF);
		}
		w[n++] = (WCHAR)c;
	}
	w[n] = 0;
	if (len)
		*len = n;
	return w;
}

uintptr_t CreatePen(int style, int width, int color)
{
	stock();
	uintptr_t h = create(PEN);
	Obj *o = get(h, PEN);
	o->style = style;
	o->width = width;
	o->color = (uint32_t)color;
	return h;
}

uintptr_t CreateSolidBrush(int color)
{
	stock();
	uintptr_t h = create(BRUSH);
	get(h, BRUSH)->color = (uint32_t)color;
	return h;
}

uintptr_t CreateFont(int height, int width, int escapement, int orientation, int weight, int italic,
	int underline, int strikeout, int charset, int outprec, int clipprec, int quality, int family,
	const char *face)
{
	stock();
	uintptr_t h = create(FONT);
	Obj *o = get(h, FONT);
	o->height = height;
	o->escapement = escapement;
	o->weight = weight;
	o->italic = italic;
	o->underline = underline;
	o->strikeout = strikeout;
	strncpy(o->face, face ? face : "", sizeof(o->face) - 1);
	return h;
}

uintptr_t SelectObject(void *hdc, uintptr_t h)
{
	DCState *d = dc(hdc);
	uintptr_t old;
	if (d == NULL || h == 0)
		return 0;
	uintptr_t *slot = get(h, PEN) ? &d->pen : get(h, BRUSH) ? &d->brush : get(h, FONT) ? &d->font : NULL;
	if (slot) {
		old = *slot;
		*slot = h;
		return old;
	}
	if (h & TAG)
		return 0;
	old = (uintptr_t)d->bitmap;	/* a GpBitmap from Bitmap.GetHbitmap() */
	d->bitmap = (GpImage *)h;
	return old;
}

int DeleteObject(uintptr_t h)
{
	Obj *o = get(h, PEN);
	if (o == NULL)
		o = get(h, BRUSH);
	if (o == NULL)
		o = get(h, FONT);
	if (o) {
		if (!o->stock)
			o->kind = FREE;
		return 1;
	}
	if (h == 0 || (h & TAG))
		return 0;
	return GdipDisposeImage((GpImage *)h) == 0;
}

/* The BITMAP of a bitmap handle: type, width, height, width in bytes, planes, bits a pixel. */
int GetObject(uintptr_t h, int size, void *buf)
{
	struct { int32_t type, width, height, widthbytes; int16_t planes, bitspixel; void *bits; } bm;
	unsigned w, ht;
	if (h == 0 || (h & TAG) || buf == NULL || GdipGetImageWidth((GpImage *)h, &w) != 0
		|| GdipGetImageHeight((GpImage *)h, &ht) != 0)
		return 0;
	memset(&bm, 0, sizeof(bm));
	bm.width = (int32_t)w;
	bm.height = (int32_t)ht;
	bm.widthbytes = (int32_t)w * 4;
	bm.planes = 1;
	bm.bitspixel = 32;
	if (size > (int)sizeof(bm))
		size = sizeof(bm);
	memcpy(buf, &bm, size);
	return size;
}

uintptr_t CreateCompatibleDC(void *hdc)
{
	stock();
	uintptr_t h = create(DC);
	init_dc(&get(h, DC)->dc, 1, NULL);
	return h;
}

int DeleteDC(uintptr_t h)
{
	Obj *o = get(h, DC);
	if (o == NULL)
		return 0;
	o->kind = FREE;
	return 1;
}

int MoveToEx(void *hdc, int x, int y, int oldp)
{
	DCState *d = dc(hdc);
	if (d == NULL)
		return 0;
	d->x = x;
	d->y = y;
	return 1;
}

int LineTo(void *hdc, int x, int y)
{
	DCState *d = dc(hdc);
	Drawing t;
	if (d == NULL)
		return 0;
	GpPen *pen = make_pen(d);
	if (pen && begin(d, &t)) {
		GdipDrawLineI(t.g, pen, d->x, d->y, x, y);
		end(d, &t);
	}
	if (pen)
		GdipDeletePen(pen);
	d->x = x;
	d->y = y;
	return 1;
}

/* Filled with the selected brush and outlined with the selected pen, within right and bottom. */
int Ellipse(void *hdc, int left, int top, int right, int bottom)
{
	DCState *d = dc(hdc);
	Drawing t;
	Obj *b;
	if (d == NULL || !begin(d, &t))
		return 0;
	if ((b = get(d->brush, BRUSH)) != NULL) {
		GpBrush *brush = make_brush(b->color);
		GdipFillEllipseI(t.g, brush, left, top, right - left - 1, bottom - top - 1);
		GdipDeleteBrush(brush);
	}
	GpPen *pen = make_pen(d);
	if (pen) {
		GdipDrawEllipseI(t.g, pen, left, top, right - left - 1, bottom - top - 1);
		GdipDeletePen(pen);
	}
	end(d, &t);
	return 1;
}

/* Text at (x, y) after the alignment flags, turned by the font's escapement (tenths of a degree,
 * counter-clockwise), on a background of the background colour when the mode is OPAQUE. A
 * positive font height is the cell height (ascent + descent), a negative one the em height. */
int TextOut(void *hdc, int x, int y, const char *s, int len)
{
	DCState *d = dc(hdc);
	Obj *f;
	Drawing t;
	GpFontFamily *family = NULL;
	GpFont *font = NULL;
	GpStringFormat *typographic, *format = NULL;
	uint16_t emh = 0, asc = 0, desc = 0;
	void *matrix = NULL;
	int n, style;
	RectF layout = { 0, 0, 0, 0 }, box;
	if (d == NULL || s == NULL || !begin(d, &t))
		return 0;
	if ((f = get(d->font, FONT)) == NULL)
		f = &objs[2];
	WCHAR *w = utf16(f->face, 63, NULL);
	if (GdipCreateFontFamilyFromName(w, NULL, &family) != 0)
		GdipGetGenericFontFamilySansSerif(&family);
	free(w);
	style = (f->weight >= 600 ? 1 : 0) | (f->italic ? 2 : 0) | (f->underline ? 4 : 0) | (f->strikeout ? 8 : 0);
	GdipGetEmHeight(family, style, &emh);
	GdipGetCellAscent(family, style, &asc);
	GdipGetCellDescent(family, style, &desc);
	float em = f->height < 0 ? -f->height : f->height > 0 && asc + desc > 0
		? (float)f->height * emh / (asc + desc) : 16;
	float ascent = emh ? em * asc / emh : em, height = emh ? em * (asc + desc) / emh : em;
	GdipCreateFont(family, em, style, UnitPixel, &font);
	GdipStringFormatGetGenericTypographic(&typographic);
	GdipCloneStringFormat(typographic, &format);
	w = utf16(s, len, &n);
	memset(&box, 0, sizeof(box));
	GdipMeasureString(t.g, w, n, font, &layout, format, &box, NULL, NULL);
	layout.X = (d->align & TA_CENTER) == TA_CENTER ? -box.Width / 2 : (d->align & TA_RIGHT) ? -box.Width : 0;
	layout.Y = (d->align & TA_BASELINE) == TA_BASELINE ? -ascent : (d->align & TA_BOTTOM) ? -height : 0;
	GdipCreateMatrix(&matrix);
	GdipGetWorldTransform(t.g, matrix);
	GdipTranslateWorldTransform(t.g, (float)x, (float)y, 0);
	if (f->escapement)
		GdipRotateWorldTransform(t.g, -f->escapement / 10.0f, 0);
	if (d->bkmode == OPAQUE) {
		GpBrush *bk = make_brush(d->bkcolor);
		GdipFillRectangle(t.g, bk, layout.X, layout.Y, box.Width, height);
		GdipDeleteBrush(bk);
	}
	GpBrush *brush = make_brush(d->textcolor);
	GdipDrawString(t.g, w, n, font, &layout, format, brush);
	GdipDeleteBrush(brush);
	GdipSetWorldTransform(t.g, matrix);	/* not Save/RestoreGraphics, which leave libgdiplus' */
	GdipDeleteMatrix(matrix);		/* visible clip bounds turned */
	free(w);
	GdipDeleteStringFormat(format);
	GdipDeleteFont(font);
	GdipDeleteFontFamily(family);
	end(d, &t);
	return 1;
}

unsigned SetTextAlign(void *hdc, int align)
{
	DCState *d = dc(hdc);
	if (d == NULL)
		return 0xFFFFFFFF;
	unsigned old = d->align;
	d->align = align;
	return old;
}

int SetTextColor(void *hdc, int color)
{
	DCState *d = dc(hdc);
	if (d == NULL)
		return -1;
	int old = (int)d->textcolor;
	d->textcolor = (uint32_t)color;
	return old;
}

int SetBkColor(void *hdc, int color)
{
	DCState *d = dc(hdc);
	if (d == NULL)
		return -1;
	int old = (int)d->bkcolor;
	d->bkcolor = (uint32_t)color;
	return old;
}

int SetBkMode(void *hdc, int mode)
{
	DCState *d = dc(hdc);
	if (d == NULL)
		return 0;
	int old = d->bkmode;
	d->bkmode = mode;
	return old;
}

int SetROP2(void *hdc, int mode)
{
	DCState *d = dc(hdc);
	if (d == NULL)
		return 0;
	int old = d->rop2;
	d->rop2 = mode;
	return old;
}

int SetStretchBltMode(void *hdc, int mode)
{
	DCState *d = dc(hdc);
	if (d == NULL)
		return 0;
	int old = d->stretch;
	d->stretch = mode;
	return old;
}

int SetPixel(void *hdc, int x, int y, int color)
{
	DCState *d = dc(hdc);
	Drawing t;
	if (d == NULL)
		return -1;
	if (d->mem)
		return d->bitmap && GdipBitmapSetPixel(d->bitmap, x, y, argb((uint32_t)color)) == 0 ? color : -1;
	if (!begin(d, &t))
		return -1;
	GpBrush *brush = make_brush((uint32_t)color);
	GdipFillRectangleI(t.g, brush, x, y, 1, 1);
	GdipDeleteBrush(brush);
	end(d, &t);
	return color;
}

/* Reads the bitmap selected into a memory DC; a graphics can't be read (CLR_INVALID). */
int GetPixel(void *hdc, int x, int y)
{
	DCState *d = dc(hdc);
	uint32_t c;
	if (d == NULL || !d->mem || d->bitmap == NULL || GdipBitmapGetPixel(d->bitmap, x, y, &c) != 0)
		return -1;
	return (int)((c & 0xFF) << 16 | (c & 0xFF00) | (c >> 16 & 0xFF));
}

typedef struct {
	uint32_t biSize;
	int32_t biWidth, biHeight;
	uint16_t biPlanes, biBitCount;
	uint32_t biCompression, biSizeImage;
	int32_t biXPelsPerMeter, biYPelsPerMeter;
	uint32_t biClrUsed, biClrImportant;
	uint8_t colors[];		/* RGBQUADs: blue, green, red, reserved */
} BITMAPINFO;

/* Copies the source rectangle of a device-independent bitmap (rows bottom-up for a positive
 * biHeight, where ys counts from the bottom) onto the destination rectangle, stretched with
 * nearest neighbours; a negative extent mirrors. The stretching is done here, on the visible part
 * of the destination only, and the result drawn unscaled (libgdiplus leaves a strip one row high
 * unstretched and blends the edges of others). Returns the number of source rows. */
int StretchDIBits(void *hdc, int xd, int yd, int wd, int hd, int xs, int ys, int ws, int hs,
	const uint8_t *bits, const BITMAPINFO *bmi, unsigned usage, unsigned rop)
{
	DCState *d = dc(hdc);
	Drawing t;
	GpImage *img = NULL;
	GpRect vis;
	if (d == NULL || bits == NULL || bmi == NULL || bmi->biCompression != 0)
		return 0;
	int bpp = bmi->biBitCount, W = bmi->biWidth, H = abs(bmi->biHeight);
	int stride = (int)(((int64_t)W * bpp + 31) / 32 * 4);
	int flipx = (wd < 0) != (ws < 0), flipy = (hd < 0) != (hs < 0);
	int sx = ws < 0 ? xs + ws : xs, sy = hs < 0 ? ys + hs : ys, sw = abs(ws), sh = abs(hs);
	int dx = wd < 0 ? xd + wd : xd, dy = hd < 0 ? yd + hd : yd, dw = abs(wd), dh = abs(hd);
	if (sw == 0 || sh == 0 || dw == 0 || dh == 0 || W <= 0
		|| (bpp != 1 && bpp != 2 && bpp != 4 && bpp != 8 && bpp != 16 && bpp != 24 && bpp != 32)
		|| !begin(d, &t))
		return 0;
	if (d->mem || GdipGetVisibleClipBoundsI(t.g, &vis) != 0) {
		vis.X = dx; vis.Y = dy; vis.Width = dw; vis.Height = dh;
	}
	int x0 = dx > vis.X ? dx : vis.X, x1 = dx + dw < vis.X + vis.Width ? dx + dw : vis.X + vis.Width;
	int y0 = dy > vis.Y ? dy : vis.Y, y1 = dy + dh < vis.Y + vis.Height ? dy + dh : vis.Y + vis.Height;
	uint32_t *buf = x1 > x0 && y1 > y0 ? calloc((size_t)(x1 - x0) * (y1 - y0), 4) : NULL;
	for (int Y = y0; buf && Y < y1; Y++) {
		int r = (int)((int64_t)(flipy ? dy + dh - 1 - Y : Y - dy) * sh / dh);	/* row from the top */
		int m = bmi->biHeight > 0 ? sy + sh - 1 - r : sy + r;			/* row in memory */
		if (m < 0 || m >= H)
			continue;
		const uint8_t *row = bits + (size_t)m * stride;
		uint32_t *out = buf + (size_t)(Y - y0) * (x1 - x0);
		for (int X = x0; X < x1; X++) {
			int x = sx + (int)((int64_t)(flipx ? dx + dw - 1 - X : X - dx) * sw / dw);
			uint32_t b, g, rd;
			if (x < 0 || x >= W)
				continue;
			if (bpp <= 8) {
				int i = row[x * bpp / 8] >> (8 - bpp - x * bpp % 8) & ((1 << bpp) - 1);
				b = bmi->colors[i * 4]; g = bmi->colors[i * 4 + 1]; rd = bmi->colors[i * 4 + 2];
			} else if (bpp == 16) {
				int v = row[x * 2] | row[x * 2 + 1] << 8;
				b = (v & 31) << 3; g = (v >> 5 & 31) << 3; rd = (v >> 10 & 31) << 3;
			} else {
				const uint8_t *p = row + x * (bpp / 8);
				b = p[0]; g = p[1]; rd = p[2];
			}
			out[X - x0] = 0xFF000000u | rd << 16 | g << 8 | b;
		}
	}
	if (buf && GdipCreateBitmapFromScan0(x1 - x0, y1 - y0, (x1 - x0) * 4, PixelFormat32bppARGB,
		(uint8_t *)buf, &img) == 0) {
		GdipDrawImageRectRectI(t.g, img, x0, y0, x1 - x0, y1 - y0, 0, 0, x1 - x0, y1 - y0, UnitPixel,
			NULL, NULL, NULL);
		GdipDisposeImage(img);
	}
	end(d, &t);
	free(buf);
	return sh;
}
