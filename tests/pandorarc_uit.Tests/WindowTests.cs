/*
 * These tests build the real windows inside the test process after Setup has loaded GLOB. They
 * read the windows' controls by their designer names. Some tests check the config file text
 * afterwards, and others count pandorarc_agent processes through ArticaProcesses.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ArticaUtils;
using pandorarc_uit;
using Xunit;

public class WindowTests
{
    /// <summary>
    /// DoEvents lets pending window messages run before the caller reads the controls.
    /// </summary>
    private static userStorageWindow open()
    {
        userStorageWindow window = new userStorageWindow();
        window.Show();
        Application.DoEvents();
        return window;
    }

    [Fact]
    public void SettingsWindowShowsTheConfigInItsLanguageAndTheXCloses()
    {
        // A storage_dir of quoted '/' is expected to show as an empty box, and language es to give
        // Spanish texts.
        using (new Setup("prc_user alice\nstorage_dir '/'\nlanguage es\n"))
        {
            userStorageWindow window = open();
            Assert.Equal("alice", window.Controls["user"].Text);
            Assert.Equal("", window.Controls["storageDir"].Text);
            Assert.Equal("es", window.Controls["language"].Text);
            Assert.Equal("Iniciar agente", window.Controls["launchAgent"].Text);
            ((Button)window.Controls["btnClose"]).PerformClick();
            Assert.True(window.IsDisposed);
        }
    }

    /// <summary>
    /// A key with no value and a directory that does not exist are both expected to fall back to
    /// the working directory.
    /// </summary>
    [Theory]
    [InlineData("storage_dir\n")]
    [InlineData("storage_dir '/no/such/dir'\n")]
    public void UnusableStorageDirShowsTheWorkingDirectory(string storageDir)
    {
        using (new Setup(storageDir + "language en\n"))
        {
            userStorageWindow window = open();
            Assert.Equal(Directory.GetCurrentDirectory(), window.Controls["storageDir"].Text);
            Assert.Equal("Launch Agent", window.Controls["launchAgent"].Text);
            window.Close();
        }
    }

    [Fact]
    public void ChoosingALanguageTranslatesAndStoresIt()
    {
        using (Setup setup = new Setup("prc_user alice\nlanguage en\n"))
        {
            userStorageWindow window = open();
            // Changing the language box alone is expected to translate and save. The language line
            // is replaced in place and the other lines keep their order.
            window.Controls["language"].Text = "es";
            Assert.Equal("Usuario", window.Controls["lblUser"].Text);
            Assert.Equal("prc_user alice\nlanguage es\n", File.ReadAllText(setup.Conf));
            window.Close();
        }
    }

    [Fact]
    public void LaunchAgentSavesTheSettingsAndRestartsTheAgent()
    {
        using (Setup setup = new Setup("language en\n"))
        {
            // After two launches only one agent may run, so each launch is expected to replace the
            // earlier agent. The new keys are appended after language, with storage_dir in single
            // quotes.
            for (int i = 0; i < 2; i++)
            {
                userStorageWindow window = open();
                window.Controls["user"].Text = "bob";
                window.Controls["storageDir"].Text = Setup.BinPath;
                ((Button)window.Controls["launchAgent"]).PerformClick();
                Assert.True(window.IsDisposed);
            }
            Assert.True(Setup.WaitFor(() => ArticaProcesses.numberRunning("pandorarc_agent") == 1));
            Assert.Equal("language en\nprc_user bob\nstorage_dir '" + Setup.BinPath + "'\n", File.ReadAllText(setup.Conf));
        }
    }

    [Fact]
    public void StorageDirIsQuotedBlankIsRootAndMissingIsRefused()
    {
        // A blank directory becomes quoted root, an existing one is quoted as given, and a missing
        // one yields null.
        Assert.Equal("'/'", Utils.validateStorageDir(""));
        Assert.Equal("'" + Setup.BinPath + "'", Utils.validateStorageDir(Setup.BinPath));
        Assert.Null(Utils.validateStorageDir("/no/such/dir"));
    }

    [Fact]
    public void SignUpLinkOpensTheAddressOfTheLanguage()
    {
        // A script named xdg-open is put first on PATH and writes its first argument to a .url
        // file beside itself. This lets the test read the address the link opened without starting
        // a browser. PATH is restored and the folder removed afterwards.
        string bin = Path.Combine(Path.GetTempPath(), "xdg" + Guid.NewGuid());
        Directory.CreateDirectory(bin);
        File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > \"$0.url\"\n");
        System.Diagnostics.Process.Start("chmod", "+x " + bin + "/xdg-open").WaitForExit();
        string path = Environment.GetEnvironmentVariable("PATH");
        Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
        using (new Setup("language es\n"))
        {
            userStorageWindow window = open();
            // OnClick is protected, so the link label is clicked through reflection.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(window.Controls["createUserHyp"], new object[] { EventArgs.Empty });
            Assert.True(Setup.WaitFor(() => File.Exists(bin + "/xdg-open.url")));
            Assert.Contains("/es/", File.ReadAllText(bin + "/xdg-open.url"));
            window.Close();
        }
        Environment.SetEnvironmentVariable("PATH", path);
        Directory.Delete(bin, true);
    }

    [Fact]
    public void TrayShowsWhetherTheAgentRunsAndExits()
    {
        using (new Setup("language en\n"))
        {
            // The icon field is private and read through reflection. Each new trayIcon checks the
            // agent in its constructor, so the first one sees no agent and the second sees the
            // launched one.
            FieldInfo field = typeof(trayIcon).GetField("notifyIcon", BindingFlags.NonPublic | BindingFlags.Instance);
            NotifyIcon stopped = (NotifyIcon)field.GetValue(new trayIcon());
            Assert.Equal("Agent stopped", stopped.Text);
            Assert.NotNull(stopped.Icon);

            Assert.True(Utils.launchAgent());
            Assert.True(Setup.WaitFor(() => ArticaProcesses.numberRunning("pandorarc_agent") == 1));
            NotifyIcon running = (NotifyIcon)field.GetValue(new trayIcon());
            Assert.Equal("Agent running", running.Text);
            Assert.NotNull(running.Icon);

            foreach (NotifyIcon icon in new NotifyIcon[] { stopped, running })
            {
                // The Exit item is expected to hide each icon, and it also stops that instance's
                // timer.
                icon.ContextMenu.MenuItems[0].PerformClick();
                Assert.False(icon.Visible);
            }
        }
    }

    [Fact]
    public void StandaloneWindowRunsTheAgentWhileOpen()
    {
        using (new Setup("language es\n"))
        {
            standaloneWindow window = new standaloneWindow();
            window.Show();
            // Show runs Load, which translates the button and launches the agent.
            Assert.Equal("Cerrar", window.Controls["btnClose"].Text);
            Assert.True(Setup.WaitFor(() => ArticaProcesses.numberRunning("pandorarc_agent") == 1));
            ((Button)window.Controls["btnClose"]).PerformClick();
            // No wait is used here: the agent must already be gone when the click returns, since
            // FormClosed kills it during Close.
            Assert.Equal(0, ArticaProcesses.numberRunning("pandorarc_agent"));
        }
    }
}
