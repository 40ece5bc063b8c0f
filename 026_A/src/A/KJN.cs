using ZALRELIN.Device;

namespace A
{
	/// <summary>
	/// Предоставляет метод обработки завершения для выполнения задачи.
	/// </summary>
	[YYN]
	public static class KJN
	{
		/// <summary>
		/// Получает результат выполнения задачи.
		/// </summary>
		/// <param name="asyncTask">Задача, для которой вызван метод обработки. Не может иметь значение null.</param>
		/// <returns>Произвольные результаты выполнения задачи.</returns>
		[YYN]
		public static object I(XJN asyncTask, int state)
		{
			// The state value is passed through unchanged to select which completion data to read.
			XAN args = asyncTask.HB(state);
			// Reading Result throws if the task failed or was cancelled, so only call it after a
			// successful completion.
			return args.Result;
		}
		/// <summary>
		/// Получает код результата завершения задачи.
		/// </summary>
		/// <param name="task">Задача, для которой вызван метод обработки.</param>
		/// <returns>Код результата.</returns>
		[YYN]
		public static int hl(XJN task, int state)
		{
			// The error code is read without the checks Result performs, so it is also available
			// after a failure.
			XAN args = task.HB(state);
			return args.ErrorCode;
		}
	}
}
