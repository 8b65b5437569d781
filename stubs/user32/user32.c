/*
 * Stand-in for user32.dll over the X server (Xlib), with only the calls of selreNia.Win32 that
 * the programs make: RegisterHotKey, UnregisterHotKey, EnumWindows, GetWindowText, GetClassName,
 * SendMessage and DestroyIcon. A hotkey is a key grab on the root window; its press is posted to
 * the registering window as WM_HOTKEY the way Mono's X11 driver takes posted messages
 * (_SWF_PostMessageAtom).
 */
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>
#include <X11/keysym.h>
#include <dlfcn.h>
#include <pthread.h>
#include <poll.h>
#include <string.h>
#include <stdlib.h>

#define WM_HOTKEY 0x0312
#define MOD_ALT 1
#define MOD_CONTROL 2
#define MOD_SHIFT 4
#define MOD_WIN 8
#define MAX_HOTKEYS 256

typedef struct { long hwnd; int id; unsigned int mods; KeyCode code; } hotkey_t;

static Display *dpy;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static hotkey_t hotkeys[MAX_HOTKEYS];
static int count;
static int grab_failed;

/* NumLock and CapsLock must not stop a hotkey, so each grab is made with them too. */
static const unsigned int lock_masks[] = { 0, LockMask, Mod2Mask, LockMask | Mod2Mask };

static unsigned int x_mods(unsigned int mods)
{
	return ((mods & MOD_ALT) ? Mod1Mask : 0) | ((mods & MOD_CONTROL) ? ControlMask : 0)
		| ((mods & MOD_SHIFT) ? ShiftMask : 0) | ((mods & MOD_WIN) ? Mod4Mask : 0);
}

/* A Keys value as an X keysym: letters, digits and F1-F12. */
static KeySym keysym_of(unsigned int vk)
{
	if (vk >= 'A' && vk <= 'Z') return XK_a + (vk - 'A');
	if (vk >= '0' && vk <= '9') return XK_0 + (vk - '0');
	if (vk >= 0x70 && vk <= 0x7B) return XK_F1 + (vk - 0x70);
	return NoSymbol;
}

static void post(Display *d, long hwnd, long msg, long wparam, long lparam)
{
	XEvent ev;
	memset(&ev, 0, sizeof ev);
	ev.xclient.type = ClientMessage;
	ev.xclient.window = hwnd;
	ev.xclient.message_type = XInternAtom(d, "_SWF_PostMessageAtom", False);
	ev.xclient.format = 32;
	ev.xclient.data.l[0] = hwnd;
	ev.xclient.data.l[1] = msg;
	ev.xclient.data.l[2] = wparam;
	ev.xclient.data.l[3] = lparam;
	XSendEvent(d, hwnd, False, NoEventMask, &ev);
	XFlush(d);
}

static void *listen_keys(void *unused)
{
	struct pollfd pfd = { ConnectionNumber(dpy), POLLIN, 0 };
	for (;;) {
		pthread_mutex_lock(&lock);
		while (XPending(dpy)) {
			XEvent ev;
			XNextEvent(dpy, &ev);
			if (ev.type != KeyPress) continue;
			unsigned int state = ev.xkey.state & (ShiftMask | ControlMask | Mod1Mask | Mod4Mask);
			for (int i = 0; i < count; i++)
				if (hotkeys[i].code == ev.xkey.keycode && hotkeys[i].mods == state)
					post(dpy, hotkeys[i].hwnd, WM_HOTKEY, hotkeys[i].id, 0);
		}
		pthread_mutex_unlock(&lock);
		poll(&pfd, 1, 100);
	}
	return unused;
}

static int on_grab_error(Display *d, XErrorEvent *e)
{
	grab_failed = 1;
	return 0;
}

/* Opens the display on first use and starts the thread that reads the key presses. */
static int open_display(void)
{
	if (dpy) return 1;
	dpy = XOpenDisplay(NULL);
	if (!dpy) return 0;
	pthread_t thread;
	pthread_create(&thread, NULL, listen_keys, NULL);
	pthread_detach(thread);
	return 1;
}

static void grab(KeyCode code, unsigned int mods, int on)
{
	Window root = DefaultRootWindow(dpy);
	for (int i = 0; i < 4; i++)
		if (on) XGrabKey(dpy, code, mods | lock_masks[i], root, True, GrabModeAsync, GrabModeAsync);
		else XUngrabKey(dpy, code, mods | lock_masks[i], root);
}

