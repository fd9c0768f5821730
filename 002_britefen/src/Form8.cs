using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Locate symbol: listBox1 = the 26 reference types (the caller fills them in), textBox1 = reference number.
    public class Form8 : Form
    {
        public int dr;
        public ListBox listBox1 = new ListBox();
        public TextBox textBox1 = new TextBox();

        public Form8()
        {
            Text = "Locate symbol";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(260, 250);
            Label caption1 = new Label();
            caption1.Text = "Reference type:";
            caption1.SetBounds(10, 12, 130, 20);
            listBox1.SetBounds(145, 12, 105, 150);
            Label caption2 = new Label();
            caption2.Text = "Reference number:";
            caption2.SetBounds(10, 183, 130, 20);
            textBox1.SetBounds(145, 180, 105, 20);
            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(90, 215, 75, 25);
            ok.Click += delegate { dr = 1; Close(); };
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.SetBounds(175, 215, 75, 25);
            cancel.Click += delegate { dr = 0; Close(); };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { caption2, textBox1, caption1, listBox1, ok, cancel });
        }
    }
}
