namespace A
{
	using System;

	/// <summary>
	/// The device-model catalogue LPB reads off Windows (by the parent node's id and the node's
	/// serial). Defined in no part, its data source unknown: a lookup fails plainly. (028's
	/// WmRapiConnection calls other members of a PWS, a sync role store; nothing shows the two are
	/// one class.)
	/// </summary>
	public static class PWS
	{
		public static SWS I(string I, string Z)
		{
			throw new NotSupportedException("device-model catalogue PWS: defined in no part, its data source unknown");
		}
	}
}
