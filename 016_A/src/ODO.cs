using System;


namespace A
{
    /// <summary>
    /// Read-only view over a list-like record. None of its members are settable.
    /// </summary>
    internal interface ODO
    {
        long I
        {
            get;
        }
        string Z
        {
            get;
        }
        string DL
        {
            get;
        }

        /// <summary>
        /// DateTime members; DateTime.MinValue is the "no date" value the ABO converters produce.
        /// </summary>
        DateTime LL
        {
            get;
        }
        DateTime WL
        {
            get;
        }

        /// <summary>
        /// Raw byte array members; they can be null.
        /// </summary>
        byte[] QL
        {
            get;
        }
        byte[] BL
        {
            get;
        }

        bool VL
        {
            get;
        }
        bool OL
        {
            get;
        }
        bool PL
        {
            get;
        }

        int PlayOrder
        {
            get;
        }
        bool Shuffled
        {
            get;
        }
        bool ShuffleItems
        {
            get;
        }

        /// <summary>
        /// Typed by the VDO enum.
        /// </summary>
        VDO SL
        {
            get;
        }
        long XL
        {
            get;
        }

    }
}
