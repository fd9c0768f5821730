using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Symbol angle: textBox1 = angle in degrees (the caller fills in the current one).
    public class Form18 : Form
    {
        public int dr;
        public TextBox textBox1 = new TextBox();

        public Form18()
        {
            Text = "Symbol angle";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(345, 83);
            Label caption1 = new Label();
            caption1.Text = "Symbol angle (0-359 degrees):";
            caption1.SetBounds(10, 15, 240, 20);
            textBox1.SetBounds(255, 12, 80, 20);
            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(175, 48, 75, 25);
            ok.Click += delegate { dr = 1; Close(); };
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.SetBounds(260, 48, 75, 25);
            cancel.Click += delegate { dr = 0; Close(); };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { caption1, textBox1, ok, cancel });
        }
    }
}
