using System;
using System.Diagnostics;
using System.Globalization;
using A;
using ZALRELIN.Device;

namespace DevicesUtilities
{
	/// <summary>
	/// Device model for one connected phone. A background sync fills in identity, maker, model, OS,
	/// firmware, language and country.
	/// </summary>
	class RWN
		: GSP
	{
        private YMP m_device;
        internal string m_customName=null;

		public RWN(YMP device, TOB synchronizer)
			: base(synchronizer)
		{
			m_device=device;
			SyncState = EIN.Unknown;
		}

		/// <summary>
		/// The state is set to Syncing before the job is built, so callers see the device as busy
		/// at once.
		/// </summary>
		public override XJN I(SyncCompletedHandler p_OnCompleted, object p_UserArg)
		{
			SyncState = EIN.Syncing;
			return new IWN(this, p_OnCompleted, p_UserArg);
		}

		/// <summary>
		/// The version is bumped before the events fire, so handlers already see the new count. The
		/// state ends as Resolved or Broken.
		/// </summary>
		protected void OnSyncCompleted(bool succeeded, object asyncState)
		{
			SyncVersion = SyncVersion+1;
			SyncState = (succeeded)?EIN.Resolved:EIN.Broken;
			SyncCompletedEventArgs args = new SyncCompletedEventArgs(asyncState, (succeeded)?PRN.Succeeded:PRN.Failed, 0, String.Empty);
			LU(args);
			DU(args);
		}

		/// <summary>
		/// Returns true only if the last native call returned a non-negative result. Any exception
		/// is rethrown as MON carrying its message.
		/// </summary>
		internal bool SyncCore()
		{
			int nRes = 0;

			try
			{
				nint sessionHandle = SymbianDeviceManager.Handle;
				MQN ceInfo;
				// 1. get device info
				nRes = NQN.I(sessionHandle, DeviceId, out ceInfo);
				if (nRes >= 0)
				{
					// The platform: this version's HOB has no Connected; the phone is a Symbian one.
					PH = HOB.Symbian;
					IMEI = DeviceId;
					// Only a name that differs from the one the device node holds (h, GSP's connection
					// node), ignoring case, is taken. It is
					// written to the field directly because the setter would send the name back to
					// the phone.
					if((object)h==null || !String.Equals(ceInfo.Z, h.MY, StringComparison.CurrentCultureIgnoreCase))
					{
						//this is a new name acquired from phone. Only access internal field
						m_customName=ceInfo.Z;
					}
					Manufacturer = ceInfo.LL;
				}
				// 2. get system description
				JQN platformInfo;
				// This call runs even when step 1 failed, and then uses whatever ceInfo the out
				// call left.
				nRes = NQN.I(sessionHandle, ceInfo.I, 0x00010000, out platformInfo);
				if (nRes >= 0)
				{
					// 3. get platform information
					// 3.1 model name
					NY = platformInfo.cu;
					// 3.2 SystemVersion
					switch (platformInfo.Z)
					{
						case 0x01000001:
						{
							OSVersion = RSN.GetString(1);
							break;
						}
						case 0x02000010:
						{
							OSVersion = RSN.GetString(38);
							break;
						}
						case 0x02000020:
						{
							OSVersion = RSN.GetString(87);
							break;
						}
						case 0x02000100:
						{
							OSVersion = RSN.GetString(136);
							break;
						}
						case 0x02001000:
						{
							OSVersion = RSN.GetString(173);
							break;
						}
						// Zero and any unlisted platform code share the same fallback text.
						case 0:
						default:
						{
							OSVersion = RSN.GetString(194);
							break;
						}
					}
					// 3.3 FirmwareVersion
					FirmwareVersion = platformInfo.cv;
					// 3.4 Country and Language
					string localeName = platformInfo.DL;
					if (!String.IsNullOrEmpty(localeName))
					{
						try
						{
							// Turns a tag like "en_US" into "en-US", the form culture lookup
							// accepts.
							localeName =localeName.Replace('_', '-');
							CultureInfo cultureInfo=null;
							try
							{
								cultureInfo = CultureInfo.GetCultureInfo(localeName);
							}
							catch (Exception)
							{
								// When the full tag is unknown, this starts from a default and
								// tries to match the tag as a bare two- or three-letter language
								// code.
								cultureInfo = CultureHolder.Value;
								CultureInfo[] cultureInfoList = CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures);
								foreach (CultureInfo item in cultureInfoList)
								{
									if ((String.Equals(item.TwoLetterISOLanguageName, localeName, StringComparison.InvariantCultureIgnoreCase))
										|| (String.Equals(item.ThreeLetterISOLanguageName, localeName, StringComparison.InvariantCultureIgnoreCase)))
									{
										cultureInfo= item;
										break;
									}
								}
							}
							if (cultureInfo != null)
							{
								Language = cultureInfo.DisplayName;
								// RegionInfo can throw for some LCIDs. The outer catch only traces
								// the error, so Country keeps its old value.
								RegionInfo regionInfo = new RegionInfo(cultureInfo.LCID);
								if (regionInfo != null)
								{
									Country = regionInfo.DisplayName;
								}
							}
							else
							{
								// Reached only when no culture was found. For example, "xx-YY"
								// gives Language "xx" and Country "YY".
								string[] cultureData = localeName.Split(new char[] { '-' });
								if (cultureData.Length > 0)
								{
									Language = cultureData[0];
									if (cultureData.Length > 1)
									{
										Country = cultureData[1];
									}
								}
							}
						}
						catch (Exception ex)
						{
							Trace.WriteLine(ex.Message);
						}
					}
				}
			}
			catch (Exception oex)
			{
				throw new MON(RSN.GetString(227) + oex.Message);
			}
            return nRes >= 0;
		}

		public string DeviceId
		{
			get
			{
				return m_device.VW.DB.PY;
			}
		}

        /// <summary>
        /// The setter acts only when the name changes. With no device it just stores the
        /// name. Otherwise it stores the name only if the phone accepts the rename (result 0).
        /// </summary>
        public override string CustomName
        {
            get
            {
                return m_customName;
            }
            set
            {
                if (value != m_customName)
                {
                    if (this.m_device == null)
                    {
                        this.m_customName = value;
                        this.LU(EventArgs.Empty);
                    }
                    else
                    {
                        nint h = SymbianDeviceManager.Handle;
                        if (NQN.Z(h, DeviceId, value) == 0)
                        {
                            m_customName = value;
                            LU(EventArgs.Empty);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Background job that runs SyncCore and then reports the outcome to the owner.
        /// </summary>
        private class IWN
			: YMN
		{
			private RWN owner;


			public IWN(RWN owner, SyncCompletedHandler p_OnCompleted, object p_UserArg)
				: base(p_OnCompleted, p_UserArg)
			{
				this.owner = owner;
				// The job starts from inside the constructor, and its start result is ignored.
				PL();
			}

			protected override bool I(object param)
			{
				bool succeeded = false;

				IW(10);
				// If SyncCore throws, OnSyncCompleted still runs and reports the sync as failed.
				try
				{
					succeeded = owner.SyncCore();
				}
				finally
				{
        
					// 4. Notify the result
					owner.OnSyncCompleted(succeeded, AsyncState);
				}

				return succeeded;
			}
		}

    }
}
