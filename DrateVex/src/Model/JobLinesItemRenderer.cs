/*
 * Lays out a job-line row as six cells, 240 pixels wide: a bold full-width header, two bold cells
 * split at 70, two small cells split the same way and a 32-pixel-high full-width bottom cell. This
 * makes each row 84 pixels high. The yellow left column and the blue right column keep their
 * colours across the middle rows.
 */
using System.Drawing;

namespace DrateVex.Model
{
    class JobLinesItemRenderer : BaseRenderer<JobLinesItemRenderer>
    {
        protected override ControlInfo[] GetDrawControls()
        {
            return new[] {
                new ControlInfo(new Font("Tahoma", 12, FontStyle.Bold), 
                                Color.LightGray, Color.Black,
                    new RectangleF(0,0, 240, 18) ),

                new ControlInfo(new Font("Tahoma", 12, FontStyle.Bold),
                                 Color.FromArgb(255, 255, 192), Color.Black,
                    new RectangleF(0, 18, 70, 18) ),

                new ControlInfo(new Font("Tahoma", 12, FontStyle.Bold),
                                 Color.FromArgb(230, 234, 255), Color.Black,  
                    new RectangleF(70, 18, 170, 18) ),

                new ControlInfo(new Font("Tahoma", 8, FontStyle.Regular), 
                                 Color.FromArgb(255, 255, 192), Color.Black, 
                    new RectangleF(0, 36, 70, 16) ),

                new ControlInfo(new Font("Tahoma", 8, FontStyle.Regular),
                                  Color.FromArgb(230, 234, 255), Color.Black, 
                    new RectangleF(70, 36, 170, 16) ),

                new ControlInfo(new Font("Tahoma", 9, FontStyle.Regular),
                                  Color.White, Color.Black,
                    new RectangleF(0, 52, 240, 32) )                                        
            };
        }
    }
}
