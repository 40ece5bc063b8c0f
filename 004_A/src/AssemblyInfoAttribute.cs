/*
 * Attribute that takes one string and discards it; it stores nothing.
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
