/*
 * Serves the update description from a local HttpListener and points OptForm.Settings.UpdateURI at
 * it. Check calls Updater's private CreateWebClient and CheckForUpdates through reflection, and
 * the out values come back in the args array. Three cases run in order: a newer version with its
 * installer address, the current version, and a stopped server.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using drarorio;
using Xunit;

namespace PELMENIA.Tests
{
    // Updates: the updater reads gps_client_update2.ver (version, installer address) from
    // the vendor's default address (unreachable here, so it fails) and from update_url, here a
    // local HttpListener.
    public class UpdaterTests
    {
        [Fact]
        public void VersionAndInstallerComeFromUpdateUrl()
        {
            // Port 0 makes the OS pick a free port; the listener is stopped so HttpListener can
            // bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string site = string.Format("http://127.0.0.1:{0}/upd/", port), ver = null;
            HttpListener server = new HttpListener();
            server.Prefixes.Add(site);
            server.Start();
            // As a background thread, the server never keeps the process alive. GetContext throws
            // once the listener is stopped, and the empty catch ends the loop.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext c = server.GetContext();
                        // The lambda reads ver on each request, so setting ver before each Check
                        // changes the reply; any other path gets an empty body.
                        byte[] body = Encoding.ASCII.GetBytes(c.Request.Url.AbsolutePath == "/upd/gps_client_update2.ver" ? ver : "");
                        c.Response.OutputStream.Write(body, 0, body.Length);
                        c.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();

            // UpdateURI is static settings, so the old value is put back in finally.
            Uri old = OptForm.Settings.UpdateURI;
            try
            {
                OptForm.Settings.UpdateURI = new Uri(site);
                SimpleVersion current = SimpleVersion.GetCurrentAssemblyVersion();

                ver = "1.1.0.0\r\n" + site + "setup.exe\r\n";
                object[] found = Check();
                Assert.True((SimpleVersion)found[1] > current);
                Assert.Equal(new Uri(site + "setup.exe"), found[2]);

                // A bare "\n" with no trailing line break is parsed as well.
                ver = current + "\n" + site + "setup.exe";
                Assert.True((SimpleVersion)Check()[1] == current);

                server.Stop();
                // Reflection wraps the thrown exception in TargetInvocationException, so the check
                // is made on InnerException.
                Exception e = Assert.Throws<TargetInvocationException>(() => Check());
                Assert.IsType<exception>(e.InnerException);
            }
            finally
            {
                OptForm.Settings.UpdateURI = old;
                server.Close();
            }
        }

        // Updater.CheckForUpdates(web_client, out version, out updater_uri) with the updater's own client.
        static object[] Check()
        {
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
            // Invoke writes the out parameters back into args[1] and args[2], which is why args is
            // returned.
            object[] args = { typeof(Updater).GetMethod("CreateWebClient", flags).Invoke(null, null), null, null };
            typeof(Updater).GetMethod("CheckForUpdates", flags).Invoke(null, args);
            return args;
        }
    }
}
