using System.Xml;
using A;
using ZALRELIN.Device.Android.Protocols.Packets;
using Xunit;

namespace Tests
{
	// The helper app's replies and records as the IQ packets read and write them, through the
	// part's XML serializer (PMX, the one IQPacket/IQResponsePacket use).
	public class AndroidPacketTests
	{
		static XmlElement Element(string xml)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			return document.DocumentElement;
		}

		[Fact]
		public void Sms_reply_is_read_into_its_records()
		{
			var reply = (SmsResponse)new PMX().Deserialize(Element(
				"<query ns='sms' param='|3|1|4|19'>" +
				"<sms id='12' oldid='7' state='+'><number>+3312345</number><threadid>4</threadid><time>1700000000000</time>" +
				"<content>hello</content><read>1</read></sms>" +
				"<sms id='13'><number>555</number><content>second</content></sms></query>"), typeof(SmsResponse));
			Assert.Equal(2, reply.items.Length);
			SmsResponse.SmsNode first = reply.items[0];
			Assert.Equal(12, first.id);
			Assert.Equal(7, first.oldid);
			Assert.Equal(DataUpdateState.Add, first.state);
			Assert.Equal("+3312345", first.number);
			Assert.Equal(4, first.threadid);
			Assert.Equal(1700000000000L, first.time);
			Assert.Equal("hello", first.content);
			Assert.Equal(1, first.read);
			Assert.Equal("second", reply.items[1].content);
			Assert.Equal(0, reply.items[1].threadid);
		}

		[Fact]
		public void Contact_record_is_read_with_its_detail_lists()
		{
			var reply = (ContactResponse)new PMX().Deserialize(Element(
				"<query ns='contact'><contact id='5' sourceid='s1'><contactid>9</contactid>" +
				"<number><item id='1' name='mobile' primary='1'>0612</item><item id='4' state='-'>0700</item></number>" +
				"<email><item id='2'>a@b.c</item></email></contact></query>"), typeof(ContactResponse));
			ContactResponse.ContactNode contact = reply.items[0];
			Assert.Equal(5, contact.id);
			Assert.Equal("s1", contact.sourceid);
			Assert.Equal(9, contact.contactid);
			Assert.Equal(2, contact.numbers.Length);
			Assert.Equal("0612", contact.numbers[0].value);
			Assert.Equal("mobile", contact.numbers[0].name);
			Assert.Equal(1, contact.numbers[0].primary);
			Assert.Equal(DataUpdateState.None, contact.numbers[0].state);
			Assert.Equal(4, contact.numbers[1].id);
			Assert.Equal(DataUpdateState.Remove, contact.numbers[1].state);
			Assert.Equal("a@b.c", contact.emails[0].value);
		}

		[Fact]
		public void Calendar_event_is_written_and_read_back()
		{
			var item = new CalendarEventNode();
			item.id = 3;
			item.name = "meeting";
			item.starttime = 1700000000000L;
			item.attendees = new[] { new CalendarAttendeeNode { id = 1, name = "Ann", email = "ann@x.y" } };
			item.reminders = new[] { new CalendarReminderNode { id = 2, minutes = 15, state = DataUpdateState.Add } };
			XmlElement parent = Element("<query/>");
			XmlElement written = new PMX().SerializeAsChild(parent, item);
			Assert.Equal("event", written.Name);
			var back = (CalendarEventNode)new PMX().Deserialize(written, typeof(CalendarEventNode));
			Assert.Equal("meeting", back.name);
			XmlElement attendee = (XmlElement)written.SelectSingleNode("attendees/item");
			Assert.Equal("ann@x.y", attendee.GetAttribute("email"));
			Assert.False(attendee.HasAttribute("oldid"));   // a record's zero oldid and None state are left out
			Assert.False(attendee.HasAttribute("state"));
			Assert.Equal("+", ((XmlElement)written.SelectSingleNode("reminder/item")).GetAttribute("state"));
			Assert.Equal(DataUpdateState.Add, back.reminders[0].state);
			Assert.Equal(1700000000000L, back.starttime);
			Assert.Equal("ann@x.y", back.attendees[0].email);
			Assert.Equal(15L, back.reminders[0].minutes);
		}

		[Fact]
		public void Query_for_pages_of_more_than_255_items_is_read_back_with_its_page_size()
		{
			var query = new IQQuery("audio", 300);
			var reply = new IQResponse("audio") { param = query.param };
			Assert.Equal(300, reply.PageSize);
		}
	}
}
