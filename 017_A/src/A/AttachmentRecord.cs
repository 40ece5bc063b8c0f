/*
 * Holds one attachment's row fields; the name-taking constructor also fills a random id, an
 * upper-case GUID string and a preset MIME type.
 */
using System;

namespace A
{
    internal class AttachmentRecord
    {
        public int id;
        public string guid;
        public string name;
        public string filename;
        public string mime_type;
        public long created_date;
        public long start_date;
        public int transfer_state;
        public long total_bytes;

        public AttachmentRecord()
        {
        }

        public AttachmentRecord(string name)
        {
            // Random is seeded from a fresh GUID's hash, so Next() gives a non-negative int below
            // int.MaxValue.
            id = new Random(Guid.NewGuid().GetHashCode()).Next();
            guid = Guid.NewGuid().ToString().ToUpper();
            mime_type = OHO.I(19314);
            this.name = name;
        }
    }
}
