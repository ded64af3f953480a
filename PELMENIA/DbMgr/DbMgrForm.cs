using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.Threading;
using System.Text;
using System.Collections.Generic;

namespace PELMENIA.DbMgr
{
	public partial class DbMgrForm : Form
	{
		#region Fields

		/// <summary>
		/// Accounts with this exact name are handled as the superuser. They get a placeholder
		/// instead of a device list, cannot be deleted from the menu, and always have their
		/// connection limit forced to -1.
		/// </summary>
		private const string _adminUserName = "postgres";
		IDbMgr _db = new Ur03DataBase2(false);
		Thread _activateFormThread;

		enum DragSource
		{
			None,
			TreeView,
			ListView
		}
		/// <summary>
		/// Set on each left mouse down and read by both DragDrop handlers to tell which way a drag
		/// runs. It is reset to None first, so a click that starts no drag never leaves an old
		/// direction behind.
		/// </summary>
		DragSource _dragSource = DragSource.None;

		#endregion Fields

		#region Constructor, destructor and handlers

		public DbMgrForm()
		{
			InitializeComponent();

			Icon = Properties.Resources.Camion;

			this.Text = string.Format("{0} {1}",
				Language.Translate("PelmeniaGpsClientEditorUsers"),
				Headers.AppVersion.ToString("{0}.{1}.{2}")
				);

			// отобразить информацию о привязке устройства
			updateInfoLine(null);

			// Установить размер панелей по середине формы
			splitContainer.SplitterDistance = splitContainer.Width / 2;

			_activateFormThread = new Thread(ActivateFormThread);
			// The wait loop below never ends, so the thread must be a background thread or it
			// would keep the process alive after the form closes.
			_activateFormThread.IsBackground = true;
			_activateFormThread.Start();
		}

		// Активировать окно. Вызывается при старте не первой копии приложения.
		private void ActivateFormThread() {
			while (true) {
				Program.startupEvent.WaitOne();
				// InvokeRequired is false while the window handle does not yet exist, so a signal
				// that arrives before then is consumed without activating the window.
				if (this.InvokeRequired)
					this.Invoke(
						(ThreadStart)delegate() {
							// Показать окно, если оно свёрнуто.
							if (this.WindowState == FormWindowState.Minimized)
								this.WindowState = FormWindowState.Normal;
							// Вывести на первый план.
							this.Activate();
						}
					);
			}
		}

		private void DbMgrForm_Shown(object sender, EventArgs e)
		{
			// вывести диалог с запросом параметров подключения к БД
			using (DbAuthForm f = new DbAuthForm())
			{
				// предлагаемые по умолчанию значения - последние использованные
				// пароль всегда пустой
				f.server = Options.Inst.dbServer;
				f.port = Options.Inst.dbPort;
				f.userName = Options.Inst.dbUser;
				// The password is never taken from Options, and only server, port and user name
				// are saved, so it must be typed on every start.
				f.password = string.Empty;

				// цикл авторизации
				while (true)
				{
					// вывод диалога с запросом авторизации
					if (f.ShowDialog(this) != DialogResult.OK)
					{
						// Cancelling the sign-in dialog closes the whole form, and FormClosed then
						// disposes _db.
						Close();
						return;
					}

					// установить авторизационные данные
					_db.SetAuthData(f.server, f.port, f.userName, f.password);

					// попробовать подключиться к базе
					try
					{
						// если удачно - выходим из цикла
						_db.Connect();
						// Only DbException brings the dialog back. Any other exception leaves this
						// loop and the handler.
						break;
					}
					catch (DbException ex)
					{
						// иначе выводим сообщение об ошибке и запускаем цикл авторизации снова
						Program.ShowDbException(ex);
					}
				}

				// запоминаем последние использованные при успешной авторизации значения адреса СУБД и логина
				Options.Inst.dbServer = f.server;
				// The options are written only after Connect succeeded, so failed attempts never
				// replace the last working values.
				Options.Inst.dbPort = f.port;
				Options.Inst.dbUser = f.userName;

				// подключение прошло нормально - заполняем список пользователей
				updateTreeView();
			}
		}

