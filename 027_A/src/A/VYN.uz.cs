/*
 * Declares an internal attribute whose constructor accepts a string and discards it, so applying
 * the attribute stores no value.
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
