/*
 * Builds a fixed-size dialog with a localized product text, a link chosen by program type and an
 * OK button, each placed below the one before it. The constructor does all the layout between
 * SuspendLayout and ResumeLayout. The link's own text is what the click handler passes to
 * Process.Start, so the localized link strings must be targets the shell can open, such as URLs.
 * The form's final height is taken from the OK button's bottom edge once everything is placed.
 */
using System;
using System.Drawing;
using Infragistics.Win.Misc;
using Obbera.Base;
using Obbera.DB;
using Obbera.UI;
using Obbera.UI.Controls;
namespace Obbera.EasySoft
{
	/// <summary>
	/// Produktinformation.
	/// </summary>
	internal class ProductInfo : System.Windows.Forms.Form
	{
		private System.Resources.ResourceManager m_rm;
		private System.Windows.Forms.LinkLabel m_linkProductPage;

		public ProductInfo(Obbera.Base.ProgramType programType,System.Resources.ResourceManager rm,Obbera.DB.Database db)
		{
			Obbera.DB.Config config = new Obbera.DB.Config(db);
			this.m_rm = rm;

			this.SuspendLayout();

			// The toolbars manager is docked to this form to give it the rounded sizable frame
			// style.
			Infragistics.Win.UltraWinToolbars.UltraToolbarsManager MainMenuBar = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager();
			MainMenuBar.Office2007UICompatibility = true;
			MainMenuBar.FormDisplayStyle = Infragistics.Win.UltraWinToolbars.FormDisplayStyle.RoundedSizable;
			MainMenuBar.DockWithinContainer = this;

			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = (System.Drawing.Icon)rm.GetObject("ObberaIcon");
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.Location = new Point(0,0);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Size = new System.Drawing.Size(340,240);
			this.BackColor = UIDefaults.BackColor;
			this.Text = Localize.GetText(this.m_rm,"Header.ProductInfo.Text");

			// Shifts the content down from the top and is added again when the final height is
			// computed.
			int iTitleHeight = 25;

			TInfoBox infoBox = new TInfoBox();
			infoBox.Icon = (System.Drawing.Icon)rm.GetObject("InternetIcon");
			infoBox.Left = 10;
			infoBox.Top = iTitleHeight + 10;
			infoBox.Height = 100;
			infoBox.Width = this.Width - 24;
			infoBox.Text = Localize.GetText(this.m_rm,"Info.ProductInfo.Text");
			this.Controls.Add(infoBox);

			this.m_linkProductPage = new System.Windows.Forms.LinkLabel();
			this.m_linkProductPage.AutoSize = true;

			// Program types without a case leave the link text empty.
			switch(programType)
			{
				case ProgramType.EasyEmission:
					this.m_linkProductPage.Text = Localize.GetText(m_rm,"ProductInfo.easyEmission.Link");
					break;
				case ProgramType.EasyHeat:
					this.m_linkProductPage.Text = Localize.GetText(m_rm,"ProductInfo.easyheat.Link");
					break;
				case ProgramType.EasyKool:
					this.m_linkProductPage.Text = Localize.GetText(m_rm,"ProductInfo.EasyKool.Link");
					break;
				case ProgramType.EnergyMonitor:
					this.m_linkProductPage.Text = Localize.GetText(m_rm,"ProductInfo.EMon.Link");
					break;
			}

			this.m_linkProductPage.Left = infoBox.Left;
			this.m_linkProductPage.Top = infoBox.Bottom + 15;
			this.m_linkProductPage.Font = UIDefaults.DialogFont;
			this.m_linkProductPage.Click += new EventHandler(this.OnClickLink);
			this.Controls.Add(this.m_linkProductPage);

			// Button OK
			TButtonX buttonOk = new TButtonX(rm,"OK");
			buttonOk.TabIndex = 0;
			buttonOk.Left = infoBox.Left;
			// Uses the link's Bottom, which reflects its AutoSize height once the text and font
			// have been set.
			buttonOk.Top = this.m_linkProductPage.Bottom+15;
			buttonOk.Click += new EventHandler(this.OnOKButtonClick);
			this.Controls.Add(buttonOk);

			// The same button is both accept and cancel button, so Enter and Escape both click it
			// and close the dialog through OnOKButtonClick.
			AcceptButton = buttonOk;
			CancelButton = buttonOk;

			// Example: if the button ends at y=180, the form becomes 180+25+15 = 220 pixels high,
			// replacing the 240 set earlier.
			this.Height = buttonOk.Bottom + iTitleHeight + 15;

			this.ResumeLayout();
		}

		private void OnOKButtonClick(object sender, EventArgs e)
		{
			Close();
		}

		private void OnClickLink(object sender, EventArgs e)
		{
			// Opens the link text with the shell's default handler for it.
			System.Diagnostics.Process.Start(this.m_linkProductPage.Text);
		}
	}
}
