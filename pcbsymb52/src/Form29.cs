using System.Windows.Forms;

namespace pcbsymb52
{
    // Units (pad attributes, repeat pad and the wizards): radioButton1 = inches, otherwise millimetres.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form29 : Dialog
    {
        public RadioButton radioButton1 = new RadioButton();

        public Form29()
        {
            Text = "Units";
            Option(radioButton1, "Inches");
            Option(new RadioButton(), "Millimetres");
            Buttons(360);
        }
    }
}
