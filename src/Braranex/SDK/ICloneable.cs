/*
 * Typed Clone returning T, hiding the object-returning Clone of System.ICloneable it extends.
 */
namespace Braranex.SDK
{
    using System;

    public interface ICloneable<out T> : System.ICloneable
    {
        #region Method

        // Methods
        new T Clone();

        #endregion Methods

    }
}
