/*
 * Builds a thou/millimetre converter form with a direction choice and two value boxes. Convert and
 * Close come from Answers; the caller does the conversion and shows the form again each time, as
 * the comment below says.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Thou <-> millimetres converter. Convert (dr = 1) returns to the caller, which fills the other box
    // and shows the form again; Close (dr = 0) ends.
    public class Form311 : Dialog
    {
        public RadioButton radioButton1 = new RadioButton();
        public RadioButton radioButton2 = new RadioButton();
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();

        public Form311()
        {
            // The labels are locals because the caller only needs the radio buttons and the two
            // text boxes.
            Label label1 = new Label();
            Label label2 = new Label();
            Frame(this, "Thou / millimetres", 320, 190);
            radioButton1.Text = "Thou to millimetres";
            radioButton1.SetBounds(12, 12, 290, 22);
            radioButton2.Text = "Millimetres to thou";
            radioButton2.SetBounds(12, 36, 290, 22);
            label1.Text = "Thou:";
            label1.SetBounds(12, 75, 120, 18);
            textBox1.SetBounds(138, 72, 170, 22);
            label2.Text = "Millimetres:";
            label2.SetBounds(12, 107, 120, 18);
            textBox2.SetBounds(138, 104, 170, 22);
            Controls.AddRange(new Control[] { radioButton1, radioButton2, label1, textBox1, label2, textBox2 });
            // Answers gets custom captions here in place of its default ones, so the first button
            // reads Convert and the second Close.
            Answers(138, 152, "Convert", "Close");
            // Focus starts in the thou box, so the user can type a value at once without clicking.
            ActiveControl = textBox1;
        }
    }
}
