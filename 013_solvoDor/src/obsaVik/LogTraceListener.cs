/*
 * Queues every Write and WriteLine call as a timestamped entry and lets a background thread append
 * the entries to a log file. The first write starts that thread. It wakes when a new entry
 * arrives, or after two seconds, and calls Flush. Flush empties the shared queue under its lock
 * and writes each entry, adding the date and indentation only at the start of a line. Once the
 * file passes 5 MB, Flush trims it to its last 5000 lines. A manual reset event keeps flushes from
 * overlapping, and Close tells the thread to stop and waits for it to finish.
 */
using System;
using System.IO;
using System.Web;
using System.Diagnostics;
using System.Threading;

namespace solvoDor.obsaVik
{
    /// <summary>
    /// Trace listener that writes queued trace output to a log file
    /// </summary>
    public class LogTraceListener : TraceListener
    {
        /// <summary>
        /// Full path of the log file, fixed once the constructor has run.
        /// </summary>
        String m_strFile;
        public LogTraceListener(String Name)
            : this(Name, false)
        {
        }

        #region Log Code
        /// <summary>
        /// When null, lines are written with no timestamp prefix.
        /// </summary>
        String m_strDateFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// True when the last entry written ended without a newline, so the next entry continues
        /// that line with no prefix; it carries over between flushes.
        /// </summary>
        bool m_bInLine = false;

        /// <summary>
        /// Captures the time and indentation when Write is called, because the listener's indent
        /// settings may change before the thread writes the entry.
        /// </summary>
        private struct LogEntry
        {
            public DateTime Time;
            public String Message;
            public bool NewLine;
            public int IndentLevel;
            public int IndentSize;

            public LogEntry(DateTime Time, String Message, bool NewLine, int IndentLevel, int IndentSize)
            {
                this.Time = Time;
                this.Message = Message;
                this.NewLine = NewLine;
                this.IndentLevel = IndentLevel;
                this.IndentSize = IndentSize;
            }
        }
        /// <summary>
        /// Shared by the calling threads and the logging thread; every access locks on this object.
        /// </summary>
        System.Collections.Queue m_queueEntries = new System.Collections.Queue();
        Thread m_thread = null;
        ManualResetEvent m_eventQueue = new ManualResetEvent(false);
        /// <summary>
        /// Starts signaled so the first Flush can go ahead; it stays reset while a flush is
        /// running.
        /// </summary>
        ManualResetEvent m_eventLastFlush = new ManualResetEvent(true);
        /// <summary>
        /// Checked only after each pass of the thread loop, so one last Flush runs before the
        /// thread exits.
        /// </summary>
        bool m_bClosing = false;

        public LogTraceListener(String Name, bool DeleteOld)
        {
            if (Name == null)
                Name = "Application.log";
            // A name containing a backslash is used as the full path as it is; otherwise ".log" is
            // added when the name has no dot, so "Scanner" becomes "Scanner.log" in the log
            // directory.
            if (Name.IndexOf("\\") > -1)
                m_strFile = Name;
            else
            {
                if (Name.IndexOf(".") == -1)
                    Name += ".log";
                String defaultDir = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "solvoDor\\iQNetScan\\Logs");
                String dir = defaultDir;
                try
                {
                    // Straight quotes and their HTML-encoded form are removed, so a value of
                    // "C:\Logs" in quotes becomes C:\Logs; the resulting directory is then written
                    // back to the config.
                    String strConfigString = Config.GetValue("Log Path", dir);
                    String strQuoteString = "\"";
                    if (strConfigString.IndexOf(strQuoteString) > -1)
                    {
                        strConfigString = strConfigString.Replace(strQuoteString, "");
                    }
                    strQuoteString = HttpUtility.HtmlEncode("\"");
                    if (strConfigString.IndexOf(strQuoteString) > -1)
                    {
                        strConfigString = strConfigString.Replace(strQuoteString, "");
                    }
                    if (strConfigString != "" && strConfigString != null)
                    {
                        dir = strConfigString;
                    }
                    Config.SetValue("Log Path", dir);
                    if (!System.IO.Directory.Exists(dir))
                        System.IO.Directory.CreateDirectory(dir);
                    m_strFile = String.Format("{0}\\{1}", dir, Name);
                }
                catch (Exception ex)
                {
                    // Any failure while reading the config or creating the configured directory
                    // falls back to the default folder.
                    dir = defaultDir;
                    if (!System.IO.Directory.Exists(dir))
                        System.IO.Directory.CreateDirectory(dir);
                    m_strFile = String.Format("{0}\\{1}", dir, Name);
                    Trace.WriteLine(String.Format("An unknown error occured when creating the log file ({0}). Log file defaulted to {1}", ex.Message, m_strFile));
                }
            }
            if (DeleteOld)
            {
                try
                {
                    File.Delete(m_strFile);
                }
                catch { }
            }
            // Opening in append mode and closing at once creates the file if it is missing, so
            // path errors show up here rather than on the background thread.
            StreamWriter sw = new StreamWriter(m_strFile, true);
            sw.Close();
        }

