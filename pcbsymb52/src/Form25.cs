using System.Windows.Forms;

namespace pcbsymb52
{
    // Circular package wizard (Form1.Wizards.cs circlepackageclick). label9 shows the units; the combo boxes' SelectedIndex is
    // the size in mils; listBox1 holds the 26 reference types. OK sets dr = 1, Cancel leaves dr = 0.
    public class Form25 : Dialog
    {
        public Label label9 = new Label();
        public TextBox textBox1 = new TextBox(), textBox2 = new TextBox(), textBox6 = new TextBox(), textBox8 = new TextBox();
        public ComboBox comboBox1 = new ComboBox(), comboBox2 = new ComboBox(), comboBox3 = new ComboBox();
        public ListBox listBox1 = new ListBox();
        public CheckBox checkBox1 = new CheckBox(), checkBox2 = new CheckBox();

        public Form25()
        {
            Text = "Circular package";
            Row("Units:", label9, 140);
            Row("Circle radius:", textBox1, 100);
            Row("Layer (1-128):", textBox2, 100);
            Row("Number of pads (2-100):", textBox6, 100);
            Row("Name:", textBox8, 300);
            Row("Pad width:", comboBox1, 140);
            Row("Pad height:", comboBox2, 140);
            Row("Hole size:", comboBox3, 140);
            listBox1.Height = 120;
            Row("Reference type:", listBox1, 140);
            Option(checkBox1, "Reverse pin numbering");
            Option(checkBox2, "Round pads");
            Buttons(532);
        }
    }
}
