using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ArticaUtils;
using pandorarc_uit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A config file of its own for each test, loaded into GLOB as Utils.getOptions loads it; on
/// Dispose, every agent and program the test started is stopped.
/// </summary>
public class Setup : IDisposable
{
    public static readonly string BinPath = AppDomain.CurrentDomain.BaseDirectory;
    public readonly string Conf = Path.GetTempFileName();

    public Setup(string conf)
    {
        File.WriteAllText(Conf, conf);
        GLOB.BinPath = BinPath;
        GLOB.CONF = new ArticaConfigManager(Conf);
        Utils.selectLanguage();
    }

    /// <summary>
    /// Starts the built program with these arguments, its output read into Output.
    /// </summary>
    public Process Start(string args)
    {
        ProcessStartInfo info = new ProcessStartInfo(Path.Combine(BinPath, "pandorarc_uit.exe"), args);
        info.UseShellExecute = false;
        info.RedirectStandardOutput = true;
        Process process = Process.Start(info);
        process.OutputDataReceived += (s, e) => { lock (this) { Output += e.Data + "\n"; } };
        process.BeginOutputReadLine();
        return process;
    }

    public string Output = "";

    public static bool WaitFor(Func<bool> done)
    {
        for (int i = 0; i < 100 && !done(); i++)
        {
            Application.DoEvents();
            Thread.Sleep(100);
        }
        return done();
    }

    public void Dispose()
    {
        ArticaProcesses.killAllProcesses("pandorarc_agent", false);
        ArticaProcesses.killAllProcesses("pandorarc_uit", false);
        File.Delete(Conf);
    }
}
