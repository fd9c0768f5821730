/*
 * Library scan step: three radio buttons choose the next definition, the previous one, or leaving
 * with the current one. Dialog's OK and Cancel set dr to 1 or 0.
 */
using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // Scan library: show the next or previous definition, or exit keeping the one shown (Cancel clears it).
    public class Form22 : Dialog
    {
        public RadioButton radioButton1 = new RadioButton { Text = "Next definition" };
        public RadioButton radioButton2 = new RadioButton { Text = "Previous definition" };
        public RadioButton radioButton3 = new RadioButton { Text = "Exit, keep this definition" };

        public Form22()
        {
            Text = "Scan library";
            // The frame is set up here without Frame, so the form keeps the default start position
            // instead of centring on its parent.
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(260, 150);
            RadioButton[] buttons = { radioButton1, radioButton2, radioButton3 };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].SetBounds(20, 10 + i * 30, 230, 24);
                Controls.Add(buttons[i]);
            }
            Buttons(90, 115);
        }
    }
}
