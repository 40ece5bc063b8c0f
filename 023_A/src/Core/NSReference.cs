namespace ZALRELIN.Serialization
{
    /// <summary>
    /// A keyed-archive object reference (the plist "UID" type): the index of another object.
    /// Two references to the same index are equal, so the binary writer can share one copy.
    /// </summary>
    public sealed class NSReference
    {
        private readonly int value;

        public NSReference(int value)
        {
            this.value = value;
        }

        public int Value { get { return value; } }

        public override bool Equals(object obj)
        {
            NSReference other = obj as NSReference;
            return other != null && other.value == value;
        }

        public override int GetHashCode()
        {
            return value;
        }
    }
}
