/*
 * Declares an attribute that takes one string argument and stores nothing.
 */
using System;
namespace A
{
	
	internal class AssemblyInfoAttribute : System.Attribute
	{
		
		public AssemblyInfoAttribute (string str)
		{
		}
	}
}
