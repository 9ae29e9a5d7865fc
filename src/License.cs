/*
 * Shows a dialog that takes a license key as four four-digit numeric fields, decodes it, and
 * writes product and feature flags into a Config built on the given Database. The constructor
 * picks an info text based on license type and program type, then lays out the four boxes and the
 * OK and Cancel buttons. Typing four digits in a box moves focus to the next box. OK either
 * applies a demo profile (all boxes empty on a new license) or runs CheckLicenseKey, which checks
 * each part with CheckSubSerial and fills m_iSet, m_iVersion and m_iCountry; those decoded values
 * then choose which Config flags are written. The static Set* methods write fixed baseline flag
 * profiles into a Config passed in by the caller.
 */
namespace Obbera.EasySoft
{
#region using directives
using System;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

using Obbera.Base;
using Obbera.DB;
using Obbera.UI;
using Obbera.UI.Controls;
using Obbera.UI.Errors;
using Obbera.Instrument;
#endregion

	internal class License : Form
	{
		private System.Windows.Forms.Panel m_panel;
		private TButtonX m_buttonOK;
		private TButtonX m_buttonCancel;
		private TTextBox m_textBox1;
		private TTextBox m_textBox2;
		private TTextBox m_textBox3;
		private TTextBox m_textBox4;
		/// <summary>
		/// Source of the icon, button captions, localized texts and error messages.
		/// </summary>
		private	ResourceManager m_rm;
		private Database m_database;
		private ProgramType m_programType;
		private LicenseType m_licenseType;
		/// <summary>
		/// Filled by CheckLicenseKey from the entered key; each is -1 until a decode succeeds.
		/// </summary>
		private int m_iBuild;
		private int m_iSet;
		private int m_iVersion;
		private int m_iCountry;

