using System;

namespace A
{
	/// <summary>
	/// Data of a message service change (ZAP.QM, GAP): the conversation, the message, its
	/// number, address and text, and the direction.
	/// </summary>
	public class YAP : EventArgs
	{
		private readonly FAP conversation;

		private readonly DTP message;

		private readonly string number;

		private readonly string address;

		private readonly string text;

		private readonly PTP direction;

		public YAP(FAP conversation, DTP message, string number, string address, string text, PTP direction)
		{
			this.conversation = conversation;
			this.message = message;
			this.number = number;
			this.address = address;
			this.text = text;
			this.direction = direction;
		}
	}
}
