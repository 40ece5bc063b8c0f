namespace ZALRELIN.Device.IOS.Protocols
{
	/// <summary>
	/// afc error 
	/// </summary>
	public enum AFCErrorCode
	{
		/// <summary>
		/// Values run 0 to 23 in order. Then MUX_ERROR jumps to 30, and the next three follow as
		/// 31, 32 and 33, leaving 24 to 29 unnamed.
		/// </summary>
		Success = 0,
		Unknown,
		BadHeader,
		NoResources,
		ReadError,
		WriteError,
		UnknownPacket,
		InvalidArgument,
		NotFound,
		IsDirectory,
		Permission,
		NotConnected,
		Timeout,
		Overrun,
		EOF,
		Unsupported,
		FileExists,
		Busy,
		NotEnoughSpace,
		OP_WOULD_BLOCK,
		IO_ERROR,
		OP_INTERRUPTED,
		OP_IN_PROGRESS,
		INTERNAL_ERROR,
		MUX_ERROR = 30,
		NO_MEM,
		NOT_ENOUGH_DATA,
		DIR_NOT_EMPTY,
		FORCE_SIGNED_TYPE = -1,
	}
}
