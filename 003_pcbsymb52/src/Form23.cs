using System;
using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // Print (Form1.7.cs blockprintclick, Form1.quadpkg.cs wizardprint): radioButton1..3 = print zoom 1..3.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form23 : Form
    {
        public RadioButton radioButton1 = new RadioButton(), radioButton2 = new RadioButton(), radioButton3 = new RadioButton();
        public int dr;
        int y = 12;

        public Form23()
        {
            Text = "Print";
            Option(radioButton1, "Zoom 1 (4 x size)");
            Option(radioButton2, "Zoom 2 (2 x size)");
            Option(radioButton3, "Zoom 3 (actual size)");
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