		private void DbMgrForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// закрыть соединение с базой
			if (_db != null)
				_db.Dispose();
		}

		#endregion Constructor, destructor and handlers

		#region Methods

		// обновить дерево устройств
		private void updateTreeView()
		{
			try
			{
				treeView.BeginUpdate();
				// пересоздание дерева
				treeView.Nodes.Clear();
				// Each rebuild queries the user list and then the device list of every
				// non-superuser account.
				treeView.Nodes.Add(createNodeList());

				if (treeView.TopNode != null)
					// раскрываем корневой узел
					treeView.TopNode.Expand();
			}
			finally
			{
				treeView.EndUpdate();
			}
		}

		// обновление второго списка по заданному пользователю
		// в списке отображается только те устройства, которые ему не присвоены
		private void updateDevicesListBox(string userName)
		{
			try
			{
				// обновляем список
				updateInfoLine(null);
				devicesListBox.BeginUpdate();
				devicesListBox.Items.Clear();
				// With the checkbox off and no user selected, the list stays empty. This early
				// return still passes through finally, so EndUpdate always matches BeginUpdate.
				if (!showAllDevicesСheckBox.Checked && string.IsNullOrEmpty(userName))
					return;

				// создать список устройств
				List<Ur03Device> allDevices = _db.dbMgrGetDeviceList();
				// List.Remove matches by Ur03Device.Equals and removes only the first equal entry
				// for each of the user's devices.
				if (!showAllDevicesСheckBox.Checked && !string.IsNullOrEmpty(userName))
				{
					// выводить только устройства, которые не присвоены выделенному пользователю
					// список устройств выделенного пользователя
					List<Ur03Device> userDevices = _db.dbMgrGetUserDeviceList(userName);
					// удалить из первого списка все устройства из списка второго
					// т.о. в первом списке останутся только устройства, не присвоенные выделенному
					// пользователю
					foreach (Ur03Device userDevice in userDevices)
						allDevices.Remove(userDevice);
				}
				// добавить в listbox оставшиеся устройства
				devicesListBox.Items.AddRange(allDevices.ToArray());
			}
			finally
			{
				devicesListBox.EndUpdate();
			}
		}

		private void selectNodeWithUserName(string userName)
		{
			if (treeView.Nodes.Count == 0)
				return;

			TreeNode rootNode = treeView.Nodes[0];

			// найти узел соответствующий пользователю и выделить его
			foreach (TreeNode userNode in rootNode.Nodes)
				if (userNode.Tag is string && (string)userNode.Tag == userName)
				{
					treeView.SelectedNode = userNode;
					userNode.Expand();
					break;
				}
		}

		private void selectNodeWithUserNameAndDevice(string userName, Ur03Device device)
		{
			if (treeView.Nodes.Count == 0)
				return;

			TreeNode rootNode = treeView.Nodes[0];

			// найти узел соответствующий пользователю и устройству и выделить его
			foreach (TreeNode userNode in rootNode.Nodes)
				if (userNode.Tag is string && (string)userNode.Tag == userName)
					foreach (TreeNode deviceNode in userNode.Nodes)
						if (deviceNode.Tag is Ur03Device && (Ur03Device)deviceNode.Tag == device)
						{
							treeView.SelectedNode = deviceNode;
							return;
						}
		}

		private void selectListBoxItem(Ur03Device device)
		{
			// найти узел соответствующий устройству и выделить его
			foreach (object obj in devicesListBox.Items)
				if (obj is Ur03Device && (Ur03Device)obj == device)
				{
					devicesListBox.SelectedItem = obj;
					break;
				}
		}

