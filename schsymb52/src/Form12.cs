/*
 * Reference type chooser: one list box under a label, with Dialog's OK and Cancel below it setting
 * dr to 1 or 0 before the dialog closes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // Picks the reference type (one of the 26 names of schem.rf$).
    public class Form12 : Dialog
    {
        public ListBox listBox1 = new ListBox();

        public Form12()
        {
            Text = "Reference type";
            Frame(this, 340, 330);
            Controls.Add(new Label { Text = "Reference type of the current reference:", Location = new Point(10, 10), AutoSize = true });
            listBox1.SetBounds(10, 30, 320, 255);
            Controls.Add(listBox1);
            Buttons(170, 295);
        }
    }
}
