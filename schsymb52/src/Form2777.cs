/*
 * Modal dialog that collects a start and an end angle in textBox1 and textBox2, which the caller
 * reads after OK. It derives from Form rather than Dialog, so it uses only Dialog.Frame and builds
 * its own OK and Cancel buttons.
 */
using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // Make arc from line: start and end angle of the arc.
    public class Form2777 : Form
    {
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();

        public Form2777()
        {
            Text = "Make arc from line";
            Dialog.Frame(this, 420, 120);
            Controls.Add(new Label { Text = "Start angle (0-360 degrees):", Location = new Point(10, 15), AutoSize = true });
            textBox1.SetBounds(220, 12, 60, 20);
            Controls.Add(textBox1);
            Controls.Add(new Label { Text = "End angle (0-360 degrees):", Location = new Point(10, 45), AutoSize = true });
            textBox2.SetBounds(220, 42, 60, 20);
            Controls.Add(textBox2);
            // A button with a DialogResult closes the modal form with that result when clicked, so
            // neither button needs a click handler.
            Button ok = new Button { Text = "OK", Location = new Point(250, 85), DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Location = new Point(335, 85), DialogResult = DialogResult.Cancel };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
