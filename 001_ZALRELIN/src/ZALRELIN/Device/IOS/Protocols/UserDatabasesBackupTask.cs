using System;
using A;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZALRELIN.Common;
using ZALRELIN.Device;

using IDirectoryInfoSource = A.AUX;
using IDirectoryStorage = A.AUX;
using DirectorySource = A.BCX;
using DirectoryStorage = A.BCX;
using OSUtils = A.SystemInfo;

namespace ZALRELIN.Device.IOS.Protocols
{
    public class UserDatabasesBackupTask : PartialBackupTask
    {
        /// <summary>
        /// Keys end in a slash, so only paths inside these directories share their prefix.
        /// </summary>
        private static Dictionary<string, string> UserDBs_Classic =
            new Dictionary<string, string>
            {
                {"/User/Library/Calendar/", "_MobileDomain/Library/Calendar/"},
                {"/User/Media/Recordings/", "_MobileDomain/Media/Recordings/"},
                {"/User/Library/AddressBook/", "_MobileDomain/Library/AddressBook/"},
                {"/User/Library/SMS/", "_MobileDomain/Library/SMS/"},
                {"/User/Library/Voicemail/", "_MobileDomain/Library/Voicemail/"},
                {"/User/Library/CallHistory/", "_MobileDomain/Library/CallHistory/"},
                {"/User/Library/Notes/", "_MobileDomain/Library/Notes/"}
            };

        /// <summary>
        /// The PublicInfo entry maps to the same domain folder as its parent ConfigurationProfiles
        /// entry.
        /// </summary>
        private static Dictionary<string, string> UserDirs_Classic = new Dictionary<string, string>
        {
            {
                "/User/Library/Calendar/Attachments/", "_MobileDomain/Library/Calendar/Attachments/"
                },
            {"/User/Media/PhotoData/Thumbnails/", "_MediaDomain/Media/PhotoData/Thumbnails/"},
            {
                "/User/Library/SMS/Attachments/", "_MobileDomain/Library/SMS/Attachments/"
                },
            {
                "/User/Library/SMS/Drafts/Attachments/", "_MobileDomain/Library/SMS/Drafts/Attachments/"
                },
            {
                "/User/Library/ConfigurationProfiles/", "_MobileDomain/Library/ConfigurationProfiles/"
                },
            {
                "/User/Library/ConfigurationProfiles/PublicInfo", "_MobileDomain/Library/ConfigurationProfiles/"
                }
        };

        /// <summary>
        /// Keys have no trailing slash, so OnCheckIncBackupFile matches them as raw string
        /// prefixes.
        /// </summary>
        private static Dictionary<string, string> UserDirsForCheck = new Dictionary<string, string>
        {
            {"/User/Library/Calendar", "_MobileDomain/Library/Calendar/"},
            {"/User/Library/Recordings", "_MobileDomain/Library/Recordings/"}
        };

        public const string VarMobilePath = "/var/mobile/";
        public const string PrivateVarMobilePath = "/private/var/mobile/";

        internal static bool IsHashedDBsOnly = false;

        private string SmsAttachmentsDirectory;
        private string SmsDraftsAttachmentsDirectory;
        private string HashDBsDirectory;
        private string domain;
        private List<String> SmsAttachments;

        /// <summary>
        /// Uses the same folder as both the source and the storage.
        /// </summary>
        public UserDatabasesBackupTask(AMDevice device, string folderPath, AppleBackupOptions options,
                                       SyncCompletedHandler completed, object userState)
            : this(device, new DirectorySource(folderPath), new DirectoryStorage(folderPath), options, completed, userState)
        { }

        public UserDatabasesBackupTask(AMDevice device, IDirectoryInfoSource source, IDirectoryStorage storage,
                                       AppleBackupOptions options, SyncCompletedHandler completed, object userState)
            : base(device, source, storage, options, completed, userState)
        { }

        /// <summary>
        /// Ignores the device and returns the shared static map itself, not a copy.
        /// </summary>
        private static Dictionary<string, string> GetUsingFiles(AMDevice device)
        {
            return UserDBs_Classic;
        }

