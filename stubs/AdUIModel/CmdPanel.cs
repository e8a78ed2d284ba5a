// Stand-in for Autodesk's AdUIModel (Autodesk.UIModel): the command panel, its notifications and the
// WPF controls that show it. Nothing is drawn: the controls are bare WPF controls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using Autodesk.UIModel.Preset;
using Autodesk.UIModel.Util;

namespace Autodesk.UIModel
{
  public enum EUIMNotifyCode
  {
    UIMNotifCodeClick,
    UIMNotifCodeContextMenuOpened,
    UIMNotifCodeContextMenuClosed,
    UIMNotifCodeContextMenuItemClicked,
    Button_Click,
    Item_ChangeText,
    Item_ListView_InsertRow,
    Selector_SelectionChanged,
    Element_Width_Changed,
    Breadcrumb_Select,
    Breadcrumb_PreviewNameChange,
    OnCmdButtonClicked,
    OnFinalButtonClicked,
    TextEdit_Changed,
    TextEdit_EditingFinished,
    SelectionChanged,
    SelectionCleared,
    PutFocusOnRvec,
    StateChanged,
    RvecValueChanged,
    DrivenValueChanged,
    SelectButtonActivateFilter,
    SelectButtonGetColor,
    ContextMenu,
    ContextMenuItemClick,
    ContextMenuOpened,
    ContextMenuClosed,
    GotFocus,
    RequestParametricValue,
    RequestFullValue,
    RequestTolValue,
    ToleranceValueLoaded,
    RequestToleranced,
    TolerancedChanged,
    SetRvecNotDriven,
    RvecGetFormattedText,
    GetEvaluatedResult,
    PresetApplyingBegin,
    PresetApplyingDone,
    PresetNameEditingBegin,
    PresetNameEditingEnd,
    SavePresetBegin,
    SavePresetDone,
    PresetValidate,
    PresetSuggestNewId,
    ItemMouseLeftButtonDown,
    OversizedItemHeight,
    EnterKeyDown,
    UpdateUI,
    HUDRequestPosition,
    HUDUpdatePosition,
    HUDMoveFocusToNextItem,
    ItemPreDelete,
    ToolBarShown,
    ToolBarHidden,
    ToolBarDockRequest,
    ToolBarFloatRequest,
    ToolBarMoveRequest,
    PanelNameEditingBegin,
    ControlPreCommitByEnter,
    ControlPreCancelByESC,
    ListItemAdded,
    ListItemDeleted,
    ListActiveItemChanged,
    ListSelectedGroupChanged,
    ListSortCallback,
    ListCellValueChanged,
    ListEditBegin,
    ListEditEnd,
    ListHoveringItemChanged
  }

  public class UIMNotifyEventOutputBase
  {
  }

  public class UIMNotifyEventOutput<T> : UIMNotifyEventOutputBase
  {
    public T Value { get; set; }
  }

  public class UIMNotifyEventParameterOutput<T, P> : UIMNotifyEventOutput<T>
  {
    public P Parameter { get; set; }
  }

  public class UIMNotifyEventArgs : EventArgs
  {
    public EUIMNotifyCode Code { get; set; }
    public UIMItem TargetItem { get; set; }
    public UIMItem CmdItem { get; set; }
    public UIMNotifyEventOutputBase Output { get; set; }
    public object CommandTarget { get; set; }
    public bool Handled { get; set; }

    public string ItemId
    {
      get { return TargetItem?.Id; }
    }
  }

  public class UIMADPNotifyEventArgs : UIMNotifyEventArgs
  {
    public string FacetName { get; set; }
    public IDictionary<string, string> Attributes { get; set; }
  }

  public class UIMCmdPanel : UIMComplexItem
  {
    public abstract class IKeyboardNavigationListener
    {
      public FrameworkElement PanelCtrl { get; set; }
      public UIMCmdPanel PanelModel { get; set; }

