/*
 * Rebuilds the manifest database in a temporary file and copies the result back over it. The
 * existing manifest, when SL reports it present and JL is above zero, is first copied into the
 * temp file. BackupFilesDatabase then opens that file, creating the schema if it is still empty,
 * and every record is inserted inside one transaction. The file is then streamed back into the
 * manifest and deleted on close. The inserts stop once ZL becomes true, and the transaction is
 * then rolled back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using A;

using RLK = A.YMN;
using WXJ = A.GUX;

namespace AMDeviceNET.Data
{
    /// <summary>
    /// Rebuilds the manifest database from a list of file records
    /// </summary>
    class ManifestOptimizer : RLK
    {
        private WXJ _ManifestDb;
        private BackupFilesDatabase _OptWriter;
        private ICollection<OCB> _ReadList;
        private bool _IsNormalizeNames;

        public ManifestOptimizer(WXJ ManifestDb, ICollection<OCB> FileList, bool IsNormalizeNames)
        {
            this._ManifestDb = ManifestDb;
            this._ReadList = FileList;
            this._IsNormalizeNames = IsNormalizeNames;
        }

        protected override bool I(object State)
        {
            JKN.I("Optimizing manifest database", MKN.Info);
            bool success = false;
            try
            {
                // GetTempFileName creates a zero-byte file; with no manifest to copy it stays
                // empty, so BackupFilesDatabase treats it as new and builds the Files table.
                string m_NewFile = Path.GetTempFileName();
                bool copied = true;

                if (this._ManifestDb.SL)
                {
                    if (this._ManifestDb.JL > 0L)
                    {
                        using (Stream src = this._ManifestDb.HL(FileOptions.SequentialScan))
                        {
                            using (FileStream dest = File.Create(m_NewFile))
                            {
                                copied = this.NB(QDN.cs(src, dest));
                            }
                        }
                    }
                }
                // A copy that fails or is cancelled leaves the manifest as it is.
                if (!copied)
                {
                    File.Delete(m_NewFile);
                    return false;
                }

                // Create a new database
                BackupFilesDatabase converter = this._OptWriter = new BackupFilesDatabase(m_NewFile);
                try
                {
                    this._OptWriter.ApplyPragmas();

                    // Do inserts in a transaction
                    var t = this._OptWriter.BeginTransaction();
                    foreach (var record in this._ReadList)
                    {
                        if (this.ZL)
                            break;

                        // A failing record, such as one whose fileID is already present from the
                        // copied manifest, is logged and skipped so that one bad row does not
                        // abort the transaction.
                        try
                        {
                            this._OptWriter.InsertRecord(record);
                        }
                        catch (Exception e)
                        {
                            JKN.I(e);
                        }
                    }
                    // After a rollback the temp file holds only the copied manifest or the empty
                    // schema, and it is still copied back below.
                    if (!this.ZL)
                        t.Commit();
                    else
                        t.Rollback();
                }
                finally
                {
                    ((IDisposable)converter).Dispose();
                }

                // DeleteOnClose removes the temp file when this stream closes, whether or not the
                // copy succeeded.
                using (FileStream src = new FileStream(m_NewFile, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.DeleteOnClose))
                {
                    this._ManifestDb.IL();
                    using (Stream dest = this._ManifestDb.ZL(FileOptions.SequentialScan))
                    {
                        dest.SetLength(0);
                        dest.Position = 0;

                        success = this.NB(QDN.cs(src, dest));
                    }
                }
                // Success needs the copy back and the manifest existing afterwards, read afresh
                // (the facts read before it was written are kept).
                this._ManifestDb.NL();
                success = success && this._ManifestDb.SL;
                JKN.I("Finished optimizing manifest database", MKN.Info);
            }
            catch (Exception e)
            {
                JKN.I("Error while optimizing manifest database", e);
                this._ManifestDb.IL();
                throw;
            }
            return success;
        }

        private void SortFilesList(List<OCB> files)
        {
            // Orders by kl, then by AB when kl is equal, using culture-sensitive string.Compare;
            // for example, (a, z) sorts before (b, a).
            files.Sort(delegate(OCB first, OCB second)
            {
                int res;
                res = string.Compare(first.kl, second.kl);
                if (res == 0)
                {
                    res = string.Compare(first.AB, second.AB);
                }
                return res;
            });
        }
    }
}
