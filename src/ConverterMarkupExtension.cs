/*
 * Base for value converters that also act as XAML markup extensions, so XAML can use a converter
 * inline. ProvideValue hands back one T, created on first use and then cached; derived classes
 * supply Convert and ConvertBack.
 */
using System;
using System.Globalization;
using System.Windows.Markup;
using System.Windows.Data;

namespace UnMetalSaveManager
{
    public abstract class ConverterMarkupExtension<T> : MarkupExtension, IValueConverter where T : class, new()
    {
        /// <summary>
        /// Static fields exist once per closed generic type, so each T gets its own cached
        /// instance, shared by every use of it.
        /// </summary>
        private static T _converter = null;

        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public abstract object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);

        public override object ProvideValue(IServiceProvider serviceProvider) =>
            _converter ?? (_converter = new T());
    }
}
