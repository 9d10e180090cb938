/*
 * Negates a bool in both directions, so a true flag can drive a property that needs false. A null
 * or non-bool value returns DependencyProperty.UnsetValue.
 */
using System;
using System.Windows.Data;

namespace Peldenor.Cake.Desktop.Converters
{
   [ValueConversion(typeof(bool), typeof(bool))]
   public class InvertBooleanConverter : IValueConverter
   {
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         if (value is bool)
         {
            return !((bool)value);
         }
         else return System.Windows.DependencyProperty.UnsetValue;
      }

      /// <summary>
      /// Negation is its own inverse, so ConvertBack repeats Convert.
      /// </summary>
      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         if (value is bool)
         {
            return !((bool)value);
         }
         else return System.Windows.DependencyProperty.UnsetValue;
      }
   }
}
