using System;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Collections.Generic;

using ZALRELIN.Device;
using Syromex.COM;
using Syromex.Multimedia.MetaTags;

namespace A
{
    #region InputOutputParams

    /// <summary>
    /// Settings a caller supplies to TranscodeTask. The task reads them during construction,
    /// validation, encoding setup and post-processing.
    /// </summary>
    public interface ITranscodeParams
    {
        /// <summary>
        /// Read again at each stage rather than cached, so an implementation should return
        /// consistent settings for the whole task.
        /// </summary>
        JXP EncodeParams { get; }

        /// <summary>
        /// Output directory
        /// </summary>
        string OutputLocation { get; set; }
        /// <summary>
        /// To open output location and select output file on complete
        /// </summary>
        bool OpenFolderOnComplete { get; set; }
        /// <summary>
        /// To delete the input files after task finished
        /// </summary>
        bool DeleteOriginalFile { get; set; }
        /// <summary>
        /// If after task, the output medias are added to ITunes.
        /// </summary>
        bool AddToITunes { get; set; }
        /// <summary>
        /// If merge multi-input medias into one output media.
        /// </summary>
        bool Merge { get; set; }
        /// <summary>
        /// Merged filename
        /// </summary>
        string MergedFilename { get; set; }
    }

    #endregion

    /// <summary>
    /// Builds on the base YMN: it overrides I, IL, DL and Z, reports through WB and IW, and reads
    /// or writes Succeeded, Progress and ZL.
    /// </summary>
    public class TranscodeTask : YMN
    {
        #region Properties

        /// <summary>
        /// Output file name of the task.
        /// </summary>
        public string OutputName
        {
            get
            {
                // Set by the constructor. The same path is the file deleted on failure and the
                // root used for the disk-space check.
                return m_outputName;
            }
        }

        /// <summary>
        /// Output state after the task.
        /// </summary>
        public TranscodeRecoveryState RecoveryState { get { return m_recoveryState; } }

        #endregion

        /// <summary>
        /// Construct for multi input media task.
        /// </summary>
        /// <param name="inputMedia">Input medias</param>
        /// <param name="outputMedia">Output media</param>
        /// <param name="inNOut">Transcode params</param>
        public TranscodeTask(System.Collections.Generic.ICollection<KDN> inputMedia, GDN outputMedia, ITranscodeParams inNOut)
        {
            // Does not check Merge. The caller's collection reference is stored as is, so
            // PrepareTranscoder sees any later changes to it.
            m_inputMedias = inputMedia;
            m_outputMedia = outputMedia;
            m_inNOut = inNOut;
            // Hands this task to the shared static registration. The constructor ignores the
            // result and takes the output name from the supplied output media.
            m_outputName = outputMedia != null ? SDN.cx(outputMedia) : null;
            s_registration.LL(this);
        }

        /// <summary>
        /// Construct for single item transcode with 'merge' disabled.
        /// </summary>
        /// <param name="inputMedia">Input full filename.</param>
        /// <param name="inNOut">Transcode params</param>
        public TranscodeTask(string inputMedia, ITranscodeParams inNOut)
        {
            // The path is wrapped in an XDN as the only input. BuildOutputName keeps its base
            // name, places it in OutputLocation and applies the format extension, and an HDN for
            // that path becomes the output media.
            m_inputMedias = new KDN[1] { new XDN(inputMedia) };
            m_inNOut = inNOut;

            JXP encodeParams = inNOut.EncodeParams;
            if (!inNOut.Merge)
            {
                m_outputName = BuildOutputName(inNOut.OutputLocation, Path.GetFileName(inputMedia), encodeParams.FormatExt);
                m_outputMedia = new HDN(m_outputName);
            }
            else
            {
                // Merge set to true is rejected with a message from the string table.
                throw new ArgumentException(TranscoderStringTable.Get(938));
            }
        }

