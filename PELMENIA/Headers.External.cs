using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.Security.Principal;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;
using System.Text;
using System.Net;
using drarorio;

namespace PELMENIA
{
    /// <summary>
    /// Класс реализует функционал подсистемы обновления приложения.
    /// </summary>
    public class Updater
    {
        #region Инициализация служебных переменных подсистемы обновления

        /// <summary>
        /// Строка заголовка окон сообщений работы подсистемы обновления
        /// </summary>
        private static readonly string m_updater_title = Language.Translate("TheSystemUpdates");

        /// <summary>
        /// Клиент, который используется для скачивания файлов из сети
        /// </summary>
        private static WebClient m_client = null;

        /// <summary>
        /// Строка для разделения строк с версией и ссылкой, разделяемых комбинациями спец. символов
        /// </summary>
        private static string[] m_split_stings = new string[]{"\r\n","\n\r","\r","\n","\t","|","*"};

        #endregion // #region Инициализация служебных переменных подсистемы обновления

        /// <summary>
        /// Создает клиент загрузки файлов из сети с обработчиком завершения загрузки
        /// и учетными данными для доступа к серверу обновлений.
        /// </summary>
        /// <returns>Экземпляр настроенного клиента загрузки файлов из сети Интернет.</returns>
        private static WebClient CreateWebClient()
        {
            WebClient web_client = new WebClient();
            web_client.DownloadDataCompleted += new DownloadDataCompletedEventHandler(_DoEventsDownloadOnDataDownloaded);
            web_client.Credentials = new NetworkCredential("anonymous","gps_client@updates.example");
            return web_client;
        }

