/*
 * Supplies marking list views through one shared instance built by a private constructor. It
 * creates no test data. Item names are resolved through the resource retriever.
 */
using System;
using System.Globalization;
using System.Text;

namespace Autodesk.Inventor.UIModel.PropertyPanel.MarkingCmd
{
    using Autodesk.UIModel;

    class MarkingListViewItemFactory : UIMListViewItemFactory
    {
        public static MarkingListViewItemFactory Instance { get; } = new MarkingListViewItemFactory();

        private MarkingListViewItemFactory() : base()
        {
        }

        public override void CreateTestData(UIMListView listView)
        {
        }

        public override string GetMetaItemName(UIMListView listView, string key)
        {
            if (ModuleInterface.ResourceRetriever == null) return key;
            // The key is looked up against the list view's root. A missing retriever, or a
            // non-string result, leaves the key itself as the name.
            if (ModuleInterface.ResourceRetriever.Convert(key, typeof(string), listView.GetRoot(), CultureInfo.CurrentUICulture) is string title) return title;
            return key;
        }
    }
}
