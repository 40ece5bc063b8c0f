namespace A
{
	/// <summary>
	/// A folder of the phone's data store as LON.QL lists it: its id and name.
	/// </summary>
	internal class BON
	{
		public BON(int id, string name)
		{
			Id = id;
			Name = name;
		}

		public int Id { get; private set; }

		public string Name { get; private set; }
	}
}
