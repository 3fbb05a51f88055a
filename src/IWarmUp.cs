using System.Runtime.InteropServices;

namespace WELROFEN.MapsDXNet;

/// <summary>
/// Warm-up handshake exposed by the map COM host.
/// </summary>
[ComVisible(true)]
[Guid(WarmUp.InterfaceId)]
public interface IWarmUp
{
    /// <summary>
    /// Warm up the map host.
    /// </summary>
    void Start();

    /// <summary>
    /// Check whether the warmup has completed.
    /// </summary>
    bool IsReady();

    /// <summary>
    /// Get the warmup completion time in milliseconds.
    /// </summary>
    int Milliseconds();

    /// <summary>
    /// Get an error message if the warmup failed.
    /// </summary>
    string Error();
}
