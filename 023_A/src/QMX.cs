using System;
namespace A {
    /// <summary>
    /// With the parameterless constructor, Key is true, so applying the attribute by itself marks
    /// the member as the key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class QMX : Attribute {
        private bool isKey;

        /// <summary>
        /// Initializes a new instance of the KeyAttribute class.
        /// </summary>
        public QMX() {
            this.isKey = true;
        }

        /// <summary>
        /// Initializes a new instance of the KeyAttribute class.
        /// </summary>
        /// <param name="key">Sets whether the field or property is the key for the class.</param>
        public QMX(bool key) {
            // Passing false lets the attribute be present while explicitly marking the member as
            // not the key.
            this.isKey = key;
        }

        /// <summary>
        /// Gets or sets whether the property or field represents the key field for the class.
        /// </summary>
        public bool Key {
            get { return this.isKey; }
            set { this.isKey = value; }
        }
    }
}