      public abstract bool HandleNavigationRequest(FrameworkElement? focusedElement, FocusNavigationDirection direction);
    }

    internal HashSet<Tuple<string, EUIMNotifyCode>> _BlockedMessages = new HashSet<Tuple<string, EUIMNotifyCode>>();
    bool _PresetDirtyIgnored;

    public event EventHandler<UIMNotifyEventArgs> NotifyEvent;

    public string DialogName { get; set; }
    public string Title { get; set; }
    public FrameworkElement UI { get; set; }
    public UIMComplexItem HeaderGroup { get; set; }
    public UIMToolBar ToolBar { get; set; }
    public UIMItem FocusedItem { get; set; }
    public bool IsActiveTabPane { get; private set; }
    public bool CommitError { get; private set; }

    public int PresetVersion { get; set; }
    public AdCmdPresetSet.EPresetValidationMode PresetValidationMode { get; set; }
    public string DefaultSystemPresetId { get; set; }
    public string InitialSystemPresetId { get; set; }

    // The panel's preset set, shown by the preset control.
    public AdCmdPresetSet Preset
    {
      get { return AdPresetsManager.Instance?.Presets.Find(DialogName); }
    }

    /// <summary>
    /// Raises NotifyEvent for the item, unless a UIMRecursiveMessageBlocker holds that message back.
    /// </summary>
    public bool fire_NotifyEvent(EUIMNotifyCode code, UIMItem item, UIMItem cmdItem = null, UIMNotifyEventOutputBase output = null)
    {
      // A click on an item is that item's click.
      if (code == EUIMNotifyCode.UIMNotifCodeClick)
        code = EUIMNotifyCode.OnCmdButtonClicked;
      if (item != null && _BlockedMessages.Contains(Tuple.Create(item.Id, code)))
        return false;

      UIMNotifyEventArgs e = new UIMNotifyEventArgs() { Code = code, TargetItem = item, CmdItem = cmdItem, Output = output, CommandTarget = this };
      NotifyEvent?.Invoke(item, e);
      return e.Handled;
    }

    public void DisposeUI()
    {
      UI = null;
    }

    public bool IsContextMenuItemChecked(string menuItemId)
    {
      UIMContextMenuItem menuItem = ContextMenu?.Find(menuItemId, true) as UIMContextMenuItem;
      ForEach(x => menuItem = menuItem ?? x.ContextMenu?.Find(menuItemId, true) as UIMContextMenuItem);
      return menuItem != null && menuItem.IsChecked;
    }

    public void ShowContextMenu(UIElement placementTarget, Action closed)
    {
      ContextMenu?.ShowContextMenu(placementTarget, closed);
    }

    public void SetIsActiveTabPane(bool bIsActiveTabPane)
    {
      IsActiveTabPane = bIsActiveTabPane;
    }

    public void SetCommitError(bool bCommitError)
    {
      CommitError = bCommitError;
    }

    public void ExpandErrorExpander()
    {
      if (CommitError)
        ForEach(x => { if (x is UIMExpander) ((UIMExpander)x).IsExpanded = true; });
    }

    #region Presets

    public SortedList<int, PresetItemInfo> FindSortedPresetDefinitions(List<PresetItemInfo> presetItems)
    {
      SortedList<int, PresetItemInfo> ret = new SortedList<int, PresetItemInfo>();
      foreach (PresetItemInfo info in presetItems.Where(x => Find(x.ItemId, true) != null))
        ret.Add(ret.Count, info);
      return ret;
    }

    public AdCmdPreset GetCurrentPreset()
    {
      return Preset?.SelectedPreset;
    }

    // No preset id keeps the preset selected at creation.
    public void InitPresetSet(string presetId)
    {
      if (!string.IsNullOrEmpty(presetId))
        Preset?.Select(presetId);
    }

    public void ApplyPreset(string presetId, string presetName, bool bForce)
    {
      Preset?.Select(presetId);
    }

