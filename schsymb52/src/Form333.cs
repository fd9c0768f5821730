using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace schsymb52
{
    // Library browser: lists the definitions of the .slb (libraryfname) with their reference type
    // (names from reffname, schem.rf$) and returns the chosen one's index in dialogselection (-1 = none).
    public class Form333 : Form
    {
        public string reffname = "", libraryfname = "";
        /// <summary>
        /// dr is 1 after OK and 0 after Cancel. dialogselection stays -1 unless OK is pressed with
        /// an item selected.
        /// </summary>
        public int dr, dialogselection = -1;
        ListBox listBox1 = new ListBox();

        public Form333()
        {
            Text = "Get definition from library";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(600, 400);
            Controls.Add(new Label { Text = "Definition to edit:", Location = new Point(10, 10), AutoSize = true });
            listBox1.SetBounds(10, 30, 580, 320);
            listBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(listBox1);
            Button ok = new Button { Text = "OK", Location = new Point(430, 362), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Button cancel = new Button { Text = "Cancel", Location = new Point(515, 362), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            // SelectedIndex is -1 when the list is empty, so OK then returns -1 like Cancel.
            ok.Click += delegate { dr = 1; dialogselection = listBox1.SelectedIndex; Close(); };
            cancel.Click += delegate { dr = 0; dialogselection = -1; Close(); };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // the library as loadslibrary reads it: 16-bit words
            List<int> w = new List<int>();
            // Words are read little-endian and kept unsigned (0 to 65535). The loop needs two
            // bytes left, so an odd trailing byte is dropped.
            using (BinaryReader br = new BinaryReader(File.OpenRead(libraryfname)))
                while (br.BaseStream.Position + 1 < br.BaseStream.Length)
                    w.Add((ushort)br.ReadInt16());
            byte[] rf = File.ReadAllBytes(reffname);
            int di = 0;
            // 0xffff where a definition would start ends the library, so an empty or unmarked file
            // lists nothing.
            while (di < w.Count && w[di] != 0xffff)
            {
                // header: pin x,y, reference x,y, 0, reference type, value x,y; then the name, ended by 255
                string name = "", reference = "";
                // The name starts after the 8 header words. Each word is one character, and 255
                // ends it.
                for (int i = di + 8; w[i] != 255; i++) name += (char)w[i];
                // Reference type t selects the 8-byte record at t * 8 in rf, so type 3 reads bytes
                // 24 to 31. Reading stops at 0xff, after 8 bytes, or at the end of the file.
                for (int i = w[di + 5] * 8; i < rf.Length && i < w[di + 5] * 8 + 8 && rf[i] != 0xff; i++) reference += (char)rf[i];
                listBox1.Items.Add(name + "    (" + reference + ")");
                // skip every block of the definition, as fulldioverschem2 does
                do
                {
                    // Each list below ends at its own 0xffff. Texts take 6 words plus a 255-ended
                    // string, pads 6, pins 10 plus a string, references 3. A block restarts with
                    // the 8-word header and a name.
                    di = past255(w, di + 8);
                    while (w[di] != 0xffff) di++;                       // tracks
                    di++;
                    while (w[di] != 0xffff) di = past255(w, di + 6);    // texts
                    di++;
                    while (w[di] != 0xffff) di += 6;                    // pads
                    di++;
                    while (w[di] != 0xffff) di = past255(w, di + 10);   // pins
                    di++;
                    while (w[di] != 0xffff) di++;                       // separators
                    di++;
                    while (w[di] != 0xffff) di += 3;                    // references
                    // This steps over the references' 0xffff and the word after it. 0xfffd there
                    // means another block of this definition follows; otherwise di is at the next
                    // definition.
                    di += 2;
                } while (w[di - 1] == 0xfffd);                          // another block follows
            }
            // The first item is preselected so that OK without a click returns 0, not -1.
            if (listBox1.Items.Count > 0) listBox1.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns the index just after the first 255 at or after di. The caller must start past
        /// any header word that could equal 255.
        /// </summary>
        static int past255(List<int> w, int di)
        {
            while (w[di] != 255) di++;
            return di + 1;
        }
    }
}
