/*
 * Shows a total net length the caller writes into textBox1, which stays read-only. The only answer
 * is closing the form.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Net length: textBox1 = total length of all nets (read only; the caller fills it in).
    public class Form17 : Form
    {
        public TextBox textBox1 = new TextBox();

        public Form17()
        {
            Dialog.Frame(this, "Net length", 285, 83, false);
            Label caption1 = new Label();
            caption1.Text = "Total net length:";
            caption1.SetBounds(10, 15, 110, 20);
            textBox1.SetBounds(125, 12, 150, 20);
            textBox1.ReadOnly = true;
            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(200, 48, 75, 25);
            ok.Click += delegate { Close(); };
            AcceptButton = ok;
            // Enter and Escape both trigger the single OK button, and it simply closes the form.
            CancelButton = ok;
            Controls.AddRange(new Control[] { caption1, textBox1, ok });
        }
    }
}
