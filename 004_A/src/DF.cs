namespace A
{
    using System.Collections.Generic;

    /// <summary>
    /// The namespaces in scope of a binary XML document (prefix and URI), with those declared
    /// since the last element began.
    /// </summary>
    public class DF
    {
        private List<KeyValuePair<string, string>> scope = new List<KeyValuePair<string, string>>();

        private int pending;

        public void Push(string prefix, string uri)
        {
            this.scope.Add(new KeyValuePair<string, string>(prefix, uri));
            this.pending++;
        }

        public void Pop()
        {
            if (this.scope.Count > 0)
            {
                this.scope.RemoveAt(this.scope.Count - 1);
            }
        }

        /// <summary>The prefix of a URI, the latest declared first; null when none.</summary>
        public string Prefix(string uri)
        {
            for (int i = this.scope.Count - 1; i >= 0; i--)
            {
                if (this.scope[i].Value == uri)
                {
                    return this.scope[i].Key;
                }
            }
            return null;
        }

        /// <summary>The namespaces declared since the last call, for the element that begins now.</summary>
        public List<KeyValuePair<string, string>> TakeDeclared()
        {
            List<KeyValuePair<string, string>> declared = this.scope.GetRange(this.scope.Count - this.pending, this.pending);
            this.pending = 0;
            return declared;
        }
    }
}
