/*
 * Builds the HTML notification emails and Windows event-log entries that follow a scan. The
 * constructor loads the scan's report data and site settings, then unpacks the HTML templates from
 * Templates.res into a Templates folder beside the executable. Each Create* method reads one
 * template and fills its <iQ>…</iQ> placeholders from that data, and the Send* methods put the
 * result into the shared mailer. Settings stores its flags in static fields, so the last site
 * loaded decides which mails and log entries every instance produces. CreateChangesMail also sets
 * the changed-machine count that the summary report reads, so it must run before that report.
 */
using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Data;
using System.Web;
using solvoDor;
using solvoDor.iQNetScan;
using Microsoft.Win32;
using System.Text;
using System.Resources;
using System.Reflection;
using iQNetScan.DAL;

namespace solvoDor.Service.iQNetScan
{
	/// <summary>
	/// Sends one scan's mails and writes its event-log entries; the instance keeps the scan, its
	/// report data and a single reused mailer whose Body and Subject are overwritten for each
	/// message.
	/// </summary>
	internal class HTMLMail
	{
		#region Constants

		//	Constant acting as reference to Registry Subkey
		private const string customEventSource = "Application";
		//	Constant acting as reference to Registry Subkey
		private const string customEventLog = "iQNetScan Event Log";
		//	Constant acting as reference to Registry Subkey
		private const string subKeyEventLog = @"SYSTEM\CurrentControlSet\Services\Eventlog\";
		//	Constant acting as reference to Registry Subkey
		private const string messageLibrary = "iQNetScanDefs.mc.dll";
		//	Constant acting as reference to Registry Subkey
		private const string registryValueName = "EventMessageFile";
		/// <summary>
		/// Neither of these two strings is read by any method of this class.
		/// </summary>
		private const string principalInstance = "Insufficient credentials";
		private const string principalTitle = "Windows Principal";

		#endregion //Constants

		/// <summary>
		/// Assigned only in CreateEventLogs, so ClearLogs and the Create*Logs methods need that
		/// call to have run first.
		/// </summary>
		private EventLog DefaultLog;

		#region Enumerations

#pragma warning disable 169, 414
		/// <summary>
		/// Enumeration listing the message codes for specific events.
		/// </summary>
		private enum messageCodes
		{
			/// <summary>
			/// Success
			/// </summary>
			SUCCESS_GENERAL =			0,
			/// <summary>
			/// Fixed message
			/// </summary>
			SUCCESS_FIXED_MESSAGE =		1,
			/// <summary>
			/// Fixed message with link
			/// </summary>
			SUCCESS_FIXED_MESSAGEWITHLINK  = 2,
			/// <summary>
			/// Short case message
			/// </summary>
			SUCCESS_MESSAGE_SHORT =		3,
			/// <summary>
			/// Long case message
			/// </summary>
			SUCCESS_MESSAGE_LONG  =		5,
			/// <summary>
			/// Middle case message
			/// </summary>
			SUCCESS_MESSAGE_MIDDLE =	4,
			/// <summary>
			/// Success with warnings
			/// </summary>
			SUCCESS_WARNING_GENERAL =	256,
			/// <summary>
			/// Error
			/// </summary>
			SUCCESS_ERROR_GENERAL =		512
		};

		/// <summary>
		/// Enumeration listing the ids for specific events that are written to the event logs (Application)
		/// </summary>
		public enum EventTypes
		{
			/// <summary>
			/// Each value is passed as the event id to EventLog.WriteEntry: the Summary id goes
			/// with one combined entry and the Individual id with each per-machine entry.
			/// </summary>
			Completed_Success			= 4080,
			Completed_Failures			= 4081,
			Failures_Summary			= 4082,
			Failures_Individual			= 4083,
			Standards_Summary			= 4084,
			Standards_Individual		= 4085,
			Licensing_Summary			= 4086,
			Licensing_Individual		= 4087,
			Risks_Summary				= 4088,
			Risks_Individual			= 4089,
			Changed_Summary				= 4090,
			Changed_Individual			= 4091
		}
#pragma warning restore 169, 414

        #endregion //Enumerations


		/// <summary>
		/// The scan being reported on; its SiteID selects the settings, and its ID and times fill
		/// the templates.
		/// </summary>
		private solvoDor.iQNetScan.Scan m_objScan;
		/// <summary>
		/// Number of distinct targets found in the change rows; CreateChangesMail sets it and
		/// CreateHTMLEndofScanReport reads it, so it stays 0 until the changes mail has been built.
		/// </summary>
		private long TotalChangedMachines = 0;
		/// <summary>
		/// Shared by every send; recipients are appended by Settings, and each mail replaces Body
		/// and Subject before Send.
		/// </summary>
		internal Mail mailer = new Mail();
		/// <summary>
		/// Filled from the report data only when failure event logs are written.
		/// </summary>
		private Hashtable htFailures = new Hashtable();
		/// <summary>
		/// Supplied by the caller and sorted in place by both the summary report and the standards
		/// mail.
		/// </summary>
		private ArrayList _newSoftware = new ArrayList();
		/// <summary>
		/// Loaded from the scan in the constructor; most Create* methods dereference it without a
		/// null check.
		/// </summary>
		private ReportData _data = null;
		/// <summary>
		/// The site name for mail subjects, looked up only when email is enabled.
		/// </summary>
		private string m_Site = null;

		/// <summary>
		/// These flags are static, so one Settings call changes them for every instance;
		/// EMAIL_ENABLED starts true and each other flag starts false until a site setting of "Y"
		/// turns it on.
		/// </summary>
		private static bool EMAIL_ENABLED = true;
		internal static bool EMAIL_COMPLETE = false;
		internal static bool EMAIL_LICENSE = false;
		internal static bool EMAIL_STANDARD = false;
		private static bool EVENT_COMPLETE = false;
		private static bool EVENT_LICENSE = false;
		/// <summary>
		/// Each *_TYPE value picks how entries are written: "SUMMARY" gives one combined entry,
		/// "MACHINE" one entry per item, and any other value writes nothing.
		/// </summary>
		private static string EVENT_LICENSE_TYPE = "SUMMARY";
		private static bool EVENT_STANDARD = false;
		private static string EVENT_STANDARD_TYPE = "SUMMARY";
		private static bool EVENT_FAIL = false;
		private static string EVENT_FAIL_TYPE = "SUMMARY";
		private static bool EVENT_CHANGE = false;
		private static string EVENT_CHANGE_TYPE = "SUMMARY";
		private static bool EVENT_RISK = false;
		private static string EVENT_RISK_TYPE = "SUMMARY";

		/// <summary>
		/// Leaves the scan and report data null; SendSupportEmail sets both itself, while the other
		/// Send methods would need them set first.
		/// </summary>
		public HTMLMail()
		{
		}

		/// <summary>
		/// Loads the settings and report data for the scan, then, only when email is enabled, looks
		/// up the site name and extracts the mail templates to disk.
		/// </summary>
		public HTMLMail(solvoDor.iQNetScan.Scan objScan, ArrayList newSoftware)
		{
			m_objScan=objScan;
			this._newSoftware = newSoftware;
			//create data object
			this._data = new ReportData();
			// Settings needs m_objScan.SiteID, so the scan must be assigned first. The report data
			// is loaded whether or not mail is on, as the event logs read it too; when alerts are
			// disabled, the constructor returns before the templates are loaded.
			Settings();
			// The second argument of GetData is passed as false for this scan.
			this._data.GetData(m_objScan, false);
			// Reads the static flag set just now by Settings, so a site with EMAIL_ALERTS not
			// equal to "Y" stops here without templates or a site name.
			if(!EMAIL_ENABLED)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Email Alerts and Notifications have been disabled");
				return;
			}
			// m_Site is used only in the end-of-scan mail subjects.
			this.m_Site = iQNetScanServicePlugin.iDB.GetSiteName(m_objScan.SiteID);
			// Must run before any template path is built, as every path below starts with
			// ExecutingPath.
			this._data.GetExecutingPath();
			//Ensure that the necessary template file exists
			if(File.Exists(this._data.ExecutingPath + @"\Templates.res"))
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Checking for required template files");
				// Each resource in the file is one template: its key is the file name and its
				// value the file's bytes.
				ResourceReader reader = new ResourceReader(this._data.ExecutingPath + @"\Templates.res");
				string folder = this._data.ExecutingPath + @"\Templates\";
				if(!Directory.Exists(folder))
				{
					Directory.CreateDirectory(folder); 
				}

				// Every resource is rewritten on each construction, so the on-disk templates
				// always follow the resource file.
				IDictionaryEnumerator enumerator = reader.GetEnumerator();
				while(enumerator.MoveNext())
				{
					// The key is used directly as a file name under the Templates folder.
					string fileName = System.Convert.ToString(enumerator.Key);
					//Remove files if they exist
					if(File.Exists(folder + fileName))
					{
						// A failed delete is swallowed; File.Create below then overwrites the file
						// or throws, and that second failure is logged.
						try
						{
							File.Delete(folder + fileName);
						}
							//If was unable to delete a file it probably means that it is in use
							//however we cannot directly check to see if a file is in use since the 
							//file may already exist if the service has crashed and we cannot assume
							//that it is not being used by another application. But we can use
							//error trapping to control things.
						catch{}
					}

					try
					{
						// The cast assumes each resource value is a byte array; any other type
						// throws and only that file is skipped.
						byte[] byteArray = (byte[])enumerator.Value;
						Stream stream = File.Create(folder + fileName);
						stream.Write(byteArray, 0, byteArray.Length);
						stream.Close();
					}
					catch(Exception ex)
					{	
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
					}
				} //end while

