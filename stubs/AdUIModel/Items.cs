// Stand-in for Autodesk's AdUIModel (Autodesk.UIModel): the UI items a property panel is made of.
// Items hold what they are given and return it; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

namespace Autodesk.UIModel
{
  public enum UITemplate
  {
    Default,
    Label_Auto,
    SimpleSubSectionHuge
  }

  public class UIMItem
  {
    Dictionary<string, object> _Values = new Dictionary<string, object>();

    public string Id { get; set; }
    public string Text { get; set; }
    public object ToolTip { get; set; }
    public bool IsToolTipEnabled { get; set; } = true;
    public string ErrorToolTip { get; set; }
    public bool IsEnabled { get; set; } = true;
    public bool IsActive { get; set; }
    public Visibility Visibility { get; set; } = Visibility.Visible;
    public Visibility HighlightNew { get; set; } = Visibility.Collapsed;
    public Uri ImageUri { get; set; }
    public bool ShowImage { get; set; } = true;
    public int State { get; set; }
    public int ClientState { get; set; }
    public bool IsInItemCmd { get; set; }
    public UITemplate Template { get; set; }
    public UIMContextMenu ContextMenu { get; set; }
    public bool UIStateCacheable { get; set; } = true;
    public bool RememberStates { get; set; } = true;

    // Items that a list view or a context menu creates at run time.
    public bool IsDynamic { get; set; }

    public UIMItem Parent { get; internal set; }

    public object GetValue(string name)
    {
      object value;
      _Values.TryGetValue(name, out value);
      return value;
    }

    public void SetValue(string name, object value)
    {
      _Values[name] = value;
    }

    /// <summary>
    /// The panel that holds this item, null when the item is in no panel.
    /// </summary>
    public UIMCmdPanel GetRoot()
    {
      UIMItem item = this;
      while (item.Parent != null)
        item = item.Parent;
      return item as UIMCmdPanel;
    }

    public UIMComplexItem FindStaticParent()
    {
      UIMItem item = Parent;
      while (item != null && item.IsDynamic)
        item = item.Parent;
      return item as UIMComplexItem;
    }

    public void SetupUI(UIMItemMeta meta)
    {
      if (meta.Text != null)
        Text = meta.Text;
      if (meta.ToolTip != null)
        ToolTip = meta.ToolTip;
      if (meta.ImageUri != null)
        ImageUri = meta.ImageUri;
    }

    public virtual void PostCreated()
    {
    }
  }

  public class UIMItemCollection : Collection<UIMItem>
  {
    UIMItem _Owner;

    public UIMItemCollection(UIMItem owner = null)
    {
      _Owner = owner;
    }

    protected override void InsertItem(int index, UIMItem item)
    {
      item.Parent = _Owner;
      base.InsertItem(index, item);
    }

    protected override void SetItem(int index, UIMItem item)
    {
      item.Parent = _Owner;
      base.SetItem(index, item);
    }
  }

  [ContentProperty("Items")]
  public class UIMComplexItem : UIMItem
  {
    public UIMComplexItem()
    {
      Items = new UIMItemCollection(this);
    }

    public UIMItemCollection Items { get; private set; }

    public bool CalculateHighlightNew { get; set; }

    public virtual IList<UIMItem> GetAditionlItemsForHighlightUpdate()
    {
      return null;
    }

    /// <summary>
    /// What a dynamic child stands for, told to the host when it is clicked.
    /// </summary>
    public virtual string[] GetExtraInfo(UIMItem child)
    {
      return new string[] { child.Id };
    }

    public UIMItem Find(string id, bool recursive)
    {
      return FindItem(x => x.Id == id, recursive);
    }

    public UIMItem FindItem(Func<UIMItem, bool> predicate, bool recursive = true)
    {
      foreach (UIMItem item in Items)
      {
        if (predicate(item))
          return item;
        UIMItem found = recursive ? (item as UIMComplexItem)?.FindItem(predicate, true) : null;
        if (found != null)
          return found;
      }
      return null;
    }

    public void ForEach(Action<UIMItem> action)
    {
      foreach (UIMItem item in Items.ToList())
      {
        action(item);
        (item as UIMComplexItem)?.ForEach(action);
      }
    }
  }

  public class UIMItemMeta
  {
    public string Text { get; set; }
    public object ToolTip { get; set; }
    public Uri ImageUri { get; set; }
  }

  public class UIMLabel : UIMItem
  {
  }

  public class UIMText : UIMItem
  {
    public string SelectionText { get; set; }
  }

  public class UIMSeparator : UIMItem
  {
  }

  public class UIMButton : UIMItem
  {
    // Set on the panel's OK, Cancel and Apply buttons.
    public UIMCommandControlEnum? CommandControl { get; set; }
  }

  public class UIMCheckBox : UIMButton
  {
    public bool? IsChecked { get; set; } = false;
  }

  public struct UIMEditorSelection
  {
    public UIMEditorSelection(int start, int end)
    {
      Start = start;
      End = end;
    }

    public int Start { get; }
    public int End { get; }
  }

