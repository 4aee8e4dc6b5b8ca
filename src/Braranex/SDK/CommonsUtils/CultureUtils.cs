/*
 * Converts language codes between the ISO 639-1 two-letter form and the ISO 639-2 terminology (T)
 * and bibliographic (B) three-letter forms, and builds CultureInfo objects from such codes. The
 * public CultureUtils methods check their arguments and hand off to the nested LanguageNamesCache.
 * Its GetCulture turns any input code into a two-letter name and then asks .NET for a culture with
 * that name. ConvertLanguageName runs GetCulture first to validate the input, builds the culture
 * again, and then reads the output code either from the culture itself (two-letter and T forms) or
 * from a fixed table keyed by the two-letter name (B form). LanguageNamesCache holds no fields, so
 * every call recomputes its answer from the switch tables and calls may come in any order.
 */
using System;
using System.Globalization;
namespace Braranex.SDK.CommonsUtils
{
    /// <summary>
    /// Provides properties returning frequently used cultures.
    /// </summary>
    public static class CultureUtils
    {
        #region Public static methods
        /// <summary>
        /// Retrieves the international name of a language.
        /// </summary>
        /// <param name="culture">The object that contains the culture properties to look.</param>
        /// <param name="outputLanguageNameFormat">Format of the language code for output.</param>
        /// <returns>The international name of the language.</returns>
        public static string GetLanguageName(CultureInfo culture, ISOLanguageNameFormats outputLanguageNameFormat)
        {
            // A null culture returns null before any lookup. Otherwise the culture's two-letter
            // name is sent as ISO 639-1 input when it has exactly two characters, and as ISO
            // 639-2T input in any other case; GetCulture then demands exactly three characters and
            // throws ArgumentException for any other length. Example: a culture whose two-letter
            // name is "fr", asked for ISO639_2T output, goes through ConvertLanguageName("fr",
            // ISO639_1, ISO639_2T), which builds CultureInfo("fr") and returns its
            // ThreeLetterISOLanguageName.
            if (culture == null)
                return null;
            // A language without a two-letter code has its three-letter code there.
            return LanguageNamesCache.ConvertLanguageName(culture.TwoLetterISOLanguageName,
                culture.TwoLetterISOLanguageName.Length == 2 ? ISOLanguageNameFormats.ISO639_1 : ISOLanguageNameFormats.ISO639_2T, outputLanguageNameFormat);
        }
        /// <summary>
        /// Retrieves the culture of a language by its ISO code.
        /// </summary>
        /// <param name="languageName">The input ISO code of language.</param>
        /// <param name="inputNameFormat">Format of the language code for input.</param>
        /// <returns>The culture of a language by its ISO code.</returns>
        public static CultureInfo GetNewFromISOLanguageName(string languageName,
            ISOLanguageNameFormats inputNameFormat)
        {
            // The only check made here is the emptiness test; length and format checks happen
            // later in GetCulture, which throws its own ArgumentException when the length does not
            // fit the declared format.
            if (languageName.IsEmpty())
                throw new ArgumentException("languageName parameter cannot be null or empty");
            // The result is null when the code has no entry in the relevant table or .NET has no
            // culture for the mapped two-letter name. For example, "ger" given as ISO639_2B is
            // mapped to "de", and the culture for "de" is returned. A three-letter code passed as
            // ISO639_1 throws instead, because that format requires exactly two characters.
            return LanguageNamesCache.GetCulture(languageName, inputNameFormat);
        }
        /// <summary>
        /// Available formats of language code name.
        /// </summary>
        public enum ISOLanguageNameFormats
        {
            /// <summary>
            /// The members take the implicit values 0, 1 and 2. GetCulture requires two characters
            /// for ISO639_1 and three for both ISO639_2T and ISO639_2B, and throws for any value
            /// outside these three. ConvertLanguageName returns null when the output format is
            /// outside these three.
            /// </summary>
            ISO639_1,
            ISO639_2T,
            ISO639_2B
        }
        #endregion
        #region Language names cache
        /// <summary>
        /// Provide cached list of language names.
        /// </summary>
        static class LanguageNamesCache
        {
            #region Private static methods
            /// <summary>
            /// Get language code formatter in ISO 639-2b
            /// </summary>
            /// <param name="isoLanguageCode">Language culture code.</param>
            /// <returns>Language code formatter in ISO 639-2b</returns>
            static string GetIsoLanguageNameFrom6391To6392B(string isoLanguageCode)
            {
                // This is the only table that produces B codes; ConvertLanguageName reaches it
                // with the culture's TwoLetterISOLanguageName when ISO639_2B output is requested.
                // An input that fails the emptiness check returns null without entering the
                // switch.
                if (isoLanguageCode.IsEmpty()) return null;
                string ret;
                //http://www.w3schools.com/tags/ref_language_codes.asp
                switch (isoLanguageCode.ToLower())
                {
                    // Matching runs on the lowered input, so "DE" hits the "de" case. Each case
                    // sets ret once and breaks, so exactly one branch decides the result.
                    case "ar":
                        ret = "ara";
                        break;
                    case "bg":
                        ret = "bul";
                        break;
                    case "ca":
                        ret = "cat";
                        break;
                    case "cs":
                        ret = "cze";
                        break;
                    case "da":
                        ret = "dan";
                        break;
                    // Here "de" gives "ger", while the T table below accepts "deu" for the same
                    // two-letter name; T output never uses this table and is read from the culture
                    // instead.
                    case "de":
                        ret = "ger";
                        break;
                    case "el":
                        ret = "gre";
                        break;
                    case "en":
                        ret = "eng";
                        break;
                    case "es":
                        ret = "spa";
                        break;
                    case "fi":
                        ret = "fin";
                        break;
                    case "fr":
                        ret = "fre";
                        break;
                    case "he":
                        ret = "heb";
                        break;
                    case "hu":
                        ret = "hun";
                        break;
                    case "is":
                        ret = "ice";
                        break;
                    case "it":
                        ret = "ita";
                        break;
                    case "ja":
                        ret = "jpn";
                        break;
                    case "ko":
                        ret = "kor";
                        break;
                    case "nl":
                        ret = "dut";
                        break;
                    // Both "no" and "nb" (further down) map to "nob", but both reverse tables send
                    // "nob" back to "no" only. A round trip such as "nb" to B and back therefore
                    // ends at "no", not "nb".
                    case "no":
                        ret = "nob";
                        break;
                    case "pl":
                        ret = "pol";
                        break;
                    case "pt":
                        ret = "por";
                        break;
                    case "rm":
                        ret = "roh";
                        break;
                    case "ro":
                        ret = "rum";
                        break;
                    case "ru":
                        ret = "rus";
                        break;
                    case "hr":
                        ret = "hrv";
                        break;
                    case "sk":
                        ret = "slo";
                        break;
                    case "sq":
                        ret = "alb";
                        break;
                    case "sv":
                        ret = "swe";
                        break;
                    case "th":
                        ret = "tha";
                        break;
                    case "tr":
                        ret = "tur";
                        break;
                    case "ur":
                        ret = "urd";
                        break;
                    case "id":
                        ret = "ind";
                        break;
                    case "uk":
                        ret = "ukr";
                        break;
                    case "be":
                        ret = "bel";
                        break;
                    case "sl":
                        ret = "slv";
                        break;
                    case "et":
                        ret = "est";
                        break;
                    case "lv":
                        ret = "lav";
                        break;
                    case "lt":
                        ret = "lit";
                        break;
                    case "tg":
                        ret = "tgk";
                        break;
                    case "fa":
                        ret = "per";
                        break;
                    case "vi":
                        ret = "vie";
                        break;
                    case "hy":
                        ret = "arm";
                        break;
                    case "az":
                        ret = "aze";
                        break;
                    case "eu":
                        ret = "baq";
                        break;
                    case "mk":
                        ret = "mac";
                        break;
                    case "tn":
                        ret = "tsn";
                        break;
                    case "xh":
                        ret = "xho";
                        break;
                    case "zu":
                        ret = "zul";
                        break;
                    case "af":
                        ret = "afr";
                        break;
                    case "ka":
                        ret = "geo";
                        break;
                    case "fo":
                        ret = "fao";
                        break;
                    case "hi":
                        ret = "hin";
                        break;
                    case "mt":
                        ret = "mlt";
                        break;
                    case "se":
                        ret = "sme";
                        break;
                    case "ga":
                        ret = "gle";
                        break;
                    case "ms":
                        ret = "may";
                        break;
                    case "kk":
                        ret = "kaz";
                        break;
                    case "ky":
                        ret = "kir";
                        break;
                    case "sw":
                        ret = "swa";
                        break;
                    case "tk":
                        ret = "tuk";
                        break;
                    case "uz":
                        ret = "uzb";
                        break;
                    case "tt":
                        ret = "tat";
                        break;
                    case "bn":
                        ret = "bng";
                        break;
                    case "pa":
                        ret = "pan";
                        break;
                    case "gu":
                        ret = "guj";
                        break;
                    case "or":
                        ret = "ori";
                        break;
                    case "ta":
                        ret = "tam";
                        break;
                    case "te":
                        ret = "tel";
                        break;
                    case "kn":
                        ret = "kan";
                        break;
                    case "ml":
                        ret = "mym";
                        break;
                    case "as":
                        ret = "asm";
                        break;
                    case "mr":
                        ret = "mar";
                        break;
                    case "sa":
                        ret = "san";
                        break;
                    case "mn":
                        ret = "mon";
                        break;
                    case "bo":
                        ret = "tib";
                        break;
                    case "cy":
                        ret = "wel";
                        break;
                    case "km":
                        ret = "khm";
                        break;
                    case "lo":
                        ret = "lao";
                        break;
                    case "gl":
                        ret = "glg";
                        break;
                    case "si":
                        ret = "sin";
                        break;
                    case "iu":
                        ret = "iku";
                        break;
                    case "am":
                        ret = "amh";
                        break;
                    case "ne":
                        ret = "nep";
                        break;
                    case "fy":
                        ret = "fry";
                        break;
                    case "ps":
                        ret = "pus";
                        break;
                    case "dv":
                        ret = "div";
                        break;
                    case "ha":
                        ret = "hau";
                        break;
                    case "yo":
                        ret = "yor";
                        break;
                    case "ba":
                        ret = "bak";
                        break;
                    case "lb":
                        ret = "ltz";
                        break;
                    case "kl":
                        ret = "kal";
                        break;
                    case "ig":
                        ret = "ibo";
                        break;
                    case "ii":
                        ret = "iii";
                        break;
                    case "br":
                        ret = "bre";
                        break;
                    case "ug":
                        ret = "uig";
                        break;
                    case "mi":
                        ret = "mao";
                        break;
                    case "oc":
                        ret = "oci";
                        break;
                    case "co":
                        ret = "cos";
                        break;
                    case "rw":
                        ret = "kin";
                        break;
                    case "wo":
                        ret = "wol";
                        break;
                    case "gd":
                        ret = "gla";
                        break;
                    // "zh" gives "chi" here, and the B table maps "chi" back to "zh", so the two
                    // tables agree on this entry.
                    case "zh":
                        ret = "chi";
                        break;
                    case "nn":
                        ret = "nno";
                        break;
                    case "bs":
                        ret = "bsb";
                        break;
                    // This second source of "nob" is why the mapping is not one-to-one in this
                    // direction; see the "no" case above.
                    case "nb":
                        ret = "nob";
                        break;
                    case "sr":
                        ret = "srp";
                        break;
                    // Any two-letter name not listed yields null. ConvertLanguageName returns that
                    // null for ISO639_2B output even though a valid culture was found for the
                    // input.
                    default:
                        ret = null;
                        break;
                }
                // The single exit point returns either the matched three-letter code or the null
                // from the default branch.
                return ret;
            }
            /// <summary>
            /// Get language code formatter in ISO 639-1
            /// </summary>
            /// <param name="iso6392LanguageCode">Language culture code.</param>
            /// <returns>Language code formatter in ISO 639-1</returns>
            static string GetIsoLanguageNameFromIso6392TFormat(string iso6392LanguageCode)
            {
                // This table is the reverse lookup for ISO 639-2T input. GetCulture calls it to
                // find the two-letter name. ConvertLanguageName calls it a second time to rebuild
                // the culture, so both calls see the same result for the same input.
                if (iso6392LanguageCode.IsEmpty()) return null;
                string ret;
                //http://www.w3schools.com/tags/ref_language_codes.asp
                switch (iso6392LanguageCode.ToLower())
                {
                    // Input is lowered before matching, so "ARA" and "ara" give the same result.
                    // Where the T and B codes are equal, as here, the B table holds an identical
                    // entry. Where they differ, each table holds only its own form, as with "deu"
                    // here and "ger" in the B table.
                    case "ara":
                        ret = "ar";
                        break;
                    case "bul":
                        ret = "bg";
                        break;
                    case "cat":
                        ret = "ca";
                        break;
                    // "ces" is the T form here. The B table expects "cze" instead, and both
                    // resolve to "cs". Passing "cze" as ISO639_2T therefore falls to the default
                    // branch.
                    case "ces":
                        ret = "cs";
                        break;
                    case "dan":
                        ret = "da";
                        break;
                    case "deu":
                        ret = "de";
                        break;
                    case "ell":
                        ret = "el";
                        break;
                    case "eng":
                        ret = "en";
                        break;
                    case "spa":
                        ret = "es";
                        break;
                    case "fin":
                        ret = "fi";
                        break;
                    case "fra":
                        ret = "fr";
                        break;
                    case "heb":
                        ret = "he";
                        break;
                    case "hun":
                        ret = "hu";
                        break;
                    case "isl":
                        ret = "is";
                        break;
                    case "ita":
                        ret = "it";
                        break;
                    case "jpn":
                        ret = "ja";
                        break;
                    case "kor":
                        ret = "ko";
                        break;
                    case "nld":
                        ret = "nl";
                        break;
                    // "nob" resolves to "no". No case in this table yields "nb", so a T lookup can
                    // never give back that two-letter name.
                    case "nob":
                        ret = "no";
                        break;
                    case "pol":
                        ret = "pl";
                        break;
                    case "por":
                        ret = "pt";
                        break;
                    case "roh":
                        ret = "rm";
                        break;
                    case "ron":
                        ret = "ro";
                        break;
                    case "rus":
                        ret = "ru";
                        break;
                    case "hrv":
                        ret = "hr";
                        break;
                    case "slk":
                        ret = "sk";
                        break;
                    case "sqi":
                        ret = "sq";
                        break;
                    case "swe":
                        ret = "sv";
                        break;
                    case "tha":
                        ret = "th";
                        break;
                    case "tur":
                        ret = "tr";
                        break;
                    case "urd":
                        ret = "ur";
                        break;
                    case "ind":
                        ret = "id";
                        break;
                    case "ukr":
                        ret = "uk";
                        break;
                    case "bel":
                        ret = "be";
                        break;
                    case "slv":
                        ret = "sl";
                        break;
                    case "est":
                        ret = "et";
                        break;
                    case "lav":
                        ret = "lv";
                        break;
                    case "lit":
                        ret = "lt";
                        break;
                    case "tgk":
                        ret = "tg";
                        break;
                    // "fas" maps to "fa" here, while the forward table turns "fa" into "per"; B
                    // input expects "per".
                    case "fas":
                        ret = "fa";
                        break;
                    case "vie":
                        ret = "vi";
                        break;
                    case "hye":
                        ret = "hy";
                        break;
                    case "aze":
                        ret = "az";
                        break;
                    case "eus":
                        ret = "eu";
                        break;
                    case "mkd":
                        ret = "mk";
                        break;
                    case "tsn":
                        ret = "tn";
                        break;
                    case "xho":
                        ret = "xh";
                        break;
                    case "zul":
                        ret = "zu";
                        break;
                    case "afr":
                        ret = "af";
                        break;
                    case "kat":
                        ret = "ka";
                        break;
                    case "fao":
                        ret = "fo";
                        break;
                    case "hin":
                        ret = "hi";
                        break;
                    case "mlt":
                        ret = "mt";
                        break;
                    case "sme":
                        ret = "se";
                        break;
                    case "gle":
                        ret = "ga";
                        break;
                    case "msa":
                        ret = "ms";
                        break;
                    case "kaz":
                        ret = "kk";
                        break;
                    case "kir":
                        ret = "ky";
                        break;
                    case "swa":
                        ret = "sw";
                        break;
                    case "tuk":
                        ret = "tk";
                        break;
                    case "uzb":
                        ret = "uz";
                        break;
                    case "tat":
                        ret = "tt";
                        break;
                    case "bng":
                        ret = "bn";
                        break;
                    case "pan":
                        ret = "pa";
                        break;
                    case "guj":
                        ret = "gu";
                        break;
                    case "ori":
                        ret = "or";
                        break;
                    case "tam":
                        ret = "ta";
                        break;
                    case "tel":
                        ret = "te";
                        break;
                    case "kan":
                        ret = "kn";
                        break;
                    case "mym":
                        ret = "ml";
                        break;
                    case "asm":
                        ret = "as";
                        break;
                    case "mar":
                        ret = "mr";
                        break;
                    case "san":
                        ret = "sa";
                        break;
                    case "mon":
                        ret = "mn";
                        break;
                    case "tib":
                        ret = "bo";
                        break;
                    case "cym":
                        ret = "cy";
                        break;
                    case "khm":
                        ret = "km";
                        break;
                    case "lao":
                        ret = "lo";
                        break;
                    case "glg":
                        ret = "gl";
                        break;
                    case "sin":
                        ret = "si";
                        break;
                    case "iku":
                        ret = "iu";
                        break;
                    case "amh":
                        ret = "am";
                        break;
                    case "nep":
                        ret = "ne";
                        break;
                    case "fry":
                        ret = "fy";
                        break;
                    case "pus":
                        ret = "ps";
                        break;
                    case "div":
                        ret = "dv";
                        break;
                    case "hau":
                        ret = "ha";
                        break;
                    case "yor":
                        ret = "yo";
                        break;
                    case "bak":
                        ret = "ba";
                        break;
                    case "ltz":
                        ret = "lb";
                        break;
                    case "kal":
                        ret = "kl";
                        break;
                    case "ibo":
                        ret = "ig";
                        break;
                    case "iii":
                        ret = "ii";
                        break;
                    case "bre":
                        ret = "br";
                        break;
                    case "uig":
                        ret = "ug";
                        break;
                    case "mri":
                        ret = "mi";
                        break;
                    case "oci":
                        ret = "oc";
                        break;
                    case "cos":
                        ret = "co";
                        break;
                    case "kin":
                        ret = "rw";
                        break;
                    case "wol":
                        ret = "wo";
                        break;
                    case "gla":
                        ret = "gd";
                        break;
                    // The T form "zho" and the B form "chi" both lead to "zh".
                    case "zho":
                        ret = "zh";
                        break;
                    case "nno":
                        ret = "nn";
                        break;
                    case "bsb":
                        ret = "bs";
                        break;
                    case "srp":
                        ret = "sr";
                        break;
                    // A T code missing from this table yields null, even when .NET itself would
                    // know the language. GetCulture then stops before building a culture.
                    default:
                        ret = null;
                        break;
                }
                // Returns the two-letter name or null. GetCulture and ConvertLanguageName both
                // depend on this value being a name that CultureInfo accepts.
                return ret;
            }
            /// <summary>
            /// Get language code formatter in ISO 639-1
            /// </summary>
            /// <param name="iso6392BLanguageCode">Language culture code.</param>
            /// <returns>Language code formatter in ISO 639-1</returns>
            static string GetIsoLanguageNameFromIso6392BFormat(string iso6392BLanguageCode)
            {
                // This table is the reverse lookup for ISO 639-2B input, used by GetCulture and
                // again by ConvertLanguageName in the same way as the T table. An input that fails
                // the emptiness check returns null at once.
                if (iso6392BLanguageCode.IsEmpty()) return null;
                string ret;
                //http://www.w3schools.com/tags/ref_language_codes.asp
                switch (iso6392BLanguageCode.ToLower())
                {
                    // Matching is on the lowered input. Rows whose B code equals the T code repeat
                    // the T table's result, so "ara" gives "ar" under either format.
                    case "ara":
                        ret = "ar";
                        break;
                    case "bul":
                        ret = "bg";
                        break;
                    case "cat":
                        ret = "ca";
                        break;
                    // "cze" is the B form; "ces" is accepted only by the T table, and both resolve
                    // to "cs".
                    case "cze":
                        ret = "cs";
                        break;
                    case "dan":
                        ret = "da";
                        break;
                    case "ger":
                        ret = "de";
                        break;
                    case "gre":
                        ret = "el";
                        break;
                    case "eng":
                        ret = "en";
                        break;
                    case "spa":
                        ret = "es";
                        break;
                    case "fin":
                        ret = "fi";
                        break;
                    case "fre":
                        ret = "fr";
                        break;
                    case "heb":
                        ret = "he";
                        break;
                    case "hun":
                        ret = "hu";
                        break;
                    case "ice":
                        ret = "is";
                        break;
                    case "ita":
                        ret = "it";
                        break;
                    case "jpn":
                        ret = "ja";
                        break;
                    case "kor":
                        ret = "ko";
                        break;
                    case "dut":
                        ret = "nl";
                        break;
                    // As in the T table, "nob" becomes "no". Example: ConvertLanguageName("nob",
                    // ISO639_2B, ISO639_1) builds CultureInfo("no") and returns that culture's
                    // two-letter name.
                    case "nob":
                        ret = "no";
                        break;
                    case "pol":
                        ret = "pl";
                        break;
                    case "por":
                        ret = "pt";
                        break;
                    case "roh":
                        ret = "rm";
                        break;
                    case "rum":
                        ret = "ro";
                        break;
                    case "rus":
                        ret = "ru";
                        break;
                    case "hrv":
                        ret = "hr";
                        break;
                    case "slo":
                        ret = "sk";
                        break;
                    case "alb":
                        ret = "sq";
                        break;
                    case "swe":
                        ret = "sv";
                        break;
                    case "tha":
                        ret = "th";
                        break;
                    case "tur":
                        ret = "tr";
                        break;
                    case "urd":
                        ret = "ur";
                        break;
                    case "ind":
                        ret = "id";
                        break;
                    case "ukr":
                        ret = "uk";
                        break;
                    case "bel":
                        ret = "be";
                        break;
                    case "slv":
                        ret = "sl";
                        break;
                    case "est":
                        ret = "et";
                        break;
                    case "lav":
                        ret = "lv";
                        break;
                    case "lit":
                        ret = "lt";
                        break;
                    case "tgk":
                        ret = "tg";
                        break;
                    // "per" is the B code that the forward table produces for "fa", so converting
                    // "fa" to B and back returns "fa".
                    case "per":
                        ret = "fa";
                        break;
                    case "vie":
                        ret = "vi";
                        break;
                    case "arm":
                        ret = "hy";
                        break;
                    case "aze":
                        ret = "az";
                        break;
                    case "baq":
                        ret = "eu";
                        break;
                    case "mac":
                        ret = "mk";
                        break;
                    case "tsn":
                        ret = "tn";
                        break;
                    case "xho":
                        ret = "xh";
                        break;
                    case "zul":
                        ret = "zu";
                        break;
                    case "afr":
                        ret = "af";
                        break;
                    case "geo":
                        ret = "ka";
                        break;
                    case "fao":
                        ret = "fo";
                        break;
                    case "hin":
                        ret = "hi";
                        break;
                    case "mlt":
                        ret = "mt";
                        break;
                    case "sme":
                        ret = "se";
                        break;
                    case "gle":
                        ret = "ga";
                        break;
                    case "may":
                        ret = "ms";
                        break;
                    case "kaz":
                        ret = "kk";
                        break;
                    case "kir":
                        ret = "ky";
                        break;
                    case "swa":
                        ret = "sw";
                        break;
                    case "tuk":
                        ret = "tk";
                        break;
                    case "uzb":
                        ret = "uz";
                        break;
                    case "tat":
                        ret = "tt";
                        break;
                    case "bng":
                        ret = "bn";
                        break;
                    case "pan":
                        ret = "pa";
                        break;
                    case "guj":
                        ret = "gu";
                        break;
                    case "ori":
                        ret = "or";
                        break;
                    case "tam":
                        ret = "ta";
                        break;
                    case "tel":
                        ret = "te";
                        break;
                    case "kan":
                        ret = "kn";
                        break;
                    case "mym":
                        ret = "ml";
                        break;
                    case "asm":
                        ret = "as";
                        break;
                    case "mar":
                        ret = "mr";
                        break;
                    case "san":
                        ret = "sa";
                        break;
                    case "mon":
                        ret = "mn";
                        break;
                    case "tib":
                        ret = "bo";
                        break;
                    case "wel":
                        ret = "cy";
                        break;
                    case "khm":
                        ret = "km";
                        break;
                    case "lao":
                        ret = "lo";
                        break;
                    case "glg":
                        ret = "gl";
                        break;
                    case "sin":
                        ret = "si";
                        break;
                    case "iku":
                        ret = "iu";
                        break;
                    case "amh":
                        ret = "am";
                        break;
                    case "nep":
                        ret = "ne";
                        break;
                    case "fry":
                        ret = "fy";
                        break;
                    case "pus":
                        ret = "ps";
                        break;
                    case "div":
                        ret = "dv";
                        break;
                    case "hau":
                        ret = "ha";
                        break;
                    case "yor":
                        ret = "yo";
                        break;
                    case "bak":
                        ret = "ba";
                        break;
                    case "ltz":
                        ret = "lb";
                        break;
                    case "kal":
                        ret = "kl";
                        break;
                    case "ibo":
                        ret = "ig";
                        break;
                    case "iii":
                        ret = "ii";
                        break;
                    case "bre":
                        ret = "br";
                        break;
                    case "uig":
                        ret = "ug";
                        break;
                    case "mao":
                        ret = "mi";
                        break;
                    case "oci":
                        ret = "oc";
                        break;
                    case "cos":
                        ret = "co";
                        break;
                    case "kin":
                        ret = "rw";
                        break;
                    case "wol":
                        ret = "wo";
                        break;
                    case "gla":
                        ret = "gd";
                        break;
                    // "chi" leads to "zh", matching the forward table's "zh" to "chi" entry, so
                    // this pair round-trips.
                    case "chi":
                        ret = "zh";
                        break;
                    case "nno":
                        ret = "nn";
                        break;
                    case "bsb":
                        ret = "bs";
                        break;
                    case "srp":
                        ret = "sr";
                        break;
                    // A B code missing from this table yields null, which ends GetCulture's lookup
                    // before a culture is built.
                    default:
                        ret = null;
                        break;
                }
                // Returns the two-letter name or null, the same contract as the T table.
                return ret;
            }

