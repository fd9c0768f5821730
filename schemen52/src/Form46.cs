/*
 * Print settings window: two drop-down lists for printer resolution and sheet size, plus a
 * landscape check box. The form derives from Form rather than Dialog, so it is laid out with
 * Dialog's static helpers.
 */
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
            Dialog.Frame(this, 420, 150);
            // DropDownList allows only a pick from the items put in the list, with no typing.
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            Dialog.Row(this, "Printer resolution:", comboBox1, 150, 12, 260);
            comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
            Dialog.Row(this, "Sheet size:", comboBox2, 150, 42, 260);
            checkBox1.SetBounds(150, 72, 200, 24);
            Controls.Add(checkBox1);
            Dialog.Buttons(this, 250, 115);
        }
    }
}
