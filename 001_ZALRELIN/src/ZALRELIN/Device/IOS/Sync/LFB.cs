using System;
using System.Security.Cryptography;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Mobile;
using ZALRELIN.Device.IOS.Protocols.ATCCommands;
using ZALRELIN.Device.IOS.Utils;
using ZALRELIN.Device.Utils;
using ZALRELIN.Device.Utils.Extensions;
using ZALRELIN.Device.Utils.Serialization.PropertyList;
using ZALRELIN.Device.Utils.Utils;
namespace ZALRELIN.Device.IOS.Sync
{
	public class LFB: RFB
	{
		public const string ContactsDataClass = "com.apple.Contacts";
		public const string ServiceName = "com.apple.mobilesync";
		private MFB currentSession;
		public MFB PrimarySession
		{
			get
			{
				return GetSession (IGB.I(44318));
			}
		}
		public MFB SecondarySession
		{
			get
			{
				return GetSession (IGB.I(44355));
			}
		}
		public LFB(YEB device):this(device, IGB.I (44106))
		{
		}
		protected int protocolVersion = 100;
		public LFB(YEB device, string serviceName):base(device,serviceName)
		{
			if (OUK.I (NUK.Verbose))
			{
				((RFB)this).FB = true;
			}
		}
		protected override void I()
		{
			base.I();
			bool succeeded = ((RFB)this).EB;
			if (succeeded = ExpectMessage(IGB.I(43991)))
			{
				object[] versionMessage = new object[3]
				{
					IGB.I(43991),
					IGB.I(44040),
					protocolVersion
				};
				succeeded = (DB(versionMessage) && ExpectMessage (IGB.I(44065)));
			}
			if (!succeeded)
			{
				CB();
			}
		}
		/// <summary>
		/// A false from PrepareDevice skips the base connect; the base gets uq.BB in place of the Z
		/// passed in.
		/// </summary>
		protected override bool AB(TFB lockdown, bool Z)
		{
			return PrepareDevice(lockdown) && base.AB(lockdown, uq.BB);
		}
		/// <summary>
		/// True only when a reply is read, the reply is an array, and its first element's string
		/// equals message.
		/// </summary>
		protected bool ExpectMessage(string message)
		{
			JLJ response;
			bool received = EB(out response);
			bool result;
			if (received && response.I == KLJ.Array)
			{
				result = string.Equals(response.I [0].ToString (), message);
			}
			else
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Applies only when PIB.I matches the service name against a fixed string. If the flag
		/// reads true, it is written back as false, and success depends on the write returning
		/// XDB.I. A missing settings dictionary leaves ready true.
		/// </summary>
		private bool PrepareDevice(TFB lockdown)
		{
			bool ready = true;
			if (PIB.I(((RFB)this).DB, IGB.I(44106)))
			{
				ILJ settings = lockdown.agk (IGB.I(44147), IGB.I(44208));
				if (settings != null)
				{
					ready = !settings.DB (IGB.I(44225), false);
					if (!ready)
					{
						settings[IGB.I(44225)] = false;
						ready = (lockdown.Z (IGB.I(44147), IGB.I(44208), settings) == XDB.I);
					}
				}
			}
			return ready;
		}
		public void CancelSession()
		{
			MFB session = currentSession;
			// Cancels only an active session, then drops the reference without calling Release.
			if (session != null && session.IsActive)
			{
				session.Cancel (IGB.I(44256));
				currentSession = null;
			}
		}
		public override void CB()
		{
			try
			{
				if (((RFB)this).EB)
				{
					SendFinishMessage();
					CancelSession();
				}
			}
			catch (Exception innerException)
			{
				// A failure while finishing is logged, and base.CB still runs afterwards.
				OUK.I(string.Format(IGB.I(44269), ((RFB)this).DB), innerException);
			}
			base.CB();
		}
		public bool SendFinishMessage()
		{
			return DB(new object[]
			{
				IGB.I(7602),
				IGB.I(9857)
			});
		}
		internal void ReleaseSession(MFB session)
		{
			if (currentSession == session)
			{
				currentSession = null;
			}
		}
		/// <summary>
		/// A session for another data class is disposed first, which releases one reference. Either
		/// way, the caller gets one added reference through Acquire.
		/// </summary>
		public MFB GetSession(string dataClass)
		{
			if (currentSession != null)
			{
				if (PIB.I(currentSession.DataClass, dataClass))
				{
					currentSession.Acquire();
					return currentSession;
				}
				currentSession.Dispose();
				currentSession = null;
			}
			currentSession = new MFB(this, dataClass);
			currentSession.Acquire();
			return currentSession;
		}
	}
}
