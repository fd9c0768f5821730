using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // New pcb, Clear pcb, Gerber import, Forward annotate: OK (dr = 1) clears the current board.
    public class Form7 : Form
    {
        public int dr;

        public Form7()
        {
            Text = "Clear PCB";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 100);
            Label message = new Label();
            message.Text = "This clears the current PCB.\nContinue?";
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
