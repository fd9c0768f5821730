using System;
using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // Pin attributes (Form1.8.cs pinattrclick). comboBox1 holds the angles, comboBox2 the sizes 0..3.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form14 : Form
    {
        public TextBox textBox2 = new TextBox(), textBox4 = new TextBox(), textBox5 = new TextBox();
        public ComboBox comboBox1 = new ComboBox(), comboBox2 = new ComboBox();
        public int dr;
        int y = 12;

        public Form14()
        {
            Text = "Pin attributes";
            Row("Layer (1-128):", textBox2, 100);
            Row("Pin number (1-32767):", textBox4, 100);
            Row("Pin name:", textBox5, 360);
            Row("Angle (degrees):", comboBox1, 100);
            Row("Pin size (0-3):", comboBox2, 100);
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
