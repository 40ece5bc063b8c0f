/*
 * Declares an attribute that takes one string argument and keeps none of it.
 */
using System;

namespace A
{
    class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {

        }
    }
}
