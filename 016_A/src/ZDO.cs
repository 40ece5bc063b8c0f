/*
 * Models one removable player drive described by a DPB record. It turns the product string into
 * HDO type codes, finds the drive root, reads serial and model numbers from marker-delimited text
 * in files on that drive, and reports identity, space and storage figures as property
 * dictionaries. Z() runs setup: InitDevice calls FillDeviceInfo, FindDeviceRoot, the model-number
 * fallbacks and BuildDeviceId, and Z then creates the internal database and reads block counts. LL
 * and the lazy getters refill fields from the info file that WriteDeviceInfoFile writes. Database
 * and file-sync objects are created on demand and released by Dispose, and WL and BL bracket a
 * shared lock.
 */
using System;
using CRX = ZALRELIN.Serialization.NSPropertyList;
using DMX = ZALRELIN.Serialization.NSPropertyListFormat;
using FRX = ZALRELIN.Serialization.NSDictionary;
using System.Text;
namespace A
{
    internal class ZDO:GUV,IDisposable
    {
        /// <summary>
        /// Numeric type codes. Every member except 2000 to 2003 is a value GetDeviceType can
        /// return, and deviceType is compared against these members as an int. SetProductName also
        /// accepts 129 and 131, which have no member here.
        /// </summary>
        public enum HDO
        {
            I = 0,
            Z = 1,
            DL = 2,
            LL = 3,
            WL = 4,
            QL = 5,
            BL = 6,
            VL = 7,
            OL = 9,
            PL = 11,
            SL = 12,
            XL = 15,
            NL = 16,
            IL = 17,
            JL = 18,
            AL = 128,
            TL = 130,
            HL = 132,
            ZL = 133,
            GL = 2000,
            YL = 2001,
            EL = 2002,
            KL = 2003
        }

        /// <summary>
        /// Starts as the lowercased serial in FillDeviceInfo. BuildDeviceId replaces it, and LL
        /// rebuilds it when it fills an empty serial.
        /// </summary>
        string deviceId; // 设备ID
        string modelNumber; // ModelNumber
        Version firmwareVersion; // 固件版本
        string productName; // 产品名
        string nickname; //iPod 昵称
        string rootDirectory; // 设备根目录（驱动器根目录）
        /// <summary>
        /// Holds an HDO code as an int, where 0 means no product marker matched. LL reads it back
        /// from the info file only while it is still 0.
        /// </summary>
        int deviceType; // 设备类型
        /// <summary>
        /// 序列号
        /// </summary>
        public string gt; //序列号（驱动器卷标）
        /// <summary>
        /// WL takes this lock and BL releases it through Monitor, so the two must be called in
        /// pairs on the same thread.
        /// </summary>
        private object syncLock = new object();//线程锁对象
        /// <summary>
        /// Filled lazily by KL and disposed in Dispose. For most product types it holds the same
        /// object as internalDatabase.
        /// </summary>
        PDO database; // 数据库访问
        UUV fileSync; // 文件同步
        long freeSpace; // 可用空间
        long usedSpace; // 已用空间
        long capacity; // 容量
        /// <summary>
        /// The four block fields are filled only in Z() from the internal database, for LDO.DL
        /// (free) and LDO.LL (used). GetStorageProperties reports them.
        /// </summary>
        int freeBlockCount; //实际可用区块个数
        long freeBlockSize; //单个区块大小
        int usedBlockCount; //实际已用区块个数
        long usedBlockSize; // 单个区块大小
        string serializedInfo; //序列化后的字符串
        string firewireId; //Firewire ID
        /// <summary>
        /// Set to 0, 1 or 3 by GetDeviceType and SetProductName. Type codes 1 to 5 leave it
        /// unchanged.
        /// </summary>
        public int hi; //硬盘类型
        /// <summary>
        /// 是否向驱动中添加了Extra数据序列号
        /// </summary>
        bool hasExtraFlag;
        DPB device; // 设备信息
        /// <summary>
        /// Cleared only by FindDeviceRoot, when a type-16 device yields no model number. InitDevice
        /// then writes the info file.
        /// </summary>
        bool serialReadSucceeded = true; // 第一次获取序列号是否成功
        /// <summary>
        /// Created once in Z(). PL's getter and SetDeviceProperty use it without a null check, so
        /// Z() must have succeeded before they run.
        /// </summary>
        SLO internalDatabase; //内部数据库访问对象
        /// <summary>
        /// Only in this mode does InitDevice take the drive name from the DPB's first volume.
        /// Otherwise FindDeviceRoot scans the removable drives.
        /// </summary>
        bool updateSoftware; // 是否为软件升级模式
        /// <summary>
        /// Only stores the arguments. Nothing touches the drive until Z() runs InitDevice.
        /// </summary>
        public ZDO(DPB Device, bool UpDateSoftware)
            : base()
        {
            device = Device;
            updateSoftware = UpDateSoftware;
            hasExtraFlag = false;
        }

        /// <summary>
        /// 根据传入的iPod信息填充设备信息
        /// </summary>
        /// <param name="info"></param>
        private void FillDeviceInfo(DPB info)
        {
            WriteLog(UBO.I(7740), MKN.Debug);
            // The type must be known before FindDeviceRoot runs, because that method reads the
            // model number only for type 16.
            deviceType = GetDeviceType(info.MY);
            gt = info.PY;
            productName = info.MY;

            // A provisional ID. For type 16 with no model number it stays as the lowercased
            // serial, because BuildDeviceId keeps it unchanged in that case.
            deviceId = gt.ToLower();
            WriteLog(UBO.I(7781), MKN.Debug);
        }

