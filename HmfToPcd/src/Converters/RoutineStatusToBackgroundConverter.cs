/*
 * Maps a bound RoutineStatus to a new SolidColorBrush for a row background, one-way only. Any
 * value that is not a RoutineStatus, including null, gets a transparent brush.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using HmfToPcd.Model;

namespace HmfToPcd.Converters;

/// <summary>
/// Converts RoutineStatus to a background brush for UI display.
/// </summary>
public class RoutineStatusToBackgroundConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is RoutineStatus status)
        {
            // The discard arm catches Pending and also any status value without a named arm, so an
            // unlisted enum value stays transparent as well.
            return status switch
            {
                RoutineStatus.Processing => new SolidColorBrush(Colors.Yellow),
                RoutineStatus.Completed => new SolidColorBrush(Colors.LightGreen),
                RoutineStatus.NotReplaced => new SolidColorBrush(Colors.LightBlue),
                RoutineStatus.MappingIssue => new SolidColorBrush(Colors.Orange),
                _ => new SolidColorBrush(Colors.Transparent) // Pending - transparent for no color
            };
        }

        return new SolidColorBrush(Colors.Transparent);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
