/*
 * Contract for one string-to-string transformation through Transform.
 */
namespace Braranex.SDK.Humanizer
{
    public interface IStringTransformer
    {
        #region Method

        string Transform(string input);

        #endregion Methods

    }
}
