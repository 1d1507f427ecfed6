using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DrateVex.Common;
using DrateVex.Config;
using OpenNETCF.ORM;

namespace DrateVex.Model
{
  /// <summary>
  /// KeyScheme.None means the key is not generated; DeliveryNo, supplied from the data, is the
  /// primary key.
  /// </summary>
  [Entity(KeyScheme.None)]
  public class ScanPackHeader : BasePickableOrder
  {
    private string _pickCategory;
    private ScanPackLine[] _categoryLines;

    /// <summary>
    /// Constructor
    /// </summary>
    public ScanPackHeader()
      : base(DbStores.DataStore.ScanPackDbStore, DbStores.PickStore.ScanPackPickStore, new ScanPackUiConfiguration(), typeof(ScanPackPickLines))
    {
      // Whether a carton is needed is fixed when the object is built, from the setting at that
      // time.
      needsPacking = ProgramSettings.Instance.ScanPack_UseCartonLabels;
      // Packs carry no location (<IGNORE>): ScanPackLine checks the stock itself.
      validatePicksAgainstInventory = false;
    }

    /// <summary>
    /// Gets a string describing the Header
    /// </summary>
    /// <returns></returns>
    public override string GetDescription()
    {
      return "Order for " + DeliveryCustomer;
    }

    /// <summary>
    /// Gets a string describing the required by date
    /// </summary>
    /// <returns></returns>
    public override string GetRequiredByDate()
    {
      return Util.FormatDate(RequiredDate);
    }

    /// <summary>
    /// Gets the Order number
    /// </summary>
    /// <returns></returns>
    public override string GetOrderNumber()
    {
      return string.Format("{0} ({1})", OrderNumber, DeliveryNo);
    }

    /// <summary>
    /// Gets any notes attached to the header
    /// </summary>
    /// <returns></returns>
    public override string GetNotes()
    {
      return DeliveryNotes;
    }

    /// <summary>
    /// Handles processing after submission of entity
    /// </summary>
    protected override void OnAfterSubmit()
    {
      // call the base implementation
      base.OnAfterSubmit();
      // delete the entity from the database
      DbStores.Stores[this.DataStore].Delete<ScanPackHeader>(DeliveryNo);
    }


    public override void ResetPickings()
    {
      base.ResetPickings();

      // also delete any picking lines for the current Order
      GetPickStore().Store.Delete<ScanPackPickLines>("OrderNumber", GetOrderNumber());
    }

    /// <summary>
    /// Gets all the lines attached to this entity
    /// </summary>
    /// <returns></returns>
    public override IEnumerable<IPickableLine> GetLines()
    {
      // cast the lines into IEnumerable<IPickableLine>s
      IEnumerable<ScanPackLine> lines; 
      // With no category set, all lines are returned. Otherwise the filtered array is cached until
      // PickCategory changes. The filter compares the Category filled in by updateLineCategories.
      if (string.IsNullOrEmpty(PickCategory))
        lines = PackLines;
      else
      {
        if (_categoryLines == null)
          _categoryLines = PackLines.Where(a => a.Category == PickCategory).ToArray();
        lines = _categoryLines;
      }
      return lines.Cast<IPickableLine>();
    }

    /// <summary>
    /// Gets all lines after applying any filter and sorting
    /// </summary>
    /// <returns></returns>
    public override IEnumerable<IPickableLine> GetFilteredLines()
    {
      IEnumerable<ScanPackLine> lines = GetLines().Cast<ScanPackLine>();

      // if the filter has been applied, filter based on comletion
      if (uiConfiguration.FilterApplied)
      {
        lines = lines.Where(a => !a.IsCompleted());
      }

      // sort the lines by item code in the absence of user sorting (which is not implemneted)
      if (ProgramSettings.Instance.ScanPack_SortLines == "ItemCode")
        return lines.OrderBy(o => o.LineCode).Cast<IPickableLine>();
      return lines.OrderBy(o => o.LineCode).Cast<IPickableLine>();
    }


    /// <summary>
    /// Checks a pick for validity against this header
    /// </summary>
    /// <param name="p"></param>
    public override void IsValidPick(IPick p)
    {
      // When cartons are required, a pick with no current carton is rejected by throwing an
      // exception rather than by returning a value.
      if (NeedsPacking() && string.IsNullOrEmpty(GetCurrentCarton()))
        throw new MissingCartonException();
    }

    /// <summary>
    /// Initialises the entity ready for use
    /// </summary>
    public override void Initialise()
    {
      var timer = new PTimer(this, "Initialise");
      try
      {
        // reset the pick category
        var pc = PickCategory;
        // PickCategory is cleared while the base initialises, so that any line access during that
        // step sees all lines and not a cached category subset. It is put back afterwards, which
        // also clears the cache.
        PickCategory = null;
        // intialise the base entity
        base.Initialise();
        // update all line categories
        updateLineCategories(this.PackLines);
        // restore the pick category
        PickCategory = pc;

        // load cartons
        LoadCartons(DeliveryNo.ToString(System.Globalization.CultureInfo.InvariantCulture));
      }
      finally
      {
        timer.Stop();
      }
    }
  
    /// <summary>
    /// Checks if a barcode is this order
    /// </summary>
    /// <param name="barcode"></param>
    /// <returns></returns>
    public override bool IsOrderBarcode(string barcode)
    {
      // The order matches either the plain DeliveryNo or the raw OrderNumber, not the formatted
      // "number (delivery)" text.
      if (barcode == DeliveryNo.ToString())
        return true;
      if (barcode == OrderNumber)
        return true;

      return false;
    }

