/*
 * Builds fixed-width text fields from dates, strings and decimals padded with a chosen character.
 * LeftAlign pads on the right and RightAlign pads on the left. A missing or unparsable value
 * becomes a run of the padding character as wide as the field. Values longer than the width are
 * returned whole, except the integer part of PadDecimal when thousand separators are added.
 */
using System;
using System.Linq;
using System.Globalization;

namespace Braranex.SDK.CommonsUtils
{
  public static class PaddingUtils
  {
    public enum AlignmentTypes
    {
      LeftAlign = 0,
      RightAlign = 1
    }

    /// <summary>
    /// The date is written with SourceFormat and then parsed back by the string overload.
    /// </summary>
    public static string PadDateTime(DateTime Value, string SourceFormat, string Format, int Length, char PaddingChar, AlignmentTypes Alignment)
    {
      return PadDateTime(Value.ToString(SourceFormat), SourceFormat, Format, Length, PaddingChar, Alignment);
    }

    /// <summary>
    /// A null date goes through PadString with an empty value, which yields padding only.
    /// </summary>
    public static string PadDateTime(DateTime? Value, string SourceFormat, string Format, int Length, char PaddingChar, AlignmentTypes Alignment)
    {
      if (Value.HasValue)
      {
        return PadDateTime(Value.Value.ToString(SourceFormat), SourceFormat, Format, Length, PaddingChar, Alignment);
      }
      else
      {
        return PadString(string.Empty, Length, PaddingChar, Alignment);
      }
    }

    public static string PadDateTime(string Value, string SourceFormat, string Format, int Length, char PaddingChar, AlignmentTypes Alignment)
    {
      DateTime dt = new DateTime();
      string Result = null;

      // Parsing uses the exact SourceFormat with the current culture; a failure yields padding
      // only, not an exception.
      if (!string.IsNullOrEmpty(Value) && DateTime.TryParseExact(Value, SourceFormat, null, DateTimeStyles.None, out dt))
      {
        switch (Alignment)
        {
          case AlignmentTypes.LeftAlign:
            Result = dt.ToString(Format).PadRight(Length, PaddingChar);
            break;
          case AlignmentTypes.RightAlign:
            Result = dt.ToString(Format).PadLeft(Length, PaddingChar);
            break;
          default:
            throw new ArgumentException("Unsupported padding alignment");
        }

      }
      else
      {
        Result = new string(PaddingChar, Length);
      }
      return Result;
    }

    public static string PadString(string Value, int Length, AlignmentTypes Alignment)
    {
      return PadString(Value, Length, ' ', Alignment);
    }

    /// <summary>
    /// Null or empty input yields Length padding characters; a longer value comes back unchanged.
    /// </summary>
    public static string PadString(string Value, int Length, char PaddingChar, AlignmentTypes Alignment)
    {
      string Result = null;

      if (!string.IsNullOrEmpty(Value))
      {
        switch (Alignment)
        {
          case AlignmentTypes.LeftAlign:
            Result = Value.PadRight(Length, PaddingChar);
            break;
          case AlignmentTypes.RightAlign:
            Result = Value.PadLeft(Length, PaddingChar);
            break;
          default:
            throw new ArgumentException("Unsupported padding alignment");
        }
      }
      else
      {
        Result = new string(PaddingChar, Length);
      }
      return Result;
    }

    /// <summary>
    /// Both shorter overloads call the full version with InsertThousandSeparator set to false.
    /// </summary>
    public static string PadDecimal(decimal? Value, int IntPartLength, int DecPartLength, string DecSeparator, AlignmentTypes Alignment)
    {
      return PadDecimal(Value, IntPartLength, DecPartLength, DecSeparator, "", ' ', false, Alignment);
    }

    public static string PadDecimal(decimal? Value, int IntPartLength, int DecPartLength, string DecSeparator, char PaddingChar, AlignmentTypes Alignment)
    {
      return PadDecimal(Value, IntPartLength, DecPartLength, DecSeparator, null, PaddingChar, false, Alignment);
    }

