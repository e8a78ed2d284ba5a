/*
 * Shared factory for fillet list rows. It rejects rows that have no values, builds three sample
 * setback-edge rows for test data, uses each key unchanged as its meta item name, and offers a
 * numeric sort for the first column.
 */
using System;
using System.Windows;
using Autodesk.UIModel;

namespace Autodesk.Inventor.UIModel.PropertyPanel.FilletCmd
{
    internal class FilletListViewItemFactory: UIMListViewItemFactory
    {
        public override UIMListViewItem? CreateItem(UIMListView parentItem, ref string[] values)
        {
            // An empty values array yields null instead of a row.
            if(values.Length < 1) {
                return null;
            }
            return base.CreateItem(parentItem, ref values);
        }

        public override void CreateTestData(UIMListView parentItem)
        {
            for (int i = 0; i < 3; i++)
            {
                // For example, i = 0 gives the values "0 SetbackEdgeList", "Setback Edge 0" and
                // "0".
                string[] infos = [i.ToString() + " SetbackEdgeList", "Setback Edge "+ i.ToString(), i.ToString()];
                CreateTestItem(parentItem, ref infos);
            }
        }

        public override string GetMetaItemName(UIMListView parentItem, string key)
        {
            return key;
        }

        /// <summary>
        /// Compares column 0 numerically when both texts parse as integers, so "3" sorts before
        /// "12". Other columns, or text that does not parse, compare as equal. Each read creates a
        /// new delegate.
        /// </summary>
        public static ListViewSortMethod VariableEdgeIndexSortMethod => new((columnIndex, item1, item2) 
            => columnIndex == 0 && int.TryParse(item1.Text, out var value1) && int.TryParse(item2.Text, out var value2) ? value1.CompareTo(value2): 0);

        // Make this instance singleton
        public static FilletListViewItemFactory Instance { get; } = new();
    }
}
