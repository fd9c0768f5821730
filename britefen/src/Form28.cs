/*
 * Builds a fixed-size Grid dialog with seven stacked radio buttons in public fields, which the
 * caller reads after the dialog closes to learn the chosen snap setting.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Ctrl G - Grid: radioButton1..7 = snapmode 0..6 (freehand, tenth ... full grid); OK sets dr = 1.
    public class Form28 : Dialog
    {
        public RadioButton radioButton1 = new RadioButton();
        public RadioButton radioButton2 = new RadioButton();
        public RadioButton radioButton3 = new RadioButton();
        public RadioButton radioButton4 = new RadioButton();
        public RadioButton radioButton5 = new RadioButton();
        public RadioButton radioButton6 = new RadioButton();
        public RadioButton radioButton7 = new RadioButton();

        public Form28()
        {
            Frame(this, "Grid", 260, 225, taskbar: false);
            // The array order decides which field gets which label and which row, so reordering it
            // changes which field stands for which snap choice.
            RadioButton[] radios = { radioButton1, radioButton2, radioButton3, radioButton4, radioButton5, radioButton6, radioButton7 };
            string[] names = { "Freehand", "Tenth grid (10 thou)", "Fifth grid (20 thou)", "Quarter grid (25 thou)",
                "Third grid (33 thou)", "Half grid (50 thou)", "Full grid (100 thou)" };
            for (int i = 0; i < 7; i++)
            {
                radios[i].Text = names[i];
                // Rows are 25 pixels apart, so the seventh row (i = 6) starts at y = 160 and ends
                // at 180, just above the buttons at y = 190.
                radios[i].SetBounds(10, 10 + i * 25, 240, 20);
                Controls.Add(radios[i]);
            }
            Buttons(90, 190);
        }
    }
}
