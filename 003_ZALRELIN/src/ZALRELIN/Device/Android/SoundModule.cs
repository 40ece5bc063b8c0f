/*
 * Holds the device's sound settings as a single SoundSettingNode, which the properties read and
 * write directly. BeginSync fetches the node with a get packet, and BeginApply sends the current
 * node with an update action. Both answers go to ProcessResponse. Setting a property changes only
 * the local node until BeginApply is called.
 */
using A;
using ZALRELIN.Reflection;
using ZALRELIN.Device.Android.Protocols.Packets;
using ZALRELIN.Device.Tasks;
using ZALRELIN.Device.Android;
using ZALRELIN.Media;
using ZALRELIN.Device.Common;
using ZALRELIN.IO;

namespace ZALRELIN.Device.Android
{
    class SoundModule : ISyncModule, ISyncState, IAsyncSync, IAsyncApply
    {
        private AndroidDevice device;
        private SyncState m_SyncState;
        private int m_SyncVersion;
        /// <summary>
        /// Starts as an empty node so the properties can be read and set before the first sync.
        /// </summary>
        private SoundSettingNode sNode = new SoundSettingNode();

        internal SoundModule(AndroidDevice device)
        {
            this.device = device;
        }


        #region ISyncModule
        public IAsyncSyncOperation BeginSync(SyncCompletedHandler completed, object userState)
        {
            m_SyncState = SyncState.processing;
            return device.SyncProcessor.BeginIQSetRequest(new IQPacket(IQPacketType.get, new SoundSettingQuery()), new IQResponseEventHandler(ProcessResponse), completed, userState);
        }

        /// <summary>
        /// Handles both fetch and apply. The node is replaced only when the response carries one,
        /// so an answer without settings keeps the local values. SyncVersion rises by one for every
        /// successful answer of either kind, and any other state sets error and leaves the version
        /// unchanged.
        /// </summary>
        private void ProcessResponse(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                SoundSettingResponse response = e.GetResponse<SoundSettingResponse>();
                if (response.soundsetting != null)
                {
                    sNode = response.soundsetting;
                }

                m_SyncVersion++;
                m_SyncState = SyncState.completed;
            }
            else
            {
                m_SyncState = SyncState.error;
            }
        }

        public IAsyncSyncOperation BeginApply(SyncCompletedHandler completed, object userState)
        {
            // Sends the whole local node, not only the changed properties.
            m_SyncState = SyncState.pushing;
            return device.SyncProcessor.BeginIQSetRequest(new IQPacket(IQPacketType.set, new SoundSettingQuery(MediaAction.update, sNode)), new IQResponseEventHandler(ProcessResponse), completed, userState);
        }
        #endregion

        public SyncType SyncType
        {
            get
            {
                return SyncType.OnDemand;
            }
        }

        public SyncState SyncState
        {
            get
            {
                return m_SyncState;
            }
        }

        /// <summary>
        /// Starts at 0 and counts successful responses since the module was created; nothing in
        /// this class resets it.
        /// </summary>
        public int SyncVersion
        {
            get
            {
                return m_SyncVersion;
            }
        }

        public ContentType ContentType
        {
            get
            {
                return ContentType.Settings;
            }
        }

        public int RingerVolume
        {
            get
            {
                return sNode.ringervol; 
            }
            set
            {
                sNode.ringervol = value;
            }
        }

        public int MediaVolume
        {
            get
            {
                return sNode.mediavol; 
            }
            set
            {
                sNode.mediavol = value;
            }
        }

        public string CallRingtone
        {
            get
            {
                return sNode.callringtone; 
            }
            set
            {
                sNode.callringtone = value;
            }
        }

        public string SMSRingtone
        {
            get
            {
                return sNode.smsringtone;
            }
            set
            {
                sNode.smsringtone = value;
            }
        }

        public string AlarmRingtone
        {
            get
            {
                return sNode.alarmringtone; 
            }
            set
            {
                sNode.alarmringtone = value;
            }
        }

        public bool SilentMode
        {
            get
            {
                return sNode.slient; 
            }
            set
            {
                sNode.slient = value;
            }
        }

        public bool VibrateOnCall
        {
            get
            {
                return sNode.callvibrate; 
            }
            set
            {
                sNode.callvibrate = value;
            }
        }

     
    }
}
