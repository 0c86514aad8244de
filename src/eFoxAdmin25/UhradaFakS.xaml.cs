/*
 * Records a cancellation (storno) of an invoice payment on the fiscal printer reached through
 * Functions.NetEFA.oFP. On load the window pre-fills a sum and a variable symbol. On OK the sum is
 * checked and the user confirms. Then a receipt is opened, a storno item is sold, the cash payment
 * totalizer is read and paid, and the receipt is closed and printed. Each printer call returns an
 * error code, and any nonzero code shows a message and stops the steps that follow.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Elcom.FiscalPrinterComm;

namespace eFoxAdmin25 {
    /// <summary>
    /// Interaction logic for UhradaFakS.xaml
    /// </summary>
    public partial class UhradaFakS : Window {
        public UhradaFakS() {
            InitializeComponent();
        }
        /// <summary>
        /// Defaults shown when the window opens; the user can overwrite both before pressing OK.
        /// </summary>
        private void Window_Loaded( object sender, RoutedEventArgs e ) {
            SUMA.Text = "10.00";
            VS.Text = "123456";

        }

        private void PBOK_Click( object sender, RoutedEventArgs e ) {
            const int gTaxGr = 5;
            int err;
            decimal Qty = 1, Suma;
            try {
                // The input filter lets only a dot through as the decimal mark, so it is swapped
                // for a comma before parsing; a sum of zero or less is rejected.
                if ( ( Convert.ToDecimal( SUMA.Text.Replace( ".", "," ) ) ) <= 0 ) {
                    MessageBox.Show( "Nespráven zadaná suma" );
                    return;
                }
            } catch {
                // Text that does not parse is reset to 0.00 so the field holds a valid number
                // again.
                SUMA.Text = "0.00";
                MessageBox.Show( "Nespráven zadaná suma" );
                return;
            }
            // Any answer other than "Ano" closes the window without touching the printer.
            if ( Functions.TextBoxAN( "Storno - uhrada fak....", "Skutočne chcete vykonať STORNO úhrady faktúri?" ) != "Ano" ) {
                Close();
                return;
            }
            Suma = Convert.ToDecimal( SUMA.Text.Replace( ".", "," ) );
            // The printer calls must run in this order: begin the receipt, sell the item, read the
            // totalizer, pay, end the receipt.
            err = Functions.NetEFA.oFP.BeginFiscalReceipt( BillType: FiscalReceiptType.grsfInvoice,
                                         Settings: FiscalReceiptSettings.PrintID );
            if ( err != 0 ) { Functions.NetEfoxMessageBox( err, "Begin fis.rec." ); return; }
            string ItemName = "Uhrada fakt. " + VS.Text.Trim();

            EFoxItemValues CItem = Functions.MEFoxItems( ItemName, Suma, gTaxGr, Qty, SpecialRegulationType.NoError, Suma );
            err = Functions.NetEFA.oFP.SaleItem( ReceiptItemType.ritStorno, CItem );
            if ( err != 0 ) { Functions.NetEfoxMessageBox( err, "printRecItemRefund - faktura" ); return; }
            decimal cashTotal;
            // The cash payment totalizer at index 0 is read and then passed as both amounts to
            // Payment.
            err = Functions.NetEFA.oFP.GetTotalizer( EFoxCounterType.ctPayment, EFoxTotalizerName.ptCash, 0, out cashTotal );
            if ( err != 0 ) { Functions.NetEfoxMessageBox( err, "printRecItemRefund - faktura" ); return; }
            decimal payAm = 0; 
            err = Functions.NetEFA.oFP.Payment( cashTotal, cashTotal, 1 );
            if ( err != 0 ) { Functions.NetEfoxMessageBox( err, "Payment Error " + cashTotal.ToString( "F2" ) + " / " + payAm.ToString( "F2" )  ); return; }

            // The window closes even if ending the receipt fails, while earlier failures return
            // and leave it open.
            err = Functions.NetEFA.oFP.EndFiscalReceipt( Print: true );
            if ( err != 0 ) { Functions.NetEfoxMessageBox( err, "End rec. - Faktura" ); }
            Close();
        }
        // filter for SUMA control - allow decmial point - one point only !!
        private void SUMA_PreviewTextInput( object sender, TextCompositionEventArgs e ) {
            Boolean ok = false;
            if ( e.Text == "." ) {
                // A dot is accepted only while the box has none, so typing a second dot into
                // "12.5" is refused.
                if ( !( (TextBox)sender ).Text.Contains( "." ) )
                    ok = true;
            }
            // Only the last character of the composed text is tested; anything rejected is marked
            // handled so it never reaches the box.
            if ( !( Char.IsDigit( e.Text, e.Text.Length - 1 ) || ok ) )
                e.Handled = true;
        }

    }
}