    public static string PadDecimal(decimal? Value, int IntPartLength, int DecPartLength, string DecSeparator, string ThousandSeparator, char PaddingChar, bool InsertThousandSeparator, AlignmentTypes Alignment)
    {
      string result = null;
      string fmt = null;
      int totalLen = 0;

      // The width used for a null value counts the separator as one character: 5 integer and 2
      // decimal digits with "," give 8 padding characters.
      totalLen = IntPartLength + (DecSeparator.IsEmpty() ? 0 : 1) + DecPartLength;

      if (Value == null)
      {
        return new string(PaddingChar, totalLen);
      }

      if (IntPartLength == 0 && DecPartLength == 0)
      {
        return string.Empty;
      }

      if (IntPartLength == 0)
      {
        IntPartLength = 1;
      }

      // Only the last integer position is '0', so zero still prints a digit: 4 integer and 2
      // decimal digits give "###0.00", and 12.345 becomes "12.34". With no decimals the pattern is
      // all '#'.
      string intPattern = new string('#', IntPartLength);
      intPattern = intPattern.Substring(0, intPattern.Length - 1) + "0";
      if (DecPartLength > 0)
      {
        fmt = string.Format("{0}.{1}", intPattern, new string('0', DecPartLength));
      }
      else
      {
        fmt = new string('#', IntPartLength);
      }

      // The value is truncated, not rounded. Invariant culture makes '.' the separator, which is
      // split on below and replaced by DecSeparator.
      string tmpValue = MathUtils.TruncateDecimal(Value.Value, DecPartLength).ToString(fmt, CultureInfo.InvariantCulture);

      if (tmpValue.Length == 0)
      {
        // An all-'#' pattern prints zero as an empty string, so it is restored as "0".
        if (DecPartLength == 0)
        {
          tmpValue = "0";
        }
        else
        {
          tmpValue = string.Format("0.0");
        }

      }

      // parts[0] holds the integer digits, with the minus sign if any, and parts[1] the decimal
      // digits.
      string[] parts = tmpValue.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);

      if (InsertThousandSeparator && ThousandSeparator.IsEmpty() == false)
      {
        // Reversing the digits lets the groups be counted from the last digit; the minus sign is
        // removed before grouping and put back in front.
        string reversedValue = parts[0].ReverseChars();
        string[] revSubParts = reversedValue.TrimEnd('-').SplitOnFixedLengthSubStrings(3);
        parts[0] = (reversedValue.EndsWith("-") ? "-" : "") + string.Join(ThousandSeparator, revSubParts).ReverseChars();

        // The width counts one character for each separator. If grouping yields three groups for
        // "1234567", tmpLen is 9, and an IntPartLength of 6 drops the 3 leading characters.
        int tmpLen = reversedValue.Length + (revSubParts.Length - 1); //*** Add group separators.
        if (tmpLen > IntPartLength)
        {
          parts[0] = parts[0].Substring(tmpLen - IntPartLength, parts[0].Length - (tmpLen - IntPartLength));
        }

      }

      // Without a decimal part only the integer part is padded to IntPartLength, so the result is
      // narrower than the width used for null values.
      if (parts.Length == 1 || DecPartLength == 0)
      {
        switch (Alignment)
        {
          case AlignmentTypes.LeftAlign:
            result = parts[0].PadRight(IntPartLength, PaddingChar);
            break;
          case AlignmentTypes.RightAlign:
            result = parts[0].PadLeft(IntPartLength, PaddingChar);
            break;
          default:
            throw new ArgumentException("Unsupported padding alignment");
        }

      }
      else
      {
        switch (Alignment)
        {
          case AlignmentTypes.LeftAlign:
            // Both alignments pad the integer part on the left; for example 12.345 with 4 and 2
            // digits, ",", and '0' gives "0012,34".
            result = parts[0].PadLeft(IntPartLength, PaddingChar) + DecSeparator + parts[1];
            break;
          case AlignmentTypes.RightAlign:
            //*** Always keep the decimal separator to the side of the integer value.
            result = parts[0].PadLeft(IntPartLength, PaddingChar) + DecSeparator + parts[1];
            break;
          default:
            throw new ArgumentException("Unsupported padding alignment");
        }

      }

      return result;
    }

  }
}
