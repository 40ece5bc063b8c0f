using System;
using System.ComponentModel;

namespace ZALRELIN.Device
{
	/// <summary>
	/// Предоставляет данные для событий <see cref="A.OJN.FQ"/>.
	/// </summary>
	[Serializable]
	public class AsyncTaskReadLineEventArgs : AsyncCompletedEventArgs
	{
		readonly A.GJN task;
		readonly string result;
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="AsyncTaskReadLineEventArgs"/>.
		/// </summary>
		public AsyncTaskReadLineEventArgs(A.GJN task, Exception error, bool cancelled, object userState,
			string result)
			:
			base(error, cancelled, userState)
		{
			this.task = task;
			this.result = result;
		}
		/// <summary>
		/// Получает экземпляр задачи, для которой вызвано событие <see cref="A.OJN.FQ"/>.
		/// </summary>
		public A.GJN Task { get { return task; } }
		/// <summary>
		/// Получает строку вывода процесса запущенного данной задачей при обработке. Это свойство только для чтения.
		/// </summary>
		public string Result
		{
			get
			{
				// Reading the result rethrows the stored error first, or reports cancellation, so
				// a failed or cancelled read never yields a line.
				RaiseExceptionIfNecessary();
				return result;
			}
		}
	}
}
