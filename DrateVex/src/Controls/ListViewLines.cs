using System.Collections.Generic;
using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// A CustomListView whose plain rows put the item's text and sub-items, in order, into the
    /// field rectangles; the row is as tall as the lowest field.
    /// </summary>
    public class ListViewLines : CustomListView
    {
        /// <summary>
        /// One field of a row: font, colours and a rectangle relative to the row. A width of 0 or
        /// less runs to the row's right edge; a back colour of SystemColors.Control is not painted.
        /// </summary>
        public class ControlInfo
        {
            internal readonly Font Font;
            internal readonly Color Back;
            internal readonly Color Front;
            internal readonly RectangleF Rect;

            public ControlInfo(Font font, Color back, Color front, RectangleF rect)
            {
                Font = font;
                Back = back;
                Front = front;
                Rect = rect;
            }
        }

        private List<ControlInfo> _fields = new List<ControlInfo>();

        public void SetFields(List<ControlInfo> fields)
        {
            _fields = fields;
            float bottom = Font.Height;
            foreach (var c in fields)
                bottom = Math.Max(bottom, c.Rect.Bottom);
            RowHeight = (int)Math.Ceiling(bottom);
        }

        /// <summary>
        /// Rows of the given number of full-width text lines in the list's font.
        /// </summary>
        public void SetDataRows(int rows)
        {
            var fields = new List<ControlInfo>();
            for (int i = 0; i < rows; i++)
                fields.Add(new ControlInfo(Font, SystemColors.Control, SystemColors.ControlText,
                    new RectangleF(0, i * Font.Height, 0, Font.Height)));
            SetFields(fields);
        }

        protected override void DrawPlain(ListViewItem item, Graphics g, RectangleF bounds, bool selected)
        {
            if (_fields.Count == 0)
            {
                base.DrawPlain(item, g, bounds, selected);
                return;
            }
            for (int i = 0; i < _fields.Count && i < item.SubItems.Count; i++)
            {
                var c = _fields[i];
                var r = new RectangleF(bounds.X + c.Rect.X, bounds.Y + c.Rect.Y,
                    c.Rect.Width > 0 ? c.Rect.Width : bounds.Width - c.Rect.X, c.Rect.Height);
                if (!selected && c.Back != SystemColors.Control)
                    using (var b = new SolidBrush(c.Back))
                        g.FillRectangle(b, r);
                using (var b = new SolidBrush(selected ? SystemColors.HighlightText : c.Front))
                    g.DrawString(item.SubItems[i].Text, c.Font, b, r);
            }
        }
    }
}
