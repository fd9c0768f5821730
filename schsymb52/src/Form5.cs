using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // Picks the library definition to delete; the caller shows it again while none is chosen.
    public class Form5 : Dialog
    {
        /// <summary>
        /// Public so the caller can fill it and read SelectedIndex, which is -1 while nothing is
        /// chosen.
        /// </summary>
        public ListBox listBox1 = new ListBox();

        public Form5()
        {
            Text = "Delete from library";
            Frame(this, 340, 330);
            Controls.Add(new Label { Text = "Definition to delete:", Location = new Point(10, 10), AutoSize = true });
            listBox1.SetBounds(10, 30, 320, 255);
            Controls.Add(listBox1);
            Buttons(170, 295);
        }
    }
}