        /// <summary>
        /// Locates the drive and fills the identity and space fields. The order of steps matters:
        /// FindDeviceRoot depends on the deviceType set by FillDeviceInfo, and the model-number
        /// fallbacks need rootDirectory. Every exception is logged and leaves the fields partly
        /// set, and Z() treats an empty rootDirectory as failure.
        /// </summary>
        private void InitDevice(DPB info)
        {
            try
            {
                string sNameString = string.Empty;
                // A drive name is passed on only in software-update mode and only when the DPB
                // lists at least one volume. An empty name makes FindDeviceRoot scan all drives.
                if (info.FY.VW.Length > 0 && updateSoftware)
                {
                    sNameString = info.FY.VW[0].RootDirectory.Name;
                }
                FillDeviceInfo(info);
                WriteLog(string.Format(UBO.I(7818), info.MY), MKN.Info);
                rootDirectory = FindDeviceRoot(sNameString, info.PY);
                if (string.IsNullOrEmpty(rootDirectory))
                {
                    WriteLog(UBO.I(7966), MKN.Error);
                    return;//驱动器根目录没有找到则返回
                }
                try
                {
                    // Space figures come from the root drive. A failure here is logged and the
                    // later steps still run, with each size left at what was read before the
                    // failure.
                    System.IO.DriveInfo drv = new System.IO.DriveInfo(rootDirectory);
                    freeSpace = drv.AvailableFreeSpace;
                    capacity = drv.TotalSize;
                    usedSpace = capacity - freeSpace;
                    // Types 16 to 18 (NL to JL) also get an extra directory under the root.
                    if (deviceType >= (int)ZDO.HDO.NL && deviceType <= (int)ZDO.HDO.JL)
                    {
                        string newvideodir = System.IO.Path.Combine(rootDirectory, UBO.I(8077)); //视频目录
                        if (!System.IO.Directory.Exists(newvideodir))
                        {
                            System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(newvideodir);
                        }
                    }//创建新视频目录
                }
                catch (Exception ex)
                {
                    JKN.I(UBO.I(8156) + rootDirectory, ex);
                }
                WriteLog(string.Format(UBO.I(8237), rootDirectory), MKN.Info);

                // For type 16 the model number may still be missing after FindDeviceRoot.
                // EnsureModelNumber tries the database file and then an external tool.
                if (string.IsNullOrEmpty(modelNumber) && deviceType == (int)ZDO.HDO.NL)
                {
                    EnsureModelNumber(rootDirectory, productName);
                }
                // WriteDeviceInfoFile returns early when the info file already exists and a serial
                // is known, so an existing file is normally kept.
                if (!serialReadSucceeded)
                {
                    WriteDeviceInfoFile(info, rootDirectory);
                }
                // Last attempt, from a second file. If it fails, the method returns before
                // BuildDeviceId, so deviceId keeps the lowercased serial from FillDeviceInfo.
                if (deviceType == (int)ZDO.HDO.NL && string.IsNullOrEmpty(modelNumber))
                {
                    string iTunesDB = System.IO.Path.Combine(rootDirectory, UBO.I(8379));
                    modelNumber = ReadTagValue(iTunesDB, UBO.I(8456), UBO.I(8481));
                    if (string.IsNullOrEmpty(modelNumber))
                    {
                        WriteLog(string.Format(UBO.I(8494), productName), MKN.Debug);
                        return;
                    }
                }
                // 获得设备的唯一编号
                BuildDeviceId();
            }
            catch (Exception ex)
            {
                JKN.I(UBO.I(8684), ex);
            }
        }

        /// <summary>
        /// 记录日志并报告给设备会话
        /// </summary>
        /// <param name="p"></param>
        /// <param name="logType"></param>
        protected void WriteLog(string p, MKN logType)
        {
            // Each message goes both to JKN's log and to the session of the DPB's FY, so device
            // must be set, which the constructor does.
            JKN.I(p, logType);
            DUQ.I(device.FY, logType, p);
        }

        public void I(IntPtr handle)
        {

        }

        /// <summary>
        /// 获取唯一编号
        /// </summary>
        private void BuildDeviceId()
        {
            // Type-16 IDs combine the serial and the model number. For model "AB", the ASCII bytes
            // 0x41 and 0x42 become "41-42" from BitConverter, and the text UBO.I(8828) is removed
            // from that before it is appended to gt. A result shorter than 40 characters gets one
            // fixed suffix appended once; it is not padded to exactly 40.
            if (deviceType == (int)ZDO.HDO.NL)
            {
                if (!string.IsNullOrEmpty(modelNumber))
                {
                    deviceId = gt + BitConverter.ToString(Encoding.ASCII.GetBytes(modelNumber)).Replace(UBO.I(8828), string.Empty); //获取唯一编号
                    if (deviceId.Length < 40)
                    {
                        deviceId = deviceId + UBO.I(8831);
                    }
                }
                else
                {
                    WriteLog(UBO.I(8836), MKN.Debug);
                }
            }
            else
            {
                // Other types use the serial alone.
                deviceId = gt;
            }
            // Every branch ends lowercased, so the ID is case-normalised no matter which path
            // built it.
            deviceId = deviceId.ToLower();
        }

