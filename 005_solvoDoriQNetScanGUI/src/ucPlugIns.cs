/*
 * Builds the Plug-Ins page. It finds each DLL beside the executable that has a matching .sig file,
 * checks its signature, loads it and creates the first type whose direct base class is named
 * iQNetScanApplicationPluginBase. Every plug-in method is reached through reflection: setters hand
 * the plug-in the service host, port and main form, its Constructor method runs, and its caption,
 * description, images and controls are cached in a PlugIn record keyed by caption. The sorted
 * captions become icon and link rows, navigation entries, explorer bar groups and main form menu
 * items, all tagged "PlugIns:" plus the caption so that clicks route back through the main form.
 * The main form later asks for navigation and details controls, which drives the select and
 * deselect hooks, and LoadPlugins clears all of this state first so it can run again.
 */
namespace solvoDor.iQNetScan.GUI
{
	using System;
	using System.Drawing;
	using System.Reflection;
	using System.Collections;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using Infragistics.Win;
	using Infragistics.Win.UltraWinExplorerBar;
	using System.IO;
	using System.Security.Cryptography;
	using System.Text;
	using Microsoft.Win32;

    /// <summary>
	/// Page listing the installed plug-ins.
	/// </summary>
	public class ucPlugIns : NetScanPage
	{
        /// <summary>
        /// Static, so every instance of the page shares it. LoadPlugins clears it and then adds one
        /// LicensedPlugin for each loaded type that implements the interface named
        /// iQNSApplicationPluginLicensed.
        /// </summary>
        public static ArrayList m_LicensePlugIns = new ArrayList();

        #region Private Data
        private System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.PictureBox picTitle;
        private System.Windows.Forms.PictureBox pictureBox4;
        /// <summary>
        /// Main form given to the constructor. LoadPlugins clears and fills the main form's menu
        /// through it, and the click handlers route through it.
        /// </summary>
        private frmMain m_frmMain = null ;
        /// <summary>
        /// Captions of the loaded plug-ins. They are sorted after discovery to set the order of
        /// rows, navigation entries and groups, and a caption may carry an " (Expired)" suffix.
        /// </summary>
        private ArrayList m_alPlugInCaptions = new ArrayList();
        /// <summary>
        /// Maps each caption, exactly as stored in the list above, to its PlugIn record.
        /// </summary>
        private Hashtable m_hashPlugIns = new Hashtable();
        /// <summary>
        /// Plug-in whose details GetDetailsControl returned last, so its deselect hook can run
        /// before the next plug-in is selected. It is null when the page itself was returned.
        /// </summary>
        private PlugIn m_ctrlLastPlugin = null;
        /// <summary>
        /// Collects the 16x16 icon and link pair for each plug-in, stacked 24 pixels apart.
        /// </summary>
        private Panel m_panNavigation = new Panel();

        /// <summary>
        /// Listbar with one control-container group per plug-in, keyed by caption.
        /// GetNavigationControl returns it when no caption is given, and GetDetailsControl uses its
        /// selected group when its caption is null.
        /// </summary>
        private UltraExplorerBar m_explorerBar = new UltraExplorerBar();
        private System.ComponentModel.Container components = null;
        #endregion

        #region Licensed Plugin
        /// <summary>
        /// Late-bound wrapper over a licensed plug-in instance. Each member invokes a MethodInfo
        /// that was looked up by name at load time, so a method the plug-in lacks leaves a null
        /// here and the matching member throws when used.
        /// </summary>
        internal class LicensedPlugin
        {
            private object Instance;
            private MethodInfo getLicenseCaption;
            private MethodInfo getInstallationID;
            private MethodInfo getVersion;
            private MethodInfo getServiceVersion;
            private MethodInfo saveLicense;
            private MethodInfo getLicenseDetails;

            /// <summary>
            /// Stores the instance and its license methods as given; nothing is invoked here.
            /// </summary>
            internal LicensedPlugin(object instance, MethodInfo licenseCaption, MethodInfo installID, MethodInfo version,MethodInfo serviceVersion,MethodInfo SaveLicence ,MethodInfo GetLicenseDetails)
            {
                Instance = instance;
                getLicenseCaption = licenseCaption;
                getInstallationID = installID;
                getVersion = version;
                getServiceVersion = serviceVersion;
                saveLicense = SaveLicence;
                getLicenseDetails = GetLicenseDetails;
            }
            internal string LicenseCaption
            {
                get
                {
                    // Invoked with no arguments. Exceptions from the plug-in reach the caller
                    // wrapped in TargetInvocationException and are not caught here, unlike in
                    // GetLicenseDetails.
                    return (string)getLicenseCaption.Invoke(Instance, null);
                }
            }
            internal string InstallationID
            {
                get
                {
                    return (string)getInstallationID.Invoke(Instance, null);
                }
            }
            internal Version Version
            {
                get
                {
                    return (Version)getVersion.Invoke(Instance, null);
                }
            }
            internal Version ServiceVersion
            {
                get
                {
                    return (Version)getServiceVersion.Invoke(Instance, null);
                }
            }

