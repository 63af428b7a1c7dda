namespace AltaLia.Prro.Dto.PrivateKey
{
    /// <summary>
    /// A cashier's key as the host stores it, found by its serial number.
    /// </summary>
    public class PrivateKeyEntity : StorageEntity
    {
        public string Serial { get; set; }
        public string FullName { get; set; }
        public string SubjectKeyId { get; set; }
    }
}
