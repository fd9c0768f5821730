using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // Locate symbol: reference type and number of the symbol to find.
    public class Form16 : Form
    {
        public ListBox listBox1 = new ListBox();
        public TextBox textBox1 = new TextBox();
        public int dr;

        public Form16()
        {
            Text = "Locate symbol";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 360);
            Controls.Add(new Label { Text = "Reference type:", Location = new Point(10, 10), AutoSize = true });
            listBox1.SetBounds(10, 30, 320, 255);
            Controls.Add(listBox1);
            Controls.Add(new Label { Text = "Reference number:", Location = new Point(10, 298), AutoSize = true });
            textBox1.SetBounds(200, 295, 80, 20);
            Controls.Add(textBox1);
            Button ok = new Button { Text = "OK", Location = new Point(170, 325) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(255, 325) };
            ok.Click += delegate { dr = 1; Close(); };
            cancel.Click += delegate { dr = 0; Close(); };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            ActiveControl = textBox1;
        }
    }
}
