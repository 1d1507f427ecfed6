using System.Collections.Generic;
using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// Menu list. Each item is a title, a marker (an arrow) and a description: the marker sits
    /// left of the bold title, and the description goes on a second line below the title.
    /// </summary>
    public class ListViewMenu : ListViewLines
    {
        public ListViewMenu()
        {
            float h = Font.Height;
            var bold = new Font(Font, FontStyle.Bold);
            SetFields(new List<ControlInfo>
            {
                new ControlInfo(bold, SystemColors.Control, SystemColors.ControlText, new RectangleF(16, 2, 0, h)),
                new ControlInfo(bold, SystemColors.Control, SystemColors.ControlText, new RectangleF(2, 2, 14, h)),
                new ControlInfo(Font, SystemColors.Control, SystemColors.ControlText, new RectangleF(16, 2 + h, 0, h + 2)),
            });
        }
    }
}
