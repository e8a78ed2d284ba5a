// Stand-in for Autodesk's AdUIModel (Autodesk.UIModel.Preset): the command presets. Plain: preset sets
// hold what they are given; nothing is read from or written to the presets folder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Autodesk.UIModel.Preset
{
  public class PresetItemInfo
  {
    public string ItemId { get; set; }
    public bool AffectSequence { get; set; }
    public bool ApplyEvenDisabled { get; set; }
  }

  public class AdCmdPreset
  {
    public string PresetId { get; set; }
    public string Name { get; set; }
    public bool IsBuiltIn { get; set; }
    public string ADPName { get; set; }
    public Dictionary<string, string> Values { get; } = new Dictionary<string, string>();
  }

  public class AdCmdPresetSet
  {
    public enum EPresetValidationMode
    {
      None,
      Apply
    }

    public enum EBuiltInPresetUnits
    {
      Inch,
      Millimeter
    }

    public enum EOperationState
    {
      None,
      Adding,
      Renaming
    }

    public string PanelId { get; set; }
    public string FileName { get; set; }
    public List<PresetItemInfo> Definitions { get; set; } = new List<PresetItemInfo>();
    public List<AdCmdPreset> Items { get; } = new List<AdCmdPreset>();
    public int SelectedPresetIndex { get; set; } = -1;
    public bool Dirty { get; set; }
    public bool ShowBuiltInPresets { get; set; } = true;
    public EOperationState OperationState { get; set; }
    public string PresetDefaultName { get; set; } = "Preset";
    public int Version { get; private set; }
    public List<string> NamingList { get; private set; }
    public int NamingMaxSize { get; private set; }
    public EPresetValidationMode ValidationMode { get; private set; }

    public AdCmdPreset this[int index]
    {
      get { return index >= 0 && index < Items.Count ? Items[index] : null; }
    }

    public AdCmdPreset SelectedPreset
    {
      get { return this[SelectedPresetIndex]; }
    }

    public bool HasBuiltInPresets
    {
      get { return Items.Any(x => x.IsBuiltIn); }
    }

    public void Initialize(int version, AdCmdPresetSetLoadResult loadResult, List<string> namingList, int namingMaxSize,
      EPresetValidationMode validationMode, string defaultSystemPresetId, string initialSystemPresetId)
    {
      Version = version;
      NamingList = namingList;
      NamingMaxSize = namingMaxSize;
      ValidationMode = validationMode;
      Items.Clear();
      if (loadResult != null)
      {
        foreach (List<AdCmdPreset> presets in loadResult.AllBuiltInPresets.Values)
          Items.AddRange(presets);
        Items.AddRange(loadResult.UserPresets);
      }
      Select(initialSystemPresetId ?? defaultSystemPresetId);
    }

    public void Select(string presetId)
    {
      SelectedPresetIndex = Items.FindIndex(x => x.PresetId == presetId);
    }

    public Dictionary<string, string> GetPresetForValidation(AdCmdPreset preset)
    {
      return new Dictionary<string, string>(preset.Values);
    }
  }

  public class AdCmdPresetSets : List<AdCmdPresetSet>
  {
    public AdCmdPresetSet Find(string panelId)
    {
      return this.FirstOrDefault(x => x.PanelId == panelId);
    }
  }

  public class AdPresetsManager
  {
    public static AdPresetsManager Instance { get; private set; }

    public string FolderPath { get; private set; }
    public AdCmdPresetSets Presets { get; private set; }
    public bool Forwardable { get; set; }
    public bool AlternativeState { get; set; }

    /// <summary>
    /// Creates the one manager with the preset sets listed in the presets XAML.
    /// </summary>
    public static bool Initialize(string folderPath, Uri presetsUri)
    {
      if (Instance == null)
      {
        AdCmdPresetSets presets = Application.LoadComponent(presetsUri) as AdCmdPresetSets;
        if (presets == null)
          return false;
        Instance = new AdPresetsManager() { FolderPath = folderPath, Presets = presets };
      }
      return true;
    }
  }

  public class AdCmdPresetSetLoadResult
  {
    public Dictionary<string, List<AdCmdPreset>> AllBuiltInPresets { get; } = new Dictionary<string, List<AdCmdPreset>>();
    public List<AdCmdPreset> UserPresets { get; } = new List<AdCmdPreset>();
    public string LastUsedPresetId { get; set; }

    // The last used preset must be one of the loaded ones.
    public void CorrectLastUsedPreset()
    {
      if (!AllBuiltInPresets.Values.SelectMany(x => x).Concat(UserPresets).Any(x => x.PresetId == LastUsedPresetId))
        LastUsedPresetId = null;
    }
  }

  public static class AdCmdPresetSetLoader
  {
    // Nothing is read from the presets folder here: the result holds no presets.
    public static AdCmdPresetSetLoadResult Load(string fileName, string panelId, string panelResPath, int version,
      List<PresetItemInfo> definitions, AdCmdPresetSet.EBuiltInPresetUnits units)
    {
      return new AdCmdPresetSetLoadResult();
    }

    /// <summary>
    /// Built-in presets are named by resource key: give them the panel's text for it.
    /// </summary>
    public static void TranslateBuiltInPresets(ResourceDictionary res, List<AdCmdPreset> builtInPresets)
    {
      foreach (AdCmdPreset preset in builtInPresets)
      {
        if (res != null && preset.Name != null && res[preset.Name] is string name)
          preset.Name = name;
      }
    }
  }

  public static class UIMPreset
  {
    public static List<string> GetPresetNamingList(UIMCmdPanel panel)
    {
      return panel.GetValue("PresetNamingList") as List<string> ?? new List<string>();
    }

    public static int GetPresetNamingMaxSize(UIMCmdPanel panel)
    {
      return panel.GetValue("PresetNamingMaxSize") as int? ?? 0;
    }
  }
}
