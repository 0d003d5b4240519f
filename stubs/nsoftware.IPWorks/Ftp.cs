// Stand-in for the nsoftware IP*Works! FTP client (nsoftware.IPWorks.Ftp), which no registry serves.
// It keeps the members the iQNetScan service plug-in calls and hands the work on to the framework's
// FtpWebRequest. Each command is its own request; RemotePath is the current folder, kept absolute as the
// server reports it (Logon starts it at the logon folder); setting it enters that folder on the server
// (a listing), failing like CWD when the folder is missing. Relative names are taken from RemotePath.
// A failed command throws a WebException whose message is the server's reply (e.g. "550 ...").
using System;
using System.IO;
using System.Net;

namespace nsoftware.IPWorks
{
	public class Ftp
	{
		private string m_remotePath = "";
		private bool m_loggedOn;

		/// <summary>The runtime licence is not needed here.</summary>
		public Ftp(string runtimeLicense) { }

		public bool Passive { get; set; }
		public string User { get; set; }
		public string Password { get; set; }
		public string RemoteHost { get; set; }
		public int RemotePort { get; set; } = 21;
		/// <summary>Kept only: the system picks the local address of each connection.</summary>
		public string LocalHost { get; set; }
		public string LocalFile { get; set; }
		public string RemoteFile { get; set; }

		public string RemotePath
		{
			get { return m_remotePath; }
			set { m_remotePath = m_loggedOn ? ChangeDirectory(Resolve(value)) : value; }
		}

		/// <summary>Connects and logs in; RemotePath becomes the logon folder.</summary>
		public void Logon()
		{
			m_loggedOn = false;
			using (FtpWebResponse response = Send(WebRequestMethods.Ftp.PrintWorkingDirectory, null, null))
			{
				string reply = response.StatusDescription;
				int first = reply.IndexOf('"'), last = reply.LastIndexOf('"');
				if (first < 0 || last <= first)
					throw new WebException("Unexpected PWD reply: " + reply.Trim());
				m_remotePath = reply.Substring(first + 1, last - first - 1).Replace("\"\"", "\"");
			}
			m_loggedOn = true;
		}

		public void Logoff()
		{
			m_loggedOn = false;
		}

		public void MakeDirectory(string newDir)
		{
			Send(WebRequestMethods.Ftp.MakeDirectory, Resolve(newDir), null).Close();
		}

		/// <summary>Sends LocalFile to RemoteFile, in binary form.</summary>
		public void Upload()
		{
			using (Stream local = File.OpenRead(LocalFile))
				Send(WebRequestMethods.Ftp.UploadFile, Resolve(RemoteFile), local).Close();
		}

		// Checks that the folder can be entered (listing it changes into it first) and returns it.
		private string ChangeDirectory(string path)
		{
			path = path.Length > 1 ? path.TrimEnd('/') : path;
			using (FtpWebResponse response = Send(WebRequestMethods.Ftp.ListDirectory, path.TrimEnd('/') + "/", null))
				response.GetResponseStream().CopyTo(Stream.Null);
			return path;
		}

		private string Resolve(string path)
		{
			if (!path.StartsWith("/"))
				path = m_remotePath + "/" + path;
			while (path.Contains("//"))
				path = path.Replace("//", "/");
			return path;
		}

		// Sends one command for an absolute path (null: none) and returns the server's reply.
		private FtpWebResponse Send(string method, string path, Stream upload)
		{
			string uri = "ftp://" + RemoteHost + ":" + RemotePort + "/";
			if (path != null)
				uri += "%2F" + string.Join("/", Array.ConvertAll(path.TrimStart('/').Split('/'), Uri.EscapeDataString));
			FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
			request.Method = method;
			request.Credentials = new NetworkCredential(User, Password);
			request.UsePassive = Passive;
			request.UseBinary = true;
			request.KeepAlive = false;
			try
			{
				if (upload != null)
					using (Stream remote = request.GetRequestStream())
						upload.CopyTo(remote);
				return (FtpWebResponse)request.GetResponse();
			}
			catch (WebException ex)
			{
				FtpWebResponse reply = ex.Response as FtpWebResponse;
				if (reply == null || string.IsNullOrEmpty(reply.StatusDescription))
					throw;
				throw new WebException(reply.StatusDescription.Trim(), ex, ex.Status, reply);
			}
		}
	}
}
