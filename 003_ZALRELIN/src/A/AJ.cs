namespace A
{
	/// <summary>The user state that a request passes when it has none (AJ.I, null).</summary>
	internal static class AJ
	{
		internal static readonly object I = null;
	}
}
