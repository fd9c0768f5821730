using System.Windows.Forms;

namespace pcbsymb52
{
    // Print (Form1.Blockmode.cs blockprintclick, Form1.quadpkg.cs wizardprint): radioButton1..3 = print zoom 1..3.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form23 : Dialog
    {
        public RadioButton radioButton1 = new RadioButton(), radioButton2 = new RadioButton(), radioButton3 = new RadioButton();

        public Form23()
        {
            Text = "Print";
            Option(radioButton1, "Zoom 1 (4 x size)");
            Option(radioButton2, "Zoom 2 (2 x size)");
            Option(radioButton3, "Zoom 3 (actual size)");
            Buttons(360);
        }
    }
}
