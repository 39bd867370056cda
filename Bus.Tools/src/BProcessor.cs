/*
 * Runs one external program at a time with no window, optionally redirecting its standard streams,
 * and re-raises its output lines, error lines and exit as events of this wrapper. Start stops any
 * earlier process, builds the start info from the flag properties, and registers the instance by
 * process ID in a static table. It then either blocks until the program ends or returns and lets
 * the process Exited event finish. Both paths drop the table entry and call OnExited, which may
 * also clear the line handlers. ClearAll disposes every instance still in the table.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Bus.Tools
{
	public class BProcessor : Simple.IStatusble, IDisposable
	{
		//默认工作状态位置为0，至15位都是系统预定义位置，不可重复使用
		const int STUS_REDIRECT_OUT = 0x01;
		const int STUS_REDIRECT_ERR = 0x02;
		const int STUS_REDIRECT_IN = 0x04;
		const int STUS_ASYNC_EXEC = 0x08;
		const int STUS_AUTORESET_EVENTS = 0x10;

		/// <summary>
		/// Every running instance is kept here by process ID so that ClearAll can reach it.
		/// </summary>
		static Dictionary<int, BProcessor> s_procs = new Dictionary<int, BProcessor>();

		public bool RedirectStandardOutput
		{
			get
			{

				return Simple.Expansion.GetStatus(this, STUS_REDIRECT_OUT);
			}
			set
			{
				Simple.Expansion.SetStatus(this, STUS_REDIRECT_OUT, value);
			}
		}

		public bool RedirectStandardError
		{
			get
			{
				return Simple.Expansion.GetStatus(this, STUS_REDIRECT_ERR);
			}
			set
			{
				Simple.Expansion.SetStatus(this, STUS_REDIRECT_ERR, value);
			}
		}

		public bool RedirectStandardInput
		{
			get
			{
				return Simple.Expansion.GetStatus(this, STUS_REDIRECT_IN);
			}
			set
			{
				Simple.Expansion.SetStatus(this, STUS_REDIRECT_IN, value);
			}
		}

		public bool AsyncExecute
		{
			get
			{
				return Simple.Expansion.GetStatus(this, STUS_ASYNC_EXEC);
			}
			set
			{
				Simple.Expansion.SetStatus(this, STUS_ASYNC_EXEC, value);
			}
		}

		public bool AutoResetEvents
		{
			get
			{
				return Simple.Expansion.GetStatus(this, STUS_AUTORESET_EVENTS);
			}
			set
			{
				Simple.Expansion.SetStatus(this, STUS_AUTORESET_EVENTS, value);
			}
		}

		public bool HasExited
		{
			get
			{
				// Also true before any Start and after Stop, since both leave m_workProc null.
				return m_workProc == null || m_workProc.HasExited;
			}
		}

		public event DataReceivedEventHandler OutputReceived;
		public event DataReceivedEventHandler ErrorReceived;
		public event EventHandler Exited;

		public string ProcessFileName
		{
			get;
			set;
		}

		public object UserState
		{
			get;
			set;
		}

		Process m_workProc = null;

		/// <summary>
		/// Kept apart from the Process object so the table entry can still be removed after Stop
		/// has set m_workProc to null.
		/// </summary>
		int m_lastPID = 0;

		public BProcessor()
		{
			// Output lines are redirected unless the caller turns this off.
			RedirectStandardOutput = true;
		}
		public BProcessor(string filename)
			: this()
		{
			ProcessFileName = filename;
		}

		public void Start(string arguments)
		{
			// Kills and releases any earlier process first, so one instance drives at most one
			// process.
			Stop();

			ProcessStartInfo info = new ProcessStartInfo(ProcessFileName)
			{
				RedirectStandardInput = RedirectStandardInput,
				RedirectStandardOutput = RedirectStandardOutput,
				RedirectStandardError = RedirectStandardError,
				UseShellExecute = false,
				CreateNoWindow = true,
				Arguments = arguments
			};

			m_workProc = new Process();
			m_workProc.StartInfo = info;
			// The handlers are attached before Start, and line reading begins only after Start, as
			// Process requires.
			if (RedirectStandardOutput)
				m_workProc.OutputDataReceived += m_workProc_OutputDataReceived;
			if (RedirectStandardError)
				m_workProc.ErrorDataReceived += m_workProc_ErrorDataReceived;
			if (AsyncExecute)
			{
				// Without EnableRaisingEvents the Process never raises Exited, so in async mode
				// the table entry would never be removed.
				m_workProc.EnableRaisingEvents = true;
				m_workProc.Exited += m_workProc_Exited;
			}
			m_workProc.Start();
			if (RedirectStandardOutput)
				m_workProc.BeginOutputReadLine();
			if (RedirectStandardError)
				m_workProc.BeginErrorReadLine();

			lock (s_procs)
			{
				m_lastPID = m_workProc.Id;
				// Dictionary.Add throws if this PID is already in the table.
				s_procs.Add(m_lastPID, this);
			}

			if (!AsyncExecute)
			{
				// Blocks the calling thread until the program ends.
				m_workProc.WaitForExit();
				// No Exited handler runs in this mode, so the entry is removed here.
				lock (s_procs)
				{
					s_procs.Remove(m_lastPID);
				}
				OnExited(EventArgs.Empty);
			}

		}

		public void WaitForExit()
		{
			if (m_workProc != null && !m_workProc.HasExited)
				m_workProc.WaitForExit();
		}

		public bool WaitForExit(int milisec)
		{
			bool exited = true;
			// Returns true when there is no running process; otherwise it returns false if the
			// timeout passes first.
			if (m_workProc != null && !m_workProc.HasExited)
				exited = m_workProc.WaitForExit(milisec);

			return exited;
		}

		public void Kill()
		{
			if (m_workProc != null && !m_workProc.HasExited)
				m_workProc.Kill();
		}

		protected void OnExited(EventArgs e)
		{
			if (Exited != null)
				Exited(this, e);

			// Only the output and error handlers are cleared; Exited subscribers stay attached.
			if (AutoResetEvents)
				ResetEvent();
		}

		void m_workProc_Exited(object sender, EventArgs e)
		{
			lock (s_procs)
			{
				s_procs.Remove(m_lastPID);
			}

			OnExited(e);
		}

		void m_workProc_ErrorDataReceived(object sender, DataReceivedEventArgs e)
		{
			// If a subscriber throws, Stop ends the process instead of letting the exception
			// escape on the thread that raised the event.
			try
			{
				if (ErrorReceived != null)
					ErrorReceived(this, e);
			}
			catch
			{
				//出现异常直接释放module
				Stop();
			}
		}

		void m_workProc_OutputDataReceived(object sender, DataReceivedEventArgs e)
		{
			try
			{
				if (OutputReceived != null)
					OutputReceived(this, e);
			}
			catch
			{
				//出现异常直接释放module
				Stop();
			}
		}


		public void Write(string text)
		{
			if (m_workProc != null && !m_workProc.HasExited)
			{
				// StandardInput is only available when RedirectStandardInput was set before Start.
				m_workProc.StandardInput.Write(text);
			}
		}

		public void WriteLine(string text)
		{
			if (m_workProc != null && !m_workProc.HasExited)
			{
				m_workProc.StandardInput.WriteLine(text);
			}
		}

		public void ResetEvent()
		{
			OutputReceived = null;
			ErrorReceived = null;
		}

		public void Stop()
		{
			if (m_workProc != null)
			{
				try
				{
					if (!m_workProc.HasExited)
					{
						//之前有加switch，但是发现有的module并未响应，现在将stop都做成kill处理
                        m_workProc.Kill();
					}
					// Close releases the Process resources. Errors from Kill or Close are
					// swallowed, and m_workProc is cleared anyway, so the instance then reads as
					// exited.
					m_workProc.Close();
				}
				catch	//多人协作时，结束fbw又出现错误，现通过try捕获异常
				{
				}
				m_workProc = null;
			}
		}

		public int GetProcessID()
		{
			// -1 means there is no running process.
			if (m_workProc != null && !m_workProc.HasExited)
				return m_workProc.Id;
			else
				return -1;
		}

		int Simple.IStatusble.StatusNumber { get; set; }

		#region IDisposable Members

		public void Dispose()
		{
			Stop();
			ResetEvent();
		}

		#endregion

		public static void ClearAll()
		{
			lock (s_procs)
			{
				if (s_procs.Count > 0)
				{
					// Dispose kills each process but leaves its table entry, so the table is
					// cleared here afterwards.
					foreach (var kv in s_procs)
						kv.Value.Dispose();
					s_procs.Clear();
				}
			}
		}
	}
}
