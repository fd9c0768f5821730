using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // New symbol from already used list: a definition of the schematic's own library.
    public class Form33 : Dialog
    {
        /// <summary>
        /// The caller fills this list and reads the chosen index after the dialog closes.
        /// </summary>
        public ListBox listBox1 = new ListBox();

        public Form33()
        {
            Text = "New symbol";
            Frame(this, 340, 330);
            Controls.Add(new Label { Text = "Symbols already used:", Location = new Point(10, 10), AutoSize = true });
            listBox1.SetBounds(10, 30, 320, 255);
            Controls.Add(listBox1);
            Buttons(this, 170, 295);
        }
    }
}
