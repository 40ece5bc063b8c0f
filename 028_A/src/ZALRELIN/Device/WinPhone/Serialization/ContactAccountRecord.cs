/*
 * AccountContent wraps an array of ContactAccountRecord, each giving an account's name, type, kind
 * and CanAdd flag.
 */
using System;
using System.Xml.Serialization;

namespace ZALRELIN.Device.WinPhone.Serialization
{
    internal class AccountContent
    {
        public ContactAccountRecord[] Accounts;
    }

    internal class ContactAccountRecord : A.NKQ
    {
        public string Name;
        public string Type;
        public A.URP Kind;
        public bool CanAdd;
    }
}
