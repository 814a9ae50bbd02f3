/*
 * Checks PemKeyLoader.CryptoServiceProviderFromPublicKeyInfo on a fresh 2048-bit RSA key given as
 * base64 SubjectPublicKeyInfo, and that text which is no such key gives null rather than an
 * exception.
 */
using System.Security.Cryptography;
using Assets.Scripts.Utils.Store;
using Xunit;

namespace Tests
{
    public class PemKeyLoaderTests
    {
        [Fact]
        public void PublicKeyComesBackWithItsModulusAndExponent()
        {
            using var rsa = RSA.Create(2048);
            var key = Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo());

            var provider = PemKeyLoader.CryptoServiceProviderFromPublicKeyInfo(key);

            var expected = rsa.ExportParameters(false);
            var actual = provider.ExportParameters(false);
            Assert.Equal(expected.Modulus, actual.Modulus);
            Assert.Equal(expected.Exponent, actual.Exponent);
        }

        [Theory]
        [InlineData("not base64!")]
        [InlineData("AAAA")]
        public void BadInputGivesNull(string key)
        {
            Assert.Null(PemKeyLoader.CryptoServiceProviderFromPublicKeyInfo(key));
        }
    }
}
