// Stand-in for Autodesk's AdUIModel (Autodesk.UIModel): list views, their rows, groups and row factories.
// Rows hold their cells; sorting orders the list's view; grouping only keeps what it is given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using Autodesk.UIModel.Util;

namespace Autodesk.UIModel
{
  public delegate int ListViewSortMethod(int columnIndex, UIMItem item1, UIMItem item2);

  [ContentProperty("Items")]
  public class UIMListViewColumnDefinition
  {
    public class SortDesc
    {
      public enum EOrder
      {
        Ascending,
        Descending
      }

      public SortDesc(int column, EOrder order)
      {
        Column = column;
        Order = order;
      }

      public int Column { get; }
      public EOrder Order { get; }
    }

    public class SortCallbackEventData
    {
      public int Column { get; set; }
      public int Row1 { get; set; }
      public int Row2 { get; set; }
      public int CompareResult { get; set; }
    }

    // One template cell per column: each row gets a copy of each.
    public UIMItemCollection Items { get; } = new UIMItemCollection();

    public int DetailStartsIndex { get; set; } = -1;
    public bool ClickRowToExpand { get; set; }
    public List<SortDesc> CurrentSortDescs { get; } = new List<SortDesc>();
    public HashSet<int> CustomSortingColumns { get; } = new HashSet<int>();
    public SortCallbackEventData m_SortCallbackEventData = new SortCallbackEventData();
  }

  public class UIMListViewItemFactory
  {
    public virtual UIMListViewItem CreateRow(UIMListView listView)
    {
      UIMListViewItem item = new UIMListViewItem();
      _InitializeRowItem(listView, ref item);
      return item;
    }

    /// <summary>
    /// A new row of the list view with the values as its cells' texts; not yet added.
    /// </summary>
    public virtual UIMListViewItem CreateItem(UIMListView parentItem, ref string[] values)
    {
      UIMListViewItem item = CreateRow(parentItem);
      for (int i = 0; i < values.Length && i < item.Items.Count; i++)
        item.Items[i].Text = values[i];
      return item;
    }

    public UIMListViewItem CreateTestItem(UIMListView parentItem, ref string[] values)
    {
      UIMListViewItem item = CreateItem(parentItem, ref values);
      if (item != null)
        parentItem.Items.Add(item);
      return item;
    }

    public virtual void CreateTestData(UIMListView parentItem)
    {
    }

    public virtual string GetMetaItemName(UIMListView parentItem, string key)
    {
      return key;
    }

    protected void _InitializeRowItem(UIMListView listView, ref UIMListViewItem item)
    {
      item.Id = UIMItemIDProvider.NewId();
      item.IsDynamic = true;
      foreach (UIMItem template in listView.ColumnDefinition.Items)
      {
        UIMItem cell = (UIMItem)Activator.CreateInstance(template.GetType());
        cell.Id = UIMItemIDProvider.NewId();
        cell.IsDynamic = true;
        cell.Text = template.Text;
        item.Items.Add(cell);
      }
    }
  }

  public class UIMListViewItem : UIMComplexItem
  {
    public UIMListView ParentList
    {
      get { return Parent as UIMListView; }
    }

    public IList<UIMItem> DataItems
    {
      get { return Items; }
    }

    public bool IsSelected { get; set; }
    public bool IsExpanded { get; set; }
    public string GroupId { get; private set; }

    /// <summary>
    /// Sets a cell's text; a change is told to the panel as the list's ListCellValueChanged.
    /// </summary>
    public void SetItemText(int column, string text)
    {
      if (column >= 0 && column < Items.Count && Items[column].Text != text)
      {
        Items[column].Text = text;
        GetRoot()?.fire_NotifyEvent(EUIMNotifyCode.ListCellValueChanged, ParentList, null,
          new UIMNotifyEventParameterOutput<int, int>() { Value = ParentList.Items.IndexOf(this), Parameter = column });
      }
    }

    public void ShowItem(int column, bool bVisible)
    {
      Items[column].Visibility = bVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
    }

    /// <summary>
    /// Puts the row into the group; the group's header shows the values.
    /// </summary>
    public void SetGroupValues(string groupName, string[] values)
    {
      GroupId = groupName;
      (ParentList as UIMGroupListView)?._SetGroup(groupName, values);
    }
  }

  public class UIMListViewItemWithDetail : UIMListViewItem
  {
    public int DetailStartIndex { get; set; }
    public bool ClickRowToExpand { get; set; }
  }

  public class UIMListView : UIMComplexItem
  {
    HashSet<int> _HiddenColumns = new HashSet<int>();
    ListCollectionView _View;

    public UIMListViewColumnDefinition ColumnDefinition { get; set; } = new UIMListViewColumnDefinition();
    public UIMListViewItemFactory Factory { get; set; } = new UIMListViewItemFactory();
    public UIMListViewItem ActiveItem { get; private set; }
    public int HoveringItemIndex { get; set; } = -1;
    public int RequiredState { get; set; }
    public int EditingRow { get; private set; } = -1;
    public int EditingColumn { get; private set; } = -1;

