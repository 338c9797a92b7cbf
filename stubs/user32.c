/*
 * A plain stand-in for Windows' User32.dll, so that the project runs under Mono where that
 * library does not exist. It is not the Windows windowing host: it holds only the five
 * functions the project calls, and keeps for each window handle and bar (SB_HORZ, SB_VERT) a
 * scroll position. Knowing no window's range, it clamps nothing, and the system's own move and
 * size loop (WM_NCLBUTTONDOWN) is not run. Built into libUser32.so by User32.targets.
 */
#include <stdlib.h>

#define SB_HORZ 0
#define SB_VERT 1
#define SB_LINEUP 0
#define SB_LINEDOWN 1
#define SB_THUMBPOSITION 4
#define WM_HSCROLL 0x0114
#define WM_VSCROLL 0x0115
#define EM_LINESCROLL 0x00B6

struct window
{
    void *handle;
    int position[2];
    struct window *next;
};

static struct window *windows;

/* The window's record, made on first use when add is set. */
static struct window *find_window(void *hWnd, int add)
{
    struct window *window;
    for (window = windows; window != NULL; window = window->next)
    {
        if (window->handle == hWnd)
            return window;
    }
    if (!add)
        return NULL;
    window = calloc(1, sizeof *window);
    window->handle = hWnd;
    window->next = windows;
    windows = window;
    return window;
}

int SendMessage(void *hWnd, unsigned int msg, unsigned int wParam, int lParam)
{
    struct window *window;
    int bar = msg == WM_VSCROLL ? SB_VERT : SB_HORZ;

    if (msg == WM_HSCROLL || msg == WM_VSCROLL)
    {
        window = find_window(hWnd, 1);
        switch (wParam & 0xFFFF)
        {
        case SB_LINEUP:
            window->position[bar]--;
            break;
        case SB_LINEDOWN:
            window->position[bar]++;
            break;
        case SB_THUMBPOSITION:
            window->position[bar] = (wParam >> 16) & 0xFFFF;
            break;
        }
    }
    else if (msg == EM_LINESCROLL)
    {
        window = find_window(hWnd, 1);
        window->position[SB_VERT] += lParam;
        window->position[SB_HORZ] += (int)wParam;
    }
    return 0;
}

int GetScrollPos(void *hWnd, int nBar)
{
    struct window *window = find_window(hWnd, 0);
    return window != NULL ? window->position[nBar] : 0;
}

int GetScrollRange(void *hWnd, int nBar, int *lpMinPos, int *lpMaxPos)
{
    return 0;
}

int ShowScrollBar(void *hWnd, int wBar, int bShow)
{
    return 1;
}

int ReleaseCapture(void)
{
    return 1;
}