  public class UIMEditor : UIMItem
  {
    public string Value { get; set; }
    public bool ReadOnly { get; set; }
    public bool ShowColorDot { get; set; }
    public string ColorDotToolTip { get; set; }
    public UIMEditorSelection Selection { get; set; }
    public bool SelectionLocked { get; set; }
    public Size EditorSize { get; set; }
    public string FontFamily { get; set; }
    public double FontSize { get; set; }
    public double FontSizeScale { get; set; } = 1.0;
    public UInt32 TextColor { get; set; }
    public UInt32 SelectionBackground { get; set; }
  }

  public class UIMRvecRange
  {
    public double LowerRange { get; set; }
    public bool LowerInclude { get; set; }
    public double UpperRange { get; set; }
    public bool UpperInclude { get; set; }
  }

  public class UIMRvec : UIMEditor
  {
    public bool Toleranced { get; set; }
    public bool IsValueDriven { get; set; }
    public string ParameterName { get; set; }
    public UIMRvecRange Range { get; set; }
    public List<string> Parameters { get; set; } = new List<string>();
    public List<string> ToleranceValues { get; set; } = new List<string>();
  }

  public class UIMSelectButtonFilter : UIMItem
  {
  }

  public class UIMSelectButtonGuidance
  {
    public string Text { get; set; }
  }

  public class UIMSelectButtonPrompt
  {
    public string SingleText { get; set; }
    public string MultipleText { get; set; }

    public string GetText(bool bMultipleSelection)
    {
      return bMultipleSelection && MultipleText != null ? MultipleText : SingleText;
    }
  }

  public class UIMSelectButton : UIMButton
  {
    public List<UIMSelectButtonFilter> Filters { get; } = new List<UIMSelectButtonFilter>();
    public UIMSelectButtonFilter ActiveFilter { get; set; }
    public UIMSelectButtonGuidance Guidance { get; set; }
    public UIMSelectButtonPrompt Prompt { get; set; }
    public int SelectionCount { get; set; }
    public bool ShowSelectionCount { get; set; }
    public bool ShowSelectionColor { get; set; }
    public int ColorIndex { get; set; } = -1;
    public int Filled { get; set; }
    public int RequiredState { get; set; }
  }

  public class UIMSelectorItem : UIMItem
  {
    public UInt64 ItemData { get; set; }

    // The selector that holds this item.
    UIMSelector _Owner
    {
      get { return Parent as UIMSelector; }
    }
  }

  public class UIMSelector : UIMComplexItem
  {
    public UIMItem SelectedItem { get; set; }

    public int SelectedIndex
    {
      get { return SelectedItem == null ? -1 : Items.IndexOf(SelectedItem); }
      set { SelectedItem = value >= 0 && value < Items.Count ? Items[value] : null; }
    }
  }

  public class UIMExpander : UIMComplexItem
  {
    public bool IsExpanded { get; set; } = true;
  }

  public class UIMBreadCrumbItem : UIMItem
  {
    public object Data { get; set; }
    public bool IsEditable { get; set; }
  }

  public class UIMBreadCrumb : UIMComplexItem
  {
    public UIMItem ActiveItem { get; set; }
    public bool CanSwitchActiveItem { get; set; }
  }

  public class UIMToolBar : UIMComplexItem
  {
    public UInt64 Handle { get; set; }
  }

  public class UIMCmdTarget
  {
  }

  public class UIMContextMenuItem : UIMComplexItem
  {
    public bool IsChecked { get; set; }
    public string CmdId { get; set; }
  }

  public class UIMContextMenu : UIMComplexItem
  {
    public UIMCmdTarget CmdTarget { get; set; }

    // Where the menu is shown and what runs when it closes: nothing is drawn here.
    public object PlacementTarget { get; private set; }
    public Action Closed { get; private set; }

    /// <summary>
    /// Win32 menu texts mark the access key with '&amp;', WPF with '_'; a Win32 '&amp;&amp;' is a plain '&amp;'.
    /// </summary>
    public void EscapeWin32MenuTexts()
    {
      ForEach(x =>
      {
        if (x.Text != null)
          x.Text = string.Join("&", x.Text.Replace("_", "__").Split("&&").Select(s => s.Replace('&', '_')));
      });
    }

    public void ShowContextMenu(UIElement placementTarget, Action closed)
    {
      PlacementTarget = placementTarget;
      Closed = closed;
    }

    public void ShowContextMenu(Point position, Action closed)
    {
      PlacementTarget = position;
      Closed = closed;
    }
  }

  public enum UIMCommandControlEnum
  {
    OK = 0,
    Cancel = 1,
    Apply = 2
  }

  public enum UIMCommandControlStateEnum
  {
    NotExist = 0,
    Hidden = 1,
    Disabled = 2,
    Enabled = 3
  }

  public class UIMValidationOutputArg
  {
    public UIMValidationOutputArg(string presetName, string presetId, bool valid, string message)
    {
      PresetName = presetName;
      PresetId = presetId;
      Valid = valid;
      Message = message;
    }

    public string PresetName { get; }
    public string PresetId { get; }
    public bool Valid { get; }
    public string Message { get; }
  }
}
