/*
 * Runs end-to-end tests of the program's main window, licence dialog, log window, configuration
 * and update check by building the real forms and clicking their buttons and menus. Every test
 * body goes through Ui onto one background STA thread started by the static constructor, so all
 * forms and WinForms timers live on that thread, and test parallelization is switched off for the
 * assembly. Modal dialogs, which would block that thread, are answered by When, which polls the
 * open forms from a timer that ticks inside the dialog's own message loop. Each test instance gets
 * its own temporary folder and database file, which Dispose deletes after disposing the timers and
 * open forms.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.CSharp;
using Infragistics.Win.FormattedLinkLabel;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinToolbars;
using Obbera.Base;
using Obbera.DB;
using Obbera.EasySoft;
using Obbera.UI;
using Obbera.UI.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EasySoft.Tests
{
	/// <summary>
	/// The program's jobs, driven through its own classes as a user would; each test runs on the one
	/// STA thread that does all WinForms work and closes the dialogs it opens.
	/// </summary>
	public class JobTests : IDisposable
	{
		/// <summary>
		/// Resources of the program itself: the static constructor hands them to Program, and Text
		/// looks expected strings up in them by key, so shown and expected texts come from one
		/// source.
		/// </summary>
		static readonly ResourceManager Rm = new ResourceManager("EasySoft.EasySoft", typeof(Program).Assembly);
		/// <summary>
		/// Queue of test bodies, consumed one at a time and in order by the STA thread for the life
		/// of the process.
		/// </summary>
		static readonly BlockingCollection<Action> s_work = new BlockingCollection<Action>();
		/// <summary>
		/// First failure caught by the watchdog or by a When callback in the running test. Ui
		/// clears it before each test and reports it in preference to the test's own exception,
		/// since a failure inside a modal loop is caught there and would otherwise be lost.
		/// </summary>
		static Exception s_error;
		/// <summary>
		/// xUnit builds one instance per test, so each test gets a fresh folder for the database,
		/// the temp variable and the mail outbox.
		/// </summary>
		readonly string m_dir = Path.Combine(Path.GetTempPath(), "EasySoftTests", Guid.NewGuid().ToString("N"));
		readonly Database m_db;
		/// <summary>
		/// Timers made by When; Dispose disposes them on the UI thread so a poller that never
		/// matched cannot fire during the next test.
		/// </summary>
		readonly List<System.Windows.Forms.Timer> m_timers = new List<System.Windows.Forms.Timer>();

		static JobTests()
		{
			Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
			Program.m_rm = Rm;
			// The thread runs each queued action in turn and, being a background thread, does not
			// keep the test host alive. SetApartmentState must come before Start, which WinForms
			// dialogs need to run as STA.
			Thread thread = new Thread(() => { foreach (Action action in s_work.GetConsumingEnumerable()) action(); });
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
		}

		public JobTests()
		{
			// The temp variable and the outbox are pointed into this test's folder, so the
			// program's files land where Dispose deletes them and Mail finds a single message.
			Directory.CreateDirectory(m_dir);
			Environment.SetEnvironmentVariable("temp", m_dir);
			Environment.SetEnvironmentVariable("MAPI_OUTBOX", Path.Combine(m_dir, "Outbox"));
			m_db = new Database(Path.Combine(m_dir, "EasySoft.db"));
		}

		public void Dispose()
		{
			// Forms and timers belong to the STA thread, so they are disposed there before the
			// folder is deleted from this thread.
			Ui(() =>
			{
				m_timers.ForEach(t => t.Dispose());
				foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
					form.Dispose();
			});
			Directory.Delete(m_dir, true);
		}

		[Fact]
		public void StartShowsModulTabsEachLedByGeneralGroup() => Ui(() =>
		{
			EasysoftMain main = Main();
			Ribbon ribbon = Toolbars(main).Ribbon;
			Assert.Equal(new[] { "Customers", "Measurements" }, ribbon.Tabs.Select(t => t.Caption));
			foreach (RibbonTab tab in ribbon.Tabs)
			{
				Assert.Equal(new[] { "General" + tab.Key, tab.Key }, tab.Groups.Select(g => g.Key));
				// The general group of every tab begins with Back, which stays hidden while there
				// is no earlier module to return to.
				Assert.Equal(new[] { "Back", "Log", "License", "ProductInfo", "About" }, tab.Groups[0].Tools.Select(t => (string)t.Tag));
				Assert.False(tab.Groups[0].Tools[0].SharedProps.Visible);
			}
			// Each module button's Tag is the module index: 10 and 20 from the two example
			// modules.
			Assert.Equal(new[] { 10, 20 }, ribbon.Tabs.Select(t => (int)t.Groups[1].Tools.Single().Tag));
			Assert.NotNull(Find<Button>(main, b => b.Text == "Customer example"));
			Assert.Null(Find<Button>(main, b => b.Text == "\u25BE"));
		});

		[Fact]
		public void TabsSkipIndexOneAndReportASecondModulOfAnIndex() => Ui(() =>
		{
			string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
			string dll = Path.Combine(folder, "ModulTestIndexes.dll");
			string[] references = { "ModulExample.dll", "Obbera.dll", "Infragistics.dll" };
			// Compiles into the program's folder one module that reports index 1 and a second
			// module keeping the customer module's index 10, so the main window meets both cases
			// when it starts.
			CompilerParameters options = new CompilerParameters(references.Select(r => Path.Combine(folder, r)).Concat(new[] { "System.Drawing.dll", "System.Windows.Forms.dll" }).ToArray(), dll);
			CompilerResults result = new CSharpCodeProvider().CompileAssemblyFromSource(options,
				"public class First : ModulExample.MeasurementModul { public override int GetIndex() { return 1; } }\n" +
				"public class Twin : ModulExample.CustomerModul { }");
			Assert.Empty(result.Errors);
			// Armed before Main, since the report about index 10 shows up while the window starts.
			string[] message = Message();
			try
			{
				EasysoftMain main = Main();
				Assert.Equal(Text("Error1000") + Environment.NewLine + "10", message[0]);
				// Only 10 and 20 remain: index 1 gets no button and the twin of 10 gets none of
				// its own.
				Assert.Equal(new[] { 10, 20 }, Toolbars(main).Ribbon.Tabs.SelectMany(t => t.Groups).SelectMany(g => g.Tools).OfType<StateButtonTool>().Select(t => (int)t.Tag));
			}
			finally
			{
				// Deleted even on failure, so later tests that start the main window see only the
				// two example modules.
				File.Delete(dll);
			}
		});

		[Theory]
		[InlineData(ProgramType.EasyHeat, "IsDemoMobile", "OK")]
		[InlineData(ProgramType.EasyEmission, "IsObbera350_2010", "OK")]
		[InlineData(ProgramType.EasyKool, "IsObbera560", "OK")]
		[InlineData(ProgramType.EnergyMonitor, "IsLogger", "OK")]
		[InlineData(ProgramType.EasyHeat, "IsDemo", "Cancel")]
		public void FirstStartWithEmptyKeyRunsAsDemoOfType(ProgramType type, string flag, string button) => Ui(() =>
		{
			bool ok = button == "OK";
			// Armed before CheckLicense, whose licence dialog runs modally and would otherwise
			// block this thread for good.
			When(f => f is License, f => Press(f, Text(button)));
			Assert.Equal(ok, Program.CheckLicense(null, m_db, type));
			Config config = new Config(m_db);
			Assert.Equal(ok, bool.Parse(config.getValue(flag, "False")));
			Assert.Equal(ok, config.IsDemo);
			// Demo runs keep an empty licence key.
			Assert.Equal(string.Empty, config.LicenseKey);
		});

		[Fact]
		public void PastExpiryOpensLicenceAsExpired() => Ui(() =>
		{
			DateTime expiry = CurrentVersion.DateExpiry;
			string info = null;
			// The info box text is captured inside the modal loop, before Cancel closes the
			// dialog, and checked afterwards.
			When(f => f is License, f => { info = Find<TInfoBox>(f).Text; Press(f, Text("Cancel")); });
			// DateExpiry is static and shared by later tests, so finally puts it back.
			CurrentVersion.DateExpiry = DateTime.Now.AddDays(-1);
			try
			{
				Assert.False(Program.CheckLicense(null, m_db, ProgramType.EasyHeat));
			}
			finally
			{
				CurrentVersion.DateExpiry = expiry;
			}
			Assert.Equal(Text("ExpiredLicense.Text"), info);
		});

		[Fact]
		public void LicenceUpdateTakesNoEmptyKeyAsDemo() => Ui(() =>
		{
			EasysoftMain main = Main();
			string[] message = Message();
			// OK with the key boxes left empty is refused with Error1002 and, unlike a first
			// start, does not switch on demo mode.
			When(f => f is License, f => Press(f, Text("OK")));
			Press(main, Text("Menu.License.Text"));
			Assert.Equal(Text("Error1002"), message[0]);
			Assert.False(new Config(m_db).IsDemo);
		});

		// Wrong length; check digits wrong; letters, which the boxes drop.
		[Theory]
		[InlineData("123")]
		[InlineData("1111")]
		[InlineData("1a11")]
		public void WrongLicenceKeyIsRefused(string part) => Ui(() =>
		{
			string[] message = Message();
			When(f => f is License, f =>
			{
				// Boxes sorted by tab order; only the first varies per case, the other three get
				// 1111.
				TTextBox[] boxes = All<TTextBox>(f).OrderBy(b => b.TabIndex).ToArray();
				boxes[0].Text = part;
				for (int i = 1; i < 4; i++)
					boxes[i].Text = "1111";
				Press(f, Text("OK"));
			});
			// The dialog is opened directly, not from the main window, and must end with something
			// other than OK.
			Assert.NotEqual(DialogResult.OK, new License(Rm, m_db, LicenseType.New, ProgramType.EasyHeat).ShowDialog());
			Assert.Equal(Text("Error1002"), message[0]);
			Assert.Equal(string.Empty, new Config(m_db).LicenseKey);
		});

		[Fact]
		public void RibbonClickSwitchesModul() => Ui(() =>
		{
			EasysoftMain main = Main();
			Press(main, "Customer example");
			Assert.Equal("Customers / Customer example", Active(main));
			Press(main, "Measurements", "Measurement example");
			Assert.Equal("Measurements / Measurement example", Active(main));
			// Only the module last pressed has its ribbon state button checked.
			Assert.True(Tool(main, 20).Checked);
			Assert.False(Tool(main, 10).Checked);
		});

		[Fact]
		public void BackReturnsToPreviousModulWithItsContext() => Ui(() =>
		{
			EasysoftMain main = Main();
			Press(main, "Customer example");
			Raise(main, "buttonCustomer", "textCustomerID", "C1", "textCustomerName", "Alpha");
			Press(main, "Measurements", "Measurement example");
			Raise(main, "buttonCustomer", "textCustomerID", "C2", "textCustomerName", "Beta");
			// Back restores the customer module with the customer it had then (C1), not C2 set
			// later in the other module; with no earlier module left, Back is hidden again, which
			// the Null check sees because Find skips hidden buttons.
			Press(main, "Back");
			Assert.Equal("Customers / Customer example", Active(main));
			Assert.Equal("C1", Label(main, "CustomerID"));
			Assert.Null(Find<Button>(main, b => b.Text == "Back"));
		});

		[Fact]
		public void ContextReachesOtherModul() => Ui(() =>
		{
			EasysoftMain main = Main();
			Press(main, "Customer example");
			Raise(main, "buttonCustomer", "textCustomerID", "C1", "textCustomerName", "Alpha");
			Raise(main, "buttonSystem", "textSystem", "S1");
			// Sending the same customer again keeps the system, while a different customer (C2
			// below) clears it.
			Raise(main, "buttonCustomer");
			Press(main, "Measurements", "Measurement example");
			Assert.Equal("Alpha", Label(main, "CustomerName"));
			Assert.Equal("S1", Label(main, "System"));
			Raise(main, "buttonCustomer", "textCustomerID", "C2", "textCustomerName", "Beta");
			Assert.Equal("C2", Label(main, "CustomerID"));
			Assert.Equal(string.Empty, Label(main, "System"));
		});

		[Fact]
		public void ProgressShowsClampedPercentAndPleaseWait() => Ui(() =>
		{
			EasysoftMain main = Main();
			Press(main, "Customer example");
			// The second panel of the status bar carries the progress bar.
			UltraStatusPanel bar = Find<UltraStatusBar>(main).Panels[1];
			Raise(main, "buttonProgressPercent", "numberProgress", 40);
			Assert.True(bar.Visible);
			Assert.Equal(40, bar.ProgressBarInfo.Value);
			// A value of 120 is shown as 100.
			Raise(main, "buttonProgressPercent", "numberProgress", 120);
			Assert.Equal(100, bar.ProgressBarInfo.Value);
			// After a please-wait progress, a later percent still shows the please-wait label.
			Raise(main, "buttonProgressWait");
			Raise(main, "buttonProgressPercent", "numberProgress", 40);
			Assert.Equal(Text("Progress.PleaseWait.Text"), bar.ProgressBarInfo.Label);
			// A progress of -1 ends progress and hides the panel.
			Raise(main, "buttonProgressEnd");
			Assert.False(bar.Visible);
		});

		[Theory]
		[InlineData(ProgramType.EasyHeat, "Status.easyheat.Text")]
		[InlineData(ProgramType.EasyEmission, "Status.easyEmission.Text")]
		[InlineData(ProgramType.EasyKool, "Status.EasyKool.Text")]
		[InlineData(ProgramType.EnergyMonitor, "Status.EMon.Text")]
		public void StatusBarShowsProductTextThenModulStatus(ProgramType type, string product) => Ui(() =>
		{
			EasysoftMain main = Main(type);
			UltraFormattedLinkLabel status = Find<UltraFormattedLinkLabel>(main);
			Assert.Equal(Text(product), status.Text);
			Press(main, "Customer example");
			Raise(main, "buttonStatus", "textStatus", "Plain");
			Assert.Equal("Plain", status.Text);
			// Plain status uses the scheme's text colour; an important status, here the same
			// "Plain" text from the box, turns white on red.
			Assert.Equal(ColorScheme.Instance.TextColor, status.Appearance.ForeColor);
			Raise(main, "buttonStatusImportant");
			Assert.Equal(Color.Red, status.Appearance.BackColor);
			Assert.Equal(Color.White, status.Appearance.ForeColor);
		});

		[Fact]
		public void HeaderGoesIntoTitleAndModulDisablesItsButton() => Ui(() =>
		{
			EasysoftMain main = Main();
			Press(main, "Customer example");
			Raise(main, "buttonHeader", "textHeader", "Site 4");
			// The module header is appended to the product title after " - ".
			Assert.Equal(Text("Title.EasyHeat") + " - Site 4", main.Text);
			Raise(main, "buttonDisable");
			// StateEventArgs(false) disables the module's own ribbon button, found here by its
			// caption.
			Assert.False(Find<Button>(main, b => b.Text == "Customer example").Enabled);
		});

		[Fact]
		public void LogWindowRowsAreSavedAsPdf() => Ui(() =>
		{
			LogWindow log = OpenLog();
			// The row logged by the module has MODUL in its second column and four columns in all.
			ListViewItem row = All<ListView>(log).Single().Items.Cast<ListViewItem>().First(i => i.SubItems[1].Text == "MODUL");
			Assert.Equal(4, row.SubItems.Count);
			string file = Path.Combine(m_dir, "log.pdf");
			// The save dialog's file box, found by its .pdf text, is pointed into the test folder
			// before the dialog is accepted.
			When(f => f.GetType().Name == "DialogForm", f =>
			{
				All<ComboBox>(f).First(c => c.Text.EndsWith(".pdf")).Text = file;
				f.AcceptButton.PerformClick();
			});
			Menu(log, "Menu.SaveAs.Text");
			// Needs pdftotext on the path; an output file of "-" makes it write the text to
			// standard output.
			string text = Run("pdftotext", file + " -");
			Assert.Contains("Hello log", text);
			Assert.Contains("MODUL", text);
			Assert.Contains(row.SubItems[3].Text, text);
		});

		[Fact]
		public void LogEvent12345WritesFinalReportBesideTextLog() => Ui(() =>
		{
			// Path.GetTempPath can lie outside the test folder, so an older report is deleted
			// first and cannot satisfy the check.
			string final = Path.Combine(Path.GetTempPath(), "EasysoftLogFinal.pdf");
			File.Delete(final);
			EasysoftMain main = Main();
			Press(main, "Customer example");
			// Log number 12345 makes the program write this final PDF report besides its text log.
			Raise(main, "buttonLog", "numberLog", 12345, "textLog", "Final words");
			Assert.Contains("Final words", Run("pdftotext", final + " -"));
			// Lines of the text log carry the message after a tab.
			Assert.Contains("\tFinal words", File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("temp"), "ObberaEELog.txt")));
		});

		[Fact]
		public void LogWindowExitEndsItsReportTimerAndKeepsBoundsForTheNextOne() => Ui(() =>
		{
			LogWindow log = OpenLog();
			Rectangle bounds = new Rectangle(50, 60, 700, 300);
			log.Bounds = bounds;
			Menu(log, "Menu.Exit.Text");
			// The private report timer is read by reflection and must be stopped once the window
			// exits.
			Assert.False(((System.Windows.Forms.Timer)typeof(LogWindow).GetField("m_logTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(log)).Enabled);
			// Opening the log again from the main window gives a new window at the bounds the
			// closed one had.
			Press(Application.OpenForms.OfType<EasysoftMain>().Single(), Text("Menu.Log.Text"));
			LogWindow next = Application.OpenForms.OfType<LogWindow>().Single();
			Assert.NotSame(log, next);
			Assert.Equal(bounds, next.Bounds);
		});

		[Fact]
		public void LogWindowPrintsToPdfPrinter() => Ui(() =>
		{
			LogWindow log = OpenLog();
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
			Directory.CreateDirectory(folder);
			string[] before = Directory.GetFiles(folder);
			// The print dialog is accepted with its default printer, which must be a PDF printer
			// writing into the PDF folder of the home directory.
			When(f => f.GetType().Name == "DialogForm", f => f.AcceptButton.PerformClick());
			Menu(log, "Menu.Print.Text");
			string text = string.Empty;
			// Printing finishes in the background, so files new since the print are read again
			// every 250 ms for up to 15 seconds.
			for (Stopwatch watch = Stopwatch.StartNew(); !text.Contains("Hello log") && watch.Elapsed.TotalSeconds < 15; Thread.Sleep(250))
				text = string.Concat(Directory.GetFiles(folder).Except(before).Select(f => Run("pdftotext", "\"" + f + "\" -")));
			Assert.Contains("Hello log", text);
		});

		[Fact]
		public void LogWindowMailsRowsToOutbox() => Ui(() =>
		{
			Menu(OpenLog(), "Menu.Email.Text");
			// Mail reads the single file the program leaves in the outbox set up by the
			// constructor.
			string mail = Mail();
			Assert.Contains("Subject: " + Text("Email.LogSubject"), mail);
			Assert.Contains("Hello log", mail);
			Assert.Contains("MODUL", mail);
		});

		[Theory]
		[InlineData(ProgramType.EasyHeat, "About.Header")]
		[InlineData(ProgramType.EasyEmission, "AboutEasyEmission.Header")]
		[InlineData(ProgramType.EasyKool, "AboutEasyKool.Header")]
		[InlineData(ProgramType.EnergyMonitor, "AboutEnergyMonitor.Header")]
		public void AboutShowsProductTitle(ProgramType type, string header) => Ui(() =>
		{
			EasysoftMain main = Main(type);
			string title = null;
			// The title is read inside the modal loop, before OK closes the dialog.
			When(f => f is About, f => { title = f.Text; Press(f, Text("OK")); });
			Press(main, Text("Menu.About.Text"));
			Assert.Equal(Text(header), title);
		});

		[Theory]
		[InlineData(ProgramType.EasyHeat, "ProductInfo.easyheat.Link")]
		[InlineData(ProgramType.EasyEmission, "ProductInfo.easyEmission.Link")]
		[InlineData(ProgramType.EasyKool, "ProductInfo.EasyKool.Link")]
		[InlineData(ProgramType.EnergyMonitor, "ProductInfo.EMon.Link")]
		public void ProductInfoLinksProductPage(ProgramType type, string link) => Ui(() =>
		{
			EasysoftMain main = Main(type);
			string shown = null;
			// The link text is read inside the modal loop, before OK closes the dialog.
			When(f => f is ProductInfo, f => { shown = Find<LinkLabel>(f).Text; Press(f, Text("OK")); });
			Press(main, Text("Menu.ProductInfo.Text"));
			Assert.Equal(Text(link), shown);
		});

		[Fact]
		public void CrashReportMailsLogAndScreenshot() => Ui(() =>
		{
			// The crash handler works with the main window set in this static field.
			Program.m_mainWindow = Main();
			When(f => f is ExceptionDialog, f => { Press(f, Text("Email")); Press(f, Text("OK")); });
			Program.OnThreadException(this, new ThreadExceptionEventArgs(new InvalidOperationException("Crash test")));
			// Attachments come from the "Attachment: " lines of the mail: first the log in the
			// program's log folder, then a non-empty screenshot.
			string[] files = Mail().Split('\n').Where(l => l.StartsWith("Attachment: ")).Select(l => l.Substring(12)).ToArray();
			Assert.Equal(new[] { ".log", ".png" }, files.Select(Path.GetExtension));
			Assert.Equal(Obbera.Base.Paths.Paths.LogFolder, Path.GetDirectoryName(files[0]));
			Assert.Contains("Crash test", File.ReadAllText(files[0]));
			Assert.True(new FileInfo(files[1]).Length > 0);
			// The attachments lie outside the test folder, so they are deleted here.
			Array.ForEach(files, File.Delete);
		});

		[Fact]
		public void ClosingIsRefusedWhileModulRefuses() => Ui(() =>
		{
			EasysoftMain main = Main();
			Press(main, "Customer example");
			CheckBox refuse = Find<CheckBox>(main, c => c.Name == "checkRefuse");
			refuse.Checked = true;
			// While the module refuses to deactivate, switching fails and the customer module
			// stays active and checked.
			Press(main, "Measurements", "Measurement example");
			Assert.Equal("Customers / Customer example", Active(main));
			Assert.True(Tool(main, 10).Checked);
			Assert.False(Tool(main, 20).Checked);
			// Closing is refused as well; Pump lets the close request run before Visible is
			// checked.
			main.Close();
			Pump();
			Assert.True(main.Visible);
			refuse.Checked = false;
			main.Close();
			Pump();
			Assert.False(main.Visible);
		});

		[Fact]
		public void FavouriteFromConfigSwitchesModul() => Ui(() =>
		{
			new Config(m_db).setValue("FavoriteIndex1", "20");
			EasysoftMain main = Main();
			Assert.Same(Tool(main, 20), Toolbars(main).Ribbon.QuickAccessToolbar.Tools.Single().Tag);
			// The quick-access button shows only an image and no text; clicking it switches to
			// module 20.
			Find<Button>(main, b => b.Text.Length == 0 && b.Image != null).PerformClick();
			Pump();
			Assert.Equal("Measurements / Measurement example", Active(main));
		});

		[Fact]
		public void ConfigValuesSurviveNewDatabaseOnSameFile()
		{
			DateTime date = new DateTime(2020, 5, 6, 7, 8, 9, 123);
			Config config = new Config(m_db);
			config.setValue("FavoriteIndex1", "20");
			config.LastUpdateCheckDate = date;
			Config again = new Config(new Database(Path.Combine(m_dir, "EasySoft.db")));
			Assert.Equal("20", again.getValue("FavoriteIndex1", "0"));
			Assert.Equal(date, again.LastUpdateCheckDate);
		}

		// Off; checked a day ago; due after a month.
		[Theory]
		[InlineData(false, -30, false)]
		[InlineData(true, -1, false)]
		[InlineData(true, -30, true)]
		public void UpdateCheckRunsWeeklyAtMost(bool auto, int days, bool checks) => Ui(() =>
		{
			Config config = new Config(m_db);
			DateTime last = DateTime.Now.AddDays(days);
			config.AutoUpdateCheck = auto;
			config.LastUpdateCheckDate = last;
			new ProgramUpdate(ProgramType.EasyHeat, m_db, Rm).Check();
			// A check that runs writes a later LastUpdateCheckDate, so an unchanged date means no
			// check ran.
			Assert.Equal(checks, config.LastUpdateCheckDate > last);
		});

		[Fact]
		public void NumericTextBoxTakesDigitsOnly() => Ui(() =>
		{
			TTextBox box = new TTextBox { Masked = TTextBox.Mask.Numeric };
			// OnKeyPress is protected, so it is called by reflection to imitate typing; Handled
			// true means the box dropped the key.
			MethodInfo keyPress = typeof(TextBox).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (char c in "a7")
			{
				KeyPressEventArgs key = new KeyPressEventArgs(c);
				keyPress.Invoke(box, new object[] { key });
				Assert.Equal(c == 'a', key.Handled);
			}
		});

		// The helpers: the STA thread, the dialog closer and the user's clicks and typing.

		static void Ui(Action action)
		{
			Exception error = null;
			ManualResetEventSlim done = new ManualResetEventSlim();
			s_work.Add(() =>
			{
				s_error = null;
				// The watchdog ticks from the same thread's message loop, so it fires only while a
				// modal dialog or Pump is pumping. After 30 seconds it closes the open modal
				// forms, newest first.
				using (System.Windows.Forms.Timer watchdog = new System.Windows.Forms.Timer { Interval = 30000 })
				{
					// A dialog that no test closes is closed here, and the test fails.
					watchdog.Tick += delegate
					{
						watchdog.Stop();
						foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).Reverse().ToList())
						{
							s_error = s_error ?? new TimeoutException("Left open: " + Says(form));
							form.Close();
						}
					};
					watchdog.Start();
					try
					{
						action();
					}
					catch (Exception e)
					{
						error = e;
					}
				}
				// A failure kept in s_error wins over the action's own exception.
				error = s_error ?? error;
				done.Set();
			});
			// Two minutes leaves room for the 30-second watchdog; a longer wait means the thread
			// is stuck where no timer can fire.
			Assert.True(done.Wait(TimeSpan.FromMinutes(2)), "a dialog stayed open");
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		/// <summary>Once a form that matches is up, act on it (from within its modal loop).</summary>
		void When(Func<Form, bool> match, Action<Form> act)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
			m_timers.Add(timer);
			timer.Tick += delegate
			{
				// The newest visible matching form is taken, and the timer stops at the first
				// match, so each When handles one form.
				Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && match(f));
				if (form == null)
					return;
				timer.Stop();
				try
				{
					act(form);
				}
				catch (Exception e)
				{
					// A failing callback closes its form so the modal loop returns, and its
					// exception is kept for Ui.
					s_error = s_error ?? e;
					form.Close();
				}
			};
			timer.Start();
		}

		/// <summary>The text of the next message box, which is then closed.</summary>
		string[] Message()
		{
			// The box text arrives later, from the timer, so callers read element 0 only after the
			// action that opens the box has returned.
			string[] text = new string[1];
			When(f => f.GetType().Name == "MessageBoxForm", f =>
			{
				text[0] = Says(f);
				f.Close();
			});
			return text;
		}

		/// <summary>A message box's text (Mono keeps it in a field), else the form's title.</summary>
		static string Says(Form form) => form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as string ?? form.Text;

		EasysoftMain Main(ProgramType type = ProgramType.EasyHeat)
		{
			EasysoftMain main = new EasysoftMain(Rm, m_db, type);
			main.Show();
			// Pump lets the new window handle its start-up messages before the test looks at it.
			Pump();
			return main;
		}

		/// <summary>A log window with rows of both modules and a module's log message.</summary>
		LogWindow OpenLog()
		{
			EasysoftMain main = Main();
			Press(main, "Customer example");
			Raise(main, "buttonLog", "numberLog", 7, "textLog", "Hello log");
			// The second module is activated before the log opens, so the log holds rows of both
			// modules.
			Press(main, "Measurements", "Measurement example", Text("Menu.Log.Text"));
			return Application.OpenForms.OfType<LogWindow>().Single();
		}

		static void Pump()
		{
			// Ten rounds of DoEvents with 10 ms sleeps, about 100 ms, let posted messages and
			// WinForms timers such as a When poller run.
			for (int i = 0; i < 10; i++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		static void Press(Control root, params string[] texts)
		{
			// Each text is matched, in turn, against the caption or name of visible buttons, with
			// pumping before and after, so an armed When and the previous click's effects have
			// run.
			foreach (string text in texts)
			{
				Pump();
				(Find<Button>(root, b => b.Text == text || b.Name == text) ?? throw new InvalidOperationException("No button " + text)).PerformClick();
				Pump();
			}
		}

		/// <summary>Types the values into the named inputs of the active module, then presses its button.</summary>
		static void Raise(Control main, string button, params object[] inputs)
		{
			// Inputs come in pairs of control name and value, e.g. ("numberProgress", 40) sets the
			// NumericUpDown's Value to 40, while a text box takes the string as its Text.
			for (int i = 0; i < inputs.Length; i += 2)
			{
				Control input = Find<Control>(main, c => c.Name == (string)inputs[i]);
				if (input is NumericUpDown)
					((NumericUpDown)input).Value = Convert.ToDecimal(inputs[i + 1]);
				else
					input.Text = (string)inputs[i + 1];
			}
			Press(main, button);
		}

		static void Menu(Form form, string name)
		{
			// Only the first level of drop-down items under each top-level menu is searched, by
			// localized caption.
			All<MenuStrip>(form).Single().Items.Cast<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).First(m => m.Text == Text(name)).PerformClick();
			Pump();
		}

		static IEnumerable<T> All<T>(Control root) where T : Control
		{
			// Depth-first, each control before its children; the child list is copied first, so
			// controls added or removed while a caller is iterating do not break the enumeration.
			foreach (Control control in root.Controls.Cast<Control>().ToList())
			{
				if (control is T)
					yield return (T)control;
				foreach (T inner in All<T>(control))
					yield return inner;
			}
		}

		static T Find<T>(Control root, Func<T, bool> match = null) where T : Control
		{
			// Only visible controls count, and Visible is false when a parent is hidden, so
			// controls of an inactive module's panel are skipped.
			return All<T>(root).FirstOrDefault(c => c.Visible && (match == null || match(c)));
		}

		static string Active(Control main) => Find<Label>(main, l => l.Name == "labelTitle").Text;

		static string Label(Control main, string name) => Find<Label>(main, l => l.Name == "label" + name).Text;

		static UltraToolbarsManager Toolbars(EasysoftMain main) => (UltraToolbarsManager)typeof(EasysoftMain).GetField("m_toolbarsManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);

		/// <summary>
		/// Single throws unless exactly one state button carries the index.
		/// </summary>
		static StateButtonTool Tool(EasysoftMain main, int index) => Toolbars(main).Ribbon.Tabs.SelectMany(t => t.Groups).SelectMany(g => g.Tools).OfType<StateButtonTool>().Single(t => (int)t.Tag == index);

		static string Text(string name) => Localize.GetText(Rm, name);

		/// <summary>
		/// Single throws unless the outbox holds exactly one file.
		/// </summary>
		string Mail() => File.ReadAllText(Directory.GetFiles(Path.Combine(m_dir, "Outbox")).Single());

		static string Run(string program, string arguments)
		{
			using (Process process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
			{
				// All output is read before waiting for exit, so a large output cannot fill the
				// pipe and stall the process.
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}
	}
}
