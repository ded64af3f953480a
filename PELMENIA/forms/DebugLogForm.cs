/*
 * Shows log text in a read-only one-column grid; Add appends each text as a new row and Clear
 * removes all rows.
 */
namespace PELMENIA.forms
{
    using System.Windows.Forms;

    public partial class DebugLogForm : Form
    {
        public DebugLogForm()
        {
            this.InitializeComponent();
        }

        public void Add(string text)
        {
            this.log.Rows.Add(new object[] { text });
        }

        public void Clear()
        {
            this.log.Rows.Clear();
        }
    }
}
