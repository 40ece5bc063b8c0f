/*
 * Plain record of one folder as collected by LoadFolder: name, id, parent id and access value; the
 * parameterless constructor starts Name as empty rather than null.
 */
namespace WindowsMobile.Device.Symbian
{
    public class NetworkEntry
    {
        public NetworkEntry()
        {
            Name = string.Empty;
        }

        public NetworkEntry(int id, string name, int parentId)
        {
            Id = id;
            Name = name;
            ParentId = parentId;
        }

        public string Name { get; set; }

        public int Id { get; set; }

        public int ParentId { get; set; }

        public int AccessAuthority { get; set; }
    }
}
