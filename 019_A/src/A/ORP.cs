namespace A
{
    public enum ORP {
        None = 0,
        Preset = 1,
        User = 2,
        I = 3,
		// 005's name for every kind (preset and user).
		ALL = I
    }
}
