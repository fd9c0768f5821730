using System.Windows.Forms;

namespace pcbsymb52
{
    // DIL package wizard (Form1.Wizards.cs dilpackageclick). label1 shows the units; the combo boxes' SelectedIndex is the size
    // in mils; listBox1 holds the 26 reference types. OK sets dr = 1, Cancel leaves dr = 0.
    public class Form26 : Dialog
    {
        public Label label1 = new Label();
        public TextBox textBox1 = new TextBox(), textBox2 = new TextBox(), textBox3 = new TextBox(), textBox7 = new TextBox(), textBox8 = new TextBox();
        public ComboBox comboBox1 = new ComboBox(), comboBox2 = new ComboBox(), comboBox3 = new ComboBox();
        public ListBox listBox1 = new ListBox();
        public RadioButton radioButton1 = new RadioButton(), radioButton2 = new RadioButton();

        public Form26()
        {
            Text = "DIL package";
            Row("Units:", label1, 140);
            Row("Pad pitch (vertical):", textBox1, 100);
            Row("Row spacing (horizontal):", textBox2, 100);
            Row("Layer (1-128):", textBox3, 100);
            Row("Pads per side (1-100):", textBox7, 100);
            Row("Name:", textBox8, 300);
            Row("Pad width:", comboBox1, 140);
            Row("Pad height:", comboBox2, 140);
            Row("Hole size:", comboBox3, 140);
            listBox1.Height = 120;
            Row("Reference type:", listBox1, 140);
            Option(radioButton1, "Round pads");
            Option(radioButton2, "Rectangular pads");
            Buttons(532);
        }
    }
}
