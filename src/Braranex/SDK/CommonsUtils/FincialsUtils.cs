/*
 * Validates IBAN strings step by step and stops at the first failure. The trimmed, upper-cased
 * text must pass a per-country length lookup, have a two-letter prefix, optionally match an
 * allowed country list, and finally pass the mod-97 check. GetIbanControlCode turns the rearranged
 * IBAN into a string of digits, which ValidateIBAN reduces in chunks so that no large integer type
 * is needed. Results come back as a bool, plus an error text and the reduced check value through
 * ref parameters.
 */
using System;
using System.Linq;
using System.Text;

namespace Braranex.SDK.CommonsUtils
{
  public class FincialsUtils
  {
    //*** IBAN length of each country (ISO 13616 registry).
    private const string IbanLengths = "AD24 AE23 AL28 AT20 AZ28 BA20 BE16 BG22 BH22 BI27 BR29 BY28 CH21 CR22 CY28 CZ24 DE22 DJ27 DK18 DO28 EE20 " +
      "EG29 ES24 FI18 FK18 FO18 FR27 GB22 GE22 GI23 GL18 GR27 GT28 HR21 HU28 IE22 IL23 IQ23 IS26 IT27 JO30 KW30 KZ20 LB28 LC32 LI21 LT20 " +
      "LU20 LV21 LY25 MC27 MD24 ME22 MK19 MN20 MR27 MT31 MU30 NI28 NL18 NO15 OM23 PK24 PL28 PS29 PT25 QA29 RO24 RS22 RU33 SA24 SC31 SD18 " +
      "SE24 SI19 SK24 SM27 SO23 ST25 SV28 TL23 TN24 TR26 UA29 VA22 VG24 XK20 YE30";

    /// <summary>
    /// Accepts only the IT and SM prefixes; the error text is discarded.
    /// </summary>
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

      // Trim is called directly on value, so a null value throws rather than returning false.
      string iban = value.Trim().ToUpper();

      if (iban == string.Empty)
      {
        raisedError = "Invalid Iban length";
        return false;
      }

      // The prefix followed by the length in decimal is looked up with Contains, a plain substring
      // search in the table.
      if (iban.Length < 15 || !IbanLengths.Contains(iban.Substring(0, 2) + iban.Length))
      {
        raisedError = "Invalid Iban length";
        return false;
      }

      string nazione = iban.Substring(0, 2);
      foreach (char c in nazione.ToCharArray())
      {
        // A non-letter prefix fails without setting raisedError.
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
          // The country comparison ignores case.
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

        // Each pass replaces the first six digits with their remainder mod 97. Example: "12345678"
        // gives 123456 % 97 = 72, then "7278" % 97 = 3, which fails because only a remainder of 1
        // is valid.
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

        // controlCode receives the final reduced chunk of at most six digits, not the full digit
        // string.
        controlCode = codiceControllo;
        return true;

      }
      catch
      {
        // Any exception, such as a character outside 0-9 and A-Z, yields false with no error text.
        return false;
      }
    }

    /// <summary>
    /// Moves the first four characters to the end, then writes each character as its index in the
    /// digits-then-letters alphabet: digits stay as they are and A-Z become 10-35, so "AB" becomes
    /// "1011". The input must have at least four characters.
    /// </summary>
    public static string GetIbanControlCode(string codiceIBAN)
    {
      var codice = new StringBuilder();
      string riordinato = codiceIBAN.Substring(4) + codiceIBAN.Substring(0, 4);

      for (int i = 0; i < riordinato.Length; i++)
      {
        char c = riordinato[i];
        const string tabInternaControllo = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        int valore = tabInternaControllo.IndexOf(c);

        if (valore == -1)
        {
          throw new Exception("Caratteri non validi nella stringa");
        }

        codice.Append(valore);
      }

      return codice.ToString();

    }

  }
}
