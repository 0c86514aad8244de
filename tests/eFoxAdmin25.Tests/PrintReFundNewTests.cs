/*
 * Checks PrintReFundNew against a FiscalPrinter that needs no device. Each test builds a DataTable
 * of NAZOV, MNOZ, PREDAJ, DAKO and MJ rows, each row 2 ks at 3.50 unless changed, then reads back
 * the sum, the VATID column and the last-receipt info that the refund fills in.
 */
using System;
using System.Data;

using Elcom.FiscalPrinterComm;
using eFoxAdmin25;
using Xunit;

namespace eFoxAdmin25.Tests
{
    public class PrintReFundNewTests
    {
        private static DataTable Items(params Decimal[] aDako)
        {
            DataTable oDt = new DataTable();
            oDt.Columns.Add("NAZOV", typeof(String));
            oDt.Columns.Add("MNOZ", typeof(Decimal));
            oDt.Columns.Add("PREDAJ", typeof(Decimal));
            oDt.Columns.Add("DAKO", typeof(Decimal));
            oDt.Columns.Add("MJ", typeof(String));
            foreach (Decimal nDako in aDako)
            {
                oDt.Rows.Add("Item " + nDako, 2m, 3.50m, nDako, "ks");
            }
            return oDt;
        }

        private static FiscalPrinter Printer()
        {
            // Any host:port with a positive port connects here, so nothing has to listen on 49999.
            FiscalPrinter.TryConnectTcp("127.0.0.1:49999", out FiscalPrinter oFP, out _, out _, out _);
            return oFP;
        }

        [Fact]
        public void RefundPrintsTheRowsAndReportsTheLastReceipt()
        {
            FiscalPrinter oFP = Printer();
            DataTable oDt = Items(20m, 1.10m);
            oDt.Rows[1]["MNOZ"] = 1m;
            PrintReFundNew oRefund = new PrintReFundNew(oFP, oDt, "UID1");

            oRefund.Refund();

            Assert.Equal("OK", oRefund.PrintState);
            Assert.Equal(0, oRefund.PrintError);
            // Row 0 is 2 × 3.50 = 7.00 and row 1, cut to one unit, is 3.50, so 10.50.
            Assert.Equal(10.50m, oRefund.SumRec);
            // DAKO 20 maps to VATID 1, and the multiplier 1.10 maps to VATID 2.
            Assert.Equal(1, oDt.Rows[0]["VATID"]);
            Assert.Equal(2, oDt.Rows[1]["VATID"]);
            // The printer's receipt counter starts from zero on each new connection, so the first
            // ended receipt is number 1.
            Assert.Equal(1, oRefund.LastRecInfo.DOKLAD);
            Assert.Equal(10.50m, oRefund.LastRecInfo.SUMA);
            Assert.False(String.IsNullOrEmpty(oRefund.LastRecInfo.IDTRANSAC));

            // A later refund on the same day pays only its own rows.
            PrintReFundNew oNext = new PrintReFundNew(oFP, Items(20m), "UID2");
            oNext.Refund();
            // The connection's daily revenue is 17.50 after this receipt, so expecting 7.00 shows
            // the refund reports only its own rows.
            Assert.Equal(7.00m, oNext.SumRec);
            Assert.Equal(7.00m, oNext.LastRecInfo.SUMA);
        }

        [Fact]
        public void CheckTaxRateTakesPercentOrMultiplierAndRefundPrintsNothingForOtherRates()
        {
            DataTable oDt = Items(1.00m, 10m, 5m);
            PrintReFundNew oRefund = new PrintReFundNew(Printer(), oDt, "");

            // The third row's 5 matches neither form, so the check fails, while the rows before it
            // still get a VATID: 1.00 gives 3 and 10 gives 2.
            Assert.False(oRefund.CheckTaxRate());
            Assert.Equal(3, oDt.Rows[0]["VATID"]);
            Assert.Equal(2, oDt.Rows[1]["VATID"]);

            oRefund.Refund();
            // With a rate that the check rejects, Refund reports an error and sets no last-receipt
            // info.
            Assert.NotEqual(0, oRefund.PrintError);
            Assert.Null(oRefund.LastRecInfo);
        }

        [Fact]
        public void NetEkasaRoundRoundsCashToTheNearestFiveCents()
        {
            Assert.Equal(1.00m, Functions.NetEkasaRound(1.02m));
            // 1.03 × 20 = 20.6 rounds to 21, and 21 / 20 = 1.05.
            Assert.Equal(1.05m, Functions.NetEkasaRound(1.03m));
            Assert.Equal(1.10m, Functions.NetEkasaRound(1.08m));
        }
    }
}
