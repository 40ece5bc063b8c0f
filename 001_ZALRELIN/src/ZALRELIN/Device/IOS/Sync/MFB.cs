/*
 * One reference-counted sync session for a data class on an LFB connection. The first Acquire
 * opens it by sending the start message and reading a reply. The last Release sends FinishMessage,
 * reads the reply, marks the session closed and has the LFB drop it. The message properties build
 * arrays whose first element is a command string and whose second is the data class. Dispose
 * releases one reference; the finalizer passes false, so it sends nothing.
 */
using System;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols.ATCCommands;
using ZALRELIN.Device.Utils;
using ZALRELIN.Device.Utils.Extensions;
using ZALRELIN.Device.Utils.Serialization.PropertyList;
using ZALRELIN.Device.Utils.Utils;
namespace ZALRELIN.Device.IOS.Sync
{
	public class MFB: IDisposable
	{
		public const string EmptyParameterString = "___EmptyParameterString___";
		public const string RemapRecordIdentifiersMessage = "SDMessageRemapRecordIdentifiers";
		protected const string RecordEntityNameKey = "com.apple.syncservices.RecordEntityName";
		private LFB service;
		private string dataClass;
		private bool isOpen;
		private int referenceCount;
		public string DataClass
		{
			get
			{
				return dataClass;
			}
		}
		public bool IsActive
		{
			get
			{
				return isOpen && ((RFB)service).EB;
			}
		}
		public GLJ StartSessionMessage
		{
			get
			{
				return CreateSessionMessage (IGB.I(44446));
			}
		}
		public GLJ ResetMessage
		{
			get
			{
				object[] array = new object[2];
				array[0] = IGB.I(44511);
				array[1] = dataClass;
				return new GLJ(array);
			}
		}
		public GLJ ChangesMessage
		{
			get
			{
				object[] array = new object[2];
				array[0] = IGB.I(44576);
				array[1] = dataClass;
				return new GLJ(array);
			}
		}
		public GLJ FinishMessage
		{
			get
			{
				object[] array = new object[2];
				array[0] = IGB.I(44651);
				array[1] = dataClass;
				return new GLJ(array);
			}
		}
		public GLJ AllRecordsMessage
		{
			get
			{
				object[] array = new object[2];
				array[0] = IGB.I(44712);
				array[1] = dataClass;
				return new GLJ(array);
			}
		}
		public GLJ AcknowledgeMessage
		{
			get
			{
				object[] array = new object[3];
				array[0] = IGB.I(44773);
				array[1] = dataClass;
				array[2] = IGB.I(9857);
				return new GLJ(array);
			}
		}
		public MFB(LFB service, string dataClass)
		{
			this.service = service;
			this.dataClass = dataClass;
		}
		~MFB()
		{
			Dispose(false);
		}
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Release();
			}
		}
		/// <summary>
		/// Open runs only when the count is 0, but the count rises even when it fails. After a
		/// failed first Acquire, later calls return false without retrying until the count drops
		/// back to 0.
		/// </summary>
		public virtual bool Acquire()
		{
			if (referenceCount == 0)
			{
				isOpen = Open();
			}
			referenceCount++;
			return isOpen;
		}
		/// <summary>
		/// At 0, FinishMessage is sent only when the session is open, and its reply is read only
		/// when the send succeeded; ReleaseSession runs either way.
		/// </summary>
		public virtual void Release()
		{
			referenceCount--;
			if (referenceCount == 0)
			{
				if (isOpen)
				{
					if (((RFB)service).DB(FinishMessage))
					{
						JLJ response;
						service.DB(out response);
					}
					isOpen = false;
				}
				service.ReleaseSession(this);
			}
		}
		/// <summary>
		/// The reply is read only if the send succeeds, and its content is not checked.
		/// </summary>
		public bool Open()
		{
			JLJ response;
			return ((RFB)service).DB(StartSessionMessage) && service.EB(out response);
		}
		public bool Cancel(string reason)
		{
			object[] array = new object[2];
			array[0] = IGB.I(44394);
			array[1] = reason;
			return service.DB(array);
		}
		/// <summary>
		/// Six elements: command, data class, a fixed string, the current local time converted by
		/// JLJ.I, the number 106, and the same trailing string used by AcknowledgeMessage and
		/// BuildChangesMessage.
		/// </summary>
		protected GLJ CreateSessionMessage(string command)
		{
			object[] array = new object[6];
			array[0] = command;
			array[1] = dataClass;
			array[2] = IGB.I(44439);
			array[3] = JLJ.I(DateTime.Now);
			array[4] = 106;
			array[5] = IGB.I(9857);
			return new GLJ(array);
		}
		/// <summary>
		/// The last element is the options dictionary, or that trailing string when options is
		/// null.
		/// </summary>
		private GLJ BuildChangesMessage(ILJ records, ILJ options)
		{
			GLJ message = new GLJ();
			message.Add(IGB.I(44838));
			message.Add(dataClass);
			message.Add(records);
			message.Add(true);
			if (options != null)
			{
				message.Add(options);
			}
			else
			{
				message.Add(IGB.I(9857));
			}
			return message;
		}
		/// <summary>
		/// Options are added only when at least one entity name is given; the overload below builds
		/// them from entityNames in every case.
		/// </summary>
		public GLJ CreateChangesMessage(ILJ records, params string[] entityNames)
		{
			ILJ options = null;
			if (entityNames != null && entityNames.Length > 0)
			{
				options = new ILJ();
				GLJ value = new GLJ(entityNames);
				options.Add(IGB.I(44885), value);
				options.Add(IGB.I(44944), true);
			}
			return BuildChangesMessage(records, options);
		}
		public GLJ CreateChangesMessage(string recordId, ILJ record, string[] entityNames)
		{
			ILJ records = new ILJ();
			records.Add(recordId, record);
			ILJ options = new ILJ();
			GLJ value = new GLJ(entityNames);
			options.Add(IGB.I(44885), value);
			options.Add(IGB.I(44944), true);
			return BuildChangesMessage(records, options);
		}
	}
}
