/*
 * Stand-in for the Windows user32.dll, for Mono on Linux, which has none.
 * It holds the one call that MapsDXNet.cs makes: IsWindowVisible. Mono's Windows Forms
 * gives every control a window handle of its own; a window that exists (a handle that is
 * not null) counts as visible.
 * Built with gcc into libuser32.so beside WELROFEN.MapsDXNet.dll by src/WELROFEN.MapsDXNet.csproj.
 */
#include <stddef.h>

int IsWindowVisible(void *hWnd)
{
    return hWnd != NULL;
}
