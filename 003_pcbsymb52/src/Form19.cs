using System;
using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // Delete from library (Form1.9.cs libdelclick): listBox1 holds the definition names; the caller reads SelectedIndex.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form19 : Form
    {
        public ListBox listBox1 = new ListBox();
        public int dr;
        int y = 12;

        public Form19()
        {
            Text = "Delete from library";
            listBox1.Height = 260;
            Row("Definition to delete:", listBox1, 300);
            Buttons(532);
        }

        void Row(string label, Control c, int width)
        {
            Controls.Add(new Label { Text = label, Location = new Point(12, y + 3), AutoSize = true });
            c.SetBounds(220, y, width, 0, BoundsSpecified.Location | BoundsSpecified.Width);
            Controls.Add(c);
            y += c.Height + 8;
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

        protected override void OnLoad(EventArgs e)
        {
            if (listBox1.Items.Count > 0) listBox1.SelectedIndex = 0;
            base.OnLoad(e);
        }
    }
}
