/*
 * Lists recent boards that the caller fills in. OK or Cancel closes the form through DialogResult,
 * and the caller reads the chosen item from the public list box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Load previous file: listBox1 holds the recent boards. OK = DialogResult.OK with the chosen item.
    public class Form55 : Form
    {
        public ListBox listBox1 = new ListBox();

        public Form55()
        {
            Label label1 = new Label();
            Button button1 = new Button();
            Button button2 = new Button();
            Dialog.Frame(this, "Load previous file", 560, 340);
            label1.Text = "Recent files:";
            label1.SetBounds(12, 12, 536, 18);
            listBox1.SetBounds(12, 32, 536, 260);
            button1.Text = "OK";
            // Clicking OK returns DialogResult.OK even if no item is selected, so the caller must
            // check the selection itself.
            button1.DialogResult = DialogResult.OK;
            button1.SetBounds(378, 302, 80, 26);
            button2.Text = "Cancel";
            button2.DialogResult = DialogResult.Cancel;
            button2.SetBounds(468, 302, 80, 26);
            Controls.AddRange(new Control[] { label1, listBox1, button1, button2 });
            AcceptButton = button1;
            CancelButton = button2;
            // The list box starts with focus, so the arrow keys move through the files at once and
            // Enter takes the selection through AcceptButton.
            ActiveControl = listBox1;
        }
    }
}
