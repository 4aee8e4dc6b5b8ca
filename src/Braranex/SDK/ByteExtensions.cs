using System.Text;

namespace Braranex.SDK
{
    /// <summary>
    /// Estensioni al type Byte
    /// </summary>
    public static class ByteExtensions
    {
        /// <summary>
        /// converte un byte in char
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static char Chr(this byte v)
        {
            // ISO-8859-1 maps every byte 0-255 to the code point of the same value, so the result
            // equals (char)v.
            return Encoding.GetEncoding("iso-8859-1").GetChars(new[] { v })[0];
        } 
        
        /// <summary>
        /// Get the boolean value corrisponding to the source byte; 
        /// 0 is false everything else is true
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static bool GetBoolValue(this byte source)
        {
            // 0 gives false; any other byte gives true.
            return System.Convert.ToBoolean(source);
        }

    }
}
