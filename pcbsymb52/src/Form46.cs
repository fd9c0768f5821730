/*
 * Print dialog with one drop-down for the printer resolution and OK and Cancel buttons. When the
 * form is shown modally, each button's DialogResult closes it, so no click handlers are needed.
 */
using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // Print (Form1.Blockmode.cs blockprintclick, Form1.quadpkg.cs wizardprint): the printer resolution to print with; the caller
    // reads comboBox1.SelectedIndex. OK gives DialogResult.OK, Cancel DialogResult.Cancel.
    public class Form46 : Form
    {
        public ComboBox comboBox1 = new ComboBox();

        public Form46()
        {
            Text = "Print";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 90);
            Controls.Add(new Label { Text = "Printer resolution:", Location = new Point(10, 15), AutoSize = true });
            // No items are added here, so SelectedIndex stays -1 until the list is filled and an
            // entry is chosen.
            comboBox1.SetBounds(150, 12, 260, 20);
            Controls.Add(comboBox1);
            Button ok = new Button { Text = "OK", Location = new Point(250, 55), DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Location = new Point(335, 55), DialogResult = DialogResult.Cancel };
            Controls.Add(ok);
            Controls.Add(cancel);
            // Enter acts as OK and Escape as Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
