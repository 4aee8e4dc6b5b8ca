namespace Braranex.SDK
{
    /// <summary>
    /// extended methods for Bool type
    /// </summary>
    public static class BoolExtentions
    {

        /// <summary>
        /// get the byte rappresentation (1=true, 0=false) for a boolean value
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static byte GetByteValue(this bool source)
        {
            // Maps true to 1 and false to 0, the inverse of the byte GetBoolValue extension.
            if (source)
            {
                return 1;
            }
            return 0;
        }
    }
}
