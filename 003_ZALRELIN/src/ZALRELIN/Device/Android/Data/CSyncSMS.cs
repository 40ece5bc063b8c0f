/*
 * Sends a batch of pending SMS and SMS-thread changes to the device in one IQ set packet and
 * applies the ids the device returns. OnStart walks the given jobs, indexes each SMSThread or SMS
 * by its current NID and gathers the subnode already stored in each job's query.
 * OnResponseRecieved then looks items up by the response's oldid, sets the new id and accepts the
 * changes. The two dictionaries are filled in OnStart and must be in place before the response
 * arrives.
 */
namespace ZALRELIN.Device.Android.Data
{
    using A;
    using System;
    using ZALRELIN.Device.Android.Protocols.Packets;
    using System.Collections.Generic;
    using ZALRELIN.Device.Android.Protocols;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android.Synchronize;

    internal class CSyncSMS : SyncTransferTask
    {
        private SMSSource mSource;

        private TransferJob[] mTasks;

        /// <summary>
        /// Keyed by NID at send time, which is the value the device returns as oldid. A later job
        /// with the same NID overwrites the earlier entry.
        /// </summary>
        private Dictionary<int, SMSThread> mThreadNodes;

        private Dictionary<int, SMS> mSmsNodes;

        public CSyncSMS(SMSSource pSource, TransferJob[] pTasks, SyncCompletedHandler pEvent, object pData) : base(pEvent, pData)
        {
            mSource = pSource;
            mTasks = pTasks;
        }

        protected override bool OnStart(object pState)
        {
            mThreadNodes = new Dictionary<int, SMSThread>();
            mSmsNodes = new Dictionary<int, SMS>();
            // Holds both thread and SMS subnodes. Jobs that are not TransferInfo, or whose item is
            // neither an SMSThread nor an SMS, add nothing.
            List<DataSubNode> mThreads = new List<DataSubNode>();
            foreach (TransferJob pItem in mTasks)
            {
                TransferInfo pTask = pItem as TransferInfo;
                if (pTask != null)
                {
                    SMSThread pThread = pTask.Item as SMSThread;
                    if (pThread != null)
                    {
                        mThreadNodes[pThread.NID] = pThread;
                        mThreads.Add(((SmsThreadUpdateQuery)pTask.Packet.Query).thread);
                    }
                    else
                    {
                        SMS pSMS = pTask.Item as SMS;
                        if (pSMS != null)
                        {
                            mSmsNodes[pSMS.NID] = pSMS;
                            mThreads.Add(((SmsUpdateQuery)pTask.Packet.Query).sms);
                        }
                    }
                }
            }
            // When no job yields a subnode, no packet is sent and the task returns true at once.
            if (mTasks.Length > 0)
            {
                if (mThreads.Count > 0)
                {
                    CTransport pTransport = mSource.Device.mTransport;
                    IQPacket pQuery = new IQPacket(IQPacketType.set, new SmsBatchUpdateQuery(MediaAction.batch, mThreads.ToArray()));
                    return AddJob(pTransport.UQuery(pQuery, OnResponseRecieved, Context.EMPTY));
                }
            }
            return true;
        }

        private void OnResponseRecieved(object sender, IQResponseEventArgs responseEvent)
        {
            if (responseEvent.State == IQResponseType.response)
            {
                SmsBatchResponse pResponse = responseEvent.GetResponse<SmsBatchResponse>();
                if (pResponse.thread != null)
                {
                    foreach (SmsThreadResponse.SmsThreadNode info in pResponse.thread)
                    {
                        SMSThread pThread;
                        // Returned threads whose oldid matches no sent thread are ignored.
                        if (mThreadNodes.TryGetValue(info.oldid, out pThread))
                        {
                            pThread.NID = info.id;
                            pThread.AcceptChanges();
                        }
                    }
                }
                if (pResponse.sms != null)
                {
                    foreach (SmsResponse.SmsNode info2 in pResponse.sms)
                    {
                        SMS pSMS;
                        if (mSmsNodes.TryGetValue(info2.oldid, out pSMS))
                        {
                            pSMS.NID = info2.id;
                            // Part ids are copied only when the device returns exactly one more
                            // part than the SMS holds locally, and the last returned part is not
                            // mapped. Example: 3 returned parts and 2 local parts map parts[0] and
                            // parts[1]; 3 returned parts and 3 local parts copy none.
                            if (info2.parts != null && info2.parts.Length > 0)
                            {
                                int nLen = info2.parts.Length - 1;
                                if (pSMS.Parts != null && pSMS.Parts.Count == nLen)
                                {
                                    for (int nIndex = 0; nIndex < info2.parts.Length; ++nIndex)
                                    {
                                        if (nIndex < pSMS.Parts.Count)
                                        {
                                            SMSPart pPart = (SMSPart)pSMS.Parts[nIndex];
                                            pPart.NID = info2.parts[nIndex].id;
                                            pPart.AcceptChanges();
                                        }
                                    }
                                }
                            }
                            // The SMS is accepted even when its parts were not renumbered.
                            pSMS.AcceptChanges();
                        }
                    }
                }
            }
        }
    }
}
