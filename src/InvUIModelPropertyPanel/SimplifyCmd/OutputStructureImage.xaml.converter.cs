/*
 * Multi-value converter that picks an item by index from one of two ItemsControls, depending on
 * the colour theme. Example: values {1, a theme with LightVisibility Visible, A, B} return
 * A.Items[1], and any other LightVisibility picks B. Any exception, such as a missing theme or a
 * bad index, returns null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Globalization;

using Autodesk.UIModel;

namespace Autodesk.Inventor.UIModel.PropertyPanel.SimplifyCmd
{
  public class ConvertStructureToResource : IMultiValueConverter
  {
    public object Convert(Object[] value, Type targetType, Object parameter, CultureInfo culture)
    {
      Object result = null;
      try
      {
        UIMColorTheme colorTheme = value[1] as UIMColorTheme;
        result = (value[colorTheme.LightVisibility == Visibility.Visible ? 2 : 3] as ItemsControl).Items[(int)value[0]];
      }
      catch (Exception)
      {
        //do nothing
      }

      return result;
    }

    //This will not be used
    object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
