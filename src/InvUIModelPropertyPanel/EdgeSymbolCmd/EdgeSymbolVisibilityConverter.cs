/*
 * Decides whether an edge symbol control, named by the string converter parameter, is shown. It
 * uses the same control ids as the margin converter. The first value is the symbol type as an int,
 * compared with EdgeSymbolTypeEnum members. The second is a bool that picks between the LOWER text
 * controls and the plus-minus button. Anything not matched, or any bad input, collapses the
 * control.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Autodesk.Inventor.UIModel.PropertyPanel.EdgeSymbolCmd
{
    public class EdgeSymbolVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Collapsed rather than Hidden, so a hidden control takes no layout space.
            Visibility notVisible = Visibility.Collapsed;
            if (values.Length != 2)
            {
                return notVisible;
            }
            // The type must arrive boxed as int. A boxed EdgeSymbolTypeEnum fails the "is int"
            // test, so the control collapses.
            if (!(parameter is string) || !(values[0] is int) || !(values[1] is bool))
            {
                return notVisible;
            }
            string controlId = (string)parameter;
            int symbolType = (int)values[0];
            bool hideSelector = (bool)values[1];

            switch (controlId)
            {
                case "IDC_EDGE_SYMBOL_TEXT_VERTICAL":
                    // The vertical text shows for ISO and double keyword symbols.
                    if (symbolType == (int)Inventor.EdgeSymbolTypeEnum.kISO_EdgeSymbolType || symbolType == (int)Inventor.EdgeSymbolTypeEnum.kDoubleKeywordEdgeSymbolType)
                    {
                        return Visibility.Visible;
                    }
                    break;
                case "IDC_EDGE_SYMBOL_TEXT_VERTICAL_LOWER":
                    // Each LOWER variant repeats its base control's type test and also needs
                    // hideSelector true.
                    if ((symbolType == (int)Inventor.EdgeSymbolTypeEnum.kISO_EdgeSymbolType || symbolType == (int)Inventor.EdgeSymbolTypeEnum.kDoubleKeywordEdgeSymbolType) && hideSelector == true)
                    {
                        return Visibility.Visible;
                    }
                    break;
                case "IDC_EDGE_SYMBOL_TEXT_HORIZONTAL":
                    // Horizontal text shows for double keyword and simple text keyword. A double
                    // keyword symbol therefore shows both vertical and horizontal text.
                    if (symbolType == (int)Inventor.EdgeSymbolTypeEnum.kDoubleKeywordEdgeSymbolType || symbolType == (int)Inventor.EdgeSymbolTypeEnum.kSimpleTextKeywordEdgeSymbolType)
                    {
                        return Visibility.Visible;
                    }
                    break;
                case "IDC_EDGE_SYMBOL_TEXT_HORIZONTAL_LOWER":
                    if ((symbolType == (int)Inventor.EdgeSymbolTypeEnum.kDoubleKeywordEdgeSymbolType || symbolType == (int)Inventor.EdgeSymbolTypeEnum.kSimpleTextKeywordEdgeSymbolType) && hideSelector == true)
                    {
                        return Visibility.Visible;
                    }
                    break;
                case "IDC_EDGE_SYMBOL_TEXT_UNDEFINED":
                    if (symbolType == (int)Inventor.EdgeSymbolTypeEnum.kUndefinedEdgeSymbolType)
                    {
                        return Visibility.Visible;
                    }
                    break;
                case "IDC_EDGE_SYMBOL_TEXT_UNDEFINED_LOWER":
                    if (symbolType == (int)Inventor.EdgeSymbolTypeEnum.kUndefinedEdgeSymbolType && hideSelector == true)
                    {
                        return Visibility.Visible;
                    }
                    break;
                // The ISO label needs both the ISO type and hideSelector true.
                case "EDGE_SYMBOL_ISO_LABEL":
                    if (symbolType == (int)Inventor.EdgeSymbolTypeEnum.kISO_EdgeSymbolType && hideSelector == true)
                    {
                        return Visibility.Visible;
                    }
                    break;
                // The plus-minus button needs hideSelector false, the opposite of the undefined
                // LOWER text. For an undefined symbol, exactly one of the two is visible at a
                // time.
                case "IDC_EDGE_SYMBOL_BUTTON_PLUS_MINUS":
                    if ((symbolType == (int)Inventor.EdgeSymbolTypeEnum.kUndefinedEdgeSymbolType) && hideSelector == false)
                    {
                        return Visibility.Visible;
                    }
                    break;
                default:
                    break;
            }
            // Every matched case that fails its test breaks out to here, so it also ends up
            // collapsed.
            return notVisible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
