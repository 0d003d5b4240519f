/*
 * Base for service plugins that, when the subclass accepts network connections, hands incoming
 * sockets to a background thread that polls them. NewConnection queues sockets under a lock. The
 * thread, started by OnStart and stopped by OnStop, moves queued sockets into the current list,
 * drops closed ones and calls DataReceived for those with pending bytes. Exceptions on these paths
 * are swallowed.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Collections;


namespace solvoDor.Service {
	public abstract class iQServicePluginBase {
		public enum Plugins {
			iQNetScan = 1,
			iQFileScan = 2,
			iQAntiVirus = 3,
			galteNex = 4,
		}

		/// <summary>
		/// Static, so a port set through SetServicePort on any instance is shared by every plugin
		/// and read back through ServicePort.
		/// </summary>
		protected static int m_iServicePort = 0;

		protected class Connection {
			public Socket socket;
			public NetworkStream stream;

			public Connection(Socket socket, NetworkStream stream) {
				this.socket = socket;
				this.stream = stream;
			}
		}

		private Queue m_qNewConnections = new Queue();
		protected ArrayList m_alCurrentConnections = new ArrayList();
		private Thread m_threadConnections = null;
		private ManualResetEvent m_stopThread = new ManualResetEvent(false);

		protected abstract void	StartPlugin();
		protected abstract void	StopPlugin();

		protected abstract bool SupportsNetworkConnections();
		protected abstract void DataReceived(Connection connection);

		public void SetServicePort(int Port) {
			m_iServicePort = Port;
		}

		public static int ServicePort
		{
			get
			{
				return m_iServicePort;
			}
		}

		public void NewConnection(Socket socket, NetworkStream stream) {
			try{
				// A plugin that refuses connections closes the socket at once; the stream is left
				// open.
				if(!SupportsNetworkConnections()){
					socket.Close();
				}else{
					lock(m_qNewConnections){
						m_qNewConnections.Enqueue(new Connection(socket, stream));
					}
				}
			}
			catch{}
		}

		public void OnStart() {
			try{
				// Server plugin is stateful, start a connection management thread
				if(SupportsNetworkConnections()) {
					m_stopThread.Reset();
					m_threadConnections = new Thread(new ThreadStart(ConnectionThreadProc));
					m_threadConnections.Name	 = "Connection Thread";
					m_threadConnections.Priority = System.Threading.ThreadPriority.Highest;
					m_threadConnections.Start();
				}

				StartPlugin();
			}
			catch(Exception e){
				// Fail!
			}
		}

		public void OnStop() {
			try{
				// Stop connection management, if running
				if(m_threadConnections != null) {
					// signal thread to exit
					m_stopThread.Set();
					// wait for thread to exit
					m_threadConnections.Join();
					// destroy thread object
					m_threadConnections = null;
				}

				StopPlugin();
			}
			catch(Exception e){
				// Failure
			}
		}

		private void ConnectionThreadProc() {
			while(true) {
				try{
					// The 1 ms wait also paces the loop; once OnStop sets the event, the loop
					// exits before touching any connection.
					if(m_stopThread.WaitOne(1, false)){
						break;
					}

					lock(m_qNewConnections) {
						while(m_qNewConnections.Count > 0){
							// move new connections to the current list
							m_alCurrentConnections.Add(m_qNewConnections.Dequeue());
						}
					}

					lock(m_alCurrentConnections){
						// check for and remove terminated connections
						int count = m_alCurrentConnections.Count;

						// Walking backwards keeps the remaining indices valid after RemoveAt.
						for(int i=count-1; i>=0; i--){
							// check for closed connections, remove from list
							try{
								Connection c = (Connection)m_alCurrentConnections[i];

								// Readable with nothing available means the peer closed: Poll true
								// with Available 0 removes the connection, while Poll true with
								// Available 5 keeps it for DataReceived.
								if(c.socket.Poll(1, SelectMode.SelectRead) && (c.socket.Available == 0)){
									// connection closed
									m_alCurrentConnections.RemoveAt(i);
									c.socket.Close();
									c.stream.Close();
								}
							}
							catch{}
						}
					}

					lock(m_alCurrentConnections){
						// check for incomming data
						foreach(Connection c in m_alCurrentConnections){
							if(c.socket.Available > 0){
								// Runs on the connection thread under the list lock; if
								// DataReceived adds or removes entries, the foreach throws, and
								// the outer catch ends this pass.
								DataReceived(c);
							}
						}
					}
				}
				catch(Exception e){
					// Failure
				}
			}
		}
	}

}
