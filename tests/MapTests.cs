/*
 * Checks the four map tile loaders and the on-disk tile cache. For the network tests,
 * WithTileProxy starts a Python tile server on a free local port and points the proxy settings at
 * it. It then runs the body, restores the settings and kills the server. The cache test needs no
 * server: it writes one tile under MapsDir and deletes it afterwards.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using drarorio;
using PELMENIA;
using Xunit;

// Map tiles: each source's loader fetches its tile over HTTP through the program's user
// proxy setting, here pointed at the tile server stand-in stubs/tiles/tileproxy.py; tiles are
// cached on disk.
public class MapTests
{
    // The loaders gmap.cs creates for map_source 1 to 4.
    static readonly IMapNetLoader[] Loaders = { new MapNetLoaderG(), new MapNetLoaderY(), new MapNetLoaderOpenStreet(), new MapNetLoaderGHybrid() };

    [Fact]
    public void EachSourceLoaderGetsTheAskedTile()
    {
        WithTileProxy("", () =>
        {
            foreach (IMapNetLoader loader in Loaders)
            {
                Bitmap tile = (Bitmap)loader.GetMapBlockFromNetwork(new MercatorPoint(5, 3), 4);
                // For z = 4, x = 5, y = 3, the expected corner pixel is (40 + 148, 40 + 265 % 200,
                // 40 + 213 % 200) = (188, 105, 53); % is applied before +.
                Assert.Equal(new Size(256, 256), tile.Size);
                // The stand-in paints tile z/x/y in 40 + (z*37, x*53, y*71) % 200.
                Assert.Equal(Color.FromArgb(40 + 4 * 37 % 200, 40 + 5 * 53 % 200, 40 + 3 * 71 % 200).ToArgb(), tile.GetPixel(255, 255).ToArgb());
            }
        });
    }

    [Fact]
    public void AnswerThatIsNoImageEndsInInvalidGfxFormat()
    {
        // With --notimage, each loader must throw invalid_gfx_format_exception instead of
        // returning a bitmap.
        WithTileProxy("--notimage", () =>
        {
            foreach (IMapNetLoader loader in Loaders)
                Assert.Throws<invalid_gfx_format_exception>(() => loader.GetMapBlockFromNetwork(new MercatorPoint(1, 2), 3));
        });
    }

    [Fact]
    public void TileSavedToTheCacheIsFoundAndReadBack()
    {
        // The loading pool stores each fetched tile with SaveMapBlockBitmap; the map then finds it
        // in MapsDir/<zoom>/<name>.png (so it is not fetched again) and draws it from there.
        MapLoader cache = new MapLoader();
        // Block (12345, 54321) at zoom 17 gets its file name from GetMapBlockNameFromBlockNum,
        // under the folder named after the zoom.
        MercatorPoint block = new MercatorPoint(12345, 54321);
        string maps = (string)typeof(MapLoader).Assembly.GetType("PELMENIA.Headers").GetProperty("MapsDir").GetValue(null);
        string file = Path.Combine(maps, "17", cache.GetMapBlockNameFromBlockNum(block, 17) + ".png");
        using (Bitmap tile = new Bitmap(256, 256))
        {
            tile.SetPixel(7, 9, Color.Red);
            // The bitmap is disposed right after saving, so the read below must come from the
            // file.
            cache.SaveMapBlockBitmap(tile, block, 17);
        }
        try
        {
            Assert.True(File.Exists(file));
            Assert.True(cache.MapBlockExistInCache(block, 17));
            using (Bitmap read = cache.GetMapBlockBitmap(block, 17))
                Assert.Equal(Color.Red.ToArgb(), read.GetPixel(7, 9).ToArgb());
        }
        finally
        {
            // The tile file is deleted even when an assertion fails.
            File.Delete(file);
        }
    }

    static void WithTileProxy(string flags, Action body)
    {
        // Binding port 0 lets the system pick a free port, which is released at once so the script
        // can take it.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();

        string dir = AppDomain.CurrentDomain.BaseDirectory;
        // Walks up from the test binaries' folder until stubs/tiles/tileproxy.py is found; the
        // script gets the port and the flags on its command line.
        while (!File.Exists(Path.Combine(dir, "stubs/tiles/tileproxy.py")))
            dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        Process proxy = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" {1} {2}", Path.Combine(dir, "stubs/tiles/tileproxy.py"), port, flags)) { UseShellExecute = false });

        int mode = OptForm.Settings.ProxyMode, oldPort = OptForm.Settings.ProxyPort;
        string server = OptForm.Settings.ProxyServer;
        try
        {
            // Waits until the server accepts connections: up to 101 tries, 100 ms apart (about ten
            // seconds), after which the last SocketException fails the test.
            for (int i = 0; ; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) { if (i == 100) throw; Thread.Sleep(100); }
            }
            // The proxy settings change only after the server answers; the finally block restores
            // the three saved values and kills the process.
            OptForm.Settings.ProxyMode = 2;
            OptForm.Settings.ProxyServer = "127.0.0.1";
            OptForm.Settings.ProxyPort = port;
            body();
        }
        finally
        {
            OptForm.Settings.ProxyMode = mode;
            OptForm.Settings.ProxyServer = server;
            OptForm.Settings.ProxyPort = oldPort;
            proxy.Kill();
        }
    }
}
