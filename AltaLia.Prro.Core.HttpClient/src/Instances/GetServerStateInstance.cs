/*
 * Request body carrying only the ServerState command name and a UID.
 */
namespace AltaLia.Prro.Core.HttpClient.Instances
{
    public class GetServerStateInstance : BaseInstance
    {
        public GetServerStateInstance()
             : base("ServerState", 60000)
        {

        }
    }
}
