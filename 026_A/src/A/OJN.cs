using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using ZALRELIN.Device;

namespace A
{
	/// <summary>
	/// Реализует задачу выполнения внешнего процесса с чтением его вывода.
	/// </summary>
	public partial class OJN : YMN, SJN, XJN, IAsyncResult, IAsyncTaskEvents, NJN, IDisposable
	{
		/// <summary>
		/// Mutated by ConfigureRedirection before start; for an already running process it is that
		/// process's StartInfo.
		/// </summary>
		protected ProcessStartInfo cp;
		Process process;
		string output;
		bool hasReadLineHandlers;
		string processName;
		bool exited;
		bool redirected;
		protected PJN cx;
		Thread outputThread;
		Thread errorThread;
		StringBuilder errorBuilder;
		StringBuilder outputBuilder;
		AsyncTaskReadLineEventHandler readLine;
		int exitCode = -1;

		[DllImport("kernel32.dll", EntryPoint = "CancelIo", ExactSpelling = true)]
		static extern bool CancelIo(SafeFileHandle handle);
		[DllImport("kernel32.dll", EntryPoint = "CancelIoEx", ExactSpelling = true)]
		static extern bool CancelIoEx(SafeFileHandle handle, IntPtr overlapped);

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="OJN"/>.
		/// </summary>
		public OJN(ProcessStartInfo startInfo, SyncCompletedHandler completed, object userState)
			: this(startInfo, PJN.DL, completed, userState)
		{
		}
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="OJN"/>.
		/// </summary>
		public OJN(ProcessStartInfo startInfo, PJN mode, SyncCompletedHandler completed, object userState)
			: base(completed, userState)
		{
			cp = startInfo;
			cx = mode;
		}
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="OJN"/> для уже запущенного процесса.
		/// </summary>
		public OJN(Process process, PJN mode, SyncCompletedHandler completed, object userState)
			: base(completed, userState)
		{
			cp = process.StartInfo;
			this.process = process;
			cx = mode;
		}
		protected override void Z(bool disposing)
		{
			CancelReading();
			base.Z(disposing);
		}
		/// <summary>
		/// Reading is cancelled before the base call and the kill, so the reader threads are told
		/// to stop before the process goes away.
		/// </summary>
		public override void DL()
		{
			CancelReading();
			base.DL();
			YV(true);
		}
		/// <summary>
		/// Redirection needs UseShellExecute false, which rules out verbs; with a non-empty Verb
		/// the start info is left untouched and nothing is captured.
		/// </summary>
		bool ConfigureRedirection()
		{
			bool redirect = false;
			if (string.IsNullOrEmpty(cp.Verb))
			{
				cp.UseShellExecute = false;
				cp.RedirectStandardOutput = true;
				cp.RedirectStandardError = true;
				redirect = true;
			}
			return redirect;
		}
		/// <summary>
		/// Освобождает процесс, при необходимости завершая его.
		/// </summary>
		public void YV(bool kill)
		{
			// The kill is attempted only while exited is false; the process is disposed in every
			// case where it is non-null.
			Process current = process;
			if (current != null)
			{
				if (kill && !exited)
				{
					try
					{
						current.Kill();
					}
					catch (InvalidOperationException)
					{
					}
					catch (Exception ex)
					{
						Trace.WriteLine(FTN.I(string.Format(TAN.I(710), processName), ex.Message));
					}
				}
				current.Dispose();
			}
		}
		public bool YV(int timeout)
		{
			TB(500);
			return true;
		}
		public bool EV(int timeout)
		{
			return process.WaitForExit(timeout);
		}
		protected virtual Process PL(ProcessStartInfo startInfo)
		{
			return Process.Start(startInfo);
		}
		protected virtual void CW()
		{
		}
		/// <summary>
		/// KV and EV each run in their own try, so a failure in the first still lets the second
		/// run.
		/// </summary>
		void CancelReading()
		{
			if (redirected)
			{
				try
				{
					KV();
				}
				catch (Exception ex)
				{
					JKN.I(ex);
				}
				try
				{
					EV();
				}
				catch (Exception ex)
				{
					JKN.I(ex);
				}
			}
		}
		void StartOutputReader()
		{
			Thread thread = new Thread(new ThreadStart(ReadOutput));
			thread.IsBackground = true;
			outputThread = thread;
			thread.Start();
		}
		void StartErrorReader()
		{
			Thread thread = new Thread(new ThreadStart(ReadError));
			thread.IsBackground = true;
			errorThread = thread;
			thread.Start();
		}
		/// <summary>
		/// Each reader gets 1000 ms to finish, so this can wait about two seconds in total; a
		/// reader still running is stopped through EV or KV.
		/// </summary>
		void JoinReaders()
		{
			Thread thread = outputThread;
			if (thread != null)
			{
				outputThread = null;
				if (!thread.Join(1000))
					EV();
			}
			thread = errorThread;
			if (thread != null)
			{
				errorThread = null;
				if (!thread.Join(1000))
					KV();
			}
		}
		void ReadOutput()
		{
			try
			{
				StreamReader reader = process.StandardOutput;
				string line;
				// The loop ends when KB is false, the stream can no longer be read, or ReadLine
				// returns null at end of stream.
				while (KB && reader.BaseStream.CanRead && (line = reader.ReadLine()) != null)
				{
					// Every line, including empty ones, is buffered; OnLineRead raises the event
					// only for non-empty lines.
					outputBuilder.AppendLine(line);
					OnLineRead(line);
				}
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				JKN.I(ex);
			}
		}
		void ReadError()
		{
			try
			{
				StreamReader reader = process.StandardError;
				string line;
				while (KB && reader.BaseStream.CanRead && (line = reader.ReadLine()) != null)
				{
					errorBuilder.AppendLine(line);
					OnLineRead(line);
				}
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				JKN.I(ex);
			}
		}
		protected override bool I(object state)
		{
			if (process == null)
			{
				errorBuilder = new StringBuilder();
				outputBuilder = new StringBuilder();
				// Redirection must be set on the start info before PL starts the process, because
				// the settings are read at start.
				redirected = ConfigureRedirection();
				processName = Path.GetFileName(cp.FileName);
				process = PL(cp);
				if (redirected)
				{
					StartOutputReader();
					StartErrorReader();
				}
				CW();
			}
			switch (cx)
			{
				case PJN.DL:
					process.EnableRaisingEvents = true;
					while (!ZL && !IsCompleted)
					{
						// The 100 ms wait lets ZL and IsCompleted be rechecked between waits;
						// exited is set only here, so in PJN.Z mode it stays false.
						exited = process.WaitForExit(100);
						if (exited)
							break;
					}
					break;
				case PJN.Z:
					TB(500);
					break;
			}
			if (exited)
			{
				if (!ZL && !IsCompleted && cx == PJN.DL)
					JoinReaders();
				exitCode = be = process.ExitCode;
				// &= keeps any earlier failure; an exit code of 2, for example, gives
				// Win32Exception(2) whose message becomes WL.
				Succeeded &= exitCode == 0;
				if (!Succeeded)
				{
					bg = new Win32Exception(be);
					TW = be;
					WL = bg.Message;
				}
			}
			else if (ZL)
			{
				Succeeded = false;
				YV(true);
			}
			if (redirected)
			{
				bf = errorBuilder.ToString();
				output = outputBuilder.ToString();
			}
			CancelReading();
			// false disposes the process without killing it.
			YV(false);
			return Succeeded;
		}
		protected override void IL(SyncCompletedEventArgs args)
		{
			base.IL(args);
			if (redirected)
			{
				bf = errorBuilder.ToString();
				output = outputBuilder.ToString();
			}
		}
		void OnLineRead(string line)
		{
			if (!string.IsNullOrEmpty(line))
			{
				AsyncTaskReadLineEventArgs args = new AsyncTaskReadLineEventArgs(this, null, false, AsyncState, line);
				BL(args);
			}
		}
		protected virtual void BL(AsyncTaskReadLineEventArgs args)
		{
			AsyncTaskReadLineEventHandler handler = readLine;
			if (handler != null)
				handler(this, args);
		}
		/// <summary>
		/// Получает код завершения процесса.
		/// </summary>
		public int g_ { get { return exitCode; } }
		/// <summary>
		/// Получает стандартный вывод процесса.
		/// </summary>
		public override object QL { get { return output; } }
		/// <summary>
		/// Получает значение, указывающее, подписаны ли обработчики чтения строк вывода.
		/// </summary>
		public bool h_ { get { return hasReadLineHandlers; } }
		/// <summary>
		/// Возникает при чтении очередной строки вывода процесса.
		/// </summary>
		public event AsyncTaskReadLineEventHandler FQ
		{
			add
			{
				// hasReadLineHandlers is recomputed from the combined delegate after each add.
				readLine = (AsyncTaskReadLineEventHandler)Delegate.Combine(readLine, value);
				hasReadLineHandlers = readLine != null;
			}
			remove
			{
				readLine = (AsyncTaskReadLineEventHandler)Delegate.Remove(readLine, value);
			}
		}
	}
}
