/* Stands in for user32.dll's GetKeyState on Linux, where Mono has no user32: answers bit 0,
   the toggle state, of Caps Lock (VK 0x14) and Num Lock (VK 0x90) from the X server's locked
   modifiers, and of Insert (VK 0x2D), which X keeps no lock for, from a toggle that flips on
   every Insert press the X server reports (XInput2 raw key events, watched from the first call).
   Xceed.SmartUI.dll.config maps user32.dll to this library for Mono. */
#include <X11/Xlib.h>
#include <X11/XKBlib.h>
#include <X11/keysym.h>
#include <X11/extensions/XInput2.h>

static Display *display;
static int xiOpcode, insertToggle;
static KeyCode insertCode;

static void open_display(void)
{
  int event, error, major = 2, minor = 2;
  unsigned char bits[XIMaskLen(XI_LASTEVENT)] = { 0 };
  XIEventMask mask = { XIAllMasterDevices, sizeof bits, bits };

  if (!(display = XOpenDisplay(NULL)))
    return;
  insertCode = XKeysymToKeycode(display, XK_Insert);
  if (XQueryExtension(display, "XInputExtension", &xiOpcode, &event, &error)
      && XIQueryVersion(display, &major, &minor) == Success) {
    XISetMask(bits, XI_RawKeyPress);
    XISelectEvents(display, DefaultRootWindow(display), &mask, 1);
    XFlush(display);
  }
}

int GetKeyState(int virtualKey)
{
  XkbStateRec state;
  unsigned int modifier = 0;

  if (!display)
    open_display();
  if (!display)
    return 0;

  while (XPending(display)) {
    XEvent event;
    XNextEvent(display, &event);
    if (event.xcookie.type == GenericEvent && event.xcookie.extension == xiOpcode
        && XGetEventData(display, &event.xcookie)) {
      if (((XIRawEvent *)event.xcookie.data)->detail == insertCode)
        insertToggle ^= 1;
      XFreeEventData(display, &event.xcookie);
    }
  }

  if (virtualKey == 0x2D)
    return insertToggle;
  if (virtualKey == 0x14)
    modifier = LockMask;
  else if (virtualKey == 0x90)
    modifier = XkbKeysymToModifiers(display, XK_Num_Lock);
  XkbGetState(display, XkbUseCoreKbd, &state);
  return (state.locked_mods & modifier) != 0;
}
