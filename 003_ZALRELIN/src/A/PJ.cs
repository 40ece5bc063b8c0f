namespace A
{
	using ZALRELIN.Device;

	/// <summary>
	/// The hub's background task of its sync manager BX, written from its one caller (BX.JU starts
	/// it once, when the helper app's profile may be updated and the settings allow it): the
	/// helper app's update (ApkUpdateTask: the bundled APK copied, a downloaded one applied, a
	/// newer one fetched) for the current profile, run as a step of this task.
	/// </summary>
	internal class PJ : YMN
	{
		private FV device;

		public PJ(FV device, SyncCompletedHandler completed, object state) : base(completed, state)
		{
			this.device = device;
		}

		protected override bool I(object state)
		{
			return NB(new ApkUpdateTask(ConnectorProfile.Current));
		}
	}
}
