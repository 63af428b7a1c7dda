/*
 * Numeric status codes with explicit, gapped values, so casting an int outside this list gives a
 * value with no name. Without XmlEnum, XML serialization writes each member's name, not its
 * number.
 */
namespace AltaLia.Prro.Documents.Enums
{
	public enum CryptErrors
	{
		CRYPT_OK = 0,
		CRYPT_BUFFER_EMPTY = 1,
		CRYPT_DLL_NOT_LOADED = 2,
		CRYPT_BAD_CERT = 3,
		CRYPT_CERT_NOT_ALLOWED = 4,
		CRYPT_PWD_CANCELLED = 5,
		CRYPT_SK_NOT_MATCH = 6,
		CRYPT_SK_CORRUPT = 7,
		CRYPT_BAD_PASSWORD = 8,
		USC_BAD_BUFFER = 9,
		USC_BUFFER_CORRUPT = 10,
		CRYPT_BAD_SIGN = 11,
		CRYPT_INTERNAL_ERR = 12,
		USC_BAD_CRC = 13,
		CRYPT_NOT_SUPPORTED = 14,
		USC_CHK_ROOT_CERT = 15,
		USC_TS_ALG_HASH = 21,
		USC_TS_ENC_REQ = 22,
		USC_TS_ENC_SHELL = 23,
		USC_TS_NO_HASH = 24,
		USC_TS_SOCK = 25,
		USC_TS_ANSWER = 26,
		USC_TS_DIFHASH = 27,
		CRYPT_CERT_REVOKED = 101,
		CRYPT_ERROR_TOKEN = 106,
		ETOKEN_NOMEMORY = 65585,
		ETOKEN_PASSWORD_LOCKED = 65700,
		ETOKEN_NOT_PRESENT = 65760
	}
}
