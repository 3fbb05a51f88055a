// The host's part of WELROFEN.MapsDXNet, as APL+Win does it: a 900x600 form, the control created
// by its name, and one command a line from standard input, run on the form's thread in the form
// of 'maps' ⎕wi: "XName args" calls a method, "xName" reads a property, "xName value" sets it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using WELROFEN.MapsDXNet;

namespace MapsHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // UTF-8 without a byte-order mark carries ¯ and ⍬ intact. AutoFlush sends each reply
            // line to the reading process at once.
            var output = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true };
            var form = new Form { Text = "MapsHost", ClientSize = new System.Drawing.Size(900, 600), StartPosition = FormStartPosition.Manual };
            // As the host's Create does: the control by its name, not yet embedded.
            var map = (IMapsDXNet)Activator.CreateInstance(Type.GetType("WELROFEN.MapsDXNet.MapsDXNet, WELROFEN.MapsDXNet", true));
            var control = (MapsDXNet)map;
            // Each click prints one line: "onXClick" followed by x, y, latitude and longitude as
            // an APL vector.
            control.Click += (x, y, latitude, longitude) => output.WriteLine("onXClick " + Apl.Format(new object[] { x, y, latitude, longitude }));
            // MouseUp prints three parts: the four scalars, then attributes and points. A matrix
            // in either spans several lines, one per APL row.
            control.MouseUp += (x, y, latitude, longitude, attributes, points) =>
                output.WriteLine("onXMouseUp " + Apl.Format(new object[] { x, y, latitude, longitude }) + "\n" + Apl.Format(attributes) + "\n" + Apl.Format(points));
            // Reading starts only once the form is shown, so its handle exists for Invoke and for
            // hwnd arguments.
            form.Shown += delegate
            {
                var input = new StreamReader(Console.OpenStandardInput(), Encoding.UTF8);
                // A background thread does not keep the process alive while it is blocked in
                // ReadLine after the form closes.
                new Thread(() =>
                {
                    string line;
                    while ((line = input.ReadLine()) != null)
                    {
                        if (line.Trim().Length == 0)
                            continue;
                        string text = line;
                        // Invoke blocks until Run returns on the form's thread, so commands run
                        // one at a time, in input order, on the thread that owns the control.
                        string result = (string)form.Invoke(new Func<string>(() => Run(map, form, text)));
                        if (result != null)
                            output.WriteLine(result);
                    }
                    // End of input closes the form, which ends Application.Run and with it the
                    // process.
                    form.BeginInvoke(new Action(form.Close));
                }) { IsBackground = true }.Start();
            };
            Application.Run(form);
        }

        /// <summary>Runs one command; the text to print, or null for none.</summary>
        private static string Run(IMapsDXNet map, Form form, string line)
        {
            try
            {
                line = line.Trim();
                int space = line.IndexOf(' ');
                string name = space < 0 ? line : line.Substring(0, space);
                // The first word is the command name; everything after the first space is parsed
                // as APL arguments.
                List<object> args = Apl.Parse(space < 0 ? "" : line.Substring(space + 1), (int)form.Handle);
                if (name.Length > 1 && name[0] == 'X')
                {
                    // A method is matched by name and parameter count, so overloads with different
                    // counts are told apart. Among equal counts, the first one reflection returns
                    // is used.
                    MethodInfo method = typeof(IMapsDXNet).GetMethods().FirstOrDefault(m => m.Name == name.Substring(1) && m.GetParameters().Length == args.Count)
                        ?? throw new ArgumentException("no method " + name + " with " + args.Count + " argument(s)");
                    object[] values = method.GetParameters().Select((p, i) => Apl.To(args[i], p.ParameterType)).ToArray();
                    object result = method.Invoke(map, values);
                    // Void methods print nothing; any other result is printed in APL form.
                    return method.ReturnType == typeof(void) ? null : Apl.Format(result);
                }
                if (name.Length > 1 && name[0] == 'x')
                {
                    PropertyInfo property = typeof(IMapsDXNet).GetProperty(name.Substring(1)) ?? throw new ArgumentException("no property " + name);
                    // A property name alone reads the property. One argument sets it to that item,
                    // and several set it to the whole list: "xName 1 2" passes a two-item vector.
                    if (args.Count == 0)
                        return Apl.Format(property.GetValue(map));
                    property.SetValue(map, Apl.To(args.Count == 1 ? args[0] : args, property.PropertyType));
                    return null;
                }
                throw new ArgumentException("unknown command " + name);
            }
            catch (Exception ex)
            {
                // Reflection wraps the method's own exception, so it is unwrapped here. Its
                // message is printed as the command's reply, and the loop carries on.
                while (ex is TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;
                return ex.Message;
            }
        }
    }
}
