/*
 * Window for previewing a panel from a file. The user types or browses for a XAML or XML path, and
 * refreshing pushes the trimmed path into the container control's CmdName, which rebuilds the
 * panel.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using Autodesk.UIModel;

namespace Autodesk.Inventor.UIModel.PropertyPanel.Design
{
    /// <summary>
    /// Interaction logic for PanelWindow.xaml
    /// </summary>
    public partial class PanelWindow : Window
    {
        public PanelWindow()
        {
            InitializeComponent();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Clearing the name on close triggers no rebuild, because PanelControl ignores null
            // names.
            _ContainerBox.CmdName = null;
            base.OnClosed(e);
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            _Refresh();
        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog();
            // Three filter entries: XAML, XML, and all files.
            dlg.Filter = "XAML Files (*.xaml)|*.xaml|XML Files (*.xml)|*.xml|All Files|*.*";
            dlg.DefaultExt = ".xaml";

            // ShowDialog returns a nullable bool, so only an explicit true counts as a chosen
            // file.
            if (dlg.ShowDialog() == true)
            {
                _FileNameBox.Text = dlg.FileName;
                _Refresh();
            }
        }

        private void _Refresh()
        {
            try
            {
                this._ContainerBox.CmdName = null; // so we can refresh the file even it's the same name.
                // Surrounding whitespace is trimmed. Text that is not an existing file falls
                // through to PanelControl's resource-name lookup.
                this._ContainerBox.CmdName = this._FileNameBox.Text.Trim();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
