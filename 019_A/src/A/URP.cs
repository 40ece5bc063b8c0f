namespace A
{
    public enum URP {
        Unknown = 0,
        Local = 1,
        Cloud = 2,
        SIM = 3,
        // The two kinds 003's contact accounts (LX) are told apart by: a plain account and one whose
        // name holds the helper app's marker; no value above has their meaning.
        Standard = 4,
        Special = 5
    }
}
