/*
 * Truncation contract taking a length and a truncation string; TruncateFrom defaults to Right.
 */
namespace Braranex.SDK.Humanizer
{
    public interface ITruncator
    {
        #region Method

        string Truncate(string value, int length, string truncationString, TruncateFrom truncateFrom = TruncateFrom.Right);

        #endregion Methods

    }
}
