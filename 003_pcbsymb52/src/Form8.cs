using System;
using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // Pad attributes (Form1.7.cs padattrclick). label1 shows the units; the combo boxes' SelectedIndex is the size in mils.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form8 : Form
    {
        public Label label1 = new Label();
        public TextBox textBox1 = new TextBox();
        public ComboBox comboBox1 = new ComboBox(), comboBox2 = new ComboBox(), comboBox3 = new ComboBox();
        public RadioButton radioButton1 = new RadioButton(), radioButton2 = new RadioButton();
        public int dr;
        int y = 12;

        public Form8()
        {
            Text = "Pad attributes";
            Row("Units:", label1, 140);
            Row("Layer (1-128):", textBox1, 100);
            Row("Pad width:", comboBox1, 140);
            Row("Pad height:", comboBox2, 140);
            Row("Hole size:", comboBox3, 140);
            Option(radioButton1, "Round pad");
            Option(radioButton2, "Rectangular pad");
            Buttons(380);
        }

        void Row(string label, Control c, int width)
        {
            Controls.Add(new Label { Text = label, Location = new Point(12, y + 3), AutoSize = true });
            c.SetBounds(220, y, width, 0, BoundsSpecified.Location | BoundsSpecified.Width);
            Controls.Add(c);
            y += c.Height + 8;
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
