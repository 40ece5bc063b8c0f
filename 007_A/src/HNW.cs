/*
 * Abstract XKQ base whose LL runs no work itself and only wraps the handler and state in a new VJN
 * constructed with false.
 */
using System;


namespace A
{
	internal abstract class HNW<T> : XKQ<T> where T : class, ICloneable, new()
	{
		public XJN LL(ZALRELIN.Device.SyncItemCompletedHandler handler, object state)
		{
			return new VJN(false, handler, state);
		}
	}
}
