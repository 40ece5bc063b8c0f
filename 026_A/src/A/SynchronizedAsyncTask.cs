using System;
using System.Collections.Generic;
using System.Diagnostics;
using ZALRELIN.Device;

namespace A
{
	/// <summary>
	/// Предоставляет данные события, связанного с асинхронной задачей.
	/// </summary>
	public class LAN : WAN
	{
		FJN task;
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="LAN"/>.
		/// </summary>
		public LAN(FJN task)
		{
			this.task = task;
		}
		/// <summary>
		/// Получает асинхронную задачу, генерирующую событие.
		/// </summary>
		public FJN I { get { return task; } }
	}
	/// <summary>
	/// Синхронизирует асинхронное выполнение добавляемых задач.
	/// </summary>
	public class QAN : YMN, IJN
	{
		/// <summary>
		/// Tasks are run one at a time in the order they were added. Running the group empties the
		/// queue.
		/// </summary>
		readonly Queue<XJN> tasks;
		int totalCount;
		int completedCount;
		readonly IAsyncTaskCompletedEventHandler taskCompleted;
		readonly SyncItemCompletedHandler itemCompleted;
		readonly SyncCompletedHandler summaryCompleted;
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="QAN"/>.
		/// </summary>
		/// <param name="completed">Делегат обработки завершения выполнения задачи.
		/// Может иметь значение null (Nothing в Visual Basic).</param>
		/// <param name="userState">Объект, содержащий информацию о состоянии задачи.
		/// Может иметь значение null (Nothing в Visual Basic).</param>
		public QAN(SyncCompletedHandler completed, object userState) : base(completed, userState)
		{
			tasks = new Queue<XJN>();
		}
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="QAN"/>.
		/// </summary>
		/// <param name="completed">Делегат обработки завершения выполнения задачи.</param>
		/// <param name="taskCompleted">Делегат обработки завершения отдельно выполняемой задачи.
		/// Может иметь значение null (Nothing в Visual Basic).</param>
		/// <param name="userState">Объект, содержащий информацию о состоянии асинхронной задачи.
		/// Может иметь значение null (Nothing в Visual Basic).</param>
		public QAN(SyncCompletedHandler completed, IAsyncTaskCompletedEventHandler taskCompleted, object userState)
			: base(completed, userState)
		{
			this.taskCompleted = taskCompleted;
			tasks = new Queue<XJN>();
		}
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="QAN"/>.
		/// </summary>
		/// <param name="summaryCompleted">Делегат обработки завершения всех задач.</param>
		/// <param name="completed">Делегат обработки завершения выполнения задачи.</param>
		/// <param name="itemCompleted">Делегат обработки завершения отдельной задачи. Может иметь значение null (Nothing в Visual Basic).</param>
		/// <param name="userState">Объект, содержащий информацию о состоянии всей задачи.
		/// Может иметь значение null (Nothing в Visual Basic).</param>
		public QAN(SyncCompletedHandler summaryCompleted, SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted, object userState)
			: base(completed, userState)
		{
			this.summaryCompleted = summaryCompleted;
			this.itemCompleted = itemCompleted;
			tasks = new Queue<XJN>();
		}
		/// <summary>
		/// Добавляет для обработки указанныю асинхронную задачу.
		/// </summary>
		public void YV(XJN task)
		{
			// Null tasks are dropped silently, so the queue never holds null.
			if (task != null)
				tasks.Enqueue(task);
		}
		protected override bool I(object state)
		{
			// The total is taken once at the start and feeds the progress math below.
			totalCount = tasks.Count;
			completedCount = 0;
			while (tasks.Count > 0)
			{
				try
				{
					XJN task = tasks.Dequeue();
					task.AsyncProgressChanged += OnTaskProgressChanged;
					YMN asyncTask = task as YMN;
					if (asyncTask != null)
					{
						asyncTask.AsyncCompleted += ZV;
						// Once an earlier task has failed, each later task is passed to OB with
						// HAN.I instead of being run with this task's state.
						if (!Succeeded)
							asyncTask.YV(Succeeded, ZL, TW, WL, Error);
						else
							asyncTask.OB(HAN.I);
						// The first failing task marks the whole group as failed and copies its
						// error, code and text to the group.
						if (!asyncTask.Succeeded)
						{
							Succeeded = false;
							bg = asyncTask.Error;
							be = asyncTask.TW;
							WL = asyncTask.WL;
						}
					}
					else if (!BB(task))
						Succeeded = false;
				}
				catch (Exception ex) { Succeeded = false; Trace.WriteLine(FTN.I(TAN.I(757), ex.ToString())); }
				// Also counted when the task threw, so progress keeps moving past a failed task.
				completedCount++;
				if (completedCount > totalCount)
					totalCount = completedCount;
			}
			return Succeeded;
		}
		void OnTaskProgressChanged(object sender, SAN e)
		{
			// Example: with 2 of 4 tasks done and the current task at 50, (200 + 50) / 4 = 62
			// percent overall. A report above 100 is capped first.
			int percent = Math.Min(100, e.WL);
			// Only called while the queue is running, so totalCount is at least one and the
			// division is safe.
			int total = (completedCount * 100 + percent) / totalCount;
			IW(total);
		}
		protected virtual void ZV(object sender, XAN e)
		{
			IAsyncTaskCompletedEventHandler handler = taskCompleted;
			if (handler != null)
				handler(sender, e);
		}
		protected virtual void ZV(object sender, SyncItemCompletedEventArgs e)
		{
			SyncItemCompletedHandler handler = itemCompleted;
			if (handler != null)
				handler(sender, e);
		}
		protected override void IL(SyncCompletedEventArgs args)
		{
			// The summary handler runs before the base completion handling.
			SyncCompletedHandler handler = summaryCompleted;
			if (handler != null)
				handler(this, args);
			base.IL(args);
		}
		/// <summary>
		/// Получает коллекцию ожидающих выполнения всех задач.
		/// </summary>
		public ICollection<XJN> RV { get { return tasks.ToArray(); } }
	}
	/// <summary>
	/// Реализует контейнер выполнения множества задач.
	/// </summary>
	/// <remarks>Предоставляет возможность выполнения множества задач с разными условиями выполнения.</remarks>
	public class VAN : YMN, IJN
	{
		List<XJN> tasks;
		VAN.BAN desirableMode;
		XJN desirableTask;
		XJN completedTask;
		object result;
		/// <summary>
		/// Инициализирует новый экземпляр класса первой желательной задачи с указанными параметрами.
		/// </summary>
		/// <param name="tasks">Массив добавляемых задач.</param>
		/// <param name="desirableMode">Порядок соответствия результата действию.</param>
		/// <param name="desirableTask">Задача, в результатах которой ожидается соответствие.</param>
		/// <param name="completed">Делегат обработки завершения выполнения задачи.</param>
		/// <param name="userState">Объект, содержащий информацию о состоянии задачи.
		/// Может иметь значение null (Nothing в Visual Basic).</param>
		public VAN(XJN[] tasks, VAN.BAN desirableMode, XJN desirableTask, SyncCompletedHandler completed, object userState)
			: base(completed, userState)
		{
			if (tasks != null)
				this.tasks = new List<XJN>(tasks);
			else
				this.tasks = new List<XJN>();
			this.desirableMode = desirableMode;
			this.desirableTask = desirableTask;
		}
		protected override void Z(bool disposing)
		{
			foreach (XJN task in tasks)
				task.DL();
			// After dispose the list is gone, and later calls to YV or VB throw.
			tasks = null;
			base.Z(disposing);
		}
		/// <summary>
		/// Добавляет задачу в коллекцию выполнения.
		/// </summary>
		public void YV(XJN task)
		{
			tasks.Add(task);
		}
		protected override bool I(object state)
		{
			return VB();
		}
		public override bool VB(int timeout)
		{
			if (VAN.BAN.I == desirableMode)
			{
				bool completed = YV(tasks.ToArray(), timeout);
				if (completed)
				{
					foreach (XJN task in tasks)
						if (!task.EB)
							Succeeded = false;
					FV();
				}
			}
			else
			{
				// In the other modes this waits for the first task to finish, or for the timeout.
				XJN task = hc(tasks.ToArray(), timeout);
				if (task != null)
				{
					completedTask = task;
					bool success = task.EB;
					if (desirableTask != null)
					{
						// Mode Z needs the first finished task to be the chosen task. Mode DL
						// needs it to be any other task.
						if (desirableMode == BAN.Z)
							success &= (task == desirableTask);
						else
							success &= (task != desirableTask);
						if (task != null)
						{
							// The failure or result of the task that finished first becomes the
							// result of the group.
							XAN args = task.HB(-1);
							if (!success)
							{
								if (args != null)
								{
									bf = args.ErrorText;
									be = args.ErrorCode;
									bg = args.Error;
								}
							}
							else if (!args.Cancelled)
							{
								result = args.Result;
							}
						}
					}
					KV(success);
				}
				else if (-1 == timeout)
					KV(false);
			}
			return EB;
		}
		/// <summary>
		/// Получает результат задачи.
		/// </summary>
		public override object QL
		{
			get
			{
				// After a task has finished, the group result is the stored result, even when it
				// is null.
				if (completedTask != null)
					return result;
				return base.QL;
			}
		}
		/// <summary>
		/// Получает внутреннюю коллекцию задач. Это свойство только для чтения.
		/// </summary>
		public IList<XJN> RV { get { return tasks; } }
		ICollection<XJN> IJN.RV { get { return tasks; } }
		/// <summary>
		/// Задает порядок соответствия результата действию.
		/// </summary>
		public enum BAN
		{
			I = 0,
			Z = 1,
			DL = 2,
		}
	}
	/// <summary>
	/// Обеспечивает реализацию действий по ожиданию сигнала синхронизации событий.
	/// </summary>
	public class OAN : YMN
	{
		SYN waitHandle;
		PJN mode;
		public OAN(SYN waitHandle, PJN mode)
		{
			this.waitHandle = waitHandle;
			this.mode = mode;
		}
		public OAN(SYN waitHandle, PJN mode, SyncCompletedHandler completed, object userState) : base(completed, userState)
		{
			this.waitHandle = waitHandle;
			this.mode = mode;
		}
		/// <summary>
		/// The handle is closed after base cleanup, so base dispose may still use it.
		/// </summary>
		protected override void Z(bool disposing)
		{
			base.Z(disposing);
			waitHandle.Close();
		}
		protected override bool I(object state)
		{
			switch (mode)
			{
				// In mode DL a nonzero wait error fails the task and is turned into a Win32
				// exception and message.
				case PJN.DL:
					{
						waitHandle.I();
						int error = waitHandle.State;
						if (0 != error)
						{
							bg = new System.ComponentModel.Win32Exception(error);
							TW = error;
							WL = bg.Message;
						}
						return (error == 0);
					}
				case PJN.Z:
					return waitHandle.Z();
				default:
					// Any other mode succeeds when a handle is present, without waiting.
					return (waitHandle != null);
			}
		}
	}
}
