using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DrateVex.Common;

namespace DrateVex.Common
{
  /// <summary>
  /// Displayes a list selector
  /// </summary>
  partial class FormSelect : FormBase
  {
    /// <summary>
    /// Event fired when an object is selected in the list
    /// </summary>
    internal OnObjectSelectedHandler OnObjectSelected;
    /// <summary>
    /// Event fired when a synchronisation is requested
    /// </summary>
    internal OnReloadObjectsEvent OnReloadObjects;
    /// <summary>
    /// Event fired when a barcode has been scanned
    /// </summary>
    internal OnBarcodeEvent OnBarcodeScanned;

    /// <summary>
    /// Constructor
    /// </summary>
    internal FormSelect()
    {
      // InitializeComponent must run first so the designer controls exist before any property
      // touches them; barcode input is enabled so scans reach OnBarcode while the list is shown.
      InitializeComponent();
      BarcodeEnabled = true;
    }

    /// <summary>
    /// Sets the number of rows that will be displayed for each list entry
    /// </summary>
    /// <param name="rows"></param>
    internal void SetDataRows(int rows)
    {
      // Builds one ControlInfo per text row of an entry. Rows of 0 or less give an empty list, and
      // values above 3 are treated as 3.
      var infos = new List<ListViewLines.ControlInfo>();
      if (rows == 1)
      {
        infos.Add(new ListViewLines.ControlInfo(
             new Font("Tahoma", 12, FontStyle.Bold), Color.Silver, Color.Black,
             new RectangleF(0, 0, 220, 22)));
      }
      // With two or more rows the entry is a bold heading at y 0 to 16, then a regular line at y
      // 18 to 52, so the second row has space to wrap.
      if (rows > 1)
      {
        infos.Add(new ListViewLines.ControlInfo(
             new Font("Tahoma", 10, FontStyle.Bold), Color.Silver, Color.Black,
             new RectangleF(0, 0, 220, 16)));
        infos.Add(new ListViewLines.ControlInfo(
             new Font("Tahoma", 9, FontStyle.Regular), SystemColors.Control, SystemColors.ControlText,
             new RectangleF(0, 18, 220, 34)));
      }
      // The third row begins at y 52, below the band of the second row, and is 240 wide where the
      // others are 220.
      if (rows > 2)
      {
        infos.Add(new ListViewLines.ControlInfo(
             new Font("Tahoma", 9, FontStyle.Bold), SystemColors.Control, SystemColors.ControlText,
             new RectangleF(0, 52, 240, 15)));
      }
      listViewLines1.SetFields(infos);
    }

    private void listViewLines1_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Select is enabled only while a row is chosen. GetSelectedItem and Execute depend on there
      // being a selected index.
      btnSelect.Enabled = listViewLines1.SelectedIndices.Count > 0;
    }

    private void miSelect_Click(object sender, EventArgs e)
    {
      HandleClick(sender, SelectItem);
    }

    private void btnSync_Click(object sender, EventArgs e)
    {
      HandleClick(sender, Sync);
    }

    /// <summary>
    /// Populates the list with specified objects
    /// </summary>
    /// <param name="data"></param>
    public void PopulateData(IEnumerable<object> data)
    {
      // Updates are wrapped in BeginUpdate/EndUpdate so a long list is drawn once rather than per
      // item. If data throws part way, EndUpdate and the cursor reset are never reached.
      Cursor.Current = Cursors.WaitCursor;
      listViewLines1.BeginUpdate();
      listViewLines1.Items.Clear();
      foreach (var d in data)
      {
        // The bound object sits in Tag, and Execute and the handlers get it back from there.
        var lvi = new ListViewItem { Tag = d };
        listViewLines1.Items.Add(lvi);
      }
      listViewLines1.EndUpdate();
      Cursor.Current = Cursors.Default;
    }

    /// <summary>
    /// Populates the list with the specified data then displays the dialog with the specified title
    /// </summary>
    /// <param name="title"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    internal object Execute(string title, IEnumerable<object> data)
    {
      lblTitle.Text = title;
      PopulateData(data);
      ShowDialog();
      // A result of OK is only set through SelectItem or OnBarcode, and both first check that a
      // row is selected, so index 0 is present. Back closes with Cancel, and Cancel returns null.
      return DialogResult == DialogResult.OK ?
        listViewLines1.Items[listViewLines1.SelectedIndices[0]].Tag :
        null;
    }

