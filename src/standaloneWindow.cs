/*
 * Runs the agent for as long as this window is open. Load translates the three visible texts and
 * calls Utils.launchAgent, closing the window if that returns false. The Close button only closes
 * the form. The FormClosed handler then kills the pandorarc_agent processes, so the agent stops
 * however the window goes away.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ArticaUtils;
using pandorarc_uit.Properties;

namespace pandorarc_uit
{
    /// <summary>
    /// Runs the agent standalone with the loaded config for as long as the window stays open.
    /// </summary>
    public class standaloneWindow : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label title;
        private Panel titleLine;
        private PictureBox statusIcon;
        private Label lblStatus;
        private Button btnClose;

        public standaloneWindow()
        {
            // Load and FormClosed are attached inside InitializeComponent, so the agent starts and
            // stops only because this call runs first.
            InitializeComponent();
        }

        private void standaloneWindow_Load(object sender, EventArgs e)
        {
            GLOB.translator.translateItem(ref title, "standalone");
            GLOB.translator.translateItem(ref lblStatus, "agentRunning");
            GLOB.translator.translateItem(ref btnClose, "close");
            if (!Utils.launchAgent())
            {
                this.Close();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// However the window is closed, the agent it started stops with it.
        /// </summary>
        private void standaloneWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The false argument means no process is spared by id.
            ArticaProcesses.killAllProcesses("pandorarc_agent", false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.title = new Label();
            this.titleLine = new Panel();
            this.statusIcon = new PictureBox();
            this.lblStatus = new Label();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // title
            // 
            this.title.Font = new Font("Trebuchet MS", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.title.Location = new Point(20, 9);
            this.title.Name = "title";
            this.title.Size = new Size(440, 22);
            this.title.Text = "Standalone agent";
            this.title.TextAlign = ContentAlignment.TopCenter;
            // 
            // titleLine
            // 
            this.titleLine.BackColor = SystemColors.ControlLight;
            this.titleLine.Location = new Point(0, 39);
            this.titleLine.Name = "titleLine";
            this.titleLine.Size = new Size(480, 2);
            // 
            // statusIcon
            // 
            this.statusIcon.Image = Resources.ehorus_green.ToBitmap();
            this.statusIcon.Location = new Point(40, 80);
            this.statusIcon.Name = "statusIcon";
            this.statusIcon.Size = new Size(32, 32);
            this.statusIcon.SizeMode = PictureBoxSizeMode.Zoom;
            // 
            // lblStatus
            // 
            this.lblStatus.ForeColor = Color.FromArgb(52, 52, 52);
            this.lblStatus.Location = new Point(85, 85);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(355, 24);
            this.lblStatus.Text = "Agent running";
            // 
            // btnClose
            // 
            this.btnClose.BackColor = SystemColors.Control;
            this.btnClose.FlatAppearance.BorderColor = SystemColors.GradientInactiveCaption;
            this.btnClose.FlatStyle = FlatStyle.Flat;
            this.btnClose.ForeColor = Color.FromArgb(52, 52, 52);
            this.btnClose.Location = new Point(342, 150);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(118, 42);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // standaloneWindow
            // 
            this.AutoScaleDimensions = new SizeF(9F, 22F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(480, 210);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.statusIcon);
            this.Controls.Add(this.titleLine);
            this.Controls.Add(this.title);
            this.Font = new Font("Trebuchet MS", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = Resources.ehorus_green;
            this.MaximizeBox = false;
            this.Name = "standaloneWindow";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.standaloneWindow_Load);
            this.FormClosed += new FormClosedEventHandler(this.standaloneWindow_FormClosed);
            this.ResumeLayout(false);
        }
    }
}
