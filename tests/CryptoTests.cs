/*
 * Checks the decryption of protected settings from start to end. Values are encrypted with a
 * random AES key, and the Crypt section names the mode and maps short names to setting paths. The
 * handler decrypts those values only when CRYPT_KEY holds the same key in base64. The tests also
 * check that an unknown cipher mode leaves plain lookups working, and that ECB values decrypt
 * without an IV.
 */
using System.Security.Cryptography;
using System.Text;
using ConfigurationBridge.Configuration.Crypto;
using ConfigurationBridge.Configuration.Intermediaries;

namespace ConfigurationBridge.Configuration.Tests;

public class CryptoTests
{
    /// <summary>
    /// The IV is put in front of the CBC ciphertext and the whole is base64-encoded, which is the
    /// layout SymmetricCryptoAlgorithm.Decrypt reads back by taking the first block as the IV.
    /// </summary>
    private static string Encrypt(Aes aes, string plain)
    {
        return Convert.ToBase64String(aes.IV.Concat(aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV)).ToArray());
    }

    [Fact]
    public void DecryptsProtectedSettingsOnlyWithTheCryptKey()
    {
        using var aes = Aes.Create();
        string password = Encrypt(aes, "s3cret");
        string vault = Encrypt(aes, """{"connectionString": "Server=vault;Database=db_{0}"}""");
        // The triple-dollar raw string keeps the JSON braces and the {0} placeholder literal, and
        // only the triple-braced values are filled in.
        string dir = TestSettings.Write("appsettings.json", $$$"""
            {"AppSettings": {"customerName": "acme"},
             "Crypt": {"preferredOperationMode": "cbc", "keys": {"dbPassword": "Secrets:dbPassword", "vault": "Secrets:vault"}},
             "Secrets": {"dbPassword": "{{{password}}}", "vault": "{{{vault}}}"}}
            """);

        // With CRYPT_KEY cleared, the handler is expected to build no resolver and to return the
        // stored value still encrypted.
        Environment.SetEnvironmentVariable("CRYPT_KEY", null);
        var withoutKey = new ConfigurationHandler(dir, "appsettings.json");
        Assert.Null(withoutKey.AppSettingsResolver);
        Assert.Equal(password, withoutKey.GetEnvironmentOrConfigurationVariable<string>("Secrets:dbPassword"));

        // The factory decodes CRYPT_KEY with Convert.FromBase64String, so the key must be given in
        // base64.
        Environment.SetEnvironmentVariable("CRYPT_KEY", Convert.ToBase64String(aes.Key));
        var handler = new ConfigurationHandler(dir, "appsettings.json");
        // The short name dbPassword reaches Secrets:dbPassword through Crypt:keys and comes back
        // decrypted.
        Assert.Equal("s3cret", handler.GetEnvironmentOrConfigurationVariable<string>("dbPassword"));
        // The vault value decrypts to JSON, and the connectionString in it gets the customer name
        // and lower-case keys, like a plain connection does.
        Assert.Equal("server=vault;database=db_acme",
            handler.GetConnnectionStringSettingsByConnectionStringName("vault").ConnectionString);
        // The hash is built in the same way as HashKey builds it: SHA-256 of the UTF-8 name,
        // written as 64 lower-case hex digits.
        string hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("dbPassword"))).ToLowerInvariant();
        Assert.Equal("s3cret", handler.AppSettingsResolver.Decryptor.Decrypt("dbPassword",
            new Dictionary<string, string> { [hash] = password }));
    }

    [Fact]
    public void RejectsAnUnknownModeAndDecryptsEcbWithoutIv()
    {
        // The mode is checked before CRYPT_KEY is read, so the ArgumentException comes whatever
        // the environment holds.
        var error = Assert.Throws<ArgumentException>(() =>
            new CryptoFactory().Create<AesManaged>("Crypt:preferredOperationMode", "sideways"));
        Assert.Contains("Crypt:preferredOperationMode", error.Message);
        // A bad mode in the settings leaves the resolver null, but lookups of plain values still
        // succeed.
        var handler = TestSettings.Handler("""{"Crypt": {"preferredOperationMode": "sideways"}, "AppSettings": {"plainKey": "plain"}}""");
        Assert.Null(handler.AppSettingsResolver);
        Assert.Equal("plain", handler.GetEnvironmentOrConfigurationVariable<string>("plainKey"));

        using var aes = Aes.Create();
        aes.Mode = CipherMode.ECB;
        // In ECB the IV length is zero, so every byte is ciphertext. Aes uses PKCS7 padding by
        // default, which matches the padding used here.
        string encoded = Convert.ToBase64String(aes.EncryptEcb(Encoding.UTF8.GetBytes("ecb"), PaddingMode.PKCS7));
        Assert.Equal("ecb", new SymmetricCryptoAlgorithm(aes).Decrypt(encoded));
    }
}