		/// <summary>
		/// Builds the whole layout in code: positions follow from the button sizes and from
		/// UIDefaults.ScaleFactor, not from fixed coordinates.
		/// </summary>
		public License( ResourceManager rm, Database database, LicenseType licenseType, ProgramType programType )
		{
			m_rm = rm;
			m_database = database;
			m_licenseType = licenseType;
			m_programType = programType;

			this.Font = UIDefaults.DialogFont;
			// Paired with ResumeLayout(false) further down, so the many size and position changes
			// are not laid out one by one.
			this.SuspendLayout();

			// The toolbars manager, docked to this form, supplies the Office 2007 compatible
			// rounded frame style.
			Infragistics.Win.UltraWinToolbars.UltraToolbarsManager toolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager();
			toolbarsManager.Office2007UICompatibility = true;
			toolbarsManager.FormDisplayStyle = Infragistics.Win.UltraWinToolbars.FormDisplayStyle.RoundedSizable;
			toolbarsManager.DockWithinContainer = this;

			FormBorderStyle = FormBorderStyle.FixedDialog;
			Icon = (Icon) m_rm.GetObject( "ObberaIcon" );
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			BackColor = UIDefaults.BackColor;

			m_panel = new System.Windows.Forms.Panel();
            m_panel.Dock = DockStyle.Fill;
			m_panel.BackColor = Color.Transparent;
			this.Controls.Add( m_panel );

			// Licenses that are new or expired center on the screen; updates, and any other value,
			// center on the parent window.
			switch ( licenseType )
			{
				case LicenseType.New:
				case LicenseType.Expired:
					StartPosition = FormStartPosition.CenterScreen;
				break;
				case LicenseType.Update:
				default:
					StartPosition = FormStartPosition.CenterParent;
				break;
			}

			m_buttonOK = new TButtonX( m_rm, "OK" );
			m_buttonCancel = new TButtonX( m_rm, "Cancel" );

			// Hinweistexte
			TInfoBox inIn = new TInfoBox( String.Empty, 10, 16, 216, 120 );
			// For a new license with a program type other than the three listed, no case matches
			// and the info text stays empty.
			switch ( licenseType )
			{
				case LicenseType.New:
					switch( programType )
					{
						case ProgramType.EasyEmission: inIn.Text = Localize.GetText( rm, "WelcomeLicense.Text" ); break;
						case ProgramType.EasyHeat: inIn.Text = Localize.GetText( rm, "WelcomeLicenseEasyheat.Text" ); break;
						case ProgramType.EasyKool: inIn.Text = Localize.GetText( rm, "WelcomeLicenseEasyKool.Text" ); break;
					}
				break;
				case LicenseType.Update:
					inIn.Text = Localize.GetText( rm, "UpdateLicense.Text" );
				break;
				case LicenseType.Expired:
					inIn.Text = Localize.GetText( rm, "ExpiredLicense.Text" );
				break;
			}

			m_panel.Controls.Add( inIn );

			// Serienfenster
			m_textBox1 = new TTextBox();
			// The numeric mask and four-character limit match CheckSubSerial, which rejects any
			// part that is not exactly four digits.
			m_textBox1.Top = 150;
			m_textBox1.Masked = TTextBox.Mask.Numeric;
			m_textBox1.MaxLength = 4;
			m_textBox1.TextChanged += new System.EventHandler( this.OnText1Changed );
			m_textBox1.TabIndex = 1;
			m_panel.Controls.Add( m_textBox1 );

			m_textBox2 = new TTextBox();
			m_textBox2.Top = 150;
			m_textBox2.Masked = TTextBox.Mask.Numeric;
			m_textBox2.MaxLength = 4;
			m_textBox2.TextChanged += new System.EventHandler( this.OnText2Changed );
			m_textBox2.TabIndex = 2;
			m_panel.Controls.Add( m_textBox2 );

			m_textBox3 = new TTextBox();
			m_textBox3.Top = 150;
			m_textBox3.Masked = TTextBox.Mask.Numeric;
			m_textBox3.MaxLength = 4;
			m_textBox3.TextChanged += new System.EventHandler( this.OnText3Changed );
			m_textBox3.TabIndex = 3;
			m_panel.Controls.Add( m_textBox3 );

			m_textBox4 = new TTextBox();
			m_textBox4.Top = 150;
			m_textBox4.Masked = TTextBox.Mask.Numeric;
			m_textBox4.MaxLength = 4;
			m_textBox4.TextChanged += new System.EventHandler( this.OnText4Changed );
			m_textBox4.TabIndex = 4;
			m_panel.Controls.Add( m_textBox4 );

			// Buttons
			m_buttonOK.Left = 10;
			// The buttons sit 15 pixels below the row of key boxes; every box has the same Top, so
			// m_textBox1 stands for the row.
			m_buttonOK.Top = m_textBox1.Bottom + 15;
			m_buttonOK.TabIndex = 5;
			m_buttonOK.Click += new System.EventHandler( this.OnButtonOK );
			// Enter triggers OnButtonOK and Escape triggers OnButtonCancel through the
			// AcceptButton and CancelButton settings.
			AcceptButton = m_buttonOK;
			m_panel.Controls.Add( m_buttonOK );

			m_buttonCancel.Left = m_buttonOK.Right + 15;
			m_buttonCancel.Top = m_buttonOK.Top;
			m_buttonCancel.TabIndex = 6;
			m_buttonCancel.Click += new System.EventHandler( this.OnButtonCancel );
			CancelButton = m_buttonCancel;
			m_panel.Controls.Add( m_buttonCancel );

			// Breiten anpassen
			int nBuffer = ( m_buttonOK.Width - 15 ) / 2;
			m_textBox1.Left = 10;
			m_textBox1.Width = nBuffer;
			m_textBox2.Left = m_textBox1.Right + 15;
			m_textBox2.Width = nBuffer;
			m_textBox3.Left = m_textBox2.Right + 15;
			m_textBox3.Width = nBuffer;
			m_textBox4.Left = m_textBox3.Right + 15;
			m_textBox4.Width = nBuffer;

			// The form size adds scaled margins beyond the Cancel button, so the frame grows with
			// the display scale factor.
			Width = m_buttonCancel.Right + (int)(24 * UIDefaults.ScaleFactor);
			Height = m_buttonCancel.Bottom + 35 + (int)(40 * UIDefaults.ScaleFactor);
			Text = Localize.GetText( rm, "LicenseKey" );

			this.ResumeLayout( false );

			// Done after layout resumes so the info box ends exactly at the right edge of the
			// fourth key box.
			inIn.Width = m_textBox4.Right - inIn.Left;

			m_textBox1.Focus();
		}

