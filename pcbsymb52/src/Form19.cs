using System;
using System.Windows.Forms;

namespace pcbsymb52
{
    // Delete from library (Form1.Library.cs libdelclick): listBox1 holds the definition names; the caller reads SelectedIndex.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form19 : Dialog
    {
        public ListBox listBox1 = new ListBox();

        public Form19()
        {
            Text = "Delete from library";
            listBox1.Height = 260;
            Row("Definition to delete:", listBox1, 300);
            Buttons(532);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (listBox1.Items.Count > 0) listBox1.SelectedIndex = 0;
            base.OnLoad(e);
        }
    }
}
