/*
 * Holds descriptive data for one device, such as its serial number, names, brand, manufacturer,
 * model and driver identifiers, and raises PropertyChanged when a setter changes a value.
 * Notifications can be batched: BeginUpdate and EndUpdate move a counter, OnPropertyChanged defers
 * the event while the counter is nonzero, and EndUpdate raises one event once it returns to zero
 * after a deferred change. PerformCopyKnownValuesFrom merges another node's values into empty
 * fields, and DisplayName builds a label from those fields. SyncSoftware lets callers share one
 * in-flight driver download, which tries the hardware ids, then the driver id, then a catalog
 * address.
 */
namespace A
{
	using OZW.Z;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using ZALRELIN.Device;

	public class DeviceNode : IDeviceNode, ISoftwareSyncDevice, IDisposable
	{
		private string _serialNumber;

		private string _deviceDescription;

		private string _friendlyName;

		private string _brand;

		private string _manufacturer;

		private string _model;

		private string _customName;

		private string _baseDeviceName;

		private string _bootloader;

		private string _driverId;

		/// <summary>
		/// When set and non-empty, driver lookup tries these ids in order instead of the driver id;
		/// the setter also copies the first id into DriverId.
		/// </summary>
		private string[] _hardwareIds;

		/// <summary>
		/// Output path of the last successful driver download; it is passed by ref into GetDriver
		/// and DriverFilePath prefers it over the cache lookup.
		/// </summary>
		private string _driverFilePath;

		private string _revision;

		private Version _driverVersion;

		/// <summary>
		/// Must be true before RunSyncSoftwareTask tries the catalog address.
		/// </summary>
		private bool _isManufacturerCompatibleWithWindows;

		/// <summary>
		/// True when a notification was held back because an update batch was open; EndUpdate reads
		/// it to raise one event at the end.
		/// </summary>
		private bool _updateRequested;

		/// <summary>
		/// Nesting depth of BeginUpdate calls; every BeginUpdate needs a matching EndUpdate, and
		/// events are raised only while the depth is zero.
		/// </summary>
		private int _onDemandUpdateLock;

		/// <summary>
		/// Becomes true only after the catalog fallback finds a driver; the DriverId setter clears
		/// it.
		/// </summary>
		private bool _isCatalogDriver;

		private DeviceConnectionMode _connectionMode;

		private ModeAppType _appType;

		/// <summary>
		/// The download task now running, which concurrent SyncSoftware callers share;
		/// OnSyncCompleted clears it.
		/// </summary>
		private SyncTask _syncTask;

		private readonly DeviceTaskManager _manager;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isUnknown;

		/// <summary>
		/// Maps normalized manufacturer aliases to the name that DisplayName shows; more than one
		/// alias can map to the same name.
		/// </summary>
		private static Dictionary<string, string> m_ManufacturerMap = new Dictionary<string, string>
		{
			{ "ManufacturerAlias1", "Manufacturer1" },
			{ "ManufacturerAlias2", "Manufacturer2" },
			{ "ManufacturerAlias3", "Manufacturer2" },
			{ "ManufacturerAlias4", "Manufacturer3" },
			{ "ManufacturerAlias5", "Manufacturer4" }
		};

		public event EventHandler PropertyChanged;

		~DeviceNode()
		{
			Dispose(true);
		}