            /// <summary>
            /// The seven strings are passed by position, so their order must match the parameters
            /// of the plug-in's SaveLicense.
            /// </summary>
            internal void SaveLicense(string Email, string CDKey, string ActivationCode, string ProxyServer, string ProxyPort, string ProxyUser, string ProxyPassword)
            {
                saveLicense.Invoke(Instance, new object[] { Email, CDKey, ActivationCode,ProxyServer,ProxyPort,ProxyUser,ProxyPassword  });
            }
            internal void GetLicenseDetails(out Activation.LicenseType LicenseType, out DateTime Expiration, out int ProductLimit, out int ProductLimitDays)
            {
                // Defaults are written first so that every out parameter is assigned even when the
                // reflected call fails: Demo, DateTime.MinValue, and -1 for both limits.
                LicenseType = Activation.LicenseType.Demo;
                Expiration = DateTime.MinValue;
                ProductLimit = -1;
                ProductLimitDays = -1;
                try
                {
                    byte iLicenseType = (byte)0;
                    // Reflection returns out or ref results by writing them back into this array,
                    // so the values are read from parameters after Invoke, not from the locals.
                    object[] parameters = new object[] { iLicenseType, Expiration, ProductLimit, ProductLimitDays };
                    getLicenseDetails.Invoke(Instance, parameters);
                    // The first slot is unboxed as a byte, so the plug-in must report the license
                    // type through a byte parameter. The copies run in order, so a failure partway
                    // keeps the values already copied and leaves the rest at their defaults.
                    iLicenseType = (byte)parameters[0];
                    LicenseType = (Activation.LicenseType)iLicenseType;
                    Expiration = (DateTime)parameters[1];
                    ProductLimit = (int)parameters[2];
                    ProductLimitDays = (int)parameters[3];
                }
                catch (Exception ex)
                {
                    // Failures are logged at error level and the defaults stand.
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, "Error executing plugin method : " + ex.ToString());
                }
            }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MainForm">The main form of the application</param>
        public ucPlugIns(frmMain MainForm)
        {
            // Required designer variable.
            InitializeComponent();
            // The navigation panel is white and scrolls when its rows exceed its height.
            m_panNavigation.BackColor = Color.White ;
            m_panNavigation.AutoScroll = true ;

            // Margins are zeroed so that each plug-in's navigation control fills its group. Group
            // clicks go to ExplorerBar_GroupClicked.
            m_explorerBar.Style = UltraExplorerBarStyle.Listbar;
            m_explorerBar.Margins.Left = 0;
            m_explorerBar.Margins.Right = 0;
            m_explorerBar.GroupSettings.ItemAreaOuterMargins.Left = 0;
            m_explorerBar.GroupSettings.ItemAreaOuterMargins.Right = 0;
            m_explorerBar.GroupSettings.ItemAreaOuterMargins.Top = 0;
            m_explorerBar.GroupSettings.ItemAreaOuterMargins.Bottom = 0;
            m_explorerBar.Dock = DockStyle.Fill;
            m_explorerBar.GroupClick += new Infragistics.Win.UltraWinExplorerBar.GroupClickEventHandler(ExplorerBar_GroupClicked);

            // Save a reference to the parent form
            this.Dock = DockStyle.Fill;
            // Must be set before LoadPlugins runs, because LoadPlugins calls ClearPlugInsFromMenu
            // and AddPlugInToMenu on this form and passes it to each plug-in.
            m_frmMain = MainForm;

            // Plug-ins are discovered and the page is built while the page is still being
            // constructed.
            LoadPlugins();
        }

