/*
 * Attribute allowed on any target; its string argument is discarded.
 */
using System;

namespace NetHelper
{
    [AttributeUsage( AttributeTargets.All )]
    class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute( string str )
        {
        }
    }
}