        /// <summary>
        /// 获得数值类型的产品代际
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        private int GetDeviceType(string product)
        {
            // Returns 0 when no marker matches. The product string is trimmed, lowercased and
            // stripped of UBO.I(847), and the first matching test wins. So the order decides for
            // names that contain several markers: the markers for 18 and 17 are tested before the
            // one for 16, and the one for 11 comes after the one for 7.
            int typeid = 0;
            string productstr = product.Trim().ToLower().Replace(UBO.I(847), string.Empty);
            if (productstr.Contains(UBO.I(1475)))
            {
                typeid = 133;
                hi = 0;
            }
            else if (productstr.Contains(UBO.I(1458)))
            {
                typeid = 132;
                hi = 0;
            }
            else if (productstr.Contains(UBO.I(1441)))
            {
                typeid = 130;
                hi = 0;
            }
            else if (productstr.Contains(UBO.I(1424)))
            {
                typeid = 128;
                hi = 0;
            }
            else if (productstr.Contains(UBO.I(2709)))
            {
                typeid = 18;
                hi = 3;
            }
            else if (productstr.Contains(UBO.I(2698)))
            {
                typeid = 17;
                hi = 3;
            }
            else if (productstr.Contains(UBO.I(2687)))
            {
                typeid = 16;
                hi = 1;
            }
            else if (productstr.Contains(UBO.I(2735)))
            {
                typeid = 15;
                hi = 1;
            }
            else if (productstr.Contains(UBO.I(2746)))
            {
                typeid = 12;
                hi = 1;
            }
            else if (productstr.Contains(UBO.I(2757)))
            {
                typeid = 9;
                hi = 1;
            }
            else if (productstr.Contains(UBO.I(2768)))
            {
                typeid = 7;
                hi = 1;
            }
            else if (productstr.Contains(UBO.I(2720)))
            {
                typeid = 11;
                hi = 1;
            }
            else if (productstr.Contains(UBO.I(2886)))
            {
                typeid = 6;
                hi = 0;
            }
            else if (productstr.Contains(UBO.I(8901)))
            {
                // Codes 5, 4, 2, 1 and 3 leave hi as it was.
                typeid = 5;
            }
            else if (productstr.Contains(UBO.I(8914)))
            {
                typeid = 4; 
            }
            else if (productstr.Contains(UBO.I(8923)))
            {
                typeid = 2;
            }
            else if (productstr.Contains(UBO.I(8932)))
            {
                typeid = 1;
            }
            else if (productstr.Contains(UBO.I(7334)))
            {
                typeid = 3;
            }

            return typeid;
        }
        /// <summary>
        /// Maps a type code to a product-name string and sets hi to the same value GetDeviceType
        /// gives that code. Codes 0, 129, 131 and any unlisted code change nothing, and codes 1 to
        /// 5 change only the name.
        /// </summary>
        private void SetProductName(int typeid)
        {
            switch (typeid)
            {
                case 0: break;
                case 1:
                    productName = UBO.I(8941);
                    break;
                case 2:
                    productName = UBO.I(8960);
                    break;
                case 3:
                    productName = UBO.I(8979);
                    break;
                case 4:
                    productName = UBO.I(8998);
                    break;
                case 5:
                    productName = UBO.I(9017);
                    break;
                case 6:
                    productName = UBO.I(9040);
                    hi = 0;
                    break;
                case 7:
                    productName = UBO.I(9061);
                    hi = 1;
                    break;
                case 9:
                    productName = UBO.I(9082);
                    hi = 1;
                    break;
                case 11:
                    productName = UBO.I(9103);
                    hi = 1;
                    break;
                case 12:
                    productName = UBO.I(9128);
                    hi = 1;
                    break;
                case 15:
                    productName = UBO.I(9149);
                    hi = 1;
                    break;
                case 16:
                    productName = UBO.I(9170);
                    hi = 1;
                    break;
                case 17:
                    productName = UBO.I(9191);
                    hi = 3;
                    break;
                case 18:
                    productName = UBO.I(9212);
                    hi = 3;
                    break;
                case 128:
                    productName = UBO.I(9233);
                    hi = 0;
                    break;
                case 130:
                    productName = UBO.I(9260);
                    hi = 0;
                    break;
                case 132:
                    productName = UBO.I(9287);
                    hi = 0;
                    break;
                case 133:
                    productName = UBO.I(9314);
                    hi = 0;
                    break;
                case 129: break;
                case 131: break;
            }
        }

