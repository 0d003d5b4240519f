using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;

namespace solvoDor.Common.Tools
{
	/// <summary>
	/// A pool of worker threads that grows from the initial count up to the maximum while jobs
	/// wait, and shrinks to the minimum when workers stay idle. With a job timeout, a job that
	/// runs longer is aborted (the job sees a ThreadAbortException) and its worker goes on.
	/// </summary>
	public class VariableThreadPool
	{
		private static TraceSwitch m_switchLogging = new TraceSwitch("LogTrace", "Indicating the level of program logging");

		private int m_iMaxThreads;
		private int m_iMinThreads;
		private int m_iIdleTimeout;
		private int m_iJobTimeout;
		private Queue m_queueJobs = new Queue();
		private ArrayList m_alWorkers = new ArrayList();
		private Hashtable m_htJobStarted = new Hashtable();
		private int m_iIdle = 0;
		private bool m_bKilled = false;
		private Thread m_threadMonitor = null;
		private string m_strName;

		public VariableThreadPool(int MaxThreads, int MinThreads, int InitialThreads, int IdleTimeoutSeconds)
			: this(MaxThreads, MinThreads, InitialThreads, IdleTimeoutSeconds, 0)
		{
		}

		public VariableThreadPool(int MaxThreads, int MinThreads, int InitialThreads, int IdleTimeoutSeconds, int JobTimeoutSeconds)
			: this(MaxThreads, MinThreads, InitialThreads, IdleTimeoutSeconds, JobTimeoutSeconds, "VariableThreadPool worker")
		{
		}

		/// <summary>
		/// Name names the worker threads.
		/// </summary>
		public VariableThreadPool(int MaxThreads, int MinThreads, int InitialThreads, int IdleTimeoutSeconds, int JobTimeoutSeconds, string Name)
		{
			m_strName = Name;
			m_iMaxThreads = Math.Max(1, MaxThreads);
			m_iMinThreads = Math.Max(0, MinThreads);
			m_iIdleTimeout = IdleTimeoutSeconds;
			m_iJobTimeout = JobTimeoutSeconds;

			lock (m_queueJobs)
			{
				for (int i = 0; i < Math.Min(InitialThreads, m_iMaxThreads); i++)
				{
					StartWorker();
				}
			}

			if (m_iJobTimeout > 0)
			{
				m_threadMonitor = new Thread(new ThreadStart(Monitor));
				m_threadMonitor.IsBackground = true;
				m_threadMonitor.Start();
			}
		}

		public void AddJob(WaitCallback Job, object State)
		{
			lock (m_queueJobs)
			{
				if (m_bKilled)
				{
					return;
				}

				m_queueJobs.Enqueue(new object[] { Job, State });

				if (m_iIdle == 0 && m_alWorkers.Count < m_iMaxThreads)
				{
					StartWorker();
				}

				System.Threading.Monitor.PulseAll(m_queueJobs);
			}
		}

		/// <summary>
		/// The jobs waiting or running.
		/// </summary>
		public int JobCount
		{
			get
			{
				lock (m_queueJobs)
				{
					return m_queueJobs.Count + m_htJobStarted.Count;
				}
			}
		}

		/// <summary>
		/// Drops the jobs that have not started; running jobs go on.
		/// </summary>
		public void ClearPendingJobs()
		{
			lock (m_queueJobs)
			{
				m_queueJobs.Clear();
				System.Threading.Monitor.PulseAll(m_queueJobs);
			}
		}

		/// <summary>
		/// Blocks until no job is waiting or running.
		/// </summary>
		public void WaitForThreads()
		{
			lock (m_queueJobs)
			{
				while (!m_bKilled && (m_queueJobs.Count > 0 || m_htJobStarted.Count > 0))
				{
					System.Threading.Monitor.Wait(m_queueJobs, 1000);
				}
			}
		}

		/// <summary>
		/// Drops the waiting jobs and aborts every worker.
		/// </summary>
		public void Kill()
		{
			ArrayList alWorkers;

			lock (m_queueJobs)
			{
				m_bKilled = true;
				m_queueJobs.Clear();
				alWorkers = new ArrayList(m_alWorkers);
				System.Threading.Monitor.PulseAll(m_queueJobs);
			}

			foreach (Thread worker in alWorkers)
			{
				try
				{
					worker.Abort();
				}
				catch {}
			}
		}

		private void StartWorker()
		{
			Thread worker = new Thread(new ThreadStart(Work));
			worker.IsBackground = true;
			worker.Name = m_strName;
			m_alWorkers.Add(worker);
			worker.Start();
		}

		private void Work()
		{
			while (true)
			{
				object[] job = null;

				lock (m_queueJobs)
				{
					DateTime dtIdleSince = DateTime.Now;
					m_iIdle++;

					while (!m_bKilled && m_queueJobs.Count == 0)
					{
						if (m_iIdleTimeout > 0 && m_alWorkers.Count > m_iMinThreads && DateTime.Now.Subtract(dtIdleSince).TotalSeconds >= m_iIdleTimeout)
						{
							break;
						}
						System.Threading.Monitor.Wait(m_queueJobs, 1000);
					}

					m_iIdle--;

					if (m_bKilled || m_queueJobs.Count == 0)
					{
						m_alWorkers.Remove(Thread.CurrentThread);
						return;
					}

					job = (object[])m_queueJobs.Dequeue();
					m_htJobStarted[Thread.CurrentThread] = DateTime.Now;
				}

				try
				{
					((WaitCallback)job[0])(job[1]);
				}
				catch (ThreadAbortException)
				{
					lock (m_queueJobs)
					{
						if (m_bKilled)
						{
							m_htJobStarted.Remove(Thread.CurrentThread);
							m_alWorkers.Remove(Thread.CurrentThread);
							System.Threading.Monitor.PulseAll(m_queueJobs);
							return;
						}
					}
					Thread.ResetAbort();
				}
				catch (Exception ex)
				{
					Trace.WriteLineIf(m_switchLogging.TraceError, ex);
				}

				lock (m_queueJobs)
				{
					m_htJobStarted.Remove(Thread.CurrentThread);
					System.Threading.Monitor.PulseAll(m_queueJobs);
				}
			}
		}

		/// <summary>
		/// Aborts the jobs that have run longer than the job timeout.
		/// </summary>
		private void Monitor()
		{
			while (!m_bKilled)
			{
				Thread.Sleep(1000);

				lock (m_queueJobs)
				{
					foreach (Thread worker in new ArrayList(m_htJobStarted.Keys))
					{
						if (DateTime.Now.Subtract((DateTime)m_htJobStarted[worker]).TotalSeconds > m_iJobTimeout)
						{
							Trace.WriteLineIf(m_switchLogging.TraceWarning, "Job timeout reached, aborting the job");
							m_htJobStarted.Remove(worker);
							worker.Abort();
						}
					}
				}
			}
		}
	}
}
