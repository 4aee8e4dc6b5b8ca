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
        decimal step = (decimal)Math.Pow(10, precision);
        decimal tmp = decimal.Truncate(step * value);
        return tmp / step;
      }
    }

    public static double RoundUp(double value, int decimals)
    {
      double temp = Math.Pow(10, Convert.ToDouble(decimals));
      return Math.Ceiling(value * temp) / temp;
    }

    public static decimal RoundUp(decimal value, int decimals)
    {
      decimal temp = Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(decimals)));
      return Math.Ceiling(value * temp) / temp;
    }

  }
}
