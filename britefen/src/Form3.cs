/*
 * Lays out a fixed pcb-outline size dialog whose public label and two text boxes the caller fills
 * and then reads.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Create new pcb outline: label1 = units (set by the caller), textBox1/textBox2 = width/height read as Double.
    public class Form3 : Dialog
    {
        public Label label1 = new Label();
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();

        public Form3()
        {
            Frame(this, "Create new pcb outline", 260, 137, taskbar: false);
            // This is only the default text, which the caller replaces before showing the dialog.
            label1.Text = "Inches";
            label1.SetBounds(10, 12, 185, 20);
            Label caption1 = new Label();
            caption1.Text = "Width:";
            caption1.SetBounds(10, 41, 80, 20);
            // Each box sits 3 pixels above its caption so that the text lines up with the caption
            // text.
            textBox1.SetBounds(95, 38, 100, 20);
            Label caption2 = new Label();
            caption2.Text = "Height:";
            caption2.SetBounds(10, 69, 80, 20);
            textBox2.SetBounds(95, 66, 100, 20);
            Controls.AddRange(new Control[] { label1, caption1, textBox1, caption2, textBox2 });
            // The buttons go at y = 102, below the second row (66 + 20), inside a client height of
            // 137.
            Buttons(90, 102);
        }
    }
}