int RegisterHotKey(long hwnd, int id, unsigned int mods, unsigned int vk)
{
	KeySym sym = keysym_of(vk);
	if (sym == NoSymbol || !open_display()) return 0;
	pthread_mutex_lock(&lock);
	KeyCode code = XKeysymToKeycode(dpy, sym);
	unsigned int xm = x_mods(mods);
	int ok = code != 0 && count < MAX_HOTKEYS;
	/* A combination already held, here or by another program, is refused as Windows does. */
	for (int i = 0; ok && i < count; i++)
		if (hotkeys[i].code == code && hotkeys[i].mods == xm) ok = 0;
	if (ok) {
		XErrorHandler old = XSetErrorHandler(on_grab_error);
		grab_failed = 0;
		grab(code, xm, 1);
		XSync(dpy, False);
		XSetErrorHandler(old);
		if (grab_failed) {
			grab(code, xm, 0);
			XSync(dpy, False);
			ok = 0;
		} else {
			hotkeys[count].hwnd = hwnd;
			hotkeys[count].id = id;
			hotkeys[count].mods = xm;
			hotkeys[count].code = code;
			count++;
		}
	}
	pthread_mutex_unlock(&lock);
	return ok;
}

int UnregisterHotKey(long hwnd, int id)
{
	int found = 0;
	if (!dpy) return 0;
	pthread_mutex_lock(&lock);
	for (int i = 0; i < count; i++)
		if (hotkeys[i].hwnd == hwnd && hotkeys[i].id == id) {
			grab(hotkeys[i].code, hotkeys[i].mods, 0);
			XFlush(dpy);
			hotkeys[i] = hotkeys[--count];
			found = 1;
			break;
		}
	pthread_mutex_unlock(&lock);
	return found;
}

typedef int (*enum_proc)(int hwnd, int lparam);

/* Top of the stacking order first, as on Windows: XQueryTree lists the bottom first. */
int EnumWindows(enum_proc callback, int lparam)
{
	Display *d = XOpenDisplay(NULL);
	Window root, parent, *children = NULL;
	unsigned int n = 0;
	if (!d) return 0;
	XQueryTree(d, DefaultRootWindow(d), &root, &parent, &children, &n);
	XCloseDisplay(d);
	for (unsigned int i = n; i > 0; i--)
		if (!callback((int)children[i - 1], lparam)) break;
	if (children) XFree(children);
	return 1;
}

/* The title as UTF-8: _NET_WM_NAME, else WM_NAME. */
void GetWindowText(int hwnd, char *text, int max)
{
	Display *d = XOpenDisplay(NULL);
	Atom type;
	int format;
	unsigned long n, after;
	unsigned char *value = NULL;
	text[0] = 0;
	if (!d) return;
	if (XGetWindowProperty(d, hwnd, XInternAtom(d, "_NET_WM_NAME", False), 0, max, False,
			XInternAtom(d, "UTF8_STRING", False), &type, &format, &n, &after, &value) != Success || !value)
		XGetWindowProperty(d, hwnd, XA_WM_NAME, 0, max, False, AnyPropertyType, &type, &format, &n, &after, &value);
	if (value) {
		strncpy(text, (char *)value, max - 1);
		text[max - 1] = 0;
		XFree(value);
	}
	XCloseDisplay(d);
}

void GetClassName(int hwnd, char *text, int max)
{
	Display *d = XOpenDisplay(NULL);
	XClassHint hint = { NULL, NULL };
	text[0] = 0;
	if (!d) return;
	if (XGetClassHint(d, hwnd, &hint)) {
		strncpy(text, hint.res_class ? hint.res_class : "", max - 1);
		text[max - 1] = 0;
		XFree(hint.res_name);
		XFree(hint.res_class);
	}
	XCloseDisplay(d);
}

/*
 * Posts msg to the window's message queue. Mono keeps a Form's handle in the one child of its
 * top-level window, so a top-level window passes the message on to that child.
 */
int SendMessage(int hwnd, unsigned int msg, int wparam, int lparam)
{
	Display *d = XOpenDisplay(NULL);
	Window root, parent, *children = NULL, target = hwnd;
	unsigned int n = 0;
	if (!d) return 0;
	if (XQueryTree(d, hwnd, &root, &parent, &children, &n) && parent == root && n == 1)
		target = children[0];
	if (children) XFree(children);
	post(d, target, msg, wparam, lparam);
	XCloseDisplay(d);
	return 0;
}

/* The icons come from stubs/shell32 as libgdiplus images, so destroying one disposes the image. */
int DestroyIcon(void *icon)
{
	static int (*dispose)(void *);
	if (!dispose) {
		void *gdiplus = dlopen("libgdiplus.so.0", RTLD_NOW);
		if (!gdiplus) gdiplus = dlopen("libgdiplus.so", RTLD_NOW);
		if (!gdiplus) return 0;
		dispose = (int (*)(void *))dlsym(gdiplus, "GdipDisposeImage");
	}
	return icon && dispose(icon) == 0;
}
