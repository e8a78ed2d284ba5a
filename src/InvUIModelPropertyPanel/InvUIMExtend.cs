/*
 * Connects command panels to native windows and to the current dialog communication terminal.
 * InvCmdPanelHelper hands panel hook-up to InvDialogCommTerm.Current. InvCmdPanelHost places a
 * CmdPanel as the root of a native host window sized to its content, keeping one host per panel in
 * a static map. It also watches window messages so that gaining focus restores keyboard focus to
 * the panel's logically focused element. ThemeSupport wraps a child in a Grid that carries a color
 * theme. InvContextMenuCmdTarget turns context-menu notify codes into terminal calls carrying its
 * native handle.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Automation;
using Autodesk.UIModel;
using Autodesk.UIModel.Util;
using Autodesk.Inventor.IPC.Utility;

namespace Autodesk.Inventor.UIModel.PropertyPanel
{
    class InvCmdPanelHelper : ICmdPanelHelper
    {
        public void HookPanelEvents(CmdPanel panel)
        {
            // With no current terminal, the panel is left without UI and event hook-up.
            if (InvDialogCommTerm.Current == null)
                return;
            InvDialogCommTerm.Current._InitializeCmdPanelUIAndEvents(panel);
        }
    }

    class InvCmdPanelHost
    {
        private InvCmdPanelHost(CmdPanel p, string hostName)
        {
            _HostCmdPanel(p, hostName);
            _HookEvents();
        }
        public static InvCmdPanelHost HostIt(CmdPanel p, string hostName)
        {
            InvCmdPanelHost ret = null;
            // Hosting is per panel: a second call returns the existing host, and its hostName is
            // ignored.
            if (_Hosts.TryGetValue(p, out ret))
            {
                return ret;
            }
            ret = new InvCmdPanelHost(p, hostName);
            _Hosts.Add(p, ret);
            return ret;
        }
        public static void UnhostIt(CmdPanel p)
        {
            InvCmdPanelHost host = null;

            if (_Hosts.TryGetValue(p, out host))
            {
                // Teardown order: the message hook is removed and the panel detached while the
                // window still exists. Only then is the window destroyed. The map entry is dropped
                // last, so a later HostIt builds a new host.
                host._UnhookEvents();
                host._UnhostCmdPanel();
                InterOper.DestroyHostWindow(host._source);
                host._source = null;
                _Hosts.Remove(p);
            }
        }
        public HwndSource WndSource
        {
            get { return _source; }
        }

        private void _HostCmdPanel(CmdPanel p, string hostName)
        {
            // The window must exist before _HookEvents runs in the constructor, because that call
            // adds the hook to _source.
            _source = InterOper.CreateHostWindow(hostName, 0);
            _source.RootVisual = p;
            // The window follows the panel's size. Each automatic resize is then reported to the
            // panel through Hwnd_AutoResized.
            _source.SizeToContent = SizeToContent.WidthAndHeight;
            _source.AutoResized += Hwnd_AutoResized;
        }

        private void _UnhostCmdPanel()
        {
            if (_source != null)
            {
                _source.RootVisual = null;
                _source.AutoResized -= Hwnd_AutoResized;
            }
        }

        private void Hwnd_AutoResized(object sender, AutoResizedEventArgs e)
        {
            HwndSource source = sender as HwndSource;
            CmdPanel p = source.RootVisual as CmdPanel;
            p?.OnAutoResized();
        }

        private void _HookEvents()
        {
            _source.AddHook(_messageHandler);
        }

        private void _UnhookEvents()
        {
            _source.RemoveHook(_messageHandler);
        }

        private IntPtr _messageHandler(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only WM_SETFOCUS is handled, and only when a logically focused element exists. Every
            // other message, or a focus message with nothing to focus, goes on to default
            // processing.
            if (msg == WIN32_MSG_IDs.WM_SETFOCUS && _SetKeyboardFocusToLogicFocusedUIElement())
            {
                handled = true;
                return IntPtr.Zero;
            }
            handled = false;
            return IntPtr.Zero;
        }

        private bool _SetKeyboardFocusToLogicFocusedUIElement()
        {
            Visual v = _source.RootVisual;
            if (v != null)
            {
                // Reads the element that holds logical focus for the root visual, which is where
                // keyboard focus is sent back.
                IInputElement focusTarget = FocusManager.GetFocusedElement(v);
                if (focusTarget != null)
                {
                    Keyboard.Focus(focusTarget);
                    return true;
                }
            }
            return false;
        }

        static private Dictionary<CmdPanel, InvCmdPanelHost> _Hosts = new Dictionary<CmdPanel, InvCmdPanelHost>();
        private HwndSource _source;
    }

    /// <summary>
    /// A Grid that holds a single child and exposes the theme through IThemeSupport.
    /// </summary>
    class ThemeSupport : Grid, IThemeSupport
    {
        public ThemeSupport(UIMColorTheme theme, UIElement child)
        {
            this.Theme = theme;
            this.Children.Add(child);
        }

        public UIMColorTheme Theme { get; private set; }
    }

    class InvContextMenuCmdTarget : UIMCmdTarget
    {
        public InvContextMenuCmdTarget(UInt64 hNativeHandle) : base()
        {
            this.NativeHandle = hNativeHandle;
        }

        public UInt64 NativeHandle { get; private set; }

        /// <summary>
        /// Only the opened, clicked and closed codes have an effect. Every other code is ignored,
        /// and the method returns false in all cases.
        /// </summary>
        public bool fire_NotifyEvent(EUIMNotifyCode code, UIMItem item, UIMItem cmdItem = null, UIMNotifyEventOutputBase output = null)
        {
            switch (code)
            {
                case EUIMNotifyCode.UIMNotifCodeContextMenuClosed:
                    this._OnContextMenuClosed(item as UIMContextMenu);
                    break;

                case EUIMNotifyCode.UIMNotifCodeContextMenuItemClicked:
                    this._OnContextMenuItemSelected(item as UIMContextMenu, cmdItem);
                    break;

                case EUIMNotifyCode.UIMNotifCodeContextMenuOpened:
                    this._OnContextMenuOpened(item as UIMContextMenu);
                    break;
            }
            return false;
        }


        private void _OnContextMenuOpened(UIMContextMenu menu)
        {
            InvDialogCommTerm.Current.ContextMenuOpenCloseEx(this.NativeHandle, true);
        }

        private void _OnContextMenuClosed(UIMContextMenu menu)
        {
            // Detaching the target on close stops the menu from routing later notifications to
            // this object.
            if (menu != null)
                menu.CmdTarget = null;
            InvDialogCommTerm.Current.ContextMenuOpenCloseEx(this.NativeHandle, false);
        }

        private void _OnContextMenuItemSelected(UIMContextMenu menu, UIMItem cmdItem)
        {
            // A click that carries no command item is not reported to the terminal.
            if (cmdItem != null)
                InvDialogCommTerm.Current.ContextMenuItemClickEx(this.NativeHandle, cmdItem.Id);
        }
    }
}
