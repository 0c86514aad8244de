/*
 * Holds one shared FiscalPrinter connection and reports the printer's operating mode. CheckFPState
 * connects on first use through ConnectFP, which reads the connection type and its parameters from
 * SETUPEFOX.INI. It then turns the printer's OperationMode property into a text stored in FPState.
 * Other code reads the public fields oFP, FPConnect and FPState; FPConnect records whether the
 * last connection attempt succeeded.
 */
using System;
using System.Data;
using System.IO;

using Elcom.FiscalPrinterComm;

using System.Windows;

namespace eFoxAdmin25
{
    public class NetEFox
    {

        public FiscalPrinter oFP = null;
        public Boolean FPConnect = false;
        /// <summary>
        /// The last mode text set by CheckFPState. It keeps its previous value when reading the
        /// mode fails.
        /// </summary>
        public String FPState;


        public void CheckFPState()
        {
            // A connection is attempted only when none exists yet; an open one is read again.
            if (oFP == null || this.FPConnect)
            {
                if (oFP == null)
                {
                    this.FPConnect = false;

                    this.ConnectFP();
                }

                if (this.FPConnect)
                {
                    int Mode = 0;
                    int errorCode = 0;

                    errorCode = oFP.GetProperty(EFoxProperty.OperationMode, out Mode);

                    // On an error the message box shows the code, and FPState is left as it was.
                    if (errorCode != 0) { Functions.NetEfoxMessageBox(errorCode, "Check FP State.."); return; }

                    // Mode values 1 to 4 map to the four state names; any other value gives
                    // "UNKNOW".
                    switch (Mode)
                    {
                        case 1:
                            FPState = "MONITOR"; break;
                        case 2:
                            FPState = "FISCAL_RECEIPT"; break;
                        case 3:
                            FPState = "FISCAL_RECEIPT_TOTAL"; break;
                        case 4:
                            FPState = "FISCAL_RECEIPT_ENDING"; break;
                        default:
                            FPState = "UNKNOW"; break;
                    }
                }
            }
            else
            {
                // Reached only when oFP is set while FPConnect is false; no new connection attempt
                // is made.
                Functions.NetEfoxMessageBox("FP nepripojeny.", "");
            }
        }


        public NetEFox()
        {
        }

        /// <summary>
        /// Connects oFP using the INI. Every failure path leaves FPConnect false, and only a
        /// missing INI returns without showing the error-code message.
        /// </summary>
        private void ConnectFP()
        {

            if (File.Exists(Directory.GetCurrentDirectory() + "\\SETUPEFOX.INI") == false)
            {
                Functions.NetEfoxMessageBox("Nie sú nastavene parametre pripojenia.", "");
                this.FPConnect = false;
                return;
            }

            NetEFoxIniFile f_Ini = new NetEFoxIniFile(Directory.GetCurrentDirectory() + "\\SETUPEFOX.INI");

            String cVal = f_Ini.GetString("EFOX", "PRIPOJENIE", "").Trim();
            // EPORT holds only the number that SaveValues stored, so the port name is rebuilt,
            // e.g. "4" becomes "COM4". Without the key it is "COM1". The same name is used for
            // USB.
            String cPort = "COM" + f_Ini.GetString("EFOX", "EPORT", "1").Trim();


            Boolean vConnected = false;

            int errorCode = 0;
            string errorMessage = "";
            String systemErrorMessage = "";

            try
            {
                // An unknown or empty connection type matches no case, so vConnected stays false and
                // a connection error is reported.
                switch (cVal.ToUpper())
                {
                    case "USB":
                        vConnected = FiscalPrinter.TryConnectUsb(cPort, out oFP, out errorCode, out errorMessage, out systemErrorMessage);
                        break;

                    case "COM":
                        // Baud rate and link address are read only for COM. A non-numeric or
                        // out-of-range value throws, and the catch below reports it.
                        Int32 nBaud = Convert.ToInt32(f_Ini.GetString("EFOX", "BAUDRATE", "115200"));
                        Byte nLiAd = Convert.ToByte(f_Ini.GetString("EFOX", "LINKADR", "2"));
                        vConnected = FiscalPrinter.TryConnectRS232(cPort, nBaud, nLiAd, out oFP, out errorCode, out errorMessage, out systemErrorMessage);
                        break;

                    case "NET":
                        String cIpAdresa = f_Ini.GetString("EFOX", "IPADRESA", "192.168.0.100:49999");
                        vConnected = FiscalPrinter.TryConnectTcp(cIpAdresa, out oFP, out errorCode, out errorMessage, out systemErrorMessage);
                        break;

                }
            }
            catch (Exception ex)
            {
                Functions.NetEfoxMessageBox(ex.ToString(), "Connection ERROR");
                this.FPConnect = false;
            }

            // This assignment overrides the false set in the catch above, but after an exception
            // vConnected is still false.
            this.FPConnect = vConnected;

            if (!vConnected)
            {
                Functions.NetEfoxMessageBox("Error code :" + errorCode.ToString() + "  LibErrorMess.:" + errorMessage + " System Error:" + systemErrorMessage, "Connection Error...");

            }
        }

        private Boolean PrintRec(DataTable oDT, String xPay)
        {
            Boolean vRet = false;

            return vRet;
        }
    }
}
