/*
 * Records an invoice payment as a deposit-payment fiscal receipt on the shared connection
 * Functions.NetEFA.oFP. The OK handler checks the configured tax level and the typed amounts, and
 * asks for confirmation when the HOT amount would be rounded. It then prints one item for the
 * whole sum, a payment for each nonzero amount, and ends the receipt. SUMA_PreviewTextInput limits
 * typed input to digits and one dot, and Write2MDU appends text to a monthly file beside the
 * executable.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Elcom.FiscalPrinterComm;


namespace eFoxAdmin25
{
    public partial class UhradaFa : Window
    {
        public UhradaFa()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts all three amount boxes at 0.00 so the checks in PBOK_Click always have text to
        /// parse.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SUMA.Text = "0.00";
            HOT.Text = "0.00";
            KAR.Text = "0.00";
        }

        private void PBOK_Click(object sender, RoutedEventArgs e)
        {
            Int32 nrErr = 0;
            Int32 nTax = 0;

            // The tax level used for invoice payments. A value of 0 means it is not set, and the
            // window closes without printing.
            nTax = Functions.EFoxGetInvoiceID();
            if (nTax == 0)
            {
                MessageBox.Show("Nie je nastavená daňová hladina pre úhrady faktúr.");
                this.Close();
                return;
            }


            // Amounts are converted after replacing the dot with a comma, so parsing relies on a
            // culture whose decimal separator is a comma. Text that fails to parse resets the box
            // to 0.00 and stops.
            try
            {
                // 20171101
                if (Convert.ToDecimal(SUMA.Text.Replace(".", ",")) <= 0)
                {
                    MessageBox.Show("Nespráven zadaná suma");
                    return;
                }
            }
            catch { SUMA.Text = "0.00"; MessageBox.Show("Nespráven zadaná suma"); return; }

            if (VS.Text.Trim() == "") { MessageBox.Show("Nie je zadaný variabilný symbol."); return; }

            try
            {
                // At least one of HOT and KAR must be positive.
                if ((Convert.ToDecimal(HOT.Text.Replace(".", ",")) <= 0) && (Convert.ToDecimal(KAR.Text.Replace(".", ",")) <= 0))
                {
                    MessageBox.Show("Nie je zadaná suma na úhradu, alebo nie je zadaná správne.");
                    return;
                }
            }
            catch { HOT.Text = "0.00"; KAR.Text = "0.00"; MessageBox.Show("Nie je zadaná suma na úhradu, alebo nie je zadaná správne."); return; }

            try
            {
                // The two parts must add up exactly to SUMA: 6.03 + 3.97 = 10.00 passes, while
                // 6.00 + 3.97 is refused.
                if (Convert.ToDecimal(HOT.Text.Replace(".", ",")) + Convert.ToDecimal(KAR.Text.Replace(".", ",")) != Convert.ToDecimal(SUMA.Text.Replace(".", ",")))
                {
                    MessageBox.Show("Nie je zadaná suma na úhradu, alebo nie je zadaná správne.");
                    return;
                }
            }
            catch { HOT.Text = "0.00"; KAR.Text = "0.00"; MessageBox.Show("Nie je zadaná suma na úhradu, alebo nie je zadaná správne."); return; }

            decimal xSumSub = 0;
            decimal xSumRok = 0;

            // ak je hotovost v zadani
            if (Convert.ToDecimal(HOT.Text.Replace(".", ",")) > 0)
            {
                xSumSub = Convert.ToDecimal(HOT.Text.Replace(".", ","));
                // When rounding changes the HOT amount, the user must answer "Ano" to continue. OK
                // is then disabled, which does not happen when no rounding was needed.
                xSumRok = Functions.NetEkasaRound(xSumSub);

                if (xSumSub != xSumRok)
                {
                    if (Functions.TextBoxAN("Uhrada fakt...", "Suma na úhradu  " + xSumSub.ToString("F2") + "  bude zaokrúhlena na " + xSumRok.ToString("F2") + ". Poračovač?") == "Ano")
                    {
                        PBOK.IsEnabled = false;
                    }
                    else
                    {
                        return;
                    }
                }
            }

            // Printing starts only after every check has passed. A failed begin or item skips the
            // rest; later errors are shown, but the remaining steps still run.
            nrErr = Functions.NetEFA.oFP.BeginFiscalReceipt(FiscalReceiptType.CustomerDepositPayment, FiscalReceiptSettings.NonfiscalToEfoxJournal);
            if (nrErr != 0) { Functions.NetEfoxMessageBox(nrErr, "Begin fis.rec."); }
            else
            {
                // zapisem polozky dokladu
                String cNaz = "Uhrada fakt. " + VS.Text.Trim();
                Decimal nSum = Convert.ToDecimal(SUMA.Text.Replace(".", ","));
                // A single item for the whole SUMA with quantity 1, so its price equals its
                // amount; the item name carries the trimmed VS text.
                EFoxItemValues oIV = Functions.MEFoxItems(cNaz, nSum, nTax, 1, (SpecialRegulationType)(-1), nSum, "", "");

                nrErr = Functions.NetEFA.oFP.SaleItem(ReceiptItemType.PLUItemWithVatID, oIV);
                if (nrErr != 0) { Functions.NetEfoxMessageBox(nrErr, "printRecItem - faktura"); }
                else
                {
                    // A subtotal error is shown, and printing continues.
                    nrErr = Functions.NetEFA.oFP.PrintReceiptSubtotal(nSum, "");

                    if (nrErr != 0) { Functions.NetEfoxMessageBox(nrErr, "printSubtotal"); }

                    if (Convert.ToDecimal(HOT.Text.Replace(".", ",")) > 0)
                    {
                        // Both payments pass the full sum first. The HOT line passes the rounded
                        // xSumRok with type 1, and the KAR line passes the KAR value with type 3.
                        nrErr = Functions.NetEFA.oFP.Payment(nSum, xSumRok, 1);

                        if (nrErr != 0) { Functions.NetEfoxMessageBox(nrErr, "PrintRecTotal"); }
                    }

                    if (Convert.ToDecimal(KAR.Text.Replace(".", ",")) > 0)
                    {
                        Decimal nSumPC = Convert.ToDecimal(KAR.Text.Replace(".", ","));

                        nrErr = Functions.NetEFA.oFP.Payment(nSum, nSumPC, 3);

                        if (nrErr != 0) { Functions.NetEfoxMessageBox(nrErr, "PrintRecTotal"); }
                    }

                    // end rec
                    nrErr = Functions.NetEFA.oFP.EndFiscalReceipt(true);
                    // The window closes only when the receipt ended without error.
                    if (nrErr != 0) { Functions.NetEfoxMessageBox(nrErr, "End rec. - Faktura"); }
                    else
                    {
                        this.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a typed character only if it is a digit or the first dot in the box; a second
        /// "." is rejected by setting Handled.
        /// </summary>
        private void SUMA_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            bool vchDesatinnyBodka = false;

            if (e.Text == ".")
            {
                if (!((TextBox)sender).Text.Contains("."))
                {
                    vchDesatinnyBodka = true;
                }
            }

            if (!(Char.IsDigit(e.Text, e.Text.Length - 1) | vchDesatinnyBodka))
            {
                e.Handled = true;
            }
        }


        private void Save2MDU(String cPay, Int32 xTaxID, String xVS)
        {
        }

        /// <summary>
        /// Appends xStm, with no line break added, to a file in the application's base directory.
        /// The name is MDUREC or MDUITEMS plus the four-digit year and two-digit month (month 3
        /// gives "03"), and AppendAllText creates the file if it does not exist.
        /// </summary>
        private void Write2MDU(String xTyp, String xStm)
        {
            String path;
            String cFN = "";
            String xYear = System.DateTime.Today.Year.ToString();
            String xMonth = System.DateTime.Today.Month.ToString();

            if (xMonth.Length == 1) { xMonth = "0" + xMonth; }
            if (xTyp == "REC") { cFN = "MDUREC" + xYear + xMonth + ".MDU"; }
            if (xTyp == "ITEMS") { cFN = "MDUITEMS" + xYear + xMonth + ".MDU"; }

            path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cFN);
            File.AppendAllText(path, xStm);
        }
    }
}
