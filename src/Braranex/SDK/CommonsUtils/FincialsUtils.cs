using System;
using System.Linq;
using System.Text;

namespace Braranex.SDK.CommonsUtils
{
  public class FincialsUtils
  {
    public static bool ValidateItalianIBAN(string value, ref string controlCode)
    {
      string raisedError = null;
      return ValidateIBAN(value, new string[] { "IT", "SM" }, ref controlCode, ref raisedError);
    }

    public static bool ValidateIBAN(string value, ref string controlCode)
    {
      string raisedError = null;
      return ValidateIBAN(value, null, ref controlCode, ref raisedError);
    }

    public static bool ValidateIBAN(string value, string[] validCountryIDs, ref string controlCode, ref string raisedError)
    {
      controlCode = null;

      string iban = value.Trim().ToUpper();

      if (iban == string.Empty)
      {
        raisedError = "Invalid Iban length";
        return false;
      }

      if (iban.Length != 27)
      {
        raisedError = "Invalid Iban length";
        return false;
      }

      string nazione = iban.Substring(0, 2);
      foreach (char c in nazione.ToCharArray())
      {
        if (!Char.IsLetter(c))
        {
          return false;
        }
      }

      if (validCountryIDs != null && validCountryIDs.Length > 0)
      {
        bool countryFound = false;
        foreach (string countryID in validCountryIDs)
        {
          if (string.Compare(countryID, nazione, true) == 0)
          {
            countryFound = true;
            break;
          }
        }
        if (!countryFound)
        {
          raisedError = "Invalid country code";
          return false;
        }
      }

      try
      {
        string codiceControllo = GetIbanControlCode(iban);
        int resto;

        while (codiceControllo.Length > 6)
        {
          resto = int.Parse(codiceControllo.Substring(0, 6)) % 97;
          codiceControllo = resto.ToString() + codiceControllo.Substring(6);
        }

        resto = int.Parse(codiceControllo) % 97;

        if (resto != 1)
        {
          raisedError = "Control code check";
          return false;
        }

        controlCode = codiceControllo;
        return true;

      }
      catch
      {
        return false;
      }
    }

    public static string GetIbanControlCode(string codiceIBAN)
    {
      var codice = new StringBuilder();
      string riordinato = codiceIBAN.Substring(4) + codiceIBAN.Substring(0, 4);

      for (int i = 0; i < riordinato.Length; i++)
      {
        char c = riordinato[i];
        const string tabInternaControllo = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        int num = tabInternaControllo.IndexOf(c);

        if (num == -1)
        {
          throw new Exception("Caratteri non validi nella stringa");
        }

        codice.Append(num);
      }

      return codice.ToString();

    }

  }
}
