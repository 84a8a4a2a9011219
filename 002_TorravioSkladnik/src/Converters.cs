/*
 * Value converters for bindings. Boolean inputs treat anything other than a true bool, including
 * null, as false. Each one-way converter throws if written back.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Torravio.Skladnik
{
    public class NegationConverter : IValueConverter
    {
        /// <summary>
        /// Negation is its own inverse, so ConvertBack reuses Convert. A null or non-bool value
        /// becomes true.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Convert(value, targetType, parameter, culture);
    }

    /// <summary>
    /// True for a text that is not empty.
    /// </summary>
    public class AnyTextConverter : IValueConverter
    {
        /// <summary>
        /// The "as" cast turns non-string values into null, so numbers read as empty.
        /// Whitespace-only text also counts as empty.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrWhiteSpace(value as string);
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Done green, not done red.
    /// </summary>
    public class Logical2ColorConverter : IValueConverter
    {
        /// <summary>
        /// Both keys must exist in the application resources, because page resources are not
        /// searched. A non-bool value picks "Red".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            Application.Current.Resources[value is bool b && b ? "Green" : "Red"];
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// The icon font's check mark for done, an empty square otherwise.
    /// </summary>
    public class Bool2IcoConverter : IValueConverter
    {
        /// <summary>
        /// A non-bool value gets the empty square.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool b && b ? "\uf00c" : "\uf0c8";
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Text that is not a number reads as 0.
    /// </summary>
    public class IntToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value?.ToString();
        /// <summary>
        /// For example, "12" becomes 12, while "abc", "" or null become 0. Any unparsable input
        /// therefore writes 0 to the source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => int.TryParse(value as string, out int n) ? n : 0;
    }
}
