/*
 * Keeps component definitions in binary .plb library files and moves them between those files and
 * the editing arrays trackdata, textdata, padata and condata, each of which ends with 65535.
 * Adding a definition packs the arrays into one record in stack, inserts it into slibrary in name
 * order, and has saveslibrary write the whole array back as 16-bit words. Loading a definition
 * copies the sections of one record back into the arrays. Records vary in length, so every walk
 * through slibrary starts at index 1 and steps one record at a time with dioverschem, and deleting
 * shifts all later records down. A separate pass loads every library in the program folder to find
 * definition names that occur more than once.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace pcbsymb52
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Shifts every part of the definition by the same amount so that the first pin lands on a
        /// multiple of 100 in x and y, keeping all relative positions. The current arrays go
        /// through copymaintozero before any coordinate changes.
        /// </summary>
        private void realigndefclick(object sender, System.EventArgs e)
        {
            changefunction0();
            if (condata[1] == 65535) { MessageBox.Show("Need a pin to realign to"); return; }
            copymaintozero();
            int i, j, k;
            // j and k are the first pin's x and y remainders modulo 100 for non-negative values.
            // For a pin at (1234, 567), j = 34 and k = 67, so everything moves by (-34, -67) and
            // the pin lands on (1200, 500).
            j = condata[1] - condata[1] / 100 * 100;
            k = condata[2]- condata[2] / 100 * 100;

            // Track points are 4-word entries whose first two words are x and y. Each polyline
            // ends with 65534 and the whole list ends with 65535. The do-while assumes every
            // polyline has at least one point.
            i = 1;//track
            while (trackdata[i] != 65535)
            {
                do
                {
                    trackdata[i] = trackdata[i] - j;
                    trackdata[i + 1] = trackdata[i + 1] - k;
                    i += 4;
                } while (trackdata[i] != 65534);
                // Steps over the 65534 separator to the first point of the next polyline.
                i++;
            }

            i = 1;//text
            while (textdata[i] != 65535)
            {
                textdata[i] = textdata[i] - j;
                textdata[i + 1] = textdata[i + 1] - k;
                // A fourth field below 8 is raised to 25. globalrefsize gets the same rule further
                // down.
                if (textdata[i + 3] < 8) textdata[i + 3] = 25;
                i += 6;
                i = textdatapast255(i);
            }

            i = 1;//cons
            while (condata[i] != 65535)
            {
                // Each pin record holds three coordinate pairs, at offsets 0, 4 and 8, and all of
                // them move by the same amount.
                condata[i] = condata[i] - j;
                condata[i + 1] = condata[i + 1] - k;
                condata[i + 4] = condata[i + 4] - j;
                condata[i + 5] = condata[i + 5] - k;
                condata[i + 8] = condata[i + 8] - j;
                condata[i + 9] = condata[i + 9] - k;
                i += 10;
                i = condatapast255(i);
            }
            // The reference position moves with the parts so it stays in place relative to them.
            refx -= j; refy -= k;
            if (globalrefsize < 8) globalrefsize = 25;
            //pad
            i = 1;
            while (padata[i] != 65535)
            {
                padata[i] = padata[i] - j;
                padata[i + 1] = padata[i + 1] - k;
                i += 6;
            }
            // The origin moves too, so the shifted definition is still drawn relative to the same
            // point.
            originx -= j; originy -= k;

            this.Invalidate();
        }
        /// <summary>
        /// Starts a blank definition. When systemempty() reports content, Form18 asks first, and a
        /// dr of 0 leaves the drawing untouched.
        /// </summary>
        private void libnewclick(object sender, System.EventArgs e)
        {
            changefunction0();
            if (systemempty() == 0)
            {
                Form18 tform18 = new Form18();
                tform18.ShowDialog();
                if (tform18.dr == 0) return;
            }
            clearlot();
            resetcontrolz();
            this.Invalidate();
        }
        /// <summary>
        /// Checks the definition, asks for its name and a library file, then builds a packed record
        /// and inserts it into the library in name order before saving. Every failure or cancel
        /// jumps to L32, leaving the library file unchanged.
        /// </summary>
        private void libaddtoclick(object sender, System.EventArgs e)
        {
            changefunction0();
            // A definition with pins but no pads only gets a warning, and answering No cancels.
            if (condata[1] != 65535 && padata[1] == 65535)
                if (Convert.ToString(MessageBox.Show
                    ("Warning, you havent added any pads to this definition ! \n Continue ? Yes/No", "Add or update to library", MessageBoxButtons.YesNo)) == "No")
                    goto L32;
            // At least one pin is needed because dxcxorigin takes the record's origin from the
            // pins.
            if (condata[1] == 65535)    
            { MessageBox.Show("At least one pin required for origin of definition.", "Add or update to library"); goto L32; }
            if (twoconsameq() == 1)
            { MessageBox.Show("Two pin numbers same.", "Add or update to library"); goto L32; }
            // A nonzero result from padhaspin is used as the padata index of the offending pad, so
            // declining opens that pad in edit mode centred on its coordinates.
            if (padhaspin() != 0)
                if (Convert.ToString(MessageBox.Show
                    ("Warning, pad doesnt have pin exactly aligned to it ! \nThis can cause clerance errors !\nContinue ? Yes/No", "Add or update to library", MessageBoxButtons.YesNo)) != "Yes")
                {
                    padinfo();
                    statusbar1str = "Edit Pad. ";
                    mode = mode_editpad;
                    padmaxadd = padhaspin();
                    middlex = padata[padmaxadd];
                    middley = padata[padmaxadd + 1];

                    setpadoriginxy();
                    this.Invalidate();
                    goto L32;
                }
            // padpinlayer is handled the same way: its nonzero result indexes the pad whose layers
            // differ from its pin's.
            if (padpinlayer() != 0)
                if (Convert.ToString(MessageBox.Show
                    ("Warning, pad doesnt have same layer(s) as pin ! \nContinue ? Yes/No", "Add or update to library", MessageBoxButtons.YesNo)) != "Yes")
                {
                    padinfo();
                    statusbar1str = "Edit Pad. ";
                    mode = mode_editpad;
                    padmaxadd = padpinlayer();
                    middlex = padata[padmaxadd];
                    middley = padata[padmaxadd + 1];
                    setpadoriginxy();
                    this.Invalidate();
                    goto L32;
                }
            Form20 tform20;
            // The name dialog repeats until the user cancels or enters a non-empty name. MaxLength
            // stops names longer than SCHEMNAMEBUFFLEN.
            while (true)
            {
                tform20 = new Form20();
                tform20.textBox1.Text = schemnamebuff;
                tform20.textBox1.MaxLength = SCHEMNAMEBUFFLEN;
                tform20.textBox1.Focus();
                tform20.textBox1.SelectAll();
                tform20.ShowDialog();
                if (tform20.dr == 0) goto L32;
                if (tform20.textBox1.Text.Length != 0) break;
                MessageBox.Show("Definition name too short.", "Add or update to library");
            }
            schemnamebuff = tform20.textBox1.Text;
        // Reached again whenever the chosen file does not have a .plb extension.
        L2: ;
            OpenFileDialog tOpenDialog = new OpenFileDialog();
            tOpenDialog.InitialDirectory = "c:/pcbCAD51/";
            tOpenDialog.Filter = "PCB library files |*.plb";
            if (libraryfname == "") tOpenDialog.FileName = "schem.plb"; else tOpenDialog.FileName = libraryfname;
            if (Convert.ToString(tOpenDialog.ShowDialog()) == "Cancel") goto L32;
            libraryfname = tOpenDialog.FileName;
            if (getfileextension(libraryfname) != ".plb") goto L2;
            if (loadslibrary() != 1)
            { MessageBox.Show("Error loading library.", "Add or update to library"); goto L32; }
            // An existing record with the same name is removed first, starting at index
            // lastschemdi, so the new one can be inserted at its sorted position.
            if (schem_name_existq() == 1)
            {
                if (Convert.ToString(MessageBox.Show
                    ("Definition already in library. Overwrite ?", "Add or update to library", MessageBoxButtons.OKCancel)) != "OK") goto L32;
                deleteschem(lastschemdi);
            }
            /*push schem on stack in right position and check if no room  */
            int i, j, k;
            // The record header is 8 words: origin pin x and y, reference x and y, packed size and
            // width, reftype, and two zeros that complete the 8 words every reader skips.
            buildbx = 1;
            k = dxcxorigin();
            stack[buildbx] = condata[k]; stack[buildbx + 1] = condata[k + 1];
            stack[buildbx + 2] = refx;
            stack[buildbx + 3] = refy;
            // The size goes in the low byte and the width in the high byte. For size 25 and width
            // 2 this gives 25 + 512 = 537, which the loaders split back with & 255 and >> 8.
            stack[buildbx + 4] = globalrefsize + globalrefwidth * 256;
            stack[buildbx + 5] = reftype;
            stack[buildbx + 6] = 0;
            stack[buildbx + 7] = 0;
            buildbx += 8;
            i = 0;
            // The name is stored one character code per word and ends with 255.
            while (i <= schemnamebuff.Length - 1) { stack[buildbx] = schemnamebuff[i]; buildbx++; i++; }
            stack[buildbx] = 255;
            buildbx++;
            // Track words are copied unchanged, including the 65534 separators, and the section
            // ends with 65535.
            k = 1;//tracks
            while (trackdata[k] != 65535)
            {
                while (trackdata[k] != 65534)
                {
                    stack[buildbx] = trackdata[k];
                    buildbx++;
                    k++;
                }
                stack[buildbx] = 65534;
                buildbx++;
                k++;
            }
            stack[buildbx] = 65535;
            buildbx++;
            k = 1;//texts
            // Each text is 6 fixed words followed by its 255-terminated string.
            while (textdata[k] != 65535)
            {
                for (i = 1; i <= 6; i++)
                {
                    stack[buildbx] = textdata[k]; buildbx++; k++;
                }
                while (textdata[k] != 255)
                {
                    stack[buildbx] = textdata[k];
                    buildbx++;
                    k++;
                }
                stack[buildbx] = 255;
                buildbx++;
                k++;
            }
            stack[buildbx] = 65535;
            buildbx++;
            k = 1;//pads
            // Pads are fixed 6-word entries with no string.
            while (padata[k] != 65535)
            {
                for (i = 1; i <= 6; i++)
                {
                    stack[buildbx] = padata[k];
                    k++;
                    buildbx++;
                }
            }
            stack[buildbx] = 65535;
            buildbx++;
            k = 1;//cons
            // Each pin is 10 fixed words followed by its 255-terminated string.
            while (condata[k] != 65535)
            {
                for (i = 1; i <= 10; i++)
                {
                    stack[buildbx] = condata[k];
                    buildbx++;
                    k++;
                }
                while (condata[k] != 255)
                {
                    stack[buildbx] = condata[k];
                    buildbx++;
                    k++;
                }
                stack[buildbx] = 255;
                buildbx++;
                k++;
            }
            stack[buildbx] = 65535;
            buildbx++;
            // buildbx is one past the last word written, so symbroomreq is the record's length in
            // words.
            symbroomreq = buildbx;
            symbroomreq--;
            if (mmu(symbroomreq, 6) != 1)
            { MessageBox.Show("No room for definition in library.", "Add or update to library"); goto L32; }
            // Finds the first record whose name sorts after the new name. If there is none, k
            // stops on the terminator and the record is appended.
            k = 1;
            while (slibrary[k] != 65535)
            {
                if (compareschemnamebuffandslibrary(k) == 1) break;
                k = dioverschem(k);
            }
            buildbx = k;//di of insert spot
            k = 1;
            while (slibrary[k] != 65535)
            {
                k = dioverschem(k);
            }//find end
            j = k;
            k += symbroomreq;//where end goes in future
            // Copies from the top down so the overlapping ranges never overwrite unread words.
            // With the terminator at 50, insertion at 30 and a 20-word record, words 30..50 move
            // to 50..70, leaving 30..49 free.
            while (true)
            {
                slibrary[k] = slibrary[j];//move end of library to make room
                if (buildbx == j) break;
                j--;
                k--;
            }
            // Fills the gap with the packed record.
            k = buildbx;
            buildbx = 1;
            for (i = 1; i <= symbroomreq; i++) { slibrary[k] = stack[buildbx]; buildbx++; k++; }
            if (saveslibrary() == 1) MessageBox.Show("Definition saved.", "Add to library."); else
                MessageBox.Show("Error saving library.", "Add or update to library");
        L32: ;
            this.Focus();
        }
        /// <summary>
        /// Removes the record starting at di by copying every later record down over it, one
        /// section at a time, until the library terminator has been copied.
        /// </summary>
        private void deleteschem(int di)
        {
            int k, j;
            // Puts the start of the following record in k and keeps the destination in di.
            k = di; di = dioverschem(di); j = k; k = di; di = j;
        L1: ;
            // Copies the current word first, so when k reaches the library terminator the 65535
            // lands at di before the method returns.
            slibrary[di] = slibrary[k];
            if (slibrary[k] == 65535) return;
            // Moves the 8 header words, then the name up to its 255.
            for (j = 1; j <= 8; j++) { slibrary[di] = slibrary[k]; k++; di++; }
            while (slibrary[k] != 255) { slibrary[di] = slibrary[k]; k++; di++; }
            slibrary[di] = 255; k++; di++;
            // The track section is copied word by word, with its 65534 separators carried along,
            // up to its 65535.
            while (slibrary[k] != 65535) { slibrary[di] = slibrary[k]; k++; di++; }
            slibrary[di] = 65535; k++; di++;
            // Texts are copied as 6 words plus a 255-terminated string until the section's 65535.
            while (slibrary[k] != 65535)
            {
                for (j = 1; j <= 6; j++) { slibrary[di] = slibrary[k]; k++; di++; }
                while (slibrary[k] != 255) { slibrary[di] = slibrary[k]; k++; di++; }
                slibrary[di] = 255; k++; di++;
            }
            slibrary[di] = 65535; k++; di++;
            // Pads are copied in 6-word steps, then pins as 10 words plus string, and the loop
            // repeats for the next record.
            while (slibrary[k] != 65535)
            {
                for (j = 1; j <= 6; j++) { slibrary[di] = slibrary[k]; k++; di++; }
            }
            slibrary[di] = 65535; k++; di++;
            while (slibrary[k] != 65535)
            {
                for (j = 1; j <= 10; j++) { slibrary[di] = slibrary[k]; k++; di++; }
                while (slibrary[k] != 255) { slibrary[di] = slibrary[k]; k++; di++; }
                slibrary[di] = 255; k++; di++;
            }
            slibrary[di] = 65535; k++; di++;
            goto L1;
        }
        /// <summary>
        /// Returns the condata index of the pin with the smallest x, choosing the smallest y among
        /// pins with equal x. For pins (300,500), (300,200) and (400,100) it returns the second.
        /// With no pins it returns 1.
        /// </summary>
        private int dxcxorigin()
        {
            int i, l, j, k;
            i = 0; j = 1; k = 65535;
            l = 1;
            while (condata[l] != 65535)
            {
                if (condata[l] != k)
                {
                    if (condata[l] < k) { i = condata[l + 1]; k = condata[l]; j = l; goto L1; }
                }
                else
                {
                    // For equal x a larger y is skipped, and an equal y replaces the earlier pin.
                    if (condata[l + 1] > i) goto L1;
                    i = condata[l + 1]; k = condata[l]; j = l;
                }
            L1: ;
                l += 10;
                l = condatapast255(l);
            }
            return j;
        }
        /// <summary>
        /// Returns 1 when schemnamebuff sorts before the name of the record at tdi, compared by
        /// character code. If one name is a prefix of the other it returns 0. For example "R10"
        /// against "R2" returns 1 because '1' &lt; '2', and "AB" against "ABC" returns 0.
        /// </summary>
        private int compareschemnamebuffandslibrary(int tdi)
        {
            //schemnamebuffor slibrary strings 
            int di, k, ky;
            int w = 0;
            string tstr = "";
            di = tdi + 8;
            while (slibrary[di] != 255)
            {
                tstr += (Convert.ToChar(slibrary[di])).ToString();
                di++;
            }
            k = tstr.Length;
            if (tstr.Length < schemnamebuff.Length) { }
            else { k = schemnamebuff.Length; }
            for (ky = 0; ky <= k - 1; ky++)
            {
                if (schemnamebuff[ky] < tstr[ky]) { w = 1; break; }
                if (schemnamebuff[ky] > tstr[ky]) break;
            }
            return w;
        }
        /// <summary>
        /// Writes slibrary[1] through the terminating 65535 as 16-bit words, replacing the file.
        /// The cast to short keeps the same bits, so 65535 is stored as 0xFFFF and reads back as
        /// 65535 with ReadUInt16. It returns 1 in every case that reaches the return.
        /// </summary>
        private int saveslibrary()
        {
            int dd, i, j;
            int e = 1;
            j = 1;
            while (slibrary[j] != 65535)
                j = dioverschem(j);
            FileStream fs = new FileStream(libraryfname, FileMode.Create, FileAccess.Write);
            BinaryWriter w = new BinaryWriter(fs);
            for (i = 1; i <= j; i++)
            {
                dd = slibrary[i];
                w.Write((short)(dd));
            }
            w.Close();
            fs.Close();
            return e;
        }
        /// <summary>
        /// Lists the definitions of a chosen library in Form19 and deletes the selected one, then
        /// shows the list again after each successful save until the user cancels or the library is
        /// empty.
        /// </summary>
        private void libdelclick(object sender, System.EventArgs e)
        {
            changefunction0();
        L0: ;
            int j, k, i, l;
            string tstr;
            OpenFileDialog tOpenDialog = new OpenFileDialog();
            tOpenDialog.InitialDirectory = drivestring + "pcbcad52\\";
            tOpenDialog.Filter = "PCB library files |*.plb";
            tOpenDialog.FileName = "schem.plb";
            if (Convert.ToString(tOpenDialog.ShowDialog()) == "Cancel") goto L32;
            libraryfname = tOpenDialog.FileName;
            if (getfileextension(libraryfname) != ".plb") goto L0;
            if (loadslibrary() != 1)
            { MessageBox.Show("Error loading library.", "Definitions"); goto L32; }
        L2: ;
            if (slibrary[1] == 65535) { MessageBox.Show("Library empty. No definition to delete.", "Definitions."); 
                goto L32; }
            l = 1;
            Form19 tform19 = new Form19();
            tform19.StartPosition = FormStartPosition.CenterScreen;
            // Names are read from offset 8 of each record in file order, so list position n is the
            // n-th record.
            for ( j = 1; slibrary[j] != 65535; j = dioverschem(j))
            {
                k = j + 8;
                tstr = "";
                while (slibrary[k] != 255)
                {
                    tstr += (Convert.ToChar(slibrary[k])).ToString();
                    k++;
                }
                tform19.listBox1.Items.Add(tstr);
            }
            tform19.ShowDialog();
            if (tform19.dr == 0) goto L32;
            // Steps over SelectedIndex records to reach the start of the one chosen.
            l = tform19.listBox1.SelectedIndex;
            i = 1;
            while (l != 0)
            {
                i = dioverschem(i);
                l--;
            }
            deleteschem(i);
            if (saveslibrary() != 1) { MessageBox.Show("Error saving library.", "Delete from library."); goto L32; }
            goto L2;
        L32: ;
            this.Focus();
        }
        /// <summary>
        /// Creates a new library file, refusing names that already exist. An empty library is a
        /// single 65535 word.
        /// </summary>
        private void libcreateclick(object sender, System.EventArgs e)
        {
        L0: ;
            SaveFileDialog tOpenDialog = new SaveFileDialog();
            tOpenDialog.InitialDirectory = drivestring + "pcbcad52\\";
            tOpenDialog.Filter = "PCB library files |*.plb";
            if (Convert.ToString(tOpenDialog.ShowDialog()) == "Cancel") goto L32;
            libraryfname = tOpenDialog.FileName;
            if (getfileextension(libraryfname) != ".plb") goto L0;
            if (File.Exists(libraryfname))
            {
                MessageBox.Show("Library already exists !. use a different name.", "New Library."); goto L0;
            }
            BinaryWriter w = new BinaryWriter(File.Open(libraryfname, System.IO.FileMode.Create));
            ushort j = 65535; w.Write(j);
            w.Close();
        L32: ;
            this.Focus();
        }
        /// <summary>
        /// Browses a library one definition at a time, showing each in the editor. Form24 chooses
        /// next, previous or stop: stop keeps the shown definition loaded, while closing the dialog
        /// clears the drawing.
        /// </summary>
        private void libscanclick(object sender, System.EventArgs e)
        {
            changefunction0();
            int i, j, k, l, m;
            OpenFileDialog tOpenDialog;
            Form24 tform24;
            if (systemempty() == 0)
            {
                Form18 tform18 = new Form18();
                tform18.ShowDialog();
                if (tform18.dr == 0) goto L32;
            }
        L0: ;
            tOpenDialog = new OpenFileDialog();
            tOpenDialog.InitialDirectory = drivestring + "pcbcad52\\";
            tOpenDialog.Filter = "PCB library files |*.plb";
            tOpenDialog.FileName = "schem.plb";
            if (Convert.ToString(tOpenDialog.ShowDialog()) == "Cancel") goto L32;
            libraryfname = tOpenDialog.FileName;
            if (getfileextension(libraryfname) != ".plb") goto L0;
            if (loadslibrary() != 1)
            { MessageBox.Show("Error loading library.", "Scan library"); goto L32; }
            if (slibrary[1] == 65535) { MessageBox.Show("Library empty. No definition to edit.", "Scan library"); goto L32; }
            k = 1;
            // dialogselection records are skipped to find the starting definition, and the loop
            // counts the field down to 0.
            while (dialogselection != 0)
            {
                k = dioverschem(k);
                dialogselection--;
            }
            lastschemdi = k;
            tform24 = new Form24();
            tform24.radioButton1.Checked = true;
            tform24.StartPosition = FormStartPosition.Manual;
            tform24.Location = new System.Drawing.Point(0, 0);
        // Clears the arrays and loads the record at lastschemdi into them.
        L2: ;
            clearlot();
            k = lastschemdi;
            l = k + 8; schemnamebuff = "";
            while (slibrary[l] != 255) { schemnamebuff += (Convert.ToChar(slibrary[l])).ToString(); l++; }
            // The record's origin pin coordinates become both the origin and the view middle.
            i = slibrary[k]; originx = i; middlex = i;
            i = slibrary[k + 1]; originy = i; middley = i;
            reftype = slibrary[k + 5];
            refx = slibrary[k + 2]; refy = slibrary[k + 3]; globalrefsize = slibrary[k + 4] & 255; globalrefwidth = (slibrary[k + 4] >> 8) & 255;
            // A packed width of 0 loads as 1.
            if (globalrefwidth == 0) globalrefwidth = 1;
            // Skips the 8 header words, then slibrarypast255 moves past the name.
            k += 8;
            k = slibrarypast255(k);
            l = 1;
            while (trackdata[l] != 65535) l++;

            // Track words are copied up to and including the section's 65535, appended at the
            // current end of trackdata.
            do { i = slibrary[k]; trackdata[l] = i; k++; l++; } while (i != 65535);
            l = 1;
            while (textdata[l] != 65535) { l += 6; l = textdatapast255(l); }

            // Texts are copied as 6 words plus a string up to 255. The section terminator is
            // written explicitly, and k++ then skips it in the library.
            while (slibrary[k] != 65535)
            {
                for (j = 1; j <= 6; j++) { textdata[l] = slibrary[k]; k++; l++; }
                do { i = slibrary[k]; textdata[l] = i; k++; l++; } while (i != 255);
            }
            textdata[l] = 65535; k++;
            l = 1;
            while (padata[l] != 65535) l += 6;
            // Pad words are copied through their 65535, then pins are copied like texts, and
            // condata is closed by hand.
            do { i = slibrary[k]; padata[l] = i; k++; l++; } while (i != 65535);
            l = 1;
            while (condata[l] != 65535) { l += 10; l = condatapast255(l); }

            while (slibrary[k] != 65535)
            {
                for (j = 1; j <= 10; j++) { condata[l] = slibrary[k]; k++; l++; }
                do { i = slibrary[k]; condata[l] = i; k++; l++; } while (i != 255);
            }
            condata[l] = 65535;

            schemnamebuff = "";
            k = lastschemdi + 8;
            while (slibrary[k] != 255) { schemnamebuff += (Convert.ToChar(slibrary[k])).ToString(); k++; }
            statusbar2str = "Definition Name " + schemnamebuff + " ";
            adjustzoom();
            this.Invalidate();
        // Each choice returns here or reloads through L2, so the same Form24 instance is reused
        // until it is closed.
        L3: ;
            tform24.ShowDialog();
            if (tform24.dr == 0) goto L5;
            if (tform24.radioButton3.Checked)
            { tform24.Close(); goto L32; }
            if (tform24.radioButton2.Checked) goto L4;
            if (tform24.radioButton1.Checked) goto L1;
            goto L5;
        L4: ;
            // Records can only be walked forward, so the previous one is found by scanning from 1
            // and remembering the last start before lastschemdi.
            if (lastschemdi == 1)
            { MessageBox.Show("At start of library.", "Scan library"); goto L3; }
            k = 1;
            m = 1;
            while (k != lastschemdi)
            {
                m = k;
                k = dioverschem(k);
            }
            lastschemdi = m;
            goto L2;
        L5: ;
            tform24.Close();
            clearlot();
            this.Invalidate();
            goto L32;
        // The next record's start holds 65535 when lastschemdi is the last definition.
        L1: ;
            l = dioverschem(lastschemdi);
            if (slibrary[l] == 65535)
            { MessageBox.Show("At end of library.", "Scan library"); goto L3; }
            lastschemdi = l;
            goto L2;
        L32: ;
            statusbar2str = "";
            this.Invalidate();
            this.Focus();
        }
        /// <summary>
        /// Returns the text from the last '.' to the end, including the dot and in lower case, or
        /// "" when there is no dot. For example, "C:\lib\Schem.PLB" gives ".plb".
        /// </summary>
        private string getfileextension(string ext)
        {
            string tstr;
            int i, j;
            j = -1;
            for (i = 0; i <= ext.Length - 1; i++) if (ext[i] == '.') j = i;
            if (j == -1) return "";
            tstr = "";
            for (i = j; i <= ext.Length - 1; i++) tstr += ext[i].ToString();

            tstr = tstr.ToLower();
            return tstr;
        }
        /// <summary>
        /// Lets Form333 pick a definition from a chosen library, then replaces the drawing with it.
        /// A dr of 0 or a selection of -1 cancels without changing the arrays.
        /// </summary>
        private void editfromlibclick(object sender, System.EventArgs e)
        {
            changefunction0();
        Lz: ;
            int i, j, k, l, tdialogselection;
            OpenFileDialog tOpenDialog = new OpenFileDialog();
            tOpenDialog.InitialDirectory = drivestring + "pcbcad52\\";
            tOpenDialog.Filter = "PCB library files |*.plb";
            tOpenDialog.FileName = "schem.plb";
            if (Convert.ToString(tOpenDialog.ShowDialog()) == "Cancel") goto L32;
            libraryfname = tOpenDialog.FileName;
            if (getfileextension(libraryfname) != ".plb") goto Lz;
            if (loadslibrary() != 1)
            { MessageBox.Show("Error loading library.", "Definitions"); goto L32; }
            if (slibrary[1] == 65535) { MessageBox.Show("Library empty. No definition to edit.", "Definitions."); goto L32; }

            tdialogselection = 0;
            Form333 tform333 = new Form333();
            tform333.Width = 1200; tform333.Height = 700;
            string tstr = drivestring + "pcbcad52\\schem.rf$";
            tform333.reffname = tstr;
            tform333.libraryfname = libraryfname;
            tform333.ShowDialog();
            if (tform333.dr == 0) goto L32;
            tdialogselection = tform333.dialogselection;
            if (tdialogselection == -1) goto L32;
            // After copymaintozero, a 65535 at index 1 empties each array, so the appending copy
            // below starts at index 1.
            copymaintozero();
            trackdata[1] = 65535;
            textdata[1] = 65535;
            padata[1] = 65535;
            condata[1] = 65535;
            k = 1;
            while (tdialogselection != 0)
            {
                k = dioverschem(k);
                tdialogselection--;
            }
            // The header and sections are read exactly as in libscanclick.
            l = k + 8; schemnamebuff = "";
            while (slibrary[l] != 255) { schemnamebuff += (Convert.ToChar(slibrary[l])).ToString(); l++; }
            i = slibrary[k]; originx = i; middlex = i;
            i = slibrary[k + 1]; originy = i; middley = i;
            reftype = slibrary[k + 5];
            refx = slibrary[k + 2]; refy = slibrary[k + 3]; globalrefsize = slibrary[k + 4] & 255; globalrefwidth = (slibrary[k + 4] >> 8) & 255;
            if (globalrefwidth == 0) globalrefwidth = 1;
            k += 8;
            k = slibrarypast255(k);
            l = 1;
            while (trackdata[l] != 65535) l++;

            do { i = slibrary[k]; trackdata[l] = i; k++; l++; } while (i != 65535);
            l = 1;
            while (textdata[l] != 65535) { l += 6; l = textdatapast255(l); }

            while (slibrary[k] != 65535)
            {
                for (j = 1; j <= 6; j++) { textdata[l] = slibrary[k]; k++; l++; }
                do { i = slibrary[k]; textdata[l] = i; k++; l++; } while (i != 255);
            }
            textdata[l] = 65535; k++;
            l = 1;
            while (padata[l] != 65535) l++;
            do { i = slibrary[k]; padata[l] = i; k++; l++; } while (i != 65535);
            l = 1;
            while (condata[l] != 65535) { l += 10; l = condatapast255(l); }

            while (slibrary[k] != 65535)
            {
                for (j = 1; j <= 10; j++) { condata[l] = slibrary[k]; k++; l++; }
                do { i = slibrary[k]; condata[l] = i; k++; l++; } while (i != 255);
            }
            condata[l] = 65535;
            adjustzoom();
            this.Invalidate();
        L32: ;
            this.Focus();
        }
        /// <summary>
        /// For each name in each .plb library of the program folder, counts its occurrences across
        /// all of those libraries and reports the first name found twice. Every name reloads every
        /// file through repeatlibclick2.
        /// </summary>
        private void repeatlibclick(object sender, System.EventArgs e)
        {
            int i, j;
            int last = 0;
            string thisdefname;
            string[] files = Directory.GetFiles($"{drivestring}pcbcad52", "*.plb");
            foreach (string file in files)
            {
                if (loadtlibrary(file) == 0) { MessageBox.Show("Error loading library"); return; }
                i = 1;
                while (tlibrary[i] != 65535)
                {
                    last = i;
                    i += 8;
                    thisdefname = "";
                    while (tlibrary[i] != 255)
                    {
                        thisdefname += (Convert.ToChar(tlibrary[i])).ToString();
                        i++;
                    }
                    // The count includes the definition itself, so only a value above 1 means a
                    // duplicate, which can also be within the same file. majorfname holds the file
                    // where the second copy was found.
                    j = repeatlibclick2(thisdefname);
                    if (j > 1)
                    {
                        MessageBox.Show("Definition = " + thisdefname + " \nDuplicate found in = " + file + "\nand " + majorfname);
                        return;
                    }
                    // Returns to the record start, skips the header and name, then passes four
                    // 65535 markers, one for each of tracks, texts, pads and pins.
                    i = last;
                    i += 8;
                    while (tlibrary[i] != 255) i++;
                    i++;
                    do j = tlibrary[i++]; while (j != 65535);
                    do j = tlibrary[i++]; while (j != 65535);
                    do j = tlibrary[i++]; while (j != 65535);
                    do j = tlibrary[i++]; while (j != 65535);
                }
            }
            MessageBox.Show("No duplicates found");
        }
        /// <summary>
        /// Counts records named defname across all libraries in the folder, loading each into
        /// zlibrary. It returns as soon as the count reaches 2 and sets majorfname to the file
        /// being scanned. A load failure stops the scan and returns the count so far.
        /// </summary>
        private int repeatlibclick2(string defname)
        {
            int i, di, ret, last;
            int k = 0;
            last = 0;
            string thisdefname;
            string[] files = Directory.GetFiles($"{drivestring}pcbcad52", "*.plb");
            foreach (string file in files)
            {
                if (loadzlibrary(file) == 0) { MessageBox.Show("Error loading library"); break; }
                di = 1;
                while (zlibrary[di] != 65535)
                {
                    last = di;
                    di += 8;
                    thisdefname = "";
                    while (zlibrary[di] != 255)
                    {
                        thisdefname += (Convert.ToChar(zlibrary[di])).ToString();
                        di++;
                    }
                    if (thisdefname == defname) k++;
                    if (k > 1)
                    {
                        majorfname = file;
                        ret = k;
                        return ret;
                    }

                    di = last;
                    di += 8;
                    while (zlibrary[di] != 255) di++;
                    di++;
                    do i = zlibrary[di++]; while (i != 65535);
                    do i = zlibrary[di++]; while (i != 65535);
                    do i = zlibrary[di++]; while (i != 65535);
                    do i = zlibrary[di++]; while (i != 65535);
                }
            }
            ret = k;
            return ret;
        }
        /// <summary>
        /// Reads a library into tlibrary by parsing the record structure word by word with
        /// little-endian ReadUInt16, and adds the 65535 terminator itself. A file that ends early
        /// makes ReadUInt16 throw EndOfStreamException.
        /// </summary>
        private int loadtlibrary(string libraryfname)
        {
            int e;
            int i = 0;
            int z;
            FileStream fs = new FileStream(libraryfname, FileMode.Open, FileAccess.Read);
            BinaryReader r = new BinaryReader(fs);
            i = 1;
            while (true)
            {
                // A 65535 in place of a header word marks the end of the library.
                z = r.ReadUInt16();
                if (z == 65535) break;
                tlibrary[i] = z;
                i++;
                for (e = 1; e <= 7; e++) { z = r.ReadUInt16(); tlibrary[i] = z; i++; }//ref stuff
                do { z = r.ReadUInt16(); tlibrary[i] = z; i++; } while (z != 255);
                do { z = r.ReadUInt16(); tlibrary[i] = z; i++; } while (z != 65535);
                while (true)
                {
                    // The first word of each text or pin entry is read alone to test for the
                    // section's 65535. Then 5 or 9 more words complete the 6 or 10 fixed fields.
                    z = r.ReadUInt16(); tlibrary[i] = z; i++;//texts
                    if (z == 65535) break;
                    for (e = 1; e <= 5; e++) { z = r.ReadUInt16(); tlibrary[i] = z; i++; }
                    do { z = r.ReadUInt16(); tlibrary[i] = z; i++; } while (z != 255);
                }
                do { z = r.ReadUInt16(); tlibrary[i] = z; i++; } while (z != 65535);
                while (true)
                {
                    z = r.ReadUInt16(); tlibrary[i] = z; i++;//cons
                    if (z == 65535) break;
                    for (e = 1; e <= 9; e++) { z = r.ReadUInt16(); tlibrary[i] = z; i++; }
                    do { z = r.ReadUInt16(); tlibrary[i] = z; i++; } while (z != 255);
                }
            }
            tlibrary[i] = 65535;
            int ret = 1;
            r.Close();
            fs.Close();
            return ret;
        }
    }
}