            #endregion
            #region Public static methods
            /// <summary>
            /// Retrieves the international name of a language.
            /// </summary>
            /// <param name="languageName">Input name to convert in another format.</param>
            /// <param name="inputlanguageNameFormat">Format of the input language code. </param>
            /// <param name="outputLanguageNameFormat">Format of the language code for output.</param>
            /// <returns>The international name of the language.</returns>
            public static string ConvertLanguageName(string languageName,
                CultureUtils.ISOLanguageNameFormats inputlanguageNameFormat,
                CultureUtils.ISOLanguageNameFormats outputLanguageNameFormat)
            {
                // GetCulture checks the length for the input format, maps the code to a two-letter
                // name and tries to build the culture. A wrong length throws ArgumentException,
                // which reaches the caller. A table miss or an unknown culture gives null here,
                // and the method returns null without trying any output format.
                var inputCultureInfo = GetCulture(languageName, inputlanguageNameFormat);
                if (inputCultureInfo == null) return null;
                // The culture is built again from the input. Because GetCulture succeeded just
                // above, the table lookups here return the same two-letter name that CultureInfo
                // has already accepted. Example: "deu" as ISO639_2T maps to "de", so
                // CultureInfo("de") is created again.
                switch (inputlanguageNameFormat)
                {
                    case CultureUtils.ISOLanguageNameFormats.ISO639_1:
                        inputCultureInfo = new CultureInfo(languageName);
                        break;
                    case CultureUtils.ISOLanguageNameFormats.ISO639_2T:
                        inputCultureInfo = new CultureInfo(GetIsoLanguageNameFromIso6392TFormat(languageName));
                        break;
                    case CultureUtils.ISOLanguageNameFormats.ISO639_2B:
                        inputCultureInfo = new CultureInfo(GetIsoLanguageNameFromIso6392BFormat(languageName));
                        break;
                }
                if (inputCultureInfo == null) return null;
                // outputLanguageName stays null when the output format matches none of the three
                // cases below.
                string outputLanguageName = null;
                switch (outputLanguageNameFormat)
                {
                    case CultureUtils.ISOLanguageNameFormats.ISO639_1:
                        // The two-letter output is read from the culture rather than echoed from
                        // the input. The T table lowers its input, but a two-letter input is
                        // passed to CultureInfo unchanged, so the output comes back in the
                        // culture's own form.
                        outputLanguageName = inputCultureInfo.TwoLetterISOLanguageName;
                        break;
                    case CultureUtils.ISOLanguageNameFormats.ISO639_2T:
                        // T output comes from .NET's ThreeLetterISOLanguageName, not from the
                        // switch tables, so it covers any culture .NET knows.
                        outputLanguageName = inputCultureInfo.ThreeLetterISOLanguageName;
                        break;
                    case CultureUtils.ISOLanguageNameFormats.ISO639_2B:
                        // B output is the only one taken from a table, keyed by the culture's
                        // two-letter name. Example: "deu" as ISO639_2T yields culture "de", and
                        // the forward table gives "ger". Names missing from that table give null.
                        outputLanguageName = GetIsoLanguageNameFrom6391To6392B(inputCultureInfo.TwoLetterISOLanguageName);
                        break;
                }
                // The result is a code in the requested format, or null when the input could not
                // be resolved or the output table had no entry.
                return outputLanguageName;
            }
            /// <summary>
            /// Retrieves the culture of a language by its ISO code.
            /// </summary>
            /// <param name="languageName">The input ISO code of language.</param>
            /// <param name="inputlanguageNameFormat">The input format of the language code.</param>
            /// <returns>The culture of a language by its ISO code.</returns>
            public static CultureInfo GetCulture(string languageName, CultureUtils.ISOLanguageNameFormats inputlanguageNameFormat)
            {
                // Turns a code in any supported format into a two-letter name and then into a
                // CultureInfo. It throws ArgumentException for a length that does not fit the
                // format or for an unknown format, and returns null when no culture can be
                // produced. GetNewFromISOLanguageName and ConvertLanguageName both depend on this
                // split between throwing and returning null.
                CultureInfo ret = null;
                // After the switch, iso6391 holds either the input itself (two-letter format) or
                // the result of a table lookup, which is null on a miss.
                string iso6391 = "";
                switch (inputlanguageNameFormat)
                {
                    case CultureUtils.ISOLanguageNameFormats.ISO639_1:
                        // Two-letter input is not checked against any table; any two-character
                        // string is handed to CultureInfo as is, so "en" and "xx" both get this
                        // far.
                        if (languageName.IsEmpty() || languageName.Length != 2)
                            throw new ArgumentException("Expected input language code was ISO 639-1 that must be 1 chars lenght");
                        iso6391 = languageName;
                        break;
                    case CultureUtils.ISOLanguageNameFormats.ISO639_2T:
                        // Three-letter T input must be exactly three characters long. Example:
                        // "deu" passes and maps to "de"; "de" with this format throws.
                        if (languageName.IsEmpty() || languageName.Length != 3)
                            throw new ArgumentException("Expected input language code was ISO 639-2T that must be 3 chars lenght");
                        iso6391 = GetIsoLanguageNameFromIso6392TFormat(languageName);
                        break;
                    case CultureUtils.ISOLanguageNameFormats.ISO639_2B:
                        // Same length rule as the T branch, but the lookup goes through the B
                        // table. "ger" maps to "de", while "deu" misses and leaves iso6391 null.
                        if (languageName.IsEmpty() || languageName.Length != 3)
                            throw new ArgumentException("Expected input language code was ISO 639-B that must be 3 chars lenght");
                        iso6391 = GetIsoLanguageNameFromIso6392BFormat(languageName);
                        break;
                    // Only enum values outside the three declared members can reach this branch.
                    default:
                        throw new ArgumentException("Unsupported language format");
                }
                // This ends the lookup early when the switch produced no usable two-letter name,
                // before CultureInfo is asked for one.
                if (iso6391.IsEmpty()) return null;
                //catch exception to don't break the algorithm a second time
                try
                {
                    // CultureInfo throws CultureNotFoundException for a name it does not
                    // recognise. That exception is swallowed so ret stays null, as with "xx" given
                    // as ISO639_1. Any other exception type is not caught here.
                    ret = new CultureInfo(iso6391);
                }
                catch (CultureNotFoundException)
                {
                }
                // Returns the new culture, or null when the constructor rejected the name.
                return ret;
            }
            #endregion
        }
        #endregion
    }
}
