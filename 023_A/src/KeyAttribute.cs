using System;

namespace A
{
    /// <summary>
    /// Marks a field or property as a key for PMX: a key member is written even when its value
    /// equals the default object's.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
    public sealed class KeyAttribute : Attribute
    {
        private readonly bool key;

        public KeyAttribute(bool key = true)
        {
            this.key = key;
        }

        public bool Key
        {
            get { return key; }
        }
    }
}
