using System;
using System.Drawing;
using System.Windows.Forms;

namespace WELROFEN.MapsDXNet
{
    /// <summary>Colour conversion and focus handling for a control hosted by an ActiveX container.</summary>
    internal static class ActiveXControlHelpers
    {
        internal static int GetOleColorFromColor(Color color) => ColorTranslator.ToOle(color);

        internal static Color GetColorFromOleColor(int oleColor) => ColorTranslator.FromOle(oleColor);

        /// <summary>Hooks LostFocus of the control, of its children and of the children added later.</summary>
        internal static void WireUpHandlers(Control control, EventHandler handler)
        {
            if (control == null)
                return;
            control.LostFocus += handler;
            control.ControlAdded += (sender, e) => WireUpHandlers(e.Control, handler);
            foreach (Control child in control.Controls)
                WireUpHandlers(child, handler);
        }

        /// <summary>Runs the Leave/Validating sequence once focus has left the whole control.</summary>
        internal static void HandleFocus(UserControl control)
        {
            if (control is MapsDXNet map)
                map.ValidationHandler(control, EventArgs.Empty);
        }
    }
}
