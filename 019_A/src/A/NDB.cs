namespace A
{
    /// <summary>
    /// Base of a connection over USB (002's readable name: UsbConnectionBase): its device is a
    /// device node, and OB(bool) makes the task that re-plugs the device's USB node.
    /// </summary>
    public abstract class NDB : HDB
    {
        protected NDB(DPB device) : base(device, GUQ.FEN)
        {
        }

        public new DPB DB
        {
            get { return (DPB)base.DB; }
        }

        /// <summary>
        /// A task that restarts the device's USB node (GOB.I); it fails when the device has none.
        /// </summary>
        protected internal YMN OB(bool force)
        {
            return new YMN(new OMN((task, state) =>
            {
                GOB node = DB.FY;
                if (node == null)
                    return false;
                node.I(force);
                return true;
            }), null);
        }
    }
}
