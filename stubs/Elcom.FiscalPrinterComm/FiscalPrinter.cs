// STAND-IN for the fiscal printer's communication library, which no package registry serves.
// It is a plain in-memory printer so that the program runs without a device: no socket or port is
// opened, a connect succeeds on a well-formed address, and receipts are only kept in memory.
// The daily revenue totalizer adds up the items of every receipt ended since the connection was
// made, every other totalizer reads the sum of the items on the open receipt, and nothing is
// registered with a server. Replace this project with the real library to drive a real printer.
using System;

namespace Elcom.FiscalPrinterComm
{
    public enum EFoxProperty { OperationMode }

    public enum FiscalReceiptType { Refund, CustomerDepositPayment, grsfInvoice }

    public enum FiscalReceiptSettings { NonfiscalToEfoxJournal, PrintID }

    public enum SpecialRegulationType { NoError }

    public enum ReceiptItemType { PLUItemWithVatID, ritStorno }

    public enum EFoxCounterType { MandatoryCounter, ctPayment }

    public enum EFoxTotalizerName { DailyTotalRevenueFiscal, ptCash }

    public enum EFoxRegistrationStatus { Registered = 1 }

    public class EFoxItemValues
    {
        public String Name;
        public Decimal Amount;
        public Int32 VatId;
        public Decimal Quantity;
        public SpecialRegulationType SpecialRegulation;
        public Decimal UnitPrice;
        public String Unit;
        public String Uid;
    }

    public class EFoxRegisteredReceiptInfo
    {
        public Int32 MonthlyNumber;
        public EFoxRegistrationStatus RegistrationStatus;
        public String Uid = "";
        public String Okp = "";
        public String Pkp = "";
        public Int32 ServerErrorCode;
        public String ServerErrorMessage = "";
    }

    public class FiscalPrinter
    {
        private const Int32 NoReceiptOpen = 1;

        private Boolean receiptOpen;
        private Decimal itemsSum;
        private Decimal dayRevenue;
        private Int32 receiptNumber;
        private EFoxRegisteredReceiptInfo lastReceipt;

        private FiscalPrinter()
        {
        }

        public static Boolean TryConnectTcp(String address, out FiscalPrinter printer, out Int32 errorCode, out String errorMessage, out String systemErrorMessage)
        {
            Int32 colon = (address ?? "").LastIndexOf(':');
            return Connect(colon > 0 && Int32.TryParse(address.Substring(colon + 1), out Int32 port) && port > 0,
                "Invalid address, expected host:port: " + address, out printer, out errorCode, out errorMessage, out systemErrorMessage);
        }

        public static Boolean TryConnectUsb(String port, out FiscalPrinter printer, out Int32 errorCode, out String errorMessage, out String systemErrorMessage)
        {
            return Connect(!String.IsNullOrWhiteSpace(port), "No port given.", out printer, out errorCode, out errorMessage, out systemErrorMessage);
        }

        public static Boolean TryConnectRS232(String port, Int32 baudRate, Byte linkAddress, out FiscalPrinter printer, out Int32 errorCode, out String errorMessage, out String systemErrorMessage)
        {
            return Connect(!String.IsNullOrWhiteSpace(port) && baudRate > 0, "No port or baud rate given.", out printer, out errorCode, out errorMessage, out systemErrorMessage);
        }

        private static Boolean Connect(Boolean valid, String error, out FiscalPrinter printer, out Int32 errorCode, out String errorMessage, out String systemErrorMessage)
        {
            printer = valid ? new FiscalPrinter() : null;
            errorCode = valid ? 0 : 2;
            errorMessage = valid ? "" : error;
            systemErrorMessage = "";
            return valid;
        }

        public Int32 GetProperty(EFoxProperty property, out Int32 value)
        {
            value = receiptOpen ? 2 : 1;
            return 0;
        }

        public Int32 BeginFiscalReceipt(FiscalReceiptType BillType, FiscalReceiptSettings Settings, String transactionId = "")
        {
            if (receiptOpen) { return 3; }
            receiptOpen = true;
            itemsSum = 0;
            return 0;
        }

        public Int32 SaleItem(ReceiptItemType itemType, EFoxItemValues item)
        {
            if (!receiptOpen) { return NoReceiptOpen; }
            itemsSum += item.Amount;
            return 0;
        }

        public Int32 PrintReceiptSubtotal(Decimal subtotal, String text)
        {
            return receiptOpen ? 0 : NoReceiptOpen;
        }

        public Int32 Payment(Decimal total, Decimal amount, Int32 paymentType)
        {
            return receiptOpen ? 0 : NoReceiptOpen;
        }

        public Int32 EndFiscalReceipt(Boolean Print)
        {
            if (!receiptOpen) { return NoReceiptOpen; }
            receiptOpen = false;
            dayRevenue += itemsSum;
            receiptNumber++;
            lastReceipt = new EFoxRegisteredReceiptInfo { MonthlyNumber = receiptNumber, RegistrationStatus = EFoxRegistrationStatus.Registered };
            return 0;
        }

        public Int32 GetTotalizer(EFoxCounterType counterType, EFoxTotalizerName totalizer, Int32 index, out Decimal value)
        {
            value = totalizer == EFoxTotalizerName.DailyTotalRevenueFiscal ? dayRevenue : receiptOpen ? itemsSum : 0;
            return 0;
        }

        public Int32 GetLastRegisteredReceiptInfo(out EFoxRegisteredReceiptInfo info)
        {
            info = lastReceipt;
            return 0;
        }

        public void CloseConnection()
        {
        }
    }
}
