/*
 * Holds one EDB page in memory as a header of fixed-width integer fields plus a raw body byte
 * array whose length the caller chooses.
 */
using System;
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Edb
{
    internal struct EdbPage
    {
        internal Header m_pgHead;
        internal byte[] pageBody;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal EdbPage(int intBodySize)
        {
            
            // A negative size makes this allocation throw OverflowException, while zero gives an
            // empty body.
            pageBody = new byte[intBodySize];
            // Header is a struct, so every field starts at zero until it is filled in.
            m_pgHead = new Header();

        }
        internal struct Header
        {
            internal Int32 CheckSumPriority;
            internal Int32 PageNumber;
            internal Int64 LastModified;
            internal Int32 PreviousPageNumber;
            internal Int32 NextPageNumber;
            internal Int32 FDPno;
            internal Int16 FreePageSpace;
            internal Int16 PageCommittedSpace;
            internal Int16 MicFree;
            internal Int16 TagMicFree;
            internal Int32 Flags;
        }
    }

}
