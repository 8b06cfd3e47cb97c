/*
 * These tests start the built pandorarc_uit.exe through Setup with chosen arguments. They judge it
 * by its captured standard output, its log file, its exit or the number of processes running.
 * Disposing Setup stops whatever each test started.
 */
using System.IO;
using ArticaUtils;
using Xunit;

/// <summary>
/// Utils.getOptions reads the process's own command line, so these start the built program.
/// </summary>
public class CommandLineTests
{
    /// <summary>
    /// Both -w message_box and -w yes_no are expected to print the same help line that -h prints.
    /// </summary>
    [Theory]
    [InlineData("-h")]
    [InlineData("--help")]
    [InlineData("-w message_box")]
    [InlineData("-w yes_no")]
    public void HelpIsShown(string args)
    {
        using (Setup setup = new Setup("language en\n"))
        {
            setup.Start(args + " -f " + setup.Conf);
            Assert.True(Setup.WaitFor(() => setup.Output.Contains("-h | --help: Show this help window.")));
        }
    }

    [Fact]
    public void UnknownWindowIsLoggedAndTheTrayStarts()
    {
        using (Setup setup = new Setup("language en\n"))
        {
            var process = setup.Start("-w nowindow -f " + setup.Conf);
            Assert.True(Setup.WaitFor(() => setup.Output.Contains("Unrecognized window nowindow.")));
            // WaitForExit(2000) returning false means the program is still running two seconds on,
            // so an unknown window falls back to the tray.
            Assert.False(process.WaitForExit(2000));
            Assert.DoesNotContain("Usage:", setup.Output);
        }
    }

    [Fact]
    public void OverridesStayInMemoryAndSetTheLogFile()
    {
        string log = Path.GetTempFileName();
        using (Setup setup = new Setup("language en\n"))
        {
            // The log is expected at log_file plus ".ui.log". The a=b=c pair, having two '='
            // signs, is expected to be reported as unparsable.
            setup.Start("-w yes_no -f " + setup.Conf + " -c log_file='" + log + "' -c a=b=c");
            Assert.True(Setup.WaitFor(() => File.Exists(log + ".ui.log") &&
                File.ReadAllText(log + ".ui.log").Contains("No window will be displayed")));
            Assert.Contains("Problems parsing commandline configuration paira=b=c", setup.Output);
            // Values given with -c must leave the config file unchanged.
            Assert.Equal("language en\n", File.ReadAllText(setup.Conf));
        }
        File.Delete(log + ".ui.log");
        File.Delete(log);
    }

    [Fact]
    public void DiscreteExitsWhenAnotherRunsAndOnlyMeKillsTheOthers()
    {
        using (Setup setup = new Setup("language en\n"))
        {
            var first = setup.Start("-f " + setup.Conf);
            Assert.True(Setup.WaitFor(() => ArticaProcesses.numberRunning("pandorarc_uit") == 1));
            // With one instance already running, -d is expected to exit with code 0 and leave the
            // first one alive; -p is then expected to end it.
            var discrete = setup.Start("-d -f " + setup.Conf);
            Assert.True(discrete.WaitForExit(10000));
            Assert.Equal(0, discrete.ExitCode);
            Assert.False(first.HasExited);

            setup.Start("-p -f " + setup.Conf);
            Assert.True(first.WaitForExit(10000));
        }
    }
}
