/*
 * Collects inventory data from a remote Windows machine by reading its registry, and for one class
 * its network shares, in place of WMI queries. A caller builds it with a target, a credentials
 * list and the queries. The caller then calls Connect, which impersonates a user, opens the remote
 * HKEY_LOCAL_MACHINE and resolves the domain and host names. Query then sends each query by its
 * WMIClassID to one of four registry readers, or to the share listing, and records a status per
 * class. Every reader appends Result objects to the shared m_alResults list, exposed as Results,
 * and reads through the shared HKLocalMachine key. Query ends the session by stopping the
 * impersonation and closing that key.
 */
using System;
using System.Diagnostics;
using System.Collections;
using Microsoft.Win32;

namespace solvoDor.Service.iQNetScan
{
	/// <summary>
	/// This class replaces WMI queries with native Registry, API and .NET queries.
	/// </summary>
	internal class RemoteRegistry
	{
		/// <summary>
		/// Property IDs that SoftwareUsage looks up in a query's htRegKeysKeyedByPropertyID; a
		/// value is reported only for the IDs the query holds.
		/// </summary>
		private const long WMI_WIN32_SOFTWAREFEATURE_USAGE		= 592;
		private const long WMI_WIN32_SOFTWAREFEATURE_LAST_USED		= 599; 
		private const long WMI_WIN32_SOFTWAREFEATURE_CAPTION		= 594;
		private const long WMI_WIN32_SOFTWAREFEATURE_DESC		= 595;
		private const long WMI_WIN32_SOFTWAREFEATURE_IDNUMBER		= 596;
		private const long WMI_WIN32_SOFTWAREFEATURE_INSTALL_DATE	= 597;
		private const long WMI_WIN32_SOFTWAREFEATURE_PRODUCT_NAME	= 601;
		private const long WMI_WIN32_SOFTWAREFEATURE_VENDOR		= 603;
		private const long WMI_WIN32_SOFTWAREFEATURE_VERSION		= 604;
		/// <summary>
		/// Property IDs that InstalledSoftware looks up in the same way.
		/// </summary>
		private const long WMI_WIN32_INSTALLEDSOFTWARE_DISPLAY_NAME	= 664;
		private const long WMI_WIN32_INSTALLEDSOFTWARE_VERSION		= 665;
		private const long WMI_WIN32_INSTALLEDSOFTWARE_INSTALL_DATE	= 666;
		private const long WMI_WIN32_INSTALLEDSOFTWARE_PUBLISHER	= 667;
		private const long WMI_WIN32_INSTALLEDSOFTWARE_COMMENTS		= 668;


		/// <summary>
		/// Queries from the constructor; Query walks them in list order.
		/// </summary>
		private ArrayList m_alQueries = null;
		/// <summary>
		/// Shared output of every reader; each Query call appends to it and nothing here clears it.
		/// </summary>
		private ArrayList m_alResults	= new ArrayList();
		internal ArrayList Results
		{
			get{return m_alResults;}
		}

		/// <summary>
		/// Host passed to OpenRemoteBaseKey and GetShares and written in trace lines; classes 1, 4
		/// and 9 also use it as the result name.
		/// </summary>
		private string m_strTarget	= "";

		/// <summary>
		/// Set by Connect only when the machine is new (null or ID 0); otherwise both stay null.
		/// </summary>
		internal string Domain	= null;
		internal string Computer = null;
		/// <summary>
		/// Filled by OpenSubKeyValuesHKLM for property IDs 288 and 260, and for 316 when its value
		/// is "4.9"; empty otherwise.
		/// </summary>
		public string OperatingSystem = "";

		private ArrayList m_alCredentials	= null;
         
		/// <summary>
		/// Text of the last exception caught in Connect.
		/// </summary>
		internal string Error	= "";
		/// <summary>
		/// Left running after a successful Connect; Query stops it at the end.
		/// </summary>
		private Common.Tools.ImpersonateUser m_userImpersonation	= null;
		/// <summary>
		/// Supplies the machine ID stamped on every Result, and decides whether Connect resolves
		/// names.
		/// </summary>
		private solvoDor.iQNetScan.Machine m_objMachine			= null;
		private solvoDor.iQNetScan.Scan m_objScan					= null;

		/// <summary>
		/// Opened by whichever of Connect, GetDomainAndMachineNames, IterateSubKeysHKLM or
		/// OpenSubKeyValuesHKLM first finds it null, then shared; DisconnectAll closes it.
		/// </summary>
		private RegistryKey HKLocalMachine = null;
        

