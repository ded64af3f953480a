/*
 * Connects through ZalteDorCOM's AutoConnect and prints every device the connection reports, by
 * index, with its name and description. It then prints distance in metres and fuel for one IMEI
 * and period, taken from the command line or from built-in defaults. Two further calls, one with
 * an unknown IMEI and one with an impossible start date, print their return value next to
 * GetLastError. The exit code is 1 when AutoConnect fails, and Disconnect is reached only on the
 * success path.
 */
using System;
using PELMENIA;

namespace ComExample
{
    /// <summary>
    /// Uses ZalteDorCOM as another program would: ComExample [imei [start end]].
    /// The defaults are a UR-03 device of the database stand-in (stubs/gpsd) and its fixed day (UTC).
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            string imei = args.Length > 0 ? args[0] : "356938035643809";
            // Start and end are replaced only when both are given, so with two arguments the
            // second one is ignored.
            string start = args.Length > 2 ? args[1] : "2026-12-01T00:00:00Z";
            string end = args.Length > 2 ? args[2] : "2026-12-01T23:59:59Z";

            ZalteDorCOM com = new ZalteDorCOM();
            if (!com.AutoConnect())
            {
                Console.WriteLine("AutoConnect failed: " + com.GetLastError());
                return 1;
            }
            int count = com.GetCount();
            Console.WriteLine("GetCount: " + count);
            for (int i = 0; i < count; i++)
            {
                string id = com.GetImei(i);
                Console.WriteLine("{0}: {1} \"{2}\" \"{3}\"", i, id, com.GetName(id), com.GetDescription(id));
            }
            Console.WriteLine("GetDistance({0}, {1}, {2}): {3} m", imei, start, end, com.GetDistance(imei, start, end));
            Console.WriteLine("GetFuel({0}, {1}, {2}): {3}", imei, start, end, com.GetFuel(imei, start, end));

            Console.WriteLine("GetDistance(unknown IMEI): {0}, GetLastError: {1}", com.GetDistance("000000000000001", start, end), com.GetLastError());
            Console.WriteLine("GetFuel(bad date): {0}, GetLastError: {1}", com.GetFuel(imei, "2026-13-45", end), com.GetLastError());
            com.Disconnect();
            return 0;
        }
    }
}
