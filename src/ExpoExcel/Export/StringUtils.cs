/*
 * Breaks a string into pieces of at most lineLength characters, cutting before the last whitespace
 * inside a piece when possible and cutting at exactly lineLength when there is none.
 */
using System;
using System.Collections.Generic;

namespace ExpoExcel.Export
{
    public static class StringUtils
    {
        /// <summary>
        /// Splits the text in lines.
        /// </summary>
        /// <param name="lineLength">Length of the line.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        /// A collection of string split on the maximum supplied length
        /// </returns>
        public static IList<string> SplitTextInLines(string value, int lineLength)
        {
            int index = 0;
            List<string> retLines = new List<string>();
            // index marks the start of the part not yet split; the loop stops once that part fits
            // in a single line.
            for (int i = 0; i < value.Length && index + lineLength < value.Length; i++)
            {
                string subS = value.Substring(index, lineLength);
                string subS1 = value.Substring(index, lineLength + 1);
                // If the piece ends with whitespace, or the character right after it is
                // whitespace, the full piece is taken as it is.
                if (char.IsWhiteSpace(subS[subS.Length - 1]) || char.IsWhiteSpace(subS1[subS1.Length - 1]))
                {
                    retLines.Add(value.Substring(index, lineLength));
                    index += lineLength;
                }
                else
                {                    
                    int end = index + lineLength;
                    bool found = false;
                    // Otherwise the cut goes at the last whitespace inside the piece, and that
                    // whitespace starts the next line: "ab cd ef" with 4 gives "ab", " cd " and
                    // "ef".
                    for (int j= end; j>index; j--)
                    {
                        if (char.IsWhiteSpace(value[j]))
                        {
                            retLines.Add(value.Substring(index, j-index));
                            index = j;
                            found = true;
                            break;
                        }                        
                    }
                    // A piece with no whitespace after its first character is cut at exactly
                    // lineLength.
                    if (!found)
                    {
                        retLines.Add(value.Substring(index, lineLength));
                        index += lineLength;
                    }
                }
            }
            // The rest becomes the last line; an empty value gives a single empty line.
            if (value.Length - index <= lineLength)
            {
                retLines.Add(value.Substring(index));
            }
            return retLines;
        }
    }
}
