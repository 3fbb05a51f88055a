using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace WELROFEN.MapsDXNet;

/// <summary>
/// COM standard interface allowing COM hosts to query the coclass' ITypeInfo.
/// </summary>
[ComImport]
[Guid("B196B283-BAB4-101A-B69C-00AA00341D07")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IProvideClassInfo
{
    /// <summary>
    /// Returns the ITypeInfo (CoClass type information) for this coclass.
    /// </summary>
    /// <param name="typeInfo">
    /// The ITypeInfo of the CoClass type information.
    /// </param>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetClassInfo(out ITypeInfo typeInfo);
}
