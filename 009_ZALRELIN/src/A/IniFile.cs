using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Text;

namespace A
{
    public class IniFile : IDisposable
    {
        private const int BufferSize = 0x4000;

        private string _fileName;
        private bool _isAutoCreate;
        private bool _isCacheValid;
        private FileSystemWatcher _fileWatcher;

        /// <summary>
        /// 각 Section 의 Dictionary( Key : Value ) pair 로 구성되어있는 Dictionary
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _cacheData = new Dictionary<string, Dictionary<string, string>>();


        /// <summary>
        /// 기본 생성자 - 기본 경로의 ini 파일을 읽도록
        /// </summary>
        public IniFile()
        {
            InitializeDefaultFileName();
            _isAutoCreate = true;
        }

        /// <summary>
        /// 지정한 위치의 ini 파일을 사용
        /// </summary>
        /// <param name="filename">ini 파일의 이름</param>
        public IniFile(string filename)
            : this(filename, true)
        {
        }
        /// <summary>
        /// 지정한 위치의 ini 파일을 사용
        /// </summary>
        /// <param name="filename">ini 파일의 이름</param>
        /// <param name="isAutoCreate">파일 변경 시 자동으로 다시 읽을지 여부</param>
        public IniFile(string filename, bool isAutoCreate)
        {
            this._fileName = filename;
            this._isAutoCreate = isAutoCreate;
        }

        ~IniFile()
        {
            Dispose(false);
        }

