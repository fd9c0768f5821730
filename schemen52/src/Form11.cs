/*
 * Symbol angle dialog built like the reference angle one: a list-only drop-down, empty here, and
 * OK and Cancel setting dr.
 */
using System.Windows.Forms;

namespace schemen52
{
    // Angle of the current symbol.
    public class Form11 : Dialog
    {
        public ComboBox comboBox1 = new ComboBox();

        public Form11()
        {
            Text = "Symbol angle";
            Frame(this, 420, 90);
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            Row(this, "Symbol angle (degrees):", comboBox1, 200, 12, 80);
            Buttons(this, 250, 55);
        }
    }
}
