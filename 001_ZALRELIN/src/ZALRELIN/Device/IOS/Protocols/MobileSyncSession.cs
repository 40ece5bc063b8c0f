using System;

using ZALRELIN.Serialization;

namespace ZALRELIN.Device.IOS.Protocols
{
    /// <summary>
    /// Mobile Sync session, wrapper of the message exchange please see Apple reference.
    /// </summary>
    /// <see cref="http://developer.apple.com/library/mac/#documentation/MacOSX/Conceptual/BPSync/Concepts/ConceptSyncProtocol.html"/>
    public class MobileSyncSession : IDisposable
    {
        /// <summary>
        /// Sometimes an empty NSString must be included in messages. It must not equal an empty string
        /// or null.
        /// </summary>
        public const string EmptyParameterString = "___EmptyParameterString___";

        /// <summary>
        /// send the remap record back
        /// </summary>
        public const string SDMessageRemapRecordIdentifiers = "SDMessageRemapRecordIdentifiers";

        protected const string RecordEntityNameKey = "com.apple.syncservices.RecordEntityName";

        /// <summary>
        /// Mobile sync service on which the session is active.
        /// </summary>
        MobileSyncService syncService;

        /// <summary>
        /// Data class to synchronize.
        /// </summary>
        string dataClass;

        /// <summary>
        /// Flag if the session is started.
        /// </summary>
        private bool started;

        /// <summary>
        /// To count the session
        /// </summary>
        int startCount = 0;

        /// <summary>
        /// Does not contact the device; Start does.
        /// </summary>
        public MobileSyncSession(MobileSyncService syncService, string dataClass)
        {
            this.syncService = syncService;
            this.dataClass = dataClass;
        }

        /// <summary>
        /// Disposing
        /// </summary>
        ~MobileSyncSession()
        {
            // Finalization does not talk to the device, since the referenced service may already
            // have been finalized.
            Dispose(false);
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Dispose calls Stop once, so it releases only one start. A session started twice
            // needs another Stop.
            if (disposing)
            {
                // Do the disconnect
                Stop();
            }
        }

        /// <summary>
        /// Tell the device that we are synchronizing the selected data class.
        /// </summary>
        /// <returns>True if sync started and relative data class sent.</returns>
        public virtual bool Start()
        {
            // Start is reference counted. Only the first Start sends the sync request, and later
            // calls return the cached result. For Start, Start, Stop, Stop, the finish message
            // goes out on the second Stop.
            if (startCount == 0)
            {
                started = StartSyncData();
            }
            // The count rises even when the device request fails, so every Start still needs a
            // matching Stop.
            startCount++;
            return started;
        }

        /// <summary>
        /// Stop the mobile sync session. When the last start is released the device is told
        /// to finish the session and the session is detached from the service.
        /// </summary>
        public virtual void Stop()
        {
            startCount--;
            if (startCount == 0)
            {
                // The finish message is sent only if the sync really started. The device's reply
                // is read and discarded to keep requests and replies in step.
                if (started)
                {
                    // disconnect from the data class
                    if (syncService.SendBinaryPacket(FinishSessionOnDeviceRequest))
                    {
                        NSPropertyList response;
                        syncService.ReceivePacket(out response);
                    }

                    started = false;
                }
                // Detaches from the service even when the sync never started.
                syncService.SyncSession_Disposing(this);
            }

        }

        /// <summary>
        /// Sends the sync request and waits for a reply. Only the send and the receive are checked,
        /// not the reply's content.
        /// </summary>
        public bool StartSyncData()
        {
            NSPropertyList response = null;
            bool ret = syncService.SendBinaryPacket(SyncDataClassWithDevice)
                    && syncService.ReceiveBinaryPacket(out response);
            return ret;
        }

        /// <summary>
        /// Sends the cancel without waiting for a reply.
        /// </summary>
        public bool Cancel(string reason)
        {
            return syncService.SendBinaryPacket(new object[] { "SDMessageCancelSessionWithReasonKey", reason });
        }

        /// <summary>
        /// Get the data class for the session.
        /// </summary>
        public string DataClass
        {
            get
            {
                return dataClass;
            }
        }

        /// <summary>
        /// Get started or not
        /// </summary>
        public bool Started
        {
            get
            {
                return started && syncService.Started;
            }
        }

