namespace Braranex.SDK.Abal
{
    /// <summary>
    /// Mail delivery data of a document (see StxDocumentInfo.Mail).
    /// </summary>
    public class StxMailInfo
    {
    }
}