    /// <summary>
    /// Displays the dialog with the specified title
    /// </summary>
    /// <param name="title"></param>
    /// <returns></returns>
    internal object Execute(string title)
    {
      lblTitle.Text = title;
      ShowDialog();
      return DialogResult == DialogResult.OK ?
        listViewLines1.Items[listViewLines1.SelectedIndices[0]].Tag :
        null;
    }

    private ListViewItem GetSelectedItem()
    {
      return listViewLines1.SelectedIndices.Count < 1 ?
          null : listViewLines1.Items[listViewLines1.SelectedIndices[0]];
    }

    private void SelectItem()
    {
      var lvi = GetSelectedItem();

      // if no item is selected, exit
      if (lvi == null)
        return;
      // When no handler is attached, choosing a row returns it straight to the caller of Execute.
      if (OnObjectSelected == null)
      {
        DialogResult = System.Windows.Forms.DialogResult.OK;
        Close();
        return;
      }

      // process the event
      var result = OnObjectSelected(this, lvi, lvi.Tag);
      // The handler's result decides what happens next: drop the row and keep the dialog open,
      // return the selection as OK, or close with Cancel. Any other value leaves the dialog open.
      if (result == ResultListSelect.RemoveItem)
        listViewLines1.Items.Remove(lvi);
      if (result == ResultListSelect.SelectAndReturn)
      {
        DialogResult = System.Windows.Forms.DialogResult.OK;
        Close();
      }
      if (result == ResultListSelect.Return)
      {
        DialogResult = System.Windows.Forms.DialogResult.Cancel;
        Close();
      }
    }

    /// <summary>
    /// Gets or sets a flag indicating whether the synchronise button is enabled
    /// </summary>
    internal bool SyncEnabled
    {
      set
      {
        btnSync.Enabled = value;
      }
      get
      {
        return btnSync.Enabled;
      }
    }

    private void Sync()
    {
      if (OnReloadObjects == null)
        return;
      // A null from the handler keeps the current list. Any other value replaces the whole list,
      // and the selection is lost with it.
      var list = OnReloadObjects(this);
      if (list == null)
        return;
      PopulateData(list);
    }

    /// <summary>
    /// Barcode entry handler
    /// </summary>
    /// <param name="barcode"></param>
    /// <param name="symbology"></param>
    protected override void OnBarcode(string barcode, string symbology)
    {
      // if the event is null, exit
      if (OnBarcodeScanned == null)
        return;

      // get the result from the event process
      var result = OnBarcodeScanned(this, this.listViewLines1, barcode, symbology);

      // The scan handler gets the ListView itself and is expected to select the matching row. The
      // result applies to whatever row is selected afterwards, and with no row selected nothing
      // happens.
      if (result == ResultListSelect.RemoveItem)
      {
        var item = GetSelectedItem();
        if (item == null)
          return;
        listViewLines1.Items.Remove(item);
      }
      if (result == ResultListSelect.SelectAndReturn)
      {
        var item = GetSelectedItem();
        if (item == null)
          return;
        DialogResult = DialogResult.OK;
        Close();
      }
    }

    private void FormSelect_Load(object sender, EventArgs e)
    {
      listViewLines1.Focus();
    }

    /// <summary>
    /// Delegate to process the selection of an object
    /// </summary>
    /// <param name="o"></param>
    /// <param name="lvi"></param>
    /// <param name="t"></param>
    /// <returns></returns>
    internal delegate ResultListSelect OnObjectSelectedHandler(object o, ListViewItem lvi, object t);
    /// <summary>
    /// Delegate to process a synchronise request
    /// </summary>
    /// <param name="o"></param>
    /// <returns></returns>
    internal delegate IEnumerable<object> OnReloadObjectsEvent(object o);
    /// <summary>
    /// Delegate to process a barcode scan entry
    /// </summary>
    /// <param name="o"></param>
    /// <param name="list"></param>
    /// <param name="barcode"></param>
    /// <param name="symbology"></param>
    /// <returns></returns>
    internal delegate ResultListSelect OnBarcodeEvent(object o, ListView list, string barcode, string symbology);

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