    /// <summary>
    /// Updates the derived categories for all lines
    /// </summary>
    /// <param name="lines"></param>
    private void updateLineCategories(IEnumerable<ScanPackLine> lines)
    {
      // get the categories array
      var cats = DbStores.Stores[DataStore].Select<LineCategory>().ToArray();
      foreach (var l in lines)
      {
        // get the category for this line
        l.Category = cats.Where(c => c.LineId == l.SysUniqueId).Select(c => c.PickCategory).FirstOrDefault();
      }
    }

    internal IEnumerable<string> Categories
    {
      // Null counts as a distinct category when it occurs.
      get { return PackLines.Select(t => t.Category).Distinct(); }
    }

    /// <summary>
    /// Gets or sets the current pick category
    /// </summary>
    public string PickCategory
    {
      get { return _pickCategory; }
      set 
      { 
        _pickCategory = value;
        // Any change, even to the same value, throws away the cached line subset so it is rebuilt
        // on the next GetLines call.
        _categoryLines = null;
      }
    }

    #region field accessors

    [Field(Length = 15, AllowsNulls = true)]
    public string OrderNumber { get; set; }
   
    [Field(AllowsNulls = false, RequireUniqueValue = true, IsPrimaryKey = true)]
    public int DeliveryNo { get; set; }
    
    [Field(AllowsNulls = true)]
    public DateTime? RequiredDate { get; set; }
    
    [Field(Length = 20, AllowsNulls = false)]
    public string DeliveryStatus { get; set; }
    
    [Field(Length = 50, AllowsNulls = false)]
    public string DeliveryCustomer { get; set; }
    
    [Field(AllowsNulls = true)]
    public DateTime? DeliveryDate { get; set; }
    
    [Field(Length = 20, AllowsNulls = true)]
    public string ShippingMethod { get; set; }
    
    [Field(Length = 30, AllowsNulls = true)]
    public string ShippingReference { get; set; }
    
    [Field(AllowsNulls = false)]
    public short ChargeFreight { get; set; }
    
    [Field(AllowsNulls = false)]
    public short FreightTaxable { get; set; }
    
    [Field(Length = 10, AllowsNulls = true)]
    public string FreightTaxCode { get; set; }
    
    [Field(AllowsNulls = false)]
    public double FreightNettAmount { get; set; }
    
    [Field(AllowsNulls = false)]
    public double FreightTaxAmount { get; set; }
    
    [Field(AllowsNulls = false)]
    public double FreightTotalAmount { get; set; }
    
    [Field(AllowsNulls = true)]
    public double? CalculatedWeight { get; set; }
    
    [Field(AllowsNulls = true)]
    public double? CalculatedVolume { get; set; }
    
    [Field(AllowsNulls = true)]
    public double? PickedWeight { get; set; }
    
    [Field(AllowsNulls = true)]
    public double? PickedVolume { get; set; }
    
    [Field(AllowsNulls = true)]
    public double? ActualWeight { get; set; }
    
    [Field(AllowsNulls = true)]
    public double? ActualVolume { get; set; }
    
    [Field(AllowsNulls = true)]
    public int? NoOfShippingPieces { get; set; }
    
    [Field(Length = 255, AllowsNulls = true)]
    public string DeliveryNotes { get; set; }
    
    [Field(Length = 20, AllowsNulls = false)]
    public string PickPrintStatus { get; set; }
    
    [Field(Length = 30, AllowsNulls = true)]
    public string PickListPrintedBy { get; set; }
    
    [Field(AllowsNulls = true)]
    public DateTime? PickPrintDateAndTime { get; set; }
    
    [Field(Length = 20, AllowsNulls = false)]
    public string PickedStatus { get; set; }
    
    [Field(Length = 30, AllowsNulls = true)]
    public string PickedBy { get; set; }
    
    [Field(AllowsNulls = true)]
    public DateTime? PickedDateAndTime { get; set; }
    
    [Field(Length = 20, AllowsNulls = false)]
    public string PackedStatus { get; set; }
    
    [Field(Length = 30, AllowsNulls = true)]
    public string PackedBy { get; set; }
    
    [Field(AllowsNulls = true)]
    public DateTime? PackedDateAndTime { get; set; }
    
    [Field(Length = 20, AllowsNulls = false)]
    public string LabelPrintStatus { get; set; }
    
    [Field(Length = 30, AllowsNulls = true)]
    public string LabelPrintedBy { get; set; }
    
    [Field(AllowsNulls = true)]
    public DateTime? LabelPrintDateAndTime { get; set; }
    
    [Field(Length = 20, AllowsNulls = false)]
    public string DeliveryPrintStatus { get; set; }
    
    [Field(Length = 30, AllowsNulls = true)]
    public string DeliveryPrintedBy { get; set; }
    
    [Field(AllowsNulls = true)]
    public DateTime? DeliveryPrintDateAndTime { get; set; }
    
    [Field(Length = 20, AllowsNulls = false)]
    public string ShippingStatus { get; set; }
    
    [Field(Length = 30, AllowsNulls = true)]
    public string ShippingBy { get; set; }
    
    [Field(AllowsNulls = true)]
    public DateTime? ShippingDateAndTime { get; set; }
    
    [Field(Length = 15, AllowsNulls = true)]
    public string InvoiceNumber { get; set; }
    
    [Field(Length = 50, AllowsNulls = true)]
    public string SiteName { get; set; }
    
    [Field(AllowsNulls = true)]
    public double SysUniqueId { get; set; }

    /// <summary>
    /// The child lines are the ScanPackLine rows whose DeliveryNo matches this header.
    /// </summary>
    [Reference(typeof (ScanPackLine), "DeliveryNo", ReferenceType = ReferenceType.Children)]
    internal ScanPackLine[] PackLines { get; set; }
    #endregion
  }
}
