using System.Windows.Forms;

namespace pcbsymb52
{
    // Resist on/off (Form1.PadsTracks.cs trackresistclick): radioButton2 = resist off (set9).
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form11 : Dialog
    {
        public RadioButton radioButton1 = new RadioButton(), radioButton2 = new RadioButton();

        public Form11()
        {
            Text = "Resist";
            Option(radioButton1, "Resist on");
            Option(radioButton2, "Resist off");
            Buttons(360);
        }
    }
}
