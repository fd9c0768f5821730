/*
 * Generates a four-sided package symbol from dialog input, and stores the current drawing as a
 * named definition in a schematic library file. quadpackageclick fills the shared refdata,
 * textdata, condata and trackdata arrays with one reference, a name text, pins on four sides and
 * an outline, and uses inserttext to splice pin names into the pin records. libaddtoclick checks
 * the drawing and splits it into y bands at the sorted seperdata values. Each band holding a
 * reference is written into stack by cxdxbuildone and dxcxbxcopycompsacross. The result is spliced
 * into slibrary at its name-sorted position, and saveslibrary writes the file. The arrays are
 * walked from index 1, each list ends with a NETNAMEMAPLEN word, and variable-length strings
 * inside records end with 255.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Media;

namespace schsymb52
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Builds a package with pincount pins on each of four sides. The pins are numbered 1 to
        /// 4*pincount in creation order: the MIDDLELIMIT column first, then the row, then the
        /// shifted column, then the bottom row. The user names each pin, labels are pushed out to
        /// clear the longest name on each side, and a chamfered outline is drawn around all pin
        /// origins.
        /// </summary>
        private void quadpackageclick(object sender, EventArgs e) {
            int i, j, k;
            int pinnumber = 1;

            int diskpinnumberindex, tempi, capitali, tempj, capitalj;
            int pincount;
            int minx, miny, maxx, maxy;
            string tempstring, tempstring2;
            Form18 frm18;


            // These calls run before the dialog, so generation writes into the state that clearlot
            // leaves. Cancelling the dialog still leaves that cleared state.
            copymaintozero();
            changefunction0();
            clearlot();
            redraw();

        // Both the bad-number and the out-of-range paths jump back here with a fresh Form18. The
        // reference and text records written below are simply rewritten on the retry.
        askform18: ;
            frm18 = new Form18();
            frm18.StartPosition = FormStartPosition.CenterScreen;

            frm18.textBox1.MaxLength = 3;
            frm18.textBox1.Text = "1";
            frm18.textBox2.Text = "Name";
            frm18.textBox2.MaxLength = 30;
            tempi = 0;
            // reftypes holds 8-byte names, cut short by a 255 byte. Entries 0 through
            // mode_movevalue inclusive are listed, so the list index chosen later is also the
            // index into reftypes.
            while (tempi <= mode_movevalue) {
                tempstring = "";
                tempj = 0;
                while ((tempj < 8) && (reftypes[tempi * 8 + tempj] != 255)) {
                    tempstring = tempstring + (Convert.ToChar(reftypes[tempi * 8 + tempj])).ToString();
                    tempj = tempj + 1;
                }
                frm18.listBox1.Items.Add(tempstring);
                tempi = tempi + 1;
            }
            frm18.listBox1.SelectedIndex = 0;
            frm18.textBox1.Focus();
            frm18.textBox1.SelectAll();
            frm18.ShowDialog();
            // A dialogresult of 0 means the user cancelled, and nothing further is generated.
            if (frm18.dialogresult == 0)
                return;

            tempstring2 = frm18.textBox2.Text;
            schemnamebuff = tempstring2;
            int dialogselection = frm18.listBox1.SelectedIndex;
            reftype = dialogselection;
            // One reference record of three words (x, y, type), followed by the list terminator at
            // index 4.
            refdata[1] = 32100;
            refdata[2] = 32100;
            refdata[3] = reftype;
            refdata[4] = NETNAMEMAPLEN;
            // One text record: six fixed words starting at x 32100, y 32200, then the name
            // characters from index 7, then 255 and the list terminator.
            textdata[1] = 32100;
            textdata[2] = 32200;
            textdata[3] = 0;
            textdata[4] = 50;
            textdata[5] = 0;
            textdata[6] = 5;
            capitali = 7;
            tempi = 0;
            // Each character is stored as its UTF-16 code in its own int. "Name" fills indices
            // 7–10, so 255 lands at 11 and NETNAMEMAPLEN at 12.
            while (tempi <= tempstring2.Length - 1) {
                textdata[capitali] = tempstring2[tempi];
                capitali = capitali + 1;
                tempi = tempi + 1;
            }
            textdata[capitali] = 255;
            textdata[capitali + 1] = NETNAMEMAPLEN;
            valuex = 32100;
            valuey = 32300;
            try {
                // A non-numeric entry throws, and the user is asked again instead of the method
                // failing.
                pincount = Convert.ToInt32(frm18.textBox1.Text);
            } catch {
                MessageBox.Show("Bad number.");
                goto askform18;
            }

            // Only 1 to 100 pins per side are accepted, so at most 400 pins are created.
            if ((pincount > 100) || (pincount < 1))
                { MessageBox.Show("Number of pins out of range."); goto askform18; }

            // k is pincount*100 passed through roundup100. It sets the x offset of the third side,
            // before the width check further down may widen it.
            k = roundup100(pincount * 100);



            // Pins on each side are spaced 100 units apart.
            tempj = 100;

            capitali = 1;
            capitalj = 0;
            while (capitalj < pincount) {

                // The room check runs before each pin is written. A failure returns at once and
                // leaves the pins written so far in condata.
                if (mmu(mode_shifttrack, 3) != 1)
                    { MessageBox.Show("No room for new pin.", "New pin.", MessageBoxButtons.OK); return; }

                j = MIDDLELIMIT;
                i = MIDDLELIMIT + (capitalj * tempj) + 100;
                // Pin record layout used throughout: x, y, two zeros, label x, label y, pin
                // number, a side code, name x, name y. The name characters and a 255 follow.
                condata[capitali] = j;
                condata[capitali + 1] = i;
                condata[capitali + 2] = 0;
                condata[capitali + 3] = 0;
                condata[capitali + 4] = j;
                condata[capitali + 5] = i;
                condata[capitali + 6] = pinnumber;
                pinnumber = pinnumber + 1;
                condata[capitali + 7] = 0;
                condata[capitali + 8] = j;
                condata[capitali + 9] = i;
                // The record's 255 and a list terminator are written after every pin, so condata
                // is terminated at each step. The next pin overwrites that terminator.
                capitali = capitali + 10;
                condata[capitali] = 255;
                condata[capitali + 1] = NETNAMEMAPLEN;
                capitali = capitali + 1;
                capitalj = capitalj + 1;
            }

            // Finds the terminator so the next side is appended after the existing pins.
            i = 1;
            while (condata[i] != NETNAMEMAPLEN)
                i = condatapast255(i + 10);

            // The row sits at least 300 below the pins. With pincount 5 it is 500 below middley,
            // plus 100.
            tempi = 3;
            if (tempi < pincount) { tempi = pincount; }

            j = 1;
            while (j <= pincount) {
                // Second side: a horizontal row at x = middlex + 100·j, side code 3.
                condata[i] = j * 100 + middlex;
                condata[i + 1] = (middley + (tempi * 100)) + 100;
                condata[i + 2] = 0;
                condata[i + 3] = 0;
                condata[i + 4] = j * 100 + middlex;
                condata[i + 5] = (middley + (tempi * 100)) + 100;
                condata[i + 6] = pinnumber;
                pinnumber = pinnumber + 1;
                condata[i + 7] = 3;
                condata[i + 8] = j * 100 + middlex;
                condata[i + 9] = (middley + (tempi * 100)) + 100;
                i = i + 10;
                condata[i] = 255;
                i = i + 1;
                condata[i] = NETNAMEMAPLEN;
                j = j + 1;
            }

            i = 1;
            while (condata[i] != NETNAMEMAPLEN)
                i = condatapast255(i + 10);

            // Third side: a column at x = middlex + k + 100, walking y downward from middley +
            // 100·pincount in steps of 100.
            tempi = middley + (pincount * 100);
            j = 1;
            while (j <= pincount) {
                condata[i] = middlex + k + 100;
                condata[i + 1] = tempi;
                condata[i + 2] = 0;
                condata[i + 3] = 0;
                condata[i + 4] = middlex + k + 100;
                condata[i + 5] = tempi;
                condata[i + 6] = pinnumber;
                pinnumber = pinnumber + 1;
                condata[i + 7] = 0;
                condata[i + 8] = middlex + k + 100;
                condata[i + 9] = tempi;
                i = i + 10;
                condata[i] = 255;
                i = i + 1;
                condata[i] = NETNAMEMAPLEN;
                tempi = tempi - 100;
                j = j + 1;
            }

            i = 1;
            while (condata[i] != NETNAMEMAPLEN)
                i = condatapast255(i + 10);

            // Fourth side: a row at y = middley, walking x downward from middlex + 100·pincount.
            // Its side code is 1.
            tempi = middlex + (pincount * 100);
            j = 1;
            while (j <= pincount) {
                condata[i] = tempi;
                condata[i + 1] = middley;
                condata[i + 2] = 0;
                condata[i + 3] = 0;
                condata[i + 4] = tempi;
                condata[i + 5] = middley;
                condata[i + 6] = pinnumber;
                pinnumber = pinnumber + 1;
                condata[i + 7] = 1;
                condata[i + 8] = tempi;
                condata[i + 9] = middley;
                i = i + 10;
                condata[i] = 255;
                i = i + 1;
                condata[i] = NETNAMEMAPLEN;
                tempi = tempi - 100;
                j = j + 1;
            }


            diskpinnumberindex = 0;
            tempi = 0;
            // The body width needed is the largest of three values: 50 per character of the name,
            // 250, and 50 per character of the reference type name plus "***".
            capitali = tempstring2.Length * 50;
            tempj = 250;

            tempstring = "";
            capitalj = reftype * 8;
            // Reads the chosen type name from reftypes until a 255 byte.
            while (reftypes[capitalj] != 255) {
                tempstring = tempstring + ((Convert.ToChar(reftypes[capitalj])).ToString());
                capitalj = capitalj + 1;
            }
            tempstring = tempstring + "***";

            // Example: the name "Name" gives 200, and a three-letter type plus "***" gives 300.
            // The largest is 300; if roundup100 leaves 300 unchanged and pincount is 2, then k =
            // 300 − 200 = 100.
            tempi = tempstring.Length * 50;
            if (tempj > tempi) tempi = tempj;
            if (capitali > tempi) tempi = capitali;
            k = roundup100(tempi);

            k = k - pincount * 100;

            // When the text needs more room than the pins span, the third-side pins move right by
            // k. A negative k leaves them where they are.
            if (k >= 0) {

                // Skips the first 2*pincount pin records to reach the third side.
                tempj = pincount * 2;
                capitalj = 1;
                while (tempj > 0) {
                    capitalj = capitalj + 10;
                    capitalj = condatapast255(capitalj);
                    tempj = tempj - 1;
                }

                j = 1;
                while (j <= pincount) {
                    condata[capitalj] = condata[capitalj] + k;
                    capitalj = capitalj + 10;
                    capitalj = condatapast255(capitalj);
                    j = j + 1;
                }

            }




            // Asks a name for every pin in creation order. pinnumber here is the zero-based record
            // index passed to inserttext, not the stored pin number.
            pinnumber = 0;
            i = 1;
            while (i <= pincount * 4) {
                Form17 frm17 = new Form17();
                frm17.StartPosition = FormStartPosition.CenterScreen;
                frm17.textBox1.Text = Convert.ToString(i) + " of " + Convert.ToString(pincount * 4);
                frm17.Left = 0;
                frm17.Top = 0;
                frm17.textBox2.Text = "";
                frm17.textBox2.MaxLength = 100;
                frm17.textBox2.Select();
                frm17.ShowDialog();
                // Cancelling skips label placement and the outline. Names already entered stay in
                // condata.
                if (frm17.dialogresult == 0)
                    goto T_77;
                inserttext(pinnumber, frm17.textBox2.Text);
                pinnumber = pinnumber + 1;
                i = i + 1;
            }





            // Side 1: counts the name characters after each record's ten fixed words and keeps the
            // longest in tempj.
            capitali = 1;
            tempj = 0;
            diskpinnumberindex = 0;
            j = 1;
            while (j <= pincount) {

                diskpinnumberindex = 0;
                capitali = capitali + 10;
                while (condata[capitali] != 255) {
                    capitali = capitali + 1;
                    diskpinnumberindex = diskpinnumberindex + 1;
                }


                if (diskpinnumberindex > tempj)
                    tempj = diskpinnumberindex;
                capitali = capitali + 1;
                j = j + 1;
            }

            // Moves each side 1 pin left by 25 per character of the longest name, rounded down to
            // 100. Example: x 1000 with a 6-character longest name gives 850, then 800. Field 8
            // becomes 850 and, if nodigits returns 2, field 4 becomes 800 − 100 = 700.
            capitali = 1;
            j = 1;
            while (j <= pincount) {
                condata[capitali] = condata[capitali] - tempj * 25;
                condata[capitali] = rounddown100(condata[capitali]);
                condata[capitali + 8] = condata[capitali] + 50;
                diskpinnumberindex = nodigits(condata[capitali + 6]);
                condata[capitali + 4] = condata[capitali] - (50 + diskpinnumberindex * 25);
                condata[capitali + 5] = condata[capitali + 5] - 25;
                capitali = capitali + 10;
                capitali = condatapast255(capitali);
                j = j + 1;
            }

            // Skips pincount records to find where side 2 starts, and keeps that index in tempi
            // for the second pass.
            capitali = 1;
            j = 1;
            while (j <= pincount) {
                capitali = capitali + 10;
                capitali = condatapast255(capitali);
                j = j + 1;
            }

            tempi = capitali;
            tempj = 0;
            j = 1;
            while (j <= pincount) {
                diskpinnumberindex = 0;
                capitali = capitali + 10;
                while (condata[capitali] != 255) {
                    capitali = capitali + 1;
                    diskpinnumberindex = diskpinnumberindex + 1;
                }


                if (diskpinnumberindex > tempj)
                    tempj = diskpinnumberindex;
                capitali = capitali + 1;
                j = j + 1;
            }

            capitali = tempi;
            j = 1;
            while (j <= pincount) {
                // Side 2 moves down by 25 per character of the longest name, rounded up. The name
                // sits 50 above the pin, and the label 25 right and below it, by the digit count.
                condata[capitali + 1] = condata[capitali + 1] + tempj * 25;
                condata[capitali + 1] = roundup100(condata[capitali + 1]);
                condata[capitali + 8] = condata[capitali];
                condata[capitali + 9] = condata[capitali + 1] - 50;
                diskpinnumberindex = nodigits(condata[capitali + 6]);
                condata[capitali + 4] = condata[capitali] + 25;
                condata[capitali + 5] = condata[capitali + 1] + (diskpinnumberindex * 25 + 25);
                capitali = capitali + 10;
                capitali = condatapast255(capitali);
                j = j + 1;
            }

            // Skips 2*pincount records to reach side 3.
            capitali = 1;
            j = 1;
            while (j <= pincount * 2) {
                capitali = capitali + 10;
                capitali = condatapast255(capitali);
                j = j + 1;
            }

            tempi = capitali;
            tempj = 0;
            j = 1;
            while (j <= pincount) {
                diskpinnumberindex = 0;
                capitali = capitali + 10;
                while (condata[capitali] != 255) {
                    capitali = capitali + 1;
                    diskpinnumberindex = diskpinnumberindex + 1;
                }


                if (diskpinnumberindex > tempj)
                    tempj = diskpinnumberindex;
                capitali = capitali + 1;
                j = j + 1;
            }

            capitali = tempi;
            j = 1;
            while (j <= pincount) {
                // Measures this pin's own name so it can be placed just left of the pin; the
                // longest name only sets the shift.
                tempi = capitali;
                diskpinnumberindex = 0;
                tempi = tempi + 10;
                while (condata[tempi] != 255) {
                    diskpinnumberindex = diskpinnumberindex + 1;
                    tempi = tempi + 1;
                }
                diskpinnumberindex = diskpinnumberindex * 25;


                // Side 3 moves right by the longest name, rounded up. Field 8 is set back by this
                // pin's name length plus 25. Because diskpinnumberindex is reset to 1, field 4 is
                // always x + 50.
                condata[capitali] = condata[capitali] + tempj * 25;
                condata[capitali] = roundup100(condata[capitali]);
                condata[capitali + 8] = condata[capitali] - diskpinnumberindex - 25;
                diskpinnumberindex = 1;
                condata[capitali + 4] = condata[capitali] + (diskpinnumberindex * 25 + 25);
                condata[capitali + 5] = condata[capitali + 5] - 25;
                capitali = capitali + 10;
                capitali = condatapast255(capitali);
                j = j + 1;
            }

            // Skips 3*pincount records to reach side 4.
            capitali = 1;
            j = 1;
            while (j <= pincount * 3) {
                capitali = capitali + 10;
                capitali = condatapast255(capitali);
                j = j + 1;
            }

            tempi = capitali;
            tempj = 0;
            j = 1;
            while (j <= pincount) {
                diskpinnumberindex = 0;
                capitali = capitali + 10;
                while (condata[capitali] != 255) {
                    capitali = capitali + 1;
                    diskpinnumberindex = diskpinnumberindex + 1;
                }


                if (diskpinnumberindex > tempj)
                    tempj = diskpinnumberindex;
                capitali = capitali + 1;
                j = j + 1;
            }

            capitali = tempi;
            j = 1;
            while (j <= pincount) {
                // Side 4 moves up by the longest name, rounded down. The name sits 50 below, and
                // the label 25 left and under it, by the digit count.
                condata[capitali + 1] = condata[capitali + 1] - tempj * 25;
                condata[capitali + 1] = rounddown100(condata[capitali + 1]);
                condata[capitali + 8] = condata[capitali];
                condata[capitali + 9] = condata[capitali + 1] + 50;

                diskpinnumberindex = nodigits(condata[capitali + 6]);
                condata[capitali + 5] = condata[capitali + 1] - (diskpinnumberindex * 25 + 25);
                condata[capitali + 4] = condata[capitali] - 25;
                capitali = capitali + 10;
                capitali = condatapast255(capitali);
                j = j + 1;
            }




            // Bounding box of all pin origins. The minimums start at NETNAMEMAPLEN, which is taken
            // as larger than any coordinate.
            minx = NETNAMEMAPLEN;
            miny = NETNAMEMAPLEN;
            maxx = 0;
            maxy = 0;


            capitali = 1;
            while (condata[capitali] != NETNAMEMAPLEN) {
                tempi = condata[capitali];
                tempj = condata[capitali + 1];

                if (tempi < minx)
                    minx = tempi;
                if (tempj < miny)
                    miny = tempj;

                if (tempi > maxx)
                    maxx = tempi;
                if (tempj > maxy)
                    maxy = tempj;

                capitali = capitali + 10;
                capitali = condatapast255(capitali);
            }


            // Writes one track of 4-word points: x, y and two words. The first point carries
            // reset1 in its third word and the later ones 0, 5. The track is closed by the reset0
            // word.
            j = 1;
            trackdata[j] = minx;
            trackdata[j + 1] = miny + 50;
            trackdata[j + 2] = reset1;
            trackdata[j + 3] = 0;
            j = j + 4;
            trackdata[j] = minx;
            trackdata[j + 1] = maxy;
            trackdata[j + 2] = 0;
            trackdata[j + 3] = 5;
            j = j + 4;
            trackdata[j] = maxx;
            trackdata[j + 1] = maxy;
            trackdata[j + 2] = 0;
            trackdata[j + 3] = 5;
            j = j + 4;
            trackdata[j] = maxx;
            trackdata[j + 1] = miny;
            trackdata[j + 2] = 0;
            trackdata[j + 3] = 5;
            j = j + 4;
            // The corner at (minx, miny) is cut by 50 units on each leg instead of being square.
            trackdata[j] = minx + 50;
            trackdata[j + 1] = miny;
            trackdata[j + 2] = 0;
            trackdata[j + 3] = 5;
            j = j + 4;
            trackdata[j] = minx;
            trackdata[j + 1] = miny + 50;
            trackdata[j + 2] = 0;
            trackdata[j + 3] = 5;
            j = j + 4;
            // reset0 ends the track and NETNAMEMAPLEN ends trackdata, replacing anything that was
            // there.
            trackdata[j] = reset0;
            trackdata[j + 1] = NETNAMEMAPLEN;

            adjustzoom();
            redraw();

        T_77: ;
        }

        /// <summary>
        /// Inserts text into the name area of the condata record at zero-based position pinnumber.
        /// Everything from that point to the list terminator shifts right by text.Length. Example:
        /// "VCC" moves the record's 255 and all later records 3 words on.
        /// </summary>
        private void inserttext(int pinnumber, string text) {
            int capitali, i, j, tempint1;

            // Walks pinnumber records. Each step skips the ten fixed words, then passes the name
            // through condatapast255.
            capitali = 1;
            while (true) {
                if (pinnumber == 0) break;
                capitali = capitali + 10;
                capitali = condatapast255(capitali);
                pinnumber = pinnumber - 1;
            }
            // j is the first word after the ten fixed fields, so new text goes ahead of any
            // existing name characters.
            capitali = capitali + 10;

            j = capitali;


            capitali = 1;
            while (condata[capitali] != NETNAMEMAPLEN)
                capitali = condatapast255(capitali + 10);

            // Copies backward from the terminator so no word is overwritten before it is moved.
            // The copy stops after moving word j.
            i = capitali + text.Length;
        Lkts2: ;
            tempint1 = condata[capitali];
            condata[i] = tempint1;
            capitali = capitali - 1;
            i = i - 1;
            if (capitali >= j) goto Lkts2;

            // Writes the characters as their codes into the gap just opened.
            i = 1;
            while (i <= text.Length) {
                condata[j + i - 1] = text[i - 1];
                i = i + 1;
            }

        }

        /// <summary>
        /// Integer division truncates toward zero, so 250 gives 200 but −150 gives −100.
        /// </summary>
        private int rounddown100(int ax) {
            return ((ax / 100) * 100);
        }

        /// <summary>
        /// Clears the drawing. If systemempty reports content, the user must confirm through Form4
        /// first; a dr of 0 aborts.
        /// </summary>
        private void libnewclick(object sender, EventArgs e) {
            changefunction0();
            if (systemempty() == 0) {

                Form4 frm4 = new Form4();
                frm4.ShowDialog();
                if (frm4.dr == 0)
                    return;
            }
            clearlot();
            redraw();
        }

        /// <summary>
        /// Saves the current drawing as a definition named by the user into a chosen .slb file. The
        /// steps are: sort separators, reject duplicate pin numbers, get the name, load the
        /// library, drop any old entry of the same name, check each band, build the entry in stack,
        /// splice it into slibrary in name order, and save.
        /// </summary>
        private void libaddtoclick(object sender, EventArgs e) {
            changefunction0();
            // The separators must be unique and ascending before the band loops below, since each
            // band is taken between consecutive values.
            orderseperators();
            if (twoconsameq() == 1)
                MessageBox.Show("Two pin numbers same.", "Add or update to library");
            else {

                int j, l, m, temp1, temp2, temp3;
                Form6 frm6;

            askagainform6: ;
                frm6 = new Form6();
                frm6.textBox1.Text = schemnamebuff;
                frm6.textBox1.MaxLength = 100;
                frm6.textBox1.SelectAll();
                frm6.textBox1.Focus();
                frm6.ShowDialog();
                if (frm6.dr == 0)
                    goto T_78;
                // An empty name is refused and the user is asked again.
                if (frm6.textBox1.Text.Length == 0) {
                    MessageBox.Show("Definition name too short.", "Add or update to library");
                    goto askagainform6;
                }

                schemnamebuff = frm6.textBox1.Text;

            asksymbol: ;
                OpenFileDialog openfiledialog;
                openfiledialog = new OpenFileDialog();
                openfiledialog.InitialDirectory = drivestring + "pcbcad52" + @"\";
                openfiledialog.Filter = "Schematic library files |*.slb";
                // Offers the last library file used, or schem.slb the first time.
                if (libraryfname == "") openfiledialog.FileName = "schem.slb"; else openfiledialog.FileName = libraryfname;
                if (Convert.ToString(openfiledialog.ShowDialog()) == "Cancel")
                    goto T_78;
                libraryfname = openfiledialog.FileName;
                // Any extension other than .slb reopens the file dialog.
                if (getfileextension(libraryfname) != ".slb") goto asksymbol;
                if (loadslibrary() != 1)
                    { MessageBox.Show("Error loading library.", "Add or update to library"); goto T_78; }



                // On a match, schem_name_existq has left lastschemdi at the entry's start, and
                // deleteschem removes that entry before the new one is added.
                if (schem_name_existq() == 1) {
                    if (Convert.ToString(MessageBox.Show("Definition already in library. Overwrite ?", "Add or update to library", MessageBoxButtons.OKCancel)) != "OK")
                        goto T_78;
                    deleteschem(lastschemdi);
                }



                // An empty refdata list means the drawing has no reference at all.
                if (refdata[1] == NETNAMEMAPLEN) {
                    MessageBox.Show("At least one reference required.", "Add or update to library");
                    goto T_78;
                }

                // Checks every band from LOWERLIMIT through each separator, then the last band up
                // to UPPERLIMIT. A band with more than one reference is rejected.
                temp1 = 1;
                temp2 = LOWERLIMIT;
                while (seperdata[temp1] != NETNAMEMAPLEN) {
                    temp3 = temp2;
                    temp2 = seperdata[temp1];
                    dxcxrefonq(temp2, temp3);
                    if (dxcxrefonax > 1) {
                        MessageBox.Show("Only one reference allowed in each block.", "Add or update to library");
                        goto T_78;
                    }

                    temp1 = temp1 + 1;
                }
                temp3 = temp2;
                temp2 = UPPERLIMIT;

                dxcxrefonq(temp2, temp3);
                if (dxcxrefonax > 1)
                { MessageBox.Show("Only one reference allowed in each block.", "Add or update to library"); goto T_78; }


                // A band must hold both a reference and a pin, or neither; a band with only one of
                // them is rejected.
                temp1 = 1;
                temp2 = LOWERLIMIT;
                while (seperdata[temp1] != NETNAMEMAPLEN) {
                    temp3 = temp2;
                    temp2 = seperdata[temp1];
                    dxcxrefonq(temp2, temp3);
                    if ((dxcxrefonax == 0) && (dxcxcononq(temp2, temp3) != 0)) {
                        MessageBox.Show("Each block must have reference and pin.", "Add or update to library");
                        goto T_78;
                    }
                    if ((dxcxrefonax != 0) && (dxcxcononq(temp2, temp3) == 0)) {
                        MessageBox.Show("Each block must have reference and pin.", "Add or update to library");
                        goto T_78;
                    }

                    temp1 = temp1 + 1;
                }
                temp3 = temp2;
                temp2 = UPPERLIMIT;
                dxcxrefonq(temp2, temp3);
                if ((dxcxrefonax == 0) && (dxcxcononq(temp2, temp3) != 0)) {
                    MessageBox.Show("Each block must have reference and pin.", "Add or update to library");
                    goto T_78;
                }
                if ((dxcxrefonax != 0) && (dxcxcononq(temp2, temp3) == 0)) {
                    MessageBox.Show("Each block must have reference and pin.", "Add or update to library");
                    goto T_78;
                }

                // sepersaddedq and firstsubsymbolq are reset so the separator list and the name
                // are each written only with the first block built.
                sepersaddedq = 0;
                temp1 = 1;
                temp2 = LOWERLIMIT;
                buildbx = 1;
                firstsubsymbolq = 1;
                while (seperdata[temp1] != NETNAMEMAPLEN) {
                    temp3 = temp2;
                    temp2 = seperdata[temp1];
                    // Each band [previous separator, current separator) holding a reference
                    // becomes one block in stack. Bands without a reference add nothing.
                    cxdxbuildone(temp3, temp2);
                    temp1 = temp1 + 1;
                }
                temp3 = temp2;
                temp2 = UPPERLIMIT;
                cxdxbuildone(temp3, temp2);
                // Each block ends with reset1. The last one is overwritten with reset0, so the
                // entry's end is marked, and NETNAMEMAPLEN is placed after it.
                buildbx = buildbx - 1;
                stack[buildbx] = reset0;
                buildbx = buildbx + 1;
                stack[buildbx] = NETNAMEMAPLEN;


                // The stored size counts words 1 through the reset0. The trailing NETNAMEMAPLEN in
                // stack is not copied into the library.
                symbroomreq = buildbx;
                symbroomreq = symbroomreq - 1;

                if (mmu(symbroomreq, 6) != 1)
                    { MessageBox.Show("No room for definition in library.", "Add or update to library"); goto T_78; }



                // Finds the first entry whose name sorts after the new name, or the library
                // terminator if none does. The entry is inserted there.
                m = 1;
                while (slibrary[m] != NETNAMEMAPLEN) {
                    if (compareschemnamebuffandslibrary(m) == 1) {
                        break;
                    }
                    m = fulldioverschem(m);
                }

                buildbx = m;

                m = 1;
                while (slibrary[m] != NETNAMEMAPLEN)
                    m = fulldioverschem(m);

                // Shifts everything from the insertion point through the terminator up by
                // symbroomreq, working from the end so no word is lost.
                l = m;
                m = m + symbroomreq;
                do {
                    slibrary[m] = slibrary[l];
                    if (buildbx == l)
                        break;
                    l = l - 1;
                    m = m - 1;
                } while (true);

                // Copies the built entry into the gap.
                m = buildbx;
                buildbx = 1;
                j = 1;
                while (j <= symbroomreq) {
                    slibrary[m] = stack[buildbx];
                    buildbx = buildbx + 1;
                    m = m + 1;
                    j = j + 1;
                }

                // The library file is rewritten only after the in-memory insert succeeds.
                if (saveslibrary() != 1)
                    { MessageBox.Show("Error saving library.", "Add or update to library"); goto T_78; }

                MessageBox.Show("Definition saved.", "Add to library.");
            }

        T_78: ;
            this.Focus();
        }

        /// <summary>
        /// Removes duplicate values from seperdata, then sorts it ascending. Example: [300, 100,
        /// 300] becomes [300, 100], then [100, 300].
        /// </summary>
        private void orderseperators() {
        re_do: ;
            int capitali, i, tempi, tempint2;

            capitali = 1;
        goto_Lp_nf_11: ;
            // The outer scan stops at the last value. That value is still compared as i against
            // every earlier one.
            if ((seperdata[capitali] == NETNAMEMAPLEN) || (seperdata[capitali + 1] == NETNAMEMAPLEN))
                goto exit_Lp_nf_11;
            i = 1;
            while (seperdata[i] != NETNAMEMAPLEN) {
                if (capitali != i) {
                    // A duplicate at i is removed by shifting the rest of the list, terminator
                    // included, one place left. Scanning then restarts from the top.
                    if (seperdata[capitali] == seperdata[i]) {
                    goto_Lkts0: ;
                        tempi = seperdata[i + 1];
                        seperdata[i] = tempi;
                        i = i + 1;
                        if (tempi != NETNAMEMAPLEN) goto goto_Lkts0;
                        goto re_do;
                    }
                }
                i = i + 1;
            }
            capitali = capitali + 1;
            goto goto_Lp_nf_11;
        exit_Lp_nf_11: ;


        // Bubble sort that restarts from the first pair after every swap.
        re_do3: ;
            capitali = 1;
        goto_Lp_nf_12: ;
            if ((seperdata[capitali] == NETNAMEMAPLEN) || (seperdata[capitali + 1] == NETNAMEMAPLEN))
                return;
            if (seperdata[capitali] <= seperdata[capitali + 1])
                goto Lkts331;
            tempint2 = seperdata[capitali];
            seperdata[capitali] = seperdata[capitali + 1];
            seperdata[capitali + 1] = tempint2;
            goto re_do3;
        Lkts331: ;
            capitali = capitali + 1;
            goto goto_Lp_nf_12;
        }

        /// <summary>
        /// Returns 1 if two pin records share a pin number, after storing that number in
        /// globalduplicatepinnumber, and 0 otherwise. Every pair is compared, so the cost grows
        /// with the square of the pin count.
        /// </summary>
        private int twoconsameq() {
            int temp1, capitali, i;

            temp1 = 0;
            capitali = 1;
            while (condata[capitali] != NETNAMEMAPLEN) {
                i = 1;
                while (condata[i] != NETNAMEMAPLEN) {
                    if (i != capitali) {
                        if (condata[i + 6] == condata[capitali + 6]) {
                            globalduplicatepinnumber = condata[i + 6];
                            temp1 = 1;
                            goto T_79;
                        }
                    }
                    i = i + 10;
                    i = condatapast255(i);
                }
                capitali = capitali + 10;
                capitali = condatapast255(capitali);
            }

        T_79: ;
            return temp1;
        }

        /// <summary>
        /// Returns 1 if an entry in slibrary has exactly the name in schemnamebuff, and 0
        /// otherwise. The name is read from word 8 of the entry up to 255.
        /// </summary>
        private int schem_name_existq() {
            int ax;
            int di, j;
            string schemname;

            di = 1;
        Lkts336: ;
            if (slibrary[di] == NETNAMEMAPLEN) {
                ax = 0;
                goto T_80;
            }

            // lastschemdi is set before the comparison, so after a match it points to the matching
            // entry. Without a match it is left at the last entry scanned.
            lastschemdi = di;
            j = di + 8;
            schemname = "";
            while (!(slibrary[j] == 255)) {
                schemname = schemname + (Convert.ToChar(slibrary[j])).ToString();
                j = j + 1;
            }
            if (schemnamebuff == schemname) {
                ax = 1;
                goto T_80;
            }

            di = fulldioverschem(di);
            goto Lkts336;

        T_80: ;
            return ax;
        }

        /// <summary>
        /// Deletes the entry at di by copying everything after it down over it, block by block, up
        /// to and including the library terminator. The walk follows the same section layout that
        /// cxdxbuildone and dxcxbxcopycompsacross write.
        /// </summary>
        private void deleteschem(int di) {
            int capitali;

            int i, j;

            // After the swap, i is the start of the next entry (source) and di is the deleted
            // entry's start (target).
            i = di;
            di = fulldioverschem(di);
            j = i;
            i = di;
            di = j;

        L1337: ;
            // This first copy moves the library terminator when it is reached. For a block, the
            // same word is copied again below.
            slibrary[di] = slibrary[i];

            if (slibrary[i] == NETNAMEMAPLEN)
                goto T_81337;

            // The eight header words of a block, then the name or marker up to its 255.
            capitali = 1;
            while (capitali <= 8) {
                slibrary[di] = slibrary[i];
                i = i + 1;
                di = di + 1;
                capitali = capitali + 1;
            }

        L1338: ;
            if (slibrary[i] == 255)
                goto T_81338;
            slibrary[di] = slibrary[i];
            i = i + 1;
            di = di + 1;
            goto L1338;

        T_81338: ;
            slibrary[di] = 255;
            i = i + 1;
            di = di + 1;

        // Track words, copied one by one up to the section terminator.
        L1339: ;
            if (slibrary[i] == NETNAMEMAPLEN)
                goto T_81339;

            slibrary[di] = slibrary[i];
            i = i + 1;
            di = di + 1;
            goto L1339;

        T_81339: ;
            slibrary[di] = NETNAMEMAPLEN;
            i = i + 1;
            di = di + 1;

        // Text records: six fixed words, then characters up to 255.
        L13391: ;
            if (slibrary[i] == NETNAMEMAPLEN)
                goto T_813391;
            capitali = 1;
            while (capitali <= 6) {
                slibrary[di] = slibrary[i];
                i = i + 1;
                di = di + 1;
                capitali = capitali + 1;
            }

        L13390: ;
            if (slibrary[i] == 255)
                goto T_813390;
            slibrary[di] = slibrary[i];
            i = i + 1;
            di = di + 1;
            goto L13390;

        T_813390: ;
            slibrary[di] = 255;
            i = i + 1;
            di = di + 1;
            goto L13391;

        T_813391: ;


            slibrary[di] = NETNAMEMAPLEN;
            i = i + 1;
            di = di + 1;



        // A section of 6-word groups. dxcxbxcopycompsacross always leaves it empty.
        L13392: ;
            if (slibrary[i] == NETNAMEMAPLEN)
                goto T_813392;
            capitali = 1;
            while (capitali <= 6) {
                slibrary[di] = slibrary[i];
                i = i + 1;
                di = di + 1;
                capitali = capitali + 1;
            }
            goto L13392;

        T_813392: ;


            slibrary[di] = NETNAMEMAPLEN;
            i = i + 1;
            di = di + 1;



        // Pin records: ten fixed words, then the name up to 255.
        L13393: ;
            if (slibrary[i] == NETNAMEMAPLEN)
                goto T_813393;
            capitali = 1;
            while (capitali <= 10) {
                slibrary[di] = slibrary[i];
                i = i + 1;
                di = di + 1;
                capitali = capitali + 1;
            }

        L13394: ;
            if (slibrary[i] == 255)
                goto T_813394;
            slibrary[di] = slibrary[i];
            i = i + 1;
            di = di + 1;
            goto L13394;

        T_813394: ;
            slibrary[di] = 255;
            i = i + 1;
            di = di + 1;
            goto L13393;

        T_813393: ;


            slibrary[di] = NETNAMEMAPLEN;
            i = i + 1;
            di = di + 1;


        // Separator values, one word each.
        L13395: ;
            if (slibrary[i] == NETNAMEMAPLEN)
                goto T_813395;
            capitali = 1;
            while (capitali <= 1) {
                slibrary[di] = slibrary[i];
                i = i + 1;
                di = di + 1;
                capitali = capitali + 1;
            }
            goto L13395;

        T_813395: ;


            slibrary[di] = NETNAMEMAPLEN;
            i = i + 1;
            di = di + 1;




        // Reference records of three words.
        L13396: ;
            if (slibrary[i] == NETNAMEMAPLEN)
                goto T_813396;
            capitali = 1;
            while (capitali <= 3) {
                slibrary[di] = slibrary[i];
                i = i + 1;
                di = di + 1;
                capitali = capitali + 1;
            }
            goto L13396;

        T_813396: ;


            slibrary[di] = NETNAMEMAPLEN;
            i = i + 1;
            di = di + 1;

            // Copies the word after the reference section, the reset1 or reset0 that ends the
            // block, then goes on to the next block.
            slibrary[di] = slibrary[i];
            i = i + 1;
            di = di + 1;

            goto L1337;

        T_81337: ;
        }

        /// <summary>
        /// Counts the references whose y lies in [cx, dx). The count goes to dxcxrefonax and the
        /// index of the last one found to dxcxrefondi, which stays 1 when none is found.
        /// </summary>
        private void dxcxrefonq(int dx, int cx) {
            int ax, di;
            int j;

            j = 1;
            di = j;
            ax = 0;
            while (refdata[j] != NETNAMEMAPLEN) {
                if (!(refdata[j + 1] >= dx)) {

                    if (refdata[j + 1] < cx) goto Lkts338;
                    ax = ax + 1;
                    di = j;

                Lkts338: ;
                }
                j = j + 3;
            }

            dxcxrefondi = di;
            dxcxrefonax = ax;
        }

        /// <summary>
        /// Returns 1 as soon as a pin's y lies in [cx, dx), and 0 if none does.
        /// </summary>
        private int dxcxcononq(int dx, int cx) {
            int ax;
            int i;

            ax = 0;
            i = 1;
            while (condata[i] != NETNAMEMAPLEN) {
                if (!(condata[i + 1] >= dx)) {

                    if (condata[i + 1] < cx) goto Lkts339;
                    ax = 1;
                    break;

                Lkts339: ;
                }
                i = i + 10;
                i = condatapast255(i);
            }

            return ax;
        }

        /// <summary>
        /// Writes one block for the band [cx, dx) into stack at buildbx. The block is: an 8-word
        /// header, the name (first block) or set6 (later blocks) ending in 255, the band's
        /// contents, and reset1. Nothing is written if the band has no reference.
        /// </summary>
        private void cxdxbuildone(int cx, int dx) {
            int ax;
            int i;
            int bx;

            dxcxrefonq(dx, cx);
            if (dxcxrefonax == 0)
                return;

            // The block origin is taken from the band's pin with the smallest x, ties going to the
            // smallest y.
            bx = dxcxorigin(dx, cx);
            stack[buildbx] = condata[bx];
            stack[buildbx + 1] = condata[bx + 1];

            dxcxrefonq(dx, cx);
            bx = dxcxrefondi;
            // The header holds the first two words of the band's reference record, then 0, the
            // global reftype, and valuex and valuey.
            stack[buildbx + 2] = refdata[bx];
            stack[buildbx + 3] = refdata[bx + 1];
            stack[buildbx + 4] = 0;
            stack[buildbx + 5] = reftype;

            stack[buildbx + 6] = valuex;
            stack[buildbx + 7] = valuey;

            buildbx = buildbx + 8;


            // Only the first block built carries the definition name. Every later block gets set6
            // in its place.
            if (firstsubsymbolq != 0)
                goto T_84;
            stack[buildbx] = set6;
            buildbx = buildbx + 1;
            stack[buildbx] = 255;
            buildbx = buildbx + 1;
            goto T_841;

        T_84: ;
            i = 0;
            ax = 0;
            while (ax <= schemnamebuff.Length - 1) {
                stack[buildbx] = schemnamebuff[i];
                buildbx = buildbx + 1;
                i = i + 1;
                ax = ax + 1;
            }
            stack[buildbx] = 255;
            buildbx = buildbx + 1;

            firstsubsymbolq = 0;


        T_841: ;

            dxcxbxcopycompsacross(dx, cx);
            stack[buildbx] = reset1;
            buildbx = buildbx + 1;
        }

        private int compareschemnamebuffandslibrary(int tdi) {
            int k, j;
            int ax;
            string tempstring;

            ax = 0;
            tempstring = "";
            j = tdi + 8;
            while (!(slibrary[j] == 255)) {
                tempstring = tempstring + (Convert.ToChar(slibrary[j])).ToString();
                j = j + 1;
            }

            k = tempstring.Length;
            if (tempstring.Length >= schemnamebuff.Length) k = schemnamebuff.Length;

            j = 0;
            while (j <= k - 1) {
                if (schemnamebuff[j] < tempstring[j]) {
                    ax = 1;
                    break;
                }
                if (schemnamebuff[j] > tempstring[j])
                    break;
                j = j + 1;
            }

            return ax;
        }

        /// <summary>
        /// Returns the index of the pin in [cx, dx) with the smallest x, choosing the smallest y
        /// among equal x. It returns 1 when the band has no pins.
        /// </summary>
        private int dxcxorigin(int dx, int cx) {
            int i;
            int bx, cxsave, dxsave;
            bx = 0;
            cxsave = NETNAMEMAPLEN;
            dxsave = 1;
            i = 1;
            while (condata[i] != NETNAMEMAPLEN) {
                if (!(condata[i + 1] >= dx)) {

                    if (condata[i + 1] < cx) goto L6;

                    // A strictly smaller x always wins. An equal x wins only if its y is not above
                    // the best y so far.
                    if (!(condata[i] == cxsave)) {
                        if (condata[i] < cxsave) {
                            bx = condata[i + 1];
                            cxsave = condata[i];
                            dxsave = i;
                        }
                        goto L6;
                    }

                    if (condata[i + 1] <= bx) {
                        bx = condata[i + 1];
                        cxsave = condata[i];
                        dxsave = i;
                    }

                }
                L6: ;

                i = i + 10;
                i = condatapast255(i);
            }

            return dxsave;
        }

        /// <summary>
        /// Appends the band's contents to stack in this order: tracks, texts, an empty section,
        /// pins, separators and references. Each section ends with NETNAMEMAPLEN, and membership is
        /// decided by the y word of each item.
        /// </summary>
        private void dxcxbxcopycompsacross(int dx, int cx) {
            int ax;
            int i, j;

            i = 1;
            // A track belongs to the band when its first point's y does. It is then copied word
            // for word up to its reset0.
            while (trackdata[i] != NETNAMEMAPLEN) {
                if (!(trackdata[i + 1] >= dx)) {
                    if (trackdata[i + 1] < cx) goto L10;
                    while (trackdata[i] != reset0) {
                        stack[buildbx] = trackdata[i];
                        buildbx = buildbx + 1;
                        i = i + 1;
                    }
                    stack[buildbx] = reset0;
                    buildbx = buildbx + 1;
                    i = i + 1;
                    continue;
                }

            // Tracks outside the band are skipped 4 words at a time until reset0.
            L10: ;
                while (trackdata[i] != reset0)
                    i = i + 4;
                i = i + 1;
                continue;
            }
            stack[buildbx] = NETNAMEMAPLEN;
            buildbx = buildbx + 1;

            // Text records in the band are copied: six fixed words, then the characters and the
            // 255.
            i = 1;
            while (textdata[i] != NETNAMEMAPLEN) {

                if (!(textdata[i + 1] >= dx)) {
                    if (textdata[i + 1] < cx) goto L11;
                    ax = 1;
                    while (ax <= 6) {
                        stack[buildbx] = textdata[i];
                        buildbx = buildbx + 1;
                        i = i + 1;
                        ax = ax + 1;
                    }
                    while (!(textdata[i] == 255)) {
                        stack[buildbx] = textdata[i];
                        buildbx = buildbx + 1;
                        i = i + 1;
                    }
                    stack[buildbx] = 255;
                    buildbx = buildbx + 1;
                    i = i + 1;
                    continue;
                }
            L11: ;
                i = i + 6;
                i = textdatapast255(i);
            }
            // Two terminators: one ends the text section and one stands for an empty section,
            // which deleteschem reads as 6-word groups.
            stack[buildbx] = NETNAMEMAPLEN;
            buildbx = buildbx + 1;
            stack[buildbx] = NETNAMEMAPLEN;
            buildbx = buildbx + 1;






            // Pin records in the band are copied whole, name and 255 included.
            i = 1;
            while (condata[i] != NETNAMEMAPLEN) {

                if (!(condata[i + 1] >= dx)) {
                    if (condata[i + 1] < cx) goto L13;
                    ax = 1;
                    while (ax <= 10) {
                        stack[buildbx] = condata[i];
                        buildbx = buildbx + 1;
                        i = i + 1;
                        ax = ax + 1;
                    }
                    while (!(condata[i] == 255)) {
                        stack[buildbx] = condata[i];
                        buildbx = buildbx + 1;
                        i = i + 1;
                    }
                    stack[buildbx] = 255;
                    buildbx = buildbx + 1;
                    i = i + 1;
                    continue;
                }
            L13: ;
                i = i + 10;
                i = condatapast255(i);
            }
            stack[buildbx] = NETNAMEMAPLEN;
            buildbx = buildbx + 1;


            // The full separator list goes only into the first block built. Later blocks carry an
            // empty separator section.
            if (sepersaddedq != 1) {
                sepersaddedq = 1;
                i = 1;
                while (seperdata[i] != NETNAMEMAPLEN) {
                    stack[buildbx] = seperdata[i];
                    buildbx = buildbx + 1;
                    i = i + 1;
                }
                stack[buildbx] = NETNAMEMAPLEN;
                buildbx = buildbx + 1;
            }
            else {
                stack[buildbx] = NETNAMEMAPLEN;
                buildbx = buildbx + 1;
            }

            // Each 3-word reference record in the band is copied.
            i = 1;
            while (refdata[i] != NETNAMEMAPLEN) {
                if (!(refdata[i + 1] >= dx)) {
                    if (refdata[i + 1] < cx) goto L21;
                    j = i;
                    ax = 1;
                    while (ax <= 3) {
                        stack[buildbx] = refdata[j];
                        buildbx = buildbx + 1;
                        j = j + 1;
                        ax = ax + 1;
                    }
                }
            L21: ;
                i = i + 3;
            }

            stack[buildbx] = NETNAMEMAPLEN;
            buildbx = buildbx + 1;
        }

        /// <summary>
        /// Writes slibrary from index 1 through the library terminator to libraryfname as 16-bit
        /// values. Any existing file is replaced. It returns 1.
        /// </summary>
        private int saveslibrary() {
            int temp1;
            int di;
            int i, j;

            di = 1;

            // j ends on the terminator word, so the terminator is written to the file as well.
            j = 1;
            while (slibrary[j] != NETNAMEMAPLEN)
                j = fulldioverschem(j);

            FileStream fs = new FileStream(libraryfname, FileMode.Create, FileAccess.Write);
            BinaryWriter bw = new BinaryWriter(fs);

            i = 1;
            while (i <= j) {
                temp1 = slibrary[i];
                // Each int is cast to short before writing, so only its low 16 bits are stored.
                bw.Write((short)temp1);
                i = i + 1;
            }
            bw.Close();
            fs.Close();

            return di;
        }

    }
}
