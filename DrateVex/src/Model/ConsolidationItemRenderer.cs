/*
 * Supplies the base renderer with four drawing slots for a consolidation item. Each slot pairs an
 * Arial font (10 to 14 point), two colours and a rectangle.
 */
using System.Drawing;

namespace DrateVex.Model
{
    class ConsolidationItemRenderer : BaseRenderer<ConsolidationItemRenderer>
    {
        protected override ControlInfo[] GetDrawControls()
        {
            Font bfItem = new Font("Arial", 14, FontStyle.Bold);
            Font bfLocation = new Font("Arial", 12, FontStyle.Bold);
            Font bfTarget = new Font("Arial", 10, FontStyle.Bold);
            Font smallFont = new Font("Arial", 13, FontStyle.Regular);

            // A 220-wide strip runs across the top (y 2 to 21). Two cells fill the left 62-pixel
            // column below it (y 22 to 43 and 44 to 59). The last cell spans x 63 to 220 and y 21
            // to 65.
            return new[]
                {
                    new ControlInfo(bfLocation, Color.LightSkyBlue, Color.Black, new RectangleF(0, 2, 220, 19)),
                    new ControlInfo(bfItem, Color.Orange, Color.Black, new RectangleF(0, 22, 62, 21)),
                    new ControlInfo(bfTarget, Color.LightSkyBlue, Color.Black, new RectangleF(0, 44, 62, 15)),
                    new ControlInfo(smallFont, Color.LightGreen, Color.Black, new RectangleF(63, 21, 157, 44)), 
                };
        }
    }
}
