/*
 * A resource ID split into package (top byte), type (next byte) and entry (low 16 bits), so
 * 0x7F020001 gives package 0x7F, type 2 and entry 1. Equality and hashing use only Id.
 */
namespace A
{
    public class ResId
    {
        // Methods
        public ResId(int typeId) : this(typeId >> 24, typeId >> 16 & 255, typeId & 65535, typeId)
        {
        }

        public ResId(int packageId, int typeIndex, int entryIndex, int resId)
        {
            this.PackageId = packageId;
            this.TypeIndex = typeIndex;
            this.EntryIndex = entryIndex;
            this.Id = resId;
        }

        public override string ToString()
        {
            // Prints the ID as eight hex digits, for example @0x7F020001.
            return string.Format("@0x{0:X8}", this.Id);
        }

        public override int GetHashCode()
        {
            int hash = 7;
            // Equal Ids give equal hashes, matching Equals.
            return 59 * hash + this.Id;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (base.GetType() != obj.GetType())
            {
                return false;
            }
            ResId other = (ResId)obj;
            return this.Id == other.Id;
        }

        // Fields
        public int PackageId;

        public int TypeIndex;

        public int EntryIndex;

        public int Id;
    }
}
