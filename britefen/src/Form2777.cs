/*
 * Asks for the start and end angle of an arc. It copies the button layout of Dialog.Answers but
 * derives from Form, so the answer is only DialogResult.OK or DialogResult.Cancel. The caller
 * parses textBox1 and textBox2 itself; nothing here limits them to 0–360. This frame also appears
 * in the taskbar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Arc from the current track: start and end angle in degrees (0-360). OK = DialogResult.OK.
    public class Form2777 : Form
    {
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();

        public Form2777()
        {
            Label label1 = new Label();
            Label label2 = new Label();
            Button button1 = new Button();
            Button button2 = new Button();
            Dialog.Frame(this, "Arc", 320, 140);
            label1.Text = "Arc start (degrees 0-360):";
            label1.SetBounds(12, 15, 190, 18);
            textBox1.SetBounds(208, 12, 100, 22);
            label2.Text = "Arc end (degrees 0-360):";
            label2.SetBounds(12, 47, 190, 18);
            textBox2.SetBounds(208, 44, 100, 22);
            button1.Text = "OK";
            button1.DialogResult = DialogResult.OK;
            // OK spans 138–218 and Cancel 228–308, 80×26 like the Answers buttons.
            button1.SetBounds(138, 102, 80, 26);
            button2.Text = "Cancel";
            button2.DialogResult = DialogResult.Cancel;
            button2.SetBounds(228, 102, 80, 26);
            Controls.AddRange(new Control[] { label1, textBox1, label2, textBox2, button1, button2 });
            AcceptButton = button1;
            CancelButton = button2;
            // The start angle box has focus when the form opens.
            ActiveControl = textBox1;
        }
    }
}
