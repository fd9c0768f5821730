/*
 * Grid snap chooser: seven radio buttons, from Freehand to Full-Grid, stacked in one column.
 * Dialog's OK and Cancel set dr to 1 or 0.
 */
using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // Snap to grid (snapmode 0-6).
    public class Form14 : Dialog
    {
        public RadioButton radioButton1 = new RadioButton { Text = "Freehand" };
        public RadioButton radioButton2 = new RadioButton { Text = "Tenth-Grid" };
        public RadioButton radioButton3 = new RadioButton { Text = "Fifth-Grid" };
        public RadioButton radioButton4 = new RadioButton { Text = "Quarter-Grid" };
        public RadioButton radioButton5 = new RadioButton { Text = "Third-Grid" };
        public RadioButton radioButton6 = new RadioButton { Text = "Half-Grid" };
        public RadioButton radioButton7 = new RadioButton { Text = "Full-Grid" };

        public Form14()
        {
            Text = "Grid";
            Frame(this, 260, 290);
            Controls.Add(new Label { Text = "Snap to:", Location = new Point(10, 10), AutoSize = true });
            // All seven share the form as their container, so checking one clears the rest. The
            // array order is the top-to-bottom order on screen.
            RadioButton[] buttons = { radioButton1, radioButton2, radioButton3, radioButton4, radioButton5, radioButton6, radioButton7 };
            for (int i = 0; i < buttons.Length; i++)
            {
                // The buttons start at y 35 and step by 30, so the seventh is at 215, above the OK
                // and Cancel row at 255.
                buttons[i].SetBounds(20, 35 + i * 30, 200, 24);
                Controls.Add(buttons[i]);
            }
            Buttons(90, 255);
        }
    }
}
