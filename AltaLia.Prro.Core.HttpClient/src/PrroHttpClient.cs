/*
 * Sends a command's bytes to the fiscal server and hands the reply back to the command. Process
 * calls Post, which picks an endpoint from the command type and gzips the body when
 * PrroConfiguration.UseGZip is set. Post then sends the body as octet-stream, unpacks a gzip reply
 * and throws PrroServerException on a non-success status. The returned bytes go to
 * command.SetAnswer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using AltaLia.Prro.Core.HttpClient.Interfaces;
using AltaLia.Prro.Documents.Exceptions;
using AltaLia.Prro.Documents.Models.Configuration;
using AltaLia.Prro.Documents.Utils;

namespace AltaLia.Prro.Core.HttpClient
{
    [SuppressMessage("Design", "CA1001:Types that own disposable fields should be disposable", Justification = "http client is injected and disposed in app")]
    internal class PrroHttpClient : IPrroHttpClient
    {
        private readonly System.Net.Http.HttpClient _httpClient;
        private readonly PrroConfiguration _prroConfiguration;

        public PrroHttpClient(System.Net.Http.HttpClient httpClient, PrroConfiguration prroConfiguration)
        {
            _httpClient = httpClient;
            _prroConfiguration = prroConfiguration;
        }

        /// <summary>
        /// SetAnswer runs only when Post returns; a failed status throws before the command
        /// receives anything.
        /// </summary>
        public async Task Process(IPrroCommand command)
        {
            var res = await Post(command);

            command.SetAnswer(res);
        }

        private async Task<byte[]> Post(IPrroCommand command)
        {
            // Json and JsonToXml both go to cmd, XmlSingle goes to doc and XmlPacket goes to pck;
            // any other value throws before GetCommand is called.
            var endpoint = command.CommandType switch
            {
                Enums.PrroCommandType.Json => "cmd",
                Enums.PrroCommandType.JsonToXml => "cmd",
                Enums.PrroCommandType.XmlSingle => "doc",
                Enums.PrroCommandType.XmlPacket => "pck",
                _ => throw new ArgumentException($"Unknown CommandType \"{command.CommandType:G}\"", nameof(command.CommandType)),
            };

            var data = command.GetCommand();

            using var ms = PrepareData(data);

            using var content = new StreamContent(ms);

            if (_prroConfiguration.UseGZip)
                content.Headers.ContentEncoding.Add("gzip");
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

            // The randomseed value is the current Unix time in seconds, so calls made in different
            // seconds use different URLs.
            var res = await _httpClient.PostAsync($"/fs/{endpoint}?randomseed={DateTimeOffset.Now.ToUnixTimeSeconds()}", content);

            // The body is read and decompressed before the status check, so an error reply can be
            // decoded into the exception message.
            byte[] contentBody = await DecompressGZip(res);

            if (!res.IsSuccessStatusCode)
                throw new PrroServerException((int)res.StatusCode, EncodingHelper.FromUtf8(contentBody));

            return contentBody;
        }

        private async Task<byte[]> DecompressGZip(HttpResponseMessage res)
        {
            // A null or zero ContentLength yields an empty array without reading the content.
            var contentBody = res.Content.Headers.ContentLength > 0 ? await res.Content.ReadAsByteArrayAsync() : Array.Empty<byte>();

            var encodings = res.Content.Headers.ContentEncoding;

            // With no encoding header, the body is returned unchanged.
            if (encodings.Count == 0)
                return contentBody;

            // An encoding list without gzip throws; a list that contains gzip alongside others is
            // still decoded as plain gzip.
            if (!encodings.Contains("gzip"))
                throw new InvalidOperationException("Unknown response encoding(-s): " + string.Join(", ", encodings));

            var buffer = new byte[4 * 1024];

            using var compressed = new MemoryStream(contentBody);
            using var decompressed = new MemoryStream();

            // leaveOpen lets compressed be disposed by its own using; the loop copies 4 KB chunks
            // until ReadAsync returns 0.
            using (var gzip = new GZipStream(compressed, CompressionMode.Decompress, leaveOpen: true))
            {
                int bytesRead;
                while ((bytesRead = await gzip.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    await decompressed.WriteAsync(buffer, 0, bytesRead);
            }

            return decompressed.ToArray();
        }

        private MemoryStream PrepareData(byte[] data)
        {
            // Without gzip, the command's array is wrapped directly.
            if (!_prroConfiguration.UseGZip)
                return new MemoryStream(data);

            var memoryStream = new MemoryStream();

            // Disposing the GZipStream flushes the gzip trailer, and leaveOpen keeps memoryStream
            // usable afterwards.
            using (var gzip = new GZipStream(memoryStream, CompressionMode.Compress, leaveOpen: true))
            {
                gzip.Write(data, 0, data.Length);
            }

            // Rewinds the stream so StreamContent reads the compressed data from the start rather
            // than from its end.
            memoryStream.Position = 0;
            return memoryStream;
        }
    }
}
