using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    // Grid: snap mode (snapmode 0-6).
    public class Form17 : Form
    {
        public RadioButton radioButton1 = new RadioButton { Text = "Freehand" };
        public RadioButton radioButton2 = new RadioButton { Text = "Tenth-Grid" };
        public RadioButton radioButton3 = new RadioButton { Text = "Fifth-Grid" };
        public RadioButton radioButton4 = new RadioButton { Text = "Quarter-Grid" };
        public RadioButton radioButton5 = new RadioButton { Text = "Third-Grid" };
        public RadioButton radioButton6 = new RadioButton { Text = "Half-Grid" };
        public RadioButton radioButton7 = new RadioButton { Text = "Full-Grid" };
        public int dr;

        public Form17()
        {
            Text = "Grid";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(260, 290);
            Controls.Add(new Label { Text = "Snap to:", Location = new Point(10, 10), AutoSize = true });
            radioButton1.SetBounds(20, 35, 200, 24);
            Controls.Add(radioButton1);
            radioButton2.SetBounds(20, 65, 200, 24);
            Controls.Add(radioButton2);
            radioButton3.SetBounds(20, 95, 200, 24);
            Controls.Add(radioButton3);
            radioButton4.SetBounds(20, 125, 200, 24);
            Controls.Add(radioButton4);
            radioButton5.SetBounds(20, 155, 200, 24);
            Controls.Add(radioButton5);
            radioButton6.SetBounds(20, 185, 200, 24);
            Controls.Add(radioButton6);
            radioButton7.SetBounds(20, 215, 200, 24);
            Controls.Add(radioButton7);
            Button ok = new Button { Text = "OK", Location = new Point(90, 255) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(175, 255) };
            ok.Click += delegate { dr = 1; Close(); };
            cancel.Click += delegate { dr = 0; Close(); };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
