/*
 * Two multi-value converters that derive the visibility of parts of a transition-symbol preview
 * from other values. Each expects exactly two values of fixed types and returns Collapsed for any
 * other input; ConvertBack is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace Autodesk.Inventor.UIModel.PropertyPanel.TransitionSymbolCmd
{
  public class TransitionSymbolFaceVisibilityConverter : IMultiValueConverter
  {
    /// <summary>
    /// Hiding face if image or line is visible
    /// </summary>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      if (values.Length != 2)
        return Visibility.Collapsed;

      if (!(values[0] is Visibility) || !(values[1] is Visibility))
        return Visibility.Collapsed;

      // Only Visible counts as shown: {Hidden, Collapsed} makes the face Visible, while {Visible,
      // Collapsed} makes it Collapsed.
      if ((Visibility)values[0] == Visibility.Visible)
        return Visibility.Collapsed;

      if ((Visibility)values[1] == Visibility.Visible)
        return Visibility.Collapsed;

      return Visibility.Visible;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }

  public class TransitionSymbolNxVisibilityConverter : IMultiValueConverter
  {
    /// <summary>
    /// Hiding Nx if image is not visible or the flag is not set
    /// </summary>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      if (values.Length != 2)
        return Visibility.Collapsed;

      if (!(values[0] is Visibility) || !(values[1] is bool))
        return Visibility.Collapsed;

      // values[0] must be exactly Visible and values[1] must be true: {Visible, true} gives
      // Visible, while {Hidden, true} or {Visible, false} gives Collapsed.
      if ((Visibility)values[0] != Visibility.Visible)
        return Visibility.Collapsed;

      if (!(bool)values[1])
        return Visibility.Collapsed;

      return Visibility.Visible;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
