/*
 * Loads the property panel's XAML resources and prepares panels from them. Per-dialog lookups
 * build a path from a folder and a dialog name, and return null when loading fails. Three generic
 * dictionaries are loaded lazily and cached in static fields. SetupUI applies generic and then
 * panel-specific UIMItemMeta to each item, and other helpers initialize the presets manager from
 * UIGlobal's presets folder and turn a command execution into an XML string.
 */
using System;
using System.Windows;
using System.Xml;

using Autodesk.UIModel;
using Autodesk.UIModel.Preset;

using Autodesk.Inventor.InvRibbonUIResources;

namespace Autodesk.Inventor.UIModel.PropertyPanel
{
  public static class Utility
  {
    #region Public Methods

    /// <summary>
    /// Lazy caches, filled on first use by the matching Get method and never cleared here;
    /// _SharedStyles holds SharedSelectButtonGuidances.xaml.
    /// </summary>
    static ResourceDictionary _SharedStyles;
    static ResourceDictionary _SharedPrompts;
    static ResourceDictionary _GenericRes;

    /// <summary>
    /// Attribute names and the message type written by CommandExecution2Xml.
    /// </summary>
    private static class PropertyNames
    {
      public const string c_OnCommandExecution = "OnCommandExecution";
      public const string attr_message_type = "message_type";
      public const string attr_itemId = "itemId";
      public const string attr_commandName = "commandName";
      public const string attr_numParam = "numParam";
      public const string attr_strParam = "strParam";
    }

    /// <summary>
    /// Read UIMCmdPanel object from UIMPanel folder specified during Inventor Property Panel
    /// initialization.
    /// </summary>
    public static UIMCmdPanel FindPanel(this string dialogName, string folderName)
    {
      // Example: dialogName "MyDialog" with folderName "/Panels/" loads "/Panels/MyDialog.xaml". A
      // missing resource, or one whose root is not a UIMCmdPanel, gives null.
      return _LoadResource(_CreatePanelUri(dialogName, folderName)) as UIMCmdPanel;
    }

    /// <summary>
    /// The other Find methods follow the same pattern, adding SelectButtonGuidances,
    /// SelectButtonPrompts, Res or StringRes before ".xaml".
    /// </summary>
    public static ResourceDictionary FindSelectButtonGuidancesResources(this string dialogName, string folderName)
    {
      return _LoadResource(_CreateSelectButtonGuidancesResourceUri(dialogName, folderName)) as ResourceDictionary;
    }

    public static ResourceDictionary FindSelectButtonPromptsResources(this string dialogName, string folderName)
    {
      return _LoadResource(_CreateSelectButtonPromptsResourceUri(dialogName, folderName)) as ResourceDictionary;
    }

    public static ResourceDictionary FindCmdPanelResources(this string dialogName, string folderName)
    {
      return _LoadResource(_CreateCmdPanelResourceUri(dialogName, folderName)) as ResourceDictionary;
    }

    public static ResourceDictionary FindPanelStringRes(this string dialogName, string folderName)
    {
      return _LoadResource(_CreatePanelStringResUri(dialogName, folderName)) as ResourceDictionary;
    }

    public static ResourceDictionary GetGenericStringRes()
    {
      // Loaded again on every call, unlike the cached dictionaries below.
      return _LoadResource("/InvUIModelPropertyPanelRes;component/Resources/Generic/GenericStringRes.xaml") as ResourceDictionary;
    }

    /// <summary>
    /// Initialize PresetsManager singleton instance
    /// </summary>
    public static bool InitPresetsManager()
    {
      Uri uri_InvPresets = new Uri("/InvUIModelPropertyPanelRes;component/Resources/Preset/InvPresets.xaml", UriKind.RelativeOrAbsolute);

      // The folder is read from UIGlobal.PresetsFolderPath at this moment, so the test framework
      // can redirect it before this runs.
      return AdPresetsManager.Initialize(_GetPresetsFolderPath(), uri_InvPresets);
    }

    public static void SaveForwardSessionToPresetsManager(bool forwardable, bool alternativeState)
    {
      // Does nothing until AdPresetsManager has been initialized.
      if (AdPresetsManager.Instance != null)
      {
        AdPresetsManager.Instance.Forwardable = forwardable;
        AdPresetsManager.Instance.AlternativeState = alternativeState;
      }
    }

    public static void SetupUI(this UIMCmdPanel panel, ResourceDictionary panelRes)
    {
      //Seup UIMItems
      panel.ForEach(x => _SetupUIWith(x, panelRes));
    }

