/*
 * Maps each of the four listed payment types to a fixed uppercase display name. Any other
 * PaymentType value, including an undefined numeric one, throws ArgumentException.
 */
using AltaLia.Prro.Core.Enums;
using System;

namespace AltaLia.Prro.Core.Utils
{
    public static class PaymentTypeUtils
    {
        public static string GetPaymentName(PaymentType paymentType)
        {
            switch (paymentType)
            {
                case PaymentType.Card:
                    return "КАРТКА";
                case PaymentType.Cash:
                    return "ГОТІВКА";
                case PaymentType.Prepayment:
                    return "ПЕРЕДОПЛАТА";
                case PaymentType.Credit:
                    return "КРЕДИТ";
            }

            throw new ArgumentException("Invalid payment type");
        }
    }
}
