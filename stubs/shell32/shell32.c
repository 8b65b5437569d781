/*
 * Stand-in for shell32.dll with the one call selreNia.egFileInfo makes: SHGetFileInfo with
 * SHGFI_ICON gives a blank icon (missing art is a blank placeholder), 16x16 with SHGFI_SMALLICON,
 * else 32x32. The handle is a libgdiplus HICON, which System.Drawing.Icon.FromHandle takes.
 */
#include <dlfcn.h>
#include <stddef.h>
#include <stdint.h>

#define SHGFI_ICON 0x100
#define SHGFI_SMALLICON 0x1
#define PIXEL_FORMAT_32BPP_ARGB 0x26200A

typedef struct { void *hIcon; int iIcon; uint32_t dwAttributes; char szDisplayName[260]; char szTypeName[80]; } SHFILEINFO;
typedef struct { uint32_t version; void *callback; int suppress_thread; int suppress_codecs; } startup_input;

typedef int (*startup_fn)(uintptr_t *, const startup_input *, void *);
typedef int (*bitmap_fn)(int, int, int, int, void *, void **);
typedef int (*hicon_fn)(void *, void **);
typedef int (*dispose_fn)(void *);

void *SHGetFileInfo(const char *path, uint32_t attributes, SHFILEINFO *info, uint32_t size, uint32_t flags)
{
	static void *gdiplus;
	static uintptr_t token;
	void *bitmap = NULL, *icon = NULL;
	int side = (flags & SHGFI_SMALLICON) ? 16 : 32;
	if (!(flags & SHGFI_ICON)) return NULL;
	if (!gdiplus) {
		startup_input input = { 1, NULL, 0, 0 };
		gdiplus = dlopen("libgdiplus.so.0", RTLD_NOW);
		if (!gdiplus) gdiplus = dlopen("libgdiplus.so", RTLD_NOW);
		if (!gdiplus) return NULL;
		((startup_fn)dlsym(gdiplus, "GdiplusStartup"))(&token, &input, NULL);
	}
	if (((bitmap_fn)dlsym(gdiplus, "GdipCreateBitmapFromScan0"))(side, side, 0, PIXEL_FORMAT_32BPP_ARGB, NULL, &bitmap) != 0)
		return NULL;
	((hicon_fn)dlsym(gdiplus, "GdipCreateHICONFromBitmap"))(bitmap, &icon);
	((dispose_fn)dlsym(gdiplus, "GdipDisposeImage"))(bitmap);
	info->hIcon = icon;
	return (void *)1;
}
