// Stand-in for DevExpress's utility and editor types that WELROFEN.MapsDXNet names.
using System.Drawing;

namespace DevExpress.Utils
{
    public class ToolTipController
    {
        public bool AllowHtmlText { get; set; }
    }

    public class AppearanceObject
    {
        public static Font DefaultFont { get; } = SystemFonts.DefaultFont;
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple }
}

namespace DevExpress.Drawing
{
    public enum DXImageFormat { Png, Bmp, Jpeg }
}
