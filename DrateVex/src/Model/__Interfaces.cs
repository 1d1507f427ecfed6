/*
 * Contracts and enums for the picking model. An IPickableOrder exposes its lines as IPickableLine
 * objects, and each line creates, validates and stores IPick records. Barcode lookups return an
 * item plus its attributes as IBarcodeInfo. The enums name line kinds, menu actions and the
 * message keys passed to GetMessage. The same file also defines the list-selection results and the
 * Modules flags that ProgramSettings uses.
 */
using OpenNETCF.ORM;
using DrateVex.Common;
using DrateVex.DataComms;
using DrateVex.Registration;
using System;
using System.Collections.Generic;

namespace DrateVex.Model
{
    /// <summary>
    /// Filled in by IPickableOrder.FindItemByBarcode through its out parameter, with the attributes
    /// belonging to the scanned barcode.
    /// </summary>
    public interface IBarcodeInfo
    {
        /// <summary>
        /// Returns the item unit of measure
        /// </summary>
        string ItemUnit { get; }

        /// <summary>
        /// Gets the expirydate. Null if not available
        /// </summary>
        DateTime? ExpiryDate { get; }

        /// <summary>
        /// Gets the batch number, blank if not available
        /// </summary>
        string BatchNo { get; }

        /// <summary>
        /// Gets the revision no, blank if not available
        /// </summary>
        string RevisionNo { get; }

        /// <summary>
        /// Gets the grade of the item, blank if not availble
        /// </summary>
        string ItemGrade { get; }

        /// <summary>
        /// Gets the colour of the barcoded item
        /// </summary>
        string ItemColour { get; }

        /// <summary>
        /// Gets the size of the barcoded item
        /// </summary>
        string ItemSize { get; }
    }

    /// <summary>
    /// Pairs the actions a screen offers with the text shown for each; GetMenuActionText takes a
    /// MenuAction value.
    /// </summary>
    public interface IMenuActions
    {
        MenuAction[] GetMenuActions();
        string GetMenuActionText(MenuAction index);

    }

    interface IOrderMessages
    {
        string GetMessage(OrderMessage msg);
    }

    /// <summary>
    /// One picking record: the item, its quantity, its variant attributes, where it was picked and
    /// who picked it when. Copy returns an IPick, and the scan-pick flag is read and set only
    /// through IsScanPick and SetScanPick.
    /// </summary>
    public interface IPick
    {
        int Id { get; set; }
        string OrderNumber { get; set; }
        string ItemCode { get; set; }
        double Qty { get; set; }
        int LineNumber { get; set; }
        string SerialNo { get; set; }
        string ItemUnit { get; set; }
        string ItemColour { get; set; }
        string ItemGrade { get; set; }
        string ItemSize { get; set; }

        string RevisionNo { get; set; }
        string BatchNo { get; set; }
        DateTime? ExpiryDate { get; set; }

        string Warehouse { get; set; }
        string Location { get; set; }

        string PickEntry { get; set; }
        DateTime PickDate { get; set; }
        string Employee { get; set; }

        // full barcode
        string Bcr { get; set; }

        IPick Copy();
        bool IsScanPick();
        void SetScanPick(bool p);
    }

    /// <summary>
    /// Exposes the SQLiteDataStore behind a pick store along with its file name, plus Release and
    /// Delete.
    /// </summary>
    interface IPickStore
    {
        string Filename { get; }
        void Release();
        void Delete();
        SQLiteDataStore Store { get; }
    }

    /// <summary>
    /// A line is tied to its order through GetLineOrder and SetLineOrder, and reports required,
    /// picked and on-hand quantities. It builds picks either from a barcode or blank, and has
    /// separate members to validate, add and update a pick.
    /// </summary>
    public interface IPickableLine
    {
        IPickableOrder GetLineOrder();
        void SetLineOrder(IPickableOrder order);

        string GetLineCode();
        LineType GetLineType();
        string GetLineUnit();
        string GetLineDescription();

        double GetQtyRequired();
        double GetQtyPicked();
        double GetQtyOnHand();
        void UpdatePickedQty();

        IEnumerable<IPick> GetPicks();

        ItemMaster GetItemMaster();

        IPick CreatePickByBarcode(string barcode);
        IPick CreatePick();
        void IsValidPick(IPick pick);
        void AddPick(IPick pick);
        void UpdatePick(IPick pick);

        bool IsCompleted();
        void Complete();

        void ResetPickings();

        // message to be shown for the line
        string GetSummaryMsg();

        // bins of info
        IEnumerable<string> GetExpiryDates();
        IEnumerable<string> GetColours();
        IEnumerable<string> GetSizes();
        IEnumerable<string> GetGrades();
        IEnumerable<string> GetRevisions();
        IEnumerable<string> GetBatches();
        IEnumerable<string> GetUnits();
        IEnumerable<Inventory> GetInventory();
        IEnumerable<LocationMaster> GetPickLocations();
    }

