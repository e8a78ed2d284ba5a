/*
 * Extension methods that store a panel's event notifier delegate under the panel value key
 * INV_EVENT_NOTIFIER and read it back.
 */
using Autodesk.UIModel;
using System;

namespace Autodesk.Inventor.UIModel.PropertyPanel
{

    static class ControlEventNotifier 
    {
        public static Action<UInt64, Object, UIMNotifyEventArgs, Boolean> GetNotifier(this UIMCmdPanel panel)
        {
            Object value = panel.GetValue("INV_EVENT_NOTIFIER");
            // A panel with nothing stored gets the MFCDialog notifier; a stored value of any other
            // type makes the cast below throw.
            if (value == null)
            {
                return InvControlEventNotifiers.MFCDialog;
            }
            return ((Action<UInt64, Object, UIMNotifyEventArgs, Boolean>)value);

        }
        public static void SetNotifier(this UIMCmdPanel panel, Action<UInt64, Object, UIMNotifyEventArgs, Boolean> notifier)
       {
            panel.SetValue("INV_EVENT_NOTIFIER", notifier);
        }
    }
}
