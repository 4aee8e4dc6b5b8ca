/*
 * Gives a form rounded corners by setting its Region to a closed path of four quarter-circle arcs
 * of radius BORDER_RADIUS, joined by straight edges.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Braranex.SDK.WinForms
{
    public static class FormsUtils
    {
        private const int BORDER_RADIUS = 10;

        /// <summary>
        /// Clips the form (meant for a borderless one) to its rectangle with rounded corners.
        /// </summary>
        public static void MakeFormBordersRounded(Form form)
        {
            // Each arc sits in a square of side d = 20; for a 400×120 form the corner squares
            // start at x 0 and 380, y 0 and 100. The Region follows the size at the time of the
            // call, so call it again after a resize.
            int d = 2 * BORDER_RADIUS;
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddArc(0, 0, d, d, 180, 90);
                path.AddArc(form.Width - d, 0, d, d, 270, 90);
                path.AddArc(form.Width - d, form.Height - d, d, d, 0, 90);
                path.AddArc(0, form.Height - d, d, d, 90, 90);
                path.CloseFigure();
                form.Region = new Region(path);
            }
        }
    }
}