        #region IDisposable 멤버

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose(bool disposing)
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // managed code
                if (_fileWatcher != null)
                {
                    _fileWatcher.Dispose();
                }
            }
            _cacheData = null;
        }
        #endregion

        /// <summary>
        /// ini 파일을 다시 읽어서 캐시를 재생성
        /// </summary>
        private void LoadIni()
        {
            // The cache is rebuilt only when invalid; the watcher's Changed handler is what clears
            // the flag, so without a watcher the file is read once and later edits on disk are not
            // seen.
            if (!_isCacheValid)
            {
                _cacheData.Clear();

                if (File.Exists(_fileName))
                {
                    // FileShare.ReadWrite lets the file be read while another process holds it
                    // open for writing; the true argument lets a byte order mark pick the
                    // encoding.
                    using (StreamReader stream = new StreamReader(File.Open(_fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), true))
                    {
                        Dictionary<string, string> sectionDic = null;
                        string sectionName;
                        string inputLine;

                        // ReadLine returns null at end of file; the null and blank lines are
                        // skipped by the IsNullOrEmpty test, and the loop exits after that final
                        // null.
                        do
                        {
                            inputLine = stream.ReadLine();

                            if (!string.IsNullOrEmpty(inputLine))
                            {
                                // A line starting with '[' opens a section; a missing closing ']'
                                // is tolerated and the rest of the line becomes the name, so
                                // "[Main" and "[Main]" both give "Main".
                                if (inputLine[0] == '[')
                                {
                                    if (inputLine[inputLine.Length - 1] == ']')
                                    {
                                        sectionName = inputLine.Substring(1, inputLine.Length - 2);
                                    }
                                    else
                                    {
                                        sectionName = inputLine.Substring(1);
                                    }

                                    sectionDic = new Dictionary<string, string>();
                                    // Add throws on a duplicate section name, so a file that
                                    // repeats a section header fails to load.
                                    _cacheData.Add(sectionName, sectionDic);
                                }
                                else
                                {
                                    // Key lines that appear before the first section header are
                                    // dropped.
                                    if (sectionDic != null)
                                    {
                                        int length = inputLine.IndexOf('=');

                                        // A line with no '=' (-1) or starting with '=' (0) is
                                        // ignored, so empty keys are never stored.
                                        if (length > 0)
                                        {
                                            string key = inputLine.Substring(0, length);
                                            string data;

                                            // IndexOf never returns Length, so this test is always
                                            // true; for "a=" Substring(2) on a length-2 line
                                            // returns an empty string.
                                            if (length < inputLine.Length)
                                            {
                                                data = inputLine.Substring(length + 1);
                                            }
                                            else
                                            {
                                                data = string.Empty;
                                            }
                                            // Add throws on a duplicate key inside one section.
                                            sectionDic.Add(key, data);
                                        }
                                    }
                                }
                            }
                        } while (inputLine != null);
                    }
                    // The cache is marked valid only when the file exists; for a missing file
                    // every call clears and re-checks, and no watcher is created.
                    _isCacheValid = true;

                    // The watcher is created once, after the first successful load, and watches
                    // only this file name in its directory.
                    if (this._isAutoCreate)
                    {
                        if (_fileWatcher == null)
                        {
                            _fileWatcher = new FileSystemWatcher(Path.GetDirectoryName(Path.GetFullPath(_fileName)), Path.GetFileName(_fileName));
                            _fileWatcher.Changed += new FileSystemEventHandler(this.RefreshCache);
                            _fileWatcher.EnableRaisingEvents = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ini 파일에 캐시의 값을 다시 씀
        /// </summary>
        private void SaveIni()
        {
            if (_isCacheValid || !File.Exists(_fileName))
            {
                // Writing the file would raise Changed and mark the freshly written cache invalid,
                // so raising events is paused during the write and restored afterwards to its
                // earlier state.
                bool fileWatcherBackUp = false;
                if (_fileWatcher != null)
                {
                    // Auto Reloading 기능을 일시 중단
                    fileWatcherBackUp = _fileWatcher.EnableRaisingEvents;
                    _fileWatcher.EnableRaisingEvents = false;
                }
                try
                {
                    // FileMode.Create truncates the file, so the whole cache is rewritten;
                    // sections and keys come out in dictionary enumeration order and anything not
                    // in the cache, such as lines the parser skipped, is lost.
                    using (StreamWriter stream = new StreamWriter(File.Open(_fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read)))
                    {
                        foreach (KeyValuePair<string, Dictionary<string, string>> section in _cacheData)
                        {
                            stream.WriteLine(string.Format(Templist.Get(1), section.Key));
                            foreach (KeyValuePair<string, string> dataPair in section.Value)
                            {
                                stream.Write(dataPair.Key);
                                stream.Write('=');
                                stream.WriteLine(dataPair.Value);
                            }
                            // A blank line separates sections; the parser skips it on reload.
                            stream.WriteLine();
                        }
                    }
                }
                finally
                {
                    if (_fileWatcher != null)
                    {
                        // Auto Reloading 기능 복귀
                        _fileWatcher.EnableRaisingEvents = fileWatcherBackUp;
                    }

                    // Set in finally so the in-memory cache stays authoritative even when the
                    // write throws.
                    _isCacheValid = true;
                }
            }
        }

        /// <summary>
        /// ini 파일이 변경되면 캐시를 재생성하도록 하는 이벤트 처리기
        /// </summary>
        private void RefreshCache(object source, FileSystemEventArgs e)
        {
            // Runs on a watcher thread; it only clears the flag so the next public call reloads
            // from disk.
            _isCacheValid = false;
        }

        /// <summary>
        /// 단일 바이트, UTF8 또는 기본 인코딩의 파일을 유니코드로 다시 씀
        /// </summary>
        public static void ResetEncoding(string fileName)
        {
            if (JEN.LL)
                if (File.Exists(fileName))
                {
                    using (FileStream resetStream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                    {
                        StreamReader reset = new StreamReader(resetStream, true);
                        // Peek forces the reader to inspect the byte order mark so CurrentEncoding
                        // reflects the file rather than the initial guess.
                        reset.Peek();
                        Encoding encoding = reset.CurrentEncoding;
                        if (encoding.IsSingleByte || encoding == Encoding.UTF8 ||
                            encoding == Encoding.Default)
                        {
                            string d = reset.ReadToEnd();
                            // The stream is rewound and truncated before writing, so the file is
                            // replaced in place by the UTF-16 text with its byte order mark.
                            resetStream.Position = 0;
                            resetStream.SetLength(0);
                            StreamWriter write = new StreamWriter(resetStream, Encoding.Unicode);
                            write.Write(d);
                            write.Flush();
                        }
                    }
                }
        }

        /// <summary>
        /// ini 파일의 경로
        /// </summary>
        public string FileName
        {
            get
            {
                return _fileName;
            }
        }

        /// <summary>
        /// ini 파일의 경로를 기본값으로 초기화
        /// </summary>
        private void InitializeDefaultFileName()
        {
            _fileName = Path.ChangeExtension(OYN.I, Templist.Get(12));
        }

        /// <summary>
        /// 지정한 section, key 에 해당하는 값을 읽어옴
        /// </summary>
        /// <param name="sectionName">Section 의 이름</param>
        /// <param name="keyName">Key 의 이름</param>
        /// <param name="def">Key가 없을 경우 기본값이 반환</param>
        /// <returns>지정한 section, key 에 해당하는 값</returns>
        public string GetString(string sectionName, string keyName, string def)
        {
            LoadIni();

            // A null or empty stored value, or a missing section or key, all yield def.
            string data = def;

            Dictionary<string, string> section;
            if (_cacheData.TryGetValue(sectionName, out section))
            {
                // TryGetValue sets data to null when the key is missing, which the next check
                // turns back into def.
                section.TryGetValue(keyName, out data);
            }

            if (string.IsNullOrEmpty(data))
            {
                data = def;
            }

            return data;
        }

        /// <summary>
        /// 지정한 section, key 에 해당하는 값을 읽어옴.
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="keyName"></param>
        /// <param name="def"></param>
        /// <returns>값이 없을 경우 기본값이 반환 됨</returns>
        public bool GetBool(string sectionName, string keyName, bool def)
        {
            // Boolean.TryParse 로 바로 파싱 시도
            string keyValue = GetString(sectionName, keyName, ZALRELIN.Configuration.Internal.TextHolder.Value);

            if (string.IsNullOrEmpty(keyValue))
            {
                return def;
            }

            // Boolean.TryParse 로 파싱에 실패 했다면 숫자 값으로 인식
            bool data = def;
            // Plain text such as "True" or "false" is tried first; otherwise an integer is read, 0
            // giving false and any other number true, e.g. "2" gives true.
            if (!Boolean.TryParse(keyValue, out data))
            {
                int result;
                if (Int32.TryParse(keyValue, out result))
                {
                    // If neither parse succeeds, data keeps def because TryParse failing only
                    // touched it through the first call, which resets it to false; an unparsable
                    // value therefore returns false, not def.
                    data = !(result == 0);
                }
            }

            return data;
        }

        /// <summary>
        /// 지정한 section, key 에 해당하는 값을 읽어옴.
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="keyName"></param>
        /// <param name="def"></param>
        /// <returns>값이 없을 경우 기본값이 반환 됨</returns>
        public int GetInt32(string sectionName, string keyName, int def)
        {
            string keyValue = GetString(sectionName, keyName, ZALRELIN.Configuration.Internal.TextHolder.Value);

            if (string.IsNullOrEmpty(keyValue))
            {
                return def;
            }

            // On a failed parse TryParse sets def to 0, so an unparsable value returns 0, not the
            // caller's default.
            Int32.TryParse(keyValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out def);

            return def;
        }

        /// <summary>
        /// 지정한 section, key 에 해당하는 값을 읽어옴.
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="keyName"></param>
        /// <param name="def"></param>
        /// <returns>값이 없을 경우 기본값이 반환 됨</returns>
        public UInt64 GetUInt64(string sectionName, string keyName, UInt64 def)
        {
            string keyValue = GetString(sectionName, keyName, ZALRELIN.Configuration.Internal.TextHolder.Value);

            if (string.IsNullOrEmpty(keyValue))
            {
                return def;
            }

            // As with GetInt32, a failed or negative parse returns 0 rather than def.
            bool result = UInt64.TryParse(keyValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out def);

            return def;
        }

        /// <summary>
        /// 지정한 section, key 에 해당하는 값을 읽어옴.
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="keyName"></param>
        /// <param name="def"></param>
        /// <returns>값이 없을 경우 기본값이 반환 됨</returns>
        public float GetFloat(string sectionName, string keyName, float def)
        {
            string keyValue = GetString(sectionName, keyName, ZALRELIN.Configuration.Internal.TextHolder.Value);

            if (string.IsNullOrEmpty(keyValue))
            {
                return def;
            }

            // The invariant culture is tried first so values written by WriteFloat read back on
            // any machine; the current culture is the fallback, and if both fail the result is 0.
            if (!float.TryParse(keyValue, NumberStyles.Float, CultureInfo.InvariantCulture, out def))
            {
                bool result = float.TryParse(keyValue, out def);
            }

            return def;
        }

        /// <summary>
        /// 지정한 section, key 에 해당하는 값을 읽어옴.
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="keyName"></param>
        /// <param name="def"></param>
        /// <returns>값이 없을 경우 기본값이 반환 됨</returns>
        public DateTime GetDateTime(string sectionName, string keyName, DateTime def)
        {
            string keyValue = GetString(sectionName, keyName, ZALRELIN.Configuration.Internal.TextHolder.Value);

            if (string.IsNullOrEmpty(keyValue))
            {
                return def;
            }

            // Same order as GetFloat: invariant culture first, then the current culture; if both
            // fail the result is DateTime.MinValue.
            if (!DateTime.TryParse(keyValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out def))
            {
                DateTime.TryParse(keyValue, out def);
            }

            return def;
        }

        /// <summary>
        /// 지정한 section 에 해당하는 데이터 Dictionary 를 읽어옴
        /// </summary>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetSectionData(string sectionName)
        {
            LoadIni();

            Dictionary<string, string> section;
            bool result = _cacheData.TryGetValue(sectionName, out section);

            // Returns null when the section does not exist; the returned dictionary is the cached
            // one, so changes made to it are not saved until a later write calls SaveIni.
            return section;
        }

        /// <summary>
        /// 지정한 section 에 해당하는 데이터 Dictionary 를 추출(keyName 과 keyValue 의 데이터를 뒤집음)
        /// </summary>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetReverseSectionData(string sectionName)
        {
            LoadIni();

            Dictionary<string, string> section;
            _cacheData.TryGetValue(sectionName, out section);

            Dictionary<string, string> reverse = new Dictionary<string, string>();
            if (section != null)
            {
                foreach (KeyValuePair<string, string> dataPair in section)
                {
                    // Add throws when two keys share the same value.
                    reverse.Add(dataPair.Value, dataPair.Key);
                }
            }
            return reverse;
        }

        /// <summary>
        /// 지정한 section 에 해당하는 모든 key 들의 string[] 를 읽어옴
        /// </summary>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        public string[] GetSectionKeys(string sectionName)
        {
            LoadIni();

            Dictionary<string, string> section;
            _cacheData.TryGetValue(sectionName, out section);

            if (section != null)
            {
                Dictionary<string, string>.KeyCollection keys = section.Keys;

                return XEN.I<string>(keys);
            }
            return new string[0];
        }

        /// <summary>
        /// 지정한 section 에 해당하는 모든 value 들의 string[] 를 읽어옴
        /// </summary>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        public string[] GetSectionValues(string sectionName)
        {
            LoadIni();

            Dictionary<string, string> section;
            _cacheData.TryGetValue(sectionName, out section);

            if (section != null)
            {
                Dictionary<string, string>.ValueCollection keys = section.Values;

                return XEN.I<string>(keys);
            }

            return new string[0];
        }

        /// <summary>
        /// 지정한 section, key 에 해당하는 값을 씀
        /// </summary>
        /// <param name="sectionName">Section 의 이름</param>
        /// <param name="keyName">Key 의 이름</param>
        /// <param name="data">Key 의 값</param>
        public void WriteString(string sectionName, string keyName, string data)
        {
            LoadIni();

            bool isChanged = false;

            Dictionary<string, string> section;
            if (!_cacheData.TryGetValue(sectionName, out section))
            {
                section = new Dictionary<string, string>();
                _cacheData.Add(sectionName, section);

                isChanged = true;
            }

            string currentData;
            if (section.TryGetValue(keyName, out currentData))
            {
                // The result of this comparison decides whether the value is replaced and the file
                // rewritten.
                if (ZALRELIN.Configuration.Internal.TextInequality.AreDifferent(data, currentData))
                {
                    section[keyName] = data;

                    isChanged = true;
                }
            }
            else
            {
                section.Add(keyName, data);

                isChanged = true;
            }

            if (isChanged)
            {
                this.SaveIni();
            }
        }

        /// <summary>
        /// 기능은 WriteString
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="keyName"></param>
        /// <param name="data"></param>
        public void WriteBool(string sectionName, string keyName, bool data)
        {
            this.WriteString(sectionName, keyName, data.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 기능은 WriteString
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="keyName"></param>
        /// <param name="data"></param>
        public void WriteInt32(string sectionName, string keyName, int data)
        {
            this.WriteString(sectionName, keyName, data.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 기능은 WriteString
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="keyName"></param>
        /// <param name="data"></param>
        public void WriteDateTime(string sectionName, string keyName, DateTime data)
        {
            this.WriteString(sectionName, keyName, data.ToString(Templist.Get(21), CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 기능은 WriteString
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="keyName"></param>
        /// <param name="data"></param>
        public void WriteFloat(string sectionName, string keyName, float data)
        {
            this.WriteString(sectionName, keyName, data.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 지정한 section 에 있는 key, value 를 모두 지움
        /// </summary>
        /// <param name="sectionName"></param>
        public void ClearSection(string sectionName)
        {
            LoadIni();

            bool isChanged = false;

            Dictionary<string, string> section;
            if (_cacheData.TryGetValue(sectionName, out section))
            {
                // The section is kept as an empty header rather than removed; a missing section is
                // created empty, so the file is always rewritten.
                section.Clear();

                isChanged = true;
            }
            else
            {
                section = new Dictionary<string, string>();
                _cacheData.Add(sectionName, section);

                isChanged = true;
            }

            if (isChanged)
            {
                this.SaveIni();
            }
        }

        /// <summary>
        /// 지정한 section 에 dic 의 key, value 가 다 들어감.
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="dic"></param>
        public void WriteSecion(string sectionName, Dictionary<string, string> dic)
        {
            LoadIni();

            // The caller's dictionary is stored by reference, so later changes to it by the caller
            // alter the cache and reach the file on the next save.
            _cacheData[sectionName] = dic;
            SaveIni();
        }

        /// <summary>
        /// 지정한 section 을 지움
        /// </summary>
        /// <param name="sectionName"></param>
        public void DeleteSection(string sectionName)
        {
            LoadIni();

            bool isChanged = false;

            Dictionary<string, string> section;
            if (_cacheData.TryGetValue(sectionName, out section))
            {
                bool removed = _cacheData.Remove(sectionName);
                isChanged = true;
            }

            if (isChanged)
            {
                this.SaveIni();
            }
        }

        /// <summary>
        /// 지정한 section, key 에 해당하는 key/value 을 지움
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="keyName"></param>
        public void DeleteKey(string sectionName, string keyName)
        {
            LoadIni();

            bool isChanged = false;

            Dictionary<string, string> section;
            // A missing section is created empty here, so deleting a key from an unknown section
            // adds that section to the file.
            if (!_cacheData.TryGetValue(sectionName, out section))
            {
                section = new Dictionary<string, string>();
                _cacheData.Add(sectionName, section);

                isChanged = true;
            }

            if (section.ContainsKey(keyName))
            {
                bool removed = section.Remove(keyName);
                isChanged = true;
            }

            if (isChanged)
            {
                this.SaveIni();
            }
        }

        /// <summary>
        /// 지정한 파일의 section, key 에 해당하는 값을 읽어옴
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="sectionName"></param>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static string GetDataInfo(string fileName, string sectionName, string keyName)
        {
            // Auto reload is turned off because the object is read once and disposed right away.
            using (IniFile ini = new IniFile(fileName, false))
            {
                return ini.GetString(sectionName, keyName, string.Empty);
            }
        }
    }
}
