/*
 * Fetches contact records from a server. I<T> serializes callers on a lock, and acts only when a
 * server address is set and T's name passes a check against a stored string. It then downloads
 * bytes from a URL built from two stored parts and the address, decodes them as UTF-8 JSON, and
 * maps them to ContactRecord objects. ParseContacts reads an array from the root object and fills
 * each record from fixed keys. Each record gets name fields, a favourite flag, three phone
 * numbers, four emails and two addresses. gl replaces the address used by later calls.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
namespace A
{
	
	internal class SDI
	{
		/// <summary>
		/// Both URL parts are resolved once from ZQI's string table, when the type is initialized.
		/// </summary>
		private static string urlPart = ZQI.I (302);

		private static string urlArgs = ZQI.I (357);

		private WmRapiConnection device;

		private string serverAddress;

		/// <summary>
		/// Lock object that serializes I&lt;T&gt;, so at most one download and parse runs at a time
		/// per instance.
		/// </summary>
		private object syncRoot = new object ();

		public SDI (WmRapiConnection device, string serverAddress)
		{
			this.device = device;
			this.serverAddress = serverAddress;
		}

		private ZALRELIN.Device.WinPhone.Serialization.ContactRecord[] ReadContacts ()
		{
			// VBI.I is the result returned unchanged when the download gives null.
			ZALRELIN.Device.WinPhone.Serialization.ContactRecord[] result = VBI.I;
			byte[] array = this.Download (OBI.I (SDI.urlPart, SDI.urlArgs, this.serverAddress));
			if (array != null) {
				Encoding encoding = Encoding.UTF8;
				string json = encoding.GetString (array);
				result = this.ParseContacts (json);
			}
			return result;
		}

		public T[] I<T> () where T : class
		{
			T[] result = null;
			// A null address returns null without taking the lock. An address set later through gl
			// is used on the next call.
			if (this.serverAddress != null) {
				object obj = this.syncRoot;
				Monitor.Enter (obj);
				try {
					string name = typeof(T).Name;
					if (name != null) {
						// Only when BBI.I accepts the type name is anything downloaded; for any
						// other T the result stays null. The as cast yields null if the parsed
						// array is not a T[].
						if (BBI.I (name, ZQI.I (16))) {
							result = (this.ReadContacts () as T[]);
						}
					}
				}
				finally {
					// Released in finally, so a failed download or parse still frees the lock
					// while the exception propagates.
					Monitor.Exit (obj);
				}
			}
			return result;
		}

		private byte[] Download (string url)
		{
			WebClient webClient = new WebClient ();
			// DownloadData blocks until the whole body is read, and throws WebException on network
			// or HTTP errors.
			byte[] array = webClient.DownloadData (new System.Uri (url));
			return array;
		}

		private ZALRELIN.Device.WinPhone.Serialization.ContactRecord[] ParseContacts (string json)
		{
			JObject root = JObject.Parse (json);
			List<ZALRELIN.Device.WinPhone.Serialization.ContactRecord> list = new List<ZALRELIN.Device.WinPhone.Serialization.ContactRecord> ();
			// UQI.I turns the value under one root key into the array walked below; DBI.I turns
			// each element into a JObject.
			JArray jsonArray = UQI.I (root[ZQI.I (43)]);
			int index = 0;
			while (index < jsonArray.Count) {
				ZALRELIN.Device.WinPhone.Serialization.ContactRecord contactRecord = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord ();
				JObject jsonObject = DBI.I (jsonArray[index]);
				contactRecord.FamilyName = LBI.I (jsonObject[ZQI.I (52)]);
				contactRecord.GivenName = LBI.I (jsonObject[ZQI.I (71)]);
				// Built from the given and family names read just above, so those two assignments
				// must come first.
				contactRecord.FullName = WBI.I (contactRecord.GivenName, contactRecord.FamilyName);
				contactRecord.Favorited = QBI.I (jsonObject[ZQI.I (92)]);
				int phoneIndex = 0;
				// Slot counts are fixed. Three phones, four emails and two addresses are created
				// for every contact, whatever the JSON holds. LBI.I converts each token to the
				// stored value, and Primary is set to 0 on every slot.
				contactRecord.PhoneNumbers = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord.NormalPropertyRecord[3];
				contactRecord.PhoneNumbers[phoneIndex] = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord.NormalPropertyRecord ();
				contactRecord.PhoneNumbers[phoneIndex].Name = ZQI.I (115);
				// Phone values sit one level down: first a shared group key, then the slot's own
				// key. The slot's Name and the inner key come from the same ZQI offset.
				contactRecord.PhoneNumbers[phoneIndex].Value = LBI.I (jsonObject[ZQI.I (132)][ZQI.I (115)]);
				contactRecord.PhoneNumbers[phoneIndex].Primary = 0;
				phoneIndex++;
				contactRecord.PhoneNumbers[phoneIndex] = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord.NormalPropertyRecord ();
				contactRecord.PhoneNumbers[phoneIndex].Name = ZQI.I (145);
				contactRecord.PhoneNumbers[phoneIndex].Value = LBI.I (jsonObject[ZQI.I (132)][ZQI.I (145)]);
				contactRecord.PhoneNumbers[phoneIndex].Primary = 0;
				phoneIndex++;
				contactRecord.PhoneNumbers[phoneIndex] = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord.NormalPropertyRecord ();
				contactRecord.PhoneNumbers[phoneIndex].Name = ZQI.I (162);
				contactRecord.PhoneNumbers[phoneIndex].Value = LBI.I (jsonObject[ZQI.I (132)][ZQI.I (162)]);
				contactRecord.PhoneNumbers[phoneIndex].Primary = 0;
				phoneIndex++;
				int emailIndex = 0;
				contactRecord.Emails = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord.NormalPropertyRecord[4];
				contactRecord.Emails[emailIndex] = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord.NormalPropertyRecord ();
				// For each email, LabelName, Name and the inner JSON key all come from one ZQI
				// offset.
				contactRecord.Emails[emailIndex].LabelName = ZQI.I (175);
				contactRecord.Emails[emailIndex].Name = ZQI.I (175);
				contactRecord.Emails[emailIndex].Value = LBI.I (jsonObject[ZQI.I (190)][ZQI.I (175)]);
				contactRecord.Emails[emailIndex].Primary = 0;
				emailIndex++;
				contactRecord.Emails[emailIndex] = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord.NormalPropertyRecord ();
				// The second and third email slots reuse the keys of the first and second phone
				// slots: offsets 115 and 145.
				contactRecord.Emails[emailIndex].LabelName = ZQI.I (115);
				contactRecord.Emails[emailIndex].Name = ZQI.I (115);
				contactRecord.Emails[emailIndex].Value = LBI.I (jsonObject[ZQI.I (190)][ZQI.I (115)]);
				contactRecord.Emails[emailIndex].Primary = 0;
				emailIndex++;
				contactRecord.Emails[emailIndex] = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord.NormalPropertyRecord ();
				contactRecord.Emails[emailIndex].LabelName = ZQI.I (145);
				contactRecord.Emails[emailIndex].Name = ZQI.I (145);
				contactRecord.Emails[emailIndex].Value = LBI.I (jsonObject[ZQI.I (190)][ZQI.I (145)]);
				contactRecord.Emails[emailIndex].Primary = 0;
				emailIndex++;
				contactRecord.Emails[emailIndex] = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord.NormalPropertyRecord ();
				contactRecord.Emails[emailIndex].LabelName = ZQI.I (203);
				contactRecord.Emails[emailIndex].Name = ZQI.I (203);
				contactRecord.Emails[emailIndex].Value = LBI.I (jsonObject[ZQI.I (190)][ZQI.I (203)]);
				contactRecord.Emails[emailIndex].Primary = 0;
				emailIndex++;
				int addressIndex = 0;
				contactRecord.Addresses = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord.AddressPropertyRecord[2];
				contactRecord.Addresses[addressIndex] = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord.AddressPropertyRecord ();
				contactRecord.Addresses[addressIndex].LabelName = ZQI.I (115);
				contactRecord.Addresses[addressIndex].Name = ZQI.I (115);
				// Each address reads five fields from nested objects in this order: the address
				// group key, then the slot key, then the field key.
				contactRecord.Addresses[addressIndex].Country = LBI.I (jsonObject[ZQI.I (214)][ZQI.I (115)][ZQI.I (233)]);
				contactRecord.Addresses[addressIndex].Province = LBI.I (jsonObject[ZQI.I (214)][ZQI.I (115)][ZQI.I (246)]);
				contactRecord.Addresses[addressIndex].City = LBI.I (jsonObject[ZQI.I (214)][ZQI.I (115)][ZQI.I (257)]);
				contactRecord.Addresses[addressIndex].Street = LBI.I (jsonObject[ZQI.I (214)][ZQI.I (115)][ZQI.I (266)]);
				contactRecord.Addresses[addressIndex].PostalCode = LBI.I (jsonObject[ZQI.I (214)][ZQI.I (115)][ZQI.I (279)]);
				addressIndex++;
				contactRecord.Addresses[addressIndex] = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord.AddressPropertyRecord ();
				contactRecord.Addresses[addressIndex].LabelName = ZQI.I (145);
				contactRecord.Addresses[addressIndex].Name = ZQI.I (145);
				contactRecord.Addresses[addressIndex].Country = LBI.I (jsonObject[ZQI.I (214)][ZQI.I (145)][ZQI.I (233)]);
				contactRecord.Addresses[addressIndex].Province = LBI.I (jsonObject[ZQI.I (214)][ZQI.I (145)][ZQI.I (246)]);
				contactRecord.Addresses[addressIndex].City = LBI.I (jsonObject[ZQI.I (214)][ZQI.I (145)][ZQI.I (257)]);
				contactRecord.Addresses[addressIndex].Street = LBI.I (jsonObject[ZQI.I (214)][ZQI.I (145)][ZQI.I (266)]);
				contactRecord.Addresses[addressIndex].PostalCode = LBI.I (jsonObject[ZQI.I (214)][ZQI.I (145)][ZQI.I (279)]);
				addressIndex++;
				// Records are appended in array order, so result index i matches JSON element i.
				// An empty array gives an empty result.
				list.Add (contactRecord);
				index++;
			}
			return list.ToArray ();
		}

		public void gl (string serverAddress)
		{
			this.serverAddress = serverAddress;
		}
	}
}
