using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using Autodesk.UIModel;

namespace Autodesk.Inventor.UIModel.PropertyPanel.HoleCmd
{
    /// <summary>
    /// Interaction logic for HolePreviewImage.xaml
    /// </summary>
    public partial class HolePreviewImage : UserControl
    {
        public HolePreviewImage()
        {
            // Creates the RVEC_* fields from the XAML; the click handlers below dereference them
            // and would throw if they ran before this.
            InitializeComponent();
        }

        #region events

        /// <summary>
        /// CounterSink angle clcik, so set focus to CounterSink angle UIMRvec .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CounterSink_Angle_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The countersink angle label maps to the CT_Angle control, not a CS-prefixed one.
            this.RVEC_Hole_CT_Angle.SetTextBoxFocused();
        }

        /// <summary>
        /// CounterSink diameter clcik, so set focus to CounterSink diameter UIMRvec .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CounterSink_Diameter_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.RVEC_Hole_CS_Diameter.SetTextBoxFocused();
        }

        /// <summary>
        /// Drill angle clcik, so set focus to Drill angle UIMRvec .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Drill_Angle_Dim_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.RVEC_Hole_DR_Angle.SetTextBoxFocused();
        }

        /// <summary>
        /// CounterBore diameter clcik, so set focus to CounterBore diameter UIMRvec .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CounterBore_Diameter_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.RVEC_Hole_CB_Diameter.SetTextBoxFocused();
        }

        /// <summary>
        /// SpotFace diameter clcik, so set focus to SpotFace diameter UIMRvec .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Spotface_Diameter_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.RVEC_Hole_SF_Diamater.SetTextBoxFocused();
        }

        /// <summary>
        /// SpotFace Head Depth clcik, so set focus to SpotFace Head Depth UIMRvec .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Spotface_Head_Depth_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The head depth label focuses the SF_Height control; keep this pairing if either is
            // renamed.
            this.RVEC_Hole_SF_Height.SetTextBoxFocused();
        }

        /// <summary>
        /// Hole Depth clcik, so set focus to Hole Depth UIMRvec .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hole_Depth_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.RVEC_Hole_Depth.SetTextBoxFocused();
        }

        /// <summary>
        /// CounterBore Head Depth clcik, so set focus to CounterBore Head Depth UIMRvec .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Counterbore_Head_Depth_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The head depth label focuses the CB_Height control, mirroring the spotface pairing.
            this.RVEC_Hole_CB_Height.SetTextBoxFocused();
        }

        /// <summary>
        /// Thread Depth clcik, so set focus to Thread Depth UIMRvec .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThreadDepth_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.RVEC_Hole_Thread_Depth.SetTextBoxFocused();
        }

        /// <summary>
        /// Diameter clcik, so set focus to Diameter UIMRvec .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Simple_Hole_Diam_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clicking the plain diameter dimension moves keyboard focus into its value box, as
            // the other dimension labels do.
            this.RVEC_Hole_Diameter.SetTextBoxFocused();

        }

        /// <summary>
        /// sync invisible data with UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RVECControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs whenever IsVisible changes, including when a parent is hidden, but copies the
            // control's own Visibility. Hiding only an ancestor therefore leaves the item's
            // Visibility unchanged.
            UIMRvecControl dimenRvec = sender as UIMRvecControl;
            // Skip any sender that is not a UIMRvecControl, so the handler is a no-op if attached
            // to another element.
            if (dimenRvec != null)
            {
                // A control with no DataContext, or one that is not a UIMItem, has nothing to sync
                // and is ignored.
                UIMItem item = dimenRvec.DataContext as UIMItem;
                if (item != null)
                {
                    item.Visibility = dimenRvec.Visibility;
                }
            }
        }
        #endregion
    }
}
