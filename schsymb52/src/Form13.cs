/*
 * Edits the reference type names: 26 text boxes, each labelled with its 1-based type number. One
 * loop lays them out in two columns of 13, and Dialog's OK and Cancel set dr.
 */
using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // The 26 reference type names (R, C, U ...), at most 7 characters each.
    public class Form13 : Dialog
    {
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();
        public TextBox textBox3 = new TextBox();
        public TextBox textBox4 = new TextBox();
        public TextBox textBox5 = new TextBox();
        public TextBox textBox6 = new TextBox();
        public TextBox textBox7 = new TextBox();
        public TextBox textBox8 = new TextBox();
        public TextBox textBox9 = new TextBox();
        public TextBox textBox10 = new TextBox();
        public TextBox textBox11 = new TextBox();
        public TextBox textBox12 = new TextBox();
        public TextBox textBox13 = new TextBox();
        public TextBox textBox14 = new TextBox();
        public TextBox textBox15 = new TextBox();
        public TextBox textBox16 = new TextBox();
        public TextBox textBox17 = new TextBox();
        public TextBox textBox18 = new TextBox();
        public TextBox textBox19 = new TextBox();
        public TextBox textBox20 = new TextBox();
        public TextBox textBox21 = new TextBox();
        public TextBox textBox22 = new TextBox();
        public TextBox textBox23 = new TextBox();
        public TextBox textBox24 = new TextBox();
        public TextBox textBox25 = new TextBox();
        public TextBox textBox26 = new TextBox();

        public Form13()
        {
            Text = "Reference names";
            Frame(this, 420, 445);
            // The array order fixes both the on-screen position and the label number: textBox1 is
            // type 1 at the top left, and textBox14 is type 14 at the top of the right column.
            TextBox[] fields = { textBox1, textBox2, textBox3, textBox4, textBox5, textBox6, textBox7, textBox8, textBox9,
                textBox10, textBox11, textBox12, textBox13, textBox14, textBox15, textBox16, textBox17, textBox18,
                textBox19, textBox20, textBox21, textBox22, textBox23, textBox24, textBox25, textBox26 };
            for (int i = 0; i < fields.Length; i++)
            {
                // i / 13 picks the column and i % 13 the row. For i = 14, x = 10 + 210 = 220 and y
                // = 12 + 30 = 42, so the field sits at (340, 42).
                int x = 10 + (i / 13) * 210, y = 12 + (i % 13) * 30;
                Controls.Add(new Label { Text = "Reference type " + (i + 1) + ":", Location = new Point(x, y + 3), AutoSize = true });
                fields[i].SetBounds(x + 120, y, 70, 20);
                Controls.Add(fields[i]);
            }
            // The last row is at y = 12 + 12 * 30 = 372, so the buttons at 410 sit below both
            // columns inside the 445-pixel frame.
            Buttons(250, 410);
        }
    }
}
