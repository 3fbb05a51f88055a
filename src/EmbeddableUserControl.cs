using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WELROFEN.MapsDXNet
{
    /// <summary>A user control that places itself into a host window given by its handle.</summary>
    [ComVisible(false)]
    public class EmbeddableUserControl : UserControl
    {
        [DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr child, IntPtr newParent);

        /// <summary>
        /// Puts the control into the window at those bounds and shows it: added to the Controls of
        /// a window of this process's Windows Forms, made a child of any other window.
        /// </summary>
        public void EmbedIn(IntPtr parent, int top, int left, int height, int width)
        {
            Control host = Control.FromHandle(parent);
            if (host != null)
                host.Controls.Add(this);
            else
                SetParent(Handle, parent);
            MoveTo(top, left, height, width);
            Show();
        }

        /// <summary>The screen's DPI. Mono's Windows Forms has no Control.DeviceDpi.</summary>
        public new int DeviceDpi
        {
            get
            {
                using (Graphics screen = Graphics.FromHwnd(IntPtr.Zero))
                    return (int)Math.Round(screen.DpiX);
            }
        }

        public void MoveTo(int top, int left, int height, int width)
        {
            Bounds = new Rectangle(left, top, width, height);
        }
    }
}
