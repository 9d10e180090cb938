using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Peldenor.Cake.Desktop.Converters
{
    /// <summary>
    ///     Handles conversion between nullable doubles/floats and string values.
    /// </summary>
    [ValueConversion( typeof ( string ), typeof ( double? ) )]
    [ValueConversion( typeof ( string ), typeof ( float? ) )]
    public class NullableConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        ///     Tries to convert nullable value to a string.
        /// </summary>
        /// <param name="value">The source data being passed to the target. This should be a nullable float or double object.</param>
        /// <param name="targetType">The type of binding target property.</param>
        /// <param name="culture">The culture used to format the value.</param>
        public object Convert( object value, Type targetType, object parameter,
                               CultureInfo culture )
        {
            //Handle float
            if ( value is float? )
            {
                var val = (float?) value;
                if ( !val.HasValue ) return string.Empty;
                return val.Value.ToString( culture );
            }

            //handle double
            if (value is double)
            {
                var val = (double?) value;
                if (!val.HasValue) return string.Empty;
                return val.Value.ToString(culture);
            }

            return DependencyProperty.UnsetValue;
        }

        /// <summary>
        ///     Tries to convert a string to a double or float.
        /// </summary>
        public object ConvertBack( object value, Type targetType, object parameter,
                                   CultureInfo culture )
        {
            var txtVal = value as string;
            if ( String.IsNullOrEmpty( txtVal ) )
                return null;

            double val;
            if ( !double.TryParse( txtVal, NumberStyles.Float | NumberStyles.AllowThousands, culture, out val ) )
                return DependencyProperty.UnsetValue;

            if ( targetType == typeof ( float? ) )
                return (float) val;

            if (targetType == typeof (double?))
                return val;


            return DependencyProperty.UnsetValue;
        }

        #endregion
    }

    /// <summary>
    ///     Converts a string to a float or double and treats NaN as Empty.
    /// </summary>
    /// <remarks>NaN of Double and Float do not compare the same, thus the need to cast floats to Double and compare.</remarks>
    [ValueConversion(typeof(string), typeof(double))]
    [ValueConversion(typeof(string), typeof(float))]
    public class NotANumberConverter : IValueConverter
    {

        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is float)
            {
                var val = (float) value;
                if (!float.IsNaN(val)) return val.ToString();
                return string.Empty;
            }

            if (value is double)
            {
                var val = (double) value;
                if (!double.IsNaN(val)) return val.ToString();
                return string.Empty;
            }

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var txtVal = value as string;
            double val;
            if (string.IsNullOrEmpty(txtVal)) val = double.NaN;
            else if (!double.TryParse(txtVal, out val))
                return DependencyProperty.UnsetValue;

            if (targetType == typeof(float)) return double.IsNaN(val) ? float.NaN : (float) val;
            if (targetType == typeof(double)) return double.IsNaN(val) ? double.NaN : val;

            return DependencyProperty.UnsetValue;
        }

        #endregion IValueConverter Members
    }
}
