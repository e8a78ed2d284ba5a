/*
 * Keeps one process-wide map from a native dialog handle to its command panel, the resource
 * dictionaries found for that dialog, and an optional object that dismisses it. Creating an entry
 * subscribes to the panel's NotifyEvent. Each event is passed to the notifier registered for that
 * panel, along with the handle and whether input is enabled. DialogManager.Add creates entries and
 * Remove tears them down. Lookups go by handle through the dictionary, or by panel through a
 * linear scan.
 */
using System;
using System.Windows;
using Autodesk.UIModel;
using Autodesk.UIModel.Util;

namespace Autodesk.Inventor.UIModel.PropertyPanel
{
    class DialogMapItem
    {
        /// <summary>
        /// All four dictionaries are found from the same dialog name and resource folder, so they
        /// describe one dialog; destructor may be null.
        /// </summary>
        public DialogMapItem(UInt64 hDialog, UIMCmdPanel panel, string dialogName, string dialogResFolder, IDismissRequest destructor = null)
        {
            Handle = hDialog;
            Panel = panel;
            CmdRes = Utility.FindCmdPanelResources(dialogName, dialogResFolder);
            SelectButtonGuidancesRes = Utility.FindSelectButtonGuidancesResources(dialogName, dialogResFolder);
            SelectButtonPromptsRes = Utility.FindSelectButtonPromptsResources(dialogName, dialogResFolder);
            StringRes = Utility.FindPanelStringRes(dialogName, dialogResFolder);
            Destructor = destructor;
            // Subscribing here means the panel holds a reference to this item until Destroy
            // removes the handler.
            Panel.NotifyEvent += Control_NotifyEvent;
        }

        public void Destroy()
        {
            // The handler is removed before Panel is cleared, because removing it needs the panel.
            // Once Panel is null, Find(panel) no longer matches this item and GetPanels skips it.
            Panel.NotifyEvent -= Control_NotifyEvent;
            Panel = null;
            // Only StringRes is released; CmdRes and the select-button dictionaries stay set.
            StringRes = null;
            if (Destructor != null)
            {
                Destructor.Destruct();
                // Clearing the reference means Destruct is not called again through this item.
                Destructor = null;
            }
        }

        private void Control_NotifyEvent(object sender, UIMNotifyEventArgs e)
        {
            // The notifier is looked up on every event rather than cached, so it follows whatever
            // is registered for the panel at that moment.
            var notifier = ControlEventNotifier.GetNotifier(Panel);
            var isInputEnabled = InvControlEventNotifiers.IsEnabled(notifier);
            notifier(Handle, sender, e, isInputEnabled);
        }

        public UInt64 Handle { get; private set; }
        public UIMCmdPanel Panel   { get; private set; }
        public ResourceDictionary CmdRes { get; private set; }
        public ResourceDictionary SelectButtonGuidancesRes { get; private set; }
        public ResourceDictionary SelectButtonPromptsRes { get; private set; }
        public ResourceDictionary StringRes { get; private set; }
        public IDismissRequest Destructor { get; private set; }
    }
    class DialogManager
    {
        public static DialogManager Instance => _instance;

        /// <summary>
        /// Created during type initialization; the private constructor leaves this as the only
        /// instance.
        /// </summary>
        private static DialogManager _instance = new DialogManager();

        private System.Collections.Generic.Dictionary<UInt64, DialogMapItem> _Dialogs = new System.Collections.Generic.Dictionary<ulong, DialogMapItem>();

        private DialogManager()
        {
        }

        public DialogMapItem Add(UInt64 handle, UIMCmdPanel panel, string dialogName, string dialogResFolder, IDismissRequest destructor = null)
        {
            DialogMapItem d = new DialogMapItem(handle, panel, dialogName, dialogResFolder, destructor);
            // Dictionary.Add throws ArgumentException for a handle already present, so an old
            // entry must be removed before its handle is added again.
            _Dialogs.Add(handle, d);
            return d;
        }

        public void Remove(UInt64 handle)
        {
            DialogMapItem d = Find(handle);
            if (d != null)
            {
                d.Destroy();
            }
            // Removing an unknown handle does nothing.
            _Dialogs.Remove(handle);
        }

        public DialogMapItem Find(UInt64 handle)
        {
            DialogMapItem d = null;
            _Dialogs.TryGetValue(handle, out d);
            return d;
        }

        public DialogMapItem Find(UIMCmdPanel panel)
        {
            foreach(var kvp in _Dialogs)
            {
                // Panels are compared by reference, and the first match in enumeration order is
                // returned.
                if (kvp.Value.Panel == panel)
                    return kvp.Value;
            }
            return null;
        }

        public System.Collections.Generic.List<UIMCmdPanel> GetPanels()
        {
            System.Collections.Generic.List<UIMCmdPanel> ret = new System.Collections.Generic.List<UIMCmdPanel>();
            foreach (DialogMapItem map in _Dialogs.Values)
            {
                if (map.Panel != null) 
                    ret.Add(map.Panel);
            }
            return ret;
        }

        public System.Collections.Generic.List<UInt64> GetHandles()
        {
            // Returns a copy of the keys, so callers can call Remove while iterating over the
            // result.
            return System.Linq.Enumerable.ToList(this._Dialogs.Keys);
        }

        public UIMCmdPanel this[UInt64 handle]
        {
            get
            {
                DialogMapItem d = Find(handle);
                // Null for an unknown handle as well as for an item whose Destroy has run.
                return d?.Panel;
            }
        }
    }
}
