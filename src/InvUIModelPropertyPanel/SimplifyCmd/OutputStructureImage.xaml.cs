/*
 * Code-behind for a user control that only loads its content defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace Autodesk.Inventor.UIModel.PropertyPanel.SimplifyCmd
{
  public partial class OutputStructureImage : UserControl
  {
    public OutputStructureImage()
    {
      InitializeComponent();
    }
  }
}
