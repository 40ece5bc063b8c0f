namespace A
{
	public enum QFL
	{
		I = 0,
		Z = 1,
		DL = 2,
		LL = 3
	}
}
