using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using Obbera.DB;
using Obbera.Base;
using Obbera.Base.Paths;
using Obbera.Base.Mapi;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using Obbera.UI.Controls;
namespace Obbera.EasySoft
{
	/// <summary>
	/// About dialog of the program.
	/// </summary>
	internal class About : Form
	{
        private ResourceManager m_rm;
		private Panel m_panel;

		public About( ProgramType programType, ResourceManager rm, Database db, string strVersion )
		{
			Config conf = new Config( db );

			// Get ResourceManager
			this.m_rm = rm;

			//Set properties
			this.SuspendLayout();

			UltraToolbarsManager mutvMain = new UltraToolbarsManager();
			mutvMain.Office2007UICompatibility = true;
			mutvMain.FormDisplayStyle = FormDisplayStyle.RoundedSizable;
			// Docking the manager into this form lets it draw the rounded Office 2007 frame; no
			// tools are added to it.
			mutvMain.DockWithinContainer = this;
            
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Icon = (Icon)rm.GetObject( "ObberaIcon" );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.Location = new Point( 0, 0 );
			this.StartPosition = FormStartPosition.CenterParent;
			this.Width = 400;
			this.BackColor = Obbera.UI.UIDefaults.BackColor;

			m_panel = new Panel();
			m_panel.Dock = DockStyle.Fill;
			m_panel.BackColor = Color.Transparent;
			this.Controls.Add( m_panel );

			PictureBox image = new PictureBox();
			image.Size = new Size( 32, 32 );
			image.Bounds = new Rectangle( 10, 20, 32, 32 );
			Bitmap bitmap = (Bitmap)rm.GetObject( "Obbera3DBitmap" );
			// The top-left pixel is taken as the background colour, and every pixel of that colour
			// becomes transparent, so the form shows through the transparent panel around the
			// image.
			Color bitmapColorAtOrigin = bitmap.GetPixel( 0, 0 );
			bitmap.MakeTransparent( bitmapColorAtOrigin );
			image.Image = bitmap;
			m_panel.Controls.Add( image );

			Label label1 = new TLabel();
			label1.Left = 50;
			label1.Top = 10;
			m_panel.Controls.Add( label1 );

			// EasyHeat and any unlisted value share the generic About keys; each name line is the
			// localized name, one space, then strVersion.
			switch ( programType )
			{
				case ProgramType.EnergyMonitor:
					this.Text = Localize.GetText( m_rm, "AboutEnergyMonitor.Header" );
					label1.Text = Localize.GetText( m_rm, "AboutEnergyMonitor.Name" ) + " " + strVersion;
					break;
				case ProgramType.EasyEmission:
					this.Text = Localize.GetText( m_rm, "AboutEasyEmission.Header" );
					label1.Text = Localize.GetText( m_rm, "AboutEasyEmission.Name" ) + " " + strVersion;
					break;
				case ProgramType.EasyKool:
					this.Text = Localize.GetText( m_rm, "AboutEasyKool.Header" );
					label1.Text = Localize.GetText( m_rm, "AboutEasyKool.Name" ) + " " + strVersion;
					break;

				case ProgramType.EasyHeat:
				default:
					this.Text = Localize.GetText( m_rm, "About.Header" );
					label1.Text = Localize.GetText( m_rm, "About.Name" ) + " " + strVersion;
					break;
			}

			Label label2 = new TLabel();
			label2.Text = Localize.GetText( m_rm, "About.Copyright" );
			label2.Left = 50;
			label2.Top = 35;
			m_panel.Controls.Add( label2 );

			Label label3 = new TLabel();
			label3.Text = Localize.GetText( m_rm, "About.Company" );
			label3.Left = 50;
			label3.Top = 60;
			m_panel.Controls.Add( label3 );

			LinkLabel label4 = new LinkLabel();
			label4.AutoSize = true;
			label4.Text = Localize.GetText( m_rm, "About.Link" );
			label4.Left = 50;
			label4.Top = 85;
			label4.Font = Obbera.UI.UIDefaults.DialogFont;
			label4.Click += new EventHandler( this.OnClickLink );
			m_panel.Controls.Add( label4 );

			LinkLabel label5 = new LinkLabel();
			label5.AutoSize = true;
			label5.Text = Localize.GetText( m_rm, "Mail.Link" );
			label5.Left = 50;
			label5.Top = 110;
			label5.Font = Obbera.UI.UIDefaults.DialogFont;
			label5.Click += new EventHandler( this.OnClickMail );
			m_panel.Controls.Add( label5 );

			Label label6 = new TLabel();
			label6.Text = Localize.GetText( m_rm, "Label.Eula1.Text" ) + " " + Localize.GetText( m_rm, "Label.Eula2.Text" );
			label6.Left = 50;
			// Width is still 400 here, so the box is 400 - 50 - 20 = 330 wide; with AutoSize off
			// it stays 330 by 80, and the licence text wraps inside it.
			label6.Width = this.Width - label6.Left - 20;
			label6.Top = 135;
			label6.Height = 80;
			label6.AutoSize = false;
			m_panel.Controls.Add( label6 );
			
			Obbera.UI.Controls.TButtonX btn1 = new Obbera.UI.Controls.TButtonX( rm, "OK" );
			btn1.TabIndex = 0;
			btn1.Left = 10;
			btn1.Top = label6.Bottom + 15;
			btn1.Click += new EventHandler( OnOKButtonClick );
			m_panel.Controls.Add( btn1 );

			this.AcceptButton = btn1;
			// One button serves as both accept and cancel, so Enter and Esc both close the dialog.
			this.CancelButton = btn1;
			// The button's top is 135 + 80 + 15 = 230, and the form ends 80 below the button's
			// bottom edge.
			this.Height = btn1.Bottom + 80;

			int tempWidth = label1.Right + 20;
			if ( tempWidth > this.Width ) this.Width = tempWidth;

			this.ResumeLayout();
		}

		private void OnOKButtonClick( object sender, EventArgs e )
		{
			Close();
		}

        private void OnClickLink( object sender, EventArgs e )
        {
            // Opens the same localized text the label shows, so that text must be something the
            // shell can start, such as a web address.
            System.Diagnostics.Process.Start( Localize.GetText( m_rm, "About.Link" ) );
        }

		private void OnClickMail( object sender, EventArgs e )
		{
			// Only label5 is wired to this handler, so the sender is always a LinkLabel.
			LinkLabel label =  (LinkLabel)sender;

			// Open a new mail to the shown address.
			if ( !Mapi.mailto( label.Text ) )
			{
				// Mapi.mailto gets the displayed text as the address; when it returns false, error
				// 1010 is shown from the resources.
				Obbera.UI.Errors.Error.showError( m_rm, 1010 );
			}
		}
	}
}
