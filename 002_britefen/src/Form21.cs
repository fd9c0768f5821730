using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Pin swap: textBox1/textBox2 = the two pin numbers to swap.
    public class Form21 : Form
    {
        public int dr;
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();

        public Form21()
        {
            Text = "Pin swap";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(260, 111);
            Label caption1 = new Label();
            caption1.Text = "First pin number:";
            caption1.SetBounds(10, 15, 130, 20);
            textBox1.SetBounds(145, 12, 80, 20);
            Label caption2 = new Label();
            caption2.Text = "Second pin number:";
            caption2.SetBounds(10, 43, 130, 20);
            textBox2.SetBounds(145, 40, 80, 20);
            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(90, 76, 75, 25);
            ok.Click += delegate { dr = 1; Close(); };
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.SetBounds(175, 76, 75, 25);
            cancel.Click += delegate { dr = 0; Close(); };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { caption1, textBox1, caption2, textBox2, ok, cancel });
        }
    }
}
