/*
 * Stand-in for the device kit's LibTray.dll, so Miteren starts on a Windows PC without the kit.
 * Only the functions Miteren's TrayManager calls; it shows no tray icon and does nothing.
 */
#ifdef _WIN32
#define EXPORT __declspec(dllexport)
#else
#define EXPORT __attribute__((visibility("default")))
#define __cdecl
#endif

typedef void (*TrayCallback)(void);

EXPORT void __cdecl CreateTrayInstance(const char *appName, const char *iconPath, TrayCallback leftCallback)
{
}

EXPORT void __cdecl AddTrayMenu(const char *menuId, const char *menuName, TrayCallback menuCallback)
{
}

EXPORT void __cdecl InitTray(void)
{
}

/* 0: nothing happened, so the caller sleeps a second before the next pass. */
EXPORT int __cdecl LoopTray(int blocking)
{
    return 0;
}

EXPORT void __cdecl UpdateTray(void)
{
}

EXPORT void __cdecl ChangeTraytooltip(const char *newTooltip)
{
}

EXPORT void __cdecl ChangeTrayMenuText(const char *menuId, const char *newText)
{
}

EXPORT void __cdecl ExitTray(void)
{
}
