/*
 * Carries completion data for tasks. The base type stores the error, the cancelled flag and the
 * user state, and BL throws when either of the first two is set. The derived type adds the task,
 * result, status, error code and text. It derives Cancelled from the status and guards Result with
 * BL.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using A;

namespace ZALRELIN.Device
{
	[Serializable]
	[Guid("FB209133-4675-42F1-9E8B-4B894C7433AB")]
	[HostProtection(SecurityAction.LinkDemand, SharedState = true)]
	public class BaseAsyncTaskCompletedEventArgs : EventArgs
	{
		readonly bool cancelled;
		readonly Exception error;
		readonly object userState;
		public BaseAsyncTaskCompletedEventArgs(Exception error, bool cancelled, object userState)
		{
			this.error = error;
			this.cancelled = cancelled;
			this.userState = userState;
		}
		/// <summary>
		/// Error is checked first, so when both are set a TargetInvocationException wrapping the
		/// error is thrown.
		/// </summary>
		protected void BL()
		{
			if (null != Error)
				throw new System.Reflection.TargetInvocationException(TAN.I(820), Error);
			if (Cancelled)
				throw new InvalidOperationException(TAN.I(1052));
		}
		public bool Cancelled { get { return cancelled; } }
		public Exception Error { get { return error; } }
		public object UserState { get { return userState; } }
	}
	[Serializable]
	[ComVisible(false)]
	[Guid("CA7390C7-A711-4D2D-AEA0-89067C13E788")]
	public class AsyncTaskCompletedEventArgs : BaseAsyncTaskCompletedEventArgs, XAN
	{
		readonly XJN task;
		readonly object result;
		JJN status;
		readonly int errorCode;
		readonly string errorText;
		public AsyncTaskCompletedEventArgs(
			XJN task,
			object userState,
			object result,
			JJN status,
			int errorCode,
			string errorText,
			Exception exception)
			: base(exception, JJN.WL == status, userState)
		{
			this.task = task;
			this.result = result;
			this.status = status;
			this.errorCode = errorCode;
			this.errorText = errorText;
		}
		/// <summary>
		/// Получает экземпляр задачи, для которой вызвано событие завершения.
		/// Это свойство только для чтения.
		/// </summary>
		public XJN Task { get { return task; } }
		public bool IsSuccessCompleted { get { return JJN.Z == Status; } }
		public JJN Status
		{
			get { return status; }
			protected set { status = value; }
		}
		/// <summary>
		/// Returns the result without the checks that Result makes.
		/// </summary>
		public object ResultInternal { get { return result; } }
		public object Result
		{
			get
			{
				// With any status other than JJN.Z, BL throws only if there is an error or a
				// cancellation; otherwise the result is still returned.
				if (JJN.Z != Status)
					BL();
				return result;
			}
		}
		public int ErrorCode { get { return errorCode; } }
		public string ErrorText
		{
			get
			{
				// Falls back in order to the explicit text, then Error.Message, then a status
				// string for DL, WL or LL; for other statuses the empty or null text is returned.
				if (string.IsNullOrEmpty(errorText))
				{
					if (null != Error)
						return Error.Message;
					switch (status)
					{
						case JJN.DL:
							return TAN.I(1194);
						case JJN.WL:
							return TAN.I(1205);
						case JJN.LL:
							return TAN.I(1179);
					}
				}
				return errorText;
			}
		}
	}
}
