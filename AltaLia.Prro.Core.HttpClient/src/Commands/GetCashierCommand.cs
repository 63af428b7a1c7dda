/*
 * Builds the cashier-list request from a new GetCashierListInstance and returns the reply typed as
 * CashierListResponse, both through BaseCommand helpers. PrroHttpClient.Process sends the bytes
 * and passes the reply to SetAnswer.
 */
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Core.HttpClient.Instances;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Documents.Models.ServerResponse.CashierList;

namespace AltaLia.Prro.Core.HttpClient.Commands
{
    /// <summary>
    /// Requests the cashier list; the signaturer is not required.
    /// </summary>
    public class GetCashierCommand
          : BaseCommand, ICommand<CashierListResponse>, IPrroCommand
    {
        public GetCashierCommand(IDigitalSignaturer signature)
            : base(signature, signatureRequired: false)
        {
        }

        /// <summary>
        /// Call this after Process has set the answer.
        /// </summary>
        public CashierListResponse GetAnswer()
            => GetAnswer<CashierListResponse>();

        public byte[] GetCommand()
            => GetCommand(new GetCashierListInstance());
    }
}
