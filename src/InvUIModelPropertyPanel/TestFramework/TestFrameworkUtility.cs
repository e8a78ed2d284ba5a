/*
 * Test helpers that drive the panel of the "Command" category without real input. FindChildControl
 * searches the visual tree depth-first for the element whose UIMItem data context has a given Id.
 * The Fire methods branch on that element's data context. Button and selector clicks are simulated
 * by invoking the panel data's fire_NotifyEvent through reflection. Check-box, selector and RVEC
 * changes are written as PropertyObject XML and applied through the binding utility while control
 * notifications are blocked. Every helper returns without effect when the element is null or its
 * data context is not a handled type that is attached to a root.
 */
using System;
using System.Xml;
using System.Windows;
using System.Windows.Media;
using System.Windows.Automation;
using Autodesk.UIModel;
using Autodesk.UIModel.Util;
using Autodesk.UIModel.UIMBinding;
using Autodesk.Inventor.UIModel.PropertyPanel;
using System.Reflection;

namespace Autodesk.Inventor.IPC.TestFramework
{
    public class TestFrameworkUtility
    {
        public const string COMMAND_DIALOG_CATEGORY = "Command";

        public static FrameworkElement FindChildControl(DependencyObject parent, String controlId)
        {
            // controlId must not be null, because its Length is read before any search.
            if (parent == null || controlId.Length == 0)
                return null;
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                FrameworkElement frameWorkElement = child as FrameworkElement;
                if (frameWorkElement != null)
                {
                    UIMItem item = (frameWorkElement.DataContext as UIMItem);
                    // Each child is tested before its own subtree, so the first match in pre-order
                    // wins.
                    if (item != null && item.Id == controlId)
                        return child as FrameworkElement;
                }
                // The search descends into every child, including those that are not
                // FrameworkElements.
                FrameworkElement childControl = FindChildControl(child, controlId);
                if (childControl != null)
                    return childControl;
            }
            return null;
        }

        public static void FireMouseClickEvent(FrameworkElement fElement)
        {
            if (fElement == null)
                return;

            // test - add a mouse click event test so we can click buttons
            UIMButton subBtnItem = (fElement.DataContext as UIMButton);
            // GetRoot must be non-null, so only items attached to a tree are clicked.
            if (subBtnItem != null && subBtnItem.GetRoot() != null)
            {
                //fire the notify based on the item
                InvokeMethod("fire_NotifyEvent", new object[] {EUIMNotifyCode.UIMNotifCodeClick, subBtnItem, null, null});
                return;
            }
            else
            {
                UIMSelectorItem selectorItemButton = (fElement.DataContext as UIMSelectorItem);
                if (selectorItemButton != null && selectorItemButton.GetRoot() != null)
                {
                    // The owning selector is read from a non-public instance property found by
                    // name. If the property is not found, nothing is fired.
                    PropertyInfo owner = selectorItemButton.GetType().GetProperty("_Owner", BindingFlags.NonPublic | BindingFlags.Instance);

                    if (null != owner)
                    {
                        UIMSelector sel = (owner.GetValue(selectorItemButton) as UIMSelector);

                        if (sel != null)
                        {
                            // The click is fired for the selector's current SelectedItem, not for
                            // the item under fElement.
                            InvokeMethod("fire_NotifyEvent", new object[] { (EUIMNotifyCode.UIMNotifCodeClick), sel.SelectedItem, null, null });
                        }
                    }
                    return;
                }
            }
        }

        private static void InvokeMethod(string methodName, object[] parameters)
        {
            // Both reflective helpers act on the panel data of the "Command" category and do
            // nothing when it is null.
            UIMCmdPanel CmdPanelData = CmdPanel.Get(COMMAND_DIALOG_CATEGORY).CmdPanelData;
            if (CmdPanelData == null)
                return;

            // The method is found by name among public and non-public instance methods. If the
            // name is overloaded, GetMethod throws AmbiguousMatchException.
            MethodInfo method = CmdPanelData.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (null != method)
            {
                // The parameter array must match the method's signature in count and types, or
                // Invoke throws.
                method.Invoke(CmdPanelData, parameters);
            }
        }

