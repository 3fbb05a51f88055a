using System.Runtime.InteropServices;

namespace WELROFEN.MapsDXNet;

/// <summary>
/// COM events raised by the MapsDXNet ActiveX control.
/// </summary>
[ComVisible(true)]
[Guid(MapsDXNet.EventsId)]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
public interface IMapsDXNetEvents
{
    /// <summary>
    /// Sinks dispatch by these DispIds, so keep the numbers fixed when renaming or reordering.
    /// </summary>
    [DispId(1)]
    void Click(int X, int Y, double latitude, double longitude);

    [DispId(2)]
    void MouseUp(int X, int Y, double latitude, double longitude, object[,] attributes, double[,] points);
}
