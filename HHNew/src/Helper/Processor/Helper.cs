/*
 * Adds an extension method that wraps a Windows Forms icon's native handle as a WPF bitmap image
 * source, so a GDI icon can serve as a WPF window icon.
 */
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HHNew.Helper.Processor
{
    public static class Helper
    {
        public static ImageSource ToImageSource(this System.Drawing.Icon icon)
        {
            return Imaging.CreateBitmapSourceFromHIcon(
                icon.Handle,
                System.Windows.Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
