using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using solvoDor.Service;

namespace solvoDor.iQNetScanService
{
	/// <summary>
	/// The iQNetScan service. It starts the service plug-ins beside it, listens on the
	/// "Listening Port" and hands each client connection to the plug-in its handshake names
	/// ("Dll:Type"). Under a service control manager it runs as a service; elsewhere (Mono) as a
	/// plain process that stops on SIGINT or SIGTERM.
	/// </summary>
	public class iQService : ServiceBase
	{
		internal static TraceSwitch m_switchLogging = new TraceSwitch("LogTrace", "Indicating the level of program logging");

		private Hashtable m_htPlugins = new Hashtable();
		private TcpListener m_listener = null;
		private Thread m_threadListener = null;

		public iQService()
		{
			this.ServiceName = Product.SERVICE_NAME;
		}

		static void Main(string[] args)
		{
			iQService service = new iQService();

			if (Environment.OSVersion.Platform != PlatformID.Unix && !Environment.UserInteractive)
			{
				ServiceBase.Run(service);
				return;
			}

			service.OnStart(args);
			WaitForStopSignal();
			service.OnStop();
		}

		private static void WaitForStopSignal()
		{
			Mono.Unix.UnixSignal.WaitAny(new Mono.Unix.UnixSignal[] {
				new Mono.Unix.UnixSignal(Mono.Unix.Native.Signum.SIGINT),
				new Mono.Unix.UnixSignal(Mono.Unix.Native.Signum.SIGTERM) });
		}

		protected override void OnStart(string[] args)
		{
			Trace.Listeners.Add(new solvoDor.obsaVik.LogTraceListener(Product.LOG_NAME));
			Trace.AutoFlush = true;
			Trace.WriteLineIf(m_switchLogging.TraceInfo, "[SVC] Starting " + Product.SERVICE_NAME);

			MigrateRegistry.Migrate();

			int iPort = Product.DEFAULT_LISTENER_PORT;
			try
			{
				iPort = int.Parse(Config.GetValue("Listening Port", Product.DEFAULT_LISTENER_PORT.ToString()));
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, "[SVC] Invalid listening port, using " + iPort + ": " + ex.Message);
			}

			LoadPlugins(iPort);

			m_listener = new TcpListener(IPAddress.Any, iPort);
			m_listener.Start();
			m_threadListener = new Thread(new ThreadStart(ListenerThreadProc));
			m_threadListener.IsBackground = true;
			m_threadListener.Start();
			Trace.WriteLineIf(m_switchLogging.TraceInfo, "[SVC] Listening on port " + iPort);
		}

		protected override void OnStop()
		{
			Trace.WriteLineIf(m_switchLogging.TraceInfo, "[SVC] Stopping " + Product.SERVICE_NAME);

			if (m_listener != null)
			{
				m_listener.Stop();
			}

			foreach (iQServicePluginBase plugin in m_htPlugins.Values)
			{
				plugin.OnStop();
			}

			Trace.WriteLineIf(m_switchLogging.TraceInfo, "[SVC] Stopped");
			Trace.Flush();
		}

		/// <summary>
		/// Every class derived from iQServicePluginBase in the assemblies beside the service is
		/// started, keyed by "AssemblyName:TypeName".
		/// </summary>
		private void LoadPlugins(int Port)
		{
			string strFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

			foreach (string strFile in Directory.GetFiles(strFolder, "*.dll"))
			{
				Type[] types;
				try
				{
					types = Assembly.LoadFrom(strFile).GetTypes();
				}
				catch (Exception)
				{
					continue;
				}

				foreach (Type type in types)
				{
					if (type.IsAbstract || !type.IsSubclassOf(typeof(iQServicePluginBase)))
					{
						continue;
					}

					try
					{
						iQServicePluginBase plugin = (iQServicePluginBase)Activator.CreateInstance(type, true);
						plugin.SetServicePort(Port);
						plugin.OnStart();
						m_htPlugins[type.Assembly.GetName().Name + ":" + type.Name] = plugin;
						Trace.WriteLineIf(m_switchLogging.TraceInfo, "[SVC] Started plug-in " + type.FullName);
					}
					catch (Exception ex)
					{
						Trace.WriteLineIf(m_switchLogging.TraceError, "[SVC] Unable to start plug-in " + type.FullName + ": " + ex);
					}
				}
			}
		}

		private void ListenerThreadProc()
		{
			while (true)
			{
				Socket socket;
				try
				{
					socket = m_listener.AcceptSocket();
				}
				catch (Exception)
				{
					return;
				}

				ThreadPool.QueueUserWorkItem(new WaitCallback(Handshake), socket);
			}
		}

		/// <summary>
		/// Reads the handshake (Int32 -854818904, then the plug-in name) and hands
		/// the socket on; anything else closes it.
		/// </summary>
		private void Handshake(object State)
		{
			Socket socket = (Socket)State;
			try
			{
				socket.ReceiveTimeout = 30000;
				NetworkStream stream = new NetworkStream(socket, true);
				BinaryReader reader = new BinaryReader(stream);

				if (reader.ReadInt32() == -854818904)
				{
					iQServicePluginBase plugin = (iQServicePluginBase)m_htPlugins[reader.ReadString()];
					if (plugin != null)
					{
						socket.ReceiveTimeout = 0;
						plugin.NewConnection(socket, stream);
						return;
					}
				}

				Trace.WriteLineIf(m_switchLogging.TraceWarning, "[SVC] Refused connection from " + socket.RemoteEndPoint);
				socket.Close();
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, "[SVC] Connection failed: " + ex.Message);
				socket.Close();
			}
		}
	}
}
