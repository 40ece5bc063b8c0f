using System;

namespace A
{
	// [YYN] marks extension classes and methods; C# does not take the extension attribute written out.
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Assembly)]
	public sealed class YYNAttribute : Attribute
	{
	}
}
