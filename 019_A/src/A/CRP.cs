namespace A
{
	/// <summary>A contact account: name (IB), type (GP), where its data lives (YP), whether entries can be added (EP).</summary>
	public interface CRP
	{
		string IB { get; }
		string GP { get; }
		URP YP { get; }
		bool EP { get; }
	}
}
