using System.Drawing;

namespace Braranex.SDK.WinForms.Properties
{
    /// <summary>
    /// Images of the dialogs: plain placeholders of the sizes and colours their names tell, drawn at run time.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap FormBackGround_400x120_blue { get { return Blank(400, 120, Color.RoyalBlue); } }
        internal static Bitmap FormBackGround_400x120_lightBlue { get { return Blank(400, 120, Color.LightSteelBlue); } }
        internal static Bitmap CloseButton_TranspWhite_16 { get { return Blank(16, 16, Color.Transparent); } }

        private static Bitmap Blank(int width, int height, Color color)
        {
            Bitmap image = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(image)) g.Clear(color);
            return image;
        }
    }
}
