// Stand-in for the OPC UA stack base library: builds self-signed X.509 v3 application certificates
// (DER encoding written here, RSA/SHA-256 from System.Security.Cryptography), so that certificates
// can be created on runtimes without CertificateRequest; also CA signing, PKCS#10 requests and PKCS#12 files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace NormeTra.UaBase
{
    internal static class CertificateBuilder
    {
        public static Certificate CreateSelfSigned(string subject, string applicationUri, IEnumerable<string> domainNames, int keySize, DateTime notBefore, DateTime notAfter)
            => CreateSelfSigned(subject, applicationUri, domainNames, keySize, notBefore, notAfter, false);

        /// <summary>A self-signed certificate (an application certificate, or a CA certificate).</summary>
        public static Certificate CreateSelfSigned(string subject, string applicationUri, IEnumerable<string> domainNames, int keySize, DateTime notBefore, DateTime notAfter, bool isAuthority)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(keySize);
            byte[] name = EncodeName(subject);
            byte[] der = Build(name, PublicKeyInfo(rsa), name, rsa, applicationUri, domainNames, notBefore, notAfter, isAuthority);
            return new Certificate(new X509Certificate2(der), rsa);
        }

        /// <summary>A PKCS#12 file holding a certificate and its RSA key (key bag shrouded with
        /// pbeWithSHAAnd3-KeyTripleDES-CBC, HMAC-SHA1 MAC), for runtimes where a key cannot be attached to
        /// an X509Certificate2 to export it.</summary>
        public static byte[] Pkcs12(byte[] certificate, RSA key, string password)
        {
            const int iterations = 2048;
            RSAParameters p = key.ExportParameters(true);
            byte[] rsaKey = Sequence(Integer(new byte[] { 0 }), Integer(p.Modulus), Integer(p.Exponent), Integer(p.D), Integer(p.P), Integer(p.Q), Integer(p.DP), Integer(p.DQ), Integer(p.InverseQ));
            byte[] keyInfo = Sequence(Integer(new byte[] { 0 }), Sequence(Oid("1.2.840.113549.1.1.1"), new byte[] { 0x05, 0x00 }), Tlv(0x04, rsaKey));
            byte[] secret = (password ?? String.Empty).SelectMany(c => new[] { (byte)(c >> 8), (byte)c }).Concat(new byte[] { 0, 0 }).ToArray();
            byte[] salt = Random(8);
            byte[] encrypted;
            using (TripleDES des = TripleDES.Create())
            using (ICryptoTransform transform = des.CreateEncryptor(Pkcs12Derive(secret, salt, 1, 24, iterations), Pkcs12Derive(secret, salt, 2, 8, iterations)))
                encrypted = transform.TransformFinalBlock(keyInfo, 0, keyInfo.Length);
            byte[] shrouded = Sequence(Sequence(Oid("1.2.840.113549.1.12.1.3"), Sequence(Tlv(0x04, salt), Integer(BitConverter.GetBytes(iterations).Reverse().ToArray()))), Tlv(0x04, encrypted));
            byte[] localKeyId;
            using (SHA1 sha1 = SHA1.Create()) localKeyId = Tlv(0x31, Sequence(Oid("1.2.840.113549.1.9.21"), Tlv(0x31, Tlv(0x04, sha1.ComputeHash(certificate)))));
            byte[] keyBag = Sequence(Oid("1.2.840.113549.1.12.10.1.2"), Tlv(0xA0, shrouded), localKeyId);
            byte[] certBag = Sequence(Oid("1.2.840.113549.1.12.10.1.3"), Tlv(0xA0, Sequence(Oid("1.2.840.113549.1.9.22.1"), Tlv(0xA0, Tlv(0x04, certificate)))), localKeyId);
            Func<byte[], byte[]> data = content => Sequence(Oid("1.2.840.113549.1.7.1"), Tlv(0xA0, Tlv(0x04, content)));
            byte[] authSafe = Sequence(data(Sequence(certBag)), data(Sequence(keyBag)));
            byte[] macSalt = Random(8);
            byte[] mac;
            using (HMACSHA1 hmac = new HMACSHA1(Pkcs12Derive(secret, macSalt, 3, 20, iterations))) mac = hmac.ComputeHash(authSafe);
            byte[] macData = Sequence(Sequence(Sequence(Oid("1.3.14.3.2.26"), new byte[] { 0x05, 0x00 }), Tlv(0x04, mac)), Tlv(0x04, macSalt), Integer(BitConverter.GetBytes(iterations).Reverse().ToArray()));
            return Sequence(Integer(new byte[] { 3 }), data(authSafe), macData);
        }

        private static byte[] Random(int length)
        {
            byte[] bytes = new byte[length];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create()) random.GetBytes(bytes);
            return bytes;
        }

        /// <summary>The PKCS#12 key derivation with SHA-1 (id 1 key, 2 IV, 3 MAC key).</summary>
        private static byte[] Pkcs12Derive(byte[] password, byte[] salt, byte id, int length, int iterations)
        {
            const int v = 64;
            Func<byte[], byte[]> fill = bytes => Enumerable.Range(0, bytes.Length == 0 ? 0 : v * ((bytes.Length + v - 1) / v)).Select(i => bytes[i % bytes.Length]).ToArray();
            byte[] input = fill(salt).Concat(fill(password)).ToArray();
            List<byte> output = new List<byte>();
            using (SHA1 sha1 = SHA1.Create())
            {
                while (output.Count < length)
                {
                    byte[] a = Enumerable.Repeat(id, v).Concat(input).ToArray();
                    for (int ii = 0; ii < iterations; ii++) a = sha1.ComputeHash(a);
                    output.AddRange(a);
                    byte[] b = Enumerable.Range(0, v).Select(i => a[i % a.Length]).ToArray();
                    for (int block = 0; block < input.Length; block += v)
                    {
                        int carry = 1;
                        for (int ii = v - 1; ii >= 0; ii--)
                        {
                            carry += input[block + ii] + b[ii];
                            input[block + ii] = (byte)carry;
                            carry >>= 8;
                        }
                    }
                }
            }
            return output.Take(length).ToArray();
        }

        /// <summary>Signs a PKCS#10 request with an issuer's key (the issuer is a CA certificate with its key).</summary>
        public static X509Certificate2 Sign(byte[] request, ICertificate issuer, string applicationUri, IEnumerable<string> domainNames, int lifetimeInMonths)
        {
            Element csr = Read(request, 0);
            Element info = Read(csr.Value, 0);
            Element version = Read(info.Value, 0);
            Element subject = Read(info.Value, version.End);
            Element publicKey = Read(info.Value, subject.End);
            byte[] issuerName = issuer.InternalCertificate.IssuerName.RawData;
            DateTime start = DateTime.UtcNow.AddDays(-1);
            byte[] der = Build(subject.Raw, publicKey.Raw, issuerName, issuer.GetPrivateKey(), applicationUri, domainNames, start, start.AddMonths(lifetimeInMonths <= 0 ? 12 : lifetimeInMonths), false);
            return new X509Certificate2(der);
        }

        /// <summary>A PKCS#10 request for the key of a certificate.</summary>
        public static byte[] CreateSigningRequest(byte[] subjectName, RSA key, string applicationUri, IEnumerable<string> domainNames)
        {
            byte[] info = Sequence(Integer(new byte[] { 0 }), subjectName, PublicKeyInfo(key),
                Tlv(0xA0, Sequence(Oid("1.2.840.113549.1.9.14"), Tlv(0x31, Sequence(Extension("2.5.29.17", false, AlternateNames(applicationUri, domainNames)))))));
            byte[] signature = key.SignData(info, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return Sequence(info, Sequence(Oid("1.2.840.113549.1.1.11"), new byte[] { 0x05, 0x00 }), Tlv(0x03, new byte[] { 0x00 }.Concat(signature).ToArray()));
        }

        private static byte[] PublicKeyInfo(RSA rsa)
        {
            RSAParameters key = rsa.ExportParameters(false);
            return Sequence(Sequence(Oid("1.2.840.113549.1.1.1"), new byte[] { 0x05, 0x00 }),
                Tlv(0x03, new byte[] { 0x00 }.Concat(Sequence(Integer(key.Modulus), Integer(key.Exponent))).ToArray()));
        }

        private static byte[] AlternateNames(string applicationUri, IEnumerable<string> domainNames)
        {
            List<byte[]> names = new List<byte[]>();
            if (!String.IsNullOrEmpty(applicationUri)) names.Add(Tlv(0x86, Encoding.ASCII.GetBytes(applicationUri)));
            foreach (string domain in domainNames ?? new string[0]) names.Add(Tlv(0x82, Encoding.ASCII.GetBytes(domain)));
            return Sequence(names.ToArray());
        }

        private static byte[] Build(byte[] subject, byte[] publicKey, byte[] issuer, RSA issuerKey, string applicationUri, IEnumerable<string> domainNames, DateTime notBefore, DateTime notAfter, bool isAuthority)
        {
            byte[] signatureAlgorithm = Sequence(Oid("1.2.840.113549.1.1.11"), new byte[] { 0x05, 0x00 });
            byte[] serial = Guid.NewGuid().ToByteArray();
            serial[0] &= 0x7F;
            byte[] extensions = Tlv(0xA3, Sequence(
                Extension("2.5.29.19", true, isAuthority ? Sequence(new byte[] { 0x01, 0x01, 0xFF }) : Sequence()),
                Extension("2.5.29.15", true, isAuthority ? Tlv(0x03, new byte[] { 0x01, 0x06 }) : Tlv(0x03, new byte[] { 0x00, 0xF0 })),
                Extension("2.5.29.17", false, AlternateNames(applicationUri, domainNames))));
            byte[] tbs = Sequence(
                Tlv(0xA0, Integer(new byte[] { 2 })),
                Integer(serial),
                signatureAlgorithm,
                issuer,
                Sequence(Time(notBefore), Time(notAfter)),
                subject,
                publicKey,
                extensions);
            byte[] signature = issuerKey.SignData(tbs, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return Sequence(tbs, signatureAlgorithm, Tlv(0x03, new byte[] { 0x00 }.Concat(signature).ToArray()));
        }

        /// <summary>One DER element: its raw bytes, its content and where the next element starts.</summary>
        internal struct Element
        {
            public byte[] Raw;
            public byte[] Value;
            public int End;
        }

        internal static Element Read(byte[] data, int offset)
        {
            int position = offset + 1;
            int length = data[position++];
            if ((length & 0x80) != 0)
            {
                int count = length & 0x7F;
                length = 0;
                for (int ii = 0; ii < count; ii++) length = (length << 8) | data[position++];
            }
            return new Element
            {
                Raw = data.Skip(offset).Take(position + length - offset).ToArray(),
                Value = data.Skip(position).Take(length).ToArray(),
                End = position + length
            };
        }

        private static byte[] Extension(string oid, bool critical, byte[] value)
            => critical ? Sequence(Oid(oid), new byte[] { 0x01, 0x01, 0xFF }, Tlv(0x04, value)) : Sequence(Oid(oid), Tlv(0x04, value));

        private static byte[] EncodeName(string subject)
        {
            List<byte[]> rdns = new List<byte[]>();
            foreach (string part in (subject ?? "CN=UA Application").Split(new[] { ',', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = part.IndexOf('=');
                if (eq <= 0) continue;
                string type = part.Substring(0, eq).Trim().ToUpperInvariant(), value = part.Substring(eq + 1).Trim();
                string oid;
                switch (type)
                {
                    case "CN": oid = "2.5.4.3"; break;
                    case "O": oid = "2.5.4.10"; break;
                    case "OU": oid = "2.5.4.11"; break;
                    case "C": oid = "2.5.4.6"; break;
                    case "L": oid = "2.5.4.7"; break;
                    case "S": case "ST": oid = "2.5.4.8"; break;
                    case "DC": oid = "0.9.2342.19200300.100.1.25"; break;
                    default: continue;
                }
                byte[] text = type == "DC" ? Tlv(0x16, Encoding.ASCII.GetBytes(value)) : Tlv(0x0C, Encoding.UTF8.GetBytes(value));
                rdns.Add(Tlv(0x31, Sequence(Oid(oid), text)));
            }
            return Sequence(rdns.ToArray());
        }

        private static byte[] Time(DateTime time)
        {
            time = time.ToUniversalTime();
            return time.Year < 2050
                ? Tlv(0x17, Encoding.ASCII.GetBytes(time.ToString("yyMMddHHmmss", CultureInfo.InvariantCulture) + "Z"))
                : Tlv(0x18, Encoding.ASCII.GetBytes(time.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "Z"));
        }

        private static byte[] Integer(byte[] value)
        {
            int start = 0;
            while (start < value.Length - 1 && value[start] == 0) start++;
            byte[] trimmed = value.Skip(start).ToArray();
            if ((trimmed[0] & 0x80) != 0) trimmed = new byte[] { 0 }.Concat(trimmed).ToArray();
            return Tlv(0x02, trimmed);
        }

        private static byte[] Oid(string oid)
        {
            uint[] parts = oid.Split('.').Select(p => UInt32.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            List<byte> bytes = new List<byte> { (byte)(parts[0] * 40 + parts[1]) };
            for (int ii = 2; ii < parts.Length; ii++)
            {
                uint v = parts[ii];
                Stack<byte> chunk = new Stack<byte>();
                chunk.Push((byte)(v & 0x7F));
                while ((v >>= 7) > 0) chunk.Push((byte)(0x80 | (v & 0x7F)));
                bytes.AddRange(chunk);
            }
            return Tlv(0x06, bytes.ToArray());
        }

        private static byte[] Sequence(params byte[][] items) => Tlv(0x30, items.SelectMany(i => i).ToArray());

        private static byte[] Tlv(byte tag, byte[] value)
        {
            MemoryStream stream = new MemoryStream();
            stream.WriteByte(tag);
            if (value.Length < 0x80) stream.WriteByte((byte)value.Length);
            else
            {
                byte[] length = BitConverter.GetBytes(value.Length).Reverse().SkipWhile(b => b == 0).ToArray();
                stream.WriteByte((byte)(0x80 | length.Length));
                stream.Write(length, 0, length.Length);
            }
            stream.Write(value, 0, value.Length);
            return stream.ToArray();
        }
    }
}
