/*
 * Offers an inches or millimetres choice for the sizes that follow; the caller reads which radio
 * button is checked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Units for the sizes that follow: inches (radioButton1) or millimetres (radioButton2).
    public class Form44 : Dialog
    {
        public RadioButton radioButton1 = new RadioButton();
        public RadioButton radioButton2 = new RadioButton();

        public Form44()
        {
            Frame(this, "Units", 320, 110);
            radioButton1.Text = "Inches";
            radioButton1.SetBounds(12, 12, 200, 22);
            radioButton2.Text = "Millimetres";
            radioButton2.SetBounds(12, 38, 200, 22);
            // Both buttons share the form as their container, so they exclude each other; this
            // code checks neither of them.
            Controls.AddRange(new Control[] { radioButton1, radioButton2 });
            Answers(138, 72);
        }
    }
}
