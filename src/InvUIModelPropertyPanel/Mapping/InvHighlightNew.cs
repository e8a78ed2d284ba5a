/*
 * Works out whether each property-panel control shows its "new" highlight.
 * InitializePanelUpdateInfos loads a XAML list of dialog/control pairs, each with created and
 * updated versions, into a dictionary once, and initializes PanelHighlightStates with its keys.
 * ForceUpdatePanelsHighlight walks each panel's breadcrumbs, items, header group and toolbar, and
 * sets each item's HighlightNew from GetVisibility. UpdatePanelsHighlight is the usual entry
 * point: it runs that walk when the dictionary exists or a panel is open, then has
 * InvDialogCommTerm update each dialog handle.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using System.Linq;

using Autodesk.UIModel;
using Autodesk.UIModel.Util;
using Autodesk.UIModel.Preset;

using Autodesk.Inventor.InvRibbonUIResources;
using Autodesk.Inventor.InvAIRLookResources;

namespace Autodesk.Inventor.UIModel.PropertyPanel
{
  /// <summary>
  /// ContentProperty sends child elements written in XAML into Items, which is created up front and
  /// has no setter.
  /// </summary>
  [ContentProperty("Items")]
  public class PanelUpdateInfos
  {
    public PanelUpdateInfoList Items
    {
      get { return _Items; }
    }

    private PanelUpdateInfoList _Items = new PanelUpdateInfoList();
  }

  public class PanelUpdateInfoList : List<PanelUpdateInfo>
  {
  }

  /// <summary>
  /// Because of the empty-string defaults, an entry with no DialogName is keyed under an empty
  /// dialog name. GetVisibility tries that key second, as a fallback.
  /// </summary>
  public class PanelUpdateInfo
  {
    public string ControlName { get; set; } = string.Empty;

    public string DialogName { get; set; } = string.Empty;

    public string CreatedVersion { get; set; } = string.Empty;

    public string UpdatedVersion { get; set; } = string.Empty;
  }

  public class PanelHighlightManager
  {
    static PanelHighlightManager _Instance = new PanelHighlightManager();
    /// <summary>
    /// Null until InitializePanelUpdateInfos loads it; maps PanelHighlightStates keys to the
    /// created and updated versions of each control.
    /// </summary>
    Dictionary<string, CmdVersionInfo> _CommonPanelUpdateInfos;

    private const string _PanelUpdateInfosName = "PanelUpdateInfos";
    private const string _HighlightNewResPath = "/InvUIModelPropertyPanel;component/Resources/HighlightNew/";

    public static PanelHighlightManager Instance
    {
      get { return _Instance; }
    }

    public void UpdatePanelsHighlight(bool bOnlyBreadCrumb = false)
    {
      // When new selection happened, if the panel has been updated, _CommonPanelUpdateInfos has been initialized.
      // If we need to show an invisible panel later, we should not skip it here since the highlight info could be changed during previous selections.
      var dialogManager = DialogManager.Instance;
      // With no cache and no panel from DialogManager, the walk is skipped, so the resource is not
      // loaded yet.
      if (_CommonPanelUpdateInfos != null || dialogManager.GetPanels().Count > 0)
      {
        ForceUpdatePanelsHighlight(bOnlyBreadCrumb);
      }

      // Update panel inside dialogs
      if (!bOnlyBreadCrumb)
      {
        // Panels hosted in dialogs are refreshed one handle at a time, unless only breadcrumbs
        // were requested.
        foreach (var hDlg in dialogManager.GetHandles())
        {
          InvDialogCommTerm.Current.UpdatePanelHighlight(hDlg);
        }
      }
    }

    public void ForceUpdatePanelsHighlight(bool bOnlyBreadCrumb = false)
    {
      // The result is not checked; while nothing is cached, GetVisibility returns Collapsed for
      // every item, so the walk clears the highlights.
      InitializePanelUpdateInfos();
      foreach (var uimPanel in DialogManager.Instance.GetPanels())
      {
        var cmdPanel = uimPanel.UI as CmdPanel;
        if (cmdPanel != null)
        {
          UpdateHighlight(cmdPanel.BreadCrumbItems, uimPanel.DialogName);
        }
        if (!bOnlyBreadCrumb)
        {
          UpdateHighlight(uimPanel.Items, uimPanel.DialogName);
          if (uimPanel.HeaderGroup != null)
            UpdateHighlight(uimPanel.HeaderGroup.Items, uimPanel.DialogName);
          if (uimPanel.ToolBar != null)
            UpdateHighlight(uimPanel.ToolBar.Items, uimPanel.DialogName);
        }
      }

      if (Autodesk.Inventor.InvAIRLookResources.HighlightNewManager.Instance != null && Autodesk.Inventor.InvAIRLookResources.HighlightNewManager.Instance.PanelUpdater == null)
      {
        // Adds a full refresh to PanelUpdater only while it has no handler, so repeated forced
        // updates do not stack copies of the handler.
        Autodesk.Inventor.InvAIRLookResources.HighlightNewManager.Instance.PanelUpdater += delegate
        {
          UpdatePanelsHighlight(false);
        };
      }
    }

    void UpdateHighlight(IList<Autodesk.UIModel.UIMItem> items, string dialogName)
    {
      // Works depth-first: a complex item's children and additional items are set before the item
      // itself. Null children, and items with a null or empty Id, are left unchanged.
      if (items is not null)
        foreach (var child in items)
        {
          if (child != null)
          {
            var complex = child as Autodesk.UIModel.UIMComplexItem;
            if (complex is not null)
            {
              UpdateHighlight(complex.Items, dialogName);
              var auxiliaryItems = complex.GetAditionlItemsForHighlightUpdate();
              if (auxiliaryItems is not null)
                UpdateHighlight(auxiliaryItems, dialogName);
              // A complex item flagged CalculateHighlightNew keeps its own value; only its
              // descendants were set.
              if (complex.CalculateHighlightNew)
                continue;
            }

            if (child.Id is not null && child.Id.Length > 0)
              child.HighlightNew = GetVisibility(dialogName, child.Id);
          }
        }
    }

    /// <summary>
    /// Example: for dialog D and control C, the key (D, C) is tried first, then (empty, C). A match
    /// that is not clicked under D or under the empty name becomes Visible when VersionInfo.Compare
    /// returns a positive value for its CreatedVersion, or else for its UpdatedVersion, against
    /// SelectedVersion.
    /// </summary>
    public Visibility GetVisibility(string dialogName, string controlName)
    {
      if (!PanelHighlightStates.Instance.IsHighlightPPanel || _CommonPanelUpdateInfos == null)
      {
        return Visibility.Collapsed;
      }

      CmdVersionInfo versionInfo;
      if (!_CommonPanelUpdateInfos.TryGetValue(PanelHighlightStates.GenerateKey(dialogName, controlName), out versionInfo))
      {
        // check with default dialogName
        if (!_CommonPanelUpdateInfos.TryGetValue(PanelHighlightStates.GenerateKey(string.Empty, controlName), out versionInfo))
          return Visibility.Collapsed;
      }

      //check for IsClicked with text as string.Empty, commands updated in AppStates, it will not have dialog name. 
      if (Autodesk.UIModel.Util.PanelHighlightStates.Instance.IsClicked(dialogName, controlName) || Autodesk.UIModel.Util.PanelHighlightStates.Instance.IsClicked(string.Empty, controlName))
      {
        return Visibility.Collapsed;
      }

      if (versionInfo != null)
      {
        if (VersionInfo.Compare(versionInfo.CreatedVersion, HighlightNewManager.Instance.SelectedVersion) > 0)
        {
          return Visibility.Visible;
        }

        if (VersionInfo.Compare(versionInfo.UpdatedVersion, HighlightNewManager.Instance.SelectedVersion) > 0)
        {
          return Visibility.Visible;
        }
      }

      return Visibility.Collapsed;
    }

    bool InitializePanelUpdateInfos()
    {
      // Loads nothing and reports false while highlighting is off or no panel is open.
      if (!PanelHighlightStates.Instance.IsHighlightPPanel || DialogManager.Instance.GetPanels().Count == 0)
        return false;

      if (_CommonPanelUpdateInfos != null)
        return true;

      try
      {
        // A root that is not PanelUpdateInfos throws InvalidCastException. That, a load failure or
        // a duplicate key is caught below, logged, and returned as false.
        PanelUpdateInfos panelUpdateInfos = (PanelUpdateInfos)Application.LoadComponent(new Uri(_HighlightNewResPath + "CommonPanelUpdateInfos.xaml", UriKind.RelativeOrAbsolute));

        _CommonPanelUpdateInfos = new Dictionary<string, CmdVersionInfo>();
        foreach (PanelUpdateInfo panel in panelUpdateInfos.Items)
        {
          string key = PanelHighlightStates.GenerateKey(panel.DialogName, panel.ControlName);
          // Error will be thrown here if duplicated keys were found
          _CommonPanelUpdateInfos.Add(key, new CmdVersionInfo(panel.CreatedVersion, panel.UpdatedVersion));
        }

        PanelHighlightStates.Initialize(UIGlobal.UICustomizationFolder, _CommonPanelUpdateInfos.Keys.ToList());
      }
      catch (Exception ex)
      {
        AssertUtil.WriteLine(ex.Message);
        return false;
      }
      return true;
    }
  }
}
