/*
 * Lists the previously used schematic files in a wide list box for the user to pick from, inside
 * the shared Dialog frame and buttons.
 */
using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // Load previous file: one of the schematics loaded or saved before.
    public class Form5 : Form
    {
        public ListBox listBox1 = new ListBox();

        public Form5()
        {
            Text = "Load previous file";
            Dialog.Frame(this, 520, 300);
            Controls.Add(new Label { Text = "Previous files:", Location = new Point(10, 10), AutoSize = true });
            listBox1.SetBounds(10, 30, 500, 220);
            Controls.Add(listBox1);
            // Paths wider than the 500-pixel box get a horizontal scroll bar instead of being cut
            // off.
            listBox1.HorizontalScrollbar = true;
            Dialog.Buttons(this, 350, 265);
        }
    }
}
