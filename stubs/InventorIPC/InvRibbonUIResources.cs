// Stand-in for Autodesk's InvRibbonUIResources (Autodesk.Inventor.InvRibbonUIResources): Inventor's ribbon globals.
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace Autodesk.Inventor.InvRibbonUIResources
{
  public delegate void delegate_UI_ResetLayout();

  public static class UIGlobal
  {
    private static string _UICustomizationFolder;

    public static string PresetsFolderPath { get; set; }

    public static string UICustomizationFolder
    {
      get { return _UICustomizationFolder; }
      set
      {
        _UICustomizationFolder = value;
        StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs("UICustomizationFolder"));
      }
    }

    public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;

    // Raised by Inventor's ribbon when the user resets the layout; nothing raises it here.
#pragma warning disable CS0067
    public static event delegate_UI_ResetLayout UI_ResetLayout;
#pragma warning restore CS0067

    public static FontFamily AppFontFamily { get; set; }

    public static double AppFontSize { get; set; }
  }
}
