/*
 * Stand-in for the Windows kernel32.dll, for Mono on Linux, which has none.
 * It holds the one call that the System.Text.Encoding.CodePages provider, registered by
 * MapsDXNet's static constructor, makes: GetCPInfoExW, asked for the ANSI code page. Linux has
 * no ANSI code page: the call fails, as Windows does for a code page it does not know, and the
 * provider then leaves the system default encoding to the runtime.
 * Built with gcc into libkernel32.so beside WELROFEN.MapsDXNet.dll by src/WELROFEN.MapsDXNet.csproj.
 */
int GetCPInfoExW(unsigned int codePage, unsigned int flags, void *info)
{
    (void)codePage;
    (void)flags;
    (void)info;
    return 0;
}
