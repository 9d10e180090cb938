/*
 * Turns a Color or a color string into a SolidColorBrush for WPF bindings, and turns a solid brush
 * back into a Color or its string form. Any input it cannot handle yields
 * DependencyProperty.UnsetValue, so the binding falls back to its default.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Peldenor.Cake.Desktop.Converters
{
   [ValueConversion(typeof(Color), typeof(Brush))]
   [ValueConversion(typeof(string), typeof(Brush))]
   public class ColorToBrushConverter : IValueConverter
   {
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         if (value is Color)
         {
            return new SolidColorBrush((Color)value);
         }
         else
         {
            var colorName = value as string;
            if (!string.IsNullOrEmpty(colorName))
            {
               // Accepts anything ColorConverter can parse, such as "Red" or "#FF0000". An
               // unrecognized string throws instead of returning UnsetValue.
               return new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorName));
            }
         }
         return System.Windows.DependencyProperty.UnsetValue;
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         var solidBrush = value as SolidColorBrush;
         if (solidBrush != null)
         {
            if (targetType == typeof(Color))
            {
               return solidBrush.Color;
            }
            else if (targetType == typeof(string))
            {
               // Color.ToString gives the #AARRGGBB form, so opaque red comes back as "#FFFF0000".
               return solidBrush.Color.ToString();
            }
         }
         return System.Windows.DependencyProperty.UnsetValue;
      }
   }
}
