using System;
using System.Globalization;
using System.Text;
using Braranex.SDK.Security.Hashing;

namespace Braranex.SDK
{
    /// <summary>
    /// Estensioni "Number"
    /// </summary>
    public static class NumberExtensions
    {

        /// <summary>
        /// Arrotonda un DECIMALE
        /// </summary>
        /// <param name="v"></param>
        /// <param name="decimals">numero di decimali</param>
        /// <returns>DECIMALE</returns>
        /// <remarks>i valori a metà vengono arrotondati per eccesso (AwayFromZero)</remarks>
        public static decimal ArithmeticRound(this decimal v, int decimals)
        {
            // AwayFromZero: 2.5 at 0 decimals gives 3 and -2.5 gives -3, where the Math.Round
            // default gives 2 and -2. decimals must be 0 to 28.
            return Math.Round(v, decimals, MidpointRounding.AwayFromZero);
        }  
        
        /// <summary>
        /// Arrotonda un DOUBLE
        /// </summary>
        /// <param name="v"></param>
        /// <param name="decimals">numero di decimali</param>
        /// <returns>DOUBLE</returns>
        /// <remarks>i valori a metà vengono arrotondati per eccesso (AwayFromZero)</remarks>
        public static double ArithmeticRound(this double v, int decimals)
        {
            // decimals must be 0 to 15. The midpoint rule applies to the stored binary value, so
            // 2.675 at 2 decimals gives 2.67.
            return Math.Round(v, decimals, MidpointRounding.AwayFromZero);
        }



        /// <summary>
        /// Get the murmur2 hash code for an int value
        /// </summary>
        /// <param name="v"></param>
        /// <returns>UInt32</returns>
        /// <remarks>the UInt32 encoded format is compatible with int ang SQL Int32 types</remarks>
        public static UInt32 GetMurmur2HashCode(this int v)
        {
            // The hash covers the UTF-8 text of v, so int 42 and long 42 both hash the bytes of
            // "42" and match.
            byte[] data = System.Text.Encoding.UTF8.GetBytes(v.ToString());
            var mh = new MurmurHash2UInt32Hack();
            return mh.Hash(data);
        }

        /// <summary>
        /// Get the murmur2 hash code for an long value (Int64)
        /// </summary>
        /// <param name="v"></param>
        /// <returns>UInt32</returns>
        /// <remarks>the UInt32 encoded format is compatible with long and SQL BigInt types</remarks>
        public static UInt32 GetMurmur2HashCode(this long v)
        {
            byte[] data = System.Text.Encoding.UTF8.GetBytes(v.ToString());
            var mh = new MurmurHash2UInt32Hack();
            return mh.Hash(data);
        }
        /// <summary>
        /// Get the murmur2 hash code for an decimal value
        /// </summary>
        /// <param name="v"></param>
        /// <returns>UInt32</returns>
        /// <remarks>the UInt32 encoded format is compatible with decimal and SQL Decimal types</remarks>
        public static UInt32 GetMurmur2HashCode(this decimal v)
        {
            // The invariant text keeps the scale, as SQL Decimal text does, so 1.0m and 1.00m
            // hash differently.
            byte[] data = System.Text.Encoding.UTF8.GetBytes(v.ToString(CultureInfo.InvariantCulture));
            var mh = new MurmurHash2UInt32Hack();
            return mh.Hash(data);
        }        
        
        /// <summary>
        /// Get the murmur2 hash code for an double value
        /// </summary>
        /// <param name="v"></param>
        /// <returns>UInt32</returns>
        /// <remarks>the UInt32 encoded format is compatible with double and SQL Float types</remarks>
        public static UInt32 GetMurmur2HashCode(this double v)
        {
            // The invariant text has, by default, 15 significant digits. Doubles that differ only
            // beyond that produce the same text and the same hash.
            byte[] data = System.Text.Encoding.UTF8.GetBytes(v.ToString(CultureInfo.InvariantCulture));
            var mh = new MurmurHash2UInt32Hack();
            return mh.Hash(data);
        }


    }
}
