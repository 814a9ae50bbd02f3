using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;

namespace Assets.Scripts.Utils.Store
{
    /// <summary>
    /// Reads an RSA public key in DER SubjectPublicKeyInfo form into an RSACryptoServiceProvider.
    /// Any unexpected tag returns null.
    /// </summary>
    public class PemKeyLoader
    {
        private static readonly byte[] SeqOid = { 0x30, 0x0D, 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01, 0x05, 0x00 };

        /// <summary>
        /// Element-by-element equality. Collections of different length are never equal.
        /// </summary>
        private static bool CompareBytearrays(ICollection<byte> a, IList<byte> b)
        {
            if (a.Count != b.Count)
            {
                return false;
            }

            int i = 0;
            foreach (byte c in a)
            {
                if (c != b[i])
                {
                    return false;
                }

                i++;
            }

            return true;
        }

        // --------  Set up stream to decode the asn.1 encoded RSA public key  ------
        public static RSACryptoServiceProvider CryptoServiceProviderFromPublicKeyInfo(byte[] x509key)
        {
            // Null or empty input returns null instead of throwing.
            if (x509key == null || x509key.Length == 0)
                return null;

            MemoryStream ms = new MemoryStream(x509key);
            BinaryReader reader = new BinaryReader(ms);

            // The finally closes the reader on every early return and on exceptions.
            try
            {
                byte bt = 0;
                ushort twobytes = 0;

                // ReadUInt16 is little-endian, so the bytes 30 81 read as 0x8130. Only a SEQUENCE
                // with a one- or two-byte long-form length is accepted, and the length itself is
                // skipped, not checked.
                twobytes = reader.ReadUInt16();
                switch (twobytes)
                {
                    case 0x8130:
                        reader.ReadByte(); //advance 1 byte
                        break;
                    case 0x8230:
                        reader.ReadInt16(); //advance 2 bytes
                        break;
                    default:
                        return null;
                }

                // The fixed 15-byte algorithm identifier block must match exactly.
                byte[] seq = reader.ReadBytes(15);
                if (!CompareBytearrays(seq, SeqOid))    //make sure Sequence for OID is correct
                    return null;

                // Next comes the BIT STRING wrapping the key, again with a long-form length.
                twobytes = reader.ReadUInt16();
                switch (twobytes)
                {
                    case 0x8103:
                        reader.ReadByte(); //advance 1 byte
                        break;
                    case 0x8203:
                        reader.ReadInt16(); //advance 2 bytes
                        break;
                    default:
                        return null;
                }

                // The BIT STRING's unused-bits byte must be zero.
                bt = reader.ReadByte();
                if (bt != 0x00)     //expect null byte next
                    return null;

                // The inner SEQUENCE holds the modulus and the exponent.
                twobytes = reader.ReadUInt16();
                switch (twobytes)
                {
                    case 0x8130:
                        reader.ReadByte(); //advance 1 byte
                        break;
                    case 0x8230:
                        reader.ReadInt16(); //advance 2 bytes
                        break;
                    default:
                        return null;
                }

                twobytes = reader.ReadUInt16();
                byte lowbyte = 0x00;
                byte highbyte = 0x00;

                switch (twobytes)
                {
                    case 0x8102: //data read as little endian order (actual data order for Integer is 02 81)
                        lowbyte = reader.ReadByte();    // read next bytes which is bytes in modulus
                        break;
                    case 0x8202:
                        highbyte = reader.ReadByte();   //advance 2 bytes
                        lowbyte = reader.ReadByte();
                        break;
                    default:
                        return null;
                }

                // The length bytes are rebuilt little-endian. For example, 02 82 01 01 gives
                // highbyte 0x01 and lowbyte 0x01, so the length is 257.
                byte[] modint = { lowbyte, highbyte, 0x00, 0x00 };   //reverse byte order since asn.1 key uses big endian order
                int moduluslength = BitConverter.ToInt32(modint, 0);

                int firstbyte = reader.PeekChar();
                // A leading zero only keeps the INTEGER positive. In the example, 257 becomes 256
                // modulus bytes for a 2048-bit key.
                if (firstbyte == 0x00)
                {   //if first byte (highest order) of modulus is zero, don't include it
                    reader.ReadByte();  //skip this null byte
                    moduluslength -= 1;  //reduce modulus buffer size by 1
                }

                byte[] modulus = reader.ReadBytes(moduluslength);   //read the modulus bytes

                if (reader.ReadByte() != 0x02)          //expect an Integer for the exponent data
                    return null;
                // The exponent length is a single short-form byte; 03 means three bytes follow.
                int expbytes = reader.ReadByte();  // should only need one byte for actual exponent data (for all useful values)
                byte[] exponent = reader.ReadBytes(expbytes);

                // ------- create RSACryptoServiceProvider instance and initialize with public key -----
                RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
                RSAParameters RSAKeyInfo = new RSAParameters();
                RSAKeyInfo.Modulus = modulus;
                RSAKeyInfo.Exponent = exponent;
                // Only the modulus and exponent are imported, so this provider holds a public key
                // only.
                provider.ImportParameters(RSAKeyInfo);

                return provider;
            }
            finally { reader.Close(); }
        }

        /// <summary>
        /// Invalid base64 returns null. Truncated input can still throw from the reader.
        /// </summary>
        public static RSACryptoServiceProvider CryptoServiceProviderFromPublicKeyInfo(string base64EncodedKey)
        {
            try
            {
                return CryptoServiceProviderFromPublicKeyInfo(Convert.FromBase64String(base64EncodedKey));
            }
            catch (FormatException)
            {
            }
            return null;
        }

    }
}
