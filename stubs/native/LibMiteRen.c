/*
 * Stand-in for the device kit's LibMiteRen.dll, so Miteren starts on a Windows PC without the kit.
 * Only the functions Miteren calls. It has no Wi-Fi Direct radio: starting the hotspot always fails.
 */
#ifdef _WIN32
#define EXPORT __declspec(dllexport)
#else
#define EXPORT __attribute__((visibility("default")))
#define __cdecl
#endif

#include <stdio.h>

typedef void (*LogCallback)(const char *msg);

static LogCallback logFunc = 0;

static void LogLine(const char *msg)
{
    if (logFunc)
        logFunc(msg);
}

EXPORT void __cdecl SetLogFunc(LogCallback callback)
{
    logFunc = callback;
    LogLine("LibMiteRen stand-in loaded");
}

EXPORT int __cdecl StartMiteRenWIFI(const char *ssid, const char *pass)
{
    char msg[256];
    snprintf(msg, sizeof msg, "LibMiteRen stand-in: no Wi-Fi Direct radio, cannot start [%s]", ssid ? ssid : "");
    LogLine(msg);
    return 0;
}

EXPORT int __cdecl StopMiteRenWIFI(void)
{
    LogLine("LibMiteRen stand-in: Wi-Fi Direct stopped");
    return 1;
}
