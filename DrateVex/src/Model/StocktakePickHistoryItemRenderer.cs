/*
 * Gives the layout used to draw a stocktake history row in a custom list view.
 */
using System.Windows.Forms;
using System.Drawing;

namespace DrateVex.Model
{
    class StocktakePickHistoryItemRenderer : BaseRenderer<StocktakePickHistoryItemRenderer>
    {
        protected override ControlInfo[] GetDrawControls()
        {
            // Rows stack on a 240-pixel width: an 18-pixel grey title, an 18-pixel row split 70
            // and 170, a 16-pixel row and a 32-pixel row, 84 pixels high in all.
            return new ControlInfo[] { 
                // title
                new ControlInfo(new Font("Tahoma", 12f, FontStyle.Bold), Color.LightGray, Color.Black, new RectangleF(0, 0, 240, 18)),
                new ControlInfo(new Font("Tahoma", 12f, FontStyle.Bold), Color.FromArgb(255, 255, 192), Color.Black, new RectangleF(0, 18, 70, 18)),
                new ControlInfo(new Font("Tahoma", 12f, FontStyle.Bold), Color.FromArgb(230,234,255), Color.Black, new RectangleF(70, 18, 170, 18)),
                new ControlInfo(new Font("Tahoma", 8f, FontStyle.Regular), Color.FromArgb(255, 255, 192), Color.Black, new RectangleF(0, 36, 240, 16)),
                new ControlInfo(new Font("Tahoma", 8f, FontStyle.Regular), Color.White, Color.Black, new RectangleF(0, 52, 240, 32)),
            };
        }
    }
}
