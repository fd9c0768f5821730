/*
 * Handles menu commands that edit a schematic symbol's tracks, texts, pins and reference. Each of
 * these is kept in a flat int array (trackdata, textdata, condata, refdata) as a run of records
 * ending in NETNAMEMAPLEN, and the current item in each is reached through trackmaxadd,
 * textmaxadd, conmaxadd or refmaxadd. Attribute edits loop on a modal dialog until the values
 * parse and fall in range, and return at once when dr is 0. Text and pin records have variable
 * length, so an edit erases the old record, shifts the later records down, and appends the rebuilt
 * record at the end once mmu grants room; the current-item index then moves to that new place. The
 * move and repeat commands only set mode and the status prompt, while most other handlers finish
 * with an info refresh and redraw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml.XPath;

#pragma warning disable IDE1006 // Naming Styles
#pragma warning disable CS8600 // Converting null literal or possible null value to non-nullable type.
#pragma warning disable CS8618 
namespace schsymb52
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Mode value stored by pinsmovewholepinclick, whose prompt asks for a left click at the
        /// new pin position.
        /// </summary>
        private const int mode_movewholepin = 16;

        //click routines

        void linelinewidthtclick(object sender, EventArgs e)
        {
            int ecx;
            while (true)
            {
                // Track entries are 4 ints each, and an entry whose word 2 equals reset1 opens a
                // track. When the current entry is that opener, the width shown is read from the
                // first segment 4 ints on. The width is re-read on every pass, so after a rejected
                // entry the dialog shows the stored width again.
                ecx = trackmaxadd;
                if (trackdata[ecx + 2] == reset1)
                    ecx = ecx + 4;

                globalwholetrackwidth = trackdata[ecx + 3];

                Form3 form3 = new Form3();
                form3.textBox1.Text = Convert.ToString(globalwholetrackwidth);
                form3.textBox1.MaxLength = 4;
                form3.textBox1.Focus();
                form3.textBox1.SelectAll();
                form3.ShowDialog();
                // dr of 0 means the dialog was cancelled; nothing has been written yet.
                if (form3.dr == 0)
                {
                    return;
                }

                try
                {
                    globalwholetrackwidth = Convert.ToInt32(form3.textBox1.Text);
                }
                catch
                {
                    MessageBox.Show("Bad number.");
                    continue;
                }
                // Accepted range is 1 to 2000 inclusive; anything else reopens the dialog.
                if (globalwholetrackwidth <= 2000 && globalwholetrackwidth >= 1)
                {
                    break;
                }

                MessageBox.Show("Line width out of range.");
            }

            copymaintozero();
            ecx = trackmaxadd;
            // Walk back in 4-int steps to the opener of the track holding the current entry, then
            // go forward from its first segment, writing word 3 of every entry until the entry
            // starting with reset0. Example: opener at 20, segments at 24 and 28, end at 32 sets
            // words 27 and 31.
            while (trackdata[ecx + 2] != reset1) { ecx = ecx - 4; }

            ecx = ecx + 4;
            while (trackdata[ecx] != reset0)
            {
                trackdata[ecx + 3] = globalwholetrackwidth;
                ecx = ecx + 4;
            }

            // Segments drawn after this get the same width.
            nexttrackwidth = globalwholetrackwidth;
            gettrackattributes();
            trackinfo();
            redraw();

        }

        void linesegmentwidthtclick(object sender, EventArgs e)
        {
            int ecx, tw;

            copymaintozero();

            ecx = trackmaxadd;
            // The segment edited is the one after the current entry. When that next entry is the
            // reset0 end entry there is no segment yet, so the dialog starts from nexttrackwidth
            // instead.
            if (trackdata[ecx + 4] == reset0)
            {
                tw = nexttrackwidth;
            }
            else
            {
                tw = trackdata[ecx + 4 + 3];
            }

            while (true)
            {
                Form7 f7 = new Form7();
                f7.textBox1.Text = Convert.ToString(tw);
                f7.textBox1.MaxLength = 4;
                f7.textBox1.SelectAll();
                f7.textBox1.Focus();
                f7.ShowDialog();
                if (f7.dr == 0) return;
                try
                {
                    tw = Convert.ToInt32(f7.textBox1.Text);
                }
                catch
                {
                    MessageBox.Show("Bad number.");
                    continue;
                }

                if (tw <= 2000 && tw >= 1)
                {
                    break;
                }

                MessageBox.Show("Line segment width out of range.");
            }
            // At the track end only nexttrackwidth changes; otherwise word 3 of the following
            // entry is overwritten.
            if (trackdata[trackmaxadd + 4] == reset0)
            {
                nexttrackwidth = tw;
                trackinfo();
                redraw();
            }
            else
            {
                trackdata[ecx + 4 + 3] = tw;
                gettrackattributes();
                trackinfo();
                redraw();
            }
        }

        void textattrclick(object sender, EventArgs e)
        {

            int ebx, i;
            int[] p = new int[7] { 0, 0, 0, 0, 0, 0, 0 };


            displayoriginoff();

            Form8 f8;
            while (true)
            {
                // Record layout used here: words 0 and 1 are a position, 2 holds flags, 3 the
                // size, 4 the angle as quarter turns in its low two bits, and 5 the width; the
                // string follows as one char per int from word 6, ended by 255. Values are re-read
                // each pass, so rejected input is discarded.
                globaltextwidth = textdata[textmaxadd + 5];
                globaltextsize = textdata[textmaxadd + 3];
                globaltextangle = textdata[textmaxadd + 4] & 3;

                ebx = textmaxadd + 6;
                globaltextstring = "";
                while (textdata[ebx] != 255)
                {  	// 255 end of string
                    globaltextstring += (char)(textdata[ebx]);
                    ebx = ebx + 1;
                }


                f8 = new Form8();
                f8.textBox1.MaxLength = 200;              // don't know real max yet
                f8.textBox1.MaxLength = 200;
                f8.textBox1.Text = globaltextstring;

                f8.comboBox1.Text = Convert.ToString(globaltextangle * 90);
                f8.comboBox1.Items.Add("0");
                f8.comboBox1.Items.Add("90");
                f8.comboBox1.Items.Add("180");
                f8.comboBox1.Items.Add("270");
                // Combo index equals the quarter-turn count, so angle 2 selects "180".
                f8.comboBox1.SelectedIndex = globaltextangle;
                f8.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;

                f8.textBox2.MaxLength = 5;
                f8.textBox2.Text = Convert.ToString(globaltextsize);
                f8.textBox3.MaxLength = 5;
                f8.textBox3.Text = Convert.ToString(globaltextwidth);
                f8.textBox1.SelectAll();
                f8.textBox1.Focus();
                f8.ShowDialog();
                if (f8.dr == 0) return;

                // The list maps back to quarter turns 0 to 3; any other text reopens the dialog.
                switch (f8.comboBox1.Text)
                {
                    case "0":
                        globaltextangle = 0;
                        break;
                    case "90":
                        globaltextangle = 1;
                        break;
                    case "180":
                        globaltextangle = 2;
                        break;
                    case "270":
                        globaltextangle = 3;
                        break;
                    default:
                        MessageBox.Show("Angle out of range");
                        continue;
                }


                try
                {
                    globaltextsize = Convert.ToInt32(f8.textBox2.Text);
                    globaltextwidth = Convert.ToInt32(f8.textBox3.Text);
                }
                catch
                {
                    MessageBox.Show("Bad number.");
                    continue;
                }
                // Size must lie between 8 and NETNAMEMAPLEN, and width between 1 and 2000.
                if (globaltextsize < 8 || globaltextsize > NETNAMEMAPLEN)
                {
                    MessageBox.Show("Size out of range.");
                }
                else if (globaltextwidth >= 1 && globaltextwidth <= 2000)
                {
                    break;
                }
                else
                {
                    MessageBox.Show("Width out of range.");
                }
            }

            copymaintozero();
            globaltextstring = f8.textBox1.Text;
            // An empty string returns before any attribute is written and without a redraw.
            if (globaltextstring.Length == 0) return;

            textdata[textmaxadd + 5] = globaltextwidth;
            textdata[textmaxadd + 3] = globaltextsize;
            // Clear the two angle bits, then OR in the new quarter-turn count so the other low
            // bits of word 4 are kept.
            textdata[textmaxadd + 4] = (textdata[textmaxadd + 4] & (0xfffc)) | globaltextangle;

            // Room asked for is 6 header ints, one int per character and the 255 marker; for a
            // two-character string that is 6 + 2 + 1 = 9. Any result other than 1 is treated as no
            // room.
            if (mmu(6 + globaltextstring.Length + 1, 5) != 1)
            {
                MessageBox.Show("No room for text change.", "New text");
                redraw();
                return;
            }
            ebx = textmaxadd;

            // Save the 6 header words, which already hold the new size, width and angle, because
            // erasetext overwrites this record by shifting later ones down.
            for (i = 1; i <= 6; i++)
            {
                p[i] = textdata[ebx];
                ebx = ebx + 1;
            }
            erasetext(textmaxadd);

            ebx = 1;
            // Records start at index 1; each is skipped by its 6 header words and its string to
            // reach the NETNAMEMAPLEN terminator. The rebuilt record is appended there and becomes
            // the current text, so the edited text moves to the end of the list.
            while (textdata[ebx] != NETNAMEMAPLEN) { ebx = textdatapast255(ebx + 6); }
            textmaxadd = ebx;
            for (i = 1; i <= 6; i++)
            {
                textdata[ebx] = p[i];
                ebx = ebx + 1;
            }


            for (i = 1; i <= globaltextstring.Length; i++)
            {
                textdata[ebx] = (int)(globaltextstring[i - 1]); ebx++;
            }
            // Close the string with 255 and the array with NETNAMEMAPLEN.
            textdata[ebx] = 255;
            textdata[ebx + 1] = NETNAMEMAPLEN;


            gettextattributes();
            textinfo();
            settextoriginxy();
            redraw();
        }


        void erasetext(int ebx)
        {
            /// erases text who's data starts at ebx
            /// expects a call to mmu function to delete and push down array

            copymaintozero();
            int ecx;
            int esi;

            // esi writes from the start of the erased record, while ebx reads from the index
            // textdatapast255 gives past that record's string.
            esi = ebx;

            ebx = ebx + 6;
            ebx = textdatapast255(ebx);
            // Each later record is copied down as 6 header ints, its characters and its 255, and
            // NETNAMEMAPLEN is written after the last one moved. Example: erasing a 9-int record
            // at 1 moves the record at 10 to 1.
            while (textdata[ebx] != NETNAMEMAPLEN)
            {
                for (ecx = 1; ecx <= 6; ecx++)
                {
                    textdata[esi] = textdata[ebx];
                    ebx = ebx + 1;
                    esi = esi + 1;
                }

                while (true)
                {
                    if (textdata[ebx] == 255)
                        break;

                    textdata[esi] = textdata[ebx];
                    ebx = ebx + 1;
                    esi = esi + 1;
                }

                textdata[esi] = 255; 	// transfer that too
                ebx = ebx + 1;
                esi = esi + 1;
            }
            textdata[esi] = NETNAMEMAPLEN;
        }

        void erasetrack(int ebx)
        {
            /// erases track data of track data contained in and starting at ebx
            /// expects a call to mmu to delete and push down array

            int esi, edi;
            // The track around ebx runs from startoftrack up to one past its reset0 entry's first
            // word. Everything from there to the terminator is copied down over it one int at a
            // time.
            ebx = startoftrack(ebx);
            esi = ebx;
            ebx = endoftrack(ebx);
            edi = ebx;
            while (trackdata[edi] != NETNAMEMAPLEN)
            {
                trackdata[esi] = trackdata[edi];
                edi = edi + 1;
                esi = esi + 1;
            }

            trackdata[esi] = NETNAMEMAPLEN;
        }

        void eraseref(int ebx)
        {
            /// erases reference data starting at ebx
            /// expects a call to mmu to delete and push down array

            int ecx;
            int esi, edi;

            // Reference records are fixed at 3 ints, so later records move down 3 words at a time
            // and the terminator test falls only on record starts.
            esi = ebx;
            edi = ebx + 3;
            while (refdata[edi] != NETNAMEMAPLEN)
            {
                for (ecx = 1; ecx <= 3; ecx++)
                {
                    refdata[esi] = refdata[edi];
                    edi = edi + 1;
                    esi = esi + 1;
                }
            }
            refdata[esi] = NETNAMEMAPLEN;
        }




        int endoftrack(int ebx)
        {
            /// starts at data of track at ebx
            /// returns address in ebx
            while (trackdata[ebx] != reset0)
            {
                // Stop at the 4-int entry whose first word is reset0. Example: ebx 24 with reset0
                // at 32 returns 33.
                ebx = ebx + 4;
            }

            ebx = ebx + 1; 	// assumes reset15 just after reset0
            return ebx;
        }

        void textcurrentclick(object sender, EventArgs e)
        {
            // Words 0 and 1 of the current text become middlex and middley before settextoriginxy
            // and redraw.
            middlex = textdata[textmaxadd];
            middley = textdata[textmaxadd + 1];
            settextoriginxy();
            redraw();
        }

        void textdeleteclick(object sender, EventArgs e)
        {
            int i, k, esi;
            displayoriginoff();

            // Same compaction as erasetext, done inline and without the copymaintozero call: later
            // records are copied down over the current one and the terminator is rewritten.
            esi = textmaxadd;

            i = textmaxadd + 6;
            i = textdatapast255(i);
            while (textdata[i] != NETNAMEMAPLEN)
            {
                for (k = 1; k <= 6; k++)
                {
                    textdata[esi] = textdata[i];
                    i = i + 1;
                    esi = esi + 1;
                }

                while (true)
                {
                    if (textdata[i] == 255) break;
                    textdata[esi] = textdata[i];
                    i = i + 1;
                    esi = esi + 1;
                }
                textdata[esi] = 255; 	// transfer that too
                i = i + 1;
                esi = esi + 1;
            }
            textdata[esi] = NETNAMEMAPLEN;
            compgonemakemode0();
            redraw();

        }


        void textflipclick(object sender, EventArgs e)
        {
            displayoriginoff();
            // XOR toggles the set11 bit in flag word 2, so a second flip restores the text.
            textdata[textmaxadd + 2] = textdata[textmaxadd + 2] ^ set11;
            gettextattributes();
            textinfo();
            redraw();
        }

        void textmoveclick(object sender, EventArgs e)
        {
            // Only the mode and prompt change here; textdata is not touched.
            mode = mode_movetext;
            statusbar1str = "Move cursor to position then click left mouse button.";
            sb1update();
        }

        void textrepeatclick(object sender, EventArgs e)
        {
            // Only the mode and prompt change here; textdata is not touched.
            mode = mode_repeattext;
            statusbar1str = "Move cursor to position then click left mouse button.";
            sb1update();
        }

        void pinsattrclick(object sender, EventArgs e)
        {

            int i;
            int[] p = new int[10];
            int tpinno, tsize, tangle, tinsidelength;
            string tpinname;
            int ex;
            int esi, edi;

            // Pin record layout used here: words 0 and 1 are the origin, 3 the size (0 to 3), 6
            // the pin number, 7 the angle in quarter turns, and 4,5 and 8,9 two points. The name
            // follows one char per int from word 10, ended by 255.
            tpinno = condata[conmaxadd + 6];
            tsize = condata[conmaxadd + 3];
            tangle = condata[conmaxadd + 7];

            // tinsidelength keeps the angle from before the edit so the rotation step can work out
            // how far to turn.
            tinsidelength = tangle;
            esi = conmaxadd;
            i = 0;
            // Copy the 10 header words; they are written back after the record moves to the end.
            for (ex = 1; ex <= 10; ex++)
            {
                p[i] = condata[esi];
                esi++;
                i++;
            }
            esi = conmaxadd + 10;

            tpinname = "";
            while (condata[esi] != 255)
            {															// 255 end of string
                tpinname = tpinname + (char)(condata[esi]);
                esi++;
            }

            // Room is requested before the dialog opens, for 10 header ints and up to 200 name
            // ints. Any result other than 1 leaves the pin as it is.
            if (mmu(210, 3) != 1)
            {
                MessageBox.Show("No room to change pin name.", "Edit Pin");      //+ 200 for pin name, + 10 for data
                getpinattributes();
                pininfo();
                redraw();
                return;
            }

            Form10 form10;
            while (true)
            {
                form10 = new Form10();
                form10.textBox1.MaxLength = 5;
                form10.textBox2.MaxLength = 100;      // don't know real max yet
                form10.textBox1.Text = Convert.ToString(tpinno);
                form10.textBox2.Text = tpinname;
                form10.comboBox2.Items.Add("0");
                form10.comboBox2.Items.Add("1");
                form10.comboBox2.Items.Add("2");
                form10.comboBox2.Items.Add("3");
                // Combo indices match the stored values, so size 2 selects "2" and angle 3 selects
                // "270".
                form10.comboBox2.SelectedIndex = tsize;
                form10.comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
                form10.comboBox1.Items.Add("0");
                form10.comboBox1.Items.Add("90");
                form10.comboBox1.Items.Add("180");
                form10.comboBox1.Items.Add("270");
                form10.comboBox1.SelectedIndex = tangle;
                form10.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
                form10.textBox1.SelectAll();
                form10.textBox1.Focus();
                form10.ShowDialog();
                // Cancel leaves the record unchanged and only refreshes the display.
                if (form10.dr == 0)
                {
                    getpinattributes();
                    pininfo();
                    redraw();
                    return;
                }

                switch (form10.comboBox1.Text)
                {
                    case "0":
                        tangle = 0;
                        break;
                    case "90":
                        tangle = 1;
                        break;
                    case "180":
                        tangle = 2;
                        break;
                    case "270":
                        tangle = 3;
                        break;
                    default:
                        MessageBox.Show("Angle out of range");
                        continue;
                }

                switch (form10.comboBox2.Text)
                {
                    case "0":
                        tsize = 0;
                        break;
                    case "1":
                        tsize = 1;
                        break;
                    case "2":
                        tsize = 2;
                        break;
                    case "3":
                        tsize = 3;
                        break;
                    default:
                        MessageBox.Show("Size out of range");
                        continue;
                }
                try
                {
                    tpinno = Convert.ToInt32(form10.textBox1.Text);
                    tpinname = form10.textBox2.Text;
                }
                catch
                {
                    MessageBox.Show("Bad number.");
                    continue;
                }

                // Pin number must be between 1 and reset15 inclusive.
                if (tpinno >= 1 && tpinno <= reset15)
                {
                    break;
                }

                MessageBox.Show("Pin number out of range.");
            }

            // Erase the old record and append the saved header plus the new name at the end.
            // conmaxadd moves there so the writes below hit the rebuilt pin.
            erasecon(conmaxadd);
            esi = 1;
            while (condata[esi] != NETNAMEMAPLEN) { esi = condatapast255(esi + 10); }
            conmaxadd = esi;
            edi = 0;											// pass pin data
            for (ex = 1; ex <= 10; ex++)
            {
                condata[esi] = p[edi];
                edi++;
                esi++;
            }

            for (i = 0; i <= tpinname.Length - 1; i++)
            {								// pass pin name
                condata[esi] = tpinname[i]; esi++;
            }

            condata[esi] = 255;									// ensure ends with 255
            condata[esi + 1] = NETNAMEMAPLEN;							// ensure ends with 65535


            condata[conmaxadd + 6] = tpinno;				        // replace attribute data
            condata[conmaxadd + 3] = tsize;
            condata[conmaxadd + 7] = tangle;


            // Turn by the change in angle in quarter turns, modulo 4: going from 270 (3) to 90 (1)
            // gives (1 - 3) & 3 = 2, two quarter turns. C# binds - tighter than &, so the mask
            // applies to the difference. Each point goes in through tx1 and ty1 with orgx and orgy
            // as centre, and funcanglety1tx1 leaves the result in tx1 and ty1.
            if (tangle == tinsidelength) { }	// if no change in angle no need to rotate
            else
            {
                tx1 = condata[conmaxadd + 4]; ty1 = condata[conmaxadd + 5];	// rotate po
                angle = tangle - tinsidelength & 3;
                orgx = condata[conmaxadd];
                orgy = condata[conmaxadd + 1];
                funcanglety1tx1();
                condata[conmaxadd + 4] = tx1; condata[conmaxadd + 5] = ty1;

                tx1 = condata[conmaxadd + 8]; ty1 = condata[conmaxadd + 9];	// rotate termination
                angle = tangle - tinsidelength & 3;
                orgx = condata[conmaxadd];
                orgy = condata[conmaxadd + 1];
                funcanglety1tx1();
                condata[conmaxadd + 8] = tx1; condata[conmaxadd + 9] = ty1;
            }
            // Runs after the pin points change, as the mirror commands also do.
            autoadjustpinatconmaxadd();

            getpinattributes();
            pininfo();
            redraw();
        }

        void erasecon(int zx)
        {
            ///erases condata at conmaxadd in condata array

            int ecx;
            int esi, edi;

            // Same compaction as erasetext but with 10-word headers: reading starts past the
            // erased record's 255, and each later record is copied down with its name and its 255.
            esi = zx;
            edi = zx + 10;
            edi = condatapast255(edi);
            while (condata[edi] != NETNAMEMAPLEN)
            {

                for (ecx = 1; ecx <= 10; ecx++)
                {
                    condata[esi] = condata[edi]; edi = edi + 1; esi = esi + 1;
                }

                while (condata[edi] != 255)
                { condata[esi] = condata[edi]; edi = edi + 1; esi = esi + 1; }
                condata[esi] = condata[edi]; edi = edi + 1; esi = esi + 1; // transfer that too
            }
            condata[esi] = NETNAMEMAPLEN;
        }


        void pinscurrentclick(object sender, EventArgs e)
        {
            middlex = condata[conmaxadd];
            middley = condata[conmaxadd + 1];
            setpinoriginxy();
            redraw();
        }

        private void Form1_Load(object sender, EventArgs e)
        {

        }

        void pinsdeleteclick(object sender, EventArgs e)
        {
            // Deletes the current pin by compaction; mmu is not called.
            erasecon(conmaxadd);
            compgonemakemode0();
            redraw();
        }

        void pinsmovewholepinclick(object sender, EventArgs e)
        {
            statusbar1str = "Move Pin. Move cursor to new position then click left mouse button.";
            mode = mode_movewholepin;
            sb1update();
        }

        void pinsmovepinnumberclick(object sender, EventArgs e)
        {
            statusbar1str = "Move Pin Number. Move cursor to new position then click left mouse button.";
            mode = mode_movepinnumber;
            sb1update();
        }

        void pinsmovepinnameclick(object sender, EventArgs e)
        {
            statusbar1str = "Move Pin Name. Move cursor to new position then click left mouse button.";
            mode = mode_movepinname;
            sb1update();
        }


        void pinsallpinsizeclick(object sender, EventArgs e)
        {
            int tsize;
            int i;
            tsize = 1;
            while (true)
            {
                // The dialog always starts at "1" and takes one character; sizes 0 to 3 are
                // accepted.
                Form11 form11 = new Form11();
                form11.textBox1.MaxLength = 1;
                form11.textBox1.Text = "1";
                form11.textBox1.SelectAll();
                form11.textBox1.Focus();
                form11.ShowDialog();
                if (form11.dr == 0) return;
                try
                {
                    tsize = Convert.ToInt32(form11.textBox1.Text);
                }
                catch
                {
                    MessageBox.Show("Bad number.");
                    continue;
                }
                if (tsize >= 0 && tsize <= 3)
                {
                    break;
                }

                MessageBox.Show("Pin size out of range.");
            }

            // Visit every pin record from index 1 and set its size word 3, skipping each record by
            // its 10 header words and name.
            i = 1;
            while (condata[i] != NETNAMEMAPLEN)
            {
                condata[i + 3] = tsize; // set size
                i = condatapast255(i + 10);
            }

            getpinattributes();
            pininfo();
            redraw();
        }

        void pinsrepeatclick(object sender, EventArgs e)
        {
            mode = mode_repeatpin;
            statusbar1str = "Repeat Pin. Move cursor to position then click left mouse button.";
            sb1update();
        }

        void pinsmirrorxclick(object sender, EventArgs e)
        {
            int ztx, ebx;
            ebx = conmaxadd;
            // Mirror in x about the origin, so x becomes 2 * ox - x. Example: origin 100 and point
            // 130 give an offset of 30, and 130 - 60 = 70. Both points 4 and 8 are reflected and y
            // stays unchanged.
            ztx = condata[ebx + 4] - condata[ebx]; // use ztx to save x1 in temporarily
            condata[ebx + 4] = condata[ebx + 4] - 2 * ztx;
            ztx = condata[ebx + 8] - condata[ebx]; // use ztx to save x2 in temporarily
            condata[ebx + 8] = condata[ebx + 8] - 2 * ztx;
            autoadjustpinatconmaxadd();
            redraw();
        }

        void pinsmirroryclick(object sender, EventArgs e)
        {
            int zty, ebx;
            ebx = conmaxadd;
            // Mirror in y about origin y, so y becomes 2 * oy - y for points 5 and 9. Example:
            // origin 50 and point 20 give -30, and 20 + 60 = 80.
            zty = condata[ebx + 5] - condata[ebx + 1]; // use zty to save y1 in temporarily
            condata[ebx + 5] = condata[ebx + 5] - 2 * zty;
            zty = condata[ebx + 9] - condata[ebx + 1]; // use zty to save y2 in temporarily
            condata[ebx + 9] = condata[ebx + 9] - 2 * zty;
            autoadjustpinatconmaxadd();
            redraw();
        }

        void refcurrclick(object sender, EventArgs e)
        {
            // Words 0 and 1 of the reference become the middle point; unlike the text and pin
            // versions, no origin routine is called.
            middlex = refdata[refmaxadd];
            middley = refdata[refmaxadd + 1];
            redraw();
        }

        void refdeleteclick(object sender, EventArgs e)
        {
            int esi, edi;
            displayoriginoff();

            // Everything after the current 3-int reference is shifted down 3 places one int at a
            // time, and the NETNAMEMAPLEN terminator itself is copied as the last step.
            esi = refmaxadd;
            edi = refmaxadd + 3;
            while (refdata[edi] != NETNAMEMAPLEN)
            {
                refdata[esi] = refdata[edi];
                edi = edi + 1;
                esi = esi + 1;
            }
            refdata[esi] = refdata[edi];
            compgonemakemode0();
            redraw();
        }

        void refmoveclick(object sender, EventArgs e)
        {
            mode = mode_movereference;
            statusbar1str = "Move cursor to position for reference then click left mouse button.";
            sb1update();
        }


        void refrepeatclick(object sender, EventArgs e)
        {
            // Reserves 6 ints before entering repeat mode; if mmu refuses, the mode and prompt
            // stay as they were.
            if (mmu(6, 4) != 1)
            {
                MessageBox.Show("No room to repeat reference.", "Edit reference.");
            }
            else
            {
                mode = mode_repeatreference;
                statusbar1str = "Repeat Reference. Move cursor to position then click left mouse button.";
                sb1update();
            }
        }

        void reftypeclick(object sender, EventArgs e)
        {

            string tempstring;
            int i, j, ecx;

            Form12 form12 = new Form12();
            // reftypes holds 26 names of 8 ints each, and a name ends at 255 or after 8 chars.
            // Example: entry 3 reads reftypes[24] to reftypes[31].
            for (i = 0; i <= 25; i++)
            {
                tempstring = "";

                ecx = 0;
                while (ecx < 8 && reftypes[i * 8 + ecx] != 255) { tempstring += (char)(reftypes[i * 8 + ecx]); ecx++; }

                form12.listBox1.Items.Add(tempstring);
            }
            form12.ShowDialog();
            if (form12.dr == 0) return;

            j = form12.listBox1.SelectedIndex;
            // With no selection the index is -1, and the reference is left unchanged.
            if (j == -1) return;
            // The list index replaces the whole of word 2 of the reference, and set13 is then ORed
            // in; reftype keeps the same index.
            refdata[refmaxadd + 2] = j;
            refdata[refmaxadd + 2] = refdata[refmaxadd + 2] | set13;
            reftype = j;
            redraw();
        }

    }
}
#pragma warning restore CS8618 // Non-nullable field is uninitialized.
#pragma warning restore CS8600 // Converting null literal or possible null value to non-nullable type.
#pragma warning restore IDE1006 // Naming Styles
