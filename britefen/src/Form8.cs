/*
 * Builds the Locate symbol dialog: a reference-type list that the caller fills and a
 * reference-number box, both read back after OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Locate symbol: listBox1 = the 26 reference types (the caller fills them in), textBox1 = reference number.
    public class Form8 : Dialog
    {
        public ListBox listBox1 = new ListBox();
        public TextBox textBox1 = new TextBox();

        public Form8()
        {
            Frame(this, "Locate symbol", 260, 250, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "Reference type:";
            caption1.SetBounds(10, 12, 130, 20);
            // The list is 150 pixels high, starting at y = 12, and the reference number row below
            // it begins at y = 180.
            listBox1.SetBounds(145, 12, 105, 150);
            Label caption2 = new Label();
            caption2.Text = "Reference number:";
            caption2.SetBounds(10, 183, 130, 20);
            textBox1.SetBounds(145, 180, 105, 20);
            // The number row is added before the list; layout comes only from SetBounds, so this
            // order doesn't move anything on screen.
            Controls.AddRange(new Control[] { caption2, textBox1, caption1, listBox1 });
            Buttons(90, 215);
        }
    }
}
