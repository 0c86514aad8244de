/*
 * Tests the code that reads or writes SETUPEFOX.INI, which the program opens in the current
 * folder: the INI reader and writer, EFoxGetInvoiceID and NetEFox.CheckFPState. The constructor
 * switches to a new run folder under a unique temp root, and Dispose switches back and deletes the
 * whole root, so no test sees another test's setup file.
 */
using System;
using System.IO;

using Elcom.FiscalPrinterComm;
using eFoxAdmin25;
using Xunit;

namespace eFoxAdmin25.Tests
{
    // Runs each test in a fresh current folder; the tests of one class never run in parallel.
    public class SetupFileTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this keeps the folder from before
        /// the switch.
        /// </summary>
        private readonly String cOldDir = Directory.GetCurrentDirectory();
        private readonly String cRoot = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        // The path the program opens SETUPEFOX.INI under.
        private static String IniPath => Directory.GetCurrentDirectory() + "\\SETUPEFOX.INI";

        public SetupFileTests()
        {
            Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(cRoot, "run")).FullName);
        }

        public void Dispose()
        {
            // Switching back first means the tree being deleted is no longer the current folder.
            Directory.SetCurrentDirectory(cOldDir);
            Directory.Delete(cRoot, true);
        }

        [Theory]
        [InlineData("NET")]
        [InlineData("COM")]
        public void CheckFPStateConnectsByTheSavedType(String cType)
        {
            NetEFoxIniFile f_Ini = new NetEFoxIniFile(IniPath);
            f_Ini.WriteString("EFOX", "PRIPOJENIE", cType);
            // Each connection type gets its own keys: NET gets an IPADRESA of host:port, and COM
            // gets EPORT, BAUDRATE and LINKADR.
            if (cType == "NET")
            {
                f_Ini.WriteString("EFOX", "IPADRESA", "127.0.0.1:49999");
            }
            else
            {
                f_Ini.WriteString("EFOX", "EPORT", "3");
                f_Ini.WriteString("EFOX", "BAUDRATE", "9600");
                f_Ini.WriteString("EFOX", "LINKADR", "2");
            }
            NetEFox oEFA = new NetEFox();

            oEFA.CheckFPState();

            Assert.True(oEFA.FPConnect);
            Assert.Equal("MONITOR", oEFA.FPState);

            // A second call reads the state again through the open connection.
            oEFA.oFP.BeginFiscalReceipt(FiscalReceiptType.Refund, FiscalReceiptSettings.NonfiscalToEfoxJournal);
            oEFA.CheckFPState();
            Assert.Equal("FISCAL_RECEIPT", oEFA.FPState);
        }

        [Fact]
        public void IniFileWritesReplacesInPlaceAndDefaultsMissingKeys()
        {
            String cPath = Path.Combine(cRoot, "TEST.INI");
            NetEFoxIniFile f_Ini = new NetEFoxIniFile(cPath);

            f_Ini.WriteString("EFOX", "EPORT", "3");
            f_Ini.WriteString("EFOX", "BAUDRATE", "9600");
            // The first write creates the file with an [EFOX] header, and the second puts BAUDRATE
            // after EPORT in that section.
            Assert.Equal("3", f_Ini.GetString("EFOX", "EPORT", ""));

            f_Ini.WriteString("EFOX", "EPORT", "4");
            // Replacing EPORT rewrites its own line and keeps the order as written.
            Assert.Equal(new[] { "[EFOX]", "EPORT=4", "BAUDRATE=9600" }, File.ReadAllLines(cPath));
            Assert.Equal("x", f_Ini.GetString("EFOX", "LINKADR", "x"));
            // A missing key in an existing section and a missing section both give the default.
            Assert.Equal("x", f_Ini.GetString("OTHER", "EPORT", "x"));
        }

        [Fact]
        public void EFoxGetInvoiceIDReadsTheSetupFileAndIsZeroWithoutTheKey()
        {
            // The fresh folder has no SETUPEFOX.INI, so the default "0" is parsed.
            Assert.Equal(0, Functions.EFoxGetInvoiceID());

            new NetEFoxIniFile(IniPath).WriteString("EFOX", "INVOICEID", "4");

            Assert.Equal(4, Functions.EFoxGetInvoiceID());
        }
    }
}
