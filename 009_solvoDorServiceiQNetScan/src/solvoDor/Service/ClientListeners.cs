/*
 * Keeps a process-wide table of client endpoints and broadcasts fixed-size UDP notification
 * packets to all of them. Entries come in two shapes. The older methods key by IPAddress with the
 * port as the value, while Add and Remove key by the text "ip:port" with a Client as the value;
 * SendPacket reads both shapes. Every table access takes a lock on the table itself. Each
 * notification method builds its packet with a BinaryWriter and then hands it to SendPacket.
 * Failures are logged or swallowed and never thrown to the caller.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Net;
using System.Net.Sockets;
using System.IO;

namespace solvoDor.Service
{
	/// <summary>
	/// Summary description for ClientListeners.
	/// </summary>
	internal class ClientListeners
	{
		#region private member fields

		/// <summary>
		/// This table holds mixed key types, IPAddress to int and string to Client, so any code
		/// that reads it must check the key type, as SendPacket does.
		/// </summary>
		private static Hashtable m_hashClients = new Hashtable();
		/// <summary>
		/// TraceSwitch reads this switch's level from the application configuration under the name
		/// LogTrace.
		/// </summary>
		private static System.Diagnostics.TraceSwitch m_switchLogging = new  System.Diagnostics.TraceSwitch("LogTrace","Indicating the level of program logging");

		#endregion

		#region private member methods

		private class Client
		{
			public IPAddress IP = null;
			public int UDPPort = 0;

			public Client(IPAddress IP, int UDPPort)
			{
				this.IP = IP;
				this.UDPPort = UDPPort;
			}

			public override string ToString()
			{
				// This text is the table key, so one IP with two ports gives two entries.
				return IP.ToString() + ":" + UDPPort;
			}
		}
		#endregion

		#region internal methods

		internal static void  Add_OBSOLETE(IPAddress IP, int UDPPort) 
		{
			lock(m_hashClients)
			{
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, 
					"Adding client listener " + IP.ToString() + ":" + UDPPort);
				// Only one port is kept per IP in this scheme, so a second call for the same IP
				// replaces the port.
				m_hashClients[IP] = UDPPort;
			}
		}

		internal static void  Remove_OBSOLETE(IPAddress IP)
		{
			lock(m_hashClients)
			{
				try
				{
					System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, 
						"Removing client listener " + IP.ToString() );
					// Hashtable.Remove does nothing when the key is missing.
					m_hashClients.Remove(IP);
				}
				catch {}
			}
		}

		internal static void Add(IPAddress IP, int UDPPort)
		{
			Client client = new Client(IP, UDPPort);

			lock(m_hashClients)
			{
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, 
					"Adding client listener " + client.ToString());
				// The connection message is traced only the first time an endpoint is added;
				// adding the same endpoint again replaces the stored Client.
				if (! m_hashClients.Contains(client.ToString()) )
				{
					System.Diagnostics.Trace.WriteLine("Recieved connection from " + IP.ToString());
				}
				m_hashClients[client.ToString()] = client;
			}
		}

		/// <summary>
		/// Scans the values rather than building the key, and stops at the first match. Values
		/// written by Add_OBSOLETE are not Client entries and are skipped by the scan.
		/// </summary>
		internal static void Remove(IPAddress IP, int UDPPort)
		{
			lock(m_hashClients)
			{
				Client client = null;
				foreach (object o in m_hashClients.Values)
				{
					Client c = o as Client;
					if (c != null && c.UDPPort.Equals(UDPPort) && c.IP.Equals(IP))
					{
						client = c;
						break;
					}
				}
				if (client != null)
				{
					try
					{
						System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, 
							"Removing client listener " + client.ToString());
						m_hashClients.Remove(client.ToString());
					}
					catch {}
				}
			}
		}

		internal static void BadLicense(Activation.LicenseType LicenseType, DateTime Expiration)
		{
			try
			{
				// The MemoryStream writes straight into Packet, so the array holds the message
				// once it is written. The layout is little-endian: a type byte, a license-type
				// byte, then six Int32 date fields, 26 bytes in total. The remaining bytes of the
				// 50 stay zero and are sent as well.
				byte[] Packet = new byte[50];
				BinaryWriter stream = new BinaryWriter(new MemoryStream(Packet));
				stream.Write((byte) solvoDor.iQNetScan.PacketTypes.BAD_LICENSE);
				stream.Write((byte) LicenseType);
				stream.Write(Expiration.Year);
				stream.Write(Expiration.Month);
				stream.Write(Expiration.Day);
				stream.Write(Expiration.Hour);
				stream.Write(Expiration.Minute);
				stream.Write(Expiration.Second);
				stream.Flush();
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending bad license message to clients");
				SendPacket(Packet);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}

		internal static void ExportCompleted()
		{
			try
			{
				// Only the first byte is set, but all 66 bytes are sent.
				byte[] Packet = new byte[66];
				BinaryWriter stream = new BinaryWriter(new MemoryStream(Packet));
				stream.Write((byte) solvoDor.iQNetScan.PacketTypes.EXPORT_COMPLETE);
				stream.Flush();
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending export complete message to clients");
				SendPacket(Packet);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}

		internal static void RisksCompleted()
		{
			try
			{
				byte[] Packet = new byte[66];
				BinaryWriter stream = new BinaryWriter(new MemoryStream(Packet));
				stream.Write((byte) solvoDor.iQNetScan.PacketTypes.RISK_UPDATE_COMPLETE);
				stream.Flush();
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending risk complete message to clients");
				SendPacket(Packet);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}

		internal static void CategoriesCompleted()
		{
			try
			{
				byte[] Packet = new byte[66];
				BinaryWriter stream = new BinaryWriter(new MemoryStream(Packet));
				stream.Write((byte) solvoDor.iQNetScan.PacketTypes.CATEGORY_UPDATE_COMPLETE);
				stream.Flush();
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending categories complete message to clients");
				SendPacket(Packet);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}

		internal static void GoodLicense(Activation.LicenseType LicenseType, 
			DateTime Expiration, int ProductLimit, int ProductLimitDays)
		{
			try
			{
				// The writes fill 1 + 1 + 24 + 4 + 4 = 34 bytes; the remaining 32 of the 66 bytes
				// stay zero.
				byte[] Packet = new byte[66];
				BinaryWriter stream = new BinaryWriter(new MemoryStream(Packet));
				stream.Write((byte) solvoDor.iQNetScan.PacketTypes.GOOD_LICENSE);
				stream.Write((byte) LicenseType);
				stream.Write(Expiration.Year);
				stream.Write(Expiration.Month);
				stream.Write(Expiration.Day);
				stream.Write(Expiration.Hour);
				stream.Write(Expiration.Minute);
				stream.Write(Expiration.Second);
				stream.Write(ProductLimit);
				stream.Write(ProductLimitDays);
				stream.Flush();
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending good license message to clients");
				SendPacket(Packet);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}

		internal static void ScanStarted(long ScanID)
		{
			try
			{
				byte[] Packet = new byte[66];
				BinaryWriter stream = new BinaryWriter(new MemoryStream(Packet));
				stream.Write((byte) solvoDor.iQNetScan.PacketTypes.SCAN_START);
				// ScanID is a long, so bytes 1 to 8 hold it after the type byte, 9 bytes in total.
				stream.Write(ScanID);
				stream.Flush();
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending scan starting message to clients");
				SendPacket(Packet);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}

		internal static void ScanComplete(long ScanID)
		{
			try
			{
				byte[] Packet = new byte[66];
				BinaryWriter stream = new BinaryWriter(new MemoryStream(Packet));
				// This uses the same 9-byte layout as ScanStarted and differs only in the type
				// byte.
				stream.Write((byte) solvoDor.iQNetScan.PacketTypes.SCAN_COMPLETE);
				stream.Write(ScanID);
				stream.Flush();
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending scan complete message to clients");
				SendPacket(Packet);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}

		internal static void ScanDeleted(long ScanID)
		{
			try
			{
				byte[] Packet = new byte[66];
				BinaryWriter stream = new BinaryWriter(new MemoryStream(Packet));
				stream.Write((byte) solvoDor.iQNetScan.PacketTypes.SCAN_DELETED);
				stream.Write(ScanID);
				stream.Flush();
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending scan deleted message to clients");
				SendPacket(Packet);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}

		internal static void StopPlugins()
		{
			try
			{
				byte[] Packet = new byte[66];
				BinaryWriter stream = new BinaryWriter(new MemoryStream(Packet));
				stream.Write((byte) solvoDor.iQNetScan.PacketTypes.STOP_PLUGINS);
				stream.Flush();
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Stopping plugins");
				SendPacket(Packet);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}


		#endregion

		#region private methods

		private static void SendPacket(byte[] Packet)
		{
			try
			{
				lock (m_hashClients)
				{
					// The lock is held for the whole broadcast, so Add and Remove wait until every
					// send ends, and the table cannot change during the enumeration.
					foreach (object listener in m_hashClients.Keys) 
					{
						try
						{
							IPAddress ip = null;
							int port = 0;

							// Old-style entries carry the port as the value, while new-style
							// entries carry a Client.
							if (listener is IPAddress)
							{
								ip = (IPAddress) listener;
								port = (int) m_hashClients[listener];
							}
							else if (listener is string)
							{
								Client client = (Client) m_hashClients[listener];			
								ip = client.IP;
								port = client.UDPPort;
							}
							else
							{
								// Keys of any other type are skipped.
								continue;
							}

							System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending UDP packet to " + ip.ToString() + ":" + port);
							// A new socket is made for each listener, and a failed send is
							// swallowed so the remaining listeners still get the packet.
							UdpClient udpSocket = new UdpClient();
							IPEndPoint remote = new IPEndPoint(ip, port);
							udpSocket.Send(Packet, Packet.Length, remote);
							udpSocket.Close();


						}
						catch (Exception) 
						{
						}
					}
				}
			}
			catch (Exception) 
			{
			}
		}


		#endregion


	}
}
