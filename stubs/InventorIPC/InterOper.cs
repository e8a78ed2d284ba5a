// Stand-in for Autodesk's InventorIPC WPF hosting helpers (Autodesk.Inventor.IPC.Utility.InterOper).
using System;
using System.Windows;
using System.Windows.Interop;

namespace Autodesk.Inventor.IPC.Utility
{
  public static class InterOper
  {
    private const int WS_CHILD = 0x40000000;
    private const int WS_POPUP = unchecked((int)0x80000000);

    // The system DPI is taken as 96: one pixel per device-independent unit.
    private const double _PixelsPerDip = 96.0 / 96.0;

    // A child window of hParent when one is given, else a popup.
    public static HwndSource CreateHostWindow(string name, UInt64 hParent = 0)
    {
      HwndSourceParameters parameters = new HwndSourceParameters(name);
      if (hParent != 0)
      {
        parameters.ParentWindow = new IntPtr((long)hParent);
        parameters.WindowStyle = WS_CHILD;
      }
      else
      {
        parameters.WindowStyle = WS_POPUP;
      }
      return new HwndSource(parameters);
    }

    public static void DestroyHostWindow(HwndSource source)
    {
      if (source != null)
      {
        source.Dispose();
      }
    }

    public static Size GDISizeToWPFSize(uint cx, uint cy)
    {
      return new Size(cx / _PixelsPerDip, cy / _PixelsPerDip);
    }

    public static void WPFSizeToGDISize(Size size, out uint cx, out uint cy)
    {
      cx = (uint)Math.Round(size.Width * _PixelsPerDip);
      cy = (uint)Math.Round(size.Height * _PixelsPerDip);
    }

    public static Point GDIPointToWPFPoint(int x, int y)
    {
      return new Point(x / _PixelsPerDip, y / _PixelsPerDip);
    }
  }
}
