// Stand-in for OpenNETCF.Windows.Forms.ButtonEx: a Button keeping the extra properties the designers set.
using System.Drawing;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
    public class ButtonEx : Button
    {
        public Color BorderColor { get; set; }

        public BorderStyle BorderStyle { get; set; }

        /// <summary>
        /// Painting never reads this in the stub, whereas the library's ButtonEx uses it when
        /// drawing its image.
        /// </summary>
        public bool TransparentImage { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (BorderStyle == BorderStyle.FixedSingle)
            {
                using (var pen = new Pen(BorderColor))
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
