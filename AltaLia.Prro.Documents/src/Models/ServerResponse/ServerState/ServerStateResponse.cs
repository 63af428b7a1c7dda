/*
 * Holds the server time from a reply shaped like the XML sample below, in Timestamp.
 */
using System;

namespace AltaLia.Prro.Documents.Models.ServerResponse.ServerState
{
    /*
    <root>
        <DateTime>04.01.2023 11:10:06.235</DateTime>
    </root>
    */
    public class ServerStateResponse
    {
        public DateTime Timestamp { get; set; }

        public ServerStateResponse() { }
    }
}
