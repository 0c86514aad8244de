using System;
using System.Windows.Threading;

namespace eKasaKl22
{
    public static class Functions
    {
        // The text that VK shows on load and hands back on OK.
        public static String gMessage = "";

        // Lets WPF process the dispatcher's pending work, such as repainting and focus.
        public static void DoEvents()
        {
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
        }
    }
}
