/* Stand-in for the Windows CE window libraries (coredll.dll, commctrl.dll) that DateTimeControl calls, which
 * these machines lack. It keeps, for each window it creates, the window's rectangle and the SYSTEMTIME of a
 * date/time picker, and answers only the calls Win32.cs declares and DateTimeControl makes. Built by
 * Stubs.csproj with the machine's C compiler as libCoredll.so; PrimeLogControl.dll.config maps the imports to it. */
#include <string.h>
#include <time.h>

#define MAX_WINDOWS 256
#define DTM_GETSYSTEMTIME 0x1001
#define DTM_SETSYSTEMTIME 0x1002
#define SWP_NOSIZE 0x0001
#define SWP_NOMOVE 0x0002

typedef struct { unsigned short year, month, dayOfWeek, day, hour, minute, second, milliseconds; } SYSTEMTIME;
typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int used; RECT rect; SYSTEMTIME time; } WINDOW;

static WINDOW windows[MAX_WINDOWS];

static WINDOW *find(void *handle)
{
    long index = (long)handle;
    return (index > 0 && index < MAX_WINDOWS && windows[index].used) ? &windows[index] : 0;
}

int InitCommonControlsEx(void *init)
{
    return init != 0;
}

/* The stand-in holds no window titles of Mono's forms, so it finds none. */
void *FindWindow(const char *className, const char *windowName)
{
    return 0;
}

void *CreateWindowEx(int exStyle, const char *className, const char *windowName, unsigned int style,
                     int x, int y, int width, int height, void *parent, int menu, int instance, void *param)
{
    for (long i = 1; i < MAX_WINDOWS; i++)
    {
        if (!windows[i].used)
        {
            time_t now = time(0);
            struct tm *local = localtime(&now);
            WINDOW *w = &windows[i];
            w->used = 1;
            w->rect.left = x;
            w->rect.top = y;
            w->rect.right = x + width;
            w->rect.bottom = y + height;
            w->time.year = local->tm_year + 1900;
            w->time.month = local->tm_mon + 1;
            w->time.dayOfWeek = local->tm_wday;
            w->time.day = local->tm_mday;
            w->time.hour = local->tm_hour;
            w->time.minute = local->tm_min;
            w->time.second = local->tm_sec;
            w->time.milliseconds = 0;
            return (void *)i;
        }
    }
    return 0;
}

int SetWindowPos(void *handle, void *insertAfter, int x, int y, int cx, int cy, unsigned int flags)
{
    WINDOW *w = find(handle);
    if (!w)
        return 0;
    int width = w->rect.right - w->rect.left, height = w->rect.bottom - w->rect.top;
    if (!(flags & SWP_NOMOVE))
    {
        w->rect.left = x;
        w->rect.top = y;
    }
    if (!(flags & SWP_NOSIZE))
    {
        width = cx;
        height = cy;
    }
    w->rect.right = w->rect.left + width;
    w->rect.bottom = w->rect.top + height;
    return 1;
}

int GetWindowRect(void *handle, RECT *rect)
{
    WINDOW *w = find(handle);
    if (!w)
        return 0;
    *rect = w->rect;
    return 1;
}

int SendMessageW(void *handle, unsigned int message, int wParam, SYSTEMTIME *time)
{
    WINDOW *w = find(handle);
    if (!w || !time)
        return -1;
    if (message == DTM_GETSYSTEMTIME)
        *time = w->time;
    else if (message == DTM_SETSYSTEMTIME)
        w->time = *time;
    else
        return -1;
    return 0;
}
