/*
 * Wraps report text into the tax service transport container and unpacks replies. GetContainer
 * encodes the report as Windows-1251 and, when a signing library is present, protects it for the
 * recipient's e-mail and certificate; otherwise it returns the raw bytes. GetResponse finds the
 * TRANSPORTABLE header in a reply, unprotects everything from the header onward, and turns the
 * result into a ResponseTicket.
 */
using AltaLia.EuSignCpWrapper.Entities.Interfaces;
using AltaLia.Prro.Core.Models.Internal;
using AltaLia.Prro.Core.Services;
using AltaLia.Prro.Documents.Utils;

namespace AltaLia.Prro.Core.ReportContainer
{
    internal class TaxReportContainerBuilder
    {
        private readonly IEuSignCpLibrary _signature;
        private readonly string _emailAddress;
        private readonly byte[] _recipientCertificate;
        /// <summary>
        /// Header bytes searched for in replies, encoded in Windows-1251 like the documents.
        /// </summary>
        private readonly byte[] _header = EncodingHelper.ToW1251("TRANSPORTABLE");

        public TaxReportContainerBuilder(IEuSignCpLibrary library, string email, byte[] recipientCertificate)
        {
            _signature = library;
            _emailAddress = email;
            _recipientCertificate = recipientCertificate;
        }

        /// <summary>
        /// Leaves the e-mail and recipient certificate null, and GetContainer passes those nulls on
        /// to the library.
        /// </summary>
        public TaxReportContainerBuilder(IEuSignCpLibrary library)
        {
            _signature = library;
        }

        public byte[] GetContainer(string report, string fileName)
        {
            var documentBytes = EncodingHelper.ToW1251(report);

            return _signature != null
                ? _signature.ProtectTaxReport(_emailAddress, _recipientCertificate, fileName, documentBytes)
                : documentBytes;
        }

        public ResponseTicket GetResponse(byte[] messageData)
        {
            // Bytes before the header are dropped. If the header is not found, the search returns
            // 0 and the whole message is kept.
            var taxReceiptIndex = SearchBytes(messageData, _header);

            var container = new byte[messageData.Length - taxReceiptIndex];
            System.Array.Copy(messageData, taxReceiptIndex, container, 0, container.Length);

            // Unlike GetContainer, this path has no null check on the library, so a library must
            // be set before calling it.
            var containerContent = _signature.UnProtectTaxReceipt(container);

            // Receipt number 1 marks a request ticket and any other number a response; a null
            // unprotect result gives null.
            return containerContent != null
                ? new ResponseTicket
                {
                    Message = EncodingHelper.FromW1251(containerContent.Data),
                    Type = containerContent.ReceiptNumber == 1
                        ? Prro.Dto.Enums.DocumentTicketType.Request
                        : Prro.Dto.Enums.DocumentTicketType.Response
                }
                : null;
        }

        /// <summary>
        /// Looks through haystack from left to right and determines starting position of needle content
        /// </summary>
        /// <param name="haystack">Array which is being searched through</param>
        /// <param name="needle">An array to look up in haystack array</param>
        /// <returns>Starting position of needle inside of haystack array</returns>
        private int SearchBytes(byte[] haystack, byte[] needle)
        {
            // Each start position from 0 up to haystack length minus needle length is tried,
            // comparing byte by byte until the first mismatch. For example, a 13-byte needle in a
            // 20-byte haystack tries starts 0..7. A needle longer than the haystack makes the
            // limit negative, so the loop never runs.
            var needleSize = needle.Length;
            var limit = haystack.Length - needleSize;

            for (var right = 0; right <= limit; ++right)
            {
                var left = 0;

                for (; left < needleSize; ++left)
                {
                    if (needle[left] != haystack[right + left])
                    {
                        break;
                    }
                }

                // The inner loop reached the end without breaking, so every needle byte matched at
                // this start.
                if (left == needleSize)
                {
                    return right;
                }
            }

            // 0 serves both as "not found" and as a match at the very start.
            return 0;
        }
    }
}
