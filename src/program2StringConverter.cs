/*
 * Maps a program name to a check mark for display, where the UWP name shows the mark and anything
 * else shows blank; converting back gives the UWP name for the mark and an empty string otherwise.
 */
using System;
using System.Windows.Data;

namespace WindowPositionRestore {
    [ValueConversion(typeof(String), typeof(String))]
    public class program2StringConverter : IValueConverter {
        public Object Convert(Object value, Type targetType,
                              Object parameter, System.Globalization.CultureInfo culture) {
            return ((String)value == CommonCls.CUR_UWP_PROGRAM_NAME) ? "〇" : "";
        }

        public Object ConvertBack(Object value, Type targetType,
                                  Object parameter, System.Globalization.CultureInfo culture) {
            return ((String)value == "〇") ? CommonCls.CUR_UWP_PROGRAM_NAME : "";
        }
    }
}
