namespace ZALRELIN.Device.Android
{
    using A;
    using AsyncRequest = ZALRELIN.Device.Android.Protocols.Packets.IQuerySyncResult;
    using DataConnection = ZALRELIN.Device.Android.Connection;
    using System.Security.Cryptography;
    using System.Xml;

    using ZALRELIN.Device.Android.Protocols.Packets;
    using Packets = ZALRELIN.Device.Android.Protocols.Packets;

    /// <summary>
    /// 提供Android电话相关操作的方法。
    /// </summary>
    internal static class DER
    {

        #region App operations

        /// <summary>
        /// 启动指定包名程序
        /// </summary>
        /// <param name="connection">连接</param>
        /// <param name="mtpId">媒体库ID</param>
        /// <param name="startOrStop">true启动，false停止</param>
        /// <param name="callback">响应事件回调方法</param>
        /// <param name="userState">用户定义对象</param>
        /// <returns>异步请求</returns>
        public static AsyncRequest SetAppState(this DataConnection connection, int mtpId, bool startOrStop, IQResponseEventHandler callback, SyncCompletedHandler completed, object userState)
        {
            // mtpId goes in as the page size with the system flag set, so it is encoded into the
            // query's param. No request here names the stop action, so a stop fails plainly.
            if (!startOrStop)
                throw new System.NotSupportedException("The app stop action is unknown (no request here names it).");
            Packets.IQPacket packet = new Packets.IQPacket(Packets.IQPacketType.get, new AppInfoQuery(MediaAction.bootapp, mtpId, true));
            return connection.Query(packet, callback, completed, userState);
        }
        /// <summary>
        /// 检测指定包名程序是否已启动程序
        /// </summary>
        public static AsyncRequest GetAppIsStart(this DataConnection connection, int mtpId, IQResponseEventHandler callback, SyncCompletedHandler completed, object userState)
        {
            // The read action with the system flag, as the paged app list (WR.Z) sends.
            Packets.IQPacket packet = new Packets.IQPacket(Packets.IQPacketType.get, new AppInfoQuery(MediaAction.read, mtpId, true));
            return connection.Query(packet, callback, completed, userState);
        }
        /// <summary>
        /// 获取指定包名程序的信息
        /// </summary>
        /// <param name="connection">连接</param>
        /// <param name="packageName">包名</param>
        /// <param name="callback">响应事件回调方法</param>
        /// <param name="userState">用户定义对象</param>
        /// <returns>异步请求</returns>
        public static AsyncRequest GetAppInfo(this DataConnection connection, string packageName, IQResponseEventHandler callback, SyncCompletedHandler completed, object userState)
        {
            Packets.IQPacket packet = new Packets.IQPacket(Packets.IQPacketType.get, new AppInfoQuery(MediaAction.read, packageName));
            return connection.Query(packet, callback, completed, userState);
        }
        /// <summary>
        /// 清空应用数据
        /// </summary>
        /// <param name="connection">连接</param>
        /// <param name="packageName">包名</param>
        /// <param name="callback">响应事件回调方法</param>
        /// <param name="userState">用户定义对象</param>
        /// <returns>异步请求</returns>
        public static AsyncRequest ClearAppData(this DataConnection connection, string packageName, IQResponseEventHandler callback, SyncCompletedHandler completed, object userState)
        {
            Packets.IQPacket packet = new Packets.IQPacket(Packets.IQPacketType.set, new AppInfoQuery(MediaAction.clearappdata, packageName));
            return connection.Query(packet, callback, completed, userState);
        }
        /// <summary>
        /// 设置程序是否自动启动
        /// </summary>
        /// <param name="connection">连接</param>
        /// <param name="packageName">包名</param>
        /// <param name="callback">响应事件回调方法</param>
        /// <param name="userState">用户定义对象</param>
        /// <returns>异步请求</returns>
        public static AsyncRequest BootApp(this DataConnection connection, string packageName, IQResponseEventHandler callback, SyncCompletedHandler completed, object userState)
        {
            Packets.IQPacket packet = new Packets.IQPacket(Packets.IQPacketType.set, new AppInfoQuery(MediaAction.bootapp, packageName));
            return connection.Query(packet, callback, completed, userState);
        }
        /// <summary>
        /// 获取图标
        /// </summary>
        /// <param name="connection">连接</param>
        /// <param name="packageName">包名</param>
        /// <param name="callback">响应事件回调方法</param>
        /// <param name="userState">用户定义对象</param>
        /// <returns>异步请求</returns>
        public static AsyncRequest GetAppIcon(this DataConnection connection, string packageName, IQResponseEventHandler callback, SyncCompletedHandler completed, object userState)
        {
            Packets.IQPacket packet = new Packets.IQPacket(Packets.IQPacketType.get, new AppInfoQuery(MediaAction.thumbnail, packageName));
            return connection.Query(packet, callback, completed, userState);
        }
        /// <summary>
        /// 安装指定的程序
        /// </summary>
        /// <param name="connection">服务器端连接</param>
        /// <param name="packagePath">包路径</param>
        /// <param name="location">安装位置</param>
        /// <param name="callback">响应事件回调方法</param>
        /// <param name="completed">操作完成回调方法</param>
        /// <param name="userState">用户定义对象</param>
        /// <returns>异步请求</returns>
        public static AsyncRequest InstallApp(this DataConnection connection, string packagePath, AppInstallLocation location, IQResponseEventHandler callback, SyncCompletedHandler completed, object userState)
        {
            Packets.IQPacket packet = new Packets.IQPacket(Packets.IQPacketType.set, new AppQuery(Packets.MediaAction.add, packagePath, location));
            return connection.Query(packet, callback, completed, userState);
        }
        /// <summary>
        /// 卸载指定的程序
        /// </summary>
        /// <param name="connection">服务器端连接</param>
        /// <param name="packageName">包名</param>
        /// <param name="callback">响应事件回调方法</param>
        /// <param name="completed">操作完成回调方法</param>
        /// <param name="userState">用户定义对象</param>
        /// <returns>异步请求</returns>
        public static AsyncRequest UninstallApp(this DataConnection connection, string packageName, IQResponseEventHandler callback, SyncCompletedHandler completed, object userState)
        {
            Packets.IQPacket packet = new Packets.IQPacket(Packets.IQPacketType.set, new AppInfoQuery(MediaAction.remove, packageName));
            return connection.Query(packet, callback, completed, userState);
        }
        /// <summary>
        /// 移动指定的程序
        /// </summary>
        /// <param name="connection">服务器端连接</param>
        /// <param name="packageName">包名</param>
        /// <param name="callback">响应事件回调方法</param>
        /// <param name="completed">操作完成回调方法</param>
        /// <param name="userState">用户定义对象</param>
        /// <returns>异步请求</returns>
        public static AsyncRequest MoveApp(this DataConnection connection, string packageName, IQResponseEventHandler callback, SyncCompletedHandler completed, object userState)
        {
            Packets.IQPacket packet = new Packets.IQPacket(Packets.IQPacketType.set, new AppInfoQuery(MediaAction.app2sd, packageName));
            return connection.Query(packet, callback, completed, userState);
        }
        /// <summary>
        /// 获取正在运行的程序
        /// </summary>
        /// <param name="connection">服务器端连接</param>
        /// <param name="callback">响应事件回调方法</param>
        /// <param name="completed">操作完成回调方法</param>
        /// <param name="userState">用户定义对象</param>
        /// <returns>异步请求</returns>
        public static AsyncRequest GetRunningApp(this DataConnection connection, IQResponseEventHandler callback, SyncCompletedHandler completed, object userState)
        {
            // An empty package name writes no installedappinfo element, so the query covers all
            // running apps.
            Packets.IQPacket packet = new Packets.IQPacket(Packets.IQPacketType.get, new AppInfoQuery(Packets.MediaAction.runningapp, string.Empty));
            return connection.Query(packet, callback, completed, userState);
        }

