/*
 * Maps a job's task rows, linked to JobHeader by OrderNumber, and draws each task in a custom list
 * view as two lines, name then description, for the task choice JobHeader offers.
 */
using System;
using OpenNETCF.ORM;
using System.Windows.Forms;
using System.Drawing;

namespace DrateVex.Model
{
    [Entity(KeyScheme.None)]
    public class JobTasks : IListViewDrawItem
    {
        [Field(Length = 15, AllowsNulls = true, SearchOrder = FieldSearchOrder.Ascending)]
        public String OrderNumber { get; set; }
        [Field(AllowsNulls = true)]
        public int? TaskSequence { get; set; }
        [Field(Length = 20, AllowsNulls = false)]
        public String TaskName { get; set; }
        [Field(Length = 50, AllowsNulls = true)]
        public String TaskDescription { get; set; }

        public void OnCustomDrawItem(ListViewItem i, Graphics graphics, RectangleF rectItem, CustomListView.ListViewItemStates states)
        {
            string[] data = GetData();
            BaseRenderer<TwoLinesItemRenderer>.Instance.Draw(data, i, graphics, rectItem, states);
        }
        /// <summary>
        /// Always returns two entries; a null description is passed on as it is.
        /// </summary>
        string[] GetData()
        {

            string[] data = new string[2];
            data[0] = TaskName;
            data[1] = TaskDescription;
            return data;
        }
    }
}