        /// <summary>
        /// 查找设备驱动器根目录，并读取设备数据库中的序列号
        /// </summary>
        /// <param name="root"></param>
        /// <param name="productTag"></param>
        /// <returns></returns>
        private string FindDeviceRoot(string root, string productTag)
        {
            // Returns the drive root used for the device. It returns an empty string when no drive
            // qualifies or when an exception occurs before a drive is chosen. An exception raised
            // after that, for example while creating folders, is logged and the chosen root is
            // still returned. As side effects it sets modelNumber, serialReadSucceeded and gt.
            string dbvalue = string.Empty;
            try
            {
                WriteLog(UBO.I(9341), MKN.Info);
                System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
                if (drives != null && drives.Length > 0)
                {
                    WriteLog(UBO.I(9412) + drives.Length, MKN.Debug);
                }
                // An empty root, or one equal to UBO.I(9483) after lowercasing, triggers the scan.
                // Only drives that are ready and removable are tested, and the first one that
                // IsDeviceDrive accepts is used.
                if (string.IsNullOrEmpty(root) || root.ToLower().Equals(UBO.I(9483)))//驱动器根目录为空
                {
                    foreach (System.IO.DriveInfo di in drives)//获得目录下是否有相应文件
                    {
                        if (di.IsReady)
                        {
                            if (di.DriveType == System.IO.DriveType.Removable)
                            {
                                bool isIpod = IsDeviceDrive(di.Name, productTag);
                                if (isIpod)
                                {
                                    dbvalue = di.Name;
                                    break;
                                }
                            }
                        }
                    }
                    // If no drive matches, the result is empty and the caller aborts.
                    if (string.IsNullOrEmpty(dbvalue))
                    {
                        WriteLog(UBO.I(9490), MKN.Debug);
                    }
                }
                else
                {
                    dbvalue = root;
                }
                if (!string.IsNullOrEmpty(dbvalue))
                {
                    // The path is built from the chosen drive rather than from rootDirectory,
                    // because InitDevice assigns rootDirectory only after this method returns.
                    string dbPath = System.IO.Path.Combine(dbvalue, UBO.I(9591));
                    // Only type 16 reads the model number here. An empty result clears
                    // serialReadSucceeded, so InitDevice writes the info file.
                    if (deviceType == (int)ZDO.HDO.NL)
                    {
                        modelNumber = ReadTagValue(dbPath, UBO.I(8456), UBO.I(8481));
                        if (string.IsNullOrEmpty(modelNumber))
                        {
                            serialReadSucceeded = false;
                        }
                    }
                    // The serial from the DPB takes priority; the file is read only when gt is
                    // still empty.
                    if (string.IsNullOrEmpty(gt))
                    {
                        gt = ReadTagValue(dbPath, UBO.I(9668), UBO.I(8481));
                    }
                    // The working folders are created on the drive found or given.
                    CreateDeviceDirectories(dbvalue);
                }
                WriteLog(UBO.I(9693) + dbvalue, MKN.Debug);
            }
            catch (Exception ex)
            {
                JKN.Z(UBO.I(9794), ex);
            }
            return dbvalue;
        }
        /// <summary>
        /// 判断指定驱动器是否为要寻找的设备
        /// </summary>
        /// <param name="root"></param>
        /// <param name="temppyh"></param>
        /// <returns></returns>
        private bool IsDeviceDrive(string root, string temppyh)
        {
            // A drive qualifies when the folder UBO.I(9877) exists under it. It is rejected when a
            // serial is known and does not contain temppyh, ignoring case. gt may be filled from
            // this drive's file even when the drive is then rejected. When InitDevice is the
            // caller, gt already holds the PY value passed as temppyh, so the folder test decides.
            // Any exception is logged and counts as no match.
            bool res = false;
            string rootpath = System.IO.Path.Combine(root, UBO.I(9877));
            try
            {
                if (System.IO.Directory.Exists(rootpath))
                {
                    res = true;

                    string iTunesDB = System.IO.Path.Combine(root, UBO.I(9591));
                    if (string.IsNullOrEmpty(gt))
                    {
                        gt = ReadTagValue(iTunesDB, UBO.I(9668), UBO.I(8481));
                    }
                    if (!string.IsNullOrEmpty(gt)) //当序列号不为空且与产品定位不同
                    {
                        if (!gt.ToLower().Contains(temppyh.ToLower()))
                        {
                            res = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                res = false;
                JKN.I(UBO.I(9902) + root, ex);
            }
            return res;
        }
       
        private void CreateDeviceDirectories(string root)
        {
            // Creates four working folders under the root, plus 50 numbered subfolders (indices 0
            // to 49, named by UBO.I(10072)) under the last of them. Existing folders are left as
            // they are. An exception propagates to FindDeviceRoot, whose catch logs it.
            string fywjj = System.IO.Path.Combine(root, UBO.I(9957));

            if (!System.IO.Directory.Exists(fywjj))
            {
                System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(fywjj);
            }
            string devfilesdbdir = System.IO.Path.Combine(root, UBO.I(740));

            if (!System.IO.Directory.Exists(devfilesdbdir))
            {
                System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(devfilesdbdir);
            }

            string dbdir = System.IO.Path.Combine(root, UBO.I(9996));

            if (!System.IO.Directory.Exists(dbdir))
            {
                System.IO.Directory.CreateDirectory(dbdir);
            }
            string divoutput = System.IO.Path.Combine(root, UBO.I(10035));
            
            if (!System.IO.Directory.Exists(divoutput))
            {
                System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(divoutput);
            }
            for (int i = 0; i < 50; i++)
            {
                string exterdisk = string.Format(UBO.I(10072), i);
                string nvd = System.IO.Path.Combine(divoutput, exterdisk);
                if (!System.IO.Directory.Exists(nvd))
                {
                    System.IO.Directory.CreateDirectory(nvd);
                }
            }
        }

        /// <summary>
        /// Acts only when the product string contains the marker that GetDeviceType maps to 16. It
        /// first reads the model number from the database file and deletes the file when that read
        /// is empty. It then runs an external tool on rootDirectory, which InitDevice has set to
        /// the same value as root, and reads the file again. The loop stops once a value is read or
        /// after the third run: retry is 0, 1 and 2 at the checks and the break fires at 2, with a
        /// one-second sleep between runs.
        /// </summary>
        private void EnsureModelNumber(string root, string pyh)
        {
            try
            {
                string dbPath = System.IO.Path.Combine(root, UBO.I(8379));
                bool isClassic = false;
                string regstr = pyh.Trim().ToLower().Replace(UBO.I(847), string.Empty);
                if (regstr.Contains(UBO.I(2687)))
                {
                    isClassic = true;
                }
                if (System.IO.File.Exists(dbPath))
                {
                    if (isClassic)
                    {
                        //尝试读取数据库中的序列号
                        this.modelNumber = ReadTagValue(dbPath, UBO.I(8456), UBO.I(8481));
                        //在读取不成功的情况下，删除数据库（强制更新序列号）
                        if (string.IsNullOrEmpty(this.modelNumber))
                        {
                            try
                            {
                                // With the file deleted, the existence check below reads the file
                                // again only once something has recreated it.
                                System.IO.File.Delete(dbPath);
                            }
                            catch (Exception ex)
                            {
                                JKN.I(UBO.I(10087), ex);
                            }
                        }
                    }
                }
                if (isClassic && string.IsNullOrEmpty(this.modelNumber))
                {
                    int retry = 0;
                    while (string.IsNullOrEmpty(this.modelNumber))
                    {
                        string toolPath = System.IO.Path.Combine(ConfigurationFile.AppDirectory, UBO.I(10212));
                        string arguments = string.Format(UBO.I(10249), rootDirectory);
                        // YBB.Z: a process task of the tool, started (002's AdbCommands makes one of any program).
                        OJN process = ZALRELIN.Device.Connection.AdbCommands.CreateProcessTask(toolPath, arguments, null, null);
                        process.PL();
                        process.VB(5000);
                        if (System.IO.File.Exists(dbPath))
                        {
                            if (isClassic)
                            {
                                this.modelNumber = ReadTagValue(dbPath, UBO.I(8456), UBO.I(8481));
                            }
                        }
                        if (retry > 1)
                        {
                            break;
                        }
                        System.Threading.Thread.Sleep(1000);
                        retry++;
                    }
                }
            }
            catch (Exception ex)
            {
                JKN.I(UBO.I(10274), ex);
            }
        }

        /// <summary>
        /// 将设备信息写入设备目录中的信息文件
        /// </summary>
        /// <param name="Device"></param>
        /// <param name="root"></param>
        private void WriteDeviceInfoFile(DPB Device, string root)
        {
            // Writes a property-list dictionary as XML to the info file that LL reads back. The
            // keys used here for type, serial and model number are the ones LL looks up. Before
            // writing it resets deviceType, gt and deviceId from the DPB, so a serial read earlier
            // from a file is replaced by PY.
            WriteLog(UBO.I(10347), MKN.Info);
            string vaqt = string.Empty;
            string wangzi = string.Empty;
            wangzi = System.IO.Path.Combine(root, UBO.I(9877), UBO.I(10416));
            vaqt = System.IO.Path.Combine(wangzi, UBO.I(10429));
            // Nothing is rewritten when the file exists and a serial is known. An empty serial
            // causes a rewrite even over an existing file.
            if (System.IO.File.Exists(vaqt) && !string.IsNullOrEmpty(this.gt))
            {
                return;
            }
            if (!System.IO.Directory.Exists(wangzi))
            {
                WriteLog(string.Format(UBO.I(10466), wangzi), MKN.Info);
                System.IO.Directory.CreateDirectory(wangzi);
            }
            deviceType = GetDeviceType(Device.MY);
            gt = Device.PY;
            BuildDeviceId();
            // hx goes into the main dictionary v under key UBO.I(10701). The model-number key is
            // written only when a model number is known, so LL finds nothing for it otherwise.
            FRX hx = new FRX();
            hx.Add(UBO.I(10591), false);
            hx.Add(UBO.I(10608), true);
            hx.Add(UBO.I(10615), true);
            FRX v = new FRX();
            v[UBO.I(10634)] = UBO.I(10608);
            v.Add(UBO.I(10659), deviceType);
            v[UBO.I(9668)] = gt;
            if (!string.IsNullOrEmpty(modelNumber))
            {
                v[UBO.I(8456)] = modelNumber;
            }
            v.Add(UBO.I(10676), 3);
            v.Add(UBO.I(10701), hx);
            v[UBO.I(10734)] = UBO.I(10759);
            v.Add(UBO.I(10770), true);
            CRX p = new CRX(v);
            p.Save(vaqt, DMX.Xml);
        }

        /// <summary>
        /// 根据指定的标志，获得文件中对应数据项的值
        /// </summary>
        /// <param name="tagFile"></param>
        /// <param name="startTag"></param>
        /// <param name="endTag"></param>
        /// <returns></returns>
        private string ReadTagValue(string tagFile, string startTag, string endTag)
        {
            // Returns an empty string when the file is missing or empty, or when parsing fails.
            // The whole file is decoded as UTF-8 and split by SplitContent on the opening marker
            // built from startTag. ExtractValue then searches the second piece between two markers
            // built from endTag. Errors while opening or reading the file are not caught here:
            // finally closes the stream and the exception reaches the caller.
            string xmlvalue = string.Empty;
            string fileword = string.Empty;
            if (System.IO.File.Exists(tagFile))
            {
                System.IO.FileStream stream = null;
                try
                {
                    stream = new System.IO.FileStream(tagFile, System.IO.FileMode.Open);
                    byte[] aPart = new byte[stream.Length];
                    stream.Read(aPart, 0, (int)stream.Length);
                    fileword = System.Text.Encoding.UTF8.GetString(aPart);
                }
                finally
                {
                    if (stream != null) stream.Close();
                }
                if (!string.IsNullOrEmpty(fileword))//数据库合法
                {
                    try
                    {
                        // The start marker splits the file, and the other two bound the value. The
                        // value for a key is therefore taken from the text that follows the key's
                        // first occurrence.
                        string startFlag = string.Format(UBO.I(10803), startTag); //分割标志
                        string errorStr = string.Format(UBO.I(10832), endTag); //数据起始标志
                        string endStr = string.Format(UBO.I(10843), endTag); //数据结束标志
                        string[] vs;
                        SplitContent(fileword, startFlag, UBO.I(10856), out vs);
                        // With RemoveEmptyEntries, vs[1] is the second non-empty piece. That piece
                        // is the text after the first marker when the file does not begin with the
                        // marker. Fewer than two pieces leaves the result empty.
                        if (vs.Length >= 2)
                        {
                            xmlvalue = ExtractValue(vs[1], errorStr, endStr);//获取数据库标志值
                        }
                    }
                    catch (Exception ex)
                    {
                        JKN.I(UBO.I(10873) + startTag, ex);
                        xmlvalue = string.Empty;
                    }
                }
            }
            return xmlvalue;
        }
        /// <summary>
        /// 执行分割获得数据值的过程
        /// </summary>
        /// <param name="src"></param>
        /// <param name="startValue"></param>
        /// <param name="endValue"></param>
        /// <returns></returns>
        private string ExtractValue(string src, string startValue, string endValue)
        {
            // Removes UBO.I(10934) and UBO.I(847) from src, then returns the text between the
            // first startValue and the next endValue. Example with start "S" and end "E" in
            // "xxS12E": sindex is 2, tmp is "S12E" and its IndexOf("E") is 3, so eindex is 5, size
            // is 5-2-1 = 2, and the result is "12".
            string res = string.Empty;
            try
            {

                src = src.Replace(UBO.I(10934), string.Empty);
                src = src.Replace(UBO.I(847), string.Empty); //去除空字符

                //整个数据记录的起始符号位置
                int sindex = src.IndexOf(startValue);
                if (sindex >= 0)
                {
                    string tmp = src.Substring(sindex);
                    int eindex = sindex + tmp.IndexOf(endValue); //记录数据的结束符号的的位置
                    int size = eindex - sindex - startValue.Length; //实际数据记录的大小
                    // A start marker at the very end leaves nothing to read, so the result is
                    // empty. If endValue is absent, IndexOf gives -1, size turns negative and
                    // Substring throws, and the catch turns that into an empty string.
                    if (sindex + startValue.Length >= src.Length)
                    {
                        res = string.Empty;
                    }
                    else
                    {
                        res = src.Substring(sindex + startValue.Length, size);//获取数据记录即value
                    }
                }
            }
            catch (Exception)
            {
                res = string.Empty;
            }
            return res;
        }
        /// <summary>
        /// Splits on either startFlag or endFlag and drops empty pieces, after removing the same
        /// two substrings that ExtractValue removes. On an exception vl is null and the content is
        /// logged. ReadTagValue's vs.Length then throws, and its catch returns an empty value.
        /// </summary>
        private void SplitContent(string src, string startFlag, string endFlag, out string[] vl)
        {
            try
            {
                string[] sflag = new string[2];
                sflag[0] = startFlag;
                sflag[1] = endFlag;
                src = src.Replace(UBO.I(10934), string.Empty);
                src = src.Replace(UBO.I(847), string.Empty);
                vl = src.Split(sflag, StringSplitOptions.RemoveEmptyEntries);
            }
            catch (Exception)
            {
                vl = null;
                this.WriteLog(UBO.I(10939) + src, MKN.Debug);
            }
        }
        /// <summary>
        /// 获得设备的基本信息包括唯一标识
        /// </summary>
        public bool Z()
        {
            // Runs InitDevice only while no root is known, so a failed lookup is retried on the
            // next call. It returns false, before any internal database exists, when the root is
            // still empty or when the folder UBO.I(9877)/UBO.I(11142) is missing.
            WriteLog(UBO.I(10978), MKN.Info);
            // 获得参数 ********************
            if (string.IsNullOrEmpty(this.rootDirectory) || this.internalDatabase == null)
            {
                if (string.IsNullOrEmpty(this.rootDirectory))
                    InitDevice(this.device);
                if (string.IsNullOrEmpty(this.rootDirectory))
                {
                    WriteLog(UBO.I(11037), MKN.Info);
                    return false;
                }
                // This check runs until the internal database has been created. Later calls
                // return true without checking again.
                string EXtraStr = System.IO.Path.Combine(this.rootDirectory, UBO.I(9877), UBO.I(11142));
                if (!System.IO.Directory.Exists(EXtraStr))
                {
                    WriteLog(string.Format(UBO.I(11155), EXtraStr), MKN.Info);
                    return false;
                }
                this.internalDatabase = new SLO(this);
                bool success = false;
                // The sizes are reset to 0 first. They and the used count are read only when the
                // free-count read succeeds, so a failed read leaves both sizes at 0. The counts
                // are logged either way.
                this.freeBlockSize = 0;
                this.usedBlockSize = 0;
                success = this.internalDatabase.BL(out this.freeBlockCount, LDO.DL);
                if (success)
                {
                    this.internalDatabase.XW(out this.freeBlockSize, LDO.DL);
                    this.internalDatabase.BL(out this.usedBlockCount, LDO.LL);
                    this.internalDatabase.XW(out this.usedBlockSize, LDO.LL);
                }
                WriteLog(string.Format(UBO.I(11264), this.freeBlockCount, this.usedBlockCount), MKN.Info);
            }

            return true;
        }
        public bool DL()
        {
            // Only logs the DPB's PY value and always returns true.
            WriteLog(string.Format(UBO.I(11410), this.device.PY), MKN.Info);

            return true;
        }

        /// <summary>
        /// 从设备信息文件中获得设备信息
        /// </summary>
        public void LL()
        {
            // Fills fields from the info file that WriteDeviceInfoFile writes. It does nothing
            // when rootDirectory is empty, and it creates the file's folder when needed. Values
            // already known (a nonzero deviceType, the model number, the serial) are kept, while
            // the firmware version, firewireId and the extra flag are read again on every call.
            // The getters OL, VL, AL and TL call this method lazily.
            WriteLog(UBO.I(11477), MKN.Debug);
            try
            {
                string target = string.Empty;
                string venviwriter = string.Empty;
                if (string.IsNullOrEmpty(this.rootDirectory))// 若果驱动器根目录未指定，返回
                {
                    return;
                }
                venviwriter = System.IO.Path.Combine(this.rootDirectory, UBO.I(9877), UBO.I(10416));

                if (!System.IO.Directory.Exists(venviwriter))
                {
                    System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(venviwriter);
                }

                target = System.IO.Path.Combine(venviwriter, UBO.I(10429));

                if (System.IO.File.Exists(target))//如果文件存在
                {
                    try
                    {
                        // A parse failure, such as on an empty value, is swallowed and leaves the
                        // type at 0.
                        if (this.deviceType == 0)
                        {
                            this.deviceType = int.Parse(ReadTagValue(target, UBO.I(10659), UBO.I(11544)));
                        }
                    }
                    catch
                    { }
                    string version = ReadTagValue(target, UBO.I(11559), UBO.I(8481));
                    // A missing version becomes 1.0. A malformed one makes new Version throw, and
                    // the outer catch then skips the remaining reads.
                    if (!string.IsNullOrEmpty(version))
                    {
                        this.firmwareVersion = new Version(version);
                    }
                    else
                    {
                        this.firmwareVersion = new Version(1, 0);
                    }

                    this.firewireId = ReadTagValue(target, UBO.I(6887), UBO.I(8481));

                    string bs2 = ReadTagValue(target, UBO.I(6228), UBO.I(11544));
                    if (!string.IsNullOrEmpty(bs2))
                    {
                        // Any nonzero integer sets the flag. A non-numeric value throws into the
                        // outer catch.
                        int bsx = System.Convert.ToInt32(bs2);
                        if (bsx == 0)
                        {
                            this.hasExtraFlag = false;
                        }
                        else
                        {
                            this.hasExtraFlag = true;
                        }
                    }
                    if (string.IsNullOrEmpty(this.modelNumber))
                    {
                        this.modelNumber = ReadTagValue(target, UBO.I(8456), UBO.I(8481));
                    }
                    if (string.IsNullOrEmpty(this.gt))
                    {
                        this.gt = ReadTagValue(target, UBO.I(9668), UBO.I(8481));
                        // deviceId is derived from gt, so it is rebuilt once a serial has been
                        // read.
                        BuildDeviceId();
                    }
                }
                else
                {
                    // Without the file the version is set to 1.1, which differs from the 1.0 used
                    // when the file lacks the entry. Other fields keep their values.
                    this.firmwareVersion = new Version(1, 1);
                }
            }
            catch (Exception ex)
            {
                JKN.I(UBO.I(11588), ex);
                return;
            }

            this.WriteLog(UBO.I(11655), MKN.Debug);
        }
        public void WL()
        {
            // Blocks until syncLock is free. BL must follow on the same thread, because
            // Monitor.Exit throws SynchronizationLockException when called from a thread that does
            // not hold the lock.
            System.Threading.Monitor.Enter(syncLock);
        }

        /// <summary>
        /// 设备属性
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public FRX QL(string property)
        {
            // A null or empty name selects UBO.I(11718), the basic set. UBO.I(11733) selects the
            // space figures and UBO.I(5868) the serialized entry. Any other name returns null.
            FRX Properties = null;
            if (string.IsNullOrEmpty(property))
            {
                property = UBO.I(11718);
            }
            if (property != null)
            {
                if (property == UBO.I(11718))
                {
                    Properties = GetBasicProperties();
                }
                else if (property == UBO.I(11733))
                {
                    Properties = GetSpaceProperties();
                }
                else if (property == UBO.I(5868))
                {
                    Properties = GetSerializedProperties();
                }
            }
            return Properties;
        }

        private FRX GetSerializedProperties()
        {
            FRX Properties = new FRX();
            if (string.IsNullOrEmpty(serializedInfo))
            {
                Properties[UBO.I(5673)] = serializedInfo;
            }
            return Properties;
        }
        private FRX GetSpaceProperties()
        {
            // Reports the capacity and free space from InitDevice's DriveInfo read, with 0 under
            // two further keys.
            FRX Properties = new FRX();
            Properties.Add(UBO.I(11774), this.capacity);
            Properties.Add(UBO.I(11809), this.freeSpace);
            Properties.Add(UBO.I(11846), 0);
            Properties.Add(UBO.I(11887), 0);

            return Properties;
        }
        private FRX GetBasicProperties()
        {
            // Reading PL may query internalDatabase, so Z() must have succeeded first. Reading TL
            // may call LL to load the firmware version.
            FRX Properties = new FRX();
            Properties[UBO.I(5598)] = this.SL;//设备唯一识别
            Properties[UBO.I(5915)] = this.PL; //设备名
            Properties.Add(UBO.I(11926), this.TL);//固件版本
            Properties[UBO.I(6887)] = this.LW;//FireWire ID
            Properties.Add(UBO.I(6228), this.HasExtraFlag);//是否添加了额外的标志
            return Properties;
        }
        /// <summary>
        /// 释放锁
        /// </summary>
        public void BL()
        {
            System.Threading.Monitor.Exit(syncLock);
        }

        public bool wd(string size)
        {
            return false;
        }

        /// <summary>
        /// Pairs a block count with a block size under two keys. It is used for both the free and
        /// the used figures read in Z().
        /// </summary>
        private FRX CreateBlockProperties(int NPDriveSizeType, long NDriveSize)
        {
            FRX Properties = new FRX();
            Properties.Add(UBO.I(4375), NPDriveSizeType);
            Properties.Add(UBO.I(4388), NDriveSize);

            return Properties;
        }

        private FRX GetStorageProperties()
        {
            // Builds a three-level dictionary. The top level holds one entry under UBO.I(4161).
            // The second level holds free space, capacity and a third level with the free and used
            // block pairs. Any exception is logged and null is returned, so FL can yield null.
            try
            {
                FRX Properties = new FRX(); //属性数组
                FRX AProperty = new FRX();  //二级属性
                FRX BProperty = new FRX();  //三级属性
                //添加属性值
                Properties.Add(UBO.I(4161), AProperty);
                AProperty.Add(UBO.I(4229), BProperty);
                AProperty.Add(UBO.I(11945), this.freeSpace);
                AProperty.Add(UBO.I(11964), this.capacity);

                BProperty.Add(UBO.I(4240), CreateBlockProperties(freeBlockCount, freeBlockSize));
                BProperty.Add(UBO.I(1187), CreateBlockProperties(usedBlockCount, usedBlockSize));
                return Properties;
            }
            catch (Exception ex)
            {
                WriteLog(UBO.I(11989) + ex.Message, MKN.Error);
                return null;
            }
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Disposes the file-sync object, the database handed out by KL and the internal
            // database, each only if it was created. The fields are not reset afterwards.
            if (fileSync != null)
            {
                fileSync.Dispose();
            }
            if (database != null)
            {
                database.Dispose();
            }

            if (this.internalDatabase != null)
            {
                this.internalDatabase.Dispose();
            }
        }

        internal bool SetDeviceProperty(string property, string t, string chg)
        {
            // property and t are not used; only chg is passed to the internal database, which must
            // already exist. The result is always true, so the PL setter always caches the new
            // value.
            internalDatabase.wg(chg);

            return true;
        }

        #region 属性区
        public string GL
        {
            get { return string.Empty; }
        }
        public string YL
        {
            get { return string.Empty; }
        }
        public int DW
        {
            get { return this.deviceType; }
        }
        public string ZL
        {
            get { return rootDirectory; }
        } // 获得设备驱动器根目录

        public string PL // 设备昵称
        {
            get
            {
                // The first read asks the internal database for the name and falls back to
                // productName when that fails. A non-empty result is cached, so later reads skip
                // the database.
                if (string.IsNullOrEmpty(this.nickname))
                {
                    bool isok = internalDatabase.XW(out nickname);
                    if (!isok)
                    {
                        this.nickname = this.productName;
                    }
                }
                return this.nickname;
            }
            set { if (SetDeviceProperty(string.Empty, UBO.I(5915), value)) this.nickname = value; }
        }
        public string SL
        {
            get { return UBO.I(5456); }
        }
        public string XL
        {
            get { return this.productName; }
        } // 获得设备适用于的产品名
        public string NL
        {
            get { return this.productName; }
        }
        public int IL
        {
            get
            {
                return 1;
            }
        }
        public int JL
        {
            get
            {
                return 1;
            }
        }
        public string OL
        {
            get
            {
                // LL fills gt only when the info file exists, so this can still return an empty
                // value.
                if (string.IsNullOrEmpty(this.gt))
                {
                    LL();
                }
                return this.gt;
            }
        } // 获得设备驱动器的卷标
        public string VL
        {
            get
            {
                // deviceId must have been set by InitDevice, WriteDeviceInfoFile or LL, because
                // ToLower is called on it.
                if (string.IsNullOrEmpty(deviceId))
                {
                    LL();
                }
                return deviceId.ToLower();
            }
        } // 获得iPod 唯一编号

        public string AL
        {
            get
            {
                if (string.IsNullOrEmpty(this.modelNumber))
                {
                    LL();
                }
                return this.modelNumber;
            }
        } // 获得iPod 的 ModelNumber

        public Version TL
        {
            get
            {
                // LL sets a version whenever rootDirectory is known, using 1.0 or 1.1 as defaults.
                // So null comes back only when no root is known or LL failed early.
                if (this.firmwareVersion == null)
                {
                    LL();
                }
                return this.firmwareVersion;
            }
        } // 获得iPod 固件版本

        public string LW
        {
            get { return this.firewireId; }
        } // 获得设备FireWire GUID

        /// <summary>
        /// 驱动器中是否添加了额外的标志
        /// </summary>
        public bool HasExtraFlag
        {
            get { return this.hasExtraFlag; }
        }

        /// <summary>
        /// 是否可以与PC机同步数据信息
        /// </summary>
        public bool HL
        {
            get { return true; }
        } // 是否可以与PC机同步数据信息

        /// <summary>
        /// 文件同步接口
        /// </summary>
        public UUV EL
        {
            get
            {
                // Created on first read and reused afterwards; Dispose releases it.
                if (fileSync == null)
                {
                    fileSync = new GDO(this);
                }
                return fileSync;
            }
        }

        /// <summary>
        /// 数据库访问接口
        /// </summary>
        public PDO KL
        {
            get
            {
                // The three markers are the ones GetDeviceType maps to 18, 17 and 16. Such
                // products get a WWO over rootDirectory, while others share internalDatabase. The
                // first non-null value is kept, so while internalDatabase is still null the choice
                // is made again on the next read.
                string di = this.productName.Trim().ToLower().Replace(UBO.I(847), string.Empty);
                if (di.Contains(UBO.I(2698)) || di.Contains(UBO.I(2687)) || di.Contains(UBO.I(2709)))
                {
                    if (database == null)
                    {
                        database = new WWO(this, this.rootDirectory);
                    }
                }
                else
                {
                    if (database == null)
                    {
                        database = internalDatabase;
                    }
                }
                return database;
            }
        }
        /// <summary>
        /// 存储空间
        /// </summary>
        public FRX FL
        {
            get { return this.GetStorageProperties(); }
        }
        public EUV UL
        {
            get { return EUV.I; }
        }
        #endregion
    }
}
