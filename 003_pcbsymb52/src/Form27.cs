using System;
using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // SIL package wizard (Form1.10.cs silpackageclick). label9 shows the units; the combo boxes' SelectedIndex is the size
    // in mils; listBox1 holds the 26 reference types; radioButton1 = rectangular pads. OK sets dr = 1, Cancel leaves dr = 0.
    public class Form27 : Form
    {
        public Label label9 = new Label();
        public TextBox textBox1 = new TextBox(), textBox2 = new TextBox(), textBox6 = new TextBox(), textBox7 = new TextBox();
        public ComboBox comboBox1 = new ComboBox(), comboBox2 = new ComboBox(), comboBox3 = new ComboBox();
        public ListBox listBox1 = new ListBox();
        public RadioButton radioButton1 = new RadioButton();
        public int dr;
        int y = 12;

        public Form27()
        {
            Text = "SIL package";
            Row("Units:", label9, 140);
            Row("Pad pitch:", textBox1, 100);
            Row("Layer (1-128):", textBox2, 100);
            Row("Number of pads (1-100):", textBox6, 100);
            Row("Name:", textBox7, 300);
            Row("Pad width:", comboBox1, 140);
            Row("Pad height:", comboBox2, 140);
            Row("Hole size:", comboBox3, 140);
            listBox1.Height = 120;
            Row("Reference type:", listBox1, 140);
            Option(radioButton1, "Rectangular pads");
            Option(new RadioButton(), "Round pads");
            Buttons(532);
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
