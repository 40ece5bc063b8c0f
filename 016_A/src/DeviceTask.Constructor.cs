namespace A
{
    internal partial class DeviceTask
    {
        /// <summary>
        /// A device's library jobs run on two worker queues; before each job runs, OnItemEvent
        /// ends it when the device is no longer connected.
        /// </summary>
        public DeviceTask(JUV context, IBO primary, IBO secondary)
        {
            this.context = context;
            this.primary = primary;
            this.secondary = secondary;
            primary.BeforeExecute += this.OnItemEvent;
            secondary.BeforeExecute += this.OnItemEvent;
        }
    }
}
