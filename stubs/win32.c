/* Stand-in for the Windows DLLs that FIRMWARE calls, for Mono on Linux (mapped by App.config):
 * MSVCR80.DLL's new and delete, which hand out memory below 4 GB since the program keeps native
 * pointers in 32 bits, and USER32.DLL's GetAsyncKeyState, read from the X keyboard. */
#include <stddef.h>
#include <sys/mman.h>
#include <X11/Xlib.h>
#include <X11/keysym.h>

#ifndef MAP_32BIT
#define MAP_32BIT 0
#endif

#define HEADER 16

static char *hint = (char *)0x10000000;

void *new(unsigned int size)
{
    size_t len = (size_t)size + HEADER;
    char *p = mmap(MAP_32BIT ? NULL : hint, len, PROT_READ | PROT_WRITE,
                   MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, 0);
    if (p == MAP_FAILED)
        return NULL;
    if (!MAP_32BIT)
        hint = p + ((len + 0xFFFF) & ~(size_t)0xFFFF);
    *(size_t *)p = len;
    return p + HEADER;
}

void delete(void *ptr)
{
    if (ptr) {
        char *p = (char *)ptr - HEADER;
        munmap(p, *(size_t *)p);
    }
}

short GetAsyncKeyState(int vKey)
{
    static Display *display;
    KeySym sym;
    KeyCode code;
    char keys[32];

    switch (vKey) {
    case 0x10: sym = XK_Shift_L; break;
    case 0x11: sym = XK_Control_L; break;
    case 0x12: sym = XK_Alt_L; break;
    case 0x0D: sym = XK_Return; break;
    case 0x1B: sym = XK_Escape; break;
    default:
        if (vKey == ' ' || (vKey >= '0' && vKey <= '9') || (vKey >= 'A' && vKey <= 'Z'))
            sym = vKey;
        else
            return 0;
    }
    if (!display && !(display = XOpenDisplay(NULL)))
        return 0;
    code = XKeysymToKeycode(display, sym);
    XQueryKeymap(display, keys);
    return code && (keys[code >> 3] & (1 << (code & 7))) ? (short)0x8000 : 0;
}