        #endregion
    }
}
namespace ZALRELIN.Device.Android.Protocols.Packets
{
    using System.Xml;
    using System.Xml.Serialization;
    using System.ComponentModel;

    /// <summary>
    /// 程序信息查询
    /// </summary>
    public class AppInfoQuery : IQQuery
    {
        /// <summary>
        /// action
        /// </summary>
        public MediaAction action;
        /// <summary>
        /// 获取或设置是否只获取系统程序
        /// </summary>
        [DefaultValue(false)]
        public bool issystem;
        /// <summary>
        /// item
        /// </summary>
        [XmlElement("installedappinfo")]
        public AppNode item;

        /// <summary>
        /// 初始化程序信息查询的实例
        /// </summary>
        /// <param name="action">服务端动作类型</param>
        /// <param name="pageSize">分页的页大小</param>
        /// <param name="isSystem">是否只获取系统程序</param>
        public AppInfoQuery(MediaAction action, int pageSize, bool isSystem)
            : base(Strings.GetString("appinfo"), pageSize)
        {
            this.action = action;
            this.issystem = isSystem;
        }

        /// <summary>
        /// 初始化程序信息查询的实例
        /// </summary>
        /// <param name="action">服务端动作类型</param>
        /// <param name="packname">包名</param>
        public AppInfoQuery(MediaAction action, string packname)
            : base(Strings.GetString("appinfo"))
        {
            this.action = action;
            // With an empty or null name, item stays null and no installedappinfo element is
            // written.
            if (!string.IsNullOrEmpty(packname))
                item = new AppNode(packname);
        }

