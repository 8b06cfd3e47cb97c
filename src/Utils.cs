/*
 * Turns the command-line options into global state and offers helpers that the windows call later.
 * getOptions walks the arguments once, recording the window type, the config file, key=value
 * overrides and the -p and -d flags. It then applies the process checks and falls back to the
 * agent config beside the executable. Only after that does it add the overrides, log file and
 * language to GLOB.CONF. The storage-directory helpers convert between typed and stored
 * storage_dir values.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using ArticaUtils;

namespace pandorarc_uit
{
    public class Utils
    {
        public static void getOptions() {
            string[] cmdargs = Environment.GetCommandLineArgs();
            // Element 0 is the program path, so its folder becomes GLOB.BinPath, which later
            // locates the default configuration and the agent executable.
            string BinPath = System.IO.Path.GetDirectoryName(cmdargs[0]);
            ArticaFiles.completePath(ref BinPath);

            GLOB.BinPath = BinPath;

            Dictionary<string, string> userconf = new Dictionary<string, string>();



            // Arguments are checked in order, so when an option repeats, the last -w or -f wins;
            // an option with no following value is ignored.
            for (int i = 0; i < cmdargs.Length; i++)
            {
                if (cmdargs[i].Equals("-w") && i + 1 < cmdargs.Length)
                {
                   validWindow(cmdargs[i+1]);
                }

                if (cmdargs[i].Equals("-f") && i + 1 < cmdargs.Length)
                {
                    string file = cmdargs[i + 1];
                    try
                    {
                        GLOB.CONF = new ArticaConfigManager(file);
                    }
                    catch (ArticaException e)
                    {
                        GLOB.log.error("Error initializing configuration: " + e);
                    }
                }

                if (cmdargs[i].Equals("-c") && i + 1 < cmdargs.Length)
                {
                    string[] key_val = cmdargs[i + 1].Split(new Char[] { '=' });
                    // Exactly one '=' is required: "port=80" gives key port and value 80, while
                    // "a=b=c" or "novalue" is logged and skipped.
                    if (key_val.Length != 2)
                    {
                        GLOB.log.print("Problems parsing commandline configuration pair" + cmdargs[i + 1]);
                        continue;
                    }
                    // Pairs wait here until a configuration exists, and a repeated key keeps its
                    // last value.
                    userconf[key_val.First()] = key_val.Last();
                }

                if (cmdargs[i].Equals("-p"))
                {
                    GLOB.OnlyMe = true;
                }

                if (cmdargs[i].Equals("-d"))
                {
                    GLOB.Discrete = true;
                }

                if (cmdargs[i].Equals("-h") || cmdargs[i].Equals("--help"))
                {
                    showHelp();
                    System.Environment.Exit(0);
                }
            }

            // The count includes this process, so any other running copy makes -d exit quietly.
            if (GLOB.Discrete && ArticaProcesses.numberRunning("pandorarc_uit") > 1)
            {
                System.Environment.Exit(0);
            }

            // -d is checked before -p, so with both flags set an existing copy wins and nothing is
            // killed.
            if (GLOB.OnlyMe)
            {
                ArticaProcesses.killAllProcesses("pandorarc_uit", true);
            }

            // Without a usable -f file, the agent configuration next to the executable is tried;
            // failure here is silent and leaves GLOB.CONF null, which skips the block below and
            // drops the -c pairs.
            if (GLOB.CONF == null)
            {
                try
                {
                    string conf = System.IO.Path.Combine(GLOB.BinPath, "pandorarc_agent.conf");
                    GLOB.CONF = new ArticaConfigManager(conf);
                }
                catch (ArticaException)
                {

                }
            }

            if (GLOB.CONF != null)
            {
                foreach (KeyValuePair<string, string> entry in userconf)
                {
                    GLOB.CONF.setValueTemp(entry.Key, entry.Value);
                }
                string lfile = GLOB.CONF.getValue("log_file", "");
                if (!string.IsNullOrEmpty(lfile))
                {
                    try
                    {
                        ArticaFiles.unQuote(ref lfile);
                        // The UI log sits beside the configured one: a log_file of C:\agent.log,
                        // after unquoting, gives C:\agent.log.ui.log.
                        GLOB.log.LogFile = lfile + ".ui.log";
                    }
                    catch (ArticaException e)
                    {
                        GLOB.log.error("Invalid log file: " + lfile + ".ui.log: " + e);
                    }
                }
                // Runs after the overrides, so a -c language=es pair selects the Spanish resource.
                Utils.selectLanguage();

            }



        }

        /// <summary>
        /// Starts the agent from this program's folder with the loaded config file. Returns false,
        /// after an alert, when the agent is not there.
        /// </summary>
        public static bool launchAgent()
        {
            string agentExec = System.IO.Path.Combine(GLOB.BinPath, "pandorarc_agent.exe");
            string configFile = GLOB.CONF.ConfigFile;
            if (!System.IO.File.Exists(agentExec))
            {
                GLOB.log.alert("Cannot found " + agentExec + ".");
                return false;
            }

            // The config path is double-quoted so that a path with spaces reaches the agent as one
            // argument after -f.
            ArticaFiles.doubleQuote(ref configFile);
            ArticaProcesses.runProcess(agentExec, "-f " + configFile, true, GLOB.BinPath, false);
            return true;
        }

        private static void validWindow(string winName)
        {
            // Maps the -w names to window types; an unknown name is logged and leaves GLOB.winType
            // unchanged.
            Dictionary<string, GLOB.WindowType> validWindows = new Dictionary<string, GLOB.WindowType>();
            validWindows["standalone"] = GLOB.WindowType.EH_STANDALONE;
            validWindows["yes_no"] = GLOB.WindowType.EH_YESNO;
            validWindows["user_storage"] = GLOB.WindowType.EH_USERSTORAGE;
            validWindows["message_box"] = GLOB.WindowType.EH_MESSAGEBOX;
            validWindows["tray"] = GLOB.WindowType.EH_TRAY;

            if (validWindows.ContainsKey(winName))
            {
                GLOB.winType = validWindows[winName];
                return; 
            }
            GLOB.log.error("Unrecognized window " + winName + ".");
        }

        public static void showHelp()
        {
            String helpMsg = "" +
                "     eHorus UI" + Environment.NewLine +
                "     Usage:" + Environment.NewLine +
                "          -w <window>: Select a window (tray by default)." + Environment.NewLine +
                "          -f <config_file>: Pass the configuration file." + Environment.NewLine +
                "          -c <key>=<value>: Additional or overwritten value for configuration" + Environment.NewLine +
                "          -p Kill other eHorus UI running before launch it" + Environment.NewLine +
                "          -d Exit if other eHorus UI is running" + Environment.NewLine +
                "          -h | --help: Show this help window." + Environment.NewLine;
            GLOB.log.alert(helpMsg, "eHorus Info");
        }

        public static string selectLanguage()
        {
            // Any language value other than es, including a missing one, selects English and
            // returns "en".
            switch(GLOB.CONF.getValue("language")) {
                case "es":
                    GLOB.translator.setResource("pandorarc_uit.translations.es");
                    return "es";
                case "en":
                default:
                    GLOB.translator.setResource("pandorarc_uit.translations.en");
                    return "en";
            }
        }


        /// <summary>
        /// Converts the typed folder into the stored storage_dir value. Empty input becomes "/".
        /// Otherwise trailing backslashes are trimmed, so D:\share\ is checked as D:\share, and a
        /// missing directory yields null. An accepted value goes through ArticaFiles.singleQuote.
        /// </summary>
        public static string validateStorageDir(string storageDir)
        {
            if (string.IsNullOrEmpty(storageDir))
            {
                storageDir = "/";
            }
            else
            {
                storageDir = storageDir.TrimEnd('\\');
                if (!System.IO.Directory.Exists(storageDir))
                {
                    return null;
                }
            }
            ArticaUtils.ArticaFiles.singleQuote(ref storageDir);
            return storageDir;
        }

        /// <summary>
        /// Does the reverse for display: an empty storage_dir, or one that names no existing
        /// directory, shows defStorage, and a stored "/" shows as an empty box.
        /// </summary>
        public static string printStorageDir(string defStorage)
        {
            string storageDir = GLOB.CONF.getValue("storage_dir");
            if (string.IsNullOrEmpty(storageDir))
            {
                return defStorage;
            }
            ArticaUtils.ArticaFiles.unQuote(ref storageDir);
            if (storageDir.Equals("/"))
            {
                return "";
            }
            if (!System.IO.Directory.Exists(storageDir))
            {
                return defStorage;
            }

            return storageDir;
        }
    }
}
