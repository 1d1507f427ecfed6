/*
 * Tests how ProgramSettings loads the INI text a server sends at login, the module flags derived
 * from it, and the barcode translation modes. The assembly attribute turns off parallel test runs
 * for the whole test assembly, because ProgramSettings.Instance, DbStores and the test server are
 * shared by every test class.
 */
using System.Linq;
using DrateVex.Barcode;
using DrateVex.Config;
using DrateVex.Registration;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrateVex.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Mixes valid values with an unparsable number, a rule with an empty Match, and a module
        /// entry with a count suffix.
        /// </summary>
        const string LoginAnswer = @"; settings sent by the server at login
[APPLICATION]
ServerDateTime=45000.5
RegistrationModules=PickAndPack;Stocktake,2
HideModules=stocktake
PalletMatchPattern=^PAL[0-9]{6}$
[CLIENT]
Token=abc123
AllowScanningEmployeeId=False
BarcodeTranslation=notanumber
[DISPATCH]
Dispatch_LockOrders=false
[RECEIVING]
Receive_OverPickMode=2
Receive_DefaultQty=<ALL>
[BarcodeRules]
Count=3
[BarcodeRule_0]
Symbology=Code 128
Match=^\]C1(.*)$
Replace=$1
[BarcodeRule_1]
Match=
[BarcodeRule_2]
Match=^X(.*)$
Replace=Y$1
";

        [Fact]
        public void LoginAnswerLoadsSectionsTypesDefaultsAndRules()
        {
            var s = new ProgramSettings();
            s.LoadFromString(LoginAnswer);

            Assert.Equal(45000.5, s.ServerDateTime);
            Assert.Equal("abc123", s.Token);
            Assert.Equal("^PAL[0-9]{6}$", s.PalletMatchPattern);
            Assert.False(s.AllowScanningEmployeeId);
            Assert.False(s.Dispatch_LockOrders);
            Assert.Equal(2, s.Receive_OverPickMode);
            Assert.Equal("<ALL>", s.Receive_DefaultQty);
            // missing keys and unparsable values take the attribute's default; a missing string is ""
            Assert.Equal(0, s.BarcodeTranslation);
            Assert.Equal("", s.Dispatch_SortLines);
            var empty = new ProgramSettings();
            empty.LoadFromString("[RECEIVING]");
            // With the keys missing, OverPickMode falls back to 1 and employee scanning to true.
            Assert.Equal(1, empty.Receive_OverPickMode);
            Assert.True(empty.AllowScanningEmployeeId);

            // rules with an empty Match are dropped
            var rules = s.BarcodeHandlingRules.ToArray();
            Assert.Equal(2, rules.Length);
            Assert.Equal("Code 128", rules[0].Symbology);
            // A rule with no Symbology key gets "" and applies whatever the symbology.
            Assert.Equal("", rules[1].Symbology);
            Assert.Equal("Y$1", rules[1].Replace);

            // what is saved loads back the same
            var again = new ProgramSettings();
            // Saving and loading back keeps the token and the two surviving rules.
            again.LoadFromString(s.SaveToString());
            Assert.Equal("abc123", again.Token);
            Assert.Equal(2, again.BarcodeHandlingRules.Count());
        }

        [Fact]
        public void EnabledModulesAreRegisteredLessHidden()
        {
            var s = new ProgramSettings();
            s.LoadFromString(LoginAnswer);

            // Hiding stocktake removes Stocktake from the registered modules.
            Assert.Equal(Modules.PickAndPack | Modules.ReceivePurchaseOrders, s.EnabledModules);
            // A combined mask passes when at least one of its flags is enabled, since Stocktake
            // alone fails.
            Assert.True(s.IsModuleEnabled(Modules.PickAndPack | Modules.Stocktake));
            Assert.False(s.IsModuleEnabled(Modules.Stocktake));

            Assert.Equal(Modules.None, ModuleHelper.ToEnum(""));
            // Registering ReceivePurchaseOrders brings in PutAway and StockAdjustment, and even 0
            // maps to StockAdjustment.
            Assert.Equal(Modules.ReceivePurchaseOrders | Modules.PutAway | Modules.StockAdjustment,
                ModuleHelper.MapRegistration((int)Modules.ReceivePurchaseOrders));
            Assert.Equal(Modules.StockAdjustment, ModuleHelper.MapRegistration(0));
        }

        [Fact]
        public void BarcodeTranslationFollowsTheMode()
        {
            // Translate reads the shared instance, so that is the one changed; loading "" in
            // finally resets it.
            var s = ProgramSettings.Instance;
            try
            {
                s.LoadFromString(LoginAnswer);

                s.BarcodeTranslation = 0;
                // Mode 0 drops the group separator character.
                Assert.Equal("12", BarcodeTranslation.Translate("1\x1D" + "2", "Code 128"));

                s.BarcodeTranslation = 1;
                // Mode 1 applies the loaded rules: rule 0 only to Code 128, the last rule to any
                // symbology.
                Assert.Equal("ABC", BarcodeTranslation.Translate("]C1ABC", "Code 128"));
                Assert.Equal("]C1ABC", BarcodeTranslation.Translate("]C1ABC", "EAN 13"));
                Assert.Equal("Y12", BarcodeTranslation.Translate("X12", "EAN 13"));

                s.BarcodeTranslation = 2;
                // Mode 2 takes the 14 characters after 01 and drops the rest, so
                // "0108010094710010" followed by "1704123101" gives "08010094710010".
                Assert.Equal("08010094710010", BarcodeTranslation.Translate("\x1D" + "0108010094710010" + "1704123101", "Code 128"));
                // Spaces and separators are removed when no 01 prefix applies.
                Assert.Equal("AB12", BarcodeTranslation.Translate("A B\x1D" + "12", "Code 128"));
                // too short to hold 14 characters after 01: passed on without the separators
                Assert.Equal("010801009471001", BarcodeTranslation.Translate("\x1D" + "010801009471001", "Code 128"));
                Assert.Equal("010801009471001", BarcodeTranslation.Translate("\x1D\x1D" + "010801009471001", "Code 128"));

                s.BarcodeTranslation = 4;
                // Mode 4 cuts at ^ or _ and keeps the whole scan in Serial.
                Assert.Equal("1-87-60", BarcodeTranslation.Translate("1-87-60^20140826003", ""));
                Assert.Equal("1-87-60^20140826003", BarcodeTranslation.Serial);
                Assert.Equal("CN-De-167-1", BarcodeTranslation.Translate("CN-De-167-1_20130730002", ""));
            }
            finally
            {
                s.LoadFromString("");
            }
        }
    }
}