    static void _SetupUIWith(this UIMItem item, ResourceDictionary panelRes)
    {
      // Items without an Id are skipped. Otherwise the generic metadata is applied first and the
      // panel's own metadata second, so where both set a value the panel's is applied last. A key
      // missing from either dictionary gives null, and that step is skipped.
      if (!string.IsNullOrEmpty(item.Id))
      {
        UIMItemMeta itemMeta_From_Panel = null;
        if (panelRes != null)
        {
          itemMeta_From_Panel = panelRes[item.Id] as UIMItemMeta;
        }

        UIMItemMeta itemMeta_From_Generic = GetGenericRes(item.Id) as UIMItemMeta;

        // @generic first, within this scope, the UIMItem would be setup
        // with UIMItemMeta.
        if (itemMeta_From_Generic != null)
        {
          item.SetupUI(itemMeta_From_Generic);
        }

        if (itemMeta_From_Panel != null)
        {
          item.SetupUI(itemMeta_From_Panel);
        }
      }
    }

    static string _GetPresetsFolderPath()
    {
      return UIGlobal.PresetsFolderPath;
    }

    static string _CreatePanelUri(this string dialogName, string folderName)
    {
      // TrimEnd removes every trailing slash before one is added, so "/Panels" and "/Panels//"
      // both give "/Panels/MyDialog.xaml".
      return folderName.TrimEnd('/') + "/" + dialogName + ".xaml";
    }

    static string _CreateSelectButtonGuidancesResourceUri(this string dialogName, string folderName)
    {
      return folderName.TrimEnd('/') + "/" + dialogName + "SelectButtonGuidances.xaml";
    }

    static string _CreateSelectButtonPromptsResourceUri(this string dialogName, string folderName)
    {
      return folderName.TrimEnd('/') + "/" + dialogName + "SelectButtonPrompts.xaml";
    }

    static string _CreateCmdPanelResourceUri(this string dialogName, string folderName)
    {
      return folderName.TrimEnd('/') + "/" + dialogName + "Res.xaml";
    }

    static string _CreatePanelStringResUri(this string dialogName, string folderName)
    {
      return folderName.TrimEnd('/') + "/" + dialogName + "StringRes.xaml";
    }

    static object _LoadResource(string resourceUri)
    {
      try
      {
        // Any failure, such as a missing resource, is swallowed and becomes null, which the Find
        // methods pass on to their callers.
        return Application.LoadComponent(new Uri(resourceUri, UriKind.RelativeOrAbsolute));
      }
      catch (Exception)
      {
      }
      return null;
    }

    #region Generic/SharedSelectButtonGuidances.xaml

    /// <summary>
    /// Loads SharedSelectButtonGuidances.xaml on the first call; a key not in the dictionary
    /// returns null.
    /// </summary>
    public static object GetSharedStyles(string key)
    {
      _LoadResourcesIfNull(ref _SharedStyles, "/InvUIModelPropertyPanelRes;component/Resources/Generic/SharedSelectButtonGuidances.xaml");

      return _SharedStyles[key];
    }

    #endregion Generic/SharedSelectButtonGuidances.xaml

    #region Generic/SharedSelectButtonPrompts.xaml

    public static object GetSharedPrompts(string key)
    {
      _LoadResourcesIfNull(ref _SharedPrompts, "/InvUIModelPropertyPanelRes;component/Resources/Generic/SharedSelectButtonPrompts.xaml");

      return _SharedPrompts[key];
    }

    #endregion Generic/SharedSelectButtonPrompts.xaml

    #region Generic/GenericRes.xaml

    public static object GetGenericRes(string key)
    {
      _LoadResourcesIfNull(ref _GenericRes, "/InvUIModelPropertyPanelRes;component/Resources/Generic/GenericRes.xaml");

      return _GenericRes[key];
    }

    #endregion Generic/GenericRes.xaml

    /// <summary>
    /// Loads only when the cache is null. Unlike in _LoadResource, a load failure here reaches the
    /// caller, and a root that is not a ResourceDictionary leaves the cache null, so the next call
    /// tries again.
    /// </summary>
    static ResourceDictionary _LoadResourcesIfNull(ref ResourceDictionary input, string resourcePath)
    {
      if (input == null)
      {
        Uri resourceLocator = new Uri(resourcePath, UriKind.RelativeOrAbsolute);
        input = Application.LoadComponent(resourceLocator) as ResourceDictionary;
      }
      return input;
    }

    /// <summary>
    /// Example: ("btn", "Run", 3, "x") gives a PropertyObject element with message_type
    /// "OnCommandExecution", itemId "btn", commandName "Run", numParam "3" and strParam "x". Only
    /// the element's own markup is returned, since it is never appended to the document.
    /// </summary>
    public static string CommandExecution2Xml(string itemName, string cmdId, ref int nParam,
            string strParam)
    {
      XmlDocument doc = new XmlDocument();
      XmlElement msg_root = doc.CreateElement("PropertyObject");
      msg_root.SetAttribute(PropertyNames.attr_message_type, PropertyNames.c_OnCommandExecution);

      msg_root.SetAttribute(PropertyNames.attr_itemId, itemName);
      msg_root.SetAttribute(PropertyNames.attr_commandName, cmdId);
      msg_root.SetAttribute(PropertyNames.attr_numParam, nParam.ToString());
      msg_root.SetAttribute(PropertyNames.attr_strParam, strParam);
      return msg_root.OuterXml;
    }

    #endregion Public Methods
  }
}
