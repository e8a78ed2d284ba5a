using System.ComponentModel;
using System.IO;
using System.Reflection;

using Autodesk.UIModel;
using Autodesk.UIModel.Util;

using Autodesk.Inventor.UIModel.PropertyPanel.TestFramework;

using Autodesk.Inventor.InvRibbonUIResources;
using Autodesk.Inventor.InvAIRLookResources;
using System.Windows;

namespace Autodesk.Inventor.UIModel.PropertyPanel
{
    public static class ModuleInterface
    {
        /// <summary>
        /// Always returns true; a failing step throws out of this method instead.
        /// </summary>
        public static bool Initialize()
        {
            // Hook up InvCmdPanelHelper with CmdPanelUtility
            CmdPanelUtility.Helper = new InvCmdPanelHelper();

            // Make sure InvDialogCommTerm exists before anything else is done within this module.
            new InvDialogCommTermFactory();

            // TestFrameworkWork CommTerm
            new InvTestFrameworkCommTermFactory();

            // Use code to ensure InvUIModelPropertyPanelRes is loaded.
            _LoadInvUIModelPropertyPanelRes();

            // Hook up SelectButtonGuidanceRetriever, which translate Id into UIMSelectButtonGuidance retrived from UIMCmdPanel.
            _InitializeSelectButtonGuidanceRetriever();

            // Hookup Customization Folder change
            _HookupUICustomizationFolderChange();

            // Hookup Reset Layout
            _Hookup_UI_ResetLayout();

            return true;
        }

        /// <summary>
        /// Use code to call Assembly.LoadFrom.
        /// </summary>
        static void _LoadInvUIModelPropertyPanelRes()
        {
            // The resource assembly is loaded from this assembly's own directory, so both files
            // must be deployed side by side; LoadFrom throws if it is missing.
            Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "InvUIModelPropertyPanelRes.dll"));
        }

        static void _InitializeSelectButtonGuidanceRetriever()
        {
            // Read SelectButtonGuidance from UIMCmdPanel in Inventor Property Panel.
            Autodesk.UIModel.ModuleInterface.ResourceRetriever = new InvResourceRetriever();
        }

        static void _HookupUICustomizationFolderChange()
        {
            UIGlobal.StaticPropertyChanged += _UIGlobal_StaticPropertyChanged;
        }

        private static void _UIGlobal_StaticPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only UICustomizationFolder changes matter: command highlight states restart with an
            // empty key list before the ribbon highlight is redrawn.
            if (e.PropertyName == "UICustomizationFolder")
            {
                AdUIConfig.SetUICustomizationFolder(UIGlobal.UICustomizationFolder);
                HighlightNewCmdStates.Initialize(UIGlobal.UICustomizationFolder, new string[0]);
                InvFlowRibbonUtil.HighlightRibbon(true);
            }
        }

        static void _Hookup_UI_ResetLayout()
        {
            // Handlers are static and never detached, so a second Initialize call would run each
            // handler twice per event.
            InvRibbonUIResources.UIGlobal.UI_ResetLayout += new InvRibbonUIResources.delegate_UI_ResetLayout(_UIGlobal_UI_ResetLayout);
        }

        private static void _UIGlobal_UI_ResetLayout()
        {
            AdUIConfig.UI_ResetLayout();
        }
    }
}
