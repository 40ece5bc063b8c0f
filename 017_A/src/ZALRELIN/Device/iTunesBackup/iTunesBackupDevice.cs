using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data.SQLite;
using ZALRELIN;
using ZALRELIN.Device;

using A;
namespace ZALRELIN.Device.iTunesBackup
{
	/// <summary>
	/// iTunes sets this data in device backup
	/// </summary>
	public class StatusRecord	{
		public StatusRecord(){}
		public string BackupState{get;set;}
		public DateTime Date{get;set;}
		public bool IsFullBackup{get;set;}
		public string SnapshotState{get;set;}
		public string UUID{get;set;}
		public string Version{get;set;}
	}
	/// <summary>
	/// iTunes sets this data in device backup
	/// </summary>
	public class MainFestRecord
	{
		public MainFestRecord(){}
		/// <summary>
		/// if device backup needs a password
		/// </summary>
		public bool IsEncrypted{get;set;}
		/// <summary>
		/// only if device sdk is GSM based
		/// </summary>
		public string IMEI{get;set;}
		/// <summary>
		/// Display name of device
		/// </summary>
		public string DisplayName{get;set;}
		/// <summary>
		/// iTunes version string
		/// </summary>
		public string iTunesVersion{get;set;}
		/// <summary>
		/// iTunes Version
		/// </summary>
		public Version MyiTunesVersion{get;set;}
		/// <summary>
		/// lockdown record
		/// </summary>
		public LockDown Lockdown{get;set;}
		/// <summary>
		/// last time backup was performed
		/// </summary>
		public DateTime LastBackupDate{get;set;}
	}
	/// <summary>
	/// iTunes sets this data in device backup
	/// </summary>
	public class LockDown
	{
		public LockDown(){}
		/// <summary>
		/// iPhone1,1, iPod1,1 etc
		/// </summary>
		public string ProductType{get;set;}
		/// <summary>
		/// Display Name of device
		/// </summary>
		public string DeviceName{get;set;}
		/// <summary>
		/// serial number of device
		/// </summary>
		public string SerialNumber{get;set;}
		/// <summary>
		/// iPhone OS product version string (ves: ProductVersion)
		/// </summary>
		public string ProductVersion{get;set;}
		/// <summary>
		/// iPhone OS build version (ves: BuildVersion)
		/// </summary>
		public string BuildVersion{get;set;}
		/// <summary>
		/// unique device id (UDID)
		/// </summary>
		public string UniqueDeviceID{get;set;}
	}
}

namespace A
{
    public static class XXO
	{
		static Dictionary<RXO,bool> selections;
		static List<IXO> groups;
		static List<long> selectedIds = new List<long>();
		static FRO device = null;
		static XJN syncJob = null;
		/// <summary>
		/// Returns every backup folder under the backup root that passes SXO.JL(); the root depends
		/// on JEN.LL. A missing root or a folder that fails the check gives no entry, so the result
		/// can be empty but never null.
		/// </summary>
		public static WXP[] I()
		{
			List<WXP> list = new List<WXP>();
			string path;
			if (!JEN.LL)
			{
				path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), OHO.I(1242));
			}
			else
			{
				path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), OHO.I(1333));
			}

			if (System.IO.Directory.Exists(path))
			{
				// Only the first level of subfolders is scanned; each one is treated as a separate
				// backup.
				string[] dirs = System.IO.Directory.GetDirectories(path);
				foreach (string dir in dirs)
				{
					SXO backup = new SXO(dir);
					bool isValid = backup.JL();
					if (isValid)
						list.Add(backup);
				}
			}

			return list.ToArray();
		}
		
		/// <summary>
		/// The device is built once and reused by every later call. A sync already running is
		/// waited on through VB() instead of starting a second one, and a new sync starts only when
		/// the state is neither Syncing nor Synced.
		/// </summary>
		public static NXO nb()
		{
			if (device == null)
			{
				var backup = new SXO(OHO.I(1398));
				device = new FRO(backup,true);
			}
			if (((HIN)device.ZL).SyncState==EIN.Syncing)
			{
				bool finished = syncJob.VB();
			} 
			else if (((HIN)device.ZL).SyncState != EIN.Synced)
			{
				syncJob = ((HIN)device.ZL).I(null, null);
				bool finished = syncJob.VB();
			}
			// The groups array is copied from Groups at this moment, so later changes to the list
			// do not reach this result.
			var result = new NXO(device, Groups.ToArray());
			return result;
		}
		public static List<IXO> Groups { 
			get { 
				if (groups == null)
					groups = new List<IXO>();
				return groups;
			} 
		}
		public static List<long> SelectedIds { get { return selectedIds; } }
		public static Dictionary<RXO, bool> Selections
		{
			get
			{
				if (selections == null)
					selections = new Dictionary<RXO, bool>();
				return selections;
			}
		}
		/// <summary>
		/// Ids of zero or less are never stored. Adding an id already present does nothing, and
		/// removing an absent id does nothing.
		/// </summary>
		public static void I(bool selected,long id)
		{
			if (selected)
			{
				if ((!selectedIds.Contains(id)) && (id>0))
                    selectedIds.Add(id);
			}
			else
			{
				if (id>0)
					selectedIds.Remove(id);
			}
		}
		/// <summary>
		/// The selections can be replaced with null; the Selections getter then creates a new empty
		/// dictionary on the next read.
		/// </summary>
		public static void Z(Dictionary<RXO, bool> value)
		{
			selections = value;
		}
    }

    public class NXO
	{
		IXO[] groups;
		YMP device;
		public NXO(YMP source,IXO[] items)
		{
			groups = items;
			device = source;
		}
		public IXO[] Groups { get { return groups; } }
		public YMP Device { get { return device; } }
	}
}
