using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // Scan library (Form1.Library.cs libscanclick), shown again for every definition.
    // OK sets dr = 1 (go to the next or previous definition, or stop and keep this one); Cancel leaves dr = 0 (stop and clear).
    public class Form24 : Dialog
    {
        public RadioButton radioButton1 = new RadioButton(), radioButton2 = new RadioButton(), radioButton3 = new RadioButton();

        public Form24()
        {
            Text = "Scan library";
            Option(radioButton1, "Next definition");
            Option(radioButton2, "Previous definition");
            Option(radioButton3, "Stop and keep this definition");
            Controls.Add(new Label { Text = "Cancel stops and clears the definition.", Location = new Point(12, y + 4), AutoSize = true });
            y += 28;
            Buttons(360);
        }
    }
}
