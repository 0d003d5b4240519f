using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;

namespace solvoDor.Tests
{
	/// <summary>
	/// Runs the service (iQNetScanService.exe) as a child process from a folder of its own: a copy
	/// of the installation in out/ whose config names the test's database, a free port and its
	/// own log folder. Connect() opens a client connection to a plug-in as the GUI does.
	/// </summary>
	public class ServiceHost : IDisposable
	{
		public static readonly string Installation = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ServiceHost).Assembly.Location), "..", "..", "out"));
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "iqsvc_" + Guid.NewGuid().ToString("N").Substring(0, 8));
		public readonly int Port;
		Process m_process;

		public ServiceHost(TestDatabase Database)
		{
			Run("cp", "-r " + Installation + "/. " + Folder);
			// The service writes to its config, so each run starts from the one it ships with.
			File.Copy(Path.Combine(Installation, "..", "008_solvoDoriQNetScanService", "App.config"), ConfigFile, true);

			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			SetValue("dbParam2", Database.Name);
			SetValue("Listening Port", Port.ToString());
			SetValue("Log Path", Path.Combine(Folder, "Logs"));
		}

		public string ConfigFile { get { return Path.Combine(Folder, "iQNetScanService.exe.config"); } }

		/// <summary>
		/// Mono's local event-log store the service writes to: a folder per log, a file per entry.
		/// </summary>
		public string EventLogFolder { get { return Path.Combine(Folder, "EventLog"); } }

		public string Log { get { return File.ReadAllText(Path.Combine(Folder, "Logs", "iQNetScan Service.log")); } }

		public string GetValue(string Key)
		{
			XmlDocument xd = new XmlDocument();
			xd.Load(ConfigFile);
			XmlNode node = xd.SelectSingleNode("configuration/appSettings/add[@key='" + Key + "']");
			return node == null ? null : node.Attributes["value"].Value;
		}

		public void SetValue(string Key, string Value)
		{
			XmlDocument xd = new XmlDocument();
			xd.Load(ConfigFile);
			XmlElement node = (XmlElement)xd.SelectSingleNode("configuration/appSettings/add[@key='" + Key + "']");
			if (node == null)
			{
				node = xd.CreateElement("add");
				node.SetAttribute("key", Key);
				xd.SelectSingleNode("configuration/appSettings").AppendChild(node);
			}
			node.SetAttribute("value", Value);
			xd.Save(ConfigFile);
		}

		/// <summary>
		/// Starts the service and waits until its plug-in answers the database request and has
		/// marked the first run done, which it does last in its start.
		/// </summary>
		public void Start()
		{
			ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Folder, "iQNetScanService.exe") + "\"");
			psi.UseShellExecute = false;
			psi.EnvironmentVariables["MONO_IOMAP"] = "all";
			psi.EnvironmentVariables["COMPUTERNAME"] = Environment.MachineName.ToUpper();
			psi.EnvironmentVariables["USERDOMAIN"] = "WORKGROUP";
			psi.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + EventLogFolder;
			m_process = Process.Start(psi);

			for (Stopwatch watch = Stopwatch.StartNew(); watch.Elapsed < Patience; )
			{
				try
				{
					using (Client client = Connect())
					{
						client.Writer.Write((byte)2);
						client.Writer.Flush();
						if (client.Reader.ReadByte() == 3 && GetValue("FirstRun") == "N")
							return;
					}
				}
				catch (Exception)
				{
					if (m_process.HasExited)
						throw new Exception("The service ended at start: " + Log);
					Thread.Sleep(500);
				}
			}
			throw new TimeoutException("The service did not start");
		}

		/// <summary>
		/// Stops the service as its host does on SIGTERM; true when the process ended.
		/// </summary>
		public bool Stop()
		{
			Run("kill", "-TERM " + m_process.Id);
			return m_process.WaitForExit((int)Patience.TotalMilliseconds);
		}

		public bool HasExited { get { return m_process.HasExited; } }

		public int ProcessId { get { return m_process.Id; } }

		/// <summary>
		/// Waits until a thread of the service process is held opening a pipe (a FIFO) that nobody
		/// writes to yet, as a scan reading it is.
		/// </summary>
		public static void WaitForPipeReader(int Process)
		{
			WaitFor(() => Array.Exists(Directory.GetDirectories("/proc/" + Process + "/task"), delegate (string task)
			{
				try { return File.ReadAllText(Path.Combine(task, "wchan")) == "wait_for_partner"; }
				catch (IOException) { return false; } // a thread that has ended
			}), "a reader of the pipe");
		}

		/// <summary>
		/// Waits until the log holds Text Count times.
		/// </summary>
		public void WaitForLog(string Text, int Count)
		{
			WaitFor(() => (Log.Length - Log.Replace(Text, "").Length) / Text.Length >= Count, Text + " in the log");
		}

		/// <summary>
		/// How long a test waits for a state before it fails: no figure is stable on a shared, loaded
		/// machine, so only one that no working run comes near.
		/// </summary>
		public static readonly TimeSpan Patience = TimeSpan.FromMinutes(10);

		/// <summary>Waits until Condition holds; fails the test when it does not within Patience.</summary>
		public static void WaitFor(Func<bool> Condition, string What)
		{
			for (Stopwatch watch = Stopwatch.StartNew(); !Condition(); Thread.Sleep(200))
				if (watch.Elapsed > Patience)
					throw new TimeoutException("Waited in vain for " + What);
		}

		public Client Connect()
		{
			return Connect("iQNetScanServicePlugin:iQNetScanServicePlugin");
		}

		public Client Connect(string Plugin)
		{
			return new Client(Port, Plugin);
		}

		/// <summary>Runs a program to its end and returns its exit code.</summary>
		public static int Run(string File, string Arguments)
		{
			ProcessStartInfo psi = new ProcessStartInfo(File, Arguments);
			psi.UseShellExecute = false;
			using (Process process = Process.Start(psi))
			{
				process.WaitForExit();
				return process.ExitCode;
			}
		}

		public void Dispose()
		{
			if (m_process != null)
			{
				// one killed just before (a GUI test's pkill) may have ended unreaped: Kill finds it gone
				try
				{
					if (!m_process.HasExited)
						m_process.Kill();
				}
				catch (Win32Exception) { }
				catch (InvalidOperationException) { }
				m_process.WaitForExit();
			}
			Run("rm", "-rf " + Folder);
		}

		/// <summary>
		/// A connection to a service plug-in: the handshake the clients send, then requests.
		/// </summary>
		public class Client : IDisposable
		{
			TcpClient m_tcp;
			public BinaryReader Reader;
			public BinaryWriter Writer;

			public Client(int Port, string Plugin)
			{
				m_tcp = new TcpClient("127.0.0.1", Port);
				m_tcp.ReceiveTimeout = (int)Patience.TotalMilliseconds;
				NetworkStream stream = m_tcp.GetStream();
				Reader = new BinaryReader(stream);
				Writer = new BinaryWriter(stream);
				Writer.Write(-854818904);
				Writer.Write(Plugin);
			}

			public void Dispose()
			{
				m_tcp.Close();
			}
		}
	}
}
