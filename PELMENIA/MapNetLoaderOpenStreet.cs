/*
 * Downloads map tiles over HTTP and decodes each response into an Image. The constructor reads the
 * request timeout from the INI file, and SaveSettings writes it back from both the finalizer and
 * Abort. Each call to GetMapBlockFromNetwork builds a URL from a format string, using the next
 * mirror prefix in rotation plus the zoom and tile x/y. The newest request is kept in a field so
 * that Abort can cancel it. Derived loaders pass their own key, mirrors, address and referer
 * through the protected constructor.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Net;
using System.Drawing;

using drarorio;

namespace PELMENIA
{
    //-----------------------------------------------------------------
    /// <summary>
    /// OpenStreet over http (www.openstreetmap.org). MapNetLoaderG, MapNetLoaderY and
    /// MapNetLoaderGHybrid are this loader with their own timeout key, mirrors, address and referer.
    /// </summary>
    //-----------------------------------------------------------------
    public class MapNetLoaderOpenStreet : IMapNetLoader
    {
        /// <summary>
        /// Request timeout in milliseconds, read from the INI key _timeoutKey (os_request_timeout
        /// here) with 15000 (15 s) as the fallback.
        /// </summary>
        readonly int _requestTimeout;
        /// <summary>
        /// _requestUrl is a composite format string: {0} takes a mirror character, {1} the zoom,
        /// {2} the tile x and {3} the tile y.
        /// </summary>
        readonly string _timeoutKey, _requestUrl, _referer;

		/// <summary>
		/// Each character is one mirror subdomain; _serverPrefixIndex points at the next one to use
		/// and stays below the array length.
		/// </summary>
		readonly char[] _serverPrefixArray;
		private int _serverPrefixIndex = 0;

        public MapNetLoaderOpenStreet()
            : this("os_request_timeout", "abc", "http://{0}.tile.openstreetmap.org/{1}/{2}/{3}.png", "http://www.openstreetmap.org/")
        {
        }

        protected MapNetLoaderOpenStreet(string timeoutKey, string serverPrefixes, string requestUrl, string referer)
        {
            _timeoutKey = timeoutKey;
            _requestTimeout = Headers.INIFile.ReadInt(timeoutKey, 15000);
            // serverPrefixes must not be empty, or the first array lookup in
            // GetMapBlockFromNetwork throws IndexOutOfRangeException.
            _serverPrefixArray = serverPrefixes.ToCharArray();
            _requestUrl = requestUrl;
            _referer = referer;
        }

        const string _userAgent   = "Mozilla/5.0 (Windows; U; Windows NT 5.1; ru; rv:1.9.2.4) Gecko/20100611 Firefox/3.6.4 ( .NET CLR 3.5.30729; .NET4.0E)"
	     , _gfxAccept   = "image/png,image/*;q=0.8,*/*;q=0.5"
	     , _acceptLanguage  = "ru,en-us;q=0.7,en;q=0.3"
	     , _acceptEncoding  = "gzip,deflate"				
	     , _acceptCharset  = "windows-1251,utf-8;q=0.7,*;q=0.7"
	    ;

        //-----------------------------------------------------------------
        ~MapNetLoaderOpenStreet()
        //-----------------------------------------------------------------
        {
            // The finalizer persists the timeout back under the same INI key it was read from.
            SaveSettings();
        }

        //-----------------------------------------------------------------
        void SaveSettings()
        //-----------------------------------------------------------------
        {
            Headers.INIFile.WriteInt(_timeoutKey, _requestTimeout);
        }

        HttpWebRequest _request;

        //-----------------------------------------------------------------
        public Image GetMapBlockFromNetwork(MercatorPoint mercatorPoint, int zoom)
        //-----------------------------------------------------------------
        {
			string url = string.Format(_requestUrl, _serverPrefixArray[_serverPrefixIndex++], zoom, mercatorPoint.x, mercatorPoint.y);

            // Wrapping here keeps the next lookup inside the array.
            if (_serverPrefixIndex == _serverPrefixArray.Length)
                 _serverPrefixIndex = 0;

            Image image = null;

            // The request is stored in a field so that Abort can cancel a download that is still
            // waiting.
            _request = (HttpWebRequest)WebRequest.Create(url);

            FillHttpWebRequest(_request, _gfxAccept);

            // GetResponse throws on timeout or on an HTTP error status, and the exception leaves
            // this method unchanged; the using blocks dispose the response and stream even when
            // decoding fails.
            using (HttpWebResponse response = (HttpWebResponse)_request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                try
                {
                    // Image.FromStream, not new Bitmap(stream): under Mono the latter takes a network
                    // stream that holds no image and fails only later, when the image is used.
                    image = Image.FromStream(stream);
                }
                catch (Exception exception)
                {
                    // A decode failure is rethrown with a translated message plus the server's
                    // content type and length, and the original exception is kept as the inner
                    // exception.
                    throw new invalid_gfx_format_exception(string.Format("{0} \"{1}\" (ContentLength: {2})\n", Language.Translate("UnableToConvertTheImageDataFrom"), response.ContentType, response.ContentLength), stream.ToString(), exception);
                }
            }

            return image;
        }

        //-----------------------------------------------------------------
        void FillHttpWebRequest(HttpWebRequest request, string accept)
        //-----------------------------------------------------------------
        {
            // The timeout is in milliseconds and bounds the wait in GetResponse.
            request.Timeout = _requestTimeout;
            request.Proxy = OptForm.Settings.WebProxy;

            request.UserAgent       = _userAgent;
            request.Accept              = accept;
            request.Headers.Add("Accept-Language", _acceptLanguage);
            request.Headers.Add("Accept-Encoding", _acceptEncoding);
            request.Headers.Add("Accept-Charset", _acceptCharset);
            // KeepAlive lets repeated tile requests to the same mirror reuse one connection.
            request.KeepAlive       = true;
            request.Referer     = _referer;
        }


        //-----------------------------------------------------------------
        public void Abort()
        //-----------------------------------------------------------------
        {
            // Before the first download there is no request, so Abort does nothing, not even
            // saving settings.
            if (_request != null)
            {
                SaveSettings();
                _request.Abort();
            }
        }

        //-----------------------------------------------------------------
        public void OnMapChange(ref GMap.MapInfo mapInfo)
        //-----------------------------------------------------------------
        {
        }

    }
}
