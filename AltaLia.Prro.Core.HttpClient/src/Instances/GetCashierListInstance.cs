/*
 * Request body carrying only the Operators command name and a UID.
 */
namespace AltaLia.Prro.Core.HttpClient.Instances
{
    public class GetCashierListInstance : BaseInstance
    {
        public GetCashierListInstance()
            : base("Operators", 60000)

        {

        }
    }
}
