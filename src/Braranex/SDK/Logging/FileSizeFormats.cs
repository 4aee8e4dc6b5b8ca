/*
 * File size units from bytes up to gigabytes, smallest first.
 */
namespace Braranex.SDK.Logging
{
    public enum FileSizeFormats
    {
        B,
        Kb,
        Mb,
        Gb
    }
}
