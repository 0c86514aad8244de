/*
 * Prints a refund receipt on an open FiscalPrinter from the rows of a DataTable. The constructor
 * adds a VATID column to the caller's table, and CheckTaxRate fills it from each row's DAKO value.
 * Refund then runs the receipt in order: begin, one sale item per row, a totalizer read, payment
 * of the rows' sum, end, and GetLastRecInfo to collect the registration result. A failure at any
 * step stops the sequence, with the result left in PrintState and PrintError. The caller reads
 * these together with SumRec and LastRecInfo after Refund returns.
 */
using System;
using System.Data;
using   System.Windows;

using Elcom.FiscalPrinterComm;

namespace eFoxAdmin25
{
    public class PrintReFundNew
    {

        protected FiscalPrinter oFP;
        protected DataTable oDt;

        public String PrintState;
        public Int32 PrintError;

        protected String POZ;
        protected String TCID;
        protected String cUID;
        public Decimal SumRec;


        public EFoxLRInfo LastRecInfo;

        public PrintReFundNew(FiscalPrinter xFp, DataTable xData,String xUID)
        {
            oFP = xFp;
            oDt = xData;
            cUID = xUID;
            // The caller's table is changed in place. It must not already contain a VATID column,
            // because adding a duplicate column name throws.
            oDt.Columns.Add(new DataColumn("VATID", typeof(Int32)));

        }

        /// <summary>
        /// Returns false if any row's rate is not 20, 10 or 0 percent, but still processes every
        /// row. An empty table returns true.
        /// </summary>
        public bool CheckTaxRate()
        {
            bool checkTax = true;
            Int32 taxValue = 0;
            int vatid = 1; // Zakladna hodnota

            foreach (DataRow row in oDt.Rows)
            {

                // DAKO is taken as a percentage when above 2 and as a multiplier otherwise: 20
                // gives 20 directly, 1.20 gives 120 − 100 = 20, and 1.00 gives 0. The cast
                // truncates, so 19.9 becomes 19.
                if (Convert.ToDecimal(row["DAKO"]) > 2)
                {
                    taxValue = (Int32)Convert.ToDecimal(row["DAKO"]);
                }
                else
                {
                    taxValue = (Int32)(Convert.ToDecimal(row["DAKO"]) * 100) - 100;
                }

                // Rates other than 20, 10 and 0 fail the check.
                switch (taxValue)
                {
                    case 20: vatid = 1; break;
                    case 10: vatid = 2; break;
                    case 0: vatid = 3; break;
                    // A failing row still gets a VATID: the previous row's value, or 1 for the
                    // first row.
                    default: checkTax = false; break;
                }

                row["VATID"] = vatid;

            }
            
            return checkTax;
        }

