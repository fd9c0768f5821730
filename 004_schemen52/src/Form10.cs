using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // Attributes of the current text: string, angle, size (8-65535), width (1-2000).
    public class Form10 : Form
    {
        public TextBox textBox1 = new TextBox();
        public ComboBox comboBox1 = new ComboBox();
        public TextBox textBox3 = new TextBox();
        public TextBox textBox4 = new TextBox();
        public int dr;

        public Form10()
        {
            Text = "Text attributes";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 180);
            Controls.Add(new Label { Text = "Text:", Location = new Point(10, 15), AutoSize = true });
            textBox1.SetBounds(200, 12, 210, 20);
            Controls.Add(textBox1);
            Controls.Add(new Label { Text = "Angle (degrees):", Location = new Point(10, 45), AutoSize = true });
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.SetBounds(200, 42, 80, 20);
            Controls.Add(comboBox1);
            Controls.Add(new Label { Text = "Size (8-65535):", Location = new Point(10, 75), AutoSize = true });
            textBox3.SetBounds(200, 72, 80, 20);
            Controls.Add(textBox3);
            Controls.Add(new Label { Text = "Width (1-2000):", Location = new Point(10, 105), AutoSize = true });
            textBox4.SetBounds(200, 102, 80, 20);
            Controls.Add(textBox4);
            Button ok = new Button { Text = "OK", Location = new Point(250, 145) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(335, 145) };
            ok.Click += delegate { dr = 1; Close(); };
            cancel.Click += delegate { dr = 0; Close(); };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            // the caller shows this form again after OK: closing it with the window's X is a cancel
            VisibleChanged += delegate { if (Visible) dr = 0; };
        }
    }
}
