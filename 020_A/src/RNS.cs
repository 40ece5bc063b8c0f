using System;
using System.Xml;
using ZALRELIN.Device;

namespace A
{
	public class RNS : ITranscodeParams
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private JXP encodeParams;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private string outputLocation;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool openFolderOnComplete;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool deleteOriginalFile;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool addToITunes;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool merge;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private string mergedFilename;

		/// <summary>
		/// Starts with blank MNS settings, so EncodeParams is never null on this path.
		/// </summary>
		public RNS()
		{
			this.EncodeParams = new MNS();
		}

		public RNS(JXP encodeParams)
		{
			this.EncodeParams = encodeParams;
		}

		/// <summary>
		/// The source's EncodeParams must implement ICloneable, or the cast throws. Cloning keeps
		/// the two jobs' parameters from sharing one object.
		/// </summary>
		public RNS(ITranscodeParams source)
		{
			this.EncodeParams = EncodeParamsCast.From(((ICloneable)source.EncodeParams).Clone());
			this.OutputLocation = source.OutputLocation;
			this.OpenFolderOnComplete = source.OpenFolderOnComplete;
			this.DeleteOriginalFile = source.DeleteOriginalFile;
			this.AddToITunes = source.AddToITunes;
			this.Merge = source.Merge;
			this.MergedFilename = source.MergedFilename;
		}

		public RNS(XmlElement element)
		{
			this.OutputLocation = element.GetAttribute(TranscoderStringTable.Get(1));
			this.OpenFolderOnComplete = bool.Parse(element.GetAttribute(TranscoderStringTable.Get(30)));
			this.DeleteOriginalFile = bool.Parse(element.GetAttribute(TranscoderStringTable.Get(71)));
			this.AddToITunes = bool.Parse(element.GetAttribute(TranscoderStringTable.Get(108)));
			this.Merge = bool.Parse(element.GetAttribute(TranscoderStringTable.Get(131)));
			this.MergedFilename = element.GetAttribute(TranscoderStringTable.Get(142));
			// If no child element is found, EncodeParams stays null.
			XmlElement paramsElement = XmlElementCast.From(KKN.I(element, TranscoderStringTable.Get(171)));
			if (paramsElement != null)
			{
				this.EncodeParams = MNS.DL(paramsElement);
			}
		}

		/// <summary>
		/// Scalar settings go on the element itself. The parameters are written into the child
		/// element that KKN.Z returns for the same key the constructor reads.
		/// </summary>
		public void I(XmlElement element)
		{
			element.SetAttribute(TranscoderStringTable.Get(1), this.OutputLocation);
			element.SetAttribute(TranscoderStringTable.Get(30), this.OpenFolderOnComplete.ToString());
			element.SetAttribute(TranscoderStringTable.Get(71), this.DeleteOriginalFile.ToString());
			element.SetAttribute(TranscoderStringTable.Get(108), this.AddToITunes.ToString());
			element.SetAttribute(TranscoderStringTable.Get(131), this.Merge.ToString());
			element.SetAttribute(TranscoderStringTable.Get(142), this.MergedFilename);
			XmlElement paramsElement = KKN.Z(element, TranscoderStringTable.Get(171));
			this.EncodeParams.Z(paramsElement);
		}

		public JXP EncodeParams
		{
			get
			{
				return this.encodeParams;
			}
			// Only this class and subclasses can replace the parameter object; other code changes
			// it through its own members.
			protected set
			{
				this.encodeParams = value;
			}
		}

		public string OutputLocation
		{
			get
			{
				return this.outputLocation;
			}
			set
			{
				this.outputLocation = value;
			}
		}

		public bool OpenFolderOnComplete
		{
			get
			{
				return this.openFolderOnComplete;
			}
			set
			{
				this.openFolderOnComplete = value;
			}
		}

		public bool DeleteOriginalFile
		{
			get
			{
				return this.deleteOriginalFile;
			}
			set
			{
				this.deleteOriginalFile = value;
			}
		}

		public bool AddToITunes
		{
			get
			{
				return this.addToITunes;
			}
			set
			{
				this.addToITunes = value;
			}
		}

		public bool Merge
		{
			get
			{
				return this.merge;
			}
			set
			{
				this.merge = value;
			}
		}

		public string MergedFilename
		{
			get
			{
				return this.mergedFilename;
			}
			set
			{
				this.mergedFilename = value;
			}
		}
	}
}
