/*
 * Marker attribute with no members, for assemblies, classes and methods.
 */
using System;

namespace Atlas.Utility {
[AttributeUsage( AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method )]
public sealed class HideFromCallStackAttribute: Attribute {}
}
