using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using LORROTIX.Pcdmis.Automation;
using LORROTIX.Pcdmis.Comments;
using LORROTIX.Pcdmis.Dimensions.ENUMS;
using LORROTIX.Pcdmis.Dimensions.Helpers;
using LORROTIX.Pcdmis.Wrapped;
using PCDLRN;

namespace LORROTIX.Pcdmis.Dimensions.Converters;

/// <summary>
/// Provides methods for converting various data types to and from string representations used within the context of dimensions.
/// </summary>
/// <remarks>The Converter class contains static methods for handling conversions between strings, enums, and
/// unique identifiers that are commonly used when working with dimension data. These methods are designed to facilitate
/// interoperability between different representations of dimension-related information. All methods are thread-safe and
/// do not modify shared state.</remarks>
public static class Converter
{
  /// <summary>
  /// Converts the enum type of <see cref="Command.DimensionCommand.TruePositionModifier"/> from <see cref="PCDLRN.Command"/> to <see cref="string"/> type.
  /// </summary>
  public static string DimTpAxisModifierToStringConverter(Command _cmmd)
  { // EnumTP_AXIS_MODIFIER
    // A null command and a command without a dimension part both give an empty string instead of
    // throwing.
    if (_cmmd?.DimensionCommand is not { } dc)
      return string.Empty;
    var str = dc.TruePositionModifier.ToString();
    // Only the text after the first underscore is kept, so "X_Y_Z" becomes "Y_Z". A name with no
    // underscore is returned whole.
    var i = str.IndexOf('_');
    return i < 0 ? str : str[(i + 1)..];
  }

  /// <summary>
  /// Converts the enum type passed into a <see cref="string"/> type.
  /// </summary>
  public static string EnumToStringConverter<T>(T _enum) where T : struct, Enum
  {
    var str = _enum.ToString();
    // This cuts at the last underscore, not the first, so "X_Y_Z" becomes "Z".
    var i = str.LastIndexOf('_');
    return i < 0 ? str : str[(i + 1)..];
  }

  /// <summary>
  /// Converts the enum type of <see cref="PCDLRN.Command.OUTPUT_TYPE"/> from <see cref="PCDLRN.Command"/> to <see cref="System.String"/> type.
  /// </summary>
  public static string OutputTypeEnumToStringConverter(Command _cmmd)
  { // EnumOUTPUTType
    if (_cmmd is null)
      return string.Empty;
    int v;
    try
    {
      // If the toggle cannot be read, the value falls back to 0, so the result is the name of
      // value 0.
      v = _cmmd.get_GetToggleValue(PCDLRN.ENUM_FIELD_TYPES.OUTPUT_TYPE, 0);
    }
    catch
    {
      v = 0;
    }
    // The byte cast keeps only the low 8 bits, so 257 maps to the same name as 1.
    return ((EnumOUTPUTType)(byte)v).ToString();
  }

  /// <summary>
  /// Converts the enum type of <see cref="PCDLRN.Command.GetFieldValue(PCDLRN.ENUM_FIELD_TYPES)"/> with condition from <see cref="PCDLRN.Command"/> to <see cref="System.String"/> type.
  /// </summary>
  public static string SegmentAxisTypeToStringConverter(Command _cmd, int segment)
  { // EnumGEOTOLType
    if (_cmd is null)
      return string.Empty;
    // The segment is passed as text, so segment 2 is sent as "SEG=2".
    var num = (int)_cmd.get_GetFieldValueEx(PCDLRN.ENUM_FIELD_TYPES.SEGMENT_TYPE, 1, $"SEG={segment}");
    return ((EnumGEOTOLType)num).ToString();
  }

  /// <summary>
  /// Attempts to parses an input <see cref="string"/> to its <see cref="double"/> value.
  /// </summary>
  public static double StringToDoubleConverter(string input)
  {
    if (string.IsNullOrWhiteSpace(input))
      return 0.0;
    var inputSpan = input.AsSpan().Trim();
    // Parsing follows the current culture, so "1,5" reads as 1.5 only where the comma is the
    // decimal separator. Text that does not parse gives 0.0, the same as a real zero.
    return !double.TryParse(inputSpan, NumberStyles.Float, CultureInfo.CurrentCulture, out var num) ? 0.0 : num;
  }

  /// <summary>
  /// Converts a <see cref="PcdUniqueId"/> type to its string representation.
  /// </summary>
  public static string UniqueIdToStringConverter(PcdUniqueId uid) =>
      uid is null ? string.Empty : string.Create(CultureInfo.InvariantCulture, $"{uid.Hi}{uid.Lo}");

  /// <summary>
  /// Converts the enum type of <see cref="Command.UNIT_TYPE"/> from <see cref="PCDLRN.Command"/> to a <see cref="System.String"/> type.
  /// </summary>
  public static string UnitTypeEnumToStringConverter(Command _cmmd)
  { // EnumUNITType
    if (_cmmd is null)
      return string.Empty;
    int v;
    try
    {
      v = _cmmd.get_GetToggleValue(PCDLRN.ENUM_FIELD_TYPES.UNIT_TYPE, 0);
    }
    catch
    {
      v = 0;
    }
    // Unlike the output type, this value is not narrowed to a byte before the cast.
    return ((EnumUNITType)v).ToString();
  }
}
