/*
 * Starts a private database and the web site once for a test collection and tears both down
 * afterwards. The constructor finds the Site folder and makes a unique work folder. It then
 * initialises and starts mariadbd on a free port, creates the rol database and user as root over a
 * Unix socket, and loads schema.sql. Next it copies the site with bin linked in, rewrites
 * web.config for that database port and a free remoting port, and runs xsp4 under mono on a third
 * port until the web service's WSDL answers. All external commands go through Run, which
 * ExecuteSql also uses. Dispose kills both processes and deletes the work folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The running server for the tests that need it: a private MariaDB (a new data folder, on a
    /// free port, in its Oracle mode, loaded with Site/schema.sql) and the site Site/ served on
    /// another free port by xsp4 (the stand-in of stubs/Xsp4, from Site/bin) with the connection
    /// string "ROL" and the remoting port set to this machine's free ports; both stopped by their
    /// process ids. Shared by every test class of the collection "Site" ([Collection("Site")],
    /// the fixture as a constructor argument).
    /// </summary>
    public sealed class SiteFixture : IDisposable
    {
        /// <summary>
        /// Holds the database files, socket, error log and site copy, and is deleted whole in
        /// Dispose.
        /// </summary>
        private readonly string _work;
        /// <summary>
        /// Stays null until the process starts. Stop skips a null process, so Dispose also works
        /// after a failure part-way through the constructor.
        /// </summary>
        private Process _database;
        private Process _site;

        /// <summary>The site's address, e.g. http://127.0.0.1:40123/ (the login's server address).</summary>
        public string Url { get; private set; }

        /// <summary>The port on which the site publishes its remoting services (DataService.GetPortByType("http")).</summary>
        public int RemotingPort { get; private set; }

        /// <summary>The MariaDB port; database rol, user rol, password rol.</summary>
        public int DatabasePort { get; private set; }

        /// <summary>The repository's Site folder.</summary>
        public string SiteFolder { get; private set; }

        public SiteFixture()
        {
            SiteFolder = FindSiteFolder();
            _work = Path.Combine(Path.GetTempPath(), "rol-site-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_work);
            // If the constructor throws, xUnit has no instance to dispose. So this catch stops
            // whatever has already started before rethrowing.
            try
            {
                StartDatabase();
                StartSite();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Runs SQL in the site's database (Oracle mode) through the mariadb client, as the site's
        /// user, and gives what it prints: one line a row, columns separated by tabs, no header.
        /// </summary>
        public string ExecuteSql(string sql)
        {
            // -N drops the column header and -B gives tab-separated batch output. The Oracle
            // sql_mode is set at the start of the same input, so it applies to every statement
            // that follows.
            return Run("mariadb", "--no-defaults --protocol=tcp -h127.0.0.1 -P" + DatabasePort
                + " -urol -prol --default-character-set=utf8mb4 -N -B rol", "SET sql_mode='ORACLE';\n" + sql);
        }

        private void StartDatabase()
        {
            string data = Path.Combine(_work, "db");
            // Creates the system tables in a new data folder. lower-case-table-names is given the
            // same value the server is started with below, since MariaDB needs the two to match.
            // --user is the current account, so no root privileges are needed.
            Run("mariadb-install-db", "--no-defaults --datadir=" + data + " --auth-root-authentication-method=normal"
                + " --lower-case-table-names=1 --skip-test-db --user=" + Environment.UserName, null);
            DatabasePort = FreePort();
            string socket = Path.Combine(_work, "db.sock");
            _database = Process.Start(new ProcessStartInfo("mariadbd",
                "--no-defaults --datadir=" + data + " --port=" + DatabasePort + " --bind-address=127.0.0.1 --socket=" + socket
                + " --user=" + Environment.UserName + " --sql-mode=ORACLE --lower-case-table-names=1 --skip-log-bin"
                + " --log-error=" + Path.Combine(_work, "db.err"))
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // Polls the TCP port for up to 60 s, because mariadbd returns from Process.Start
            // before it listens.
            WaitFor(() => CanConnect(DatabasePort), 60, "MariaDB on port " + DatabasePort);
            // Root connects through the socket in the work folder, not over TCP.
            string root = "--no-defaults --socket=" + socket + " -uroot --default-character-set=utf8mb4";
            // The rol user may connect from any host ('%'). It is the account used by the site's
            // connection string and by ExecuteSql.
            Run("mariadb", root, "CREATE DATABASE rol CHARACTER SET utf8mb4;\n"
                + "CREATE USER 'rol'@'%' IDENTIFIED BY 'rol';\nGRANT ALL ON rol.* TO 'rol'@'%';\n");
            // The schema is loaded as root into rol, after the grant above.
            Run("mariadb", root + " rol", File.ReadAllText(Path.Combine(SiteFolder, "schema.sql")));
        }

        private void StartSite()
        {
            // The site's files, with bin/ from the build, and its web.config pointed at this database.
            string site = Path.Combine(_work, "site");
            CopySite(SiteFolder, site);
            RemotingPort = FreePort();
            var config = new XmlDocument();
            config.Load(Path.Combine(SiteFolder, "web.config"));
            var rol = (XmlElement)config.SelectSingleNode("/configuration/connectionStrings/add[@name='ROL']");
            // Only the literal text Port=3306 is replaced. A connection string written with any
            // other port keeps that port and misses this database.
            rol.SetAttribute("connectionString", rol.GetAttribute("connectionString").Replace("Port=3306", "Port=" + DatabasePort));
            ((XmlElement)config.SelectSingleNode("/configuration/appSettings/add[@key='RemotingPort.http']"))
                .SetAttribute("value", RemotingPort.ToString());
            // Saved into the copy, so the repository's web.config is never changed.
            config.Save(Path.Combine(site, "web.config"));

            // A third free port, for HTTP.
            int port = FreePort();
            Url = "http://127.0.0.1:" + port + "/";
            // xsp4.exe runs from the repository's bin, with the copied site as its root. --nonstop
            // keeps it running without waiting for console input.
            _site = Process.Start(new ProcessStartInfo("mono",
                "\"" + Path.Combine(SiteFolder, "bin", "xsp4.exe") + "\" --root \"" + site + "\" --port " + port + " --address 127.0.0.1 --nonstop")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = site });
            // The empty handlers plus BeginOutputReadLine and BeginErrorReadLine keep draining
            // both redirected pipes. Without them, a full pipe buffer could block the server's
            // writes.
            _site.OutputDataReceived += (s, e) => { };
            _site.ErrorDataReceived += (s, e) => { };
            _site.BeginOutputReadLine();
            _site.BeginErrorReadLine();
            // The first request starts the application (Global.asax).
            WaitFor(() => Answers(Url + "webservice/DataService.asmx?wsdl"), 180, "the site at " + Url);
        }

        /// <summary>
        /// Copies the tree recursively, leaving out .csproj files and obj folders. bin is linked
        /// with ln -s instead of copied, so the site runs the build output in place.
        /// </summary>
        private static void CopySite(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                if (!file.EndsWith(".csproj", StringComparison.Ordinal))
                    File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                string name = Path.GetFileName(dir);
                if (name == "obj") continue;
                if (name == "bin")
                    Run("ln", "-s \"" + dir + "\" \"" + Path.Combine(to, name) + "\"", null);
                else
                    CopySite(dir, Path.Combine(to, name));
            }
        }

        /// <summary>
        /// Walks up from the test's base folder, parent by parent, to the first folder whose Site
        /// subfolder has schema.sql. Path.GetDirectoryName returns null at the root, which ends the
        /// loop.
        /// </summary>
        private static string FindSiteFolder()
        {
            for (string dir = AppDomain.CurrentDomain.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
            {
                string site = Path.Combine(dir, "Site");
                if (File.Exists(Path.Combine(site, "schema.sql")))
                {
                    if (!File.Exists(Path.Combine(site, "bin", "xsp4.exe")))
                        throw new InvalidOperationException("Site/bin is empty: build Site/Site.csproj");
                    return site;
                }
            }
            throw new InvalidOperationException("no Site folder above " + AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>
        /// Port 0 lets the OS pick a free loopback port. The listener is stopped before returning,
        /// so the caller can bind the port itself.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A completed TCP connect means something listens. A refused connect raises
        /// SocketException and counts as not ready.
        /// </summary>
        private static bool CanConnect(int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Only a 200 counts as up. No response at all returns false, so WaitFor keeps polling.
        /// </summary>
        private static bool Answers(string url)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                // Two minutes per request, because the first request also starts the application.
                request.Timeout = 120000;
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (WebException ex)
            {
                // An HTTP error page means the site is running but failed to start, so the wait
                // stops at once with that page instead of retrying.
                if (ex.Response != null)
                {
                    string page = new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
                    throw new InvalidOperationException("the site did not start: " + page, ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Checks ready first and then the deadline, every 200 ms. A 60 s limit is about 300 polls,
        /// and a check that succeeds just after the deadline still counts.
        /// </summary>
        private void WaitFor(Func<bool> ready, int seconds, string what)
        {
            DateTime until = DateTime.UtcNow.AddSeconds(seconds);
            while (!ready())
            {
                if (DateTime.UtcNow > until)
                    throw new TimeoutException(what + " did not answer in " + seconds + " s");
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Starts a program and returns its standard output, failing on a non-zero exit code.
        /// </summary>
        private static string Run(string program, string arguments, string input)
        {
            // Standard input is redirected only when there is input to send.
            var info = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = input != null,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(info))
            {
                if (input != null)
                {
                    process.StandardInput.Write(input);
                    // Closing standard input signals end of input to the client, which then runs
                    // the statements and exits.
                    process.StandardInput.Close();
                }
                // Standard error is read asynchronously while standard output is read to the end.
                // If both pipes filled with only one being read, the two processes would wait on
                // each other.
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(program + " " + arguments + " failed: " + error.Result);
                return output;
            }
        }

        public void Dispose()
        {
            // The site stops before the database it uses.
            Stop(_site);
            Stop(_database);
            try
            {
                // An IOException while deleting the work folder is ignored, so disposal still
                // finishes.
                Directory.Delete(_work, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Kills a still-running process and waits up to 30 s for it to end.
        /// InvalidOperationException covers a process with no running system process behind it.
        /// </summary>
        private static void Stop(Process process)
        {
            if (process == null) return;
            try
            {
                if (!process.HasExited)
                {
                    process.Kill();
                    process.WaitForExit(30000);
                }
            }
            catch (InvalidOperationException)
            {
            }
            process.Dispose();
        }
    }

    /// <summary>
    /// Binds the name "Site" to SiteFixture. xUnit makes one instance for all classes marked
    /// [Collection("Site")] and runs those classes one after another.
    /// </summary>
    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }
}
