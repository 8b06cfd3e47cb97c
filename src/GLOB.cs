/*
 * Holds the process-wide state that Utils.getOptions fills from the command line and the
 * configuration file, and that Program.Main and the windows read afterwards.
 */
using System;
using System.Windows.Forms;
using ArticaUtils;

namespace pandorarc_uit

{
    class GLOB
    {
        public static ArticaConfigManager CONF = null;
        public static ArticaLogger log = new ArticaLogger();
        public static string BinPath = null;
		/// <summary>
		/// Stays tray unless a recognized -w option replaces it.
		/// </summary>
		public static WindowType winType = WindowType.EH_TRAY;
		public static ArticaTranslator translator = new ArticaTranslator("pandorarc_uit");
        public static Boolean OnlyMe = false;
        public static Boolean Discrete = false;

        public enum WindowType : byte
        {
            EH_MESSAGEBOX = 0,
            EH_YESNO = 1,
            EH_USERSTORAGE = 2,
            EH_STANDALONE = 3,
            EH_TRAY = 4
        }
    }
}
