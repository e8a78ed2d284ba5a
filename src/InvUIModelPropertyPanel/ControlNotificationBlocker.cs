/*
 * Disposable scope that disables the panel's notifier when built and re-enables it on Dispose,
 * meant for a using block.
 */
using Autodesk.UIModel;
using System;

namespace Autodesk.Inventor.UIModel.PropertyPanel
{
    class ControlNotificationBlocker : IDisposable
    {
        Action <UInt64, Object, UIMNotifyEventArgs, Boolean> Notifier { get; set; }

        public ControlNotificationBlocker(UIMCmdPanel panel)
        {          
            Notifier = panel.GetNotifier();
            Notifier.Enable(false);
        }

        public void Dispose()
        {
            Notifier.Enable(true);
            Notifier = null;
        }
    }
}