        public void Refund()
        {
            if (!CheckTaxRate())
            {
                PrintState = "CheckTaxRate Error";
                PrintError = -1;
                return;
            }
            // TCID is kept so that GetLastRecInfo can copy it into IDTRANSAC.
            TCID = Functions.NetEfoxGetCTID();
            // REFUND
            Int32 errorCode = oFP.BeginFiscalReceipt(FiscalReceiptType.Refund, FiscalReceiptSettings.NonfiscalToEfoxJournal, TCID);

            if (errorCode != 0)
            {
                PrintState = "BeginRefund Error";
                PrintError = errorCode;
            }

            else
            {

                String cNaz = "";
                Decimal nSum = 0;

                Int32 nTax = 1;
                SumRec = 0;

                foreach (DataRow tblRow in oDt.Rows)
                {
                    cNaz = tblRow["NAZOV"].ToString().Trim();
                    // Each row's amount is quantity times unit price, e.g. 2 × 1.50 = 3.00. SumRec
                    // adds these amounts up for the payment below.
                    nSum = Convert.ToDecimal(tblRow["MNOZ"]) * Convert.ToDecimal(tblRow["PREDAJ"]);

                    nTax = Convert.ToInt32(tblRow["VATID"]);
                    SumRec += nSum;


                    // The column count includes the VATID column added by the constructor.
                    if (oDt.Columns.Count > 5)
                    {
                        POZ = tblRow["MJ"].ToString().Trim();
                    }
                    else
                    {
                        POZ = "";
                    }
                    EFoxItemValues oIV = Functions.MEFoxItems(cNaz, nSum, nTax, Convert.ToDecimal(tblRow["MNOZ"]), (SpecialRegulationType)(-1), Convert.ToDecimal(tblRow["PREDAJ"]), POZ, cUID);
                    errorCode = oFP.SaleItem(ReceiptItemType.PLUItemWithVatID, oIV);

                    if (errorCode != 0)
                    {
                        PrintState = "printRecItem Error" + errorCode.ToString() + " cNaz" ;
                        PrintError = errorCode;
                        return;
                    }
                }

                // The daily revenue totalizer is read as a check only; the refund is paid with
                // SumRec, the sum of its own rows.
                errorCode = oFP.GetTotalizer(EFoxCounterType.MandatoryCounter, EFoxTotalizerName.DailyTotalRevenueFiscal, 0, out _);

                if (errorCode != 0)
                {
                    PrintState = "getTotalizet\tERROR " + errorCode.ToString(); 
                    PrintError = errorCode;
                }
                else
                {
                    // SumRec and its value rounded by Functions.NetEkasaRound are the first two
                    // Payment arguments, with payment type 1, the type UhradaFa uses for its HOT
                    // amount.
                    decimal rSumRound = Functions.NetEkasaRound(SumRec);

                    errorCode = oFP.Payment(SumRec, rSumRound, 1);


                    if (errorCode != 0)
                    {
                        PrintState = "Payment ERROR " ; 
                        Functions.NetEfoxMessageBox(errorCode, "Payment Error " + SumRec.ToString("F2") + " / " + rSumRound.ToString("F2")); 
                        PrintError = errorCode;
                    }
                    else
                    {

                        errorCode = oFP.EndFiscalReceipt(true);
                        if (errorCode != 0)
                        {
                            PrintState = "EndReceipt ERROR " + errorCode.ToString() ; 
                            PrintError = errorCode;
                            return;
                        }

                        // Runs only after EndFiscalReceipt succeeded; SumRec is stored in the
                        // result as SUMA.
                        LastRecInfo = this.GetLastRecInfo(SumRec);

                        // A status of 1 counts as OK. Any other status is put into PrintState as
                        // its number, and PrintError stays 0 in both cases.
                        if (LastRecInfo.REGSTATUS == 1)
                        {
                            PrintState = "OK"; 
                            PrintError = 0;
                        }
                        else
                        {
                            PrintState = LastRecInfo.REGSTATUS.ToString();
                            PrintError = 0;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Builds an EFoxLRInfo from the printer's last registered receipt. Only a null info object
        /// counts as failure: REGSTATUS becomes -1, and the current PrintState and PrintError are
        /// shown.
        /// </summary>
        public EFoxLRInfo GetLastRecInfo(Decimal xSuma)
        {
            EFoxRegisteredReceiptInfo oLRI;

            int errorCode = oFP.GetLastRegisteredReceiptInfo(out oLRI);

            EFoxLRInfo oLastRecInfo = new EFoxLRInfo();

            if (oLRI == null)
            {
                oLastRecInfo.REGSTATUS = -1; Functions.NetEfoxMessageBox(PrintError.ToString(), PrintState);
                return oLastRecInfo;
            }
            else
            {

                // The date and time come from the local clock at this call, not from the receipt.
                oLastRecInfo.DATUM = System.DateTime.Today.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString();

                Int32 vDoklad = 0;

                // Any exception while reading MonthlyNumber leaves DOKLAD at 0.
                try
                {
                    vDoklad = oLRI.MonthlyNumber;
                    
                }
                catch {  vDoklad = 0; }

                oLastRecInfo.DOKLAD = vDoklad;
                oLastRecInfo.REGSTATUS = (Int32)oLRI.RegistrationStatus;
                oLastRecInfo.RECUID = oLRI.Uid;
                oLastRecInfo.OKP = oLRI.Okp;
                oLastRecInfo.PKP = oLRI.Pkp;
                oLastRecInfo.EKASAERROR = oLRI.ServerErrorCode;
                oLastRecInfo.EKASAERRORTEXT = oLRI.ServerErrorMessage;
                // TCID comes from the last Refund call on this object and is null if Refund has
                // not set it.
                oLastRecInfo.IDTRANSAC = TCID;

                oLastRecInfo.SUMA = xSuma;
                
                return oLastRecInfo;
            
            
            }
        }
   }
}
