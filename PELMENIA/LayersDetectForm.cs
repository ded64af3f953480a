/*
 * Shows a borderless wait dialog that loads the selected map site's page in an embedded browser
 * and polls a layer-version detector for the version string it finds. Construction picks the page
 * and detector pattern from the configured map source. Shown clears the site's cache, starts
 * navigation and starts a 500 ms timer. Each tick animates the wait message and reads the
 * detector; the form closes as soon as a non-empty version appears or after the tick limit.
 * Closing disposes the detector.
 */
using System;
using System.Text;
using System.Windows.Forms;

using drarorio.util;

namespace PELMENIA
{
    public partial class LayersDetectForm : Form
    {
        #region STATIC FIELDS

        static readonly string m_message = Language.Translate("PleaseWait");

        #endregion

        #region PRIVATE FIELDS

            private int m_timer_count;
            private int m_message_count;
            private drarorio.gm_layer_version _gmLayerVersion;
            private Uri _uri;

        #endregion

        #region PUBLIC FUNCTIONS

            public LayersDetectForm()
            {
                InitializeComponent();
                // Each supported source sets the page to load and the detector pattern. Source2
                // throws, and a value matching no case leaves _gmLayerVersion null, so the check
                // below throws.
                switch (Headers.MapNetSource)
                {
                    case MapSource.Source0:
                        _uri = new Uri("http://maps.google.ru/");
                        _gmLayerVersion = new drarorio.gm_layer_version("/vt/lyrs=", "&", 2, 16);
                        break;
                    case MapSource.Source1:
                        _uri = new Uri("http://maps.yandex.ru/");
                        _gmLayerVersion = new drarorio.gm_layer_version("/tiles?l=map&v=", "&", 3, 9);
                        break;
                    case MapSource.Source2:
                        throw new NotSupportedException("The OpenStreetMap does not use layers.");
                    case MapSource.Source3:
                        _uri = new Uri("http://maps.google.ru/");
                        _gmLayerVersion = new drarorio.gm_layer_version("/vt/lyrs=", "&", 2, 16);
                        break;
                }

                if (_gmLayerVersion == null) throw new ArgumentNullException("_gmLayerVersion");

                browser.ScriptErrorsSuppressed = true;
            }

            public string LayersVersion { get; set; }

            /// <summary>
            /// Callable from any thread: off the UI thread it re-invokes itself on the main form
            /// and returns that result. It shows the form modally and returns LayersVersion, which
            /// is null or empty if the timeout closed the form.
            /// </summary>
            public static string SafeGetLayersVersion()
            {
                if (Program.MF.InvokeRequired)
                    return (string)Program.MF.Invoke(new SafeGetGLayersVersionDelegate(LayersDetectForm.SafeGetLayersVersion));

                LayersDetectForm f = new LayersDetectForm();
                f.Text = Headers.ProductName;
                f.ShowDialog(Program.MF);

                return f.LayersVersion;
            }

        #endregion

        #region PRIVATE FUNCTIONS

            private void update_wait_message()
            {
                // Each call adds one dot, so the third call shows the message followed by three
                // dots. DoEvents repaints the label while the caller still holds the UI thread.
                StringBuilder s = new StringBuilder(++m_message_count);
                for (int i = 0; i < m_message_count; ++i) s.Append('.');
                msg_label.Text = String.Format("{0}{1}", m_message, s.ToString());
                Select();

                Application.DoEvents();
            }

        #endregion

        #region PRIVATE FUNCTIONS: EVENTS HANDLERS

            private void exit_timer_tick(object sender, EventArgs e)
            {
                update_wait_message();

                // The count is tested before it is incremented, so this branch runs on the 21st
                // tick, and the version is not read on that tick.
                if (m_timer_count++ >= 20) // 20 * 500 = 10 sec
                {
                    exit_timer.Enabled = false;
                    browser.Stop();
                    browser.Dispose();
                    Close();
                    return;
                }

                LayersVersion = _gmLayerVersion.layer_version;
                if (!String.IsNullOrEmpty(LayersVersion))
                {
                    exit_timer.Enabled = false;
                    browser.Stop();
                    browser.Dispose();
                    Close();
                }
            }

            private void LayersDetectForm_Shown(object sender, EventArgs e)
            {
                update_wait_message();

                switch (Headers.MapNetSource)
                {
                    // Clears the cached pages for the source's domain so that the page is fetched
                    // afresh; other sources skip this step.
                    case MapSource.Source0: ie.clear_cache("google.com"); break;
                    case MapSource.Source1: ie.clear_cache("yandex.ru"); break;
                }

                update_wait_message();

                browser.Url = _uri;
                // A complete refresh forces a reload. The tick count is reset and the timer is
                // started only after navigation has been requested.
                browser.Refresh(WebBrowserRefreshOption.Completely);

                m_timer_count = 0;
                exit_timer.Interval = 500;
                exit_timer.Enabled = true;
            }

            private void LayersDetectForm_FormClosed(object sender, FormClosedEventArgs e)
            {
                // Runs whichever way the form closes and releases the detector.
                _gmLayerVersion.Dispose();
            }

        #endregion

        #region PRIVATE DELEGATES

            private delegate string SafeGetGLayersVersionDelegate();

        #endregion
    }
}
