/*
 * Starts source-to-target transfers with options and a callback, exposing queue, status, settings
 * and progress events.
 */
using System;

namespace A
{

	public interface ITransferService
	{
		DTP Start(string source, string target, LTP options, ZALRELIN.Device.SyncCompletedHandler callback, out XJN operation);
		CAP Status{get;}
		int Count{get;}
		KAP Queue{get;}
		EAP Settings{get;}
		event GAP Progress;
	}

}
