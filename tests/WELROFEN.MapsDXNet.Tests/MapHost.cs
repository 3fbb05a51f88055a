using System;
using System.Diagnostics;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WELROFEN.MapsDXNet.Tests
{
    /// <summary>The host's part: a 900x600 form holding the control, embedded through IMapsDXNet.</summary>
    internal sealed class MapHost : IDisposable
    {
        public Form Form { get; } = new Form { ClientSize = new System.Drawing.Size(900, 600) };
        public MapsDXNet Control { get; } = new MapsDXNet();
        public IMapsDXNet Map => Control;

        public MapHost(bool embed = true)
        {
            Form.Show();
            if (embed)
                Map.EmbedIn((int)Form.Handle, 0, 0, 560, 880);
            Pump(200);
        }

        /// <summary>Runs the message loop for a while.</summary>
        public static void Pump(int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            do { Application.DoEvents(); System.Threading.Thread.Sleep(10); } while (watch.ElapsedMilliseconds < milliseconds);
        }

        /// <summary>Runs the message loop until the condition holds, for 10 seconds at most.</summary>
        public static bool PumpUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > 10000) return false;
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return true;
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
        }
    }
}
