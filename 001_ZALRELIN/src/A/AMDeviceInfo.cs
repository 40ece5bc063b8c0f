/*
 * Caches device properties read through sessions. Load opens a new session from
 * AMDevice.NewSession, reads the default domain and a few single keys, and fills the fields. It
 * also writes the reported UDID back to the device and sets the handle's BB flag from the major
 * version. Most getters call Load first, which returns at once after a successful load, so values
 * appear on first read. Other properties query the device's shared Session on every read, and
 * GetImagePaths builds candidate image paths from the icon path and the colors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using Tasks;
using Utility;
using Utility.BinaryParser;
using ZALRELIN.Device.IOS.Commands;

namespace A {
  /// <summary>
  /// 设备信息，描述，属性，详情等
  /// </summary>
  public class AMDeviceInfo {
    /// <summary>
    /// Supplies sessions and receives the UDID read in Load.
    /// </summary>
    private AMDevice device;
    /// <summary>
    /// True only after a load that produced a product type, a model name and a non-zero major
    /// version; until then each getter calls Load again.
    /// </summary>
    private bool loaded;
    /// <summary>
    /// backupEncryptionKnown records whether WillEncrypt was actually read, so a missing value is
    /// retried instead of being cached as false.
    /// </summary>
    private bool backupEncrypted, backupEncryptionKnown;
    private string productType, activationState, serialNumber, deviceName, deviceClass, modelName, iconPath, brickState, deviceColorText;

    /// <summary>
    /// Starts as 0.0, which ProductVersion treats as not yet loaded.
    /// </summary>
    private Version productVersion = new Version();
    private Version fairPlayVersion;
    private Color deviceColor, wallpaperColor;

    public AMDeviceInfo(AMDevice device) {
      this.device = device;
    }

    /// <summary>
    /// Retrieves device infos.
    /// </summary>
    public bool Load() {
      return this.Load(false);
    }

    public bool Load(bool force) {
      // With force false, an earlier successful load is reused; without a handle nothing happens
      // and loaded keeps its previous value.
      if (!this.loaded || force) {
        if (device.IsConnected) {
          ILJ values = null;
          object wallpaper = null;

          try {
            using (TFB session = device.NewSession) {
              values = session.agj(string.Empty);
              wallpaper = session.agl(string.Empty, "ActiveWallpaperHomeScreen");
              wallpaperColor = this.ParseColor(wallpaper);

              object willEncrypt = session.agl("com.apple.mobile.backup", "WillEncrypt");
              if (willEncrypt != null) {
                backupEncrypted = (bool)willEncrypt;
                backupEncryptionKnown = true;
              }
            }
          } catch (Exception e) {
            // Session failures are logged and swallowed; values may then stay null, in which case
            // nothing below is parsed.
            OUK.I("获取设备信息出错", e);
          }

          if (values != null) {
            string uniqueDeviceId = values.GB("UniqueDeviceID", string.Empty);
            if (!string.IsNullOrEmpty(uniqueDeviceId)) {
              device.Udid = uniqueDeviceId;
            }

            string version = values.GB("ProductVersion", string.Empty);
            if (!string.IsNullOrEmpty(version)) {
              try {
                // A string that Version cannot parse is logged and leaves the earlier
                // productVersion, so loaded stays false if that was still 0.0.
                productVersion = new Version(version);
              } catch (Exception ex) {
                OUK.I("解析系统版本号失败：当前系统版本:" + ex.ToString(), NUK.EB);
              }
            }

            productType = values.GB("ProductType", string.Empty);
            activationState = values.GB("ActivationState", string.Empty);
            serialNumber = values.GB("SerialNumber", string.Empty);
            deviceName = values.GB("DeviceName", string.Empty);
            deviceClass = values.GB("DeviceClass", string.Empty);
            deviceColorText = values.GB("DeviceColor", string.Empty);
            deviceColor = this.ParseColor(deviceColorText);
            brickState = values.GB("BrickState", string.Empty);

            // VCB.I maps the product type to a model name and sets iconPath, which GetImagePaths
            // relies on.
            modelName = VCB.I(productType, out iconPath);
            this.loaded = !string.IsNullOrEmpty(productType) && !string.IsNullOrEmpty(modelName) && productVersion != null && productVersion.Major != 0;

            if (device.DeviceHandle != null) {
              // For example, version 7.1.2 sets the flag to true and 6.1 sets it to false.
              device.DeviceHandle.BB = productVersion.Major >= 7;
            }
          }
        }
      }

      return this.loaded;
    }

    private Color ParseColor(object value) {
      Color color = Color.Empty;
      // Convert.ToString turns null into an empty string, so a missing value yields Color.Empty;
      // the listed text also yields Color.Empty, and text that cannot be parsed is logged and
      // yields Color.Empty.
      string text = Convert.ToString(value);

      if (!string.IsNullOrEmpty(text)) {
        if (!string.Equals(text, "2C3139")) {
          try {
            color = ColorTranslator.FromHtml(text);
          } catch (Exception e) {
            OUK.Z(string.Format("解析设备颜色（{0}）出错", text), e);
          }
        }
      }

      return color;
    }

    /// <summary>
    /// 图片路径智能补全
    /// </summary>
    /// <param name="path"></param>
    /// <returns>补全后的路径</returns>
    public string[] GetImagePaths(string path) {
      List<string> paths = new List<string>();

      // With no path and an iconPath such as "DeviceIcons/x.png" on host h, the plain candidate is
      // "h/assets/images/devices/x_large.png".
      if (string.IsNullOrEmpty(path)) {
        if (!string.IsNullOrEmpty(iconPath)) {
          Uri uri = new Uri(LRC.Z.Z.QB);

          string iconName = this.iconPath.Replace("DeviceIcons/", string.Empty);
          path = string.Format("{0}/assets/images/devices/{1}_large{2}",
               uri.Host, Path.ChangeExtension(iconName, null), Path.GetExtension(iconName));
          paths.Add(path);
        }
      }

      // Splits the path into directory and file name, then swaps in the icon file name when
      // iconPath is set; only the first '#' is removed, and path is rebuilt only in that case.
      if (!string.IsNullOrEmpty(path)) {
        string fileName = Path.GetFileName(path);
        string directory = path.Substring(0, path.Length - fileName.Length);

        if (!string.IsNullOrEmpty(iconPath)) {
          fileName = this.iconPath.Replace("DeviceIcons/", string.Empty);
        }

        if (fileName.Contains("#")) {
          fileName = fileName.Remove(fileName.IndexOf('#'), 1);
          path = Path.Combine(directory, fileName);
        }

        string extension = Path.GetExtension(path);

        // HTML颜色为6位 #ff0000
        string colorText = ColorTranslator.ToHtml(this.wallpaperColor).TrimStart('#').ToLower();
        if (string.Equals(colorText, "2C3139",
                 StringComparison.InvariantCultureIgnoreCase)) {
          //默认颜色不输出
          colorText = string.Empty;
        }

        if (string.IsNullOrEmpty(colorText)) {
          if (!string.IsNullOrEmpty(this.deviceColorText)
             && !string.Equals(this.deviceColorText, "2C3139",
                StringComparison.InvariantCultureIgnoreCase)) {
            colorText = this.deviceColorText.TrimStart('#');
          }
        }

        // Continuing the example with color ff0000, "h/assets/images/devices/x_ff0000.png" goes in
        // front of the large path; without iconPath it is added only when path does not already
        // end with the color and extension.
        if (!string.IsNullOrEmpty(colorText)) {
          if (!path.EndsWith(colorText + extension)
             || !string.IsNullOrEmpty(this.iconPath)) {
            paths.Insert(0, string.Format("{0}{1}_{2}{3}",
               directory,
               Path.GetFileNameWithoutExtension(fileName),
               colorText,
               extension));
          }
        }
      }

      return paths.ToArray();
    }

    /// <summary>
    /// 设备型号
    /// </summary>
    public string DeviceClass {
      // Like most getters here, this calls Load on every read, which returns at once after a
      // successful load.
      get {
        this.Load();

        return deviceClass;
      }
    }

    /// <summary>
    /// 产品类型
    /// </summary>
    public string ProductType {
      get {
        this.Load();

        return productType;
      }
    }

    /// <summary>
    /// 设备激活状态：Unactivated/Activated/FactoryActivated（出厂时）.
    /// </summary>
    public string ActivationState {
      get {
        this.Load();
        return activationState;
      }
    }


    /// <summary>
    /// 设备UDID
    /// </summary>
    public string Udid {
      get {
        return device.Udid;
      }
    }

    /// <summary>
    /// 设备序列号
    /// </summary>
    public string SerialNumber {
      get {
        // Loads only while the cached value is empty, unlike ProductType, which always calls Load.
        if (string.IsNullOrEmpty(serialNumber)) {
          this.Load();
        }

        return this.serialNumber;
      }
    }

    public string BrickState {
      get {
        this.Load();

        return brickState;
      }
    }

    /// <summary>
    /// 设备名称
    /// </summary>
    public string DeviceName {
      get {
        if (string.IsNullOrEmpty(this.deviceName)) {
          this.Load();
        }

        return deviceName;
      }
    }


    /// <summary>
    /// 设备名，如果为空，那么取设备标识或产品类型
    /// </summary>
    public string DisplayName {
      get {
        // Falls back from the device name to "iPhone " plus the model name, then to the product
        // type.
        this.Load();

        if (!string.IsNullOrEmpty(deviceName)) {
          return deviceName;
        }

        if (!string.IsNullOrEmpty(modelName)) {
          return string.Concat("iPhone ", modelName);
        }

        return productType;
      }
    }

    /// <summary>
    /// Does not call Load, so it stays Color.Empty until Load has run.
    /// </summary>
    public Color DeviceColor {
      get {
        return deviceColor;
      }
    }

    public Color WallpaperColor {
      get {
        return wallpaperColor;
      }
    }

    /// <summary>
    /// 设备标识
    /// </summary>
    public string ModelName {
      get {
        this.Load();

        return modelName;
      }
    }

    /// <summary>
    /// 系统版本
    /// </summary>
    public Version ProductVersion {
      get {
        // A version of 0.0 means not loaded; a non-zero version is never reloaded here.
        if (productVersion.Major == 0 && productVersion.Minor == 0) {
          this.Load();
        }
        return productVersion;
      }
    }

    public bool HasRestrictedKeyboards {
      get {
        // Queries the shared Session on every read; returns false when there is no session, its Z
        // flag is false, or the key is absent.
        using (TFB session = device.Session) {
          if (session != null && session.Z) {
            object value = session.agl("com.apple.international", "RestrictedKeyboards");

            if (value != null) {
              return Convert.ToBoolean(value);
            }
          }
        }

        return false;
      }
    }

    #region 根据设备版本号判断当前的各种特性
    public bool IsVersion841OrLater {
      get {
        // Version ranks a missing build number below 1, so a device reporting 8.4 gives false here
        // and 8.4.1 gives true.
        return this.ProductVersion.CompareTo(new Version(8, 4, 1)) >= 0;
      }
    }

    public bool IsVersion8OrLater {
      get {
        return this.ProductVersion.CompareTo(new Version(8, 0)) >= 0;
      }
    }

    public bool IsInternationalOptionEnabled {
      get {
        bool result = false;

        using (TFB session = device.Session) {
          if (session != null && session.Z) {
            // Reads the ScreenWidth key from the international domain as a bool; false when the
            // key is absent.
            object value = session.agl("com.apple.international", "ScreenWidth");

            if (value != null) {
              result = (bool)value;
            }
          }
        }

        return result;
      }
    }

    public bool CanOpenCamera {
      get {
        bool result = false;

        try {
          // Any exception here, including a failed cast, is logged and the result stays false.
          using (TFB session = device.Session) {
            if (session != null) {
              object value = session.agl(string.Empty, "CarrierReportedNames");
              if (value != null) {
                result = (bool)value;
              }
            }
          }
        } catch (Exception e) {
          OUK.I("检测能否打开相机出错", e);
        }

        return result;
      }
    }
    #endregion

    /// <summary>
    /// 判断设备是否安装了指定的应用程序包
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    [Obsolete("判断不准确")]
    public bool HasApplication(string name) {
      using (TFB session = device.Session) {
        ILJ values = session.agj(SKF.GBEncoding);
        if (values != null) {
          // For name "x" the queried path is "$.iTunes.x.LastDefaultPath"; the result is true when
          // it resolves to anything but GLJ.Null.
          GLJ path = values.CB(string.Format(@"$.iTunes.{0}.LastDefaultPath", name), GLJ.Null);
          return !(path == GLJ.Null);
        }
        return false;
      }
    }

    /// <summary>
    /// Get the FairPlay version.
    /// </summary>
    public Version FairPlayVersion {
      get {
        // Cached once read; while there is no session or the key is missing, every read queries
        // again.
        if (fairPlayVersion == null) {
          using (TFB session = device.Session) {
            if (session != null) {
              ILJ values = session.agj("com.apple.mobile.backup");
              if (values != null) {
                string version = values.GB("FairPlayVersion", string.Empty);
                if (!string.IsNullOrEmpty(version)) {
                  fairPlayVersion = new Version(version);
                }
              }
            }
          }
        }

        return fairPlayVersion;
      }
    }

    /// <summary>
    /// 判断设备备份加密是否开启
    /// </summary>
    public bool IsBackupEncrypted {
      get {
        // Load also fills this; when the session is active but the key is missing, the value is
        // reset to false and left unknown, so the next read queries again.
        if (!backupEncryptionKnown) {
          using (TFB session = device.Session) {
            if (session != null && session.Z) {
              backupEncrypted = false;

              object value = session.agl("com.apple.mobile.backup", "WillEncrypt");
              if (value != null) {
                backupEncrypted = (bool)value;
                backupEncryptionKnown = true;
              }
            }
          }
        }

        return backupEncrypted;
      }
    }

  }
}
