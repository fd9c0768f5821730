using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Blockmode Erase: OK (dr = 1) erases what is inside the block.
    public class Form15 : Dialog
    {

        public Form15()
        {
            Frame(this, "Erase block", 300, 100, taskbar: false);
            Label message = new Label();
            // The form shows only a question and the buttons. The caller acts on the result, and
            // this form erases nothing itself.
            message.Text = "Erase everything inside the block?";
            message.SetBounds(10, 12, 280, 40);
            Controls.AddRange(new Control[] { message });
            Buttons(130, 62);
        }
    }
}
