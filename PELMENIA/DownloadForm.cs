/*
 * Shows a modal progress dialog while a WebClient downloads one file to disk asynchronously.
 * DownloadFile fills the form's properties and blocks in ShowDialog, and Load starts the transfer.
 * The progress event stores the counts in fields, and a 200 ms timer copies them to the label and
 * bar. Completion records the error and the cancel state, then closes the form. DownloadFile then
 * rethrows any error or returns the success flag.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.Net.Cache;
using System.IO;

namespace PELMENIA
{
	public partial class DownloadForm : Form
	{
		private WebClient m_web_client;
		private long m_bytes_received;
		private long m_total_bytes;
		private int m_progress_percentage;

		public Exception LastException { get; set; }
		public Boolean Success { get; set; }
		public Uri FileUri { get; set; }
		public ICredentials ServerCredentials { get; set; }
		public IWebProxy WebProxy { get; set; }
		public RequestCachePolicy CachePolicy { get; set; }
		public String SaveFileName { get; set; }

		public DownloadForm()
		{
			Success = false;
			InitializeComponent();

			m_web_client = new WebClient();
			// Load replaces this with the CachePolicy property, even when that property is null.
			m_web_client.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
			FormClosing += new FormClosingEventHandler(DownloadForm_FormClosing);
		}

		private void DownloadForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (m_web_client.IsBusy)
			{
				// Completion then fires with Cancelled set and closes the form.
				e.Cancel = true;
				m_web_client.CancelAsync();
			}
		}

		public static bool DownloadFile(string title, Uri uri, IWebProxy webProxy, ICredentials credentials,
			RequestCachePolicy cache_policy, string save_filename)
		{
			DownloadForm d = new DownloadForm();

			if (!String.IsNullOrEmpty(title))
			{
				d.Text = title;
			}

			d.FileUri = uri;
			d.WebProxy = webProxy;
			d.ServerCredentials = credentials;
			d.CachePolicy = cache_policy;
			d.SaveFileName = save_filename;
			d.ShowDialog();

			// Both results are read before Dispose. An error takes precedence, so a failed
			// download throws instead of returning a value.
			Exception exc = d.LastException;
			bool res = d.Success;

			d.Dispose();

			if (exc != null)
			{
				throw exc;
			}

			return res;
		}

		private void DownloadForm_Load(object sender, EventArgs e)
		{
			m_web_client.Proxy = WebProxy;
			m_web_client.Credentials = ServerCredentials;
			m_web_client.CachePolicy = CachePolicy;

			m_web_client.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadFileCompleted);
			m_web_client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressChanged);
			m_web_client.DownloadFileAsync(FileUri, SaveFileName);

			// Draws the initial zero counts at once instead of waiting for the first 200 ms tick.
			timer_Tick(null, null);
			System.Windows.Forms.Application.DoEvents();
			timer.Enabled = true;
		}

		private void DownloadProgressChanged(Object sender, DownloadProgressChangedEventArgs e)
		{
			m_bytes_received = e.BytesReceived;
			m_total_bytes = e.TotalBytesToReceive;
			m_progress_percentage = e.ProgressPercentage;
		}

		private void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			timer.Enabled = false;
			LastException = e.Error;
			// Success reflects only cancellation. Errors travel separately through LastException,
			// which DownloadFile rethrows.
			Success = !e.Cancelled;

			Close();
		}

		private void CanselButton_Click(object sender, EventArgs e)
		{
			m_web_client.CancelAsync();
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			// Sizes are shown in whole kilobytes by integer division, e.g. 1536000 bytes shows as
			// 1500. The file name is the last segment of the URI.
			StatusLabel.Text = String.Format(Language.Translate("Downloading") + " \"{0}\"\n\n" +
							Language.Translate("MaskDownloaded1Of2"), Path.GetFileName(FileUri.AbsoluteUri),
							m_bytes_received / 1024, m_total_bytes / 1024);
			DownloadProgressBar.Value = m_progress_percentage;
		}
	}
}
