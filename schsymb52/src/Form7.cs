/*
 * One-field dialog built on Dialog for the current segment's width only, read as text from
 * textBox1; Form3 sets the whole line.
 */
using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // The width of the current segment of a line.
    public class Form7 : Dialog
    {
        /// <summary>
        /// Public so that the caller can read the entry.
        /// </summary>
        public TextBox textBox1 = new TextBox();

        public Form7()
        {
            Text = "Segment width";
            Frame(this, 420, 90);
            Controls.Add(new Label { Text = "Width of this segment (1-2000):", Location = new Point(10, 15), AutoSize = true });
            textBox1.SetBounds(200, 12, 80, 20);
            Controls.Add(textBox1);
            Buttons(250, 55);
        }
    }
}
