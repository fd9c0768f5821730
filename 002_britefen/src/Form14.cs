using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // New text: textBox1 = the text string.
    public class Form14 : Form
    {
        public int dr;
        public TextBox textBox1 = new TextBox();

        public Form14()
        {
            Text = "New text";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(365, 83);
            Label caption1 = new Label();
            caption1.Text = "Text:";
            caption1.SetBounds(10, 15, 40, 20);
            textBox1.SetBounds(55, 12, 300, 20);
            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(195, 48, 75, 25);
            ok.Click += delegate { dr = 1; Close(); };
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.SetBounds(280, 48, 75, 25);
            cancel.Click += delegate { dr = 0; Close(); };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { caption1, textBox1, ok, cancel });
        }
    }
}
