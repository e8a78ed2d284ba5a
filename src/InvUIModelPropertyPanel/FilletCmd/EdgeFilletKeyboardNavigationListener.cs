using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autodesk.UIModel;
using Autodesk.UIModel.Util;

namespace Autodesk.Inventor.UIModel.PropertyPanel.FilletCmd
{
    // This class is responsible for handling navigation between different parts of the Edge Fillet panel
    internal class EdgeFilletKeyboardNavigationListener : UIMCmdPanel.IKeyboardNavigationListener
    {
        /// <summary>
        /// Item ids looked up in the panel model. They must match the ids used in the panel's
        /// resources.
        /// </summary>
        private const string VariableSetPlusBtnName = "VARIABLE_EDGE_SET";
        private const string VariableSetListName   = "IDC_FILLET_EDGE_LIST";
        private const string VariablePointListName = "IDC_FILLET_POINT_LIST";
        private const string SetbackVertexPlusBtnName = "SETBACK_EDGE_SET";
        private const string SetbackVertexListName    = "IDC_FILLET_VERTEX_LIST";
        private const string SetbackEdgeListName      = "IDC_FILLET_EDGE_SETBACK_LIST";
        private const string SetbackMinimalCheckboxName = "IDC_FILLET_MINIMAL_SOLUTION";

        // Make this instance singleton
        public static EdgeFilletKeyboardNavigationListener Instance { get; } = new();

        // Selects the row at the specified index in the primar list and tabs into the secondary list if primary has a set.
        // If primary does not have a set, returns false.
        // If secondary has a list row, sets active row to the first row and returns true.
        // If secondary does not have a list row, sets needsFallback = true and returns false (caller should handle fallback).
        private bool TabToRow(UIMListView primaryList, UIMListView secondaryList, int index, out bool secondaryNeedsFallback)
        {
            secondaryNeedsFallback = false;

            // Out-of-range index returns false so default Tab navigation takes over. An example is
            // Tab on the last row, where rowIndex + 1 equals Count.
            if (index < 0 || index >= primaryList.ListCollectionView.Count) {
                return false;
            }

            var primaryListItem = primaryList.ListCollectionView.GetItemAt(index) as UIMListViewItem;
            // If the row is already active nothing is done and default navigation proceeds.
            if (primaryList.ActiveItem == primaryListItem) {
                return false;
            }

            // Activation runs inside a KeyboardFocusBlocker scope, so focus is placed explicitly
            // further down.
            using (var _ = new KeyboardFocusBlocker())
                primaryList.SetActiveRow(primaryList.Items.IndexOf(primaryListItem));

            // The row's first cell must be a select button with at least one selection. A row
            // without one stays activated but Tab is not handled.
            if (primaryListItem.Items[0] is not UIMSelectButton {SelectionCount: > 0}) {
                return false;
            }

            // A hidden or empty secondary list is left to the caller through
            // secondaryNeedsFallback.
            if (secondaryList.Visibility != Visibility.Visible || secondaryList.ListCollectionView.Count == 0) {
                secondaryNeedsFallback = true;
                return false;
            }

            var secondaryListItem = secondaryList.ListCollectionView.GetItemAt(0) as UIMListViewItem;
            if (secondaryList.ActiveItem != secondaryListItem) {
                using (var _ = new KeyboardFocusBlocker())
                    secondaryList.SetActiveRow(secondaryList.Items.IndexOf(secondaryListItem));
            }

            // Set focus on the first row cell
            PanelCtrl.UpdateLayout();
            var uimListViewControl = VisualTreeHelperEx.FindElementByData<UIMListViewControl>(PanelCtrl, secondaryList);
            if (uimListViewControl != null && uimListViewControl.ItemContainerGenerator.ContainerFromIndex(0) is UIMListViewItemControl listItemControl) {
                // MoveFocus Next from the row container moves to its first focusable cell.
                listItemControl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }

            return true;
        }

        private bool TabToRowVariable(UIMListView primaryList, UIMListView secondaryList, int index) => TabToRow(primaryList, secondaryList, index, out _);

        // For setback, when the secondary list has no row, focus moves to the Apply Minimal Solution checkbox.
        private bool TabToRowSetback(UIMListView primaryList, UIMListView secondaryList, int index)
        {
            bool secondaryNeedsFallback = false;

            bool didSomething = TabToRow(primaryList, secondaryList, index, out secondaryNeedsFallback);

            // The fallback takes priority over didSomething, which is always false in that case.
            if (secondaryNeedsFallback) {
                PanelCtrl.UpdateLayout();
                // Without the checkbox, false is returned so default navigation handles Tab.
                if (PanelModel.FindItem(item => item.Id == SetbackMinimalCheckboxName) is not UIMCheckBox setbackMinimalCheckbox) {
                    return false;
                }

                var checkBoxVisual = VisualTreeHelperEx.FindElementByData<CheckBox>(PanelCtrl, setbackMinimalCheckbox);
                // True is returned even if no visual was found for the checkbox.
                checkBoxVisual?.Focus();
                return true;
            }

            return didSomething;
        }

        /// <summary>
        /// Only forward Tab is handled. Shift+Tab and other directions return false and use default
        /// navigation.
        /// </summary>
        public override bool HandleNavigationRequest(FrameworkElement? focusedElement, FocusNavigationDirection direction)
        {
            if (focusedElement == null || direction != FocusNavigationDirection.Next) {
                return false;
            }

            // All four lists must exist. Otherwise default navigation applies.
            if (PanelModel.FindItem(item => item.Id == VariableSetListName) is not UIMListView variableSetList 
                || PanelModel.FindItem(item => item.Id == VariablePointListName) is not UIMListView variablePointList
                || PanelModel.FindItem(item => item.Id == SetbackVertexListName) is not UIMListView setbackVertexList
                || PanelModel.FindItem(item => item.Id == SetbackEdgeListName) is not UIMListView setbackEdgeList) {
                return false;
            }

            // Buttons are matched first, so only non-button items reach the row branch.
            if (focusedElement.DataContext is UIMButton rowButton) {
                // Tab on a plus button: select the first row and tab into the secondary list
                if (rowButton.Id == VariableSetPlusBtnName) {
                    return TabToRowVariable(variableSetList, variablePointList, 0);
                }

                if (rowButton.Id == SetbackVertexPlusBtnName) {
                    return TabToRowSetback(setbackVertexList, setbackEdgeList, 0);
                }
            }
            else if (focusedElement.DataContext is UIMItem rowItem) {
                // Tab on the last column in a row: select the next row and tab into the secondary list
                if (rowItem.Parent is UIMListViewItem row && row.Items.IndexOf(rowItem) == row.Items.Count - 1) {
                    if (row.ParentList == variableSetList) {
                        // The index is taken in the view, the same way TabToRow indexes rows.
                        int rowIndex = variableSetList.ListCollectionView.IndexOf(row);
                        return TabToRowVariable(variableSetList, variablePointList, rowIndex + 1);
                    }

                    if (row.ParentList == setbackVertexList) {
                        int rowIndex = setbackVertexList.ListCollectionView.IndexOf(row);
                        return TabToRowSetback(setbackVertexList, setbackEdgeList, rowIndex + 1);
                    }
                }
            }

            return false;
        }
    }
}
