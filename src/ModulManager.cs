/*
 * Loads plug-in modules from Modul*.dll files beside this assembly, builds ribbon tabs and quick
 * access buttons for them, and switches which module fills the main panel. The constructor creates
 * each module, keeps it in a ModulCache and subscribes to its events. AddMenu must run next,
 * because the quick access toolbar, button checking and state events all use the ribbon buttons it
 * creates. Tool clicks, links raised by modules and the back command all end in NewModulSelected,
 * which deactivates the current module, records a history entry and activates the new one.
 * Customer, system, measurement, employee and task context is held here and pushed to every module
 * whenever any module reports a change.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Collections;
using Infragistics.Win.UltraWinToolbars;
using Obbera.UI;
using Obbera.UI.Errors;
using Obbera.DB;
using Obbera.Modul;
using Obbera.Base;
using Infragistics.Win;
using Infragistics.Win.FormattedLinkLabel;
using Infragistics.Win.UltraWinStatusBar;


namespace Obbera.EasySoft
{
	internal class ModulManager
	{
		/// <summary>
		/// Pairs a loaded module with the index it reported at load time, its ribbon button and
		/// whether it is the module currently shown in the panel. The button stays null until
		/// AddMenu creates one, and the module with index 1 never gets one.
		/// </summary>
		internal class ModulCache
		{
			public ModulCache(Obbera.Modul.Interface modul, int modulIndex)
			{
				m_modul = modul;
				m_modulIndex = modulIndex;
				m_buttonTool = null;
				m_active = false;
			}

			public Obbera.Modul.Interface Modul
			{
				get
				{
					return m_modul;
				}
				set
				{
					m_modul = value;
				}
			}

			public int ModulIndex
			{
				get
				{
					return m_modulIndex;
				}
				set
				{
					m_modulIndex = value;
				}
			}

			public Infragistics.Win.UltraWinToolbars.StateButtonTool ButtonTool
			{
				get
				{
					return m_buttonTool;
				}
				set
				{
					m_buttonTool = value;
				}
			}

			public bool Active
			{
				get
				{
					return m_active;
				}
				set
				{
					m_active = value;
				}
			}

			Obbera.Modul.Interface m_modul;
			int m_modulIndex;
			Infragistics.Win.UltraWinToolbars.StateButtonTool m_buttonTool;
			bool m_active;
		}

		/// <summary>
		/// Needs the main window for titles, logging and the back button, and the resource manager
		/// for error texts. Panel and the status panels are not set here; the owner must assign
		/// them through their properties before module switching, progress or status text is used.
		/// </summary>
		public ModulManager(EasysoftMain main, System.Resources.ResourceManager rm, Obbera.DB.Database database, Obbera.Base.ProgramType programType)
		{
			m_mainWindow = main;
			m_rm = rm;
			m_moduls = new ArrayList();
			m_modulHistoryList = new ArrayList();
			m_panel = null;
			m_bSetChecked = false;
			m_database = database;
			m_strActualCustomerID = string.Empty;
			m_strActualCustomerName = string.Empty;
			m_strActualSystemID = string.Empty;
			m_strActualMeasurementID = string.Empty;
			m_strActualEmployeeID = string.Empty;
			m_strActualTaskID = string.Empty;
			m_iActualMeasureType = -1;
			m_bActivating = false;
			// Drives the moving progress bar in the please-wait mode of OnProgress; it starts off
			// and ticks every 100 ms once enabled.
			m_timer = new Timer();
			m_timer.Enabled = false;
			m_timer.Interval = 100;
			m_timer.Tick += new EventHandler(OnTimerTick);

			// Load all Moduls
			Obbera.Modul.UserRights userRights = Obbera.Modul.UserRights.READ_MODIFY;
			// Every module is asked, with the fixed READ_MODIFY rights and this config, whether it
			// should appear for the given program type.
			Obbera.DB.Config config = new Obbera.DB.Config(database);
			// With a debugger attached, each module's small bitmap is probed; a failure shows
			// error 1011 and the load goes on.
			bool bDebug = System.Diagnostics.Debugger.IsAttached;
			// Modules are searched for in the directory that holds this class's assembly, not in
			// the working directory.
			FileInfo obberaObjectFile = new FileInfo(GetType().Assembly.Location);
			DirectoryInfo directoryInfo = new DirectoryInfo(obberaObjectFile.DirectoryName);
			// Loading and type enumeration sit outside the try below, so an exception from
			// LoadFrom or GetTypes leaves the constructor.
			foreach (FileInfo fileInfo in directoryInfo.GetFiles("Modul*.dll"))
			{
				// A file with this name, compared in upper case, is never loaded.
				if (fileInfo.Name.ToUpperInvariant() == "MODULTESTO360.DLL")
					continue;
				Assembly assembly = Assembly.LoadFrom(fileInfo.FullName);
				foreach (Type type in assembly.GetTypes())
				{
					if (type.IsAbstract)
					{
						continue;
					}
					try
					{
						// Walks up the base types and stops at the first framework type. Only
						// types derived from Obbera.Modul.Interface are created, and the break
						// after a match makes one instance per type. Any exception while probing
						// or creating a type just skips that type.
						for (Type baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
						{
							if (baseType.ToString().StartsWith("System."))
								break;

							if (baseType.ToString().Equals("Obbera.Modul.Interface"))
							{
								object obj = Activator.CreateInstance(type);
								Obbera.Modul.Interface modul = (Obbera.Modul.Interface)obj;
								if (bDebug)
								{
									try
									{
										modul.GetSmallBitmap();
									}
									catch
									{
										// The index is printed as its ModulIndex enum name.
										Error.showErrorText(m_rm, 1011, ((Obbera.Modul.ModulIndex)modul.GetIndex()).ToString());
									}
								}

                                // A module that reports an index already in m_moduls shows error
                                // 1000 with that index and is not added. The first module loaded
                                // with a given index wins, so indices in the cache stay unique.
                                bool bModulAlreadyExists = false;
                                foreach (ModulCache modulCache in m_moduls)
                                {
                                    Obbera.Modul.Interface existModul =  modulCache.Modul;
                                    if (existModul.GetIndex() == modul.GetIndex())
                                    {
                                        Error.showErrorText(m_rm, 1000, Convert.ToString(modul.GetIndex()));
                                        bModulAlreadyExists = true;
                                    }
                                }
                                // ShowModul is still called for a duplicate, but only a
                                // non-duplicate that returns true is cached and wired to the
                                // handlers below.
                                if (modul.ShowModul(programType, userRights, config))
								{
									if (!bModulAlreadyExists)
									{
									    ModulCache modulCache = new ModulCache(modul, modul.GetIndex());
									    m_moduls.Add(modulCache);
										
										// All events of a module go to this manager, which
										// rebroadcasts context changes to every module, including
										// the one that raised them.
										modul.CustomerChanged += new Obbera.Modul.CustomerChanged(OnCustomerChanged);
										modul.SystemChanged += new Obbera.Modul.SystemChanged(OnSystemChanged);
										modul.MeasurementChanged += new Obbera.Modul.MeasurementChanged(OnMeasurementChanged);
										modul.MeasureTypeChanged += new Obbera.Modul.MeasureTypeChanged(OnMeasureTypeChanged);
										modul.ComplianceTestingConfigChanged += new System.EventHandler(OnComplianceTestingConfigChanged);
										modul.EmployeeChanged += new Obbera.Modul.EmployeeChanged(OnEmployeeChanged);
										modul.TaskChanged += new Obbera.Modul.TaskChanged(OnTaskChanged);
										modul.LinkModul += new Obbera.Modul.LinkModul(OnLinkModul);
										modul.ModulState += new Obbera.Modul.ModulState(OnModulState);
										modul.LogMessage += new Obbera.Base.Log.LogEvent(OnLogEvent);
                                        modul.Progress += new Obbera.Modul.Progress(OnProgress);
										modul.ModulHeader += new ModulHeader(OnModulHeaderChanged);
										modul.StatusText += new StatusText(OnStatusText);
									}
								}
								// Ends the base-type walk once the instance has been handled,
								// whether or not it was kept.
								break;
							}
						}
					}
                    catch
                    {
                    }
				}
			}
		}

		/// <summary>
		/// Builds one ribbon tab per category by repeated minimum search rather than sorting. The
		/// outer loop finds the unplaced module with the smallest index above the last one taken,
		/// and its category becomes the next tab. The inner loop then adds every module of that
		/// category in ascending index order. Example: indices 3 (category B), 5 (A) and 7 (A) give
		/// tab B with 3, then tab A with 5 and 7.
		/// </summary>
		public void AddMenu(Infragistics.Win.UltraWinToolbars.UltraToolbarsManager toolbarsManager)
		{
			int actualModulIndex = Int32.MinValue;
			int bestModulIndex = Int32.MaxValue;
			int actualToolIndex = Int32.MinValue;
			int bestToolIndex = Int32.MaxValue;

            ArrayList tabCategories = new ArrayList();

			m_toolbarsManager = toolbarsManager;
			ColorScheme scheme = ColorScheme.Instance;
			
			ArrayList allmoduls = new ArrayList();

			// A module placed by an earlier category already has a ButtonTool and is skipped, so
			// each module is placed once.
			while (true)
			{
				bestModulIndex = Int32.MaxValue;
				Obbera.Modul.Interface foundModul = null;
				foreach (ModulCache modulCache in m_moduls)
				{
					Obbera.Modul.Interface modul = modulCache.Modul;
					if (modulCache.ModulIndex == 1)
						continue;

					if (modulCache.ButtonTool == null)
					{
                        int modulIndex = modul.GetIndex();
						// Starting at Int32.MinValue lets any index above that value qualify on
						// the first pass.
						if (modulIndex > actualModulIndex && modulIndex < bestModulIndex)
						{
							foundModul = modul;
							bestModulIndex = modulIndex;
						}
					}
				}
				if (foundModul == null)
				{
					break;
				}

				// Later passes look only above this index, so the loop ends once no higher
				// unplaced index remains.
				actualModulIndex = bestModulIndex;

				// If reading the category throws, a message is shown and the tab is named
				// "unknown". An empty category is replaced by "empty_category".
				string sCategory = "unknown";
				string helpCategory = string.Empty;
				try
				{
					sCategory = foundModul.GetCategory();
					if (sCategory == string.Empty)
					{
						MessageBox.Show("Empty category in module " + foundModul.GetType());
						sCategory = "empty_category";
					}
                    string helpId = foundModul.GetCategoryHelp();
                    if (!String.IsNullOrEmpty(helpId))
                        helpCategory = helpId;
				}
				catch
				{
                    MessageBox.Show("Error reading category");
				}
				tabCategories.Add(sCategory);
				
				RibbonTab tab = new RibbonTab(sCategory, sCategory);
				tab.Caption = sCategory;
				tab.Key = sCategory;
				m_toolbarsManager.Ribbon.Tabs.Add(tab);

				RibbonGroup toolGroup = new RibbonGroup(sCategory, sCategory);
				toolGroup.Settings.ShowToolTips = DefaultableBoolean.True;
				toolGroup.Key = sCategory;

				// The tool search restarts at Int32.MinValue for every category, and categories
				// are matched without regard to case.
				actualToolIndex = Int32.MinValue;
				while (true)
				{
					bestToolIndex = Int32.MaxValue;
					Obbera.Modul.Interface foundTool = null;
					ModulCache foundModulCache = null;
					foreach (ModulCache modulCache in m_moduls)
					{
                        if (modulCache.ModulIndex == 1)
							continue;
						
						Obbera.Modul.Interface modul = modulCache.Modul;
						string sCatModul = modul.GetCategory();
						if (sCatModul.ToUpperInvariant() == sCategory.ToUpperInvariant())
						{
							int modulIndex = modul.GetIndex();
							if (modulIndex > actualToolIndex && modulIndex < bestToolIndex)
							{
								foundModulCache = modulCache;
								foundTool = modul;
								bestToolIndex = modulIndex;
							}
						}
					}
					if (foundTool == null)
					{
						break;
					}

					actualToolIndex = bestToolIndex;

					string sToolName = "unknown";
					string sToolHelp = string.Empty;
					try
					{
						sToolName = foundTool.GetName();
                        sToolHelp = foundTool.GetNameHelp();
                    }
					catch
					{
						MessageBox.Show("Error GetName");
					}

					// A missing large bitmap only shows a message; the button is still created,
					// without a large image.
					Bitmap toolBitmap = foundTool.GetBitmap();
					if (toolBitmap == null)
					{
						MessageBox.Show("Bitmap of module " + sToolName + " is missing.");
					}

					int iIndex	= foundTool.GetIndex();
					// Each placed module is also recorded as a ModulInfo in allmoduls. The list
					// ends up in tab order, and in index order within a tab, and is handed to
					// every module at the end.
					Obbera.Modul.ModulInfo modulInfo = new Obbera.Modul.ModulInfo();
					modulInfo.Name = sToolName;
					modulInfo.Bitmap = toolBitmap;
					modulInfo.Index = iIndex;
					allmoduls.Add(modulInfo);


					// The key is name plus index, so a module named Report with index 12 gets the
					// key Report12. The Tag keeps the plain index.
					StateButtonTool alButton = new StateButtonTool(sToolName + iIndex.ToString());
					alButton.Checked = false;
					alButton.SharedProps.Enabled = foundTool.IsEnabled();
					alButton.SharedProps.ToolTipText = sToolHelp;
					alButton.Tag = iIndex;
					alButton.SharedProps.Caption = sToolName;
					alButton.SharedProps.Spring = false;

					if (toolBitmap != null)
					{
						// The colour of the top-left pixel is treated as background and made
						// transparent.
						toolBitmap.MakeTransparent(toolBitmap.GetPixel(0,0));
						Infragistics.Win.Appearance appLargeImage = new Infragistics.Win.Appearance();
						appLargeImage.Image = toolBitmap;
						alButton.InstanceProps.AppearancesLarge.Appearance = appLargeImage;
					}

					Bitmap smallbm = foundTool.GetSmallBitmap();
					if (smallbm != null)
					{
						smallbm.MakeTransparent(smallbm.GetPixel(0,0));
						Infragistics.Win.Appearance appSmallImage = new Infragistics.Win.Appearance();
						appSmallImage.Image = smallbm;
						alButton.InstanceProps.AppearancesSmall.Appearance = appSmallImage;
					}
					alButton.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;
					toolGroup.Tools.Add(alButton);
					// Setting ButtonTool marks the module as placed for the outer loop. It also
					// lets OnToolClicked, SetCheckedRibbon and the quick access toolbar find the
					// module.
					foundModulCache.ButtonTool = alButton;
				}

				// In each tab, the main window's general group for the category comes before the
				// module group.
				tab.Groups.Add(m_mainWindow.GetGeneralGroup(sCategory));
				tab.Groups.Add(toolGroup);
			}
            // Only after all tabs exist does each placed module get its owning tab and the
            // database. Every module, including one without a button, receives the full ModulInfo
            // list. An exception from one module shows its stack trace, and the loop goes on.
            foreach (ModulCache m in m_moduls)
			{
                try
                {
					if (m.ButtonTool != null)
					{
						m.Modul.SetRibbonTab(m.ButtonTool.OwningRibbonGroup.Tab, m_database);
					}
					m.Modul.AllAvailableModuls(allmoduls);
				}
				catch (System.Exception e)
				{
                    MessageBox.Show(e.StackTrace);
                }
			}
		}

		/// <summary>
		/// Deactivates the module marked active and reports whether it let go. It returns true when
		/// that module deactivated or when no module was active. It returns false when Deactivate
		/// returned false; the module then stays active and its button is checked again. An
		/// exception from Deactivate is logged and shown as error 1012, the loop goes on, and the
		/// method can still return true while that module keeps its Active flag.
		/// </summary>
		public bool CloseModul()
		{
		    // Resets the status text through OnStatusText with default arguments.
		    OnStatusText(this, new StatusTextEventArgs());
            foreach (ModulCache modulCache in m_moduls)
			{
				if (modulCache.Active)
				{
					try
					{
						if (modulCache.Modul.Deactivate())
						{
							Panel.Controls.Clear();
							modulCache.Active = false;
							m_mainWindow.SetTitle(string.Empty, false);
							OnLogEvent(this, new Obbera.Base.Log.LogEventArgs(Obbera.Base.Log.LogType.MODUL, 11, "Module " + modulCache.Modul.GetCategory() + " / " + modulCache.Modul.GetName() + " stopped"));
							GC.Collect();
							return true;
						}
						else
						{
							SetCheckedRibbon(modulCache.ModulIndex);
							return false;
						}
					}
					catch (System.Exception e)
					{
						OnLogEvent(this, new Obbera.Base.Log.LogEventArgs(Obbera.Base.Log.LogType.MODUL, 11, "Deactivate while Close Modul error " + Format.Exception(e)));
						Error.showErrorText(m_rm, 1012, e.Message);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Fills the quick access toolbar from up to 32 config slots, FavoriteIndex1 to
		/// FavoriteIndex32. A slot whose value is 0 is skipped, and "0" is also the default passed
		/// to getValue. The method reads ribbon buttons, so AddMenu must run first and each
		/// favorite must name a module that has a button.
		/// </summary>
		public void AddQuickAccessToolbar(Infragistics.Win.UltraWinToolbars.QuickAccessToolbar qat)
		{
            // Load quickAccessButtons

			Config config = new Config(m_database);
			for (int iCount = 1; iCount <= 32; ++iCount)
			{
				// Convert.ToInt32 throws on a stored value that is not a number.
				int 		iModulIndex = Convert.ToInt32(config.getValue("FavoriteIndex" + iCount.ToString(), "0"));
				if (iModulIndex == 0)
				{
					continue;
				}
				string		sDescription = config.getValue("FavoriteDescription" + iCount.ToString(), string.Empty);
	
				// A slot naming an index that is not in the cache adds nothing.
				foreach (ModulCache modulCache in m_moduls)
				{
                    if (iModulIndex == modulCache.ModulIndex)
					{
                        // Without a stored description, the tooltip of the module's ribbon button
                        // is used.
                        if (sDescription.Length == 0)
                            sDescription = modulCache.ButtonTool.SharedProps.ToolTipText;
                        // The key starts with QAT and the Tag holds the ribbon button; this is how
                        // OnToolClicked maps a favorite click back to its module.
                        Infragistics.Win.UltraWinToolbars.ButtonTool favoriteTool = new ButtonTool("QAT" + iCount.ToString());
                        favoriteTool.Tag = modulCache.ButtonTool;
                        favoriteTool.SharedProps.Caption = modulCache.ButtonTool.SharedProps.Caption;
                        favoriteTool.SharedProps.ToolTipText = sDescription;

                        Infragistics.Win.Appearance appSmallImage = new Infragistics.Win.Appearance();
						// The small bitmap serves both sizes. Without it the large bitmap is used,
						// and if both are missing the favorite gets an empty appearance.
						Bitmap mb = modulCache.Modul.GetSmallBitmap();
						if (mb != null)
						{
							mb.MakeTransparent(mb.GetPixel(0,0));
							appSmallImage.Image = mb;
							favoriteTool.InstanceProps.AppearancesSmall.Appearance = appSmallImage;
							favoriteTool.InstanceProps.AppearancesLarge.Appearance = appSmallImage;
						}
                        else
                        {
							mb = modulCache.Modul.GetBitmap();
							if (mb != null)
							{
								mb.MakeTransparent(mb.GetPixel(0,0));
								appSmallImage.Image = mb;
							}
							favoriteTool.InstanceProps.AppearancesSmall.Appearance = appSmallImage;
							favoriteTool.InstanceProps.AppearancesLarge.Appearance = appSmallImage;
                        }
						qat.Tools.Add(favoriteTool);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Checks the button of the module whose index matches iIndex, brings it into view and
		/// unchecks all the others. m_bSetChecked is raised meanwhile, so OnToolClicked ignores any
		/// ToolClick these changes cause, and it is cleared afterwards.
		/// </summary>
		private void SetCheckedRibbon(int iIndex)
		{
            m_bSetChecked = true;
            foreach (ModulCache modulCache in m_moduls)
			{
				if (modulCache.ButtonTool != null)
				{
					if (modulCache.Modul.GetIndex() == iIndex)
					{
						StateButtonTool tool = modulCache.ButtonTool;
						tool.BringIntoView();
						tool.Checked = true;
					}
					else
					{
                        modulCache.ButtonTool.Checked = false;
					}
				}
			}
            m_bSetChecked = false;
		}

        
        /// <summary>
        /// Switches the panel to selectedModul. With bIgnoreSameModul, a request for the module
        /// already active does nothing. With bSaveHistory, the module being left is pushed,
        /// together with the context at that moment, onto the history used by
        /// ActivatePreviousModule. m_bActivating drops any nested request made during a switch; a
        /// handover while activating works only through the index that Activate returns.
        /// </summary>
        private void NewModulSelected(ModulCache selectedModul, bool bIgnoreSameModul, bool bSaveHistory)
		{
			if (m_bActivating)
				return;
			m_bActivating = true;

            string oldModulName = string.Empty;
            string selectedModulName = string.Empty;

            OnStatusText(this, new StatusTextEventArgs());

			foreach (ModulCache modulCache in m_moduls)
			{
				if (modulCache.Active)
				{
					// ModulCache does not override Equals, so this compares references.
					if (modulCache.Equals(selectedModul) && bIgnoreSameModul)
					{
						m_bActivating = false;
						return;
					}

					try
					{
						if (modulCache.Modul.Deactivate())
						{
							Panel.Controls.Clear();
							modulCache.Active = false;
                            oldModulName = modulCache.Modul.GetName();
							OnLogEvent(this, new Obbera.Base.Log.LogEventArgs(Obbera.Base.Log.LogType.MODUL, 11, "Module " + modulCache.Modul.GetCategory() + " / " + oldModulName + " stopped"));
							GC.Collect();
							if (bSaveHistory)
							{
								// The entry records the module being left and the context current
								// before the switch, which ActivatePreviousModule later restores.
								ModulHistory modulHistory = new ModulHistory(modulCache.ModulIndex, m_strActualCustomerID, m_strActualCustomerName, m_strActualSystemID, m_strActualMeasurementID, m_strActualEmployeeID, m_strActualTaskID, m_iActualMeasureType);
								m_modulHistoryList.Add(modulHistory);
							}
						}
						else
						{
							// The old module refused to leave. The ribbon checks its button
							// again and returns with the old module still active.
							SetCheckedRibbon(modulCache.ModulIndex);
							m_bActivating = false;
							return;
						}
					}
					catch (System.Exception e)
					{
						// A failing Deactivate is logged and shown as error 1012. The switch still
						// goes ahead, with that module keeping its Active flag.
						OnLogEvent(this, new Obbera.Base.Log.LogEventArgs(Obbera.Base.Log.LogType.MODUL, 11, "Deactivate while NewModulSelected error " + Format.Exception(e)));
						Error.showErrorText(m_rm, 1012, e.Message);
					}
				}
                // Runs for every cached module, active or not, and hides the progress panel;
                // m_progressStatus must therefore be set before any switch.
                m_progressStatus.Visible = false;
			}

			SetCheckedRibbon(selectedModul.ModulIndex);
			m_mainWindow.SetTitle(string.Empty, false);
			selectedModul.Active = true;
			
            string newModulName = selectedModul.Modul.GetName();
            OnLogEvent(this, new Obbera.Base.Log.LogEventArgs(Obbera.Base.Log.LogType.MODUL, 10, "Module " + selectedModul.Modul.GetCategory() + " / " + newModulName + " starting"));

            // Only customer and system are pushed to the new module here. The other context values
            // reach modules through the change handlers when they change.
            selectedModul.Modul.SetActualCustomer(m_strActualCustomerID, m_strActualCustomerName);
			selectedModul.Modul.SetActualSystem(m_strActualSystemID);

			// The back button is shown whenever the history holds an entry.
			if (m_modulHistoryList.Count == 0)
			{
				m_mainWindow.ShowBackButton(false);
			}
			else
			{
				m_mainWindow.ShowBackButton(true);
			}
			// Activate gets the panel and the database and returns the index of a module to link
			// to, or 0 to stay.
			int iToModul = selectedModul.Modul.Activate(Panel, Database);
			// Cleared before the link, so the chained NewModulSelected reached through OnLinkModul
			// is not dropped.
			m_bActivating = false;
			if (iToModul != 0)
			{
				OnLinkModul(this, new LinkModulEventArgs(iToModul));
			}
        }

		/// <summary>
		/// Goes back one step. It pops the newest history entry, restores that entry's context
		/// through the same handlers modules use, then activates its module without adding a new
		/// entry. Example: with A shown, clicking B leaves the history [A]. Going back pops A,
		/// hides the back button and shows A again with an empty history.
		/// </summary>
		public void ActivatePreviousModule()
		{
			int size = m_modulHistoryList.Count - 1;
			if (size < 0)
				return;

			ModulHistory modulHistory = m_modulHistoryList[size] as ModulHistory;

			m_modulHistoryList.RemoveAt(size);
			// When the popped entry was the only one, the back button is hidden.
			if (size == 0)
				m_mainWindow.ShowBackButton(false);
			
			// If no cached module has the entry's index, the entry is still dropped and nothing
			// switches.
			foreach (ModulCache modulCache in m_moduls)
			{
				if (modulCache.Modul.GetIndex() == modulHistory.ModulIndex)
				{
					// Customer must come before system, because OnCustomerChanged clears the
					// system ID. Each call also rebroadcasts its value to every module.
					OnCustomerChanged(this, new CustomerChangedEventArgs(modulHistory.CustomerID, modulHistory.CustomerName));
					OnSystemChanged(this, new SystemChangedEventArgs(modulHistory.SystemID));
					OnMeasurementChanged(this, new MeasurementChangedEventArgs(modulHistory.MeasurementID));
					OnEmployeeChanged(this, new EmployeeChangedEventArgs(modulHistory.EmployeeID));
					OnTaskChanged(this, new TaskChangedEventArgs(modulHistory.TaskID));
					OnMeasureTypeChanged(this, new MeasureTypeChangedEventArgs(modulHistory.MeasureType));
					// bSaveHistory false keeps going back from pushing an entry. bIgnoreSameModul
					// true makes the switch a no-op when that module is already active, though the
					// context above has still been applied.
					NewModulSelected(modulCache, true, false);
					break;
				}
			}
		}

		/// <summary>
		/// Handles ribbon and quick access clicks. Clicks made during SetCheckedRibbon are ignored.
		/// A favorite's key starts with QAT and its Tag points to the ribbon button, so both routes
		/// find the module by reference to that button and switch with history saved.
		/// </summary>
		public void OnToolClicked(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
		{
			if (m_bSetChecked)
				return;
			Infragistics.Win.UltraWinToolbars.ToolBase tool = e.Tool;
            if (e.Tool.Key.StartsWith("QAT"))
            {
                tool = (Infragistics.Win.UltraWinToolbars.ToolBase) e.Tool.Tag;
            }
			foreach (ModulCache modulCache in m_moduls)
			{
				if (ReferenceEquals(modulCache.ButtonTool, tool))
				{
					NewModulSelected(modulCache, true, true);
					break;
				}
			}
		}
		
        
		/// <summary>
		/// Ignored when both ID and name are unchanged. A new customer clears the system ID, and
		/// every module gets the customer and the empty system.
		/// </summary>
		void OnCustomerChanged(object sender, CustomerChangedEventArgs customerArgs)
		{
			if (m_strActualCustomerID.Equals(customerArgs.ID) && m_strActualCustomerName.Equals(customerArgs.Name))
				return;

			m_strActualCustomerID = customerArgs.ID;
			m_strActualCustomerName = customerArgs.Name;
			m_strActualSystemID = string.Empty;
			
			m_mainWindow.OnLogMessage(sender, new Obbera.Base.Log.LogEventArgs(Obbera.Base.Log.LogType.MODUL, 10, m_strActualCustomerID + " " + m_strActualCustomerName));

			foreach (ModulCache modulCache in m_moduls)
			{
				modulCache.Modul.SetActualCustomer(m_strActualCustomerID, m_strActualCustomerName);
				modulCache.Modul.SetActualSystem(m_strActualSystemID);
			}
		}

		/// <summary>
		/// While the timer runs, only a negative value is acted on, so a value of 0 does not stop
		/// it but -1 does. Otherwise a value of 0 or less resets, hides and stops the bar. A
		/// positive value shows the panel and then either sets a real percentage, clamped to
		/// Maximum, or starts the timer-driven please-wait bar. Example: Value 150 with Maximum 100
		/// and ShowPercent shows the bar full.
		/// </summary>
		void OnProgress(object sender, ProgressEventArgs progressArgs)
		{
			if (!m_timer.Enabled || progressArgs.Value < 0)
			{
				int value = progressArgs.Value;
				int maximum = progressArgs.Maximum;
				if (value <= 0)
				{
					m_progressStatus.ProgressBarInfo.Value = 0;
					m_progressStatus.ProgressBarInfo.Maximum = 100;
					m_progressStatus.Visible = false;
					m_timer.Enabled = false;
				}
				else
				{
                    if (!m_progressStatus.Visible)
					{
						m_progressStatus.Visible = true;
                        m_mainWindow.Refresh();
					}
					if (value > maximum)
						value = maximum;

                    if (progressArgs.ShowPercent)
					{
                        m_progressStatus.ProgressBarInfo.Minimum = 0;
                        m_progressStatus.ProgressBarInfo.Maximum = maximum;
                        m_progressStatus.ProgressBarInfo.Value = value;
                        m_progressStatus.ProgressBarInfo.PercentFormat = "P0";
						m_progressStatus.ProgressBarInfo.Label = "[Percent] %";
                        m_progressStatus.ProgressBarInfo.ShowLabel = true;
                        m_timer.Enabled = false;
					}
					else
					{
						m_progressStatus.ProgressBarInfo.Minimum = 0;
						m_progressStatus.ProgressBarInfo.Maximum = 100;
						m_progressStatus.ProgressBarInfo.Value = 0;
						m_progressStatus.ProgressBarInfo.Label = Localize.GetText(m_rm, "Progress.PleaseWait.Text");
						m_progressStatus.ProgressBarInfo.ShowLabel = true;
						m_timer.Enabled = true;
					}
				}
				// Pending window messages are processed so the status bar can repaint before
				// control returns to the module.
				Application.DoEvents();
			}
		}
		/// <summary>
		/// Advances the please-wait bar by one on each tick and wraps past Maximum to Minimum. With
		/// Maximum 100, a value of 100 becomes 101 and is reset to 0.
		/// </summary>
		private void OnTimerTick(object sender, EventArgs e)
		{
            int newValue = m_progressStatus.ProgressBarInfo.Value + 1;
            if (newValue > m_progressStatus.ProgressBarInfo.Maximum)
				newValue = m_progressStatus.ProgressBarInfo.Minimum;

            m_progressStatus.ProgressBarInfo.Value = newValue;
		}

		void OnModulHeaderChanged(object sender, ModulHeaderEventArgs headerArgs)
		{
			m_mainWindow.SetTitle(headerArgs.Text, false);
		}

		/// <summary>
		/// Unlike customer changes, system, measurement, measure type, employee and task updates
		/// are stored and rebroadcast even when the value is unchanged.
		/// </summary>
		void OnSystemChanged(object sender, SystemChangedEventArgs systemArgs)
		{
			m_strActualSystemID = systemArgs.ID;

			m_mainWindow.OnLogMessage(sender, new Obbera.Base.Log.LogEventArgs(Obbera.Base.Log.LogType.MODUL, 11, "new actual SystemID " + m_strActualSystemID));

			foreach (ModulCache modulCache in m_moduls)
			{
				modulCache.Modul.SetActualSystem(m_strActualSystemID);
			}
		}

		void OnMeasurementChanged(object sender, MeasurementChangedEventArgs measurementArgs)
		{
			m_strActualMeasurementID = measurementArgs.ID;

			m_mainWindow.OnLogMessage(sender, new Obbera.Base.Log.LogEventArgs(Obbera.Base.Log.LogType.MODUL, 13, "new actual MeasurementID " + m_strActualMeasurementID));

			foreach (ModulCache modulCache in m_moduls)
			{
				modulCache.Modul.SetActualMeasurement(m_strActualMeasurementID);
			}
		}

		void OnMeasureTypeChanged(object sender, MeasureTypeChangedEventArgs measureTypeArgs)
		{
			m_iActualMeasureType = measureTypeArgs.MeasureType;

			m_mainWindow.OnLogMessage(sender, new Obbera.Base.Log.LogEventArgs(Obbera.Base.Log.LogType.MODUL, 14, "new actual MeasureType " + m_iActualMeasureType.ToString()));

			foreach (ModulCache modulCache in m_moduls)
			{
				modulCache.Modul.SetActualMeasureType(m_iActualMeasureType);
			}
		}

		/// <summary>
		/// Carries no data; each module is told through SetActualComplianceTestingConfig.
		/// </summary>
		void OnComplianceTestingConfigChanged(object sender, EventArgs e)
		{
			foreach (ModulCache modulCache in m_moduls)
			{
				modulCache.Modul.SetActualComplianceTestingConfig();
			}
		}

		void OnEmployeeChanged(object sender, EmployeeChangedEventArgs employeeArgs)
		{
			m_strActualEmployeeID = employeeArgs.ID;

			m_mainWindow.OnLogMessage(sender, new Obbera.Base.Log.LogEventArgs(Obbera.Base.Log.LogType.MODUL, 12, "new actual EmployeeID " + m_strActualEmployeeID));

			foreach (ModulCache modulCache in m_moduls)
			{
				modulCache.Modul.SetActualEmployee(m_strActualEmployeeID);
			}
		}

		void OnTaskChanged(object sender, TaskChangedEventArgs taskArgs)
		{
			m_strActualTaskID = taskArgs.ID;

			m_mainWindow.OnLogMessage(sender, new Obbera.Base.Log.LogEventArgs(Obbera.Base.Log.LogType.MODUL, 13, "new actual TaskID " + m_strActualTaskID));

			foreach (ModulCache modulCache in m_moduls)
			{
				modulCache.Modul.SetActualTask(m_strActualTaskID);
			}
		}

		/// <summary>
		/// Switches to the first cached module with the requested index, but only if that module
		/// reports itself enabled; otherwise nothing happens. Because bIgnoreSameModul is false,
		/// linking to the active module deactivates it and activates it again, and history is
		/// saved.
		/// </summary>
		public void OnLinkModul(object sender, LinkModulEventArgs linkArgs)
		{
			foreach (ModulCache modulCache in m_moduls)
			{
				if (modulCache.Modul.GetIndex() == linkArgs.ModulIndex)
				{
					if (modulCache.Modul.IsEnabled())
					{
						NewModulSelected(modulCache, false, true);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Finds the module that raised the event by Equals on the sender and enables or disables
		/// its ribbon button. ButtonTool is set only by AddMenu, so the sender needs a button from
		/// it.
		/// </summary>
		void OnModulState(object sender, StateEventArgs stateArgs)
		{
			foreach (ModulCache modulCache in m_moduls)
			{
				if (modulCache.Modul.Equals(sender))
				{
					modulCache.ButtonTool.SharedProps.Enabled = stateArgs.Enabled;
					break;
				}
			}
		}

		void OnLogEvent(object sender, Obbera.Base.Log.LogEventArgs logArgs)
		{
			m_mainWindow.OnLogMessage(sender, logArgs);
		}

		/// <summary>
		/// Non-empty text widens the label to half the window width minus 50, so a window 1200 wide
		/// gives 550. Empty text clears the label's value and collapses it to width 0. The
		/// container follows the label's width. Important texts are white on red; others use the
		/// menu colours of ColorScheme.
		/// </summary>
		public void OnStatusText(object sender, StatusTextEventArgs statusTextArgs)
		{
			string sStatusText = statusTextArgs.StatusText;
			m_ultraStatusText.Text = sStatusText;
			if (sStatusText.Length > 0)
			{
				m_ultraStatusText.Width = m_mainWindow.Width / 2 - 50;
			}
			else
			{
				m_ultraStatusText.Value = null;
				m_ultraStatusText.Width = 0;
			}
            m_statusPanelContainer.Width = m_ultraStatusText.Width;
			m_ultraStatusText.Appearance.FontData.SizeInPoints = 8;
			if (statusTextArgs.Important)
			{
				m_statusPanelContainer.Appearance.BackColor = System.Drawing.Color.Red;
				m_ultraStatusText.Appearance.BackColor = System.Drawing.Color.Red;
				m_ultraStatusText.Appearance.ForeColor = System.Drawing.Color.White;
			}
			else
			{
                m_statusPanelContainer.Appearance.BackColor = ColorScheme.Instance.MenuBackColor;
                m_ultraStatusText.Appearance.BackColor = ColorScheme.Instance.MenuBackColor;
                m_ultraStatusText.Appearance.ForeColor = ColorScheme.Instance.TextColor;
			}
		}

		/// <summary>
		/// Shows a localized product text for four program types; any other type leaves the label's
		/// Value as it was. The label and the container then take the window width minus 50.
		/// </summary>
		public void SetProductInfoText(Obbera.Base.ProgramType programType)
		{
			m_ultraStatusText.Text = string.Empty;
			switch(programType)
			{
                case ProgramType.EasyEmission:
                    m_ultraStatusText.Value = Localize.GetText(m_rm, "Status.easyEmission.Text");
                    break;
                case ProgramType.EasyHeat:
                    m_ultraStatusText.Value = Localize.GetText(m_rm, "Status.easyheat.Text");
                    break;
                case ProgramType.EasyKool:
                    m_ultraStatusText.Value = Localize.GetText(m_rm, "Status.EasyKool.Text");
                    break;
                case ProgramType.EnergyMonitor:
                    m_ultraStatusText.Value = Localize.GetText(m_rm, "Status.EMon.Text");
                    break;
			}
            m_ultraStatusText.Width = m_mainWindow.Width - 50;
            m_statusPanelContainer.Width = m_ultraStatusText.Width;
		}

		/// <summary>
		/// Must be set before any module switch, because Activate receives it and it is cleared
		/// when a module stops.
		/// </summary>
		public Panel Panel
		{
			get
			{
				return m_panel;
			}
			set
			{
				m_panel = value;
			}
		}

		public Obbera.DB.Database Database
		{
			get
			{
				return m_database;
			}
			set
			{
				m_database = value;
			}
		}
		
		/// <summary>
		/// ProgressStatus, StatusPanelText and StatusPanelContainer are not created here; the owner
		/// assigns them before progress or status events arrive.
		/// </summary>
		public UltraStatusPanel ProgressStatus
		{
			get
			{
				return m_progressStatus;
			}
			set
			{
				m_progressStatus = value;
			}
		}

		public UltraFormattedLinkLabel StatusPanelText
		{
			get
			{
				return m_ultraStatusText;
			}
			set
			{
				m_ultraStatusText = value;
			}
		}
				
		public UltraStatusPanel StatusPanelContainer
		{
			get
			{
				return m_statusPanelContainer;
			}
			set
			{
				m_statusPanelContainer = value;
			}
		}

		/// <summary>
		/// Holds ModulCache entries in load order; every broadcast and lookup walks this list.
		/// </summary>
		ArrayList m_moduls;
		System.Resources.ResourceManager m_rm;
		Panel m_panel;
		Obbera.DB.Database m_database;
		string m_strActualCustomerID;
		string m_strActualCustomerName;
		string m_strActualSystemID;
		string m_strActualMeasurementID;
		string m_strActualEmployeeID;
		string m_strActualTaskID;
        /// <summary>
        /// Starts at -1 until a measure type is reported.
        /// </summary>
        int m_iActualMeasureType;
		EasysoftMain m_mainWindow;
		/// <summary>
		/// Used as a stack of ModulHistory entries: NewModulSelected appends and
		/// ActivatePreviousModule removes the last one.
		/// </summary>
		ArrayList m_modulHistoryList;
		UltraStatusPanel m_progressStatus;
		UltraStatusPanel m_statusPanelContainer;
		UltraFormattedLinkLabel m_ultraStatusText;
		UltraToolbarsManager m_toolbarsManager;
		Timer m_timer;
		/// <summary>
		/// True only while SetCheckedRibbon changes button states.
		/// </summary>
		bool m_bSetChecked;
		/// <summary>
		/// True while NewModulSelected is switching; nested switch requests return at once.
		/// </summary>
		bool m_bActivating;
	}
}
