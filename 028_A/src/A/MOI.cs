namespace A
{
	/// <summary>
	/// The public key token HQI takes when the assembly has none: no bytes.
	/// </summary>
	internal static class MOI
	{
		internal static byte[] I
		{
			get { return new byte[0]; }
		}
	}
}
