/*
 * Truncates or rounds numbers up to a given count of decimals by scaling with a power of ten,
 * cutting or taking the ceiling, then scaling back.
 */
using System;

namespace Braranex.SDK.CommonsUtils
{
  public static class MathUtils
  {
    public static decimal TruncateDecimal(decimal value, int precision)
    {
      if (precision == 0)
      {
        return decimal.Truncate(value);
      }
      else
      {
        // Example: 3.789m with precision 2 gives 378.9, truncated to 378, then divided to 3.78;
        // negative values are cut toward zero.
        decimal step = (decimal)Math.Pow(10, precision);
        return decimal.Truncate(step * value) / step;
      }
    }

    public static double RoundUp(double value, int decimals)
    {
      double step = Math.Pow(10, Convert.ToDouble(decimals));
      return Math.Ceiling(value * step) / step;
    }

    /// <summary>
    /// Ceiling moves toward positive infinity, so -1.234 with 2 decimals gives -1.23 while 1.231
    /// gives 1.24.
    /// </summary>
    public static decimal RoundUp(decimal value, int decimals)
    {
      decimal step = Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(decimals)));
      return Math.Ceiling(value * step) / step;
    }

  }
}
