/* Stand-in for Windows' Desktop Window Manager (dwmapi.dll), which this machine lacks.
 * KyForm's screenshot mode asks it for a window's extended frame bounds; this library answers
 * that composition is off, so KyForm keeps the window's plain Bounds. */
#define DWM_E_COMPOSITIONDISABLED 0x80263001u

int DwmGetWindowAttribute(void *hwnd, int attr, void *rect, int size)
{
    (void)hwnd; (void)attr; (void)rect; (void)size;
    return (int)DWM_E_COMPOSITIONDISABLED;
}