		/// <summary>
		/// Either applies a demo profile or decodes the key, then chooses Config flags based on
		/// program type, m_iSet and m_iVersion. Each accepted case sets the result to OK, closes
		/// and returns; every other path ends in error 1002.
		/// </summary>
		private void OnButtonOK(object sender, System.EventArgs e)
		{
			// Abort remains the result on every path that does not reach an OK return.
			DialogResult = DialogResult.Abort;
			Config config = new Config( m_database );

			// Lizenzschluessel zusammensetzen
			string strKey = m_textBox1.Text + "-" +
				m_textBox2.Text + "-" +
				m_textBox3.Text + "-" +
				m_textBox4.Text;

			// Demo
			if ( m_textBox1.Text.Length == 0 && m_textBox2.Text.Length == 0 &&
				m_textBox3.Text.Length == 0 && m_textBox4.Text.Length == 0 &&
				m_licenseType == LicenseType.New )
			{
				// Standard-Demo

                config.IsDemo = true;
                // The demo profile applies only when all boxes are empty and the license type is
                // New. Empty boxes on an update or expired license fail the length check in
                // CheckSubSerial and show error 1002 instead.
                switch (m_programType)
                {
                    case ProgramType.EasyHeat:
                        config.IsObbera350 = false;
                        config.IsObbera350_2010 = false;
                        config.IsObbera360 = false;
                        config.HasComplianceTest = false;
                     break;
                    case ProgramType.EasyEmission:
                        config.IsObbera330 = true;
                        config.IsObbera350 = false;
                        config.IsObbera350_2010 = true;
                        config.IsObbera360 = false;
                        config.HasComplianceTest = false;
                     break;
                    case ProgramType.EasyKool:
                        config.IsObbera350_2010 = false;
                        config.IsObbera560 = true;
                     break;
                }
             
                DialogResult = DialogResult.OK;
			    Close();
				return;
			}

			// Seriennummer überprüfbar ?
			if ( !CheckLicenseKey() )
			{
				// Error 1002 covers every rejected key: a failed decode here, an unknown country
				// code for version 104, and any unmatched combination at the end.
				Error.showError( this, m_rm, 1002 );
				return;
			}
            // Only set value 35 is accepted. Any other set, or a version without a case for the
            // current program type, falls through to the final error.
            if (m_iSet == 35)
            {
                if (m_programType == ProgramType.EasyHeat)
                {
                    // Versions 71 and 72 clear the demo state; version 72 also clears the mobile
                    // demo flag.
                    if (m_iVersion == 71)
                    {
                        config.IsDemo = false;
                        config.LicenseKey = strKey;
                        DialogResult = DialogResult.OK;
                        Close();
                        return;
                    }
                    if (m_iVersion == 72)
                    {
                        config.IsDemo = false;
                        config.LicenseKey = strKey;
                        config.IsDemoMobile = false;
                        DialogResult = DialogResult.OK;
                        Close();
                        return;
                    }
                    if (m_iVersion == 73)
                    {
                        // Version 73 is accepted only when the Config is already out of demo mode;
                        // in demo mode it falls through to error 1002.
                        if (!config.IsDemo)
                        {
                            config.IsDemoMobile = false;
                            config.LicenseKey = strKey;
                            DialogResult = DialogResult.OK;
                            Close();
                            return;
                        }
                    }
                }
                if (m_programType == ProgramType.EasyKool)
                {
                    // For the EasyKool program, version 85 ends demo mode and enables the 560
                    // flag. The same number means something else under EasyEmission.
                    if (m_iVersion == 85)
                    {
                        if (config.IsDemo)
                         config.IsDemo = false;
                        config.LicenseKey = strKey;
                        config.IsObbera560 = true;
                        DialogResult = DialogResult.OK;
                        Close();
                        return;
                    }
                }
                //Obbera330
                if (m_programType == ProgramType.EasyEmission)
                {
                    // In the EasyEmission versions, the demo block first clears flags left over
                    // from the demo profile, then sets the flags this version grants.
                    if (m_iVersion == 80)       // EasyEmission 5.3
                    {
                        if (config.IsDemo)
                        {
                            config.IsDemo = false;
                            config.IsObbera350 = false;
                            config.IsObbera360 = false;
                        }
                        config.IsObbera330 = true;
                        config.IsObbera350 = true;
                        config.HasComplianceTest = false;
                        config.LicenseKey = strKey;
                        DialogResult = DialogResult.OK;
                        Close();
                        return;
                    }
                    if (m_iVersion == 81)       // EasyEmission 6.0
                    {
                        if (config.IsDemo)
                        {
                            config.IsDemo = false;
                            config.IsObbera330 = false;
                            config.IsObbera360 = false;
                        }
                        config.LicenseKey = strKey;
                        config.IsObbera330 = true;
                        config.IsObbera350 = true;
                        config.HasComplianceTest = false;
                        // The current culture's LCID is stored as the country; for example, German
                        // (Germany) gives 1031.
                        config.Country350 = (ushort)System.Globalization.CultureInfo.CurrentCulture.LCID;
                        DialogResult = DialogResult.OK;
                        Close();
                        return;
                    }
                    if (m_iVersion == 82)       // EasyEmission3
                    {
                        if (config.IsDemo)
                        {
                            config.IsDemo = false;
                            config.IsObbera330 = false;
                            config.IsObbera350 = false;
                        }
                        config.IsObbera360 = true;
                        config.LicenseKey = strKey;
                        DialogResult = DialogResult.OK;
                        Close();
                        return;
                    }
                    if (m_iVersion == 83)       // EasyParrallel
                    {
                        if (config.IsDemo)
                        {
                            config.IsDemo = false;
                            config.IsObbera330 = false;
                            config.IsObbera350 = true;
                        }
                        config.IsObbera350Parallel = true;
                        config.LicenseKey = strKey;
                        DialogResult = DialogResult.OK;
                        Close();
                        return;
                    }
                    if (m_iVersion == 84)       // EasyMaritime
                    {
                        if (config.IsDemo)
                        {
                            config.IsDemo = false;
                            config.IsObbera330 = false;
                            config.IsObbera350 = true;
                        }

                        config.IsObbera350Maritime = true;
                        config.LicenseKey = strKey;
                        config.HasComplianceTest = false;
                        DialogResult = DialogResult.OK;
                        Close();
                        return;
                    }
                    if (m_iVersion == 85)       // Compliance Test                    
                    {
                        // The compliance test add-on needs a full license already in place. It
                        // stores DateTime.MinValue as the demo date, which no date comparison can
                        // treat as recent.
                        if (!config.IsDemo)
                        {                            
                            // Set compliance test to true and remember date
                            config.ComplianceTestingDemoDate = System.DateTime.MinValue;
                            config.HasComplianceTest = true;
                            config.LicenseKey = strKey;
                            DialogResult = DialogResult.OK;
                            Close();
                            return;
                        }
                    }
                    if( m_iVersion == 86 )     // EasyEmission 7.0
                    {
                        // When no compliance test is installed yet, today's date is stored as the
                        // start of the compliance test demo period.
                        if ( !config.HasComplianceTest )
                        {
                             // Started EasyEmission first time, Compliance Test was not installed
                             // remember date for expiration
                             config.ComplianceTestingDemoDate = System.DateTime.Today;
                        }
                        config.LicenseKey = strKey;
                        DialogResult = DialogResult.OK;
                        Close();
                        return;
                    }
                    if( m_iVersion == 90 )
                    {
                        if ( !config.IsDemo )
                        {
                            // Versions 90 and 91 each add one device flag, and only outside demo
                            // mode.
                            config.IsObbera330 = true;
                            config.LicenseKey = strKey;
                            DialogResult = DialogResult.OK;
                            Close();
                            return;
                        }
                    }
                    if( m_iVersion == 91 )
                    {
                        if ( !config.IsDemo )
                        {
                            config.IsObbera350 = true;
                            config.LicenseKey = strKey;
                            DialogResult = DialogResult.OK;
                            Close();
                            return;
                        }
                    }
                    if (m_iVersion == 120)
                    {
                        // Version 120 grants admin rights without checking or changing demo mode.
                        config.IsAdmin = true;
                        config.LicenseKey = strKey;
                        DialogResult = DialogResult.OK;
                        Close();
                        return;
                    }
                    if (m_iVersion == 104)       // Obbera350XL
                    {
                        if (config.IsDemo)
                        {
                            config.IsDemo = false;
                            config.IsObbera330 = false;
                        }
                        config.LicenseKey = strKey;
                        config.HasComplianceTest = false;

                        // The country code comes from the high part of the decoded value,
                        // m_iCountry = decoded / 256.
                        Obbera350.Country350 cash;
                        // Codes 1 to 31 map to a country; any other code, including 0, shows error
                        // 1002 and returns without storing a country.
                        switch (m_iCountry)
                        {
                            case (int)1:
                                cash = Obbera350.Country350.BritishEnglish;
                                break;
                            case (int)2:
                                cash = Obbera350.Country350.France;
                                break;
                            case (int)3:
                                cash = Obbera350.Country350.Spain;
                                break;
                            case (int)4:
                                cash = Obbera350.Country350.Netherlands;
                                break;
                            case (int)5:
                                cash = Obbera350.Country350.Russland;
                                break;
                            case (int)6:
                                cash = Obbera350.Country350.Japan;
                                break;
                            case (int)7:
                                cash = Obbera350.Country350.Italy;
                                break;
                            case (int)8:
                                cash = Obbera350.Country350.Poland;
                                break;
                            case (int)9:
                                cash = Obbera350.Country350.Austria;
                                break;
                            case (int)10:
                                cash = Obbera350.Country350.UnitedStates;
                                break;
                            case (int)11:
                                cash = Obbera350.Country350.Sweden;
                                break;
                            case (int)12:
                                cash = Obbera350.Country350.Germany;
                                break;
                            case (int)13:
                                cash = Obbera350.Country350.China;
                                break;
                            case (int)14:
                                cash = Obbera350.Country350.Belgium;
                                break;
                            case (int)15:
                                cash = Obbera350.Country350.Denmark;
                                break;
                            case (int)16:
                                cash = Obbera350.Country350.Turkey;
                                break;
                            case (int)17:
                                cash = Obbera350.Country350.Switzerland;
                                break;
                            case (int)18:
                                cash = Obbera350.Country350.Romania;
                                break;
                            case (int)19:
                                cash = Obbera350.Country350.Finland;
                                break;
                            case (int)20:
                                cash = Obbera350.Country350.Serbia;
                                break;
                            case (int)21:
                                cash = Obbera350.Country350.CzechRepublic;
                                break;
                            case (int)22:
                                cash = Obbera350.Country350.Hungary;
                                break;
                            case (int)23:
                                cash = Obbera350.Country350.Bulgaria;
                                break;
                            case (int)24:
                                cash = Obbera350.Country350.Norway;
                                break;
                            case (int)25:
                                cash = Obbera350.Country350.Chile;
                                break;
                            case (int)26:
                                cash = Obbera350.Country350.Korea;
                                break;
                            case (int)27:
                                cash = Obbera350.Country350.Slovenia;
                                break;
                            case (int)28:
                                cash = Obbera350.Country350.Croatia;
                                break;
                            case (int)29:
                                cash = Obbera350.Country350.VietnamUnicode;
                                break;
                            case (int)30:
                                cash = Obbera350.Country350.HongKongUnicode;
                                break;
                            case (int)31:
                                cash = Obbera350.Country350.Portugal;
                                break;
                            default:
                                Error.showError( this, m_rm, 1002 );
                                return;
                        }
                        // The chosen enum member is stored through its numeric value, narrowed to
                        // ushort.
                        config.Country350 = (ushort)cash;

                        config.IsObbera350 = true;

                        DialogResult = DialogResult.OK;
                        Close();
                        return;
                    }
                }
            }

			// Reached by a matching set with no matching version, by a program type with no case,
			// and by versions whose demo-state condition did not hold.
			Error.showError( this, m_rm, 1002 );
		}

