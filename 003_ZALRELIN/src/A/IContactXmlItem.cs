namespace A
{
	using System.Xml;

	/// <summary>
	/// A contact that writes itself into a query element, written from its callers: the contact
	/// (Contact.WriteXml: the whole contact, its changes against the original for an update, the id
	/// for a removal) implements it, and the contact query ContactXmlQuery (which names it
	/// ContactBase) hands it the query element after the query's own attributes are written.
	/// </summary>
	internal interface IContactXmlItem
	{
		void WriteXml(XmlElement elem);
	}
}
