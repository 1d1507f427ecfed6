using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// A list row's Tag that draws the row itself in a CustomListView.
    /// </summary>
    public interface IListViewDrawItem
    {
        void OnCustomDrawItem(ListViewItem item, Graphics g, RectangleF bounds, CustomListView.ListViewItemStates state);
    }
}
