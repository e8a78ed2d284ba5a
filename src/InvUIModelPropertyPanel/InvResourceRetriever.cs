/*
 * A one-way WPF value converter that takes a resource key as the bound value and returns the
 * matching resource object, using the command panel passed as the converter parameter. Lookups run
 * in a fixed order. The dictionaries registered for that panel in DialogManager come first:
 * command resources, strings, select-button guidances, then prompts. Shared styles, shared prompts
 * and generic strings follow. The first non-null result wins.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Autodesk.UIModel;
using Autodesk.UIModel.Util;

namespace Autodesk.Inventor.UIModel.PropertyPanel
{
    class InvResourceRetriever : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object ret = null;
            // Without a UIMCmdPanel parameter, the converter returns null and skips the shared
            // lookups as well.
            UIMCmdPanel panel = parameter as UIMCmdPanel;
            if (panel != null)
            {
                // The value is converted with ToString, so a null value throws here rather than
                // returning null.
                ret = _FindFromCmdRes(panel, value.ToString());
                if (ret == null)
                    ret = _FindFromCmdStringRes(panel, value.ToString());
                if (ret == null)
                    ret = _FindFromGuidances(panel, value.ToString());
                if (ret == null)
                    ret = _FindFromPrompts(panel, value.ToString());
                if (ret == null)
                    ret = _FindFromSharedStyles(value.ToString());
                if (ret == null)
                    ret = _FindFromSharedPrompts(value.ToString());
                if (ret == null)
                    ret = _FindFromSharedStrings(value.ToString());
            }
            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding back is not supported, so bindings using this converter must be one-way.
            throw new NotSupportedException();
        }

        private object _FindFromCmdRes(UIMCmdPanel panel, string key)
        {
            // Null when the panel is not registered in DialogManager or its dictionary was not
            // found; either case moves the chain on.
            ResourceDictionary dic = DialogManager.Instance.Find(panel)?.CmdRes;
            if (dic == null)
                return null;

            // A ResourceDictionary indexer returns null for a missing key, which lets Convert fall
            // through to the next source.
            return dic[key];
        }

        private object _FindFromCmdStringRes(UIMCmdPanel panel, string key)
        {
            ResourceDictionary dic = DialogManager.Instance.Find(panel)?.StringRes;
            if (dic == null)
                return null;

            return dic[key];
        }

        private object _FindFromSharedStyles(string key)
        {
            return Utility.GetSharedStyles(key);
        }

        private object _FindFromSharedPrompts(string key)
        {
            return Utility.GetSharedPrompts(key);
        }

        private object _FindFromSharedStrings(string key)
        {
            // The generic string dictionary is indexed directly, with no null check on the
            // dictionary itself.
            return Utility.GetGenericStringRes()[key];
        }

        private object _FindFromGuidances(UIMCmdPanel panel, string key)
        {
            ResourceDictionary dic = DialogManager.Instance.Find(panel)?.SelectButtonGuidancesRes;
            if (dic == null)
                return null;

            return dic[key];
        }

        private object _FindFromPrompts(UIMCmdPanel panel, string key)
        {
            ResourceDictionary dic = DialogManager.Instance.Find(panel)?.SelectButtonPromptsRes;
            if (dic == null)
                return null;

            return dic[key];
        }
    }
}
