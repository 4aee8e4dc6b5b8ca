namespace Braranex.SDK
{
    /// <summary>
    /// extended methods for Enum
    /// </summary>
    public static class EnumExtentions
    {
        /// <summary>
        /// get a integer value of enum
        /// </summary>
        public static int ToIntValue(this System.Enum source)
        {
            // Values outside the Int32 range throw OverflowException instead of wrapping.
            return System.Convert.ToInt32(source);
        }

    }
}
