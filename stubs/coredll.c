/*
 * Stand-in for the device library coredll (Windows CE), built as libcoredll.so beside Scatto.exe.
 * FindWindow and SetForegroundWindow work on the X screen through libX11; PlaySound stands in
 * for the speaker: it plays nothing and writes one line to standard error.
 */
#include <stdio.h>
#include <string.h>
#include <stdint.h>
#include <X11/Xlib.h>

static Window find(Display *display, Window window, const char *title)
{
	Window root, parent, *children, found = 0;
	unsigned int count, i;
	char *name = NULL;
	if (XFetchName(display, window, &name) && name) {
		if (strcmp(name, title) == 0)
			found = window;
		XFree(name);
	}
	if (found || !XQueryTree(display, window, &root, &parent, &children, &count))
		return found;
	for (i = 0; i < count && !found; i++)
		found = find(display, children[i], title);
	if (children)
		XFree(children);
	return found;
}

/* Returns the X window titled wndName, 0 when there is none; className is not used. */
intptr_t FindWindow(const char *className, const char *wndName)
{
	Display *display = XOpenDisplay(NULL);
	Window found;
	if (!display || !wndName)
		return 0;
	found = find(display, DefaultRootWindow(display), wndName);
	XCloseDisplay(display);
	return (intptr_t)found;
}

/* Raises the window and asks the window manager to give it the focus. */
int SetForegroundWindow(intptr_t hWnd)
{
	Display *display = XOpenDisplay(NULL);
	XWindowAttributes attributes;
	XEvent event;
	if (!display || !hWnd)
		return 0;
	memset(&event, 0, sizeof(event));
	event.xclient.type = ClientMessage;
	event.xclient.window = (Window)hWnd;
	event.xclient.message_type = XInternAtom(display, "_NET_ACTIVE_WINDOW", False);
	event.xclient.format = 32;
	event.xclient.data.l[0] = 2;
	XSendEvent(display, DefaultRootWindow(display), False, SubstructureRedirectMask | SubstructureNotifyMask, &event);
	XRaiseWindow(display, (Window)hWnd);
	if (XGetWindowAttributes(display, (Window)hWnd, &attributes) && attributes.map_state == IsViewable)
		XSetInputFocus(display, (Window)hWnd, RevertToParent, CurrentTime);
	XCloseDisplay(display);
	return 1;
}

/* The sound is a memory file (SND_MEMORY): its RIFF header gives the byte count. */
int PlaySound(const unsigned char *sound, void *module, int flags)
{
	uint32_t size = 0;
	if (sound && memcmp(sound, "RIFF", 4) == 0)
		size = (sound[4] | sound[5] << 8 | sound[6] << 16 | (uint32_t)sound[7] << 24) + 8;
	fprintf(stderr, "coredll PlaySound: %u bytes, flags 0x%x\n", size, flags);
	return 1;
}
