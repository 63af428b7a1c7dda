/*
 * Exception carrying a shift state and a registrar fiscal number along with its message. The state
 * can be set only through the three-argument constructor, while the number stays settable.
 */
using System;
using AltaLia.Prro.Dto.Enums;

namespace AltaLia.Prro.Core.Exceptions
{
    public class ShiftStateException : Exception
    {
        public ShiftState ShiftState { get; private set; }

        public long PrroFiscalNumber { get; set; }

        public ShiftStateException() : base()
        {
            
        }

        public ShiftStateException(ShiftState shiftState, long prroFiscalNumber, string message) : base(message)
        {
            ShiftState = shiftState;
            PrroFiscalNumber = prroFiscalNumber;
        }


    }
}
