/*
 * Produces the top-left margin of one edge symbol text control, named by the string converter
 * parameter, from two bound bools. A bad value count, a non-string parameter or a non-bool value
 * gives a zero margin rather than an exception, as does an unknown id. Right and bottom are always
 * zero.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Autodesk.Inventor.UIModel.PropertyPanel.EdgeSymbolCmd
{
    public class EdgeSymbolMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            
            if (values.Length != 2)
            {
                return new Thickness(0, 0, 0, 0);
            }
            if (!(parameter is string) || !(values[0] is bool) || !(values[1] is bool))
            {
                return new Thickness(0, 0, 0, 0);
            }
            string controlId = (string)parameter;
            // The first bool decides the vertical shift: true keeps the control on its base row,
            // false pushes it down 23.
            int offset = ((bool)values[0] == true ? 0 : 23);
            // The second bool shifts every control right by 13. Example: id
            // "IDC_EDGE_SYMBOL_TEXT_VERTICAL" with values {false, true} gives Thickness(142, 23,
            // 0, 0).
            int leftAlign = ((bool)values[1] == true ? 13 : 0);
            switch (controlId)
            {
                case "IDC_EDGE_SYMBOL_TEXT_VERTICAL":
                    return new Thickness(129 + leftAlign, 0 + offset, 0, 0);
                case "IDC_EDGE_SYMBOL_TEXT_VERTICAL_LOWER":
                    // The LOWER variants always add 23 to the top, whatever the first bool is.
                    return new Thickness(129 + leftAlign, 0 + 23, 0, 0);
                case "IDC_EDGE_SYMBOL_TEXT_HORIZONTAL":
                    return new Thickness(172 + leftAlign, 45 + offset, 0, 0);
                case "IDC_EDGE_SYMBOL_TEXT_HORIZONTAL_LOWER":
                    return new Thickness(172 + leftAlign, 45 + 23, 0, 0);
                case "IDC_EDGE_SYMBOL_TEXT_UNDEFINED":
                    return new Thickness(137 + leftAlign, 33 + offset, 0, 0);
                case "IDC_EDGE_SYMBOL_TEXT_UNDEFINED_LOWER":
                    return new Thickness(137 + leftAlign, 33 + 23, 0, 0);
                default:
                    return new Thickness(0, 0, 0, 0);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
