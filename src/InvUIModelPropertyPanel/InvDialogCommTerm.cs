/*
 * Connects a host process to WPF property-panel dialogs over a message channel. Incoming handlers
 * take arguments either as typed parameters or from a raw BinaryReader. They find the target panel
 * through DialogManager by the host's dialog handle, act on the UI model, and write results to a
 * BinaryWriter in a fixed order that the host reads back. Outgoing notifications go the other way
 * through _SendMessage or ExecuteCommand, and read any needed value from the returned reply
 * stream. A dialog's life runs CreateDialog, then DialogCreated, then the per-item handlers, and
 * ends with DestroyDialog, which removes the map entry and preset set that creation set up. Shared
 * state lives in singletons such as DialogManager, HUDController, AdPresetsManager and CmdPanel's
 * panel stack.
 */
using Autodesk.Inventor.IPC;
using Autodesk.Inventor.IPC.ADP;
using Autodesk.Inventor.IPC.Utility;
using Autodesk.UIModel;
using Autodesk.UIModel.UIMBinding;
using Autodesk.UIModel.Util;
using Autodesk.UIModel.Preset;
using Autodesk.UIModel.HUD;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Input;
using System.Globalization;
using Autodesk.UIModel.FloatingRvec;

namespace Autodesk.Inventor.UIModel.PropertyPanel
{
	/// <summary>
	/// Each instance is a CommTermEx bound to one output channel. The constructor registers the
	/// handlers, and the static Current property holds whichever instance the wider program
	/// assigns.
	/// </summary>
	internal class InvDialogCommTerm : CommTermEx
	{
        #region Events
        /// <summary>
        /// Hook UIFW events
        /// </summary>
        void _HookEvents(CmdPanel eventSource)
        {
            // Both handlers listen on the same NotifyEvent. One turns panel notifications into
            // host messages and the other forwards ADP facets. _UnhookEvents must remove this same
            // pair, or the panel keeps calling into this instance.
            eventSource.NotifyEvent += new EventHandler<UIMNotifyEventArgs>(Control_NotifyEvent);
            eventSource.NotifyEvent += new EventHandler<UIMNotifyEventArgs>(Control_ADPNotifyEvent);
        }

        /// <summary>
        /// Unhook UIFW events
        /// </summary>
        void _UnhookEvents(CmdPanel eventSource)
        {
            // Removing with a new delegate instance works because delegates compare equal by
            // target and method, so this detaches exactly the handlers that _HookEvents added.
            eventSource.NotifyEvent -= new EventHandler<UIMNotifyEventArgs>(Control_NotifyEvent);
            eventSource.NotifyEvent -= new EventHandler<UIMNotifyEventArgs>(Control_ADPNotifyEvent);
        }

