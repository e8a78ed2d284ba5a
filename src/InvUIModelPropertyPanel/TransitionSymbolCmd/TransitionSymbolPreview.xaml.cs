/*
 * Code-behind for a user control that only loads its content defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace Autodesk.Inventor.UIModel.PropertyPanel.TransitionSymbolCmd
{
  public partial class TransitionSymbolPreview : UserControl
  {
    public TransitionSymbolPreview()
    {
      InitializeComponent();
    }
  }
}
