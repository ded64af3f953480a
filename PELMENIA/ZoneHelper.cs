using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Drawing;
using drarorio;

namespace PELMENIA
{
    /// <summary>
    /// Класс помощник реализует взаимодействие основной программы со списком зон
    /// </summary>
    public class ZoneHelper
    {
        /// <summary>
        /// Заголовок окна для сообщений о редактировании зоны
        /// </summary>
        private static readonly string _editZoneMessageCaption = Language.Translate("EditingZone");

        /// <summary>
        /// Заголовок окна для сообщений об удалении зоны
        /// </summary>
        private static readonly string _deleteZoneMessageCaption = Language.Translate("RemovingTheZone");

        /// <summary>
        /// Заголовок окна для сообщений об экспорту Zones
        /// </summary>
        private static readonly string _exportZoneListMessageCaption = Language.Translate("ExportingListOfZones");

        /// <summary>
        /// Заголовок окна для сообщений об импорту Zones
        /// </summary>
        private static readonly string _importZoneListMessageCaption = Language.Translate("ImportingListOfZones");

        /// <summary>
        /// Событие, уведомляющее клиентов ZoneHelper о режиме редактирования Zone
        /// </summary>
        public event ZoneEditModeEventHandler ZoneEditModeEvent;

        /// <summary>
        /// Событие, уведомляющее клиентов ZoneHelper о режиме редактирования точек выбранной Zone
        /// </summary>
        public event ZoneEditModeEventHandler AddNewOrDeletePointEnableEvent;


        /// <summary>
        /// Список Zones
        /// </summary>
        private ZoneList _zoneList;

        /// <summary>
        /// Листвью контрол для списка зон
        /// </summary>
        private ListView _zoneListView;

        /// <summary>
        /// Объект который связывает ZoneHelper и отображабщие компоненты
        /// </summary>
        private GMap _gMap;

        /// <summary>
        /// Зона, находящаяся в режиме редактирования
        /// </summary>
        private Zone _editedZone;

        /// <summary>
        /// Элемент выбранная зона
        /// </summary>
        private ZoneEditedElement _zoneEditedElement;

        /// <summary>
        /// Для вставки новой точки в Zone в указанный индекс в отличие от WgsPoints.Add(P)
        /// Зачение -1 используется для указания на то что ничего не выбрано
        /// </summary>
        private int _lastSelectedPointIndex = -1;

        /// <summary>
        /// Расстояние в точках экрана, на котором вставляется новая точка
        /// </summary>
        private int _defaultLineSize = 100;


        /// <summary>
        /// Конструктор объект для доступа к спискам Zone
        /// </summary>
        /// <param name="zoneListView">Компонет ListView для отобраения списка</param>
        public ZoneHelper(ListView zoneListView, GMap gMap)
        {
            if (zoneListView == null)
            {
                throw new ArgumentNullException("zoneListWindow");
            }

            if (gMap == null)
            {
                throw new ArgumentNullException("gMap");
            }
                
            SelectedPointIndex = -1;

            _zoneListView = zoneListView;

            _gMap = gMap;
            _zoneEditedElement = new ZoneEditedElement(this, _gMap.ZoneEndLinePen, _gMap.ZonePointPen.Brush);

            try
            {
                Load(); // Грузим список
            }
            catch
            {
                if (File.Exists(Headers.MapZonesFileName))
                {
                    // Бракованый файл списка зон "на заначку" переименовываем - потом можно попробовать посмотреть что в нем и почему
                    File.Move(Headers.MapZonesFileName,
                              Path.Combine(Path.GetDirectoryName(Headers.MapZonesFileName),
                              Path.ChangeExtension(Path.GetRandomFileName(), ".bin.bak")));
                    // А потом по-сути это продублированный exception
                    // Выйдет галимо и наружу и но будет больше информации для резолвинга проблемы
                    throw;
                }
            }

            InitZoneListView();

            UpdateZoneListView();
            Save(); // При старте проеверяем, и пересохр. в текущем формате, в случ. чего
        }

