using System;
using System.Text;
using System.Net.Sockets;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Security.Cryptography;

namespace solvoDor.iQNetScan.GUI
{
	internal class ServiceCommunications
	{
		private ServiceCommunications()
		{

		}
		private static string m_strInstallationID = null;
		
		/// <summary>
		/// Sends a checkPassword request to the configured host and returns whether the password was entered correctly
		/// </summary>
		/// <param name="Password">Password to check</param>
		/// <returns>solvoDor.iQNetScan.ServicePasswordCheck results depending on password, returns unkown if communications error</returns>
		internal static int CheckPassword(String Password)
		{
			int returnvalue = (int)ServicePasswordCheck.Unknown;
			ServiceConnection conn = ServiceConnection.GetConnection();
			try
			{
				if(conn == null) return (int)ServicePasswordCheck.Unknown;
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking Password...");
				conn.m_writer.Write((byte)ClientToService.CHECKPASSWORD);
				StringBuilder hash = new StringBuilder(32);
				byte[] aByte = (new MD5CryptoServiceProvider()).ComputeHash((new System.Text.ASCIIEncoding()).GetBytes(Encryption.Encrypt(Password)));
				foreach(Byte b in aByte)
					hash.Append(String.Format("{0:X2}", b));
				conn.m_writer.Write(hash.ToString());
				conn.m_writer.Flush();
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking response...");
				int response = conn.m_reader.ReadByte();
				if(response != (int)ServiceToClient.CHECKPASSWORD)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceWarning, "Unexpected response from server");
					return (int)ServicePasswordCheck.BadPassword;
				}
				else
				{
					bool result = conn.m_reader.ReadBoolean();
					if(result)
						returnvalue = (int)ServicePasswordCheck.OK;
					else
						returnvalue = (int)ServicePasswordCheck.BadPassword;
				}

			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				if(conn!=null) conn.Close();
			}

