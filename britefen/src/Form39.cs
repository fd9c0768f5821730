/*
 * Recalculates a track width each time any input changes, following the formula above. The result
 * goes to a read-only box, and the form's only button closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    // Track width calculator (IPC-2221): I = k * dT^0.44 * A^0.725, A in square mils,
    // k = 0.048 outer layers, 0.024 inner layers; width = A / (thickness in oz * 1.378 mils).
    public class Form39 : Form
    {
        public TextBox textBox1 = new TextBox();
        public TextBox textBox2 = new TextBox();
        public TextBox textBox3 = new TextBox();
        public TextBox textBox4 = new TextBox();
        public CheckBox checkBox1 = new CheckBox();

        public Form39()
        {
            Label label1 = new Label();
            Label label2 = new Label();
            Label label3 = new Label();
            Label label4 = new Label();
            Button button1 = new Button();
            Dialog.Frame(this, "Track width calculator", 420, 220);
            label1.Text = "Current (amps):";
            label1.SetBounds(12, 15, 200, 18);
            textBox1.SetBounds(220, 12, 188, 22);
            label2.Text = "Copper thickness (oz):";
            label2.SetBounds(12, 47, 200, 18);
            textBox2.SetBounds(220, 44, 188, 22);
            label4.Text = "Temperature rise (deg C):";
            label4.SetBounds(12, 79, 200, 18);
            textBox4.Text = "10";
            textBox4.SetBounds(220, 76, 188, 22);
            checkBox1.Text = "Inner layer";
            checkBox1.SetBounds(12, 106, 200, 22);
            label3.Text = "Track width:";
            label3.SetBounds(12, 143, 200, 18);
            textBox3.ReadOnly = true;
            textBox3.SetBounds(220, 140, 188, 22);
            button1.Text = "Close";
            // This DialogResult lets the button close the form without a Click handler.
            button1.DialogResult = DialogResult.Cancel;
            button1.SetBounds(328, 182, 80, 26);
            Controls.AddRange(new Control[] { label1, textBox1, label2, textBox2, label4, textBox4, checkBox1, label3, textBox3, button1 });
            // Close is both accept and cancel, so Enter in any box or Escape closes the form.
            AcceptButton = button1;
            CancelButton = button1;
            // One handler is attached to all four inputs, so the result is recomputed on every
            // keystroke or check change and no Calculate button is needed.
            EventHandler calc = delegate { calculate(); };
            textBox1.TextChanged += calc;
            textBox2.TextChanged += calc;
            textBox4.TextChanged += calc;
            checkBox1.CheckedChanged += calc;
        }

        void calculate()
        {
            double amps, oz, rise;
            // A box that doesn't parse under the current culture, or a value that is zero or
            // negative, blanks the result instead of showing a wrong or undefined width.
            if (!double.TryParse(textBox1.Text, out amps) || !double.TryParse(textBox2.Text, out oz)
                || !double.TryParse(textBox4.Text, out rise) || amps <= 0 || oz <= 0 || rise <= 0)
            {
                textBox3.Text = "";
                return;
            }
            double k = checkBox1.Checked ? 0.024 : 0.048;
            // Solves I = k * dT^0.44 * A^0.725 for A. For example, 1 A, a 10 degree rise and an
            // outer layer give 10^0.44 ≈ 2.754, k * 2.754 ≈ 0.1322, and 1 / 0.1322 ≈ 7.56; raising
            // that to the power 1 / 0.725 gives about 16.3 square mils.
            double area = Math.Pow(amps / (k * Math.Pow(rise, 0.44)), 1 / 0.725);
            // Dividing by the copper thickness (1.378 thou per oz) turns area into width: 16.3 /
            // 1.378 gives about 11.8 thou for 1 oz.
            double thou = area / (oz * 1.378);
            // There are 0.0254 mm in a thou, so 11.8 thou is shown as "11.8 thou (0.300 mm)".
            textBox3.Text = thou.ToString("0.0") + " thou (" + (thou * 0.0254).ToString("0.000") + " mm)";
        }
    }
}
