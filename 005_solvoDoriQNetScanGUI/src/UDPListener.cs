/*
 * Receives UDP notifications tagged by their first byte on a background thread and passes them to
 * MainApp. StartListener creates the thread, which binds a socket to a port the system picks,
 * registers that port through ServiceCommunications and starts a timer that registers it again
 * every minute. StopListener unregisters the port, signals the stop event and closes the socket,
 * which ends the blocking receive loop. The socket, port and thread fields are static and shared
 * between the calling thread and the listener thread.
 */
namespace solvoDor.iQNetScan.GUI
{
    using LicenseType = solvoDor.Activation.LicenseType;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Windows.Forms;

    public class UDPListener
    {
        /// <summary>
        /// StopListener sets this event, and the receive loop checks it after every datagram or
        /// receive error.
        /// </summary>
        private static ManualResetEvent m_eventStopListener = new ManualResetEvent(false);
        private static Thread m_threadUDP = null;
        private static int iPort = 0;
        private static System.Windows.Forms.Timer m_tmrHeartBeat = new System.Windows.Forms.Timer();
        private static Socket sockUDP = null;

        internal static void StartListener()
        {
            // At most one listener thread exists, so calling this again while one is running does
            // nothing.
            if (m_threadUDP == null)
            {
                m_eventStopListener.Reset();
                m_threadUDP = new Thread(new ThreadStart(UDPListenerProc));
                m_threadUDP.Name = "UDP Listener";
                m_threadUDP.IsBackground = true;
                m_threadUDP.Start();
                m_tmrHeartBeat.Enabled = true;
                m_tmrHeartBeat.Interval = 60000;
                m_tmrHeartBeat.Tick += new EventHandler(m_tmrHeartBeat_Tick);
            }
        }

        internal static void StopListener()
        {
            if (m_threadUDP != null)
            {
                try
                {
                    m_tmrHeartBeat.Stop();
                    ServiceCommunications.UnregisterListener(iPort);
                    // The event is signalled before the socket is closed. When Close makes the
                    // pending Receive throw, the loop's check then sees the event and exits
                    // instead of receiving again.
                    m_eventStopListener.Set();
                    sockUDP.Close();
                    m_threadUDP = null;
                }
                catch (Exception)
                {
                }
            }
        }

        private static void m_tmrHeartBeat_Tick(object sender, EventArgs e)
        {
            try
            {
                ServiceCommunications.RegisterListener(iPort);
            }
            catch (Exception)
            {
            }
        }

        private static void UDPListenerProc()
        {
            try
            {
                sockUDP = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // Port 0 lets the system choose any free port. The real port is read back after
                // Bind, and that number is the one registered.
                IPEndPoint localEP = new IPEndPoint(IPAddress.Any, 0);
                sockUDP.Bind(localEP);
                iPort = ((IPEndPoint) sockUDP.LocalEndPoint).Port;
                Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "UDP listener running on port " + iPort);
                ServiceCommunications.RegisterListener(iPort);
                m_tmrHeartBeat.Start();
                // Datagrams land in a fixed 256-byte buffer. A new reader over it is built for
                // each datagram and starts at byte 0, the tag that selects the case.
                byte[] buffer = new byte[0x100];
                do
                {
                    try
                    {
                        sockUDP.Receive(buffer);
                        BinaryReader reader = new BinaryReader(new MemoryStream(buffer));
                        int num = reader.ReadByte();
                        switch (num)
                        {
                            case 0x32:
                                if (MainApp.WaitingForHTMLExport)
                                {
                                    MainApp.ExportCompleted();
                                }
                                break;

                            case 0x33:
                                break;

                            case 0x34:
                                if (MainApp.WaitingForCategories)
                                {
                                    MainApp.CategoriesCompleted();
                                }
                                break;

                            case 0x16:
                                // This payload is a type byte followed by six Int32 values, passed
                                // in order as year, month, day, hour, minute and second, so the
                                // message is 1 + 1 + 24 = 26 bytes. This variant resets both
                                // product limits to zero.
                                MainApp.LicenseType = (LicenseType) reader.ReadByte();
                                MainApp.LicenseExpiration = new DateTime(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
                                MainApp.ProductLimit = 0;
                                MainApp.ProductLimitDays = 0;
                                break;

                            case 0x17:
                                MainApp.LicenseType = (LicenseType) reader.ReadByte();
                                MainApp.LicenseExpiration = new DateTime(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
                                // The layout matches the previous case with two extra Int32
                                // values, 34 bytes in all.
                                MainApp.ProductLimit = reader.ReadInt32();
                                MainApp.ProductLimitDays = reader.ReadInt32();
                                break;

                            case 0x18:
                                MainApp.ScanComplete(reader.ReadInt64());
                                break;

                            case 0x19:
                                MainApp.ScanStarted(reader.ReadInt64());
                                break;

                            case 0x24:
                                if (MainApp.WaitingForRisks)
                                {
                                    MainApp.RisksCompleted();
                                }
                                break;
                        }
                    }
                    catch (SocketException exception)
                    {
                        // Socket errors with this one code are skipped without logging and all
                        // others are traced. In both cases the loop goes on to the stop check.
                        if (exception.ErrorCode != 0x2714)
                        {
                            Trace.WriteLineIf(MainApp.LogTrace.TraceError, "Exception listening: " + exception.Message);
                        }
                    }
                    catch (Exception exception2)
                    {
                        Trace.WriteLineIf(MainApp.LogTrace.TraceError, "Exception listening: " + exception2.Message);
                    }
                }
                while (!m_eventStopListener.WaitOne(1, false));
                sockUDP.Close();
            }
            catch (Exception exception3)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, "Exception listening: " + exception3.Message);
            }
        }
    }
}
