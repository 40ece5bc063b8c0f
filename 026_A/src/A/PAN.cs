using System;
using System.Collections.Generic;
using System.Threading;

namespace A
{
	/// <summary>
	/// Реализует очередь последовательного выполнения задач в пуле потоков.
	/// </summary>
	public class PAN : TJN
	{
		Queue<AJN> queue;
		AJN current;
		volatile int suspendCount;
		volatile bool running;
		volatile bool scheduled;
		readonly object syncRoot = new object();
		public PAN()
		{
		}
		/// <summary>
		/// Очищает очередь и отменяет выполняемую задачу.
		/// </summary>
		public void I()
		{
			lock (syncRoot)
			{
				if (queue != null && queue.Count > 0)
					queue.Clear();
				AJN task = current;
				if (task != null)
					task.DL();
			}
		}
		/// <summary>
		/// Приостанавливает запуск обработки очереди.
		/// </summary>
		public void Z()
		{
			// Calls to Z and DL must be paired; processing restarts only when the count is back to
			// zero.
			Interlocked.Increment(ref suspendCount);
		}
		/// <summary>
		/// Возобновляет запуск обработки очереди.
		/// </summary>
		public bool DL()
		{
			if (Interlocked.Decrement(ref suspendCount) == 0)
				return BL(false);
			return false;
		}
		/// <summary>
		/// Отменяет выполняемую задачу.
		/// </summary>
		public void SL()
		{
			lock (syncRoot)
			{
				AJN task = current;
				if (task != null)
					task.DL();
			}
		}
		/// <summary>
		/// Добавляет задачу в очередь без запуска обработки.
		/// </summary>
		public bool LL(AJN task)
		{
			bool added = false;
			// A task that is already cancelled, or that PB refuses, is not added.
			if (!task.ZL)
			{
				lock (syncRoot)
				{
					if (task.PB(this))
					{
						if (queue == null)
							queue = new Queue<AJN>();
						queue.Enqueue(task);
						added = true;
					}
				}
			}
			return added;
		}
		/// <summary>
		/// Удаляет задачу из очереди.
		/// </summary>
		public bool WL(AJN task)
		{
			bool removed = false;
			lock (syncRoot)
			{
				if (queue != null && queue.Count > 0)
				{
					// The queue is rebuilt without the task, which removes every copy of it and
					// keeps the order of the rest.
					AJN[] items = queue.ToArray();
					queue.Clear();
					foreach (AJN item in items)
					{
						if (item != task)
							queue.Enqueue(item);
					}
					removed = items.Length > queue.Count;
				}
			}
			return removed;
		}
		/// <summary>
		/// Находит выполняемую или ожидающую задачу, удовлетворяющую условию.
		/// </summary>
		public T SL<T>(Predicate<T> match) where T : class, AJN
		{
			lock (syncRoot)
			{
				T task = current as T;
				if (task != null && match(task))
					return task;
				if (queue != null)
				{
					foreach (AJN item in queue)
					{
						T candidate = item as T;
						if (candidate != null && match(candidate))
							return candidate;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Добавляет задачу в очередь и запускает обработку.
		/// </summary>
		public bool QL(AJN task)
		{
			bool added = LL(task);
			if (added && suspendCount == 0)
				BL(false);
			return added;
		}
		void ScheduleProcessing(bool state)
		{
			lock (syncRoot)
			{
				if (!scheduled && !running && suspendCount == 0)
				{
					scheduled = true;
					// The flags make sure at most one pool worker drains the queue at a time.
					ThreadPool.QueueUserWorkItem(ProcessQueue, state);
				}
			}
		}
		void ProcessQueue(object state)
		{
			lock (syncRoot)
			{
				scheduled = false;
				// Checked again under the lock, because a suspend or another worker may have
				// started between scheduling and running.
				if (running || suspendCount != 0)
					return;
				running = true;
			}
			try
			{
				while (true)
				{
					AJN task = null;
					lock (syncRoot)
					{
						if (queue == null || queue.Count == 0)
							break;
						task = queue.Dequeue();
					}
					// The task runs outside the lock so other threads can add, remove or cancel
					// meanwhile; current is set only so cancel can reach it.
					if (task != null && !task.ZL)
					{
						lock (syncRoot)
							current = task;
						task.SB(this, true);
						lock (syncRoot)
							current = null;
					}
				}
			}
			finally
			{
				// Reset in finally so a task that throws does not block the queue for good.
				lock (syncRoot)
					running = false;
				// A task added after the queue was seen empty is picked up here.
				BL(false);
			}
		}
		/// <summary>
		/// Запускает обработку очереди синхронно или в пуле потоков.
		/// </summary>
		public bool BL(bool synchronous)
		{
			bool hasTasks;
			lock (syncRoot)
				hasTasks = queue != null && queue.Count > 0;
			if (hasTasks)
			{
				if (synchronous)
					ProcessQueue(YAN.I);
				else
					ScheduleProcessing(synchronous);
			}
			return hasTasks;
		}
		public void PL(AJN task)
		{
			ProcessQueue(YAN.I);
		}
		/// <summary>
		/// Получает выполняемую задачу.
		/// </summary>
		public AJN i_ { get { return current; } }
	}
}
