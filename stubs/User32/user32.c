/*
 * Stand-in for Windows' user32.dll on Linux: only mouse_event, which the keyboard swipe dialog
 * (GenericKeyboardSwipeReaderCL's frmKeyboardCardSwipe) calls to click itself. It makes the same left button press and
 * release at the pointer through the X server's XTest extension. Built by the build with gcc
 * as libuser32.so (Mono looks for user32.dll under that name).
 */
#include <X11/Xlib.h>
#include <X11/extensions/XTest.h>

#define MOUSEEVENTF_LEFTDOWN 0x0002
#define MOUSEEVENTF_LEFTUP 0x0004

void mouse_event(unsigned int flags, unsigned int dx, unsigned int dy, unsigned int data, void *extra)
{
    Display *display = XOpenDisplay(NULL);
    if (display == NULL)
        return;
    if (flags & MOUSEEVENTF_LEFTDOWN)
        XTestFakeButtonEvent(display, 1, True, CurrentTime);
    if (flags & MOUSEEVENTF_LEFTUP)
        XTestFakeButtonEvent(display, 1, False, CurrentTime);
    XFlush(display);
    XCloseDisplay(display);
}
