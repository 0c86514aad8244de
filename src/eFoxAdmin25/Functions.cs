using System;
using System.IO;
using System.Windows;

using Elcom.FiscalPrinterComm;

namespace eFoxAdmin25
{
    public static class Functions
    {
        // The one printer connection that the payment windows print through.
        public static NetEFox NetEFA = new NetEFox();

        public static void NetEfoxMessageBox(String cText, String cCaption)
        {
            MessageBox.Show(cText, cCaption);
        }

        public static void NetEfoxMessageBox(Int32 errorCode, String cCaption)
        {
            NetEfoxMessageBox("Error code :" + errorCode.ToString(), cCaption);
        }

        // A new transaction id for each receipt.
        public static String NetEfoxGetCTID()
        {
            return Guid.NewGuid().ToString();
        }

        public static EFoxItemValues MEFoxItems(String cNaz, Decimal nSum, Int32 nTax, Decimal nMnoz, SpecialRegulationType xSR, Decimal nCena, String cMJ = "", String cUID = "")
        {
            return new EFoxItemValues { Name = cNaz, Amount = nSum, VatId = nTax, Quantity = nMnoz, SpecialRegulation = xSR, UnitPrice = nCena, Unit = cMJ, Uid = cUID };
        }

        // The eKasa cash rounding to the nearest 0.05: x.x1-x.x2 down to x.x0, x.x3-x.x7 to x.x5,
        // x.x8-x.x9 up to the next x.x0.
        public static Decimal NetEkasaRound(Decimal nSum)
        {
            return Math.Round(nSum * 20, MidpointRounding.AwayFromZero) / 20;
        }

        // The tax level for invoice payments; 0 when none is set.
        public static Int32 EFoxGetInvoiceID()
        {
            NetEFoxIniFile f_Ini = new NetEFoxIniFile(Directory.GetCurrentDirectory() + "\\SETUPEFOX.INI");

            Int32.TryParse(f_Ini.GetString("EFOX", "INVOICEID", "0"), out Int32 nTax);
            return nTax;
        }

        public static String TextBoxAN(String cTitle, String cQuestion)
        {
            return MessageBox.Show(cQuestion, cTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes ? "Ano" : "Nie";
        }
    }
}