        /// <summary>
        /// Writes the fixed EasyHeat baseline; it always sets both demo flags, with no parameter to
        /// turn them off.
        /// </summary>
        public static void SetEasyheat( Config config )
        {
            config.IsCustomerManagement = true;
            config.IsTaskManagement = true;
            config.IsObbera300 = false;
            config.IsObbera350 = false;
            config.IsObbera350_2010 = false;
            config.IsLogger = false;
            config.IsPDA = true;
            config.IsDemo = true;
            config.IsDemoMobile = true;
            config.HasComplianceTest = false;
        }

        /// <summary>
        /// Writes the EasyEmission baseline. Demo mode comes from bDemo, while the mobile demo flag
        /// is always set.
        /// </summary>
        public static void SetEasyEmission( Config config, bool bDemo )
        {
            config.IsCustomerManagement = true;
            config.IsTaskManagement = false;
            config.IsObbera300 = false;
            config.IsObbera330 = true;
            config.IsObbera312 = false;
            config.IsObbera314 = false;
            config.IsObbera350 = false;
            config.IsLogger = false;
            config.IsPDA = false;
            config.IsDemo = bDemo;
            config.IsDemoMobile = true;
            config.IsCustomerIDNumeric = false;
            config.IsSystemIDNumeric = false;
            config.SystemShowProposal = true;
            config.CustomerShowProposal = false;
        }

