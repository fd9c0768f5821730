using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // Tag angle of the current line.
    public class Form9 : Form
    {
        public ComboBox comboBox1 = new ComboBox();
        public int dr;

        public Form9()
        {
            Text = "Tag angle";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 90);
            Controls.Add(new Label { Text = "Tag angle (degrees):", Location = new Point(10, 15), AutoSize = true });
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.SetBounds(200, 12, 80, 20);
            Controls.Add(comboBox1);
            Button ok = new Button { Text = "OK", Location = new Point(250, 55) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(335, 55) };
            ok.Click += delegate { dr = 1; Close(); };
            cancel.Click += delegate { dr = 0; Close(); };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
