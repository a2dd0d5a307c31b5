// Stand-in for the public certificate authorities behind the app's https hosts: a local CA kept
// in the stand-in's data folder, and a certificate per host name issued from it on demand.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace ServerStandIn
{
    /// <summary>
    /// Loads the local CA from ca.pfx in Folder, or makes a new self-signed one valid for ten years
    /// when that file is missing or expires within a day. It then signs server certificates per
    /// host name, cached for the run, with the name as an IP or DNS alternative name and a 12-byte
    /// random serial whose top bit is cleared so it reads as non-negative. TrustCa puts the CA's
    /// public part into the current user's Root store.
    /// </summary>
    public static class Certificates
    {
        private static readonly object sync = new object();
        private static X509Certificate2 ca;
        private static readonly ConcurrentDictionary<string, X509Certificate2> hosts = new ConcurrentDictionary<string, X509Certificate2>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Where the CA is kept between runs, so that the one added to the Root store stays valid.</summary>
        public static string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ServerStandIn");

        public static X509Certificate2 Ca
        {
            get
            {
                lock (sync)
                {
                    if (ca != null) return ca;
                    var file = Path.Combine(Folder, "ca.pfx");
                    if (File.Exists(file))
                    {
                        ca = X509CertificateLoader.LoadPkcs12FromFile(file, null, X509KeyStorageFlags.Exportable);
                        if (ca.NotAfter > DateTime.Now.AddDays(1)) return ca;
                    }
                    using var key = RSA.Create(2048);
                    var req = new CertificateRequest("CN=ServerStandIn Local CA", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    req.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                    req.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
                    req.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(req.PublicKey, false));
                    using var made = req.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(10));
                    Directory.CreateDirectory(Folder);
                    File.WriteAllBytes(file, made.Export(X509ContentType.Pkcs12));
                    ca = X509CertificateLoader.LoadPkcs12FromFile(file, null, X509KeyStorageFlags.Exportable);
                    return ca;
                }
            }
        }

        /// <summary>A server certificate for <paramref name="host"/>, signed by the CA (made once per run).</summary>
        public static X509Certificate2 ForHost(string host) => hosts.GetOrAdd(host, h =>
        {
            using var key = RSA.Create(2048);
            var req = new CertificateRequest("CN=" + h, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var san = new SubjectAlternativeNameBuilder();
            if (System.Net.IPAddress.TryParse(h, out var ip)) san.AddIpAddress(ip); else san.AddDnsName(h);
            req.CertificateExtensions.Add(san.Build());
            req.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
            req.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, false));
            req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
            req.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(Ca, true, false));
            var serial = new byte[12];
            RandomNumberGenerator.Fill(serial);
            serial[0] &= 0x7f;
            using var signed = req.Create(Ca, DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1), serial);
            using var withKey = signed.CopyWithPrivateKey(key);
            return X509CertificateLoader.LoadPkcs12(withKey.Export(X509ContentType.Pkcs12), null);
        });

        /// <summary>Adds the CA (public part) to the current user's Root store, once.</summary>
        public static void TrustCa()
        {
            using var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            if (store.Certificates.Find(X509FindType.FindByThumbprint, Ca.Thumbprint, false).Count == 0)
                store.Add(X509CertificateLoader.LoadCertificate(Ca.RawData));
        }
    }
}