		// создать иерархию узлов на базе информации о пользователях СУБД
		private TreeNode createNodeList()
		{
			// создать корневой узел
			TreeNode rootNode = new TreeNode();
			rootNode.Text = Language.Translate("UsersList");
			// Tag marks the level of each node, and the handlers depend on it: root is null, a
			// user node holds the user name string, a device node holds a Ur03Device, and the
			// information lines under a device are null. The superuser's placeholder child is also
			// null.
			rootNode.Tag = null;

			// получить список пользователей
			List<string> users = _db.dbMgrGetUserList();

			// цикл по списку пользователей
			foreach (string userName in users)
			{
				// создать узел для хранения информации
				TreeNode userNode = new TreeNode();
				userNode.Text = userName;
				userNode.Tag = userName;

				// суперпользователей исключить из обработки
				if (userName != _adminUserName)
				{
					// список устройств принадлежащих данному пользователю
					// обычное устройство
					List<Ur03Device> devices = _db.dbMgrGetUserDeviceList(userName);
					foreach (Ur03Device device in devices)
					{
						TreeNode deviceNode = new TreeNode();
						deviceNode.Text = device.ToString();
						deviceNode.Tag = device;
						addInformationNodes(deviceNode, device);
						userNode.Nodes.Add(deviceNode);
					}
				}
				// суперпользователь
				else
				{
					TreeNode allDevicesNode = new TreeNode();
					allDevicesNode.Text = Language.Translate("AllDevicesOfAllUsers");
					allDevicesNode.Tag = null;
					userNode.Nodes.Add(allDevicesNode);
				}

				rootNode.Nodes.Add(userNode);

			}

			// вернуть сформированную иерархию
			return rootNode;
		}

		private void addInformationNodes(TreeNode deviceNode, Ur03Device device)
		{
			// Information lines get a null Tag. Copying and AfterSelect recognise them by that
			// null Tag under a device node.
			deviceNode.Nodes.Add(Language.Translate("Status") + ": " + (device.Online ? Language.Translate("Connected") : Language.Translate("Autonomy"))).Tag = null;
			deviceNode.Nodes.Add(string.Format("IMEI: {0}", device.Imei)).Tag = null;
			// Zero ticks is default(DateTime), and no activity line is added for it.
			if (device.LastOnlineTimeUTC.Ticks != 0)
				deviceNode.Nodes.Add(string.Format(Language.Translate("RecentActivity") + ": {0}", device.LastOnlineTimeUTC.ToLocalTime().ToString("dd.MM.yyyy HH:mm"))).Tag = null;
			if (!string.IsNullOrEmpty(device.FwVersion))
				deviceNode.Nodes.Add(string.Format(Language.Translate("VersionSoftware") + ": {0}", device.FwVersion)).Tag = null;
		}

		#endregion Methods

		#region UI events handlers

		// кнопка [Закрыть]
		private void closeButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		// событие открытия контекстного меню
		private void contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// определить, является ли текущий активный узел узлом пользователя
			string userName = null;
			if (treeView.SelectedNode != null
				&& treeView.SelectedNode.Tag is string)
				userName = (string)treeView.SelectedNode.Tag;

