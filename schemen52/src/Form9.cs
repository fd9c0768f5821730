/*
 * One drop-down list of tag angles; DropDownList limits the choice to the listed angles, with no
 * typed input.
 */
using System.Windows.Forms;

namespace schemen52
{
    // Tag angle of the current line.
    public class Form9 : Dialog
    {
        public ComboBox comboBox1 = new ComboBox();

        public Form9()
        {
            Text = "Tag angle";
            Frame(this, 420, 90);
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            Row(this, "Tag angle (degrees):", comboBox1, 200, 12, 80);
            Buttons(this, 250, 55);
        }
    }
}
