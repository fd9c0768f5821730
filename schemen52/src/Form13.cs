using System.Windows.Forms;

namespace schemen52
{
    // Add lines to symbol: the net name of the line added to an unconnected pin (shown at the centre of the screen).
    public class Form13 : Dialog
    {
        public TextBox textBox2 = new TextBox();
        public TextBox textBox3 = new TextBox();
        public TextBox textBox1 = new TextBox();
        public CheckBox checkBox1 = new CheckBox { Text = "Skip this pin (add no line)" };

        public Form13()
        {
            Text = "Add lines to symbol";
            Frame(this, 420, 180);
            Row(this, "Pin number:", textBox2, 200, 12, 80);
            Row(this, "Pin name:", textBox3, 200, 42, 210);
            Row(this, "Net name of the new line:", textBox1, 200, 72, 210);
            // Placed at y 105, between the last row at 72 and the buttons at 145.
            checkBox1.SetBounds(10, 105, 300, 24);
            Controls.Add(checkBox1);
            Buttons(this, 250, 145);
            // Focus starts on the net name, the third row, so typing goes straight into it.
            ActiveControl = textBox1;
        }
    }
}
