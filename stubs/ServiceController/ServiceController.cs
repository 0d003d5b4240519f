// Stand-in for System.ServiceProcess.ServiceController (the client of the Windows service control
// manager, a host program). It controls the service of this installation as a plain process: Start
// runs iQNetScanService.exe from the installation folder as the README's start command does, Stop
// sends it SIGTERM as its host stops on, and Status reports it running (its process alive and its
// listening port open), start pending, stop pending or stopped. Only the local machine is served.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Xml;

namespace System.ServiceProcess
{
	public enum ServiceControllerStatus { Stopped = 1, StartPending, StopPending, Running, ContinuePending, PausePending, Paused }

	public class ServiceController : IDisposable
	{
		/// <summary>
		/// The installation whose service is controlled: the folder of the program.
		/// </summary>
		public static readonly string InstallationFolder = AppDomain.CurrentDomain.BaseDirectory;

		string m_machineName = ".";
		bool m_bStopping;

		public ServiceController() { }
		public ServiceController(string name) { ServiceName = name; }
		public ServiceController(string name, string machineName) { ServiceName = name; MachineName = machineName; }

		public string ServiceName { get; set; }
		public string DisplayName { get; set; }
		public string MachineName
		{
			get { return m_machineName; }
			set { m_machineName = value; }
		}

		string Program { get { return Path.GetFullPath(Path.Combine(InstallationFolder, "iQNetScanService.exe")); } }

		void CheckMachine()
		{
			string name = m_machineName.ToLower();
			if (name != "." && name != "localhost" && name != Environment.MachineName.ToLower() && !name.StartsWith("127."))
				throw new InvalidOperationException("Cannot open " + ServiceName + " service on computer '" + m_machineName + "'.");
		}

		/// <summary>
		/// The id of the process that runs this installation's service, or 0.
		/// </summary>
		int FindProcess()
		{
			foreach (string dir in Directory.GetDirectories("/proc"))
			{
				int pid;
				if (!int.TryParse(Path.GetFileName(dir), out pid))
					continue;
				try
				{
					string cwd = Mono.Unix.UnixPath.ReadLink(dir + "/cwd");
					foreach (string arg in File.ReadAllText(dir + "/cmdline").Split('\0'))
						if (arg.EndsWith("iQNetScanService.exe") && Path.GetFullPath(Path.Combine(cwd, arg)) == Program)
							return pid;
				}
				catch (Exception) { }
			}
			return 0;
		}

		int Port()
		{
			XmlDocument xd = new XmlDocument();
			xd.Load(Program + ".config");
			XmlElement node = (XmlElement)xd.SelectSingleNode("configuration/appSettings/add[@key='Listening Port']");
			return node == null ? 21211 : int.Parse(node.GetAttribute("value"));
		}

		public ServiceControllerStatus Status
		{
			get
			{
				CheckMachine();
				if (FindProcess() == 0)
				{
					m_bStopping = false;
					return ServiceControllerStatus.Stopped;
				}
				if (m_bStopping)
					return ServiceControllerStatus.StopPending;
				try
				{
					using (TcpClient client = new TcpClient("127.0.0.1", Port()))
						return ServiceControllerStatus.Running;
				}
				catch (SocketException)
				{
					return ServiceControllerStatus.StartPending;
				}
			}
		}

		public void Start() { Start(new string[0]); }

		public void Start(string[] args)
		{
			if (Status != ServiceControllerStatus.Stopped)
				throw new InvalidOperationException("An instance of the service is already running.");
			ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Program + "\"");
			psi.UseShellExecute = false;
			psi.WorkingDirectory = InstallationFolder;
			psi.EnvironmentVariables["COMPUTERNAME"] = Environment.MachineName.ToUpper();
			psi.EnvironmentVariables["USERDOMAIN"] = "WORKGROUP";
			psi.EnvironmentVariables["MONO_IOMAP"] = "all";
			psi.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(InstallationFolder, "EventLog");
			Process.Start(psi);
		}

		public void Stop()
		{
			int pid = FindProcess();
			if (pid == 0)
				throw new InvalidOperationException("The " + ServiceName + " service is not running.");
			m_bStopping = true;
			Process.Start("kill", "-TERM " + pid).WaitForExit();
		}

		public void WaitForStatus(ServiceControllerStatus status)
		{
			while (Status != status)
				Thread.Sleep(250);
		}

		public void Close() { }
		public void Dispose() { }

		public void Pause() { throw new InvalidOperationException("The " + ServiceName + " service cannot be paused."); }
		public void Continue() { throw new InvalidOperationException("The " + ServiceName + " service cannot be continued."); }
		public void ExecuteCommand(int command) { throw new InvalidOperationException("The " + ServiceName + " service does not take custom commands."); }
	}
}
