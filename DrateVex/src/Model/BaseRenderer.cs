/*
 * Draws list-view rows from a fixed cell layout that each subclass supplies through
 * GetDrawControls, and keeps one shared instance per renderer type. The constructor builds the
 * layout and sets the row height to the lowest cell bottom, with 20 as the minimum. Each Draw call
 * sets that height on the list and paints one string per cell. The background and text colours are
 * swapped when the row is selected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace DrateVex.Model
{
    #region base class

    class BaseRenderer<T> where T : class, new()
    {
        private static readonly T _instance = new T();
        /// <summary>
        /// Cell layout returned by GetDrawControls; each entry is paired by index with an item
        /// string in Draw.
        /// </summary>
        internal ControlInfo[] viewControls { get; private set; }

        private readonly StringFormat _format = new StringFormat();

        private int _itemHeight = 20;

        protected BaseRenderer()
        {
            InitView();
            foreach (ControlInfo c in viewControls)
                _itemHeight = Math.Max(_itemHeight, (int)c.Rect.Bottom);
        }

        internal static T Instance { get { return _instance; } }

        /// <summary>
        /// Positions a template cell relative to the row. A positive width or height is used as
        /// given; otherwise the size is the full size minus the offset minus the template value.
        /// For example, a full width of 240 with X 10 and width 0 gives 230.
        /// </summary>
        private static RectangleF AdjustRect(RectangleF full, RectangleF rTemplate)
        {
            RectangleF r = full;
            r.X += rTemplate.X;
            r.Y += rTemplate.Y;
            if (rTemplate.Width > 0)
                r.Width = rTemplate.Width;
            else
                r.Width = full.Width - rTemplate.X - rTemplate.Width;

            if (rTemplate.Height > 0)
                r.Height = rTemplate.Height;
            else
                r.Height = full.Height - rTemplate.Y - rTemplate.Height;

            return r;
        }

        private void InitView()
        {
            viewControls = GetDrawControls();
            _format.FormatFlags = 0;
            _format.Alignment = StringAlignment.Near;
            _format.LineAlignment = StringAlignment.Near;
        }

        protected virtual ControlInfo[] GetDrawControls()
        {
            return new ControlInfo[] { };
        }

        internal void Draw(string[] items, ListViewItem i, Graphics graphics, RectangleF rectItem, CustomListView.ListViewItemStates states)
        {
            var list = i.ListView as CustomListView;
            if (list.RowHeight != _itemHeight)
                list.RowHeight = _itemHeight;

            // Extra strings or extra cells beyond the shorter of the two arrays are ignored.
            int len = Math.Min(viewControls.Length, items.Length);
            for (int j = 0; j < len; j++)
                Draw(viewControls[j], items[j], rectItem, graphics, (states & CustomListView.ListViewItemStates.Selected) != 0);
        }

        private void Draw(ControlInfo c, string s, RectangleF rectItem, Graphics graphics, bool selected)
        {
            var color = selected ? SystemColors.HighlightText : SystemColors.ControlText;
            using (var brush = new SolidBrush(color))
            using (var back = new SolidBrush(selected ? c.Front : c.Back))
            using (var front = new SolidBrush(selected ? c.Back : c.Front))
            {
                var rect = AdjustRect(rectItem, c.Rect);
                // Cells whose background is SystemColors.Control are left unfilled so the list's
                // own background shows through.
                if (c.Back != SystemColors.Control)
                    graphics.FillRectangle(back, (int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);

                // Text in the system control colour follows the system selection colours; any
                // other text colour is swapped with the background when the row is selected.
                graphics.DrawString(s, c.Font,
                    c.Front == SystemColors.ControlText ?
                                        brush :
                                        front,
                    rect, _format);
            }
        }
    }

    #endregion
}
