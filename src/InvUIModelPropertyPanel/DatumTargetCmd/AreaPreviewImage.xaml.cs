/*
 * Code-behind for a preview control holding three RVEC editors, named Diam, Width and Height.
 * Clicking the area beside an editor moves keyboard focus into that editor's text box. When an
 * editor's visibility changes, the new value is copied onto the UIMItem it is bound to, so the
 * model matches what the view shows.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Autodesk.UIModel;

namespace Autodesk.Inventor.UIModel.PropertyPanel.DatumTargetCmd
{
    public partial class AreaPreviewImage : UserControl
    {
        public AreaPreviewImage()
        {
           InitializeComponent();
        }

        private void Diam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RVEC_Diam.SetTextBoxFocused();
        }

        private void Width_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RVEC_Width.SetTextBoxFocused();
        }

        private void Height_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RVEC_Height.SetTextBoxFocused();
        }

        private void RVECControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The handler may be attached to other elements; any sender that is not a
            // UIMRvecControl is ignored.
            if (sender is not UIMRvecControl uimRvecControl) {
                return;
            }

            // If the control has no UIMItem as its data context, nothing is updated.
            if (uimRvecControl.DataContext is UIMItem uimItem) {
                uimItem.Visibility = uimRvecControl.Visibility;
            }
        }
    }
}