        /// <summary>
        /// Задает и оповещает всех режим редактирования Zone
        /// </summary>
        public void NotifyAllZoneEditModeEvent()
        {
            if (ZoneEditModeEvent != null)
            {
                ZoneEditModeEvent(_editedZone != null);
            }
        }

        #region Работа с ZoneList и ZoneList View

        /// <summary>
        /// Создание colums для listview
        /// </summary>
        private void InitZoneListView()
        {
            _zoneListView.Clear();

            _zoneListView.View = View.Details;

            ZoneListViewColumnsAdd(Language.Translate("Actively"));
            ZoneListViewColumnsAdd(Language.Translate("Apparently"));
            ZoneListViewColumnsAdd(Language.Translate("Points"));
            ZoneListViewColumnsAdd(Language.Translate("Name"));
            ZoneListViewColumnsAdd(Language.Translate("Duration"));
            ZoneListViewColumnsAdd(Language.Translate("UR02"));
            ZoneListViewColumnsAdd(Language.Translate("UR03"));
        }

        /// <summary>
        /// Добавление одного стоблца в listview
        /// </summary>
        /// <param name="text">Название</param>
        private void ZoneListViewColumnsAdd(string text)
        {
            _zoneListView.Columns.Add(text,
                Util.GetStringWidth(text, _zoneListView) + _zoneListView.Font.Height);
        }

        /// <summary>
        /// Добавление элемента в listview
        /// </summary>
        private void ZoneListViewItemsAdd(Zone zone)
        {
            string text;
            int width;

            ListViewItem lvi = new ListViewItem(zone.Enabled ? Language.Translate("Yes") : Language.Translate("No"));

            lvi.Tag = zone;

            lvi.SubItems.Add(zone.Visible ? Language.Translate("Yes") : Language.Translate("No"));

            lvi.SubItems.Add(zone.WgsPoints.Count.ToString());

            text = zone.Name;
            width = Util.GetStringWidth(text, _zoneListView);
            if (_zoneListView.Columns[3].Width < width)
            {
                _zoneListView.Columns[3].Width = width + _zoneListView.Font.Height;
            }
            lvi.SubItems.Add(text);

            text = zone.WorkingTime.ToString();
            width = Util.GetStringWidth(text, _zoneListView);
            if (_zoneListView.Columns[4].Width < width)
            {
                _zoneListView.Columns[4].Width = width + _zoneListView.Font.Height;
            }
            lvi.SubItems.Add(text);

            lvi.SubItems.Add(zone.Ur02DeviceList.Count.ToString());
            lvi.SubItems.Add(zone.Ur03DeviceList.Count.ToString());

            _zoneListView.Items.Add(lvi);
        }

        /// <summary>
        /// Обновление листвью и сохранение списка зон в файл
        /// </summary>
        public void UpdateAndSaveZoneList()
        {
            Save();
            UpdateZoneListView();
        }

        /// <summary>
        /// Обновление только листвью
        /// </summary>
        private void UpdateZoneListView()
        {
            _zoneListView.BeginUpdate();

            int selected_index = (_zoneListView.SelectedIndices.Count != 0)
                ? _zoneListView.SelectedIndices[0] : -1;
            _zoneListView.Items.Clear();

            foreach (Zone zone in CurrentZoneList)
            {
                ZoneListViewItemsAdd(zone);
            }

            if (selected_index != -1 && _zoneList.Count != 0)
            {
                selected_index = selected_index < _zoneListView.Items.Count ? selected_index : _zoneListView.Items.Count - 1;
                _zoneListView.Items[selected_index].Selected = true;
                _zoneListView.Items[selected_index].Focused = true;
            }

            _zoneListView.EndUpdate();
        }

        /// <summary>
        /// Сохранение ZoneList на диск
        /// </summary>
        private void Save()
        {
            Save(Headers.MapZonesFileName);
        }

