/*
 * Supplies the drawing layout for replenish delivery lines: a bold 12-point band from y 0 to 20
 * and a regular 13-point area from y 20 to 60, both 240 wide, stacking to a total height of 60.
 */
using System.Drawing;

namespace DrateVex.Model
{
    class ReplenishDeliveryLineRenderer : BaseRenderer<ReplenishDeliveryLineRenderer>
    {
        protected override ControlInfo[] GetDrawControls()
        {
            return new[]{
                new ControlInfo(new Font("Tahoma", 12f, FontStyle.Bold), Color.Silver, Color.Black,
                            new RectangleF(0f, 0f, 240f, 20f)),
                new ControlInfo(new Font("Tahoma", 13f, FontStyle.Regular), SystemColors.Control, SystemColors.ControlText,
                        new RectangleF(0f, 20f, 240f, 40f))
            };
        }
    }
}
