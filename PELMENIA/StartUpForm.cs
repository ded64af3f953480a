/*
 * Manages a single static splash window used during startup. ShowForm(true) creates and shows it
 * unless one already exists. ShowForm(false) closes and disposes it, clears the static reference
 * and enables the main form. The static setters forward text to the open instance and do nothing
 * when none is shown. The property setters call DoEvents so that new text repaints while startup
 * work keeps the UI thread busy.
 */
using System;
using System.Windows.Forms;

namespace PELMENIA
{
    public partial class StartUpForm : Form
    {
        #region PRIVATE FIELDS

            /// <summary>
            /// The only instance; null means that no splash is shown.
            /// </summary>
            private static StartUpForm m_form;

        #endregion

        #region PUBLIC PROPERTIES

            public string Message
            {
                get 
                {
                    return MessageLabel.Text;
                }
                set
                {
                    MessageLabel.Text = value;
                    Application.DoEvents();
                }
            }

            public string Version
            {
                get 
                {
                    return VersionLabel.Text;
                }

                set
                {
                    VersionLabel.Text = value;
                    Application.DoEvents();
                }
            }

        #endregion
    
        #region PUBLIC FUNCTIONS

            public StartUpForm()
            {
                InitializeComponent();
            }

            public static void ShowForm(bool show)
            {
                ShowForm(show, null, null);
            }

            public static void ShowForm(bool show, string message, string version)
            {
                if (show)
                {
                    // A second show request while a splash is open is ignored, so it does not
                    // update the message or version.
                    if (m_form != null) 
                        return;

                    m_form = new StartUpForm();
                    m_form.FormBorderStyle = FormBorderStyle.None;
                    m_form.Message = String.IsNullOrEmpty(message) ? String.Empty : message;
                    m_form.Version = String.IsNullOrEmpty(version) ? String.Empty : version;
                    m_form.Show();
                    Application.DoEvents();
                }
                else
                {
                    if (m_form == null) 
                        return;

                    m_form.Close();
                    m_form.Dispose();
                    m_form = null;

                    // Closing the splash also enables the main form.
                    Program.MF.Enabled = true;
                }
            }

            public static void SetVersion(string s)
            {
                if (m_form == null) return;
                m_form.Version = s;
            }

            public static void SetMessage(string s)
            {
                if (m_form == null) return;
                // Sets both the window caption and the message label.
                m_form.Text = m_form.Message = s;
            }

            public static void SetOwner(Form owner)
            {
                if (m_form == null) return;
                m_form.Owner = owner;
            }
        #endregion
    }
}
