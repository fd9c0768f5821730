/*
 * Shows a list of continuity-check lines that the caller adds, with one OK button that closes it;
 * nothing is returned.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Continuity check: listBox1 = the lines the caller adds; OK closes.
    public class Form34 : Form
    {
        public ListBox listBox1 = new ListBox();

        public Form34()
        {
            Dialog.Frame(this, "Continuity check", 440, 200, false);
            listBox1.SetBounds(10, 10, 420, 145);
            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(355, 165, 75, 25);
            ok.Click += delegate { Close(); };
            AcceptButton = ok;
            // The same button is both accept and cancel, so Enter and Escape both close the form.
            CancelButton = ok;
            Controls.AddRange(new Control[] { listBox1, ok });
        }
    }
}
