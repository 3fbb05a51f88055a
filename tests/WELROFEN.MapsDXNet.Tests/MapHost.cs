using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraMap;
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

        /// <summary>A host with the delivered map, or a copy of it under that name, loaded and fitted.</summary>
        public static MapHost Fitted(string map = "countries")
        {
            var host = new MapHost();
            host.Map.LoadShapeFile(map == "countries" ? map : host.CopyMap(map), true, false);
            Assert.True(PumpUntil(() => host.Map.ZoomLevel != 2.11));
            Pump(200);
            return host;
        }

        /// <summary>Where the control shows that place, in its client area's pixels.</summary>
        public System.Drawing.Point At(double latitude, double longitude)
        {
            MapPoint p = Control.MapsDXControl.CoordPointToScreenPoint(new GeoPoint(latitude, longitude));
            return new System.Drawing.Point((int)Math.Round(p.X), (int)Math.Round(p.Y));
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

        /// <summary>
        /// Copies the delivered map under another name into the control's folder, for a test to
        /// change; the copy is removed with the host.
        /// </summary>
        public string CopyMap(string name)
        {
            copies.Add(name);
            foreach (string extension in new[] { ".shp", ".shx", ".dbf" })
                File.Copy(Path.Combine(Map.FilesFolder, "countries" + extension), Path.Combine(Map.FilesFolder, name + extension), true);
            return name;
        }

        private readonly List<string> copies = new List<string>();

        /// <summary>
        /// Makes the call while a user answers the dialog it opens: xdotool types the text, if any,
        /// then presses the key, again until the call returns.
        /// </summary>
        public static T Answering<T>(Func<T> call, string key = "Return", string text = null)
        {
            bool done = false;
            var user = new Thread(() =>
            {
                while (!Volatile.Read(ref done))
                {
                    Thread.Sleep(800);
                    if (Volatile.Read(ref done)) break;
                    if (text != null) { Xdotool("key", "ctrl+a"); Xdotool("type", "--delay", "10", text); }
                    Xdotool("key", key);
                }
            });
            user.Start();
            try { return call(); }
            finally { Volatile.Write(ref done, true); user.Join(); }
        }

        /// <summary>Whether the call shows a message box, which a user then closes.</summary>
        public static bool ShowsMessage(Action call)
        {
            bool shown = false;
            using var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) => shown |= Application.OpenForms.Cast<Form>().Any(form => form.Modal);
            timer.Start();
            return Answering(() => { call(); return shown; });
        }

        /// <summary>A click of the mouse's left button at that point of the screen, as a user makes it.</summary>
        public static void ClickAt(System.Drawing.Point screen) => Xdotool("mousemove", screen.X.ToString(), screen.Y.ToString(), "click", "1");

        private static void Xdotool(params string[] args)
        {
            using var process = Process.Start(new ProcessStartInfo("xdotool", string.Join(" ", args.Select(a => "'" + a + "'"))) { UseShellExecute = false });
            process.WaitForExit();
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
            foreach (string name in copies)
                foreach (string file in Directory.GetFiles(Map.FilesFolder, name + "*"))
                    File.Delete(file);
        }
    }
}
