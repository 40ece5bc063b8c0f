namespace A
{
    /// <summary>
    /// A complex value (style, array, plurals): a parent and (name, value) items.
    /// </summary>
    public class SF : XF
    {
        public SF(int parent, EF<int, PF>[] items)
        {
            this.Parent = parent;
            this.Items = items;
        }

        public int Parent { get; private set; }

        public EF<int, PF>[] Items { get; private set; }
    }
}
