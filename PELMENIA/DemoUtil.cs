/*
 * Negates a directory-size check of the maps directory against a fixed megabyte limit.
 */
using System.Windows.Forms;

namespace PELMENIA
{
    public static class DemoUtil
    {
        public static bool IsMapCacheSizeVeryBig()
        {
            // 50 MB gives 52,428,800 bytes; the long literals keep this product in long
            // arithmetic.
            long size = MaxMapCacheSizeInMb * 1024L * 1024L;
            return !Util.CheckDirectorySizeLess(Headers.MapsDir, size);
        }
        public static readonly int MaxMapCacheSizeInMb = 50;
    }
}
