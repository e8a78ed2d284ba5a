/*
 * Translates dialog-style calls, each naming a panel and an item, into reads and writes on the
 * item objects of a UIMCmdPanel, with return values shaped like the Win32 messages they stand for.
 * Every call reaches its item through _Find, which casts to the kind of item the call expects, so
 * an item of the wrong kind is treated like a missing one. A few calls go the other way and raise
 * the panel's notify event, as a click or a tolerance request would. Two static dictionaries hold
 * session state shared by all panels: each panel's document, and the preset last used per document
 * and dialog. InitDocSessionPresets must register a panel before SaveDocSessionPreset can record
 * anything for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Autodesk.UIModel;
using Autodesk.UIModel.FloatingRvec;
using Autodesk.UIModel.Preset;

namespace Autodesk.Inventor.UIModel.PropertyPanel
{
  /// <summary>
  /// Maps the dialog API that Inventor calls (SetDlgItemText, CheckDlgButton, CB_*, LVM_*...) onto the
  /// items of a panel. An unknown dialog or item does nothing and gives the call's failure value.
  /// </summary>
  internal static class UIModel_Extensions
  {
    /// <summary>
    /// Win32 combo box failure value, returned by the selector calls when the selector or the entry
    /// is missing.
    /// </summary>
    const int CB_ERR = -1;
    /// <summary>
    /// Win32 button check states: 0 unchecked, 1 checked, 2 indeterminate, mapped onto the check
    /// box's nullable IsChecked.
    /// </summary>
    const UInt32 BST_UNCHECKED = 0;
    const UInt32 BST_CHECKED = 1;
    const UInt32 BST_INDETERMINATE = 2;

    // The preset last used in each command, for each document, for the session.
    static Dictionary<UInt64, Dictionary<string, AdCmdPreset>> _DocSessionPresets = new Dictionary<UInt64, Dictionary<string, AdCmdPreset>>();
    /// <summary>
    /// Which document handle each live panel belongs to; written by InitDocSessionPresets, read by
    /// SaveDocSessionPreset, removed by DestroyPresetSet.
    /// </summary>
    static Dictionary<UIMCmdPanel, UInt64> _PanelDocs = new Dictionary<UIMCmdPanel, UInt64>();

    /// <summary>
    /// A null panel gives null, and so does an item whose type isn't T, because of the as cast;
    /// every caller relies on null meaning "no such item".
    /// </summary>
    static T _Find<T>(UIMCmdPanel panel, string itemName) where T : UIMItem
    {
      return panel?.Find(itemName, true) as T;
    }

    /// <summary>
    /// Runs the action only when the item exists with the right type, so every setter built on it
    /// is a silent no-op for an unknown name.
    /// </summary>
    static void _Do<T>(UIMCmdPanel panel, string itemName, Action<T> action) where T : UIMItem
    {
      T item = _Find<T>(panel, itemName);
      if (item != null)
        action(item);
    }

    #region Items

    public static void SetItemText(UIMCmdPanel panel, string itemName, string text)
    {
      // An editor keeps its text in Value, while other items use Text, so the two cases are split
      // here and again in GetItemText.
      UIMItem item = _Find<UIMItem>(panel, itemName);
      if (item is UIMEditor)
      {
        // As WM_SETTEXT: the caret goes back to the start.
        ((UIMEditor)item).Value = text;
        ((UIMEditor)item).Selection = new UIMEditorSelection(0, 0);
      }
      else if (item != null)
        item.Text = text;
    }

    /// <summary>
    /// A null Value or Text is reported as an empty string, as is a missing item, so callers never
    /// get null.
    /// </summary>
    public static string GetItemText(UIMCmdPanel panel, string itemName)
    {
      UIMItem item = _Find<UIMItem>(panel, itemName);
      if (item is UIMEditor)
        return ((UIMEditor)item).Value ?? string.Empty;
      return item?.Text ?? string.Empty;
    }

    /// <summary>
    /// Gives the runtime class name of the item, for example UIMEditor for a plain editor or a
    /// subclass name for a derived item; empty when not found.
    /// </summary>
    public static string GetItemClass(UIMCmdPanel panel, string itemName)
    {
      return _Find<UIMItem>(panel, itemName)?.GetType().Name ?? string.Empty;
    }

    public static void SetItemLabel(UIMCmdPanel panel, string itemName, string label)
    {
      _Do<UIMItem>(panel, itemName, item => item.Text = label);
    }

    public static void EnableItem(UIMCmdPanel panel, string itemName, bool bEnable)
    {
      _Do<UIMItem>(panel, itemName, item => item.IsEnabled = bEnable);
    }

    public static bool IsItemEnabled(UIMCmdPanel panel, string itemName)
    {
      return _Find<UIMItem>(panel, itemName)?.IsEnabled ?? false;
    }

    /// <summary>
    /// Showing gives Visible; hiding gives Collapsed, which frees the item's layout space in WPF,
    /// or Hidden, which keeps it, as bCollapseIfNotShow chooses.
    /// </summary>
    public static void ShowItem(UIMCmdPanel panel, string itemName, bool bShow, bool bCollapseIfNotShow)
    {
      _Do<UIMItem>(panel, itemName, item => item.Visibility = bShow ? Visibility.Visible : (bCollapseIfNotShow ? Visibility.Collapsed : Visibility.Hidden));
    }

    public static bool IsItemVisible(UIMCmdPanel panel, string itemName)
    {
      // A missing item compares null with Visible and gives false; Hidden and Collapsed both count
      // as not visible.
      return _Find<UIMItem>(panel, itemName)?.Visibility == Visibility.Visible;
    }

    /// <summary>
    /// The focus is moved only if the item exists; uiCtx plays no part in the result.
    /// </summary>
    public static void SetFocus(UIMCmdPanel panel, string itemName, string uiCtx)
    {
      _Do<UIMItem>(panel, itemName, item => panel.FocusedItem = item);
    }

    public static void SetIsActive(UIMCmdPanel panel, string itemName, bool bIsActive)
    {
      _Do<UIMItem>(panel, itemName, item => item.IsActive = bIsActive);
    }

    public static void SetState(UIMCmdPanel panel, string itemName, int nState)
    {
      _Do<UIMItem>(panel, itemName, item => item.State = nState);
    }

    public static void SetClientState(UIMCmdPanel panel, string itemName, int nState)
    {
      _Do<UIMItem>(panel, itemName, item => item.ClientState = nState);
    }

    public static void SetToolTip(UIMCmdPanel panel, string itemName, string toolTip)
    {
      _Do<UIMItem>(panel, itemName, item => item.ToolTip = toolTip);
    }

    public static void SetErrorToolTip(UIMCmdPanel panel, string itemName, string toolTip)
    {
      _Do<UIMItem>(panel, itemName, item => item.ErrorToolTip = toolTip);
    }

    public static void SetImageUri(UIMCmdPanel panel, string itemName, Uri imageUri)
    {
      _Do<UIMItem>(panel, itemName, item => item.ImageUri = imageUri);
    }

    public static void ShowImage(UIMCmdPanel panel, string itemName, bool bShow)
    {
      _Do<UIMItem>(panel, itemName, item => item.ShowImage = bShow);
    }

    public static void SetContextMenu(UIMCmdPanel panel, string itemName, UIMContextMenu contextMenu)
    {
      _Do<UIMItem>(panel, itemName, item => item.ContextMenu = contextMenu);
    }

    public static void OnBeginItemCmd(UIMCmdPanel panel, string itemName)
    {
      _Do<UIMItem>(panel, itemName, item => item.IsInItemCmd = true);
    }

    public static void OnEndItemCmd(UIMCmdPanel panel, string itemName)
    {
      _Do<UIMItem>(panel, itemName, item => item.IsInItemCmd = false);
    }

    public static void OpenExpander(UIMCmdPanel panel, string itemName, bool bOpen)
    {
      _Do<UIMExpander>(panel, itemName, expander => expander.IsExpanded = bOpen);
    }

    public static bool IsExpanderOpened(UIMCmdPanel panel, string itemName)
    {
      return _Find<UIMExpander>(panel, itemName)?.IsExpanded ?? false;
    }

    /// <summary>
    /// Looks the panel up by command name rather than taking a panel; with no panel data the answer
    /// is false.
    /// </summary>
    public static bool IsCommandContextMenuItemChecked(string cmdName, string menuItemId)
    {
      return CmdPanel.Get(cmdName).CmdPanelData?.IsContextMenuItemChecked(menuItemId) ?? false;
    }

    #endregion Items

    #region Buttons

    public static void CheckButton(UIMCmdPanel panel, string itemName, UInt32 check)
    {
      // Only BST_INDETERMINATE gives null; BST_CHECKED gives true, and any other value, including
      // out-of-range ones such as 7, gives false.
      _Do<UIMCheckBox>(panel, itemName, checkBox => checkBox.IsChecked = check == BST_INDETERMINATE ? null : (bool?)(check == BST_CHECKED));
    }

    public static UInt32 IsButtonChecked(UIMCmdPanel panel, string itemName)
    {
      // A missing check box reports BST_UNCHECKED, the same as an unchecked one.
      UIMCheckBox checkBox = _Find<UIMCheckBox>(panel, itemName);
      if (checkBox == null)
        return BST_UNCHECKED;
      return checkBox.IsChecked == null ? BST_INDETERMINATE : (checkBox.IsChecked.Value ? BST_CHECKED : BST_UNCHECKED);
    }

    /// <summary>
    /// Clicks the button as the user does: a check box toggles, and the panel notifies the click.
    /// </summary>
    public static void ClickButton(UIMCmdPanel panel, string itemName)
    {
      UIMButton button = _Find<UIMButton>(panel, itemName);
      // A disabled button ignores the click entirely, with no toggle and no notification, as it
      // would for the user.
      if (button == null || !button.IsEnabled)
        return;

      // Indeterminate (null) and unchecked both become checked, and checked becomes unchecked,
      // since the new value is IsChecked != true.
      UIMCheckBox checkBox = button as UIMCheckBox;
      if (checkBox != null)
        checkBox.IsChecked = checkBox.IsChecked != true;

      // The toggle is done before the notification, so listeners already see the new check state.
      panel.fire_NotifyEvent(EUIMNotifyCode.OnCmdButtonClicked, button);
    }

    static UIMButton _FindCommandControl(UIMCmdPanel panel, UIMCommandControlEnum cmdCtrl)
    {
      // Command controls are found by their CommandControl role instead of by name.
      return panel?.FindItem(x => (x as UIMButton)?.CommandControl == cmdCtrl) as UIMButton;
    }

    /// <summary>
    /// Checks are ordered: absence wins, then any visibility other than Visible reports Hidden even
    /// for a disabled button, and only a visible button is judged Enabled or Disabled.
    /// </summary>
    public static UIMCommandControlStateEnum GetCommandControlState(UIMCmdPanel panel, UIMCommandControlEnum cmdCtrl)
    {
      UIMButton button = _FindCommandControl(panel, cmdCtrl);
      if (button == null)
        return UIMCommandControlStateEnum.NotExist;
      if (button.Visibility != Visibility.Visible)
        return UIMCommandControlStateEnum.Hidden;
      return button.IsEnabled ? UIMCommandControlStateEnum.Enabled : UIMCommandControlStateEnum.Disabled;
    }

    public static void CommandControl_EmulateClick(UIMCmdPanel panel, UIMCommandControlEnum cmdCtrl)
    {
      // Clicks only a control that exists, is visible and is enabled; the button is looked up a
      // second time to be passed with the notification.
      if (GetCommandControlState(panel, cmdCtrl) == UIMCommandControlStateEnum.Enabled)
        panel.fire_NotifyEvent(EUIMNotifyCode.OnCmdButtonClicked, _FindCommandControl(panel, cmdCtrl));
    }

    #endregion Buttons

    #region Editor

    public static void EditorSetSel(UIMCmdPanel panel, string itemName, UIMEditorSelection sel)
    {
      // Example with Value "Hello" (length 5): (3, -1) selects 3..5, (4, 2) is reordered to 2..4,
      // (9, 9) is clamped to 5..5.
      UIMEditor editor = _Find<UIMEditor>(panel, itemName);
      if (editor == null)
        return;

      // As EM_SETSEL: a start of -1 deselects, an end of -1 (or past the text) is the end of the text.
      int length = (editor.Value ?? string.Empty).Length;
      if (sel.Start < 0)
      {
        // A negative start collapses the selection to a caret at its current end, keeping the
        // caret where it was.
        editor.Selection = new UIMEditorSelection(editor.Selection.End, editor.Selection.End);
        return;
      }
      int start = Math.Min(sel.Start, length);
      int end = sel.End < 0 ? length : Math.Min(sel.End, length);
      editor.Selection = new UIMEditorSelection(Math.Min(start, end), Math.Max(start, end));
    }

    public static UIMEditorSelection EditorGetSel(UIMCmdPanel panel, string itemName)
    {
      // A missing editor reports an empty selection at 0.
      return _Find<UIMEditor>(panel, itemName)?.Selection ?? new UIMEditorSelection(0, 0);
    }

    public static string GetSelText(UIMCmdPanel panel, string itemName)
    {
      UIMEditor editor = _Find<UIMEditor>(panel, itemName);
      if (editor == null)
        return string.Empty;
      // Relies on the selection lying within the text with Start no greater than End, which
      // EditorSetSel and ReplaceSelText keep.
      return (editor.Value ?? string.Empty).Substring(editor.Selection.Start, editor.Selection.End - editor.Selection.Start);
    }

    public static void ReplaceSelText(UIMCmdPanel panel, string itemName, string newText, bool canUndo)
    {
      UIMEditor editor = _Find<UIMEditor>(panel, itemName);
      if (editor == null)
        return;

      string value = editor.Value ?? string.Empty;
      UIMEditorSelection sel = editor.Selection;
      // Example: Value "Hello", selection 1..3, newText "XY" gives "H" + "XY" + "lo" = "HXYlo".
      editor.Value = value.Substring(0, sel.Start) + newText + value.Substring(sel.End);
      // The caret lands just after the inserted text, at 1 + 2 = 3 in the example, with nothing
      // selected.
      editor.Selection = new UIMEditorSelection(sel.Start + newText.Length, sel.Start + newText.Length);
    }

    public static Size EditorGetEditorSize(UIMCmdPanel panel, string itemName)
    {
      return _Find<UIMEditor>(panel, itemName)?.EditorSize ?? new Size(0, 0);
    }

    public static void EditorSetFontSizeScale(UIMCmdPanel panel, string itemName, string fontFamily, double fontSize, double fontSizeScale)
    {
      UIMEditor editor = _Find<UIMEditor>(panel, itemName);
      if (editor == null)
        return;
      // Family, size and scale are always set together, so a caller can't change one without
      // restating the others.
      editor.FontFamily = fontFamily;
      editor.FontSize = fontSize;
      editor.FontSizeScale = fontSizeScale;
    }

    public static void EditorSetTextColor(UIMCmdPanel panel, string itemName, UInt32 rgbaText, UInt32 rgbaSelectionBackground)
    {
      UIMEditor editor = _Find<UIMEditor>(panel, itemName);
      if (editor == null)
        return;
      // The packed 32-bit colors are stored on the editor as given, with no conversion here.
      editor.TextColor = rgbaText;
      editor.SelectionBackground = rgbaSelectionBackground;
    }

    public static bool SetItemReadOnly(UIMCmdPanel panel, string itemName, bool bReadOnly)
    {
      // Only editors take a read-only flag here; the return value tells the caller whether the
      // item was one.
      UIMEditor editor = _Find<UIMEditor>(panel, itemName);
      if (editor == null)
        return false;
      editor.ReadOnly = bReadOnly;
      return true;
    }

    static UIMEditor _FindActiveEditor(UIMCmdPanel panel)
    {
      // Returns the editor that FindItem picks among those with IsActive set, or null when none is
      // active.
      return panel?.FindItem(x => x is UIMEditor && x.IsActive) as UIMEditor;
    }

    public static void ActiveEditorSetSelectionLocked(UIMCmdPanel panel, bool bLocked)
    {
      UIMEditor editor = _FindActiveEditor(panel);
      if (editor != null)
        editor.SelectionLocked = bLocked;
    }

    public static string ActiveRVECUITypeName(UIMCmdPanel panel)
    {
      // Empty when no editor is active or the active editor isn't an rvec.
      return (_FindActiveEditor(panel) as UIMRvec)?.GetType().Name ?? string.Empty;
    }

    #endregion Editor

    #region RVEC

    public static void RVECSetParameterName(UIMCmdPanel panel, string itemName, string paramName)
    {
      _Do<UIMRvec>(panel, itemName, rvec => rvec.ParameterName = paramName);
    }

    public static string RVECGetParameterName(UIMCmdPanel panel, string itemName)
    {
      return _Find<UIMRvec>(panel, itemName)?.ParameterName ?? string.Empty;
    }

    /// <summary>
    /// The host's tolerance values changed: the rvec asks for them again.
    /// </summary>
    public static void RVECSetToleranceValueChanged(UIMCmdPanel panel, string itemName)
    {
      // Nothing is set on the rvec; the panel's notify event carries RequestTolValue so its
      // listeners fetch the values again.
      _Do<UIMRvec>(panel, itemName, rvec => panel.fire_NotifyEvent(EUIMNotifyCode.RequestTolValue, rvec));
    }

    public static UIMRvecRange RVECGetRange(UIMCmdPanel panel, string itemName)
    {
      // A missing rvec gives a null range, which callers must check.
      return _Find<UIMRvec>(panel, itemName)?.Range;
    }

    public static void SetIsValueDriven(UIMCmdPanel panel, string itemName, bool isValueDriven)
    {
      _Do<UIMRvec>(panel, itemName, rvec => rvec.IsValueDriven = isValueDriven);
    }

    public static bool IsValueDriven(UIMCmdPanel panel, string itemName)
    {
      return _Find<UIMRvec>(panel, itemName)?.IsValueDriven ?? false;
    }

    public static void PopupEditor(UIMCmdPanel panel, string itemName)
    {
      // The rvec is handed to the shared FloatingRvecControler instance, which shows the floating
      // editor for it.
      _Do<UIMRvec>(panel, itemName, rvec => FloatingRvecControler.Instance.PopupEditor(rvec));
    }

    #endregion RVEC

    #region Selector

    static UIMItem _SelectorItem(UIMSelector selector, int nIndex)
    {
      // The single bounds check behind every index-based selector call: no selector or an index
      // outside 0..Count-1 gives null.
      return selector != null && nIndex >= 0 && nIndex < selector.Items.Count ? selector.Items[nIndex] : null;
    }

    /// <summary>
    /// As the CB_FINDSTRING calls: searches from the item after nIndexStart (-1: the first) to the end,
    /// then from the first, case-insensitive.
    /// </summary>
    static int _FindString(UIMSelector selector, int nIndexStart, Func<string, bool> match)
    {
      // The match predicate decides exactness and case; the callers pass either a full
      // ordinal-ignore-case compare or a prefix test.
      if (selector == null)
        return CB_ERR;

      int count = selector.Items.Count;
      // A start outside 0..count-1 is treated as -1, so the search begins at the first entry.
      int start = nIndexStart >= 0 && nIndexStart < count ? nIndexStart : -1;
      // Visits each entry once, wrapping: with 3 entries and nIndexStart 1 the order is 2, 0, 1;
      // with -1 it is 0, 1, 2. With no entries the loop never runs, so the modulo never divides by
      // zero.
      for (int i = 1; i <= count; i++)
      {
        int index = (start + i) % count;
        // A null entry text is matched as an empty string, so the predicates never see null.
        if (match(selector.Items[index].Text ?? string.Empty))
          return index;
      }
      return CB_ERR;
    }

    /// <summary>
    /// Appends and returns the new entry's index, like CB_ADDSTRING: with 2 entries already the
    /// result is 2.
    /// </summary>
    public static int SelectorAddItem(UIMCmdPanel panel, string itemName, string str)
    {
      UIMSelector selector = _Find<UIMSelector>(panel, itemName);
      if (selector == null)
        return CB_ERR;
      selector.Items.Add(new UIMSelectorItem() { Text = str });
      return selector.Items.Count - 1;
    }

    public static void SelectorInsertItem(UIMCmdPanel panel, string itemName, int nIndex, string str)
    {
      UIMSelector selector = _Find<UIMSelector>(panel, itemName);
      // An index past the end is ignored; an index equal to Count, or any negative index, appends.
      if (selector == null || nIndex > selector.Items.Count)
        return;
      selector.Items.Insert(nIndex < 0 ? selector.Items.Count : nIndex, new UIMSelectorItem() { Text = str });
    }

    public static int SelectorDeleteItem(UIMCmdPanel panel, string itemName, int nIndex)
    {
      // The selector may be null here; _SelectorItem then gives null, so the early return covers
      // both a missing selector and a bad index.
      UIMSelector selector = _Find<UIMSelector>(panel, itemName);
      UIMItem item = _SelectorItem(selector, nIndex);
      if (item == null)
        return CB_ERR;
      selector.Items.Remove(item);
      // Deleting the selected entry leaves nothing selected rather than a reference to a removed
      // entry.
      if (selector.SelectedItem == item)
        selector.SelectedItem = null;
      // Like CB_DELETESTRING, the result is the number of entries left.
      return selector.Items.Count;
    }

    public static void SelectorResetContent(UIMCmdPanel panel, string itemName)
    {
      UIMSelector selector = _Find<UIMSelector>(panel, itemName);
      if (selector == null)
        return;
      selector.Items.Clear();
      // The selection is cleared along with the entries so it can't point at a removed one.
      selector.SelectedItem = null;
    }

    public static void SelectorSetCurSel(UIMCmdPanel panel, string itemName, int nIndex)
    {
      // The index is passed straight to SelectedIndex; how the selector takes -1 or an
      // out-of-range value is up to UIMSelector.
      _Do<UIMSelector>(panel, itemName, selector => selector.SelectedIndex = nIndex);
    }

    public static void SelectorSetCurSel(UIMCmdPanel panel, string itemName, string text)
    {
      // Finds the first entry whose whole text equals text ignoring case; with no match CB_ERR,
      // -1, is assigned as the index.
      _Do<UIMSelector>(panel, itemName, selector => selector.SelectedIndex = _FindString(selector, -1, x => string.Equals(x, text, StringComparison.OrdinalIgnoreCase)));
    }

    public static int SelectorGetCurSel(UIMCmdPanel panel, string itemName)
    {
      return _Find<UIMSelector>(panel, itemName)?.SelectedIndex ?? CB_ERR;
    }

    public static int SelectorGetCount(UIMCmdPanel panel, string itemName)
    {
      // A missing selector gives CB_ERR, which tells it apart from an empty selector's 0.
      return _Find<UIMSelector>(panel, itemName)?.Items.Count ?? CB_ERR;
    }

    public static string SelectorGetLBText(UIMCmdPanel panel, string itemName, int nIndex)
    {
      return _SelectorItem(_Find<UIMSelector>(panel, itemName), nIndex)?.Text ?? string.Empty;
    }

    public static int SelectorFindStringExact(UIMCmdPanel panel, string itemName, int nIndexStart, string str)
    {
      return _FindString(_Find<UIMSelector>(panel, itemName), nIndexStart, x => string.Equals(x, str, StringComparison.OrdinalIgnoreCase));
    }

    public static int SelectorSelectString(UIMCmdPanel panel, string itemName, int nStartAfter, string str)
    {
      UIMSelector selector = _Find<UIMSelector>(panel, itemName);
      // Prefix match ignoring case, starting after nStartAfter and wrapping; an empty str matches
      // the first entry visited.
      int nIndex = _FindString(selector, nStartAfter, x => x.StartsWith(str, StringComparison.OrdinalIgnoreCase));
      // The selection changes only on a hit; selector is known to exist here, since _FindString
      // returns CB_ERR for a null selector.
      if (nIndex != CB_ERR)
        selector.SelectedIndex = nIndex;
      return nIndex;
    }

    public static bool SelectorSetItemData(UIMCmdPanel panel, string itemName, int nIndex, UInt64 hData)
    {
      // Only UIMSelectorItem entries carry item data; any other entry kind is refused with false.
      UIMSelectorItem item = _SelectorItem(_Find<UIMSelector>(panel, itemName), nIndex) as UIMSelectorItem;
      if (item == null)
        return false;
      item.ItemData = hData;
      return true;
    }

    public static UInt64 SelectorGetItemData(UIMCmdPanel panel, string itemName, int nIndex)
    {
      UIMSelectorItem item = _SelectorItem(_Find<UIMSelector>(panel, itemName), nIndex) as UIMSelectorItem;
      // A missing entry returns CB_ERR reinterpreted as unsigned, -1 becoming all 64 bits set,
      // which is UInt64.MaxValue.
      return item != null ? item.ItemData : unchecked((UInt64)CB_ERR);
    }

    public static void SelectorItemEnabled(UIMCmdPanel panel, string itemName, int nIndex, bool bEnable)
    {
      UIMItem item = _SelectorItem(_Find<UIMSelector>(panel, itemName), nIndex);
      if (item != null)
        item.IsEnabled = bEnable;
    }

    public static void SelectorShowItem(UIMCmdPanel panel, string itemName, int nIndex, bool bVisible)
    {
      UIMItem item = _SelectorItem(_Find<UIMSelector>(panel, itemName), nIndex);
      if (item != null)
        item.Visibility = bVisible ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>
    /// The ids of the other items that share the item's parent.
    /// </summary>
    public static IEnumerable<string> SelectorGetSiblings(UIMCmdPanel panel, string itemName)
    {
      UIMItem item = _Find<UIMItem>(panel, itemName);
      // Null, not empty, when the item is missing or its parent isn't a UIMComplexItem; the
      // sequence is lazy and excludes the item itself by reference.
      return (item?.Parent as UIMComplexItem)?.Items.Where(x => x != item).Select(x => x.Id);
    }

    #endregion Selector

    #region SelectButton

    public static void SetFilled(UIMCmdPanel panel, string itemName, int nFilled)
    {
      _Do<UIMSelectButton>(panel, itemName, button => button.Filled = nFilled);
    }

    public static void SetSelectionCount(UIMCmdPanel panel, string itemName, int nCount)
    {
      _Do<UIMSelectButton>(panel, itemName, button => button.SelectionCount = nCount);
    }

    public static void ShowSelectionCount(UIMCmdPanel panel, string itemName, bool bShow)
    {
      _Do<UIMSelectButton>(panel, itemName, button => button.ShowSelectionCount = bShow);
    }

    public static void ShowSelectionColor(UIMCmdPanel panel, string itemName, bool bShow)
    {
      _Do<UIMSelectButton>(panel, itemName, button => button.ShowSelectionColor = bShow);
    }

    public static void SetSelectButtonGuidance(UIMCmdPanel panel, string itemName, UIMSelectButtonGuidance guidance)
    {
      _Do<UIMSelectButton>(panel, itemName, button => button.Guidance = guidance);
    }

    public static UIMSelectButtonPrompt GetSelectButtonPrompt(UIMCmdPanel panel, string key)
    {
      // A missing select button gives a null prompt.
      return _Find<UIMSelectButton>(panel, key)?.Prompt;
    }

    public static void SelectButtonAddFilter(UIMCmdPanel panel, string itemName, UIMSelectButtonFilter filter)
    {
      _Do<UIMSelectButton>(panel, itemName, button => button.Filters.Add(filter));
    }

    public static void SelectButtonRemoveFilter(UIMCmdPanel panel, string itemName, string filterKey)
    {
      UIMSelectButton button = _Find<UIMSelectButton>(panel, itemName);
      if (button == null)
        return;
      // Removes every filter with that id, in case more than one shares it.
      button.Filters.RemoveAll(x => x.Id == filterKey);
      // If the removed id was the active filter, the button is left with no active filter.
      if (button.ActiveFilter?.Id == filterKey)
        button.ActiveFilter = null;
    }

    public static void SelectButtonRemoveAllFilters(UIMCmdPanel panel, string itemName)
    {
      UIMSelectButton button = _Find<UIMSelectButton>(panel, itemName);
      if (button == null)
        return;
      button.Filters.Clear();
      button.ActiveFilter = null;
    }

    public static void SelectButtonActivateFilter(UIMCmdPanel panel, string itemName, string filterKey)
    {
      // Find gives null when no filter has the key, so an unknown key clears the active filter.
      _Do<UIMSelectButton>(panel, itemName, button => button.ActiveFilter = button.Filters.Find(x => x.Id == filterKey));
    }

    public static List<string> SelectButtonGetAllFilters(UIMCmdPanel panel, string itemName)
    {
      // A missing button yields a new empty list, never null.
      return _Find<UIMSelectButton>(panel, itemName)?.Filters.Select(x => x.Id).ToList() ?? new List<string>();
    }

    public static int SelectButtonGetColorIndex(UIMCmdPanel panel, string itemName)
    {
      // -1 marks a missing select button.
      return _Find<UIMSelectButton>(panel, itemName)?.ColorIndex ?? -1;
    }

    public static void SelectButtonSetRequiredState(UIMCmdPanel panel, string itemName, int nRequireState)
    {
      _Do<UIMSelectButton>(panel, itemName, button => button.RequiredState = nRequireState);
    }

    #endregion SelectButton

    #region ListCtrl

    static UIMListViewItem _FindRow(UIMCmdPanel panel, string itemName, int iRow)
    {
      UIMListView listView = _Find<UIMListView>(panel, itemName);
      // Rows must pass the list's own IsValidRowIndex and be UIMListViewItem; anything else counts
      // as no row.
      return listView != null && listView.IsValidRowIndex(iRow) ? listView.Items[iRow] as UIMListViewItem : null;
    }

    static UIMItem _FindCell(UIMCmdPanel panel, string itemName, int iRow, int iCol)
    {
      UIMListViewItem row = _FindRow(panel, itemName, iRow);
      // The column must lie within this row's DataItems, so rows with fewer cells give null for
      // the higher columns.
      return row != null && iCol >= 0 && iCol < row.DataItems.Count ? row.DataItems[iCol] : null;
    }

    public static void TableSetRequiredState(UIMCmdPanel panel, string itemName, int state)
    {
      _Do<UIMListView>(panel, itemName, listView => listView.RequiredState = state);
    }

    public static void DlgListCtrlDeleteRow(UIMCmdPanel panel, string itemName, int iRow)
    {
      UIMListViewItem row = _FindRow(panel, itemName, iRow);
      // The row removes itself from the list it belongs to, found through ParentList.
      row?.ParentList.Items.Remove(row);
    }

    public static void DlgListCtrlDeleteAllItems(UIMCmdPanel panel, string itemName)
    {
      _Find<UIMListView>(panel, itemName)?.Items.Clear();
    }

    public static void DlgListCtrlSetItemText(UIMCmdPanel panel, string itemName, int iRow, int iCol, string itemValue)
    {
      // The row applies the column; an unknown list or row does nothing.
      _FindRow(panel, itemName, iRow)?.SetItemText(iCol, itemValue);
    }

    public static string DlgListCtrlGetItemText(UIMCmdPanel panel, string itemName, int iRow, int iCol)
    {
      return _FindCell(panel, itemName, iRow, iCol)?.Text ?? string.Empty;
    }

    public static void DlgListCtrlSetActiveRow(UIMCmdPanel panel, string itemName, int iRow)
    {
      _Find<UIMListView>(panel, itemName)?.SetActiveRow(iRow);
    }

    public static int DlgListCtrlGetActiveRowIndex(UIMCmdPanel panel, string itemName)
    {
      return _Find<UIMListView>(panel, itemName)?.ActiveItemIndex ?? -1;
    }

    public static void DlgListCtrlSetRowExpanded(UIMCmdPanel panel, string itemName, int iRow, bool isExpanded)
    {
      UIMListViewItem row = _FindRow(panel, itemName, iRow);
      if (row != null)
        row.IsExpanded = isExpanded;
    }

    public static void DlgListCtrlSetRowSelectedState(UIMCmdPanel panel, string itemName, int iRow, bool bSelected)
    {
      UIMListViewItem row = _FindRow(panel, itemName, iRow);
      if (row != null)
        row.IsSelected = bSelected;
    }

    public static bool DlgListCtrlGetRowSelectedState(UIMCmdPanel panel, string itemName, int iRow)
    {
      return _FindRow(panel, itemName, iRow)?.IsSelected ?? false;
    }

    public static void DlgListCtrlBeginEdit(UIMCmdPanel panel, string itemName, int iRow, int iCol)
    {
      // Editing starts only on an existing cell; the list is looked up again and exists, because
      // the cell was found inside it.
      if (_FindCell(panel, itemName, iRow, iCol) != null)
        _Find<UIMListView>(panel, itemName).BeginEdit(iRow, iCol);
    }

    public static void DlgListCtrlEndEdit(UIMCmdPanel panel, string itemName)
    {
      _Find<UIMListView>(panel, itemName)?.EndEdit();
    }

    public static void DlgListCtrlGetEditingCell(UIMCmdPanel panel, string itemName, out int editingRow, out int editingColumn)
    {
      UIMListView listView = _Find<UIMListView>(panel, itemName);
      // -1 for both row and column when the list is missing.
      editingRow = listView?.EditingRow ?? -1;
      editingColumn = listView?.EditingColumn ?? -1;
    }

    public static int DlgListCtrlGetRowCount(UIMCmdPanel panel, string itemName)
    {
      // Missing lists report 0 rows and columns, unlike the selector count, which reports CB_ERR.
      return _Find<UIMListView>(panel, itemName)?.Items.Count ?? 0;
    }

    public static int DlgListCtrlGetColumnCount(UIMCmdPanel panel, string itemName)
    {
      return _Find<UIMListView>(panel, itemName)?.ColumnDefinition.Items.Count ?? 0;
    }

    public static string GetDlgListCtrlItemId(UIMCmdPanel panel, string itemName, int row)
    {
      return _FindRow(panel, itemName, row)?.Id ?? string.Empty;
    }

    public static string GetDlgListCtrlCellId(UIMCmdPanel panel, string itemName, int row, int col)
    {
      return _FindCell(panel, itemName, row, col)?.Id ?? string.Empty;
    }

    /// <summary>
    /// The id of the row's cell made from the column definition's item defItemId.
    /// </summary>
    public static string GetDlgListCtrlCellItemId(UIMCmdPanel panel, string itemName, int row, string defItemId)
    {
      UIMListView listView = _Find<UIMListView>(panel, itemName);
      if (listView == null)
        return string.Empty;
      // The column is the position of the first definition item with that id; an unknown id gives
      // no valid column, so _FindCell returns null and the result is empty.
      int col = listView.ColumnDefinition.Items.IndexOf(listView.ColumnDefinition.Items.FirstOrDefault(x => x.Id == defItemId));
      return _FindCell(panel, itemName, row, col)?.Id ?? string.Empty;
    }

    #endregion ListCtrl

    #region Doc Session Presets

    public static void InitDocSessionPresets(UIMCmdPanel uiPanel, UInt64 hDoc)
    {
      // The panel is registered even when no preset is saved yet, so a later SaveDocSessionPreset
      // knows its document.
      _PanelDocs[uiPanel] = hDoc;

      Dictionary<string, AdCmdPreset> docPresets;
      AdCmdPreset preset;
      // Presets are stored by document handle, then by dialog name, so the same dialog in another
      // document starts without one.
      if (_DocSessionPresets.TryGetValue(hDoc, out docPresets) && docPresets.TryGetValue(uiPanel.DialogName, out preset))
      {
        // Reapplies the preset last saved for this dialog and document by its id and name.
        uiPanel.ApplyPreset(preset.PresetId, preset.Name, false);
      }
    }

    public static void SaveDocSessionPreset(this UIMCmdPanel uiPanel)
    {
      UInt64 hDoc;
      AdCmdPreset preset = uiPanel.GetCurrentPreset();
      // Nothing is saved when the panel has no current preset or was never registered by
      // InitDocSessionPresets.
      if (preset == null || !_PanelDocs.TryGetValue(uiPanel, out hDoc))
        return;

      Dictionary<string, AdCmdPreset> docPresets;
      // The per-document dictionary is created on the first save for that document.
      if (!_DocSessionPresets.TryGetValue(hDoc, out docPresets))
      {
        docPresets = new Dictionary<string, AdCmdPreset>();
        _DocSessionPresets.Add(hDoc, docPresets);
      }
      // Each dialog keeps only its latest preset; a new save replaces the old one.
      docPresets[uiPanel.DialogName] = preset;
    }

    public static void DestroyPresetSet(UIMCmdPanel uiPanel)
    {
      // Only the panel's document link is dropped; the presets saved for the document stay for the
      // next panel of that dialog.
      _PanelDocs.Remove(uiPanel);
    }

    public static void CleanUpDocSessionPresets(UInt64 hDoc)
    {
      // Drops every preset saved for the document; panels still linked to it can save into a new
      // dictionary afterwards.
      _DocSessionPresets.Remove(hDoc);
    }

    #endregion Doc Session Presets
  }
}
