// Stand-in for AxSHDocVw.AxWebBrowser (Internet Explorer's WebBrowser control hosted through ActiveX).
// A plain control: it shows the address it was navigated to and, for a local file, the file's text.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public class AxWebBrowser : UserControl
	{
		readonly TextBox m_address = new TextBox();
		readonly TextBox m_document = new TextBox();

		public AxWebBrowser()
		{
			m_address.Dock = DockStyle.Top;
			m_address.ReadOnly = true;
			m_document.Dock = DockStyle.Fill;
			m_document.ReadOnly = true;
			m_document.Multiline = true;
			m_document.WordWrap = false;
			m_document.ScrollBars = ScrollBars.Both;
			m_document.BackColor = Color.White;
			Controls.Add(m_document);
			Controls.Add(m_address);
		}

		// Flags, target frame, post data and headers do not change what is shown.
		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			m_address.Text = URL;
			m_document.Text = "";
			if (string.IsNullOrEmpty(URL) || URL.Equals("about:blank", StringComparison.OrdinalIgnoreCase)) return;
			string path = LocalPath(URL);
			if (path == null) { m_document.Text = "(Not a local file: only its address is shown.)"; return; }
			if (File.Exists(path))
				m_document.Text = File.ReadAllText(path).Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
		}

		// The file a URL names (a file: URL or a plain path, with '\' read as '/' where needed); null for other schemes.
		static string LocalPath(string url)
		{
			if (File.Exists(url)) return url;
			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri) && !uri.IsFile && uri.Scheme.Length > 1) return null;
			string path = uri != null && uri.IsFile ? uri.LocalPath : url;
			return File.Exists(path) || Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', '/');
		}
	}

	public class DWebBrowserEvents2_NavigateErrorEvent
	{
		public object statusCode;

		public DWebBrowserEvents2_NavigateErrorEvent(object statusCode)
		{
			this.statusCode = statusCode;
		}
	}
}