        /// <summary>
        /// 应用程序节点
        /// </summary>
        public class AppNode
        {
            /// <summary>
            /// 包名
            /// </summary>
            public string packagename;
            /// <summary>
            /// 是否为系统程序
            /// </summary>
            [DefaultValue(0)]
            public int issystem;

            public AppNode(string packagename)
            {
                this.packagename = packagename;
            }
        }
    }

    /// <summary>
    /// 程序查询
    /// </summary>
    public class AppQuery : IQQuery
    {
        /// <summary>
        /// action
        /// </summary>
        public MediaAction action;
        /// <summary>
        /// item
        /// </summary>
        [XmlElement("installedappinfo")]
        public AppNode item;

        /// <summary>
        /// 初始化程序查询的实例
        /// </summary>
        /// <param name="action">服务端动作类型</param>
        /// <param name="packagePath">包路径</param>
        /// <param name="location">安装位置</param>
        public AppQuery(MediaAction action, string packagePath, AppInstallLocation location)
            : base(Strings.GetString("appinfo"))
        {
            this.action = action;
            // AppNode is a struct, so its fields can be assigned without creating it first.
            item.sourcedir = packagePath;
            item.location = (int)location;
        }

        /// <summary>
        /// 应用程序节点
        /// </summary>
        public struct AppNode
        {
            /// <summary>
            /// 包路径
            /// </summary>
            public string sourcedir;
            /// <summary>
            /// 安装位置
            /// </summary>
            [DefaultValue(0)]
            public int location;
        }
    }

    /// <summary>
    /// [自启动运行程序]程序信息查询
    /// </summary>
    public class RunAppQuery : IQQuery
    {
        /// <summary>
        /// item
        /// </summary>
        [XmlElement("installedappinfo")]
        public RunAppNode item;

        public string action = Strings.GetString("startapp_settings");

        /// <summary>
        /// 初始化程序信息查询的实例
        /// </summary>
        public RunAppQuery(string packageName)
            : base(Strings.GetString("appinfo"))
        {
            // RunAppNode is a struct, so packagename can be set directly.
            item.packagename = packageName;
        }

        /// <summary>
        /// 包名
        /// </summary>
        public struct RunAppNode
        {
            public string packagename;
        }
    }

    /// <summary>
    /// 已安装程序信息响应
    /// </summary>
    public class InstalledAppResponse : IQResponse
    {
        /// <summary>
        /// 是否存在
        /// </summary>
        public bool exist;
    }

    /// <summary>
    /// 安装程序响应
    /// </summary>
    public class InstallAppResponse : IQResponse
    {
        /// <summary>
        /// item
        /// </summary>
        [XmlElement("installedappinfo")]
        public AppResponse.AppNode item;
        /// <summary>
        /// Serialized as an element named after the field.
        /// </summary>
        public bool unmarket;
    }
    /// <summary>
    /// 卸载程序响应
    /// </summary>
    public class UninstallAppResponse : IQResponse
    {
        public int retCode;
    }

    /// <summary>
    /// 移动程序响应
    /// </summary>
    public class MoveAppResponse : IQResponse
    {
        public int retCode;
    }

    /// <summary>
    /// 已安装程序信息响应
    /// </summary>
    public class AppResponse : IQResponse
    {
        /// <summary>
        /// item
        /// </summary>
        [XmlElement("installedappinfo")]
        public AppNode[] items;