        /// <summary>
        /// Notify Inventor from InventorIPC
        /// </summary>
        private void Control_NotifyEvent(object sender, UIMNotifyEventArgs e)
        {
            // Every case below sends a synchronous message to the host. Any exception from the
            // lookups or from that round trip is caught and discarded here, so it never reaches
            // the code that raised NotifyEvent.
            try
            {
                switch (e.Code)
                {
                    // A width change on a panel that DialogManager knows becomes a SizeChanged
                    // message for that panel's handle, sent through PanelAutoResize. A sender that
                    // is not a CmdPanel, or a panel missing from the map, produces no message.
                    case EUIMNotifyCode.Element_Width_Changed:
                        {
                            CmdPanel panel = sender as CmdPanel;
                            if (panel != null)
                            {
                                UIMCmdPanel uiPanel = panel.CmdPanelData as UIMCmdPanel;
                                if (uiPanel != null)
                                {
                                    DialogMapItem item = DialogManager.Instance.Find(uiPanel);
                                    if (item != null)
                                    {
                                        PanelAutoResize(item.Handle);
                                    }
                                }
                            }
                        }
                        break;
                    // Selecting a breadcrumb asks the host, through ActivateContext, whether the
                    // new active item may be switched to. The host's boolean answer is written
                    // back to the breadcrumb's CanSwitchActiveItem.
                    case EUIMNotifyCode.Breadcrumb_Select:
                        {
                            UIMBreadCrumb switcher = e.TargetItem as UIMBreadCrumb;
                            if (switcher != null && switcher.ActiveItem != null)
                            {
                                bool switched = false;
                                CmdPanel panel = sender as CmdPanel;
                                if (panel != null)
                                {
                                    UIMCmdPanel uiPanel = panel.CmdPanelData as UIMCmdPanel;
                                    if (uiPanel != null)
                                    {
                                        DialogMapItem item = DialogManager.Instance.Find(uiPanel);
                                        // switched is passed by reference. ActivateContext
                                        // overwrites it with the boolean the host replies before
                                        // it is copied to CanSwitchActiveItem.
                                        ActivateContext(item.Handle, switcher.ActiveItem.Id, ref switched);
                                        switcher.CanSwitchActiveItem = switched;
                                    }
                                }
                            }
                        }
                        break;
                    // A proposed breadcrumb rename is sent to the host for preview. The output
                    // value carried in the event is then replaced with whatever name the host
                    // replies.
                    case EUIMNotifyCode.Breadcrumb_PreviewNameChange:
                        {
                            UIMBreadCrumbItem breadCrumbItem = e.TargetItem as UIMBreadCrumbItem;
                            if (breadCrumbItem != null)
                            {
                                CmdPanel panel = sender as CmdPanel;
                                if (panel != null)
                                {
                                    UIMCmdPanel uiPanel = panel.CmdPanelData as UIMCmdPanel;
                                    if (uiPanel != null)
                                    {
                                        DialogMapItem item = DialogManager.Instance.Find(uiPanel);
                                        // e.Output is cast with as, so an output of any other type
                                        // arrives as null. PreviewContextNameChange then returns
                                        // without messaging the host.
                                        PreviewContextNameChange(item.Handle, breadCrumbItem.Id, e.Output as UIMNotifyEventOutput<string>);
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        private void Control_ADPNotifyEvent(object sender, UIMNotifyEventArgs e)
        {            
            // Facets are forwarded only while ADP reporting is in the Enabled state. Any other
            // state returns before the event arguments are inspected.
            if (ADPEnableState.Enabled != ADPUtility.EnableState)
                return;
            
            // Only UIMADPNotifyEventArgs carry a facet name and attributes. Plain
            // UIMNotifyEventArgs fail the cast and are left alone.
            UIMADPNotifyEventArgs arg = e as UIMADPNotifyEventArgs;
            if (arg != null)
            {
                ADPUtility.SendADPComponentFacet(arg.FacetName, arg.Attributes);
            }
        }
        #endregion

        #region Communication Methods
        /// <summary>
        /// CreateDialog is registered by name with a raw reader and writer, not through the
        /// attribute. Its payload holds a counted list of preset item records, which it parses
        /// itself.
        /// </summary>
        private void _RegisterCreateDialog()
        {
            this.RegisterHandler("CreateDialog", CreateDialog);
        }

        /// <summary>
        /// ShowContextMenuEx also gets the raw stream, because its payload carries a nested menu
        /// tree of variable depth that _GetContextMenu reads recursively.
        /// </summary>
        private void _RegisterContextMenu()
        {
            this.RegisterHandler("ShowContextMenuEx", ShowContextMenuEx);
        }

        [MessageHandlerEx]
        void InitializeUIFW(UInt64 hMainFrame)
        {
            // The host's main frame handle crosses the channel as a 64-bit integer and is handed
            // unchanged to the UI model module's initialisation.
            Autodesk.UIModel.ModuleInterface.Initialize(hMainFrame);
        }

        [MessageHandlerEx]
        void SetAppMainWindow(UInt64 hMainFrame)
        {
            Autodesk.UIModel.ModuleInterface.SetAppMainWindow(hMainFrame);
        }

        [MessageHandlerEx]
        void ShowHUDDialog(bool bShow, BinaryWriter replies)
        {
            // Zero is replied when no HUD has been created yet, so the host always reads exactly
            // one 8-byte value from this message.
            UInt64 hHUD = 0;// return window handle, but window handle is outside inventor main frame, it has no way to pass message
            if (HUDController.Instance.IsCreated())
            {
                HUDController.Instance.ShowHUDWindow(bShow);
                hHUD = HUDController.Instance.WindowHandle;
            }
            replies.Write(hHUD);
        }

        [MessageHandlerEx]
        void DisablePopUpWindows(bool bDisable)
        {
            // Toolbars are disabled or enabled whether or not the HUD exists. Only the HUD call is
            // skipped when IsCreated reports false.
            if (HUDController.Instance.IsCreated())
            {
                HUDController.Instance.DisableHUDWindow(bDisable);
            }
            CmdPanel.DisableToolBars(bDisable);
        }

        [MessageHandlerEx]
        void UpdateHUDDialogPosition()
        {
            // Before CreateDialog has called CreateHUDWindow, IsCreated is false and this message
            // does nothing.
            if (HUDController.Instance.IsCreated())
            {
                HUDController.Instance.UpdateHUDWindowPosition();
            }
        }

        /// <summary>
        /// When focus is back from 3d model view, need to set focus to HUD
        /// </summary>
        [MessageHandlerEx]
        void SetFocusToHUD(bool bSelectAll)
        {
            if (HUDController.Instance.IsCreated())
            {
                HUDController.Instance.SetFocusToHUD(bSelectAll);
            }
        }

        [MessageHandlerEx]
        void HUDItemSetFontSizeScale(string fontFamily, double fontSize, double fontSizeScale)
        {
            if (HUDController.Instance.IsCreated())
            {
                // The host sends the size in points. Formatting it with a pt suffix lets
                // FontSizeConverter turn it into WPF device-independent units at 96 per inch, so 9
                // points becomes 12 and 10.5 points becomes 14.
                FontSizeConverter converter = new FontSizeConverter();
                string sFontSize = string.Format("{0}pt", fontSize);
                double dRealFontSize = (double)converter.ConvertFrom(sFontSize);
                HUDController.Instance.EditorSetFontSizeScale(
                    fontFamily,
                    dRealFontSize,
                    fontSizeScale);
            }
        }

        [MessageHandlerEx]
        void HUDItemSetTextColor(UInt32 rgbaText, UInt32 rgbaSelectionBackground)
        {
            if (HUDController.Instance.IsCreated())
            {
                HUDController.Instance.EditorSetTextColor(rgbaText, rgbaSelectionBackground);
            }
        }

        void CreateDialog(String messageName, BinaryReader inputs, BinaryWriter replies)
        {
            // Fields are read in the exact order the host wrote them: panel handle, resource path,
            // command name, panel id, panel name, two flags, preset item records, document handle
            // and units. Reading any field out of order would misalign every later one.
            UInt64 hPanel = inputs.ReadUInt64();
            string panelResPath = inputs._ReadString();
            string cmdName = inputs._ReadString();
            string panelId = inputs._ReadString();
            string panelName = inputs._ReadString();
            // An empty or null panel name falls back to the panel id, so the name used for preset
            // loading and the DialogManager entry is the id whenever no name was sent.
            if (String.IsNullOrEmpty(panelName))
            {
                panelName = panelId;
            }

            bool bRibbonBehavior = inputs.ReadBoolean();
            bool bAsStandAlonePresetControl = inputs.ReadBoolean();

            // Each preset item record is an id string followed by two booleans. presetItemCount
            // records are read; a count of zero leaves the list empty and consumes nothing more.
            UInt32 presetItemCount = inputs.ReadUInt32();
            List<PresetItemInfo> presetItems = new List<PresetItemInfo>();
            for (int ii = 0; ii < presetItemCount; ii++)
            {
                PresetItemInfo presetItem = new PresetItemInfo();
                presetItem.ItemId                     = inputs._ReadString();
                presetItem.AffectSequence = inputs.ReadBoolean();
                presetItem.ApplyEvenDisabled = inputs.ReadBoolean();
                presetItems.Add(presetItem);
            }

            UInt64 hDoc = inputs.ReadUInt64();
            // The units value arrives as a raw UInt32 and is cast straight to EBuiltInPresetUnits
            // before being handed to the preset loader.
            AdCmdPresetSet.EBuiltInPresetUnits units = (AdCmdPresetSet.EBuiltInPresetUnits)inputs.ReadUInt32();

            // The CmdPanel is fetched by command name and flagged as not fully initialised. The
            // flag only goes back to true in DialogCreated, after the host confirms creation.
            CmdPanel panel = CmdPanel.Get(cmdName);

            panel.IsDialogFullyInitialized = false;

            // Command settings are loaded, the item id provider is reset and the presets manager
            // is set up before the panel resource is located. Any ids handed out while building
            // this panel therefore start from the reset state.
            CmdSettingsCoordinator.Instance.LoadCmdSettings();
            UIMItemIDProvider.Reset();

            Utility.InitPresetsManager();
            
            UIMCmdPanel uiPanel = Utility.FindPanel(panelResPath, panelId);
            // When the panel resource is not found, the reply keeps the same shape as a success:
            // an 8-byte zero handle, two empty strings and false. This keeps the host's reader
            // aligned.
            if (uiPanel == null)
            {
                replies.Write((UInt64)0);
                replies._Write(string.Empty);
                replies._Write(string.Empty);
                replies._Write(false);
                return;
            }
            uiPanel.DialogName = panelResPath;
            
            // Preset loading starts on a thread-pool task while the UI thread hosts the panel,
            // adds it to DialogManager and sets up its UI. The two paths meet at the Wait call
            // further down.
            Task<AdCmdPresetSetLoadResult> taskLoadPresets = _LoadCmdPresetAsync(uiPanel, panelResPath, panelName, presetItems, units);
            // Hosting happens before DialogManager.Add and SetupUI. _InitializeCmdPanel also
            // assigns the panel's Host, which later calls to _InitializeCmdPanelUIAndEvents check
            // before hooking events.
            HwndSource wpfHwnd = _InitializeCmdPanel(panelResPath, panel);

            // This map entry ties the host's panel handle to the UIMCmdPanel. Every later handler
            // that takes hDialog finds the panel through it, and _DestroyDialog removes it.
            DialogMapItem item = DialogManager.Instance.Add(
                            hPanel,
                            uiPanel,
                            panelResPath,
                            panelName,
                            null);

            Utility.SetupUI(uiPanel, item.CmdRes);

            // Wait blocks the UI thread until presets are loaded. If the task threw, Wait rethrows
            // the error as an AggregateException and the rest of CreateDialog, including every
            // reply, is skipped.
            taskLoadPresets.Wait();

            bool hasPresetFlag = false;
            // figure out if presets are there
            AdCmdPresetSet cmdPresetSet = AdPresetsManager.Instance.Presets.Find(panelResPath);
            // Preset setup and hasPresetFlag depend only on a preset set being registered under
            // this resource path. Without one, no built-in translation, preset set initialisation
            // or document session presets happen.
            if (cmdPresetSet != null)
            {
                if (taskLoadPresets.Result != null)
                {
                    // replace container built-in item with recipe from RIBBON
                    if (taskLoadPresets.Result.AllBuiltInPresets != null)
                    {
                        foreach (List<AdCmdPreset> builtInPresets in taskLoadPresets.Result.AllBuiltInPresets.Values)
                        {
                            AdCmdPresetSetLoader.TranslateBuiltInPresets(item.CmdRes, builtInPresets);
                        }
                    }

                    taskLoadPresets.Result.CorrectLastUsedPreset();
                }

                cmdPresetSet.Initialize(
                    uiPanel.PresetVersion,
                    taskLoadPresets.Result,
                    UIMPreset.GetPresetNamingList(uiPanel),
                    UIMPreset.GetPresetNamingMaxSize(uiPanel),
                    uiPanel.PresetValidationMode,
                    uiPanel.DefaultSystemPresetId,
                    uiPanel.InitialSystemPresetId);
                hasPresetFlag = true;

                // Document session presets are tied to hDoc. SceneDocClosed later releases them
                // using the same document handle.
                UIModel_Extensions.InitDocSessionPresets(uiPanel, hDoc);
            }
		    
            // PostCreated runs on every item after the preset set is initialised and before the
            // model is attached to the CmdPanel.
            uiPanel.ForEach(x => x.PostCreated());

            // When ribbon behaviour is requested, the model is not attached to the CmdPanel here,
            // although the panel was still hosted above.
            if (bRibbonBehavior == false)
            {
                panel.SetPanel(uiPanel);
            }

            PanelHighlightManager.Instance.ForceUpdatePanelsHighlight(false);
            
            // The handle replied to the host is either a freshly built stand-alone preset control
            // window or the hosted command panel window, chosen by the flag the host sent.
            Int64 hFrame = bAsStandAlonePresetControl ? CreateStandAlonePresetControlForLegacyDialog(uiPanel).Handle.ToInt64() : wpfHwnd.Handle.ToInt64();
            replies.Write(hFrame);

            // The HUD window is created after the panel exists. The HUD handlers above act only
            // once IsCreated reports true.
            HUDController.Instance.CreateHUDWindow();

            // The last three replies are, in order: the title, falling back to the generic
            // Properties string resource when empty; the panel text, falling back to the resource
            // path when null; and the preset flag.
            replies._Write(string.IsNullOrEmpty(uiPanel.Title) ? Utility.GetGenericStringRes()["Properties"] as string : uiPanel.Title);
            replies._Write(uiPanel.Text != null ? uiPanel.Text : panelResPath);
            replies._Write(hasPresetFlag);
        }

        [MessageHandlerEx]
        void AddBreadCrumb(string panelCategory, string itemId, string itemName)
        {            
            // Create a breadcrumb on specified panel
            CmdPanel panel = CmdPanel.Get(panelCategory);
            // The breadcrumb is added with no extra data to the panel that CmdPanel.Get returns
            // for the category, and panel highlights are refreshed after it appears.
            panel.AddBreadCrumb(itemId, itemName, null);            
            // update panel highlight
            PanelHighlightManager.Instance.UpdatePanelsHighlight(true);
        }

        [MessageHandlerEx]
        void RemoveBreadCrumb(string panelCategory, string itemId)
        {
            CmdPanel panel = CmdPanel.Get(panelCategory);
            panel.RemoveBreadCrumb(itemId);
        }

        [MessageHandlerEx]
        void SwitchBreadCrumb(string panelCategory, string itemId)
        {
            CmdPanel panel = CmdPanel.Get(panelCategory);
            panel.SwitchBreadCrumb(itemId);
        }

        [MessageHandlerEx]
        void EnableBreadCrumb(string panelCategory, string itemId, bool enableBc)
        {
            CmdPanel panel = CmdPanel.Get(panelCategory);
            panel.EnableBreadCrumb(itemId, enableBc);
        }

        [MessageHandlerEx]
        void SetBreadCrumbName(string panelCategory, string itemId, string itemName)
        {
            CmdPanel panel = CmdPanel.Get(panelCategory);
            panel.SetBreadCrumbName(itemId, itemName);
        }

        [MessageHandlerEx]
        void SetBreadCrumbEditable(string panelCategory, string itemId, bool bEditable)
        {
            CmdPanel panel = CmdPanel.Get(panelCategory);
            panel.SetBreadCrumbEditable(itemId, bEditable);
        }

        /// <summary>
        /// The font binding and event hooks are applied only while the CmdPanel has no Host.
        /// _InitializeCmdPanel sets Host right afterwards, so a panel that CmdPanel.Get hands out
        /// again does not get its handlers subscribed twice.
        /// </summary>
        internal void _InitializeCmdPanelUIAndEvents(CmdPanel cmdPanel)
        {
            if (cmdPanel != null)
            {
                if (cmdPanel.Host == null)
                {
                    _SetupCmdPanelFont(cmdPanel);
                    _HookEvents(cmdPanel);
                }
            }
        }

        HwndSource _InitializeCmdPanel(string dialogName, CmdPanel cmdPanel)
        {
            // For prelaods, UIKit level initialization may be done already
            _InitializeCmdPanelUIAndEvents(cmdPanel);

            // The host wrapper's WndSource becomes the panel's Host. It is returned so
            // CreateDialog can reply with its window handle.
            HwndSource wpfHwnd = InvCmdPanelHost.HostIt(
                cmdPanel,
                dialogName).WndSource;

            cmdPanel.Host = wpfHwnd;

            return wpfHwnd;
        }

        /// <summary>
        /// Setup the font of dialog according to the preference.
        /// </summary>
        void _SetupCmdPanelFont(Control p)
        {
            // Each binding has no Source and a path whose only element is parameter 0, the static
            // PropertyInfo. WPF therefore reads the static AppFontFamily or AppFontSize property
            // for the control's font.
            Binding bindingFont = new Binding();
            PropertyInfo propInfoFont = typeof(Autodesk.Inventor.InvRibbonUIResources.UIGlobal).GetProperty("AppFontFamily");
            bindingFont.Path = new PropertyPath(string.Format("({0})", 0), propInfoFont);
            p.SetBinding(Control.FontFamilyProperty, bindingFont);

            Binding bindingFontSize = new Binding();
            PropertyInfo propInfoFontSize = typeof(Autodesk.Inventor.InvRibbonUIResources.UIGlobal).GetProperty("AppFontSize");
            bindingFontSize.Path = new PropertyPath(string.Format("({0})", 0), propInfoFontSize);
            p.SetBinding(Control.FontSizeProperty, bindingFontSize);
        }

        Task<AdCmdPresetSetLoadResult> _LoadCmdPresetAsync(UIMCmdPanel panel, string dialogName, string panelResPath, List<PresetItemInfo> presetItems, AdCmdPresetSet.EBuiltInPresetUnits units)
        {
            // perform after uiPanel complete ready.
            return Task.Run(() =>
            {
                // Runs on a thread-pool thread. It returns null when no preset set is registered
                // under the dialog name, and CreateDialog then has no loaded result to translate.
                AdCmdPresetSet cmdPresetSet = AdPresetsManager.Instance.Presets.Find(dialogName);

                if (cmdPresetSet != null)
                {
                    // The values of the sorted definitions replace the set's Definitions before
                    // loading. That same list goes to the loader together with the file name,
                    // panel id, version and units.
                    var builtInPresetDefinitions = panel.FindSortedPresetDefinitions(presetItems);
                    cmdPresetSet.Definitions = builtInPresetDefinitions.Select(x => x.Value).ToList();

                    return AdCmdPresetSetLoader.Load(
                        cmdPresetSet.FileName,
                        cmdPresetSet.PanelId,
                        panelResPath,
                        panel.PresetVersion,
                        cmdPresetSet.Definitions,
                        units);
                }

                return null;
            });
        }

        [MessageHandlerEx]
        void DialogCreated(UInt64 hDialog, string presetId, string presetName)
        {
            // Called once the host has finished creating the dialog; an unknown handle is ignored
            // with no reply.
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel == null)
            {
                return;
            }

            // Preset UI state is refreshed and the preset named by presetId is selected before the
            // panel is made ready to display.
            uiPanel.RefreshPresetsUIState();
            uiPanel.InitPresetSet(presetId);
            uiPanel.ExpandErrorExpander();

            if (uiPanel.UI is CmdPanel)
            {
                CmdPanel cmdPanel = (CmdPanel)uiPanel.UI;

                // For a CmdPanel, display readiness, keyboard focus, the fully initialised flag
                // and pushing onto the panel stack happen together. _DestroyDialog reverses the
                // flag and pops the panel.
                cmdPanel.ReadyToDisplay();

                // Ensure Keyboard.FocusedElement is set properly, so that when ENTER/ESC key is pressed OnPreviewKeyDown can be triggered.
                Keyboard.Focus(cmdPanel);

                cmdPanel.IsDialogFullyInitialized   = true;
                
                CmdPanel.PushCmdPanel(cmdPanel);
            }
        }
        [MessageHandlerEx]
        void DestroyDialog(UInt64 hDialog, BinaryWriter replies)
        {
            // The reply is a single boolean: the closing panel's auto-resize setting, or false
            // when the handle is unknown or the UI is not a CmdPanel.
            bool bActiveResizableAfterClose = _DestroyDialog(hDialog);
            replies.Write(bActiveResizableAfterClose);
        }
        private bool _DestroyDialog(UInt64 hDialog)
        {
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel == null)
            {
                return false;
            }

            // Command settings are saved and UI states cached while the model still holds its UI,
            // before any teardown below.
            CmdSettingsCoordinator.Instance.SaveAllCommandSettings(uiPanel);

            AdUIStates.CacheUIStates(uiPanel);

            bool bActiveResizableAfterClose = false;
            CmdPanel cmdPanel = null;

            // destroy main property panel window
            if (uiPanel.UI is CmdPanel)
            {
                cmdPanel = (CmdPanel)uiPanel.UI;
                // The CmdPanel itself is not disposed here; only this model is removed from it.
                cmdPanel.RemovePanel(uiPanel);
            }
            else if (uiPanel.UI is UIMPresetUserControl)
            {
                ((UIMPresetUserControl)uiPanel.UI).GotKeyboardFocus -= PresetControl_GotKeyboardFocus;
                // For a stand-alone preset control, the focus handler added in
                // CreateStandAlonePresetControlForLegacyDialog is removed and the data context
                // cleared. The UI is then disposed and released from the model.
                uiPanel.UI.DataContext = null;
                uiPanel.DisposeUI();
                uiPanel.UI          = null;
            }

            UIModel_Extensions.DestroyPresetSet(uiPanel);

            // After removal, every handler that looks up this hDialog finds no panel and takes its
            // early-return or default-reply path.
            DialogManager.Instance.Remove(hDialog);

            // The HUD and floating editors are cleared for either kind of UI, not only for
            // CmdPanels.
            HUDController.Instance.Clear();
            FloatingRvecControler.Instance.Clear();

            if (cmdPanel != null)
            {
                cmdPanel.IsDialogFullyInitialized   = false;

                CmdPanel.PopCmdPanel(cmdPanel);

                // The auto-resize setting is read after the panel is popped from the stack and is
                // what the host receives.
                bActiveResizableAfterClose = cmdPanel.IsAutoResizeEnabled;
            }

            return bActiveResizableAfterClose;
        }

        [MessageHandlerEx]
        void ForwardPreviousSessionState(UInt64 hDialog, bool forwardable, bool autoResizeEnabled, bool editing)
        {
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel == null)
            {
                return;
            }

            CmdPanel panel = uiPanel.UI as CmdPanel;
            if (panel != null)
            {
                // A forwardable session restores the states that _DestroyDialog cached through
                // AdUIStates; otherwise the panel restores its own stored states. A NaN height
                // lets WPF size the panel to its content. In the forwardable case this happens
                // only when auto-resize is on, so the previous fixed height is otherwise kept.
                if (forwardable)
                {
                    if (autoResizeEnabled == true)
                    {
                        panel.Height = double.NaN;
                    }
                    AdUIStates.RestoreCachedUIStates(panel.CmdPanelData);
                }
                else
                {
                    panel.Height = double.NaN;
                    panel.RestorePanelStates();
                }
            }

            // Runs for any known dialog, whether or not its UI is a CmdPanel.
            Utility.SaveForwardSessionToPresetsManager(forwardable, editing);
        }

        [MessageHandlerEx]
        void RestorePanelStates(UInt64 hDialog)
        {
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel == null)
            {
                return;
            }

            CmdPanel panel = uiPanel.UI as CmdPanel;
            if (panel != null)
            {
                panel.RestorePanelStates();
            }
        }

        [MessageHandlerEx]
        void RemoveCachedUIStates(BinaryWriter replies)
        {
            // Clears every cached UI state, not just this dialog's. The replies writer is not
            // written, so the host receives nothing.
            AdUIStates.RemoveCachedUIStates();
        }

        [MessageHandlerEx]
        void RemoveCachedUIStatesFlags(UInt64 hDialog)
        {
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel != null)
            {
                // Every item reached by ForEach gets UIStateCacheable set to false; there is no
                // reply.
                uiPanel.ForEach(x => x.UIStateCacheable = false);
            }
        }

        [MessageHandlerEx]
        void RemoveRememberUIStatesFlags(UInt64 hDialog)
        {
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel != null)
            {
                uiPanel.ForEach(x => x.RememberStates = false);
            }
        }

        [MessageHandlerEx]
        void DialogOnIdle(UInt64 hDialog)
        {
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel == null)
            {
                return;
            }

            // Each idle call runs PresetsPersistable and then UpdateUI on the panel; an unknown
            // handle is ignored.
            uiPanel.PresetsPersistable();

            uiPanel.UpdateUI();
        }

        [MessageHandlerEx]
        void BeginInitializeProperties(UInt64 hDialog)
        {
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel == null)
            {
                return;
            }

            // Default bindings are created before the notifier is set. EndInitializeProperties
            // does nothing, so all of the pair's work happens here.
            UIMItemBindingUtil.CreateDefaultBindings(uiPanel);
            uiPanel.SetNotifier(InvControlEventNotifiers.NewNGx);
        }

        [MessageHandlerEx]
        void EndInitializeProperties(UInt64 hDialog)
        {
            // Returns immediately, so the end-of-initialisation message has a handler but changes
            // nothing.
            return;
        }
        #endregion

        #region Dynamic Context Menu
        UIElement _PrepareContextMenuHostElement(UInt64 hwndFrom, int cx, int cy, out HwndSource hwndHost)
        {
            // cx and cy are device pixels. GDISizeToWPFSize converts them to device-independent
            // units for the grid's width and height.
            Size elementSize = InterOper.GDISizeToWPFSize((uint)cx, (uint)cy);

            Grid elementParentPanel = new Grid
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                VerticalAlignment   = System.Windows.VerticalAlignment.Stretch,
                Width               = elementSize.Width,
                Height              = elementSize.Height,
            };

            // The grid becomes the root of a new host window that sizes itself to the grid and is
            // reparented under hwndFrom. The caller owns that window through hwndHost and must
            // destroy it when the menu closes.
            HwndSource wpfHwnd = InterOper.CreateHostWindow(
                "text");
            wpfHwnd.RootVisual = elementParentPanel;
            wpfHwnd.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;

            // set inventor main window as its parent.
            Autodesk.Inventor.InvAIRLookResources.Util.NativeMethods.SetParent(
                wpfHwnd.Handle,
                new IntPtr((long)hwndFrom));

            hwndHost = wpfHwnd;