		/// <summary>
		/// Only stores its arguments; nothing is opened until Connect.
		/// </summary>
		internal RemoteRegistry(string Target, ArrayList Credentials, ArrayList Queries, solvoDor.iQNetScan.Machine machine, solvoDor.iQNetScan.Scan scan)
		{
			m_strTarget			= Target;
			m_alCredentials		= Credentials;
			m_alQueries			= Queries;
			m_objMachine			= machine;
			m_objScan			= scan;

		}
		/// <summary>
		/// Tries the credentials in list order and returns true at the first one that gives an open
		/// remote hive and a usable pair of names; an empty list returns false. A null credential,
		/// or one without a Username, creates no new impersonation. For a machine that already has
		/// an ID, the names are not read: Domain and Computer stay null, and null differs from "",
		/// so the check passes at once.
		/// </summary>
		internal bool Connect()
		{
		
			bool bSucceeded = false;
			foreach (solvoDor.iQNetScan.Credentials objCredentials in m_alCredentials)
			{
				try
				{
					if (objCredentials != null && objCredentials.Username != null)
						m_userImpersonation	= new Common.Tools.ImpersonateUser(objCredentials.Username, objCredentials.Domain, solvoDor.Encryption.Decrypt(objCredentials.Password), false);

					// ErrorCode 0 counts as a good logon; any other code writes a trace line and
					// moves to the next credential.
					if (m_userImpersonation == null || m_userImpersonation.ErrorCode == 0)
					{
						if (m_userImpersonation != null)
							m_userImpersonation.Start();

						// The hive is opened only once, so a later credential reuses a key opened
						// under an earlier identity.
						if (HKLocalMachine == null)
							HKLocalMachine = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, m_strTarget);

						if (m_objMachine == null || m_objMachine.ID == 0)
							GetDomainAndMachineNames(out this.Domain, out this.Computer);

						// An empty domain or host name from the Tcpip Parameters key sends the
						// loop on to the next credential.
						if (Domain != "" && Computer != "")
						{
							bSucceeded = true;
							break;
						}
					}
					else
					{
						if (m_userImpersonation != null)
						{
							Trace.WriteLine("[Registry] Unknown error on " + m_strTarget + ", (" + m_userImpersonation.ErrorCode + ")");
						}
						else
						{
							Trace.WriteLine("[Registry] Unknown error on " + m_strTarget);
						}
					}
				}
				catch (Exception exc)
				{
					// A failure opening the hive or reading the names records the text, stops the
					// impersonation and clears it before the next credential.
					Error	= exc.ToString();
					Trace.WriteLine("[Registry] Unknown registry error on " + m_strTarget + ", "  + Formatting.TrimString(exc.ToString()));
					if (m_userImpersonation != null)
						m_userImpersonation.Stop();
					m_userImpersonation = null;
				}
			}
			return bSucceeded;
		}

		/// <summary>
		/// Adds one MachineScanClass per query to alClassStatus, in query order, and lets the
		/// readers append data to Results. Every case except 15, 18 and 20 ends with tempException
		/// set to "Not available via registry", so all of those classes are marked Partial. This
		/// includes the classes whose reader added results.
		/// </summary>
		internal void Query(ArrayList alClassStatus)
		{
			foreach (Query rQuery in m_alQueries)
			{
				iQNetScan.MachineScanClass objClassStatus = new iQNetScan.MachineScanClass();

				objClassStatus.WMIClassID = rQuery.WMIClassID;

				Exception tempException = null;

				// Classes 1, 2, 4, 7, 8 and 9 read named values from fixed keys; 14, 15, 16 and 19
				// enumerate subkeys; 17 lists shares; 18 and 20 read installer data. Any other ID,
				// including 3, 5, 6 and 10 to 13, reads nothing.
				switch (rQuery.WMIClassID)
				{
					case 1 :
						OpenSubKeyValuesHKLM(rQuery,out tempException);
						tempException = new Exception("Not available via registry");
						break;
					case 2 :
						OpenSubKeyValuesHKLM(rQuery,out tempException);
						tempException = new Exception("Not available via registry");
						break;
					case 3 :
						tempException = new Exception("Not available via registry");  
						break;
					case 4 :
						OpenSubKeyValuesHKLM(rQuery,out tempException);
						tempException = new Exception("Not available via registry");
						break;
					case 5 :
						tempException = new Exception("Not available via registry");
						break;
					case 6 :
						tempException = new Exception("Not available via registry");
						break;
					case 7 :
						OpenSubKeyValuesHKLM(rQuery,out tempException);
						tempException = new Exception("Not available via registry");
						break;
					case 8 :
						OpenSubKeyValuesHKLM(rQuery,out tempException);
						tempException = new Exception("Not available via registry");
						break;
					case 9 :
						OpenSubKeyValuesHKLM(rQuery,out tempException);
						tempException = new Exception("Not available via registry");
						break;
					case 10 :
						tempException = new Exception("Not available via registry");
						break;
					case 11 :
						tempException = new Exception("Not available via registry");
						break;
					case 12 :
						tempException = new Exception("Not available via registry");
						break;
					case 13 :
						tempException = new Exception("Not available via registry");
						break;
					case 14 :
						IterateSubKeysHKLM(rQuery,out tempException);
						tempException = new Exception("Not available via registry");
						break;
					case 15 :
						IterateSubKeysHKLM(rQuery,out tempException);
						break;
					case 16 :
						IterateSubKeysHKLM(rQuery,out tempException);
						tempException = new Exception("Not available via registry");
						break;
					case 17 :
						try
						{
							// Shares come from a network call, not the registry; each share yields
							// one Result per property ID in the query.
							ArrayList alShares	= Common.Tools.Discovery.GetShares(new System.Text.StringBuilder(m_strTarget));
							
							foreach (string strShare in alShares)
							{
								foreach (long lPropertyID in rQuery.htRegKeysKeyedByPropertyID.Keys)
								{
									// For a property ID other than the two below, the Result built
									// by the parameterless constructor is still added.
									solvoDor.iQNetScan.Result objResult = new solvoDor.iQNetScan.Result();
									switch (lPropertyID)
									{
										case 472:	//WMI_WIN32_SHARE_CAPTION
											objResult = new solvoDor.iQNetScan.Result(0,m_objScan.ID, m_objMachine.ID, lPropertyID,strShare.Trim(), strShare.Trim());
											break;

										case 591://WMI_WIN32_SHARE_TYPE
											// A "$" after the first character marks an
											// administrative share. "C$" gives index 1 and
											// "Admin", "Public" gives -1 and "Standard", and a
											// name starting with "$" gives 0 and "Standard".
											if (strShare.IndexOf("$") > 0)
											{
												objResult = new solvoDor.iQNetScan.Result(0,m_objScan.ID, m_objMachine.ID, lPropertyID,strShare.Trim(), "Admin");
											}
											else
											{
												objResult = new solvoDor.iQNetScan.Result(0,m_objScan.ID, m_objMachine.ID, lPropertyID,strShare.Trim(), "Standard");
											}
											break;
									
										default:
											break;
									}

									m_alResults.Add(objResult);
								}
							}
						}
						catch (Exception exc)
						{
							tempException = exc;
						}

						tempException = new Exception("Not available via registry");
						break;
					case 18 :
						SoftwareUsage(rQuery,out tempException);
						break;
					case 20 :
						InstalledSoftware(rQuery,out tempException);
						break;
					case 19 :
						IterateSubKeysHKLM(rQuery,out tempException);
						tempException = new Exception("Not available via registry");
						break;
					default:
						tempException = new Exception("Not available via registry");
						break;
				}

				// StatusEnumID is set only here; any other class keeps the value that
				// MachineScanClass starts with.
				if (tempException != null)
				{
					objClassStatus.StatusEnumID = iQNetScan.WMIClassStatusEnum.Partial;
				}

				alClassStatus.Add(objClassStatus);
			}

			// Ends the session: after this call the impersonation is stopped and the remote hive
			// is closed.
			if (m_userImpersonation != null)
				m_userImpersonation.Stop();

			DisconnectAll();
		}

