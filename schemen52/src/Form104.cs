/*
 * Reference angle dialog: one list-only drop-down, left empty here, with OK and Cancel answering
 * through dr.
 */
using System.Windows.Forms;

namespace schemen52
{
    // Angle of the reference text of the current symbol.
    public class Form104 : Dialog
    {
        public ComboBox comboBox1 = new ComboBox();

        public Form104()
        {
            Text = "Reference angle";
            Frame(this, 420, 90);
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            Row(this, "Reference angle (degrees):", comboBox1, 200, 12, 80);
            Buttons(this, 250, 55);
        }
    }
}