		/// <summary>
		/// Searches for plugins in the current folder
		/// </summary>
		internal void LoadPlugins()
		{
            // All state from a previous run is discarded first, so calling this again picks up
            // newly installed plug-ins without duplicating rows, groups or license entries.
            m_LicensePlugIns.Clear();
            // Search for new plugin assemblies
			Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Looking for plugins");

            // Remvoe the plug-in menu items from the current form
            m_frmMain.ClearPlugInsFromMenu();

            // Remove all the plugins that have been loaded.  
            // This is really important for allowing someone to reload the plugins for a newly installed plugin
            m_hashPlugIns.Clear();
            m_alPlugInCaptions.Clear();
            m_explorerBar.Groups.Clear();
            m_panNavigation.Controls.Clear();
            // Walks backwards because RemoveAt shifts later controls down. Only the dynamic
            // controls tagged "PlugIns:" are removed, so the designer's title, heading and divider
            // stay.
            for (int i = this.Controls.Count - 1; i >= 0; i--)
            {
                if (this.Controls[i].Tag is string && ((string)this.Controls[i].Tag).StartsWith("PlugIns:"))
                    this.Controls.RemoveAt(i);
            }

            // Get a list of all the assemblies located
            string strCurrentExecutable = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Signature files drive discovery: a DLL without a matching .sig beside the executable
            // is never examined.
            string[] arrFiles = Directory.GetFiles(strCurrentExecutable, "*.sig");

            // Load all the iQNetScan assemblies located
            foreach (string strPlugInSignature in arrFiles)
            {
                try
                {
                    // The DLL path is the signature path with ".sig" removed; for example,
                    // Scan.dll.sig gives Scan.dll. A missing DLL is logged and skipped.
                    string strPlugInDLL = strPlugInSignature.Replace(".sig", "");
                    if (File.Exists(strPlugInDLL))
                    {
                        Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Examining DLL : " + strPlugInDLL);
                    }
                    else
                    {
                        Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Could not locate DLL : " + strPlugInDLL);
                        continue;
                    }

                    // The digital signature must be valid before the assembly is loaded into the process
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Verifying plugin digital signature");
                    // Checked before Assembly.LoadFrom, so no code from a file that fails
                    // verification is loaded into the process.
                    if (!FileSignature.Verify(strPlugInDLL))
                    {
                        Trace.WriteLineIf(MainApp.LogTrace.TraceWarning, "Failed to verify digital signature for plugin : " + Path.GetFileName(strPlugInDLL));
                        continue;
                    }
                    Assembly asmPlugIn = null;
                    try
                    {
                        // Load errors are swallowed here; the null check below logs the failure
                        // and moves on to the next file.
                        asmPlugIn = Assembly.LoadFrom(strPlugInDLL);
                    }
                    catch
                    {
                    }

                    // Attempt to load the DLL, Continue on exception
                    if (asmPlugIn == null)
                    {
                        Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Could not load dll");
                        continue;
                    }

                    // Get the file information of the assembly dll
                    FileInfo fiPlugIn = new FileInfo(strPlugInDLL);

                    // Search through all the types in the assembly
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Getting types in assembly");
                    Type typePlugIn = null;
                    // GetTypes runs outside the inner try, so an exception from it falls to the
                    // outermost catch and the file is skipped without a log entry.
                    Type[] aTypes = asmPlugIn.GetTypes();
                    foreach (Type t in aTypes)
                    {
                        try
                        {
                            // Compares only the name of the direct base class, not classes further
                            // up the chain. BaseType is null for interfaces, and the resulting
                            // exception is swallowed so scanning continues. The first match wins.
                            if (t.BaseType.Name.Equals("iQNetScanApplicationPluginBase"))
                            {
                                // Type found
                                typePlugIn = t;
                                break;
                            }
                        }
                        catch
                        {
                        }
                    }

                    // Found a plugin?
                    if (typePlugIn != null)
                    {
                        // Instantiate the plugin
                        PlugIn pi = new PlugIn();
                        // Name is the file name without its extension plus the type name; for
                        // example, Scan.dll with type NetPlugin gives "Scan:NetPlugin". It is used
                        // only in trace messages.
                        pi.Name = fiPlugIn.Name.Substring(0, fiPlugIn.Name.Length - fiPlugIn.Extension.Length) + ":" + typePlugIn.Name;
                        // The three setters are property set accessors looked up on the base
                        // class; the other methods are looked up on the plug-in type itself. A
                        // missing method stays null, and invoking it below throws into the
                        // plug-in-level catch.
                        pi.SetServiceHost = typePlugIn.BaseType.GetMethod("set_ServiceHost");
                        pi.SetServicePort = typePlugIn.BaseType.GetMethod("set_ServicePort");
                        pi.SetMainForm = typePlugIn.BaseType.GetMethod("set_MainForm");
                        pi.GetCaption = typePlugIn.GetMethod("GetCaption");
                        pi.GetDescription = typePlugIn.GetMethod("GetDescription");
                        pi.Get16x16Image = typePlugIn.GetMethod("Get16x16Image");
                        pi.Get32x32Image = typePlugIn.GetMethod("Get32x32Image");
                        pi.Get32x32ImageDisabled = typePlugIn.GetMethod("Get32x32ImageDisabled");
                        pi.Get32x32ImageMouseOver = typePlugIn.GetMethod("Get32x32ImageMouseOver");
                        pi.Get32x32ImageMouseDown = typePlugIn.GetMethod("Get32x32ImageMouseDown");
                        pi.GetNavigationControl = typePlugIn.GetMethod("GetNavigationControl");
                        pi.GetDetailsControl = typePlugIn.GetMethod("GetDetailsControl");
                        pi.PluginSelected = typePlugIn.GetMethod("PluginSelected");
                        pi.PluginDeselected = typePlugIn.GetMethod("PluginDeselected");
                        pi.IsLicensed = typePlugIn.GetMethod("IsLicensed");
                        pi.UnloadPlugin = typePlugIn.GetMethod("UnloadPlugin");
                        pi.Constructor = typePlugIn.GetMethod("Constructor");

                        Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Found plugin : " + pi.Name);

                        // Must pass the plugin through a digital signature verification
                        try
                        {
                            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Verifying plugin digital signature");
                            // The signature is checked again just before instantiation. On failure
                            // a warning is logged and the plug-in is not created.
                            if (FileSignature.Verify(strPlugInDLL))
                            {
                                pi.AssemblyName = asmPlugIn.FullName;
                                Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Signature valid, instantiating plugin");
                                // Needs a public parameterless constructor. A null result skips
                                // the plug-in.
                                pi.Instance = Activator.CreateInstance(typePlugIn);
                                if (pi.Instance != null)
                                {
                                    // Is the plugin licensed?
                                    if (typePlugIn.GetInterface("iQNSApplicationPluginLicensed") != null)
                                    {
                                        // Licensed plug-ins join m_LicensePlugIns before the setup
                                        // calls below. They stay in that list even if a later step
                                        // throws and the plug-in never reaches the page.
                                        LicensedPlugin lpi = new LicensedPlugin(pi.Instance,
                                            typePlugIn.GetMethod("GetLicenseCaption"),
                                            typePlugIn.GetMethod("GetInstallationID"),
                                            typePlugIn.GetMethod("GetVersion"),
                                            typePlugIn.GetMethod("GetServiceVersion"),
                                            typePlugIn.GetMethod("SaveLicense"),
                                            typePlugIn.GetMethod("GetLicenseDetails"));
                                        m_LicensePlugIns.Add(lpi);
                                    }

                                    // Give the ServiceHost to the plugin object
                                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Telling " + pi.Name + " the service host (" + MainApp.ServiceHost + ")");
                                    // Order matters: host, port and main form are all set before
                                    // the plug-in's Constructor method runs, so it runs with them
                                    // already assigned.
                                    pi.SetServiceHost.Invoke(pi.Instance, new object[] { MainApp.ServiceHost });

                                    // Give the ServicePort to the plugin object
                                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Telling " + pi.Name + " the service port (" + MainApp.ServicePort + ")");
                                    pi.SetServicePort.Invoke(pi.Instance, new object[] { MainApp.ServicePort });

                                    // Give the main form to the plugin object
                                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Telling " + pi.Name + " the main form");
                                    pi.SetMainForm.Invoke(pi.Instance, new object[] { m_frmMain });
                                    pi.Constructor.Invoke(pi.Instance, null);

                                    // Get the caption, description and icons
                                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Getting " + pi.Name + " properties");
                                    // Each result is cast to its expected type. A wrong type or a
                                    // throwing getter aborts this plug-in through the catch below,
                                    // so it gets no row, group or menu item.
                                    pi.Caption = (string)pi.GetCaption.Invoke(pi.Instance, null);
                                    pi.Description = (string)pi.GetDescription.Invoke(pi.Instance, null);
                                    pi.Image16x16 = (Image)pi.Get16x16Image.Invoke(pi.Instance, null);
                                    pi.Image32x32 = (Image)pi.Get32x32Image.Invoke(pi.Instance, null);
                                    pi.Image32x32Disabled = (Image)pi.Get32x32ImageDisabled.Invoke(pi.Instance, null);
                                    pi.Image32x32MouseOver = (Image)pi.Get32x32ImageMouseOver.Invoke(pi.Instance, null);
                                        pi.Image32x32MouseDown = (Image)pi.Get32x32ImageMouseDown.Invoke(pi.Instance, null);
                                    pi.NavigationControl = (Control)pi.GetNavigationControl.Invoke(pi.Instance, null);
                                    pi.DetailsControl = (Control)pi.GetDetailsControl.Invoke(pi.Instance, null);
                                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Properties obtained for " + pi.Name);

                                    // If it's a licensed plugin, check to see if they purchased it with the suite
                                    bool bPluginLicensed = true;
                                    // A plug-in is licensed by default. Only under a Limited suite
                                    // license that has a name list must its caption appear in
                                    // LicensedPlugInNames; for example, if a Limited list lacks
                                    // "Scanner", the flag becomes false and the branches below
                                    // run.
                                    if (MainApp.LicenseType == Activation.LicenseType.Limited && MainApp.LicensedPlugInNames != null)
                                        bPluginLicensed = MainApp.LicensedPlugInNames.Contains(pi.Caption);

                                    // If they have not purchased it with the suite, check if the plug-in handles licensing
                                    if (!bPluginLicensed && pi.IsLicensed != null)
                                    {
                                        // Check the plug-in's license for validity (it uses it's own internal mechanisms, like expiration dates or reg keys)
                                        try
                                        {
                                            // A plug-in that exposes IsLicensed decides for
                                            // itself, and the flag stays false if the call throws.
                                            // Either way the plug-in is still added below, with
                                            // its caption unchanged.
                                            bPluginLicensed = (bool)pi.IsLicensed.Invoke(pi.Instance, null);
                                        }
                                        catch { }
                                    }
                                    // If the plugin has not been licensed, give it a 14 day trial run
                                    else if (!bPluginLicensed)
                                    {
                                        // Without IsLicensed, a demo date stored per caption
                                        // applies. The plug-in counts as licensed only while that
                                        // date is after today; otherwise " (Expired)" is appended,
                                        // and that text becomes its hash key, sort position, row
                                        // text and menu text.
                                        DateTime dtExpiration = GetPlugInDemoExpiration(pi.Caption);
                                        bPluginLicensed = dtExpiration > DateTime.Today;
                                        if (!bPluginLicensed)
                                            pi.Caption += " (Expired)";
                                    }

                                    // Add it to the menu
                                    m_hashPlugIns[pi.Caption] = pi;
                                    // The hash assignment above replaces any earlier plug-in with
                                    // the same caption, while this list gets a second copy, so
                                    // both copies build rows from the later record.
                                    m_alPlugInCaptions.Add(pi.Caption);
                                }
                            }
                            else
                                Trace.WriteLineIf(MainApp.LogTrace.TraceWarning, "Failed to verify digital signature for plugin : " + fiPlugIn.Name);
                        }
                        catch (Exception ex)
                        {
                            // Any setup failure for this plug-in is always logged, and loading
                            // continues with the next file.
                            Trace.WriteLine("Unable to load plugin, " + ex.Message);
                        }
                    }
                }
                catch { }
            }

            #region Add plugin items to menu
            // Add plugin items to menu
            m_alPlugInCaptions.Sort();

            // Layout starts below the designer's divider. Row n puts its 32x32 picture at y = 124
            // + 56n, its caption at 120 + 56n and its description at 136 + 56n; the second row
            // sits at 180, 176 and 192. Navigation entries start at 16 and step by 24.
            int iTop = 124;
            int iTopIcon = 120;
            int iTopText = 136;
            int iTopNav = 16;
            // Each row takes three tab indexes, starting at 2 after the designer's title and
            // heading. The first row uses 2, 3 and 4; the second uses 5, 6 and 7.
            int iTabIndex = 2;
            // The navigation panel has its own tab order, two indexes per row starting at 0.
            int iTabIndexNav = 0;
            foreach (string strCaption in m_alPlugInCaptions)
            {
                try
                {
                    // Get the PlugIn object
                    PlugIn pi = (PlugIn)m_hashPlugIns[strCaption];

                    // Add a picture control
                    PictureButton picCheckPlugIn = new PictureButton();
                    // The picture button takes its normal, disabled, pressed and hover images from
                    // the plug-in's four cached 32x32 images.
                    picCheckPlugIn.Image = pi.Image32x32;
                    picCheckPlugIn.ImageDisabled = pi.Image32x32Disabled;
                    picCheckPlugIn.ImageMouseDown = pi.Image32x32MouseDown;
                    picCheckPlugIn.ImageMouseOver = pi.Image32x32MouseOver;
                    picCheckPlugIn.Location = new System.Drawing.Point(64, iTop);
                    picCheckPlugIn.Name = "picCredentials_" + strCaption;
                    picCheckPlugIn.TabIndex = iTabIndex++;
                    // Every dynamic control gets this tag. It marks the control for removal on
                    // reload and carries the caption that LinkClicked hands to the main form.
                    picCheckPlugIn.Tag = "PlugIns:" + strCaption;
                    picCheckPlugIn.Click += new System.EventHandler(this.PictureClicked);
                    this.Controls.Add(picCheckPlugIn);

                    // Add a title button
                    LinkLabel lnkCheckPlugInCaption = new LinkLabel();
                    lnkCheckPlugInCaption.ActiveLinkColor = System.Drawing.Color.Blue;
                    lnkCheckPlugInCaption.AutoSize = true;
                    lnkCheckPlugInCaption.Cursor = System.Windows.Forms.Cursors.Hand;
                    lnkCheckPlugInCaption.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                    lnkCheckPlugInCaption.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
                    lnkCheckPlugInCaption.Location = new System.Drawing.Point(104, iTopIcon);
                    lnkCheckPlugInCaption.Name = "lnkDetailsCaption_" + strCaption;
                    lnkCheckPlugInCaption.Size = new System.Drawing.Size(500, 17);
                    lnkCheckPlugInCaption.TabIndex = iTabIndex++;
                    lnkCheckPlugInCaption.TabStop = true;
                    lnkCheckPlugInCaption.Tag = "PlugIns:" + strCaption;
                    lnkCheckPlugInCaption.Text = strCaption;
                    lnkCheckPlugInCaption.VisitedLinkColor = System.Drawing.Color.Blue;
                    // The picture and both links share one handler, so clicking any part of a row
                    // opens the same plug-in.
                    lnkCheckPlugInCaption.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
                    this.Controls.Add(lnkCheckPlugInCaption);

                    // Add a description
                    LinkLabel lnkCheckPlugInText = new LinkLabel();
                    lnkCheckPlugInText.ActiveLinkColor = System.Drawing.SystemColors.ControlText;
                    lnkCheckPlugInText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
                    lnkCheckPlugInText.Cursor = System.Windows.Forms.Cursors.Hand;
                    lnkCheckPlugInText.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
                    lnkCheckPlugInText.LinkColor = System.Drawing.SystemColors.ControlText;
                    lnkCheckPlugInText.Location = new System.Drawing.Point(104, iTopText);
                    lnkCheckPlugInText.Name = "lnkDetailsCaptionText_" + strCaption;
                    // The width is the page width at build time minus 164; the designer's
                    // 564-pixel page gives 400. The Right anchor then stretches the label with the
                    // page.
                    lnkCheckPlugInText.Size = new System.Drawing.Size(this.Width - 164, 28);
                    lnkCheckPlugInText.TabIndex = iTabIndex++;
                    lnkCheckPlugInText.TabStop = true;
                    lnkCheckPlugInText.Tag = "PlugIns:" + strCaption;
                    lnkCheckPlugInText.Text = pi.Description;
                    lnkCheckPlugInText.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
                    lnkCheckPlugInText.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
                    this.Controls.Add(lnkCheckPlugInText);

                    // Add the navigation info
                    PictureBox picNavigation = new PictureBox();
                    picNavigation.BackColor = System.Drawing.Color.White;
                    picNavigation.Cursor = System.Windows.Forms.Cursors.Hand;
                    picNavigation.Image = pi.Image16x16;
                    picNavigation.Location = new System.Drawing.Point(12, iTopNav);
                    picNavigation.Name = "picNavigation_" + strCaption;
                    picNavigation.Size = new System.Drawing.Size(16, 16);
                    picNavigation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
                    // The picture has TabStop off but still uses an index from the navigation
                    // counter, so the link beside it gets the next one.
                    picNavigation.TabIndex = iTabIndexNav++;
                    picNavigation.TabStop = false;
                    picNavigation.Tag = "PlugIns:" + strCaption;
                    picNavigation.Text = "";
                    picNavigation.Click += new System.EventHandler(this.PictureClicked);
                    m_panNavigation.Controls.Add(picNavigation);

                    LinkLabel lnkNavigation = new LinkLabel();
                    lnkNavigation.AutoSize = true;
                    lnkNavigation.BackColor = Color.White ;
                    lnkNavigation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                    lnkNavigation.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
                    lnkNavigation.Location = new System.Drawing.Point(36, iTopNav);
                    lnkNavigation.Name = "lnkNavigation_" + strCaption;
                    lnkNavigation.Size = new System.Drawing.Size(100, 17);
                    lnkNavigation.TabIndex = iTabIndexNav++;
                    lnkNavigation.TabStop = true;
                    lnkNavigation.Tag = "PlugIns:" + strCaption;
                    lnkNavigation.Text = strCaption;
                    lnkNavigation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
                    m_panNavigation.Controls.Add(lnkNavigation);

                    // The group key and text are both the caption, so the key read back in
                    // GetDetailsControl and ExplorerBar_GroupClicked matches the m_hashPlugIns
                    // key.
                    m_explorerBar.Groups.Add(strCaption, strCaption);
                    m_explorerBar.Groups[strCaption].Settings.Style = GroupStyle.ControlContainer;
                    m_explorerBar.Groups[strCaption].Settings.AppearancesSmall.HeaderAppearance.Image = pi.Image16x16;
                    m_explorerBar.Groups[strCaption].Settings.AppearancesSmall.HeaderAppearance.TextHAlign = HAlign.Left;
                    // The plug-in's navigation control goes into the group's container, which
                    // starts empty, so Controls[0] on the next line is that control.
                    m_explorerBar.Groups[strCaption].Container.Controls.Add(pi.NavigationControl);
                    m_explorerBar.Groups[strCaption].Container.Controls[0].Dock = DockStyle.Fill;
                    // Also lists the plug-in on the main form's menu, with its small and large
                    // icons.
                    m_frmMain.AddPlugInToMenu(strCaption, pi.Image16x16, pi.Image32x32);
                }
                catch (Exception ex)
                {
                    // A failure in any row is logged and the loop continues. The offsets below
                    // advance after the catch, so a failed row still keeps its space.
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                }
                iTop += 56;
                iTopIcon += 56;
                iTopText += 56;
                iTopNav += 24;
            }
      #endregion
    }

  
		#region GetNavigationControl
        /// <summary>
        /// When the navigation of iQCS gets the navigation controls in this control for display
        /// </summary>
        /// <returns>The control that is the actual navigation control</returns>
        internal Control GetNavigationControl(string PluginCaption)
        {
            // Null asks for the whole listbar. Otherwise the caption must be a key in
            // m_hashPlugIns, because an unknown caption yields null from the table and the
            // property access throws.
            if (PluginCaption == null)
                return m_explorerBar;
            return ((PlugIn)m_hashPlugIns[PluginCaption]).NavigationControl;
        }
		#endregion

