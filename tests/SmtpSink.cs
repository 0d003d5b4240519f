/*
 * Answers SMTP on a free loopback port and keeps each message it receives. A background thread
 * serves one connection at a time. It replies 354 to DATA, 221 to QUIT and 250 to everything else.
 * The lines between DATA and a lone "." are stored as one message. Dispose stops the listener,
 * which makes the pending accept throw; the empty catch then ends the thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace solvoDor.Tests
{
	/// <summary>
	/// A plain SMTP server on loopback that keeps the messages it is sent.
	/// </summary>
	public class SmtpSink : IDisposable
	{
		TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
		public List<string> Messages = new List<string>();
		public int Port;

		public SmtpSink()
		{
			m_listener.Start();
			Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
			new Thread(Serve) { IsBackground = true }.Start();
		}

		void Serve()
		{
			try
			{
				while (true)
					using (TcpClient client = m_listener.AcceptTcpClient())
					{
						StreamReader reader = new StreamReader(client.GetStream());
						StreamWriter writer = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true };
						writer.WriteLine("220 sink");
						StringBuilder message = null;
						string line;
						while ((line = reader.ReadLine()) != null)
						{
							if (message != null && line != ".")
								message.AppendLine(line);
							else if (message != null)
							{
								// Messages is filled on this thread while tests read it on theirs,
								// so readers must lock it too.
								lock (Messages)
									Messages.Add(message.ToString());
								message = null;
								writer.WriteLine("250 ok");
							}
							else if (line.StartsWith("DATA"))
							{
								message = new StringBuilder();
								writer.WriteLine("354 go on");
							}
							else if (line.StartsWith("QUIT"))
							{
								writer.WriteLine("221 bye");
								break;
							}
							else
								writer.WriteLine("250 ok");
						}
					}
			}
			catch (Exception)
			{
			}
		}

		public void Dispose()
		{
			m_listener.Stop();
		}
	}
}
