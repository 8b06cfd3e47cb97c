using System;
using System.Windows.Forms;
using ArticaUtils;
using pandorarc_uit.Properties;

namespace pandorarc_uit
{
    /// <summary>
    /// Default window: an icon in the notification area that shows whether the agent runs, with
    /// Exit in its menu.
    /// </summary>
    public class trayIcon : ApplicationContext
    {
        private NotifyIcon notifyIcon;
        private Timer timer;

        public trayIcon()
        {
            string exit = "Exit";
            GLOB.translator.translateItem(ref exit, "exit");
            notifyIcon = new NotifyIcon();
            notifyIcon.ContextMenu = new ContextMenu(new MenuItem[] { new MenuItem(exit, exit_Click) });
            checkAgent(this, EventArgs.Empty);
            notifyIcon.Visible = true;

            timer = new Timer();
            timer.Interval = 3000;
            timer.Tick += new EventHandler(this.checkAgent);
            timer.Start();
        }

        /// <summary>
        /// Green while a pandorarc_agent process runs, grey while none does.
        /// </summary>
        private void checkAgent(object sender, EventArgs e)
        {
            bool running = ArticaProcesses.numberRunning("pandorarc_agent") > 0;
            string text = running ? "Agent running" : "Agent stopped";
            GLOB.translator.translateItem(ref text, running ? "agentRunning" : "agentStopped");
            notifyIcon.Icon = running ? Resources.ehorus_green : Resources.ehorus_grey;
            notifyIcon.Text = text;
        }

        private void exit_Click(object sender, EventArgs e)
        {
            timer.Stop();
            notifyIcon.Visible = false;
            notifyIcon.Dispose();
            // Ends Application.Run, and so the program.
            ExitThread();
        }
    }
}
