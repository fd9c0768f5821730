using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Round track corner: label1 = allowed radius (set by the caller), textBox1 = corner radius.
    public class Form31 : Form
    {
        public int dr;
        public Label label1 = new Label();
        public TextBox textBox1 = new TextBox();

        public Form31()
        {
            Text = "Round track corner";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(260, 109);
            label1.Text = "Corner radius";
            label1.SetBounds(10, 12, 235, 20);
            textBox1.SetBounds(10, 38, 80, 20);
            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(90, 74, 75, 25);
            ok.Click += delegate { dr = 1; Close(); };
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.SetBounds(175, 74, 75, 25);
            cancel.Click += delegate { dr = 0; Close(); };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { label1, textBox1, ok, cancel });
        }
    }
}
