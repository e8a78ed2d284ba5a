/*
 * Builds the rows of a list view and supplies sample rows for testing. Each row is an expandable
 * item with detail columns, set up from the list view's column definition and then passed to
 * _InitializeRowItem. Metadata names are the keys returned unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Autodesk.UIModel;

namespace Autodesk.Inventor.UIModel.PropertyPanel.FlangeCmd
{
    internal class FlangeListViewItemFactory : UIMListViewItemFactory
    {
        public FlangeListViewItemFactory(){}
        public static FlangeListViewItemFactory Instance { get; } = new FlangeListViewItemFactory();

        public override UIMListViewItem CreateRow(UIMListView listView)
        {
            UIMListViewColumnDefinition columnDefinition = listView.ColumnDefinition;
            // Both settings are read from the list view's column definition, so every row this
            // method creates follows that list view's layout.
            UIMListViewItem item = new UIMListViewItemWithDetail()
            {
                DetailStartIndex = columnDefinition.DetailStartsIndex,
                ClickRowToExpand = columnDefinition.ClickRowToExpand
            };
            // The item is passed by ref, so _InitializeRowItem may replace it, and the caller gets
            // whichever instance it leaves.
            _InitializeRowItem(listView, ref item);
            return item;
        }

        public override void CreateTestData(UIMListView parentItem)
        {
            const int testCount = 3;
            for (int i = 0; i < testCount; i++)
            {
                // For i = 1 this gives "1 SetbackEdgeList", "Setback Edge 1" and "1".
                string[] itemData = new string[] {
                    string.Format("{0} SetbackEdgeList", i),
                    "Setback Edge " + i,
                    i.ToString()};
                CreateTestItem(parentItem, ref itemData);
            }
        }

        public override String GetMetaItemName(UIMListView parentItem, String key)
        {
            return key;
        }
    }
}
