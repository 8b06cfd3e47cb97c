// Stand-in for the maker's shared ArticaUtils library, which cannot be had: only the members that
// pandorarc_uit calls, written from how it calls them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace ArticaUtils
{
    public class ArticaException : Exception
    {
        public ArticaException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A config of one "key value" a line. Blank and "#" lines are kept but not read; the last line
    /// of a key wins.
    /// </summary>
    public class ArticaConfigManager
    {
        private List<string> lines;
        private Dictionary<string, string> values = new Dictionary<string, string>();

        public string ConfigFile { get; private set; }

        public ArticaConfigManager(string file)
        {
            try
            {
                ConfigFile = Path.GetFullPath(file);
                lines = new List<string>(File.ReadAllLines(ConfigFile));
            }
            catch (Exception e)
            {
                throw new ArticaException("Cannot read " + file + ": " + e.Message);
            }
            foreach (string line in lines)
            {
                string key, value;
                if (parse(line, out key, out value))
                {
                    values[key] = value;
                }
            }
        }

        private static bool parse(string line, out string key, out string value)
        {
            string text = line.Trim();
            key = value = null;
            if (text.Length == 0 || text.StartsWith("#"))
            {
                return false;
            }
            int sep = text.IndexOfAny(new char[] { ' ', '\t' });
            key = sep < 0 ? text : text.Substring(0, sep);
            value = sep < 0 ? "" : text.Substring(sep).Trim();
            return true;
        }

        public string getValue(string key)
        {
            return getValue(key, null);
        }

        public string getValue(string key, string def)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : def;
        }

        /// <summary>
        /// Changes the value in memory only.
        /// </summary>
        public void setValueTemp(string key, string value)
        {
            values[key] = value;
        }

        /// <summary>
        /// Changes the value and writes it into the file at once, replacing the key's line or
        /// appending one.
        /// </summary>
        public void setValue(string key, string value)
        {
            values[key] = value;
            int index = lines.FindLastIndex(line => { string k, v; return parse(line, out k, out v) && k == key; });
            if (index < 0)
            {
                lines.Add(key + " " + value);
            }
            else
            {
                lines[index] = key + " " + value;
            }
            File.WriteAllLines(ConfigFile, lines);
        }
    }

    public class ArticaLogger
    {
        private string logFile;

        /// <summary>
        /// Once set, every line is appended to this file too.
        /// </summary>
        public string LogFile
        {
            get { return logFile; }
            set
            {
                try
                {
                    File.AppendAllText(value, "");
                }
                catch (Exception e)
                {
                    throw new ArticaException("Cannot write " + value + ": " + e.Message);
                }
                logFile = value;
            }
        }

        public void print(string text)
        {
            write("INFO", text);
        }

        public void error(string text)
        {
            write("ERROR", text);
        }

        public void alert(string text)
        {
            alert(text, "");
        }

        public void alert(string text, string caption)
        {
            write("ALERT", text);
            MessageBox.Show(text, caption);
        }

        private void write(string level, string text)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + level + "] " + text;
            Console.WriteLine(line);
            if (logFile != null)
            {
                File.AppendAllText(logFile, line + Environment.NewLine);
            }
        }
    }

    public class ArticaTranslator
    {
        private string assemblyName;
        private ResourceManager resource;

        public ArticaTranslator(string assemblyName)
        {
            this.assemblyName = assemblyName;
        }

        public void setResource(string baseName)
        {
            resource = new ResourceManager(baseName, Assembly.Load(assemblyName));
        }

        /// <summary>
        /// Leaves the text as it is when there is no string for key.
        /// </summary>
        public void translateItem(ref string text, string key)
        {
            string translated = resource == null ? null : resource.GetString(key);
            if (translated != null)
            {
                text = translated;
            }
        }

        public void translateItem<T>(ref T item, string key) where T : Control
        {
            string text = item.Text;
            translateItem(ref text, key);
            item.Text = text;
        }
    }

    public static class ArticaFiles
    {
        /// <summary>
        /// Makes dir a full path ending in the directory separator; empty is the current directory.
        /// </summary>
        public static void completePath(ref string dir)
        {
            dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "." : dir);
            if (!dir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                dir += Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// Removes one pair of matching surrounding quotes, ' or ".
        /// </summary>
        public static void unQuote(ref string text)
        {
            if (text.Length >= 2 && (text[0] == '\'' || text[0] == '"') && text[text.Length - 1] == text[0])
            {
                text = text.Substring(1, text.Length - 2);
            }
        }

        public static void singleQuote(ref string text)
        {
            text = "'" + text + "'";
        }

        public static void doubleQuote(ref string text)
        {
            text = "\"" + text + "\"";
        }
    }

    public static class ArticaProcesses
    {
        /// <summary>
        /// The process's name; under Mono, "mono x.exe" is named x.
        /// </summary>
        private static string processName(Process process)
        {
            try
            {
                if (process.ProcessName.StartsWith("mono"))
                {
                    foreach (string arg in File.ReadAllText("/proc/" + process.Id + "/cmdline").Split('\0'))
                    {
                        if (arg.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                        {
                            return Path.GetFileNameWithoutExtension(arg);
                        }
                    }
                }
                return process.ProcessName;
            }
            catch (Exception)
            {
                // The process has ended.
                return null;
            }
        }

        private static List<Process> getProcesses(string name)
        {
            return new List<Process>(Array.FindAll(Process.GetProcesses(), p => processName(p) == name));
        }

        public static int numberRunning(string name)
        {
            return getProcesses(name).Count;
        }

        public static void killAllProcesses(string name, bool exceptMe)
        {
            int me = Process.GetCurrentProcess().Id;
            foreach (Process process in getProcesses(name))
            {
                if (exceptMe && process.Id == me)
                {
                    continue;
                }
                try
                {
                    process.Kill();
                    process.WaitForExit();
                }
                catch (Exception)
                {
                    // It ended on its own meanwhile.
                }
            }
        }

        public static void runProcess(string exe, string args, bool noWindow, string workDir, bool wait)
        {
            ProcessStartInfo info = new ProcessStartInfo(exe, args);
            info.UseShellExecute = false;
            info.CreateNoWindow = noWindow;
            info.WorkingDirectory = workDir;
            Process process = Process.Start(info);
            if (wait)
            {
                process.WaitForExit();
            }
        }
    }

    public static class ArticaGUI
    {
        /// <summary>
        /// Opens a folder chooser at the box's path and puts the chosen folder in the box.
        /// </summary>
        public static void applyPathGUI(ref TextBox box)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = box.Text;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    box.Text = dialog.SelectedPath;
                }
            }
        }

        public static void openUrl(string url)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                Process.Start(new ProcessStartInfo("xdg-open", url) { UseShellExecute = false });
            }
            else
            {
                Process.Start(url);
            }
        }
    }
}
