using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using System.Windows.Forms;

namespace WELROFEN.MapsDXNet
{
    /// <summary>
    /// Prepares Windows Forms once before the map control is created: the visual styles
    /// and the text rendering default.
    /// </summary>
    internal static class WinFormsSetup
    {
        /// <summary>
        /// The gate is internal so other code in this assembly can take the same lock around
        /// creation.
        /// </summary>
        internal static readonly object CreateGate = new object();
        private static bool done;

        public static void Ensure()
        {
            lock (CreateGate)
            {
                // done is set only at the end. If a step throws, the next call runs the setup
                // again.
                if (done)
                    return;
                // This must run at most once, because each run adds another Resolving handler.
                ShareOwnDllsWithMainContext();
                Application.EnableVisualStyles();
                try
                {
                    // This call is allowed only before the first window of the process exists.
                    // false selects GDI text rendering.
                    Application.SetCompatibleTextRenderingDefault(false);
                }
                catch (InvalidOperationException)
                {
                    // A window was already created: the current setting stays.
                }
                done = true;
            }
        }

        /// <summary>
        /// The file of the temporary folder in which a failed creation is reported.
        /// </summary>
        internal static string CreateErrorFile =>
            Path.Combine(Path.GetTempPath(), typeof(WinFormsSetup).Assembly.GetName().Name + ".CreateError.txt");

        /// <summary>
        /// Each call overwrites the file, so only the latest failure is kept. Write errors are
        /// dropped so that logging never replaces the original failure. A null ex leaves the text
        /// after the header empty.
        /// </summary>
        internal static void LogCreateError(Exception ex)
        {
            try
            {
                File.WriteAllText(CreateErrorFile,
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "  " +
                    typeof(WinFormsSetup).Assembly.GetName().Name + " " +
                    typeof(WinFormsSetup).Assembly.GetName().Version + " could not be created" +
                    Environment.NewLine +
                    "Thread: " + (Thread.CurrentThread.Name ?? "(the caller's thread)") + Environment.NewLine +
                    "Dll: " + typeof(WinFormsSetup).Assembly.Location + Environment.NewLine + Environment.NewLine +
                    (ex?.ToString()) + Environment.NewLine);
            }
            catch (Exception)
            {
                // Nothing to report into.
            }
        }

        /// <summary>
        /// When this assembly is loaded in a load context of its own, lets the default context
        /// resolve by name the assemblies of that context and the DLLs of this folder.
        /// </summary>
        private static void ShareOwnDllsWithMainContext()
        {
            Assembly own = typeof(WinFormsSetup).Assembly;
            AssemblyLoadContext owned = AssemblyLoadContext.GetLoadContext(own);
            // Nothing is needed in the default context. Nothing is possible without a file
            // Location either, as with an assembly loaded from bytes.
            if (owned == null || ReferenceEquals(owned, AssemblyLoadContext.Default) ||
                string.IsNullOrEmpty(own.Location))
                return;
            // Resolving fires only after normal probing has failed, so copies found by the default
            // context still win.
            AssemblyLoadContext.Default.Resolving += delegate(AssemblyLoadContext context, AssemblyName name)
            {
                try
                {
                    // Satellite resource assemblies are left to normal probing.
                    if (!string.IsNullOrEmpty(name.CultureName))
                        return null;
                    // An assembly already in the own context is handed back. Both contexts then
                    // share one copy, and its types compare equal.
                    foreach (Assembly loaded in owned.Assemblies)
                    {
                        if (string.Equals(loaded.GetName().Name, name.Name, StringComparison.OrdinalIgnoreCase))
                            return loaded;
                    }
                    // Otherwise a DLL of the same name next to this one is loaded into the own
                    // context, not the default one.
                    string path = Path.Combine(Path.GetDirectoryName(own.Location), name.Name + ".dll");
                    return File.Exists(path) ? owned.LoadFromAssemblyPath(path) : null;
                }
                catch (Exception)
                {
                    // Returning null lets the load fail normally instead of throwing out of the
                    // handler.
                    return null;
                }
            };
        }
    }
}