        /// <summary>
        /// Construct for single item transcode with 'merge' disabled.
        /// </summary>
        /// <param name="inputMedia">Input media</param>
        /// <param name="outputFilename">Output filename.</param>
        /// <param name="inNOut">Transcode params</param>
        public TranscodeTask(KDN inputMedia, string outputFilename, ITranscodeParams inNOut)
        {
            m_inputMedias = new KDN[1] { inputMedia };
            m_inNOut = inNOut;

            JXP encodeParams = inNOut.EncodeParams;
            if (!inNOut.Merge)
            {
                // An explicit name contributes only its file name, so any directory in
                // outputFilename is replaced by OutputLocation. With no name, the base name comes
                // from IDN.I(inputMedia).
                if (!string.IsNullOrEmpty(outputFilename))
                {
                    m_outputName = BuildOutputName(inNOut.OutputLocation, Path.GetFileName(outputFilename), encodeParams.FormatExt);
                }
                else
                {
                    m_outputName = BuildOutputName(inNOut.OutputLocation, IDN.I(inputMedia), encodeParams.FormatExt);
                }
                m_outputMedia = new HDN(m_outputName);
            }
            else
            {
                throw new ArgumentException(TranscoderStringTable.Get(938));
            }
        }

        /// <summary>
        /// Construct for single item transcode with 'merge' disabled.
        /// </summary>
        /// <param name="inputMedia">Input media</param>
        /// <param name="outputMedia">Output media</param>
        /// <param name="inNOut">Transcode params</param>
        public TranscodeTask(KDN inputMedia, GDN outputMedia, ITranscodeParams inNOut)
        {
            m_inputMedias = new KDN[1] { inputMedia };
            m_inNOut = inNOut;

            JXP encodeParams = inNOut.EncodeParams;
            if (!inNOut.Merge)
            {
                // The given output media is used as is and its name is read with SDN.cx, so
                // OutputLocation plays no part here.
                m_outputName = SDN.cx(outputMedia);
                m_outputMedia = outputMedia;
            }
            else
            {
                throw new ArgumentException(TranscoderStringTable.Get(938));
            }
        }

        /// <summary>
        /// One instance is shared by every task in the process. Only the multi-input constructor
        /// hands tasks to it.
        /// </summary>
        private static readonly TJN s_registration =
            new PAN();

        /// <summary>
        /// The transcoder is released only when disposing is true; the base cleanup runs afterward.
        /// </summary>
        protected override void Z(bool disposing)
        {
            
            if (disposing)
            {
                ReleaseTranscoder();
            }
            base.Z(disposing);
            
        }

