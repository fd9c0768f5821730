using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Add copper pour: textBox1 = layer of the pour.
    public class Form6 : Form
    {
        public int dr;
        public TextBox textBox1 = new TextBox();

        public Form6()
        {
            Text = "Add copper pour";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(345, 83);
            Label caption1 = new Label();
            caption1.Text = "Copper pour layer (1-127):";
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
