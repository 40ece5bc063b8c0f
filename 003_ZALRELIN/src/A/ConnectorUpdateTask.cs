/*
 * Brings the phone-side connector up to the version of the local APK. It picks a profile and runs
 * ApkUpdateTask to refresh the local APK. It then compares the APK's version code with manager.SQ.
 * When the local code is higher, it installs the APK, through the manager's JU calls on ADB
 * devices or through AppInfo.Install after polling x.JL.RW on others.
 */
using TB = AndroidConnection.IAdbConnection;
using ZO = A.AppInfo;
using System;
using ZALRELIN.Device;

namespace A
{
	/// <summary>
	/// 检测手机端依赖版本，并更新
	/// </summary>
	class ConnectorUpdateTask : YMN
	{
		private BX manager;
		private ConnectorProfile profile;

		#region 构造函数
		public ConnectorUpdateTask(BX manager, SyncCompletedHandler handler, object state)
			: base(handler, state)
		{
			this.manager = manager;
			profile = ConnectorProfile.Current;
			// Devices not using ADB switch to the Connector profile, but only when the
			// configuration marks the daemon download OK.
			if (!manager.Device.VW.UsesAdb)
			{
				if (ConfigurationFile.Default.Paths.DaemonDownloadOK)
				{
					profile = ConnectorProfile.Connector;
				}
			}
		}
		#endregion

		#region 重写父类方法
		protected override bool I(object state)
		{
			// A profile that does not allow resuming the service ends the task with true and
			// checks nothing.
			if (!profile.AllowResumeService)
			{
				return true;
			}
			bool v = false;
			FV x = manager.Device;
			if (manager.SyncState != EIN.Running)
			{
				NB(manager.I(null, AJ.I));
			}
			int y = manager.SQ;
			ApkUpdateTask updateTask = new ApkUpdateTask(profile);
			if (NB(updateTask))
			{
				// Install only when the local APK's code is strictly higher, e.g. local 15 over
				// phone 12; equal or lower codes fall through and return false.
				if (profile.LocalApk.VersionCode > y)
				{
					JKN.I(string.Format("手机端依赖检测结果为{0}小于电脑端{1}需要更新", y, profile.LocalApk.VersionCode), MKN.Info);
					if (x.VW.UsesAdb)
					{
						bool by = false;
						NB(manager.QS((WIP)1, null, AJ.I));
						while (true)
						{
							WB(IJ.I(71619), (IAN)70);
							YMN cd = manager.JU(profile.LocalApk.FilePath, (LIP)3, new SyncCompletedHandler(manager.JU), AJ.I);
							if (NB(cd))
							{
								return true;
							}
							// The second JU call is made once; if NB gives true for it, the
							// install is tried a single time more, otherwise the loop ends and
							// false is returned.
							if (!by)
							{
								by = true;
								YMN cl = manager.JU((WIP)0, (SyncCompletedHandler)null, AJ.I);
								if (NB(cl))
								{
									continue;
								}
							}
							break;
						}
					}
					else
					{
						bool ct = false;
						// Polls x.JL.RW up to 20 times, 3000 ms apart, for as long as KB is true.
						for (int @do = 0; @do < 20 && KB; @do++)
						{
							ct = x.JL.RW;
							if (!ct)
							{
								if (x.VW.XQ != (EUQ)7)
								{
									WB(IJ.I(71651), (IAN)80);
								}
							}
							else
							{
								break;
							}
							TB(3000);
						}
						if (ct || x.JL.RW)
						{
							WB(IJ.I(71619), (IAN)70);
							ZO fn = (ZO)(x.JL.OA.Z(profile.LocalApk.FilePath));
							XJN id = fn.Install(XDN.BW(profile.LocalApk.FilePath), (DIP)0, (LIP)3, new SyncCompletedHandler(manager.JU), AJ.I);
							if (id != null)
							{
								bool @if = BB(id);
								if (@if)
								{
									int @in = Environment.TickCount;
									// Waits at most 60000 ms in 300 ms slices; a client that is no
									// longer Active ends the wait with false.
									while (!ZL && Environment.TickCount - @in < 60000 && !(@if = fn.WaitForOperation(300)))
									{
										if (x.VW.XQ != (EUQ)8)
										{
											WB("WDA0010", (IAN)90);
										}
										if (!x.Client.Active)
										{
											@if = false;
											break;
										}
									}
								}
								return @if;
							}
						}
					}
				}
			}
			return v;
		}
		#endregion
	}
}
