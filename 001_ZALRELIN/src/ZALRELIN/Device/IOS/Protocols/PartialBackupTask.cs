/*
 * Narrows a device backup to part of its files. Before the base task's work runs, it rebuilds the
 * Manifest.mbdb record from the source manifest, keeping only entries whose hashed name is not a
 * key of usefiles. The two check overrides then decide, file by file, whether a file is taken and
 * under which output name. usefiles matches by hashed file name, while usedirs, when set, matches
 * by path prefix and maps to a target folder. If building the filtered record throws or NB returns
 * false, it falls back to a CreateMBFileRecordTask built from the device.
 */
using System;
using A;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Common;

using MBFileRecord = A.BQL;
using IDirectoryInfoSource = A.AUX;
using IDirectoryStorage = A.AUX;
using IFileStreamSource = A.GUX;
using IStreamStorage = A.GDN;

namespace ZALRELIN.Device.IOS.Protocols
{
    public class PartialBackupTask : BackupTask
    {
        /// <summary>
        /// Maps a path prefix to a target folder. OnCheckBackupFile consults it only when usefiles
        /// gives no match. It is null unless set, so prefix matching stays off by default.
        /// </summary>
        protected IDictionary<string, string> usedirs;
        /// <summary>
        /// Hashed names that OnCheckBackupFile accepts and OnCheckIncBackupFile drops. Because
        /// every value is empty, outFileName is left unchanged for these files.
        /// </summary>
        protected IDictionary<string, string> usefiles = new Dictionary<string, string>() {
            { "e946d4c7c068634ec684cf160c038d13d992eac6", string.Empty },
            { "ab3f48319d29da92e2d1501db79cbbadee0c2b6b", string.Empty  },
            { "27fcba9a06442b5297d03ff7b35b7663c4a88d9f", string.Empty  },
            { "b22a56202f6f2df60b90b864b1ccc4587c6a2367", string.Empty  }
        };

        public PartialBackupTask(AMDevice device, IDirectoryInfoSource source, IDirectoryStorage storage,
            AppleBackupOptions options, SyncCompletedHandler completed, object userState)
            : base(device, source, storage, options, completed, userState)
        {
        }

        /// <summary>
        /// Builds the manifest record first, so that it exists before base.I runs.
        /// </summary>
        protected override bool I(object workUserState)
        {
            // add Data,MBFile section
            bool ret = this.AddFileRecord();

            return base.I(workUserState);
        }

        private bool AddFileRecord()
        {
            bool ret = false;
            string fileName = "Manifest.mbdb";

            IFileStreamSource mbdbSource = this.source.DW(fileName);

            // Parsing is attempted only when SL is true on the source. Otherwise ret stays false
            // and the fallback below runs.
            if (mbdbSource.SL)
            {
                try
                {
                    BackupManifest mbdbManifest = new BackupManifest(mbdbSource);

                    List<MBFileRecord> list = new List<MBFileRecord>();

                    foreach (var _v in mbdbManifest.Files.Values)
                    {
                        if (OnCheckIncBackupFile(_v.kg, _v.DL, _v.I))
                        {
                            list.Add(_v);
                        }
                    }

                    fileRecords = list;


                    IStreamStorage mbdbDest = this.storage.DW(fileName);

                    ret = this.NB(new AddMBFileTask(mbdbDest, list, false));
                }
                catch (Exception exp)
                {
                    // An exception while parsing or writing is passed to JKN.I and leaves ret
                    // false, which triggers the fallback below.
                    JKN.I("mbdb", exp);
                }
            }

            if (!ret)
            {
                // Runs when SL was false, when an exception was thrown, or when NB returned false
                // for the filtered list.
                IStreamStorage mbdbDest = this.storage.DW(fileName);

                ret = this.NB(new CreateMBFileRecordTask(this.device, mbdbDest));
            }

            return ret;
        }

        /// <summary>
        /// Returns true when hashFileName is a usefiles key. Failing that, it returns true when
        /// fileName starts with a usedirs key, compared ignoring case.
        /// </summary>
        protected override bool OnCheckBackupFile(string fileName, string hashFileName, ref string outFileName)
        {
            bool ret = false;

            if (this.usefiles != null)
            {
                string usedFileName;
                // TryGetValue sets usedFileName to null on a miss, so outFileName is only replaced
                // by a non-empty stored value.
                ret = this.usefiles.TryGetValue(hashFileName, out usedFileName);
                if (!string.IsNullOrEmpty(usedFileName))
                {
                    outFileName = usedFileName;
                }
            }

            if (this.usedirs != null && !ret)
            {
                foreach (KeyValuePair<string, string> item in this.usedirs)
                {
                    // The first matching prefix wins, in whatever order the dictionary enumerates.
                    if (fileName.StartsWith(item.Key, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The output name is the folder joined with the rest of the cleaned path.
                        // Substring removes item.Key.Length characters from the replaced string,
                        // so this relies on the replacement keeping the length; for example, a key
                        // "Media/" drops the first six characters.
                        outFileName = Path.Combine(item.Value, PathUtility.ReplaceInvalidPathChars(fileName, '_').Substring(item.Key.Length));
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }


        /// <summary>
        /// Acts as the inverse of the usefiles check. It returns false for a hash listed in
        /// usefiles, and true for any other hash, for a null or empty hash, or when usefiles is
        /// null.
        /// </summary>
        protected override bool OnCheckIncBackupFile(string domain, string fileName, string hashFileName)
        {
            bool ret = true;

            if (this.usefiles != null)
            {
                if (!string.IsNullOrEmpty(hashFileName))
                {
                    ret = !usefiles.ContainsKey(hashFileName);
                }
            }

            return ret;
        }
    }
}
