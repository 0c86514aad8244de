/*
 * Edits the printer connection settings in SETUPEFOX.INI, in the current working directory, and
 * lets the user test them. On load the INI values fill the form, and the connection type (USB, COM
 * or NET) decides which inputs are enabled. The radio buttons change that choice through NastavP.
 * The test button opens a FiscalPrinter connection from the form's values, reports the result and
 * closes the connection again. OK writes the form back to the same INI keys that NetEFox.ConnectFP
 * reads when it connects.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;

using Elcom.FiscalPrinterComm;

namespace eFoxAdmin25
{
    /// <summary>
    /// Interaction logic for EFoxSetup.xaml
    /// </summary>
    public partial class EFoxSetup : Window
    {
        public EFoxSetup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the INI from the current working directory, so the file that is found depends on
        /// where the program was started.
        /// </summary>
        private void Window_loaded(object sender, RoutedEventArgs e)
        {
            NetEFoxIniFile f_Ini = new NetEFoxIniFile(Directory.GetCurrentDirectory() + "\\SETUPEFOX.INI");

            String cVal = f_Ini.GetString("EFOX", "PRIPOJENIE", "").Trim();

            // The comparison ignores case. An empty or unknown PRIPOJENIE matches no case, so no
            // radio button is checked and no input is enabled here.
            switch (cVal.ToUpper())
            {
                case "USB":
                    RBUSB.IsChecked = true;
                    this.CBPORT.IsEnabled = true;
                    this.VPORT.Content = "USB";
                    break;
                case "COM":
                    RBCOM.IsChecked = true;
                    this.CBPORT.IsEnabled = true;
                    BAUDR.IsEnabled = true;
                    LINKA.IsEnabled = true;
                    this.VPORT.Content = "COM";
                    break;
                case "NET":
                    RBNET.IsChecked = true;
                    IPA.IsEnabled = true;
                    this.VPORT.Content = "NET";
                    break;

            }

            // The port list is filled after the switch, so enabling CBPORT above does not depend
            // on any ports being present.
            GetComPort();

            cVal = f_Ini.GetString("EFOX", "BAUDRATE", "115200");
            // Parsing and reprinting normalizes the stored text, e.g. "0115200" becomes "115200".
            // A non-numeric value makes Convert.ToInt32 throw.
            BAUDR.Text = Convert.ToInt32(cVal).ToString();

            cVal = f_Ini.GetString("EFOX", "LINKADR", "2");
            // LINKADR is parsed as Int16 here, while the test and NetEFox.ConnectFP convert the
            // same value to a Byte.
            LINKA.Text = Convert.ToInt16(cVal).ToString();

            cVal = f_Ini.GetString("EFOX", "IPADRESA", "192.168.0.100:49999");
            IPA.Text = cVal;
        }

        /// <summary>
        /// Lists the serial port names known to the system and preselects the last one. With no
        /// ports, SelectedIndex becomes -1 and nothing is selected.
        /// </summary>
        private void GetComPort()
        {
            string[] ports = SerialPort.GetPortNames();
            foreach (string portName in ports)
            {
                this.CBPORT.Items.Add(portName);
            }

            this.CBPORT.SelectedIndex = ports.Length - 1;
        }

        private void RBUSB_Click(object sender, RoutedEventArgs e)
        {
            NastavP("USB");
        }

        private void RBCOM_Click(object sender, RoutedEventArgs e)
        {
            NastavP("COM");
        }

        private void RBNET_Click(object sender, RoutedEventArgs e)
        {
            NastavP("NET");
        }

        /// <summary>
        /// Keeps the same enable rules as the load switch: every input is disabled first, then only
        /// the ones the chosen type uses are enabled. For example, COM enables port, baud rate and
        /// link address, and NET enables only the address box.
        /// </summary>
        private void NastavP(String cPort)
        {
            VPORT.Content = cPort;

            this.CBPORT.IsEnabled = false;
            BAUDR.IsEnabled = false;
            LINKA.IsEnabled = false;
            IPA.IsEnabled = false;

            switch (cPort.ToUpper())
            {
                case "USB":
                    this.CBPORT.IsEnabled = true;
                    break;
                case "COM":
                    this.CBPORT.IsEnabled = true;
                    BAUDR.IsEnabled = true;
                    LINKA.IsEnabled = true;
                    break;
                case "NET":
                    IPA.IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Tries the connection described by the form rather than the INI, so unsaved edits can be
        /// tested.
        /// </summary>
        private void PBTE_Click(object sender, RoutedEventArgs e)
        {

            Boolean vConnected = false;
            
            int errorCode = 0;
            string errorMessage = "";
            String systemErrorMessage = "";
            Int32 nBaud = 0;
            Byte nLiAd;

            FiscalPrinter fiscalPrinter = null;

            try
            {
                if (RBNET.IsChecked == true)
                {
                    String cIpAdresa = IPA.Text.Trim();

                    vConnected = FiscalPrinter.TryConnectTcp(cIpAdresa, out fiscalPrinter, out errorCode, out errorMessage, out systemErrorMessage);
                }
                else
                {
                    // With no port selected, SelectedItem is null and ToString throws; the catch
                    // below shows that exception's message.
                    String cPort = CBPORT.SelectedItem.ToString();
                    if (string.IsNullOrEmpty(cPort)) { return; }

                    if (RBUSB.IsChecked == true)
                    {
                        vConnected = FiscalPrinter.TryConnectUsb(cPort, out fiscalPrinter, out errorCode, out errorMessage, out systemErrorMessage);
                    }
                    else
                    {
                        // Text that is not a number throws here, and the catch below reports it.
                        nBaud = (int)Convert.ToInt64(BAUDR.Text);
                        // Values outside 0–255 throw an OverflowException, which the catch
                        // reports.
                        nLiAd = Convert.ToByte(LINKA.Text);

                        vConnected = FiscalPrinter.TryConnectRS232(cPort, nBaud, nLiAd, out fiscalPrinter, out errorCode, out errorMessage, out systemErrorMessage);
                    }
                }

                if (!vConnected)
                {
                    Functions.NetEfoxMessageBox("Error code :" + errorCode.ToString() + "  LibErrorMess.:" + errorMessage + " System Error:" + systemErrorMessage, "Connection ERROR");
                }
                else
                {
                    Functions.NetEfoxMessageBox("Pripojenie OK", "");
                }
            }
            catch (Exception ex)
            {
                Functions.NetEfoxMessageBox(ex.Message, "");
            }

            // Runs after the try/catch, so a connection opened before an exception is still closed
            // and the test never leaves a connection open.
            if (fiscalPrinter != null)
            {
                fiscalPrinter.CloseConnection();
                fiscalPrinter = null;
            }

        }

        private void PBRN_Click(object sender, RoutedEventArgs e)
        {
        }

        private void PBOK_Click(object sender, RoutedEventArgs e)
        {
            SaveValues(true);
        }

        /// <summary>
        /// Writes the form to the INI keys that Window_loaded reads; lClose decides whether the
        /// window closes afterwards.
        /// </summary>
        private void SaveValues(Boolean lClose)
        {
            String cPort = CBPORT.Text.Trim();
            // Only the text after the first three characters is stored, e.g. "COM4" becomes "4",
            // and NetEFox.ConnectFP puts "COM" back in front. A name of three characters or fewer
            // stores an empty string.
            String cVal = cPort.Length > 3 ? cPort.Substring(3) : "";

            NetEFoxIniFile f_Ini = new NetEFoxIniFile(Directory.GetCurrentDirectory() + "\\SETUPEFOX.INI");

            f_Ini.WriteString("EFOX", "EPORT", cVal);
            // PRINTERTYPE is always written as "T", whatever the form shows.
            f_Ini.WriteString("EFOX", "PRINTERTYPE", "T");

            // If no radio button is checked, PRIPOJENIE is not written at all.
            if (RBUSB.IsChecked == true) { f_Ini.WriteString("EFOX", "PRIPOJENIE", "USB"); }
            if (RBCOM.IsChecked == true) { f_Ini.WriteString("EFOX", "PRIPOJENIE", "COM"); }
            if (RBNET.IsChecked == true) { f_Ini.WriteString("EFOX", "PRIPOJENIE", "NET"); }

            f_Ini.WriteString("EFOX", "BAUDRATE", BAUDR.Text.Trim());
            f_Ini.WriteString("EFOX", "LINKADR", LINKA.Text.Trim());
            f_Ini.WriteString("EFOX", "IPADRESA", IPA.Text.Trim());

            if (lClose) { this.Close(); }
        }

        private void PBRC_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