			copyTextMenuItem.Visible = lineMenuItem.Visible = treeView.SelectedNode != null && (treeView.SelectedNode.Tag is string || treeView.SelectedNode.Tag is Ur03Device|| !String.IsNullOrEmpty(treeView.SelectedNode.Text));
			// меню свойства доступно только при выделении корректного узла
			userPropertiesMenuItem.Visible = !string.IsNullOrEmpty(userName);
			// меню удаления пользоватея доступно только при выделении корректного узла и не в случае суперпользователя
			deleteUserMenuItem.Visible = !string.IsNullOrEmpty(userName) && userName != _adminUserName;
		}

		// нажатие кнопками мышки
		private void treeView_MouseClick(object sender, MouseEventArgs e)
		{
			// правая кнопка мыши
			if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
			{
				// расположенный узел под клавишей
				TreeNode nodeAt = treeView.GetNodeAt(e.Location);
				// The selection is moved before the context menu opens, so the menu items act on
				// the node under the cursor.
				if (nodeAt != null)
					treeView.SelectedNode = nodeAt;
			}
		}

		private void copyTextMenuItem_Click(object sender, EventArgs e)
		{
			if (treeView.SelectedNode != null)
				if (treeView.SelectedNode.Tag is Ur03Device)
				{
					StringBuilder SB = new StringBuilder();
					deviceNodeToStringBuilder(treeView.SelectedNode, SB);
					Clipboard.SetText(SB.ToString(), TextDataFormat.UnicodeText);
				}
				else if (treeView.SelectedNode.Tag is string)
				{
					StringBuilder SB = new StringBuilder();
					userNodeToStringBuilder(treeView.SelectedNode, SB);
					Clipboard.SetText(SB.ToString(), TextDataFormat.UnicodeText);
				}
				else if (!String.IsNullOrEmpty(treeView.SelectedNode.Text))
				{
					Clipboard.SetText(treeView.SelectedNode.Text, TextDataFormat.UnicodeText);
				}
		}

		private void deviceNodeToStringBuilder(TreeNode deviceNode, StringBuilder stringBuilder)
		{
			if (deviceNode != null && deviceNode.Tag is Ur03Device)
			{
				if (!String.IsNullOrEmpty(deviceNode.Text))
					stringBuilder.AppendLine(deviceNode.Text);
				foreach (TreeNode node in deviceNode.Nodes)
					if(!String.IsNullOrEmpty(node.Text))
						stringBuilder.AppendLine(node.Text);
			}
		}

		private void userNodeToStringBuilder(TreeNode userNode, StringBuilder stringBuilder)
		{
			if (userNode != null && userNode.Tag is string)
			{
				if (!String.IsNullOrEmpty(userNode.Text))
					stringBuilder.AppendFormat(Language.Translate("User") + ": {0}" + "\n\n", userNode.Text);
				foreach (TreeNode node in userNode.Nodes)
				{
					deviceNodeToStringBuilder(node, stringBuilder);
					stringBuilder.AppendLine();
				}
			}
		}

		// свойства пользователя (контекстное меню)
		private void userPropertiesMenuItem_Click(object sender, EventArgs e)
		{
			// нельзя редактировать корневой узел. Т.о. редактируют только узлы пользователя
			TreeNode selNode = treeView.SelectedNode;
			if (selNode == null || !(selNode.Tag is string) || string.IsNullOrEmpty((string)selNode.Tag))
				return;

			// получить имя и количество подключений данного пользователя из базы
			string userName = (string)selNode.Tag;
			// Both values are read before the dialog opens so it can show the current settings.
			int connLimit = _db.dbMgrGetUserConnLimit(userName);
			bool adminPri = _db.dbMgrGetAdminPri(userName);

			// вывести диалог
			using (DbUserDataForm f = new DbUserDataForm(false))
			{
				f.userName = userName;
				f.userPassword = string.Empty;
				f.connLimit = connLimit;
				f.adminPri = adminPri;
				if (f.ShowDialog(this) != DialogResult.OK)
					return;

				// обработать новые параметры пользователя
				if (userName == _adminUserName)
					f.connLimit = -1;	// у суперпользователя нет ограничений на количество подключений

				// For the superuser this is always -1, whatever the dialog returned.
				_db.dbMgrSetUserConnLimit(userName, f.connLimit);
				_db.dbMgrSetUserPassword(userName, f.userPassword);
				_db.dbMgrSetAdminPri(userName, f.adminPri);

				// обновить дерево пользователей и сделать активным текущий узел
				updateTreeView();
				selectNodeWithUserName(f.userName);
			}
		}

		// добавить пользователя (контекстное меню)
		private void addUserMenuItem_Click(object sender, EventArgs e)
		{
			// передать в диалог значения по умолчанию
			using (DbUserDataForm f = new DbUserDataForm(true))
			{
				f.userName = Language.Translate("NewUser");
				f.userPassword = string.Empty;
				// -1 is passed on as the connection limit of a new user. Per the comment above,
				// that is the value meaning no limit on connections.
				f.connLimit = -1;
				f.adminPri = false;
				if (f.ShowDialog(this) != DialogResult.OK)
					return;

				// добавить пользователя в базу
				_db.dbMgrCreateUser(f.userName, f.userPassword, f.connLimit);
				// The privilege is set in a separate call after creation, so it is never applied
				// when dbMgrCreateUser throws.
				_db.dbMgrSetAdminPri(f.userName, f.adminPri);

				// обновить дерево пользователей и сделать активным текущий узел
				updateTreeView();
				selectNodeWithUserName(f.userName);
			}
		}

		// удалить пользователя (контекстное меню)
		private void deleteUserMenuItem_Click(object sender, EventArgs e)
		{
			// проверить был ли выделен узел пользователя
			if (treeView.SelectedNode != null
				&& treeView.SelectedNode.Tag is string
				&& !string.IsNullOrEmpty((string)treeView.SelectedNode.Tag))
			{
				// запрос подтверждения пользователя
				string caption = string.Format(Language.Translate("DeleteUserQuestion"), (string)treeView.SelectedNode.Tag);
				// Deletion defaults to No. Adding or removing a device defaults to Yes.
				DialogResult result = MessageBox.Show(caption, Language.Translate("Warning"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
				if (result != System.Windows.Forms.DialogResult.Yes)
					return;

				// удалить пользователя
				_db.dbMgrDeleteUser((string)treeView.SelectedNode.Tag);

				// обновить дерево пользователей
				updateTreeView();

				// вывести успех операции
				MessageBox.Show(Language.Translate("UserSuccessfullyDeleted"), Language.Translate("Success"), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		// при выделении узла в дереве устройств
		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeNode node = e.Node;

			// если выделения пользователя нет, то выделяем последний
			if (node != null && node.Tag is Ur03Device && node.Parent != null)
				node = node.Parent;
			if (node != null && node.Tag == null && node.Parent != null
				&& node.Parent.Tag is Ur03Device && node.Parent.Parent != null)
				node = node.Parent.Parent;

			// выделение узла пользователя
			if (node != null && node.Tag is string && !string.IsNullOrEmpty((string)node.Tag))
			{
				updateDevicesListBox((string)node.Tag);
			}
			// выделение корневого узла
			else
			{
				updateDevicesListBox(null);
			}
		}

		// обновить инфо строку
		private void updateInfoLine(Ur03Device device)
		{
			deviceInfoLabel.Text = (device != null) ? device.ToString(true) : string.Empty;
		}

		// при изменении свойств контрола, способного к расширению
		private void splitContainer_Resize(object sender, EventArgs e)
		{
			// нельзя в слишком маленькие тайлы
			int halfWidth = splitContainer.Width / 2;
			// SplitterDistance throws when set outside its allowed range, so centring is skipped
			// when half the width would leave either panel below Panel1MinSize. With width 300 and
			// minimum 25, 150 lies in 25..275 and is applied. With width 40, 20 is below 25 and
			// the splitter is left alone.
			if (halfWidth < splitContainer.Panel1MinSize ||
				halfWidth > splitContainer.Width - splitContainer.Panel1MinSize)
			{
				return;
			}
			// подровнять по центру
			splitContainer.SplitterDistance = halfWidth;
		}

		// кнопка [Развернуть все]
		private void expandAllButton_Click(object sender, EventArgs e)
		{
			// развернуть дерево
			treeView.ExpandAll();
		}

		// кнопка [Свернуть все]
		private void collapseAllbutton_Click(object sender, EventArgs e)
		{
			// свёртывание с подсвечиванием корневого узла
			try
			{
				treeView.BeginUpdate();
				treeView.CollapseAll();
				if (treeView.Nodes.Count != 0)
					treeView.Nodes[0].Expand();
			}
			finally
			{
				treeView.EndUpdate();
			}
		}

		// обновить второй список при переключении флага отображения в нём всех устройств
		private void showAllDevicesСheckBox_CheckedChanged(object sender, EventArgs e)
		{
			updateDevicesListBox((treeView.SelectedNode != null && treeView.SelectedNode.Tag is string) ?
					(string)treeView.SelectedNode.Tag : null);
		}

		// нажатие кнопки мыши над вторым списком
		private void devicesListBox_MouseDown(object sender, MouseEventArgs e)
		{
			// если нажата левая кнопка - инициируем Drag&Drop
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				// передвигать записи из этого списка нельзя
				_dragSource = DragSource.None;

				// определить, под курсором ли была нажата клавиша мыши
				int index = devicesListBox.IndexFromPoint(e.Location);
				// IndexFromPoint returns -1 when the press is below the last item, and then no
				// drag is started.
				if (index != -1)
				{
					// если на элменте - выделяем элемент
					devicesListBox.SelectedItem = devicesListBox.Items[index];

					// обновляем инфо-строку
					updateInfoLine((devicesListBox.SelectedItem is Ur03Device) ?
						(Ur03Device)devicesListBox.SelectedItem : null);

					// здесь важно, чтобы выделение обновилось до того, как начнется Drag&Drop
					Application.DoEvents();

					// Drag&Drop работает только если список записей не содержит информацию о
					// назначении переданных записей пользователю
					// т.о. Drag&Drop доступен только, если флаг "Отображать все устройства"
					// НЕ УСТАНОВЛЕН!!!
					if (!showAllDevicesСheckBox.Checked)
					{
						// во время Drag&Drop определения источника записей - выделенного списка
						_dragSource = DragSource.ListView;
						// начало Drag&Drop
						devicesListBox.DoDragDrop(devicesListBox.SelectedItem, DragDropEffects.Move);
					}
				}
			}
		}

		// нажатие кнопки мыши над деревом
		private void treeView_MouseDown(object sender, MouseEventArgs e)
		{
			// если нажата левая кнопка - инициируем Drag&Drop
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				// передвигать записи из этого списка можно
				_dragSource = DragSource.None;

				// определить узел, над которым находится мышка
				TreeNode node = treeView.SelectedNode = treeView.GetNodeAt(e.Location);

				// здесь важно, чтобы выделение обновилось до того, как начнется Drag&Drop
				Application.DoEvents();

				// если узел не найден - выходим
				if (node == null)
					return;

				// поднимаемся по иерархии вверх в поисках узла с записью данных
				// в общем-то далее должно быть просто Parent, но для надёжности используем цикл
				while (!(node.Tag is Ur03Device))
				{
					// Pressing on the root, a user node or the superuser placeholder finds no
					// Ur03Device above it, so no drag starts.
					if (node.Parent == null)
						return;
					node = node.Parent;
				}

				// во время Drag&Drop определения источника записей - выделенного списка
				_dragSource = DragSource.TreeView;
				// начало Drag&Drop
				devicesListBox.DoDragDrop(node.Tag, DragDropEffects.Move);
			}
		}

		// обработка события Drag&Drop для всех элементов
		private void commonQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
		{
			// если мышь вышла за границы окна приложения, то отменить Drag&Drop
			if (!this.Bounds.Contains(MousePosition))
				e.Action = DragAction.Cancel;
		}

		// начало Drag&Drop для второго списка (из древовидного списка)
		private void devicesListBox_DragEnter(object sender, DragEventArgs e)
		{
			// Move is accepted from any source here. Whether the drop does anything is decided in
			// DragDrop by checking _dragSource.
			e.Effect = DragDropEffects.Move;
		}

		// начало Drag&Drop для древовидного списка (из второго списка)
		private void treeView_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Move;

			// Если источник записей - второй список, то перед началом Drag&Drop
			// выделить это дерево.
			// В результате единственный активный во время Drag&Drop элемент - второй список.
			// Благодаря этому в него включается фокус ввода во время
			// операции Drag&Drop.
			if (_dragSource == DragSource.ListView)
				treeView.Select();
		}

		// конец Drag&Drop для древовидного списка (из второго списка)
		private void treeView_DragDrop(object sender, DragEventArgs e)
		{
			// проверить, что источник записей - второй список, иначе - выход
			if (_dragSource != DragSource.ListView)
				return;

			// узел, на который брошен элемент списка
			// (то есть подтверждение Drag&Drop)
			TreeNode node = treeView.GetNodeAt(treeView.PointToClient(new System.Drawing.Point(e.X, e.Y)));

			// узел под курсором не найден - выход
			if (node == null)
				return;

			// поднимаемся по иерархии вверх в поисках узла пользователя, содержащего
			// в свойстве 'Tag' имя пользователя.
			// кроме того, иерархия узлов 2-ого уровня может быть любой - т.о. цикл
			// считается оптимальным, хотя можно было использовать конструкцию Parent.Parent
			while (!(node.Tag is string))
			{
				if (node.Parent == null)
					return;
				node = node.Parent;
			}

			// проверить корректность имени пользователя
			string userName = (string)node.Tag;
			if (string.IsNullOrEmpty(userName))
				return;

			// извлечь 'контейнер' с веткой устройства по значению свойства 'Data'
			if (e.Data.GetDataPresent(typeof(Ur03Device)))
			{
				// выделить строку данных
				Ur03Device device = (Ur03Device)e.Data.GetData(typeof(Ur03Device));

				// попытка добавить в дерево
				string text = string.Format(Language.Translate("AddDeviceForUserQuestion"), device, userName);
				// After confirmation the link is stored and the tree is rebuilt from the database.
				// Selecting the new device node then raises AfterSelect, which refills the list
				// for that user.
				DialogResult result = MessageBox.Show(text, Language.Translate("Attention"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				if (result != DialogResult.Yes)
					return;

				// добавлять в базу
				_db.dbMgrAddDeviceToUser(userName, device.Imei);

				// обновить дерево устройств
				updateTreeView();

				// выделить узел устройства
				selectNodeWithUserNameAndDevice(userName, device);
			}
		}

		// конец Drag&Drop для второго списка (из деревовидного списка)
		private void devicesListBox_DragDrop(object sender, DragEventArgs e)
		{
			// проверить, что источник записей - деревовидный список, иначе - выход
			if (_dragSource != DragSource.TreeView)
				return;

			// узел, на который брошен элемент списка
			// (то есть подтверждение Drag&Drop)
			TreeNode node = treeView.SelectedNode;

			// выделенный узел не найден - выход
			if (node == null)
				return;

			// поднимаемся по иерархии вверх в поисках узла пользователя, содержащего
			// в свойстве 'Tag' имя пользователя.
			// кроме того, иерархия узлов 2-ого уровня может быть любой - т.о. цикл
			// считается оптимальным, хотя можно было использовать конструкцию Parent.Parent
			while (!(node.Tag is string))
			{
				if (node.Parent == null)
					return;
				node = node.Parent;
			}

			// проверить корректность имени пользователя
			string userName = (string)node.Tag;
			if (string.IsNullOrEmpty(userName))
				return;

			// извлечь запись по значению свойства 'Data'
			if (e.Data.GetDataPresent(typeof(Ur03Device)))
			{
				// выделить строку данных
				Ur03Device device = (Ur03Device)e.Data.GetData(typeof(Ur03Device));

				// попытка удалить устройство у пользователя
				string text = string.Format(Language.Translate("RemoveDeviceForUserQuestion"), device, userName);
				// After removal the tree is rebuilt. The user node is selected before the list
				// item because selecting the node raises AfterSelect, which refills the list box
				// and would clear an earlier list selection.
				DialogResult result = MessageBox.Show(text, Language.Translate("Warning"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				if (result != DialogResult.Yes)
					return;

				// удалить из базы
				_db.dbMgrDeleteDeviceFromUser(userName, device.Imei);

				// обновить дерево устройств
				updateTreeView();

				// выделить узел устройства
				selectNodeWithUserName(userName);
				// и устройство в правом списке
				selectListBoxItem(device);
			}
		}
		#endregion UI events handlers
	}
}
