namespace A
{
	using System;

	/// <summary>
	/// Base of a recognized device (TOB): its identity and descriptive values, each change raised
	/// as XH, batched between JU and AU. Members as its callers read them (the readable DeviceNode
	/// of another version shows the same values): NL the device id, PY the serial, SY the friendly
	/// name, XY the user's name, VQ the display name, NY the base device name, IY the brand, RY the
	/// maker, MY the model, UO the revision, PH the platform, JY the driver version, AY the
	/// bootloader, TY the driver id, HY the hardware ids, GY the mode.
	/// </summary>
	public class WOB : TOB, IDisposable
	{
		private string nl, py, sy, xy, ny, iy, ry, my, uo, ay, ty;
		private HOB ph;
		private Version jy = new Version(0, 0);
		private string[] hy;
		private bool isUnknown;
		private ZOB gy;
		private int updateLock;
		private bool updateRequested;

		public event EventHandler XH;

		/// <summary>Takes the id, serial, friendly name, brand, maker, model, platform, bootloader,
		/// driver id and whether the device is unknown.</summary>
		public WOB(string I, string Z, string DL, string LL, string WL, string QL, HOB BL, string VL, string OL, bool PL)
		{
			nl = I;
			py = Z;
			sy = DL;
			iy = LL;
			ry = WL;
			my = QL;
			ph = BL;
			ay = VL;
			ty = OL;
			isUnknown = PL;
		}

		public void Dispose()
		{
			WT(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void WT(bool disposing)
		{
		}

		/// <summary>Begins a batch: XH is held back until the matching AU.</summary>
		public void JU()
		{
			updateLock++;
		}

		/// <summary>Ends a batch; raises one XH when a value changed inside it.</summary>
		public void AU()
		{
			updateLock--;
			if (updateLock == 0 && updateRequested)
			{
				OnChanged();
			}
		}

		/// <summary>Reads the device's values anew (VY).</summary>
		public void BY()
		{
			VY();
		}

		protected virtual void VY()
		{
		}

		private void OnChanged()
		{
			if (updateLock == 0)
			{
				EventHandler handler = XH;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
			updateRequested = updateLock != 0;
		}

		private void Set(ref string field, string value)
		{
			if (!string.Equals(field, value))
			{
				field = value;
				OnChanged();
			}
		}

		public string NL { get { return nl; } set { Set(ref nl, value); } }

		public string PY { get { return py; } set { Set(ref py, value); } }

		public string SY { get { return sy; } set { Set(ref sy, value); } }

		public string XY { get { return xy; } set { Set(ref xy, value); } }

		public string NY { get { return ny; } set { Set(ref ny, value); } }

		public string IY { get { return iy; } set { Set(ref iy, value); } }

		public string RY { get { return ry; } set { Set(ref ry, value); } }

		public string MY { get { return my; } set { Set(ref my, value); } }

		public string UO { get { return uo; } set { Set(ref uo, value); } }

		public string AY { get { return ay; } set { Set(ref ay, value); } }

		public string TY { get { return ty; } set { Set(ref ty, value); } }

		public HOB PH { get { return ph; } set { if (ph != value) { ph = value; OnChanged(); } } }

		public Version JY { get { return jy; } set { if (!object.Equals(jy, value)) { jy = value; OnChanged(); } } }

		public ZOB GY { get { return gy; } set { if (gy != value) { gy = value; OnChanged(); } } }

		public string[] HY { get { return hy; } set { if (hy != value) { hy = value; OnChanged(); } } }

		public bool IsUnknown { get { return isUnknown; } set { isUnknown = value; } }

		/// <summary>No driver file is kept here: the download (OY) is not known.</summary>
		public string ZY { get { return string.Empty; } }

		/// <summary>The maker is known once it is set.</summary>
		public bool YY { get { return !string.IsNullOrEmpty(ry); } }

		/// <summary>The model is known once it is set.</summary>
		public bool EY { get { return !string.IsNullOrEmpty(my); } }

		/// <summary>The display name: the user's name when set, else the model, else the friendly name.</summary>
		public string VQ
		{
			get
			{
				if (!string.IsNullOrEmpty(xy))
				{
					return xy;
				}
				return string.IsNullOrEmpty(my) ? sy : my;
			}
		}

		/// <summary>
		/// The driver download for the device (DeviceNode.SyncSoftware in the other version) rests
		/// on a download cache and catalog address that no part holds; nothing calls it.
		/// </summary>
		public XJN OY(ZALRELIN.Device.SyncCompletedHandler I, object Z)
		{
			throw new NotSupportedException("WOB.OY: the driver download it ran is not in the code");
		}
	}
}
