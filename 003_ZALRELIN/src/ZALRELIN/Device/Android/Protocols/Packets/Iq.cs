/*
 * Builds and parses the XML "iq" packets exchanged with the device. IQPacket writes a type
 * attribute and, for get and set, the query serialized as a child element. IQResponsePacket reads
 * an incoming element into a response type, a response object of the caller's type, or an error
 * code and text. One form of error text, an install result, is turned into a successful response.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    /// <summary>
    /// Query to the Android Device
    /// </summary>
    [XmlRoot("iq")]
    public class IQPacket : Packet
    {
        private IQPacketType iqtype;
        private IQQuery query;

        public IQPacket(IQPacketType iqtype, IQQuery query)
        {
            this.query = query;
            this.iqtype = iqtype;
        }
        /// <summary>
        /// Saves the packet to the Xml element.
        /// </summary>
        public override void Save(XmlElement Node)
        {
            // Base content is written first, then the type attribute using the enum value's name.
            base.Save (Node);
			XmlElement NewNode;

			//create the 'type' attribute
            Utility.AddAttribute(Node, Language.TypePropertyName, iqtype.ToString());

            // Only get and set packets write a query child, and only when the query is not null.
            switch (iqtype)
            {
                case IQPacketType.get:
                case IQPacketType.set:
                   if (query == null)
                        break;

                    A.PMX XmlSerializer = new A.PMX();
                    // A.PMX adds the serialized query as a child of Node, and query.Save then
                    // writes into that new element.
                    NewNode = XmlSerializer.SerializeAsChild(Node, query);
                    query.Save(NewNode);
                    break;
            }

        }

		/// <summary>
		///  The query's packet type.
		/// </summary>
		public IQPacketType IQType
		{
            get { return iqtype; }
            set { iqtype = value; }
		}

        /// <summary>
        /// Gets the IQ Query
        /// </summary>
        public IQQuery Query
        {
            get { return query; }
        }

        /// <summary>
        /// Gets the name of the node.
        /// </summary>
        /// <value>The name of the node.</value>
        public override string NodeName
        {
            get
            {
                return Language.IQElementName;
            }
        }

    }

    /// <summary>
    /// The incoming counterpart of IQPacket, built only through the internal constructor, which
    /// parses the element right away.
    /// </summary>
    [XmlRoot("iq")]
    public class IQResponsePacket : Packet
	{
		//the param Attribute.
		private const string ParamAttrName = "param";
		private const string ErrorTextSetNothing = "set nothing";


		private IQResponseType iqtype;
		private IQResponse response;
		private Type responseType;
        private int errorCode; 
		private string errorText;

        /// <summary>
        /// Load runs inside the constructor, so responseType has to be assigned before it.
        /// </summary>
        internal IQResponsePacket(XmlElement Node, Type responseType)
        {
			this.responseType = responseType;
			this.Load(Node);
		}

        protected override void Load(XmlElement Node)
        {
            base.Load(Node);
            
            // A missing type attribute, or one that does not parse case-insensitively as
            // IQResponseType, makes the packet an error.
            if (!String.IsNullOrEmpty(Node.GetAttribute(Language.TypePropertyName)))
            {
				try 
				{
					iqtype = (IQResponseType)
						Enum.Parse(typeof(IQResponseType), Node.GetAttribute(Language.TypePropertyName), true);
				}
                catch (Exception) 
				{
					iqtype = IQResponseType.error; // just to be safe.
				}
			}
			else
			{
				iqtype = IQResponseType.error; // just to be safe.
			}

			switch(iqtype)
            {
                case IQResponseType.response:
                    // For a response, the query child is deserialized as the constructor's
                    // responseType. With no query child, Response stays null.
                    XmlElement queryNode = Utility.GetElement(Utility.GetChildNode(Node, Language.QueryElementName));
                    if (queryNode != null)
                    {
                        A.PMX XmlSerializer = new A.PMX();
                        response = (IQResponse)XmlSerializer.Deserialize(queryNode, responseType);
                    }
                    break;

                case IQResponseType.error:
					XmlElement errorNode = Utility.GetElement(Utility.GetChildNode(Node, Language.Error1ElementName));

					if (errorNode != null)
					{
						// The error code is read from an attribute of the error element, with 0
						// passed as the default.
						errorCode = Utility.GetInt32(Utility.GetAttribute(errorNode, Language.TextPropertyName), 0);
						errorText = errorNode.InnerText;

						// The marker counts only when it appears after at least one leading
						// character. The text is then cut to what follows: text made of "x", the
						// marker, then "rest" becomes "rest".
						int messagestart = errorText.IndexOf(Language.InstallMsgStartText, StringComparison.InvariantCultureIgnoreCase);
						if (messagestart > 0)
						{
							errorText = errorText.Substring(messagestart + Language.InstallMsgStartText.Length);
                            // If the remaining text equals the done value, ignoring case, the
                            // packet becomes a successful response and the error element itself is
                            // deserialized as that response.
                            if(String.Compare(errorText, Language.InstallApkDoneKeyValue, true) == 0)
                            {
                            	iqtype = IQResponseType.response;
                                A.PMX XmlSerializer = new A.PMX();
                                response = (IQResponse)XmlSerializer.Deserialize(errorNode, responseType);
                            }
						}
					}
                    break;
            }
        }

        /// <summary>
        /// Gets the IQ Response
        /// </summary>
        public IQResponseType IQType
        {
            get { return iqtype; }
            set { iqtype = value; }
        }

		/// <summary>
		///  Gets the response from the Android.
		/// </summary>
		public IQResponse Response
		{
			get { return response; }
		}

        /// <summary>
        /// Gets the <see cref="ErrorCode"/>.
        /// </summary>
        public int ErrorCode
        {
            get { return errorCode; }
        }

        /// <summary>
        /// Gets or sets the <see cref="ErrorText"/>.
        /// </summary>
        public string ErrorText
        {
            get { return errorText; }
            set { errorText = value; }
        }

        /// <summary>
        /// Gets the name of the node.
        /// </summary>
        /// <value>The name of the node.</value>
        public override string NodeName
        {
            get
            {
                return Language.IQElementName;
            }
        }

    }

}