        public static void FireNewMouseClickEvent(FrameworkElement fElement)
        {
            if (fElement == null)
                return;

            UIMCheckBox checkBoxButton = (fElement.DataContext as UIMCheckBox);


            if (checkBoxButton != null && checkBoxButton.GetRoot() != null)
            {
                // <PropertyObject Value="1" ValueSpecified="1"/>
                XmlDocument pXmlDoc = new XmlDocument();
                XmlElement docEl = pXmlDoc.CreateElement("PropertyObject");
                // Value is always written as 1, so repeated calls do not toggle the check box.
                docEl.SetAttribute("Value", "1");
                docEl.SetAttribute("ValueSpecified", "1");
                pXmlDoc.AppendChild(docEl);
                DlgItemSetProperties(checkBoxButton.Id, pXmlDoc.InnerXml);
                return;
            }
            else
            {
                UIMSelectorItem selectorItemButton = (fElement.DataContext as UIMSelectorItem);
                if (selectorItemButton != null && selectorItemButton.GetRoot() != null)
                {
                    PropertyInfo owner = selectorItemButton.GetType().GetProperty("_Owner", BindingFlags.NonPublic | BindingFlags.Instance);

                    if (null != owner)
                    {
                        UIMSelector sel = (owner.GetValue(selectorItemButton) as UIMSelector);
                        if (sel != null)
                        {
                            // <PropertyObject SelectedItemId="btn1">
                            //    <Items>
                            //          <Item Id="btn1" Value="Move" IsSeparator="0" IsVisible="1" IsEnabled="1" />
                            //          <Item Id="btn2" Value="Copy" IsSeparator="0" IsVisible="1" IsEnabled="1" />
                            //    </Items>
                            // </PropertyObject>
                            XmlDocument pXmlDoc = new XmlDocument();
                            XmlElement rootEl = pXmlDoc.CreateElement("PropertyObject");
                            // The selected id is that of the item under fElement, whereas the
                            // properties are applied to the selector itself.
                            rootEl.SetAttribute("SelectedItemId", selectorItemButton.Id);
                            pXmlDoc.AppendChild(rootEl);

                            XmlElement childEl = pXmlDoc.CreateElement("Items");
                            rootEl.AppendChild(childEl);

                            // The selector is cast to UIMComplexItem, which throws
                            // InvalidCastException if it does not derive from it.
                            foreach (UIMItem it in ((UIMComplexItem)sel).Items)
                            {
                                XmlElement itemEl = pXmlDoc.CreateElement("Item");
                                itemEl.SetAttribute("Id", it.Id);
                                itemEl.SetAttribute("Value", it.Text);
                                // Every item is re-listed with fixed flags: never a separator,
                                // always visible and enabled, whatever its current state.
                                itemEl.SetAttribute("IsSeparator", "0");
                                itemEl.SetAttribute("IsVisible", "1");
                                itemEl.SetAttribute("IsEnabled", "1");
                                childEl.AppendChild(itemEl);
                            }

                            DlgItemSetProperties(sel.Id, pXmlDoc.InnerXml);
                        }
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Updates an RVEC control with a new sub node value.
        /// </summary>
        /// <param name="fElement">Element whose data context is the RVEC.</param>
        /// <param name="triadId">Triad id of the RVEC.</param>
        /// <param name="newValue">Value to set.</param>
        /// <param name="rawValue">Raw driven value.</param>

        public static void FireRvecChangeValueEvent(FrameworkElement fElement, String triadId, String newValue, String rawValue)
        {
            if (fElement == null)
                return;

            UIMRvec rvecButton = (fElement.DataContext as UIMRvec);
            if (rvecButton != null && rvecButton.GetRoot() != null)
            {
                XmlDocument pXmlDoc = new XmlDocument();
                XmlElement docEl = pXmlDoc.CreateElement("PropertyObject");
                XmlElement subNode = pXmlDoc.CreateElement("SubNode");
                subNode.SetAttribute("Value", newValue);
                // ValueState and TriadDimension are fixed; only the value, triad id and raw driven
                // value come from the caller.
                subNode.SetAttribute("ValueState", "1");
                subNode.SetAttribute("TriadId", triadId);
                subNode.SetAttribute("TriadDimension", "0");
                subNode.SetAttribute("RawDrivenValue", rawValue);
                docEl.AppendChild(subNode);
                pXmlDoc.AppendChild(docEl);
                // The properties are applied to the control whose id is triadId, not to the RVEC's
                // own Id.
                DlgItemSetProperties(triadId, pXmlDoc.InnerXml);
                return;
            }
        }

        private static void DlgItemSetProperties(String sourceId, String properties)
        {
            UIMCmdPanel pnl;
            pnl = CmdPanel.Get(COMMAND_DIALOG_CATEGORY).CmdPanelData;
            if (pnl == null)
                return;

            // block control events
            using (new ControlNotificationBlocker(pnl))
            {
                // create bindings for all items that lack them
                // when properties changes such bindings are needed to update controls
                UIMItemBindingUtil.CreateDefaultBindings(pnl);

                // The panel must be registered in DialogManager, because the found item's CmdRes
                // is read without a null check.
                DialogMapItem dlgItem = DialogManager.Instance.Find(pnl);

                // Applies the XML to the item with sourceId, resolving resources through the
                // panel's command resources.
                UIMItemBindingUtil.BindToPropertyObject(pnl, sourceId, properties, dlgItem.CmdRes);
            }
        }
    }
}
