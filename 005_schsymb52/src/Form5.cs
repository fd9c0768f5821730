using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // Picks the library definition to delete; the caller shows it again while none is chosen.
    public class Form5 : Form
    {
        public ListBox listBox1 = new ListBox();
        public int dr;

        public Form5()
        {
            Text = "Delete from library";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 330);
            Controls.Add(new Label { Text = "Definition to delete:", Location = new Point(10, 10), AutoSize = true });
            listBox1.SetBounds(10, 30, 320, 255);
            Controls.Add(listBox1);
            Button ok = new Button { Text = "OK", Location = new Point(170, 295) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(255, 295) };
            ok.Click += delegate { dr = 1; Close(); };
            cancel.Click += delegate { dr = 0; Close(); };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