    public int ActiveItemIndex
    {
      get { return ActiveItem == null ? -1 : Items.IndexOf(ActiveItem); }
    }

    public ListCollectionView ListCollectionView
    {
      get { return _View ?? (_View = new ListCollectionView(Items)); }
    }

    public bool IsValidRowIndex(int row)
    {
      return row >= 0 && row < Items.Count;
    }

    /// <summary>
    /// A change of the active row is told to the panel as ListActiveItemChanged, with the row active before.
    /// </summary>
    public void SetActiveRow(int row)
    {
      UIMListViewItem previousItem = ActiveItem;
      int previousRow = ActiveItemIndex;
      ActiveItem = IsValidRowIndex(row) ? Items[row] as UIMListViewItem : null;
      if (ActiveItem != previousItem)
        GetRoot()?.fire_NotifyEvent(EUIMNotifyCode.ListActiveItemChanged, this, null, new UIMNotifyEventOutput<int>() { Value = previousRow });
    }

    public UIMListViewItem InsertRow(int row, ref string[] values)
    {
      UIMListViewItem item = Factory.CreateItem(this, ref values);
      if (item != null)
        Items.Insert(row >= 0 && row <= Items.Count ? row : Items.Count, item);
      return item;
    }

    public void BeginEdit(int row, int column)
    {
      EditingRow = row;
      EditingColumn = column;
    }

    public void EndEdit()
    {
      EditingRow = -1;
      EditingColumn = -1;
    }

    public void SetColumnVisibility(int column, bool visible)
    {
      if (visible)
        _HiddenColumns.Remove(column);
      else
        _HiddenColumns.Add(column);
    }

    public bool IsColumnVisible(int column)
    {
      return !_HiddenColumns.Contains(column);
    }

    public void SetCustomSorting(int column, bool bCustomSorting)
    {
      if (bCustomSorting)
        ColumnDefinition.CustomSortingColumns.Add(column);
      else
        ColumnDefinition.CustomSortingColumns.Remove(column);
    }

    public void EnableSorting(List<UIMListViewColumnDefinition.SortDesc> descs)
    {
      ColumnDefinition.CurrentSortDescs.Clear();
      ColumnDefinition.CurrentSortDescs.AddRange(descs);
      ListCollectionView.CustomSort = Comparer<object>.Create((x, y) => _CompareRows((UIMListViewItem)x, (UIMListViewItem)y));
    }

    public void ClearSorting()
    {
      ColumnDefinition.CurrentSortDescs.Clear();
      ListCollectionView.CustomSort = null;
    }

    /// <summary>
    /// Compares two rows by each sort description in turn: a custom sorting column asks the panel through
    /// ListSortCallback, any other compares the cells' text.
    /// </summary>
    int _CompareRows(UIMListViewItem row1, UIMListViewItem row2)
    {
      foreach (UIMListViewColumnDefinition.SortDesc desc in ColumnDefinition.CurrentSortDescs)
      {
        int result;
        if (ColumnDefinition.CustomSortingColumns.Contains(desc.Column))
        {
          ColumnDefinition.m_SortCallbackEventData = new UIMListViewColumnDefinition.SortCallbackEventData()
          {
            Column = desc.Column,
            Row1 = Items.IndexOf(row1),
            Row2 = Items.IndexOf(row2)
          };
          GetRoot()?.fire_NotifyEvent(EUIMNotifyCode.ListSortCallback, this);
          result = ColumnDefinition.m_SortCallbackEventData.CompareResult;
        }
        else
        {
          result = string.Compare(row1.Items[desc.Column].Text, row2.Items[desc.Column].Text);
        }
        if (result != 0)
          return desc.Order == UIMListViewColumnDefinition.SortDesc.EOrder.Descending ? -result : result;
      }
      return 0;
    }

    /// <summary>
    /// A clicked cell's row and column.
    /// </summary>
    public override string[] GetExtraInfo(UIMItem child)
    {
      UIMListViewItem row = child.Parent as UIMListViewItem;
      return new string[] { Items.IndexOf(row).ToString(), row.Items.IndexOf(child).ToString() };
    }
  }

  public class UIMListViewGroupItem : UIMComplexItem
  {
    public bool IsExpanded { get; set; } = true;
    public UInt64 UserData { get; set; }
  }

  public class UIMGroupListView : UIMListView
  {
    public List<UIMListViewGroupItem> GroupItems { get; } = new List<UIMListViewGroupItem>();
    public UIMListViewGroupItem SelectedGroupItem { get; set; }

    public void RemoveGroup(string groupName)
    {
      GroupItems.RemoveAll(x => x.Id == groupName);
    }

    internal void _SetGroup(string groupName, string[] values)
    {
      UIMListViewGroupItem group = GroupItems.Find(x => x.Id == groupName);
      if (group == null)
      {
        group = new UIMListViewGroupItem() { Id = groupName };
        GroupItems.Add(group);
      }
      group.Items.Clear();
      foreach (string value in values)
        group.Items.Add(new UIMText() { Text = value });
    }
  }
}
