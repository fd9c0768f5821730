using System;
using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // Text attributes (Form1c.cs textattrclick). comboBox1 holds the angles "0", "90", "180", "270".
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form13 : Form
    {
        public TextBox textBox1 = new TextBox(), textBox3 = new TextBox(), textBox4 = new TextBox(), textBox5 = new TextBox();
        public ComboBox comboBox1 = new ComboBox();
        public int dr;
        int y = 12;

        public Form13()
        {
            Text = "Text attributes";
            Row("Text:", textBox1, 360);
            Row("Size (8-65535):", textBox3, 100);
            Row("Width (1-2000):", textBox4, 100);
            Row("Layer (0-127):", textBox5, 100);
            Row("Angle (degrees):", comboBox1, 100);
            Buttons(592);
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
    }
}
