/*
 * DIL wizard input: a pin count, a definition name and a reference type list. Unlike the Dialog
 * subclasses it has no dr field. Its OK and Cancel buttons carry DialogResult values, so the
 * answer comes back from ShowDialog.
 */
using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    // DIL package wizard: pins on each side, definition name, reference type.
    public class Form15 : Form
    {
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();
        public ListBox listBox1 = new ListBox();

        public Form15()
        {
            Text = "DIL package";
            Dialog.Frame(this, 420, 330);
            Controls.Add(new Label { Text = "Pins on each side (1-100):", Location = new Point(10, 15), AutoSize = true });
            textBox1.SetBounds(200, 12, 60, 20);
            Controls.Add(textBox1);
            Controls.Add(new Label { Text = "Definition name:", Location = new Point(10, 45), AutoSize = true });
            textBox2.SetBounds(200, 42, 210, 20);
            Controls.Add(textBox2);
            Controls.Add(new Label { Text = "Reference type:", Location = new Point(10, 75), AutoSize = true });
            listBox1.SetBounds(200, 75, 210, 210);
            Controls.Add(listBox1);
            // A button with a DialogResult sets that result and closes a modal form when clicked;
            // closing the form from the title bar also yields Cancel.
            Button ok = new Button { Text = "OK", Location = new Point(250, 295), DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Location = new Point(335, 295), DialogResult = DialogResult.Cancel };
            Controls.Add(ok);
            Controls.Add(cancel);
            // Enter acts as OK and Esc as Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
