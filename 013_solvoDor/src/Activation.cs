/*
 * Decides the product's current license state on a background thread and publishes it through
 * static properties and the GoodLicense and BadLicense events. Start stores the demo settings,
 * derives a registry key name from the product name and major version, and reads the first-run
 * time. It then launches ThreadProc and blocks until the worker has published its first decision.
 * The worker reads the stored license through Config, checks the signed activation code against a
 * built-in RSA public key and a hardware-derived installation ID, and asks the activation server
 * for a fresh code. SaveLicense wakes the worker through a shared event and waits for it to
 * re-evaluate, while Stop sets the stop event and joins the thread. All state is static and shared
 * between callers and the worker.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Management;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Microsoft.Win32;

namespace solvoDor
{
	public class Activation
	{
		/// <summary>
		/// Values of the number before the first colon of an activation code. 1 and 2 carry a
		/// signed payload; 3 and 4 are bare status answers.
		/// </summary>
		private const int LIC_LIMITED = 1;
		private const int LIC_UNLIMITED = 2;
		private const int LIC_EXPIRED = 3;
		private const int LIC_OVER_ACTIVATED = 4;

		/// <summary>
		/// Server error codes. Only 97 and 96 have switch cases in ValidateActivationCode, so 98,
		/// 99 or any other unlisted code leaves the result at UnknownError.
		/// </summary>
		private const int ERR_BAD_PARAMS = 99;
		private const int ERR_EXCEPTION = 98;
		private const int ERR_NOT_CUSTOMER = 97;
		private const int ERR_NOT_LICENSED = 96;

		private static TraceSwitch m_switchLogging = new TraceSwitch("LogTrace", "Indicating the level of program logging");

		private static string m_strProductName = null;
		private static string m_strRegGUID = null;
		private static string m_strInstallationID = null;
		private static Version m_verServiceVersion = null;
		/// <summary>
		/// Written by Start and Stop under the lock on m_eventStop, and read only by those two
		/// methods.
		/// </summary>
		private static Thread m_thread = null;
		/// <summary>
		/// Manual-reset, and also the lock object for Start and Stop. Setting it makes the worker
		/// leave its loop; Stop resets it after the join so the next worker does not exit at once.
		/// </summary>
		private static ManualResetEvent m_eventStop = new ManualResetEvent(false);
		/// <summary>
		/// Manual-reset request for an immediate re-read of the stored license. It stays set until
		/// the worker resets it, which lets the worker tell this wake-up apart from the 10-second
		/// timeout.
		/// </summary>
		private static ManualResetEvent m_eventNewLicense = new ManualResetEvent(false);
		/// <summary>
		/// Set by the worker each time it publishes a license state. Start and SaveLicense block on
		/// it so callers see the updated properties.
		/// </summary>
		private static AutoResetEvent m_eventStarted = new AutoResetEvent(false);
		/// <summary>
		/// Demo defaults, overwritten by Start. m_dWaitHours is the interval between scheduled
		/// re-checks on the worker.
		/// </summary>
		private static int m_iDemoDurationDays = 30;
		private static int m_iDemoLimit = 10;
		private static int m_iDemoLimitDays = 1;
		private static double m_dWaitHours = 24;
		private static DateTime m_dtFirstRun;
		/// <summary>
		/// Remains Demo until the worker publishes its first decision.
		/// </summary>
		private static LicenseType m_typeCurrentLicense = LicenseType.Demo;
		private static DateTime m_dtExpiration;
		private static int m_iProductLimit = 0;
		private static int m_iProductLimitDays = 0;
		private static ArrayList m_alLicensedPlugInNames = null;

		public enum LicenseType
		{
			Invalid,
			Demo,
			NotCustomer,
			Unlicensed,
			Limited,
			Unlimited,
			DemoExpired,
			Expired,
			OverActivated
		}

		public enum ValidationResult
		{
			Success,
			UnknownError,
			InvalidCode,
			LicenseExpired,
			OverActivated,
			DifferentInstallationID,
			EmailNotRegistered,
			CDKeyNotRegistered,
			WrongProduct
		}

		// Delegate for a license event
		public delegate void GoodLicenseHandler(LicenseType type);
		public static event GoodLicenseHandler GoodLicense;
		public delegate void BadLicenseHandler(LicenseType type);
		public static event BadLicenseHandler BadLicense;

		private Activation()
		{
		}

		public static DateTime FirstRunTime
		{
			get
			{
				return m_dtFirstRun;
			}
		}

		public static LicenseType CurrentLicenseType
		{
			get
			{
				return m_typeCurrentLicense;
			}
		}

		public static DateTime Expiration
		{
			get
			{
				// An Unlimited license has no end date, so whatever is stored in m_dtExpiration is
				// ignored for it.
				if(m_typeCurrentLicense == LicenseType.Unlimited)
				{
					return DateTime.MaxValue;
				}
				else
				{
					return m_dtExpiration;
				}
			}
		}

		public static int ProductLimit
		{
			get
			{
				return m_iProductLimit;
			}
		}

		public static int ProductLimitDays
		{
			get
			{
				return m_iProductLimitDays;
			}
		}

		public static ArrayList LicensedPlugInNames
		{
			get
			{
				// Null in the demo, demo-expired and every bad-license state. A list is set only
				// from a successful validation.
				return m_alLicensedPlugInNames;
			}
		}

		/// <summary>
		/// The caller's assembly version supplies the major number for the registry key name and
		/// the version sent to the activation server. The method returns only after the new worker
		/// has signalled m_eventStarted.
		/// </summary>
		public static void Start(string ProductName, int DemoDurationDays, int DemoLimit, int DemoLimitDays, double WaitHours)
		{
			lock(m_eventStop)
			{
				m_strProductName = ProductName;
				m_iDemoDurationDays = DemoDurationDays;
				m_iDemoLimit = DemoLimit;
				m_iDemoLimitDays = DemoLimitDays;
				m_dWaitHours = WaitHours;

				m_verServiceVersion = System.Reflection.Assembly.GetCallingAssembly().GetName().Version;
				// Must run before GetFirstRunTime, which builds its registry path from
				// m_strRegGUID.
				m_strRegGUID = GetRegGUID(ProductName, m_verServiceVersion);
				m_dtFirstRun = GetFirstRunTime();

				// Stop takes the same lock, which this thread already holds, so any earlier worker
				// is joined before the new one starts.
				Stop();
				// Setting this before the thread starts makes its first loop evaluate the license
				// at once instead of waiting out the 10-second timeout.
				m_eventNewLicense.Set();
				m_thread = new Thread(new ThreadStart(ThreadProc));
				m_thread.Name = m_strProductName + " Activation";
				m_thread.Start();
				m_eventStarted.WaitOne();
			}
		}

		/// <summary>
		/// Does nothing when no worker is running. Otherwise it signals the stop event, waits for
		/// the thread to exit, and then clears the event.
		/// </summary>
		public static void Stop()
		{
			lock(m_eventStop)
			{
				if(m_thread==null)
				    return;
				m_eventStop.Set();
				m_thread.Join();
				m_thread = null;
				m_eventStop.Reset();
			}
		}
		
		public static bool Activate(string Product, string Email, string CDKey, string InstallationID, string ProxyServer, string ProxyPort, string ProxyUser, string ProxyPassword, Version ServiceVersion, out string ActivationCode)
		{
			// Delegates to the private overload with the built-in activation server host.
			return Activate("host1.activation.example", Product, Email, CDKey, InstallationID, ProxyServer, ProxyPort, ProxyUser, ProxyPassword, ServiceVersion, out ActivationCode);
		}

		private static bool Activate(string ActivationServer, string Product, string Email, string CDKey, string InstallationID, string ProxyServer, string ProxyPort, string ProxyUser, string ProxyPassword, Version ServiceVersion, out string ActivationCode)
		{
			bool boRetVal = false;
			ActivationCode = null;
			try
			{
				NetworkCredential credential;
				// The proxy goes into the process-wide default selection, so it also applies to
				// later web requests that make no proxy choice of their own.
				if( ProxyServer != null && ProxyServer.Length > 0)
				{
					credential = new NetworkCredential(ProxyUser, ProxyPassword);
					GlobalProxySelection.Select = new WebProxy("http://"+ProxyServer+":"+ProxyPort, true, null, credential);
				}
				WebClient web = new WebClient();
				string strURL = "";
				// Version fields are zero-padded to two digits; for example, version 3.2.15 is
				// sent as 3.02.15.
				strURL = string.Format("http://{0}/activate/auto-activate.jsp?"
					                                         + "Email={1}&CDKey={2}&InstallationID={3}&"
					                                         + "Product={4}&Version={5}.{6:00}.{7:00}",
					                                         ActivationServer,
					                                         HttpUtility.UrlEncode(Email),
					                                         HttpUtility.UrlEncode(CDKey), 
					                                         HttpUtility.UrlEncode(InstallationID),
					                                         HttpUtility.UrlEncode(Product), 
					                                         ServiceVersion.Major,
					                                         ServiceVersion.Minor, 
					                                         ServiceVersion.Build);
				Trace.WriteLineIf(m_switchLogging.TraceVerbose, strURL);
				byte[] buffer = web.DownloadData(strURL);
				ActivationCode = Encoding.ASCII.GetString(buffer);
				// Acts only as a format check. A response whose first two characters are not an
				// integer throws, is caught below, and makes the method return false.
				int.Parse(ActivationCode.Substring(0, 2));
				ActivationCode = ActivationCode.Replace("\n", "").Replace("\r", "");
				boRetVal = true;
			}
			catch(WebException)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, "The Activation server is currently unavailable");
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
			return boRetVal;
		}

		public static ValidationResult ValidateActivationCode(string ActivationCode, string InstallationID, string Product, out LicenseType Type, out DateTime CodeCreated, out int DaysLeft, out int ProductLimit, out int ProductLimitDays)
		{
			ArrayList alPlugIns;
			return ValidateActivationCode(ActivationCode, InstallationID, Product, out Type, out CodeCreated, out DaysLeft, out ProductLimit, out ProductLimitDays, out alPlugIns);
		}

		/// <summary>
		/// Expects the text "code:length:base64". Every out parameter gets a default first, so
		/// callers see Invalid, zero limits, an empty list and a CodeCreated of now on any early
		/// return.
		/// </summary>
		public static ValidationResult ValidateActivationCode(string ActivationCode, string InstallationID, string Product, out LicenseType Type, out DateTime CodeCreated, out int DaysLeft, out int ProductLimit, out int ProductLimitDays, out ArrayList LicensedPlugInNames)
		{
			ValidationResult vrRetVal = ValidationResult.UnknownError;
			Type = LicenseType.Invalid;
			CodeCreated = DateTime.Now;
			DaysLeft = 0;
			ProductLimit = 0;
			ProductLimitDays = 0;
			LicensedPlugInNames = new ArrayList();
			try
			{
				ActivationCode = ActivationCode.Replace("\r", "").Replace("\n", "");
				string []Parts = ActivationCode.Split(':');
				// A missing or non-numeric code throws here and falls to the catch, which yields
				// UnknownError.
				int iLicenseCode = int.Parse(Parts[0]);
				switch(iLicenseCode)
				{
					case LIC_EXPIRED:
						Type = LicenseType.Expired;
						return ValidationResult.LicenseExpired;
					case LIC_OVER_ACTIVATED:
						Type = LicenseType.OverActivated;
						return ValidationResult.OverActivated;
					case LIC_LIMITED:
					case LIC_UNLIMITED:
						// The stated length must be at most 4096 and must exactly equal the length
						// of the base64 text that follows it.
						int iCodeLength = int.Parse(Parts[1]);
						if(iCodeLength>4096)
						{
							return ValidationResult.InvalidCode;
						}
						string strPlainText = Parts[2];
						if(strPlainText.Length!=iCodeLength)
						{
							return ValidationResult.InvalidCode;
						}
						byte[] buffer = Convert.FromBase64String(strPlainText);
						// The decoded blob holds an Int32 length, the payload bytes, another Int32
						// length and the signature bytes, read in the BinaryReader's little-endian
						// order.
						BinaryReader r = new BinaryReader(new MemoryStream(buffer, false));
						int iValueLength = r.ReadInt32();
						byte[] byValue = r.ReadBytes(iValueLength);
						int iSignatureLength = r.ReadInt32();
						byte[] bySignature = r.ReadBytes(iSignatureLength);

						// Only a code signed with the private key matching this embedded public
						// key passes VerifyData. GetPlugIns uses the same key.
						RSAParameters rp = new RSAParameters();
						rp.Modulus = Convert.FromBase64String("s4SbDtiCZHqXSBOx8f68mH9qeQWmoHWDpUE+dswggGZRQhxgLenvhiMf92HCtezXAam8B3EKvXP6jyUooswa+y0mAqSca2l9HkSde67qWQHELokwn9T8avUI22OdjR5G214NlT7fotdKqBNx+oe5udgrtaMs1VvOijQuZmzno7U=");
						rp.Exponent = Convert.FromBase64String("AQAB");
						RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
						rsa.ImportParameters(rp);
						// Verification runs over the raw payload bytes with SHA1. On a mismatch
						// the provider is cleared before returning InvalidCode.
						if(!rsa.VerifyData(byValue, "SHA1", bySignature))
						{
							rsa.Clear();
							return ValidationResult.InvalidCode;
						}
						rsa.Clear();

						// The payload is comma-separated ASCII: installation ID, creation date as
						// yyyyMMdd, product, and for limited codes days left, product limit, limit
						// days, then an optional plug-in count followed by that many names.
						string strValue = Encoding.ASCII.GetString(byValue);
						Parts = strValue.Split(',');
						// Exact comparison with the caller's ID. The worker passes
						// GetInstallationID, so a code only validates on the machine whose
						// hardware produced that hash.
						if(!Parts[0].Equals(InstallationID))
						{
							return ValidationResult.DifferentInstallationID;
						}
						// A malformed date throws and ends as UnknownError. This check runs after
						// the installation ID check but before the product check.
						CodeCreated = DateTime.ParseExact(Parts[1], "yyyyMMdd", CultureInfo.CurrentCulture);
						if(!Parts[2].Equals(Product))
						{
							return ValidationResult.WrongProduct;
						}
						if(iLicenseCode==LIC_LIMITED)
						{
							// As an example, payload fields "30,5,1,2,A,B" give DaysLeft 30,
							// ProductLimit 5, ProductLimitDays 1 and the plug-ins A and B.
							DaysLeft = int.Parse(Parts[3]);
							ProductLimit = int.Parse(Parts[4]);
							ProductLimitDays = int.Parse(Parts[5]);
							Type = LicenseType.Limited;
							if(Parts.Length>6)
							{
								// If the count is larger than the number of names present, the
								// indexing throws and the whole validation becomes UnknownError.
								int iNumPlugIns = int.Parse(Parts[6]);
								for(int i=0;i<iNumPlugIns;i++)
								{
									LicensedPlugInNames.Add(Parts[7+i]);
								}
							}
						}
						else
						{
							// Fields after the product are ignored for unlimited codes, so
							// DaysLeft and the limits stay 0.
							Type = LicenseType.Unlimited;
						}
						vrRetVal = ValidationResult.Success;
						break;
					case ERR_NOT_CUSTOMER:
						Type = LicenseType.NotCustomer;
						return ValidationResult.EmailNotRegistered;
					case ERR_NOT_LICENSED:
						Type = LicenseType.Unlicensed;
						return ValidationResult.CDKeyNotRegistered;
				}
			}
			catch(Exception)
			{
				// UnknownError is what the worker treats as a transient failure worth retrying
				// soon, unlike the specific rejection results.
				Type = LicenseType.Invalid;
				vrRetVal = ValidationResult.UnknownError;
			}
			return vrRetVal;
		}

		/// <summary>
		/// Cached for the rest of the process after the first success. A failure logs the error,
		/// returns null and is tried again on the next call.
		/// </summary>
		public static string GetInstallationID()
		{
			if(m_strInstallationID!=null)
			{
				return m_strInstallationID;
			}
			try 
			{
				StringBuilder A = new StringBuilder();
				string SqlString = "SELECT ProcessorId FROM Win32_Processor";
				ManagementObjectSearcher MoSearch = new ManagementObjectSearcher(SqlString);
				ManagementObjectCollection MoCollection = MoSearch.Get();
				ArrayList alIds = new ArrayList();
				foreach (ManagementObject MoQuery in MoCollection) 
				{
					object objValue;
					objValue = MoQuery["ProcessorId"];
					if (objValue!=null)
						alIds.Add(objValue.ToString());					
				}
				// Sorting makes the concatenation independent of the order WMI enumerates the
				// processors.
				alIds.Sort();
				foreach(string id in alIds)
				{
					A.Append(id);
				}

				SqlString = "SELECT WindowsDirectory FROM Win32_OperatingSystem";
				MoSearch = new ManagementObjectSearcher(SqlString);
				string drive = "";
				foreach (ManagementObject MoQuery in MoSearch.Get())
					drive = MoQuery["WindowsDirectory"].ToString().Substring(0, 2);

				SqlString = "SELECT VolumeSerialNumber FROM Win32_LogicalDisk WHERE DeviceID='"+drive+"'";
				MoSearch = new ManagementObjectSearcher(SqlString);
				MoCollection = MoSearch.Get();
				alIds = new ArrayList();
				foreach (ManagementObject MoQuery in MoCollection) 
				{
					object objValue;
					objValue = MoQuery["VolumeSerialNumber"];
					if (objValue!=null)
						alIds.Add(objValue.ToString());					
				}
				alIds.Sort();
				foreach(string id in alIds)
				{
					A.Append(id);
				}

				SqlString = "SELECT SerialNumber FROM Win32_OperatingSystem";
				MoSearch = new ManagementObjectSearcher(SqlString);
				MoCollection = MoSearch.Get();
				alIds = new ArrayList();
				foreach (ManagementObject MoQuery in MoCollection) 
				{
					object objValue;
					objValue = MoQuery["SerialNumber"];
					if (objValue!=null)
						alIds.Add(objValue.ToString());					
				}
				alIds.Sort();
				foreach(string id in alIds)
				{
					A.Append(id);
				}

				StringBuilder B = new StringBuilder();
				// The MD5 of the UTF-16 text becomes 32 uppercase hex characters. Any change to
				// the inputs, their order or the encoding changes the ID and invalidates every
				// stored activation code.
				byte[] ByteS = ((HashAlgorithm) new MD5CryptoServiceProvider()).ComputeHash(new UnicodeEncoding().GetBytes(A.ToString()));
				for (int Count=0; Count<ByteS.Length; Count++)
					B.Append (ByteS[Count].ToString("X2"));
				m_strInstallationID = B.ToString();
				return m_strInstallationID;
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
			return null;
		}

		/// <summary>
		/// Extracts plug-in names from a limited code after checking its signature. Unlike
		/// validation, it does not check the installation ID, product or length limit, and every
		/// failure yields an empty list.
		/// </summary>
		public static ArrayList GetPlugIns(string ActivationCode)
		{
			ArrayList alRetVal = new ArrayList();
			if(ActivationCode.Length==0)
			{
				return alRetVal;
			}
			try
			{
				ActivationCode = ActivationCode.Replace("\r", "").Replace("\n", "");
				string []Parts = ActivationCode.Split(':');
				int iLicenseCode = int.Parse(Parts[0]);
				if(iLicenseCode==LIC_LIMITED)
				{
					int iCodeLength = int.Parse(Parts[1]);
					string strPlainText = Parts[2];
					if(strPlainText.Length!=iCodeLength)
					{
						return alRetVal;
					}
					byte[] buffer = Convert.FromBase64String(strPlainText);
					BinaryReader r = new BinaryReader(new MemoryStream(buffer, false));
					int iValueLength = r.ReadInt32();
					byte[] byValue = r.ReadBytes(iValueLength);
					int iSignatureLength = r.ReadInt32();
					byte[] bySignature = r.ReadBytes(iSignatureLength);

					RSAParameters rp = new RSAParameters();
					rp.Modulus = Convert.FromBase64String("s4SbDtiCZHqXSBOx8f68mH9qeQWmoHWDpUE+dswggGZRQhxgLenvhiMf92HCtezXAam8B3EKvXP6jyUooswa+y0mAqSca2l9HkSde67qWQHELokwn9T8avUI22OdjR5G214NlT7fotdKqBNx+oe5udgrtaMs1VvOijQuZmzno7U=");
					rp.Exponent = Convert.FromBase64String("AQAB");
					RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
					rsa.ImportParameters(rp);
					if(!rsa.VerifyData(byValue, "SHA1", bySignature))
					{
						rsa.Clear();
						return alRetVal;
					}
					rsa.Clear();

					string strValue = Encoding.ASCII.GetString(byValue);
					Parts = strValue.Split(',');
					if(Parts.Length>6)
					{
						int iNumPlugIns = int.Parse(Parts[6]);
						for(int i=0;i<iNumPlugIns;i++)
						{
							alRetVal.Add(Parts[7+i]);
						}
					}
				}
			}
			catch(Exception)
			{
			}
			return alRetVal;
		}

		public static bool SaveLicense(string ProductName, string Email, string CDKey, string ActivationCode)
		{
			return SaveLicense(ProductName, Email, CDKey, ActivationCode, true);
		}

		/// <summary>
		/// Reloads the stored proxy settings so they are written back unchanged. The stored
		/// password is decrypted first because the overload below encrypts it again.
		/// </summary>
		private static bool SaveLicense(string ProductName, string Email, string CDKey, string ActivationCode, bool SetEvent)
		{
			string ProxyServer = Config.GetValue("ProxyServer");
			string bProxyPort = Config.GetValue("ProxyPort");
			string ProxyUser = Config.GetValue("ProxyUser");
			string ProxyPassword = Config.GetValue("ProxyPassword");
			if(ProxyPassword.Length>0)
			{
				ProxyPassword = Encryption.Decrypt(ProxyPassword);
			}
			return SaveLicense(ProductName, Email, CDKey, ActivationCode, ProxyServer, bProxyPort, ProxyUser, ProxyPassword, SetEvent);
		}

		public static bool SaveLicense(string ProductName, string Email, string CDKey, string ActivationCode, string ProxyServer, string ProxyPort, string ProxyUser, string ProxyPassword)
		{
			return SaveLicense(ProductName, Email, CDKey, ActivationCode, ProxyServer, ProxyPort, ProxyUser, ProxyPassword, true);
		}

		/// <summary>
		/// The chain of &amp;&amp; stops at the first failed write, leaving the remaining settings
		/// as they were, and the method returns false.
		/// </summary>
		private static bool SaveLicense(string ProductName, string Email, string CDKey, string ActivationCode, string ProxyServer, string ProxyPort, string ProxyUser, string ProxyPassword, bool SetEvent)
		{
			bool boRetVal = true;
			boRetVal = boRetVal && Config.SetValue("CD-Key", CDKey);
			boRetVal = boRetVal && Config.SetValue("Email", Email);
			// The activation code is stored under a key named after the product, which is where
			// ReadLicense and the worker look for it.
			boRetVal = boRetVal && Config.SetValue(ProductName, ActivationCode.Replace("\n", "").Replace("\r", ""));
			boRetVal = boRetVal && Config.SetValue("ProxyServer", ProxyServer);
			boRetVal = boRetVal && Config.SetValue("ProxyPort", ProxyPort);
			boRetVal = boRetVal && Config.SetValue("ProxyUser", ProxyUser);
			// An empty password is stored as-is rather than encrypted, matching ReadLicense, which
			// only decrypts non-empty values.
			if(ProxyPassword.Length>0)
			{
				boRetVal = boRetVal && Config.SetValue("ProxyPassword", Encryption.Encrypt(ProxyPassword));
			}
			else
			{
				boRetVal = boRetVal && Config.SetValue("ProxyPassword", ProxyPassword);
			}
			// Public callers wait here until the worker has re-read and published the new license.
			// The worker itself always passes false, because it alone sets m_eventStarted and
			// waiting on it would block forever.
			if(SetEvent)
			{
				m_eventStarted.Reset();
				m_eventNewLicense.Set();
				m_eventStarted.WaitOne();
			}
			return boRetVal;
		}

		public static bool ReadLicense(string ProductName, out string Email, out string CDKey, out string ActivationCode, out string ProxyServer, out string ProxyPort, out string ProxyUser, out string ProxyPassword)
		{
			Email = Config.GetValue("Email");
			CDKey = Config.GetValue("CD-Key");
			ActivationCode = Config.GetValue(ProductName).Replace("\n", "").Replace("\r", "");
			ProxyServer = Config.GetValue("ProxyServer");
			ProxyPort = Config.GetValue("ProxyPort");
			ProxyUser = Config.GetValue("ProxyUser");
			string strPass = Config.GetValue("ProxyPassword");
			if(strPass.Length>0)
			{
				ProxyPassword = Encryption.Decrypt(strPass);
			}
			else
			{
				ProxyPassword = strPass;
			}
			// True only when the email, CD key and activation code are all non-empty. The proxy
			// fields may be empty.
			return (Email.Length>0 && CDKey.Length>0 && ActivationCode.Length>0);
		}

		/// <summary>
		/// Runs until m_eventStop is set. Each pass waits for a wake-up, decides whether a check is
		/// due, and then publishes a demo, good or bad state. Events are raised on this thread, and
		/// exceptions are logged so the loop keeps going.
		/// </summary>
		private static void ThreadProc()
		{
			string strEmail = null;
			string strCDKey = null;
			string ActivationCode = null;
			string ProxyServer = null;
			string ProxyPort = null;
			string ProxyUser = null;
			string ProxyPassword = null;
			DateTime dtCurrentWait = DateTime.MinValue;
			while(true)
			{
				try
				{
					LicenseType typeLicense;
					DateTime dtCodeCreated;
					int iDaysLeft;
					int iProductLimit;
					int iProductLimitDays;
					ArrayList alPlugIns;
					// Returns after at most 10 seconds, or at once when either event is set.
					WaitHandle.WaitAny(new WaitHandle[]{m_eventStop, m_eventNewLicense}, 10000, false);
					// Stop is checked first, so it wins even when a new license was also
					// signalled.
					if(m_eventStop.WaitOne(1, false))
					{
						break;
					}
					bool boReadImmediately = m_eventNewLicense.WaitOne(1, false);
					// On a plain timeout nothing happens until the scheduled time in dtCurrentWait
					// has passed.
					if(!boReadImmediately && dtCurrentWait>DateTime.Now)
					{
						continue;
					}
					// Schedules the next routine check; with WaitHours of 24 the license is
					// re-checked about once a day.
					dtCurrentWait = DateTime.Now.AddHours(m_dWaitHours);
					m_eventNewLicense.Reset();
					bool boLicenseSaved = ReadLicense(m_strProductName, out strEmail, out strCDKey, out ActivationCode, out ProxyServer, out ProxyPort, out ProxyUser, out ProxyPassword);
					if(!boLicenseSaved)
					{
						// there is no license saved
						if(m_dtFirstRun>DateTime.Now)
						{
							ResetFirstRunTime();
						}
						// For example, with a 30-day demo the expiration is the first-run time
						// plus 30 days.
						m_dtExpiration = m_dtFirstRun.AddDays(m_iDemoDurationDays);
						if(m_dtExpiration > DateTime.Now)
						{
							m_typeCurrentLicense = LicenseType.Demo;
							m_iProductLimit = m_iDemoLimit;
							m_iProductLimitDays = m_iDemoLimitDays;
							m_alLicensedPlugInNames = null;
							if(GoodLicense!=null)
								GoodLicense(LicenseType.Demo);
							m_eventStarted.Set();
						}
						else
						{
							m_typeCurrentLicense = LicenseType.DemoExpired;
							m_iProductLimit = 0;
							m_iProductLimitDays = 0;
							m_alLicensedPlugInNames = null;
							m_eventStarted.Set();
							if(BadLicense!=null)
								BadLicense(LicenseType.DemoExpired);
							// After a bad state the worker blocks with no timeout until it is
							// stopped or a new license is saved. Clearing dtCurrentWait makes the
							// next pass check immediately.
							WaitHandle.WaitAny(new WaitHandle[]{m_eventStop, m_eventNewLicense});
							dtCurrentWait = DateTime.MinValue;
						}
					}
					else
					{
						// there is a license saved, check if it is still OK
						ValidationResult vr = ValidateActivationCode(ActivationCode, GetInstallationID(), m_strProductName, out typeLicense, out dtCodeCreated, out iDaysLeft, out iProductLimit, out iProductLimitDays, out alPlugIns);
						if(vr!=ValidationResult.Success)
						{
							// If the server cannot be reached, this stays InvalidCode, so the
							// bad-license branch runs with the type from the stored code's failed
							// validation.
							ValidationResult vrActivation = ValidationResult.InvalidCode;
							bool boActivated = Activate(m_strProductName, strEmail, strCDKey, GetInstallationID(), ProxyServer, ProxyPort, ProxyUser, ProxyPassword, m_verServiceVersion, out ActivationCode);
							if(boActivated)
							{
								boActivated = ((vrActivation=ValidateActivationCode(ActivationCode, GetInstallationID(), m_strProductName, out typeLicense, out dtCodeCreated, out iDaysLeft, out iProductLimit, out iProductLimitDays, out alPlugIns)) == ValidationResult.Success);
							}
							if(boActivated)
							{
								boActivated = (typeLicense==LicenseType.Limited || typeLicense==LicenseType.Unlimited);
							}
							if(boActivated)
							{
								m_typeCurrentLicense = typeLicense;
								// A freshly issued code's days are counted from now, whereas a
								// stored code's days are counted from its creation date.
								m_dtExpiration = DateTime.Now.AddDays(iDaysLeft);
								m_iProductLimit = iProductLimit;
								m_iProductLimitDays = iProductLimitDays;
								m_alLicensedPlugInNames = alPlugIns;
								m_eventStarted.Set();
								if(GoodLicense!=null)
									GoodLicense(typeLicense);
								SaveLicense(m_strProductName, strEmail, strCDKey, ActivationCode, false);
							}
							else if(vrActivation==ValidationResult.UnknownError)
							{
								// An unreadable server reply triggers a retry on the next wake-up,
								// within 10 seconds. m_eventStarted is not set on this path, so a
								// waiting Start or SaveLicense keeps waiting.
								dtCurrentWait = DateTime.MinValue;
							}
							else
							{
								m_typeCurrentLicense = typeLicense;
								m_dtExpiration = DateTime.MinValue;
								m_iProductLimit = 0;
								m_iProductLimitDays = 0;
								m_alLicensedPlugInNames = null;
								m_eventStarted.Set();
								if(BadLicense!=null)
									BadLicense(typeLicense);
								WaitHandle.WaitAny(new WaitHandle[]{m_eventStop, m_eventNewLicense});
								dtCurrentWait = DateTime.MinValue;
							}
						}
						else
						{
							// The stored code is valid, so its state is published and
							// m_eventStarted is set before the server round trip. Callers
							// therefore do not wait on the network.
							m_typeCurrentLicense = typeLicense;
							m_dtExpiration = dtCodeCreated.AddDays(iDaysLeft);
							m_iProductLimit = iProductLimit;
							m_iProductLimitDays = iProductLimitDays;
							m_alLicensedPlugInNames = alPlugIns;
							m_eventStarted.Set();
							// license still OK, try to re-validate it
							bool boActivated = Activate(m_strProductName, strEmail, strCDKey, GetInstallationID(), ProxyServer, ProxyPort, ProxyUser, ProxyPassword, m_verServiceVersion, out ActivationCode);
							if(boActivated)
							{
								ValidationResult vr2 = ValidateActivationCode(ActivationCode, GetInstallationID(), m_strProductName, out typeLicense, out dtCodeCreated, out iDaysLeft, out iProductLimit, out iProductLimitDays, out alPlugIns);
								// An unreadable reply keeps the published state and retries soon
								// without overwriting the stored code.
								if(vr2==ValidationResult.UnknownError)
								{
									dtCurrentWait = DateTime.MinValue;
								}
								else
								{
									// Any other reply, including a rejection such as expired or
									// over-activated, replaces the stored code. For a rejection,
									// the out values still hold validation's defaults, so the
									// expiration becomes now.
									SaveLicense(m_strProductName, strEmail, strCDKey, ActivationCode, false);
									m_typeCurrentLicense = typeLicense;
									m_dtExpiration = dtCodeCreated.AddDays(iDaysLeft);
									m_iProductLimit = iProductLimit;
									m_iProductLimitDays = iProductLimitDays;
									m_alLicensedPlugInNames = alPlugIns;
									if(vr2==ValidationResult.Success)
									{
										if(GoodLicense!=null)
											GoodLicense(m_typeCurrentLicense);
									}
									else
									{
										if(BadLicense!=null)
											BadLicense(typeLicense);
										WaitHandle.WaitAny(new WaitHandle[]{m_eventStop, m_eventNewLicense});
										dtCurrentWait = DateTime.MinValue;
									}
								}
							}
							else if(m_typeCurrentLicense==LicenseType.Limited && m_dtExpiration<DateTime.Now)
							{
								m_typeCurrentLicense = LicenseType.Expired;
								m_dtExpiration = DateTime.MinValue;
								m_iProductLimit = 0;
								m_iProductLimitDays = 0;
								m_alLicensedPlugInNames = null;
								m_eventStarted.Set();
								if(BadLicense!=null)
									BadLicense(m_typeCurrentLicense);
								WaitHandle.WaitAny(new WaitHandle[]{m_eventStop, m_eventNewLicense});
								dtCurrentWait = DateTime.MinValue;
							}
							else if(GoodLicense!=null)
							{
								GoodLicense(m_typeCurrentLicense);
							}
						}
					}
				}
				catch(Exception ex)
				{
					Trace.WriteLineIf(m_switchLogging.TraceError, ex);
				}
			}
		}

		/// <summary>
		/// Formats the MD5 of "product:major version" as a braced GUID with dashes after bytes 4,
		/// 6, 8 and 10. All builds with the same major version therefore share one registry key.
		/// </summary>
		private static string GetRegGUID(string Product, Version ServiceVersion)
		{
			string MasterGUID = Product + ":" + ServiceVersion.Major;
			StringBuilder resultGuid = new StringBuilder(38);

			resultGuid.Append('{');
			byte[] bytes = new MD5CryptoServiceProvider().ComputeHash(Encoding.ASCII.GetBytes(MasterGUID));
			for( int i = 0; i < bytes.Length; i++ )
			{
				if( i == 4 || i == 6 || i == 8 || i == 10 ) 
				    resultGuid.Append('-');
				resultGuid.Append(string.Format("{0:X2}", bytes[i] ));
			}
			resultGuid.Append('}');

			return resultGuid.ToString();
		}

		/// <summary>
		/// Reads the first-run time from the TypeLib default value under the product's CLSID key.
		/// When the value is absent it stores the current time and returns it. If registry access
		/// throws, the current time is returned.
		/// </summary>
		private static DateTime GetFirstRunTime()
		{
			DateTime date = DateTime.Now;
			RegistryKey rkProductGUID = null;
			RegistryKey rkTypeLib = null;
			try
			{
				rkProductGUID = Registry.ClassesRoot.CreateSubKey("CLSID\\" + m_strRegGUID);
				rkProductGUID.SetValue("", "Notepad");
				rkTypeLib = rkProductGUID.CreateSubKey("TypeLib");
				string key = (string)rkTypeLib.GetValue("");
				if(key == null || key.Length==0)
				{
					key = DateToGUID(DateTime.Now);
					rkTypeLib.SetValue("", key);
				}
				else
				{
					try
					{
						// GUIDToDate returns DateTime.MinValue for text it cannot parse, and that
						// is returned as the first-run time.
						date = GUIDToDate(key);
					}
					catch
					{
						// assuming there was an error, reset the starting date.
						date = new DateTime(1972, 12, 5);
						rkTypeLib.SetValue("", DateToGUID(date));
					}
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
			finally
			{
				// Each Close is guarded because a key stays null when opening or creating it
				// failed.
				try { rkTypeLib.Close(); } catch {}
				try { rkProductGUID.Close(); } catch {}
			}
			return date;
		}

		/// <summary>
		/// Overwrites the stored first-run time with the current time. The worker calls this when
		/// the stored time lies in the future.
		/// </summary>
		public static void ResetFirstRunTime()
		{
			RegistryKey rkProductGUID = null;
			RegistryKey rkTypeLib = null;
			try
			{
				rkProductGUID = Registry.ClassesRoot.CreateSubKey("CLSID\\" + m_strRegGUID);
				rkProductGUID.SetValue("", "Notepad");
				rkTypeLib = rkProductGUID.CreateSubKey("TypeLib");
				rkTypeLib.SetValue("", DateToGUID(DateTime.Now));
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
			finally
			{
				try { rkTypeLib.Close(); } catch {}
				try { rkProductGUID.Close(); } catch {}
			}
		}

		/// <summary>
		/// Fills 16 random bytes and then overwrites the first 8 with the date's OLE Automation
		/// double, written little-endian. The bytes are formatted like a GUID, so repeated
		/// encodings of the same date differ only in the random tail. Returns null if anything
		/// fails.
		/// </summary>
		public static string DateToGUID(DateTime Date)
		{
			string resultGuid = null;
			try
			{
				byte []bytes = new byte[16];
				Random random = new Random();
				random.NextBytes(bytes);
				double oaDate = Date.ToOADate();
				MemoryStream ms = new MemoryStream(bytes, true);
				BinaryWriter bw = new BinaryWriter(ms);
				bw.Write(oaDate);
				bw.Flush();
				StringBuilder guid = new StringBuilder();
				guid.Append('{');
				for( int i = 0; i < 16; i++ )
				{
					if( i == 4 || i == 6 || i == 8 || i == 10 ) guid.Append('-');
					guid.Append(bytes[i].ToString("X2"));
				}
				guid.Append('}');
				resultGuid = guid.ToString();
			}
			catch(Exception)
			{
			}
			return resultGuid;
		}

		/// <summary>
		/// Inverse of DateToGUID: it strips the braces and dashes, parses the first 16 hex
		/// characters back into 8 bytes in the order they were written, and reads them as a double.
		/// The random tail and closing brace are ignored, and any failure returns
		/// DateTime.MinValue.
		/// </summary>
		public static DateTime GUIDToDate(string GUID)
		{
			DateTime resultDate = DateTime.MinValue;
			try
			{
				byte []bytes = new byte[8];
				GUID = GUID.Replace("{", "").Replace("-", "");
				for(int i=0;i<8;i++)
				{
					string str = GUID.Substring(2*i, 2);
					bytes[i] = byte.Parse(str, NumberStyles.AllowHexSpecifier);
				}
				MemoryStream ms = new MemoryStream(bytes, false);
				BinaryReader br = new BinaryReader(ms);
				double dbl = br.ReadDouble();
				resultDate = DateTime.FromOADate(dbl);
			}
			catch(Exception)
			{
			}
			return resultDate;
		}

	}
}
