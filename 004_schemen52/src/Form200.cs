using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // Create new schematic sheet: the size of the sheet outline (0 = just scale to fit A4: no outline).
    public class Form200 : Form
    {
        public ComboBox comboBox1 = new ComboBox();

        public Form200()
        {
            Text = "Create new schematic sheet";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 90);
            Controls.Add(new Label { Text = "Sheet size:", Location = new Point(10, 15), AutoSize = true });
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.SetBounds(200, 12, 210, 20);
            Controls.Add(comboBox1);
            Button ok = new Button { Text = "OK", Location = new Point(250, 55), DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Location = new Point(335, 55), DialogResult = DialogResult.Cancel };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
