namespace A
{
    using System.Collections.Generic;

    /// <summary>
    /// A decoded resource table: the packages that the decoder kept.
    /// </summary>
    public class ResourceFile
    {
        private List<PackageDesc> packages = new List<PackageDesc>();

        private List<PackageDesc> mainPackages = new List<PackageDesc>();

        /// <summary>Adds a package; a main package is also one of the table's own.</summary>
        public void Z(PackageDesc package, bool main)
        {
            this.packages.Add(package);
            if (main)
            {
                this.mainPackages.Add(package);
            }
        }

        /// <summary>The table's packages, in the order they were added.</summary>
        public List<PackageDesc> Z()
        {
            return this.packages;
        }
    }
}
