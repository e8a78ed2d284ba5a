/*
 * Content control that shows a command panel chosen by the CmdName property. Setting CmdName to a
 * string triggers a refresh. If the string is an existing file path, the panel is loaded from that
 * file's XAML. Otherwise the string is read as "dialog|command" or "dialog|command|preset" and the
 * panel is built from resources. The constructor sets up the presets manager before any panel can
 * be built.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows;
using System.Windows.Markup;
using Autodesk.UIModel;

namespace Autodesk.Inventor.UIModel.PropertyPanel.Design
{
    /// <summary>
    /// Control to display a UIMItem. The UIMItem may be a command panel or other item.
    /// </summary>
    public class PanelControl : System.Windows.Controls.ContentControl
    {
        /// <summary>
        /// Changes are routed to OnNameChanged, which decides how the panel is rebuilt.
        /// </summary>
        public static readonly DependencyProperty CmdNameProperty = DependencyProperty.Register("CmdName", typeof(string), typeof(PanelControl), new PropertyMetadata(OnNameChanged));

        public PanelControl()
        {
            Utility.InitPresetsManager();
        }

        public string CmdName
        {
            get => (string)GetValue(CmdNameProperty);
            set => SetValue(CmdNameProperty, value);
        }

        private static void OnNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null new value, such as clearing CmdName, triggers no refresh and leaves the
            // current Content in place.
            if (d is PanelControl panelControl && e.NewValue is string cmdName)
            {
                if (panelControl._IsFileSpecified())
                    panelControl._RefreshWithFile();
                else
                    panelControl._RefreshWithRes();
            }
        }
        private bool _IsFileSpecified()
        {
            try
            {
                // Any exception while checking the path is treated as "not a file", so the
                // resource path is used instead.
                return File.Exists(CmdName);
            }
            catch { }
            return false;
        }

        private void _RefreshWithRes()
        {
            var cmdPanel = CmdPanel.Get(CmdName);

            // Two fixed breadcrumb entries are added to the panel on each resource refresh.
            cmdPanel.AddBreadCrumb("first", "Hole", null);
            cmdPanel.AddBreadCrumb("second", "Sketch", null);

            // Example: "Dlg|Cmd|Pre" sets dialog "Dlg", command "Cmd" and preset "Pre". Any other
            // number of parts leaves all three null.
            string[] strCmdNameInfo = CmdName.Split('|');
            string cmdName = null;
            string dialogName = null;
            string presetName = null;
            if (strCmdNameInfo.Length == 2)
            {
                dialogName = strCmdNameInfo[0];
                cmdName = strCmdNameInfo[1];
            }
            else if (strCmdNameInfo.Length == 3)
            {
                dialogName = strCmdNameInfo[0];
                cmdName = strCmdNameInfo[1];
                presetName = strCmdNameInfo[2];
            }

            var cmdPanelControl = Utility.FindPanel(dialogName, cmdName);
            if (cmdPanelControl != null) cmdPanelControl.DialogName = dialogName;
            // The preset name, when given, takes the place of the command name for the resource
            // lookup.
            var resourceDictionary = Utility.FindCmdPanelResources(dialogName, presetName ?? cmdName);
            // UI setup needs both the panel and its resources; if either is missing, this step is
            // skipped.
            if (cmdPanelControl != null && resourceDictionary != null)
                Utility.SetupUI(cmdPanelControl, resourceDictionary);

            if (cmdPanelControl != null)
            {
                // PostCreated runs on every item before the panel is handed to the command panel.
                cmdPanelControl.ForEach(x => x.PostCreated());
                cmdPanel.SetPanel(cmdPanelControl);
            }
            
            // Content is set even when no panel was found, so the command panel is shown without
            // an inner panel.
            Content = cmdPanel;
        }

        private void _RefreshWithFile()
        {
            try
            {
                UIMCmdPanel cmdPanel;
                using (var reader = XmlReader.Create(CmdName))
                    cmdPanel = XamlReader.Load(reader) as UIMCmdPanel;
                _DisplayPanel(cmdPanel);
            }
            catch(Exception ex)
            {
                // Load or parse errors are shown to the user instead of being thrown.
                MessageBox.Show(ex.Message);
            }
        }

        private void _DisplayPanel(UIMCmdPanel panel)
        {
            CmdPanel.Get(CmdName).SetPanel(panel);
            Content = CmdPanel.Get(CmdName);
        }
    }
}
