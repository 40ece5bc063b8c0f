/*
 * Decoder exception that PackageDesc.GetTypePool throws when a type name has no pool; catching
 * ApkDecoderException also catches it.
 */
using System;

namespace A
{
    public class ArscFileNotFoundIDException : ApkDecoderException
    {
        public ArscFileNotFoundIDException(string msg, Exception ex) : base(msg, ex)
        {
        }

        public ArscFileNotFoundIDException(string msg) : base(msg)
        {
        }

        public ArscFileNotFoundIDException()
        {
        }
    }
}
