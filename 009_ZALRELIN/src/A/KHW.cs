using System;

namespace A
{
    /// <summary>
    /// The INI base of ConfigurationFile under the names ConfigurationFile calls; IniFile is its
    /// readable copy and does the work. Z/DL/LL/BL/QL read a string, bool, int, date or float;
    /// Z and DL with a value write it; WL clears a section or removes one key; a_ is the file.
    /// </summary>
    public class KHW : IniFile
    {
        public KHW(string file)
            : base(file)
        {
        }

        protected string a_ { get { return FileName; } }

        public string Z(string section, string key, string defaultValue) { return GetString(section, key, defaultValue); }

        public bool DL(string section, string key, bool defaultValue) { return GetBool(section, key, defaultValue); }

        public int LL(string section, string key, int defaultValue) { return GetInt32(section, key, defaultValue); }

        public DateTime BL(string section, string key, DateTime defaultValue) { return GetDateTime(section, key, defaultValue); }

        public float QL(string section, string key, float defaultValue) { return GetFloat(section, key, defaultValue); }

        public void Z(string section, string key, bool value) { WriteBool(section, key, value); }

        public void Z(string section, string key, DateTime value) { WriteDateTime(section, key, value); }

        public void Z(string section, string key, float value) { WriteFloat(section, key, value); }

        public void Z(string section, string key, int value) { WriteInt32(section, key, value); }

        public void DL(string section, string key, string value) { WriteString(section, key, value); }

        public void WL(string section) { ClearSection(section); }

        public void WL(string section, string key) { DeleteKey(section, key); }
    }
}
