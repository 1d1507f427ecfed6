/*
 * Gives BaseRenderer the seven bands, each with its font and colours, that a replenish line is
 * drawn into.
 */
using System.Drawing;

namespace DrateVex.Model
{
    /// <summary>
    /// Replenish line: info, description and levels on coloured rows, then the two source
    /// locations, each with its quantity and date.
    /// </summary>
    class ReplenishLineRenderer : BaseRenderer<ReplenishLineRenderer>
    {
        protected override ControlInfo[] GetDrawControls()
        {
            // The two fonts are shared across all seven bands; only the first band uses the bold
            // one.
            var bold = new Font("Tahoma", 10f, FontStyle.Bold);
            var regular = new Font("Tahoma", 10f, FontStyle.Regular);
            // Bands tile 240 by 80 pixels: three full-width 16-pixel blue rows at y 0, 16 and 32,
            // then rows at 48 and 64, each split into a 170-pixel left cell and a 70-pixel right
            // cell starting at x 170.
            return new[]{
                new ControlInfo(bold, Color.LightSkyBlue, Color.Black, new RectangleF(0f, 0f, 240f, 16f)),
                new ControlInfo(regular, Color.LightSkyBlue, Color.Black, new RectangleF(0f, 16f, 240f, 16f)),
                new ControlInfo(regular, Color.LightSkyBlue, Color.Black, new RectangleF(0f, 32f, 240f, 16f)),
                new ControlInfo(regular, SystemColors.Control, SystemColors.ControlText, new RectangleF(0f, 48f, 170f, 16f)),
                new ControlInfo(regular, SystemColors.Control, SystemColors.ControlText, new RectangleF(170f, 48f, 70f, 16f)),
                new ControlInfo(regular, SystemColors.Control, SystemColors.ControlText, new RectangleF(0f, 64f, 170f, 16f)),
                new ControlInfo(regular, SystemColors.Control, SystemColors.ControlText, new RectangleF(170f, 64f, 70f, 16f))
            };
        }
    }
}
