/*
 * Holds certificate settings: a validity window, switches for signing and for referencing the
 * private key, and an extension collection. RequestFlags packs the two switches into bits for
 * internal callers.
 */
using System;
using System.Security.Cryptography.X509Certificates;


namespace Org.Mentalis.Security.Tools
{
	public class CertificateSettings
	{
		bool referencePrivateKey;
		DateTime beginDate, endDate;
		bool sign;
		X509ExtensionCollection extensions;
		const uint KeyUsage = 1, ExtensionsFlag = 2;

		/// <summary>
		/// Defaults: valid from now for one year, with signing and private-key reference both on,
		/// so RequestFlags starts at 0.
		/// </summary>
		public CertificateSettings()
		{
			beginDate = DateTime.Now;
			endDate = DateTime.Now.AddYears( 1 );
			sign = true;
			referencePrivateKey = true;
			this.extensions = new X509ExtensionCollection();
		}

		public DateTime StartDate
		{
			get { return beginDate; }
			set { beginDate = value; }
		}

		public DateTime EndDate
		{
			get { return endDate; }
			set { endDate = value; }
		}

		public bool SignCertificate
		{
			get { return sign; }
			set { sign = value; }
		}

		public bool ReferencePrivateKey
		{
			get { return referencePrivateKey; }
			set { referencePrivateKey = value; }
		}

		public X509ExtensionCollection Extensions
		{
			get { return this.extensions; }
		}


		/// <summary>
		/// Each switch that is turned off sets its own bit: signing off gives 1, private-key
		/// reference off gives 2, and both off gives 3.
		/// </summary>
		internal uint RequestFlags
		{
			get
			{
				uint flags = 0;
				if ( !SignCertificate )
					flags |= KeyUsage;
				if ( !ReferencePrivateKey )
					flags |= ExtensionsFlag;
				return flags;
			}
		}
	}
}
