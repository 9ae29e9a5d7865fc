using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Obbera.Base;
using Obbera.Base.Paths;
using Obbera.DB;

namespace Obbera.EasySoft
{
	/// <summary>
	/// Start of the program: splash, expiry and licence check, main window, update check and the
	/// crash report for unhandled exceptions.
	/// </summary>
	internal static class Program
	{
		internal static ResourceManager m_rm;
		internal static EasysoftMain m_mainWindow;

		/// <summary>
		/// The first argument names the program type (EasyHeat, EasyEmission, EasyKool or
		/// EnergyMonitor); without one the program starts as EasyHeat.
		/// </summary>
		[STAThread]
		private static void Main(string[] args)
		{
			ProgramType programType = ProgramType.EasyHeat;
			if (args.Length > 0)
				programType = (ProgramType)Enum.Parse(typeof(ProgramType), args[0], true);

			Application.EnableVisualStyles();
			Application.ThreadException += new ThreadExceptionEventHandler(OnThreadException);
			m_rm = new ResourceManager("EasySoft.EasySoft", typeof(Program).Assembly);
			Database database = new Database(Path.Combine(Paths.DataFolder, "EasySoft.db"));

			Splash splash = new Splash();
			splash.Title(Localize.GetText(m_rm, "Title." + programType.ToString()));
			splash.Version = GetVersion(programType);
			splash.SetAddress();
			splash.Show();
			splash.Progress = 10;
			Application.DoEvents();

			if (!CheckLicense(splash, database, programType))
				return;

			splash.Progress = 50;
			m_mainWindow = new EasysoftMain(m_rm, database, programType);
			m_mainWindow.Shown += delegate(object sender, EventArgs e)
			{
				splash.Disapear();
				new ProgramUpdate(programType, database, m_rm).Check();
			};
			Application.Run(m_mainWindow);
		}

		/// <summary>
		/// Past the expiry date the licence dialog opens as Expired. Without a stored licence key
		/// or demo, the program type's preset is applied and the dialog opens as New. Any result
		/// but OK ends the program; a first start left without OK stays a first start.
		/// </summary>
		internal static bool CheckLicense(IWin32Window owner, Database database, ProgramType programType)
		{
			if (DateTime.Now > CurrentVersion.DateExpiry)
			{
				if (new License(m_rm, database, LicenseType.Expired, programType).ShowDialog(owner) != DialogResult.OK)
					return false;
			}

			Config config = new Config(database);
			if (config.LicenseKey.Length > 0 || config.IsDemo)
				return true;

			switch (programType)
			{
				case ProgramType.EasyHeat: License.SetEasyheat(config); break;
				case ProgramType.EasyEmission: License.SetEasyEmission(config, true); break;
				case ProgramType.EasyKool: License.SetEasyKool(config, true); break;
				case ProgramType.EnergyMonitor: License.SetEnergiemonitor(config, true); break;
			}
			if (new License(m_rm, database, LicenseType.New, programType).ShowDialog(owner) == DialogResult.OK)
				return true;
			config.IsDemo = false;
			return false;
		}

		internal static string GetVersion(ProgramType programType)
		{
			switch (programType)
			{
				case ProgramType.EasyEmission: return CurrentVersion.EASYEMISSION;
				case ProgramType.EasyKool: return CurrentVersion.EASYKOOL;
				case ProgramType.EnergyMonitor: return CurrentVersion.EMON;
				default: return CurrentVersion.EASYHEAT;
			}
		}

		/// <summary>
		/// Writes the exception as a log file and a screenshot of the main window as an image into
		/// the log folder, then shows the crash report dialog with both.
		/// </summary>
		internal static void OnThreadException(object sender, ThreadExceptionEventArgs e)
		{
			string strName = Path.Combine(Paths.LogFolder, "Crash" + DateTime.Now.ToString("yyyyMMdd-HHmmss"));
			File.WriteAllText(strName + ".log", Format.Exception(e.Exception));
			Rectangle bounds = m_mainWindow.Bounds;
			using (Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
					graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
				bitmap.Save(strName + ".png", ImageFormat.Png);
			}
			new ExceptionDialog(m_rm, strName + ".log", strName + ".png").ShowDialog(m_mainWindow);
		}
	}
}
