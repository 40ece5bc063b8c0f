namespace A
{
	/// <summary>An entry of the IQS catalogue as LPB reads it: I the maker, DL the model, Z the
	/// alias, WL the driver version.</summary>
	internal sealed class MQS
	{
		internal sealed class Entry
		{
			public string I { get; }

			public string DL { get; }

			public string Z { get; }

			public string WL { get; }
		}

		public Entry I { get; }
	}
}
