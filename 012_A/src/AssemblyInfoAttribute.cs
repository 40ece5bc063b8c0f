/*
 * Attribute whose constructor takes a string argument and ignores it, so it stores nothing.
 */
namespace A
{
	using System;

	internal class AssemblyInfoAttribute : Attribute
	{
		public AssemblyInfoAttribute(string str)
		{
		}
	}
}
