using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace PELMENIA
{
	/// <summary>
	/// Окно, описывающее программу.
	/// </summary>
	internal partial class AboutForm : Form
	{
		/// <summary>
		/// Основной конструктор формы
		/// </summary>
		public AboutForm()
		{
			InitializeComponent();

			// Получить версию и дату компиляции
			Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			DateTime dateTime = new DateTime(2000, 1, 1);
			// Build counts days and Revision counts two-second steps from the base date, so Build
			// 10 and Revision 1800 give ten days after the base at 01:00:00.
			DateTime dateTimew = dateTime.AddDays(version.Build).AddSeconds(version.Revision * 2);
			// Adds one hour when the computed moment falls in daylight saving time, so the shown
			// time is moved forward in summer.
			if (dateTimew.IsDaylightSavingTime()) dateTimew = dateTimew.AddHours(1);

			// Установить заголовки
			ProductNameAndVersion.Text = Headers.ProductNameAndVersion;
			ProductCopyright.Text = Headers.ProductCopyright;

			// Установить дату компиляции
			BuildDate.Text = string.Format("{0}: {1}", Language.Translate("BuildDate"), dateTimew.ToString("dd.MM.yyyy HH:mm:ss"));

			// Установить логотип
			tordezo_logo.Image = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName == "en" ? Properties.Resources.bolid_alpha_en : Properties.Resources.bolid_alpha;
		}

		/// <summary>
		/// Показать форму в модальном режиме
		/// </summary>
		public static void ShowFormModal()
		{
			AboutForm form = new AboutForm();
			form.ShowDialog();
			// A form shown with ShowDialog is not disposed when it closes, so it is disposed here
			// explicitly.
			form.Dispose();
		}

		/// <summary>
		/// Обработчик нажатия кнопки "Закрыть". Закрывает форму.
		/// </summary>
		/// <param name="sender">Объект, сгенерировавший события.</param>
		/// <param name="e">Информация о событии.</param>
		private void OKButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void tordezo_web_link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			e.Link.Visited = true;
			// As Help's manual: on Unix the address is handed to xdg-open by name.
			if (Environment.OSVersion.Platform == PlatformID.Unix) { Process.Start("xdg-open", "\"http://www.vendor.example/\""); return; }
			Process.Start("http://www.vendor.example/");
		}

		private void tordezo_mail_link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			e.Link.Visited = true;
			if (Environment.OSVersion.Platform == PlatformID.Unix) { Process.Start("xdg-open", "\"mailto:info@vendor.example\""); return; }
			Process.Start("mailto:info@vendor.example");
		}
	}
}