        protected override bool I(object workUserState)
        {
            {
                // For example, 5.x and later use /private/var/mobile/ and 4.x uses /var/mobile/.
                // Domain is the same in both branches.
                if (device.Info.ProductVersion.Major >= 5)
                {
                    HashDBsDirectory = PrivateVarMobilePath;
                    domain = "_MobileDomain/";
                }
                else
                {
                    HashDBsDirectory = VarMobilePath;
                    domain = "_MobileDomain/";
                }

                // A new list on each run, so AttachmentFiles holds only the latest run's paths.
                SmsAttachments = new List<string>();
            }

            //Files
            {
                SmsAttachmentsDirectory = FilePath.Combine(HashDBsDirectory, "Library/SMS/Attachments/");
                SmsDraftsAttachmentsDirectory = FilePath.Combine(HashDBsDirectory, "Library/SMS/Drafts/Attachments/");
            }
            Dictionary<string, string> files = GetUsingFiles(device);
            // Entries already in usefiles are kept, and any key that is also in UserDBs_Classic
            // takes this map's value.
            if (usefiles != null)
            {
                foreach (var item in files)
                {
                    usefiles[item.Key] = item.Value;
                }
            }
            else
            {
                usefiles = files;
            }
            //Directories
            if (usedirs != null)
            {
                foreach (var item in UserDirs_Classic)
                {
                    usedirs[item.Key] = item.Value;
                }
            }
            else
            {
                // With no prior map, usedirs becomes the static UserDirs_Classic instance.
                usedirs = UserDirs_Classic;
            }

            // The base work then runs with the merged maps.
            return base.I(workUserState);
        }

        protected override bool OnCheckBackupFile(string fileName, string hashFileName, ref string outFileName)
        {
            // Attachments are recorded and renamed only when the base accepts the file.
            bool result = base.OnCheckBackupFile(fileName, hashFileName, ref outFileName);
            if (result)
            {
                // The two prefixes are disjoint, because the drafts path has Drafts/ before
                // Attachments/. Matching ignores case.
                if (fileName.StartsWith(SmsAttachmentsDirectory, StringComparison.OrdinalIgnoreCase))
                {
                    SmsAttachments.Add(fileName);
                    // The extension is read from a copy with invalid path characters replaced by
                    // '_', so GetExtension gets a usable path.
                    string ext = System.IO.Path.GetExtension(PathUtility.ReplaceInvalidPathChars(fileName, '_'));
                    // The leading separator is trimmed so the directory combines as a relative
                    // path.
                    string dir = System.IO.Path.GetDirectoryName(outFileName).TrimStart(System.IO.Path.DirectorySeparatorChar);

                    // Keeps the base's directory but names the file by the SHA-1 of the full
                    // device path plus its extension, for example <hash>.jpg.
                    string dirForName = Hashing.GetSha1Hash(fileName, Encoding.Unicode, true);
                    string name = System.IO.Path.ChangeExtension(dirForName, ext);

                    outFileName = PathUtility.Combine(dir, name);
                }
                else if (fileName.StartsWith(SmsDraftsAttachmentsDirectory, StringComparison.OrdinalIgnoreCase))
                {
                    // Draft attachments are recorded but keep the name the base chose.
                    SmsAttachments.Add(fileName);
                }
            }
            return result;
        }

        /// <summary>
        /// With no usefiles this returns true. A hashFileName that is a key in usefiles gives
        /// false.
        /// </summary>
        protected override bool OnCheckIncBackupFile(string domain, string fileName, string hashFileName)
        {
            bool result = true;
            if (usefiles != null)
            {
                result = !(usefiles.ContainsKey(hashFileName));
                if (result)
                {
                    if (!String.IsNullOrEmpty(fileName))
                    {
                        // No break, so if several prefixes matched, the last match would set the
                        // result.
                        foreach (var PhotoData in UserDirsForCheck)
                        {
                            if (fileName.StartsWith(PhotoData.Key, StringComparison.InvariantCultureIgnoreCase))
                            {
                                // The part of fileName after the prefix is appended to the mapped
                                // domain path.
                                string dbsPath = PathUtility.Combine(PhotoData.Value, fileName.Substring(PhotoData.Key.Length));
                                // Separators are converted to the host's separator.
                                if (OSUtils.IsWindows)
                                    dbsPath = dbsPath.Replace('/', System.IO.Path.DirectorySeparatorChar);
                                else
                                    dbsPath = dbsPath.Replace('\\', System.IO.Path.DirectorySeparatorChar);

                                // Uses the field this.domain, not the parameter of the same name,
                                // as the hash prefix.
                                var hashbase = FilePath.Combine(this.domain, fileName);
                                var ext1 = System.IO.Path.GetExtension(PathUtility.ReplaceInvalidPathChars(fileName, '_'));
                                string dir = System.IO.Path.GetDirectoryName(dbsPath);
                                string dir2 = System.IO.Path.ChangeExtension(Hashing.GetSha1Hash(hashbase, Encoding.Unicode, true), ext1);

                                // As in OnCheckBackupFile, the mapped directory is kept and the
                                // file name becomes the hash plus the original extension.
                                dbsPath = System.IO.Path.Combine(dir, dir2);

                                result = SCX.Z(source, dbsPath);
                            }
                        }
                    }
                }
            }

            return result;
        }

        public IList<string> AttachmentFiles
        {
            get { return SmsAttachments; }
        }
    }
}
