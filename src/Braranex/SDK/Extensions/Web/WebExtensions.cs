using System;
using System.Text;



namespace Braranex.SDK.Extensions.Web
{
    public static class WebExtensions
    {
        /// <summary>
        /// Null input returns null. Every other character is copied or replaced by an HTML entity.
        /// </summary>
        public static String EncodeHttpGetSpecialChars(this String text)
        {
            if (text == null) { return null; }

            StringBuilder retStr = new StringBuilder();

            foreach (char aChar in text)
            {
                // Order matters: the named entities come before the catch-all range, so 'à' gives
                // "&agrave;" rather than "&#224;". A space becomes "&nbsp;", so runs of spaces
                // survive HTML rendering. Characters below 0x20 or from 0x7F upward become numeric
                // entities, for example 'ç' becomes "&#231;".
                if (aChar == '\xE0')    //a (224)
                    retStr.Append("&agrave;");
                else if (aChar == '\xE8')    //e (232)
                    retStr.Append("&egrave;");
                else if (aChar == '\xEC')    //i (236)
                    retStr.Append("&igrave;");
                else if (aChar == '\xF2')    //o (242)
                    retStr.Append("&ograve;");
                else if (aChar == '\xF9')    //u (249)
                    retStr.Append("&ugrave;");
                else if (aChar == '\xE9')    //e tonda (233)
                    retStr.Append("&eacute;");
                else if (aChar == '\x26')    //Simbolo & commerciale
                    retStr.Append("&amp;");
                else if (aChar == '\x20')     //Simbolo spazio vuoto
                    retStr.Append("&nbsp;");
                else if (aChar == '\x3C')     //Simbolo minore di
                    retStr.Append("&lt;");
                else if (aChar == '\x3E')      //Simbolo maggiore di
                    retStr.Append("&gt;");
                else if ((aChar < '\x20') || (aChar >= '\x7F')) //Tutti gli altri caratteri vengono trattati come
                    retStr.Append("&#" + (int)aChar + ";"); //numero entità
                else if (aChar == '\x4D')  //M maiuscola
                    retStr.Append("&#" + (int)aChar + ";");
                else
                    retStr.Append(aChar);
            }
            return retStr.ToString();
        }

    }


}
