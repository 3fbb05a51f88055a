using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace WELROFEN.MapsDXNet
{
    /// <summary>The ITypeInfo of a coclass, for IProvideClassInfo.</summary>
    internal static class ComClassInfo
    {
        private const int E_NOTIMPL = unchecked((int)0x80004001);

        /// <summary>S_OK with the type's ITypeInfo from the runtime; where the runtime has none, null and E_NOTIMPL.</summary>
        internal static int GetClassInfo(Type type, out ITypeInfo typeInfo)
        {
            typeInfo = null;
            try
            {
                IntPtr pointer = Marshal.GetITypeInfoForType(type);
                if (pointer == IntPtr.Zero)
                    return E_NOTIMPL;
                try { typeInfo = (ITypeInfo)Marshal.GetObjectForIUnknown(pointer); }
                finally { Marshal.Release(pointer); }
                return 0;
            }
            catch (Exception)
            {
                return E_NOTIMPL;
            }
        }
    }
}