		#region GetDetailsControl
        /// <summary>
        /// When iQCS requests the details view for this control, return this control
        /// This is the main form element.  It's a panel with all the controls visible at the startup
        /// </summary>
        /// <returns>The control that is the actual detail view</returns>
        /// <param name="PluginCaption">The caption of the plugin to call at startup</param>
        internal Control GetDetailsControl(string PluginCaption)
        {
            // Tell the last control that the plugin was deselected, if a previous control exists
            if (m_ctrlLastPlugin != null)
                m_ctrlLastPlugin.CallPluginDeselected();
            // The previous plug-in's deselect hook has already run; clearing the field leaves no
            // stale selection if a later step throws.
            m_ctrlLastPlugin = null;

            // The page itself is returned when there is neither a caption nor a selected group.
            Control ctrlToReturn = this;

            // Use the caption if supplied, otherwise use the explorer bar's currently selected group (if any)
            if (PluginCaption == null && m_explorerBar.SelectedGroup != null)
                PluginCaption = (string)m_explorerBar.SelectedGroup.Key;

            // The chosen plug-in's details control is returned after its selected hook runs, and
            // it is remembered for the next deselect. An unknown caption throws, as in
            // GetNavigationControl.
            if (PluginCaption != null)
            {
                // Determine which was the last one selected
                PlugIn pi = (PlugIn)m_hashPlugIns[PluginCaption];
                ctrlToReturn = pi.DetailsControl;
                pi.CallPluginSelected();
                m_ctrlLastPlugin = pi;
            }
            return ctrlToReturn;
        }
		#endregion

