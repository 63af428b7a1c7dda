/*
 * Carries a user's editable fields, including a password and a private key referenced only by id.
 */
using JetBrains.Annotations;

namespace AltaLia.Prro.Dto.User
{
    [UsedImplicitly]
    public class UserEditEntity : StorageEntity
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string PrivateKeyEntityId { get; set; }
        public bool IsAdministrator { get; set; }
    }
}
