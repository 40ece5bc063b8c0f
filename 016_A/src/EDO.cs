/*
 * Moves artwork images between bitmaps, per-item files and the ACV artwork collection. Images are
 * resized to 16-bit RGB565 pixel buffers, appended to files under an output folder, and registered
 * in the collection with their byte offset and size; removal cuts those byte ranges back out of
 * the files. Read-back lists entries from the collection, picks the closest size, and turns a
 * stored raw buffer into a cropped BMP. A table from item ID to fixed width, height and byte count
 * drives both directions. Widths are rounded up to even throughout, so each RGB565 row is width *
 * 2 bytes, a multiple of four.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Ports;
using System.Data.SQLite;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace A
{
    internal static class EDO
    {
        public static void I(byte[] bytebuffer, string path)
        {
        }

        /// <summary>
        /// Draws the source into a white-filled width by height RGB565 bitmap and returns its raw
        /// pixel bytes, Stride * Height long. RectangleFitter.Fit may change both rectangles before
        /// drawing; it uses mode VWO.Z for a square target and VWO.I otherwise. With the even
        /// widths callers pass, Stride is width * 2, so width 56 and height 55 give 6160 bytes, the
        /// table's byte count for ID 1061.
        /// </summary>
        private static byte[] ResizeToRgb565(System.Drawing.Bitmap sourceBitmap, int width, int height, int panelImageWidth, int panelImageHeight)
        {
            //Original Bitmap Area
            Rectangle OriginalbitmapRect = new Rectangle(0, 0, sourceBitmap.Width, sourceBitmap.Height);
            //Sized PanelImage and Bitmap
            Rectangle SizedbitmapRect = new Rectangle(0, 0, width, height);
            Bitmap SizedBitmap = new Bitmap(SizedbitmapRect.Width, SizedbitmapRect.Height, System.Drawing.Imaging.PixelFormat.Format16bppRgb565);
            //Area the image is drawn into
            Rectangle DrawbitmapRect = new Rectangle(0, 0, width, height);

            if (DrawbitmapRect.Width == DrawbitmapRect.Height)
            {
                RectangleFitter.Fit(ref OriginalbitmapRect, ref DrawbitmapRect, VWO.Z);
            }
            else
            {
                RectangleFitter.Fit(ref OriginalbitmapRect, ref DrawbitmapRect, VWO.I);
            }

            using (Graphics canvas = Graphics.FromImage(SizedBitmap))
            {
                canvas.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                canvas.FillRectangle(System.Drawing.Brushes.White, SizedbitmapRect);
                canvas.DrawImage(sourceBitmap, DrawbitmapRect, OriginalbitmapRect, GraphicsUnit.Pixel);
            }

            // Lock the bitmap's bits.  
            System.Drawing.Imaging.BitmapData bmpData = SizedBitmap.LockBits(SizedbitmapRect, System.Drawing.Imaging.ImageLockMode.ReadOnly, SizedBitmap.PixelFormat);

            // Get the size of the image data.
            int Size = bmpData.Stride * bmpData.Height;
            byte[] buf = new byte[Size];
            // Copy the RGB data to the Memory Structure.
            System.Runtime.InteropServices.Marshal.Copy(bmpData.Scan0, buf, 0, Size);
            // Unlock the bits.
            SizedBitmap.UnlockBits(bmpData);
            return buf;
        }

        /// <summary>
        /// Appends the buffer, creating the file if needed. fileSize reports the length before the
        /// write, which is the offset where the new data starts. Returns true whenever no exception
        /// escapes.
        /// </summary>
        private static bool AppendToFile(byte[] bytebuffer, string path, out int fileSize)
        {
            fileSize = 0;
            FileStream fs = new FileStream(path, FileMode.Append);
            fileSize = (int)fs.Length;
            fs.Write(bytebuffer, 0, bytebuffer.Length);
            fs.Close();
            return true;
        }

        /// <summary>
        /// Builds one file name per collection item from its ID. The name is "F1" plus the ID when
        /// the QL flag is positive, otherwise the same with "_1" appended, so ID 1055 gives
        /// "F11055" or "F11055_1". The array length is the IL item count.
        /// </summary>
        public static bool I(ACV collection, out string[] collectedImages)
        {
            if (null == collection)
            {
                collectedImages = null;
                return false;
            }
            int thumbnailFlag = 0;
            collection.QL(out thumbnailFlag);

            int itemCount = 0;
            collection.IL(out itemCount);

            collectedImages = new string[itemCount];

            int index = 0;
            int numCollerationID = 0;
            int numItemNumber = 0;
            for (index = 0; index < itemCount; index++)
            {
                int itemResult = collection.JL(index, out numCollerationID, out numItemNumber);
                if (thumbnailFlag > 0)
                {
                    collectedImages[index] = "F1" + numCollerationID;
                }
                else
                {
                    collectedImages[index] = "F1" + numCollerationID + "_1";
                }
            }
            return true;
        }

        /// <summary>
        /// Makes a new, empty artwork database in a new collection for a device generation (SLO's
        /// and WWO's refresh, when the device has none; on true they write it out with
        /// I(ACV, Stream)). Written from those callers: false for a null collection, as every form
        /// here gives. Which member of the engine's collection (ACV, a COM interface whose members
        /// are fixed by their order) makes the database no file shows: of its members no file
        /// calls (I, Z, VL, GL) none takes the generation alone, so a collection the engine does
        /// give fails plainly here.
        /// </summary>
        public static bool I(ACV collection, int generation)
        {
            if (null == collection)
            {
                return false;
            }
            throw new NotSupportedException("the artwork engine's member that makes a new database for device generation " + generation + " is in no file");
        }

        /// <summary>
        /// Returns the next anchor number, BL's value plus one, with 0 read as 100. So 0 gives 101
        /// and 7 gives 8, and a null collection gives 0.
        /// </summary>
        public static int I(ACV collection)
        {
            if (null == collection)
                return 0;
            int numAnchor = 0;
            collection.BL(out numAnchor);
            if (numAnchor == 0)
            {
                numAnchor = 100;
            }
            numAnchor++;

            return numAnchor;
        }

        /// <summary>
        /// Produce the thumbnail.
        /// </summary>
        public static bool I(string[] collectedImages, ACV collection, Bitmap panelImage, long artworkPid, int thumbnailPid, string outPath)
        {
            try
            {
                // Needs a collection and at least one name, and the output folder is created on
                // demand. Any exception below, including one from a null panelImage, is logged
                // with UBO.I(13105) and turns into false.
                if (null == collection || null == collectedImages || collectedImages.Length < 1)
                {
                    return false;
                }
                if (!Directory.Exists(outPath))
                {
                    Directory.CreateDirectory(outPath);
                }

                //Original Bitmap Area & Sized PanelImage
                int panelImageHeight = panelImage.Height;
                int panelImageWidth = panelImage.Width;
                int panelImageSize = panelImageHeight * panelImageWidth;

                // Registers the thumbnail set with the panel's pixel count before any item is
                // written; 320 by 240 gives 76800. NL closes it after the loop.
                collection.OL(artworkPid, thumbnailPid, panelImageSize);

                int numCollerationID = 0;
                int fileSize = 0;

                int padingWidth = 0;
                int padingHeight = 0;
                string[] splitFlag = new string[] { ConstNC.DOUBLE_TAG_KEY, ConstNC.F1_TAG_KEY };
                foreach (string collectedFile in collectedImages)
                {
                    // Only names exactly 13 characters long are written; others are skipped
                    // without error.
                    if (string.IsNullOrEmpty(collectedFile) || collectedFile.Length != 13)
                    {
                        continue;
                    }

                    // The ID is the text after a DOUBLE_TAG_KEY or F1_TAG_KEY separator. A name
                    // with no separator reuses the previous name's ID (0 for the first).
                    // Non-numeric text makes Convert throw, and the whole call fails.
                    string[] spliteString = collectedFile.Split(splitFlag, StringSplitOptions.None);
                    if (spliteString.Length > 1)
                    {
                        numCollerationID = Convert.ToInt32(spliteString[1]);
                    }

                    int width = 0, height = 0, imageSize = 0;
                    EDO.I(numCollerationID, ref width, ref height, ref imageSize);
                    if (height == 0 || width == 0)
                    {
                        width = panelImageWidth;
                        height = panelImageHeight;
                    }
                    // The table leaves the byte count at 0 for ID 1078 and for unknown IDs, so it
                    // is recomputed from the even-rounded width. 80 by 80 gives 80 * 80 * 2 =
                    // 12800, and an unknown ID's 1 by 1 gives 1 * 2 * 2 = 4.
                    if (imageSize == 0)
                    {
                        imageSize = height * (width % 2 + width) * 2;
                    }

                    string fileFullPath = Path.Combine(outPath, collectedFile);
                    // The buffer is appended to outPath/name, and its start offset goes to XL with
                    // the byte count, zero padding and the unrounded width and height. Repeated
                    // writes to one name stack images in that file at rising offsets.
                    byte[] bytebuffer = EDO.ResizeToRgb565(panelImage, width % 2 + width, height, panelImageWidth, panelImageHeight);
                    EDO.AppendToFile(bytebuffer, fileFullPath, out fileSize);
                    collection.XL(thumbnailPid, numCollerationID, fileSize, imageSize, padingWidth, padingHeight, height, width, imageSize, collectedFile);
                }

                collection.NL(thumbnailPid);
            }
            catch (Exception Ex)
            {
                JKN.I(string.Concat(UBO.I(13105), Ex.Message), MKN._W);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Cuts length bytes at offset out of the file by reading it whole and rewriting it.
        /// Example: a 100-byte file with offset 20 and length 30 keeps bytes 0 to 19, moves bytes
        /// 50 to 99 to 20 to 69, and ends at 70 bytes. A missing file returns false and is left
        /// alone.
        /// </summary>
        private static bool RemoveBytesFromFile(int offset, string path, int length)
        {
            try
            {
                if (!File.Exists(path))
                {
                    return false;
                }
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                // An empty file, a length at least the file size, or an offset past the end
                // truncates the file to zero bytes and returns false; the zero-count write adds
                // nothing.
                if (fs.Length <= 0 || fs.Length <= length || fs.Length < offset)
                {
                    fs.Close();
                    fs = new FileStream(path, FileMode.Create);

                    fs.Write(new byte[1] { 0 }, 0, 0);
                    fs.Close();
                    return false;
                }
                byte[] bytebuffer = new byte[fs.Length];
                fs.Read(bytebuffer, 0, (int)fs.Length);

                byte[] bytebuffer2 = new byte[fs.Length - length];
                Array.Copy(bytebuffer, 0, bytebuffer2, 0, offset);
                // When offset plus length runs past the end, a copy throws, and the exception is
                // logged with UBO.I(13188) and gives false.
                Array.Copy(bytebuffer, offset + length, bytebuffer2, offset, bytebuffer2.Length - offset);
                fs.Close();
                fs = new FileStream(path, FileMode.Create);
                fs.Write(bytebuffer2, 0, bytebuffer2.Length);
                fs.Close();
                return true;
            }
            catch (Exception Ex)
            {
                JKN.I(string.Concat(UBO.I(13188), Ex.Message), MKN._W);
                return false;
            }
        }

        /// <summary>
        /// Removes each named item's artwork from its file and from the collection under one
        /// anchor, and requires at least two names. With anchorID 0 the anchor comes from ZL for
        /// artworkPid, and -1 aborts with false; any other anchorID is used as given.
        /// </summary>
        public static bool I(string[] collectedImages, ACV collection, long artworkPid, int anchorID, string outPath)
        {
            try
            {
                if (null == collection || null == collectedImages || collectedImages.Length < 2)
                {
                    return false;
                }

                int numAnchor = 0;
                if (0 == anchorID)
                {
                    collection.ZL(artworkPid, out numAnchor);
                    if (numAnchor == -1)
                    {
                        return false;
                    }
                }
                else
                {
                    numAnchor = anchorID;
                }

                int collerationID = 0;
                int itemID = 0;
                int artworkSize = 0;
                string[] splitFlag = new string[] { ConstNC.DOUBLE_TAG_KEY, ConstNC.F1_TAG_KEY };
                foreach (var obj in collectedImages)
                {
                    if (string.IsNullOrEmpty(obj))
                        continue;
                    string[] spliteString = obj.Split(splitFlag, StringSplitOptions.None);
                    if (spliteString.Length > 1)
                    {
                        itemID = Convert.ToInt32(spliteString[1]);
                    }

                    // Item IDs come from the names as in the thumbnail writer, including reuse of
                    // the last ID. An item is skipped when YL returns -1 or a zero size, or when
                    // TL gives -1.
                    int sizeResult = collection.YL(numAnchor, itemID, out artworkSize);
                    if (sizeResult == -1 || artworkSize == 0)
                        continue;

                    collection.TL(numAnchor, itemID, out collerationID);
                    if (collerationID == -1)
                        continue;

                    // HL runs before the bytes are cut from outPath/name, using TL's value as the
                    // byte offset and YL's size as the length. The cut's result does not stop the
                    // loop, and PL is called on the anchor afterwards.
                    collection.HL(itemID, collerationID);

                    string filePath = Path.Combine(outPath, obj);
                    bool removed = EDO.RemoveBytesFromFile(collerationID, filePath, artworkSize);
                }

                collection.PL(numAnchor);
            }
            catch (Exception Ex)
            {
                JKN.I(string.Concat(UBO.I(13289), Ex.Message), MKN._W);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the collection's serialized database to outStream: WL reports its length and LL
        /// fills a buffer of that size, and a nonzero return from either gives false. A zero length
        /// writes nothing and also gives false. Exceptions, including one from a null stream, are
        /// logged with UBO.I(13376) and give false.
        /// </summary>
        public static bool I(ACV collection, Stream outStream)
        {
            try
            {
                if (null == collection)
                {
                    return false;
                }

                int length = 0;
                int lengthResult = collection.WL(out length);
                if (0 != lengthResult)
                {
                    return false;
                }
                byte[] bytebuffer = new byte[length];
                int readResult = collection.LL(bytebuffer, length);
                if (0 != readResult)
                {
                    return false;
                }

                if (0 != bytebuffer.Length)
                {
                    outStream.Write(bytebuffer, 0, length);
                    return true;
                }
            }
            catch (Exception Ex)
            {
                JKN.I(string.Concat(UBO.I(13376), Ex.Message), MKN._W);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Lists entries no wider than maxWidth. Entry data comes from AL for artworkPid when
        /// thumbnailPid is 0, otherwise from SL for thumbnailPid, and an entry whose call returns
        /// nonzero is dropped. count is the IL item count, not the returned array's length, which
        /// can be shorter. A null collection or a nonzero IL result returns null.
        /// </summary>
        public static YDO[] I(int maxWidth, ACV collection, long artworkPid, int thumbnailPid, string outPath, out int count)
        {
            count = 0;
            if (null == collection)
            {
                return null;
            }

            if (0 != collection.IL(out count))
            {
                return null;
            }
            List<YDO> thumbnailInfos = new List<YDO>();
            for (int index = 0; index < count; index++)
            {
                int numCollerationID = 0;
                int numItemNumber = 0;
                int itemResult = collection.JL(index, out numCollerationID, out numItemNumber);

                int offset;
                int imageSize;
                int heightPadding;
                int widthPadding;
                int itemHeight;
                int itemWidth;
                int imageFormat;
                string filePath = String.Empty;

                if (0 == thumbnailPid)
                {
                    if (collection.AL(artworkPid, numCollerationID, out offset, out imageSize, out heightPadding, out widthPadding, out itemHeight, out itemWidth, out imageFormat, out filePath) != 0)
                        continue;
                }
                else
                {
                    if (collection.SL(thumbnailPid, numCollerationID, out offset, out imageSize, out heightPadding, out widthPadding, out itemHeight, out itemWidth, out imageFormat, out filePath) != 0)
                        continue;
                }
                // Width and height are taken from the ID table. With maxWidth 240, ID 1060 (320
                // wide) is left out and ID 1055 (128 wide) is kept.
                int localwidth = 0, localheight = 0, localsize = 0;
                EDO.I(numCollerationID, ref localwidth, ref localheight, ref localsize);
                if (localheight == 0 || localwidth == 0)
                {
                    localwidth = itemWidth;
                    localheight = itemHeight;
                }
                if (localwidth <= maxWidth)
                {
                    // Every "Artwork\" in the stored path is removed so the file resolves under
                    // outPath, and Artworkpid records whichever pid was used for the lookup.
                    filePath = filePath.Replace(@"Artwork\", string.Empty);
                    YDO thbinfo = new YDO();
                    thbinfo.ArtworkFilePath = Path.Combine(outPath, filePath);
                    if (0 == thumbnailPid)
                    {
                        thbinfo.Artworkpid = artworkPid;
                    }
                    else
                    {
                        thbinfo.Artworkpid = thumbnailPid;
                    }
                    thbinfo.HeigthPading = heightPadding;
                    thbinfo.WidthPading = widthPadding;
                    thbinfo.CollerationID = numCollerationID;
                    thbinfo.Width = localwidth;
                    thbinfo.Height = localheight;
                    thbinfo.ImageSize = imageSize;
                    thbinfo.Offset = offset;

                    thumbnailInfos.Add(thbinfo);
                }
            }

            return thumbnailInfos.ToArray();
        }

        /// <summary>
        /// Reads one entry's raw RGB565 bytes from artworkfile at its Offset and writes them to
        /// thbfile twice, first as a cropped BMP and then as the raw bytes. An empty or Stream.Null
        /// source returns false. When GFV.I(mutualEvent, 80) returns true, MW is called on the
        /// event and the result is false, both on the empty-source path and after the writes.
        /// </summary>
        public static bool I(YDO thbinfo, Stream artworkfile, Stream thbfile, HFV mutualEvent)
        {
            if (artworkfile == Stream.Null || artworkfile.Length <= 0)
            {
                if (GFV.I(mutualEvent, 80))
                {
                    mutualEvent.MW();
                    return false;
                }
                return false;
            }
            artworkfile.Seek(thbinfo.Offset, SeekOrigin.Begin);
            byte[] bytebuffer = new byte[thbinfo.ImageSize];
            artworkfile.Read(bytebuffer, 0, bytebuffer.Length);

            int numType = 0;
            // The bitmap reads (Width rounded up to even) * 2 * Height bytes from a buffer of
            // ImageSize bytes, so ImageSize must be at least that.
            EDO.WriteCroppedBitmap(numType, bytebuffer, thbinfo.Width % 2 + thbinfo.Width, thbinfo.Height, thbinfo.WidthPading, thbinfo.HeigthPading, thbinfo.CollerationID, thbfile);
            thbfile.Write(bytebuffer, 0, bytebuffer.Length);

            if (GFV.I(mutualEvent, 80))
            {
                mutualEvent.MW();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a bitmap over the source's own pixel memory for the area, using the locked
        /// stride and start address. No pixels are copied, so the result is valid only while that
        /// memory lives; WriteCroppedBitmap saves it before freeing the memory.
        /// </summary>
        private static Bitmap CropBitmap(Bitmap sourceBitmap, Rectangle area)
        {
            System.Drawing.Imaging.BitmapData bmDest = sourceBitmap.LockBits(area, System.Drawing.Imaging.ImageLockMode.ReadOnly, sourceBitmap.PixelFormat);

            Bitmap returnBmp = new Bitmap(area.Width, area.Height, bmDest.Stride, bmDest.PixelFormat, bmDest.Scan0);

            sourceBitmap.UnlockBits(bmDest);
            return returnBmp;
        }

        /// <summary>
        /// Picks the entry whose pixel count is closest to width times height and stops at an exact
        /// match; on a tie the later entry wins because the test is &lt;=. For 100 by 100 (10000),
        /// 128 by 128 differs by 6384 and 50 by 50 by 7500, so the 128 entry is chosen. A null
        /// array returns null, and an empty one returns COO.I.
        /// </summary>
        public static YDO I(int width, int height, YDO[] thbInfos)
        {
            long minDifference = long.MaxValue;
            long targetSize = (long)((double)width * (double)height);
            YDO bestMatch = COO.I;
            if (null == thbInfos)
            {
                return null;
            }

            foreach (var obj in thbInfos)
            {
                YDO thbinfo = obj;
                long localsize = Math.Abs(thbinfo.Height * thbinfo.Width - targetSize);
                if (localsize == 0)
                {
                    bestMatch = thbinfo;
                    break;
                }

                if (localsize <= minDifference)
                {
                    bestMatch = thbinfo;
                    minDifference = localsize;
                }
            }
            return bestMatch;
        }

        /// <summary>
        /// Copies the buffer into unmanaged memory and views it as an RGB565 bitmap with rows
        /// itemwidth * 2 bytes long, so itemwidth must be even for a four-byte-aligned stride. It
        /// crops widthpading from the left and right and heightpading from the top and bottom, then
        /// saves the rest as BMP. For 56 by 55 with padding 2 and 1, the kept rectangle is (2, 1,
        /// 52, 53). Errors are logged rather than thrown, and the memory is freed in every case.
        /// </summary>
        private static unsafe void WriteCroppedBitmap(int numType, byte[] inBuffer, int itemwidth, int itemheight, int widthpading, int heightpading, int imageresourceID, Stream outBuffer)
        {
            IntPtr globalmemptr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(inBuffer.Length);
            try
            {
                byte* globalmempointer = (byte*)globalmemptr.ToPointer();

                UnmanagedMemoryStream strearm = new UnmanagedMemoryStream(globalmempointer, inBuffer.Length, inBuffer.Length, FileAccess.ReadWrite);
                try
                {
                    strearm.Write(inBuffer, 0, inBuffer.Length);

                    using (Bitmap SrcBitmap = new Bitmap(itemwidth, itemheight, itemwidth * 2, System.Drawing.Imaging.PixelFormat.Format16bppRgb565, globalmemptr))
                    {
                        try
                        {
                            Bitmap bitmapclone = EDO.CropBitmap(SrcBitmap, new Rectangle(widthpading, heightpading, itemwidth - 2 * widthpading, itemheight - 2 * heightpading));
                            bitmapclone.Save(outBuffer, System.Drawing.Imaging.ImageFormat.Bmp);
                        }
                        catch (Exception Ex)
                        {
                            JKN.I(string.Concat(UBO.I(13462), Ex.Message), MKN._W);
                        }
                    }
                }
                finally
                {
                    strearm?.Dispose();
                }
            }
            catch (Exception Ex)
            {
                JKN.I(string.Concat(UBO.I(13507), Ex.Message), MKN._W);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(globalmemptr);
            }
        }

        /// <summary>
        /// Maps a type number to a fixed list of item IDs. 7 and 9 share one list, as do 11 and 12,
        /// and 6 or any unlisted number leaves the result null.
        /// </summary>
        private static void GetCollerationIDs(int numType, out int[] collerationIDs)
        {
            int size = 0;
            collerationIDs = null;
            switch (numType)
            {
                //album
                case 6:
                    break;

                //Alarm
                case 7:
                case 9:
                    size = 2;
                    collerationIDs = new int[size];
                    collerationIDs[0] = 1027;
                    collerationIDs[1] = 1031;
                    break;

                //Movie
                case 11:
                case 12:
                    size = 3;
                    collerationIDs = new int[size];
                    collerationIDs[0] = 1055;
                    collerationIDs[1] = 1060;
                    collerationIDs[2] = 1061;
                    break;

                //Photo
                case 15:
                    size = 5;
                    collerationIDs = new int[size];
                    collerationIDs[0] = 1055;
                    collerationIDs[1] = 1071;
                    collerationIDs[2] = 1074;
                    collerationIDs[3] = 1078;
                    collerationIDs[4] = 1084;
                    break;

                //Calendar
                case 16:
                    size = 4;
                    collerationIDs = new int[size];
                    collerationIDs[0] = 1056;
                    collerationIDs[1] = 1073;
                    collerationIDs[2] = 1074;
                    collerationIDs[3] = 1078;
                    break;

                //Morecast
                case 17:
                    size = 4;
                    collerationIDs = new int[size];
                    collerationIDs[0] = 1073;
                    collerationIDs[1] = 1074;
                    collerationIDs[2] = 1085;
                    collerationIDs[3] = 1089;
                    break;

                //website
                case 18:
                    size = 5;
                    collerationIDs = new int[size];
                    collerationIDs[0] = 1010;
                    collerationIDs[1] = 1011;
                    collerationIDs[2] = 1013;
                    collerationIDs[3] = 1015;
                    collerationIDs[4] = 1016;
                    break;
            }
        }

        /// <summary>
        /// Sets the fixed width, height and byte count for an item ID, overwriting whatever width
        /// and height came in. The count is width * height * 2, two bytes per RGB565 pixel, with
        /// three exceptions. ID 1061 counts 56 columns for its width of 55, ID 1078 leaves the
        /// count at 0, and any other ID gives 1 by 1 with count 0; the thumbnail writer recomputes
        /// a zero count.
        /// </summary>
        public static void I(int collerationID, ref int width, ref int height, ref int imageSize)
        {
            imageSize = 0;
            switch (collerationID)
            {
                case 3101:
                    width = (height = 512);
                    imageSize = 512 * 512 * 2;
                    break;
                case 3102:
                    width = (height = 256);
                    imageSize = 256 * 256 * 2;
                    break;
                case 3105:
                    width = (height = 640);
                    imageSize = 640 * 640 * 2;
                    break;
                case 3106:
                    width = 112;
                    height = 110;
                    imageSize = 112 * 110 * 2;
                    break;
                case 3107:
                    width = (height = 176);
                    imageSize = 176 * 176 * 2;
                    break;

                //Alarm
                case 1027:
                case 1028:
                    width = (height = 100);
                    imageSize = 100 * 100 * 2;
                    break;
                case 1029:
                    width = (height = 200);
                    imageSize = 200 * 200 * 2;
                    break;
                case 1031:
                    width = (height = 42);
                    imageSize = 42 * 42 * 2;
                    break;

                //movie
                case 1055:
                case 1056:
                case 1068:
                    width = (height = 128);
                    imageSize = 128 * 128 * 2;
                    break;
                case 1060:
                    width = (height = 320);
                    imageSize = 320 * 320 * 2;
                    break;
                case 1061:
                    width = (height = 55);
                    imageSize = 56 * 55 * 2;
                    break;
                //movie
                case 1071:
                case 1073:
                case 1084:
                    width = (height = 240);
                    imageSize = 240 * 240 * 2;
                    break;
                case 1074:
                    width = (height = 50);
                    imageSize = 50 * 50 * 2;
                    break;
                case 1085:
                    width = (height = 88);
                    imageSize = 88 * 88 * 2;
                    break;
                case 1089:
                    width = (height = 58);
                    imageSize = 58 * 58 * 2;
                    break;
                //Website
                case 1010:
                case 1011:
                    width = (height = 240);
                    imageSize = 240 * 240 * 2;
                    break;
                case 1013:
                    width = (height = 100);
                    imageSize = 100 * 100 * 2;
                    break;
                case 1015:
                    width = (height = 58);
                    imageSize = 58 * 58 * 2;
                    break;
                case 1016:
                    width = 58;
                    height = 57;
                    imageSize = 58 * 57 * 2;
                    break;
                case 1078:
                    width = (height = 80);
                    break;
                default:
                    height = (width = 1);
                    break;
            }
        }
    }
}
