namespace A
{
    using System.Collections;
    using System.Collections.Generic;

    public class BBB : RLK
    {
        private YEB device;
        private string targetIdentifier;
        private string sourceIdentifier;
        private static Dictionary<string, int> messageKinds;

        public BBB(YEB device, string targetIdentifier, string sourceIdentifier, BKK callback, object state) : base("BackupMessageTypeDownload", callback, state)
        {
            this.device = device;
            this.targetIdentifier = targetIdentifier;
            this.sourceIdentifier = sourceIdentifier;
            device.I(AFB.I, (SMK) this);
        }

        protected override bool I(object state)
        {
            bool succeeded = false;
            using (DBB client = new DBB(this.device))
            {
                if (client.AB() && client.DB(this.targetIdentifier, this.sourceIdentifier))
                {
                    JLJ message;
                    while (base.WE && client.EB(out message))
                    {
                        JLJ reply = QIB.I;
                        if (message.I != KLJ.BB)
                        {
                            base.UE(false);
                        }
                        else
                        {
                            IList list = (IList) ((GLJ) message);
                            string key = list[0].ToString();
                            if (key != null)
                            {
                                Dictionary<string, int> dictionary;
                                if (messageKinds == null)
                                {
                                    dictionary = new Dictionary<string, int>(13);
                                    dictionary.Add("DLSendFile", 0);
                                    dictionary.Add("DLMessageSendFile", 0);
                                    dictionary.Add("DLSendDirectory", 0);
                                    dictionary.Add("DLMessageCreateDirectory", 1);
                                    dictionary.Add("DLMessageGetFreeDiskSpace", 2);
                                    dictionary.Add("DLMessageGetFreeDiskSpaceEx", 3);
                                    dictionary.Add("DLMessageCleanupFile", 4);
                                    dictionary.Add("DLMessageCleanupUploadDirectory", 4);
                                    dictionary.Add("DLMessageCleanupDirectory", 4);
                                    dictionary.Add("DLSendDone", 4);
                                    dictionary.Add("DLMessageSetBannerParams", 4);
                                    dictionary.Add("DLMessageCancelBackup", 5);
                                    dictionary.Add("Result", 6);
                                    messageKinds = dictionary;
                                }
                                if (messageKinds.TryGetValue(key, out int kind))
                                {
                                    switch (kind)
                                    {
                                        case 0:
                                            reply = client.EB();
                                            break;

                                        case 1:
                                            reply = client.EB();
                                            break;

                                        case 2:
                                            reply = client.EB();
                                            break;

                                        case 3:
                                        {
                                            ILJ status = BIB.I;
                                            if (list.Count > 1)
                                            {
                                                status = RIB.I(list[1]);
                                            }
                                            if (status != null)
                                            {
                                                base.QC = status.EB("ErrorCode", -1);
                                                this.CB = status.GB("DetailedError", string.Empty);
                                                succeeded = base.QC == 0;
                                                base.UE(succeeded);
                                            }
                                            break;
                                        }
                                        case 4:
                                            reply = client.EB();
                                            break;

                                        case 5:
                                            succeeded = true;
                                            base.UE(true);
                                            break;

                                        case 6:
                                            succeeded = true;
                                            base.UE(true);
                                            break;

                                        default:
                                            reply = client.EB();
                                            break;
                                    }
                                }
                                else
                                {
                                    reply = client.EB();
                                }
                            }
                            else
                            {
                                reply = client.EB();
                            }
                            if (list.Count > 2)
                            {
                                object progress = list[2];
                                if (SIB.I(progress) != null)
                                {
                                    base.LC((int) ((double) progress));
                                }
                            }
                        }
                        if (base.WE && (reply != null))
                        {
                            if (!((RFB) client).DB(reply))
                            {
                                break;
                            }
                        }
                    }
                }
                return succeeded;
            }
        }
    }
}
