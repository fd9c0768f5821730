using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    // Clear the work area (Form1.Library.cs libnewclick, libscanclick): asked when the definition being edited is not empty.
    // OK sets dr = 1 (go on and clear it), Cancel leaves dr = 0.
    public class Form18 : Dialog
    {
        public Form18()
        {
            Text = "Library definitions";
            Controls.Add(new Label { Text = "The definition being edited will be cleared. Continue?", Location = new Point(12, 15), AutoSize = true });
            y = 44;
            Buttons(400);
        }
    }
}
