/*
 * The PBSETUP button opens EFoxSetup, while PBUHRADA and PBSTORNO open UhradaFa and UhradaFakS
 * only after ConnectFP reports that the shared printer connection in Functions.NetEFA is up.
 */
using System;
using System.Windows;

namespace eFoxAdmin25 {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window {
        public MainWindow() {
            InitializeComponent();
        }

        private void PBSETUP_Click( object sender, RoutedEventArgs e ) {
            new EFoxSetup { Owner = this }.ShowDialog();
        }

        private void PBUHRADA_Click( object sender, RoutedEventArgs e ) {
            if ( ConnectFP() )
                new UhradaFa { Owner = this }.ShowDialog();
        }

        private void PBSTORNO_Click( object sender, RoutedEventArgs e ) {
            if ( ConnectFP() )
                new UhradaFakS { Owner = this }.ShowDialog();
        }

        // The payment windows print through the shared connection; CheckFPState says why it failed.
        private Boolean ConnectFP() {
            // CheckFPState runs only while oFP is null, so once connected, every later click
            // reuses that connection and returns the FPConnect value already set, without reading
            // the state again.
            if ( Functions.NetEFA.oFP == null )
                Functions.NetEFA.CheckFPState();
            return Functions.NetEFA.FPConnect;
        }
    }
}
