/*
 * Subscribes itself to the IAsyncTaskHandlers connection point of a COM container and forwards
 * incoming callbacks to .NET events. The constructor finds the connection point and advises this
 * object, keeping the cookie. Each of the five interface callbacks goes to a matching On method,
 * which invokes the event delegate. Handlers are added and removed without locks through
 * compare-exchange loops. Dispose or the finalizer unadvises and releases the connection point.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using ZALRELIN.Device;

namespace A
{
	internal class RJN : IAsyncTaskEvents, IAsyncTaskHandlers, IDisposable
	{
		/// <summary>
		/// Cookie returned by Advise; Release must pass it to Unadvise to end this subscription.
		/// </summary>
		int cookie;
		IConnectionPoint connectionPoint;
		IConnectionPointContainer container;
		IProgressChangedEventHandler progressChanged;
		IAsyncTaskCompletedEventHandler asyncCompleted;
		EventHandler canceling;
		EventHandler stateChanged;
		IAsyncTaskStepEventHandler stepChanged;
		public RJN(IConnectionPointContainer container)
		{
			this.container = container;
			// The GUID of IAsyncTaskHandlers selects the matching connection point in the
			// container.
			Guid IID = typeof(IAsyncTaskHandlers).GUID;
			this.container.FindConnectionPoint(ref IID, out connectionPoint);
			connectionPoint.Advise(this, out cookie);
		}
		/// <summary>
		/// Runs only when Dispose was not called, since Dispose suppresses finalization.
		/// </summary>
		~RJN()
		{
			Release(false);
		}
		public void Dispose()
		{
			Release(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// disposing is not read, so both paths do the same work; nulling connectionPoint makes any
		/// later call do nothing.
		/// </summary>
		void Release(bool disposing)
		{
			Monitor.Enter(this);
			try
			{
				if (connectionPoint != null)
				{
					connectionPoint.Unadvise(cookie);
					Marshal.ReleaseComObject(connectionPoint);
					connectionPoint = null;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Explicit implementations keep the callbacks off the public surface; callers subscribe
		/// through the events instead.
		/// </summary>
		void IAsyncTaskHandlers.AsyncProgressChanged(object sender, SAN e)
		{
			OnAsyncProgressChanged(sender, e);
		}
		void IAsyncTaskHandlers.AsyncCompleted(object sender, XAN e)
		{
			OnAsyncCompleted(sender, e);
		}
		void IAsyncTaskHandlers.StateChanged(object sender, EventArgs e)
		{
			OnStateChanged(sender, e);
		}
		void IAsyncTaskHandlers.Canceling(object sender, EventArgs e)
		{
			OnCanceling(sender, e);
		}
		void IAsyncTaskHandlers.StepChanged(object sender, NAN e)
		{
			OnStepChanged(sender, e);
		}
		protected void OnAsyncProgressChanged(object sender, SAN e)
		{
			// Copying the field first means a concurrent removal of the last handler cannot null
			// it between the check and the call.
			IProgressChangedEventHandler handler = progressChanged;
			if (handler != null)
				handler(sender, e);
		}
		protected void OnAsyncCompleted(object sender, XAN e)
		{
			IAsyncTaskCompletedEventHandler handler = asyncCompleted;
			if (handler != null)
				handler(sender, e);
		}
		protected void OnStateChanged(object sender, EventArgs e)
		{
			EventHandler handler = stateChanged;
			if (handler != null)
				handler(sender, e);
		}
		protected void OnCanceling(object sender, EventArgs e)
		{
			EventHandler handler = canceling;
			if (handler != null)
				handler(sender, e);
		}
		protected void OnStepChanged(object sender, NAN e)
		{
			IAsyncTaskStepEventHandler handler = stepChanged;
			if (handler != null)
				handler(sender, e);
		}
		public event IProgressChangedEventHandler AsyncProgressChanged
		{
			add
			{
				// Combines the handler with a snapshot and stores the result only if the field
				// still holds that snapshot. If two threads add A and B at once, one exchange
				// fails and retries with the list that already holds the other handler, so both
				// end up subscribed.
				IProgressChangedEventHandler previous;
				IProgressChangedEventHandler current = progressChanged;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<IProgressChangedEventHandler>(ref progressChanged,
						(IProgressChangedEventHandler)Delegate.Combine(previous, value), current);
				} while ((object)current != (object)previous);
			}
			remove
			{
				// Same loop with Delegate.Remove; removing the last handler leaves the field null,
				// which the On methods check.
				IProgressChangedEventHandler previous;
				IProgressChangedEventHandler current = progressChanged;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<IProgressChangedEventHandler>(ref progressChanged,
						(IProgressChangedEventHandler)Delegate.Remove(previous, value), current);
				} while ((object)current != (object)previous);
			}
		}
		/// <summary>
		/// Same compare-exchange pattern as AsyncProgressChanged, applied to asyncCompleted.
		/// </summary>
		public event IAsyncTaskCompletedEventHandler AsyncCompleted
		{
			add
			{
				IAsyncTaskCompletedEventHandler previous;
				IAsyncTaskCompletedEventHandler current = asyncCompleted;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<IAsyncTaskCompletedEventHandler>(ref asyncCompleted,
						(IAsyncTaskCompletedEventHandler)Delegate.Combine(previous, value), current);
				} while ((object)current != (object)previous);
			}
			remove
			{
				IAsyncTaskCompletedEventHandler previous;
				IAsyncTaskCompletedEventHandler current = asyncCompleted;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<IAsyncTaskCompletedEventHandler>(ref asyncCompleted,
						(IAsyncTaskCompletedEventHandler)Delegate.Remove(previous, value), current);
				} while ((object)current != (object)previous);
			}
		}
		/// <summary>
		/// Same compare-exchange pattern, applied to canceling.
		/// </summary>
		public event EventHandler Canceling
		{
			add
			{
				EventHandler previous;
				EventHandler current = canceling;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<EventHandler>(ref canceling, (EventHandler)Delegate.Combine(previous, value), current);
				} while ((object)current != (object)previous);
			}
			remove
			{
				EventHandler previous;
				EventHandler current = canceling;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<EventHandler>(ref canceling, (EventHandler)Delegate.Remove(previous, value), current);
				} while ((object)current != (object)previous);
			}
		}
		/// <summary>
		/// Same compare-exchange pattern, applied to stateChanged.
		/// </summary>
		public event EventHandler StateChanged
		{
			add
			{
				EventHandler previous;
				EventHandler current = stateChanged;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<EventHandler>(ref stateChanged, (EventHandler)Delegate.Combine(previous, value), current);
				} while ((object)current != (object)previous);
			}
			remove
			{
				EventHandler previous;
				EventHandler current = stateChanged;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<EventHandler>(ref stateChanged, (EventHandler)Delegate.Remove(previous, value), current);
				} while ((object)current != (object)previous);
			}
		}
		/// <summary>
		/// Same compare-exchange pattern, applied to stepChanged.
		/// </summary>
		public event IAsyncTaskStepEventHandler StepChanged
		{
			add
			{
				IAsyncTaskStepEventHandler previous;
				IAsyncTaskStepEventHandler current = stepChanged;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<IAsyncTaskStepEventHandler>(ref stepChanged,
						(IAsyncTaskStepEventHandler)Delegate.Combine(previous, value), current);
				} while ((object)current != (object)previous);
			}
			remove
			{
				IAsyncTaskStepEventHandler previous;
				IAsyncTaskStepEventHandler current = stepChanged;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<IAsyncTaskStepEventHandler>(ref stepChanged,
						(IAsyncTaskStepEventHandler)Delegate.Remove(previous, value), current);
				} while ((object)current != (object)previous);
			}
		}
	}
}
