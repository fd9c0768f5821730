using System;
using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // Repeat pad with place relative (Form1.5.cs padreprelclick). label4 shows the units;
    // radioButton2 makes the X shift negative, radioButton3 the Y shift.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form12 : Form
    {
        public Label label4 = new Label();
        public TextBox textBox1 = new TextBox(), textBox2 = new TextBox(), textBox3 = new TextBox();
        public RadioButton radioButton1 = new RadioButton(), radioButton2 = new RadioButton(), radioButton3 = new RadioButton();
        public int dr;
        int y = 12;

        public Form12()
        {
            Text = "Repeat pad";
            Row("Units:", label4, 140);
            Row("X shift:", textBox1, 100);
            Row("Y shift:", textBox2, 100);
            Row("Number of repeats:", textBox3, 100);
            Option(radioButton1, "X shift positive (+)");
            Option(radioButton2, "X shift negative (-)");
            GroupBox ydirection = new GroupBox { Text = "Y direction", Bounds = new Rectangle(12, y, 356, 76) };
            radioButton3.Text = "Y shift negative (-)";
            radioButton3.SetBounds(12, 20, 300, 24);
            ydirection.Controls.Add(radioButton3);
            ydirection.Controls.Add(new RadioButton { Text = "Y shift positive (+)", Bounds = new Rectangle(12, 46, 300, 24) });
            Controls.Add(ydirection);
            y += 84;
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
