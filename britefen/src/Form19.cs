using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // New symbol from already used list: listBox1 = the symbols in the board's library (the caller fills it in);
    // OK or a double click (dr = 1) takes the selected one.
    public class Form19 : Dialog
    {
        public ListBox listBox1 = new ListBox();

        public Form19()
        {
            Frame(this, "New symbol from already used list", 300, 300, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "Symbols already used:";
            caption1.SetBounds(10, 10, 280, 20);
            listBox1.SetBounds(10, 32, 280, 225);
            // A double click sets dr = 1 and closes at once, so it has the same effect as pressing
            // OK.
            listBox1.DoubleClick += delegate { dr = 1; Close(); };
            Controls.AddRange(new Control[] { caption1, listBox1 });
            Buttons(130, 265);
        }
    }
}
