using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // Imperial/Metric converter: Convert writes the result into the other box and the form is shown again; Close ends.
    public class Form31 : Form
    {
        public RadioButton radioButton1 = new RadioButton { Text = "Thou to mm" };
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();
        public int dr;

        public Form31()
        {
            Text = "Imperial/Metric converter";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 150);
            RadioButton radioButton2 = new RadioButton { Text = "mm to thou" };
            radioButton2.SetBounds(200, 10, 150, 24);
            Controls.Add(radioButton2);
            radioButton1.SetBounds(10, 10, 150, 24);
            Controls.Add(radioButton1);
            Controls.Add(new Label { Text = "Thou:", Location = new Point(10, 48), AutoSize = true });
            textBox1.SetBounds(200, 45, 120, 20);
            Controls.Add(textBox1);
            Controls.Add(new Label { Text = "mm:", Location = new Point(10, 78), AutoSize = true });
            textBox2.SetBounds(200, 75, 120, 20);
            Controls.Add(textBox2);
            Button ok = new Button { Text = "Convert", Location = new Point(250, 115) };
            Button cancel = new Button { Text = "Close", Location = new Point(335, 115) };
            ok.Click += delegate { dr = 1; Close(); };
            cancel.Click += delegate { dr = 0; Close(); };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            ActiveControl = textBox1;
            // the caller shows this form again after OK: closing it with the window's X is a cancel
            VisibleChanged += delegate { if (Visible) dr = 0; };
        }
    }
}
