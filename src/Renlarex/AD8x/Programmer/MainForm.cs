/*
 * A Windows Forms updater window that checks a target MAC and IP address, then programs the unit
 * in two stages on a thread-pool thread: EscProgrammer with the BIN path first, then AdProgrammer
 * with the HEX path, but only if the first stage raised Completed. The worker thread reports back
 * through the Status, ProgressUpdate, Error and Completed handlers, and each of these re-posts
 * itself to the UI thread with BeginInvoke when it is called from another thread. The worker and
 * the first stage's completion handler share _escDone, and the worker sets _escDownloader and
 * _adDownloader while a stage runs so that Cancel can abort it. Typing in the MAC box passes the
 * MAC text to IPInfo.GetIPInfo and may fill an empty IP box with a returned address.
 */
namespace Renlarex.AD8x.Programmer
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;

    using MetroFramework;
    using MetroFramework.Forms;

    public class MainForm : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Set only while the first stage runs inside doUpdate; uxCancelButton_Click reads it from
        /// the UI thread to abort that stage.
        /// </summary>
        private EscProgrammer _escDownloader = null;
        private AdProgrammer _adDownloader = null;
        /// <summary>
        /// Cleared at the start of every update and set by downloader_Completed_Esc; doUpdate
        /// checks it after EscProgrammer.Program returns to decide whether the second stage runs.
        /// </summary>
        private bool _escDone = false;

        
        private List<string> _localIps = new List<string>();
        
        public MainForm()
        {
            InitializeComponent();

            // The file text boxes, labels and browse buttons are hidden in the designer, so these
            // ResourceCreator defaults are the paths doUpdate uses unless a dialog changes them.
            uxEscFileTextBox.Text = ResourceCreator.EscFileName;
            uxEscOpenFileDialog.FileName = ResourceCreator.EscFileName;
            uxAdFileTextBox.Text = ResourceCreator.AdFileName;
            uxAdOpenFileDialog.FileName = ResourceCreator.AdFileName;
        }

        #region Event Handlers
        private void uxTargetIpTextBox_Validating(object sender, CancelEventArgs e)
        {
            // Starts as failed and is cleared only when the address passes isValidIP. The Update
            // click also calls this handler directly and reads e.Cancel afterward.
            bool cancel = true;

            if (isValidIP(uxTargetIpTextBox.Text))
            {
                uxTargetIpErrorProvider.SetError(uxTargetIpTextBox, "");
                cancel = false;
            }
            else
            {
                uxTargetIpErrorProvider.SetError(uxTargetIpTextBox, "Please enter a valid IP address");

            }

            e.Cancel = cancel;
        }

        private void uxTargetMacTextBox_Validating(object sender, CancelEventArgs e)
        {
            bool cancel = true;

            if (isValidMac(uxTargetMacTextBox.Text))
            {
                uxTargetMacErrorProvider.SetError(uxTargetMacTextBox, "");
                cancel = false;
            }
            else
            {
                uxTargetMacErrorProvider.SetError(uxTargetMacTextBox, "Please enter a valid MAC address");

            }

            e.Cancel = cancel;
        }


        private bool isValidIP(string addr)
        {
            bool valid = false;
            
            string[] parts = addr.Split(new char[]{'.'});
            
            if (4 == parts.Length)
            {
                int good = 0;
                foreach (string s in parts)
                {
                    int val;

                    if (int.TryParse(s, out val))
                    {
                        if (val >= 0 && val <= 255)
                        {
                            good++;
                        }
                    }
                }

                // The address is parsed again on Update, so it must also pass IPAddress.TryParse.
                IPAddress parsed;
                if (4 == good)
                {
                    valid = IPAddress.TryParse(addr, out parsed);
                }
            }

            return valid;
        }


        /// <summary>
        /// Spaces, colons and dashes are removed from the MAC box text, and the rest must be
        /// exactly 12 hex digits. For example, "00:1A-2b 3C4D5E" becomes "001A2b3C4D5E" and
        /// matches, while an address with 11 digits or a 'G' does not.
        /// </summary>
        private bool isValidMac(string addr)
        {
            string clean = uxTargetMacTextBox.Text;
            clean = clean.Replace(" ", "");
            clean = clean.Replace(":", "");
            clean = clean.Replace("-", "");

            Regex macCheck = new Regex("^[a-fA-F0-9]{12}$");
            return macCheck.IsMatch(clean);
        }


        private void uxUpdateButton_Click(object sender, EventArgs e)
        {
            // One args object serves both checks. The IP is checked first, so a bad IP stops the
            // click before the MAC error is shown.
            CancelEventArgs args = new CancelEventArgs(false);
            uxTargetIpTextBox_Validating(this, args);
            if (args.Cancel)
            {
                return;
            }

            uxTargetMacTextBox_Validating(this, args);
            if (args.Cancel)
            {
                return;
            }

            bringToForeGround();

            DialogResult result = MetroFramework.MetroMessageBox.Show(this, "Make sure the control processor (e.g. XP-6) is not trying to communicate with the unit during the update.  Not doing so will likely cause the update to fail.", "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            // Choosing Cancel on the warning exits the whole application instead of returning to
            // the form.
            if (DialogResult.Cancel == result)
            {
                Application.Exit();
                return;
            }

            IPAddress ipAddress;
            // The return value is not checked because isValidIP already required this parse to
            // succeed. ToString gives the address in IPAddress's own form for the worker.
            IPAddress.TryParse(uxTargetIpTextBox.Text, out ipAddress);

            // The worker receives plain strings in this dictionary, so it never reads text boxes
            // from off the UI thread.
            Dictionary<string, string> settings = new Dictionary<string, string>();
            settings["targetIp"] = ipAddress.ToString();
            settings["mac"] = uxTargetMacTextBox.Text;
            settings["binFile"] =  uxEscFileTextBox.Text;
            settings["hexFile"] = uxAdFileTextBox.Text;


            // These inputs stay disabled while the update runs, and only downloader_Error enables
            // them again. The Cancel button stays enabled throughout.
            uxTargetIpTextBox.Enabled = uxTargetMacTextBox.Enabled = uxUpdateButton.Enabled = false;
            ThreadPool.QueueUserWorkItem(doUpdate, settings);
        }

        /// <summary>
        /// Runs on a thread-pool thread. It calls the downloader_ handlers directly and relies on
        /// each one to marshal to the UI thread itself.
        /// </summary>
        private void doUpdate(object state)
        {
            try
            {
                _escDone = false;

                Dictionary<string, string> dict = state as Dictionary<string, string>;

                downloader_Status(this, new StatusUpdateEventArgs("Starting..."));

                // Runs before anything is programmed. Quit is false here, so after the message the
                // form returns to Ready and the user can try again.
                if (AdProgrammer.IsRebootNeeded(dict["targetIp"]))
                {
                    // error.
                    downloader_Error(this, new ProgrammerErrorEventArgs("ERROR: Power Cycle Required" + Environment.NewLine + "Please power cycle the unit before attempting the download.", false));
                    return;
                }

                _escDownloader = new EscProgrammer(dict["targetIp"], dict["mac"], dict["binFile"]);
                // The using block disposes the programmer once Program returns. The handlers are
                // attached before Program so that its events reach the form.
                using (_escDownloader)
                {
                    _escDownloader.ProgressUpdate += new EventHandler<ProgressEventArgs>(downloader_ProgressUpdate);
                    _escDownloader.Status += new EventHandler<StatusUpdateEventArgs>(downloader_Status);
                    _escDownloader.Error += new EventHandler<ProgrammerErrorEventArgs>(downloader_Error);
                    _escDownloader.Completed += new EventHandler<CompleteEventArgs>(downloader_Completed_Esc);

                    _escDownloader.Program();
                }

                _escDownloader = null;

                // If the first stage finished without raising Completed, the second stage is
                // skipped. Any message is left to the Error handler.
                if (false == _escDone)
                {
                    return;
                }

                _adDownloader = new AdProgrammer();
                using (_adDownloader)
                {
                    _adDownloader.ProgressUpdate += new EventHandler<ProgressEventArgs>(downloader_ProgressUpdate);
                    _adDownloader.Status += new EventHandler<StatusUpdateEventArgs>(downloader_Status);
                    _adDownloader.Completed += new EventHandler<CompleteEventArgs>(downloader_Completed);
                    _adDownloader.Error += new EventHandler<ProgrammerErrorEventArgs>(downloader_Error);

                    // Holding Shift at the moment the second stage starts makes
                    // AdProgrammer.Program run in verbose mode.
                    bool verbose = (ModifierKeys & Keys.Shift) == Keys.Shift;

                    _adDownloader.Program(dict["targetIp"], dict["hexFile"], verbose);
                }
                _adDownloader = null;
            }
            catch (Exception ex)
            {
                // After Cancel the form is gone and there is no one left to tell.
                if (IsHandleCreated)
                {
                    // Quit is false, so downloader_Error resets the form instead of exiting.
                    downloader_Error(this, new ProgrammerErrorEventArgs("Error during update. " + ex.Message, false));
                }
            }
        }

        /// <summary>
        /// Called during EscProgrammer.Program; this is the only place _escDone becomes true.
        /// </summary>
        private void downloader_Completed_Esc(object sender, CompleteEventArgs e)
        {
            _escDone = true;
        }

        private void downloader_Error(object sender, ProgrammerErrorEventArgs e)
        {
            // Called from another thread, it posts itself to the UI thread and returns at once. On
            // the UI thread it shows the message box before any state changes.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<ProgrammerErrorEventArgs>(downloader_Error), new object[] { sender, e });
                return;
            }

            bringToForeGround();

            MetroFramework.MetroMessageBox.Show(this, "ERROR: " + e.Error + Environment.NewLine + "Verify IP and MAC address settings, make sure network is operational, and try again." + Environment.NewLine + "If possible, avoid doing the update over a WiFi network.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

            // With Quit set the application exits; otherwise the inputs and Cancel are enabled
            // again, the status reads "Ready" and the progress bar goes back to 0.
            if (e.Quit)
            {
                Application.Exit();
            }
            else
            {
                uxUpdateButton.Enabled = uxCancelButton.Enabled = uxTargetIpTextBox.Enabled = uxTargetMacTextBox.Enabled = true;

                downloader_Status(this, new StatusUpdateEventArgs("Ready"));
                downloader_ProgressUpdate(this, new ProgressEventArgs(0));
            }
        }

        /// <summary>
        /// Only AdProgrammer's Completed is wired here, so this runs once both stages are done.
        /// After the user clicks OK the application exits.
        /// </summary>
        private void downloader_Completed(object sender, CompleteEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<CompleteEventArgs>(downloader_Completed), new object[] { sender, e });
                return;
            }

            uxCancelButton.Text = "Done";
            uxCancelButton.Enabled = true;

            bringToForeGround();
            MetroFramework.MetroMessageBox.Show(this, "Program Update Complete!  Power cycle the unit and click 'OK'.", "Completed", MessageBoxButtons.OK, MessageBoxIcon.Question);
            Application.Exit();
        }

        private void downloader_Status(object sender, StatusUpdateEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<StatusUpdateEventArgs>(downloader_Status), new object[] { sender, e });
                return;
            }

            uxProgressLabel.Text = e.Status;
        }

        /// <summary>
        /// Marshals the same way as the other handlers, but also calls Application.DoEvents after
        /// posting.
        /// </summary>
        private void downloader_ProgressUpdate(object sender, ProgressEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<ProgressEventArgs>(downloader_ProgressUpdate), new object[] { sender, e });
                Application.DoEvents();
                return;
            }

            // The designer sets the bar's Maximum to 1000, so a Progress of 500 shows the bar half
            // full.
            uxProgressBar.Value = e.Progress;
        }

        private void uxAdFileOpenButton_Click(object sender, EventArgs e)
        {
            uxAdOpenFileDialog.ShowDialog();
        }

        /// <summary>
        /// Copies the chosen HEX path into the hidden text box that uxUpdateButton_Click reads.
        /// </summary>
        private void uxAdOpenFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            if (!e.Cancel)
            {
                uxAdFileTextBox.Text = uxAdOpenFileDialog.FileName;
            }
        }

        private void uxEscFileOpenButton_Click(object sender, EventArgs e)
        {
            uxEscOpenFileDialog.ShowDialog();
        }

        /// <summary>
        /// Copies the chosen BIN path into the hidden text box that uxUpdateButton_Click reads.
        /// </summary>
        private void uxEscOpenFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            if (!e.Cancel)
            {
                uxEscFileTextBox.Text = uxEscOpenFileDialog.FileName;
            }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Focus starts on the MAC box, since a MAC entered there can fill the IP box through
            // the KeyUp lookup.
            uxTargetMacTextBox.Select();
            bringToForeGround();
        }

        /// <summary>
        /// Aborts whichever stage is currently set, then exits the application, whether an update
        /// was running or not.
        /// </summary>
        private void uxCancelButton_Click(object sender, EventArgs e)
        {
            if (null != _escDownloader)
            {
                _escDownloader.Abort();
            }

            if (null != _adDownloader)
            {
                _adDownloader.Abort();
            }

            Application.Exit();
        }
        #endregion

        /// <summary>
        /// A control that fails validation can leave e.Cancel true when the form closes. Clearing
        /// it lets the window close even while the MAC or IP is invalid.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = false;
        }

        /// <summary>
        /// Restores the window from minimized, raises and activates it, then pumps messages so it
        /// is on top before a modal message box opens.
        /// </summary>
        private void bringToForeGround()
        {
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
            }

            BringToFront();
            Activate();
            Application.DoEvents();
        }

        /// <summary>
        /// Runs after every key release, so the lookup repeats as the MAC is typed.
        /// </summary>
        private void uxTargetMacTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            isValidMac(uxTargetMacTextBox.Text);

            // Colons are turned into dashes before the MAC text is passed to IPInfo.GetIPInfo.
            List<string> ipInfo = IPInfo.GetIPInfo( uxTargetMacTextBox.Text.Replace(':', '-'));

            foreach( string ip in ipInfo)
            {
                // Empty entries are skipped, and an address is used only if the IP box is still
                // empty and AdProgrammer.TestAddress accepts it. The first accepted address wins,
                // and later ones are ignored because the box is no longer empty.
                if( !string.IsNullOrEmpty( ip ) && string.IsNullOrEmpty( uxTargetIpTextBox.Text ) && AdProgrammer.TestAddress( ip ) )
                {
                    uxTargetIpTextBox.Text = ip;
                }
            }
        }

        #region Designer Generated Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.uxServerIpErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.uxTargetIpTextBox = new MetroFramework.Controls.MetroTextBox();
            this.uxTargetMacTextBox = new MetroFramework.Controls.MetroTextBox();
            this.uxTargetIpLabel = new MetroFramework.Controls.MetroLabel();
            this.uxTargetMacLabel = new MetroFramework.Controls.MetroLabel();
            this.uxUpdateButton = new MetroFramework.Controls.MetroButton();
            this.uxTargetIpErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.uxTargetMacErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.uxProgressBar = new MetroFramework.Controls.MetroProgressBar();
            this.uxAdOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.uxEscOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.uxAdFileTextBox = new MetroFramework.Controls.MetroTextBox();
            this.uxEscFileTextBox = new MetroFramework.Controls.MetroTextBox();
            this.uxAdFileNameLabel = new MetroFramework.Controls.MetroLabel();
            this.uxEscFileNameLabel = new MetroFramework.Controls.MetroLabel();
            this.uxAdFileOpenButton = new MetroFramework.Controls.MetroButton();
            this.uxEscFileOpenButton = new MetroFramework.Controls.MetroButton();
            this.uxAdBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.uxEscBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.uxEscProgressPollTimer = new System.Windows.Forms.Timer(this.components);
            this.uxProgressLabel = new MetroFramework.Controls.MetroLabel();
            this.uxCancelButton = new MetroFramework.Controls.MetroButton();
            ((System.ComponentModel.ISupportInitialize)(this.uxServerIpErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxTargetIpErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxTargetMacErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // uxServerIpErrorProvider
            // 
            this.uxServerIpErrorProvider.ContainerControl = this;
            // 
            // uxTargetIpTextBox
            // 
            this.uxTargetIpTextBox.FontSize = MetroFramework.MetroTextBoxSize.Tall;
            this.uxTargetIpTextBox.Lines = new string[0];
            this.uxTargetIpTextBox.Location = new System.Drawing.Point(146, 201);
            this.uxTargetIpTextBox.MaxLength = 32767;
            this.uxTargetIpTextBox.Name = "uxTargetIpTextBox";
            this.uxTargetIpTextBox.PasswordChar = '\0';
            this.uxTargetIpTextBox.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.uxTargetIpTextBox.SelectedText = "";
            this.uxTargetIpTextBox.Size = new System.Drawing.Size(258, 30);
            this.uxTargetIpTextBox.Style = MetroFramework.MetroColorStyle.Purple;
            this.uxTargetIpTextBox.TabIndex = 2;
            this.uxTargetIpTextBox.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.uxTargetIpTextBox.UseSelectable = true;
            this.uxTargetIpTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.uxTargetIpTextBox_Validating);
            // 
            // uxTargetMacTextBox
            // 
            this.uxTargetMacTextBox.FontSize = MetroFramework.MetroTextBoxSize.Tall;
            this.uxTargetMacTextBox.Lines = new string[0];
            this.uxTargetMacTextBox.Location = new System.Drawing.Point(146, 110);
            this.uxTargetMacTextBox.MaxLength = 32767;
            this.uxTargetMacTextBox.Name = "uxTargetMacTextBox";
            this.uxTargetMacTextBox.PasswordChar = '\0';
            this.uxTargetMacTextBox.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.uxTargetMacTextBox.SelectedText = "";
            this.uxTargetMacTextBox.Size = new System.Drawing.Size(258, 30);
            this.uxTargetMacTextBox.Style = MetroFramework.MetroColorStyle.Purple;
            this.uxTargetMacTextBox.TabIndex = 1;
            this.uxTargetMacTextBox.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.uxTargetMacTextBox.UseSelectable = true;
            this.uxTargetMacTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.uxTargetMacTextBox_KeyUp);
            this.uxTargetMacTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.uxTargetMacTextBox_Validating);
            // 
            // uxTargetIpLabel
            // 
            this.uxTargetIpLabel.AutoSize = true;
            this.uxTargetIpLabel.Enabled = false;
            this.uxTargetIpLabel.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.uxTargetIpLabel.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.uxTargetIpLabel.Location = new System.Drawing.Point(146, 173);
            this.uxTargetIpLabel.Name = "uxTargetIpLabel";
            this.uxTargetIpLabel.Size = new System.Drawing.Size(211, 25);
            this.uxTargetIpLabel.Style = MetroFramework.MetroColorStyle.Purple;
            this.uxTargetIpLabel.TabIndex = 3;
            this.uxTargetIpLabel.Text = "AD-8x IP Address (x.x.x.x)";
            this.uxTargetIpLabel.Theme = MetroFramework.MetroThemeStyle.Dark;
            // 
            // uxTargetMacLabel
            // 
            this.uxTargetMacLabel.AutoSize = true;
            this.uxTargetMacLabel.Enabled = false;
            this.uxTargetMacLabel.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.uxTargetMacLabel.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.uxTargetMacLabel.Location = new System.Drawing.Point(146, 82);
            this.uxTargetMacLabel.Name = "uxTargetMacLabel";
            this.uxTargetMacLabel.Size = new System.Drawing.Size(252, 25);
            this.uxTargetMacLabel.Style = MetroFramework.MetroColorStyle.Purple;
            this.uxTargetMacLabel.TabIndex = 5;
            this.uxTargetMacLabel.Text = "AD-8x MAC (xx-xx-xx-xx-xx-xx)";
            this.uxTargetMacLabel.Theme = MetroFramework.MetroThemeStyle.Dark;
            // 
            // uxUpdateButton
            // 
            this.uxUpdateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uxUpdateButton.Location = new System.Drawing.Point(497, 322);
            this.uxUpdateButton.Name = "uxUpdateButton";
            this.uxUpdateButton.Size = new System.Drawing.Size(96, 30);
            this.uxUpdateButton.Style = MetroFramework.MetroColorStyle.Purple;
            this.uxUpdateButton.TabIndex = 9;
            this.uxUpdateButton.Text = "Update";
            this.uxUpdateButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.uxUpdateButton.UseSelectable = true;
            this.uxUpdateButton.Click += new System.EventHandler(this.uxUpdateButton_Click);
            // 
            // uxTargetIpErrorProvider
            // 
            this.uxTargetIpErrorProvider.ContainerControl = this;
            // 
            // uxTargetMacErrorProvider
            // 
            this.uxTargetMacErrorProvider.ContainerControl = this;
            // 
            // uxProgressBar
            // 
            this.uxProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uxProgressBar.Location = new System.Drawing.Point(10, 284);
            this.uxProgressBar.Maximum = 1000;
            this.uxProgressBar.Name = "uxProgressBar";
            this.uxProgressBar.Size = new System.Drawing.Size(583, 23);
            this.uxProgressBar.Style = MetroFramework.MetroColorStyle.Purple;
            this.uxProgressBar.TabIndex = 7;
            this.uxProgressBar.Theme = MetroFramework.MetroThemeStyle.Dark;
            // 
            // uxAdOpenFileDialog
            // 
            this.uxAdOpenFileDialog.DefaultExt = "hex";
            this.uxAdOpenFileDialog.Filter = "HEX Files|*.hex";
            this.uxAdOpenFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.uxAdOpenFileDialog_FileOk);
            // 
            // uxEscOpenFileDialog
            // 
            this.uxEscOpenFileDialog.DefaultExt = "bin";
            this.uxEscOpenFileDialog.Filter = "BIN Files|*.bin";
            this.uxEscOpenFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.uxEscOpenFileDialog_FileOk);
            // 
            // uxAdFileTextBox
            // 
            this.uxAdFileTextBox.FontSize = MetroFramework.MetroTextBoxSize.Tall;
            this.uxAdFileTextBox.Lines = new string[0];
            this.uxAdFileTextBox.Location = new System.Drawing.Point(307, 74);
            this.uxAdFileTextBox.MaxLength = 32767;
            this.uxAdFileTextBox.Name = "uxAdFileTextBox";
            this.uxAdFileTextBox.PasswordChar = '\0';
            this.uxAdFileTextBox.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.uxAdFileTextBox.SelectedText = "";
            this.uxAdFileTextBox.Size = new System.Drawing.Size(252, 30);
            this.uxAdFileTextBox.Style = MetroFramework.MetroColorStyle.Purple;
            this.uxAdFileTextBox.TabIndex = 3;
            this.uxAdFileTextBox.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.uxAdFileTextBox.UseSelectable = true;
            this.uxAdFileTextBox.Visible = false;
            // 
            // uxEscFileTextBox
            // 
            this.uxEscFileTextBox.FontSize = MetroFramework.MetroTextBoxSize.Tall;
            this.uxEscFileTextBox.Lines = new string[0];
            this.uxEscFileTextBox.Location = new System.Drawing.Point(307, 110);
            this.uxEscFileTextBox.MaxLength = 32767;
            this.uxEscFileTextBox.Name = "uxEscFileTextBox";
            this.uxEscFileTextBox.PasswordChar = '\0';
            this.uxEscFileTextBox.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.uxEscFileTextBox.SelectedText = "";
            this.uxEscFileTextBox.Size = new System.Drawing.Size(252, 30);
            this.uxEscFileTextBox.Style = MetroFramework.MetroColorStyle.Purple;
            this.uxEscFileTextBox.TabIndex = 5;
            this.uxEscFileTextBox.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.uxEscFileTextBox.UseSelectable = true;
            this.uxEscFileTextBox.Visible = false;
            // 
            // uxAdFileNameLabel
            // 
            this.uxAdFileNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uxAdFileNameLabel.AutoSize = true;
            this.uxAdFileNameLabel.Enabled = false;
            this.uxAdFileNameLabel.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.uxAdFileNameLabel.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.uxAdFileNameLabel.Location = new System.Drawing.Point(25, 173);
            this.uxAdFileNameLabel.Name = "uxAdFileNameLabel";
            this.uxAdFileNameLabel.Size = new System.Drawing.Size(62, 25);
            this.uxAdFileNameLabel.Style = MetroFramework.MetroColorStyle.Purple;
            this.uxAdFileNameLabel.TabIndex = 10;
            this.uxAdFileNameLabel.Text = "AD-8x";
            this.uxAdFileNameLabel.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.uxAdFileNameLabel.Visible = false;
            // 
            // uxEscFileNameLabel
            // 
            this.uxEscFileNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uxEscFileNameLabel.AutoSize = true;
            this.uxEscFileNameLabel.Enabled = false;
            this.uxEscFileNameLabel.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.uxEscFileNameLabel.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.uxEscFileNameLabel.Location = new System.Drawing.Point(342, 173);
            this.uxEscFileNameLabel.Name = "uxEscFileNameLabel";
            this.uxEscFileNameLabel.Size = new System.Drawing.Size(148, 25);
            this.uxEscFileNameLabel.Style = MetroFramework.MetroColorStyle.Purple;
            this.uxEscFileNameLabel.TabIndex = 11;
            this.uxEscFileNameLabel.Text = "BIN File (ESC-AD)";
            this.uxEscFileNameLabel.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.uxEscFileNameLabel.Visible = false;
            // 
            // uxAdFileOpenButton
            // 
            this.uxAdFileOpenButton.Location = new System.Drawing.Point(565, 74);
            this.uxAdFileOpenButton.Name = "uxAdFileOpenButton";
            this.uxAdFileOpenButton.Size = new System.Drawing.Size(38, 30);
            this.uxAdFileOpenButton.Style = MetroFramework.MetroColorStyle.Purple;
            this.uxAdFileOpenButton.TabIndex = 4;
            this.uxAdFileOpenButton.Text = "...";
            this.uxAdFileOpenButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.uxAdFileOpenButton.UseSelectable = true;
            this.uxAdFileOpenButton.Visible = false;
            this.uxAdFileOpenButton.Click += new System.EventHandler(this.uxAdFileOpenButton_Click);
            // 
            // uxEscFileOpenButton
            // 
            this.uxEscFileOpenButton.Location = new System.Drawing.Point(565, 110);
            this.uxEscFileOpenButton.Name = "uxEscFileOpenButton";
            this.uxEscFileOpenButton.Size = new System.Drawing.Size(38, 30);
            this.uxEscFileOpenButton.Style = MetroFramework.MetroColorStyle.Purple;
            this.uxEscFileOpenButton.TabIndex = 6;
            this.uxEscFileOpenButton.Text = "...";
            this.uxEscFileOpenButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.uxEscFileOpenButton.UseSelectable = true;
            this.uxEscFileOpenButton.Visible = false;
            this.uxEscFileOpenButton.Click += new System.EventHandler(this.uxEscFileOpenButton_Click);
            // 
            // uxAdBackgroundWorker
            // 
            this.uxAdBackgroundWorker.WorkerReportsProgress = true;
            this.uxAdBackgroundWorker.WorkerSupportsCancellation = true;
            // 
            // uxEscBackgroundWorker
            // 
            this.uxEscBackgroundWorker.WorkerReportsProgress = true;
            this.uxEscBackgroundWorker.WorkerSupportsCancellation = true;
            // 
            // uxProgressLabel
            // 
            this.uxProgressLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uxProgressLabel.AutoSize = true;
            this.uxProgressLabel.Enabled = false;
            this.uxProgressLabel.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.uxProgressLabel.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.uxProgressLabel.Location = new System.Drawing.Point(10, 256);
            this.uxProgressLabel.Name = "uxProgressLabel";
            this.uxProgressLabel.Size = new System.Drawing.Size(61, 25);
            this.uxProgressLabel.Style = MetroFramework.MetroColorStyle.Purple;
            this.uxProgressLabel.TabIndex = 14;
            this.uxProgressLabel.Text = "Ready";
            this.uxProgressLabel.Theme = MetroFramework.MetroThemeStyle.Dark;
            // 
            // uxCancelButton
            // 
            this.uxCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uxCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancelButton.Location = new System.Drawing.Point(385, 322);
            this.uxCancelButton.Name = "uxCancelButton";
            this.uxCancelButton.Size = new System.Drawing.Size(100, 30);
            this.uxCancelButton.Style = MetroFramework.MetroColorStyle.Purple;
            this.uxCancelButton.TabIndex = 8;
            this.uxCancelButton.Text = "Cancel";
            this.uxCancelButton.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.uxCancelButton.UseSelectable = true;
            this.uxCancelButton.Click += new System.EventHandler(this.uxCancelButton_Click);
            // 
            // MainForm
            // 
            this.AcceptButton = this.uxUpdateButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.CancelButton = this.uxCancelButton;
            this.ClientSize = new System.Drawing.Size(603, 358);
            this.ControlBox = false;
            this.Controls.Add(this.uxCancelButton);
            this.Controls.Add(this.uxProgressLabel);
            this.Controls.Add(this.uxEscFileOpenButton);
            this.Controls.Add(this.uxAdFileOpenButton);
            this.Controls.Add(this.uxEscFileNameLabel);
            this.Controls.Add(this.uxAdFileNameLabel);
            this.Controls.Add(this.uxAdFileTextBox);
            this.Controls.Add(this.uxEscFileTextBox);
            this.Controls.Add(this.uxProgressBar);
            this.Controls.Add(this.uxUpdateButton);
            this.Controls.Add(this.uxTargetMacTextBox);
            this.Controls.Add(this.uxTargetIpLabel);
            this.Controls.Add(this.uxTargetIpTextBox);
            this.Controls.Add(this.uxTargetMacLabel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.Resizable = false;
            this.Style = MetroFramework.MetroColorStyle.Purple;
            this.Text = "RENLAREX AD-8x Updater v3.04/1.02.17";
            this.Theme = MetroFramework.MetroThemeStyle.Dark;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.uxServerIpErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxTargetIpErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxTargetMacErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ErrorProvider uxServerIpErrorProvider;
        private MetroFramework.Controls.MetroLabel uxTargetMacLabel;
        private MetroFramework.Controls.MetroTextBox uxTargetMacTextBox;
        private MetroFramework.Controls.MetroLabel uxTargetIpLabel;
        private MetroFramework.Controls.MetroTextBox uxTargetIpTextBox;
        private MetroFramework.Controls.MetroButton uxUpdateButton;
        private MetroFramework.Controls.MetroProgressBar uxProgressBar;
        private System.Windows.Forms.ErrorProvider uxTargetIpErrorProvider;
        private System.Windows.Forms.ErrorProvider uxTargetMacErrorProvider;
        private MetroFramework.Controls.MetroButton uxEscFileOpenButton;
        private MetroFramework.Controls.MetroButton uxAdFileOpenButton;
        private MetroFramework.Controls.MetroLabel uxEscFileNameLabel;
        private MetroFramework.Controls.MetroLabel uxAdFileNameLabel;
        private MetroFramework.Controls.MetroTextBox uxEscFileTextBox;
        private MetroFramework.Controls.MetroTextBox uxAdFileTextBox;
        private System.Windows.Forms.OpenFileDialog uxAdOpenFileDialog;
        private System.Windows.Forms.OpenFileDialog uxEscOpenFileDialog;
        private System.ComponentModel.BackgroundWorker uxAdBackgroundWorker;
        private System.ComponentModel.BackgroundWorker uxEscBackgroundWorker;
        private System.Windows.Forms.Timer uxEscProgressPollTimer;
        private MetroFramework.Controls.MetroButton uxCancelButton;
        private MetroFramework.Controls.MetroLabel uxProgressLabel;
        #endregion
    }
}
