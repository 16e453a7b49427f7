// Stand-in SQL Server for this program's tests and runs: not Microsoft SQL Server.
// It speaks TDS 7.4 (as Mono 6.8's System.Data.SqlClient needs it, with TLS) on 127.0.0.1 and ::1
// and keeps each database as one SQLite file (Microsoft.Data.Sqlite) in a data folder, translating
// the T-SQL the program sends (see Sql.cs, Translate.cs, Catalog.cs, Session.cs).
//
// Start:
//   dotnet build stubs/SqlServer -c Release
//   dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll PORT DATAFOLDER
// e.g. `... SqlServer.dll 14330 /tmp/sqldata`. It prints "listening" when ready and runs until killed.
// Connection string for the program (Mono): Data Source=localhost,PORT;Initial Catalog=NAME;
//   User ID=any;Password=any;Encrypt=True;TrustServerCertificate=False;Enlist=False
// (Enlist=False: Mono's SqlClient fails every enlisted TransactionScope; logins are not checked.)
// The first start makes ~/.local/share/SqlServerStandIn/localhost.pfx and localhost.pem (self-signed,
// CN=localhost, one per user for all instances); whenever Mono's user store lacks it, the start runs
// `cert-sync --user` on it (which replaces that user list). By hand, for another user:
// `cert-sync --user ~/.local/share/SqlServerStandIn/localhost.pem`. The host name in the connection
// string must be "localhost" for the check to pass. The master database (master.db) is made at start;
// CREATE DATABASE makes NAME.db. Windows paths in BACKUP/RESTORE map to DATAFOLDER/disk/<drive>/...
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

static class Server
{
    public const string Name = "STANDIN";
    public static readonly string Version = "Microsoft SQL Server 2022 (stand-in on SQLite for tests) - 16.0.4096.0";
    public static X509Certificate2 Cert;

    public static object Property(string p) => p?.ToLowerInvariant() switch
    {
        "productversion" => "16.0.4096.0", "productlevel" => "RTM", "edition" => "Developer Edition (64-bit)", "engineedition" => 3L,
        "machinename" or "servername" => Environment.MachineName, "instancename" => null, "collation" => "SQL_Latin1_General_CP1_CI_AS",
        "instancedefaultdatapath" or "instancedefaultlogpath" => Store.Folder + "/", "instancedefaultbackuppath" => Store.Folder + "/backup/",
        "isintegratedsecurityonly" => 0L, _ => null
    };

    /// <summary>Case-insensitive, accent-sensitive, trailing spaces ignored (as SQL_Latin1_General_CP1_CI_AS compares).</summary>
    public static int Compare(string a, string b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), CultureInfo.InvariantCulture, CompareOptions.IgnoreCase | CompareOptions.IgnoreKanaType | CompareOptions.IgnoreWidth);

    public static long ObjectId(string table) => (uint)StringComparer.OrdinalIgnoreCase.GetHashCode(table) % 1_000_000_000L + 1000;

    /// <summary>A path on the "server": absolute Unix paths as they are, C:\x\y to DATAFOLDER/disk/c/x/y.</summary>
    public static string MapPath(string p)
    {
        if (p.StartsWith('/')) return p;
        var m = Regex.Match(p, @"^([A-Za-z]):[\\/]*(.*)$");
        string rest = m.Success ? Path.Combine(m.Groups[1].Value.ToLowerInvariant(), m.Groups[2].Value) : p.TrimStart('\\');
        return Path.Combine(Store.Folder, m.Success ? "disk" : "backup", rest.Replace('\\', '/'));
    }

    /// <summary>One certificate per user for all instances (cert-sync replaces Mono's whole user list,
    /// so instances with different certificates would evict each other).</summary>
    static X509Certificate2 Certificate()
    {
        string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SqlServerStandIn");
        string pfx = Path.Combine(dir, "localhost.pfx"), pem = Path.Combine(dir, "localhost.pem");
        if (!File.Exists(pfx))
        {
            Directory.CreateDirectory(dir);
            using var rsa = RSA.Create(2048);
            var req = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var san = new SubjectAlternativeNameBuilder(); san.AddDnsName("localhost"); san.AddIpAddress(IPAddress.Loopback);
            req.CertificateExtensions.Add(san.Build());
            req.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, false));
            req.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.KeyCertSign, false));
            req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
            using var c = req.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(10));
            File.WriteAllBytes(pfx, c.Export(X509ContentType.Pfx));
            File.WriteAllText(pem, c.ExportCertificatePem() + "\n");
        }
        var cert = X509CertificateLoader.LoadPkcs12FromFile(pfx, null);
        // Mono's BTLS store (what its SqlClient checks) keeps PEM files; sync only when ours is missing.
        string trust = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config/.mono/new-certs/Trust");
        string body = string.Concat(File.ReadAllLines(pem).Where(l => !l.StartsWith("-----")));
        // a second run is needed when another CN=localhost certificate held the same store file
        for (int run = 0; run < 2 && !(Directory.Exists(trust) && Directory.EnumerateFiles(trust).Any(f => string.Concat(File.ReadAllLines(f).Where(l => !l.StartsWith("-----"))).Contains(body))); run++)
            try
            {
                using var p = Process.Start(new ProcessStartInfo("cert-sync", $"--user \"{pem}\"") { RedirectStandardOutput = true, RedirectStandardError = true });
                p.WaitForExit(); Console.WriteLine($"cert-sync --user {pem}: exit {p.ExitCode}");
            }
            catch (System.ComponentModel.Win32Exception) { Console.WriteLine($"cert-sync not found; trust {pem} by hand for Mono"); break; }
        return cert;
    }

    static void Main(string[] args)
    {
        if (args.Length < 2 || !int.TryParse(args[0], out int port)) { Console.Error.WriteLine("usage: SqlServer PORT DATAFOLDER"); Environment.Exit(2); return; }
        Store.Folder = Path.GetFullPath(args[1]);
        Directory.CreateDirectory(Store.Folder);
        if (Store.FileOf("master") == null) Store.Create("master");
        Cert = Certificate();
        var listeners = new List<TcpListener> { new(IPAddress.Loopback, port) };
        if (Socket.OSSupportsIPv6) listeners.Add(new TcpListener(IPAddress.IPv6Loopback, port));
        foreach (var l in listeners.ToList())
        {
            try { l.Start(); }
            catch (SocketException) when (l.LocalEndpoint.AddressFamily == AddressFamily.InterNetworkV6) { listeners.Remove(l); }
            var listener = l;
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient(); client.NoDelay = true;
                    new Thread(() => { using (client) new Session(client.GetStream()).Run(); }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}, data in {Store.Folder}");
        Thread.Sleep(Timeout.Infinite);
    }
}
