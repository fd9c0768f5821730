using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // New pcb, Clear pcb, Gerber import, Forward annotate: OK (dr = 1) clears the current board.
    public class Form7 : Dialog
    {

        public Form7()
        {
            Frame(this, "Clear PCB", 300, 100, taskbar: false);
            Label message = new Label();
            message.Text = "This clears the current PCB.\nContinue?";
            message.SetBounds(10, 12, 280, 40);
            Controls.AddRange(new Control[] { message });
            Buttons(130, 62);
        }
    }
}