			return returnvalue; 
		}

		/// <summary>
		/// Sends a changePassword request to the configured host and returns whether the password was changed correctly
		/// </summary>
		/// <param name="OldPassword">Old Password to check</param>
		/// <param name="NewPassword">New Password to check</param>
		/// <returns>true if password change was a success, false if communications error</returns>
		internal static bool ChangePassword(String OldPassword, String NewPassword)
		{
			bool returnvalue = false;
			ServiceConnection conn = ServiceConnection.GetConnection();
			try
			{
				if(conn == null) return false;
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Changing Password...");
				conn.m_writer.Write((byte)ClientToService.CHANGEPASSWORD);
				StringBuilder hash = new StringBuilder(32);
				byte[] aByte = (new MD5CryptoServiceProvider()).ComputeHash((new System.Text.ASCIIEncoding()).GetBytes(Encryption.Encrypt(OldPassword)));
				foreach(Byte b in aByte)
					hash.Append(String.Format("{0:X2}", b));
				conn.m_writer.Write(hash.ToString());
				if(NewPassword!="")
				{
					hash = new StringBuilder(32);
					aByte = (new MD5CryptoServiceProvider()).ComputeHash((new System.Text.ASCIIEncoding()).GetBytes(Encryption.Encrypt(NewPassword)));
					foreach(Byte b in aByte)
						hash.Append(String.Format("{0:X2}", b));
					conn.m_writer.Write(hash.ToString());
				}
				else conn.m_writer.Write(NewPassword);
				conn.m_writer.Flush();
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking response...");
				int response = conn.m_reader.ReadByte();
				if(response != (int)ServiceToClient.CHANGEPASSWORD)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceWarning, "Unexpected response from server");
				}
				else
				{
					returnvalue= conn.m_reader.ReadBoolean();
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				if(conn!=null) conn.Close();
			}

			return returnvalue; 
		}
		/// <summary>
		/// Sends a request for the database configuration from the configured host
		/// </summary>
		/// <returns>the database configuration, empty on communications failure</returns>
		internal static ArrayList GetDatabaseConnection()
		{
			ArrayList strings = new ArrayList();
			ServiceConnection conn = ServiceConnection.GetConnection();
			try
			{

				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Requesting Database Settings...");
				conn.m_writer.Write((byte)ClientToService.REQUESTDATABASESETTINGS);
				conn.m_writer.Flush();
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking response...");
				int response = conn.m_reader.ReadByte();
				if(response != (int)ServiceToClient.RETURNDATABASESETTINGS)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceWarning, "Unexpected response from server");
				}
				else
				{
					strings.Add(conn.m_reader.ReadString());
					strings.Add(conn.m_reader.ReadString());
					strings.Add(conn.m_reader.ReadString());
					strings.Add(conn.m_reader.ReadString());
					strings.Add(conn.m_reader.ReadString());
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				if(conn!=null) conn.Close();
			}
			return strings;
		}
		/// <summary>
		/// Sends the database configuration to the configured host
		/// </summary>
		/// <param name="Type">access/sqlserver</param>
		/// <param name="Param1">file path / server name</param>
		/// <param name="Param3">database name</param>
		/// <param name="Param4">sql user name</param>
		/// <returns>true if saved correctly, false if communications failure</returns>
		internal static bool SetDatabaseConnection(String Type, String Param1, String Param2, String Param3, String Param4)
		{
			bool returnvalue = false;
			ServiceConnection conn = ServiceConnection.GetConnection();
			try
			{

				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Saving Database Settings...");
				conn.m_writer.Write((byte)ClientToService.SETDATABASESETTINGS);
				conn.m_writer.Write(Type);
				conn.m_writer.Write(Param1);
				conn.m_writer.Write(Param2);
				conn.m_writer.Write(Param3);
				conn.m_writer.Write(Param4);
				conn.m_writer.Flush();
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking response...");
				int response = conn.m_reader.ReadByte();
				if(response != (int)ServiceToClient.SUCCESS)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceWarning, "Unexpected response from server");
				}
				else
				{
					returnvalue =  conn.m_reader.ReadBoolean();
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				if(conn!=null) conn.Close();
			}
			return returnvalue;
		}
		/// <summary>
		/// Sends a request for the service version from the configured host
		/// </summary>
		/// <returns>the service version, null on communications failure</returns>
		internal static Version GetServiceVersion()
		{
			Version ver = null;
			ServiceConnection conn = ServiceConnection.GetConnection();
			try
			{

				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Requesting Version...");
				conn.m_writer.Write((byte)ClientToService.REQUESTVERSION);
				conn.m_writer.Flush();
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking response...");
				int response = conn.m_reader.ReadByte();
				if(response != (int)ServiceToClient.RETURNVERSION)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceWarning, "Unexpected response from server");
				}
				else
				{
					ver = new Version(conn.m_reader.ReadInt32(), conn.m_reader.ReadInt32(), conn.m_reader.ReadInt32(), conn.m_reader.ReadInt32());
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				if(conn!=null) conn.Close();
			}
			return ver;
		}
		/// <summary>
		/// Sends a request to the configured host to cancel a network comparison
		/// </summary>
		/// <param name="ScanID">the network comparison id</param>
		/// <returns>true if the command was sent, false if it failed</returns>
		internal static bool CancelScan(long ScanID)
		{
			bool returnvalue = false;
			ServiceConnection conn = ServiceConnection.GetConnection();
			try
			{
				if(conn == null) return false;
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Cancelling Scan...");
				conn.m_writer.Write((byte)ClientToService.CANCELSCAN);
				conn.m_writer.Write(ScanID);
				conn.m_writer.Flush();
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking response...");
				int response = conn.m_reader.ReadByte();
				if(response != (int)ServiceToClient.CANCELSCAN)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceWarning, "Unexpected response from server");
				}
				else
				{
					returnvalue = conn.m_reader.ReadBoolean();
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				if(conn!=null) conn.Close();
			}
			return returnvalue;
		}
		
		/// <summary>
		/// Sends a request to the configured host to request the installation id
		/// </summary>
		/// <returns>the installation id</returns>
		internal static string GetInstallationID()
		{
			//keep static for continuity
			if(m_strInstallationID != null) return m_strInstallationID;
			ServiceConnection conn = ServiceConnection.GetConnection();
			try
			{

				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Requesting Installation ID...");
				conn.m_writer.Write((byte)ClientToService.REQUESTINSTALLATIONID);
				conn.m_writer.Flush();
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking response...");
				int response = conn.m_reader.ReadByte();
				if(response != (int)ServiceToClient.RETURNINSTALLATIONID)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceWarning, "Unexpected response from server");
				}
				else
				{
					m_strInstallationID = conn.m_reader.ReadString();
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				if(conn!=null) conn.Close();
			}
			return m_strInstallationID;
		}
		/// <summary>
		/// Sends a request to register the client as a listener to the configured host
		/// </summary>
		/// Listeners are updated when new operations occur, and when operations finish
		/// Listeners must keep opening a port to listen for updates or they will time out (unregister) on the service
		internal static void RegisterListener(int Port)
		{
			ServiceConnection conn = ServiceConnection.GetConnection();
			try
			{
				if(conn==null) return;
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Registering Client Listener...");
				conn.m_writer.Write((byte)ClientToService.REGISTERLISTENER);
				conn.m_writer.Write(Port);
				conn.m_writer.Flush();
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking response...");
				int response = conn.m_reader.ReadByte();
				if(response != (int)ServiceToClient.REGISTERLISTENER)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Unexpected response from server");
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				if(conn!=null) conn.Close();
			}
		}
		/// <summary>
		/// Sends a request to unregister the client as a listener to the configured host
		/// </summary>
		internal static void UnregisterListener(int Port)
		{
			ServiceConnection conn = ServiceConnection.GetConnection();
			try
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Unregistering Client Listener...");
				conn.m_writer.Write((byte)ClientToService.UNREGISTERLISTENER);
				conn.m_writer.Write(Port);
				conn.m_writer.Flush();
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking response...");
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				if(conn!=null) conn.Close();
			}
		}
		/// <summary>
		/// Sends a request for the license and proxy details of the configured host
		/// </summary>
		/// <returns>true if the details were read, false if communications error</returns>
		internal static bool GetLicense(out String Email, out String CDKey, out Activation.LicenseType LicenseType, 
			out String ActivationCode, out DateTime Expiration, out int ProductLimit, out int ProductLimitDays, 
			out String ProxyServer, out String ProxyPort, out String ProxyUser, out String ProxyPassword)
		{
			bool returnvalue = false;
			Email = CDKey = ActivationCode = ProxyServer = ProxyPort = ProxyUser = ProxyPassword = "";
			LicenseType = Activation.LicenseType.Invalid;
			Expiration = DateTime.MinValue;
			ProductLimit = ProductLimitDays = 0;

			ServiceConnection conn = ServiceConnection.GetConnection();
			try
			{
				if(conn == null) return false;
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Reading License...");
				conn.m_writer.Write((byte)ClientToService.GETLICENSE);
				conn.m_writer.Flush();
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking response...");
				int response = conn.m_reader.ReadByte();
				if(response != (int)ServiceToClient.GETLICENSE)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceWarning, "Unexpected response from server");
				}
				else
				{
					Email = conn.m_reader.ReadString();
					CDKey = conn.m_reader.ReadString();
					LicenseType = (Activation.LicenseType)conn.m_reader.ReadByte();
					ActivationCode = conn.m_reader.ReadString();
					Expiration = new DateTime(conn.m_reader.ReadInt32(), conn.m_reader.ReadInt32(), conn.m_reader.ReadInt32(), 
						conn.m_reader.ReadInt32(), conn.m_reader.ReadInt32(), conn.m_reader.ReadInt32());
					ProductLimit = conn.m_reader.ReadInt32();
					ProductLimitDays = conn.m_reader.ReadInt32();
					ProxyServer = conn.m_reader.ReadString();
					ProxyPort = conn.m_reader.ReadString();
					ProxyUser = conn.m_reader.ReadString();
					ProxyPassword = conn.m_reader.ReadString();
					returnvalue = true;
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				if(conn!=null) conn.Close();
			}

			return returnvalue;
		}
		/// <summary>
		/// Sends a request to set the license on the configured host
		/// </summary>
		internal static bool SetLicense(String Email, String CDKey, String ActivationCode, 
			String ProxyServer, String ProxyPort, String ProxyUser, String ProxyPassword)
		{
			bool returnvalue = false;

			ServiceConnection conn = ServiceConnection.GetConnection();
			try
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Saving License...");
				conn.m_writer.Write((byte)ClientToService.SETLICENSE);
				conn.m_writer.Write(Email);
				conn.m_writer.Write(CDKey);
				conn.m_writer.Write(ActivationCode);
				conn.m_writer.Write(ProxyServer);
				conn.m_writer.Write(ProxyPort);
				conn.m_writer.Write(ProxyUser);
				conn.m_writer.Write(ProxyPassword);
				conn.m_writer.Flush();
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking response...");
				int response = conn.m_reader.ReadByte();
				if(response != (int)ServiceToClient.SETLICENSE)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceWarning, "Unexpected response from server");
				}
				else
				{
					returnvalue = conn.m_reader.ReadBoolean();
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				if(conn!=null) conn.Close();
			}


			return returnvalue;
		}
		
		/// <summary>
		/// Sends a request to set the send a support email on the configured host
		/// </summary>
		internal static bool SendSupportEmail(String ReplyEmail, String Message, bool AttachLog)
		{
			bool returnvalue = false;

			ServiceConnection conn = ServiceConnection.GetConnection();
			try
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Requesting support email to be sent...");
				conn.m_writer.Write((byte)ClientToService.EMAILSUPPORT);
				conn.m_writer.Write(ReplyEmail);
				conn.m_writer.Write(Message);
				conn.m_writer.Write(AttachLog);
				conn.m_writer.Write(MainApp.SiteID);
				conn.m_writer.Flush();
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking response...");
				int response = conn.m_reader.ReadByte();
				if(response != (int)ServiceToClient.EMAILSUPPORT)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceWarning, "Unexpected response from server");
				}
				else
				{
					returnvalue = conn.m_reader.ReadBoolean();
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				if(conn!=null) conn.Close();
			}


			return returnvalue;
		}
		
		internal static bool RetrieveRiskUpdate(String DownloadPath)
		{
			bool returnvalue = false;

			ServiceConnection conn = ServiceConnection.GetConnection();
			try
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Requesting risk update be retrieved...");
				conn.m_writer.Write((byte)ClientToService.RETRIEVERISKUPDATE);
				conn.m_writer.Write(DownloadPath);
				conn.m_writer.Flush();
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking response...");
				int response = conn.m_reader.ReadByte();
				if(response != (int)ServiceToClient.RETRIEVERISKUPDATE)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceWarning, "Unexpected response from server");
				}
				else
				{
					returnvalue = conn.m_reader.ReadBoolean();
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				if(conn!=null) conn.Close();
			}

			return returnvalue;
		}
		
		internal static bool RetrieveCategoryUpdate(String DownloadPath)
		{
			bool returnvalue = false;

			ServiceConnection conn = ServiceConnection.GetConnection();
			try
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Requesting Category update be retrieved...");
				conn.m_writer.Write((byte)ClientToService.RETRIEVECATEGORYUPDATE);
				conn.m_writer.Write(DownloadPath);
				conn.m_writer.Flush();
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking response...");
				int response = conn.m_reader.ReadByte();
				if(response != (int)ServiceToClient.RETRIEVECATEGORYUPDATE)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceWarning, "Unexpected response from server");
				}
				else
				{
					returnvalue = conn.m_reader.ReadBoolean();
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				if(conn!=null) conn.Close();
			}

			return returnvalue;
		}
		
		/// <summary>
		/// Sends a request to update the risks on the configured host
		/// </summary>
		internal static bool RestoreRisks(String update)
		{
			bool returnvalue = false;

			ServiceConnection conn = ServiceConnection.GetConnection();
			try
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Requesting risk to be restored...");
				conn.m_writer.Write((byte)ClientToService.RESTORERISKUPDATE);
				conn.m_writer.Write(update);
				conn.m_writer.Flush();
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking response...");
				int response = conn.m_reader.ReadByte();
				if(response != (int)ServiceToClient.RESTORERISKUPDATE)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceWarning, "Unexpected response from server");
				}
				else
				{
					returnvalue = conn.m_reader.ReadBoolean();
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				if(conn!=null) conn.Close();
			}


			return returnvalue;
		}
		
		/// <summary>
		/// Sends a request to update the categories on the configured host
		/// </summary>
		internal static bool RestoreCategories(String update)
		{
			bool returnvalue = false;

			ServiceConnection conn = ServiceConnection.GetConnection();
			try
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Requesting categories to be restored...");
				conn.m_writer.Write((byte)ClientToService.RESTORECATEGORYUPDATE);
				conn.m_writer.Write(update);
				conn.m_writer.Flush();
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking response...");
				int response = conn.m_reader.ReadByte();
				if(response != (int)ServiceToClient.RESTORECATEGORYUPDATE)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceWarning, "Unexpected response from server");
				}
				else
				{
					returnvalue = conn.m_reader.ReadBoolean();
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				if(conn!=null) conn.Close();
			}

			return returnvalue;
		}
		
		internal static bool ExportHTMLReport()
		{
			bool returnvalue = false;

			ServiceConnection conn = ServiceConnection.GetConnection();
			try
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Requesting html export...");
				conn.m_writer.Write((byte)ClientToService.EXPORTHTMLREPORT);
				conn.m_writer.Write(MainApp.SiteID);
				conn.m_writer.Flush();
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Checking response...");
				int response = conn.m_reader.ReadByte();
				if(response != (int)ServiceToClient.EXPORTHTMLREPORT)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceWarning, "Unexpected response from server");
				}
				else
				{
					returnvalue = conn.m_reader.ReadBoolean();
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				if(conn!=null) conn.Close();
			}

			return returnvalue;
		}
		
		/// <summary>
		/// Holds data to communicate with the service
		/// </summary>
		private class ServiceConnection
		{
			internal TcpClient m_tcp;
			internal NetworkStream m_stream;
			internal BinaryReader m_reader;
			internal BinaryWriter m_writer;
			/// <summary>
			/// Connect to the service on the configured host and port
			/// </summary>
			/// Magic number communications to make sure client and service derived off the same assembly
			/// Plugin communmication to let the service know what kind of data to send the client
			/// <returns>Connection for communicating with the service, null if the communications failed</returns>
			internal static ServiceConnection GetConnection()
			{
				ServiceConnection serconn = null;
				try
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Connecting to service on "+MainApp.ServiceHost+":"+MainApp.ServicePort);
					TcpClient tcp = new TcpClient(MainApp.ServiceHost,MainApp.ServicePort);
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Connected");

					//initialise a communication helper
					serconn = new ServiceConnection(tcp);

					//send magic number to verify that service and client are from the same source
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Send magic number");
					serconn.m_writer.Write(-854818904);
					
					//open communication for iQNetScan server ops
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Requesting iQNetScan 6 Plugin");
					serconn.m_writer.Write("iQNetScanServicePlugin:iQNetScanServicePlugin");

					serconn.m_writer.Flush();
				}
				catch(SocketException ex)
				{
					switch(ex.ErrorCode)
					{
						case 10060:		//timed out
							System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, "Attempt to connect to the service timed out, please make sure the service computer is turned on and running");
							break;
						case 10061:		//connection refused
							System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, "Attempt to connect to the service was refused, please make sure the service is running");
							break;
						default:
							System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
							break;
					}
				}
				catch(Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
				return serconn;
			}
			/// <summary>
			/// Initialise for communications
			/// </summary>
			/// <param name="tcp"></param>
			internal ServiceConnection(TcpClient tcp)
			{
				m_tcp = tcp;
				tcp.SendTimeout = 2000;			//2 seconds before response is checked
				m_stream = tcp.GetStream();
				m_reader = new BinaryReader(m_stream);
				m_writer = new BinaryWriter(m_stream);
			}
			/// <summary>
			/// Close any connections and free resources
			/// </summary>
			internal void Close()
			{
				try
				{
					m_tcp.Close();
				}
				catch(Exception ex)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
			}
		}
	}
}
