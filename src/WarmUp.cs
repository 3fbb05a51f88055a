/*
 * Creates and disposes one MapsDXNet on a background STA thread the first time Start is called.
 * IsReady, Milliseconds and Error report, through static volatile fields, whether that finished,
 * how long it took, and the type and message of any exception.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace WELROFEN.MapsDXNet
{
    [ComVisible(true)]
    [Guid(ClassId)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IWarmUp))]
    public class WarmUp : IWarmUp, IProvideClassInfo
    {
        public const string ClassId = "c6a9e29b-1da3-4a6f-b68b-e47e92f86e8b";
        public const string InterfaceId = "18243ce6-5abe-4efd-9890-d0ffa040312e";

        private static readonly object Gate = new object();
        private static bool started;
        private static volatile bool ready;
        private static volatile int milliseconds;
        private static volatile string error = "";

        int IProvideClassInfo.GetClassInfo(out System.Runtime.InteropServices.ComTypes.ITypeInfo typeInfo)
        {
            return ComClassInfo.GetClassInfo(typeof(WarmUp), out typeInfo);
        }

        public void Start()
        {
            lock (Gate)
            {
                // started is static and set under Gate, so only the first Start in the process
                // launches the thread, and later calls return at once.
                if (started)
                    return;
                started = true;
            }
            Thread thread = new Thread(Prepare);
            thread.IsBackground = true;
            // Windows Forms controls need a single-threaded apartment thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Name = "WELROFEN.MapsDXNet warm-up";
            thread.Start();
        }

        public bool IsReady() => ready;

        public int Milliseconds() => milliseconds;

        public string Error() => error;

        private static void Prepare()
        {
            Stopwatch watch = Stopwatch.StartNew();
            try
            {
                new MapsDXNet().Dispose();
            }
            catch (Exception ex)
            {
                error = ex.GetType().Name + ": " + ex.Message;
            }
            // milliseconds and error are written before ready, so a caller that sees IsReady true
            // reads their final values; error stays empty on success.
            milliseconds = (int)watch.ElapsedMilliseconds;
            ready = true;
        }
    }
}
