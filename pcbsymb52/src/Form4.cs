/*
 * Grid dialog with seven radio buttons, from freehand to full grid, created in snapmode order so
 * that the n-th button stands for snapmode n - 1; which one starts checked is not set here.
 */
using System.Windows.Forms;

namespace pcbsymb52
{
    // Grid (Form1.AutoPin.cs gridclick): radioButton1..7 = snapmode 0..6.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form4 : Dialog
    {
        public RadioButton radioButton1 = new RadioButton(), radioButton2 = new RadioButton(), radioButton3 = new RadioButton(),
        radioButton4 = new RadioButton(), radioButton5 = new RadioButton(), radioButton6 = new RadioButton(), radioButton7 = new RadioButton();

        public Form4()
        {
            Text = "Grid";
            Option(radioButton1, "Freehand");
            Option(radioButton2, "Tenth-grid");
            Option(radioButton3, "Fifth-grid");
            Option(radioButton4, "Quarter-grid");
            Option(radioButton5, "Third-grid");
            Option(radioButton6, "Half-grid");
            Option(radioButton7, "Full-grid");
            Buttons(360);
        }
    }
}
