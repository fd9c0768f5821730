using System;
using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // What the dialogs laid out in rows share: a label and its control a row, options below them, OK and Cancel last.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Dialog : Form
    {
        public int dr;
        protected int y = 12;

        protected void Row(string label, Control c, int width)
        {
            Controls.Add(new Label { Text = label, Location = new Point(12, y + 3), AutoSize = true });
            // Only location and width are set, so the control keeps its own height, and the next
            // row starts that height plus 8 further down.
            c.SetBounds(220, y, width, 0, BoundsSpecified.Location | BoundsSpecified.Width);
            Controls.Add(c);
            y += c.Height + 8;
        }

        protected void Option(ButtonBase b, string text)
        {
            b.Text = text;
            b.SetBounds(12, y, 340, 24);
            Controls.Add(b);
            y += 28;
        }

        protected void Buttons(int width)
        {
            // For width 400, OK spans 216 to 296 and Cancel spans 308 to 388, which leaves 12
            // pixels on the right.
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

        /// <summary>
        /// dr is set as the dialog hides, so callers read it after ShowDialog returns. Closing any
        /// way but OK gives 0.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible) DialogResult = DialogResult.None;      // Mono keeps the last answer when a dialog is shown again
            else dr = DialogResult == DialogResult.OK ? 1 : 0;
            base.OnVisibleChanged(e);
        }
    }
}
