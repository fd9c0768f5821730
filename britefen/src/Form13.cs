/*
 * Edits five text attributes in one form. The caller fills the boxes before showing it, reads them
 * back, and uses dr to tell OK (1) from Cancel (0). The ranges in the captions are only shown as
 * text; parsing and checking the values is left to the caller.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Text attributes: textBox1..5 = text, width, size, angle, layer (the caller fills them in and sets TabIndex).
    public class Form13 : Dialog
    {
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();
        public TextBox textBox3 = new TextBox();
        public TextBox textBox4 = new TextBox();
        public TextBox textBox5 = new TextBox();

        public Form13()
        {
            // The rows sit 28 pixels apart: captions at y 15, 43, 71, 99 and 127, with each box 3
            // pixels higher.
            Frame(this, "Text attributes", 425, 195, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "Text:";
            caption1.SetBounds(10, 15, 150, 20);
            textBox1.SetBounds(165, 12, 250, 20);
            Label caption2 = new Label();
            caption2.Text = "Width (1-2000 thou):";
            caption2.SetBounds(10, 43, 150, 20);
            textBox2.SetBounds(165, 40, 250, 20);
            Label caption3 = new Label();
            caption3.Text = "Size (8-65535 thou):";
            caption3.SetBounds(10, 71, 150, 20);
            textBox3.SetBounds(165, 68, 250, 20);
            Label caption4 = new Label();
            caption4.Text = "Angle (0-359 degrees):";
            caption4.SetBounds(10, 99, 150, 20);
            textBox4.SetBounds(165, 96, 250, 20);
            Label caption5 = new Label();
            caption5.Text = "Layer (0-128):";
            caption5.SetBounds(10, 127, 150, 20);
            textBox5.SetBounds(165, 124, 250, 20);
            // The order of adding sets the default tab order, from textBox1 through textBox5.
            Controls.AddRange(new Control[] { caption1, textBox1, caption2, textBox2, caption3, textBox3, caption4, textBox4, caption5, textBox5 });
            // OK spans 255–330 and Cancel 340–415, right-aligned in the 425-wide client.
            Buttons(255, 160);
        }
    }
}
