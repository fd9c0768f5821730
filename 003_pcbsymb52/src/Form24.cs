using System;
using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // Scan library (Form1.9.cs libscanclick), shown again for every definition.
    // OK sets dr = 1 (go to the next or previous definition, or stop and keep this one); Cancel leaves dr = 0 (stop and clear).
    public class Form24 : Form
    {
        public RadioButton radioButton1 = new RadioButton(), radioButton2 = new RadioButton(), radioButton3 = new RadioButton();
        public int dr;
        int y = 12;

        public Form24()
        {
            Text = "Scan library";
            Option(radioButton1, "Next definition");
            Option(radioButton2, "Previous definition");
            Option(radioButton3, "Stop and keep this definition");
            Controls.Add(new Label { Text = "Cancel stops and clears the definition.", Location = new Point(12, y + 4), AutoSize = true });
            y += 28;
            Buttons(360);
        }

        void Option(ButtonBase b, string text)
        {
            b.Text = text;
            b.SetBounds(12, y, 340, 24);
            Controls.Add(b);
            y += 28;
        }

        void Buttons(int width)
        {
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(width - 184, y + 4, 80, 28) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(width - 92, y + 4, 80, 28) };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(width, y + 44);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible) DialogResult = DialogResult.None;      // Mono keeps the last answer when a dialog is shown again
            else dr = DialogResult == DialogResult.OK ? 1 : 0;
            base.OnVisibleChanged(e);
        }
    }
}