    public void ApplyCurrentPreset()
    {
      Preset?.Select(GetCurrentPreset()?.PresetId);
    }

    public void ApplyDefaultPreset(bool bForce)
    {
      Preset?.Select(DefaultSystemPresetId);
    }

    public void SetPresetDirtyIgnored(bool bValue)
    {
      _PresetDirtyIgnored = bValue;
    }

    public bool GetPresetDirtyIgnored()
    {
      return _PresetDirtyIgnored;
    }

    // Presets are neither drawn nor persisted here.
    public void RefreshPresetsUIState()
    {
    }

    public void SaveLastUsedPreset()
    {
    }

    public void PresetsPersistable()
    {
    }

    #endregion Presets

    // Nothing is drawn here, so there is no UI to update.
    public void UpdateUI()
    {
    }
  }

  /// <summary>
  /// Holds back one message of one item of the panel while it lives.
  /// </summary>
  public class UIMRecursiveMessageBlocker : IDisposable
  {
    UIMCmdPanel _Panel;
    Tuple<string, EUIMNotifyCode> _Message;

    public UIMRecursiveMessageBlocker(string itemName, UIMCmdPanel panel, EUIMNotifyCode code)
    {
      _Panel = panel;
      _Message = Tuple.Create(itemName, code);
      _Panel?._BlockedMessages.Add(_Message);
    }

    public void Dispose()
    {
      _Panel?._BlockedMessages.Remove(_Message);
    }
  }

  public interface IAutoResizablePanel
  {
    bool IsAutoResizing { get; }
    bool IsHandlingOversize { get; }
    bool AutoResizeAfterOversize { get; set; }
  }

  /// <summary>
  /// The control that shows a UIMCmdPanel; one per name.
  /// </summary>
  public class CmdPanel : UserControl, IAutoResizablePanel
  {
    static Dictionary<string, CmdPanel> _Panels = new Dictionary<string, CmdPanel>();
    static Stack<CmdPanel> _Shown = new Stack<CmdPanel>();

    public static CmdPanel Get(string name)
    {
      CmdPanel panel;
      if (!_Panels.TryGetValue(name, out panel))
      {
        panel = new CmdPanel();
        _Panels.Add(name, panel);
      }
      return panel;
    }

    public static CmdPanel FindByItem(UIMItem item)
    {
      return item.GetRoot()?.UI as CmdPanel;
    }

    public static void PushCmdPanel(CmdPanel panel)
    {
      _Shown.Push(panel);
    }

    public static void PopCmdPanel(CmdPanel panel)
    {
      if (_Shown.Count > 0 && _Shown.Peek() == panel)
        _Shown.Pop();
    }

    public static bool ToolBarsDisabled { get; private set; }

    public static void DisableToolBars(bool bDisable)
    {
      ToolBarsDisabled = bDisable;
    }

    public event EventHandler<UIMNotifyEventArgs> NotifyEvent;

    public UIMCmdPanel CmdPanelData { get; private set; }
    public HwndSource Host { get; set; }
    public bool IsDialogFullyInitialized { get; set; }
    public bool IsReadyToDisplay { get; private set; }
    public bool IsAutoResizeEnabled { get; set; } = true;
    public bool IsAutoResizing { get; private set; }
    public bool IsHandlingOversize { get; private set; }
    public bool AutoResizeAfterOversize { get; set; }
    public UIMItemCollection BreadCrumbItems { get; } = new UIMItemCollection();

    public CmdPanel()
    {
      Focusable = true;
    }

    /// <summary>
    /// Shows each item of the panel as a bare control whose DataContext is the item, measured at once so
    /// that the controls are in the visual tree.
    /// </summary>
    public void SetPanel(UIMCmdPanel panel)
    {
      CmdPanelData = panel;
      panel.UI = this;
      DataContext = panel;
      StackPanel itemControls = new StackPanel();
      panel.ForEach(x => itemControls.Children.Add(new Control() { DataContext = x }));
      Content = itemControls;
      Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
    }

