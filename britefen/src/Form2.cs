using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Load / Load previous file when the board is not empty: OK (dr = 1) discards it, Cancel keeps it.
    public class Form2 : Dialog
    {

        public Form2()
        {
            Frame(this, "Load PCB", 300, 100, taskbar: false);
            Label message = new Label();
            // This form only asks. Discarding the board and loading are left to the caller that
            // reads the result.
            message.Text = "The current PCB will be discarded.\nLoad another PCB?";
            message.SetBounds(10, 12, 280, 40);
            Controls.AddRange(new Control[] { message });
            Buttons(130, 62);
        }
    }
}
