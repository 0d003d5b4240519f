/*
 * Runs a background thread that receives UDP datagrams on a system-chosen port and passes
 * scan-started and scan-complete notifications, each carrying an Int64 id, to the results control
 * of the iQFileScan instance. StartListener stores that instance and starts the thread and a
 * heartbeat timer. The thread binds the socket, registers the port through
 * ServiceCommunications.RegisterListener and loops on Receive, while the heartbeat re-registers
 * the same port. StopListener unregisters the port, signals the stop event, closes the shared
 * socket so the blocked Receive returns, then joins the thread. All state is static, so the
 * process holds one listener.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Diagnostics;

using System.Windows.Forms;


namespace solvoDor.iQFileScan
{
	public class UDPListener
    {
		/// <summary>
		/// Set only by StopListener; the receive loop checks it after each datagram or receive
		/// error.
		/// </summary>
		static ManualResetEvent m_eventStopListener = new ManualResetEvent(false);
		static Thread m_threadUDP = null;
        /// <summary>
        /// Zero until the listener thread has bound the socket; the heartbeat and StopListener use
        /// whatever value it holds at that moment.
        /// </summary>
        static int iPort = 0;
        static iQFileScan m_fs;

		static System.Windows.Forms.Timer m_tmrHeartBeat = new System.Windows.Forms.Timer();


		static Socket sockUDP = null;
		// Start the service listener
		internal static void StartListener(iQFileScan fs)
		{
            m_fs = fs;
			// If the service is not already running
			if (null == m_threadUDP)
			{
				// Reset the event and create the thread
				m_eventStopListener.Reset();
				// A null thread field is the only guard against starting twice; StopListener
				// clears it after Join so a later start works.
				m_threadUDP = new Thread(UDPListenerProc);
                m_threadUDP.Name = "iQFilescan UDP Listener";
                m_threadUDP.IsBackground = true;
				// Start it
				m_threadUDP.Start();

                m_tmrHeartBeat.Enabled = true;
                // 60000 ms, so the port is re-registered once a minute.
                m_tmrHeartBeat.Interval = 60000;
                m_tmrHeartBeat.Tick += new EventHandler(m_tmrHeartBeat_Tick);

            }
		}

		// Stop the service
		internal static void StopListener()
		{
			if (null != m_threadUDP)
			{
                try
                {
                    m_tmrHeartBeat.Stop();

                    ServiceCommunications.UnregisterListener(iPort);

                    m_eventStopListener.Set();
                    // Closing the socket makes the blocked Receive throw, so the loop reaches its
                    // stop check; without it, Join below would wait for another datagram to
                    // arrive.
                    sockUDP.Close();
                    m_threadUDP.Join();
                    m_threadUDP = null;
                }
                catch (Exception)
                {
                }
			}
		}

        static void m_tmrHeartBeat_Tick(object sender, EventArgs e)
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
                // Start the UDP Listener
                sockUDP = new Socket(AddressFamily.InterNetwork, SocketType.Dgram,
                    ProtocolType.Udp);

                // Port 0 lets the system pick a free port, which is read back from LocalEndPoint
                // below.
                IPEndPoint endPointReceive = new IPEndPoint(IPAddress.Any, 0);
                sockUDP.Bind(endPointReceive);

                iPort = ((IPEndPoint)sockUDP.LocalEndPoint).Port;

                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "UDP listener running on port " + iPort);

                // Register the running UDP listener
                ServiceCommunications.RegisterListener(iPort);

                byte[] aRead = new byte[256];

                // Loop until we're asked to stop
                do
                {
                    try
                    {
                        // Reuses the 256-byte buffer: byte 0 is the command and, for both handled
                        // commands, the next 8 bytes hold the id.
                        sockUDP.Receive(aRead);

                        BinaryReader sr = new BinaryReader(new MemoryStream(aRead));

                        int commandByte = sr.ReadByte();
                        switch (commandByte)
                        {
                            case (int)udpCommands.scanStarted:
                                // BeginInvoke needs a created handle, so messages that arrive
                                // before the control exists or after its handle is gone are
                                // dropped.
                                if(null!=m_fs.m_ucResults && m_fs.m_ucResults.IsHandleCreated)
                                {
                                    // The page is changed on its own thread, not on the listener's.
                                    long id = sr.ReadInt64();
                                    m_fs.m_ucResults.BeginInvoke((MethodInvoker)delegate { m_fs.m_ucResults.ScanStarted(id); });
                                }
                                break;

                            case (int)udpCommands.scanComplete:
                                if(null!=m_fs.m_ucResults && m_fs.m_ucResults.IsHandleCreated)
                                {
                                    // The page is changed on its own thread, not on the listener's.
                                    long id = sr.ReadInt64();
                                    m_fs.m_ucResults.BeginInvoke((MethodInvoker)delegate { m_fs.m_ucResults.ScanComplete(id); });
                                }
                                break;


                        }
                    }
                    catch (SocketException ex)
                    {
                        // Socket errors with code 10004 are not logged; others are, and neither
                        // kind ends the loop.
                        if (ex.ErrorCode != 10004)
                        {
                            Trace.WriteLineIf(iQFileScan.LogTrace.TraceError, "Exception listening: " + ex.Message);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLineIf(iQFileScan.LogTrace.TraceError, "Exception listening: " + ex.Message);
                    }
                }
                while (!m_eventStopListener.WaitOne(1, false));

                sockUDP.Close();
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceError, "Exception listening: " + ex.Message);
            }
        }
	}
}
