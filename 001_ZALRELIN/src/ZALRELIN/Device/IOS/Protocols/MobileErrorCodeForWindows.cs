namespace ZALRELIN.Device.IOS.Protocols {
	/// <summary>
	/// The error code of a restore refused for a wrong backup password, which RestoreTask compares
	/// with the result's "ErrorCode" to ask for the password again. No file holds the enum or gives
	/// the value: ErrBadPassword is put after 0, the success code RestoreTask reads, so that a
	/// finished restore, or a link that ends with no result, is never taken for a wrong password.
	/// </summary>
	public enum MobileErrorCodeForWindows {
		ErrBadPassword = 1,
	}
}
