using System.Text;

namespace Braranex.SDK
{
    /// <summary>
    /// Estensioni al type char
    /// </summary>
    public static class CharExtensions
    {
        //indica il tipo di encoding da usare  
        private static Encoding iso = Encoding.GetEncoding("iso-8859-1");

        /// <summary>
        /// Converte una char in ASCII
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static byte Asc(this char v)
        {
            // Characters above U+00FF are outside ISO-8859-1 and come back as '?' through the
            // encoding's replacement fallback.
            return iso.GetBytes(v.ToString() ?? "")[0];
        }

    }
}