				// Templates that failed to write are left as they were, and later mails read
				// whatever file is there.
				reader.Close();


				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Completed check");
			} //end if template exists
			else
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Could not locate Template Resource File");
			}
		}


		//Call if you don't want to send a file with the mail
		internal void SendEndOfScanReport()
		{
			// Sends up to four mails in a fixed order (standards, changes, licensing, summary);
			// each has its own try so one failure does not stop the rest.
			try
			{
                if (!EMAIL_ENABLED)
                {
                    return;
                }
				// Both the SMTP server and the recipient list must be non-blank after trimming, or
				// nothing is sent and no message is logged.
				if((mailer.smtpServer != null) 
					&& (mailer.To != null) 
					&& (mailer.smtpServer.Trim().Length > 0) 
					&& (mailer.To.Trim().Length > 0))
				{
					//Standards Email
					if(EMAIL_STANDARD)
					{
						// A null result means no software breaches, so no standards mail is sent.
						try
						{
							string strTemp = this.CreateStandardsMail();
							if(strTemp != null)
							{
								mailer.Body = strTemp;
								mailer.Subject = m_Site + " - iQNetScan Standards Report:" + m_objScan.ScheduledTime;
								Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Sending mail (standards) via " + mailer.smtpServer + " to " + mailer.To);
								mailer.Send();
								Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Mail (standards) sent");
							}
						}
						catch(Exception ex)
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
						}
					}

					//Changes Email
					try
					{
						// The changes mail is not gated by any EMAIL_ flag; it runs every time and
						// also sets TotalChangedMachines, which the summary mail below needs.
						mailer.Body = this.CreateChangesMail();
						mailer.Subject = m_Site + " - iQNetScan Change Management Report:" + m_objScan.ScheduledTime;
						
						// CreateChangesMail returns an empty string when there are no change rows
						// and no new machines, which suppresses this mail.
						if(mailer.Body.Length > 0)
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Sending mail (changes) via " + mailer.smtpServer + " to " + mailer.To);
							mailer.Send();
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Mail (changes) sent");
						}
						else
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Mail (changes) not sent, no changes detected");
						}	
					}
					catch(Exception ex)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
					}
					
					//Licensing Email
					if(EMAIL_LICENSE)
					{
						try
						{
							// Null means there were no licensing breaches, so nothing is sent.
							string strTemp = this.CreateLicensingMail();
							if(strTemp != null)
							{
								mailer.Body = strTemp; 
								mailer.Subject = m_Site + " - iQNetScan Licensing Report:" + m_objScan.ScheduledTime;
								Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Sending mail (Licensing) via " + mailer.smtpServer + " to " + mailer.To);
								mailer.Send();
								Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Mail (Licensing) sent");
							}
						}
						catch(Exception ex)
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
						}
					}

					//Summary Report Email
					if(EMAIL_COMPLETE)
					{
						try
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Creating end of scan email");
							// Built last so that TotalChangedMachines already holds the count from
							// the changes mail.
							mailer.Body = this.CreateHTMLEndofScanReport();
							mailer.Subject = m_Site + " - iQNetScan Summary Report:" + m_objScan.ScheduledTime;
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Sending mail (summary) via " + mailer.smtpServer + " to " + mailer.To);
							mailer.Send();
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Mail (summary) sent");			
						}
						catch(Exception ex)
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
						}
					}
					else
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "End of scan report not requested");
					}
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
		}

		#region Creating Emails
		/// <summary>
		/// Mails an activation failure notice whose subject and Status placeholder both carry the
		/// given message; it needs the report data, because the template path and colours come from
		/// it.
		/// </summary>
		internal void SendActivationFailure(string strActivationMessage)
		{
		
			try
			{
                if (!EMAIL_ENABLED)
                {
                    return;
                }
				if((mailer.smtpServer != null) 
					&& (mailer.To != null) 
					&& (mailer.smtpServer.Trim().Length > 0) 
					&& (mailer.To.Trim().Length > 0))
				{
                    // Built outside the inner try, so a template error is caught by the outer
                    // handler and nothing is sent.
                    mailer.Body = this.ActivationFailed(strActivationMessage);
                    mailer.Subject = "iQNetScan Activation Failure:" + strActivationMessage;
					try
					{
                        Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Sending activation mail via " + mailer.smtpServer + " to " + mailer.To);
						mailer.Send();
                        Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Mail sent");			
					}
					catch(Exception ex)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
					}
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
		}

		/// <summary>
		/// Mails a license-exceeded notice using the Exceeded.html template, under the same
		/// enabled, server and recipient rules as the other Send methods.
		/// </summary>
		internal void SendLicenseExceeded(string strActivationMessage)
		{
			try
			{
                if (!EMAIL_ENABLED)
                {
                    return;
                }
				if((mailer.smtpServer != null) 
					&& (mailer.To != null) 
					&& (mailer.smtpServer.Trim().Length > 0) 
					&& (mailer.To.Trim().Length > 0))
				{
					// Same as the activation mail: a failure here skips the send and is logged by
					// the outer catch.
					mailer.Body = this.LicenseExceeded(strActivationMessage);
                    mailer.Subject = "iQNetScan License Exceeded:" + strActivationMessage;

					try
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Sending licensing mail via " + mailer.smtpServer + " to " + mailer.To);
						mailer.Send();
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Mail sent");	
					}
					catch(Exception ex)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);		
					}
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
		}

		/// <summary>
		/// Sends a support request for the given site to a fixed support address and the reply-to
		/// address, optionally with the service log attached; returns false when the send throws,
		/// when the server or recipient list trims to empty, or when another exception escapes.
		/// </summary>
		internal bool SendSupportEmail(string strReplyTo, string strMessage, bool bAttachLog, long SiteID)
		{
			try
			{
				//Retrieve settings based on site provided
				m_objScan = new Scan();
				// Settings reads only SiteID from this scan, so a bare Scan object is enough here.
				m_objScan.SiteID = SiteID;
			
				// EMAIL_ENABLED is not checked on this path, so support mail goes out even when
				// alerts are disabled.
				Settings();
				// The report data's colours and path fill the Support.html template.
				_data = new ReportData();
				_data.CleanUp();
			
				// Replaces any recipients Settings appended, and From is overwritten with the
				// reply-to address as well.
				mailer.To = "support@helpdesk.example, " + strReplyTo;
				mailer.ReplyTo = strReplyTo;
				mailer.From = strReplyTo;

				if((mailer.smtpServer != null) && (mailer.To != null))
				{
					if((mailer.smtpServer.Trim().Length > 0) && (mailer.To.Trim().Length > 0))
					{
						mailer.Body = SupportRequest(strMessage, strReplyTo);
                        mailer.Subject = "iQNetScan Support Request";

						try
						{
							if(bAttachLog)
							{
								// Default log location from configuration; the registry value
								// below overrides it when present.
								string logLocation = Path.Combine(Config.GetValue("Log Path"),"iQNetScan Service.log");
		
								try
								{
                                    // CreateSubKey opens the key and creates it when it is absent,
                                    // so a missing key yields a null value rather than an
                                    // exception.
                                    RegistryKey Key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\solvoDor\\");
									Object val = Key.GetValue("Log Path");

									if(val != null)
									{
										// A value of length 0 or 1 is ignored and the configured
										// path stays in use.
										if(val.ToString().Length > 1)
										{
											logLocation = Path.Combine(val.ToString(), "iQNetScan Service.log");
										}

									}
								}
								catch(Exception ex)
								{
									Trace.WriteLine(string.Format("An unknown error occured when attaching the log file ({0}). Log file located at {1}", ex.Message, logLocation));
								}

								// A missing log file is only traced; the mail is still sent
								// without an attachment.
								if(File.Exists(logLocation))
								{
									Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Attaching iQNetScan Service.log");
									mailer.AddAttachment(logLocation);
								}
								else
								{
									Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Could not find iQNetScan Service.log");
								}

							}
							else
							{
								Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Log file not requested");
							}
						}
						catch(Exception ex)
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, "Unable to attach iQNetScan Service Log: " + ex.Message);
						}

						try
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Sending support mail via " + mailer.smtpServer + " to " + mailer.To);
							mailer.Send();
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Mail sent");
						}
						catch(Exception ex)
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
							// Only a send failure returns false; attachment problems above are
							// logged and the send goes ahead.
							return false;
						}	
					}
					else
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unable to send support mail, no mail server has been specified");
						return false;
					}
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
				return false;
			}
			// Reached after a successful send, and also when the null checks on server or
			// recipient fail.
			return true;
		}

		#endregion //End Creating emails
				
		#region Load Alert and Notification Settings
		/// <summary>
		/// Load Default Settings
		/// </summary>
		private void Settings()
		{
			try
			{
				// Every setting row for the site is applied in turn; a later row with the same key
				// overwrites an earlier one, except EMAIL_RECIPIENT, which appends.
				ArrayList a = iQNetScanServicePlugin.iDB.GetSettings(m_objScan.SiteID);
				
				foreach(solvoDor.iQNetScan.Setting s in a)
				{
					try
					{
                        switch (s.ParamKey)
						{
							case "EMAIL_ALERTS":
								// Any value other than exactly "Y", including "y" or "Yes", turns
								// the flag off.
								EMAIL_ENABLED = (s.ParamValue.Equals("Y"));
								break;
							case "EMAIL_SERVER":
								mailer.smtpServer = s.ParamValue;
								break;
							case "EMAIL_PORT":
								// A non-numeric port throws here; the per-row catch logs it and
								// the remaining settings are still applied.
								mailer.smtpServerPort = Convert.ToInt32(s.ParamValue);
								break;
							case "EMAIL_USER":
								mailer.smtpUsername = s.ParamValue;
								break;
							case "EMAIL_PASSWORD":
								// The password is stored encrypted and decrypted only into the
								// mailer.
								mailer.smtpPassword = Encryption.Decrypt(s.ParamValue);
								break;
							case "EMAIL_RECIPIENT":
								// Recipients are joined with ", ", so two rows "a" and "b" give
								// "a, b"; calling Settings twice on one instance repeats them.
								if(mailer.To != null && mailer.To.Length > 0)
								{
									mailer.To += ", " + s.ParamValue;
								}
								else
								{
									mailer.To += s.ParamValue;
								}
								break;
							case "EMAIL_COMPLETE":
								EMAIL_COMPLETE = (s.ParamValue.Equals("Y"));
								break;
							case "EMAIL_LICENSE":
								EMAIL_LICENSE = (s.ParamValue.Equals("Y"));
								break;
							case "EMAIL_STANDARD":
								EMAIL_STANDARD = (s.ParamValue.Equals("Y"));
								break;
							case "EVENT_COMPLETE":
								EVENT_COMPLETE = (s.ParamValue.Equals("Y"));
								break;
							case "EVENT_LICENSE":
								EVENT_LICENSE = (s.ParamValue.Equals("Y"));
								break;
							case "EVENT_LICENSE_TYPE":
								EVENT_LICENSE_TYPE = s.ParamValue;
								break;
							case "EVENT_STANDARD":
								EVENT_STANDARD = (s.ParamValue.Equals("Y"));
								break;
							case "EVENT_STANDARD_TYPE":
								EVENT_STANDARD_TYPE = s.ParamValue;
								break;
							case "EVENT_FAIL":
								EVENT_FAIL = (s.ParamValue.Equals("Y"));
								break;
							case "EVENT_FAIL_TYPE":
								EVENT_FAIL_TYPE = s.ParamValue;
								break;
							case "EVENT_CHANGE":
								EVENT_CHANGE = (s.ParamValue.Equals("Y"));
								break;
							case "EVENT_CHANGE_TYPE":
								EVENT_CHANGE_TYPE = s.ParamValue;
								break;
							case "EVENT_RISK":
								EVENT_RISK = (s.ParamValue.Equals("Y"));
								break;
							case "EVENT_RISK_TYPE":
								EVENT_RISK_TYPE = s.ParamValue;
								break;
						}
					}
					catch(Exception ex)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
					}
				}
				// Set after the loop, so no setting row can change the sender address.
				mailer.From = "iQNetScan <iqnetscan@notify.example>";
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
		}//End Settings()
		#endregion Load Alert And Notification settings

		#region Create iQNetScan Email
		/// <summary>
		/// Builds the support mail body from Support.html with license, version, database and
		/// settings details, falling back to the converted message alone when no template is found,
		/// and to the exception text when anything throws.
		/// </summary>
		private string SupportRequest(string strMessage, string strReplyTo)
		{
			string strContents = "";
			string strLicensedTo = "";
            string strKey = "";
			string strVersion = "";
			string strDBType = "";
			string strDBVersion = "";
			try
			{
                // Product name passed to ReadLicense; only the licensee and key outputs are used.
                string product = "iQNetScan 6.2";

				Assembly a;
				string strTemp = null;
				string strTemp1 = null;
				string strTemp2 = null;
				string strTemp3 = null;
				string strTemp4 = null;
				ArrayList settings;

				// The remaining five license outputs are read into temporaries and not used.
				Activation.ReadLicense(product, out strLicensedTo, out strKey, out strTemp, out strTemp1, out strTemp2, out strTemp3, out strTemp4);

				//Get DB Version Info
				iQNetScanServicePlugin.iDB.GetDBVersion(out strDBType, out strDBVersion);

				settings = iQNetScanServicePlugin.iDB.GetSettings(m_objScan.SiteID);
                try
                {
                    a = Assembly.GetExecutingAssembly();
                    Version objVersion = a.GetName().Version;
                    // Minor and build are zero-padded to two digits, so version 6.2.15 is shown as
                    // "6.02.15".
                    strVersion = String.Format("{0}.{1:00}.{2:00}", objVersion.Major, objVersion.Minor, objVersion.Build);

                }
                catch (Exception ex)
                {
                    strVersion = "Unable to identify version: " + ex.Message;
                }
				// Converts plain text to HTML line breaks: "a\r\nb\tc" becomes "a<br>b" followed
				// by eight &nbsp; and "c".
				strMessage = strMessage.Replace("\r", "");
				strMessage = strMessage.Replace("\n", "<br>");
                strMessage = strMessage.Replace("\t", "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");

				// _data was created in SendSupportEmail without GetExecutingPath, so this path
				// depends on what CleanUp leaves in ExecutingPath.
				if(_data != null && File.Exists(_data.ExecutingPath + @"\Templates\Support.html"))
				{
					StreamReader re = new StreamReader(_data.ExecutingPath + @"\Templates\Support.html");
					strContents = re.ReadToEnd();
					re.Close();

					strContents = strContents.Replace("<iQ>Colour.Dark</iQ>", this._data.HTML_COLOUR_DARK);
					strContents = strContents.Replace("<iQ>Colour.Medium</iQ>", this._data.HTML_COLOUR_MEDIUM);
					strContents = strContents.Replace("<iQ>Colour.Light</iQ>", this._data.HTML_COLOUR_LIGHT);
					strContents = strContents.Replace("<iQ>CD-KEY</iQ>", strKey);
					strContents = strContents.Replace("<iQ>VERSION</iQ>", strVersion);
					strContents = strContents.Replace("<iQ>DBTYPE</iQ>", strDBType);
					strContents = strContents.Replace("<iQ>DBVERSION</iQ>", strDBVersion);
					strContents = strContents.Replace("<iQ>LICENCED-TO</iQ>", strLicensedTo);
					strContents = strContents.Replace("<iQ>REPLY-TO</iQ>", strReplyTo);
					strContents = strContents.Replace("<iQ>MESSAGE</iQ>", strMessage);
					// The first "</style>" in the template is replaced with itself followed by one
					// <setting> element per site setting, placing the list right after the style
					// block.
					string strChanges = "</style>";
					foreach(solvoDor.iQNetScan.Setting s in settings)
					{
                        strTemp = strChanges;
						// Each setting's stored ParamValue is written as it is, with no HTML
						// encoding.
						strChanges = strTemp + "<setting key='" + s.ParamKey + "' value='" + s.ParamValue + "'></setting>\n";
					}
					strContents = strContents.Replace("</style>", strChanges);
				}
				else
				{
					// With no template the body is the converted message alone.
					strContents = strMessage;
				}
			}
			catch(Exception ex)
			{
				// On any failure the mail body becomes the exception's full text instead of the
				// template.
				strContents = ex.ToString();
			}
			return strContents;
		}

		/// <summary>
		/// Returns the filled Exceeded.html body, or an empty string when the template is missing
		/// or reading it fails.
		/// </summary>
		private string LicenseExceeded(string strActivationMessage)
		{
			string strContents="";

			try
			{
				// Errors while reading are swallowed, leaving whatever strContents held, so the
				// colour replacements below still run.
				if(File.Exists(this._data.ExecutingPath + @"\Templates\Exceeded.html"))
				{
					StreamReader re = new StreamReader(this._data.ExecutingPath + @"\Templates\Exceeded.html");
					strContents = re.ReadToEnd();
					re.Close();
					strContents = strContents.Replace("<iQ>ScanTime</iQ>", m_objScan.ScheduledTime.ToString());
					strContents = strContents.Replace("<iQ>ExpiryDate</iQ>", Activation.Expiration.ToString());
					strContents = strContents.Replace("<iQ>Status</iQ>", strActivationMessage);
				}
			}
			catch
			{}

			// The colour placeholders are replaced after the template fields, the same order every
			// builder in this class uses.
			strContents = strContents.Replace("<iQ>Colour.Dark</iQ>", this._data.HTML_COLOUR_DARK);
			strContents = strContents.Replace("<iQ>Colour.Medium</iQ>", this._data.HTML_COLOUR_MEDIUM);
			strContents = strContents.Replace("<iQ>Colour.Light</iQ>", this._data.HTML_COLOUR_LIGHT);
			//These characters will not be displayed in the email
			strContents = strContents.Replace("£", "&pound;");
			strContents = strContents.Replace("€", "&euro;");
			strContents = strContents.Replace("ç", "&ccedil;");

			return strContents;
		}

		/// <summary>
		/// Fills Activation.html with the scan time (used for both ScanTime and ScheduleTime) and
		/// the status message; returns an empty string when the template is missing.
		/// </summary>
		private string ActivationFailed(string strActivationMessage)
		{
			string strContents="";

			try
			{
				if(File.Exists(this._data.ExecutingPath + @"\Templates\Activation.html"))
				{
					StreamReader re = new StreamReader(this._data.ExecutingPath + @"\Templates\Activation.html");
					strContents = re.ReadToEnd();
					re.Close();
					strContents = strContents.Replace("<iQ>ScanTime</iQ>", m_objScan.ScheduledTime.ToString());
					// ScheduleTime is filled from ScheduledTime as well, the same value as
					// ScanTime.
					strContents = strContents.Replace("<iQ>ScheduleTime</iQ>", m_objScan.ScheduledTime.ToString());
					strContents = strContents.Replace("<iQ>Status</iQ>", strActivationMessage);
				}
			}
			catch
			{}

			strContents = strContents.Replace("<iQ>Colour.Dark</iQ>", this._data.HTML_COLOUR_DARK);
			strContents = strContents.Replace("<iQ>Colour.Medium</iQ>", this._data.HTML_COLOUR_MEDIUM);
			strContents = strContents.Replace("<iQ>Colour.Light</iQ>", this._data.HTML_COLOUR_LIGHT);
			//These characters will not be displayed in the email
			strContents = strContents.Replace("£", "&pound;");
			strContents = strContents.Replace("€", "&euro;");
			strContents = strContents.Replace("ç", "&ccedil;");
			return strContents;
		}

		/// <summary>
		/// Convert.ToString turns null into an empty string, so a missing lookup comes out as empty
		/// text rather than an exception.
		/// </summary>
		private static string HtmlText(object value)
		{
			return System.Net.WebUtility.HtmlEncode(Convert.ToString(value));
		}

		/// <summary>
		/// Builds the end-of-scan summary from Report.html: scan times, status counts, targets,
		/// standards, new software, licensing, risks, changes and failures, each replacing one
		/// placeholder.
		/// </summary>
		private string CreateHTMLEndofScanReport()
		{
			// Adds a pseudo-failure entry to the shared report data, so event-log methods that run
			// later also see this key.
			if(iQNetScan.m_lScanFailures > 0 && _data.htFailures != null)
			{
				_data.htFailures["Unresponsive or unknown failures"] = iQNetScan.m_lScanFailures;
			}

			string strContents="";

			try
			{
				if(File.Exists(this._data.ExecutingPath + @"\Templates\Report.html"))
				{
					StreamReader re = new StreamReader(this._data.ExecutingPath + @"\Templates\Report.html");
					strContents = re.ReadToEnd();
					re.Close();

					strContents = strContents.Replace("<iQ>ScanTime</iQ>", m_objScan.ScheduledTime.ToString());
					strContents = strContents.Replace("<iQ>ScanTemplate</iQ>", iQNetScanServicePlugin.iDB.GetTemplateName(m_objScan.TemplateID));
					strContents = strContents.Replace("<iQ>ScheduleTime</iQ>", m_objScan.ScheduledTime.ToString());
					strContents = strContents.Replace("<iQ>StartTime</iQ>", m_objScan.StartTime.ToString());
					strContents = strContents.Replace("<iQ>EndTime</iQ>", m_objScan.EndTime.ToString());


					// These four counts come from the database for this scan ID, not from _data.
					int iScanned = 0;
					int iPartial = 0;
					int iVerified = 0;
					int iNotVerified = 0;

					//Get Complete Summary
					iQNetScanServicePlugin.iDB.ScanStatusSummary(m_objScan.ID, out iScanned, out iPartial, out iVerified, out iNotVerified);
					
					strContents = strContents.Replace("<iQ>Scanned</iQ>", iScanned.ToString());
					strContents = strContents.Replace("<iQ>Partial</iQ>", iPartial.ToString());
					strContents = strContents.Replace("<iQ>Verified</iQ>", iVerified.ToString());
					strContents = strContents.Replace("<iQ>Not Verified</iQ>", iNotVerified.ToString());

					//Create Standards String
					StringBuilder sbTemp = new StringBuilder();
					// One table row per summary field key and its count; an empty table gives a
					// single "No targets found" row.
					Hashtable htTemp = iQNetScan.SummaryFields;
					if(htTemp.Count > 0)
					{
						foreach(string s in htTemp.Keys)
						{
							sbTemp.Append("                    <tr bgcolor='#FFFFFF'>\n");
							sbTemp.Append("                      <td><div align='left'>" + HtmlText(s) + "</div></td>\n");
							sbTemp.Append("                      <td><div align='left'>" + ((int)htTemp[s]) + "</div></td>\n");
							sbTemp.Append("                    </tr>\n");
						}

					}
					else
					{
						sbTemp.Append("                    <tr bgcolor='#FFFFFF'>\n");
						sbTemp.Append("                      <td><div align='left'>No targets found</div></td>\n");
						sbTemp.Append("                      <td><div align='left'></div></td>\n");
						sbTemp.Append("                    </tr>\n");
					}
										
					strContents = strContents.Replace("<iQ>Targets</iQ>", sbTemp.ToString());

					//Prohibited software
					string strProhibited = "";
					string strMandatory = "";

					// Chooses wording by plurals: for example 3 machines with 1 prohibited
					// application takes the second branch, "A total of 3 of N machines…", with no
					// application count.
					if(_data.ProhibitedMachineCount > 0 && _data.ProhibitedSoftwareCount > 0)
					{
						// The first branch that matches wins, so the order of these plural checks
						// matters.
						if(_data.ProhibitedMachineCount > 1 && _data.ProhibitedSoftwareCount > 1)
						{
							strProhibited = "                      <td><div align='left'> A total of <span class='Warning'>" + _data.ProhibitedMachineCount + "</span> of " + iScanned + " machines were found to have prohibited software installed, the total number of prohibited applications (distinct) installed: <span class='Warning'>" + _data.ProhibitedSoftwareCount + "</span> </div></td>\n";
						}
						else if(_data.ProhibitedMachineCount > 1 && _data.ProhibitedSoftwareCount > 0)
						{
							strProhibited = "                      <td><div align='left'> A total of <span class='Warning'>" + _data.ProhibitedMachineCount + "</span> of " + iScanned + " machines were found to have prohibited software installed</span> </div></td>\n";
						}
						else if(_data.ProhibitedMachineCount > 0 && _data.ProhibitedSoftwareCount > 1)
						{
							strProhibited = "                      <td><div align='left'> <span class='Warning'>" + _data.ProhibitedMachineCount + "</span> of " + iScanned + " machine was found to have prohibited software installed, the total number of prohibited applications (distinct) installed: <span class='Warning'>" + _data.ProhibitedSoftwareCount + "</span> </div></td>\n";
						}
						else if(_data.ProhibitedMachineCount > 0 && _data.ProhibitedSoftwareCount > 0)
						{
							strProhibited = "                      <td><div align='left'> <span class='Warning'>" + _data.ProhibitedMachineCount + "</span> of " + iScanned + " machine was found to have prohibited software installed</span> </div></td>\n";
						}
					}
					else
					{
						strProhibited = "                      <td><div align='left'>No machines were found to have prohibited software installed. Prohibited software can be specified in the Inventory > Software standards area. </div></td>\n";
					}

					//Mandatory Software
					if(_data.MandatoryMachineCount > 0 && _data.MandatorySoftwareCount > 0)
					{
						if(_data.MandatoryMachineCount > 1 && _data.MandatorySoftwareCount > 1)
						{
							strMandatory = "                      <td><div align='left'>A total of <span class='Warning'>" + _data.MandatoryMachineCount + "</span> of " + iScanned + " machines do not have the mandatory software installed, the total number of mandatory applications (distinct) missing: <span class='Warning'>" + _data.MandatorySoftwareCount + "</span> </div></td>\n";
						}
						else if(_data.MandatoryMachineCount > 1 && _data.MandatorySoftwareCount > 0)
						{
							strMandatory = "                      <td><div align='left'>A total of <span class='Warning'>" + _data.MandatoryMachineCount + "</span> of " + iScanned + " machines do not have the mandatory software installed</span> </div></td>\n";
						}
						else if(_data.MandatoryMachineCount > 0 && _data.MandatorySoftwareCount > 1)
						{
							strMandatory = "                      <td><div align='left'><span class='Warning'>" + _data.MandatoryMachineCount + "</span> of " + iScanned + " machine does not have mandatory software installed, the total number of mandatory applications (distinct) missing: <span class='Warning'>" + _data.MandatorySoftwareCount + "</span> </div></td>\n";
						}
						else if(_data.MandatoryMachineCount > 0 && _data.MandatorySoftwareCount > 0)
						{
							strMandatory = "                      <td><div align='left'><span class='Warning'>" + _data.MandatoryMachineCount + "</span> of " + iScanned + " machine does not have mandatory software installed</span> </div></td>\n";
						}
					}
					else
					{
						strMandatory = "                      <td><div align='left'>No missing mandatory software has been indentified. Mandatory software can be specified in the Inventory > Software standards area. </div></td>\n";
					}

					strContents = strContents.Replace("<iQ>ProhibitedSoftware</iQ>", strProhibited);
					strContents = strContents.Replace("<iQ>MandatorySoftware</iQ>", strMandatory);

					//New Software
					string strTemp = "<ul>";
					// Sorts the caller's list in place, which also affects CreateStandardsMail if
					// it runs afterwards.
					this._newSoftware.Sort();
					foreach(string s in this._newSoftware)
					{
						strTemp += "<li>" + HtmlText(s) + "</li>";
					}
					strTemp = strTemp.Trim() + "</ul>";

					// More than one entry gives a count and list, exactly one gives "One new
					// application was found" with the list, and zero gives a fixed sentence.
					if(this._newSoftware.Count > 1)
					{
						strContents = strContents.Replace("<iQ>NewSoftware</iQ>", "A total of <span class='Warning'>" + this._newSoftware.Count + "</span> new applications were discovered in this scan. <br> The following new software was found:<br>" + strTemp);
					}
					else if(this._newSoftware.Count == 1)
					{
						strContents = strContents.Replace("<iQ>NewSoftware</iQ>", "One new application was found: " + strTemp );
					}
					else
					{
						strContents = strContents.Replace("<iQ>NewSoftware</iQ>", "No new software was found.");
					}

					//Licensing
					string strValue = "";
					// All three counts must be positive and the cost above 0.005; otherwise, for
					// example with a cost of zero, the "No licensing information" row is shown.
					if(_data.objCompliance != null && _data.objCompliance.SoftwareCount > 0 && _data.objCompliance.MachineCount > 0 && _data.objCompliance.Cost > 0.005)
					{
						if(_data.objCompliance.SoftwareCount > 1)
						{
							if(_data.objCompliance.MachineCount > 1)
							{
								strValue = "              <td><div align='left'>A total of <span class='Warning'>" + _data.objCompliance.SoftwareCount +"</span> unlicensed applications (Combined) were found on <span class='Warning'>" + _data.objCompliance.MachineCount + "</span> machines.  The total cost to license these applications is <span class='Warning'>" + _data.GetCurrencySymbol() + _data.objCompliance.Cost + "</span> (based on license details provided)</div></td>\n";
							}
							else
							{
								strValue = "              <td><div align='left'>A total of <span class='Warning'>" + _data.objCompliance.SoftwareCount +"</span> unlicensed applications (Combined) were found on <span class='Warning'>" + _data.objCompliance.MachineCount + "</span> machine.  The total cost to license these applications is <span class='Warning'>" + _data.GetCurrencySymbol() + _data.objCompliance.Cost + "</span> (based on license details provided)</div></td>\n";
							}
						}
						else
						{
							if(_data.objCompliance.MachineCount > 1)
							{
								strValue = "              <td><div align='left'><span class='Warning'>" + _data.objCompliance.SoftwareCount +"</span> unlicensed application was found on <span class='Warning'>" + _data.objCompliance.MachineCount + "</span> machines.  The total cost to license these applications is <span class='Warning'>" + _data.GetCurrencySymbol() + _data.objCompliance.Cost + "</span> (based on license details provided)</div></td>\n";
							}
							else
							{
								strValue = "              <td><div align='left'><span class='Warning'>" + _data.objCompliance.SoftwareCount +"</span> unlicensed application was found on <span class='Warning'>" + _data.objCompliance.MachineCount + "</span> machine.  The total cost to license these applications is <span class='Warning'>" + _data.GetCurrencySymbol() + _data.objCompliance.Cost + "</span> (based on license details provided)</div></td>\n";
							}
						}
					}
					else
					{
						strValue = "              <td><div align='left'>No licensing information is available. Licensing information can be provided in the 'Inventory' section of iQNetScan</div></td>\n";
					}

					strContents = strContents.Replace("<iQ>UnlicensedSoftware</iQ>", strValue);

					//Risks
					string strRiskCount = "<td><div align='left'>";
					// Installed-item counts per risk level for this scan, shown next to _data's
					// counts of categorized software at each level.
					int iRiskHigh = 0, iRiskLow = 0, iRiskMedium = 0, iRiskAcceptable = 0;
					//Get complete summary of high risk count
					iQNetScanServicePlugin.iDB.ScanRiskSummary(m_objScan.ID, out iRiskHigh, out iRiskLow, out iRiskMedium, out iRiskAcceptable);

					// Each level writes either its detected count or a "There were no" line, so
					// all four levels always appear.
					if(iRiskHigh > 0)
					{
						strRiskCount += "This scan detected <span class='Warning'>" + iRiskHigh + "</span> installations of software categorized as <span class='Warning'>high risk</span> (" + _data.RiskHighCount +" categorized)<br>";
					}
					else
					{
						strRiskCount += "There were no <span class='Warning'>high risk</span> applications detected (" + _data.RiskHighCount + " categorized)<br>";
					}

					if(iRiskMedium > 0)
					{
						strRiskCount += "This scan detected <font color='#FFA200'>" + iRiskMedium + "</font> installations of software categorized as <font color='#FFA200'>medium risk</font> (" + _data.RiskMediumCount +" categorized)<br>";
					}
					else
					{
						strRiskCount += "There were no <font color='#FFA200'>medium risk</font> applications detected (" + _data.RiskMediumCount + " categorized)<br>";
					}

					if(iRiskLow > 0)
					{
						strRiskCount += "This scan detected <font color='#15A80A'>" + iRiskLow + "</font> installations of software categorized as <font color='#15A80A'>low risk</font> (" + _data.RiskLowCount +" categorized)<br>";
					}
					else
					{
						strRiskCount += "There were no <font color='#15A80A'>low risk</font> applications detected (" + _data.RiskLowCount + " categorized)<br>";
					}

					if(iRiskAcceptable > 0)
					{
						strRiskCount += "This scan detected <font color='#144DC0'>" + iRiskAcceptable + "</font> installations of software categorized as <font color='#144DC0'>acceptable risk</font> (" + _data.RiskAcceptableCount +" categorized)<br>";
					}
					else
					{
						strRiskCount += "There were no <font color='#144DC0'>acceptable risk</font applications detected (" + _data.RiskAcceptableCount + " categorized)<br>";
					}

					// The closing markup also opens a new row with an empty cell after the risks
					// cell.
					strRiskCount += "</div></td><tr><td></td>\n";
					strContents = strContents.Replace("<iQ>Risks</iQ>", strRiskCount);

					//Changes
					string strChange =  "";
					// The checks cover every case: with no monitored machines the text is the "not
					// selected" sentence whatever the count.
					if(TotalChangedMachines > 1 && _data.MonitoredMachines.Count > 0)
					{
						strChange = "A total of <span class='Warning'>" + TotalChangedMachines + "</span> machines have reported changes to their systems";
					}
					else if(TotalChangedMachines == 1 && _data.MonitoredMachines.Count > 0)
					{
						strChange = "<span class='Warning'>" + TotalChangedMachines + "</span> machine has reported changes to its system";
					}
					else if(TotalChangedMachines == 0 && _data.MonitoredMachines.Count > 0)
					{
						strChange = "No machines have reported any changes";
					}
					else if(_data.MonitoredMachines.Count == 0)
					{
						strChange = "No machines have been selected for change management";
					}

					strContents = strContents.Replace("<iQ>ChangedMachines</iQ>", strChange);

					//Failures
					string strFailures = "";
					// One list item per failure key: its value cast to int, a tab, then the
					// encoded key.
					if(_data.htFailures.Keys.Count > 0)
					{
						strFailures = "<div align='left'>The following failures were encountered during this scan:<br>";
						strFailures += "<ul>";
						foreach(string s in _data.htFailures.Keys)
						{
							//<li>1 Failed to connect:\tMachine Unresponsive</li>
							strFailures +=  "<li>" + (int)_data.htFailures[s] + "\t" + HtmlText(s) + "</li>";
						}
						strFailures += "</ul></div>";
					}
					else
					{
						strFailures = "<div align='left'>There were no detected failures during this scan.<br></div>";
					}

					strContents = strContents.Replace("<iQ>Failures</iQ>", strFailures);
				
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
				// The error text replaces the whole report; the colour replacements below still
				// run on it.
				strContents = "An unknown error occurred while creating the report for ScanID " + m_objScan.ID + ":\t" + ex;
			}

			// Runs after all sections are inserted, so generated rows that contain colour
			// placeholders are filled too.
			strContents = strContents.Replace("<iQ>Colour.Dark</iQ>", this._data.HTML_COLOUR_DARK);
			strContents = strContents.Replace("<iQ>Colour.Medium</iQ>", this._data.HTML_COLOUR_MEDIUM);
			strContents = strContents.Replace("<iQ>Colour.Light</iQ>", this._data.HTML_COLOUR_LIGHT);
			//These characters will not be displayed in the email
			strContents = strContents.Replace("£", "&pound;");
			strContents = strContents.Replace("€", "&euro;");
			strContents = strContents.Replace("ç", "&ccedil;");
			return strContents;
		}//End CreateEndofScanReport()

		/// <summary>
		/// Builds the standards breach mail; returns null when there are no breaches, so the caller
		/// sends nothing, and "Unable to locate template" when Standards.html is missing.
		/// </summary>
		private string CreateStandardsMail()
		{
			string strContents = "";

			//Load Header and Footer
			if(File.Exists(this._data.ExecutingPath + @"\Templates\Standards.html"))
			{
				StreamReader re = new StreamReader(this._data.ExecutingPath + @"\Templates\Standards.html");
				strContents = re.ReadToEnd();
				re.Close();
				strContents = strContents.Replace("<iQ>ScanTime</iQ>", m_objScan.ScheduledTime.ToString());

				//Create breach table
				if(this._data.SoftwareBreaches.Count > 0)
				{
					// ht maps each target to its HTML block and al holds the targets, so the
					// blocks can be emitted sorted by target name.
					Hashtable ht = new Hashtable();
					ArrayList al = new ArrayList();
					//Loop through targets with breaches
					foreach(SoftwareStandards.StandardsBreach sb in this._data.SoftwareBreaches)
					{
						StringBuilder target = new StringBuilder();
						string strMandatorySoftware = "";
						string strProhibitedSoftware = "";
						// Names alternate bold and plain: for names A, B, C this gives
						// "<strong>A</strong>, B, <strong>C</strong>, ".
						bool bBold = true;
						foreach(long id in sb.MandatorySoftwareFails)
						{
							if(bBold)
							{
								strMandatorySoftware += "<strong>" + HtmlText(this._data.htSoftwareKeyedByID[id]) + "</strong>, ";
								bBold = false;
							}
							else
							{
								strMandatorySoftware += HtmlText(this._data.htSoftwareKeyedByID[id]) + ", ";
								bBold = true;
							}
						}

						bBold = true;
						foreach(long id in sb.ProhibitedSoftwareFails)
						{
							if(bBold)
							{
                                strProhibitedSoftware += "<strong>" + HtmlText(this._data.htSoftwareKeyedByID[id]) + "</strong>, ";
								bBold = false;
							}
							else
							{
                                strProhibitedSoftware += HtmlText(this._data.htSoftwareKeyedByID[id]) + ", ";
								bBold = true;
							}
						}
						
						// Trimming leaves a trailing comma, which is removed before a full stop is
						// added: "…<strong>C</strong>," becomes "…<strong>C</strong>.".
						strProhibitedSoftware = strProhibitedSoftware.Trim();
						if(strProhibitedSoftware.EndsWith(","))
						{
							int iOrdinal = strProhibitedSoftware.LastIndexOf(",");
							int iLength = strProhibitedSoftware.Length - iOrdinal;
							strProhibitedSoftware = strProhibitedSoftware.Remove(iOrdinal, iLength);
						}
						if(strProhibitedSoftware.Length > 0){strProhibitedSoftware += ".";}

						strMandatorySoftware = strMandatorySoftware.Trim();
						if(strMandatorySoftware.EndsWith(","))
						{
							int iOrdinal = strMandatorySoftware.LastIndexOf(",");
							int iLength = strMandatorySoftware.Length - iOrdinal;
							strMandatorySoftware = strMandatorySoftware.Remove(iOrdinal, iLength);
						}
						if(strMandatorySoftware.Length > 0){strMandatorySoftware += ".";}

						// Its row is written only when the failure list has entries, so this "No
						// breaches detected" text only appears when the list produced no output.
						if(strMandatorySoftware.Length == 0)
						{
							strMandatorySoftware = "<strong>No breaches detected</strong>";
						}
						else{strMandatorySoftware += "<br>";}

						if(strProhibitedSoftware.Length == 0)
						{
							strProhibitedSoftware = "<strong>No breaches detected</strong>";
						}
						else{strProhibitedSoftware += "<br>";}

						target.Append("\t\t<tr>\n");
						target.Append("\t\t\t<td>\n");
						target.Append("\t\t\t\t<table width='100%'  border='0' cellspacing='0' cellpadding='3'>\n");
						target.Append("\t\t\t\t\t<tr>\n");
                        // The header cell keeps a colour placeholder, which the final replacements
                        // below fill.
                        target.Append("\t\t\t\t\t\t<td align='left' bgcolor='<iQ>Colour.Medium</iQ>' class='Bold10'>" + HtmlText(sb.Target) + "</td>\n");
						target.Append("\t\t\t\t\t</tr>\n");
						target.Append("\t\t\t\t\t<tr>\n");
						target.Append("\t\t\t\t\t\t<td>\n");
						target.Append("\t\t\t\t\t\t\t<table width='100%' border='0' cellspacing='0' cellpadding='3'>\n");

						
						if(sb.MandatorySoftwareFails.Count > 0)
						{
							target.Append("\t\t\t\t\t\t\t\t<tr>\n");
							target.Append("\t\t\t\t\t\t\t\t\t<td width='20%' align='left' valign='top' class='Bold10'>Mandatory Software Missing</td>\n");
							target.Append("\t\t\t\t\t\t\t\t\t<td align='left' width='80%'>" + strMandatorySoftware +	"</td>\n");
							target.Append("\t\t\t\t\t\t\t\t</tr>\n");
						}

						if(sb.ProhibitedSoftwareFails.Count > 0)
						{
							target.Append("\t\t\t\t\t\t\t\t<tr>\n");
							target.Append("\t\t\t\t\t\t\t\t\t<td align='left' valign='top' class='Bold10'>Prohibited Software Found</td>\n");
							target.Append("\t\t\t\t\t\t\t\t\t<td align='left'>" + strProhibitedSoftware + "</td>\n");
							target.Append("\t\t\t\t\t\t\t\t</tr>\n");
						}
						target.Append("\t\t\t\t\t\t\t</table>\n");
						target.Append("\t\t\t\t\t\t</td>\n");
						target.Append("\t\t\t\t\t</tr>\n");
						target.Append("\t\t\t\t</table>\t\t\n");
						target.Append("\t\t\t</td>\n");
						target.Append("\t\t</tr>\n");
						target.Append("\n");

						// A repeated target overwrites its earlier block in ht but is added to al
						// again.
						ht[sb.Target] = target.ToString();
						al.Add(sb.Target);
					}
									

					//Sort breaches into order and compile into a string
					al.Sort();
					StringBuilder breaches = new StringBuilder();
					foreach(string s in al)
					{
						breaches.Append(Convert.ToString(ht[s]));
					}

					//Sort New Software
                    this._newSoftware.Sort();
					// New software is listed after the breach rows, so it appears only when there
					// is at least one breach.
					StringBuilder tmpSoft = new StringBuilder();
					tmpSoft.Append("<ul>");
                    foreach (string s in this._newSoftware)
						{
							tmpSoft.Append("<li>" + HtmlText(s) + "</li>");
						}
					tmpSoft.Append("</ul>");

					//Add New Software To Breaches Table
					breaches.Append("\t\t\t\t\t<tr>\n");
					breaches.Append("\t\t\t\t\t\t<td align='left' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold10'>New Software</td>\n");
					breaches.Append("\t\t\t\t\t</tr>\n");
				    breaches.Append("<tr><td>");
					// Uses the same singular and plural wording as the summary report.
					if(this._newSoftware.Count > 1)
					{
						breaches.Append("A total of <span class='Warning'>" + this._newSoftware.Count + "</span> new applications were discovered in this scan. <br> The following new software was found:<br>" + tmpSoft.ToString());
					}
					else if(this._newSoftware.Count == 1)
					{
						breaches.Append("One new application was found: " + tmpSoft);
					}
					else
					{
						breaches.Append("No new software was found.");
					}
				    breaches.Append("</td></tr>");
					strContents = strContents.Replace("<iQ>Breaches</iQ>", breaches.ToString());
				}
				else
				{
					// Null, not an empty string, tells SendEndOfScanReport to skip this mail.
					return null;
				}
			}
			else
			{
				// Without a template the placeholder text itself becomes the body and is still
				// mailed.
				strContents = "Unable to locate template";
			}
			

			// These replacements also fill the colour placeholders written into the breach rows
			// above.
			strContents = strContents.Replace("<iQ>Colour.Dark</iQ>", this._data.HTML_COLOUR_DARK);
			strContents = strContents.Replace("<iQ>Colour.Medium</iQ>", this._data.HTML_COLOUR_MEDIUM);
			strContents = strContents.Replace("<iQ>Colour.Light</iQ>", this._data.HTML_COLOUR_LIGHT);
			//These characters will not be displayed in the email
			strContents = strContents.Replace("£", "&pound;");
			strContents = strContents.Replace("€", "&euro;");
			strContents = strContents.Replace("ç", "&ccedil;");
			return strContents;
		}//End CreateStandardsMail()

		/// <summary>
		/// Builds the licensing breach mail in the same way as the standards mail: null when there
		/// are no breaches, and one block per target sorted by target name.
		/// </summary>
		private string CreateLicensingMail()
		{
			string strContents = "";

			//Load Header and Footer
			if(File.Exists(this._data.ExecutingPath + @"\Templates\Licensing.html"))
			{
				StreamReader re = new StreamReader(this._data.ExecutingPath + @"\Templates\Licensing.html");
				strContents = re.ReadToEnd();
				re.Close();
				strContents = strContents.Replace("<iQ>ScanTime</iQ>", m_objScan.ScheduledTime.ToString());

				//Create breach table
				if(this._data.LicensingBreaches.Count > 0)
				{
					Hashtable ht = new Hashtable();
					ArrayList al = new ArrayList();
					//Loop through targets with breaches
					foreach(LicensingCompliance.LicensingBreach lb in this._data.LicensingBreaches)
					{
						StringBuilder target = new StringBuilder();
						string strUnlicensedSoftware = "";
						// A bold name is followed by ", " and a plain name by a single space, so
						// A, B, C gives "<strong>A</strong>, B <strong>C</strong>, ".
						bool bBold = true;
						foreach(long id in lb.UnlicensedSoftware)
						{
							if(bBold)
							{
								strUnlicensedSoftware += "<strong>" + HtmlText(this._data.htSoftwareKeyedByID[id]) + "</strong>, ";
								bBold = false;
							}
							else
							{
								strUnlicensedSoftware += HtmlText(this._data.htSoftwareKeyedByID[id]) + " ";
								bBold = true;
							}
						}

						// The trailing comma is removed only when the last name was bold, because
						// plain names end with a space that Trim removes.
						strUnlicensedSoftware = strUnlicensedSoftware.Trim();
						if(strUnlicensedSoftware.EndsWith(","))
						{
							int iOrdinal = strUnlicensedSoftware.LastIndexOf(",");
							int iLength = strUnlicensedSoftware.Length - iOrdinal;
							strUnlicensedSoftware = strUnlicensedSoftware.Remove(iOrdinal, iLength);
						}
						if(strUnlicensedSoftware.Length > 0){strUnlicensedSoftware += ".";}

						target.Append("\t\t<tr>\n");
						target.Append("\t\t\t<td>\n");
						target.Append("\t\t\t\t<table width='100%'  border='0' cellspacing='0' cellpadding='3'>\n");
						target.Append("\t\t\t\t\t<tr>\n");
						target.Append("\t\t\t\t\t\t<td align='left' bgcolor='<iQ>Colour.Medium</iQ>' class='Bold10'>" + HtmlText(lb.Target) + "</td>\n");
						target.Append("\t\t\t\t\t</tr>\n");
						target.Append("\t\t\t\t\t<tr>\n");
						target.Append("\t\t\t\t\t\t<td>\n");
						target.Append("\t\t\t\t\t\t\t<table width='100%'  border='0' cellspacing='0' cellpadding='3'>\n");
						target.Append("\t\t\t\t\t\t\t\t<tr>\n");
						target.Append("\t\t\t\t\t\t\t\t\t<td width='20%' align='left' valign='top' class='Bold10'>Unlicensed Software</td>\n");
						target.Append("\t\t\t\t\t\t\t\t\t<td align='left' width='80%'>" + strUnlicensedSoftware + "</td>\n");
						target.Append("\t\t\t\t\t\t\t\t</tr>\n");
						target.Append("\t\t\t\t\t\t\t</table>\n");
						target.Append("\t\t\t\t\t\t</td>\n");
						target.Append("\t\t\t\t\t</tr>\n");
						target.Append("\t\t\t\t</table>\t\t\n");
						target.Append("\t\t\t</td>\n");
						target.Append("\t\t</tr>\n");
						target.Append("\n");

						ht[lb.Target] = target.ToString();
						al.Add(lb.Target);
					}

					//Sort breaches into order and compile into a string
					al.Sort();
					StringBuilder breaches = new StringBuilder();
					foreach(string s in al)
					{
						breaches.Append(Convert.ToString(ht[s]));
					}

					strContents = strContents.Replace("<iQ>Breaches</iQ>", breaches.ToString());
				}
				else
				{
					// No licensing breaches means no licensing mail.
					return null;
				}
			}
			else
			{
				strContents = "Unable to locate template";
			}
			

			strContents = strContents.Replace("<iQ>Colour.Dark</iQ>", this._data.HTML_COLOUR_DARK);
			strContents = strContents.Replace("<iQ>Colour.Medium</iQ>", this._data.HTML_COLOUR_MEDIUM);
			strContents = strContents.Replace("<iQ>Colour.Light</iQ>", this._data.HTML_COLOUR_LIGHT);
			//These characters will not be displayed in the email
			strContents = strContents.Replace("£", "&pound;");
			strContents = strContents.Replace("€", "&euro;");
			strContents = strContents.Replace("ç", "&ccedil;");
			return strContents;
		}//End CreateLicensingMail()

		
		#endregion //End Creating iQNetScan Email

		//Events

		private static Hashtable htChangeManagementReports = new Hashtable();

		#region CreateChangesMail
		/// <summary>
		/// Builds the change-management mail from Changes.html: per-target sections of updates,
		/// deletions and additions from the first table of dsChanges, plus machines seen for the
		/// first time; returns an empty string when there is nothing to report.
		/// </summary>
		internal string CreateChangesMail()
		{
			string strContents = "";
			//Load Header and Footer
			if(File.Exists(this._data.ExecutingPath + @"\Templates\Changes.html"))
			{
				StreamReader re = new StreamReader(this._data.ExecutingPath + @"\Templates\Changes.html");
				strContents = re.ReadToEnd();
				re.Close();
				strContents = strContents.Replace("<iQ>ScanTime</iQ>", m_objScan.ScheduledTime.ToString());
				// New machines are fetched before the empty checks because a scan with no change
				// rows still gets a mail when it found new machines.
				ArrayList machines = iQNetScanServicePlugin.iDB.NewScannedMachines(m_objScan);

				// Returns early only when there are no change tables and no new machines; a table
				// with zero rows continues and is caught by the final length check.
				if(this._data.dsChanges != null)
				{
					if(this._data.dsChanges.Tables.Count < 1)
					{
						if(machines.Count < 1)
						{
							return "";
						}
					}
				}
				else
				{
					if(machines.Count < 1)
					{
						return "";
					}
				}

					//Will be arranged per target, with update, delete, new changes listed.
					StringBuilder sbChanges = new StringBuilder();
					// Each target's rows fill these three builders, which are copied into that
					// target's placeholders when the next target starts or the loop ends.
					StringBuilder news = new StringBuilder();
					StringBuilder deletes = new StringBuilder();
					StringBuilder updates = new StringBuilder();
					// Targets are compared after HTML encoding, and rows are assumed grouped by
					// target; an ungrouped target gets a second section.
					string lastTarget = null;
					string lastInstance = null;

					// Distinct raw targets, whose count becomes TotalChangedMachines.
					ArrayList aChanged = new ArrayList();
					ArrayList changeRows = new ArrayList();
					// Only the first table in the data set is read.
					if(this._data.dsChanges != null && this._data.dsChanges.Tables.Count > 0)
					{
						changeRows.AddRange(this._data.dsChanges.Tables[0].Rows);
					}
					foreach(DataRow dr in changeRows)
					{
						//Get records key by target sort
						string target = Convert.ToString(dr["Target"]);
						string Class = Convert.ToString(dr["Name"]);
						int change = Convert.ToInt32(dr["ChangeEnumID"]);
						string Key = Convert.ToString(dr["Property"]);
						string Instance = Convert.ToString(dr["Instance"]);
						string current = Convert.ToString(dr["Current"]);
						string previous = Convert.ToString(dr["Previous"]);

						//Count number of changed machines
						if(!aChanged.Contains(target))
						{
							// Contains is a linear scan, so counting is quadratic in the number of
							// distinct targets.
							aChanged.Add(target);
						}
															
						//	Remove Win32_ from class name
						Class = Utils.SpaceName(Class.Replace("Win32_", ""));
						// For the property ids listed below, both values are shown as the raw
						// value followed by the ConvertFromBytes text.
						int i = Convert.ToInt32(dr["WMIPropertyID"]);
						if(i == 160 || i == 175 || i == 112 || i == 313 || i == 314 || i == 315)
						{
							current = current + " " + Formatting.ConvertFromBytes(current);
							previous = previous + " " + Formatting.ConvertFromBytes(previous);
						}
						// Encoded here, before the values reach the generated HTML.
						target = HtmlText(target);
						Class = HtmlText(Class);
						Instance = HtmlText(Instance);
						current = HtmlText(current);
						previous = HtmlText(previous);
						// A new target first copies the previous target's builders into the
						// <UPDATES>, <DELETES> and <NEW> markers still in sbChanges, then opens a
						// fresh section with new markers.
						if(lastTarget != target)
						{
							// On the first target sbChanges is empty, so these replacements do
							// nothing.
							sbChanges.Replace("<UPDATES>", updates.ToString());
							sbChanges.Replace("<DELETES>", deletes.ToString());
							sbChanges.Replace("<NEW>", news.ToString());
							updates = new StringBuilder();
							deletes = new StringBuilder();
							news = new StringBuilder();
							// Later targets first close the previous target's nested tables; the
							// first target only opens its section.
							if(lastTarget != null)
							{
								sbChanges.Append("\t\t\t\t\t\t\t</table>\n");
								sbChanges.Append("\t\t\t\t\t\t</td>\n");
								sbChanges.Append("\t\t\t\t\t</tr>\n");
								sbChanges.Append("\t\t\t\t</table>\t\t\n");
								sbChanges.Append("\t\t\t</td>\n");
								sbChanges.Append("\t\t</tr>\n");
								sbChanges.Append("\t\t<tr>\n");
								sbChanges.Append("\t\t\t<td>\n");
								sbChanges.Append("\t\t\t\t<table width='100%'  border='0' cellspacing='0' cellpadding='3'>\n");
								sbChanges.Append("\t\t\t\t\t<tr>\n");
								sbChanges.Append("\t\t\t\t\t\t<td align='left' bgcolor='<iQ>Colour.Medium</iQ>' class='Bold10'>" + target + "</td>\n");
								sbChanges.Append("\t\t\t\t\t</tr>\n");
								sbChanges.Append("\t\t\t\t\t<tr>\n");
								sbChanges.Append("\t\t\t\t\t\t<td>\n");
								sbChanges.Append("\t\t\t\t\t\t\t<table width='100%' border='0' cellspacing='0' cellpadding='0'>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t<tr>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t\t<td align='left' valign='top' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold10'>System Changes</td>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t</tr>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t<tr>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t\t<td align='left' valign='top' bgcolor='<iQ>Colour.Medium</iQ>' class='Bold10'>Updates</td>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t</tr>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t<UPDATES>");
								sbChanges.Append("\t\t\t\t\t\t\t\t<tr>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t\t<td align='left' valign='top' bgcolor='<iQ>Colour.Medium</iQ>' class='Bold10'>Deleted</td>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t</tr>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t<DELETES>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t<tr>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t\t<td align='left' valign='top' bgcolor='<iQ>Colour.Medium</iQ>' class='Bold10'>Added</td>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t</tr>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t<NEW>\n");
							}
							else
							{
								// The last target's tables are not closed by the loop or after it.
								sbChanges.Append("\t\t<tr>\n");
								sbChanges.Append("\t\t\t<td>\n");
								sbChanges.Append("\t\t\t\t<table width='100%'  border='0' cellspacing='0' cellpadding='3'>\n");
								sbChanges.Append("\t\t\t\t\t<tr>\n");
								sbChanges.Append("\t\t\t\t\t\t<td align='left' bgcolor='<iQ>Colour.Medium</iQ>' class='Bold10'>" + target + "</td>\n");
								sbChanges.Append("\t\t\t\t\t</tr>\n");
								sbChanges.Append("\t\t\t\t\t<tr>\n");
								sbChanges.Append("\t\t\t\t\t\t<td>\n");
								sbChanges.Append("\t\t\t\t\t\t\t<table width='100%' border='0' cellspacing='0' cellpadding='0'>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t<tr>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t\t<td align='left' valign='top' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold10'>System Changes</td>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t</tr>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t<tr>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t\t<td align='left' valign='top' bgcolor='<iQ>Colour.Medium</iQ>' class='Bold10'>Updates</td>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t</tr>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t<UPDATES>");
								sbChanges.Append("\t\t\t\t\t\t\t\t<tr>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t\t<td align='left' valign='top' bgcolor='<iQ>Colour.Medium</iQ>' class='Bold10'>Deleted</td>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t</tr>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t<DELETES>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t<tr>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t\t<td align='left' valign='top' bgcolor='<iQ>Colour.Medium</iQ>' class='Bold10'>Added</td>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t</tr>\n");
								sbChanges.Append("\t\t\t\t\t\t\t\t<NEW>\n");
							}
							// Resetting lastInstance makes the first instance of each target get a
							// heading without a leading <br>.
							lastTarget = target;
							lastInstance = null;
						}
						// ChangeEnumID 1 adds to the Added section, 2 to Deleted and 3 to Updates;
						// any other value is skipped.
						switch(change)
						{
							case 1:
								// An instance heading is written only when the instance changes.
								// lastInstance is shared by all three change kinds, so alternating kinds
								// for the same instance do not repeat the heading in any of the
								// three sections.
								if(lastInstance != Instance)
								{
									if(lastInstance == null)
									{
										news.Append("\t\t\t\t\t\t\t\t\t<tr><td align='left'><strong>" + Class + ":\t" + Instance + "</strong><br></td></tr>\n");
									}
									else
									{
										news.Append("\t\t\t\t\t\t\t\t\t<tr><td align='left'><br><strong>" + Class + ":\t" + Instance + "</strong><br></td></tr>\n");
									}
									lastInstance = Instance;
								}
								news.Append("\t\t\t\t\t\t\t\t\t<tr><td align='left'><strong>" + HtmlText(Utils.SpaceName(Key)) +"</strong> Added \t" + current + "<br></td></tr>\n");
								break;
							// A deleted property shows its previous value.
							case 2:
								if(lastInstance != Instance)
								{
									if(lastInstance == null)
									{
										deletes.Append("\t\t\t\t\t\t\t\t\t<tr><td align='left'><strong>" + Class + ":\t" + Instance + "</strong><br></td></tr>\n");
									}
									else
									{
										deletes.Append("\t\t\t\t\t\t\t\t\t<tr><td align='left'><br><strong>" + Class + ":\t" + Instance + "</strong><br></td></tr>\n");
									}
									lastInstance = Instance;
								}
								deletes.Append("\t\t\t\t\t\t\t\t\t<tr><td align='left'>Removed <strong>" + HtmlText(Utils.SpaceName(Key)) +"</strong> \t" + previous + "<br></td></tr>\n");
								break;
							// An update shows previous then current: "Changed from old to new".
							case 3:
								if(lastInstance != Instance)
								{
									if(lastInstance == null)
									{
										updates.Append("\t\t\t\t\t\t\t\t\t<tr><td align='left'><strong>" + Class + ":\t" + Instance + "</strong><br></td></tr>\n");
									}
									else
									{
										updates.Append("\t\t\t\t\t\t\t\t\t<tr><td align='left'><br><strong>" + Class + ":\t" + Instance + "</strong><br></td></tr>\n");
									}
									lastInstance = Instance;
								}
								updates.Append("\t\t\t\t\t\t\t\t\t<tr><td align='left'><strong>" + HtmlText(Utils.SpaceName(Key)) +"</strong> Changed from \t" + previous + " to " + current + "<br></td></tr>\n");
								break;
						}
					}
			
					// Set only when execution reaches this point, so the early returns leave the
					// previous value in place.
					this.TotalChangedMachines = aChanged.Count;

					// Fills the last target's markers, which no later target switch would
					// otherwise fill.
					sbChanges.Replace("<UPDATES>", updates.ToString());
					sbChanges.Replace("<DELETES>", deletes.ToString());
					sbChanges.Replace("<NEW>", news.ToString());
					
			
					StringBuilder m = new StringBuilder();

					// Lists each machine found on the network for the first time, or a fixed
					// sentence when there are none.
					if(machines.Count > 0)
					{
						m.Append("The following computers have been detected on the network for the first time:<br><ul>");
						foreach(string s in machines)
						{
							m.Append("<li>" + HtmlText(s) + "</li>");
						}
						m.Append("</ul>");
					}
					else
					{
						m.Append("No new computers were detected this scan<br>");
					}

					// The new-machine list goes into an empty <iQNew></iQNew> element rather than
					// an <iQ> placeholder.
					strContents = strContents.Replace("<iQNew></iQNew>", m.ToString());
					
					// Colours and entities are replaced in the generated rows before insertion,
					// and again on the whole body below.
					sbChanges.Replace("<iQ>Colour.Dark</iQ>", this._data.HTML_COLOUR_DARK);
					sbChanges.Replace("<iQ>Colour.Medium</iQ>", this._data.HTML_COLOUR_MEDIUM);
					sbChanges.Replace("<iQ>Colour.Light</iQ>", this._data.HTML_COLOUR_LIGHT);
					//These characters will not be displayed in the email
					sbChanges.Replace("£", "&pound;");
					sbChanges.Replace("€", "&euro;");
					sbChanges.Replace("ç", "&ccedil;");

					// With no change rows and no new machines the body becomes empty, which tells
					// the caller not to send.
					if(sbChanges.Length > 0 || machines.Count > 0)
					{
						strContents = strContents.Replace("<iQ>Changes</iQ>", sbChanges.ToString());
					}
					else
					{
						// The empty body still goes through the replacements below and is returned
						// as "".
						strContents = "";
					}
			}
			else
			{
				// A missing template yields this fixed text, which has length above zero, so the
				// caller still sends it.
				strContents = "Unable to locate template";
			}
			
			// Applies to the template's own placeholders; the generated rows were already done.
			strContents = strContents.Replace("<iQ>Colour.Dark</iQ>", this._data.HTML_COLOUR_DARK);
			strContents = strContents.Replace("<iQ>Colour.Medium</iQ>", this._data.HTML_COLOUR_MEDIUM);
			strContents = strContents.Replace("<iQ>Colour.Light</iQ>", this._data.HTML_COLOUR_LIGHT);
			//These characters will not be displayed in the email
			strContents = strContents.Replace("£", "&pound;");
			strContents = strContents.Replace("€", "&euro;");
			strContents = strContents.Replace("ç", "&ccedil;");
			return strContents;
		}//End CreateChangesMail()

		/// <summary>
		/// Wraps one class name and its change text in a small table with a black divider row; the
		/// Colour.Medium placeholder is left for the caller, and an exception yields an empty
		/// string.
		/// </summary>
		private string ChangeTable(string Class, string Changes)
		{
			StringBuilder tbChanges = new StringBuilder();
			try
			{
				tbChanges.Append("\t\t\t\t\t\t\t<table width='100%' border='0' cellspacing='3' cellpadding='0'>\n");
				tbChanges.Append("\t\t\t\t\t\t\t\t<tr>\n");
				tbChanges.Append("\t\t\t\t\t\t\t\t\t<td align='left' colspan='2' valign='top' class='Bold10' bgcolor='<iQ>Colour.Medium</iQ>' >" + Class + "</td>\n");
				tbChanges.Append("\t\t\t\t\t\t\t\t</tr>\n");
				tbChanges.Append("\t\t\t\t\t\t\t\t<tr>\n");
				//|| Red..Green..Blue
				tbChanges.Append("\t\t\t\t\t\t\t\t\t<td align='left' colspan='2' heigth='2' bgcolor='#000000'></td>\n");
				tbChanges.Append("\t\t\t\t\t\t\t\t</tr>\n");
				tbChanges.Append("\t\t\t\t\t\t\t\t<tr>\n");
				tbChanges.Append("\t\t\t\t\t\t\t\t\t<td align='left' width='5%'></td>\n");
				tbChanges.Append("\t\t\t\t\t\t\t\t\t<td align='left' valign='top'>" + Changes + "<br></td>\n");
				tbChanges.Append("\t\t\t\t\t\t\t\t</tr>\n");
				tbChanges.Append("\t\t\t\t\t\t\t</table>\n");
			}
			catch
			{
				// Any failure discards partial markup so the caller gets an empty string.
				tbChanges = new StringBuilder();
			}

			return tbChanges.ToString();
		}

		#endregion //end CreateChangesMail

		/// <summary>
		/// Internal method that creates the event logs.
		/// Method will start by setting the default event log to
		/// an implementation of event logging specific to iQNetScan.
		/// Method will then go on to call the sub methods related
		/// to the creation of the specific event log for the relevant
		/// event.
		/// </summary>
		internal void CreateEventLogs()
		{
			// Each Create*Logs method checks its own EVENT_ flag and the enterprise flag, so this
			// runs in full even when nothing is enabled.
			Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Creating event logs");
			//Set default event log.
			DefaultLog = new EventLog();
			// Every entry below is written through this log object with customEventLog as its
			// source.
			DefaultLog.Source = customEventLog;
			
			// The failure-log method runs outside any try, so an exception there propagates and
			// CreateCompletedLog is not reached.
			CreateStandardLogs();
			CreateLicensingLogs();
			CreateRiskLogs();
			// Change entries are considered only when at least one machine is monitored.
			if(this._data.MonitoredMachines.Keys.Count > 0)
			{
				CreateChangedLogs();
			}
			CreateFailedToScanLogs();
			// Runs last, after the failure entries, and reports failure or success from the same
			// failure table.
			CreateCompletedLog();
		}

		/// <summary>
		/// Private method that will amend the particular string entry
		/// in the registry to force the message display from the iQNetScanDef.mc file.
		/// </summary>
		private static void AddEventSourceLibrary()
		{
			// Change EventMessageFiles to a location
			// where the event viewer can find the localized files.
			RegistryKey rk = Registry.LocalMachine;
			//creating string to add the subkeys and values to.
			StringBuilder sbKey = new StringBuilder(subKeyEventLog);
			//building string
			sbKey.Append(customEventLog);
			// Builds subKeyEventLog + customEventLog + "\" + customEventSource under
			// HKEY_LOCAL_MACHINE; OpenSubKey returns null when that key is absent, and the
			// GetValue call below would then throw.
			sbKey.Append(@"\");
			sbKey.Append(customEventSource);
			//opening reference to event log sub key in the registry.
			using(RegistryKey rkEventLog = rk.OpenSubKey(sbKey.ToString(), true))
			{
				//creating a reference to the specific value in the keys.
				Object oValue = rkEventLog.GetValue(registryValueName);
				// The value must be a string; a missing value is null and ToUpper below would
				// throw.
				string oValCurrent = (string)oValue;
				// The stored value is compared, ignoring case, with the directory of the running
				// assembly.
				string strLoc = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				//check to see if the registry value has changed.
				if(oValCurrent.ToUpper() != strLoc.ToUpper())
				{
					// When they differ, the value is set to the message library's full path inside
					// that directory.
					string strLocation = Path.Combine(strLoc, messageLibrary);
					oValue = strLocation;
					//updating registry with new string value.
					rkEventLog.SetValue(registryValueName, oValue);
				}
			}
		}

		/// <summary>
		/// This method will clear the current logs ahead of any new
		/// data being written so that the old log data does not remain.
		/// </summary>
		private void ClearLogs()
		{
			// Clears every entry in the log DefaultLog points to; CreateEventLogs must have set
			// it.
			EventLog log = this.DefaultLog;
			log.Clear();
		}

		/// <summary>
		/// This method is not used.
		/// </summary>
		private void DeleteSource()
		{
			// Removes the source registration named by customEventSource.
			EventLog.DeleteEventSource(customEventSource);
		}

		/// <summary>
		/// Writes scan failures to the event log as one Error entry (SUMMARY) or one FailureAudit
		/// entry per failure key (MACHINE); failures are taken from the report data.
		/// </summary>
		private void CreateFailedToScanLogs()
		{
			// Runs only when failure events are enabled and the enterprise flag is set.
			if(!EVENT_FAIL || !iQNetScanServicePlugin.IsEnterprise)
			{
				return;
			}
			Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Creating failed event logs");
			// Replaces the instance's own failure table with the report data's, including any
			// entry the summary report added.
			htFailures = _data.htFailures;
			//Get event log reference
			System.Diagnostics.EventLog log = this.DefaultLog;
			// SUMMARY keeps Error; MACHINE switches to FailureAudit below.
			System.Diagnostics.EventLogEntryType eventType = System.Diagnostics.EventLogEntryType.Error;
			StringBuilder message = new StringBuilder();
			//since we are not amending total events we only want one message generated from the failures.
            foreach (string key in htFailures.Keys)
            {
                // In MACHINE mode each key starts a fresh message, so each entry holds one
                // failure.
                if (EVENT_FAIL_TYPE.Equals("MACHINE"))
                {
                    log = this.DefaultLog;
					eventType = System.Diagnostics.EventLogEntryType.FailureAudit;
                    message = new StringBuilder();
                }
				string val = System.Convert.ToString(htFailures[key]);
				message.Append("Failed to scan: " + key + "\nError: " + val + "\n");
                // The length check always passes after the Append above, so each MACHINE key
                // writes one entry.
                if (EVENT_FAIL_TYPE.Equals("MACHINE") && message.ToString().Length > 0)
                {
                    log.WriteEntry(message.ToString(), eventType, (int)EventTypes.Failures_Individual);
                }
			}
            // With no failures the message is empty and no summary entry is written.
            if (EVENT_FAIL_TYPE.Equals("SUMMARY") && message.ToString().Length > 0)
            {
				log.WriteEntry(message.ToString(), eventType, (int)EventTypes.Failures_Summary);
            }
		}

		/// <summary>
		/// Writes standards breaches as Warning entries, one combined entry or one per target,
		/// listing prohibited and missing mandatory software by name.
		/// </summary>
		private void CreateStandardLogs()
		{
			try
			{
				// Exceptions from here on are caught and traced, so a log write error does not
				// reach CreateEventLogs.
				if(!EVENT_STANDARD || !iQNetScanServicePlugin.IsEnterprise)
				{
					return;
				}
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Creating standards event logs");
				// With no breaches nothing is written in either mode.
				if(this._data.SoftwareBreaches.Count > 0)
				{
					System.Diagnostics.EventLog log = this.DefaultLog;
					System.Diagnostics.EventLogEntryType eventType = System.Diagnostics.EventLogEntryType.Warning;
					StringBuilder message = new StringBuilder();
					foreach(SoftwareStandards.StandardsBreach sb in this._data.SoftwareBreaches)
					{
						// MACHINE mode restarts the message for each target; the type stays
						// Warning in both modes.
						if(EVENT_STANDARD_TYPE.Equals("MACHINE"))
						{
							log = this.DefaultLog;
							eventType = System.Diagnostics.EventLogEntryType.Warning;
							message = new StringBuilder();
						}
						string strMandatorySoftware = "";
						string strProhibitedSoftware = "";
						foreach(long id in sb.MandatorySoftwareFails)
						{
							strMandatorySoftware += Convert.ToString(this._data.htSoftwareKeyedByID[id]) + "\n";
						}

						foreach(long id in sb.ProhibitedSoftwareFails)
						{
							strProhibitedSoftware += Convert.ToString(this._data.htSoftwareKeyedByID[id]) + "\n";
						}
						message.Append("Target: " + sb.Target + " has breached software standards" +
							"\nProhibited Software: " + strProhibitedSoftware +
							"\nMissing Mandatory Software: " + strMandatorySoftware + "\n");
						// For MACHINE the entry is written before the blank separator line below
						// is appended.
						if(EVENT_STANDARD_TYPE.Equals("MACHINE") && message.ToString().Length > 0)
						{
							log.WriteEntry(message.ToString(), eventType, (int)EventTypes.Standards_Individual);
						}
						// In SUMMARY mode this blank line separates one target from the next.
						message.Append("\n");
					}
					// Writes the whole accumulated text as a single entry.
					if(EVENT_STANDARD_TYPE.Equals("SUMMARY") && message.ToString().Length > 0)
					{
						log.WriteEntry(message.ToString(), eventType, (int)EventTypes.Standards_Summary);
					}
				}
			}
			catch(System.Exception exSE)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, "Exception creating standards log entry: " + exSE);
			}
		}

		/// <summary>
		/// Writes licensing breaches as Warning entries listing each target's unlicensed software,
		/// combined or per target.
		/// </summary>
		private void CreateLicensingLogs()
		{
			try
			{
				if(!EVENT_LICENSE || !iQNetScanServicePlugin.IsEnterprise)
				{
					return;
				}
				if(this._data.LicensingBreaches.Count > 0)
				{
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Creating licensing event logs");
					System.Diagnostics.EventLog log = this.DefaultLog;
					System.Diagnostics.EventLogEntryType eventType = System.Diagnostics.EventLogEntryType.Warning;
					StringBuilder message = new StringBuilder();
					// This heading survives only in SUMMARY mode; MACHINE mode replaces the
					// message for each target.
					message.Append("The following machines have unlicensed software:\n");
					foreach(LicensingCompliance.LicensingBreach lb in this._data.LicensingBreaches)
					{
						// A fresh builder per target means each MACHINE entry holds one target.
						if(EVENT_LICENSE_TYPE.Equals("MACHINE"))
						{
							log = this.DefaultLog;
							eventType = System.Diagnostics.EventLogEntryType.Warning;
							message = new StringBuilder();
						}

						string strSoftware = "";
						foreach(long id in lb.UnlicensedSoftware)
						{
							strSoftware += Convert.ToString(this._data.htSoftwareKeyedByID[id]) + "\n";
						}
						// Names come from htSoftwareKeyedByID; an id with no entry becomes an
						// empty line.
						message.Append("Target: " + lb.Target + " has unlicensed software.\nUnlicensed Software: " + strSoftware + "\n");
						if(EVENT_LICENSE_TYPE.Equals("MACHINE") && message.ToString().Length > 0)
						{
							log.WriteEntry(message.ToString(), eventType, (int)EventTypes.Licensing_Individual);
						}
						message.Append("\n");
					}
					if(EVENT_LICENSE_TYPE.Equals("SUMMARY") && message.ToString().Length > 0)
					{
						log.WriteEntry(message.ToString(), eventType, (int)EventTypes.Licensing_Summary);
					}
				}
			}
			catch(System.Exception exLic)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, "Exception creating licensing log entry: " + exLic);
			}
		}

		/// <summary>
		/// Writes Warning entries for machines that have software listed in htRisks installed, as
		/// one combined list or one entry per machine.
		/// </summary>
		private void CreateRiskLogs()
		{
			try
			{
				if(!EVENT_RISK || !iQNetScanServicePlugin.IsEnterprise)
				{
					return;
				}
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Creating risk event logs");
				if(this._data.htRisks.Count > 0)
				{
					System.Diagnostics.EventLog log = this.DefaultLog;
					System.Diagnostics.EventLogEntryType eventType = System.Diagnostics.EventLogEntryType.Warning;
					StringBuilder message = new StringBuilder();
					message.Append("The following machines have had risks identified on them:\n");
					ArrayList holder = new ArrayList();
					// htRisks keys are used to look up the machines each item is installed on, of
					// which those this scan read are listed. holder makes each machine appear once
					// even when it has several risky items.
					foreach(long l in this._data.htRisks.Keys)
					{
						// htInstalledOn maps a software id to a list of machine ids; a missing
						// entry skips that item.
						ArrayList a = (ArrayList)this._data.htInstalledOn[l];
						if(a != null)
						{
							foreach(long m in a)
							{
								// A machine is listed once even when several risky items are on
								// it, and only if it is in this scan's machine table.
								if(!holder.Contains(m) && this._data.htMachinesKeyedByID[m] != null)
								{
									if(EVENT_RISK_TYPE.Equals("MACHINE"))
									{
										log = this.DefaultLog;
										eventType = System.Diagnostics.EventLogEntryType.Warning;
										message = new StringBuilder();
									}
									string target = ((Machine)this._data.htMachinesKeyedByID[(long)m]).Target;
									message.Append("Target: " + target + "\n");
									if(EVENT_RISK_TYPE.Equals("MACHINE") && message.ToString().Length > 0)
									{
										// Newlines are stripped, so "Target: PC1\n" becomes
										// "Target: PC1 has had risks identified on it".
										log.WriteEntry(message.ToString().Replace("\n", "") + " has had risks identified on it", eventType, (int)EventTypes.Risks_Individual);
									}
									holder.Add(m);
								}
							}
						}
					}
					// SUMMARY writes the heading plus one "Target:" line per machine as one entry.
					if(EVENT_RISK_TYPE.Equals("SUMMARY") && message.ToString().Length > 0)
					{
						log.WriteEntry(message.ToString(), eventType, (int)EventTypes.Risks_Summary);
					}
				}
			}
			catch(System.Exception exRisk)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, "Exception creating risk log entry: " + exRisk);
			}
		}

		/// <summary>
		/// Writes a single "Scan completed" entry with the scheduled time.
		/// </summary>
		private void CreateCompletedLog()
		{
			try
			{
				if(!EVENT_COMPLETE || !iQNetScanServicePlugin.IsEnterprise)
				{
					return;
				}
				EventLog log = this.DefaultLog;
				EventLogEntryType eventType;
				// Any failure key, including one the summary report added, makes this a
				// FailureAudit with the failures id; otherwise it is a SuccessAudit.
				if (_data.htFailures.Keys.Count > 0)
				{
					eventType = EventLogEntryType.FailureAudit;
					log.WriteEntry("Scan completed: " + this.m_objScan.ScheduledTime, eventType, (int)EventTypes.Completed_Failures);
				}
				else
				{
					eventType = EventLogEntryType.SuccessAudit;
					log.WriteEntry("Scan completed: " + this.m_objScan.ScheduledTime, eventType, (int)EventTypes.Completed_Success);
				}
			}
			catch(System.Exception exComp)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, "Exception creating scan complete log entry: " + exComp);
			}
		}

		/// <summary>
		/// Writes change-management entries naming each target from the first change table, either
		/// as one Information entry or as one Warning entry per target.
		/// </summary>
		private void CreateChangedLogs()
		{
			try
			{
				if(!EVENT_CHANGE || !iQNetScanServicePlugin.IsEnterprise)
				{
					return;
				}
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Creating change management event logs");
				// No data set or no tables means no entries in either mode.
				if(_data.dsChanges == null)
				{
					return;
				}
				if(_data.dsChanges.Tables.Count < 1)
				{
					//there are no tables in the data set to read.
					return;
				}
				System.Diagnostics.EventLog log = this.DefaultLog;
				System.Diagnostics.EventLogEntryType eventType = System.Diagnostics.EventLogEntryType.Information;
				StringBuilder message = new StringBuilder();
				message.Append("The following machines have reported changes to their systems:\n");
				// Holds the last target written; a target is listed only when it differs from the
				// previous row, so rows are assumed grouped by target.
				string comparitor = null;
				foreach(DataRow dr in _data.dsChanges.Tables[0].Rows)
				{
					// MACHINE mode resets the message on every row, so each entry holds just one
					// target name.
					if(EVENT_CHANGE_TYPE.Equals("MACHINE"))
					{
						//machine specified event logs. re initialize stuff to implement per run, used for one workstation
						log = this.DefaultLog;
						eventType = System.Diagnostics.EventLogEntryType.Warning;
						message = new System.Text.StringBuilder();
					}
					string strTemp = System.Convert.ToString(dr["Target"]);
					// Consecutive rows for the same target add nothing, so a target with 20
					// changed properties is listed once.
					if(comparitor != (strTemp))
					{
						message.Append(strTemp + "\n");
						if(EVENT_CHANGE_TYPE.Equals("MACHINE") && message.ToString().Length > 0)
						{
							// Stripping the newline gives "PC1 has reported changes to its
							// system".
							log.WriteEntry(message.ToString().Replace("\n", "") + " has reported changes to its system", eventType, (int)EventTypes.Changed_Individual);
						}
						comparitor = strTemp;
					}
				}
				// The summary entry keeps the Information type, as MACHINE mode is the only one
				// that sets Warning.
				if(EVENT_CHANGE_TYPE.Equals("SUMMARY") && message.ToString().Length > 0)
				{
					log.WriteEntry(message.ToString(), eventType, (int)EventTypes.Changed_Summary);
				}
			}
			catch(System.Exception exChgMgmt)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, "Exception creating change management log entry: " + exChgMgmt);
			}
		}
	}


}
