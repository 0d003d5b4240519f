using System;
using System.Net.Sockets;
using System.Diagnostics;
using System.Collections;
using System.IO;

namespace solvoDor.galteNex
{
	/// <summary>
	/// Communicates with the background service.
	/// </summary>
	internal class ServiceCommunications
	{
        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private ServiceCommunications()
        {}

        /// <summary>
        /// Get database connection string from service
        /// </summary>
        /// <returns></returns>
        internal static ArrayList GetDatabaseConnection()
        {
            ArrayList connectionSettings = new ArrayList();

            // Returns null when the connect fails; the first write then throws into the catch
            // below and an empty list is returned.
            ServiceConnection conn = ServiceConnection.GetConnection();
            try
            {
                Trace.WriteLineIf(galteNex.LogTrace.TraceVerbose, "Requesting Database Settings...");
                // Request code 2 asks for the database settings; the service must answer with 3
                // and then five strings in the order read below.
                conn.m_writer.Write((byte)2);
                conn.m_writer.Flush();

                Trace.WriteLineIf(galteNex.LogTrace.TraceVerbose, "Checking response...");
                byte resp = conn.m_reader.ReadByte();
                // On any other reply the list stays empty, and callers indexing into it will
                // throw.
                if (resp != 3)
                {
                    Trace.WriteLineIf(galteNex.LogTrace.TraceWarning, "Unexpected response from server");
                }
                else
                {
                    // The order of these reads must match the order the service writes them;
                    // callers take them by position 0 to 4.
                    connectionSettings.Add(conn.m_reader.ReadString());	//database server
                    connectionSettings.Add(conn.m_reader.ReadString());	//database name
                    connectionSettings.Add(conn.m_reader.ReadString());	//database username
                    connectionSettings.Add(conn.m_reader.ReadString());	//database password
                    connectionSettings.Add(conn.m_reader.ReadString()); //key
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLineIf(galteNex.LogTrace.TraceError, e);
            }
            finally
            {
                // The connection is closed on every path, including when a read fails partway
                // through.
                if (conn != null)
                    conn.Close();
            }
            // Holds either all five settings or none.
            return connectionSettings;
        }


        /// <summary>
        /// Get the licence details from the service (request 14, answered by 15)
        /// </summary>
        /// <returns>true if the details were read</returns>
        internal static bool GetLicense(out string Name, out string Company, out solvoDor.Activation.LicenseType LicenseType, out string LicenseKey, out DateTime Expiration,
            out int ProductLimit, out int ProductLimitDays, out string ProductType, out string BillingContact, out string TechnicalContact, out string AccountsContact)
        {
            bool result = false;
            Name = Company = LicenseKey = ProductType = BillingContact = TechnicalContact = AccountsContact = "";
            LicenseType = solvoDor.Activation.LicenseType.Invalid;
            Expiration = DateTime.MinValue;
            ProductLimit = ProductLimitDays = 0;

            ServiceConnection conn = ServiceConnection.GetConnection();
            try
            {
                Trace.WriteLineIf(galteNex.LogTrace.TraceVerbose, "Requesting License...");
                conn.m_writer.Write((byte)14);
                conn.m_writer.Flush();

                if (conn.m_reader.ReadByte() != 15)
                {
                    Trace.WriteLineIf(galteNex.LogTrace.TraceWarning, "Unexpected response from server");
                }
                else
                {
                    Name = conn.m_reader.ReadString();
                    Company = conn.m_reader.ReadString();
                    LicenseType = (solvoDor.Activation.LicenseType)conn.m_reader.ReadByte();
                    LicenseKey = conn.m_reader.ReadString();
                    Expiration = new DateTime(conn.m_reader.ReadInt32(), conn.m_reader.ReadInt32(), conn.m_reader.ReadInt32(),
                        conn.m_reader.ReadInt32(), conn.m_reader.ReadInt32(), conn.m_reader.ReadInt32());
                    ProductLimit = conn.m_reader.ReadInt32();
                    ProductLimitDays = conn.m_reader.ReadInt32();
                    ProductType = conn.m_reader.ReadString();
                    BillingContact = conn.m_reader.ReadString();
                    TechnicalContact = conn.m_reader.ReadString();
                    AccountsContact = conn.m_reader.ReadString();
                    result = true;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLineIf(galteNex.LogTrace.TraceError, e);
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
            return result;
        }


        private class ServiceConnection
        {
            internal TcpClient m_tcp = null;
            internal NetworkStream m_stream = null;
            internal BinaryReader m_reader = null;
            internal BinaryWriter m_writer = null;

            internal static ServiceConnection GetConnection()
            {
                ServiceConnection connection = null;

                try
                {
                    // The handshake sends a number and then the name of the service plug-in; the
                    // service must receive them in this order before any request.
                    System.Diagnostics.Trace.WriteLineIf(galteNex.LogTrace.TraceVerbose, "Connecting to service on " + solvoDor.iQNetScan.GUI.iQNetScanApplicationPluginBase.ServiceHost + ":" + solvoDor.iQNetScan.GUI.iQNetScanApplicationPluginBase.ServicePort);
                    TcpClient tcpClient = new TcpClient(solvoDor.iQNetScan.GUI.iQNetScanApplicationPluginBase.ServiceHost, solvoDor.iQNetScan.GUI.iQNetScanApplicationPluginBase.ServicePort);
                    Trace.WriteLineIf(galteNex.LogTrace.TraceVerbose, "Connected");
                    connection = new ServiceConnection(tcpClient);
                    Trace.WriteLineIf(galteNex.LogTrace.TraceVerbose, "Send magic number");
                    // A fixed number, as string.GetHashCode differs between .NET runtimes and
                    // platforms; the service compares it with the same number.
                    connection.m_writer.Write(-854818904);
                    Trace.WriteLineIf(galteNex.LogTrace.TraceVerbose, "Requesting iQNetScan Plugin");
                    connection.m_writer.Write("iQNetScanServicePlugin:iQNetScanServicePlugin");
                    connection.m_writer.Flush();
                }
                catch (Exception e)
                {
                    // A failure after the connection object exists still returns it, half set up;
                    // a failed connect returns null.
                    Trace.WriteLineIf(galteNex.LogTrace.TraceError, e);
                }

                return connection;
            }


            internal ServiceConnection(TcpClient tcp)
            {
                m_tcp = tcp;
                // Reader and writer share one network stream, so closing the TcpClient also ends
                // both.
                m_stream = tcp.GetStream();
                m_reader = new BinaryReader(m_stream);
                m_writer = new BinaryWriter(m_stream);
            }


            internal void Close()
            {
                try
                {
                    m_tcp.Close();
                }
                catch (Exception e)
                {
                    Trace.WriteLineIf(galteNex.LogTrace.TraceError, e);
                }
            }
        }

	}
}
