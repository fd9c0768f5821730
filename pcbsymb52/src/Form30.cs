/*
 * Lays out the quad package dialog from top to bottom: rows for units, pitch, row spacing, layer,
 * pads per side, name, the three pad sizes and the reference list, then the two pad-shape choices,
 * then a group of four radio buttons for the pin-1 turn, and the buttons last. No field is filled
 * or checked in this form.
 */
using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // Quad package wizard (Form1.quadpkg.cs). label1 shows the units; the combo boxes' SelectedIndex is the size in mils;
    // listBox1 holds the 26 reference types; radioButton10..13 turn the pin numbering by 0, 90, 180, 270 degrees.
    // OK sets dr = 1, Cancel leaves dr = 0.
    public class Form30 : Dialog
    {
        public Label label1 = new Label();
        public TextBox textBox1 = new TextBox(), textBox2 = new TextBox(), textBox3 = new TextBox(), textBox7 = new TextBox(), textBox8 = new TextBox();
        public ComboBox comboBox1 = new ComboBox(), comboBox2 = new ComboBox(), comboBox3 = new ComboBox();
        public ListBox listBox1 = new ListBox();
        public RadioButton radioButton1 = new RadioButton(), radioButton2 = new RadioButton(),
        radioButton10 = new RadioButton(), radioButton11 = new RadioButton(), radioButton12 = new RadioButton(), radioButton13 = new RadioButton();

        public Form30()
        {
            Text = "Quad package";
            Row("Units:", label1, 140);
            Row("Pad pitch (vertical):", textBox1, 100);
            Row("Row spacing (horizontal):", textBox2, 100);
            Row("Layer (1-128):", textBox3, 100);
            Row("Pads per side (1-100):", textBox7, 100);
            Row("Name:", textBox8, 300);
            Row("Pad width:", comboBox1, 140);
            Row("Pad height:", comboBox2, 140);
            Row("Hole size:", comboBox3, 140);
            listBox1.Height = 120;
            Row("Reference type:", listBox1, 140);
            Option(radioButton1, "Round pads");
            Option(radioButton2, "Rectangular pads");
            // The group box goes at the running position y and is 508 wide and 52 tall.
            GroupBox pin1 = new GroupBox { Text = "Position of pin 1 (numbering turned by)", Bounds = new Rectangle(12, y, 508, 52) };
            // These four buttons all have the group box as their parent, so they exclude one
            // another but not the pad-shape radio buttons outside it.
            RadioButton[] turns = { radioButton10, radioButton11, radioButton12, radioButton13 };
            for (int i = 0; i < 4; i++)
            {
                turns[i].Text = i * 90 + " degrees";
                // Button i reads i * 90 degrees and sits at x = 12 + i * 120: i = 3 gives "270
                // degrees" at x 372, ending at 482, inside the 508-wide group.
                turns[i].SetBounds(12 + i * 120, 20, 110, 24);
                pin1.Controls.Add(turns[i]);
            }
            Controls.Add(pin1);
            // Moves y past the 52-pixel group with 8 pixels to spare, so whatever is placed from y
            // next starts below it.
            y += 60;
            Buttons(532);
        }
    }
}
