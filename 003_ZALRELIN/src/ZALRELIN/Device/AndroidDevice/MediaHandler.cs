/*
 * Routes media requests for an Android device through the connection manager's packet sender. Only
 * the data-element interface and the all-media list query are served; reading Application, Audio
 * or Video throws NotSupportedException.
 */
using A;
using System;
using System.Collections.Generic;
using ZALRELIN.Device.AndroidDeviceInfo;
using ZALRELIN.Device.AndroidConnection;
using ZALRELIN.Device.MediaHandle;
using ZALRELIN.Device.AndroidDataHelper;
using ZALRELIN.Device.Android.Protocols.Packets;

using ZALRELIN.Device.Android.Device;
using ZALRELIN.Device.DataElements;
using ZALRELIN.Device.Android.Serialization;
using ZALRELIN.Diagnostics;
using ZALRELIN.Device.Android.DataElements;
using ZALRELIN.Device.Connection;
using ZALRELIN.Device.Tasks;
using ZALRELIN.Exchange.Tasks;

namespace ZALRELIN.Device.AndroidDevice
{
    internal class MediaHandler: MediaHandlerBase, IMediaHandler
    {
        /// <summary>
        /// Created in the constructor and rebuilt by DataElements if it is ever null.
        /// </summary>
        private DeInterface myDeInterface;
        private ConnectionManager connectionManager;

        public MediaHandler(ConnectionManager connectionManager)
        {
            this.connectionManager = connectionManager;
            myDeInterface = new DeInterface(connectionManager);
        }

        #region IMediaHandler Members

        public IPhoneInterface Application
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public IElementInterface Audio
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public IDataElementInterface DataElements
        {
            get
            {
                // The null check keeps DataElements from returning null, rebuilding the interface
                // on the same connection manager.
                if (myDeInterface ==null)
                {
                    myDeInterface = new DeInterface(connectionManager);
                }

                return myDeInterface;
            }
        }

        public IVideoInterface Video
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Sends a get packet for all media through TaskExtractor, handing it actionDelete and the
        /// completion handler with customData. The returned SyncClient tracks the request.
        /// </summary>
        public SyncClient GetAllList(Action<IList<DataElement>> actionDelete, SyncCompletedHandler operateCompleted, object customData)
        {
            SyncClient sc = TaskExtractor.SendPacket(connectionManager.PacketSender, 
                new IQPacket(IQPacketType.get, new GetAllListQuery(Media.All)), actionDelete, operateCompleted, customData);
            return sc;
        }
        #endregion
    }
}
