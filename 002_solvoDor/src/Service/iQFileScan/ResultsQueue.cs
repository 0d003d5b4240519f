/*
 * Buffers scan results in memory and saves them to the database in batches on one
 * below-normal-priority background thread. Producers call CreateResultEntry, which wakes the
 * thread; the thread also wakes on its own every 5 seconds. m_EmptyEvent is cleared on each
 * enqueue and set again once a flush leaves the queue empty. Other code can wait on it until
 * pending results are saved.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Collections;

namespace solvoDor.Service.iQFileScan
{
	internal class ResultsQueue
	{
		private static Queue m_queue = new Queue();
		private static bool m_bStopping = false;
		private static ManualResetEvent m_event = new ManualResetEvent(false);
		internal static ManualResetEvent m_EmptyEvent = new ManualResetEvent(true);
		private static Thread m_threadResults = null;
		private static DateTime m_dtLastFlush = DateTime.MinValue;


		internal static void StartProcessing()
		{
			if(m_threadResults == null)
			{
				m_threadResults = new Thread(new ThreadStart(ThreadProc));
				m_threadResults.Name = "iQFileScan Results Queue";
				m_threadResults.Priority = ThreadPriority.BelowNormal;
				m_threadResults.Start();
			}
		}
		/// <summary>
		/// Flushes on the calling thread first, then sets the stop flag and wakes the worker. This
		/// lets Join return without waiting out the 5-second timeout.
		/// </summary>
		internal static void StopProcessing()
		{
			FlushResults();//One more time, just to be sure we're empty
			m_bStopping = true;
			m_event.Set();
			if (m_threadResults != null)
				m_threadResults.Join();
		}

		internal static void CreateResultEntry(Scan.ScanResult result)
		{
			lock(m_queue)
			{
				Trace.WriteLineIf(iQFileScanServer.m_switchLogging.TraceVerbose, "[iQFileScan] Result queued");
				m_queue.Enqueue(result);
				m_event.Set();
				m_EmptyEvent.Reset();
				
			}
		}

		private static void ThreadProc()
		{
			while(true)
			{
				m_event.WaitOne(5000, false);
				m_event.Reset();

				if (m_bStopping)
					return;

				FlushResults();
				m_dtLastFlush = DateTime.Now;

			}
		}

		/// <summary>
		/// Drains the shared queue into a local batch under the lock, then saves the batch outside
		/// the lock. Producers are therefore not blocked during the database write.
		/// </summary>
		private static void FlushResults()
		{
			try
			{
				Queue Working = null;
				lock(m_queue)
				{
					if(m_queue.Count > 0)
					{
						Working = new Queue(m_queue.Count);
						while(m_queue.Count > 0)
							Working.Enqueue(m_queue.Dequeue());
					}
				}
				if(Working != null && Working.Count > 0)
				{
					iQFileScanDatabase tcpdb = null;
					tcpdb = iQFileScanServer.m_db;
					tcpdb.SaveResults(Working);
				}
				lock(m_queue)
				{
					if(m_queue.Count == 0)
						m_EmptyEvent.Set();
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(iQFileScanServer.m_switchLogging.TraceError, "Unexpected error in iQFileScan Result Queue\n" + ex.Message);
			}
		}
	}
}
