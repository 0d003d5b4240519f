/*
 * Keeps a process-wide table of client endpoints and sends fixed-size UDP notification packets to
 * every one of them. Add and Remove keep entries keyed by an "address:port" string. The _OBSOLETE
 * pair keeps entries keyed by the bare IPAddress, with the port as the value. Both kinds can sit
 * in the same table, and SendPacket reads either. Each notification method builds a byte array
 * with a type byte first, leaves the unwritten tail as zeros, then calls SendPacket. All access to
 * the table goes through a lock on the table itself.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Management;
using System.Diagnostics;

namespace solvoDor.Service
{
	internal class ClientListeners
	{
		/// <summary>
		/// Shared by all callers and also used as the lock object. A value is an int port under an
		/// IPAddress key, or a Client under a string key, depending on which Add stored it.
		/// </summary>
		static private Hashtable m_hashClients = new Hashtable();
		static private TraceSwitch m_switchLogging = new TraceSwitch("LogTrace", "Indicating the level of program logging");

		/// <summary>
		/// Keyed by address alone, so registering a second port for the same address replaces the
		/// first one.
		/// </summary>
		internal static void Add_OBSOLETE(IPAddress IP, int UDPPort)
		{
			lock(m_hashClients)
			{
				Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Adding client listener " + IP.ToString() + ":" + UDPPort);
				m_hashClients[IP] = UDPPort;
			}
		}
		/// <summary>
		/// Removes only the address-keyed entry; string-keyed entries made by Add stay in place.
		/// </summary>
		internal static void Remove_OBSOLETE(IPAddress IP)
		{
			lock(m_hashClients)
			{
				try
				{
					Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Removing client listener " + IP.ToString());
					m_hashClients.Remove(IP);
				}
				catch{}
			}
		}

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
				return IP.ToString() + ":" + UDPPort;
			}
		}

		/// <summary>
		/// The same address with two ports makes two separate entries. Repeating an address and
		/// port overwrites the existing entry with a new Client.
		/// </summary>
		internal static void Add(IPAddress IP, int UDPPort)
		{
			Client cl = new Client(IP, UDPPort);
			lock(m_hashClients)
			{
				Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Adding client listener " + cl.ToString());
				// The connection line is written only on the first add for this key, and it
				// ignores the verbose switch.
				if (false == m_hashClients.Contains(cl.ToString()))
					Trace.WriteLine("Recieved connection from " + IP.ToString());

				m_hashClients[cl.ToString()] = cl;//client newly connected, but not checked in
			}
		}
		/// <summary>
		/// Searches the values for a matching Client instead of building the key. Int values left
		/// by Add_OBSOLETE are skipped, because the as cast yields null for them.
		/// </summary>
		internal static void Remove(IPAddress IP, int UDPPort)
		{
			lock(m_hashClients)
			{
				Client cl = null;
				foreach(object o in m_hashClients.Values)
				{
					Client cln = o as Client;
					if(cln != null && cln.UDPPort.Equals(UDPPort) && cln.IP.Equals(IP))
					{
						cl = cln;
						break;
					}
				}
				if(cl != null)
				{
					try
					{
						Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Removing client listener " + cl.ToString());
						m_hashClients.Remove(cl.ToString());
					}
					catch{}
				}
			}
		}

		/// <summary>
		/// Layout, little-endian as BinaryWriter writes it: type byte 22, a license type byte, then
		/// six 4-byte ints for year through second. That is 26 bytes in all, and the rest of the
		/// 50-byte buffer stays zero.
		/// </summary>
		internal static void BadLicense(solvoDor.Activation.LicenseType LicenseType, DateTime Expiration)
		{
			try
			{
				Byte[] Packet = new Byte[50];
				// The MemoryStream wraps the fixed array, so writing past its length throws
				// instead of growing it. The whole array is sent no matter how much was written.
				BinaryWriter wr = new BinaryWriter(new MemoryStream(Packet));
				wr.Write((byte)22);		// 1
				wr.Write((byte)LicenseType);	
				wr.Write((int)Expiration.Year);	
				wr.Write((int)Expiration.Month);	
				wr.Write((int)Expiration.Day);	
				wr.Write((int)Expiration.Hour);	
				wr.Write((int)Expiration.Minute);	
				wr.Write((int)Expiration.Second);	
				wr.Flush();

				Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending bad license message to clients");
				SendPacket(Packet);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}

		#region Export Complete
		/// <summary>
		/// Only the type byte is written; the other 65 bytes are sent as zeros.
		/// </summary>
		internal static void ExportCompleted()
		{
			try
			{
				Byte[] Packet = new Byte[66];
				BinaryWriter wr = new BinaryWriter(new MemoryStream(Packet));
				wr.Write((byte)solvoDor.iQNetScan.PacketTypes.EXPORT_COMPLETE);		// 1
				wr.Flush();

				Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending export complete message to clients");
				SendPacket(Packet);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}
		#endregion

		#region Risk Done
		internal static void RisksCompleted()
		{
			try
			{
				Byte[] Packet = new Byte[66];
				BinaryWriter wr = new BinaryWriter(new MemoryStream(Packet));
				wr.Write((byte)solvoDor.iQNetScan.PacketTypes.RISK_UPDATE_COMPLETE);		// 1
				wr.Flush();

				Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending risk complete message to clients");
				SendPacket(Packet);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}
		#endregion

		#region Categories Done
		internal static void CategoriesCompleted()
		{
			try
			{
				Byte[] Packet = new Byte[66];
				BinaryWriter wr = new BinaryWriter(new MemoryStream(Packet));
				wr.Write((byte)solvoDor.iQNetScan.PacketTypes.CATEGORY_UPDATE_COMPLETE);		// 1
				wr.Flush();

				Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending categories complete message to clients");
				SendPacket(Packet);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}
		#endregion

		/// <summary>
		/// Same leading layout as BadLicense, but with type byte 23 and two extra ints for the
		/// product limits. That gives 34 written bytes inside a 66-byte packet.
		/// </summary>
		internal static void GoodLicense(solvoDor.Activation.LicenseType LicenseType, DateTime Expiration, int ProductLimit, int ProductLimitDays)
		{
			try
			{
				Byte[] Packet = new Byte[66];
				BinaryWriter wr = new BinaryWriter(new MemoryStream(Packet));
				wr.Write((byte)23);		// 1
				wr.Write((byte)LicenseType);
				wr.Write((int)Expiration.Year);	
				wr.Write((int)Expiration.Month);	
				wr.Write((int)Expiration.Day);	
				wr.Write((int)Expiration.Hour);	
				wr.Write((int)Expiration.Minute);	
				wr.Write((int)Expiration.Second);	
				wr.Write((int)ProductLimit);
				wr.Write((int)ProductLimitDays);
				wr.Flush();

				Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending good license message to clients");
				SendPacket(Packet);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}

		#region Scan Started
		/// <summary>
		/// Type byte followed by the 8-byte scan ID, so 9 meaningful bytes; ScanComplete and
		/// ScanDeleted use the same shape.
		/// </summary>
		internal static void ScanStarted(long ScanID)
		{
			try
			{
				Byte[] Packet = new Byte[66];
				BinaryWriter wr = new BinaryWriter(new MemoryStream(Packet));
				wr.Write((byte)solvoDor.iQNetScan.PacketTypes.SCAN_START);	// 1
				wr.Write(ScanID);
				wr.Flush();

				Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending scan starting message to clients");
				SendPacket(Packet);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}
		#endregion
		#region Scan Complete
		internal static void ScanComplete(long ScanID)
		{
			try
			{
				Byte[] Packet = new Byte[66];
				BinaryWriter wr = new BinaryWriter(new MemoryStream(Packet));
				wr.Write((byte)solvoDor.iQNetScan.PacketTypes.SCAN_COMPLETE);		// 1
				wr.Write(ScanID);
				wr.Flush();

				Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending scan complete message to clients");
				SendPacket(Packet);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}
		#endregion
		#region Scan Deleted
		internal static void ScanDeleted(long ScanID)
		{
			try
			{
				Byte[] Packet = new Byte[66];
				BinaryWriter wr = new BinaryWriter(new MemoryStream(Packet));
				wr.Write((byte)solvoDor.iQNetScan.PacketTypes.SCAN_DELETED);		// 1
				wr.Write(ScanID);
				wr.Flush();

				Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending scan deleted message to clients");
				SendPacket(Packet);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}
		#endregion


		#region Stop Plugins
		internal static void StopPlugins()
		{
			try
			{
				Byte[] Packet = new Byte[66];
				BinaryWriter wr = new BinaryWriter(new MemoryStream(Packet));
				wr.Write((byte)solvoDor.iQNetScan.PacketTypes.STOP_PLUGINS);		// 1
				wr.Flush();

				Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Stopping plugins");
				SendPacket(Packet);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}
		#endregion

		#region Packet Send Routine
		/// <summary>
		/// Sends the packet to each registered endpoint through a fresh UdpClient. A failure for
		/// one endpoint is caught, so the others still receive it. The table lock is held for the
		/// whole loop, so Add and Remove wait until the loop ends.
		/// </summary>
		static private void SendPacket(Byte[] Packet)
		{
			try
			{
				lock(m_hashClients)
				{
					foreach(object o in m_hashClients.Keys)
					{
						try
						{
							IPAddress IP = null;
							int UDPPort = 0;
							// Entry from Add_OBSOLETE: the key is the address and the value is the
							// port.
							if(o is IPAddress)						//OBSOLETE
							{
								IP = (IPAddress)o;
								UDPPort = (int)m_hashClients[o];
							}
							else if (o is string)					//SHOULD BE THE NORM
							{
								Client cl = (Client)m_hashClients[o];
								IP = cl.IP;
								UDPPort = cl.UDPPort;
							}
							else									//Bad adds
							{
								// Any other key type is skipped.
								continue;
							}

							Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Sending UDP packet to " + IP.ToString() + ":" + UDPPort);
							UdpClient UDP = new UdpClient();
							UDP.Send(Packet, Packet.Length, new IPEndPoint(IP, UDPPort));
							UDP.Close();
						}
						catch(Exception){}
					}
				}
			}
			catch(Exception){}
		}
		#endregion
	}
}
