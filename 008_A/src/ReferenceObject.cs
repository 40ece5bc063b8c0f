namespace Utility.ComUtility
{
	/// <summary>
	/// The COM-visible disposable base under the name the media wrappers (029) use: NAW, whose
	/// dispose step they override as OnDisposing.
	/// </summary>
	public class ReferenceObject : A.NAW
	{
		protected override void I(bool disposing)
		{
			this.OnDisposing(disposing);
		}

		protected virtual void OnDisposing(bool disposing)
		{
		}
	}
}
