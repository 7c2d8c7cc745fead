/*
 * Shows an action's name as localized text by looking up its ActionName in the language resources.
 * Any other value is shown as an empty string.
 */
using System;
using System.Windows.Data;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace Profile.Converters
{
    public class LocalizedStringConverterForAction : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (value is RequestResponseModels.RequestResponseModels.ActionResponseModel)
            {
                var entry = value as RequestResponseModels.RequestResponseModels.ActionResponseModel;
                // No culture is passed, so the lookup uses the current UI culture. GetString
                // returns null when no entry matches the name.
                return LenguageResources.Language.ResourceManager.GetString(entry.ActionName);
            }
            else
            {
                return "";
            }
            

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Display-only: converting back always throws.
            throw new NotSupportedException();
        }
    }
}
