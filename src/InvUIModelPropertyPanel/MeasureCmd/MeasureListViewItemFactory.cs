/*
 * Supplies measure list views through one shared instance. Its test data is two grouped rows
 * followed by one ungrouped row. Item names are resolved the same way as in the marking factory.
 */
using System.Linq;

namespace Autodesk.Inventor.UIModel.PropertyPanel.MeasureCmd
{
    using Autodesk.UIModel;
    using System;
    using System.Globalization;
    using System.Text;

    class MeasureListViewItemFactory : UIMListViewItemFactory
    {
        public static MeasureListViewItemFactory Instance { get; } = new MeasureListViewItemFactory();

        private MeasureListViewItemFactory() : base()
        {
        }

        public override void CreateTestData(UIMListView listView)
        {
            for (int i = 0; i < 2; ++i)
            {
                string[] data = new string[] { "Property inside", "0.25 in", "0.635 cm" };
                // Instance is this same singleton object, so calling it from here is equivalent to
                // calling it on this.
                UIMListViewItem item = Instance.CreateTestItem(listView, ref data);
                // Ids containing "ACCUMULATED" get a five-element group row; all other ids get
                // only the group title.
                string[] groupData = listView.Id.Contains("ACCUMULATED") ? new string[] { "Test group", "0", "1", String.Empty, String.Empty } : new string[] { "Test group" };
                // Both loop items use the same group key, the list view id plus "_TEST_GROUP", so
                // they land in one group.
                item.SetGroupValues(listView.Id + "_TEST_GROUP", groupData);
            }
            string[] lastData = new string[] { "Property outside", "0.25 in", "0.635 cm" };
            // This last item gets no group values, so it sits outside the test group.
            Instance.CreateTestItem(listView, ref lastData);
        }

        public override string GetMetaItemName(UIMListView listView, string key)
        {
            if (ModuleInterface.ResourceRetriever == null) return key;
            // A missing retriever, or a non-string result, falls back to the raw key.
            if(ModuleInterface.ResourceRetriever.Convert(key, typeof(string), listView.GetRoot(), CultureInfo.CurrentUICulture) is string title) return title;
            return key;
        }
    }
}