        /// <summary>
        /// Writes the EasyKool baseline: only the 560 device flag is on among the device flags it
        /// touches, and demo mode comes from bDemo.
        /// </summary>
        public static void SetEasyKool( Config config, bool bDemo )
        {
            config.IsCustomerManagement = true;
            config.IsTaskManagement = false;
            config.IsObbera300 = false;
            config.IsObbera312 = false;
            config.IsObbera314 = false;
            config.IsObbera330 = false;
            config.IsObbera350 = false;
            config.IsObbera360 = false;
            config.IsObbera560 = true;
            config.IsLogger = false;
            config.IsPDA = false;
            config.IsDemo = bDemo;
            config.IsCustomerIDNumeric = false;
            config.IsSystemIDNumeric = false;
            config.SystemShowProposal = true;
            config.CustomerShowProposal = false;
        }

        /// <summary>
        /// Writes a baseline with the 350 and logger flags on and demo mode from bDemo; it does not
        /// touch the proposal or ID settings.
        /// </summary>
        public static void SetEnergiemonitor(Config config, bool bDemo)
        {
            config.IsCustomerManagement = true;
            config.IsTaskManagement = false;
            config.IsObbera300 = false;
            config.IsObbera312 = false;
            config.IsObbera314 = false;
            config.IsObbera320 = false;
            config.IsObbera324 = false;
            config.IsObbera330 = false;
            config.IsObbera330_380 = false;
            config.IsObbera330_380_Allowed = false;
            config.IsObbera338 = false;
            config.IsObbera350 = true;
            config.IsObbera350_2010 = false;
            config.IsLogger = true;
            config.IsPDA = false;
            config.IsDemo = bDemo;
        }

