/*
 * Runs a modal dialog that collects server, port, user name and password. The caller presets the
 * public fields, Load copies them into the controls, and OK validates the input and copies it
 * back. Every close saves the server list through Util.
 */
using System;
using System.Windows.Forms;

namespace PELMENIA.DbMgr
{
	public partial class DbAuthForm : Form
	{
		public string server;
		public int port;
		public string userName;
		public string password;

		public DbAuthForm()
		{
			InitializeComponent();
		}

		private void DbAuthForm_Load(object sender, EventArgs e)
		{
			string[] _server_list = Util.LoadServerList();
			serverComboBox.Items.Clear();
			if ((_server_list != null) && (_server_list.Length != 0))
			{
				serverComboBox.Items.AddRange(_server_list);
			}
			serverComboBox.Text = server;

			// The spin box range is 0 to 65535 as set in the designer, so a preset port outside it
			// makes this assignment throw.
			portUpDown.Value = port;
			userNameTextBox.Text = userName;
			passwordTextBox.Text = password;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// The fields are overwritten only after validation passes, so a rejected or cancelled
			// dialog leaves the caller's values unchanged.
			if (!checkAuthData())
			{
				return;
			}

			server = serverComboBox.Text;
			port = (int)portUpDown.Value;
			userName = userNameTextBox.Text;
			password = passwordTextBox.Text;

			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}

		private void DbAuthForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// This runs on every close, Cancel included. It passes null when the list is empty,
			// along with server, which is still the preset value unless OK succeeded.
			string[] _server_list = null;
			if (serverComboBox.Items.Count != 0)
			{
				_server_list = new string[serverComboBox.Items.Count];
				serverComboBox.Items.CopyTo(_server_list, 0);
			}
			Util.SaveServerList(_server_list, server);
		}

		/// <summary>
		/// The checks run in order and only the first failure is shown: an empty server, a user
		/// name under 2 characters, or a password under 3.
		/// </summary>
		private bool checkAuthData()
		{
			string _warning = null;

			if (serverComboBox.Text.Length == 0)
			{
				_warning = Language.Translate("NameOfServerIsInvalid");
			}
			else if (userNameTextBox.Text.Length < 2)
			{
				_warning = Language.Translate("UserNameCanNotBeLessThan2Characters");
			}
			else if (passwordTextBox.Text.Length < 3)
			{
				_warning = Language.Translate("PasswordCanNotContainAtLeast3Characters");
			}

			if (!String.IsNullOrEmpty(_warning))
			{
				MessageBox.Show(_warning, Language.Translate("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			else
			{
				return true;
			}
		}
	}
}