    public interface IPickableOrder
    {
        string GetOrderNumber();
        string GetDescription();
        string GetRequiredByDate();
        string GetNotes();

        bool HasPicks();

        string GetCurrentCarton();
        void SetCurrentCarton(string carton);
        /// <summary>
        /// Returns the matching item and, through bi, the attributes for that barcode.
        /// </summary>
        ItemMaster FindItemByBarcode(string barcode, out IBarcodeInfo bi);
        ItemMaster LoadItem(string itemCode);

        bool NeedsPacking();
        bool ValidatePicksAgainstInventory();

        LocationMaster GetCurrentLocation();
        void SetCurrentLocation(LocationMaster m);

        // enumerates the order lines
        IEnumerable<IPickableLine> GetLines();

        // filtered by category
        IEnumerable<IPickableLine> GetFilteredLines();
        void ResetPickings();
        void Submit();
        void IsValidPick(IPick pick);

        bool IsCompleted();

        IEnumerable<IPickableLine> FindLinesByBarcode(string barcode);
        string GetMessage(OrderMessage msg);

        IEnumerable<Carton> GetCartons();
        BaseUiConfiguration GetUiConfiguration();

        /// <summary>
        /// T needs a parameterless constructor, and the result is an array of T.
        /// </summary>
        T[] LoadOrders<T>() where T : new();
        void Download(string order);
    }

    /// <summary>
    /// Explicit values 0 to 3, so each name keeps its number even if members are reordered.
    /// </summary>
    public enum LineType : int
    {
        Item = 0,
        Descriptor = 1,
        Labour = 2,
        TaskBillCode = 3
    }

    /// <summary>
    /// Every member has an explicit value from 0 to 9, so None sits at 7 rather than at either end.
    /// </summary>
    public enum MenuAction
    {
        CompleteLine = 0,
        Completeorder = 1,
        ResetLinePickings = 2,
        ResetOrderPickings = 3,
        RefreshOrder = 4,
        Submit = 5,
        ExitPicking = 6,
        None = 7,
        ChangeLocation = 8,
        Quit = 9
    }

    /// <summary>
    /// Keys passed to GetMessage, with explicit values 0 to 37 and no gaps.
    /// </summary>
    public enum OrderMessage
    {
        OrderNotComleted = 0,
        InvalidBarcodeScanned = 1,
        PromptBeforeSubmitIfNotCompleted = 2,
        SubmitSuccess = 3,
        SubmitProgress = 4,

        PromptBeforeResetOrderPickings = 5,
        PromptBeforeResetLinePickings = 6,
        PromptBeforeExitOrderWithPicks = 7,
        PromptToAllowOverpick = 8,
        Location = 9,
        Scanlocation = 10,
        Carton = 11,
        ScanCarton = 12,
        ScanItem = 13,
        SelectALine = 14,
        BarcodeNotInAOrder = 15,
        ValidatingBarcode = 16,
        InvalidBarcode = 17,
        LineAlreadyCompleted = 18,
        CompleteLinePrompt = 19,
        RefreshOrderPrompt = 20,
        CartonDoesNotBelongToOrder = 21,
        RefreshingOrder = 22,
        ErrorBeforeAdjustingStock = 23,
        ViewInventory = 24,
        ViewPickings = 25,
        SelectLocation = 26,
        SelectSize = 27,
        SelectColour = 28,
        SelectGrade = 29,
        SelectRevision = 30,
        SelectBatch = 31,
        SelectUnitOfMeasure = 32,
        SelectExpiryDate = 33,
        UnrecognisedBarcodeForSelectedLine = 34,
        Error_UnrecognisedBarcodeForSelectedLine = 35,
        UploadOnAddPick = 36,
        ListCompletedEmpty = 37,
    }
}

namespace DrateVex.Common
{
    /// <summary>
    /// Implicit values 0 to 3 in declared order; JobsProgramFlow.OnOrderSelected returns DoNothing
    /// on every path.
    /// </summary>
    enum ResultListSelect
    {
        DoNothing,
        RemoveItem,
        SelectAndReturn,
        Return
    }
}

namespace DrateVex.Registration
{
    /// <summary>
    /// Each member except None is a distinct power of two covering bits 0 to 12 (1 through 4096),
    /// so any set combines with | without overlap, and all thirteen together give 8191. None = 0 is
    /// also the value EnabledModules treats as "not yet computed".
    /// </summary>
    [Flags]
    enum Modules
    {
        None = 0,
        PickAndPack = 1,
        Consolidation = 64,
        ScanPack = 128,
        ReceivePurchaseOrders = 2,
        ReceivePurchaseShipments = 256,
        PutAway = 4096,
        Stocktake = 4,
        Manufacturing = 8,
        MaterialTransfer = 32,
        Replenish = 512,
        Repack = 1024,
        StockAdjustment = 2048,
        LabelPrinting = 16
    }
};