        /// <summary>
        /// Layout: message name, data class, placeholder, current local time, sync version 106,
        /// placeholder.
        /// </summary>
        protected NSArray GetMessage(string messageName)
        {
            return new NSArray(new object[] {
                messageName, dataClass, "___EmptyParameterString___", NSPropertyList.DateTimeToString(DateTime.Now), syncVersion, EmptyParameterString 
            });
        }

        /// <summary>
        /// Request sync data class with
        /// </summary>
        public NSArray SyncDataClassWithDevice
        {
            get
            {
                return GetMessage("SDMessageSyncDataClassWithDevice");
            }
        }

        /// <summary>
        /// Send this to request to device pc all record.
        /// </summary>
        public NSArray GetAllRecordsFromDeviceRequest
        {
            get
            {
                return new NSArray(new object[] { 
                    "DLMessageGetAllRecordsFromDevice", 
                    dataClass,
                });
            }
        }

        /// <summary>
        /// Send this to the device after finish compeleting all changes from device
        /// </summary>
        public NSArray AcknowledgeChangesFromDeviceRequest
        {
            get
            {
                return new NSArray(new object[] { 
                    "DLMessageAcknowledgeChangesFromDevice", 
                    dataClass,
                });
            }
        }

        /// <summary>
        /// Request to finish PC session.
        /// </summary>
        public NSArray FinishSessionOnDeviceRequest
        {
            get
            {
                return new NSArray(new object[] { 
                    "DLMessageFinishSessionOnDevice", 
                    dataClass,
                });
            }
        }

        /// <summary>
        /// Request from device to finish session.
        /// </summary>
        public NSArray DeviceFinishedSessionRequest
        {
            get
            {
                return new NSArray(new object[] { 
                    "DLMessageDeviceFinishedSession", 
                    dataClass
                });
            }
        }

        /// <summary>
        /// Delete all data on device but not PC.
        /// </summary>
        public NSArray SDMessageClearAllRecordsOnDevice
        {
            get
            {
                return new NSArray(new object[] { 
                    "SDMessageClearAllRecordsOnDevice", 
                    dataClass,
                    EmptyParameterString,
                });
            }
        }

        #region receive actions
        /// <summary>
        /// Layout: DLMessageProcessMessage, data class, entities, true, then the action parameters,
        /// or the placeholder when there are none.
        /// </summary>
        private NSArray GetProcessChangesMessageClient(NSDictionary entities, NSDictionary actionParameters)
        {
            NSArray message = new NSArray();
            var pass = message.Add("DLMessageProcessMessage");
            pass = message.Add(dataClass);
            var index = message.Add(entities);
            message.Add(true);
            if (actionParameters != null)
                index = message.Add(actionParameters);
            else
                index = message.Add(EmptyParameterString);
            return message;
        }

        /// <summary>
        /// Handle the changes message
        /// </summary>
        /// <param name="entities"></param>
        /// <param name="entityNames"></param>
        /// <returns></returns>
        public NSArray GetProcessChangesMessage(NSDictionary entities, params string[] entityNames)
        {
            NSDictionary actionParameters = null;
            // With null or no entity names no parameters are built, so the placeholder fills that
            // slot.
            if (entityNames != null && entityNames.Length > 0)
            {
                actionParameters = new NSDictionary();
                NSArray entityNameArray = new NSArray(entityNames);
                actionParameters.Add("AllowedEntityNames", entityNameArray);
                actionParameters.Add("PerformSyncDataPostflight", true);
            }

            return GetProcessChangesMessageClient(entities, actionParameters);
        }

        public NSArray GetProcessChangesMessage(string entityName, NSDictionary entity, string[] entityNames)
        {
            // Wraps one entity under its name and always includes the allowed-names and postflight
            // parameters.
            NSDictionary entities = new NSDictionary();
            entities.Add(entityName, entity);

            NSDictionary actionParameters = new NSDictionary();
            NSArray entityNameArray = new NSArray(entityNames);
            actionParameters.Add("AllowedEntityNames", entityNameArray);
            actionParameters.Add("PerformSyncDataPostflight", true);

            return GetProcessChangesMessageClient(entities, actionParameters);
        }
        #endregion

        /// <summary>
        /// Sent as the version field of every message built by GetMessage.
        /// </summary>
        const int syncVersion = 106;
    }
}
