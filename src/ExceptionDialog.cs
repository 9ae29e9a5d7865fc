/*
 * Builds a crash-report window entirely in code and offers three actions on it. The constructor
 * stacks seven resource-text labels top to bottom in a panel, adds a row of three buttons, sizes
 * the window around them, and then stretches every label to the width of that row. The log file
 * path supplies the folder that is named in the text and opened by one button. OK closes the
 * window, and Email hands the log and image paths to a Mapi mail call. All visible text comes from
 * the supplied ResourceManager.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.IO;

using Obbera.Base;
using Obbera.UI;
using Obbera.UI.Controls;
using Mapi = Obbera.Base.Mapi;

namespace Obbera.EasySoft
{
    /// <summary>
    /// Exception dialog for providing a error report.
    /// </summary>
    internal class ExceptionDialog : Form
    {
        #region Variables
        /// <summary>
        /// Full path of the log file; the constructor derives the log folder from it and the Email
        /// button passes it to the mail call.
        /// </summary>
        private string m_strLogFile;
        private string m_strImageFile;
        /// <summary>
        /// Directory part of the log file path; it is substituted into the log text and opened in
        /// Explorer.
        /// </summary>
        private string m_strLogFolder;
        private ResourceManager m_rm;
        private Panel m_panel;

        #endregion

        #region Constructor/Disposer

        /// <summary>
        /// Constructor
        /// </summary>
        public ExceptionDialog(ResourceManager rm, string strLogFile, string strImageFile)
        {
            m_strLogFile = strLogFile;
            m_strImageFile = strImageFile;
            // strLogFile must be a non-empty path, because FileInfo rejects null and empty
            // strings.
            FileInfo f = new FileInfo(m_strLogFile);
            m_strLogFolder = f.DirectoryName;
            m_rm = rm;
            // Paired with ResumeLayout at the end so that the many position and size changes below
            // do not trigger a layout pass each time.
            SuspendLayout();

            // Docking the toolbars manager to this form applies its Office 2007-compatible rounded
            // form frame.
            Infragistics.Win.UltraWinToolbars.UltraToolbarsManager manager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager();
            manager.Office2007UICompatibility = true;
            manager.FormDisplayStyle = Infragistics.Win.UltraWinToolbars.FormDisplayStyle.RoundedSizable;
            manager.DockWithinContainer = this;

            FormBorderStyle = FormBorderStyle.FixedDialog;
            TopMost = true;
            Icon = (System.Drawing.Icon)rm.GetObject("ObberaIcon");
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Location = new System.Drawing.Point(0, 0);
            Text = rm.GetString("Header.Exception.Text");
            StartPosition = FormStartPosition.CenterParent;
            Width = 360;
            BackColor = UIDefaults.BackColor;

            System.Drawing.Font boldFont = new System.Drawing.Font(
                SystemInformation.MenuFont,
                System.Drawing.FontStyle.Bold);

            // Every control goes into this fill-docked panel, which is transparent so that the
            // form's BackColor shows through.
            m_panel = new Panel();
            m_panel.Dock = DockStyle.Fill;
            m_panel.BackColor = System.Drawing.Color.Transparent;

            Controls.Add(m_panel);

            Label lblError = new Label();
            lblError.AutoSize = true;
            lblError.Font = boldFont;
            lblError.Left = 10;
            lblError.Top = 10;
            lblError.Width = 340;
            lblError.Text = m_rm.GetString("Exception.Text1");
            m_panel.Controls.Add(lblError);

            // lblError is AutoSize, so its Height is one bold line, and this label is given room
            // for two such lines.
            Label lblCrash = new Label();
            lblCrash.Left = 10;
            // Each label's Top is the previous control's Bottom plus 2, so the labels must be
            // created in this order.
            lblCrash.Top = lblError.Bottom + 2;
            lblCrash.Width = 340;
            lblCrash.Height = 2 * lblError.Height;
            lblCrash.Text = m_rm.GetString("Exception.Text2");
            m_panel.Controls.Add(lblCrash);

            Label lblSend = new Label();
            lblSend.AutoSize = true;
            lblSend.Font = boldFont;
            lblSend.Left = 10;
            lblSend.Top = lblCrash.Bottom + 2;
            lblSend.Width = 340;
            lblSend.Text = m_rm.GetString("Exception.Text3");
            m_panel.Controls.Add(lblSend);

            Label lblEmailText = new Label();
            lblEmailText.Left = 10;
            lblEmailText.Top = lblSend.Bottom + 2;
            lblEmailText.Width = 340;
            lblEmailText.Height = 2 * lblError.Height;
            lblEmailText.Text = m_rm.GetString("Exception.Text4");
            m_panel.Controls.Add(lblEmailText);

            Label lblAddress = new Label();
            lblAddress.AutoSize = true;
            lblAddress.Font = boldFont;
            lblAddress.Left = 10;
            lblAddress.Top = lblEmailText.Bottom + 2;
            lblAddress.Width = 340;
            lblAddress.Text = m_rm.GetString("Exception.Text5");
            m_panel.Controls.Add(lblAddress);

            Label lblAdress2 = new Label();
            lblAdress2.Left = 10;
            lblAdress2.Top = lblAddress.Bottom + 2;
            lblAdress2.Width = 340;
            lblAdress2.Height = 2 * lblError.Height;
            lblAdress2.Text = m_rm.GetString("Exception.Text6");
            m_panel.Controls.Add(lblAdress2);

            Label lblLogText = new Label();
            lblLogText.Left = 10;
            lblLogText.Top = lblAdress2.Bottom + 2;
            lblLogText.Width = 340;
            lblLogText.Height = 4 * lblError.Height;
            // The resource text must exist, since Replace is called on it; every '#' becomes the
            // log folder, so "See #" with folder C:\Logs reads "See C:\Logs".
            lblLogText.Text = m_rm.GetString("Exception.Text7").Replace("#", m_strLogFolder);
            m_panel.Controls.Add(lblLogText);

            // The three buttons share one row, each placed 15 px to the right of the previous one.
            TButtonX btnOk = new TButtonX(rm, "OK");
            btnOk.Left = 10;
            btnOk.Top = lblLogText.Bottom + 8;
            btnOk.Click += OnOKButtonClick;
            m_panel.Controls.Add(btnOk);

            TButtonX btnEmail = new TButtonX(rm, "Email");
            btnEmail.Top = btnOk.Top;
            btnEmail.Left = btnOk.Right + 15;
            btnEmail.Click += OnEmailButtonClick;
            m_panel.Controls.Add(btnEmail);

            TButtonX btnOpenLog = new TButtonX(rm, "LogFolder");
            btnOpenLog.Top = btnOk.Top;
            btnOpenLog.Left = btnEmail.Right + 15;
            // Opens the log folder in Windows Explorer.
            btnOpenLog.Click += delegate(object sender, EventArgs e)
                        {
                        //Launch logfolder
                        System.Diagnostics.Process.Start("explorer.exe", m_strLogFolder);
                    };
            m_panel.Controls.Add(btnOpenLog);

            // Set size of window
            Height = btnOk.Bottom + (int)(80  * UIDefaults.ScaleFactor);
            // The form starts 360 wide and grows only when the button row plus a scaled 24 px
            // margin would not fit.
            if(btnOpenLog.Right + 24 * UIDefaults.ScaleFactor > Width)
                Width = btnOpenLog.Right + (int)(24  * UIDefaults.ScaleFactor);

            // Each label is widened to the right edge of the last button so that the text spans
            // the full button row.
            lblError.Width = btnOpenLog.Right - lblError.Left;
            lblCrash.Width = btnOpenLog.Right - lblCrash.Left;
            lblSend.Width = btnOpenLog.Right - lblSend.Left;
            lblEmailText.Width = btnOpenLog.Right - lblEmailText.Left;
            lblAddress.Width = btnOpenLog.Right - lblAddress.Left;
            lblAdress2.Width = btnOpenLog.Right - lblAdress2.Left;
            lblLogText.Width = btnOpenLog.Right - lblLogText.Left;

            // Setting OK as both accept and cancel button lets both Enter and Esc close the
            // window.
            AcceptButton = btnOk;
            CancelButton = btnOk;
            ResumeLayout();
        }

        #endregion

        #region Private Methods

        private void OnOKButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        private void OnEmailButtonClick(object sender, EventArgs e)
        {
            // The form's Handle is passed as the parent window, and the recipient, subject and
            // body text are read from resources under the Email keys.
            Mapi.Mapi.SendSimpleMail(Handle, m_rm.GetString("Email.LogReceiver"), m_rm.GetString("Email.LogSubject"), m_rm.GetString("Email.Description"), m_strLogFile, m_strImageFile);
        }
        #endregion
    }
}
