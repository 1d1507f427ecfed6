using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// Owner-drawn list of full-width rows: one column, no header, single selection. A row whose
    /// Tag is an IListViewDrawItem draws itself; other rows show their text.
    /// </summary>
    public class CustomListView : ListView
    {
        [Flags]
        public enum ListViewItemStates { Selected = 1 }

        /// <summary>
        /// Set at start-up on one device model; the desktop list scrolls as usual, so it is only kept.
        /// </summary>
        public static bool EnableCustomPanGesture { get; set; }

        public CustomListView()
        {
            View = View.Details;
            HeaderStyle = ColumnHeaderStyle.None;
            FullRowSelect = true;
            MultiSelect = false;
            HideSelection = false;
            OwnerDraw = true;
            Columns.Add("");
            RowHeight = 20;
        }

        /// <summary>
        /// Row height in pixels. ListView has no such setting: rows are as tall as the small images.
        /// </summary>
        public int RowHeight
        {
            get { return SmallImageList.ImageSize.Height; }
            set
            {
                var old = SmallImageList;
                SmallImageList = new ImageList { ImageSize = new Size(1, value) };
                if (old != null)
                    old.Dispose();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Mono counts the list's own scroll bar inside ClientSize, so the column leaves room for it.
            Columns[0].Width = Math.Max(0, ClientSize.Width - SystemInformation.VerticalScrollBarWidth);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            var item = e.Item;
            RectangleF bounds = e.Bounds;
            if (item.Selected)
                e.Graphics.FillRectangle(SystemBrushes.Highlight, bounds);
            else
                using (var b = new SolidBrush(BackColor))
                    e.Graphics.FillRectangle(b, bounds);

            var d = item.Tag as IListViewDrawItem;
            if (d != null)
                d.OnCustomDrawItem(item, e.Graphics, bounds, item.Selected ? ListViewItemStates.Selected : 0);
            else
                DrawPlain(item, e.Graphics, bounds, item.Selected);
        }

        protected virtual void DrawPlain(ListViewItem item, Graphics g, RectangleF bounds, bool selected)
        {
            g.DrawString(item.Text, Font, selected ? SystemBrushes.HighlightText : SystemBrushes.ControlText, bounds);
        }
    }
}