        /// <summary>
        /// Подсистема проверки необходимости обновления используемого ПО. Сетевое подключение при
        /// этом должно быть установлено заранее, при ненадобности не инициируется.
        /// Если есть необходимость - выполняет подготовку и загрузку необходимых файлов обновления
        /// и запускает отдельный процесс для реализации обновления
        /// </summary>
        /// <param name="silent">Определяет, нужно ли подсистеме обновления реализовывать "тихую" проверку
        /// обновлений в режиме реального времени работы клиента и связи с сервером.</param>
        /// <returns><b>true</b>, в случае если подсистема обновления запустила процесс обновления
        /// или <b>false</b> в случае нулевого результата своей работы.</returns>
        public static bool CheckUpdates(bool silent)
        {
            DateTime last_update;
            if (silent)
            {
                last_update = Headers.INIFile.ReadDateTime("update_last_date_utc", DateTime.MinValue);
                if (DateTime.UtcNow - last_update < new TimeSpan(12, 00, 00))
                {
                    return false;
                }
            }
            Headers.INIFile.WriteDateTime("update_last_date_utc", DateTime.UtcNow);

            if (Directory.Exists(Headers.UpdatesDir))
            {
                Directory.Delete(Headers.UpdatesDir, true);
            }

            m_client = CreateWebClient();

            bool client_without_proxy = true;
            if (OptForm.Settings.WebProxy != null)
            {
                m_client.Proxy = OptForm.Settings.WebProxy;
                m_client.CachePolicy = new System.Net.Cache.RequestCachePolicy(
                    System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                client_without_proxy = false;
            }

            string updater_filename = null;

            try
            {
                SimpleVersion server_version = null;
                Uri updater_uri = null;

                while (true)
                {
                    try
                    {
                        CheckForUpdates(m_client, out server_version, out updater_uri);
                        break;
                    }
                    catch
                    {
                        if (!client_without_proxy)
                        {
                            client_without_proxy = true;
                            m_client = CreateWebClient();
                            continue;
                        }
                        else
                        {
                            if (silent)
                            {
                                return false;
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                }

                // Если версия на сервере не выше запускаемой - обновление не требуется
                if (server_version <= Headers.AppVersion)
                {
                    if (!silent)
                    {
                        MessageBox.Show(Program.MF, Language.Translate("NoUpdates") + "\t",
                            m_updater_title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    return false;
                }

                {
                    DialogResult dr = MessageBox.Show(Program.MF,
                        string.Format("{0}\t\n\n{1} - {2}\t\n{3} - {4}\t\n\n{5}\t\t",
                        Language.Translate("FoundUpdate"), Language.Translate("CurrentVersionOfThe"), 
                        Headers.AppVersion, Language.Translate("VersionAvailable"), 
                        server_version.ToString(), Language.Translate("DownloadAndInstallTheUpdate")),
                        m_updater_title, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1);
                    if (dr != DialogResult.Yes)
                    {
                        return false;
                    }
                }

                {
                    updater_filename = String.Format("{0}\\{1}", Headers.UpdatesDir, Path.GetFileName(updater_uri.AbsoluteUri));
                    if (File.Exists(updater_filename))
                    {
                        int i = 0;
                        do
                        {
                            updater_filename =
                                string.Format("{0}\\{1}_{2}{3}", Headers.UpdatesDir,
                                Path.GetFileNameWithoutExtension(updater_uri.AbsoluteUri), 
                                i++, Path.GetExtension(updater_uri.AbsoluteUri));
                        }
                        while (File.Exists(updater_filename));
                    }

                    // Если все данные получены - запускаем формочку которая прогрессбаром показывает загрузку
                    if (DownloadForm.DownloadFile(m_updater_title, updater_uri, m_client.Proxy, m_client.Credentials,
                        m_client.CachePolicy, updater_filename))
                    {
                        MessageBox.Show(Program.MF, Language.Translate("DownloadUpdateSuccessfullyCompleted") + "\t\n\n" +
                            Language.Translate("WhoWillRunTheUpdateProgram") + "\t\n", m_updater_title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                            MessageBoxDefaultButton.Button1);

                        Process p = new Process();
                        p.StartInfo.FileName = updater_filename;
                        p.EnableRaisingEvents = false;
                        try
                        {
                            if (!p.Start())
                            {
                                throw new Exception();
                            }
                        }
                        catch
                        {
                            throw new exception(string.Format("{0} \"{1}\"", Language.Translate("UnableToLaunchTheUpdater"), updater_filename));
                        }

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                if (File.Exists(updater_filename))
                {
                    try
                    {
                        File.Delete(updater_filename);
                    }
                    catch { }
                }
                Program.LogError("Update System Error", ex, false);
                if(!silent)
                    MessageBox.Show(Program.MF, Language.Translate("ErrorWhenTryingToUpdate") + "\t\t\n" +
                        Language.Translate("ErrorText") + ":\t\n\n" + ex.Message + "\t\n", 
                        m_updater_title, MessageBoxButtons.OK, MessageBoxIcon.Error, 
                        MessageBoxDefaultButton.Button1);
            }
            return false;
        }

        /// <summary>
        /// Данный метод инициирует проверку файла с информацией о версии и URI файла обновления,
        /// полученного с предопределенных и введенных в клиент серверов обновлений.
        /// </summary>
        /// <param name="web_client">Веб-клиент, который будет использоваться для загрузки файла обновления</param>
        /// <param name="version">Переменная, в которую будет помещена информация о версии.</param>
        /// <param name="updater_uri">Переменная, в которую будет помещена информация о URI файла обновления.</param>
        private static void CheckForUpdates(WebClient web_client, out SimpleVersion version, out Uri updater_uri)
        {
            byte[] default_update_data = null, user_update_data = null;
            
            default_update_data = GetUpdateDataFromServer(web_client, Headers.DefaultUpdateURI);

            if (Headers.DefaultUpdateURI != OptForm.Settings.UpdateURI)
            {
                user_update_data = GetUpdateDataFromServer(web_client, OptForm.Settings.UpdateURI);
            }

            if (user_update_data == null && default_update_data == null)
            {
                throw new exception(Language.Translate("UnableToGetResponseFromServerUpdates"));
            }

            SimpleVersion default_verion = null, user_version = null;
            Uri default_updater_uri = null, user_updater_uri = null;
            bool default_parse_result = ParseUpdateData(default_update_data, out default_verion,
                out default_updater_uri);
            bool user_parse_result = ParseUpdateData(user_update_data, out user_version,
                out user_updater_uri);

            if (!default_parse_result && !user_parse_result)
            {
                throw new exception(Language.Translate("InvalidResponseFromServerUpdates"));
            }
            else if (default_parse_result && user_parse_result)
            {
                if (user_version > default_verion)
                {
                    version = user_version;
                    updater_uri = user_updater_uri;
                    return;
                }
                else
                {
                    version = default_verion;
                    updater_uri = default_updater_uri;
                    return;
                }
            }
            else if (default_parse_result)
            {
                version = default_verion;
                updater_uri = default_updater_uri;
                return;
            }
            else if (user_parse_result)
            {
                version = user_version;
                updater_uri = user_updater_uri;
                return;
            }
            else
            {
                throw new exception(Language.Translate("UnknownErrorWhenTryingToUpdate"));
            }
        }

        #region Данный участок кода реализует адекватное неблокирующее скачивание файлов из сети

        private static int m_data_ready = 0;

        private static byte[] m_data = null;

        /// <summary>
        /// Предназначен для запуска скачивания файла c удаленного HTTP-сервера
        /// не блокируя при этом основной поток
        /// </summary>
        private static byte[] _DoEventsDownload(WebClient web_client, Uri uri)
        {
            m_data_ready = 0;
            m_data = null;
            web_client.DownloadDataAsync(uri);
            while (Thread.VolatileRead(ref m_data_ready) == 0)
            {
                Application.DoEvents();
            }
            return m_data;
        }

        private static void _DoEventsDownloadOnDataDownloaded(object sender, DownloadDataCompletedEventArgs e)
        {
            m_data = (!e.Cancelled && e.Error == null) ? e.Result : null;
            Thread.VolatileWrite(ref m_data_ready, 1);
        }

        #endregion // #endregion Данный участок кода реализует адекватное неблокирующее скачивание файлов из сети

        /// <summary>
        /// Данный метод инициирует загрузку файла с информацией о версии и URI файла обновления,
        /// полученного с заданного сервера обновлений.
        /// </summary>
        /// <param name="web_client">Веб-клиент, который будет использоваться для загрузки файла обновления</param>
        /// <param name="update_server">Сервер с которого будет загружен файл обновления</param>
        /// <returns>Данные полученные из сети - либо byte[] либо null - когда не получилось</returns>
        private static byte[] GetUpdateDataFromServer(WebClient web_client, Uri update_server)
        {
            byte[] update_data = null;
            
            try
            {
                Uri updater_data_uri = new Uri(update_server, "gps_client_update2.ver");
                update_data = _DoEventsDownload(web_client, updater_data_uri);
            }
            catch { }

            return update_data;
        }

        /// <summary>
        /// Данный метод по скачанным данным (строка с версией и строка с URI файла обновления,
        /// разделенные спец. символами) формирует информационные параметры файла обновлений
        /// </summary>
        /// <param name="update_data">Скаченный файл обновления (в том числе и кривой)</param>
        /// <param name="version">Версия, указанная в файле обновления</param>
        /// <param name="updater_uri">URI файла обновления</param>
        private static bool ParseUpdateData(byte[] update_data, out SimpleVersion version, out Uri updater_uri)
        {
            version = null;
            updater_uri = null;

            if (update_data == null)
            {
                return false;
            }

            string[] update_strings =
                Encoding.ASCII.GetString(update_data).Split(m_split_stings, StringSplitOptions.RemoveEmptyEntries);
            if (update_strings.Length < 2)
            {
                return false;
            }

            try
            {
                version = new SimpleVersion(update_strings[0]);
            }
            catch
            {
                return false;
            }
            if (!Uri.TryCreate(update_strings[1], UriKind.Absolute, out updater_uri))
            {
                return false;
            }

            return true;
        }
    }
}
