/*
 * Modal dialog for a database user's name, password, connection limit and admin flag. The caller
 * sets the public fields before showing it, Load copies them into the controls, and OK validates,
 * copies the controls back and returns DialogResult.OK. Closing any other way leaves the fields
 * unchanged.
 */
namespace PELMENIA.DbMgr
{
    using System;
    using System.Windows.Forms;

    public partial class DbUserDataForm : Form
    {
        public string userName;
        public string userPassword;
        public int connLimit;
        public bool adminPri;

        public DbUserDataForm(bool createNewUser)
        {
            this.InitializeComponent();

            // When editing an existing user the name box is disabled, so the name cannot be
            // changed here.
            this.userNameTextBox.Enabled = createNewUser;
            this.Text = createNewUser ? Language.Translate("NewUser") : Language.Translate("UserProperties");
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (!this.checkUserData())
                return;

            this.userName = this.userNameTextBox.Text;
            this.userPassword = this.passwordTextBox.Text;
            this.connLimit = (int)this.connLimitUpDown.Value;
            this.adminPri = this.adminPriCheckBox.Checked;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void DbUserDataForm_Load(object sender, EventArgs e)
        {
            this.userNameTextBox.Text = this.userName;
            this.passwordTextBox.Text = this.userPassword;
            // connLimit must lie within the minimum and maximum set on connLimitUpDown, or setting
            // Value throws.
            this.connLimitUpDown.Value = this.connLimit;
            this.adminPriCheckBox.Checked = this.adminPri;
        }

        private bool checkUserData()
        {
            string message = null;

            // Checks stop at the first failure: name "ab" with password "12" passes the name test
            // and shows only the password warning.
            if (this.userNameTextBox.Text.Length < 2)
                message = Language.Translate("UserNameCanNotBeLessThan2Characters");
            else if (this.passwordTextBox.Text.Length < 3)
                message = Language.Translate("PasswordCanNotContainAtLeast3Characters");

            if (!string.IsNullOrEmpty(message))
            {
                MessageBox.Show(message, Language.Translate("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }
    }
}
