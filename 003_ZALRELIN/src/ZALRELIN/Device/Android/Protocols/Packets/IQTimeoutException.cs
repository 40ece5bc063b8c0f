namespace ZALRELIN.Device.Android.Protocols.Packets
{
    using System;

    /// <summary>
    /// IQ查询超时异常
    /// </summary>
    public class IQTimeoutException : Exception
    {
        /// <summary>
        /// 初始化IQ查询超时异常的实例
        /// </summary>
        public IQTimeoutException()
            : base()
        { }
    }
}