        public String DateFormat
        {
            get
            {
                return m_strDateFormat;
            }
            set
            {
                m_strDateFormat = value;
            }
        }

        public override void Close()
        {
            // Does nothing if no write ever started the thread.
            if (m_thread != null)
            {
                m_bClosing = true;
                m_eventQueue.Set();
                m_thread.Join();
                m_thread = null;
            }
        }

        public override void Flush()
        {
            // Callers that flush at the same moment wait in turn on the lock; the one inside waits
            // for the event and then resets it to claim the flush.
            lock (m_eventLastFlush)
            {
                m_eventLastFlush.WaitOne();
                m_eventLastFlush.Reset();
            }

            // Entries are moved out so the lock is released before any file I/O, and Write is not
            // held up.
            System.Collections.Queue local = null; // Local queue for multithreaded log
            lock (m_queueEntries)
                if (m_queueEntries.Count > 0)
                {
                    local = new System.Collections.Queue(m_queueEntries.Count);
                    while (m_queueEntries.Count > 0)
                        local.Enqueue(m_queueEntries.Dequeue());
                }
            try
            {
            if (local != null)
            {
                StreamWriter sw = new StreamWriter(m_strFile, true);
                while (local.Count > 0)
                {
                    // An entry that fails to write is skipped, and the rest are still written.
                    try
                    {
                        LogEntry e = (LogEntry)local.Dequeue();
                        if (!m_bInLine)
                        {
                            if (m_strDateFormat != null)
                            {
                                sw.Write(e.Time.ToString(m_strDateFormat));
                                sw.Write('\t');
                            }
                            // For example, indent level 2 with size 4 gives 8 spaces.
                            for (int i = e.IndentLevel * e.IndentSize; i > 0; i--)
                                sw.Write(' ');
                        }
                        sw.Write(e.Message);
                        m_bInLine = true;
                        if (e.NewLine)
                        {
                            sw.WriteLine("");
                            m_bInLine = false;
                        }
                    }
                    catch { }
                }
                sw.Flush();
                sw.Close();
                FileInfo fi = new FileInfo(m_strFile);
                //Only keep the last 5000 lines when the log file is 5MB+
                if (fi.Length > (5 * 1024 * 1024))
                {
                    StreamReader sr = new StreamReader(m_strFile);
                    long lineCount = 0;
                    while (sr.ReadLine() != null)
                        lineCount++;
                    sr.Close();

                    // Moving the file aside lets the original path be rewritten from empty.
                    File.Move(m_strFile, m_strFile + "~");

                    sr = new StreamReader(m_strFile + "~");
                    sw = new StreamWriter(m_strFile, false);
                    string strLine;
                    while ((strLine = sr.ReadLine()) != null)
                    {
                        if (--lineCount < 5000)
                            sw.WriteLine(strLine);
                    }
                    sr.Close();
                    sw.Close();

                    File.Delete(m_strFile + "~");
                }
            }
            }
            finally
            {
                // Set even after an exception; otherwise every later Flush would block forever.
                m_eventLastFlush.Set();
            }
        }

        public override void Write(String message)
        {
            Write(message, false);
        }

        public override void WriteLine(String message)
        {
            Write(message, true);
        }

        private void Write(String Message, bool NewLine)
        {
            // The thread is started lazily and marked as background, so it does not keep the
            // process alive.
            if (m_thread == null)
            {
                m_thread = new Thread(new ThreadStart(ThreadProc));
                m_thread.Name = "Logging";
                m_thread.IsBackground = true;
                m_thread.Start();
            }

            lock (m_queueEntries)
            {
                m_queueEntries.Enqueue(new LogEntry(DateTime.Now, Message, NewLine, IndentLevel, IndentSize));
                m_eventQueue.Set();
            }
        }

        private void ThreadProc()
        {
            do
            {
                // Wakes as soon as an entry is queued, or after 2000 ms; exceptions from Flush are
                // swallowed so the loop keeps running.
                m_eventQueue.WaitOne(2000, false);
                m_eventQueue.Reset();

                try
                {
                    Flush();
                }
                catch { }
            } while (!m_bClosing);
        }
        #endregion
    }
}
