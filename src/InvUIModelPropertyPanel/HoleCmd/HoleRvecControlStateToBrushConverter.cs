/*
 * Two multi-value converters pick a dimension brush by looking up SolidColorBrush resources in the
 * application resources. The bound values are an enabled flag, a focused flag, a mouse-over flag
 * and an optional fourth bool. Malformed input returns DependencyProperty.UnsetValue, which lets
 * the binding use its fallback. The converters differ in what the fourth value means. The first
 * treats it as a gate that forces the default brush. The second treats it as a second mouse-over
 * flag.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Autodesk.Inventor.UIModel.PropertyPanel.HoleCmd
{
    /// <summary>
    /// The order of precedence is: gate false, then focus, then enabled or mouse over, then
    /// default.
    /// </summary>
    public class RvecControlStateToBrushConverter : IMultiValueConverter
    {
        public Brush Normal
        {
            get;
            set;
        }
        public Brush Focused
        {
            get;
            set;
        }
        public Brush MouseOver
        {
            get;
            set;
        }
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Three or four values are required. The first two, and a fourth if present, must be
            // set; the third may be null or unset.
            if (values.Length < 3 || 
                values.Length > 4 ||
                values[0] == null || 
                values[0] == DependencyProperty.UnsetValue ||
                values[1] == null || 
                values[1] == DependencyProperty.UnsetValue ||
                (values.Length == 4 && (values[3] == null || values[3] == DependencyProperty.UnsetValue)))
            {
                return DependencyProperty.UnsetValue;
            }

            bool isEnabled = (bool)values[0];
            bool isFocused = (bool)values[1];
            // An unset or null mouse-over value counts as false instead of failing the conversion.
            bool isMouseOver = values[2] != null && values[2] != DependencyProperty.UnsetValue && (bool)values[2];

            // A false fourth value wins over focus. Example: {true, true, false, false} gives the
            // default brush, while {false, false, true, true} gives the hover brush.
            if (values.Length == 4 && !(bool)values[3])
            {
                // "as" yields null if the resource is missing or is not a SolidColorBrush.
                return Application.Current.Resources["ImgDimensionDefault"] as SolidColorBrush;
            }
            else if (isFocused)
            {
                return Application.Current.Resources["ImgDimensionFocus"] as SolidColorBrush;
            }
            else if (isEnabled || isMouseOver)
            {
                return Application.Current.Resources["ImgDimensionHover"] as SolidColorBrush;
            }
            else
            {
                return Application.Current.Resources["ImgDimensionDefault"] as SolidColorBrush;
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Focus is checked first. A fourth value only adds to the mouse-over state and never forces
    /// the default brush.
    /// </summary>
    public class RvecControl2StateToBrushConverter : IMultiValueConverter
    {
        public Brush Normal
        {
            get;
            set;
        }
        public Brush Focused
        {
            get;
            set;
        }
        public Brush MouseOver
        {
            get;
            set;
        }
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike the first converter, a null or unset fourth value is accepted here and simply
            // ignored.
            if (values.Length < 3 ||
                values.Length > 4 ||
                values[0] == null ||
                values[0] == DependencyProperty.UnsetValue ||
                values[1] == null ||
                values[1] == DependencyProperty.UnsetValue)
            {
                return DependencyProperty.UnsetValue;
            }

            bool isEnabled = (bool)values[0];
            if ((bool)values[1])
            {
                return Application.Current.Resources["ImgDimensionFocus"] as SolidColorBrush;
            }
            else
            {
                bool isMouseOver = false;
                if (values[2] != null && values[2] != DependencyProperty.UnsetValue)
                {
                    isMouseOver |= (bool)values[2];
                }
                // The OR means hovering over either of the two bound sources gives the hover
                // brush.
                if (values.Length == 4 && values[3] != null && values[3] != DependencyProperty.UnsetValue)
                {
                    isMouseOver |= (bool)values[3];
                }
                if (isEnabled || isMouseOver)
                {
                    return Application.Current.Resources["ImgDimensionHover"] as SolidColorBrush;
                }
                else
                {
                    return Application.Current.Resources["ImgDimensionDefault"] as SolidColorBrush;
                }
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
