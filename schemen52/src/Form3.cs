using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace schemen52
{
    // Library browser: lists the definitions of the .slb (libraryfname) with their reference type
    // (names from reffname, schem.rf$) and returns the chosen one's index in dialogselection (-1 = none).
    public class Form3 : Dialog
    {
        /// <summary>
        /// libraryfname and reffname must be set before the form loads; OnLoad reads both files.
        /// </summary>
        public string drivestring = "", reffname = "", libraryfname = "";
        public int dialogselection = -1;
        public ListBox listBox1 = new ListBox();
        public Button button1 = new Button { Text = "OK" };
        public Button button2 = new Button { Text = "Cancel" };

        public Form3()
        {
            Text = "New symbol from library";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 380);
            Controls.Add(new Label { Text = "Definition to place:", Location = new Point(10, 10), AutoSize = true });
            listBox1.SetBounds(10, 30, 320, 300);
            Controls.Add(listBox1);
            button1.Location = new Point(170, 345);
            button2.Location = new Point(255, 345);
            // OK with nothing selected returns -1, as SelectedIndex does; an empty library leaves
            // nothing to select.
            button1.Click += delegate { dr = 1; dialogselection = listBox1.SelectedIndex; Close(); };
            button2.Click += delegate { dr = 0; dialogselection = -1; Close(); };
            Controls.Add(button1);
            Controls.Add(button2);
            AcceptButton = button1;
            CancelButton = button2;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // the library as loadtlibrary reads it: 16-bit words
            byte[] b = File.ReadAllBytes(libraryfname);
            // One extra word holds an end mark, so the scan stops at the file's end even without
            // one; an odd last byte is dropped.
            int[] w = new int[b.Length / 2 + 1];
            // Low byte first, as each word is stored.
            for (int i = 0; i < b.Length / 2; i++) w[i] = b[i * 2] | (b[i * 2 + 1] << 8);
            w[b.Length / 2] = 65535;
            byte[] rf = File.ReadAllBytes(reffname);
            listBox1.Items.Clear();
            int di = 0;
            while (w[di] != 65535)
            {
                // header: pin x,y, reference x,y, 0, reference type, value x,y; then the name, ended by 255
                string name = "", reference = "";
                for (int i = di + 8; w[i] != 255; i++) name += (char)w[i];
                // Each reference type owns an 8-byte slot; shorter names end with 255, and a slot
                // past the file's end gives an empty name.
                for (int i = w[di + 5] * 8; i < rf.Length && i < w[di + 5] * 8 + 8 && rf[i] != 255; i++) reference += (char)rf[i];
                // Items follow library order, so the list index is the definition's position.
                listBox1.Items.Add(name + "    (" + reference + ")");
                // skip every block of the definition, as tfulldioverschem does
                do
                {
                    di = past255(w, di + 8);
                    while (w[di] != 65535)                                  // tracks: 4 words a vertex, 65534 ends a line
                    {
                        while (w[di] != 65534) di += 4;
                        di++;
                    }
                    di++;
                    while (w[di] != 65535) di = past255(w, di + 6);         // texts
                    di++;
                    while (w[di] != 65535) di += 6;                         // pads
                    di++;
                    while (w[di] != 65535) di = past255(w, di + 10);        // pins
                    di++;
                    while (w[di] != 65535) di++;                            // separators
                    di++;
                    while (w[di] != 65535) di += 3;                         // references
                    // Steps over the references' end mark and the word after it, which is 65533
                    // when another block of the definition follows.
                    di += 2;
                } while (w[di - 1] == 65533);                               // another block follows
            }
            if (listBox1.Items.Count > 0) listBox1.SelectedIndex = 0;
        }

        static int past255(int[] w, int di)
        {
            while (w[di] != 255) di++;
            return di + 1;
        }
    }
}
