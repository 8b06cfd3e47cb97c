/*
 * Parses the options, sets up Windows Forms rendering, then runs the single window chosen by
 * GLOB.winType until it closes.
 */
using System;
using System.Windows.Forms;

namespace pandorarc_uit
{
    static class Program
    {

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Must run first, because it sets GLOB.winType and GLOB.CONF, and it may end the
            // process for -h or -d.
            Utils.getOptions();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            switch (GLOB.winType)
            {
                case GLOB.WindowType.EH_USERSTORAGE:
                    Application.Run(new userStorageWindow());
                    break;
                case GLOB.WindowType.EH_STANDALONE:
                    Application.Run(new standaloneWindow());
                    break;
                case GLOB.WindowType.EH_TRAY:
					Application.Run(new trayIcon());
                    break;
                // EH_YESNO has no case here, so it falls to default and, like message_box, only
                // shows the usage text.
                case GLOB.WindowType.EH_MESSAGEBOX:
                default:
                    GLOB.log.print("No window will be displayed");
                    Utils.showHelp();
                    break;
            }
        }

    }
}
