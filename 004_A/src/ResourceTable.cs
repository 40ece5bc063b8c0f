namespace A
{
    /// <summary>
    /// Resolves the resource references of a binary XML document through the current package.
    /// </summary>
    public class ResourceTable
    {
        private PackageDesc package;

        /// <summary>Sets the package that references are resolved in.</summary>
        public void Z(PackageDesc package)
        {
            this.package = package;
        }

        /// <summary>"@type/name" for a resource id of the package; null when it is not there.</summary>
        public string I(int id)
        {
            if (this.package == null)
            {
                return null;
            }
            TypeStruct typeStruct = this.package.GetTypeStruct(new ResId(id));
            if (typeStruct == null)
            {
                return null;
            }
            return string.Concat("@", typeStruct.GetTypePool().c_, "/", typeStruct.Name);
        }
    }
}
