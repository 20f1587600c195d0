/*
 * Contract for hashing a setting name and decrypting a protected setting value.
 */
namespace ConfigurationBridge.Configuration.Crypto;

public interface ICryptoAlgorithm
{
  string HashKey(string key);
  string Decrypt(string encodedString);
}
