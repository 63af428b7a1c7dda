/*
 * Holds a stored user's name, administrator flag and full private key object, with no password
 * field.
 */
using AltaLia.Prro.Dto.PrivateKey;

namespace AltaLia.Prro.Dto.User
{
    public class UserEntity : StorageEntity
    {
        public string UserName { get; set; }
        public bool IsAdministrator { get; set; }

        public PrivateKeyEntity PrivateKey { get; set; }
    }
}
