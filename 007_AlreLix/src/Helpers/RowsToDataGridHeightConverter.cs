using System;
using System.Globalization;
using Avalonia.Data.Converters;

namespace AlreLix.Helpers
{
    /// <summary>
    /// Converts number of rows into a proper DataGrid height.
    /// </summary>
    public class RowsToDataGridHeightConverter : IValueConverter
    {
        /// <summary>
        /// Height of a single row in pixels (including padding and grid lines).
        /// </summary>
        public double RowHeight { get; set; } = 28;

        /// <summary>
        /// Height of the DataGrid header row in pixels.
        /// </summary>
        public double HeaderHeight { get; set; } = 34;

        public double MinHeight { get; set; } = 70;
        public double MaxHeight { get; set; } = 420;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Robust: accept int only, default to 0 if null or wrong type
            int rows = value is int count ? count : 0;

            // The extra 7 pixels are added on top of header and rows. With the defaults, 3 rows
            // give 34 + 84 + 7 = 125.
            double height =
                HeaderHeight +
                rows * RowHeight +
                7;

            // The height is clamped to 70–420, which is the height of 13 rows and more.
            if (height < MinHeight) height = MinHeight;
            if (height > MaxHeight) height = MaxHeight;

            return height;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
