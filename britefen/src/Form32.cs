/*
 * Builds a small fixed dialog that shows the current top layer and takes a new one; the caller
 * fills the first box and reads the second.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Track top layer view: textBox1 = current top layer (read only), textBox2 = new top layer.
    public class Form32 : Dialog
    {
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();

        public Form32()
        {
            Frame(this, "Track top layer view", 260, 111, taskbar: false);
            Label caption1 = new Label();
            caption1.Text = "Current top layer:";
            caption1.SetBounds(10, 15, 150, 20);
            textBox1.SetBounds(165, 12, 80, 20);
            // Read only plus TabStop false means the current value can't be edited and Tab skips
            // straight to the new-layer box.
            textBox1.ReadOnly = true;
            textBox1.TabStop = false;
            Label caption2 = new Label();
            // The 0-127 range is only shown in the caption; nothing in this form checks the entry.
            caption2.Text = "New top layer (0-127):";
            caption2.SetBounds(10, 43, 150, 20);
            textBox2.SetBounds(165, 40, 80, 20);
            Controls.AddRange(new Control[] { caption1, textBox1, caption2, textBox2 });
            Buttons(90, 76);
        }
    }
}
