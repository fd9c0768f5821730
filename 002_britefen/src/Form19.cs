using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // New symbol from already used list: listBox1 = the symbols in the board's library (the caller fills it in);
    // OK or a double click (dr = 1) takes the selected one.
    public class Form19 : Form
    {
        public int dr;
        public ListBox listBox1 = new ListBox();

        public Form19()
        {
            Text = "New symbol from already used list";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 300);
            Label caption1 = new Label();
            caption1.Text = "Symbols already used:";
            caption1.SetBounds(10, 10, 280, 20);
            listBox1.SetBounds(10, 32, 280, 225);
            listBox1.DoubleClick += delegate { dr = 1; Close(); };
            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(130, 265, 75, 25);
            ok.Click += delegate { dr = 1; Close(); };
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.SetBounds(215, 265, 75, 25);
            cancel.Click += delegate { dr = 0; Close(); };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { caption1, listBox1, ok, cancel });
        }
    }
}
