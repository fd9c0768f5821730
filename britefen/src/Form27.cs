/*
 * Asks after each swap whether to go on. It has no dr: the answer comes only from DialogResult,
 * which the buttons set when the form is shown with ShowDialog.
 */
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Swap autoplace incremental, after each swap: OK (DialogResult.OK) goes on, Cancel stops.
    public class Form27 : Form
    {
        public Form27()
        {
            Dialog.Frame(this, "Swap autoplace", 300, 100, false);
            Label message = new Label();
            message.Text = "Swap made (see the progress window).\nContinue swap autoplace?";
            message.SetBounds(10, 12, 280, 40);
            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(130, 62, 75, 25);
            // With the form shown modally, clicking a button whose DialogResult is set closes the
            // form with that result.
            ok.DialogResult = DialogResult.OK;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.SetBounds(215, 62, 75, 25);
            cancel.DialogResult = DialogResult.Cancel;
            AcceptButton = ok;
            // Escape triggers Cancel, so closing from the keyboard stops the autoplace.
            CancelButton = cancel;
            Controls.AddRange(new Control[] { message, ok, cancel });
        }
    }
}