        /// <summary>
        /// 应用程序节点
        /// </summary>
        public class AppNode
        {
            /// <summary>
            /// 包名
            /// </summary>
            public string packagename;
            public string versionname;
            public string appname;
            public int issystem;
            public string icon;
            /// <summary>
            /// 包路径
            /// </summary>
            public string sourcedir;
            /// <summary>
            /// 获取或设置应用程序版本代号。
            /// </summary>
            public int versioncode;
            /// <summary>
            /// 获取或设置大小。
            /// </summary>
            public long size;
            /// <summary>
            /// 获取或设置安装时间。
            /// </summary>
            public long installdate;
            /// <summary>
            /// 获取或设置缓存大小。
            /// </summary>
            public long cachesize;
            /// <summary>
            /// 获取或设置数据。
            /// </summary>
            public long datasize;
            /// <summary>
            /// 获取或设置所需权限列表。
            /// </summary>
            public string permissions;
            /// <summary>
            /// 获取或设置内存
            /// </summary>
            public int memory;
            /// <summary>
            /// 获取或设置是否正在运行
            /// </summary>
            public int isrunning;
            /// <summary>
            /// 获取或设置是否存储在SD卡。
            /// </summary>
            public int isextstorage;
            /// <summary>
            /// 获取或设置是否可以移动。
            /// </summary>
            public int iscanmove;
            /// <summary>
            /// 获取或设置UID。
            /// </summary>
            public int uid;
            /// <summary>
            /// 是否开机自启动
            /// </summary>
            public int isbootapp;
        }
    }
    /// <summary>
    /// [自启动运行程序]程序信息响应
    /// </summary>
    public class AppBootResponse : IQResponse
    {
        /// <summary>
        /// item
        /// </summary>
        [XmlElement("installedappinfo")]
        public ApppackagenameNode[] items;

        /// <summary>
        /// 自启动运行应用程序节点
        /// </summary>
        public class ApppackagenameNode
        {
            /// <summary>
            /// 包名
            /// </summary>
            public string packagename;
        }
    }




    /// <summary>
    /// 浏览器历史记录响应
    /// </summary>
    public class BrowserHistoryResponse : IQResponse
    {
        /// <summary>
        /// 浏览器记录数量
        /// </summary>
        public int count;
    }
    /// <summary>
    /// 获取设备剩余程序内存
    /// </summary>
    public class MemoryPercentageResponse : IQResponse
    {
        /// <summary>
        /// 空闲内存大小
        /// </summary>
        public int process;
    }
}
namespace ZALRELIN.Device.Android.Protocols.Packets
{
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// App安装/卸载消息体
    /// </summary>
    public class AppPackageAddMsgBody : MsgBody
    {
        /// <summary>
        /// item
        /// </summary>
        [XmlElement("packageadd")]
        public PackageAddNode item;

        /// <summary>
        /// Carries the package name from an install notice.
        /// </summary>
        public class PackageAddNode
        {
            public string name;
        }
    }
    /// <summary>
    /// App安装/卸载消息体
    /// </summary>
    public class AppPackageRemoveMsgBody : MsgBody
    {
        /// <summary>
        /// item
        /// </summary>
        [XmlElement("packageremove")]
        public PackageRemoveNode item;

        /// <summary>
        /// Carries the package name from a removal notice.
        /// </summary>
        public class PackageRemoveNode
        {
            public string name;
        }
    }

    /// <summary>
    /// 请求Root消息
    /// </summary>
    public class RootRequestConfirmMsgBody : MsgBody
    {
        /// <summary>
        /// Carries which confirmation is shown on the phone.
        /// </summary>
        [XmlElement("confirmonphone")]
        public ConfirmOnPhoneNode item;

        public class ConfirmOnPhoneNode
        {
            public ConfirmOnPhoneType type;
        }
    }

    /// <summary>
    /// 应用消息
    /// </summary>
    public class AppMessageNotifyBody : MsgBody
    {
        /// <summary>
        /// item
        /// </summary>
        [XmlElement("notify")]
        public AppMessageNode item;

        /// <summary>
        /// 应用消息
        /// </summary>
        public class AppMessageNode
        {
            public string tickerText;
            public string title;
            public string text;
            public string summarytext;
            public string textlines;
            public string packagename;
            public long time;
        }
    }
}