		#region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer's component container is disposed here, before the base class runs
			// its own disposal.
			if (disposing && components != null) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucPlugIns));
            this.lblHeading = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.picTitle = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.lblHeading.Location = new System.Drawing.Point(68, 36);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(436, 28);
            this.lblHeading.TabIndex = 1;
            this.lblHeading.Text = "This page provides links to the iQNetScan 6 Plug-Ins that have been installed.";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(68, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(62, 19);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Plug-Ins";
            // 
            // picTitle
            // 
            this.picTitle.Image = ((System.Drawing.Image)(resources.GetObject("picTitle.Image")));
            this.picTitle.Location = new System.Drawing.Point(12, 12);
            this.picTitle.Name = "picTitle";
            this.picTitle.Size = new System.Drawing.Size(48, 48);
            this.picTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picTitle.TabIndex = 5;
            this.picTitle.TabStop = false;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new System.Drawing.Point(68, 72);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(428, 2);
            this.pictureBox4.TabIndex = 28;
            this.pictureBox4.TabStop = false;
            // 
            // ucPlugIns
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.lblHeading);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picTitle);
            this.Name = "ucPlugIns";
            this.Size = new System.Drawing.Size(564, 528);
            this.ResumeLayout(false);

        }
        #endregion

        #region Events
        /// <summary>
        /// Pictures reuse the link handler with null event arguments, which LinkClicked never
        /// reads.
        /// </summary>
        private void PictureClicked(object sender, System.EventArgs e)
        {
            LinkClicked(sender, null);
        }

          
        /// <summary>
        /// A link has been clicked on this page
        /// We need to tell the form to navigate to the corresponding page
        /// The tag of the LinkLabel or PictureBox will contain PlugIns:[Caption]
        /// </summary>
        /// <param name="sender">LinkLabel or PictureBox</param>
        /// <param name="e">Arguments</param>
        private void LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Get the tag out of the LinkLabel or PictureBox
            try
            {
                // The sender's tag, "PlugIns:" plus the caption, goes to the main form's RunTool.
                // Any error, including a sender with no tag, is logged instead of thrown.
                m_frmMain.RunTool(((Control)sender).Tag.ToString());
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }
        #endregion

        #region BeforeDisplay
        /// <summary>
        /// Nothing is refreshed before the page is shown; its content is built in LoadPlugins.
        /// </summary>
        internal override void BeforeDisplay()
        {
            // Do nothing
        }
        #endregion

        #region GetPlugInDemoExpiration
