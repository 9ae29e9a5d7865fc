/*
 * Shows log events in a four-column list window and lets the user save them as a PDF report, print
 * them or send them as a plain-text e-mail. NewLogEvent is the public entry point: it appends each
 * event to a text file in the temp folder and then passes it through the NewLog delegate to
 * NewLogMethod, which adds the row on the UI thread. The list view is the shared state that
 * MakeReport, PrintPage and OnEmail all read by column index, and that the 30-minute timer empties
 * after writing each numbered PDF. Window bounds are read from Config in the constructor and
 * written back in OnClosing, which also sets the flag that IsClosed reports.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.IO;
using System.Text;
using Infragistics.Documents.Reports.Report;
using Obbera.Base;
using Obbera.Base.Log;
using Obbera.Base.Mapi;
using Obbera.DB;
using Obbera.UI.Errors;

namespace Obbera.EasySoft
{
	/// <summary>
	/// Summary description for LogWindow.
	/// </summary>
	internal class LogWindow : Form
	{
		/// <summary>
		/// Used only to build the default file name offered by Save As.
		/// </summary>
		private ProgramType m_programType;
		private ResourceManager	m_rm;
		private ListView listView;
		/// <summary>
		/// printFont and iLinePrint are reset by OnPrint before each job; iLinePrint keeps its
		/// value across PrintPage calls as the index of the next list row to print.
		/// </summary>
		private Font printFont;
		private int iLinePrint;
		/// <summary>
		/// Set once in OnClosing and never cleared, so after closing no new rows reach the list
		/// view.
		/// </summary>
		private bool bClosed;
		private Database m_database;
		/// <summary>
		/// Created once here and reused by every Invoke in NewLogEvent.
		/// </summary>
		private NewLog m_NewLog;
		/// <summary>
		/// Number in the next timer PDF name, so the first file ends in 1.pdf, the second in 2.pdf,
		/// and so on.
		/// </summary>
		private int m_iLog;
		private Timer m_logTimer;

		public LogWindow(ResourceManager rm, Database db, ProgramType programType)
		{
			m_NewLog = new NewLog(NewLogMethod);
			m_iLog = 1;

			m_programType = programType;
			m_rm = rm;
			m_database = db;
			bClosed = false;

			SuspendLayout();

			//
			// Fenster
			//
			Text = rm.GetString("LogWindow.Header");
			Icon = (Icon)rm.GetObject ("ObberaIcon");
			MaximizeBox = false;
			MinimizeBox = false;
			Font = Obbera.UI.UIDefaults.DialogFont;

			Config config = new Config(m_database);
			StartPosition = FormStartPosition.Manual;
			// Bounds are set before the Resize handler is attached, so SetListViewSize is called
			// explicitly further down for this first size.
			Bounds = config.LogWindowBounds;

			//
			// Hilfsobjekte
			//
			Bitmap iconSaveAs = (Bitmap)m_rm.GetObject("Menu.SaveAs.Bitmap");
			// MakeTransparent with the colour of the top-left pixel hides every pixel of that
			// colour. The same four bitmap objects are shared by the menu items and the toolbar
			// buttons.
			iconSaveAs.MakeTransparent (iconSaveAs.GetPixel(0,0));
			Bitmap iconExit = (Bitmap)m_rm.GetObject("Menu.Exit.Bitmap");
			iconExit.MakeTransparent (iconExit.GetPixel(0,0));
			Bitmap iconPrint = (Bitmap)m_rm.GetObject("Menu.Print.Bitmap");
			iconPrint.MakeTransparent (iconPrint.GetPixel(0,0));
			Bitmap iconEmail = (Bitmap)m_rm.GetObject("Menu.Email.Bitmap");
			iconEmail.MakeTransparent (iconEmail.GetPixel(0,0));

			//
			// Menu
			//
			MenuStrip menu = new MenuStrip();
			// With no docking, the strip is placed by the container's top panel it is added to
			// below.
			menu.Dock = DockStyle.None;

			ToolStripMenuItem fileMenu = new ToolStripMenuItem();
			fileMenu.DoubleClickEnabled = true;
			fileMenu.ImageAlign = ContentAlignment.MiddleLeft;
			fileMenu.AutoSize = true;
			fileMenu.Text = m_rm.GetString ("Menu.File.Text");
			menu.Items.Add (fileMenu);

			ToolStripMenuItem mnuSaveAs = new ToolStripMenuItem();
			mnuSaveAs.DoubleClickEnabled = true;
			mnuSaveAs.ImageAlign = ContentAlignment.MiddleLeft;
			mnuSaveAs.AutoSize = true;
			mnuSaveAs.Image = iconSaveAs;
			mnuSaveAs.Click += new System.EventHandler(this.OnSaveAs);
			mnuSaveAs.Text = Localize.GetText(m_rm,"Menu.SaveAs.Text");
			mnuSaveAs.ShortcutKeys = Keys.S | Keys.Control;
			fileMenu.DropDownItems.Add (mnuSaveAs);

			ToolStripMenuItem mnuPrint = new ToolStripMenuItem();
			mnuPrint.DoubleClickEnabled = true;
			mnuPrint.ImageAlign = ContentAlignment.MiddleLeft;
			mnuPrint.AutoSize = true;
			mnuPrint.Image = iconPrint;
			mnuPrint.Click += new System.EventHandler(this.OnPrint);
			mnuPrint.Text = Localize.GetText(m_rm,"Menu.Print.Text");
			mnuPrint.ShortcutKeys = Keys.P | Keys.Control;
			fileMenu.DropDownItems.Add (mnuPrint);

			ToolStripMenuItem mnuEmail = new ToolStripMenuItem();
			mnuEmail.DoubleClickEnabled = true;
			mnuEmail.ImageAlign = ContentAlignment.MiddleLeft;
			mnuEmail.AutoSize = true;
			mnuEmail.Image = iconEmail;
			mnuEmail.Click += new System.EventHandler(this.OnEmail);
			mnuEmail.Text = Localize.GetText(m_rm,"Menu.Email.Text");
			mnuEmail.ShortcutKeys = Keys.E | Keys.Control;
			fileMenu.DropDownItems.Add (mnuEmail);

			ToolStripMenuItem mnuExit = new ToolStripMenuItem();
			mnuExit.DoubleClickEnabled = true;
			mnuExit.ImageAlign = ContentAlignment.MiddleLeft;
			mnuExit.AutoSize = true;
			mnuExit.Image = iconExit;
			mnuExit.Click += new System.EventHandler(this.OnExit);
			mnuExit.Text = Localize.GetText(m_rm,"Menu.Exit.Text");
			mnuExit.ShortcutKeys = Keys.F4 | Keys.Alt;
			// A "-" entry is added as a separator, so Exit stands apart from the other file
			// commands.
			fileMenu.DropDownItems.Add ("-");
			fileMenu.DropDownItems.Add (mnuExit);

			//
			// Toolbar
			//
			ToolStrip toolBar = new ToolStrip();
			toolBar.Dock = DockStyle.None;

			ToolStripButton tbarSaveAs = new ToolStripButton();
			tbarSaveAs.DoubleClickEnabled = true;
			tbarSaveAs.ImageAlign = ContentAlignment.MiddleLeft;
			tbarSaveAs.AutoSize = true;
			tbarSaveAs.Image = iconSaveAs;
			tbarSaveAs.Click += new System.EventHandler(this.OnSaveAs);
			toolBar.Items.Add (tbarSaveAs);

			ToolStripButton tbarPrint = new ToolStripButton();
			tbarPrint.DoubleClickEnabled = true;
			tbarPrint.ImageAlign = ContentAlignment.MiddleLeft;
			tbarPrint.AutoSize = true;
			tbarPrint.Image = iconPrint;
			tbarPrint.Click += new System.EventHandler(this.OnPrint);
			toolBar.Items.Add (tbarPrint);

			ToolStripButton tbarEmail = new ToolStripButton();
			tbarEmail.DoubleClickEnabled = true;
			tbarEmail.ImageAlign = ContentAlignment.MiddleLeft;
			tbarEmail.AutoSize = true;
			tbarEmail.Image = iconEmail;
			tbarEmail.Click += new System.EventHandler(this.OnEmail);
			toolBar.Items.Add (tbarEmail);

			ToolStripButton tbarExit = new ToolStripButton();
			tbarExit.DoubleClickEnabled = true;
			tbarExit.ImageAlign = ContentAlignment.MiddleLeft;
			tbarExit.AutoSize = true;
			tbarExit.Image = iconExit;
			tbarExit.ToolTipText = Localize.GetText(m_rm,"Menu.Exit.Tooltip");
			tbarExit.Click += new System.EventHandler(this.OnExit);
			toolBar.Items.Add (tbarExit);

			//
			// Container
			//
			ToolStripContainer mainPanel = new ToolStripContainer();
			mainPanel.ContentPanel.AutoScroll = true;
			mainPanel.Dock = DockStyle.Fill;
			mainPanel.Location = new Point(0, 0);

			mainPanel.TopToolStripPanel.Controls.Add (toolBar);
			mainPanel.TopToolStripPanel.Controls.Add (menu);

			Controls.Add (mainPanel);

			//
			// ListView
			//
			listView = new ListView();
			listView.View = View.Details;
			listView.FullRowSelect = true;
			listView.GridLines = false;
			listView.HideSelection = false;
			listView.Activation = ItemActivation.Standard;
			listView.LabelEdit = false;
			listView.MultiSelect = false;
			listView.Font = Obbera.UI.UIDefaults.DialogFont;
			listView.Dock = DockStyle.Fill;
			listView.TabIndex = 1;

			// Columns start at width 0 and get real widths from SetListViewSize. The order time,
			// type, number, text matches the SubItems indices 0 to 3 that printing, e-mail and the
			// report read.
			listView.Columns.Add (rm.GetString("Column.Time"), 0, HorizontalAlignment.Left);
			listView.Columns.Add (rm.GetString("Column.Type"), 0, HorizontalAlignment.Left);
			listView.Columns.Add (rm.GetString("Column.Number"), 0, HorizontalAlignment.Left);
			listView.Columns.Add (rm.GetString("Column.Text"), 0, HorizontalAlignment.Left);

			// Control hinzufügen
			mainPanel.ContentPanel.Controls.Add (listView);

			//
			// Events.
			//
			Resize += new EventHandler(OnResize);
			Closing += new CancelEventHandler(OnClosing);

			// Gives the columns their widths for the bounds restored from Config, since no Resize
			// has fired yet.
			SetListViewSize();

			ResumeLayout();

			// This is the Windows Forms timer, so Tick runs on the UI thread and can use listView
			// directly; Enabled = true starts it at once.
			m_logTimer = new Timer(){Enabled = true, Interval = 1800000};
			m_logTimer.Tick += new EventHandler((sender, e) => {
				// Runs every 30 minutes (1,800,000 ms). Each tick writes the current list to a
				// numbered PDF in the temp folder and then empties it, so a file holds only the
				// events since the previous tick. The counter starts at 1 and goes up by one per
				// tick, so earlier files are not overwritten while the window stays open. Closing the
				// window disposes the timer.
				String strFilename = Path.GetTempPath() + @"\EasysoftLog" + m_iLog.ToString() + ".pdf";
				MakeReport().Publish(strFilename, Infragistics.Documents.Reports.Report.FileFormat.PDF);
				m_iLog++;
				listView.Items.Clear();
			});
		}
		/// <summary>
		/// Called by log producers, possibly from other threads. The file line is the timestamp
		/// (day.month.year, hour without leading zero, milliseconds), a tab and the text.
		/// </summary>
		public void NewLogEvent(LogEventArgs logArgs)
		{
			try
			{
			// FileMode.Append creates the file if it is missing. The folder comes from the temp
			// environment variable, and any failure in this block is swallowed so the window still
			// gets the event.
			FileStream fs = new FileStream( Path.Combine( Environment.GetEnvironmentVariable("temp"), "ObberaEELog.txt"), FileMode.Append );
			StreamWriter sw = new StreamWriter( fs );
			sw.WriteLine( logArgs.DateTime.ToString("dd.MM.yyyy H:mm:ss.fff") + "\t" + logArgs.Text );
			sw.Close();
			}
			catch
			{
			}
			
			// Events may come from any thread, so the row is added on the list view's UI thread
			// through Invoke. After closing, the list view is no longer updated; a row whose Invoke
			// meets the window closing on its UI thread is dropped.
			if(!bClosed)
			{
				try
				{
					// Invoke blocks the calling thread until NewLogMethod has run on the UI
					// thread.
					listView.Invoke(m_NewLog, new object[]{logArgs});
				}
				catch (InvalidOperationException)
				{
				}
			}
		}
		/// <summary>
		/// Runs only on the UI thread, through the delegate. The time column uses the general "G"
		/// format of the current culture.
		/// </summary>
		private void NewLogMethod(LogEventArgs logArgs)
		{
			ListViewItem lvi = new ListViewItem();
			lvi.Text = logArgs.DateTime.ToString ("G");

			// Every type adds its type column, so each row has the four columns that the print,
			// e-mail and report code reads.
			switch (logArgs.Type)
			{
				case LogType.Error:
					lvi.SubItems.Add ("Error");
					break;
				case LogType.Warning:
					lvi.SubItems.Add ("Warning");
					break;
				case LogType.Information:
					lvi.SubItems.Add ("Information");
					break;
				case LogType.Database:
					lvi.SubItems.Add ("Database");
					break;
				case LogType.Debug:
					lvi.SubItems.Add ("Debug");
					break;
				case LogType.MODUL:
					lvi.SubItems.Add ("MODUL");
					break;
			}

			// The number column joins the sender and the number, so a sender whose ToString gives
			// "Db" with number 7 shows as "Db(7)".
			lvi.SubItems.Add (logArgs.Sender.ToString () + "(" + logArgs.Number.ToString () + ")");
			lvi.SubItems.Add (logArgs.Text);
			listView.Items.Add (lvi);
			// Scrolls so the newest row is always in view.
			listView.EnsureVisible (listView.Items.Count - 1);

			string strFilename;
			// An event with number 12345 also writes the whole current list to
			// EasysoftLogFinal.pdf in the temp folder; each such event rewrites that same file
			// name.
			if (logArgs.Number == 12345)
			{
				strFilename = Path.GetTempPath() + @"\EasysoftLogFinal.pdf";
				MakeReport().Publish(strFilename, Infragistics.Documents.Reports.Report.FileFormat.PDF);
			}
		}

		/// <summary>
		/// The first three columns take 120 + 80 + 200 = 400 pixels, and the text column gets the
		/// form width minus 412. A form 1000 pixels wide gives a text column of 588.
		/// </summary>
		private void SetListViewSize()
		{
			int width = Size.Width;
			listView.Columns[0].Width = 120;
			listView.Columns[1].Width = 80;
			listView.Columns[2].Width = 200;
			listView.Columns[3].Width = width-412;
		}
		private void OnResize(object sender, EventArgs e)
		{
			SetListViewSize();
		}
		/// <summary>
		/// The default name is the program type plus ".pdf". Only IOException is caught and shown
		/// as a message; other exceptions from building or publishing the report are not handled
		/// here.
		/// </summary>
		private void OnSaveAs(object sender, EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.AddExtension = true;
			dialog.CheckPathExists = true;
			dialog.ValidateNames = true;
			dialog.FileName = m_programType.ToString() + ".pdf";
			dialog.Filter = m_rm.GetString ("LogFilter") + " (*.pdf) | *.pdf";

			if (dialog.ShowDialog () != DialogResult.OK) return;

			try
			{
				MakeReport ().Publish (dialog.FileName, Infragistics.Documents.Reports.Report.FileFormat.PDF);
			}
			catch (IOException ex)
			{				
				System.Windows.Forms.MessageBox.Show("PDF-Datei konnte nicht erzeugt werden: "+ex.Message);
			}
		}
		/// <summary>
		/// Font and row index are reset before every job, so printing twice starts again at the
		/// first row. The framework calls PrintPage once per page while HasMorePages stays true.
		/// </summary>
		private void OnPrint(object sender, EventArgs e)
		{
			printFont = new Font("Arial", 10);
			iLinePrint = 0;
			PrintDocument pd = new PrintDocument();
			pd.PrintPage += new PrintPageEventHandler(PrintPage);
			PrintDialog printDialog = new PrintDialog();
			printDialog.Document = pd;

			if (printDialog.ShowDialog() != DialogResult.OK) return;

			try
			{
				pd.Print ();
			}
			catch (System.Exception ex)
			{
				Obbera.UI.Errors.Error.showErrorText (m_rm, 1007, ex.Message);
			}
		}
		private void PrintPage(object sender, PrintPageEventArgs ev)
		{
			float yPos = 0;
			float topOfPage = 0;
			int count = 0;

			// The average character width is measured over ten capitals and used as the unit for
			// the column positions.
			float charWidth = ev.Graphics.MeasureString("ABCDEFGHIJ", printFont).Width/10;
			// Text starts five characters in and two lines down; the columns then begin 20, 32 and
			// 55 characters to the right of that start.
			float startPos = 5*charWidth;
			float topDif = 2*printFont.GetHeight(ev.Graphics);

			yPos = ev.MarginBounds.Height / printFont.GetHeight (ev.Graphics);

			// With an empty list the loop does not run, so not even the header is drawn.
			while (count < yPos && iLinePrint < listView.Items.Count)
			{
				topOfPage = topDif + count * printFont.GetHeight(ev.Graphics);

				switch (count)
				{
					case 0:
						ev.Graphics.DrawString (m_rm.GetString ("LogFileHeader"), printFont, Brushes.Black, startPos, topOfPage, new StringFormat());
						break;
					case 1:
						break;
					default:
						ev.Graphics.DrawString (listView.Items[iLinePrint].Text, printFont, Brushes.Black, startPos, topOfPage, new StringFormat());
						ev.Graphics.DrawString (listView.Items[iLinePrint].SubItems[1].Text, printFont, Brushes.Black, startPos+20*charWidth, topOfPage, new StringFormat());
						ev.Graphics.DrawString (listView.Items[iLinePrint].SubItems[2].Text, printFont, Brushes.Black, startPos+32*charWidth, topOfPage, new StringFormat());
						ev.Graphics.DrawString (listView.Items[iLinePrint].SubItems[3].Text, printFont, Brushes.Black, startPos+55*charWidth, topOfPage, new StringFormat());
						iLinePrint++;
						break;
				}
				count++;
			}

			// Asking for another page while rows remain makes the framework call PrintPage again,
			// continuing from iLinePrint.
			if (iLinePrint < listView.Items.Count)
				ev.HasMorePages = true;
			else
				ev.HasMorePages = false;
		}
		/// <summary>
		/// Each row is padded to fixed widths: time to 20, type to 15 and number to 40 characters,
		/// then the text. PadRight never shortens, so a longer value pushes the following columns
		/// right.
		/// </summary>
		private void OnEmail(object sender, EventArgs e)
		{
			StringWriter sw = new StringWriter();
			sw.WriteLine (m_rm.GetString ("LogFileHeader"));
			sw.WriteLine ("");

			foreach (ListViewItem lvi in listView.Items)
			{
				string strItem = lvi.Text.PadRight(20, ' ') + lvi.SubItems[1].Text.PadRight(15, ' ') + lvi.SubItems[2].Text.PadRight(40, ' ') + lvi.SubItems[3].Text;
				sw.WriteLine (strItem);
			}

			string strContent = sw.ToString ();
			sw.Close ();

			// Receiver and subject come from the resources. A result of 0 or 1 shows nothing; any
			// other result shows error 5000.
			switch (Obbera.Base.Mapi.Mapi.SendSimpleMail(Handle, m_rm.GetString ("Email.LogReceiver"), m_rm.GetString ("Email.LogSubject"), strContent))
			{
				case 0: // SUCCESS_SUCCESS
					break;
				case 1: // USER ABORT
					break;
				default:
					Obbera.UI.Errors.Error.showError (m_rm, 5000);
					break;
			}
		}
		private void OnExit(object sender, EventArgs e)
		{
			Close ();
		}

		/// <summary>
		/// Lets the owner check whether the window has closed before passing it more events.
		/// </summary>
		public bool IsClosed()
		{
			return bClosed;
		}
		/// <summary>
		/// Runs on every close, whether from the menu, the toolbar or the window frame.
		/// </summary>
		private void OnClosing(object sender, CancelEventArgs e)
		{
			// The window bounds are saved on closing, and the constructor restores them at the
			// next start. Setting the flag stops further rows from being invoked onto the list
			// view, and the report timer ends with the window.
			Config config = new Config(m_database);
			config.LogWindowBounds = Bounds;
			bClosed = true;
			m_logTimer.Dispose();
		}
		/// <summary>
		/// Builds a new report from the rows currently in the list, in list order; callers publish
		/// it to a file. The page is A4 landscape, so the usable width is taken from the A4 height,
		/// the long side, minus 40.
		/// </summary>
		private Infragistics.Documents.Reports.Report.Report MakeReport()
		{
			Infragistics.Documents.Reports.Report.Report theReport = 
				new Infragistics.Documents.Reports.Report.Report();

			//we should start by defining our first page (section).
			Infragistics.Documents.Reports.Report.Section.ISection page = theReport.AddSection();

			//We can set our page size
			page.PageSize =	PageSizes.A4;

			//We can set the page orientation.
			page.PageOrientation = PageOrientation.Landscape;

			//we can also set our pages margin for our current group
			page.PageMargins.All = 25f;			

			float top = 2f;
			float width = PageSizes.A4.Height - 40f;

			//Add the title at the top of the page
			AddHeader(page, 
				Localize.GetText(m_rm,"LogFileHeader"), 
				0, top, 
				width);
			top += 40;

			String s1, s2;
			foreach (ListViewItem lvi in listView.Items)
			{
				s1 = lvi.Text + " " + lvi.SubItems[1].Text + " " + lvi.SubItems[2].Text;
				s2 = lvi.SubItems[3].Text;
				top+=14;
	      AddText (page, lvi.Text, lvi.SubItems[1].Text, lvi.SubItems[2].Text, lvi.SubItems[3].Text);
			}

			//we are done adding component to our report.  
			//now we can return the report back to be rendered.
			return theReport;
		}
		/// <summary>
		/// Lays out one horizontal row of four fixed-width cells. The first three are 80, 70 and
		/// 200 wide, each with a 10-unit right margin, 380 in all, and the last gets the A4 height
		/// minus 440. The time cell uses Arial 8, the others Courier New 10.
		/// </summary>
		private void AddText(Infragistics.Documents.Reports.Report.Section.ISection page,
			String strText1, String strText2, String strText3, String strText4)
		{
			//create a horizontal group.
			Infragistics.Documents.Reports.Report.IGroup group = page.AddGroup();
			group.Layout = Infragistics.Documents.Reports.Report.Layout.Horizontal;


			//create a group and add it to our existing group.  
			//notice that we need to specify the size of the group
			Infragistics.Documents.Reports.Report.IGroup group1 = group.AddGroup();
			group1.Margins.Right = 10;
			group1.Width = new Infragistics.Documents.Reports.Report.FixedWidth(80);

			Infragistics.Documents.Reports.Report.IGroup group2 = group.AddGroup();
			group2.Margins.Right = 10;
			group2.Width = new Infragistics.Documents.Reports.Report.FixedWidth(70);

			Infragistics.Documents.Reports.Report.IGroup group3 = group.AddGroup();
			group3.Width = new Infragistics.Documents.Reports.Report.FixedWidth(200);
			group3.Margins.Right = 10;

			Infragistics.Documents.Reports.Report.IGroup group4 = group.AddGroup();
			group4.Width = new Infragistics.Documents.Reports.Report.FixedWidth(PageSizes.A4.Height - 440);

			//create a text and add it to our first group.
			Infragistics.Documents.Reports.Report.Text.IText text1 = group1.AddText();
			text1.Style = new Infragistics.Documents.Reports.Report.Text.Style (new Infragistics.Documents.Reports.Graphics.Font ("Arial", 8, Infragistics.Documents.Reports.Graphics.FontStyle.Regular), 
				Infragistics.Documents.Reports.Graphics.Brushes.Black);
			text1.Alignment.Horizontal=Alignment.Left;
			text1.KeepSolid=false;
			text1.AddContent (strText1);

			//create a text and add it to our second group.
			Infragistics.Documents.Reports.Report.Text.IText text2 = group2.AddText();
			text2.Style = new Infragistics.Documents.Reports.Report.Text.Style (new Infragistics.Documents.Reports.Graphics.Font ("Courier New", 10, Infragistics.Documents.Reports.Graphics.FontStyle.Regular), 
				Infragistics.Documents.Reports.Graphics.Brushes.Black);
			text2.Alignment.Horizontal=Alignment.Left;
			text2.AddContent (strText2);

			//create a text and add it to our third group.
			Infragistics.Documents.Reports.Report.Text.IText text3 = group3.AddText();
			text3.Style = new Infragistics.Documents.Reports.Report.Text.Style (new Infragistics.Documents.Reports.Graphics.Font ("Courier New", 10, Infragistics.Documents.Reports.Graphics.FontStyle.Regular), 
				Infragistics.Documents.Reports.Graphics.Brushes.Black);
			text3.Alignment.Horizontal=Alignment.Left;
			text3.KeepSolid=false;
			text3.AddContent (strText3);

			//create a text and add it to our fourth group.
			Infragistics.Documents.Reports.Report.Text.IText text4 = group4.AddText();
			text4.Style = new Infragistics.Documents.Reports.Report.Text.Style (new Infragistics.Documents.Reports.Graphics.Font("Courier New", 10, Infragistics.Documents.Reports.Graphics.FontStyle.Regular), 
				Infragistics.Documents.Reports.Graphics.Brushes.Black);
			text4.Alignment.Horizontal=Alignment.Left;
			text4.AddContent (strText4);
		}
		/// <summary>
		/// The title is a fixed-width text 24 high in bold Arial 20, centred across the width
		/// given.
		/// </summary>
		private void AddHeader(Infragistics.Documents.Reports.Report.Section.ISection page, 
			String strText, float fX, float fY, float fWidth)
		{
			//create a text object - notice that we are using the absolute layout or not setting the layout.
			Infragistics.Documents.Reports.Report.Text.IText text = page.AddText();
			text.Width = new Infragistics.Documents.Reports.Report.FixedWidth(fWidth);
			text.Height = new Infragistics.Documents.Reports.Report.FixedHeight(24);
			text.Style = new Infragistics.Documents.Reports.Report.Text.Style (new Infragistics.Documents.Reports.Graphics.Font ("Arial", 20, Infragistics.Documents.Reports.Graphics.FontStyle.Bold), 
				Infragistics.Documents.Reports.Graphics.Brushes.Black);
			text.Alignment.Horizontal=Alignment.Center;
			text.AddContent (strText);
		}
		/// <summary>
		/// Matches NewLogMethod so that Invoke can call it with a single LogEventArgs argument.
		/// </summary>
		private delegate void NewLog(LogEventArgs e);
	}
}
