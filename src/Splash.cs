/*
 * Borderless top-most startup window that hosts a SplashControl filling its client area. It passes
 * title, version, slogan and progress values on to that control, which repaints after each one.
 * Disapear fills the progress bar and disposes the window one second later through a timer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obbera.UI;
namespace Obbera.EasySoft
{
	/// <summary>
	/// Summary description for Splash.
	/// </summary>
	internal class Splash : Form
	{
		private string m_strTitle = string.Empty;		// titel
		private string m_strInfo = string.Empty;		// info text
		/// <summary>
		/// Starts as true and is not assigned anywhere else in this class, so Ready always reports
		/// true.
		/// </summary>
		private bool m_bReady = true;					// bereitstatus
		private string m_strPreRelease1 = string.Empty;	// pre-release text
		private string m_strPreRelease2 = string.Empty;	// pre-release text
		private SplashControl m_splashControl;

		public Splash()
		{
			this.SuspendLayout();

			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.ClientSize = new Size(570, 300);
			this.FormBorderStyle = FormBorderStyle.None;
			this.StartPosition = FormStartPosition.CenterScreen;

			m_splashControl = new SplashControl();
			m_splashControl.Dock = DockStyle.Fill;
			this.Controls.Add(m_splashControl);

			this.ResumeLayout();
		}

		public void Disapear()
		{
			// Shows the bar full before the one-second delay starts.
			this.m_splashControl.Progress = 100;
			
			// The first tick disposes the timer and the form.
			Timer timer = new Timer();
			timer.Interval = 1000;
			timer.Enabled = true;
			timer.Tick += new System.EventHandler(OnTimer);
		}

		public void SetAddress()
		{
			this.m_splashControl.SetAddress();
		}

		public void Title(string titleText)
		{
			this.m_splashControl.Title = titleText;
		}

		public string Version
		{
			set
			{
				this.m_splashControl.Version = value;
			}
		}

		public string PreRelease1
		{
			set
			{
				this.m_splashControl.Slogan1 = value;
			}
		}

		public string PreRelease2
		{
			set
			{
				this.m_splashControl.Slogan2 = value;
			}
		}

		public int Progress
		{
			set
			{
				this.m_splashControl.Progress = value;
			}
		}

		private void OnTimer(object sender, System.EventArgs e)
		{
			((Timer)sender).Dispose();
			Dispose();
		}

		public bool Ready
		{
			get
			{
				return m_bReady;
			}
		}
	}
}
