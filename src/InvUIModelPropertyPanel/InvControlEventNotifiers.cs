/*
 * Builds the two notifier delegates, MFCDialog and NewNGx, which turn UI model notification codes
 * from a command panel into calls on InvDialogCommTerm.Current, addressed by the dialog handle.
 * Each delegate passes the event through a chain of handlers, CommonHandler first, then list view
 * handlers, then its own switch, and stops as soon as one sets e.Handled. Every handler sets
 * Handled to true for codes it recognizes and to false otherwise, so the flag also signals whether
 * to continue the chain. NewNGx ends by reporting bound properties for anything still unhandled
 * when its bEnabled argument is true. A static dictionary keeps an enabled flag per notifier
 * delegate, which ControlNotificationBlocker toggles through Enable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.UIModel;
using Autodesk.UIModel.Preset;
using UIMBinding = Autodesk.UIModel.UIMBinding;

namespace Autodesk.Inventor.UIModel.PropertyPanel
{
    internal static class InvControlEventNotifiers
    {
        /// <summary>
        /// One member for each notifier property below.
        /// </summary>
        public enum NotifierSource
        {
            MFCDialog = 0,
            NewNGx = 1
        }

        /// <summary>
        /// Enabled flag per notifier delegate, keyed by delegate equality through the default
        /// comparer. Enable writes entries and IsEnabled reads them, treating a missing entry as
        /// enabled. The dictionary is static, so every panel holding an equal delegate shares the
        /// same state.
        /// </summary>
        internal static Dictionary<Action<UInt64, Object, UIMNotifyEventArgs, Boolean>, Boolean> _notifierState
                       = new Dictionary<Action<UInt64, Object, UIMNotifyEventArgs, Boolean>, Boolean>();

        /// <summary>
        /// Overwrites any earlier flag, so calls do not nest: Enable(false) twice followed by
        /// Enable(true) once leaves the notifier enabled.
        /// </summary>
        internal static void Enable(this Action<UInt64, Object, UIMNotifyEventArgs, Boolean> notifier, Boolean bEnabled)
        {
            _notifierState[notifier] = bEnabled;
        }

        /// <summary>
        /// Returns true for a notifier that was never passed to Enable.
        /// </summary>
        internal static Boolean IsEnabled(this Action<UInt64, Object, UIMNotifyEventArgs, Boolean> notifier)
        {
            if (_notifierState.TryGetValue(notifier, out Boolean value))
            {
                return value;
            }
            return true;
        }

        /// <summary>
        /// Handles the notification codes shared by both notifiers. Every matched case reaches the
        /// e.Handled = true after the switch, even when a guard skipped the forwarding call.
        /// Unmatched codes set Handled to false and return, which tells the caller to try its next
        /// handler. Exceptions are rethrown unchanged.
        /// </summary>
        static void CommonHandler(UInt64 Handle, Object sender, UIMNotifyEventArgs e)
        {
            try
            {
                switch (e.Code)
                {
                    case EUIMNotifyCode.SelectButtonActivateFilter:
                        {
                            // Forwards only when the target is a select button with an active
                            // filter; otherwise the event is still marked handled and nothing is
                            // sent.
                            if (e.TargetItem is UIMSelectButton && ((UIMSelectButton)e.TargetItem).ActiveFilter != null)
                            {
                                InvDialogCommTerm.Current.SelectButtonActivateFilter(Handle, e.TargetItem.Id, ((UIMSelectButton)e.TargetItem).ActiveFilter.Id);
                            }
                            break;
                        }
                    case EUIMNotifyCode.SelectButtonGetColor:
                        {
                            // TargetItem and Output are cast with as, so a target or output of
                            // another type is passed on as null rather than throwing.
                            InvDialogCommTerm.Current.SelectButtonGetColor(Handle, e.TargetItem as UIMSelectButton, e.Output as UIMNotifyEventOutput<UInt32>);
                            e.Handled = true;
                        }
                        break;
                    case EUIMNotifyCode.ContextMenu:
                        {
                            InvDialogCommTerm.Current.ContextMenu(Handle, e.TargetItem.Id);
                        }
                        break;
                    case EUIMNotifyCode.GotFocus:
                        {
                            InvDialogCommTerm.Current.GotFocus(Handle, e.TargetItem.Id);
                        }
                        break;
                    // The Rvec cases cast TargetItem with as, so a target that is not a UIMRvec is
                    // forwarded as null.
                    case EUIMNotifyCode.RequestParametricValue:
                        {
                            InvDialogCommTerm.Current.RVECRequestParameters(Handle, e.TargetItem as UIMRvec);
                        }
                        break;
                    case EUIMNotifyCode.RequestFullValue:
                        {
                            InvDialogCommTerm.Current.RVECRequestFullValue(Handle, e.TargetItem as UIMRvec, e.Output as UIMNotifyEventOutput<String>);
                        }
                        break;
                    case EUIMNotifyCode.RequestTolValue:
                        {
                            InvDialogCommTerm.Current.RVECRequestToleranceValue(Handle, e.TargetItem as UIMRvec);
                        }
                        break;
                    case EUIMNotifyCode.ToleranceValueLoaded:
                        {
                            InvDialogCommTerm.Current.LoadRVECToleranceValue(Handle, e.TargetItem as UIMRvec);
                        }
                        break;
                    case EUIMNotifyCode.RequestToleranced:
                        {
                            InvDialogCommTerm.Current.IsRVECValueToleranced(Handle, e.TargetItem as UIMRvec, e.Output as UIMNotifyEventOutput<Boolean>);
                        }
                        break;
                    case EUIMNotifyCode.TolerancedChanged:
                        {
                            // Reads the new Toleranced flag from the control itself; a target that
                            // is not an Rvec is marked handled without any call.
                            UIMRvec rvec = e.TargetItem as UIMRvec;
                            if (rvec != null)
                            {
                                InvDialogCommTerm.Current.SetRVECIsToleranced(Handle, rvec, rvec.Toleranced);
                            }
                        }
                        break;
                    case EUIMNotifyCode.SetRvecNotDriven:
                        {
                            InvDialogCommTerm.Current.SetRvecNotDriven(Handle, e.TargetItem as UIMRvec);
                        }
                        break;
                    case EUIMNotifyCode.RvecGetFormattedText:
                        {
                            InvDialogCommTerm.Current.RvecGetFormattedText(Handle, e.TargetItem as UIMRvec, e.Output as UIMNotifyEventOutput<String>);
                            e.Handled = true;
                        }
                        break;
                    case EUIMNotifyCode.GetEvaluatedResult:
                        {
                            InvDialogCommTerm.Current.RvecGetEvaluatedResult(Handle, e.TargetItem as UIMRvec, e.Output as UIMNotifyEventOutput<Double?>);
                            e.Handled = true;
                        }
                        break;
                    case EUIMNotifyCode.ContextMenuItemClick:
                        {
                            // The click payload comes from the first source that yields text: the
                            // JSON of the clicked command item's first binding, then a
                            // "Value;Parameter" pair from an integer-pair output, then an empty
                            // string. For example, an output with Value 4 and Parameter 2 gives
                            // "4;2".
                            string jsonData = "";
                            if (e.CmdItem != null)
                            {
                                UIMBinding.UIMItemBindings bindings = UIMBinding.UIMItemBindingUtil.GetBindings(e.CmdItem);
                                if (bindings != null)
                                {
                                    var binding = bindings.FirstOrDefault();
                                    if (binding != null)
                                    {
                                        jsonData = UIMBinding.UIMItemBindingUtil.BindToPropertyObjectSource(binding);
                                    }
                                }
                            }
                            // The fallback also runs when a binding exists but produced an empty
                            // string.
                            if (jsonData.Length == 0)
                            {
                                UIMNotifyEventParameterOutput<int, int> intOutput = e.Output as UIMNotifyEventParameterOutput<int, int>;
                                if (intOutput != null)
                                {
                                    jsonData = intOutput.Value.ToString() + ";" + intOutput.Parameter.ToString();
                                }
                            }
                            // A missing command item is sent as an empty id, not null.
                            InvDialogCommTerm.Current.ContextMenuItemClick(Handle, e.ItemId, e.CmdItem == null ? String.Empty : e.CmdItem.Id, jsonData);
                        }
                        break;
                    case EUIMNotifyCode.ContextMenuOpened:
                        {
                            InvDialogCommTerm.Current.ContextMenuOpenClose(Handle, e.ItemId, true);
                        }
                        break;
                    case EUIMNotifyCode.ContextMenuClosed:
                        {
                            InvDialogCommTerm.Current.ContextMenuOpenClose(Handle, e.ItemId, false);
                        }
                        break;
                    case EUIMNotifyCode.PresetApplyingBegin:
                        {
                            // CommandTarget is cast with as; a target that is not a panel reaches
                            // _fire_BeginApplyingPreset as null, and then nothing is sent.
                            _fire_BeginApplyingPreset(Handle, e.CommandTarget as UIMCmdPanel);
                        }
                        break;
                    case EUIMNotifyCode.PresetApplyingDone:
                        {
                            _fire_EndApplyingPreset(Handle);
                        }
                        break;
                    case EUIMNotifyCode.ItemMouseLeftButtonDown:
                        {
                            InvDialogCommTerm.Current.MouseLeftButtonDown(Handle, e.TargetItem.Id);
                        }
                        break;
                    case EUIMNotifyCode.OversizedItemHeight:
                        {
                            InvDialogCommTerm.Current.HandleOversizedHeight(Handle);
                        }
                        break;
                    case EUIMNotifyCode.PresetNameEditingBegin:
                        {
                            InvDialogCommTerm.Current.BeginPresetNameEditing(Handle);
                        }
                        break;
                    case EUIMNotifyCode.SavePresetBegin:
                        {
                            InvDialogCommTerm.Current.BeginPresetSaving(Handle);
                        }
                        break;
                    case EUIMNotifyCode.SavePresetDone:
                        {
                            InvDialogCommTerm.Current.EndPresetSaving(Handle);
                        }
                        break;
                    case EUIMNotifyCode.PresetNameEditingEnd:
                        {
                            InvDialogCommTerm.Current.EndPresetNameEditing(Handle);
                        }
                        break;
                    case EUIMNotifyCode.EnterKeyDown:
                        {
                            InvDialogCommTerm.Current.EnterKeyDown(Handle, e.TargetItem.Id);
                        }
                        break;
                    case EUIMNotifyCode.UpdateUI:
                        {
                            InvDialogCommTerm.Current.ItemUpdateUI(Handle, e.TargetItem.Id);
                        }
                        break;
                    case EUIMNotifyCode.PresetValidate:
                        {
                            // These preset cases use a direct cast, so a CommandTarget that is not
                            // a UIMCmdPanel raises InvalidCastException, which the catch rethrows.
                            InvDialogCommTerm.Current.ValidatePresets(Handle, (UIMCmdPanel)e.CommandTarget, e.Output as UIMNotifyEventOutput<List<UIMValidationOutputArg>>);
                        }
                        break;
                    case EUIMNotifyCode.PresetSuggestNewId:
                        {
                            InvDialogCommTerm.Current.SuggestPresetName(Handle, (UIMCmdPanel)e.CommandTarget, e.Output as UIMNotifyEventOutput<string>);
                        }
                        break;
                    case EUIMNotifyCode.HUDRequestPosition:
                        {
                            InvDialogCommTerm.Current.GetHUDPosition(Handle, e.TargetItem as UIMRvec);
                        }
                        break;
                    case EUIMNotifyCode.HUDUpdatePosition:
                        {
                            // Sends the target's bound properties, not its id.
                            InvDialogCommTerm.Current.HUDActiveIndication(Handle, UIMBinding.UIMItemBindingUtil.GetProperties(e.TargetItem));
                        }
                        break;
                    case EUIMNotifyCode.HUDMoveFocusToNextItem:
                        {
                            // Moving focus onward from the HUD is sent as the generic command
                            // HUDTabKeyDown, with an argument count of 0 and empty data.
                            InvDialogCommTerm.Current.ExecuteCommand(Handle, e.TargetItem.Id, "HUDTabKeyDown", 0, String.Empty);
                        }
                        break;
                    case EUIMNotifyCode.ItemPreDelete:
                        {
                            InvDialogCommTerm.Current.ItemPreDelete(Handle, e.TargetItem.Id);
                        }
                        break;
                    case EUIMNotifyCode.ToolBarShown:
                        {
                            // Toolbar events are addressed by the toolbar's own Handle, not the
                            // dialog Handle, and the cast requires the target to be a UIMToolBar.
                            InvDialogCommTerm.Current.ToolbarShown(((Autodesk.UIModel.UIMToolBar)e.TargetItem).Handle);
                            break;
                        }
                    case EUIMNotifyCode.ToolBarHidden:
                        {
                            InvDialogCommTerm.Current.ToolbarHidden(((Autodesk.UIModel.UIMToolBar)e.TargetItem).Handle);
                            break;
                        }
                    case EUIMNotifyCode.ToolBarDockRequest:
                        {
                            // The three drag requests differ only in the integer code passed to
                            // ToolbarDrag.
                            InvDialogCommTerm.Current.ToolbarDrag(((Autodesk.UIModel.UIMToolBar)e.TargetItem).Handle, 561);
                            break;
                        }
                    case EUIMNotifyCode.ToolBarFloatRequest:
                        {
                            InvDialogCommTerm.Current.ToolbarDrag(((Autodesk.UIModel.UIMToolBar)e.TargetItem).Handle, 3);
                            break;
                        }
                    case EUIMNotifyCode.ToolBarMoveRequest:
                        {
                            InvDialogCommTerm.Current.ToolbarDrag(((Autodesk.UIModel.UIMToolBar)e.TargetItem).Handle, 562);
                            break;
                        }
                    case EUIMNotifyCode.PanelNameEditingBegin:
                        {
                            InvDialogCommTerm.Current.UpdatePanelHighlight(Handle);
                        }
                        break;
                    case EUIMNotifyCode.ControlPreCommitByEnter:
                        {
                            InvDialogCommTerm.Current.PreCommitByEnter(Handle);
                        }
                        break;
                    case EUIMNotifyCode.ControlPreCancelByESC:
                        {
                            InvDialogCommTerm.Current.PreCancelByESC(Handle);
                        }
                        break;
                    case EUIMNotifyCode.TextEdit_EditingFinished:
                        {
                            if (e.TargetItem is UIMEditor)
                            {
                                // A null editor value is sent as an empty string; a target that is
                                // not an editor is marked handled without any call.
                                InvDialogCommTerm.Current.EditingFinished(Handle, e.TargetItem.Id, ((UIMEditor)e.TargetItem).Value == null ? "" : ((UIMEditor)e.TargetItem).Value,
                                                                          e.Output as UIMNotifyEventOutput<string>);
                            }
                        }
                        break;
                    default:
                        e.Handled = false;
                        return;
                }
                e.Handled = true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// List view codes handled only on the MFC path, with the same Handled rules as
        /// CommonHandler. The three edit events pack the two integers of the output as
        /// "Value;Parameter" with an argument count of 2, so Value 3 and Parameter 1 become "3;1".
        /// </summary>
        static void ListViewMFCNotifierHandler(UInt64 Handle, Object sender, UIMNotifyEventArgs e)
        {
            try
            {
                switch (e.Code)
                {
                    case EUIMNotifyCode.ListCellValueChanged:
                        {
                            // These cases expect e.Output to be an Int32 pair output; with any
                            // other type intOutput is null and the next line throws.
                            UIMNotifyEventParameterOutput<Int32, Int32> intOutput = e.Output as UIMNotifyEventParameterOutput<Int32, Int32>;
                            string jsonData = intOutput.Value.ToString() + ";" + intOutput.Parameter.ToString();
                            InvDialogCommTerm.Current.ExecuteCommand(Handle, e.TargetItem.Id, "ListCellValueChanged", 2, jsonData);
                        }
                        break;
                    case EUIMNotifyCode.ListEditBegin:
                        {
                            UIMNotifyEventParameterOutput<Int32, Int32> intOutput = e.Output as UIMNotifyEventParameterOutput<Int32, Int32>;
                            string jsonData = intOutput.Value.ToString() + ";" + intOutput.Parameter.ToString();
                            InvDialogCommTerm.Current.ExecuteCommand(Handle, e.TargetItem.Id, "ListBeginEdit", 2, jsonData);
                        }
                        break;
                    case EUIMNotifyCode.ListEditEnd:
                        {
                            UIMNotifyEventParameterOutput<Int32, Int32> intOutput = e.Output as UIMNotifyEventParameterOutput<Int32, Int32>;
                            string jsonData = intOutput.Value.ToString() + ";" + intOutput.Parameter.ToString();
                            InvDialogCommTerm.Current.ExecuteCommand(Handle, e.TargetItem.Id, "ListEndEdit", 2, jsonData);
                        }
                        break;
                    case EUIMNotifyCode.ListHoveringItemChanged:
                        {
                            UIMListView listView = e.TargetItem as UIMListView;
                            if (listView != null)
                            {
                                // Sends only the hovered index, with count 1; a target that is not
                                // a list view is marked handled without any call.
                                InvDialogCommTerm.Current.ExecuteCommand(Handle, e.TargetItem.Id, "HoveringRowChanged", 1, listView.HoveringItemIndex.ToString());
                            }
                        }
                        break;
                    default:
                        e.Handled = false;
                        return;
                }
                e.Handled = true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// List view codes used by both notifiers. The arguments to ExecuteCommand are the command
        /// name, the number of values, and the values joined with ";".
        /// </summary>
        private static void ListViewCommonNotifierHandler(UInt64 Handle, Object sender, UIMNotifyEventArgs e)
        {
            try
            {
                switch (e.Code)
                {
                    case EUIMNotifyCode.ListItemAdded:
                        {
                            UIMNotifyEventOutput<Int32> intOutput = e.Output as UIMNotifyEventOutput<Int32>;
                            InvDialogCommTerm.Current.ExecuteCommand(Handle, e.TargetItem.Id, "ListRowAdded", 1, intOutput.Value.ToString());
                        }
                        break;
                    case EUIMNotifyCode.ListItemDeleted:
                        {
                            UIMNotifyEventOutput<Int32> intOutput = e.Output as UIMNotifyEventOutput<Int32>;
                            InvDialogCommTerm.Current.ExecuteCommand(Handle, e.TargetItem.Id, "ListRowDeleted", 1, intOutput.Value.ToString());
                        }
                        break;
                    case EUIMNotifyCode.ListActiveItemChanged:
                        {
                            UIMListView source = e.TargetItem as UIMListView;
                            UIMNotifyEventOutput<Int32> intOutput = e.Output as UIMNotifyEventOutput<Int32>;
                            // Sends the list's current active index followed by the output value,
                            // so active index 2 and output 5 give "2;5".
                            string jsonData = source.ActiveItemIndex.ToString() + ";" + intOutput.Value.ToString();
                            InvDialogCommTerm.Current.ExecuteCommand(Handle, e.TargetItem.Id, "ListActiveRowChanged", 2, jsonData);
                        }
                        break;
                    case EUIMNotifyCode.ListSelectedGroupChanged:
                        {
                            UIMGroupListView listView = e.TargetItem as UIMGroupListView;
                            // When no group is selected, an empty id is sent.
                            string selectedItemId = listView.SelectedGroupItem != null ? listView.SelectedGroupItem.Id : String.Empty;
                            InvDialogCommTerm.Current.ExecuteCommand(Handle, e.TargetItem.Id, "ListSelectedGroupChanged", 1, selectedItemId);
                        }
                        break;
                    case EUIMNotifyCode.ListSortCallback:
                        {
                            UIMListView listView = e.TargetItem as UIMListView;
                            if (listView != null)
                            {
                                // A sort comparison is answered in the same call. The column and
                                // the two row indices go out as "Column;Row1;Row2", so column 1
                                // with rows 4 and 9 gives "1;4;9". The first Int32 read from the
                                // returned reader becomes eventData.CompareResult.
                                UIMListViewColumnDefinition.SortCallbackEventData eventData = listView.ColumnDefinition.m_SortCallbackEventData;
                                BinaryReader dataReader = InvDialogCommTerm.Current.ExecuteCommand(Handle, listView.Id, "ListSortCallback", 3, 
                                                                                          eventData.Column.ToString() + ";" + 
                                                                                          eventData.Row1.ToString() + ";" + 
                                                                                          eventData.Row2.ToString());
                                eventData.CompareResult = dataReader.ReadInt32();
                            }
                        }
                        break;
                    default:
                        e.Handled = false;
                        return;
                }
                e.Handled = true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Runs the shared list handler for its calls but then clears Handled. NewNGx therefore
        /// always continues to its own switch and, when enabled, also reports bound properties. For
        /// example, ListItemAdded sends ListRowAdded and then, with bEnabled true, one
        /// ItemProperties call per binding.
        /// </summary>
        static void ListViewNGxNotifierHandler(UInt64 Handle, Object sender, UIMNotifyEventArgs e)
        {
            ListViewCommonNotifierHandler(Handle, sender, e);
            e.Handled = false;
        }

        /// <summary>
        /// Chain: CommonHandler, then the MFC-only list codes, then the shared list codes, then the
        /// button, edit, selection, focus and state codes below.
        /// </summary>
        public static Action<UInt64, Object, UIMNotifyEventArgs, Boolean> MFCDialog
        {
            get
            {
                return ((UInt64 Handle, Object sender, UIMNotifyEventArgs e, Boolean bEnabled) =>
                {
                    try
                    {
                        CommonHandler(Handle, sender, e);
                        if (e.Handled)
                        {
                            return;
                        }
                        ListViewMFCNotifierHandler(Handle, sender, e);
                        if (e.Handled)
                        {
                            return;
                        }
                        ListViewCommonNotifierHandler(Handle, sender, e);
                        if (e.Handled)
                        {
                            return;
                        }
                        switch (e.Code)
                        {
                            // Both click codes take one path: dynamic buttons report through their
                            // static parent, other buttons by their own id.
                            case EUIMNotifyCode.OnFinalButtonClicked:
                            case EUIMNotifyCode.OnCmdButtonClicked:
                                {
                                    _fire_ButtonClicked(Handle, e.TargetItem);
                                    e.Handled = true;
                                };
                                break;
                            case EUIMNotifyCode.TextEdit_Changed:
                                {
                                    // The direct cast requires the target to be a UIMEditor.
                                    InvDialogCommTerm.Current.EditChanged(Handle, e.TargetItem.Id, ((UIMEditor)e.TargetItem).Value);
                                    e.Handled = true;
                                };
                                break;
                            case EUIMNotifyCode.SelectionChanged:
                                {
                                    // A selector reports its SelectedIndex and a list view its
                                    // ActiveItemIndex; any other target is marked handled without
                                    // a call.
                                    UIMSelector selector = e.TargetItem as UIMSelector;
                                    UIMListView listView = e.TargetItem as UIMListView;
                                    if (selector != null)
                                    {
                                        InvDialogCommTerm.Current.SelectionChanged(Handle, e.TargetItem.Id, selector.SelectedIndex);
                                    }
                                    else if (listView != null)
                                    {
                                        InvDialogCommTerm.Current.SelectionChanged(Handle, e.TargetItem.Id, listView.ActiveItemIndex);
                                    }
                                    e.Handled = true;
                                };
                                break;
                            case EUIMNotifyCode.SelectionCleared:
                                {
                                    InvDialogCommTerm.Current.SelectionCleared(Handle, e.TargetItem.Id);
                                    e.Handled = true;
                                };
                                break;
                            case EUIMNotifyCode.PutFocusOnRvec:
                                {
                                    UIMRvec control = e.TargetItem as UIMRvec;
                                    if (control != null)
                                    {
                                        // Sends the Rvec's current IsActive flag in answer to the
                                        // focus notification.
                                        InvDialogCommTerm.Current.IsActiveChanged(Handle, e.TargetItem.Id, control.IsActive);
                                    }
                                    e.Handled = true;
                                };
                                break;
                            case EUIMNotifyCode.StateChanged:
                                {
                                    InvDialogCommTerm.Current.ItemStateChanged(Handle, e.TargetItem.Id);
                                    e.Handled = true;
                                };
                                break;
                            // RvecValueChanged leaves Handled false, as the earlier handlers set
                            // it, so nothing is sent for it.
                            case EUIMNotifyCode.RvecValueChanged:
                                break;
                            case EUIMNotifyCode.SelectButtonActivateFilter:
                                break;
                        }
                    }
                    catch
                    {
                        throw;
                    }
                });
            }
        }

        /// <summary>
        /// Chain: CommonHandler, then the shared list handler, which always passes the event on,
        /// then the codes below. Anything still unhandled is reported as a property change when
        /// bEnabled is true.
        /// </summary>
        public static Action<UInt64, Object, UIMNotifyEventArgs, Boolean> NewNGx
        {
            get
            {
                return ((UInt64 Handle, Object sender, UIMNotifyEventArgs e, Boolean bEnabled) =>
                {
                    CommonHandler(Handle, sender, e);
                    if (e.Handled)
                    {
                        return;
                    }
                    ListViewNGxNotifierHandler(Handle, sender, e);
                    if (e.Handled)
                    {
                        return;
                    }
                    switch (e.Code)
                    {
                        case EUIMNotifyCode.OnCmdButtonClicked:
                            {
                                // An exact type test, so only plain UIMButton instances fire a
                                // click. Derived button types send nothing but are still marked
                                // handled.
                                if (e.TargetItem.GetType() == typeof(UIMButton))
                                {
                                    _fire_ButtonClicked(Handle, e.TargetItem);
                                }
                                e.Handled = true;
                            };
                            break;
                        case EUIMNotifyCode.OnFinalButtonClicked:
                            {
                                // Toggles the select button's active state and leaves Handled
                                // false, so with bEnabled true the change is then reported through
                                // _fire_PropertiesChanged. The direct cast throws if the target is
                                // not a UIMSelectButton.
                                UIMSelectButton selectButton = (UIMSelectButton)e.TargetItem;
                                selectButton.IsActive = !selectButton.IsActive;
                            }
                            break;
                        case EUIMNotifyCode.DrivenValueChanged:
                            {
                                UIMRvec drivenRvec = e.TargetItem as UIMRvec;
                                // Only a non-null applying driven value is forwarded. The event is
                                // marked handled either way, so no properties report follows.
                                string drivenValue = drivenRvec == null ? null : UIMBinding.UIMRvecUtil.GetApplyingDrivenValue(drivenRvec);
                                if (drivenValue != null)
                                {
                                    InvDialogCommTerm.Current.DrivenValueChanged(Handle, e.TargetItem.Id, drivenValue);
                                }
                                e.Handled = true;
                            }
                            break;
                        case EUIMNotifyCode.TextEdit_Changed:
                            {
                                UIMRvec rvec = e.TargetItem as UIMRvec;
                                // While an Rvec has an applying driven value, its text change is
                                // not sent as EditChanged; editors that are not Rvecs always send
                                // it.
                                if (rvec == null || UIMBinding.UIMRvecUtil.GetApplyingDrivenValue(rvec) == null)
                                {
                                    InvDialogCommTerm.Current.EditChanged(Handle, e.TargetItem.Id, ((UIMEditor)e.TargetItem).Value);
                                }
                                e.Handled = true;
                            };
                            break;
                    }
                    // With bEnabled false, an event not matched above leaves this notifier with
                    // Handled still false.
                    if (!e.Handled && bEnabled) //the bEnabled is a switch to fire event PropertiesChanged or not
                    {
                        _fire_PropertiesChanged(Handle, e.TargetItem);
                        e.Handled = true;
                    }
                });
            }
        }

        /// <summary>
        /// Sends one ItemProperties call per binding of the item, each carrying that binding's
        /// JSON; an item with no bindings sends nothing.
        /// </summary>
        static void _fire_PropertiesChanged(UInt64 handle, UIMItem item)
        {
            var bindings = UIMBinding.UIMItemBindingUtil.GetBindings(item);
            if (bindings != null)
            {
                foreach (var binding in bindings)
                {
                    var jsonData = UIMBinding.UIMItemBindingUtil.BindToPropertyObjectSource(binding);
                    InvDialogCommTerm.Current.ItemProperties(handle, item.Id, jsonData);
                }
            }
        }

        /// <summary>
        /// Dynamic buttons are reported as a ChildButtonClicked command on the parent returned by
        /// FindStaticParent. The values are the parent's extra info for the button, so extra info
        /// ["2","Edit"] gives count 2 and data "2;Edit". A dynamic button with no static parent
        /// sends nothing.
        /// </summary>
        static void _fire_ButtonClicked(UInt64 handle, UIMItem button)
        {
            if (button.IsDynamic)
            {
                //looking for its parent
                UIMComplexItem parent = button.FindStaticParent();
                if (parent != null)
                {
                    string[] extraInfos = parent.GetExtraInfo(button);
                    InvDialogCommTerm.Current.ExecuteCommand(handle, parent.Id, "ChildButtonClicked", extraInfos.Length, String.Join(";", extraInfos));
                }
            }
            else
            {
                InvDialogCommTerm.Current.ButtonClicked(handle, button.Id);
            }
        }

        /// <summary>
        /// Forwards a selection clear for the given item id.
        /// </summary>
        static void _fire_SelectionCleared(UInt64 handle, String buttonId)
        {
            InvDialogCommTerm.Current.SelectionCleared(handle, buttonId);
        }

        /// <summary>
        /// A null panel sends nothing. When the panel's validation mode is Apply, the current
        /// preset is validated before BeginApplyingPreset is sent.
        /// </summary>
        static void _fire_BeginApplyingPreset(UInt64 Handle, UIMCmdPanel panel)
        {
            if (panel == null)
            {
                return;
            }
            if (AdCmdPresetSet.EPresetValidationMode.Apply == panel.PresetValidationMode)
            {
                InvDialogCommTerm.Current.ValidateCurrentPreset(Handle, panel, null);
            }
            // With no current preset, both the id and the name are sent as null.
            string presetId = panel.GetCurrentPreset()?.PresetId;
            string presetName = panel.GetCurrentPreset()?.Name;
            InvDialogCommTerm.Current.BeginApplyingPreset(Handle, presetId, presetName);
        }

        /// <summary>
        /// Counterpart of _fire_BeginApplyingPreset, reached on PresetApplyingDone.
        /// </summary>
        static void _fire_EndApplyingPreset(UInt64 Handle)
        {
            InvDialogCommTerm.Current.EndApplyingPreset(Handle);
        }
    }
}
