namespace ZALRELIN.Device.Android.Protocols.Packets
{
    using System;

    /// <summary>
    /// 表示响应错误的异常
    /// </summary>
    public class ResponseErrorException : Exception
    {
        /// <summary>
        /// Code reported by the device, or 0 when none was given.
        /// </summary>
        int errorCode;	//错误代码

        /// <summary>
        /// 初始化响应错误异常实例
        /// </summary>
        /// <param name="errorCode">错误代码</param>
        /// <param name="errorText">错误说明</param>
        public ResponseErrorException(int errorCode, string errorText)
            : base(errorText)
        {
            this.errorCode = errorCode;
        }

        /// <summary>
        /// 获取错误代码
        /// </summary>
        public int ErrorCode
        {
            get { return errorCode; }
        }
    }
}