        /// <summary>
        /// Сохранение ZoneList в указанный файл, используется для экспорта
        /// </summary>
        private void Save(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Context = new StreamingContext(StreamingContextStates.All);
                bf.Serialize(fs, _zoneList);
            }
        }

        /// <summary>
        /// Загрузка файла существующего списка
        /// </summary>
        private void Load()
        {
            Load(Headers.MapZonesFileName);
        }

        /// <summary>
        /// Загрузка списка из указанного файла
        /// </summary>
        private void Load(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Context = new StreamingContext(StreamingContextStates.All);
                _zoneList = (ZoneList)bf.Deserialize(fs);
            }
        }

        #endregion

        /// <summary>
        /// Доступ к текущему списку
        /// </summary>
        public ZoneList CurrentZoneList
        {
            get
            {
                if (_zoneList == null)
                {
                    _zoneList = new ZoneList();
                }

                return _zoneList;
            }
        }

        /// <summary>
        /// Получить выделенную зону
        /// </summary>
        /// <returns>Выделенная зона</returns>
        private Zone GetSelectedZone()
        {
            if (_zoneListView.SelectedItems.Count == 0)
            {
                return null;
            }

            return (Zone)_zoneListView.SelectedItems[0].Tag;
        }

        /// <summary>
        /// Проверяет, выбрана ли зона
        /// </summary>
        public bool SelectedZoneIsExist
        {
            get
            {
                return (GetSelectedZone() == null) ? false : true;
            }
        }

        /// <summary>
        /// Добавляет новую зону в конец списка и делает ее выбранной
        /// </summary>
        public void AddZone()
        {
            Zone zone = new Zone();
            ZonePropertiesForm dlg = new ZonePropertiesForm(zone);
            DialogResult result = dlg.ShowDialog();
            if (result == DialogResult.OK || result == DialogResult.Retry)
            {
                _zoneList.Add(zone);
            }
            UpdateAndSaveZoneList();

            Zone enum_zone;
            foreach (ListViewItem item in _zoneListView.Items)
            {
                enum_zone = (Zone)item.Tag;
                if (zone == enum_zone)
                {
                    item.Selected = true;
                    item.Focused = true;
                    break;
                }
            }

            if (result == DialogResult.Retry)
            {
                SetEditedZone(zone);
            }
        }

        /// <summary>
        /// Свойства выбранной зоны
        /// </summary>
        public void EditSelectedZone()
        {
            Zone editedZone = GetSelectedZone();
            if (editedZone == null)
            {
                MessageBox.Show(Language.Translate("DoNotEditSelectedZone") + "\t", _editZoneMessageCaption, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            ZonePropertiesForm dlg = new ZonePropertiesForm(editedZone, false);
            DialogResult result = dlg.ShowDialog();
            switch (result)
            {
                case DialogResult.OK:
                case DialogResult.Retry:
                    UpdateAndSaveZoneList();
                    break;
                case DialogResult.Cancel:
                    return;
            }

            if (result == DialogResult.Retry)
            {
                SetEditedZone(editedZone);
            }
        }

        /// <summary>
        /// Установить зону в режим редактирования
        /// </summary>
        /// <param name="zone">устанавливаемая зона</param>
        private void SetEditedZone(Zone zone)
        {
            _editedZone = zone;
            SelectedPointIndex = -1;
            if (ZoneEditModeEvent != null)
            {
                ZoneEditModeEvent(zone != null);
            }
        }

        /// <summary>
        /// Выйти из режима редактирования
        /// </summary>
        public void DisableEditMode()
        {
            if (_editedZone == null)
            {
                throw new ArgumentNullException("_editedZone is null");
            }

            if (0 != _editedZone.WgsPoints.Count && _editedZone.WgsPoints.Count < 3)
            {
                MessageBox.Show(Language.Translate("InEditableZoneIsNotEnoughReferencePoints") + "\t", _editZoneMessageCaption,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return;
            }

            Zone t_zone = _editedZone;
            SetEditedZone(null);

            ZonePropertiesForm dlg = new ZonePropertiesForm(t_zone, false);
            DialogResult result = dlg.ShowDialog();

            UpdateAndSaveZoneList();
            if (result == DialogResult.Retry)
            {
                SetEditedZone(t_zone);
            }
        }

        /// <summary>
        /// Доступ к свойтву "Отредактированная Zone"
        /// </summary>
        public Zone EditedZone
        {
            get
            {
                return _editedZone;
            }
        }

        /// <summary>
        /// Удалить выбранную зону
        /// </summary>
        public void DeleteSelectedZone()
        {
            Zone zone = GetSelectedZone();
            if (zone == null)
            {
                MessageBox.Show(Language.Translate("NotSelectedForRemovalZone") + "\t", _deleteZoneMessageCaption, MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return;
            }
            if (DialogResult.Yes != MessageBox.Show(String.Format(Language.Translate("RemoveZoneQuestion") + "\t", zone.Name),
                                        _deleteZoneMessageCaption,
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question))
            {
                return;
            }

            // Сохраняем имя зоны до удаления
            string temp_str = zone.Name;

            _zoneList.Remove(zone);
            UpdateAndSaveZoneList();

            Program.MF.Map.RedrawMap();

            MessageBox.Show(String.Format(Language.Translate("ZoneHasBeenSuccessfullyRemoved") + "\t", temp_str),
                _deleteZoneMessageCaption,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }

        /// <summary>
        /// Перейти к zone
        /// </summary>
        private void JumpToZone(Zone zone)
        {
            if ((zone != null) && zone.Visible && (zone.WgsPoints.Count != 0))
            {
                Program.MF.Map.JumpToLatLon(zone.WgsPoints[zone.WgsPoints.Count - 1], true);
            }
        }

        /// <summary>
        /// Перейти к выбранной зоне
        /// </summary>
        public void JumpToSelectedZone()
        {
            JumpToZone(GetSelectedZone());
        }

        /// <summary>
        /// Ищет в редактируемой Zone точку под курсором мыши
        /// </summary>
        /// <returns>true если точка для перетаскивания найдена, если таковой нет - false</returns>
        public bool FindEditedZoneMovingPoint(int mouseX, int mouseY)
        {
            if (_editedZone == null || _editedZone.WgsPoints.Count == 0)
            {
                return false;
            }

            int radius = 5;

            Rectangle r = new Rectangle(mouseX - radius, mouseY - radius, 10, 10);
            for (int i = 0; i < _editedZone.WgsPoints.Count; i++)
            {
                Point p = Program.MF.Map.WGS84PointToWindowPoint(_editedZone.WgsPoints[i]);
                if (r.Contains(p))
                {
                    _zoneEditedElement.PointIndexInZoneList = i;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Существует ли точка, которую двигаем
        /// </summary>
        public bool IsEditedZoneMovingPointExist
        {
            get
            {
                return _zoneEditedElement.PointIndexInZoneList == -1 ? false : true;
            }
        }

        /// <summary>
        /// Сбросить Edited Zone Moving Point, сделав перетаскиваемую точку выбранной
        /// </summary>
        public void ResetEditedZoneMovingPoint()
        {
            SelectedPointIndex = _zoneEditedElement.PointIndexInZoneList;
            _zoneEditedElement.PointIndexInZoneList = -1;
        }

        /// <summary>
        /// Доступ к точке редкатируемой Zone, которую перетаскивают
        /// </summary>
        public ZoneEditedElement ZoneEditedElement
        {
            get
            {
                if (_zoneEditedElement.PointIndexInZoneList == -1)
                {
                    return null;
                }

                return _zoneEditedElement;
            }
        }

        /// <summary>
        /// Задает или инициализирует точку, выбранную для вставки новых точек
        /// </summary>
        public int SelectedPointIndex
        {
            get
            {
                return _lastSelectedPointIndex;
            }

            set
            {
                _lastSelectedPointIndex = value;
                // Сообщаем режим
                if (AddNewOrDeletePointEnableEvent != null)
                    AddNewOrDeletePointEnableEvent(_lastSelectedPointIndex == -1 ? false : true);
            }
        }

        /// <summary>
        /// Добавляет новую точку в конец списка точек редактируемой зоны
        /// </summary>
        public void AddNewWGSPoint(int mouseX, int mouseY)
        {
            if (_editedZone == null)
            {
                return;
            }

            _editedZone.WgsPoints.Add(_gMap.WindowPointToWGS84Point(mouseX, mouseY));
            SelectedPointIndex = _editedZone.WgsPoints.Count - 1;

            _gMap.RedrawMap();
        }

        /// <summary>
        /// Вставляет новую точку после выбранной точки редактируемой зоны.
        /// </summary>
        public void InsertNewWGSPoint()
        { 
            if (_editedZone == null || SelectedPointIndex == -1 ||
                _editedZone.WgsPoints.Count == 0 )
            {
                return;
            }

            Point inserted_point = _gMap.WGS84PointToWindowPoint(_editedZone.WgsPoints[SelectedPointIndex]);

            if (_editedZone.WgsPoints.Count == 1)
            {
                inserted_point.X += _defaultLineSize;
            }
            else if (SelectedPointIndex < _editedZone.WgsPoints.Count - 1)
            {
                Point next_point = _gMap.WGS84PointToWindowPoint(_editedZone.WgsPoints[SelectedPointIndex + 1]);
                inserted_point =
                    new Point((inserted_point.X + next_point.X) / 2, (inserted_point.Y + next_point.Y) / 2);
            }
            else if (SelectedPointIndex == _editedZone.WgsPoints.Count - 1)
            {
                // Этот блок если выбранная точка последняя из списка, он немного отличается
                if (_editedZone.WgsPoints.Count == 2)
                {
                    Point temp_point = _gMap.WGS84PointToWindowPoint(_editedZone.WgsPoints[SelectedPointIndex-1]);
                    // Точка во временных координатах
                    temp_point.X -= inserted_point.X;
                    temp_point.Y -= inserted_point.Y;
                    // Перпендикуляр
                    int temp_x = temp_point.X;
                    temp_point.X = temp_point.Y;
                    temp_point.Y = -temp_x;
                    // Приводим настоящие координаты
                    GMap.SetVectorSize(ref temp_point, _defaultLineSize);
                    // Переносим центр координат в настоящую точку
                    temp_point.X += inserted_point.X;
                    temp_point.Y += inserted_point.Y;
                    inserted_point = temp_point;
                }
                else if (_editedZone.WgsPoints.Count > 2)
                {
                    // Точка между первой и к-ой
                    Point prev_point = _gMap.WGS84PointToWindowPoint(_editedZone.WgsPoints[0]);
                    inserted_point =
                        new Point((inserted_point.X + prev_point.X) / 2, (inserted_point.Y + prev_point.Y) / 2);
                }
            }

            WGS84Point inserting_wgs_point = _gMap.WindowPointToWGS84Point(inserted_point);

            _editedZone.WgsPoints.Insert(
                ++SelectedPointIndex, 
                inserting_wgs_point);

            _gMap.RedrawMap();
        }

        /// <summary>
        /// Удаление выделенной точки из списка точек в Zone
        /// </summary>
        public void DeleteSelectedPoint()
        {
            if (_editedZone == null || SelectedPointIndex == -1)
            {
                return;
            }

            _editedZone.WgsPoints.RemoveAt(SelectedPointIndex--);

            if (SelectedPointIndex < 0 && _editedZone.WgsPoints.Count > 1)
            {
                SelectedPointIndex = _editedZone.WgsPoints.Count - 1;
            }

            _gMap.RedrawMap();
        }

        /// <summary>
        /// Диалоговое окно экспорта зон в файл
        /// </summary>
        public void ExportZones()
        {
            if (this.CurrentZoneList.Count == 0)
            {
                MessageBox.Show(Language.Translate("CurrentZoneListIsEmpty") + "\t", _exportZoneListMessageCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            SaveFileDialog sd = new SaveFileDialog();
            sd.AddExtension = true;
            sd.CheckPathExists = true;
            sd.CheckFileExists = false;
            sd.DefaultExt = "zones";
            sd.FileName = String.Format("zone_list_{0}.zones", DateTime.Now.ToString("dd.MM.yyyy_HH.mm.ss"));
            sd.Filter = Language.Translate("FilesListOfZones") + " (*.zones)|*.zones";
            sd.FilterIndex = 1;
            sd.InitialDirectory = Headers.LastSaveOpenDir;
            sd.SupportMultiDottedExtensions = true;
            sd.Title = _exportZoneListMessageCaption;
            sd.ValidateNames = true;
            if (sd.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            Headers.LastSaveOpenDir = Path.GetDirectoryName(sd.FileName);
            Save(sd.FileName);
        }

        /// <summary>
        /// Диалоговое окно импорта зон из файла
        /// </summary>
        public void ImportZones()
        {
            OpenFileDialog od = new OpenFileDialog();
            od.AddExtension = true;
            od.CheckPathExists = true;
            od.CheckFileExists = true;
            od.DefaultExt = "zones";
            od.Filter = Language.Translate("FilesListOfZones") + " (*.zones)|*.zones";
            od.FilterIndex = 1;
            od.InitialDirectory = Headers.LastSaveOpenDir;
            od.SupportMultiDottedExtensions = true;
            od.Title = _importZoneListMessageCaption;
            od.ValidateNames = true;
            if (od.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            Headers.LastSaveOpenDir = Path.GetDirectoryName(od.FileName);

            ZoneList importZoneList;
            try
            {
                using (FileStream fs = new FileStream(od.FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Context = new StreamingContext(StreamingContextStates.All);
                    bf.Binder = new ZoneListBinder();
                    importZoneList = (ZoneList)bf.Deserialize(fs);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    String.Format(
                        Language.Translate("UnableToReadListOfZonesFromTheFile") + "\t\r\n\r\n" + Language.Translate("ErrorText") + ": {1}\t", 
                        od.FileName, ex.Message), _importZoneListMessageCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            ZoneList _tempZoneList = new ZoneList();
            _tempZoneList.AddRange(importZoneList);

            foreach (Zone zone in importZoneList)
            {
                if (CurrentZoneList.Contains(zone))
                {
                    DialogResult dr = MessageBox.Show(
                        String.Format(Language.Translate("InCurrentZoneListIsAlreadyPresentZone") + "\t\r\n\r\n" + Language.Translate("ReplaceExistingZoneOfNew"),
                        zone.Name),
                        _importZoneListMessageCaption,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button2);
                    if (dr == DialogResult.No)
                    {
                        _tempZoneList.Remove(zone);
                    }
                    else
                    {
                        this.CurrentZoneList.Remove(zone);
                    }
                }
            }

            this.CurrentZoneList.AddRange(_tempZoneList);

            UpdateAndSaveZoneList();

            MessageBox.Show(Language.Translate("ImportingListOfZonesHasBeenSuccessfully") + "\t", _importZoneListMessageCaption,
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Lets an imported file build only the types that a saved zone list holds.
        /// </summary>
        private sealed class ZoneListBinder : SerializationBinder
        {
            private static readonly Type[] _zoneListTypes =
            {
                typeof(ZoneList), typeof(List<Zone>), typeof(Zone[]), typeof(Zone), typeof(Zone.WorkingTimeInfo),
                typeof(Zone.WorkingTimeInfo.WorkingDaysArray), typeof(List<WGS84Point>), typeof(WGS84Point[]), typeof(WGS84Point),
                typeof(List<int>), typeof(List<IMEI>), typeof(IMEI[]), typeof(IMEI), typeof(Color), typeof(System.Drawing.Drawing2D.HatchStyle)
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (Array.IndexOf(_zoneListTypes, type) < 0)
                {
                    throw new SerializationException(typeName);
                }
                return type;
            }
        }
    }
}
