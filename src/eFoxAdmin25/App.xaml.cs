using System.Windows;

namespace eFoxAdmin25 {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application {
        /// <summary>
        /// The constructor adds nothing; startup runs through StartupUri in App.xaml.
        /// </summary>
        public App() {
        }
    }
}
