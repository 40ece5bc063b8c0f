/*
 * Exception raised when resource decoding fails, with the standard message and inner-exception
 * constructors.
 */
using System;

namespace A
{
    public class ApkDecoderException : Exception
    {
        public ApkDecoderException()
        {
        }

        public ApkDecoderException(string s) : base(s)
        {
        }

        public ApkDecoderException(string s, Exception ex) : base(s, ex)
        {
        }
    }
}