		private void OnButtonCancel(object sender, System.EventArgs e)
		{
			// Cancel is the only path that sets DialogResult.Cancel.
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Once the caret passes the fourth character (SelectionStart 4), focus moves on. This
		/// advances the user box by box as digits are typed.
		/// </summary>
		private void OnText1Changed(object sender, System.EventArgs e)
		{
			if ( m_textBox1.SelectionStart > 3 )
				m_textBox2.Focus();
		}

		private void OnText2Changed(object sender, System.EventArgs e)
		{
			if ( m_textBox2.SelectionStart > 3 )
				m_textBox3.Focus();
		}

		private void OnText3Changed(object sender, System.EventArgs e)
		{
			if ( m_textBox3.SelectionStart > 3 )
				m_textBox4.Focus();
		}

		private void OnText4Changed(object sender, System.EventArgs e)
		{
			// A full fourth box moves focus to OK, so Enter or Space can confirm next.
			if ( m_textBox4.SelectionStart > 3 )
				m_buttonOK.Focus();
		}

		/// <summary>
		/// Performs the same decoding steps as CheckLicenseKey, but with int arithmetic throughout.
		/// </summary>
		private bool CheckLicenseKeyOld()
		{
			// Variablen initialisieren
			m_iBuild = -1;
			m_iSet = -1;
			m_iVersion = -1;
			m_iCountry = -1;

			// Key-Teile einlesen
			int iBuild = 3;								// fuer alle gueltig
			int iValue1 = 0;	// Summe
			int iValue2 = 0;	// Uebertrag
			int iModulo = 41;							// 2. Ueberpruefung
			int iSarry1 = 1000000;						// 2. Ueberpruefung
			int iSarry2 = 2400000;						// 2. Ueberpruefung

			string[] astrKey = new string[4];
			astrKey[0] = m_textBox1.Text;
			astrKey[1] = m_textBox2.Text;
			astrKey[2] = m_textBox3.Text;
			astrKey[3] = m_textBox4.Text;

			// Key-Teile ueberpruefen
			for(int n=0; n<4; n++)
			{
				int iNr = CheckSubSerial( iBuild, astrKey[n], n );
				if ( iNr < 0 )
					return false;

				iValue1 *= 997;
				iValue2 *= 997;
				iValue1 += iNr;
				if ( iValue1 > iSarry2 )					//	Sarry-Problem
				{
					int iBuffer = iValue1 / iSarry1;
					iValue1 = iValue1 % iSarry1;
					iValue2 += iBuffer;
				}
			}

			// Abschlusstest auf Sets
			int iTest = (iValue1 % iModulo + iValue2 * (iSarry1 % iModulo)) % iModulo;

			// Abschlusstest auf Version
			int lTest = iValue1 / iModulo + iValue2 * (iSarry1 / iModulo) + iValue2 * (iSarry1 % iModulo) / iModulo + (iValue2 * (iSarry1 % iModulo) % iModulo + iValue1 % iModulo) / iModulo;
			int[] alTest = new int[16];
			int nt = 0;
			while(lTest != 0 && nt < 16)
			{
				alTest[nt] = lTest % 10;
				nt++;
				lTest /= 10;
			}

			int iVersion = iBuild + iTest;
			for(int n=0; n<nt; n++)
			{
				iVersion *= 37;
				iVersion += alTest[n];
				iVersion %= 41387;
			}

			m_iBuild = iBuild;
			m_iSet = iTest;
			m_iVersion = iVersion % 256;					// Das ist die eigentliche Version
			m_iCountry = iVersion / 256;					// Sprache und weitere Optionen

			return true;
		}

		/// <summary>
		/// Turns the four parts into one number N = p0*997^3 + p1*997^2 + p2*997 + p3, where each
		/// part value is 0 to 999. It splits N into N mod 41 (the set) and a folded digit hash of N
		/// / 41 (version and country). It returns false only when a part fails CheckSubSerial.
		/// </summary>
		private bool CheckLicenseKey()
		{
			// Variablen initialisieren
			m_iBuild = -1;
			m_iSet = -1;
			m_iVersion = -1;
			m_iCountry = -1;

			// Key-Teile einlesen
			long iBuild = 3;								// fuer alle gueltig
			// long is needed because iValue1 can reach 2,400,000*997+999, about 2.39 billion,
			// which is above the int limit before the carry step runs.
			long iValue1 = 0;	// Summe
			long iValue2 = 0;	// Uebertrag
			long iModulo = 41;							// 2. Ueberpruefung
			long iSarry1 = 1000000;						// 2. Ueberpruefung
			long iSarry2 = 2400000;						// 2. Ueberpruefung

			string[] astrKey = new string[4];
			astrKey[0] = m_textBox1.Text;
			astrKey[1] = m_textBox2.Text;
			astrKey[2] = m_textBox3.Text;
			astrKey[3] = m_textBox4.Text;

			// Key-Teile ueberpruefen
			for(int n=0; n<4; n++)
			{
				long iNr = CheckSubSerial( (int)iBuild, astrKey[n], n );
				if ( iNr < 0 )
					return false;

				// The pair stands for N = iValue2*1,000,000 + iValue1, so both halves are
				// multiplied by 997 to scale N.
				iValue1 *= 997;
				iValue2 *= 997;
				iValue1 += iNr;
				// Carry example: with every part at 999, the third step gives 997,002*997+999 =
				// 994,011,993, which is above 2,400,000; 994 millions move to iValue2 and iValue1
				// keeps 11,993.
				if ( iValue1 > iSarry2 )					//	Sarry-Problem
				{
					long iBuffer = iValue1 / iSarry1;
					iValue1 = iValue1 % iSarry1;
					iValue2 += iBuffer;
				}
			}

			// Abschlusstest auf Sets
			long iTest = (iValue1 % iModulo + iValue2 * (iSarry1 % iModulo)) % iModulo;

			// Abschlusstest auf Version
			long lTest = iValue1 / iModulo + iValue2 * (iSarry1 / iModulo) + iValue2 * (iSarry1 % iModulo) / iModulo + (iValue2 * (iSarry1 % iModulo) % iModulo + iValue1 % iModulo) / iModulo;
			// iTest is N mod 41 and lTest is N / 41, rounded down, computed without forming N by
			// using 1,000,000 = 41*24390 + 10. The loop stores the decimal digits of lTest, lowest
			// digit first.
			long[] alTest = new long[16];
			long nt = 0;
			while(lTest != 0 && nt < 16)
			{
				alTest[nt] = lTest % 10;
				nt++;
				lTest /= 10;
			}

			// The digit hash starts from build plus set and folds each digit in with factor 37,
			// modulo 41387, so the result lies in 0 to 41386.
			long iVersion = iBuild + iTest;
			for(int n=0; n<nt; n++)
			{
				iVersion *= 37;
				iVersion += alTest[n];
				iVersion %= 41387;
			}

			m_iBuild = (int)iBuild;
			m_iSet = (int)iTest;
			// The hash is split in base 256. For example, 3176 gives version 3176 % 256 = 104 and
			// country 3176 / 256 = 12.
			m_iVersion = (int)(iVersion % 256);					// Das ist die eigentliche Version
			m_iCountry = (int)(iVersion / 256);					// Sprache und weitere Optionen

			return true;
		}


		/// <summary>
		/// Checks one four-digit part: the first three digits are the value and the fourth is a
		/// check digit derived from them, the build and the part index. It returns the value 0 to
		/// 999, or -1 on any mismatch or conversion error.
		/// </summary>
		private int CheckSubSerial( int iBuild, string strPart, int iPart )
		{
			int iNr;

			try
			{
				// Because the part index feeds into the seed, identical digits in different boxes
				// produce different check digits.
				int iBase = iBuild + iPart;
				if ( strPart.Length != 4 )
					return -1;
				string strChar = strPart.Substring( 0, 3 );
				string strCheck = strPart.Substring( 3, 1 );

				// Works through the three value digits from right to left. After each step iBase
				// is below 1019, so 43219 - iBase*13 - digit stays positive. Example: part 0 with
				// build 3 and digits 000 runs 3 → 381 → 401 → 57, giving check digit 7.
				for (int i=2; i>=0; --i)					// 13 / 43219 / 17 / 1019
				{
					string strValue = strPart.Substring( i, 1 );
					// A non-digit character makes Convert.ToInt32 throw, and the catch turns that
					// into -1.
					int iValue = Convert.ToInt32( strValue );
					iBase *= 13;
					iBase += iValue;
					iBase = 43219 - iBase;
					iBase *= 17;
					iBase ++;
					iBase %= 1019;
				}

				iBase %= 10;

				// Only the last decimal digit of the folded value is compared with the fourth
				// character.
				if ( iBase != Convert.ToInt32( strCheck ) )
					return -1;

				iNr = Convert.ToInt32( strChar );
			}
			catch
			{
				iNr = -1;
			}

			return iNr;
		}
	}
}
