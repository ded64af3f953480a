using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace PELMENIA
{
    /// <summary>
    /// поток фоновой загрузки подгрузки карты через интернет
    /// </summary>
    public class MapLoadingPool
    {
        /// <summary>
        /// поток, который выполняет фоновую подгрузку карт через интернет
        /// </summary>
        private Thread m_data_loading_pool_thread;

        /// <summary>
        /// кеширующий объект, который будет загружать и сохранять картинки локально
        /// </summary>
        private readonly MapLoader m_map_loader;

        /// <summary>
        /// загрузит данные об указанном тайле карты через сеть
        /// </summary>
        private IMapNetLoader m_map_net_loader;

        /// <summary>
        /// коллбэк, который будет вызван после загрузки очередного тайла в пуле загрузки
        /// </summary>
        private task_pool_load_callback m_task_pool_load_callback;

        /// <summary>
        /// объект синхронизации доступа к очереди задач к загрузке
        /// </summary>
        private readonly Object m_task_pool_sync_ob = new Object();

        /// <summary>
        /// очередь задач к загрузке
        /// </summary>
        private readonly List<task_pool_item> m_task_pool = new List<task_pool_item>();

        /// <summary>
        /// конструктор потока загрузки очереди
        /// </summary>
        public MapLoadingPool(MapLoader map_loader_object, IMapNetLoader map_net_loader_object)
        {
            if (map_loader_object == null)
            {
                throw new ArgumentNullException("map_loader_object");
            }
            if (map_net_loader_object == null)
            {
                throw new ArgumentNullException("map_net_loader_object");
            }

            m_map_loader = map_loader_object;
            m_map_net_loader = map_net_loader_object;

            // The worker starts at once and loops until Free aborts it; it sleeps while the queue
            // is empty.
            m_data_loading_pool_thread = new Thread(data_loading_pool_thread_proc);
            m_data_loading_pool_thread.Start();
        }

        /// <summary>
        /// деструктор, останавливает поток загрузки данных
        /// </summary>
        ~MapLoadingPool()
        {
            Free();
        }

        /// <summary>
        /// освобождение используемых ресурсов
        /// </summary>
        public void Free()
        {
            if (m_data_loading_pool_thread != null)
            {
                // Abort raises ThreadAbortException in the worker. If that lands inside the load
                // step, the worker clears the queue and returns. Join waits for that before the
                // net loader is dropped.
                m_data_loading_pool_thread.Abort();
                m_data_loading_pool_thread.Join();
                if (m_map_net_loader != null)
                {
                    m_map_net_loader.Abort();
                    m_map_net_loader = null;
                }
                m_data_loading_pool_thread = null;
            }
        }

        /// <summary>
        /// коллбэк, который будет вызван после загрузки очередного тайла в пуле загрузки
        /// </summary>
        public task_pool_load_callback TaskPoolLoadCallback
        {
            set { m_task_pool_load_callback = value; }
            get { return m_task_pool_load_callback; }
        }

        /// <summary>
        /// смещает элементы очереди задач к загрузке под указанный уровень отдаления
        /// </summary>
        public void CorrectItemsWindowPosition(int dx, int dy, int zoom)
        {
            lock (m_task_pool_sync_ob)
            {
                for (int i = 0; i < m_task_pool.Count; i++)
                {
                    // Only tasks at the given zoom have their window position shifted; tasks at
                    // other zoom levels keep their offsets.
                    if (m_task_pool[i].GetZoomLevel() == zoom)
                    {
                        m_task_pool[i].AddToPositionInWindow(dx, dy);
                    }//if
                }//for i
            }
        }

        /// <summary>
        /// очищает очередь задач к загрузке
        /// </summary>
        private void TaskPoolClear()
        {
            lock (m_task_pool_sync_ob)
            {
                m_task_pool.Clear();
            }
        }

        /// <summary>
        /// количество элементов в очереди
        /// </summary>
        public int GetTaskCount()
        {
            int ret_count = 0;
            lock (m_task_pool_sync_ob)
            {
                ret_count = m_task_pool.Count;
            }
            return ret_count;
        }

        /// <summary>
        /// вернет строку из таска по номеру строки
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private task_pool_item GetTaskItem(int i)
        {
            task_pool_item ret_item = null;

            lock (m_task_pool_sync_ob)
            {
                // An out-of-range index gives null, because the queue can be cleared between
                // reading the count and fetching the item.
                ret_item = (i >= m_task_pool.Count || i < 0) ? null : m_task_pool[i];
            }
            return ret_item;
        }

        /// <summary>
        /// добавляет новый объект в очередь задач к загрузке
        /// </summary>
        public void AddTaskItem(task_pool_item task_item)
        {
            lock (m_task_pool_sync_ob)
            {
                //нельзя добавлять такие же объекты загрузки, которые уже есть в очереди
                foreach (task_pool_item val in m_task_pool)
                {
                    // Duplicates are detected with the == operator of task_pool_item. An equal
                    // task already queued makes this call do nothing.
                    if (val == task_item)
                    {
                        return;
                    }//if
                }//foreach

                m_task_pool.Add(task_item);
            }//lock
        }

        /// <summary>
        /// процедура потока загрузки данных
        /// </summary>
        private void data_loading_pool_thread_proc()
        {
            // установим культуру текущего потока
            Thread.CurrentThread.CurrentCulture = OptForm.Settings.LanguageInterface;
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;

            while (true)
            {
                // Polls every 200 ms while there is nothing to load.
                if (GetTaskCount() == 0)
                {
                    Thread.Sleep(200);
                    continue;
                }

                // The progress range is set again on every item because the loop condition
                // re-reads the count, so tasks added during a pass extend that same pass.
                Program.MF.TSProgressBarSetRange(0, GetTaskCount());
                Program.MF.TSProgressBarShow(true, Language.Translate("MapIsDownloading"));
                // будем перебирать каждый элемент, который есть в очереди загрузки
                for (int i = 0; i < GetTaskCount(); i++)
                {
                    // When network loading is switched off, the pass stops early. The clear after
                    // the loop drops the remaining tasks.
                    if (!Program.MF.Map.LoadMapsFromNetwork)
                    {
                        break;
                    }
                    Program.MF.TSProgressBarSetRange(0, GetTaskCount());
                    task_pool_item task_local = GetTaskItem(i);
                    bool stop_loading = false;
                    while (true)
                    {
                        try
                        {
                            // если все-таки показывать карту, то зугрузим ее и сохраним в файл на диск
                            Image img;
                            try
                            {
                                img = m_map_net_loader.GetMapBlockFromNetwork(task_local.GetMercatorPosition(), task_local.GetZoomLevel());
                            }
                            catch (WebException ex)
                            {
                                HttpWebResponse rs = ex.Response as HttpWebResponse;
                                // A 404 is turned into the placeholder image. That image is saved
                                // and passed to the callback like a real tile, so a missing tile
                                // is not retried.
                                if (rs != null && rs.StatusCode == HttpStatusCode.NotFound)
                                {
                                    img = Properties.Resources.not_found_img;
                                }
                                else throw;
                            }

                            // A null image skips the save and the callback, but still advances the
                            // progress bar.
                            if (img != null)
                            {
                                m_map_loader.SaveMapBlockBitmap(img, task_local.GetMercatorPosition(), task_local.GetZoomLevel());

                                if (m_task_pool_load_callback != null)
                                {
                                    m_task_pool_load_callback(task_local, img);
                                }
                            }
                        }
                        // Mono hands an abort during a web request over wrapped in a WebException.
                        catch (Exception e) when (e is ThreadAbortException || e.InnerException is ThreadAbortException)
                        {
                            TaskPoolClear();
                            return;
                        }
                        catch (Exception ex)
                        {
                            // A cancelled request, or loading switched off while the request ran,
                            // ends the pass without asking the user.
                            if (!Program.MF.Map.LoadMapsFromNetwork || (ex is WebException && ((WebException)ex).Status == WebExceptionStatus.RequestCanceled))
                            {
                                stop_loading = true;
                                break;
                            }

                            Program.LogError("Error on map loading", ex, false);
                            DialogResult res = Program.MF.TSMessageBox(Language.Translate("UnableToLoadMapData") + "\t\n" + Language.Translate("ErrorText") + ":\t\n\n" + ex.Message + "\t\n\n" + Language.Translate("RepeatRequestOfData") + "\t", Language.Translate("Warning"), MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk);
                            // Cancel also switches network loading off globally, so later passes
                            // stop at the first item.
                            if (res != DialogResult.Retry)
                            {
                                Program.MF.TSLoadMapsFromNetwork = false;
                                stop_loading = true;
                                break;
                            }
                            // Retry repeats the same tile; the inner loop only ends on success or
                            // stop.
                            continue;
                        }

                        break;
                    }
                    if (stop_loading)
                    {
                        break;
                    }
                    Program.MF.TSProgressBarStep();

                }//for i
                // The queue is emptied after every pass, including tasks that were never loaded
                // when the pass stopped early.
                TaskPoolClear();
                Program.MF.TSProgressBarShow(false, null);
                Program.MF.Map.RedrawMap();
                
            }//while
        }
    }
}
