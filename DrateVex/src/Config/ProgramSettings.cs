/*
 * Holds the program's configuration as one lazily created shared object, loaded from and saved to
 * INI-formatted text. LoadFromString wraps the text in a stream, lets IniFileLight.Populate fill
 * the Ini-tagged properties, then has ReadRules rebuild the barcode rules from numbered sections.
 * SaveToString runs the mirror path through WriteBack and WriteRules. EnabledModules combines the
 * registered and hidden module strings into a Modules mask cached in _m, and IsModuleEnabled tests
 * against that mask. SplitValues breaks semicolon-separated settings into their parts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using DrateVex.Registration;

namespace DrateVex.Config
{
    internal sealed class ProgramSettings
    {
        /// <summary>
        /// Lock object used by the Instance getter only when it first creates the shared object.
        /// </summary>
        private static readonly object SyncRoot = new object();
        /// <summary>
        /// Volatile so that a thread reading it outside the lock in Instance sees a fully published
        /// reference rather than a stale null.
        /// </summary>
        private static volatile ProgramSettings _instance;
        /// <summary>
        /// Cached result of EnabledModules; Modules.None doubles as the marker for "not yet
        /// computed".
        /// </summary>
        private Modules _m;

        /// <summary>
        /// Splits a semicolon-separated setting without trimming or dropping entries. Null, "" or
        /// all-whitespace input yields an empty array, "A;;B " yields "A", "" and "B ", and "A"
        /// with no separator yields a one-element array.
        /// </summary>
        internal static string[] SplitValues(string setting)
        {
            if (string.IsNullOrEmpty(setting) || setting.Trim() == "")
                return new string[] { };

            return setting.Split(new char[] { ';' });
        }

        internal static ProgramSettings Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the object exists,
                // and the inner test stops a thread that waited on the lock from creating a second
                // instance.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new ProgramSettings();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Turns a string into a readable stream for IniFileLight, encoded with StreamWriter's
        /// default encoding.
        /// </summary>
        private static Stream ToStream(string str)
        {
            MemoryStream stream = new MemoryStream();
            // The writer is flushed but not disposed, because disposing a StreamWriter also closes
            // the MemoryStream the caller still needs to read.
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(str);
            writer.Flush();
            // Rewinds so the reader starts at the first byte; without this the stream sits at its
            // end and reads as empty.
            stream.Position = 0;
            return stream;
        }

        internal ProgramSettings()
        {
            // Starts with an empty rule set so WriteRules can count and enumerate the rules even
            // if nothing has been loaded.
            BarcodeHandlingRules = new BarcodeRule[0];
        }

        /// <summary>
        /// Populate must run on the parsed text before ReadRules; both read the same IniFileLight,
        /// and ReadRules replaces BarcodeHandlingRules entirely rather than adding to it.
        /// </summary>
        internal void LoadFromString(string data)
        {
            IniFileLight ini = new IniFileLight(new StreamReader(ToStream(data)));
            ini.Populate(this);
            ReadRules(ini);
        }

        /// <summary>
        /// Builds an IniFileLight from the current property values and rules, writes it into a
        /// memory buffer and returns the buffer as text, in the layout LoadFromString reads.
        /// </summary>
        internal string SaveToString()
        {
            MemoryStream stream = new MemoryStream();

            StreamWriter writer = new StreamWriter(stream);
            IniFileLight ini = new IniFileLight();
            ini.WriteBack(this);
            WriteRules(ini);
            ini.Save(writer);
            // Flush pushes the writer's buffered text into the MemoryStream; the position reset
            // then lets the StreamReader read it from the start.
            writer.Flush();
            stream.Position = 0;
            return new StreamReader(stream).ReadToEnd();
        }

        /// <summary>
        /// Modules the registration allows, minus those HideModules hides. If RegistrationModules
        /// maps to PickAndPack|Stocktake (1|4 = 5) and HideModules to Stocktake (4), the mask is 5
        /// &amp; ~4 = 1. The result is kept in _m after the first non-empty computation; a result
        /// of None is recomputed on every read.
        /// </summary>
        public Modules EnabledModules
        {
            get
            {
                if (_m == Modules.None)
                {
                    Modules allowed = ModuleHelper.ToEnum(RegistrationModules);
                    Modules hidden = ModuleHelper.ToEnum(HideModules);
                    _m = allowed & ~hidden;
                }
                return _m;
            }
        }

        /// <summary>
        /// True when any flag in m is enabled, so a combined mask such as PickAndPack|ScanPack
        /// passes if either one is on, and Modules.None always gives false.
        /// </summary>
        public bool IsModuleEnabled(Modules m)
        {
            return (EnabledModules & m) == 0 ? false : true;
        }

        #region APPLICATION

        /// <summary>
        /// Each Ini attribute pairs the property with an INI section name and a value of the
        /// property's type; the section names match the regions that group the properties.
        /// </summary>
        [Ini("APPLICATION", 0)]
        public double ServerDateTime { get; set; }

        [Ini("APPLICATION", "")]
        public string RegistrationModules { get; set; }

        [Ini("APPLICATION", false)]
        public bool RegistrationIsDemo { get; set; }

        [Ini("APPLICATION", false)]
        public bool RegistrationExpired { get; set; }

        [Ini("APPLICATION", "")]
        public string RegisteredTo { get; set; }

        [Ini("APPLICATION", 0)]
        public int RegistrationDaysLeft { get; set; }

        [Ini("APPLICATION", 0)]
        public int RegisteredUnits { get; set; }

        [Ini("APPLICATION", "")]
        public string ServiceVersion { get; set; }

        [Ini("APPLICATION", "")]
        public string Database { get; set; }

        [Ini("APPLICATION", "")]
        public string Company { get; set; }

        [Ini("APPLICATION", "")]
        public string PalletMatchPattern { get; set; }

        [Ini("APPLICATION", "")]
        public string ConnectionString { get; set; }

        [Ini("APPLICATION", 0)]
        public int SSCC_Prefix { get; set; }

        [Ini("APPLICATION", "")]
        public string HideModules { get; set; }

        [Ini("APPLICATION", false)]
        public bool CompressDataTransfer { get; set; }

        [Ini("APPLICATION", false)]
        public bool PrintPalletBarcodes { get; set; }

        [Ini("APPLICATION", "")]
        public string PrintServerAddress { get; set; }

        [Ini("APPLICATION", "")]
        public string LocationMatchPattern { get; set; }

        [Ini("APPLICATION", "")]
        public string WarehouseVisibility { get; set; }

        #endregion

        #region CLIENT

        [Ini("CLIENT", "")]
        public string Token { get; set; }

        [Ini("CLIENT", "")]
        public string EmployeeDepartments { get; set; }

        [Ini("CLIENT", "")]
        public string Employees { get; set; }

        [Ini("CLIENT", "http://www.updates.example/download/DrateVex.cab")]
        public string UpdateUrl { get; set; }

        [Ini("CLIENT", true)]
        public bool AllowScanningEmployeeId { get; set; }

        [Ini("CLIENT", true)]
        public bool PromptForPassword { get; set; }

        [Ini("CLIENT", "")]
        public string ExitPassword { get; set; }

        [Ini("CLIENT", "")]
        public string Restrict_QtyOnHand_ToTheFollowingWarehouses { get; set; }

        [Ini("CLIENT", 0)]
        public int BarcodeTranslation { get; set; }

        #endregion

        #region DISPATCH

        [Ini("DISPATCH", "<DEFAULT>")]
        public string Dispatch_Location { get; set; }

        [Ini("DISPATCH", "LineCode")]
        public string Dispatch_SortLines { get; set; }

        [Ini("DISPATCH", "")]
        public string Dispatch_DefaultQty { get; set; }

        [Ini("DISPATCH", true)]
        public bool Dispatch_ShowNotes { get; set; }

        [Ini("DISPATCH", true)]
        public bool Dispatch_UpdateInventory { get; set; }

        [Ini("DISPATCH", true)]
        public bool Dispatch_UseAutoPickForNonserialisedItems { get; set; }

        [Ini("DISPATCH", "")]
        public string Dispatch_RestrictPickingFromWarehouses { get; set; }

        [Ini("DISPATCH", true)]
        public bool Dispatch_GroupPickedLines { get; set; }

        [Ini("DISPATCH", false)]
        public bool Dispatch_SplitPickingByCategory { get; set; }

        [Ini("DISPATCH", "")]
        public string Dispatch_SplitPickingCategories { get; set; }

        [Ini("DISPATCH", "<<DEFAULT>>")]
        public string Dispatch_DefaultCategory { get; set; }

        [Ini("DISPATCH", true)]
        public bool Dispatch_LockOrders { get; set; }

        [Ini("DISPATCH", false)]
        public bool Dispatch_MarkOrderAsShipped { get; set; }

        [Ini("DISPATCH", false)]
        public bool Dispatch_PromptForVolumetricInfo { get; set; }

        [Ini("DISPATCH", true)]
        public bool Dispatch_AutoPickDescriptorLines { get; set; }

        [Ini("DISPATCH", false)]
        public bool Dispatch_PrintCartonLabels { get; set; }

        [Ini("DISPATCH", false)]
        public bool Dispatch_UseCartonLabels { get; set; }

        [Ini("DISPATCH", false)]
        public bool Dispatch_ValidatePicksAgainstInventory { get; set; }

        [Ini("DISPATCH", false)]
        public bool Dispatch_AdjustDeliveryLinesTable { get; set; }

        [Ini("DISPATCH", false)]
        public bool Dispatch_AutoPickExpiryDate { get; set; }

        [Ini("DISPATCH", false)]
        public bool Dispatch_AutoPickBatch { get; set; }

        [Ini("DISPATCH", false)]
        public bool Dispatch_UseSmallestUoM { get; set; }

        [Ini("DISPATCH", 0)]
        public int Dispatch_ListDisplayMode { get; set; }

        [Ini("DISPATCH", false)]
        public bool Dispatch_ValidateCartons { get; set; }

        #endregion

        #region SCANPACK

        [Ini("SCANPACK", "<DEFAULT>")]
        public string ScanPack_Location { get; set; }

        [Ini("SCANPACK", "LineCode")]
        public string ScanPack_SortLines { get; set; }

        [Ini("SCANPACK", "")]
        public string ScanPack_DefaultQty { get; set; }

        [Ini("SCANPACK", true)]
        public bool ScanPack_ShowNotes { get; set; }

        [Ini("SCANPACK", true)]
        public bool ScanPack_UseAutoPickForNonserialisedItems { get; set; }

        [Ini("SCANPACK", false)]
        public bool ScanPack_MarkOrderAsShipped { get; set; }

        [Ini("SCANPACK", false)]
        public bool ScanPack_PromptForVolumetricInfo { get; set; }

        [Ini("SCANPACK", false)]
        public bool ScanPack_PrintCartonLabels { get; set; }

        [Ini("SCANPACK", false)]
        public bool ScanPack_UseCartonLabels { get; set; }

        [Ini("SCANPACK", false)]
        public bool ScanPack_ValidateCartons { get; set; }

        #endregion

        #region CONSOLIDATION

        [Ini("CONSOLIDATION", "")]
        public string Consolidation_Dst_Location { get; set; }

        [Ini("CONSOLIDATION", "")]
        public string Consolidation_Src_Location { get; set; }

        [Ini("CONSOLIDATION", true)]
        public bool Consolidation_ValidatePicksAgainstInventory { get; set; }

        [Ini("CONSOLIDATION", "")]
        public string Consolidation_DefaultQty { get; set; }

        #endregion

        #region RECEIVING

        [Ini("RECEIVING", "")]
        public string Receiving_Location { get; set; }

        [Ini("RECEIVING", false)]
        public bool Receiving_IntoPallets { get; set; }

        [Ini("RECEIVING", "")]
        public string Receive_SortLines { get; set; }

        [Ini("RECEIVING", "")]
        public string Receive_DefaultQty { get; set; }

        [Ini("RECEIVING", 1)]
        public int Receive_OverPickMode { get; set; }

		#endregion

        #region PUTAWAY

        [Ini("PUTAWAY", "")]
        public string Putaway_Src_Location { get; set; }

        [Ini("PUTAWAY", "")]
        public string Putaway_Dst_Location { get; set; }

        [Ini("PUTAWAY", "")]
        public string PutAway_SortLines { get; set; }

        [Ini("PUTAWAY", "")]
        public string PutAway_DefaultQty { get; set; }

        #endregion

        #region TRANSFER

        [Ini("TRANSFER", "")]
        public string Transfer_Src_Location { get; set; }

        [Ini("TRANSFER", "")]
        public string Transfer_Dst_Location { get; set; }

        [Ini("TRANSFER", "")]
        public string Transfer_SortLines { get; set; }

        [Ini("TRANSFER", "")]
        public string Transfer_Src_DefaultQty { get; set; }

        [Ini("TRANSFER", "")]
        public string Transfer_Dst_DefaultQty { get; set; }

        [Ini("TRANSFER", 0)]
        public int Transfer_PickMode { get; set; }

        [Ini("TRANSFER", 0)]
        public int Transfer_PutMode { get; set; }

        [Ini("TRANSFER", false)]
        public bool Transfer_PreventNegativeQuantity { get; set; }

        #endregion

        #region STOCKADJUST
        
        [Ini("STOCKADJUST", "")]
        public string StockAdjust_Location { get; set; }

        [Ini("STOCKADJUST", "")]
        public string StockAdjust_DefaultQty { get; set; }

        [Ini("DISPATCH", true)]
        public bool StockAdjust_UseLastKnownExpiryDate { get; set; }

        [Ini("DISPATCH", false)]
        public bool StockAdjust_UseLastKnownBatchValue { get; set; }

        [Ini("STOCKADJUST", false)]
        public string StockAdjust_MaxAllowedAdjustValue { get; set; }

        #endregion

        #region STOCKTAKE

        [Ini("STOCKTAKE", "<DEFAULT>")]
        public string Stocktake_Location { get; set; }

        [Ini("STOCKTAKE", "")]
        public string Stocktake_DefaultQty { get; set; }

        [Ini("STOCKTAKE", true)]
        public bool Stocktake_UseAutoPickForNonserialisedItems { get; set; }

        [Ini("STOCKTAKE", false)]
        public bool Stocktake_UseSmallestUoM { get; set; }

        #endregion

        #region JOBS

        [Ini("JOBS", "<DEFAULT>")]
        public string Jobs_Location { get; set; }

        [Ini("JOBS", "LineCode")]
        public string Jobs_SortLines { get; set; }

        [Ini("JOBS", "")]
        public string Jobs_DefaultQty { get; set; }

        [Ini("JOBS", true)]
        public bool Jobs_ShowNotes { get; set; }

        [Ini("JOBS", true)]
        public bool Jobs_UpdateInventory { get; set; }

        [Ini("JOBS", true)]
        public bool Jobs_UseAutoPickForNonserialisedItems { get; set; }

        [Ini("JOBS", "")]
        public string Jobs_RestrictPickingFromWarehouses { get; set; }

        [Ini("JOBS", true)]
        public bool Jobs_GroupPickedLines { get; set; }

        [Ini("JOBS", false)]
        public bool Jobs_SplitPickingByCategory { get; set; }

        [Ini("JOBS", "")]
        public string Jobs_SplitPickingCategories { get; set; }

        [Ini("JOBS", "<<DEFAULT>>")]
        public string Jobs_DefaultCategory { get; set; }

        [Ini("JOBS", true)]
        public bool Jobs_LockOrders { get; set; }

        [Ini("JOBS", false)]
        public bool Jobs_MarkOrderAsShipped { get; set; }

        [Ini("JOBS", false)]
        public bool Jobs_PromptForVolumetricInfo { get; set; }

        [Ini("JOBS", true)]
        public bool Jobs_AutoPickDescriptorLines { get; set; }

        [Ini("JOBS", false)]
        public bool Jobs_PrintCartonLabels { get; set; }

        [Ini("JOBS", false)]
        public bool Jobs_UseCartonLabels { get; set; }

        [Ini("JOBS", false)]
        public bool Jobs_ValidatePicksAgainstInventory { get; set; }

        [Ini("JOBS", false)]
        public bool Jobs_AdjustDeliveryLinesTable { get; set; }

        [Ini("JOBS", false)]
        public bool Jobs_AutoPickExpiryDate { get; set; }

        [Ini("JOBS", false)]
        public bool Jobs_AutoPickBatch { get; set; }

        [Ini("JOBS", false)]
        public bool Jobs_UseSmallestUoM { get; set; }

        [Ini("JOBS", 0)]
        public int Jobs_ListDisplayMode { get; set; }

        [Ini("JOBS", false)]
        public bool Jobs_ValidateCartons { get; set; }

        [Ini("JOBS", 1)]
        public int Jobs_OverPickMode { get; set; }

        #endregion

        #region REPLENISH

        [Ini("REPLENISH", true)]
        public bool Replenish_AutoPickBatch { get; set; }

        [Ini("REPLENISH", true)]
        public bool Replenish_AutoPickExpiryDate { get; set; }

        [Ini("REPLENISH", "")]
        public string Replenish_Location { get; set; }

        #endregion

        /// <summary>
        /// One barcode rule as stored in a BarcodeRule_N section: symbology, match text and
        /// replacement text, all kept as plain strings.
        /// </summary>
        public class BarcodeRule
        {
            public string Symbology { get; set; }
            public string Match { get; set; }
            public string Replace { get; set; }
        }

        /// <summary>
        /// Rules in file order; within this class, only the constructor and ReadRules set it, and
        /// WriteRules walks it.
        /// </summary>
        public IEnumerable<BarcodeRule> BarcodeHandlingRules { get; set; }

        /// <summary>
        /// Reads BarcodeRules/Count, then sections BarcodeRule_0 up to Count-1. Any exception from
        /// reading or parsing the count, such as a missing or non-numeric value, yields zero rules,
        /// and a negative count also leaves the list empty.
        /// </summary>
        private void ReadRules(IniFileLight ini)
        {
            List<BarcodeRule> list = new List<BarcodeRule>();
            int count;
            try
            {
                count = int.Parse(ini.Read("BarcodeRules", "Count"));
            }
            catch (Exception)
            {
                count = 0;
            }
            for (int i = 0; i < count; i++)
            {
                BarcodeRule rule = new BarcodeRule();
                string section = string.Format("BarcodeRule_{0}", i);
                rule.Symbology = ini.Read(section, "Symbology");
                rule.Match = ini.Read(section, "Match");
                rule.Replace = ini.Read(section, "Replace");
                // Rules whose Match is empty are dropped, so the list stays compact even when the
                // file has gaps. For example, Count=3 with an empty Match in BarcodeRule_1 loads
                // two rules, which a later save writes as Count=2 in BarcodeRule_0 and
                // BarcodeRule_1.
                if (rule.Match != "") 
                    list.Add(rule);
            }

            this.BarcodeHandlingRules = list;
        }

        /// <summary>
        /// Writes the count first and then each rule under consecutive indices from zero, matching
        /// the layout ReadRules expects. Two rules give Count "2" and sections BarcodeRule_0 and
        /// BarcodeRule_1.
        /// </summary>
        private void WriteRules(IniFileLight ini)
        {
            // Count() and the foreach below each enumerate BarcodeHandlingRules, so both passes
            // must see the same sequence for the count and the sections to agree.
            ini.Write("BarcodeRules", "Count", BarcodeHandlingRules.Count().ToString(CultureInfo.InvariantCulture));
            int i = 0;
            foreach (BarcodeRule rule in BarcodeHandlingRules)
            {
                string section = string.Format("BarcodeRule_{0}", i);
                ini.Write(section, "Symbology", rule.Symbology);
                ini.Write(section, "Match", rule.Match);
                ini.Write(section, "Replace", rule.Replace);
                i++;
            }
        }
    }
}
