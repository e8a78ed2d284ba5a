// Stand-in for Autodesk's InvAIRLookResources (Autodesk.Inventor.InvAIRLookResources): "highlight new" and UI configuration.
using System;
using System.Runtime.InteropServices;

namespace Autodesk.Inventor.InvAIRLookResources
{
  public class HighlightNewManager
  {
    private HighlightNewManager()
    {
    }

    public static HighlightNewManager Instance { get; } = new HighlightNewManager();

    public Action PanelUpdater { get; set; }

    public string SelectedVersion { get; set; }
  }

  public static class HighlightNewCmdStates
  {
    public static string CustomizationFolder { get; private set; }

    public static string[] Commands { get; private set; }

    public static void Initialize(string customizationFolder, string[] commands)
    {
      CustomizationFolder = customizationFolder;
      Commands = commands;
    }
  }

  public static class InvFlowRibbonUtil
  {
    public static bool Highlighted { get; private set; }

    public static void HighlightRibbon(bool highlight)
    {
      Highlighted = highlight;
    }
  }

  public static class AdUIConfig
  {
    public static string UICustomizationFolder { get; private set; }

    public static void SetUICustomizationFolder(string folder)
    {
      UICustomizationFolder = folder;
    }

    public static void UI_ResetLayout()
    {
      // The UI layout isn't persisted here: nothing to reset.
    }
  }

  public static class VersionInfo
  {
    // Compares dotted versions part by part as numbers; missing parts count as 0, a null or empty version is lowest.
    public static int Compare(string version1, string version2)
    {
      bool empty1 = string.IsNullOrEmpty(version1);
      bool empty2 = string.IsNullOrEmpty(version2);
      if (empty1 || empty2)
      {
        return (empty1 ? 0 : 1) - (empty2 ? 0 : 1);
      }

      string[] parts1 = version1.Split('.');
      string[] parts2 = version2.Split('.');
      for (int i = 0; i < Math.Max(parts1.Length, parts2.Length); i++)
      {
        long part1 = _Part(parts1, i);
        long part2 = _Part(parts2, i);
        if (part1 != part2)
        {
          return part1 < part2 ? -1 : 1;
        }
      }
      return 0;
    }

    private static long _Part(string[] parts, int index)
    {
      return index < parts.Length ? long.Parse(parts[index], System.Globalization.CultureInfo.InvariantCulture) : 0;
    }
  }

  public class CmdVersionInfo
  {
    public CmdVersionInfo(string createdVersion, string updatedVersion)
    {
      CreatedVersion = createdVersion;
      UpdatedVersion = updatedVersion;
    }

    public string CreatedVersion { get; }

    public string UpdatedVersion { get; }
  }
}

namespace Autodesk.Inventor.InvAIRLookResources.Util
{
  public static class NativeMethods
  {
    [DllImport("user32.dll")]
    public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
  }
}