    public void RemovePanel(UIMCmdPanel panel)
    {
      if (CmdPanelData != panel)
        return;
      panel.UI = null;
      CmdPanelData = null;
      DataContext = null;
      Content = null;
    }

    public void ReadyToDisplay()
    {
      IsReadyToDisplay = true;
    }

    // The panel's size and layout are not persisted here: nothing to restore.
    public void RestorePanelStates()
    {
    }

    public void OnAutoResized()
    {
      NotifyEvent?.Invoke(this, new UIMNotifyEventArgs() { Code = EUIMNotifyCode.Element_Width_Changed });
    }

    #region BreadCrumbs

    public void AddBreadCrumb(string itemId, string itemName, object data)
    {
      BreadCrumbItems.Add(new UIMBreadCrumbItem() { Id = itemId, Text = itemName, Data = data });
    }

    public void RemoveBreadCrumb(string itemId)
    {
      BreadCrumbItems.Remove(_FindBreadCrumb(itemId));
    }

    public void SwitchBreadCrumb(string itemId)
    {
      UIMItem item = _FindBreadCrumb(itemId);
      foreach (UIMItem x in BreadCrumbItems)
        x.IsActive = x == item;
    }

    public void EnableBreadCrumb(string itemId, bool enable)
    {
      _FindBreadCrumb(itemId).IsEnabled = enable;
    }

    public void SetBreadCrumbName(string itemId, string itemName)
    {
      _FindBreadCrumb(itemId).Text = itemName;
    }

    public void SetBreadCrumbEditable(string itemId, bool bEditable)
    {
      ((UIMBreadCrumbItem)_FindBreadCrumb(itemId)).IsEditable = bEditable;
    }

    UIMItem _FindBreadCrumb(string itemId)
    {
      return BreadCrumbItems.FirstOrDefault(x => x.Id == itemId);
    }

    #endregion BreadCrumbs
  }

  public class UIMRvecControl : Control
  {
    public void SetTextBoxFocused()
    {
      Focus();
    }
  }

  public class UIMBadge : Control
  {
  }

  public class UIMPresetUserControl : UserControl
  {
  }

  public class UIMListViewControl : ItemsControl
  {
  }

  public class UIMListViewItemControl : Control
  {
  }

  public enum UIModelColorThemeType
  {
    LightBlue
  }

  public class UIMColorTheme
  {
    public Visibility LightVisibility { get; set; }
  }

  public interface IThemeSupport
  {
    UIMColorTheme Theme { get; }
  }

  public class UIMThemeManager
  {
    Dictionary<UIModelColorThemeType, UIMColorTheme> _Themes = new Dictionary<UIModelColorThemeType, UIMColorTheme>();

    public static UIMThemeManager Instance { get; } = new UIMThemeManager();

    public static Uri GetThemeFileUri(UIModelColorThemeType type)
    {
      return new Uri("/AdUIModel;component/Themes/" + type + ".xaml", UriKind.Relative);
    }

    public UIMColorTheme this[UIModelColorThemeType type]
    {
      get
      {
        UIMColorTheme theme;
        if (!_Themes.TryGetValue(type, out theme))
        {
          theme = new UIMColorTheme() { LightVisibility = Visibility.Visible };
          _Themes.Add(type, theme);
        }
        return theme;
      }
    }
  }

  public static class ModuleInterface
  {
    // Looks up resources by key for a panel (the panel is the converter parameter).
    public static IValueConverter ResourceRetriever { get; set; }

    public static UInt64 MainFrame { get; private set; }

    public static void Initialize(UInt64 hMainFrame)
    {
      MainFrame = hMainFrame;
    }

    public static void SetAppMainWindow(UInt64 hMainFrame)
    {
      MainFrame = hMainFrame;
    }
  }
}
