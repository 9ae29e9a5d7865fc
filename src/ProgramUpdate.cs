/*
 * Checks at most once every seven days whether a newer build of the running program is published,
 * and if so shows a desktop alert whose footer link opens the download. Check picks the key names
 * for the program type, starts an asynchronous page load in a WebBrowser and records the check
 * date. OnDocumentLoaded later parses the page as key$value$ pairs and compares versions, and
 * OnLinkClicked opens the download link that parse stored. The instance must stay alive until the
 * page has loaded, because the browser and the keys live in its fields.
 */
using System;
using Obbera.Base;
using System.Windows.Forms;
using System.Diagnostics;
using System.Resources;
using Infragistics.Win.Misc;
using System.Drawing;
using Obbera.DB;

namespace Obbera.EasySoft
{
	/// <summary>
	/// Summary description for clsProgramUpdate.
	/// </summary>
	internal class ProgramUpdate
	{
		private ProgramType m_programType;
		private Database m_database;
		private ResourceManager m_rm;
		private WebBrowser m_webBrowser;
		/// <summary>
		/// Filled when the parse finds the link key and read by OnLinkClicked.
		/// </summary>
		private string m_strDownloadLink;
		/// <summary>
		/// Keys searched for in the page, set by Check per program type. They are compared against
		/// upper-cased page tokens, so they must be upper case.
		/// </summary>
		private string m_strVersion;
		private string m_strUpdateLink;

		public ProgramUpdate(ProgramType programType,Database database,ResourceManager rm)
		{
			m_programType = programType;
			m_database = database;
			m_rm = rm;

			m_strDownloadLink = string.Empty;
			m_strVersion = string.Empty;
			m_strUpdateLink = string.Empty;
		}

		public void Check()
		{
			Config config = new Config(m_database);

			// prüfen ob updatecheck aktiv:
			if(!config.AutoUpdateCheck) return;

			// mindestens 7 tage mit check warten:
			if(config.LastUpdateCheckDate.AddDays(7)>System.DateTime.Now) return;

			// Unknown program types end the check without navigating and without updating the
			// check date.
			switch(m_programType)
			{
				case ProgramType.EnergyMonitor:
					m_strVersion = "EMONVERSION";
					m_strUpdateLink = "UPDATELINK";
					break;
				case ProgramType.EasyKool:
					m_strVersion = "EASYKOOLVERSION";
					m_strUpdateLink = "EASYKOOLLINK";
					break;
				case ProgramType.EasyEmission:
					m_strVersion = "EASYEMISSIONVERSION";
					m_strUpdateLink = "EASYEMISSIONLINK";
					break;
				case ProgramType.EasyHeat:
					m_strVersion = "EASYHEATVERSION";
					m_strUpdateLink = "EASYHEATLINK";
					break;
				default:
					return;
			}

			// A new browser is created for each check, and its DocumentCompleted handler parses
			// the page once loading finishes.
			this.m_webBrowser = new WebBrowser();
			this.m_webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.OnDocumentLoaded);
			string strURL = "https://www.vendor.example/update.htm";
			// Navigate returns before the page loads, so the check date below is stored even if
			// the load or the parse fails later.
			this.m_webBrowser.Navigate(strURL);
			
			// datum update-check setzen
			config.LastUpdateCheckDate = DateTime.Now;
		}

		private void OnDocumentLoaded(object sender,WebBrowserDocumentCompletedEventArgs e)
		{
			try
			{
				string strDocument = this.m_webBrowser.DocumentText;
				if(strDocument.Length==0)return;

				string data = strDocument;
				// Example: "A$1.2.3$B$x" splits into A, 1.2.3, B, x. The loop stops one before the
				// end so that i+1 is always a valid index.
				string[] strDecomposition = data.Split('$');

				// gefundene eingaben in form  variable$wert$ durchsuchen
				// die letzte value hat kein folgendes dollar
				for(int i=0;i<strDecomposition.Length-1;i++)
				{
					if(strDecomposition[i].ToUpperInvariant()==m_strVersion)
					{
						// versionsnummer berechnen
						FileVersionInfo versionInfo = Process.GetCurrentProcess().MainModule.FileVersionInfo;
						string[] strVersionDecomposition = strDecomposition[i+1].Split('.');

						// Versions are packed as major*10,000,000 + minor*100,000 + build, so
						// 2.3.45 gives 20,300,045. The ordering holds while minor stays below 100
						// and build below 100,000.
						int iCurVersion = versionInfo.FileMajorPart*10000000+versionInfo.FileMinorPart*100000+versionInfo.FileBuildPart;
						// A value without three dot-separated numeric parts throws here, and the
						// empty catch turns that into no alert.
						int iNewVersion = Int32.Parse(strVersionDecomposition[0])*10000000+Int32.Parse(strVersionDecomposition[1])*100000+Int32.Parse(strVersionDecomposition[2]);

						// Wenn die neue Version größer ist als das original, Download Link anbieten
						if(iNewVersion>iCurVersion)
						{
							// Each occurrence of the link key shows its own alert, and the last
							// one found sets m_strDownloadLink.
							for(int j=0;j<strDecomposition.Length-1;j++)
							{
								if(strDecomposition[j].ToUpperInvariant()==m_strUpdateLink)
								{
									m_strDownloadLink = strDecomposition[j+1];
									UltraDesktopAlert desktopAlert = new UltraDesktopAlert(new System.ComponentModel.Container());
									desktopAlert.Style = DesktopAlertStyle.WindowsLive;
									desktopAlert.AutoClose = Infragistics.Win.DefaultableBoolean.False;
									desktopAlert.AnimationStyleShow = AnimationStyle.DropFromTopRight;
									desktopAlert.Opacity = 0.9f;
									desktopAlert.TreatCaptionAsLink = Infragistics.Win.DefaultableBoolean.False;
									desktopAlert.TreatTextAsLink = Infragistics.Win.DefaultableBoolean.False;
									// Only the footer is clickable, and clicking it runs
									// OnLinkClicked.
									desktopAlert.TreatFooterTextAsLink = Infragistics.Win.DefaultableBoolean.True;
									desktopAlert.DesktopAlertLinkClicked += new DesktopAlertLinkClickedHandler(this.OnLinkClicked);
									UltraDesktopAlertShowWindowInfo showInfo = new UltraDesktopAlertShowWindowInfo();
									showInfo.Caption= Localize.GetText(m_rm,"Label.UpdateHeader.Text");
									showInfo.Text=Localize.GetText(m_rm,"Label.UpdateText.Text");
									showInfo.FooterText=Localize.GetText(m_rm,"Label.UpdateFooter.Text");
									Bitmap image = (Bitmap) m_rm.GetObject("Download32.Bitmap");
									// The colour of the top-left pixel is treated as background
									// and made transparent.
									image.MakeTransparent(image.GetPixel(0,0));
									showInfo.Image = image;
									desktopAlert.Show(showInfo);
								}

							}
						}
					}
				}
			}
			catch
			{
			}
		}

		private void OnLinkClicked(object sender, EventArgs e)
		{
			Uri downloadUri;
			// Only absolute http or https links are opened; anything else, including the empty
			// link left when no update was found, is ignored.
			if(!Uri.TryCreate(this.m_strDownloadLink,UriKind.Absolute,out downloadUri)) return;
			if(downloadUri.Scheme!=Uri.UriSchemeHttp && downloadUri.Scheme!=Uri.UriSchemeHttps) return;
			System.Diagnostics.Process.Start(
				this.m_strDownloadLink
				);
		}
	}
}
