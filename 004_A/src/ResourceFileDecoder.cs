/*
 * Decodes a resource table stream into a ResourceFile by reading its packages and keeping one: the
 * only package, or the second of two when the first is named packages. Any other layout throws.
 */
using System;
using System.IO;

namespace A
{
    public class ResourceFileDecoder
    {
        // Methods
        public ResourceFile Decode(Stream stream)
        {
            ResourceFile resourceFile = new ResourceFile();
            try
            {
                this.Decode(stream, resourceFile);
            }
            catch (Exception ex)
            {
                // Every failure, including the no-package case, reaches callers of this overload
                // wrapped in one ApkDecoderException.
                throw new ApkDecoderException("ApkDecoderException.", ex);
            }
            return resourceFile;
        }

        public PackageDesc Decode(Stream stream, ResourceFile res)
        {
            PackageDesc[] array = this.ReadPackages(stream, res, ResourceFileDecoder.log2Enabled);
            PackageDesc packageDesc = null;
            switch (array.Length)
            {
                case 1:
                    packageDesc = array[0];
                    break;
                case 2:
                    if (array[0].PackageName.Equals("packages"))
                    {
                        packageDesc = array[1];
                    }
                    break;
            }
            if (packageDesc == null)
            {
                throw new ApkDecoderException("BinXmlUnit IS NULL!");
            }
            res.Z(packageDesc, true);
            return packageDesc;
        }

        private PackageDesc[] ReadPackages(Stream stream, ResourceFile res, bool headSupported)
        {
            MF.RF rf = MF.I(stream, false, headSupported, res);
            return rf.I();
        }

        /// <summary>
        /// Static flag passed through to the package reader as headSupported; it defaults to false.
        /// </summary>
        public static bool log2Enabled;
    }
}