/// <summary>
/// Retrieve a plugin demo expiration
/// </summary>
/// <param name="PlugInName">The name of the plugin</param>
/// <returns>Expiration date.  If the plugin is not licensed, it is set to 14 days from today</returns>
        private DateTime GetPlugInDemoExpiration(string PlugInName)
        {
            // Used when no date is stored or reading fails: 14 days from today. The caller treats
            // that as licensed because it is after today.
            DateTime dtExpiration = DateTime.Today.AddDays(14);   // default for no expiration

            // The expiration is encrypted in the registry, both for privacy precautions and protection against tampering
            try
            {
                // Encrypt the plugin name, hash it and make it a guid
                byte[] key = new MD5CryptoServiceProvider().ComputeHash(Encoding.ASCII.GetBytes(Encryption.Encrypt("iQNetScan:" + PlugInName)));
                // The 16-byte MD5 hash is written as a braced GUID string. Each byte adds two hex
                // digits, and a dash follows whenever the builder's length reaches 9, 14, 19 or
                // 24, giving 8-4-4-4-12 groups after the opening brace.
                StringBuilder sb = new StringBuilder("{");
                foreach (byte b in key)
                {
                    sb.Append(string.Format("{0:X2}", b));
                    switch (sb.Length) { case 9: case 14: case 19: case 24: sb.Append('-'); break; }
                }
                sb.Append('}');

                // Try to open the subkey
                RegistryKey regkey = Registry.ClassesRoot.CreateSubKey("CLSID\\" + sb.ToString());
                // CreateSubKey opens the key if it exists and creates it if not, so the first call
                // for a caption creates its entry. A null result or any registry error keeps the
                // default date.
                if (regkey != null)
                {
                    // Try to get the stored expiration from that location
                    string clsid = (string)regkey.GetValue("CLSID");
                    // The first call for a caption stores today plus 14 days and returns it; later
                    // calls return the stored date. A date stored on day D is D + 14, so from day
                    // D + 14 on it is no longer after today and the caller marks the plug-in
                    // expired.
                    if (clsid == null)
                    {
                        // Doesn't exist.  Set the expiration to today + 14 days, hash it and save
                        regkey.SetValue("CLSID", Activation.DateToGUID(dtExpiration));
                    }
                    else
                    {
                        // Decode the stored expiration
                        dtExpiration = Activation.GUIDToDate(clsid);
                    }
                    // The key is closed only on the success path; an exception skips this line.
                    regkey.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the default date is returned, so a failure here leaves the
                // plug-in usable.
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }

            // Return the expiration to the caller
            return dtExpiration;
        }
        #endregion

        #region UnloadPlugins
/// <summary>
/// Tell all plugins to delete temporary files and get ready for the application to exit
/// </summary>
        internal void UnloadPlugins()
        {
            // Every record in the table gets its unload hook, and a record without an UnloadPlugin
            // method is skipped. An exception from one plug-in propagates and ends the loop.
            foreach (PlugIn pi in m_hashPlugIns.Values)
            {
                pi.CallUnloadPlugin();
            }
        }

        /// <summary>
        /// Late-bound record for one plug-in. LoadPlugins resolves the MethodInfo fields by name,
        /// and the properties cache what the getters returned so the page draws without calling
        /// back into the plug-in.
        /// </summary>
        private class PlugIn
        {
            public string Name;
            public string AssemblyName;
            /// <summary>
            /// Object created by Activator.CreateInstance; every MethodInfo above is invoked on it.
            /// </summary>
            public object Instance;
            public MethodInfo SetServiceHost;
            public MethodInfo SetServicePort;
            public MethodInfo SetMainForm;
            public MethodInfo GetCaption;
            public MethodInfo GetDescription;
            public MethodInfo Get16x16Image;
            public MethodInfo Get32x32Image;
            public MethodInfo Get32x32ImageDisabled;
            public MethodInfo Get32x32ImageMouseOver;
            public MethodInfo Get32x32ImageMouseDown;
            public MethodInfo GetNavigationControl;
            public MethodInfo GetDetailsControl;
            public MethodInfo PluginSelected;
            public MethodInfo PluginDeselected;
            public MethodInfo IsLicensed;
            public MethodInfo UnloadPlugin;
            /// <summary>
            /// Looked up by name like the others. LoadPlugins invokes it after the three setters.
            /// </summary>
            public MethodInfo Constructor;

            private string m_strCaption;
            private string m_strDescription;
            private System.Drawing.Image m_img16x16;
            private System.Drawing.Image m_img32x32;
            private System.Drawing.Image m_img32x32Disabled;
            private System.Drawing.Image m_img32x32MouseOver;
            private System.Drawing.Image m_img32x32MouseDown;
            private System.Windows.Forms.Control m_ctrlNavigation;
            private System.Windows.Forms.Control m_ctrlDetails;

            public string Caption
            {
                get {return m_strCaption;}
                set {m_strCaption = value;}
            }
            public string Description
            {
                get {return m_strDescription;}
                set {m_strDescription = value;}
            }
            public System.Drawing.Image Image16x16
            {
                get {return m_img16x16;}
                set {m_img16x16 = value;}
            }
            public System.Drawing.Image Image32x32
            {
                get {return m_img32x32;}
                set {m_img32x32 = value;}
            }
            public System.Drawing.Image Image32x32Disabled
            {
                get { return m_img32x32Disabled; }
                set { m_img32x32Disabled = value; }
            }
            public System.Drawing.Image Image32x32MouseOver
            {
                get { return m_img32x32MouseOver; }
                set { m_img32x32MouseOver = value; }
            }
            public System.Drawing.Image Image32x32MouseDown
            {
                get { return m_img32x32MouseDown; }
                set { m_img32x32MouseDown = value; }
            }
            public System.Windows.Forms.Control NavigationControl
            {
                get {return m_ctrlNavigation;}
                set {m_ctrlNavigation = value;}
            }
            public System.Windows.Forms.Control DetailsControl
            {
                get {return m_ctrlDetails;}
                set {m_ctrlDetails = value;}
            }

            /// <summary>
            /// Invoked without a null check, so a plug-in that lacks PluginSelected throws here
            /// when GetDetailsControl selects it.
            /// </summary>
            public void CallPluginSelected()
            {
                PluginSelected.Invoke(Instance, null);
            }

            /// <summary>
            /// Likewise invoked without a null check, when GetDetailsControl moves away from this
            /// plug-in.
            /// </summary>
            public void CallPluginDeselected()
            {
                PluginDeselected.Invoke(Instance, null);
            }

            public void CallUnloadPlugin()
            {
                // UnloadPlugin is optional; without it this call does nothing.
                if (UnloadPlugin != null)
                    UnloadPlugin.Invoke(Instance, null);
            }
        }

        /// <summary>
        /// Group keys are captions, so adding the "PlugIns:" prefix gives the same string the
        /// page's links pass; here it goes to ShowContent instead of RunTool.
        /// </summary>
        private void ExplorerBar_GroupClicked(object sender, GroupEventArgs e)
        {
            m_frmMain.ShowContent("PlugIns:" + e.Group.Key);
        }
        #endregion

	}
}
