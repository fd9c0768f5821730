using System;
using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // Clear the work area (Form1.9.cs libnewclick, libscanclick): asked when the definition being edited is not empty.
    // OK sets dr = 1 (go on and clear it), Cancel leaves dr = 0.
    public class Form18 : Form
    {
        public int dr;
        int y = 12;

        public Form18()
        {
            Text = "Library definitions";
            Controls.Add(new Label { Text = "The definition being edited will be cleared. Continue?", Location = new Point(12, 15), AutoSize = true });
            y = 44;
            Buttons(400);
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
