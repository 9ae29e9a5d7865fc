using System;
using System.Drawing;
using Obbera.Base;
using Obbera.UI;
using System.Windows.Forms;
using System.Resources;
namespace Obbera.EasySoft
{
	/// <summary>
	/// Summary description for SplashControl.
	/// </summary>
	public class SplashControl : System.Windows.Forms.UserControl
	{
		private ResourceManager m_rm;

		private Bitmap m_bitmapSplash;
		private string m_strTitle;
		private string m_strVersion;
		private string m_strSlogan1;
		private string m_strSlogan2;
		private string m_strAddress1;
		private string m_strAddress2;
		private string m_strAddress3;
		private string m_strCopyright1;
		private string m_strCopyright2;
		private int m_iProgress;
		private string m_strFont;


		public SplashControl()
		{
			// Double buffering with all painting done in WM_PAINT keeps the frequent Refresh calls
			// from flickering.
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.StandardDoubleClick, false);
			SetStyle(ControlStyles.Selectable, true);
			// Shows only where the bitmap does not cover the control, for example when no bitmap
			// resource was found.
			this.BackColor=Color.IndianRed;

			m_strFont="Arial";
			m_strTitle = string.Empty;
			m_strVersion = string.Empty;
			m_strSlogan1 = string.Empty;
			m_strSlogan2 = string.Empty;
			m_iProgress = 0;

			this.m_rm	= new ResourceManager("EasySoft.EasySoft",this.GetType().Assembly);
			// Picks the bitmap by culture name prefix, so "de-CH" gets the German image; other
			// languages get the default one.
			if(Localize.Language.Name.StartsWith("de"))
			{
				this.m_bitmapSplash = (Bitmap) m_rm.GetObject("Splash_de.Bitmap");
			}
			else if(Localize.Language.Name.StartsWith("fr"))
			{
				this.m_bitmapSplash = (Bitmap) m_rm.GetObject("Splash_fr.Bitmap");
			}
			else
			{
				this.m_bitmapSplash = (Bitmap) m_rm.GetObject("Splash.Bitmap");
			}
		}

		public void SetAddress()
		{
			this.m_strAddress1 = Localize.GetText(this.m_rm,"Splash.Obbera.Text");
			this.m_strAddress2 = Localize.GetText(this.m_rm,"Splash.Address1.Text");
			this.m_strAddress3 = Localize.GetText(this.m_rm,"Splash.Address2.Text");

			this.m_strCopyright1 = Localize.GetText(this.m_rm,"Splash.Copyright.Text");
			this.m_strCopyright2  = Localize.GetText(this.m_rm,"Splash.Internet.Text");

			Refresh();
		}

		public Bitmap Bitmap
		{
			get
			{
				return m_bitmapSplash;
			}
			set
			{
				m_bitmapSplash = value;
			}
		}

		public string Title
		{
			set
			{
				this.m_strTitle = value;
				Refresh();
			}
		}

		public string Version
		{
			set
			{
				this.m_strVersion = value;
				Refresh();
			}
		}

		public string Slogan1
		{
			set
			{
				this.m_strSlogan1 = value;
				Refresh();
			}
		}

		public string Slogan2
		{
			set
			{
				this.m_strSlogan2 = value;
				Refresh();
			}
		}

		public int Progress
		{
			set
			{
				this.m_iProgress = value;
				Refresh();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Without a bitmap, only the background painted by the base class appears.
			if(m_bitmapSplash==null)return;

			try
			{
				Graphics displayGraphics = e.Graphics;
				displayGraphics.PageUnit = GraphicsUnit.Pixel;

				// Hintergrund ist das Bitmap (z.B. 570/300)
				displayGraphics.DrawImage(m_bitmapSplash,new Rectangle(0,0,Width,Height),new Rectangle(0,0,m_bitmapSplash.Width,m_bitmapSplash.Height),GraphicsUnit.Pixel);

				// Setting Size inside OnPaint makes later paints use the bitmap's size; the first
				// paint stretches the bitmap to whatever size the control had then.
				int iBitmapWidth = m_bitmapSplash.Width;
				int iBitmapHeight = m_bitmapSplash.Height;

				// Die Control-Größe wird auf das Bitmap hochgesetzt
				this.Size = new Size(iBitmapWidth,iBitmapHeight);

				// The fonts below use pixel units, so their sizes are pixel heights. width carries
				// the title's measured width so the version can be placed next to it.
				float width = 0.0f;
				if(m_strTitle != null && m_strTitle.Length > 0)
				{
					// TITEL
					using(Font font = new Font(m_strFont,20.0f,displayGraphics.PageUnit))
					{
						displayGraphics.DrawString(m_strTitle,font,Brushes.White,20,250);
						width = displayGraphics.MeasureString(m_strTitle,font).Width;
					}

					// VERSION
					if(m_strVersion != null && m_strVersion.Length > 0)
					{
						using(Font font = new Font(m_strFont,14.0f,displayGraphics.PageUnit))
						{
							// Example: a title 180 pixels wide puts the version at x = 20+180+5 =
							// 205, drawn 5 pixels lower than the title.
							displayGraphics.DrawString(m_strVersion,font,Brushes.White,20.0f + width + 5.0f,255.0f);
						}
					}
				}
				
				// ADDRESSE UNTEN
				using(Font font = new Font(m_strFont,11.0f,displayGraphics.PageUnit))
				{
					string address = GetAddressLine();
					string tcopyright = this.GetCopyrightLine();
					displayGraphics.DrawString(address,font,Brushes.White,20.0f,(float)(iBitmapHeight-26));
					width = displayGraphics.MeasureString(tcopyright,font).Width;
					displayGraphics.DrawString(tcopyright,font,Brushes.White,(float)(iBitmapWidth-20-width),(float)(iBitmapHeight-26));
				}

				if(m_strSlogan1 != null && m_strSlogan1.Length > 0)
				{
					using(Font font = new Font(m_strFont,14.0f,displayGraphics.PageUnit))
					{
						width = displayGraphics.MeasureString(m_strSlogan1,font).Width;
						displayGraphics.DrawString(m_strSlogan1,font,Brushes.Black,20f,44f);
					}
				}

				if(m_strSlogan2 != null && m_strSlogan2.Length > 0)
				{
					using(Font font = new Font(m_strFont,14.0f,displayGraphics.PageUnit))
					{
						width = displayGraphics.MeasureString(m_strSlogan2,font).Width;
						displayGraphics.DrawString(m_strSlogan2,font,Brushes.Black,20f,74.0f);
					}
				}

				
				if(this.m_iProgress>0)
				{
					// Integer maths: Progress 50 on a 570-pixel bitmap gives a 285-pixel bar. The
					// bar starts 2 pixels above the bottom, so only that strip lies on the bitmap.
					displayGraphics.FillRectangle(Brushes.Orange,0,iBitmapHeight-2,this.m_iProgress*iBitmapWidth/100,10);
				}
			}
			catch
			{
			}
		}

		public string GetCopyrightLine()
		{
			// Kopierrecht-Text
			string result = this.m_strCopyright1   + "   |   " +
				this.m_strCopyright2 ;
			return result;
		}

		/// <summary>
		/// Before SetAddress the fields are null, which string concatenation treats as empty, so
		/// the line holds just the separators.
		/// </summary>
		public string GetAddressLine()
		{
			// Addresse im unteren Teil

			string result = this.m_strAddress1 + "   |   " +
				this.m_strAddress2 + "   |   " +
				this.m_strAddress3;
			return result;
		}
	}
}
