/*
 * Request body with only the Objects command name and a UID, built by
 * GetAvailableBusinessUnitsByCertificateCommand.
 */
namespace AltaLia.Prro.Core.HttpClient.Instances
{
    public class GetAvailableBusinessUnitsInstance : BaseInstance
    {
        public GetAvailableBusinessUnitsInstance()
            : base("Objects", 60000)
        {

        }
    }
}
