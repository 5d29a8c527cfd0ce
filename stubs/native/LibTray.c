/*
 * Stand-in for the device kit's LibTray.dll, so Miteren starts on a Windows PC without the kit.
 * Only the functions Miteren's TrayManager calls, over the Win32 shell API: a tray icon with a
 * tooltip, a left-click callback and a right-click menu whose entries run their callbacks.
 * Every call comes from TrayManager's one tray task, so the hidden window lives on that thread.
 */
#include <windows.h>
#include <shellapi.h>
#include <string.h>

#ifdef _MSC_VER
#pragma comment(lib, "user32.lib")
#pragma comment(lib, "shell32.lib")
#endif

#define EXPORT __declspec(dllexport)
#define WM_TRAYICON (WM_APP + 1)
#define MAX_MENU 16
#define WINDOW_CLASS "MiterenTrayWindow"

typedef void (*TrayCallback)(void);

typedef struct
{
    char id[64];
    char text[128];
    TrayCallback callback;
} TrayMenuItem;

static char tooltip[128];
static char iconFile[MAX_PATH];
static TrayCallback onLeftClick;
static TrayMenuItem items[MAX_MENU];
static int itemCount;
static HWND window;
static HMENU menu;
static HICON icon;
static NOTIFYICONDATAA notifyIcon;

/* Shows the menu at the cursor and runs the picked entry's callback. Commands are item index + 1. */
static void ShowTrayMenu(void)
{
    POINT cursor;
    int command;

    GetCursorPos(&cursor);
    SetForegroundWindow(window);
    command = (int)TrackPopupMenu(menu, TPM_RETURNCMD | TPM_RIGHTBUTTON, cursor.x, cursor.y, 0, window, NULL);
    PostMessageA(window, WM_NULL, 0, 0);
    if (command > 0 && items[command - 1].callback)
    {
        items[command - 1].callback();
    }
}

static LRESULT CALLBACK TrayWindowProc(HWND hwnd, UINT message, WPARAM wParam, LPARAM lParam)
{
    if (message == WM_TRAYICON)
    {
        if (lParam == WM_LBUTTONUP && onLeftClick)
        {
            onLeftClick();
        }
        else if (lParam == WM_RBUTTONUP)
        {
            ShowTrayMenu();
        }
        return 0;
    }
    return DefWindowProcA(hwnd, message, wParam, lParam);
}

EXPORT void __cdecl CreateTrayInstance(const char *appName, const char *iconPath, TrayCallback leftCallback)
{
    lstrcpynA(tooltip, appName, sizeof(tooltip));
    lstrcpynA(iconFile, iconPath, sizeof(iconFile));
    onLeftClick = leftCallback;
    itemCount = 0;
}

/* The name "-" adds a separator. */
EXPORT void __cdecl AddTrayMenu(const char *menuId, const char *menuName, TrayCallback menuCallback)
{
    if (itemCount == MAX_MENU)
    {
        return;
    }
    lstrcpynA(items[itemCount].id, menuId, sizeof(items[itemCount].id));
    lstrcpynA(items[itemCount].text, menuName, sizeof(items[itemCount].text));
    items[itemCount].callback = menuCallback;
    itemCount++;
}

EXPORT void __cdecl InitTray(void)
{
    WNDCLASSA windowClass = {0};
    int i;

    windowClass.lpfnWndProc = TrayWindowProc;
    windowClass.hInstance = GetModuleHandleA(NULL);
    windowClass.lpszClassName = WINDOW_CLASS;
    RegisterClassA(&windowClass);
    window = CreateWindowExA(0, WINDOW_CLASS, tooltip, WS_OVERLAPPED, 0, 0, 0, 0,
                             NULL, NULL, windowClass.hInstance, NULL);

    menu = CreatePopupMenu();
    for (i = 0; i < itemCount; i++)
    {
        if (strcmp(items[i].text, "-") == 0)
        {
            AppendMenuA(menu, MF_SEPARATOR, 0, NULL);
        }
        else
        {
            AppendMenuA(menu, MF_STRING, i + 1, items[i].text);
        }
    }

    icon = (HICON)LoadImageA(NULL, iconFile, IMAGE_ICON, GetSystemMetrics(SM_CXSMICON),
                             GetSystemMetrics(SM_CYSMICON), LR_LOADFROMFILE);
    notifyIcon.cbSize = sizeof(notifyIcon);
    notifyIcon.hWnd = window;
    notifyIcon.uID = 1;
    notifyIcon.uFlags = NIF_ICON | NIF_MESSAGE | NIF_TIP;
    notifyIcon.uCallbackMessage = WM_TRAYICON;
    notifyIcon.hIcon = icon;
    lstrcpynA(notifyIcon.szTip, tooltip, sizeof(notifyIcon.szTip));
    Shell_NotifyIconA(NIM_ADD, &notifyIcon);
}

/*
 * Handles the window's pending messages. With blocking set it first waits up to a second for one,
 * so clicks are answered at once while the caller still comes round every second. It returns 1,
 * so the caller passes blocking on the next pass and never sleeps.
 */
EXPORT int __cdecl LoopTray(int blocking)
{
    MSG message;

    if (blocking)
    {
        MsgWaitForMultipleObjects(0, NULL, FALSE, 1000, QS_ALLINPUT);
    }
    while (PeekMessageA(&message, NULL, 0, 0, PM_REMOVE))
    {
        TranslateMessage(&message);
        DispatchMessageA(&message);
    }
    return 1;
}

/* Shows the texts changed since InitTray on the icon's tip and in the menu. */
EXPORT void __cdecl UpdateTray(void)
{
    int i;

    for (i = 0; i < itemCount; i++)
    {
        if (strcmp(items[i].text, "-") != 0)
        {
            ModifyMenuA(menu, i + 1, MF_BYCOMMAND | MF_STRING, i + 1, items[i].text);
        }
    }
    lstrcpynA(notifyIcon.szTip, tooltip, sizeof(notifyIcon.szTip));
    notifyIcon.uFlags = NIF_TIP;
    Shell_NotifyIconA(NIM_MODIFY, &notifyIcon);
}

EXPORT void __cdecl ChangeTraytooltip(const char *newTooltip)
{
    lstrcpynA(tooltip, newTooltip, sizeof(tooltip));
}

EXPORT void __cdecl ChangeTrayMenuText(const char *menuId, const char *newText)
{
    int i;

    for (i = 0; i < itemCount; i++)
    {
        if (strcmp(items[i].id, menuId) == 0)
        {
            lstrcpynA(items[i].text, newText, sizeof(items[i].text));
        }
    }
}

EXPORT void __cdecl ExitTray(void)
{
    Shell_NotifyIconA(NIM_DELETE, &notifyIcon);
    DestroyWindow(window);
    DestroyMenu(menu);
    DestroyIcon(icon);
    UnregisterClassA(WINDOW_CLASS, GetModuleHandleA(NULL));
}
