/*
 * Holds a context and two IBO values for subclasses, exposes a PDO reached through context.ZW, and
 * supplies the dispose pattern with an empty virtual hook.
 */
using System;
namespace A
{
	internal partial class DeviceTask : IDisposable
	{
		protected JUV context;

		protected IBO primary;

		protected IBO secondary;

		public JUV Context => context;

		public IBO Primary => primary;

		public IBO Secondary => secondary;

		public PDO Database
		{
			get
			{
				// Yields null whenever ZW is unset, so any reader of Database must allow for a
				// missing PDO.
				if (context.ZW != null)
				{
					return context.ZW.KL;
				}
				return null;
			}
		}

		private void OnItemEvent(object sender, XBO e)
		{
			if (((RUQ)context.VW).SQ != YUQ.WL)
			{
				EFV item = DSO.I(e.Item);
				if (item != null)
				{
					item.ZW = PRN.Canceled;
					item.MW();
				}
				e.I = true;
			}
		}

		~DeviceTask()
		{
			Dispose(false);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
		}
	}
}
