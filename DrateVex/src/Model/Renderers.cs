/*
 * Layouts for drawing dispatch line rows in a list. Each layout is an array of text boxes, each
 * given as font, back colour, fore colour and rectangle, all 240 pixels wide. The generic base
 * renderer takes these arrays from GetDrawControls.
 */
namespace DrateVex.Model
{
    /// <summary>
    /// Four bands make up the row. A full-width 18-pixel grey heading sits at y 0. Rows at y 18 (18
    /// high) and y 36 (16 high, smaller font) are each split into a 70-pixel yellow cell and a
    /// 170-pixel blue cell. A 32-pixel white box sits at y 52, so a row is 84 pixels high.
    /// </summary>
    class DispatchLinesItemRenderer : BaseRenderer<DispatchLinesItemRenderer>
    {
        protected override ControlInfo[] GetDrawControls()
        {
            return new ControlInfo[]
                {
                    //big font top left
                    new ControlInfo(new System.Drawing.Font("Tahoma", 12, System.Drawing.FontStyle.Bold),
                        System.Drawing.Color.LightGray, System.Drawing.Color.Black,
                        new System.Drawing.RectangleF(0,0,240, 18)),

                    new ControlInfo(new System.Drawing.Font("Tahoma", 12, System.Drawing.FontStyle.Bold),
                        System.Drawing.Color.FromArgb(255, 255, 192), System.Drawing.Color.Black,
                        new System.Drawing.RectangleF(0,18,70, 18)),
                    new ControlInfo(new System.Drawing.Font("Tahoma", 12, System.Drawing.FontStyle.Bold),
                        System.Drawing.Color.FromArgb(230, 234, 255), System.Drawing.Color.Black,
                        new System.Drawing.RectangleF(70,18,170, 18)),
                    
                    new ControlInfo(new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Regular),
                        System.Drawing.Color.FromArgb(255, 255, 192), System.Drawing.Color.Black,
                        new System.Drawing.RectangleF(0,36,70, 16)),
                    new ControlInfo(new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Regular),
                        System.Drawing.Color.FromArgb(230, 234, 255), System.Drawing.Color.Black,
                        new System.Drawing.RectangleF(70,36,170, 16)),
                    
                        new ControlInfo(new System.Drawing.Font("Tahoma", 9, System.Drawing.FontStyle.Regular),
                            System.Drawing.Color.White, System.Drawing.Color.Black,
                            new System.Drawing.RectangleF(0, 52, 240, 32))
                };
        }
    }

    /// <summary>
    /// Three full-width bands, all in system colours except the last: 18 pixels at y 0, 16 at y 18,
    /// and a 20-pixel lime band at y 34, so a row is 54 pixels high.
    /// </summary>
    class DispatchLinesItemRendererValrotor : BaseRenderer<DispatchLinesItemRendererValrotor>
    {
        protected override ControlInfo[] GetDrawControls()
        {
            return new ControlInfo[]
                {
                    //big font top left
                    new ControlInfo(new System.Drawing.Font("Tahoma", 11, System.Drawing.FontStyle.Bold),
                        System.Drawing.SystemColors.Control, System.Drawing.SystemColors.ControlText,
                        new System.Drawing.RectangleF(0,0,240, 18)),
                    new ControlInfo(new System.Drawing.Font("Tahoma", 10, System.Drawing.FontStyle.Regular),
                        System.Drawing.SystemColors.Control, System.Drawing.SystemColors.ControlText,
                        new System.Drawing.RectangleF(0,18,240, 16)),
                        new ControlInfo(new System.Drawing.Font("Tahoma", 12, System.Drawing.FontStyle.Bold),
                        System.Drawing.Color.Lime, System.Drawing.Color.Black,
                        new System.Drawing.RectangleF(0, 34, 240, 20))
                };
        }
    }
}
