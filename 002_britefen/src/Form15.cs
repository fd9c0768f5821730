using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Blockmode Erase: OK (dr = 1) erases what is inside the block.
    public class Form15 : Form
    {
        public int dr;

        public Form15()
        {
            Text = "Erase block";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 100);
            Label message = new Label();
            message.Text = "Erase everything inside the block?";
            message.SetBounds(10, 12, 280, 40);
            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(130, 62, 75, 25);
            ok.Click += delegate { dr = 1; Close(); };
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.SetBounds(215, 62, 75, 25);
            cancel.Click += delegate { dr = 0; Close(); };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { message, ok, cancel });
        }
    }
}