            return elementParentPanel;
        }

        [MessageHandlerEx]
        void ShowContextMenu(UInt64 hDialog, UInt64 hwndFrom, int x, int y, int cx, int cy)
        {
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel == null)
            {
                return;
            }

            HwndSource tmpHwndSource = null;
            // The panel's menu is anchored to the temporary element, and the close callback
            // destroys its host window. Each call therefore creates one window and frees it when
            // the menu closes.
            UIElement element = _PrepareContextMenuHostElement(hwndFrom, cx, cy, out tmpHwndSource);

            uiPanel.ShowContextMenu(element, () =>
            {
                Autodesk.Inventor.IPC.Utility.InterOper.DestroyHostWindow(tmpHwndSource);
            });
        }

        void ShowContextMenuEx(String messageName, BinaryReader inputs, BinaryWriter replies)
        {
            // Payload order is: source window handle, the menu tree, x, y, width, height, then the
            // dialog handle. The menu sits in the middle of the stream, so its layout must match
            // what _GetContextMenu reads exactly.
            UInt64 hwndFrom = inputs.ReadUInt64();
            // takes care of the whole sub-item tree.
            UIMContextMenu contextMenu = _GetContextMenu(inputs);
            int x = inputs.ReadInt32();
            int y = inputs.ReadInt32();
            int cx = inputs.ReadInt32();
            int cy = inputs.ReadInt32();

            UInt64 hDialog = inputs.ReadUInt64();

            // Leaf items get images from the command service before the menu is shown. The true
            // flag skips complex items that have children.
            _SetupItemImagesWithRibbon(contextMenu.Items, true);

            // Texts are escaped, and clicks are routed to a command target bound to hDialog,
            // before either display path runs.
            contextMenu.EscapeWin32MenuTexts();
            contextMenu.CmdTarget = new InvContextMenuCmdTarget(hDialog);

            // A nonzero source window gets a temporary host window that is destroyed on close.
            // With zero, the menu opens at the point (x, y) with no host window and no close
            // callback.
            if (hwndFrom != 0)
            {
                HwndSource tmpHwndSource = null;
                UIElement element = _PrepareContextMenuHostElement(hwndFrom, cx, cy, out tmpHwndSource);

                contextMenu.ShowContextMenu(element, () =>
                {
                    Autodesk.Inventor.IPC.Utility.InterOper.DestroyHostWindow(tmpHwndSource);
                });
            }
            else
            {
                contextMenu.ShowContextMenu(new Point(x, y), null);
            }
        }
        #endregion

        #region Item Context Menu
        [MessageHandlerEx]
        void IsContextMenuItemChecked(UInt64 hDialog, string menuItemId, BinaryWriter replies)
        {
            // An unknown handle replies false rather than nothing, so the host always reads
            // exactly one boolean.
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel == null)
            {
                replies.Write(false);
                return;
            }
            replies.Write(uiPanel.IsContextMenuItemChecked(menuItemId));
        }

        [MessageHandlerEx]
        void IsCommandContextMenuItemChecked(string cmdName, string menuItemId, BinaryWriter replies)
        {
            replies.Write(UIModel_Extensions.IsCommandContextMenuItemChecked(cmdName, menuItemId));
        }

        #endregion

        #region DlgItem
        [MessageHandlerEx]
        void DlgItemSetProperties(UInt64 hDialog, string sourceId, string properties)
        {
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel == null)
            {
                return;
            }

            // Binding runs while a ControlNotificationBlocker exists for this panel. The blocker
            // is disposed when the using block ends, even if binding throws.
            using (var disabler = new ControlNotificationBlocker(uiPanel))
            {
                DialogMapItem item = DialogManager.Instance.Find(uiPanel);

                UIMItemBindingUtil.BindToPropertyObject(uiPanel, sourceId, properties, item.CmdRes);
            }
        }

        [MessageHandlerEx]
        void DlgItemFindBindingControl(UInt64 hDialog, string sourceId, int nDimension, BinaryWriter replies)
        {
            // Replies the id of the control bound to sourceId at nDimension, or an empty string
            // when the panel or control is missing. Either way, exactly one string is written.
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel == null)
            {
                replies._WriteString(string.Empty);
                return;
            }

            DialogMapItem item = DialogManager.Instance.Find(uiPanel);

            UIMItem   destObject = UIMItemBindingUtil.FindBindingObject(uiPanel, sourceId, nDimension);

            if (destObject != null)
            {
                replies._WriteString(destObject.Id);
            }
            else
            {
                replies._WriteString(string.Empty);
            }
        }

        [MessageHandlerEx]
        void DlgItemFindBindingSource(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            // The defaults are an empty id and dimension -1, which are written when the panel or
            // item is missing. Both values are always written, id first.
            string sourceId  = string.Empty;
            int    iDimension = -1;

            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel == null)
            {
                replies._Write(sourceId);
                replies._Write(iDimension);
                return;
            }

            DialogMapItem   item       = DialogManager.Instance.Find(uiPanel);
            UIMItem         foundItem  = uiPanel.Find(itemName, true);

            if (foundItem != null)
            {
                sourceId = foundItem.Id;
                // A plain item replies its own id with -1. An rvec replies its triad id and triad
                // dimension instead, so -1 marks a missing item or one that is not an rvec.
                UIMRvec foundRvec = foundItem as UIMRvec;
                if (foundRvec != null)
                {
                    sourceId = UIMRvecUtil.TriadId(foundRvec);
                    iDimension = UIMRvecUtil.TriadDimension(foundRvec);
                }
            }

            replies._Write(sourceId);
            replies._Write(iDimension);
        }

        [MessageHandlerEx]
        void SetDlgItemText(UInt64 hDialog, string itemName, string text, bool blockEnchangeMessage)
        {
            UIMCmdPanel panel = DialogManager.Instance[hDialog];

            // With blockEnchangeMessage set, the text is changed while a blocker for this item's
            // Item_ChangeText notification is in scope. Without it, the same change runs with no
            // blocker.
            if (blockEnchangeMessage)
            {
                using (var _ = new UIMRecursiveMessageBlocker(itemName, panel, EUIMNotifyCode.Item_ChangeText))
                {
                    UIModel_Extensions.SetItemText(panel, itemName, text);
                }
            }
            else
            {
                UIModel_Extensions.SetItemText(panel, itemName, text);
            }
        }

        [MessageHandlerEx]
        void GetDlgItemClass(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            replies._WriteString(UIModel_Extensions.GetItemClass(DialogManager.Instance[hDialog], itemName));
        }

        [MessageHandlerEx]
        void GetDlgItemText(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            replies._WriteString(UIModel_Extensions.GetItemText(DialogManager.Instance[hDialog], itemName));
        }

        [MessageHandlerEx]
        void SetDlgItemTextId(UInt64 hDialog, string itemName, string textId)
        {
            // The text id is looked up in the dialog's string resources, and a missing key sets an
            // empty label. An unknown dialog, or one without a string dictionary, leaves the label
            // unchanged.
            DialogMapItem item = DialogManager.Instance.Find(hDialog);
            ResourceDictionary resDict = item != null ? item.StringRes : null;
            if (resDict == null)
            {
                return;
            }
            UIModel_Extensions.SetItemLabel(DialogManager.Instance[hDialog], itemName, resDict[textId] != null ? resDict[textId].ToString() : "");
        }

        [MessageHandlerEx]
        void EnableDlgItem(UInt64 hDialog, string itemName, bool bEnable)
        {
            UIModel_Extensions.EnableItem(DialogManager.Instance[hDialog], itemName, bEnable);
        }

        [MessageHandlerEx]
        void IsDlgItemEnabled(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            replies.Write(UIModel_Extensions.IsItemEnabled(DialogManager.Instance[hDialog], itemName));
        }

        [MessageHandlerEx]
        void CheckDlgButton(UInt64 hDialog, string itemName, UInt32 check)
        {
            UIMCmdPanel panel = DialogManager.Instance[hDialog];
            // Unlike SetDlgItemText, checking a button always runs inside a Button_Click blocker
            // for the item.
            using (var _ = new UIMRecursiveMessageBlocker(itemName, panel, EUIMNotifyCode.Button_Click))
            {
                UIModel_Extensions.CheckButton(panel, itemName, check);
            }
        }
        [MessageHandlerEx]
        void DlgClickButton(UInt64 hDialog, string itemName)
        {
            UIModel_Extensions.ClickButton(DialogManager.Instance[hDialog], itemName);
        }

        [MessageHandlerEx]
        void IsDlgButtonChecked(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            replies.Write(UIModel_Extensions.IsButtonChecked(DialogManager.Instance[hDialog], itemName));
        }

        [MessageHandlerEx]
        void ShowDlgItem(UInt64 hDialog, string itemName, bool bShow, bool bCollapseIfNotShow)
        {
            UIModel_Extensions.ShowItem(DialogManager.Instance[hDialog], itemName, bShow, bCollapseIfNotShow);
        }

        [MessageHandlerEx]
        void IsDlgItemVisible(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            replies.Write(UIModel_Extensions.IsItemVisible(DialogManager.Instance[hDialog], itemName));
        }

        [MessageHandlerEx]
        void DlgItemSetFocus(UInt64 hDialog, string itemName, string uiCtx)
        {
            UIModel_Extensions.SetFocus(DialogManager.Instance[hDialog], itemName, uiCtx);
        }

        [MessageHandlerEx]
        void DlgItemSetIsActive(UInt64 hDialog, string itemName, bool bIsActive)
        {
            UIModel_Extensions.SetIsActive(DialogManager.Instance[hDialog], itemName, bIsActive);
        }

        [MessageHandlerEx]
        void DlgItemSetSel(UInt64 hDialog, string itemName, int nStartChar, int nEndChar)
        {
            UIModel_Extensions.EditorSetSel(DialogManager.Instance[hDialog], itemName, new UIMEditorSelection(nStartChar, nEndChar));
        }

        [MessageHandlerEx]
        void DlgItemGetSel(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            UIMEditorSelection sel = UIModel_Extensions.EditorGetSel(DialogManager.Instance[hDialog], itemName);
            replies.Write(sel.Start);
            replies.Write(sel.End);
        }

        [MessageHandlerEx]
        void DlgItemGetEditorSize(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            // The editor size comes back in WPF units and is converted to device pixels. It is
            // replied as two UInt32 values, width then height.
            Size editorSize = UIModel_Extensions.EditorGetEditorSize(DialogManager.Instance[hDialog], itemName);
            uint cx = 0, cy = 0;
            Autodesk.Inventor.IPC.Utility.InterOper.WPFSizeToGDISize(editorSize, out cx, out cy);
            replies.Write(cx);
            replies.Write(cy);
        }

        [MessageHandlerEx]
        void DlgItemSetFontSizeScale(UInt64 hDialog, string itemName, string fontFamily, double fontSize, double fontSizeScale)
        {
            // Uses the same point-to-WPF conversion as HUDItemSetFontSizeScale, so for example 12
            // points is passed on as 16 units.
            FontSizeConverter converter = new FontSizeConverter();
            string sFontSize = string.Format("{0}pt", fontSize);
            double dRealFontSize = (double)converter.ConvertFrom(sFontSize);
            UIModel_Extensions.EditorSetFontSizeScale(
                DialogManager.Instance[hDialog], 
                itemName, 
                fontFamily,
                dRealFontSize,
                fontSizeScale);
        }

        [MessageHandlerEx]
        void DlgItemSetTextColor(UInt64 hDialog, string itemName, UInt32 rgbaText, UInt32 rgbaSelectionBackground)
        {
            UIModel_Extensions.EditorSetTextColor(
                DialogManager.Instance[hDialog],
                itemName,
                rgbaText,
                rgbaSelectionBackground);
        }

        [MessageHandlerEx]
        void DlgItemSetReadOnly(UInt64 hDialog, string itemName, bool bReadOnly, BinaryWriter replies)
        {
            replies.Write(UIModel_Extensions.SetItemReadOnly(DialogManager.Instance[hDialog], itemName, bReadOnly));
        }

        [MessageHandlerEx]
        void DlgItemGetSelText(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            replies._WriteString(UIModel_Extensions.GetSelText(DialogManager.Instance[hDialog], itemName));
        }

        [MessageHandlerEx]
        void DlgItemReplaceSel(UInt64 hDialog, string itemName, string newText, bool canUndo, BinaryWriter replies)
        {
            UIModel_Extensions.ReplaceSelText(DialogManager.Instance[hDialog], itemName, newText, canUndo);
        }
        #endregion
        #region Selector
        [MessageHandlerEx]
        void DlgItemAddString(UInt64 hDialog, string itemName, string str, BinaryWriter replies)
        {
            // The reply is the index the selector assigned to the new string.
            int nIndex = UIModel_Extensions.SelectorAddItem(DialogManager.Instance[hDialog], itemName, str);
            replies.Write(nIndex);
        }
        #endregion

        #region Context Menu
        private void _RegisterDlgItemSetContextMenu()
        {
            this.RegisterHandler("DlgItemSetContextMenu", DlgItemSetContextMenu);
        }

        /// <summary>
        /// Reads a UInt32 count of top-level entries, then each entry through _GetContextMenuItem.
        /// A count of zero gives an empty menu and consumes only the count.
        /// </summary>
        private static UIMContextMenu _GetContextMenu(BinaryReader inputs)
        {
            UIMContextMenu ret = new UIMContextMenu();
            UInt32 count = inputs.ReadUInt32();
            for (uint i = 0; i < count; i++)
            {
                ret.Items.Add(_GetContextMenuItem(inputs));
            }
            return ret;
        }

        private static UIMItem _GetContextMenuItem(BinaryReader inputs)
        {
            // Each entry starts with a separator flag. A separator has no further fields, so the
            // next entry begins right after its flag.
            if (inputs.ReadBoolean())
            {
                // UIMSepartor
                return new UIMSeparator();
            }

            UIMContextMenuItem item = new UIMContextMenuItem();
            // Item fields follow in a fixed order: checked, enabled, id, text, tooltip and command
            // id. Then come an Int32 child count and that many entries, parsed recursively. For
            // example, a false flag, the six fields, a count of 1 and then a true flag produce an
            // item whose only child is a separator.
            item.IsChecked = inputs.ReadBoolean();
            item.IsEnabled = inputs.ReadBoolean();
            item.Id = inputs._ReadString();
            item.Text = inputs._ReadString();
            item.ToolTip = inputs._ReadString();
            // The tooltip is enabled only when its text has at least one character; an empty
            // string leaves it disabled.
            item.IsToolTipEnabled = (item.ToolTip as string).Count() != 0;

            item.CmdId = inputs._ReadString();
            int count = inputs.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                item.Items.Add(_GetContextMenuItem(inputs));
            }

            return item;
        }

        private static void _SetupItemImagesWithRibbon(UIMItemCollection items, bool bSkipComplexItems)
        {
            // Walks the tree depth first: a complex item's children are handled before the item's
            // own image is considered.
            foreach (var subItem in items)
            {
                if (subItem is UIMSeparator)
                {
                    continue;
                }

                var subComplexItem = subItem as UIMComplexItem;
                if (subComplexItem != null)
                {
                    _SetupItemImagesWithRibbon(subComplexItem.Items, bSkipComplexItems);
                    // With bSkipComplexItems true, a complex item that has children keeps its
                    // image untouched. One with zero children is treated like a leaf and gets an
                    // image. Separators never get one.
                    if (bSkipComplexItems && (subComplexItem.Items.Count > 0))
                    {
                        continue;
                    }
                }

                // Every item not skipped has its ImageUri replaced by the command service's image
                // for the item's id.
                subItem.ImageUri = Autodesk.Inventor.IPC.ModuleInterface.CmdService.GetCmdImage(subItem.Id, false);
            }
        }

        void DlgItemSetContextMenu(string messageName, BinaryReader inputs, BinaryWriter replies)
        {
            // The payload is the dialog handle, the item name, then a menu tree in the
            // _GetContextMenu format. The parsed menu replaces the item's context menu without
            // images or a command target.
            UInt64 hDialog = inputs.ReadUInt64();
            string itemName = inputs._ReadString();
            // takes care of the whole sub-item tree.
            UIMContextMenu contextMenu = _GetContextMenu(inputs);

            UIModel_Extensions.SetContextMenu(DialogManager.Instance[hDialog], itemName, contextMenu);
        }
        #endregion
        #region Selector
        [MessageHandlerEx]
        void DlgItemOnBeginItemCmd(UInt64 hDialog, string itemName)
        {
            UIModel_Extensions.OnBeginItemCmd(DialogManager.Instance[hDialog], itemName);
        }

        [MessageHandlerEx]
        void DlgItemOnEndItemCmd(UInt64 hDialog, string itemName)
        {
            UIModel_Extensions.OnEndItemCmd(DialogManager.Instance[hDialog], itemName);
        }

        [MessageHandlerEx]
        void DlgItemSetValueDriven(UInt64 hDialog, string itemName, bool isValueDriven)
        {
            UIModel_Extensions.SetIsValueDriven(DialogManager.Instance[hDialog], itemName, isValueDriven);
        }

        [MessageHandlerEx]
        void DlgItemIsValueDriven(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            bool bIsValueDriven = UIModel_Extensions.IsValueDriven(DialogManager.Instance[hDialog], itemName);
            replies.Write(bIsValueDriven);
        }

        [MessageHandlerEx]
        void DlgItemPopupEditor(UInt64 hDialog, string itemName)
        {
            UIModel_Extensions.PopupEditor(DialogManager.Instance[hDialog], itemName);
        }

        [MessageHandlerEx]
        void DlgItemShowString(UInt64 hDialog, string itemName, int nIndex, bool bVisible)
        {
            UIModel_Extensions.SelectorShowItem(DialogManager.Instance[hDialog], itemName, nIndex, bVisible);
        }

        [MessageHandlerEx]
        void DlgItemInsertString(UInt64 hDialog, string itemName, int nIndex, string str, BinaryWriter replies)
        {
            // The reply is the index the host asked for, echoed back, not a value returned by the
            // insert.
            UIModel_Extensions.SelectorInsertItem(DialogManager.Instance[hDialog], itemName, nIndex, str);
            replies.Write(nIndex);
        }

        [MessageHandlerEx]
        void DlgItemDeleteString(UInt64 hDialog, string itemName, int nIndex, BinaryWriter replies)
        {
            // Replies whatever SelectorDeleteItem returns for the given index.
            replies.Write(UIModel_Extensions.SelectorDeleteItem(DialogManager.Instance[hDialog], itemName, nIndex));
        }

        [MessageHandlerEx]
        void DlgItemResetContent(UInt64 hDialog, string itemName)
        {
            UIMCmdPanel panel = DialogManager.Instance[hDialog];
            // Clearing runs within a Selector_SelectionChanged blocker for the item, as do the
            // set-selection and select-string handlers below.
            using (var _ = new UIMRecursiveMessageBlocker(itemName, panel, EUIMNotifyCode.Selector_SelectionChanged))
            {
                UIModel_Extensions.SelectorResetContent(panel, itemName);
            }
        }

        [MessageHandlerEx]
        void DlgItemSetCurSelByText(UInt64 hDialog, string itemName, string text, BinaryWriter replies)
        {
            UIMCmdPanel panel = DialogManager.Instance[hDialog];
            using (var _ = new UIMRecursiveMessageBlocker(itemName, panel, EUIMNotifyCode.Selector_SelectionChanged))
            {
                // After selecting by text, the current index is read back inside the blocker and
                // replied, so the host sees which entry the text selected.
                UIModel_Extensions.SelectorSetCurSel(panel, itemName, text);
                replies.Write(UIModel_Extensions.SelectorGetCurSel(panel, itemName));
            }
        }

        [MessageHandlerEx]
        void DlgItemSetCurSel(UInt64 hDialog, string itemName, int nIndex, BinaryWriter replies)
        {
            UIMCmdPanel panel = DialogManager.Instance[hDialog];
            using (var _ = new UIMRecursiveMessageBlocker(itemName, panel, EUIMNotifyCode.Selector_SelectionChanged))
            {
                UIModel_Extensions.SelectorSetCurSel(panel, itemName, nIndex);
                replies.Write(UIModel_Extensions.SelectorGetCurSel(panel, itemName));
            }
        }

        [MessageHandlerEx]
        void DlgItemGetCurSel(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            replies.Write(UIModel_Extensions.SelectorGetCurSel(DialogManager.Instance[hDialog], itemName));
        }

        [MessageHandlerEx]
        void DlgItemGetSiblings(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            // The reply is an Int32 count followed by that many ids. A null result is sent as a
            // count of zero with no ids.
            IEnumerable<string> siblingIds = UIModel_Extensions.SelectorGetSiblings(DialogManager.Instance[hDialog], itemName);
            if (siblingIds != null)
            {
                replies._Write(siblingIds.Count());
                foreach (string id in siblingIds)
                {
                    replies._WriteString(id);
                }
            }
            else
            {
                replies._Write(0);
            }
        }

        [MessageHandlerEx]
        void DlgItemSetItemData(UInt64 hDialog, string itemName, int nIndex, UInt64 hData, BinaryWriter replies)
        {
            // The boolean result is mapped to 0 for success and -1 for failure.
            replies.Write(UIModel_Extensions.SelectorSetItemData(DialogManager.Instance[hDialog], itemName, nIndex, hData) ? 0 : -1);
        }

        [MessageHandlerEx]
        void DlgItemGetItemData(UInt64 hDialog, string itemName, int nIndex, BinaryWriter replies)
        {
            replies.Write(UIModel_Extensions.SelectorGetItemData(DialogManager.Instance[hDialog], itemName, nIndex));
        }

        [MessageHandlerEx]
        void DlgItemFindStringExact(UInt64 hDialog, string itemName, int nIndexStart, string str, BinaryWriter replies)
        {
            replies.Write(UIModel_Extensions.SelectorFindStringExact(DialogManager.Instance[hDialog], itemName, nIndexStart, str));
        }

        [MessageHandlerEx]
        void DlgItemGetCount(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            replies.Write(UIModel_Extensions.SelectorGetCount(DialogManager.Instance[hDialog], itemName));
        }

        [MessageHandlerEx]
        void DlgItemGetLBText(UInt64 hDialog, string itemName, int nIndex, BinaryWriter replies)
        {
            replies._WriteString(UIModel_Extensions.SelectorGetLBText(DialogManager.Instance[hDialog], itemName, nIndex));
        }

        [MessageHandlerEx]
        void DlgItemSelectString(UInt64 hDialog, string itemName, int nStartAfter, string str, BinaryWriter replies)
        {
            UIMCmdPanel panel = DialogManager.Instance[hDialog];
            using (var _ = new UIMRecursiveMessageBlocker(itemName, panel, EUIMNotifyCode.Selector_SelectionChanged))
            {
                int nIndex = UIModel_Extensions.SelectorSelectString(panel, itemName, nStartAfter, str);
                replies.Write(nIndex);
            }
        }

        [MessageHandlerEx]
        void DlgItemSelectItemEnabled(UInt64 hDialog, string itemName, int nIndex, bool bEnable, BinaryWriter replies)
        {
            UIModel_Extensions.SelectorItemEnabled(DialogManager.Instance[hDialog], itemName, nIndex, bEnable);
        }

        [MessageHandlerEx]
        void DlgItemSetState(UInt64 hDialog, string itemName, int nState)
        {
            UIModel_Extensions.SetState(DialogManager.Instance[hDialog], itemName, nState);
        }

        [MessageHandlerEx]
        void DlgItemSetClientState(UInt64 hDialog, string itemName, int nState)
        {
            UIModel_Extensions.SetClientState(DialogManager.Instance[hDialog], itemName, nState);
        }

        [MessageHandlerEx]
        void DlgItemSetToolTip(UInt64 hDialog, string itemName, string toolTip)
        {
            UIModel_Extensions.SetToolTip(DialogManager.Instance[hDialog], itemName, toolTip);
        }

        [MessageHandlerEx]
        void DlgItemSetToolTipId(UInt64 hDialog, string itemName, string toolTipId)
        {
            // For an unknown handle, the ?. chain yields a null panel, which is passed to the
            // resource retriever unchanged. Only a non-empty tooltip text is applied.
            UIMCmdPanel panel = DialogManager.Instance.Find(hDialog)?.Panel;
            string toolTip = Autodesk.UIModel.ModuleInterface.ResourceRetriever.Convert(toolTipId, typeof(string), panel, CultureInfo.CurrentUICulture) as string;
            if(!string.IsNullOrEmpty(toolTip))
            {
                UIModel_Extensions.SetToolTip(DialogManager.Instance[hDialog], itemName, toolTip);
            }
        }

        [MessageHandlerEx]
        void DlgItemSetErrorToolTipId(UInt64 hDialog, string itemName, string toolTipId)
        {
            UIMCmdPanel panel = DialogManager.Instance.Find(hDialog)?.Panel;
            string toolTip = Autodesk.UIModel.ModuleInterface.ResourceRetriever.Convert(toolTipId, typeof(string), panel, CultureInfo.CurrentUICulture) as string;
            if (!string.IsNullOrEmpty(toolTip))
            {
                UIModel_Extensions.SetErrorToolTip(DialogManager.Instance[hDialog], itemName, toolTip);
            }
        }

        [MessageHandlerEx]
        void DlgItemSetImageUriId(UInt64 hDialog, string itemName, string imageUriId)
        {
            UIMCmdPanel panel = DialogManager.Instance.Find(hDialog)?.Panel;
            // Only a resolved Uri is applied; an id that does not convert to a Uri leaves the
            // image unchanged.
            Uri imageUri = Autodesk.UIModel.ModuleInterface.ResourceRetriever.Convert(imageUriId, typeof(Uri), panel, CultureInfo.CurrentUICulture) as Uri;
            if (imageUri != null)
            {
                UIModel_Extensions.SetImageUri(DialogManager.Instance[hDialog], itemName, imageUri);
            }
        }

        [MessageHandlerEx]
        void DlgSetIsActiveTabPane(UInt64 hDialog, bool bIsActiveTabPane)
        {
            // Find returns null for an unknown handle and ?. keeps that as a null panel, so the
            // call is skipped.
            UIMCmdPanel panel = DialogManager.Instance.Find(hDialog)?.Panel;
            if (panel != null)
            {
                panel.SetIsActiveTabPane(bIsActiveTabPane);
            }            
        }

        [MessageHandlerEx]
        void SetCommitError(UInt64 hDialog, bool bCommitError)
        {
            UIMCmdPanel panel = DialogManager.Instance.Find(hDialog)?.Panel;
            if (panel != null)
            {
                panel.SetCommitError(bCommitError);
            }            
        }

        [MessageHandlerEx]
        void DlgItemSetFilled(UInt64 hDialog, string itemName, int nFilled)
        {
            UIModel_Extensions.SetFilled(DialogManager.Instance[hDialog], itemName, nFilled);
        }

        [MessageHandlerEx]
        void DlgItemSetSelectionCount(UInt64 hDialog, string itemName, int nCount)
        {
            UIModel_Extensions.SetSelectionCount(DialogManager.Instance[hDialog], itemName, nCount);
        }

        [MessageHandlerEx]
        void DlgItemShowSelectionCount(UInt64 hDialog, string itemName, bool bShow)
        {
            UIModel_Extensions.ShowSelectionCount(DialogManager.Instance[hDialog], itemName, bShow);
        }

        [MessageHandlerEx]
        void DlgItemShowImage(UInt64 hDialog, string itemName, bool bShow)
        {
            UIModel_Extensions.ShowImage(DialogManager.Instance[hDialog], itemName, bShow);
        }

        [MessageHandlerEx]
        void DlgItemSetSelectButtonGuidance(UInt64 hDialog, string itemName, string styleKey)
        {
            UIMCmdPanel panel = DialogManager.Instance.Find(hDialog)?.Panel;
            // The style key is resolved to a guidance object through the resource retriever.
            // Nothing is set when it does not resolve to UIMSelectButtonGuidance.
            UIMSelectButtonGuidance thisMessage = Autodesk.UIModel.ModuleInterface.ResourceRetriever.Convert(styleKey, typeof(UIMSelectButtonGuidance), panel, CultureInfo.CurrentUICulture) as UIMSelectButtonGuidance;
            if (thisMessage != null)
            {
                UIModel_Extensions.SetSelectButtonGuidance(DialogManager.Instance[hDialog], itemName, thisMessage);
            }
        }

        [MessageHandlerEx]
        void DlgItemSetSelectButtonGuidanceWithToolTipId(UInt64 hDialog, string itemName, string styleKey, string tooltipKey)
        {
            // Guidance is applied first, then the tooltip from its own key. Each step is skipped
            // independently when its key does not resolve.
            DlgItemSetSelectButtonGuidance(hDialog, itemName, styleKey);
            DlgItemSetToolTipId(hDialog, itemName, tooltipKey);

        }

        [MessageHandlerEx]
        void GetSelectButtonPrompt(UInt64 hDialog, string key, bool bMultipleSelection, BinaryWriter replies)
        {
            // The item's own prompt is preferred. Only when there is none is the key resolved as a
            // resource, and the reply is that prompt's text for single or multiple selection.
            UIMSelectButtonPrompt thisMessage = UIModel_Extensions.GetSelectButtonPrompt(DialogManager.Instance[hDialog], key);
            if (thisMessage == null)
            {
                UIMCmdPanel panel = DialogManager.Instance.Find(hDialog)?.Panel;
                thisMessage = Autodesk.UIModel.ModuleInterface.ResourceRetriever.Convert(key, typeof(UIMSelectButtonPrompt), panel, CultureInfo.CurrentUICulture) as UIMSelectButtonPrompt;
            }
            replies._WriteString(thisMessage?.GetText(bMultipleSelection));
        }

        [MessageHandlerEx]
        void LoadStringRes(UInt64 hDialog, string stringKey, BinaryWriter replies)
        {
            UIMCmdPanel panel = DialogManager.Instance[hDialog];
            // An empty string is replied both for an unknown dialog and for a key that does not
            // resolve to a string, so the host always reads one string.
            if (panel == null)
            {
                replies._WriteString("");
                return;
            }

            var text = Autodesk.UIModel.ModuleInterface.ResourceRetriever.Convert(stringKey, typeof(string), panel, CultureInfo.CurrentUICulture) as string;
            if (text == null)
            {
                replies._WriteString("");
            }
            else
            {
                replies._WriteString(text);
            }
        }

        [MessageHandlerEx]
        void DlgItemSelectButtonAddFilter(UInt64 hDialog, string itemName, string filterKey)
        {
            UIMCmdPanel panel = DialogManager.Instance.Find(hDialog)?.Panel;
            var filter = Autodesk.UIModel.ModuleInterface.ResourceRetriever.Convert(filterKey, typeof(UIMItemMeta), panel, CultureInfo.CurrentUICulture) as UIMItemMeta;
            if (filter != null)
            {
                // The filter element's Id is the filter key itself, so the remove and activate
                // handlers below can address it by the same key.
                var filterElement = new UIMSelectButtonFilter() { Id = filterKey };
                filterElement.SetupUI(filter);
                UIModel_Extensions.SelectButtonAddFilter(DialogManager.Instance[hDialog], itemName, filterElement);
            }
        }

        [MessageHandlerEx]
        void DlgItemSelectButtonRemoveFilter(UInt64 hDialog, string itemName, string filterKey)
        {
            UIModel_Extensions.SelectButtonRemoveFilter(DialogManager.Instance[hDialog], itemName, filterKey);
        }

        [MessageHandlerEx]
        void DlgItemSelectButtonRemoveAllFilters(UInt64 hDialog, string itemName)
        {
            UIModel_Extensions.SelectButtonRemoveAllFilters(DialogManager.Instance[hDialog], itemName);
        }

        [MessageHandlerEx]
        void DlgItemSelectButtonActivateFilter(UInt64 hDialog, string itemName, string filterKey)
        {
            UIModel_Extensions.SelectButtonActivateFilter(DialogManager.Instance[hDialog], itemName, filterKey);
        }
        [MessageHandlerEx]
        void DlgItemSelectButtonGetAllFilters(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            var filters = UIModel_Extensions.SelectButtonGetAllFilters(DialogManager.Instance[hDialog], itemName);
            replies._Write(filters);
        }

        [MessageHandlerEx]
        void DlgItemSelectButtonGetColorIndex(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            var index = UIModel_Extensions.SelectButtonGetColorIndex(DialogManager.Instance[hDialog], itemName);
            replies._Write(index);
        }

        [MessageHandlerEx]
        void DlgItemShowSelectionColor(UInt64 hDialog, string itemName, bool bShow)
        {
            UIModel_Extensions.ShowSelectionColor(DialogManager.Instance[hDialog], itemName, bShow);
        }

        // Selector button for UI only, but table use this api for same functionality.
        [MessageHandlerEx]
        void DlgItemSelectButtonSetRequiredState(UInt64 hDialog, string itemName, int nRequireState)
        {
            UIModel_Extensions.SelectButtonSetRequiredState(DialogManager.Instance[hDialog], itemName, nRequireState);
        }

        [MessageHandlerEx]
        void DlgItemTableSetRequiredState(UInt64 hDialog, string itemName, int state)
        {
            UIModel_Extensions.TableSetRequiredState(DialogManager.Instance[hDialog], itemName, state);
        }

        [MessageHandlerEx]
        void DlgItemSetParameterName(UInt64 hDialog, string itemName, string paramName)
        {
            UIModel_Extensions.RVECSetParameterName(DialogManager.Instance[hDialog], itemName, paramName);
        }

        [MessageHandlerEx]
        void DlgItemGetParameterName(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            replies._WriteString(UIModel_Extensions.RVECGetParameterName(DialogManager.Instance[hDialog], itemName));
        }

        [MessageHandlerEx]
        void DlgItemSetToleranceValueChanged(UInt64 hDialog, string itemName)
        {
            UIModel_Extensions.RVECSetToleranceValueChanged(DialogManager.Instance[hDialog], itemName);
        }

        [MessageHandlerEx]
        void ActiveRVECSetSelectionLocked(UInt64 hDialog, bool bLocked)
        {
            UIModel_Extensions.ActiveEditorSetSelectionLocked(DialogManager.Instance[hDialog], bLocked);
        }

        [MessageHandlerEx]
        void DlgItemGetActiveRVECUITypeName(UInt64 hDialog, BinaryWriter replies)
        {
            replies._WriteString(UIModel_Extensions.ActiveRVECUITypeName(DialogManager.Instance[hDialog]));
        }

        [MessageHandlerEx]
        void DlgItemGetRVECRange(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            UIMRvecRange retRange = UIModel_Extensions.RVECGetRange(DialogManager.Instance[hDialog], itemName);

            // The reply starts with a presence flag. When it is true, lower bound, lower-inclusive
            // flag, upper bound and upper-inclusive flag follow in that order; when it is false,
            // nothing else is written.
            if (retRange != null)
            {
                replies._Write(true);
                replies._Write(retRange.LowerRange);
                replies._Write(retRange.LowerInclude);
                replies._Write(retRange.UpperRange);
                replies._Write(retRange.UpperInclude);
            }
            else
            {
                replies._Write(false);
            }
        }

        [MessageHandlerEx]
        void Resize(UInt64 hUI, UInt32 cx, UInt32 cy)
        {
            // hUI is a window handle. GetPropertyPanel returns the root Control of the WPF window
            // behind it, or null for zero or a handle with no WPF source.
            Control panel = GetPropertyPanel(hUI);
            if (panel != null)
            {
                IAutoResizablePanel resizable = panel as IAutoResizablePanel;
                // Host sizes are ignored while the panel is auto-resizing itself, and panels that
                // are not IAutoResizablePanel are ignored too.
                if (resizable != null && resizable.IsAutoResizing == false)
                {
                    Size uiSize = InterOper.GDISizeToWPFSize(cx, cy);
                    panel.Width = uiSize.Width;
                    // The width always comes from the host. The height is set when the panel
                    // already has a fixed height, or when its rendered height differs from the
                    // host's, which switches an auto-sized panel to a fixed height. In both cases
                    // the new height is two units larger than the converted height.
                    if (Double.IsNaN(panel.Height) == false || panel.ActualHeight != uiSize.Height)
                    {
                        panel.Height = uiSize.Height + 2;
                    }

                    // While the panel is handling an oversize, the host's resize also sets
                    // AutoResizeAfterOversize.
                    if (resizable.IsHandlingOversize)
                    {
                        resizable.AutoResizeAfterOversize = true;
                    }
                }
            }
        }

        [MessageHandlerEx]
        void AutoSize(UInt64 hUI)
        {
            Control panel = GetPropertyPanel(hUI);
            if (panel != null)
            {
                // A NaN height lets WPF size the panel's height to its content again after a fixed
                // height was set.
                panel.Height = Double.NaN;
            }
        }

        [MessageHandlerEx]
        void CmdApplied(UInt64 hDialog)
        {
            // If dialog is created via API, did not put into DialogManager
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel != null)
            {
                // On apply, the last used preset, the document session preset and the persisted UI
                // states are saved, in that order.
                uiPanel.SaveLastUsedPreset();
                uiPanel.SaveDocSessionPreset();
                (new AdPersistUIStates()).Persist(uiPanel);
                
                // For self activated built-in preset
                if (ADPUtility.GetADPEnabled())
                {
                    // ADP reporting covers two things: a selected built-in preset that has an ADP
                    // name, sent with the set's dirty state, and, when the set has built-in
                    // presets, whether they are shown.
                    AdCmdPresetSet presetSet = AdPresetsManager.Instance.Presets.Find(uiPanel.DialogName);
                    if (presetSet != null)
                    {
                        AdCmdPreset selectedPreset = presetSet.SelectedPreset;
                        if (selectedPreset != null && selectedPreset.IsBuiltIn && !String.IsNullOrEmpty(selectedPreset.ADPName))
                        {
                            ADPUtil.PP_Preset_ActivatedBuiltInPresets(CmdPanel.FindByItem(uiPanel), selectedPreset.ADPName, presetSet.Dirty);
                        }
                        if (presetSet.HasBuiltInPresets)
                        {
                            ADPUtil.PP_Preset_ShowBuiltInPresets(CmdPanel.FindByItem(uiPanel), presetSet.ShowBuiltInPresets);
                        }
                    }
                }
            }
        }

        [MessageHandlerEx]
        void ApplyCurrentPreset(UInt64 hDialog)
        {
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel != null)
            {
                uiPanel.ApplyCurrentPreset();
            }
        }

        [MessageHandlerEx]
        void ApplyPreset(UInt64 hDialog, string presetId, string presetName, bool bForce)
        {
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel != null)
            {
                uiPanel.ApplyPreset(presetId, presetName, bForce);
            }
        }

        [MessageHandlerEx]
        void ApplyDefaultPreset(UInt64 hDialog, bool bForce)
        {
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel != null)
            {
                uiPanel.ApplyDefaultPreset(bForce);
            }
        }

        [MessageHandlerEx]
        void SetPresetDirtyIgnored(UInt64 hDialog, bool bValue)
        {
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel != null)
            {
                uiPanel.SetPresetDirtyIgnored(bValue);
            }
        }

        [MessageHandlerEx]
        void GetPresetDirtyIgnored(UInt64 hDialog, BinaryWriter replies)
        {
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            bool isDirtyIgnored = false;
            if (uiPanel != null)
            {
                isDirtyIgnored = uiPanel.GetPresetDirtyIgnored();
            }
            replies.Write(isDirtyIgnored);
        }

        [MessageHandlerEx]
        void SetupControlPadding(UInt64 hDialog, uint left, uint top, uint right, uint bottom)
        {
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel != null)
            {
                UIMPresetUserControl ctrl = uiPanel.UI as UIMPresetUserControl;
                if (ctrl != null)
                {
                    // Padding is added on top of the current height, so the content area keeps its
                    // size. For example, a 30-unit control with top 4 and bottom 4 becomes 38.
                    ctrl.Padding = new Thickness(left, top, right, bottom);
                    ctrl.Height += top + bottom;
                }
            }
        }

        [MessageHandlerEx]
        void SetupControlWidth(UInt64 hDialog, int width)
        {
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel != null)
            {
                UIMPresetUserControl ctrl = uiPanel.UI as UIMPresetUserControl;
                if (ctrl != null)
                {
                    // Only the width of the converted size is used; the zero height passed to the
                    // conversion does not affect it.
                    var size = InterOper.GDISizeToWPFSize((uint)width, 0);
                    ctrl.Width = size.Width;
                }
            }
        }

        [MessageHandlerEx]
        void SetupControlBgColor(UInt64 hDialog, UInt32 color)
        {
            UIMCmdPanel uiPanel = DialogManager.Instance[hDialog];
            if (uiPanel != null)
            {
                UIMPresetUserControl ctrl = uiPanel.UI as UIMPresetUserControl;
                if (ctrl != null)
                {
                    // The color is read in 0x00BBGGRR layout: the low byte is red, the next is
                    // green, the next is blue, and the top byte is dropped. So 0x00FF8040 gives
                    // red 0x40, green 0x80 and blue 0xFF.
                    var wpfColor = Color.FromRgb((byte)(color & 0xFF),
                        (byte)((color >> 8) & 0xFF),
                        (byte)((color >> 16) & 0xFF));

                    ctrl.Background = new SolidColorBrush(wpfColor);
                }
            }
        }

        [MessageHandlerEx]
        void GetControlIsLastUIElementFocused(UInt64 hDialog, BinaryWriter replies)
        {
            var panelData = DialogManager.Instance[hDialog];
            // False is replied unless the dialog's UI has keyboard focus within it. The focused
            // element then counts as last when focus prediction finds nothing to its right.
            if (panelData == null || panelData.UI == null || panelData.UI.IsKeyboardFocusWithin == false)
            {
                replies.Write(false);
                return;
            }

            var fe = Keyboard.FocusedElement as FrameworkElement;
            if (fe != null)
            {
                var nextFe = fe.PredictFocus(FocusNavigationDirection.Right) as FrameworkElement;
                replies.Write(nextFe == null);
            }
            else
            {
                replies.Write(false);
            }
        }

        [MessageHandlerEx]
        void GetControlIsFirstUIElementFocused(UInt64 hDialog, BinaryWriter replies)
        {
            var panelData = DialogManager.Instance[hDialog];
            if (panelData == null || panelData.UI == null || panelData.UI.IsKeyboardFocusWithin == false)
            {
                replies.Write(false);
                return;
            }
            
            var fe = Keyboard.FocusedElement as FrameworkElement;
            if (fe != null)
            {
                // This mirrors the last-element check: the focused element counts as first when
                // PredictFocus finds nothing to its left.
                var prevFe = fe.PredictFocus(FocusNavigationDirection.Left) as FrameworkElement;
                replies.Write(prevFe == null);
            }
            else
            {
                replies.Write(false);
            }
        }

        [MessageHandlerEx]
        void GetIsFocused(UInt64 hDialog, BinaryWriter replies)
        {
            var panelData = DialogManager.Instance[hDialog];
            if (panelData == null || panelData.UI == null || panelData.UI.IsKeyboardFocusWithin == false)
            {
                replies.Write(false);
                return;
            }

            var fe = Keyboard.FocusedElement as FrameworkElement;
            // True only when the UI has focus within and the focused element is a
            // FrameworkElement.
            replies.Write(fe != null);
        }

        [MessageHandlerEx]
        void DlgListCtrlDeleteRow(UInt64 hDialog, string itemName, int iRow)
        {
            UIModel_Extensions.DlgListCtrlDeleteRow(DialogManager.Instance[hDialog], itemName, iRow);
        }

        [MessageHandlerEx]
        void DlgListCtrlSetItemText(UInt64 hDialog, string itemName, int iRow, int iCol, string itemValue)
        {
            UIModel_Extensions.DlgListCtrlSetItemText(DialogManager.Instance[hDialog], itemName, iRow, iCol, itemValue);
        }

        [MessageHandlerEx]
        void GetIsHUDAndFullySelected(UInt64 hudHwnd, BinaryWriter replies)
        {
            bool bFullySelected = false;
            // A handle matching the HUD window is answered by the HUD's full-selection state; any
            // other handle is answered by the floating rvec controller. The HUD flag is replied
            // first, then the selection flag.
            bool bHUD = HUDController.Instance.WindowHandle == hudHwnd ? true : false;
            if (bHUD)
            {
                bFullySelected = HUDController.Instance.IsFullySelected();
            }
            else
            {
                bFullySelected = FloatingRvecControler.Instance.IsFullySelected();
            }

            replies.Write(bHUD);
            replies.Write(bFullySelected);
        }

        [MessageHandlerEx]
        void HUDWantsInput(BinaryWriter replies)
        {
            replies.Write(HUDController.Instance.HUDWantsInput());
        }

        [MessageHandlerEx]
        void DlgItemGetHighlightNew(UInt64 hDialog, string itemName, System.IO.BinaryWriter replies)
        {
            UIMCmdPanel panel = DialogManager.Instance[hDialog];
            if (panel == null)
            {
                replies._Write(false);
                return;
            }

            // The highlight manager's visibility wins. Only when it is not Visible does a complex
            // item's own HighlightNew decide, and the reply is whether the final value is Visible.
            Visibility highlightVisibility = PanelHighlightManager.Instance.GetVisibility(panel.DialogName, itemName);

            if (highlightVisibility != Visibility.Visible)
            {
                UIMComplexItem foundComplexItem = panel.Find(itemName, true) as UIMComplexItem;
                if (foundComplexItem != null)
                {
                    highlightVisibility = foundComplexItem.HighlightNew;
                }
            }
            replies._Write(highlightVisibility == Visibility.Visible);
        }

        [MessageHandlerEx]
        void DlgItemSetHighlightNew(UInt64 hDialog, string itemName)
        {
            UIMCmdPanel panel = DialogManager.Instance[hDialog];
            if (panel == null)
            {
                return;
            }

            // Clicks are registered with PanelHighlightStates only for names that do not resolve
            // to a complex item, including names that are not found at all.
            UIMComplexItem foundComplexItem = panel.Find(itemName, true) as UIMComplexItem;
            if (foundComplexItem == null)
            {
                PanelHighlightStates.Instance.RegisterClick(panel.DialogName, itemName, true);
            }
        }

        [MessageHandlerEx]
        void DlgListCtrlGetItemText(UInt64 hDialog, string itemName, int iRow, int iCol, BinaryWriter replies)
        {
            string itemValue = UIModel_Extensions.DlgListCtrlGetItemText(DialogManager.Instance[hDialog], itemName, iRow, iCol);
            replies._WriteString(itemValue);
        }

        [MessageHandlerEx]
        void DlgListCtrlSetSelectedIndex(UInt64 hDialog, string itemName, int iRow)
        {
            UIModel_Extensions.DlgListCtrlSetActiveRow(DialogManager.Instance[hDialog], itemName, iRow);
        }

        [MessageHandlerEx]
        void DlgListCtrlSetRowExpanded(UInt64 hDialog, string itemName, int iRow, bool isExpanded)
        {
            UIModel_Extensions.DlgListCtrlSetRowExpanded(DialogManager.Instance[hDialog], itemName, iRow, isExpanded);
        }

        [MessageHandlerEx]
        void DlgListCtrlSetRowSelectedState(UInt64 hDialog, string itemName, int iRow, bool bSelected)
        {
            UIModel_Extensions.DlgListCtrlSetRowSelectedState(DialogManager.Instance[hDialog], itemName, iRow, bSelected);
        }

        [MessageHandlerEx]
        void DlgListCtrlGetRowSelectedState(UInt64 hDialog, string itemName, int iRow, BinaryWriter replies)
        {
            bool bSelected = UIModel_Extensions.DlgListCtrlGetRowSelectedState(DialogManager.Instance[hDialog], itemName, iRow);
            replies._Write(bSelected);
        }

        void _RegisterDlgListCtrlSetGroupValues()
        {
            this.RegisterHandler("DlgListCtrlSetGroupValues", DlgListCtrlSetGroupValues);
        }
        void DlgListCtrlSetGroupValues(String messageName, BinaryReader inputs, BinaryWriter replies)
        {
            // The payload is the dialog handle, item name, Int32 row index, group name, UInt32
            // value count, then that many strings. All values are read before the list view is
            // looked up.
            UInt64 hDialog = inputs.ReadUInt64();
            string sItemName = inputs._ReadString();
            Int32 nRowIdx = inputs.ReadInt32();
            string sGroupName = inputs._ReadString();
            UInt32 nCount = inputs.ReadUInt32();
            var values = new string[nCount];
            for (int i = 0; i < nCount; i++)
            {
                values[i] = inputs._ReadString();
            }
            UIMListView listView = DialogManager.Instance[hDialog].Find(sItemName, false) as UIMListView;
            // An out-of-range row or a missing list view drops the values. On success, the
            // collection view is refreshed so it re-evaluates the changed row.
            if (listView != null && listView.IsValidRowIndex(nRowIdx))
            {
                (listView.Items[nRowIdx] as UIMListViewItem).SetGroupValues(sGroupName, values);
                listView.ListCollectionView.Refresh();
            }
        }


        [MessageHandlerEx]
        void DlgListCtrlGetGroupValues(UInt64 hDialog, string itemName, string groupName, BinaryWriter replies)
        {
            List<string> values = new List<string>();
            UIMGroupListView listView = DialogManager.Instance[hDialog].Find(itemName, false) as UIMGroupListView;
            if (listView == null)
            {
                replies._Write(values);
                return;
            }
            // The first group whose id matches is used. The reply is always a list, which is empty
            // when the list view or the group is missing.
            UIMListViewGroupItem group = listView.GroupItems.Where(x => x.Id == groupName).FirstOrDefault();
            if (group == null)
            {
                replies._Write(values);
                return;
            }

            foreach (var item in group.Items)
            {
                values.Add(item.Text);
            }
            replies._Write(values);
        }

        [MessageHandlerEx]
        void DlgListCtrlGetGroupSelText(UInt64 hDialog, string itemName, string groupName, int columnIndex, BinaryWriter replies)
        {
            if (columnIndex < 0)
            {
                replies._Write(String.Empty);
                return;
            }

            UIMGroupListView listView = DialogManager.Instance[hDialog].Find(itemName, false) as UIMGroupListView;
            if (listView == null)
            {
                replies._Write(String.Empty);
                return;
            }

            UIMListViewGroupItem group = listView.GroupItems.Where(x => x.Id == groupName).FirstOrDefault();
            // columnIndex addresses the group's items: with two items, index 0 or 1 is read and
            // index 2 gives an empty string. Items that are not UIMText also give an empty string.
            if (group == null || group.Items.Count == 0 || columnIndex >= group.Items.Count)
            {
                replies._Write(String.Empty);
                return;
            }

            UIMText text = group.Items[columnIndex] as UIMText;
            if (text != null)
            {
                replies._Write(text.SelectionText);
            }
            else
            {
                replies._Write(String.Empty);
            }
        }

        [MessageHandlerEx]
        void DlgListCtrlGetSelectedIndex(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            // The active row index is cast to UInt32 before replying, so a helper result of -1
            // reaches the host as 4294967295.
            UInt32 nIdx = (UInt32)UIModel_Extensions.DlgListCtrlGetActiveRowIndex(DialogManager.Instance[hDialog], itemName);
            replies._Write(nIdx);
        }

        [MessageHandlerEx]
        void DlgListCtrlBeginEdit(UInt64 hDialog, string itemName, int iRow, int iCol)
        {
            UIModel_Extensions.DlgListCtrlBeginEdit(DialogManager.Instance[hDialog], itemName, iRow, iCol);
        }

        [MessageHandlerEx]
        void DlgListCtrlEndEdit(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            UIModel_Extensions.DlgListCtrlEndEdit(DialogManager.Instance[hDialog], itemName);
        }

        [MessageHandlerEx]
        void DlgListCtrlGetEditingCell(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            int editingRow = -1;
            int editingColumn = -1;
            // Both values start at -1 and are overwritten by the out parameters. The reply is the
            // row, then the column.
            UIModel_Extensions.DlgListCtrlGetEditingCell(DialogManager.Instance[hDialog], itemName, out editingRow, out editingColumn);

            replies.Write(editingRow);
            replies.Write(editingColumn);
        }

        [MessageHandlerEx]
        void DlgListCtrlGetRowCount(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            int rowCount = UIModel_Extensions.DlgListCtrlGetRowCount(DialogManager.Instance[hDialog], itemName);
            replies._Write(rowCount);
        }

        [MessageHandlerEx]
        void DlgListCtrlGetColumnCount(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            int count = UIModel_Extensions.DlgListCtrlGetColumnCount(DialogManager.Instance[hDialog], itemName);
            replies._Write(count);
        }

        [MessageHandlerEx]
        void DlgListCtrlDeleteAllItems(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            UIModel_Extensions.DlgListCtrlDeleteAllItems(DialogManager.Instance[hDialog], itemName);
        }

        void _RegisterDlgListCtrlInsertRow()
        {
            this.RegisterHandler("DlgListCtrlInsertRow", DlgListCtrlInsertRow);
        }
        void DlgListCtrlInsertRow(String messageName, BinaryReader inputs, BinaryWriter replies)
        {
            // The field order differs from DlgListCtrlSetGroupValues: here the value count comes
            // before the row index.
            UInt64 hDialog = inputs.ReadUInt64();
            string sItemName = inputs._ReadString();
            UInt32 nCount = inputs.ReadUInt32();
            Int32 nRowIdx = inputs.ReadInt32();
            var values = new string[nCount];
            for (int i = 0; i < nCount; i++)
            {
                values[i] = inputs._ReadString();
            }
            UIMListView listView = DialogManager.Instance[hDialog].Find(sItemName, false) as UIMListView;
            if (listView != null)
            {
                UIMCmdPanel panel = DialogManager.Instance[hDialog];
                // The insert runs inside a blocker for the list view's own InsertRow notification.
                // The view is refreshed only when InsertRow returns a row.
                using (var _ = new UIMRecursiveMessageBlocker(listView.Id, panel, EUIMNotifyCode.Item_ListView_InsertRow))
                {
                    if (listView.InsertRow(nRowIdx, ref values) != null)
                    {
                        listView.ListCollectionView.Refresh();
                    }
                }
            }
        }

        [MessageHandlerEx]
        void GetDlgListCtrlItemId(UInt64 hDialog, string itemName, int row, BinaryWriter replies)
        {
            string itemId = UIModel_Extensions.GetDlgListCtrlItemId(DialogManager.Instance[hDialog], itemName, row);
            replies._Write(itemId);
        }

        [MessageHandlerEx]
        void GetDlgListCtrlCellId(UInt64 hDialog, string itemName, int row, int col, BinaryWriter replies)
        {
            string itemId = UIModel_Extensions.GetDlgListCtrlCellId(DialogManager.Instance[hDialog], itemName, row, col);
            replies._Write(itemId);
        }

        [MessageHandlerEx]
        void GetDlgListCtrlCellItemId(UInt64 hDialog, string itemName, int row, string defItemId, BinaryWriter replies)
        {
            string itemId = UIModel_Extensions.GetDlgListCtrlCellItemId(DialogManager.Instance[hDialog], itemName, row, defItemId);
            replies._Write(itemId);
        }

        [MessageHandlerEx]
        void EnableDlgListCtrlCell(UInt64 hDialog, string itemName, int row, int column, bool bEnable, BinaryWriter replies)
        {
            UIMListView listView = DialogManager.Instance[hDialog].Find(itemName, false) as UIMListView;
            // A row or column at or beyond the end is ignored, and nothing is replied in either
            // case.
            if (row >= listView.Items.Count)
                return;

            var item = (listView.Items[row] as UIMListViewItem);
            if (column >= item.DataItems.Count)
                return;

            item.DataItems[column].IsEnabled = bEnable;
        }

        [MessageHandlerEx]
        void ShowDlgListCtrlCell(UInt64 hDialog, string itemName, int row, int column, bool bVisible, BinaryWriter replies)
        {
            UIMListView listView = DialogManager.Instance[hDialog].Find(itemName, false) as UIMListView;
            if (row >= listView.Items.Count)
                return;

            var item = (listView.Items[row] as UIMListViewItem);
            if (column >= item.DataItems.Count)
                return;

            // Uses the same bounds rule as EnableDlgListCtrlCell, but visibility goes through
            // ShowItem on the row rather than a property of the cell.
            item.ShowItem(column, bVisible);
        }

        [MessageHandlerEx]
        void SetDlgListCtrlColumnVisibility(UInt64 hDialog, string itemName, Int32 column, bool visible, BinaryWriter replies)
        {
            UIMListView listView = DialogManager.Instance[hDialog].Find(itemName, false) as UIMListView;
            if (listView == null)
                return;

            listView.SetColumnVisibility(column, visible);
        }

        [MessageHandlerEx]
        void GetDlgListCtrlColumnVisibility(UInt64 hDialog, string itemName, Int32 column, BinaryWriter replies)
        {
            UIMListView listView = DialogManager.Instance[hDialog].Find(itemName, false) as UIMListView;
            if (listView == null)
            {
                replies._Write(false);
                return;
            }

            replies._Write(listView.IsColumnVisible(column));
        }

        [MessageHandlerEx]
        void RemoveDlgListCtrlGroup(UInt64 hDialog, string itemName, string groupName)
        {
            UIMGroupListView listView = DialogManager.Instance[hDialog].Find(itemName, false) as UIMGroupListView;
            if (listView == null)
                return;

            listView.RemoveGroup(groupName);
        }

        [MessageHandlerEx]
        void DlgClearAllExpanders(UInt64 hDialog)
        {
            var panel = DialogManager.Instance[hDialog];
            if (panel == null)
                return;

            // Non-expander items are copied in their current order, the collection is cleared, and
            // they are added back, so only the expanders disappear. For example, [A, Exp1, B,
            // Exp2] becomes [A, B].
            var items = new List<UIMItem>(panel.Items.Where(x => !(x is UIMExpander)));
            panel.Items.Clear();
            foreach (var item in items)
                panel.Items.Add(item);
        }

        [MessageHandlerEx]
        void DlgAddExpander(UInt64 hDialog, string expanderName, string itemName, bool bHeadless, bool bExpanded)
        {
            var panel = DialogManager.Instance[hDialog];
            if (panel == null)
                return;

            var expander = new UIMExpander();
            expander.Id = itemName;
            expander.Text = expanderName;
            // A headless expander takes the SimpleSubSectionHuge template; otherwise the expander
            // keeps its default template.
            expander.Template = bHeadless ? UITemplate.SimpleSubSectionHuge : expander.Template;
            expander.IsExpanded = bExpanded;
            panel.Items.Add(expander);
        }

        [MessageHandlerEx]
        void DlgItemCreateChild(UInt64 hDialog, string parentId, string itemClassName, string itemId, string itemLabel, string value, bool bReadonly, bool bShowColorDot, string tooltip)
        {
            UIMComplexItem item = DialogManager.Instance[hDialog].Find(parentId, false) as UIMComplexItem;
            if (item == null)
                return;

            // Only the UIMEditor and UIMLabel class names create a child; any other name adds
            // nothing. Labels always use the Label_Auto template.
            if (itemClassName == "UIMEditor")
            {
                UIMEditor editor = new UIMEditor();
                editor.Id = itemId;
                editor.Text = itemLabel;
                editor.Value = value;
                editor.ReadOnly = bReadonly;
                editor.ShowColorDot = bShowColorDot;
                editor.ColorDotToolTip = tooltip;
                item.Items.Add(editor);
            }
            else if (itemClassName == "UIMLabel")
            {
                UIMLabel label = new UIMLabel();
                label.Id = itemId;
                label.Text = itemLabel;
                label.ToolTip = tooltip;
                label.Template = UITemplate.Label_Auto;
                item.Items.Add(label);
			}
        }

        [MessageHandlerEx]
        void DlgItemAddContextMenu(UInt64 hDialog, string parentId, string menuGroupId)
        {
            UIMCmdPanel panel = DialogManager.Instance[hDialog];
            if (panel == null)
                return;

            UIMItem item = DialogManager.Instance[hDialog].Find(parentId, false);
            if (item == null)
                return;

            InvResourceRetriever converter = new InvResourceRetriever();
            // The menu group id is resolved by a new InvResourceRetriever. Nothing changes when
            // the result is not a UIMContextMenu.
            UIMContextMenu contextMenu = converter.Convert(menuGroupId, null, panel, null) as UIMContextMenu;
            if (contextMenu == null)
                return;

            item.ContextMenu = contextMenu;
        }

        [MessageHandlerEx]
        void DlgExpanderClearItems(UInt64 hDialog, string groupName)
        {
            UIMExpander expander = DialogManager.Instance[hDialog].Find(groupName, false) as UIMExpander;
            if (expander == null)
                return;

            expander.Items.Clear();
        }

        [MessageHandlerEx]
        void DlgListCtrlSetExpanded(UInt64 hDialog, string itemName, string groupName, bool Value)
        {
            UIMGroupListView listView = DialogManager.Instance[hDialog].Find(itemName, false) as UIMGroupListView;
            if (listView == null)
                return;

            // Only the first group whose id matches is changed; the loop returns right after it.
            foreach (var group in listView.GroupItems)
            {
                if (group.Id == groupName)
                {
                    group.IsExpanded = Value;
                    return;
                }
            }
        }

        [MessageHandlerEx]
        void DlgListCtrlGetExpanded(UInt64 hDialog, string itemName, string groupName, BinaryWriter replies)
        {
            bool bRet = false;
            UIMGroupListView listView = DialogManager.Instance[hDialog].Find(itemName, false) as UIMGroupListView;
            if (listView == null)
            {
                replies.Write(bRet);
                return;
            }

            // The reply is false when no group matches or the list view is missing; otherwise it
            // is the first matching group's expansion state.
            foreach (var group in listView.GroupItems)
            {
                if (group.Id == groupName)
                {
                    bRet = group.IsExpanded;
                    break;
                }
            }

            replies.Write(bRet);
        }

        [MessageHandlerEx]
        void DlgListCtrlSetCustomSorting(UInt64 hDialog, string itemName, Int32 column, bool bCustomSorting, BinaryWriter replies)
        {
            UIMListView listView = DialogManager.Instance[hDialog].Find(itemName, false) as UIMListView;
            if (listView == null)
                return;

            listView.SetCustomSorting(column, bCustomSorting);
        }
        [MessageHandlerEx]
        void DlgListCtrlGetGroups(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            List<string> values = new List<string>();
            UIMGroupListView listView = DialogManager.Instance[hDialog].Find(itemName, false) as UIMGroupListView;
            if (listView == null)
            {
                replies._Write(values);
                return;
            }
            foreach (var group in listView.GroupItems)
            {
                values.Add(group.Id);
            }
            replies._Write(values);
        }
        [MessageHandlerEx]
        void DlgListCtrlGetSelectedGroup(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            string retVal = string.Empty;
            UIMGroupListView listView = DialogManager.Instance[hDialog].Find(itemName, false) as UIMGroupListView;
            if (listView == null)
            {
                replies._Write(retVal);
                return;
            }
            // The reply is the selected group's id, or an empty string when no group is selected
            // or the list view is missing.
            UIMListViewGroupItem group = listView.SelectedGroupItem;
            if (group != null)
            {
                retVal = group.Id;
            }
            replies._Write(retVal);
        }

        [MessageHandlerEx]
        void DlgListCtrlSetGroupUserData(UInt64 hDialog, string itemName, string groupName, UInt64 userData, BinaryWriter replies)
        {
            UIMGroupListView listView = DialogManager.Instance[hDialog].Find(itemName, false) as UIMGroupListView;
            if (listView == null)
                return;
            // List.Find returns the first matching group or null. The user data is stored on it as
            // an opaque 64-bit value, which DlgListCtrlGetGroupUserData returns, or 0 when the
            // group is missing.
            UIMListViewGroupItem group = listView.GroupItems.Find(g => g.Id == groupName);
            if (group == null)
                return;

            group.UserData = userData;
        }

        [MessageHandlerEx]
        void DlgListCtrlGetGroupUserData(UInt64 hDialog, string itemName, string groupName, BinaryWriter replies)
        {
            UIMGroupListView listView = DialogManager.Instance[hDialog].Find(itemName, false) as UIMGroupListView;
            if (listView == null)
            {
                replies._Write((UInt64)0);
                return;
            }
            UIMListViewGroupItem group = listView.GroupItems.Find(g => g.Id == groupName);
            if (group == null)
            {
                replies._Write((UInt64)0);
                return;
            }

            replies._Write(group.UserData);
        }


        void _RegisterDlgListCtrlEnableSorting()
        {
            this.RegisterHandler("DlgListCtrlEnableSorting", DlgListCtrlEnableSorting);
        }

        void DlgListCtrlEnableSorting(String messageName, BinaryReader inputs, BinaryWriter replies)
        {
            UInt64 hDialog = inputs.ReadUInt64();
            string sItemName = inputs._ReadString();
            // The payload is the dialog handle, item name, UInt32 count, then that many pairs of
            // an Int32 column and a Boolean ascending flag. Descriptors keep the order in which
            // they arrived.
            UInt32 nCount = inputs.ReadUInt32();
            var descs = new List<UIMListViewColumnDefinition.SortDesc>();
            for (int i = 0; i < nCount; i++)
            {
                Int32 column = inputs.ReadInt32();
                bool bAsc = inputs.ReadBoolean();
                descs.Add(new UIMListViewColumnDefinition.SortDesc(column,
                    bAsc ? UIMListViewColumnDefinition.SortDesc.EOrder.Ascending : UIMListViewColumnDefinition.SortDesc.EOrder.Descending));
            }
            UIMListView listView = DialogManager.Instance[hDialog].Find(sItemName, false) as UIMListView;
            if (listView == null)
                return;

            listView.EnableSorting(descs);
        }

        [MessageHandlerEx]
        void DlgListCtrlClearSorting(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            UIMListView listView = DialogManager.Instance[hDialog].Find(itemName, false) as UIMListView;
            if (listView == null)
                return;

            listView.ClearSorting();
        }

        [MessageHandlerEx]
        void DlgListCtrlIsSorting(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            UIMListView listView = DialogManager.Instance[hDialog].Find(itemName, false) as UIMListView;
            if (listView == null)
            {
                replies.Write(0);
                return;
            }

            // The reply has the same shape as the EnableSorting payload after the item name: an
            // Int32 count, then a column and ascending flag for each descriptor. A missing list
            // view gives a count of zero.
            replies.Write(listView.ColumnDefinition.CurrentSortDescs.Count);

            foreach (UIMListViewColumnDefinition.SortDesc sortDesc in listView.ColumnDefinition.CurrentSortDescs)
            {
                replies.Write(sortDesc.Column);
                replies.Write(sortDesc.Order == UIMListViewColumnDefinition.SortDesc.EOrder.Ascending);
            }
        }

        [MessageHandlerEx]
        void DlgListCtrlGetCurrentView(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            UIMListView listView = DialogManager.Instance[hDialog].Find(itemName, false) as UIMListView;
            List<int> rowIndexes = new List<int>();
            if (listView != null)
            {
                // Walks the view in its sorted or filtered order and maps each row back to its
                // index in Items. With Items [A, B, C] shown in reverse order, the reply is [2, 1,
                // 0].
                foreach (var item in listView.ListCollectionView)
                {
                    UIMListViewItem thisItem = item as UIMListViewItem;
                    if (thisItem != null)
                    {
                        int currentIndex = listView.Items.IndexOf(thisItem);
                        rowIndexes.Add(currentIndex);
                    }
                }
            }

            replies._Write(rowIndexes);
        }

        [MessageHandlerEx]
        void OpenDlgExpander(UInt64 hDialog, string itemName, bool bOpen)
        {
            UIModel_Extensions.OpenExpander(DialogManager.Instance[hDialog], itemName, bOpen);
        }

        [MessageHandlerEx]
        void IsDlgExpanderOpened(UInt64 hDialog, string itemName, BinaryWriter replies)
        {
            replies.Write(UIModel_Extensions.IsExpanderOpened(DialogManager.Instance[hDialog], itemName));
        }
        #endregion

        #region Command Control
        [MessageHandlerEx]
        void GetCommandControlState(ulong hDialog, int cmdCtrlEnum, BinaryWriter replies)
        {
            // The host's integer is cast to UIMCommandControlEnum, and the resulting state enum is
            // replied as an Int32.
            UIMCommandControlStateEnum retCtrlState = UIModel_Extensions.GetCommandControlState(DialogManager.Instance[hDialog], (UIMCommandControlEnum)cmdCtrlEnum);
            replies.Write((int)retCtrlState);
        }

        [MessageHandlerEx]
        void CommandControl_EmulateClick(ulong hDialog, int cmdCtrlEnum)
        {
            UIModel_Extensions.CommandControl_EmulateClick(DialogManager.Instance[hDialog], (UIMCommandControlEnum)cmdCtrlEnum);
        }

        [MessageHandlerEx]
        void SceneDocClosed(ulong hDoc)
        {
            // Releases the document session presets tied to this document handle, the counterpart
            // of InitDocSessionPresets in CreateDialog.
            UIModel_Extensions.CleanUpDocSessionPresets(hDoc);
        }

        [MessageHandlerEx]
        void PresetControlIsKeydownHandled(UInt64 hDialog, BinaryWriter replies)
        {
            var panelData = DialogManager.Instance[hDialog];
            // False is replied unless the dialog's UI is a preset control and the keyboard monitor
            // has recorded a result. The begin and end handlers below start and stop that
            // recording.
            if (panelData == null || panelData.UI == null || (panelData.UI is UIMPresetUserControl) == false || UIKeyboardEventMonitor.Current.KeyboardEventHandled.HasValue == false)
            {
                replies.Write(false);
                return;
            }

            replies.Write(UIKeyboardEventMonitor.Current.KeyboardEventHandled.Value);
        }

        [MessageHandlerEx]
        void PresetControlBeginMonitoringKeydownHandled(UInt64 hDialog)
        {
            var panelData = DialogManager.Instance[hDialog];
            if (panelData == null || panelData.UI == null || (panelData.UI is UIMPresetUserControl) == false)
            {
                return;
            }

            // KeyDown monitoring starts only for a preset control; other UI types return without
            // touching the monitor.
            UIKeyboardEventMonitor.Current.BeginMonitoringKeyboardEvent(UIElement.KeyDownEvent);
        }

        [MessageHandlerEx]
        void PresetControlEndMonitoringKeydownHandled(UInt64 hDialog)
        {
            var panelData = DialogManager.Instance[hDialog];
            if (panelData == null || panelData.UI == null || (panelData.UI is UIMPresetUserControl) == false)
            {
                return;
            }

            UIKeyboardEventMonitor.Current.EndMonitoringKeyboardEvent();
        }
        #endregion
        #region Static Methods

        Control GetPropertyPanel(ulong hUI)
        {
            // Zero gives null. Otherwise HwndSource.FromHwnd returns null for a window without a
            // WPF source, and the root visual is returned only if it is a Control.
            if (hUI != 0)
            {
                HwndSource source = HwndSource.FromHwnd(new IntPtr((long)hUI));
                if (source != null)
                {
                    return source.RootVisual as Control;
                }
            }
            return null;
        }

        private HwndSource CreateStandAlonePresetControlForLegacyDialog(UIMCmdPanel panel)
        {
            var presetControl = new UIMPresetUserControl();
            // Builds a preset-only UI with the LightBlue theme. Its Uid is the panel id, its data
            // context is the panel's Preset, and it gets the focus handler that _DestroyDialog
            // later removes.
            presetControl.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = UIMThemeManager.GetThemeFileUri(UIModelColorThemeType.LightBlue) });
            presetControl.Uid               = panel.Id;
            presetControl.DataContext       = panel.Preset;
            presetControl.Visibility        = Visibility.Visible;
            presetControl.GotKeyboardFocus  += PresetControl_GotKeyboardFocus;

            // Assigning panel.UI lets the handlers that test for UIMPresetUserControl, such as
            // SetupControlPadding and the keyboard monitors, reach this control through
            // DialogManager.
            panel.UI = presetControl;

            _SetupCmdPanelFont(presetControl);

            HwndSource wpfHwnd = InterOper.CreateHostWindow(panel.DialogName);
            wpfHwnd.RootVisual      = new ThemeSupport(UIMThemeManager.Instance[UIModelColorThemeType.LightBlue], presetControl);
            wpfHwnd.SizeToContent   = System.Windows.SizeToContent.WidthAndHeight;
            // After the host window sizes to content, the measured height is rounded and fixed.
            // Later padding from SetupControlPadding then adds to a concrete number rather than to
            // the default NaN.
            presetControl.Height    = Math.Round(presetControl.ActualHeight);
            
            return wpfHwnd;
        }

        private void PresetControl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UIMPresetUserControl ctrl = sender as UIMPresetUserControl;
            if (ctrl == null)
            {
                return;
            }

            // Give tab key chance to control keyboard focus
            if (e.OldFocus != null)
            {
                return;
            }

            // Focus arriving with no previous focused element is moved to the first focusable
            // element inside the control.
            ctrl.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }
        #endregion

        #region Construction
        /// <summary>
        /// The property is static and settable from outside; nothing in this class assigns it.
        /// </summary>
        public static InvDialogCommTerm Current
        {
            get;
            set;
        }

        public InvDialogCommTerm(IMessageChannel outputMessageChannel)
            : base(outputMessageChannel)
        {
            // Register runs first, then the name-based registrations for the messages whose
            // payloads these methods parse by hand.
            Register();
            _RegisterDlgItemSetContextMenu();
            _RegisterCreateDialog();
            _RegisterContextMenu();
            _RegisterDlgListCtrlInsertRow();
            _RegisterDlgListCtrlSetGroupValues();
            _RegisterDlgListCtrlEnableSorting();
        }
        #endregion

        #region Notifications To Host
        public void ButtonClicked(UInt64 hDialog, string itemName)
        {
            _SendMessage("ButtonClicked", new object[] { hDialog, itemName });
        }

        public void EditChanged(UInt64 hDialog, string itemName, string newText)
        {
            _SendMessage("EditChanged", new object[] { hDialog, itemName, newText });
        }

        public void DrivenValueChanged(UInt64 hDialog, string itemName, string newText)
        {
            // Driven value changes go through ExecuteCommand with the command id
            // RVECChangeDrivenDimension and one string parameter.
            ExecuteCommand(hDialog, itemName, "RVECChangeDrivenDimension", 1, newText);
        }

        public void SelectionChanged(UInt64 hDialog, string itemName, int nSel)
        {
            _SendMessage("SelectionChanged", new object[] { hDialog, itemName, nSel });
        }

        public void SelectionCleared(UInt64 hDialog, string itemName)
        {
            // Commands without a string argument pass a count of 0 and an empty string, the
            // convention the ExecuteCommand calls here follow.
            ExecuteCommand(hDialog, itemName, "ClearSelections", 0, "");
        }

        public void SelectButtonActivateFilter(UInt64 hDialog, string itemName, string filter)
        {
            ExecuteCommand(hDialog, itemName, "ActivateFilter", 1, filter);
        }

        public void SelectButtonGetColor(UInt64 hDialog, UIMSelectButton selectButton, UIMNotifyEventOutput<uint> selectColor)
        {
            if (selectButton == null || selectColor == null)
            {
                return;
            }

            // The output must be a parameter output: its Parameter is sent as the single string
            // argument, and the host's UInt32 reply becomes the color.
            var colorOutput = (UIMNotifyEventParameterOutput<uint, string>)selectColor;
            BinaryReader reply = _SendMessage("ExecuteCommand", new object[] { hDialog, selectButton.Id, "SelectButtonGetColor", 1, colorOutput.Parameter });
            colorOutput.Value = reply.ReadUInt32();
        }

        public void ContextMenu(UInt64 hDialog, string itemName)
        {
            _SendMessage("ContextMenu", new object[] { hDialog, itemName });
        }

        public void ContextMenuItemClick(UInt64 hDialog, string itemName, string menuItemId, string menuItemProperties)
        {
            // Null item names and properties are sent as empty strings.
            _SendMessage("ContextMenuItemClick", new object[] { hDialog, itemName ?? "", menuItemId, menuItemProperties ?? "" });
        }

        public void ContextMenuOpenClose(UInt64 hDialog, string itemName, bool bIsOpen)
        {
            _SendMessage("ContextMenuOpenClose", new object[] { hDialog, itemName ?? "", bIsOpen });
        }

        public void ContextMenuItemClickEx(UInt64 hNativeHandle, string menuItemId)
        {
            _SendMessage("ContextMenuItemClickEx", new object[] { hNativeHandle, menuItemId });
        }

        public void ContextMenuOpenCloseEx(UInt64 hNativeHandle, bool bIsOpen)
        {
            _SendMessage("ContextMenuOpenCloseEx", new object[] { hNativeHandle, bIsOpen });
        }

        public void GotFocus(UInt64 hDialog, string itemName)
        {
            _SendMessage("GotFocus", new object[] { hDialog, itemName });
        }

        public void IsActiveChanged(UInt64 hDialog, string itemName, bool bIsActive)
        {
            _SendMessage("IsActiveChanged", new object[] { hDialog, itemName, bIsActive });
        }

        public void RVECRequestParameters(UInt64 hDialog, UIMRvec rvec)
        {
            if (rvec == null)
            {
                return;
            }

            // The host replies with an array of strings, which replaces the rvec's parameter list.
            ICollection<object> parameters = ExecuteCommand(hDialog, rvec.Id, "RVECParameters", 0, "")._ReadArray(typeof(string));
            rvec.Parameters = parameters.Select(x => (string)x).ToList();
        }

        public void RVECRequestFullValue(UInt64 hDialog, UIMRvec rvec, UIMNotifyEventOutput<string> fullValue)
        {
            if (rvec == null || fullValue == null)
            {
                return;
            }

            BinaryReader reply = ExecuteCommand(hDialog, rvec.Id, "RVECFullValue", 0, "");
            fullValue.Value = reply._ReadString();
        }

        public void RVECRequestToleranceValue(UInt64 hDialog, UIMRvec rvec)
        {
            if (rvec == null)
            {
                return;
            }

            ICollection<object> toleranceValues = ExecuteCommand(hDialog, rvec.Id, "RVECToleranceValue", 0, "")._ReadArray(typeof(string));
            rvec.ToleranceValues = toleranceValues.Select(x => (string)x).ToList();
        }

        public void LoadRVECToleranceValue(UInt64 hDialog, UIMRvec rvec)
        {
            if (rvec == null)
            {
                return;
            }

            // Each tolerance value is followed by a semicolon, and the count goes in nParam. So
            // ["0.1", "-0.1"] is sent as "0.1;-0.1;" with 2, and an empty list is sent as "" with
            // 0.
            string joinedValues = "";
            foreach (string toleranceValue in rvec.ToleranceValues)
            {
                joinedValues += toleranceValue + ";";
            }
            ExecuteCommand(hDialog, rvec.Id, "LoadRVECToleranceValue", rvec.ToleranceValues.Count, joinedValues);
        }

        public void IsRVECValueToleranced(UInt64 hDialog, UIMRvec rvec, UIMNotifyEventOutput<bool> isToleranced)
        {
            if (rvec == null || isToleranced == null)
            {
                return;
            }

            BinaryReader reply = ExecuteCommand(hDialog, rvec.Id, "IsRVECValueToleranced", 0, string.Empty);
            isToleranced.Value = reply.ReadBoolean();
        }

        public void SetRVECIsToleranced(UInt64 hDialog, UIMRvec rvec, bool toleranced)
        {
            if (rvec == null)
            {
                return;
            }

            // The flag travels as the text bool.ToString() produces, True or False.
            ExecuteCommand(hDialog, rvec.Id, "SetIsRVECValueToleranced", 1, toleranced.ToString());
        }

        public void SetRvecNotDriven(UInt64 hDialog, UIMRvec rvec)
        {
            if (rvec == null)
            {
                return;
            }

            ExecuteCommand(hDialog, rvec.Id, "RvecNotDriven", 0, string.Empty);
        }

        public void RvecGetFormattedText(UInt64 hDialog, UIMRvec rvec, UIMNotifyEventOutput<string> formattedText)
        {
            if (rvec == null || formattedText == null)
            {
                return;
            }

            var textOutput = (UIMNotifyEventParameterOutput<string, string>)formattedText;
            BinaryReader reply = ExecuteCommand(hDialog, rvec.Id, "RvecGetFormattedText", 1, textOutput.Parameter);
            textOutput.Value = reply._ReadString();
        }

        public void RvecGetEvaluatedResult(UInt64 hDialog, UIMRvec rvec, UIMNotifyEventOutput<double?> evaluatedResult)
        {
            BinaryReader reply = ExecuteCommand(hDialog, rvec.Id, "RvecGetEvaluatedResult", 0, string.Empty);
            // The reply is a flag, followed by a double only when the flag is true. False sets the
            // result to null.
            if (reply.ReadBoolean())
            {
                evaluatedResult.Value = reply.ReadDouble();
            }
            else
            {
                evaluatedResult.Value = null;
            }
        }

        public void GetHUDPosition(UInt64 hDialog, UIMRvec rvec)
        {
            if (rvec == null)
            {
                return;
            }

            // The host replies top then left in device pixels. They are truncated to ints,
            // converted to WPF units, and passed on as Y then X, that is top then left.
            BinaryReader reply = ExecuteCommand(hDialog, rvec.Id, "GetHUDPosition", 0, string.Empty);
            double top = reply.ReadDouble();
            double left = reply.ReadDouble();
            Point position = InterOper.GDIPointToWPFPoint((int)left, (int)top);
            HUDController.Instance.SetHUDPosition(position.Y, position.X);
        }

        public void HUDActiveIndication(UInt64 hDialog, string properties)
        {
            if (properties == null)
            {
                return;
            }

            _SendMessage("HUDActiveIndication", new object[] { hDialog, properties });
        }

        /// <summary>
        /// Generic request to the host: item, command id, a parameter count and a string. Callers
        /// read any result from the returned reader.
        /// </summary>
        public BinaryReader ExecuteCommand(UInt64 hDialog, string itemName, string cmdId, int nParam, string strParam)
        {
            return _SendMessage("ExecuteCommand", new object[] { hDialog, itemName, cmdId, nParam, strParam });
        }

        public void BeginApplyingPreset(UInt64 hDialog, string presetId, string presetName)
        {
            _SendMessage("BeginApplyingPreset", new object[] { hDialog, presetId, presetName });
        }

        public void EndApplyingPreset(UInt64 hDialog)
        {
            _SendMessage("EndApplyingPreset", new object[] { hDialog });
        }

        public void ActivateContext(UInt64 hDialog, string activatorId, ref bool activationRet)
        {
            BinaryReader reply = _SendMessage("ActivateContext", new object[] { hDialog, activatorId });
            // The host's boolean answer is copied into activationRet; Control_NotifyEvent uses it
            // to set CanSwitchActiveItem.
            activationRet = reply.ReadBoolean();
        }

        public void PreviewContextNameChange(UInt64 hDialog, string activatorId, UIMNotifyEventOutput<string> name)
        {
            if (name == null)
            {
                return;
            }

            // The proposed name is sent and replaced by the string the host replies.
            BinaryReader reply = _SendMessage("PreviewContextNameChange", new object[] { hDialog, activatorId, name.Value });
            name.Value = reply._ReadString();
        }

        public void MouseLeftButtonDown(UInt64 hDialog, string itemName)
        {
            _SendMessage("MouseLeftButtonDown", new object[] { hDialog, itemName });
        }

        public void PanelAutoResize(UInt64 hDialog)
        {
            // Sent under the message name SizeChanged, not PanelAutoResize.
            _SendMessage("SizeChanged", new object[] { hDialog });
        }

        public void BeginPresetNameEditing(UInt64 hDialog)
        {
            DialogMapItem item = DialogManager.Instance.Find(hDialog);
            if (item == null)
            {
                return;
            }

            UIMCmdPanel uiPanel = item.Panel;
            if (uiPanel == null)
            {
                return;
            }

            AdCmdPresetSet presetSet = AdPresetsManager.Instance.Presets.Find(uiPanel.DialogName);
            if (presetSet == null)
            {
                return;
            }

            // Returns early when the dialog, its panel or its preset set is missing. Otherwise the
            // host is told whether a new preset is being added.
            bool bAdding = presetSet.OperationState == AdCmdPresetSet.EOperationState.Adding;
            _SendMessage("BeginPresetNameEditing", new object[] { hDialog, bAdding });
        }

        public void BeginPresetSaving(UInt64 hDialog)
        {
            _SendMessage("BeginPresetSaving", new object[] { hDialog });
        }

        public void EndPresetSaving(UInt64 hDialog)
        {
            _SendMessage("EndPresetSaving", new object[] { hDialog });
        }

        public void EndPresetNameEditing(UInt64 hDialog)
        {
            _SendMessage("EndPresetNameEditing", new object[] { hDialog });
        }

        public void HandleOversizedHeight(UInt64 hDialog)
        {
            _SendMessage("HandleOversizedHeight", new object[] { hDialog });
        }

        public void UpdatePanelHighlight(UInt64 hDialog)
        {
            _SendMessage("UpdatePanelHighlight", new object[] { hDialog });
        }

        public void EnterKeyDown(UInt64 hDialog, string itemName)
        {
            _SendMessage("EnterKeyDown", new object[] { hDialog, itemName });
        }

        public void ItemStateChanged(UInt64 hDialog, string itemName)
        {
            _SendMessage("ItemStateChanged", new object[] { hDialog, itemName });
        }

        public void ItemPreDelete(UInt64 hDialog, string itemName)
        {
            _SendMessage("ItemPreDelete", new object[] { hDialog, itemName });
        }

        public void ItemUpdateUI(UInt64 hDialog, string itemName)
        {
            _SendMessage("ItemUpdateUI", new object[] { hDialog, itemName });
        }

        public void ToolbarShown(UInt64 hToolbar)
        {
            _SendMessage("ToolbarShown", new object[] { hToolbar });
        }

        public void ToolbarHidden(UInt64 hToolbar)
        {
            _SendMessage("ToolbarHidden", new object[] { hToolbar });
        }

        public void ToolbarDrag(UInt64 hToolbar, int message)
        {
            _SendMessage("ToolbarDrag", new object[] { hToolbar, message });
        }

        public void PreCommitByEnter(UInt64 hDialog)
        {
            _SendMessage("PreCommitByEnter", new object[] { hDialog });
        }

        public void PreCancelByESC(UInt64 hDialog)
        {
            _SendMessage("PreCancelByESC", new object[] { hDialog });
        }

        public void EditingFinished(UInt64 hDialog, string itemId, string currentValue, UIMNotifyEventOutput<string> validatedName)
        {
            BinaryReader reply = _SendMessage("ExecuteCommand", new object[] { hDialog, itemId, "EditorEditingFinished", 1, currentValue });
            // When the host writes no string, reading it throws EndOfStreamException, which is
            // turned into a null validated name.
            try
            {
                validatedName.Value = reply._ReadString();
            }
            catch (EndOfStreamException)
            {
                validatedName.Value = null;
            }
        }

        public void ValidatePresets(UInt64 hDialog, UIMCmdPanel uiPanel, UIMNotifyEventOutput<List<UIMValidationOutputArg>> presetsValidationReport)
        {
            AdCmdPresetSet presetSet = AdPresetsManager.Instance.Presets.Find(uiPanel.DialogName);
            if (presetSet == null)
            {
                return;
            }

            // Sends one ValidatePreset message per preset in the set. The reply is read only when
            // a report is wanted, and the report list is created on the first result.
            foreach (AdCmdPreset preset in presetSet.Items)
            {
                Dictionary<string, string> presetValues = presetSet.GetPresetForValidation(preset);
                BinaryReader reply = _SendMessage("ValidatePreset", new object[] { hDialog, preset.Name, preset.PresetId, presetValues });
                if (presetsValidationReport != null)
                {
                    bool bValid = reply.ReadBoolean();
                    string message = reply._ReadString();
                    if (presetsValidationReport.Value == null)
                    {
                        presetsValidationReport.Value = new List<UIMValidationOutputArg>();
                    }
                    presetsValidationReport.Value.Add(new UIMValidationOutputArg(preset.Name, preset.PresetId, bValid, message));
                }
            }
        }

        public void SuggestPresetName(UInt64 hDialog, UIMCmdPanel uiPanel, UIMNotifyEventOutput<string> presetName)
        {
            AdCmdPresetSet presetSet = AdPresetsManager.Instance.Presets.Find(uiPanel.DialogName);
            if (presetSet == null)
            {
                return;
            }

            string defaultName = presetSet.PresetDefaultName;
            // The set's default name goes out and the host's suggestion comes back. The reply is
            // read only when an output was passed.
            BinaryReader reply = _SendMessage("SuggestPresetName", new object[] { hDialog, defaultName });
            if (presetName != null)
            {
                presetName.Value = reply._ReadString();
            }
        }

        public void ValidateCurrentPreset(UInt64 hDialog, UIMCmdPanel uiPanel, UIMNotifyEventOutput<UIMValidationOutputArg> presetsValidationReport)
        {
            AdCmdPresetSet presetSet = AdPresetsManager.Instance.Presets.Find(uiPanel.DialogName);
            if (presetSet == null)
            {
                return;
            }

            // Only the selected preset is validated; a null preset at the selected index sends
            // nothing.
            AdCmdPreset preset = presetSet[presetSet.SelectedPresetIndex];
            if (preset == null)
            {
                return;
            }

            Dictionary<string, string> presetValues = presetSet.GetPresetForValidation(preset);
            BinaryReader reply = _SendMessage("ValidatePreset", new object[] { hDialog, preset.Name, preset.PresetId, presetValues });
            if (presetsValidationReport != null)
            {
                presetsValidationReport.Value = new UIMValidationOutputArg(preset.Name, preset.PresetId, reply.ReadBoolean(), reply._ReadString());
            }
        }

        public void ItemProperties(UInt64 hDialog, string itemName, string properties)
        {
            // Sent under the message name ItemPropertiesChanged.
            _SendMessage("ItemPropertiesChanged", new object[] { hDialog, itemName, properties });
        }
        #endregion

	}// end of InvDialogCommTerm class

}// end of Autodesk.Inventor.UIModel.PropertyPanel namespace
