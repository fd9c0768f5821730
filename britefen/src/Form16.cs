/*
 * Reports found clearance errors and has no answer to give: neither dr nor DialogResult is set.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Start clearance check: shown non-modal when errors were found.
    public class Form16 : Form
    {
        public Form16()
        {
            Dialog.Frame(this, "Clearance check", 300, 100, false);
            Label message = new Label();
            message.Text = "Clearance errors found.\nThe errors are highlighted on the PCB.";
            message.SetBounds(10, 12, 280, 40);
            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(215, 62, 75, 25);
            ok.Click += delegate { Close(); };
            AcceptButton = ok;
            // One button is both AcceptButton and CancelButton, so Enter and Escape both close the
            // form.
            CancelButton = ok;
            Controls.AddRange(new Control[] { message, ok });
        }
    }
}
