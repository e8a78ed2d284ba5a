/*
 * Code-behind for a preview control that loads its XAML and, when the visibility changes, copies
 * the control's Visibility onto the UIMEditor set as its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.UIModel;
using System.Diagnostics.CodeAnalysis;

namespace Autodesk.Inventor.UIModel.PropertyPanel.EdgeSymbolCmd
{
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
  public partial class EdgeSymbolPreview : UserControl
  {
    public EdgeSymbolPreview()
    {
      InitializeComponent();
    }

    void OnControlVisibleChanged(object objectControl,
        DependencyPropertyChangedEventArgs visibilityChangeArgument)
    {
      // If the sender is not a UserControl, or its DataContext is not a UIMEditor, the editor is
      // left untouched.
      UserControl userControl = objectControl as UserControl;
      if (userControl == null)
      {
        return;
      }
      UIMEditor editedUIMEditor = userControl.DataContext as UIMEditor;
      if (editedUIMEditor == null)
      {
        return;
      }
      editedUIMEditor.Visibility = userControl.Visibility;
    }
  }
}
