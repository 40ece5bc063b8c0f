/*
 * Represents the media store of one device: it owns the album list and the playlist list and fills
 * the albums by scanning the device's files. LoadAlbums, reached through SA, clears the albums,
 * groups the files with an accepted extension by folder and makes one album per folder. Each file
 * is wrapped in a YSW and then an ASW item. It sets eq to BackupStarted before the scan and to
 * BackupCompleted after it. QR and JU count items across albums, and the sync entry points throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;


using ZALRELIN.Device;
using ZALRELIN.Device.BlackBerry;


namespace A
{
    class WSW : TAL, XAP, PNP, XNP, DRN, CIN, HIN, FIN
    {
        private static readonly string[] extensions = new string[]
        {
            System.Text.Encoding.UTF8.GetString(new byte[] {46, 109}), 
            ".mp3", 
            string.Empty, 
            ".wma", 
            string.Empty, 
            ".wav", 
            System.Text.Encoding.UTF8.GetString(new byte[] {46, 97, 109}), 
            string.Empty, 
            System.Text.Encoding.UTF8.GetString(new byte[] {46, 97, 97, 99})
        };
        /// <summary>
        /// Built from entries 1 to 8 of extensions, so entry 0 is returned by JW but not accepted
        /// by LoadAlbums. The match is exact and case-sensitive.
        /// </summary>
        private List<string> supportedExtensions = new List<string>() { (extensions[1]), (extensions[2]), (extensions[3]), (extensions[4]), (extensions[5]), (extensions[6]), (extensions[7]), (extensions[8]) };

        NSW albums;

        public WSW(CPW device)
        {
            this.device = device;
            this.albums = new NSW(this);
            this.playlists = new QSW(this);
        }

        public NSW HZ
        {
            get { return this.albums; }
        }

        MAP XAP.HZ
        {
            get { return this.albums; }
        }

        QSW playlists;

        HJP PNP.LR
        {
            get { return this.playlists; }
        }

        public QSW Playlists
        {
            get { return this.playlists; }
        }

        /// <summary>
        /// Sums the item counts of every album; zero when there are none.
        /// </summary>
        public int QR
        {
            get
            {
                int count = 0;
                foreach (RSW album in this.albums)
                {
                    count += album.IG.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// Items in the CallLogs album, or 0 when there is none.
        /// </summary>
        public int JU
        {
            get
            {
                int count = 0;
                RSW album = this.albums.JU;
                if (album != null)
                {
                    count = album.IG.Count;
                }
                return count;
            }
        }

        public XJN LL(SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted, object state)
        {
            throw new NotSupportedException();
        }

        public UIN WL
        {
            get { return UIN.None; }
        }

        public XJN LL(SyncCompletedHandler completed, object state)
        {
            throw new NotSupportedException();
        }

        public HJP LR
        {
            get { return this.playlists; }
        }

        public XJN SW(SyncCompletedHandler completed, object state)
        {
            throw new NotSupportedException();
        }

        public XJN XW(SJP options, SyncCompletedHandler completed, object state)
        {
            throw new NotSupportedException();
        }

        public String[] JW
        {
            get { return extensions; }
        }

        public JXP AW
        {
            get { return null; }
        }

        CPW device;

        public CPW Device
        {
            get { return this.device; }
        }

        public NNP TW
        {
            get { return NNP.CallLogItem | NNP.ApplicationData | NNP.Note | NNP.File; }
        }

        protected override bool SA(YMN args, object state)
        {
            return this.LoadAlbums();
        }

        protected bool LoadAlbums()
        {
            // Clears the albums first so a reload does not keep earlier ones; album ids still
            // continue from NSW's counter.
            this.albums.ListClear();
            this.eq = EIN.BackupStarted;
            JNW[] files = this.Device.JW.DW<JNW>();
            Dictionary<string, List<JNW>> folders = new Dictionary<string, List<JNW>>();

            // With no file list the albums stay empty and the method still returns true.
            if (files != null)
            {
                foreach (JNW file in files)
                {
                    if (string.IsNullOrEmpty(file.LocalPath))
                    {
                        continue;
                    }
                    String extension = Path.GetExtension(file.LocalPath);
                    // The dot is removed for the emptiness check, so a name with no extension gives
                    // an empty string and is skipped.
                    String trimmedExtension = extension.Trim(new char[] { '.' });

                    if (!String.IsNullOrEmpty(trimmedExtension))
                    {
                        // The check uses the extension with its dot, as stored in
                        // supportedExtensions.
                        if (this.supportedExtensions.Contains(extension))
                        {
                            // Grouping uses the directory of file.Path, while the extension and
                            // the file details come from LocalPath.
                            String folder = Path.GetDirectoryName(file.Path);

                            if (!folders.ContainsKey(folder))
                            {
                                folders.Add(folder, new List<JNW>() { file });
                            }
                            else
                            {
                                folders[folder].Add(file);
                            }
                        }
                    }
                }
                if (folders.Count > 0)
                {
                    // One counter runs across all folders, so folders with 3 and 2 files give item
                    // ids 1 to 5.
                    int id = 0;

                    foreach (KeyValuePair<string, List<JNW>> pair in folders)
                    {
                        HNP category = HNP.None;
                        string folderName = Path.GetFileName(pair.Key);

                        // Only a folder named ringtones, in any letter case, gets the Ringtones
                        // category; every other folder gets None.
                        if (folderName.ToLower() == "ringtones")
                        {
                            category = HNP.Ringtones;
                        }
                        RSW album = this.albums.Z(pair.Key, category);

                        foreach (JNW file in pair.Value)
                        {
                            FileInfo info = new FileInfo(file.LocalPath);
                            // The title is the file name without extension, and the creation time
                            // and size come from the local file; every item is given
                            // PhotoType.Photo.
                            YSW song = new YSW(++id, Path.GetFileNameWithoutExtension(info.Name), file.LocalPath, info.CreationTime, PhotoType.Photo, info.Length);
                            ASW item = new ASW(song, album);

                            // Items are added first; only after the loop are the list changes
                            // accepted and DH called on the album.
                            album.IG.Add(item);
                        }
                        ((DataItemList<ASW, NAP>)album.IG).AcceptChanges();
                        album.DH();
                    }
                }
            }

            // Reached only when the scan finishes without an exception; if one is thrown, eq stays
            // at BackupStarted.
            this.eq = EIN.BackupCompleted;
            return true;
        }
    }
}
