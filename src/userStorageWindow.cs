/*
 * Settings form that edits the user, shared directory and language in GLOB.CONF and then restarts
 * the agent with them. On load it fills the fields from the configuration, pins the sign-up link's
 * right edge and applies the current translation. Choosing a language reloads the translation and
 * relabels the controls through loadLanguage. The launch button validates and saves the fields,
 * stops related processes and starts the agent through Utils.launchAgent, closing only when that
 * succeeds. With no control box, the form is dragged by its background through the three mouse
 * handlers.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ArticaUtils;
using pandorarc_uit.Properties;

namespace pandorarc_uit
{
    public class userStorageWindow : System.Windows.Forms.Form
    {
        private string urlCreateUser;
        private ToolTip ttp;


        private int rightCreateUser;

        /// <summary>
        /// True between a mouse press and release on the form; lastLocation holds the press point
        /// in client coordinates.
        /// </summary>
        private bool   mouseDown;
        private Point  lastLocation;

        private System.ComponentModel.IContainer components = null;
        private TextBox user;
        private TextBox storageDir;
        private Button openBrowserFolders;
        private Button launchAgent;
        private Button btnClose;
        private ComboBox language;
        private Label lblUser;
        private Label lblStorageDir;
        private Label lblLanguage;
        private Panel titleLine;
        private Label title;
        private Label createUserHyp;
        private Panel titleIcon;


        public userStorageWindow()
        {
            InitializeComponent();
            urlCreateUser = "https://www.vendor.example/en/remote-control/signup/";
            ttp = new ToolTip();
        }


        private void openBrowserFolders_Click(object sender, EventArgs e)
        {

            ArticaGUI.applyPathGUI(ref storageDir);
        }

        private void userStorageWindow_Load(object sender, EventArgs e)
        {
            checkLoad();
            user.Text = GLOB.CONF.getValue("prc_user", "");
            // The current directory is shown when storage_dir is empty or names no existing
            // folder.
            storageDir.Text = Utils.printStorageDir(System.IO.Directory.GetCurrentDirectory());

            // Records the link's right edge before any translation resizes it, so
            // createUserHyp_SizeChanged can keep it right-aligned.
            rightCreateUser = createUserHyp.Right;
            this.createUserHyp.SizeChanged += new EventHandler(this.createUserHyp_SizeChanged);

            // Runs after the SizeChanged handler is attached, so translated text that resizes the
            // link moves it left instead of past its right edge.
            loadLanguage();
            titleIcon.Focus();
        }


        private void launchAgent_Click(object sender, EventArgs e)
        {
            GLOB.CONF.setValue("prc_user", user.Text);


            // Validation comes after the user name is saved but before storage_dir, language or
            // any process is touched, so a bad folder changes only prc_user.
            string storageDirVal = Utils.validateStorageDir(storageDir.Text);
            if (string.IsNullOrEmpty(storageDirVal))
            {
                GLOB.log.alert("Shared directory " + storageDir.Text + " not exists.\n");
                return;
            }
            GLOB.CONF.setValue("storage_dir", storageDirVal);

            GLOB.CONF.setValue("language", language.Text);

            // Related processes are stopped before the agent is started again with the saved
            // settings.
            ArticaProcesses.killAllProcesses("ehorus_launcher", false);
            ArticaProcesses.killAllProcesses("pandorarc_agent", false);
            ArticaProcesses.killAllProcesses("pandorarc_display", false);
            ArticaProcesses.killAllProcesses("pandorarc_cmd", false);
            ArticaProcesses.killAllProcesses("pandorarc_tray", false);

            // When the agent executable is missing, the form stays open with the values already
            // saved.
            if (!Utils.launchAgent())
            {
                return;
            }
            this.Close();
        }

        private void checkLoad()
        {
            if (string.IsNullOrEmpty(GLOB.CONF.ConfigFile))
            {
                GLOB.log.error("Configuration file not found");
            }
        }



        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnCreateUser_Click(object sender, EventArgs e)
        {
            ArticaGUI.openUrl(urlCreateUser);
        }


        private void language_SelectedIndexChanged(object sender, EventArgs e)
        {
            GLOB.CONF.setValue("language", language.Text);
            Utils.selectLanguage();
            loadLanguage();
        }

        private void loadLanguage()
        {
            string tp = "Select the file sharing folder";

            GLOB.translator.translateItem(ref tp, "browserFolderTooltip");
            this.ttp.SetToolTip(this.openBrowserFolders, tp);


            GLOB.translator.translateItem(ref launchAgent, "launchAgent");
            GLOB.translator.translateItem(ref title, "initialSettings");
            GLOB.translator.translateItem(ref lblUser, "user");
            GLOB.translator.translateItem(ref lblLanguage, "language");
            GLOB.translator.translateItem(ref lblStorageDir, "storageDirectory");
            GLOB.translator.translateItem(ref createUserHyp, "createAnEhorusUser");

            // Setting language.Text selects the matching list item; if that changes the selection,
            // language_SelectedIndexChanged saves it and calls back here, and the second pass
            // changes nothing, which ends the cycle.
            switch (GLOB.CONF.getValue("language", "en")) {
                case "es":
                    language.Text = "es";
                    this.urlCreateUser = "https://www.vendor.example/es/control-remoto/date-de-alta/";
                    break;
                default:
                    language.Text = "en";
                    this.urlCreateUser = "https://www.vendor.example/en/remote-control/signup/";
                    break;
            }
        }

        private void userStorageWindow_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            titleIcon.Focus();
            mouseDown = true;
            lastLocation = e.Location;
        }

        private void label1_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(urlCreateUser);
        }

        private void createUserHyp_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the link right-aligned: with rightCreateUser 538 (372 + 166) and a translated
            // width of 200, Left becomes 338.
            createUserHyp.Left = rightCreateUser - createUserHyp.Width;
        }

        private void userStorageWindow_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (mouseDown)
            {
                // Moves the form by the cursor's offset from the press point: form at X 100,
                // pressed at client X 20, cursor now at client X 25 gives new X 105.
                this.Location = new Point((this.Location.X - lastLocation.X) + e.X, (this.Location.Y - lastLocation.Y) + e.Y);
                this.Update();
            }
        }

        private void userStorageWindow_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            mouseDown = false;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(userStorageWindow));
            this.user = new TextBox();
            this.storageDir = new TextBox();
            this.openBrowserFolders = new Button();
            this.launchAgent = new Button();
            this.btnClose = new Button();
            this.language = new ComboBox();
            this.lblUser = new Label();
            this.lblStorageDir = new Label();
            this.lblLanguage = new Label();
            this.titleLine = new Panel();
            this.title = new Label();
            this.createUserHyp = new Label();
            this.titleIcon = new Panel();
            this.SuspendLayout();
            // 
            // user
            // 
            this.user.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.user.BorderStyle = BorderStyle.FixedSingle;
            this.user.ForeColor = Color.FromArgb(52, 52, 52);
            this.user.Location = new Point(278, 160);
            this.user.Margin = new Padding(4, 6, 4, 6);
            this.user.Name = "user";
            this.user.Size = new Size(271, 26);
            this.user.TabIndex = 1;
            // 
            // storageDir
            // 
            this.storageDir.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.storageDir.BorderStyle = BorderStyle.FixedSingle;
            this.storageDir.Location = new Point(278, 210);
            this.storageDir.Margin = new Padding(4, 6, 4, 6);
            this.storageDir.Name = "storageDir";
            this.storageDir.Size = new Size(271, 26);
            this.storageDir.TabIndex = 2;
            // 
            // openBrowserFolders
            // 
            this.openBrowserFolders.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.openBrowserFolders.BackColor = SystemColors.Control;
            this.openBrowserFolders.BackgroundImageLayout = ImageLayout.Stretch;
            this.openBrowserFolders.FlatAppearance.BorderColor = SystemColors.GradientInactiveCaption;
            this.openBrowserFolders.FlatStyle = FlatStyle.Flat;
            this.openBrowserFolders.Font = new Font("Trebuchet MS", 11F);
            this.openBrowserFolders.ForeColor = Color.FromArgb(52, 52, 52);
            this.openBrowserFolders.Location = new Point(557, 210);
            this.openBrowserFolders.Margin = new Padding(4, 5, 4, 5);
            this.openBrowserFolders.Name = "openBrowserFolders";
            this.openBrowserFolders.Size = new Size(38, 26);
            this.openBrowserFolders.TabIndex = 4;
            this.openBrowserFolders.Text = "...";
            this.openBrowserFolders.UseVisualStyleBackColor = false;
            this.openBrowserFolders.Click += new EventHandler(this.openBrowserFolders_Click);
            // 
            // launchAgent
            // 
            this.launchAgent.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.launchAgent.BackColor = SystemColors.Control;
            this.launchAgent.BackgroundImageLayout = ImageLayout.Stretch;
            this.launchAgent.FlatAppearance.BorderColor = SystemColors.GradientInactiveCaption;
            this.launchAgent.FlatStyle = FlatStyle.Flat;
            this.launchAgent.ForeColor = Color.FromArgb(52, 52, 52);
            this.launchAgent.Location = new Point(545, 339);
            this.launchAgent.Margin = new Padding(4, 5, 4, 5);
            this.launchAgent.Name = "launchAgent";
            this.launchAgent.Size = new Size(118, 42);
            this.launchAgent.TabIndex = 5;
            this.launchAgent.Text = "Launch Agent";
            this.launchAgent.UseVisualStyleBackColor = false;
            this.launchAgent.Click += new EventHandler(this.launchAgent_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnClose.BackColor = Color.Transparent;
            this.btnClose.BackgroundImageLayout = ImageLayout.None;
            this.btnClose.FlatAppearance.BorderColor = Color.White;
            this.btnClose.FlatStyle = FlatStyle.Flat;
            this.btnClose.Font = new Font("Arial", 11F);
            this.btnClose.ForeColor = Color.DimGray;
            this.btnClose.Location = new Point(674, 7);
            this.btnClose.Margin = new Padding(4, 5, 4, 5);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(23, 28);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "X";
            this.btnClose.TextAlign = ContentAlignment.TopCenter;
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // language
            // 
            this.language.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.language.DropDownStyle = ComboBoxStyle.DropDownList;
            this.language.ForeColor = SystemColors.GrayText;
            this.language.FormattingEnabled = true;
            this.language.Items.AddRange(new object[] { "en", "es" });
            this.language.Location = new Point(278, 260);
            this.language.Name = "language";
            this.language.Size = new Size(271, 30);
            this.language.TabIndex = 9;
            this.language.SelectedIndexChanged += new EventHandler(this.language_SelectedIndexChanged);
            // 
            // lblUser
            // 
            this.lblUser.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.lblUser.ForeColor = Color.FromArgb(52, 52, 52);
            this.lblUser.Location = new Point(33, 162);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new Size(240, 24);
            this.lblUser.TabIndex = 11;
            this.lblUser.Text = "User";
            this.lblUser.TextAlign = ContentAlignment.TopRight;
            // 
            // lblStorageDir
            // 
            this.lblStorageDir.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.lblStorageDir.ForeColor = Color.FromArgb(52, 52, 52);
            this.lblStorageDir.Location = new Point(33, 212);
            this.lblStorageDir.Name = "lblStorageDir";
            this.lblStorageDir.Size = new Size(239, 22);
            this.lblStorageDir.TabIndex = 12;
            this.lblStorageDir.Text = "Shared directory";
            this.lblStorageDir.TextAlign = ContentAlignment.TopRight;
            // 
            // lblLanguage
            // 
            this.lblLanguage.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.lblLanguage.ForeColor = Color.FromArgb(52, 52, 52);
            this.lblLanguage.Location = new Point(33, 263);
            this.lblLanguage.Name = "lblLanguage";
            this.lblLanguage.Size = new Size(239, 22);
            this.lblLanguage.TabIndex = 13;
            this.lblLanguage.Text = "Language";
            this.lblLanguage.TextAlign = ContentAlignment.TopRight;
            // 
            // titleLine
            // 
            this.titleLine.BackColor = SystemColors.ControlLight;
            this.titleLine.Location = new Point(0, 39);
            this.titleLine.Name = "titleLine";
            this.titleLine.Size = new Size(775, 2);
            this.titleLine.TabIndex = 14;
            // 
            // title
            // 
            this.title.Font = new Font("Trebuchet MS", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.title.Location = new Point(61, 9);
            this.title.Name = "title";
            this.title.Size = new Size(595, 22);
            this.title.TabIndex = 15;
            this.title.Text = "Initial settings";
            this.title.TextAlign = ContentAlignment.TopCenter;
            // 
            // createUserHyp
            // 
            this.createUserHyp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.createUserHyp.AutoSize = true;
            this.createUserHyp.Cursor = Cursors.Hand;
            this.createUserHyp.Font = new Font("Trebuchet MS", 12F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(0)));
            this.createUserHyp.ForeColor = Color.FromArgb(41, 170, 204);
            this.createUserHyp.ImageAlign = ContentAlignment.MiddleRight;
            this.createUserHyp.Location = new Point(372, 349);
            this.createUserHyp.Name = "createUserHyp";
            this.createUserHyp.Size = new Size(166, 22);
            this.createUserHyp.TabIndex = 17;
            this.createUserHyp.Text = "Create a Pandora RC user";
            this.createUserHyp.TextAlign = ContentAlignment.MiddleRight;
            this.createUserHyp.Click += new EventHandler(this.btnCreateUser_Click);
            // 
            // titleIcon
            // 
            this.titleIcon.BackColor = Color.Transparent;
            this.titleIcon.BackgroundImage = ((Image)(resources.GetObject("titleIcon.BackgroundImage")));
            this.titleIcon.Location = new Point(40, 55);
            this.titleIcon.Name = "titleIcon";
            this.titleIcon.Size = new Size(179, 64);
            this.titleIcon.TabIndex = 18;
            // 
            // userStorageWindow
            // 
            this.AutoScaleDimensions = new SizeF(9F, 22F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BackColor = SystemColors.Window;
            this.BackgroundImageLayout = ImageLayout.None;
            this.ClientSize = new Size(713, 428);
            this.ControlBox = false;
            this.Controls.Add(this.titleIcon);
            this.Controls.Add(this.createUserHyp);
            this.Controls.Add(this.title);
            this.Controls.Add(this.titleLine);
            this.Controls.Add(this.lblLanguage);
            this.Controls.Add(this.lblStorageDir);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.language);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.launchAgent);
            this.Controls.Add(this.openBrowserFolders);
            this.Controls.Add(this.storageDir);
            this.Controls.Add(this.user);
            this.Cursor = Cursors.Arrow;
            this.Font = new Font("Trebuchet MS", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new Padding(4, 6, 4, 6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "userStorageWindow";
            this.Padding = new Padding(30, 72, 30, 34);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Load += new EventHandler(this.userStorageWindow_Load);
            this.MouseDown += new MouseEventHandler(this.userStorageWindow_MouseDown);
            this.MouseMove += new MouseEventHandler(this.userStorageWindow_MouseMove);
            this.MouseUp += new MouseEventHandler(this.userStorageWindow_MouseUp);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