        /// <summary>
        /// Returns true only when media.JL is positive, the metadata can be read and the tag
        /// carries a non-default PurchaseDate. Read errors are logged with a string-table message
        /// and yield false.
        /// </summary>
        public static bool IsPurchased(KDN media)
        {
            
            if (media.JL > 0)
            {
                try
                {
                    JNS fileAbstraction = new JNS(media);
                    Syromex.Multimedia.MetaTags.AbstractMetaFile @tag =
                        Syromex.Multimedia.MetaTags.AbstractMetaFile.Create(fileAbstraction);

                    // GetTag is asked for the tag types the file reports and may return null.
                    Syromex.Multimedia.MetaTags.MetaTag @metaTag = @tag.GetTag(@tag.TagTypes);
                    if (@metaTag != null)
                    {
                        if (@metaTag.PurchaseDate != default(System.DateTime))
                        {
                            return true;

                        }
                    }
                }
                catch (Exception ex)
                {
                    JKN.I(TranscoderStringTable.Get(676), ex);
                    
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the wait event first so a worker blocked in RunTranscoder wakes. Outside a run the
        /// event is null and only the base is called.
        /// </summary>
        public override void DL()
        {
            if (m_semaForShutdown != null)
            {
                m_semaForShutdown.Set();
            }

            base.DL();
        }

        /// <summary>
        /// The field is cleared before the release so later calls see no transcoder. Nulling WW
        /// stops further notifications from reaching this task. Errors during release are logged,
        /// not rethrown.
        /// </summary>
        private void ReleaseTranscoder()
        {
            if (m_transcoder != null)
            {
                RVR transcoder = m_transcoder;
                m_transcoder = null;
                try
                {

                    transcoder.WW = null;
                    XJW.I(transcoder);
                }
                catch (Exception _ex)
                {
                    JKN.I(_ex);
                }
            }
        }

        /// <summary>
        /// Keeps only the base name of inMedia and appends the extension; an extension without a
        /// leading dot gets the table's separator string first. Example: outdir C:\out, inMedia
        /// clip.avi and fmtExt .mp4 give C:\out\clip.mp4. An empty or null fmtExt gives
        /// C:\out\clip.
        /// </summary>
        private string BuildOutputName(string outdir, string inMedia, string fmtExt)
        {
            string realFilename =
                Path.GetFileNameWithoutExtension(inMedia);

            if (!string.IsNullOrEmpty(fmtExt) && fmtExt.Length > 0 && fmtExt[0] != '.')
            {
                realFilename = realFilename + TranscoderStringTable.Get(721) + fmtExt;
            }
            else
            {
                realFilename = realFilename + fmtExt;
            }
            return Path.Combine(outdir, realFilename);
        }

        /// <summary>
        /// Rejects a container code of 0, a job with neither encoder, or an enabled encoder with
        /// any zero rate. Example: an audio-only job (VideoEncoder 0, AudioEncoder set) passes only
        /// if SampleRate, AudioBitrate and Channel are all nonzero; frame rate and video bitrate
        /// are not checked.
        /// </summary>
        private bool ValidateEncodeParams(JXP encodeParams)
        {
            if (encodeParams.FileFourCC == 0)
                return false;

            if (encodeParams.VideoEncoder == 0 && encodeParams.AudioEncoder == 0)
                return false;

            if (encodeParams.VideoEncoder != 0)
            {
                if (encodeParams.FrameRate == 0 || encodeParams.VideoBitrate == 0)
                    return false;
            }

            if (encodeParams.AudioEncoder != 0)
            {
                if (encodeParams.SampleRate == 0 || encodeParams.AudioBitrate == 0 || encodeParams.Channel == 0)
                    return false;
            }

            return true;

        }

        /// <summary>
        /// Takes the largest width and the largest height separately over all tracks that have a
        /// hint, so the result may match no single track. Example: hints 1280x720 and 720x1080 give
        /// 1280x1080. Returns Size.Empty for a null transcoder or when no track has a hint.
        /// </summary>
        private System.Drawing.Size GetSourceVideoSize(RVR transcoder)
        {
            System.Drawing.Size s = System.Drawing.Size.Empty;

            if (transcoder != null)
            {
                if (transcoder.LW.LL > 0)
                {
                    for (int i = 0; i < transcoder.LW.LL; i++)
                    {
                        TVR vtrack = transcoder.LW.get_WL(i);
                        HJR hint = vtrack.QL;
                        if (hint != null)
                        {
                            System.Drawing.Size cs = new System.Drawing.Size(hint.Width, hint.Height);
                            if (cs.Width > s.Width)
                            {
                                s.Width = cs.Width;
                            }

                            if (cs.Height > s.Height)
                            {
                                s.Height = cs.Height;
                            }
                        }
                    }
                }
            }

            return s;
        }

        /// <summary>
        /// Copies encoding settings onto the transcoder's output. It must run after the inputs are
        /// added, because the video size depends on source tracks read through m_transcoder.
        /// </summary>
        private void ApplyEncodeParams(KVR output, JXP encodeParams)
        {
            /// set container-format
            output.I = encodeParams.FileFourCC;
            output.Z = false;

            /// set video-encoder
            output.LL = encodeParams.VideoEncoder == 0;
            if (encodeParams.VideoEncoder != 0)
            {
                FVR vVideoProps = output.QL;
                vVideoProps.FourCC = encodeParams.VideoEncoder;
                vVideoProps.FrameRate = encodeParams.FrameRate;
                // The decompiled line read KAR.I without its text; 12 bits per pixel is the planar 4:2:0
                // format YV12.
                vVideoProps.Compression = KAR.I("YV12");
                vVideoProps.BitsDepth = 12;
                vVideoProps.Bitrate = encodeParams.VideoBitrate;
                System.Drawing.Size srcSize = GetSourceVideoSize(m_transcoder);

                if (encodeParams.I && srcSize.Width > 0 && srcSize.Height > 0)
                {
                    vVideoProps.Width = srcSize.Width;
                    vVideoProps.Height = srcSize.Height;
                }
                else if (encodeParams.VideoWidth > 0 && encodeParams.VideoHeight > 0 &&
                    srcSize.Width >= encodeParams.VideoWidth && srcSize.Height >= encodeParams.VideoHeight)
                {
                    vVideoProps.Width = encodeParams.VideoWidth;
                    vVideoProps.Height = encodeParams.VideoHeight;
                }
                else
                {
                    vVideoProps.Width = srcSize.Width;
                    vVideoProps.Height = srcSize.Height;
                }

                vVideoProps.InterpolationMode = encodeParams.Interpolation;
                vVideoProps.ZoomMode = encodeParams.ResizeStyle;
                vVideoProps.Norm = encodeParams.TVNorm;
                vVideoProps.MpegFormat = encodeParams.MPEGFormat;
                vVideoProps.UseVBR = encodeParams.VideoVBR;
                // The VBR ceiling is twice the target, e.g. 4000 for a bitrate of 2000.
                vVideoProps.MaxBitrate = encodeParams.VideoBitrate * 2;
                vVideoProps.Aspect = default(BTR);
                vVideoProps.FieldEnc = false;
            }

            /// set audio-encoder
            output.WL = encodeParams.AudioEncoder == 0;
            // Audio properties are filled in even when AudioEncoder is 0, in which case output.WL
            // is true.
            CVR aSETprops = output.BL;
            aSETprops.FourCC = encodeParams.AudioEncoder;
            aSETprops.SampleRate = encodeParams.SampleRate;
            aSETprops.Bitrate = encodeParams.AudioBitrate;
            aSETprops.Channels = encodeParams.Channel;
            aSETprops.UseVBR = encodeParams.AudioVBR;
            aSETprops.MaxBitrate = encodeParams.AudioBitrate * 2;
            aSETprops.BitsPerSample = 16;
        }

        #region Transcode

        private void PrepareTranscoder()
        {
            // Creates a fresh transcoder and attaches the notify object first, so status callbacks
            // reach this task from the start.
            m_transcoder = XVR.I();
            m_transcoder.WW = new TranscoderNotify(this);

            // With an output media object the transcoder writes through a CFX wrapper around it.
            // Without one, the output name is a plain path and its directory is created if
            // missing.
            if (m_outputMedia != null)
            {
                m_transcoder.KL = m_outputName;
                m_transcoder.VW = new CFX(null, m_outputMedia);
            }
            else
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(m_outputName);
                if (!fi.Directory.Exists)
                {
                    fi.Directory.Create();
                }
                m_transcoder.KL = m_outputName;
            }

            double begin = 0;
            if (m_inputMedias != null)
            {
                foreach (KDN inKOMedia in m_inputMedias)
                {
                    TUX manager = MediaBodyCast.From(inKOMedia);
                    string filename = string.Empty;
                    string path;
                    TVR item;
                    // An input is added by its local path when it is a TUX whose Z path exists on
                    // disk. Otherwise it is added under its XL name (empty for non-TUX media)
                    // through an ODN wrapper around the media.
                    if (manager != null && !string.IsNullOrEmpty(path = manager.Z) && System.IO.File.Exists(path))
                    {
                        item = m_transcoder.LW.I(path, FAR.NonblockingMediaDetection, begin);
                    }
                    else
                    {
                        if (manager != null)
                        {
                            filename = manager.XL;
                        }

                        item = m_transcoder.LW.I(filename,
                            new ODN(filename, inKOMedia), FAR.NonblockingMediaDetection, begin);
                    }

                    // With several inputs, begin accumulates each item's WL, so the next input is
                    // placed after it: if the first item's WL is 30, the second is added at 30. A
                    // single input always starts at 0.
                    if (m_inputMedias.Count > 1)
                    {
                        begin += item.WL;
                    }
                }
            }
            // Encoding settings are applied last, after all inputs are known.
            KVR output = m_transcoder.FL;
            ApplyEncodeParams(output, m_inNOut.EncodeParams);
        }

        #endregion

        #region Detect Task Alive or suspend

        /// <summary>
        /// Reports alive only when the transcoder implements IComObjectAlive and IsAlive returns 0.
        /// A transcoder without that interface, or a logged COMException, counts as not alive.
        /// </summary>
        private bool IsTranscoderAlive()
        {
            bool alive = false;
            try
            {
                IComObjectAlive ao =
                    ComObjectAliveCast.From(m_transcoder);
                if (ao != null)
                    alive = ao.IsAlive() == 0;
            }
            catch (System.Runtime.InteropServices.COMException _ex)
            {
                JKN.I(_ex);
            }
            return alive;
        }

        /// <summary>
        /// Fails the task with InsufficientDiskSpace when free space on the output drive is below
        /// the output's FL.DL value or below 1 MiB (1,048,576 bytes). Does nothing without a
        /// transcoder, and any error, such as a path with no root that DriveInfo refuses, is
        /// ignored.
        /// </summary>
        private void CheckDiskSpace()
        {
            if (m_transcoder != null)
            {

                try
                {
                    DriveInfo di = new DriveInfo(Path.GetPathRoot(m_outputName));
                    if (di.AvailableFreeSpace < m_transcoder.FL.DL)
                    {
                        m_recoveryState = TranscodeRecoveryState.InsufficientDiskSpace;
                        MarkFailed();
                    }
                    else if (di.AvailableFreeSpace < 1024 * 1024)//1M
                    {
                        m_recoveryState = TranscodeRecoveryState.InsufficientDiskSpace;
                        MarkFailed();
                    }
                }
                catch
                {
                }
            }
        }

        #endregion

        private bool RunTranscoder()
        {
            // The event is created before PW starts the transcoder, so callbacks that arrive at
            // once can signal it. A nonzero PW result fails the task immediately.
            m_semaForShutdown = new AutoResetEvent(false);

            int res = m_transcoder.PW();
            if (res == 0)
            {
                bool bSignal;
                do
                {
                    // Waits in 10-second slices, and each timeout checks whether the transcoder is
                    // still alive; a dead one fails the task and ends the loop. The loop also ends
                    // when SetResult or DL signals the event, or when the event has been cleared.
                    if (m_semaForShutdown != null)
                    {
                        bSignal = m_semaForShutdown.WaitOne(10000, false);
                    }
                    else
                    {
                        break;
                    }
                    if (!bSignal)
                    {
                        if (!IsTranscoderAlive())
                        {
                            MarkFailed();
                            m_semaForShutdown.Set();
                            bSignal = true;
                        }
                    }
                } while (!bSignal);
            }
            else
            {
                MarkFailed();
            }

            // Closing and nulling the event makes later SetResult or DL calls skip it.
            if (m_semaForShutdown != null)
            {
                m_semaForShutdown.Close();
                m_semaForShutdown = null;
            }
            // When ZL is set the transcoder is kept: it is only detached and sent NW. Otherwise it
            // is released, and a successful run gets another disk-space check.
            if (ZL)
            {
                m_transcoder.WW = null;
                m_transcoder.NW();
            }
            else
            {
                ReleaseTranscoder();

                /// check size of output, if IO error occour.
                if (Succeeded)
                {
                    CheckDiskSpace();
                }
            }

            return Succeeded;
        }

        /// <summary>
        /// Every failure path leaves Succeeded false: invalid settings, an exception in setup or
        /// run, or a failed run. Before each stage it reports a string-table message at progress 0.
        /// </summary>
        private bool Transcode()
        {
            bool success = false;

            m_lastTranscodingResult = false;
            WB(TranscoderStringTable.Get(724), 0);

            if (ValidateEncodeParams(m_inNOut.EncodeParams))
            {

                try
                {
                    WB(TranscoderStringTable.Get(761), 0);
                    // Any transcoder left from an earlier run is released before a new one is
                    // built.
                    ReleaseTranscoder();

                    PrepareTranscoder();
                    WB(TranscoderStringTable.Get(788), 0);
                    /// check size of output, if IO error occour.
                    CheckDiskSpace();
                    WB(TranscoderStringTable.Get(817), 0);

                    success = RunTranscoder();
                    m_lastTranscodingResult = success;
                    // On failure or when ZL is set, the partial output name is passed with 3 to
                    // FYN.I. Its result is unused and its errors are swallowed.
                    if (!success || ZL)
                    {

                        try
                        {
                            string deletefile = m_outputName;
                            if (!string.IsNullOrEmpty(deletefile))
                            {
                                bool deleted = FYN.I(deletefile, 3);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                catch (Exception _ex)
                {
                    // An exception from setup or running marks the task failed and is traced with
                    // the output name; it is not rethrown.
                    MarkFailed();
                    Trace.TraceError(string.Format(TranscoderStringTable.Get(846), m_outputName) + _ex.Message);
                    Trace.Write(_ex.StackTrace);
                }
            }
            else
            {
                MarkFailed();
            }

            return success;
        }

        protected override bool I(object state)
        {
            // EstimateRemainingTime measures from the start time recorded here.
            m_startTimestampMs = DateTime.Now;
            return Transcode();
        }

        public System.TimeSpan EstimateRemainingTime()
        {
            if (base.Progress > 0)
            {
                if (m_startTimestampMs != default(System.DateTime))
                {
                    System.DateTime now = DateTime.Now;
                    System.TimeSpan elapsed = now.Subtract(m_startTimestampMs);
                    double elapsedSeconds = elapsed.TotalSeconds;
                    int remainingPercent = 100 - base.Progress;
                    return System.TimeSpan.FromSeconds(remainingPercent / (base.Progress / elapsedSeconds));
                }
            }
            return System.TimeSpan.MaxValue;
        }

        /// <summary>
        /// A event being fired when task finished.
        /// </summary>
        /// <param name="e">Event argument.</param>
        protected override void IL(ZALRELIN.Device.SyncCompletedEventArgs e)
        {
            // The base handler runs first. PostProcess runs only for a Completed status.
            base.IL(e);
            if (e.Status == JJN.Completed)
            {
                PostProcess();
            }
        }

        #region Transcoder

        /// <summary>
        /// True only when a transcoder exists and SW returns 0. It is false once ReleaseTranscoder
        /// has cleared the field.
        /// </summary>
        public bool NotifyFinished()
        {
            bool finished = false;
            if (m_transcoder != null)
            {
                finished = m_transcoder.SW() == 0;
            }
            return finished;
        }

        /// <summary>
        /// True only when a transcoder exists and XW returns 0. Like NotifyFinished, it returns
        /// false after release.
        /// </summary>
        public bool NotifyCanceled()
        {
            bool canceled = false;
            if (m_transcoder != null)
            {
                canceled = m_transcoder.XW() == 0;
            }
            return canceled;
        }

        #endregion

        private void PostProcess()
        {
            // delete original file if option enabled.
            if (!m_inNOut.Merge)
            {
                if (m_inNOut.DeleteOriginalFile)
                {
                    // IL is called on each input that is an FUX, with up to 3 attempts and
                    // TB(3000) after each failure. A success or a non-FUX input ends its loop at
                    // once. Each failure is logged, and after the third the next input is tried.
                    foreach (KDN media in m_inputMedias)
                    {
                        KDN manager = media;
                        int retryCount = 3;
                        do
                        {
                            try
                            {
                                FUX temp = MediaFileCast.From(manager);
                                if (temp != null)
                                {
                                    temp.IL();
                                }
                                break;
                            }
                            catch (Exception _ex)
                            {
                                JKN.Z(TranscoderStringTable.Get(889), _ex);
                            }
                            --retryCount;
                            TB(3000);
                        } while (retryCount > 0);
                    }
                }
            }

            // open output folder.
            if (m_inNOut.OpenFolderOnComplete)
            {
                // Opens the output location and selects the output file.
                WDN.Z(new HDN(OutputName));
            }
        }

        /// <summary>
        /// Only clears Succeeded. Unlike SetResult, it does not signal the wait event.
        /// </summary>
        public void MarkFailed()
        {
            base.Succeeded = false;
        }

        /// <summary>
        /// Called by TranscoderNotify, and setting the event releases RunTranscoder's wait. After
        /// the run the event is null, so only Succeeded changes.
        /// </summary>
        private void SetResult(bool succeeded)
        {
            base.Succeeded = succeeded;
            if (m_semaForShutdown != null)
            {
                m_semaForShutdown.Set();
            }
        }

        #region Fields

        /// <summary>
        /// Only used for store the receive file name.
        /// </summary>
        private string m_outputName;

        /// <summary>
        /// The caller's collection in the multi-input case and a one-element array otherwise.
        /// </summary>
        private System.Collections.Generic.ICollection<KDN> m_inputMedias;

        /// <summary>
        /// Store the params user provide.
        /// </summary>
        private ITranscodeParams m_inNOut;

        /// <summary>
        /// Set by PrepareTranscoder and cleared by ReleaseTranscoder. When ZL is set after a run,
        /// it stays set until the next release or disposal.
        /// </summary>
        private RVR m_transcoder;
        private GDN m_outputMedia;
        /// <summary>
        /// Exists only while RunTranscoder runs; null otherwise.
        /// </summary>
        private AutoResetEvent m_semaForShutdown;
        /// <summary>
        /// default(DateTime) marks a task that has not started.
        /// </summary>
        private DateTime m_startTimestampMs;
        private bool m_lastTranscodingResult;
        /// <summary>
        /// Stays None unless CheckDiskSpace sets InsufficientDiskSpace.
        /// </summary>
        private TranscodeRecoveryState m_recoveryState;

        /// <summary>
        /// Receives the notifications of the transcoder.
        /// </summary>
        private class TranscoderNotify : YVR
        {
            /// <summary>
            /// The task whose progress and result this instance updates.
            /// </summary>
            private TranscodeTask m_owner;

            public TranscoderNotify(TranscodeTask owner)
            {
                m_owner = owner;
            }

            /// <summary>
            /// Maps transcoder status to task state. Progress becomes a percentage by integer
            /// division, e.g. 37 of 200 gives 18, so total must be nonzero here. The method returns
            /// 1 when an IW handler set Cancel and 0 otherwise.
            /// </summary>
            int YVR.Z(LJR status, int progress, int total)
            {
                int result = 0;
                switch (status)
                {
                    case LJR.Preparing:
                    case LJR.Running:
                        ZALRELIN.Device.CancelableProgressChangedEventArgs e =
                            new ZALRELIN.Device.CancelableProgressChangedEventArgs((progress * 100) / total, NullState.Value);
                        m_owner.IW(e);
                        if (e.Cancel)
                        {
                            result = 1;
                        }
                        break;
                    // Paused, Stopped and Failed all end the wait with a failed result, and only
                    // Success ends it with success. Other statuses change nothing.
                    case LJR.Paused:
                        m_owner.SetResult(false);
                        break;
                    case LJR.Stopped:
                    case LJR.Failed:
                        m_owner.SetResult(false);
                        break;
                    case LJR.Success:
                        m_owner.SetResult(true);
                        break;
                }

                return result;
            }
        }

        #endregion
    }

    #region Input Output Params

    /// <summary>
    /// Extra outcome detail exposed through RecoveryState. Only InsufficientDiskSpace is assigned
    /// in this code.
    /// </summary>
    public enum TranscodeRecoveryState
    {
        None = 0x00,
        Notice,
        Warning,
        InsufficientDiskSpace,
    }


    #endregion
}
