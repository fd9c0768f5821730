/*
 * Builds the fixed Print dialog: three exclusive scale choices inside a group box and five
 * independent option boxes below it, all public fields that the caller reads after OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Blockmode Print: radioButton1..3 = zoom 1..3 (4x, 2x, actual size); checkBox1..5 = power plane, mirror Y,
    // mirror X, invert, landscape. OK sets dr = 1.
    public class Form35 : Dialog
    {
        public RadioButton radioButton1 = new RadioButton();
        public RadioButton radioButton2 = new RadioButton();
        public RadioButton radioButton3 = new RadioButton();
        public CheckBox checkBox1 = new CheckBox();
        public CheckBox checkBox2 = new CheckBox();
        public CheckBox checkBox3 = new CheckBox();
        public CheckBox checkBox4 = new CheckBox();
        public CheckBox checkBox5 = new CheckBox();

        public Form35()
        {
            Frame(this, "Print", 300, 250, taskbar: false);
            // The scale buttons go inside a GroupBox so they exclude only each other; the check
            // boxes below are independent of them and of each other.
            GroupBox scale = new GroupBox();
            scale.Text = "Scale";
            scale.SetBounds(10, 5, 280, 95);
            radioButton1.Text = "4 x actual size";
            radioButton1.SetBounds(10, 18, 260, 20);
            radioButton2.Text = "2 x actual size";
            radioButton2.SetBounds(10, 43, 260, 20);
            radioButton3.Text = "Actual size";
            radioButton3.SetBounds(10, 68, 260, 20);
            scale.Controls.AddRange(new Control[] { radioButton1, radioButton2, radioButton3 });
            // The array order ties checkBox1..5 to the labels in order. Rows sit at 105 + i * 22,
            // so the fifth (i = 4) is at y = 193 and ends at 213, just above the buttons at 215.
            CheckBox[] boxes = { checkBox1, checkBox2, checkBox3, checkBox4, checkBox5 };
            string[] names = { "Power plane", "Mirror Y", "Mirror X",
                "Invert (white on black)", "Landscape" };
            for (int i = 0; i < 5; i++)
            {
                boxes[i].Text = names[i];
                boxes[i].SetBounds(10, 105 + i * 22, 280, 20);
                Controls.Add(boxes[i]);
            }
            // The group box is added after the check boxes; its buttons sit in its own
            // coordinates, so y = 18 in the group means 23 on the form.
            Controls.AddRange(new Control[] { scale });
            Buttons(130, 215);
        }
    }
}
