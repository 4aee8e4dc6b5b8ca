namespace Braranex.SDK.Abal
{
    using System;

    /// <summary>
    /// Enum that specifies the document Layout Type.
    /// </summary>
	public enum StxDocumentLayoutTypes
	{
		NotSet = 0,
		Normal132Chars = 1,
		Normal80Chars = 2,
		Normal99Chars = 3,
		HighQuality = 5,
		Other = 6,
	}
}
