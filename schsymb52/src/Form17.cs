/*
 * Pin name prompt for the package wizards: a read-only box shows which pin is being named, and an
 * editable box takes its name.
 */
using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // The wizards ask the name of each pin in turn ("k of n").
    public class Form17 : Form
    {
        /// <summary>
        /// TabStop is false, so Tab moves between the name box and the buttons without stopping
        /// here.
        /// </summary>
        public TextBox textBox1 = new TextBox { ReadOnly = true, TabStop = false };
        public TextBox textBox2 = new TextBox();
        public int dialogresult;

        public Form17()
        {
            Text = "Pin name";
            Dialog.Frame(this, 420, 120);
            Controls.Add(new Label { Text = "Pin:", Location = new Point(10, 15), AutoSize = true });
            textBox1.SetBounds(120, 12, 100, 20);
            Controls.Add(textBox1);
            Controls.Add(new Label { Text = "Pin name:", Location = new Point(10, 45), AutoSize = true });
            textBox2.SetBounds(120, 42, 290, 20);
            Controls.Add(textBox2);
            // The form derives from Form, so the answer is recorded through the callback into
            // dialogresult: 1 for OK, 0 for Cancel.
            Dialog.Buttons(this, 250, 85, answer => dialogresult = answer);
        }
    }
}
