// Stand-in for the WeOnlyDo wodSFTP.NET client (WeOnlyDo.Client.SFTP), which no registry serves.
// It keeps the members the iQNetScan service plug-in calls and hands the work on to SSH.NET's SftpClient.
// Calls block (the plug-in sets Blocking = true) and raise SSH.NET's exceptions; the events fire on the
// caller's thread as each step happens: StateChanged, Connected (with Error on failure), Progress while a
// file goes out, Done when a call ends, Disconnected. Any host key is accepted; the login uses the
// password, by password or keyboard-interactive authentication. Paths go to the server as given.
using System;
using System.IO;
using Renci.SshNet;

namespace WeOnlyDo.Client
{
	public class SFTP
	{
		/// <summary>SFTP always sends the bytes as they are.</summary>
		public enum TransferModes { Binary }
		public enum States { Disconnected, Connecting, Connected, MakingDir, Uploading, Disconnecting }

		public class ConnectedArgs : EventArgs
		{
			public Exception Error { get; internal set; }
		}
		public class DoneArgs : EventArgs { }
		public class StateChangedArgs : EventArgs
		{
			public States NewState { get; internal set; }
		}
		public class ProgressArgs : EventArgs
		{
			public long Position { get; internal set; }
			public long Length { get; internal set; }
		}

		public delegate void ConnectedDelegate(object Sender, ConnectedArgs Args);
		public delegate void DisconnectedDelegate(object Sender, ConnectedArgs Args);
		public delegate void DoneDelegate(object Sender, DoneArgs Args);
		public delegate void StateChangedDelegate(object Sender, StateChangedArgs Args);
		public delegate void ProgressDelegate(object Sender, ProgressArgs Args);

		public event ConnectedDelegate ConnectedEvent;
		public event DisconnectedDelegate DisconnectedEvent;
		public event DoneDelegate DoneEvent;
		public event StateChangedDelegate StateChangedEvent;
		public event ProgressDelegate ProgressEvent;

		private SftpClient m_client;

		/// <summary>Kept only: no licence is needed.</summary>
		public string LicenseKey { get; set; }
		public TransferModes TransferMode { get; set; }
		public bool Blocking { get; set; } = true;
		/// <summary>Milliseconds allowed for connecting and for each request.</summary>
		public int Timeout { get; set; } = 60000;
		public string Login { get; set; }
		public string Password { get; set; }
		public string Hostname { get; set; }
		public int Port { get; set; } = 22;

		public string StateText(States state)
		{
			switch (state)
			{
				case States.Connecting: return "Connecting";
				case States.Connected: return "Connected";
				case States.MakingDir: return "Making directory";
				case States.Uploading: return "Uploading file";
				case States.Disconnecting: return "Disconnecting";
				default: return "Disconnected";
			}
		}

		public void Connect()
		{
			SetState(States.Connecting);
			try
			{
				KeyboardInteractiveAuthenticationMethod keyboard = new KeyboardInteractiveAuthenticationMethod(Login);
				keyboard.AuthenticationPrompt += (s, e) => { foreach (var prompt in e.Prompts) prompt.Response = Password ?? ""; };
				ConnectionInfo info = new ConnectionInfo(Hostname, Port, Login, new PasswordAuthenticationMethod(Login, Password ?? ""), keyboard);
				info.Timeout = TimeSpan.FromMilliseconds(Timeout);
				m_client = new SftpClient(info);
				m_client.OperationTimeout = TimeSpan.FromMilliseconds(Timeout);
				m_client.Connect();
			}
			catch (Exception ex)
			{
				Drop();
				SetState(States.Disconnected);
				if (ConnectedEvent != null) ConnectedEvent(this, new ConnectedArgs { Error = ex });
				Done();
				throw;
			}
			SetState(States.Connected);
			if (ConnectedEvent != null) ConnectedEvent(this, new ConnectedArgs());
			Done();
		}

		public void MakeDir(string RemotePath)
		{
			Run(States.MakingDir, () => Client.CreateDirectory(RemotePath));
		}

		public void PutFile(string LocalPath, string RemotePath)
		{
			Run(States.Uploading, () =>
			{
				using (FileStream local = File.OpenRead(LocalPath))
				using (Stream remote = Client.Open(RemotePath, FileMode.Create, FileAccess.Write))
				{
					byte[] buffer = new byte[32768];
					long position = 0;
					int read;
					while ((read = local.Read(buffer, 0, buffer.Length)) > 0)
					{
						remote.Write(buffer, 0, read);
						position += read;
						if (ProgressEvent != null) ProgressEvent(this, new ProgressArgs { Position = position, Length = local.Length });
					}
				}
			});
		}

		public void Disconnect()
		{
			if (m_client == null)
				return;
			SetState(States.Disconnecting);
			try { m_client.Disconnect(); }
			finally
			{
				Drop();
				SetState(States.Disconnected);
				if (DisconnectedEvent != null) DisconnectedEvent(this, new ConnectedArgs());
				Done();
			}
		}

		private SftpClient Client
		{
			get
			{
				if (m_client == null || !m_client.IsConnected)
					throw new InvalidOperationException("Not connected.");
				return m_client;
			}
		}

		// Runs one request in the given state and goes back to Connected, with Done at its end.
		private void Run(States state, Action work)
		{
			SetState(state);
			try { work(); }
			finally
			{
				SetState(m_client != null && m_client.IsConnected ? States.Connected : States.Disconnected);
				Done();
			}
		}

		private void Drop()
		{
			if (m_client != null)
				m_client.Dispose();
			m_client = null;
		}

		private void SetState(States state)
		{
			if (StateChangedEvent != null) StateChangedEvent(this, new StateChangedArgs { NewState = state });
		}

		private void Done()
		{
			if (DoneEvent != null) DoneEvent(this, new DoneArgs());
		}
	}
}