		/// <summary>
		/// Errors from Close are ignored, so Query returns normally after closing.
		/// </summary>
		private void DisconnectAll()
		{
			try
			{
				if (HKLocalMachine != null)
					HKLocalMachine.Close();
			}
			catch{}
		}
		
		/// <summary>
		/// Builds a table that maps each uninstall-key path to the hive holding it: both HKLM
		/// paths, plus one path per user key under HKEY_USERS. For each subkey of those paths that
		/// has a DisplayName, it emits results named by that display name. exError holds the last
		/// failure. A failure on the Users hive or on one path does not stop the other paths.
		/// </summary>
		private void InstalledSoftware(Query objQuery, out Exception exError)
		{
			exError = null;
			try
			{
				RegistryKey baseKey = HKLocalMachine;
				Hashtable paths = new Hashtable();
				// Hashtable keys are unique, so each path is read once; where the Wow6432Node path
				// does not exist, OpenSubKey returns null and the path is skipped.
				paths["SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\"] = baseKey;
				paths["SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\"] = baseKey;



				//Open the HKLM/USERS hive to get all the user apps
				RegistryKey hkUsers;
				try
				{
					// If this fails, the error is logged and kept, and the HKLM paths are still
					// read.
					hkUsers = RegistryKey.OpenRemoteBaseKey(RegistryHive.Users, m_strTarget);
					if (hkUsers != null)
					{
						string[] userSids = hkUsers.GetSubKeyNames();
						foreach (string userSid in userSids)
						{
							// User keys shorter than 9 characters and the per-user Classes keys
							// are skipped; ".DEFAULT" and "S-1-5-18" both have 8 characters and
							// are dropped.
							if (userSid.Length >= 9 && userSid.EndsWith("Classes") == false)
							{
								string pathaux = userSid + "\\Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";
								paths[pathaux] = hkUsers;
							}
						}
					}
				}
				catch (Exception exc)
				{
					Trace.WriteLine("[Registry] Could not connect to Users hive on " + m_strTarget + ", " + exc.ToString());
					exError = exc;
				}


				//Now convert paths to a list of installed software info objects
				ArrayList alApps = new ArrayList();

				// Hashtable order is not defined, so the order of the paths, and which entry wins
				// the duplicate check below, can vary.
				foreach (string path in paths.Keys)
				{
					RegistryKey baseKey2 = (RegistryKey)paths[path];
					if (baseKey2 != null)
					{
						RegistryKey regkey = baseKey2.OpenSubKey(path);
						if (regkey != null)
						{
							string[] apps = regkey.GetSubKeyNames();

							// An exception on one subkey ends the loop for this path only; the
							// later paths are still read.
							try
							{
							
								foreach (string app in apps)
								{
									RegistryKey subKey = regkey.OpenSubKey(app);
									object name = subKey.GetValue("DisplayName");
									if (name != null)
									{
										string strName = name.ToString();
										// Empty names, and names already recorded, produce
										// nothing.
										if (strName != null && strName != "" && !alApps.Contains(strName))
										{
											// Only names from brace-wrapped keys longer than 36
											// characters are recorded. A product seen under such a
											// key is not reported again from another path, while
											// names from other keys can repeat.
											if (app.StartsWith("{") && app.EndsWith("}") && app.Length > 36)
											{
												//The length of a {00000409-78E1-11D2-B60F-006097C998E7} thing is 38, so the registry
												//subkey is now the actual GUID and not published with installer.  This reference is
												//closely related to msi install ref. 
												alApps.Add(strName);
											}

											//Create the results objects and add them to the collection.
											solvoDor.iQNetScan.Result objResult		= null;
											
											//Name
											if (objQuery.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_INSTALLEDSOFTWARE_DISPLAY_NAME ))
											{
												objResult = new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_INSTALLEDSOFTWARE_DISPLAY_NAME,strName, strName);
												m_alResults.Add(objResult);
											}

											//Install_Date
											if (objQuery.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_INSTALLEDSOFTWARE_INSTALL_DATE ))
											{
												// A missing value adds no result here, whereas
												// SoftwareUsage adds a Result with a null value.
												name = subKey.GetValue("InstallDate");
												if (name != null )
												{
													//This can be formated as a datetime, but is most often 20040101
													objResult = new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_INSTALLEDSOFTWARE_INSTALL_DATE,strName, name.ToString());
													m_alResults.Add(objResult);
												}
											}

											//Comments
											if (objQuery.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_INSTALLEDSOFTWARE_COMMENTS ))
											{
												name = subKey.GetValue("Comments");
												if (name != null)
												{
													objResult = new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_INSTALLEDSOFTWARE_COMMENTS,strName, name.ToString());
													m_alResults.Add(objResult);
												}
											}

											//Publisher
											if (objQuery.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_INSTALLEDSOFTWARE_PUBLISHER))
											{
												name = subKey.GetValue("Publisher");
												if (name != null)
												{
													objResult = new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_INSTALLEDSOFTWARE_PUBLISHER,strName, name.ToString());
													m_alResults.Add(objResult);
												}
											}

											//Version
											if (objQuery.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_INSTALLEDSOFTWARE_VERSION ))
											{
												name = subKey.GetValue("DisplayVersion");
												if (name != null)
												{
													objResult = new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_INSTALLEDSOFTWARE_VERSION,strName, name.ToString());
													m_alResults.Add(objResult);
												}
											}
										
										}
									}
								}
							}
							catch (Exception exc)
							{
								Trace.WriteLine("[Registry] Unknown registry error on " + m_strTarget + ", "  + exc.ToString());
								exError = exc;
							}
						}
					}
				}
			
	
			}
			catch (Exception exc)
			{
				Trace.WriteLine("[Registry] Unknown registry error on " + m_strTarget + ", " + exc.ToString());
				exError = exc;
				return;
			}
		}

		/// <summary>
		/// Walks UserData\&lt;user&gt;\Products\&lt;product&gt; and names the results by the
		/// DisplayName in the product's InstallProperties. It decodes the values under Usage into a
		/// summed count and a latest date. Each requested property yields a Result, with null when
		/// the registry value is missing. If the hive or the UserData key is absent, it returns
		/// with exError still null.
		/// </summary>
		private void SoftwareUsage(Query objQuery, out Exception exError)
		{
			//MSIS 2.0 data 
			exError = null;
			try
			{
				RegistryKey regBase = HKLocalMachine;
				string path = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData";
				if (regBase == null)
				{
					return;
				}

				regBase = regBase.OpenSubKey(path);

				if (regBase == null)
				{
					return;
				}

				string[] sids = regBase.GetSubKeyNames();

				foreach (string sid in sids)
				{
					
					string pSid = string.Format(path + @"\{0}\Products", sid);
					
					// Products are opened relative to UserData as <user>\Products.
					RegistryKey pRegBase = regBase.OpenSubKey(sid + "\\Products");
					if (pRegBase != null)
					{
						string[] prods = pRegBase.GetSubKeyNames();

						try
						{
							foreach (string prod in prods)
							{
								string pProds = pSid + @"\" + prod;
								RegistryKey regProd = pRegBase.OpenSubKey(prod + @"\InstallProperties");
								// A product without InstallProperties is skipped, and one without
								// Usage is reported with no usage values.
								if (regProd == null)
									continue;
								string strDisplayName = regProd.GetValue("DisplayName").ToString();
								
								RegistryKey regUsage = pRegBase.OpenSubKey(prod + @"\Usage");
								
								// Without a Usage key the array is empty, so the count stays 0 and
								// the date stays MinValue.
								string[] sUsage = regUsage != null ? regUsage.GetValueNames() : new string[0];
								
								int iTotalUsage = 0;
								DateTime dLastUsed = DateTime.MinValue;
								foreach (string strUsage in sUsage)
								{								
									// Each Usage value packs a count and a date: the low 16 bits
									// hold the count, bits 16–20 the day, bits 21–24 the month,
									// and bits 25 and up the year offset from 1980. For example,
									// 0x2A650003 gives count 3, day 5, month 3 and year 1980 + 21.
									int iUsage1 = System.Convert.ToInt32(regUsage.GetValue(strUsage));
									int iUsage2 = iUsage1 & 0xffff;
									int iYear = (iUsage1 >> 25) + 1980;
									int iMonth = (iUsage1 >> 21) & 0xf;
									int iDay = (iUsage1 >> 16) & 0x1f;

									// Counts from all Usage values are summed, and the latest
									// valid date is kept.
									iTotalUsage += iUsage2;
									// A packed date that is not a valid calendar date, such as a
									// month or day of 0, adds to the count but not to the date.
									if (iMonth >= 1 && iMonth <= 12 && iDay >= 1 && iDay <= DateTime.DaysInMonth(iYear, iMonth))
									{
										DateTime dTemp = new DateTime(iYear,iMonth,iDay);
										if (dTemp > dLastUsed )
										{
											dLastUsed = dTemp;
										}
									}
								}
								
								//Last Used
								solvoDor.iQNetScan.Result objResult = null;
								if (objQuery.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_SOFTWAREFEATURE_LAST_USED  ))
								{
									// MinValue means no Usage value held a valid date, so the
									// value is reported as null.
									if (dLastUsed == DateTime.MinValue)
									{
										//returns null
										objResult = new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_SOFTWAREFEATURE_LAST_USED ,strDisplayName, null);
									}
									else
									{
										objResult = new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_SOFTWAREFEATURE_LAST_USED ,strDisplayName, dLastUsed.ToString());
									}
									m_alResults.Add(objResult);
								}
								
								//Usage
								if (objQuery.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_SOFTWAREFEATURE_USAGE))
								{
									// The value is null rather than "0" when the product has no
									// Usage values; values that sum to 0 report "0".
									if (sUsage != null && sUsage.Length > 0)
									{
										objResult = new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_SOFTWAREFEATURE_USAGE,strDisplayName, iTotalUsage.ToString());
										
									}
									else
									{
										objResult = new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_SOFTWAREFEATURE_USAGE,strDisplayName, null);
									}
									m_alResults.Add(objResult);
								}

								object name;

								//Caption
								if (objQuery.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_SOFTWAREFEATURE_CAPTION))
								{
									// Reads DisplayName again, so the value equals the result name
									// whenever it is present.
									name = regProd.GetValue("DisplayName");
									if (name != null)
									{
										m_alResults.Add(new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_SOFTWAREFEATURE_CAPTION,strDisplayName, name.ToString()));
									}
									else
									{
										m_alResults.Add(new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_SOFTWAREFEATURE_CAPTION,strDisplayName, null));
									}
								}

								//Description
								if (objQuery.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_SOFTWAREFEATURE_DESC))
								{
									name = regProd.GetValue("Description");
									if (name != null)
									{
										m_alResults.Add(new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_SOFTWAREFEATURE_DESC,strDisplayName, name.ToString()));
									}
									else
									{
										m_alResults.Add(new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_SOFTWAREFEATURE_DESC,strDisplayName, null));
									}
								}
								//ID Number
								if (objQuery.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_SOFTWAREFEATURE_IDNUMBER))
								{
									name = regProd.GetValue("UninstallString");
									//We got a GUID, clip out the whole thing
									if (name != null)
									{
										// Keeps the text from the first "{" onward, so
										// "MsiExec.exe /X{GUID}" becomes "{GUID}". If there is no
										// "{", the whole text is kept.
										m_alResults.Add(new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_SOFTWAREFEATURE_IDNUMBER,strDisplayName, name.ToString().Remove(0,Math.Max(0, name.ToString().IndexOf("{")))));
									}
									else
									{
										m_alResults.Add(new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_SOFTWAREFEATURE_IDNUMBER,strDisplayName, null));
									}
								}
								//Install Date
								if (objQuery.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_SOFTWAREFEATURE_INSTALL_DATE))
								{
									name = regProd.GetValue("InstallDate");
									if (name != null)
									{
										m_alResults.Add(new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_SOFTWAREFEATURE_INSTALL_DATE,strDisplayName, name.ToString()));
									}
									else
									{
										m_alResults.Add(new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_SOFTWAREFEATURE_INSTALL_DATE,strDisplayName, null));
									}
								}
								//Vendor
								if (objQuery.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_SOFTWAREFEATURE_VENDOR))
								{
									name = regProd.GetValue("Publisher");
									if (name != null)
									{
										m_alResults.Add(new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_SOFTWAREFEATURE_VENDOR,strDisplayName, name.ToString()));
									}
									else
									{
										m_alResults.Add(new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_SOFTWAREFEATURE_VENDOR,strDisplayName, null));
									}
								}
								//Version
								if (objQuery.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_SOFTWAREFEATURE_VERSION))
								{
									name = regProd.GetValue("DisplayVersion");
									if (name != null)
									{
										m_alResults.Add(new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_SOFTWAREFEATURE_VERSION,strDisplayName, name.ToString()));
									}
									else
									{
										m_alResults.Add(new solvoDor.iQNetScan.Result(0, m_objScan.ID,m_objMachine.ID,WMI_WIN32_SOFTWAREFEATURE_VERSION,strDisplayName, null));
									}
								}
							}
						}
						catch (Exception exc)
						{
							Trace.WriteLine("[Registry] Unknown registry error on " + m_strTarget + ", "  + exc.ToString());
							exError = exc;
						}
					}
				}
			}
				
			catch (Exception exc)
			{
				Trace.WriteLine("[Registry] Unknown registry error on " + m_strTarget + ", " + exc.ToString());
				exError = exc;
				return;
			}

		}

		/// <summary>
		/// For each requested property, opens the key at that property's path and visits every
		/// subkey. It reports the subkey's value named by the property's value name, under a label
		/// taken from the subkey. The label's value name depends on WMIClassID, with a second name
		/// tried when the first is absent. Errors on a subkey or a property go into exError, and
		/// the loop goes on.
		/// </summary>
		private void IterateSubKeysHKLM(Query objQuery, out Exception exError)
		{
			exError = null;

			RegistryKey regBase = null;
			try
			{
				if (HKLocalMachine == null)
					HKLocalMachine	= RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, m_strTarget);

				Hashtable htPropertyKeys	= objQuery.htRegKeysKeyedByPropertyID;
				Hashtable htPropertyValues	= objQuery.htRegValuesKeyedByPropertyID;
				
				string strOldPath		= "";
				long lDeviceCounter	= 0;
			
				foreach (long lPropertyID in htPropertyKeys.Keys)
				{
					try
					{
						string strPath = Convert.ToString(htPropertyKeys[lPropertyID]);
						// A property with no value-name entry gets "" from Convert.ToString, and
						// GetValue("") reads the key's default value.
						string strProp = Convert.ToString(htPropertyValues[lPropertyID]);

						if (strPath == "")
							continue;

						string strValue1 = "";
						string strValue2 = "";
						 
						// The key is reopened only when the path changes, so properties with the
						// same path in a row share one open key.
						if (strPath != strOldPath)
							regBase = HKLocalMachine.OpenSubKey(strPath, false);
						
						if (regBase == null)
						{
							Trace.WriteLine("[Registry] HKLM\\" + strPath + " doesn't exist on " + m_strTarget);
							continue;
						}

						try
						{
							string[] keys = regBase.GetSubKeyNames();
							foreach (string key in keys)
							{
								// Runs for each subkey, so strValue1, which may be replaced below,
								// starts fresh for classes 14, 16, 19 and 20. For class 15 both
								// names stay "", and the subkey's default value decides whether
								// the subkey is reported.
								switch (objQuery.WMIClassID)
								{
									case 14:
										strValue1	= "ProcessorNameString";
										strValue2	= "Identifier";
										break;
									case 16:
									case 20:
										strValue1	= "DisplayName";
										strValue2	= "QuietDisplayName";
										break;
									case 19:
										strValue1	= "DeviceDescription";
										break;
								}
								
								try
								{
									RegistryKey RegBase2 = regBase.OpenSubKey(key, false);
									// Fallback example: for class 16, a subkey without DisplayName
									// but with QuietDisplayName is labeled by QuietDisplayName;
									// for class 19 the fallback name is "", which reads the
									// default value.
									if (RegBase2.GetValue(strValue1) == null)
									{
										strValue1 = strValue2;
									}
									if (RegBase2.GetValue(strValue1) != null)
									{
										string strPotentialReturnValue = "";
										// Class 15 uses the subkey name itself as the label.
										if (objQuery.WMIClassID == 15)
										{
											strPotentialReturnValue = key;
										}
										else
										{
											strPotentialReturnValue = Convert.ToString(RegBase2.GetValue(strValue1));
										}

										object objHardwareValue = RegBase2.GetValue(strProp);
										if (objHardwareValue != null)
										{
											m_alResults.Add(new solvoDor.iQNetScan.Result(0,m_objScan.ID, m_objMachine.ID,lPropertyID,strPotentialReturnValue.Trim(), objHardwareValue.ToString().Trim()));

										}
										else
										{
											m_alResults.Add(new solvoDor.iQNetScan.Result(0,m_objScan.ID, m_objMachine.ID,lPropertyID,strPotentialReturnValue.Trim(), null));
										}
									}
									else if(RegBase2.GetValue(strValue1) == null && objQuery.WMIClassID == 19)
									{
										object objHardwareValue = RegBase2.GetValue(strProp);
										if (objHardwareValue != null)
										{
											m_alResults.Add(new solvoDor.iQNetScan.Result(0,m_objScan.ID, m_objMachine.ID, lPropertyID, "VideoController" + lDeviceCounter, objHardwareValue.ToString().Trim()));
										}
										else
										{
											m_alResults.Add(new solvoDor.iQNetScan.Result(0,m_objScan.ID, m_objMachine.ID,lPropertyID,"VideoController" + lDeviceCounter, null));
										}
									}
									// Rises for every subkey visited in this call, across all
									// properties, so the labels continue rather than restart for
									// each property.
									lDeviceCounter++;
									RegBase2.Close();
								}
								catch (Exception exc)
								{
									exError = exc;
									Trace.WriteLine("[Registry] Unknown registry error on " + m_strTarget + ", "  + exc.ToString());
								}
							}
						}
						catch (Exception exc)
						{
							exError = exc;
							Trace.WriteLine("[Registry] Unknown registry error on " + m_strTarget + ", "  + exc.ToString());
						}
						strOldPath	= strPath;
					}
					catch (Exception exc)
					{
						exError = exc;
						Trace.WriteLine("[Registry] Unknown registry error on " + m_strTarget + ", "  + exc.ToString());
					}
				}
			}
			catch (Exception exc)
			{
				exError = exc;
				Trace.WriteLine("[Registry] Unknown registry error on " + m_strTarget + ", " + exc.ToString());
			}
			finally
			{
				if (regBase != null)
				{
					regBase.Close();
				}
			}

		}

		/// <summary>
		/// Reads Domain and NV Hostname from the Tcpip Parameters key; a missing value leaves "".
		/// If the key itself is missing, the call throws, and Connect's catch handles it.
		/// </summary>
		private void GetDomainAndMachineNames(out string tmpDomain, out string tmpTarget)
		{
			tmpDomain = "";
			tmpTarget = "";

					
			if (HKLocalMachine == null)
				HKLocalMachine	= RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, m_strTarget);

			RegistryKey objKey	= HKLocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\");
			tmpDomain			= Convert.ToString(objKey.GetValue("Domain"));
			tmpTarget			= Convert.ToString(objKey.GetValue("NV Hostname"));
			
			// Keeps only the first label of the domain, upper-cased; a domain without a period is
			// kept as read, case unchanged.
			if (tmpDomain.IndexOf(".") > -1)
			{
				int iPeriodIndex	= tmpDomain.IndexOf(".");
				// For "sales.local" the period is at index 5, so 11 - 5 = 6 characters are
				// removed, leaving "sales", which becomes "SALES".
				int iCount			= tmpDomain.Length - iPeriodIndex;
				tmpDomain			= tmpDomain.Remove(iPeriodIndex, iCount).ToUpper();
			}

			// Only a fully resolved pair is logged.
			if (tmpDomain == "" || tmpTarget == "")
				return;

			Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo,"Resolved IP " + m_strTarget + " to " + tmpDomain + "\\" + tmpTarget);
		}

		/// <summary>
		/// For each requested property, opens the property's path and reads one named value into a
		/// Result. Classes 2 and 8 instead report every value in the key. Class 7 follows value
		/// names to their Descriptions subkeys and to the matching Tcpip interface keys. Some
		/// property IDs get special formatting or set OperatingSystem.
		/// </summary>
		private void OpenSubKeyValuesHKLM(Query objQuery, out Exception exError)
		{
			exError = null;

			RegistryKey regBase = null;
			try
			{
				if (HKLocalMachine == null)
					HKLocalMachine	= RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, m_strTarget);

				Hashtable htPropertyKeys	= objQuery.htRegKeysKeyedByPropertyID;
				Hashtable htPropertyValues	= objQuery.htRegValuesKeyedByPropertyID;
				
				string strOldPath		= "";
				// Properties are processed while this is true; classes 2, 7 and 8 set it false
				// after their first full read, so one property drives those classes.
				bool bStopIteration		= true;
			
				foreach (long lPropertyID in htPropertyKeys.Keys)
				{
					if (bStopIteration == false)
						continue;

					try
					{
						string strPath = Convert.ToString(htPropertyKeys[lPropertyID]);
						string strProp = Convert.ToString(htPropertyValues[lPropertyID]);
						
						if (strPath == "")
							continue;

						string[] strValueNames	= null;
						switch (strPath)
						{
							default:
							{
								try
								{
									// Also reopens when the previous open for this path failed.
									if (strPath != strOldPath || regBase == null)
										regBase = HKLocalMachine.OpenSubKey(strPath, false);
								
									if (regBase == null)
									{
										Trace.WriteLine("[Registry] HKLM\\" + strPath + " doesn't exist on " + m_strTarget);
										// This continue skips the strOldPath update below.
										continue;
									}
									//Spin thro all the subkeys, and iterate thro all the Values, 
									if(strProp != null)
									{
										switch(objQuery.WMIClassID)
										{
											case 2:
											case 8:
												// Each value name becomes the result name. With
												// "REGKEY" the value is the name itself, with
												// "REGVALUE" it is the data, and any other setting
												// gives null. The unnamed default value is dropped
												// by the length check.
												strValueNames = regBase.GetValueNames();
												foreach(string myValue in strValueNames)
												{
													object tempValue = null;
													switch(strProp)
													{
														//This type value should no longer exist in the query, but we will leave the statement.
														//If this is changed, be sure to check all classes in MOC file!
														case "REGKEY":
															tempValue = myValue;
															break;
														case "REGVALUE":
															tempValue = regBase.GetValue(myValue);
															break;
													}

													if(myValue.Length > 0)
													{
														if(tempValue != null)
														{
															m_alResults.Add(new solvoDor.iQNetScan.Result(0, m_objScan.ID, m_objMachine.ID, lPropertyID,myValue.Trim(), tempValue.ToString().Trim()));
														}
														else
														{
															m_alResults.Add(new solvoDor.iQNetScan.Result(0, m_objScan.ID, m_objMachine.ID, lPropertyID,myValue.Trim(), null));
														}
													}
												}
												// The continue moves the foreach over properties on;
												// with bStopIteration false, the remaining
												// properties are skipped.
												bStopIteration = false;
												continue;
										
											//Handle the CPU Description Case; spin thru the values and get the second value of all the found strings
											case 7:
												string strCPUDesc ="";
												try
												{
													// Each value name is also tried as a subkey name.
													// Under one that has a Descriptions subkey, every
													// value there is reported under its 1-based position
													// ("1", "2", ...). Then the interface key of the
													// same name under Tcpip Parameters\Interfaces is
													// read for every property of the query.
													string[] strRegInfo = regBase.GetValueNames();
													foreach(string strReg in strRegInfo)
													{
														// Each value name is also opened as a subkey. A name
														// with no subkey is skipped.
														RegistryKey regReg = regBase.OpenSubKey(strReg);
														if (regReg == null)
															continue;
														string[] regRegValue = regReg.GetSubKeyNames();
														foreach(string keyValue in regRegValue)
														{
															if(keyValue == "Descriptions")
															{
																strCPUDesc = strReg;
																RegistryKey regDesc = regReg.OpenSubKey(keyValue);
																strValueNames = regDesc.GetValueNames();
																int i =0;
																foreach(string myValue in strValueNames)
																{
																	i++;
																	object descValue = regDesc.GetValue(myValue);
																	if (descValue != null)
																	{
																		m_alResults.Add(new solvoDor.iQNetScan.Result(0,m_objScan.ID,m_objMachine.ID, lPropertyID, System.Convert.ToString(i), descValue.ToString().Trim()));
																	}
																	else
																	{
																		m_alResults.Add(new solvoDor.iQNetScan.Result(0,m_objScan.ID,m_objMachine.ID, lPropertyID, System.Convert.ToString(i), null));
																	}
																}
															}
														}
														if(strCPUDesc.Length > 0)
														{
															// Each property's value name is read from this
															// interface key and reported under the name "0"; a
															// missing value gives null.
															RegistryKey regCPUDesc = HKLocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\" + strCPUDesc + @"\");
															if (regCPUDesc != null)
															{
																foreach (long ID4 in htPropertyKeys.Keys)
																{	
																	string strPath2 = Convert.ToString(htPropertyKeys[ID4]);
																	string strProp2 = Convert.ToString(htPropertyValues[ID4]);
																	if (strProp != null)
																	{
																		object objValue = regCPUDesc.GetValue(strProp2);
																		if (objValue != null)
																		{
																			m_alResults.Add(new solvoDor.iQNetScan.Result(0, m_objScan.ID, m_objMachine.ID, ID4, "0", objValue.ToString().Trim()));
																		}
																		else
																		{
																			m_alResults.Add(new solvoDor.iQNetScan.Result(0, m_objScan.ID, m_objMachine.ID, ID4, "0", null));
																		}
																	}
																}
															}
															// Reset so the next value name must find its own
															// Descriptions subkey.
															strCPUDesc="";
														}
													}
												bStopIteration = false;
												continue;
												}
												catch (Exception	exc)
												{
													Trace.WriteLine("[Registry] Unknown registry error on " + m_strTarget + ", "  + exc.ToString());
													exError	= exc;
												}
												// After an error bStopIteration stays true, so the
												// next property tries the class 7 walk again.
												continue;
										}
									
										string strName	= "";
										string strReturnValue	= "";
								
										// These IDs accept multi-string values: {"a", "b"} is
										// joined as "a, b, ", trimmed to "a, b,", and the last
										// comma is removed, giving "a, b".
										if (lPropertyID == 27 || lPropertyID == 14)
										{
											object objValue = regBase.GetValue(strProp);
											if (objValue != null)
											{
												if (objValue.GetType().IsArray)
												{
													string[] strAed	= (string[])objValue;

													foreach(string strThisValue in strAed)
													{
														strReturnValue	= strReturnValue + strThisValue + ", ";
													}

													if (strReturnValue != null && strReturnValue.Trim().EndsWith(","))
													{
														strReturnValue	= strReturnValue.Trim();
														strReturnValue = strReturnValue.Remove(strReturnValue.Length - 1, 1);
													}
												}
												else
												{
													strReturnValue = objValue.ToString();
												}
											}
										}
										else if (lPropertyID == 288 || lPropertyID == 260)
										{
											strReturnValue = global::iQNetScan.DAL.Utils.GetString(regBase.GetValue(strProp));
											//If CurrentVersion is null, then just set the OS to the CurrentVersion, this is a fallback option
											if (strReturnValue.Length < 1)
											{
												strReturnValue = global::iQNetScan.DAL.Utils.GetString(regBase.GetValue("CurrentVersion"));
											}

											//Fix up bogus OS Version for NT 4.0
											//Windows NT has a build number of 1381, the os registry entry is 4.0 which has no meaning.
											//This makes it at least a little more user friendly information since the Product Name is not that reliable for the purposes of showing version of windows
											if (strReturnValue == "4.0")
											{
												strReturnValue = "Windows NT";
											}

											// A later property with one of these IDs overwrites
											// the value stored here.
											OperatingSystem = strReturnValue;
										}
										else if (lPropertyID == 280)
										{
											//install date is being returned as a unix timestamp from the registry.

											double UnixTimeStamp = global::iQNetScan.DAL.Utils.GetDouble(regBase.GetValue(strProp));																								

											// The value counts seconds from the 1970 epoch with no
											// time-zone change, so 86400 gives one day after it;
											// ToString uses the current culture's format.
											DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
											dt = dt.AddSeconds(UnixTimeStamp);//Set to Unix TimeStamp

											strReturnValue = dt.ToString();

										}
										else if (lPropertyID == 316)
										{
											//Windows minor version
											strReturnValue = global::iQNetScan.DAL.Utils.GetString(regBase.GetValue(strProp));
											// Only "4.9" sets OperatingSystem here; other values
											// are just reported.
											if (strReturnValue == "4.9")
												OperatingSystem = strReturnValue;
										}
										else
										{
											// A missing value becomes "" through Convert.ToString
											// and is reported as an empty string.
											strReturnValue = Convert.ToString(regBase.GetValue(strProp));
										}


										switch(objQuery.WMIClassID)
										{
											case 1:
											case 4:
											case 9:
												strName = m_strTarget;
												break;
										}
								
										// Name and value are trimmed; classes other than 1, 4 and
										// 9 use "" as the name.
										solvoDor.iQNetScan.Result objResult	= new solvoDor.iQNetScan.Result(0, m_objScan.ID, m_objMachine.ID, lPropertyID, strName.Trim(), strReturnValue.Trim());
										m_alResults.Add(objResult);
									}
								}
								catch (Exception exc)
								{
									Trace.WriteLine("[Registry] Unknown registry error on " + m_strTarget + ", " + exc.ToString());
									exError = exc;
								}
									
								strOldPath	= strPath;
							}
								break;
						}
					}
					catch (Exception exc)
					{
						Trace.WriteLine("[Registry] Unknown registry error on " + m_strTarget + ", "  + exc.ToString());
						exError = exc;
					}
				}
			}
			catch (Exception exc)
			{
				Trace.WriteLine("[Registry] Unknown registry error on " + m_strTarget + ", " + exc.ToString());
				exError = exc;
			}
			finally
			{
				if (regBase != null)
				{
					regBase.Close();
				}
			}
		}
	}
}
