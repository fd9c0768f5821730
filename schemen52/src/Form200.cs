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
            Dialog.Frame(this, 420, 90);
            // Sizes can only be picked from the list, never typed, and this form adds none itself.
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            Dialog.Row(this, "Sheet size:", comboBox1, 200, 12, 210);
            Dialog.Buttons(this, 250, 55);
        }
    }
}
