/*
 * Supplies the three stacked drawing areas, 240 wide, for a transfer item: a bold 10-point header
 * band at y 0–18 on silver, then two 9-point rows at 18–33 and 33–48 in system control colours.
 */
using System.Drawing;

namespace DrateVex.Model
{
    internal class TransferItemRenderer : BaseRenderer<TransferItemRenderer>
    {
        protected override ControlInfo[] GetDrawControls()
        {
            ControlInfo min1 = new ControlInfo(new Font("Tahoma", 10f, FontStyle.Bold), Color.Silver, Color.Black, new RectangleF(0f, 0f, 240f, 18f));
            ControlInfo min2 = new ControlInfo(new Font("Tahoma", 9f, FontStyle.Regular), SystemColors.Control, SystemColors.ControlText, new RectangleF(0f, 18f, 240f, 15f));
            ControlInfo min3 = new ControlInfo(new Font("Tahoma", 9f, FontStyle.Regular), SystemColors.Control, SystemColors.ControlText, new RectangleF(0f, 33f, 240f, 15f));

            ControlInfo[] minimal = { min1, min2, min3 };

            return minimal;
        }
    }
}
