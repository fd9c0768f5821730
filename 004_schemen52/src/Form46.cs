using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // Print: printer resolution, sheet size the block is scaled to, landscape.
    public class Form46 : Form
    {
        public ComboBox comboBox1 = new ComboBox();
        public ComboBox comboBox2 = new ComboBox();
        public CheckBox checkBox1 = new CheckBox { Text = "Landscape" };

        public Form46()
        {
            Text = "Print";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 150);
            Controls.Add(new Label { Text = "Printer resolution:", Location = new Point(10, 15), AutoSize = true });
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.SetBounds(150, 12, 260, 20);
            Controls.Add(comboBox1);
            Controls.Add(new Label { Text = "Sheet size:", Location = new Point(10, 45), AutoSize = true });
            comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox2.SetBounds(150, 42, 260, 20);
            Controls.Add(comboBox2);
            checkBox1.SetBounds(150, 72, 200, 24);
            Controls.Add(checkBox1);
            Button ok = new Button { Text = "OK", Location = new Point(250, 115), DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Location = new Point(335, 115), DialogResult = DialogResult.Cancel };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