		public void Dispose()
		{
			Dispose(true);
			// Finalization is suppressed because the disposal path has already run.
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		public void BeginUpdate()
		{
			_onDemandUpdateLock++;
		}

		/// <summary>
		/// Example: BeginUpdate twice, then setting Model and Brand, defers both events. The first
		/// EndUpdate leaves the depth at 1 and raises nothing; the second brings it to 0 and raises
		/// a single PropertyChanged.
		/// </summary>
		public void EndUpdate()
		{
			_onDemandUpdateLock--;
			if (_onDemandUpdateLock == 0 && _updateRequested)
			{
				OnPropertyChanged(EventArgs.Empty);
			}
		}

		public virtual void Refresh()
		{
		}

		protected virtual void RefreshCore()
		{
		}

		public override string ToString()
		{
			return DisplayName;
		}

		/// <summary>
		/// Any IDeviceNode is equal when the serial numbers match ignoring case, including when
		/// both are null; any other object falls back to reference equality.
		/// </summary>
		public override bool Equals(object obj)
		{
			IDeviceNode deviceNode = obj as IDeviceNode;
			if (deviceNode != null)
			{
				return string.Equals(deviceNode.SerialNumber, _serialNumber, StringComparison.OrdinalIgnoreCase);
			}
			return base.Equals(obj);
		}

		/// <summary>
		/// Hashes on the serial number when one is set, otherwise on object identity.
		/// </summary>
		public override int GetHashCode()
		{
			if (!string.IsNullOrEmpty(_serialNumber))
			{
				return _serialNumber.GetHashCode();
			}
			return base.GetHashCode();
		}

		/// <summary>
		/// Fills this node's empty fields from another IDeviceNode, then strips a leading brand or
		/// manufacturer from Model; anything that is not an IDeviceNode is ignored. The whole merge
		/// runs inside one update batch, so listeners see at most one PropertyChanged at the end.
		/// </summary>
		public virtual void PerformCopyKnownValuesFrom(object other)
		{
			IDeviceNode deviceNode = other as IDeviceNode;
			if (deviceNode == null)
			{
				return;
			}
			BeginUpdate();
			try
			{
				if (string.IsNullOrEmpty(SerialNumber))
				{
					// The serial number is written straight to the field, so it raises no event of
					// its own.
					_serialNumber = deviceNode.SerialNumber;
				}
				if (!string.IsNullOrEmpty(deviceNode.Manufacturer) && string.IsNullOrEmpty(Manufacturer))
				{
					Manufacturer = deviceNode.Manufacturer;
				}
				if (!string.IsNullOrEmpty(deviceNode.Brand) && string.IsNullOrEmpty(Brand))
				{
					Brand = deviceNode.Brand;
				}
				if (!string.IsNullOrEmpty(deviceNode.Model) && string.IsNullOrEmpty(Model))
				{
					Model = deviceNode.Model;
				}
				// Unlike the string fields, ConnectionMode is overwritten whenever the other node
				// holds a non-default value.
				if (deviceNode.ConnectionMode != default(DeviceConnectionMode))
				{
					ConnectionMode = deviceNode.ConnectionMode;
				}
				if (!string.IsNullOrEmpty(deviceNode.Bootloader) && string.IsNullOrEmpty(_bootloader))
				{
					Bootloader = deviceNode.Bootloader;
				}
				if (!string.IsNullOrEmpty(deviceNode.DriverId) && string.IsNullOrEmpty(_driverId))
				{
					DriverId = deviceNode.DriverId;
				}
				// The other node's base device name is taken whenever this node has none, even if
				// the other's value is empty too.
				if (string.IsNullOrEmpty(BaseDeviceName) && string.IsNullOrEmpty(_baseDeviceName))
				{
					BaseDeviceName = deviceNode.BaseDeviceName;
				}
				if (!string.IsNullOrEmpty(deviceNode.FriendlyName) && string.IsNullOrEmpty(_friendlyName))
				{
					FriendlyName = deviceNode.FriendlyName;
				}
				// IsUnknown is always copied, whatever this node held before.
				IsUnknown = deviceNode.IsUnknown;
				// Example: Brand "Acme", Manufacturer "Acme Corp" and Model " Acme Z10 " trim to
				// "Acme Z10". Dropping the brand prefix, ignoring case, gives " Z10", which does
				// not start with "Acme Corp", so " Z10" is stored with no further trim.
				string text = Model;
				if (!StringHelper.IsBlank(text))
				{
					text = text.Trim();
					string brand = Brand;
					if (!string.IsNullOrEmpty(brand) && text.StartsWith(brand, StringComparison.CurrentCultureIgnoreCase))
					{
						text = text.Substring(brand.Length);
					}
					string manufacturer = Manufacturer;
					if (!string.IsNullOrEmpty(manufacturer) && text.StartsWith(manufacturer, StringComparison.CurrentCultureIgnoreCase))
					{
						text = text.Substring(manufacturer.Length);
					}
					Model = text;
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		/// <summary>
		/// Returns the task already running, with the callback added to it, or starts a new one.
		/// The new task's completion handler combines OnSyncCompleted, which clears _syncTask, with
		/// the caller's callback, so the first call after completion starts a fresh download.
		/// </summary>
		public IAsyncRequest SyncSoftware(SyncCompletedHandler callback, object asyncContext)
		{
			SyncTask syncTask = _syncTask;
			if (syncTask != null)
			{
				syncTask.AddCompletedCallback(callback, asyncContext);
				return syncTask;
			}
			SyncTask newTask = new SyncTask(new SyncTaskHandler(RunSyncSoftwareTask), null, (SyncCompletedHandler)Delegate.Combine(new SyncCompletedHandler(OnSyncCompleted), callback), asyncContext);
			// Stored before the task is queued and started, so a call that arrives while it runs
			// joins it instead of starting another.
			_syncTask = newTask;
			_manager.QueueAsyncTask(newTask);
			newTask.StartAsyncTask();
			return newTask;
		}

		private void OnSyncCompleted(object o, SyncCompletedEventArgs e)
		{
			_syncTask = null;
		}

		/// <summary>
		/// Task body: finds a driver file and, on success, publishes its path as the task's
		/// ReturnValue. When hardware ids are present they are the only source tried; otherwise it
		/// tries the driver id, then a catalog address built from the model.
		/// </summary>
		private bool RunSyncSoftwareTask(SyncTask engine, object context)
		{
			bool flag = false;
			if (_hardwareIds != null && _hardwareIds.Length > 0)
			{
				flag = GetDriver(engine, ref _driverFilePath);
			}
			else
			{
				flag = GetDriver(engine, _driverId, ref _driverFilePath);
				if (!flag)
				{
					string model = Model;
					if (_isManufacturerCompatibleWithWindows && !string.IsNullOrEmpty(model) && IsModelKnown)
					{
						// The catalog address keeps only the scheme and host of the configured
						// base URI, and '>' characters are removed from the model before it goes
						// into the query.
						Uri uri = new Uri(ControlPanelSettings.WMWUBaseUri);
						string text = string.Format("{0}://{1}/PKMSDeviceAPI/MSDeviceContent.cab?device={2}", uri.Scheme, uri.Host, model.Replace(">", string.Empty));
						flag = GetDriver(engine, text, ref _driverFilePath);
						if (flag)
						{
							// DriverId must be set before the flag, because its setter resets
							// _isCatalogDriver to false.
							DriverId = text;
							_isCatalogDriver = true;
						}
					}
				}
			}
			if (flag)
			{
				engine.ReturnValue = _driverFilePath;
			}
			return flag;
		}

		/// <summary>
		/// Tries each hardware id in array order and stops at the first successful download; an
		/// empty array returns false.
		/// </summary>
		private bool GetDriver(SyncTask engine, ref string filePath)
		{
			bool result = false;
			string[] hardwareIds = _hardwareIds;
			foreach (string text in hardwareIds)
			{
				result = GetDriver(engine, text, ref filePath);
				if (result)
				{
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Requests driverPath through the download cache in cached mode and, on success, writes
		/// the output path to filePath. An empty path returns false without a request and leaves
		/// filePath unchanged.
		/// </summary>
		private bool GetDriver(SyncTask engine, string driverPath, ref string filePath)
		{
			bool result = false;
			if (!string.IsNullOrEmpty(driverPath))
			{
				DownloadRequest request = DownloadCache.CreateRequest(ControlPanelSettings.WUCacheDirectory, driverPath, DownloadMode.Cached, null);
				result = engine.ProcessRequest(request);
				if (result)
				{
					filePath = request.OutputFilePath;
				}
			}
			return result;
		}

		/// <summary>
		/// Raises PropertyChanged only outside an update batch; inside one it just records that an
		/// event is owed. The flag clears whenever the depth is zero, so EndUpdate raises at most
		/// one event.
		/// </summary>
		public void OnPropertyChanged(EventArgs e)
		{
			if (_onDemandUpdateLock == 0)
			{
				EventHandler propertyChanged = PropertyChanged;
				if (propertyChanged != null)
				{
					propertyChanged(this, e);
				}
			}
			_updateRequested = _onDemandUpdateLock != 0;
		}

		public string SerialNumber
		{
			get
			{
				return _serialNumber;
			}
			set
			{
				if (!string.Equals(value, _serialNumber))
				{
					_serialNumber = value;
					OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		public virtual string FriendlyName
		{
			get
			{
				return _friendlyName;
			}
			set
			{
				if (!string.Equals(value, _friendlyName))
				{
					_friendlyName = value;
					// The first friendly name also seeds DeviceDescription, which has no setter;
					// later friendly names leave it unchanged.
					if (string.IsNullOrEmpty(_deviceDescription))
					{
						_deviceDescription = value;
					}
					OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		public string DeviceDescription
		{
			get
			{
				return _deviceDescription;
			}
		}

		public string CustomName
		{
			get
			{
				return _customName;
			}
			set
			{
				if (!string.Equals(value, _customName))
				{
					_customName = value;
					OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Uses CustomName when it is not blank. Otherwise it strips a leading brand, or else a
		/// leading manufacturer, from the trimmed model with a case-sensitive check. It then
		/// prefixes the manufacturer or brand with '&gt;' unless the model already starts with it,
		/// and appends the base device name and any mode suffix.
		/// </summary>
		public virtual string DisplayName
		{
			get
			{
				string displayName = CustomName;
				if (StringHelper.IsBlank(displayName))
				{
					string text = Model;
					string text2 = Brand;
					string text3 = Manufacturer;
					string value;
					// The manufacturer is normalized and trimmed before the alias lookup; a value
					// with no entry is used as it stands.
					if (text3 != null && m_ManufacturerMap.TryGetValue(StringHelper.Normalize(text3).Trim(), out value))
					{
						text3 = value;
					}
					string text4 = BaseDeviceName;
					if (!string.IsNullOrEmpty(text))
					{
						text = text.Trim();
						if (!string.IsNullOrEmpty(text2) && text.StartsWith(text2))
						{
							text = text.Substring(text2.Length);
						}
						else if (!string.IsNullOrEmpty(text3) && text.StartsWith(text3))
						{
							text = text.Substring(text3.Length);
						}
					}
					// Example: Manufacturer "Acme", no brand and Model "Acme X1". Stripping leaves
					// " X1", which does not start with "Acme", so the label becomes "Acme> X1".
					if (!string.IsNullOrEmpty(text))
					{
						if (!string.IsNullOrEmpty(text3) && !text.StartsWith(text3, StringComparison.CurrentCultureIgnoreCase))
						{
							displayName = text3 + ">" + text;
						}
						else if (!string.IsNullOrEmpty(text2) && !text.StartsWith(text2, StringComparison.CurrentCultureIgnoreCase))
						{
							displayName = text2 + ">" + text;
						}
						else
						{
							displayName = text;
						}
					}
					// The base name is appended unless the remaining model text already starts
					// with it; with BaseDeviceName "Base" the example above gives "Acme> X1 (Based
					// on Base)".
					if (!string.IsNullOrEmpty(text4) && (text == null || !text.StartsWith(text4)))
					{
						displayName = displayName + " (Based on " + text4 + ")";
					}
					if (string.IsNullOrEmpty(displayName))
					{
						displayName = "Unnamed Device";
					}
					// For any AppType other than the three listed, str stays empty, and every
					// string ends with the empty string, so nothing is appended. A mode suffix is
					// added with no separator, and only if it is not already there.
					string str = string.Empty;
					switch (AppType)
					{
					case ModeAppType.Recovery:
						str = "Recovery Mode";
						break;
					case ModeAppType.DFU:
						str = "DFU Mode";
						break;
					case ModeAppType.Bootloader:
						str = "Bootloader Mode";
						break;
					}
					if (!displayName.EndsWith(str, StringComparison.InvariantCultureIgnoreCase))
					{
						displayName = displayName + str;
					}
				}
				return displayName;
			}
		}

		public string BaseDeviceName
		{
			get
			{
				return _baseDeviceName;
			}
			set
			{
				if (!string.Equals(value, _baseDeviceName))
				{
					_baseDeviceName = value;
					OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		public string Brand
		{
			get
			{
				return _brand;
			}
			set
			{
				if (!string.Equals(value, _brand))
				{
					_brand = value;
					OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		public string Manufacturer
		{
			get
			{
				return _manufacturer;
			}
			set
			{
				if (!string.Equals(value, _manufacturer))
				{
					_manufacturer = value;
					OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		public string Model
		{
			get
			{
				return _model;
			}
			set
			{
				if (!string.Equals(value, _model))
				{
					_model = value;
					OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		public string Revision
		{
			get
			{
				return _revision;
			}
			set
			{
				if (!string.Equals(value, _revision))
				{
					_revision = value;
					OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		public DeviceConnectionMode ConnectionMode
		{
			get
			{
				return _connectionMode;
			}
			set
			{
				if (value != _connectionMode)
				{
					_connectionMode = value;
					OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		public Version DriverVersion
		{
			get
			{
				return _driverVersion;
			}
			set
			{
				if (!object.Equals(_driverVersion, value))
				{
					_driverVersion = value;
					OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		public string Bootloader
		{
			get
			{
				return _bootloader;
			}
			set
			{
				if (!string.Equals(value, _bootloader))
				{
					_bootloader = value;
					OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		public string DriverId
		{
			get
			{
				return _driverId;
			}
			set
			{
				if (!string.Equals(value, DriverId))
				{
					_driverId = value;
					// Any change of driver id, including the catalog fallback's own assignment,
					// marks the driver as not coming from the catalog.
					_isCatalogDriver = false;
					OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		public string[] HardwareIds
		{
			get
			{
				return _hardwareIds;
			}
			set
			{
				// Arrays are compared by reference, so a new array holding the same ids still runs
				// the setter.
				if (value == _hardwareIds)
				{
					return;
				}
				// The setter raises nothing itself; the only event comes from a DriverId change,
				// held until EndUpdate. A null or empty array sets DriverId to the empty string.
				BeginUpdate();
				try
				{
					_hardwareIds = value;
					string str = (value != null && value.Length > 0) ? _hardwareIds[0] : string.Empty;
					DriverId = str;
				}
				finally
				{
					EndUpdate();
				}
			}
		}

		/// <summary>
		/// Prefers the path of the last download. Otherwise it looks up the cached file for
		/// DriverId and returns it only if it exists and is not empty; if neither applies it
		/// returns the empty string.
		/// </summary>
		public string DriverFilePath
		{
			get
			{
				if (!string.IsNullOrEmpty(_driverFilePath))
				{
					return _driverFilePath;
				}
				if (!string.IsNullOrEmpty(_driverId))
				{
					string text = DownloadCache.GetCachedFilePath(_driverId, ControlPanelSettings.WUCacheDirectory);
					if (!string.IsNullOrEmpty(text))
					{
						FileInfo fileInfo = new FileInfo(text);
						if (fileInfo.Exists && fileInfo.Length > 0)
						{
							return text;
						}
					}
				}
				return string.Empty;
			}
		}

		public ModeAppType AppType
		{
			get
			{
				return _appType;
			}
			set
			{
				if (value != _appType)
				{
					_appType = value;
					OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		public bool IsManufacturerKnown
		{
			get
			{
				if (!string.IsNullOrEmpty(_manufacturer) && !string.Equals(_manufacturer, "Unknown", StringComparison.OrdinalIgnoreCase))
				{
					return !string.Equals(_manufacturer, "7.5.0.0", StringComparison.InvariantCultureIgnoreCase);
				}
				return false;
			}
		}

		/// <summary>
		/// False for an empty model and for each listed placeholder, compared ignoring case.
		/// </summary>
		public bool IsModelKnown
		{
			get
			{
				if (!string.IsNullOrEmpty(_model) && !string.Equals(_model, "Unknown", StringComparison.OrdinalIgnoreCase) && !string.Equals(_model, "Windows Driver Package", StringComparison.OrdinalIgnoreCase) && !string.Equals(_model, "Already Installed", StringComparison.OrdinalIgnoreCase))
				{
					return !string.Equals(_model, "Not Available", StringComparison.OrdinalIgnoreCase);
				}
				return false;
			}
		}

		/// <summary>
		/// A plain flag that raises no change event, unlike the other setters.
		/// </summary>
		public bool IsUnknown
		{
			get
			{
				return isUnknown;
			}
			set
			{
				isUnknown = value;
			}
		}
	}
}
