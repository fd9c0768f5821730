/*
 * Implements several Form1 actions over the flat int arrays that hold the design: a buffer-usage
 * report, zoom and snap controls, loading and saving small side files next to the design file,
 * net-name labels drawn along tracks, skip-over walkers for the secondary symbol, text and library
 * buffers, re-attaching track points to symbol pins, and automatic via and pad sizing. Track data
 * starts at index 1, and each net is a 16-word name header followed by 9-word points. A 0xfffe
 * word ends each net and a 65535 word ends the whole buffer. Most helpers pass results through
 * shared fields such as schematicfname, lastbx, the hit2 values and tx1..ty2 rather than return
 * values, so call order matters.
 */
using System;

namespace britefen
{
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;

    using Timer = System.Windows.Forms.Timer;

    public partial class Form1 : Form
    {
        /// <summary>
        /// Builds one message box reporting, for tracks, text, symbols, library and pours, how full
        /// each buffer is as an integer percent of a fixed capacity, with the record count in
        /// brackets.
        /// </summary>
        void statusclick(object sender, EventArgs e)
        {
            /* Show data ratios of each data type */
            changefunction0();

            // L1 ends as the number of segments: each net subtracts one and each 9-word point adds
            // one, so a net with 4 points counts 3.
            int L1 = 0;
            int ebx = 1;
            while (trackdata[ebx] != 65535)
            {
                // Skips the 16-word name header to reach the first point.
                ebx += 16;
                L1--;
                while (trackdata[ebx] != 0xfffe)
                {
                    ebx += 9;
                    L1++;
                }

                ebx++; // skip over that 0xfffe
            }

            // L2 becomes the index of the first 65535 word, so the percent is measured by position
            // rather than by record count. For example, an end marker at index 375000 gives 375000
            // * 100 / 750000 = 50.
            int L2 = 1;
            while (trackdata[L2] != 65535) L2++;
            L2 = L2 * 100 / 750000;
            string yes;
            yes = "Track segments used = ";
            yes = yes + Convert.ToString(L2) + "% ";
            yes = yes + " (" + Convert.ToString(L1) + ")";

            /* Text */
            L1 = 0;
            ebx = 1;
            // A text record is 6 fixed words followed by a string ended by 255, which
            // textdatapast255 skips.
            while (textdata[ebx] != 65535)
            {
                ebx += 6;
                ebx = textdatapast255(ebx);
                L1++;
            }

            L2 = 1;
            while (textdata[L2] != 65535)
            {
                L2 += 6;
                L2 = textdatapast255(L2);
            }

            L2 = L2 * 100 / 750000;
            string yes2;
            yes2 = "Text used = ";
            yes2 = yes2 + Convert.ToString(L2) + "% ";
            yes2 = yes2 + " (" + Convert.ToString(L1) + ")";

            /* Copper Pours */
            L1 = 0;
            ebx = 1;
            // Pours are fixed 21-word records with no string, so stepping by 21 reaches each one.
            // Their capacity is 1000000 rather than 750000.
            while (pourdata[ebx] != 65535)
            {
                ebx += 21;
                L1++;
            }

            L2 = 1;
            while (pourdata[L2] != 65535)
            {
                L2 += 21;
            }

            L2 = L2 * 100 / 1000000;
            string yes22;
            yes22 = "Pours used = ";
            yes22 = yes22 + Convert.ToString(L2) + "% ";
            yes22 = yes22 + " (" + Convert.ToString(L1) + ")";


            L1 = 0;
            L2 = 1;
            // Symbols have variable length, so fulldioversymbol returns the index of the next
            // record, and the end index then serves for the percent as well.
            while (symboldata[L2] != 65535)
            {
                L2 = fulldioversymbol(L2);
                L1++;
            }

            L2 = L2 * 100 / 750000;
            string yes3;
            yes3 = "Symbols used = ";
            yes3 = yes3 + Convert.ToString(L2) + "% ";
            yes3 = yes3 + " (" + Convert.ToString(L1) + ")";

            L1 = 0;
            L2 = 1;
            // Library entries are walked the same way through fulldioverschem.
            while (slibrary[L2] != 65535)
            {
                L2 = fulldioverschem(L2);
                L1++;
            }

            L2 = L2 * 100 / 750000;
            string yes33;
            yes33 = "Library used = ";
            yes33 = yes33 + Convert.ToString(L2) + "% ";
            yes33 = yes33 + " (" + Convert.ToString(L1) + ")";

            MessageBox.Show(
                "Status" + "\n" +
                yes + "\n" +
                yes2 + "\n" +
                yes3 + "\n" +
                yes33 + "\n" +
                yes22 + "\n"
            );
        }

        void zoomclick(object sender, EventArgs e)
        {
            // The zoom value is kept within 1..9, and redraw runs only when it actually changes.
            if (zoom != 1)
            {
                zoom--;
                redraw();
            }
        }

        void unzoomclick(object sender, EventArgs e)
        {
            if (zoom != 9)
            {
                zoom++;
                redraw();
            }
        }


        /// <summary>
        /// Presets the dialog's radio button from snapmode 0..6 and writes the choice back only
        /// when the dialog reports dr other than 0. A snapmode outside 0..6 presets no button.
        /// </summary>
        void gridclick(object sender, EventArgs e)
        {
            Form28 s = new Form28();
            if (snapmode == 0) s.radioButton1.Checked = true;
            if (snapmode == 1) s.radioButton2.Checked = true;
            if (snapmode == 2) s.radioButton3.Checked = true;
            if (snapmode == 3) s.radioButton4.Checked = true;
            if (snapmode == 4) s.radioButton5.Checked = true;
            if (snapmode == 5) s.radioButton6.Checked = true;
            if (snapmode == 6) s.radioButton7.Checked = true;


            s.ShowDialog();

            if (s.dr == 0) return;


            if (s.radioButton1.Checked) snapmode = 0;
            if (s.radioButton2.Checked) snapmode = 1;
            if (s.radioButton3.Checked) snapmode = 2;
            if (s.radioButton4.Checked) snapmode = 3;
            if (s.radioButton5.Checked) snapmode = 4;
            if (s.radioButton6.Checked) snapmode = 5;
            if (s.radioButton7.Checked) snapmode = 6;
        }

        int loadgerbernets()
        {
            // ChangeFileExt rewrites schematicfname in place, so the field keeps the .gerbernets
            // extension after this returns.
            ChangeFileExt(".gerbernets");

            if (!File.Exists(schematicfname)) return 1;

            FileStream inputfile = new FileStream(schematicfname, FileMode.Open, FileAccess.Read);

            BinaryReader br = new BinaryReader(inputfile);

            // Reads one length-prefixed string per layer, alllayerkm2 + 1 in all. A file holding
            // fewer strings makes ReadString throw.
            for (int i = 0; i <= alllayerkm2; i++) powerplanenets[i] = br.ReadString();

            br.Close();

            return 0;
        }

        int loadpp()
        {
            // mode_movevalue is the default, so a missing .ppwidth file still leaves ppwidth set
            // when 1 is returned.
            ppwidth = mode_movevalue;

            ChangeFileExt(".ppwidth");

            if (!File.Exists(schematicfname)) return 1;

            FileStream inputfile = new FileStream(schematicfname, FileMode.Open, FileAccess.Read);

            BinaryReader br = new BinaryReader(inputfile);

            ppwidth = br.ReadInt16();

            br.Close();

            inputfile.Close();

            return 0;
        }

        void savepp() // ppwidth
        {
            // FileMode.Create replaces any existing .ppwidth file, and bw.Write picks its overload
            // from the declared type of ppwidth.
            ChangeFileExt(".ppwidth");

            FileStream outputfile = new FileStream(schematicfname, FileMode.Create, FileAccess.Write);

            BinaryWriter bw = new BinaryWriter(outputfile);

            bw.Write(ppwidth);

            bw.Close();

            outputfile.Close();
        }

        int loadnetnamesonq()
        {
            // Net names default to shown (1) when no .netnamesonq file exists. The stored value is
            // an Int16.
            netnamesonq = 1;

            ChangeFileExt(".netnamesonq");

            if (!File.Exists(schematicfname)) return 1;

            FileStream inputfile = new FileStream(schematicfname, FileMode.Open, FileAccess.Read);

            BinaryReader br = new BinaryReader(inputfile);
            netnamesonq = br.ReadInt16();
            br.Close();
            inputfile.Close();

            return 0;
        }

        /// <summary>
        /// Draws the net name of the net whose header starts at bx, repeated along each segment of
        /// that net on every layer. Unlike drawnetnames it ignores zoom and layer filters and tests
        /// netnamesonq per segment.
        /// </summary>
        void drawnetnames2(int bx, PaintEventArgs e)
        {
            int nameebx = bx;
            bx += 16;
        // Each pass handles the segment from point bx to point bx + 9, and the label takes the
        // layer byte of the segment's far point.
        L1:
            int layer = trackdata[bx + 9 + 2] & 255;
            {
                if (netnamesonq == 0) goto L5;
                int ecx;
                int len = 0;
                // len counts the non-space characters among the 16 name words, and each counted
                // character is allowed 16 units of length.
                for (ecx = 0; ecx <= 15; ecx++)
                    if (trackdata[nameebx + ecx] != 32) len++;
                tx1 = trackdata[bx];
                ty1 = trackdata[bx + 1];
                tx2 = trackdata[bx + 9];
                ty2 = trackdata[bx + 9 + 1];
                // The ends are ordered so that tx1 <= tx2, and a vertical segment is ordered so
                // that ty1 >= ty2. This keeps every label reading in a consistent direction.
                if (tx2 < tx1)
                {
                    int aba, abb;
                    aba = tx1;
                    abb = tx2;
                    tx1 = abb;
                    tx2 = aba;
                    aba = ty1;
                    abb = ty2;
                    ty1 = abb;
                    ty2 = aba;
                }

                if (tx1 == tx2)
                    if (ty2 >= ty1)
                    {
                        int aba, abb;
                        aba = tx1;
                        abb = tx2;
                        tx1 = abb;
                        tx2 = aba;
                        aba = ty1;
                        abb = ty2;
                        ty1 = abb;
                        ty2 = aba;
                    }

                double lenmag = 0;
                double ma, mb;
                ma = tx2 - tx1;
                mb = ty2 - ty1;
                lenmag = Math.Sqrt(ma * ma + mb * mb);
                // Any segment shorter than one label plus 200 units gets no label. For example, a
                // 5-character name needs 280 units.
                if (len * 16 + 200 > lenmag) goto L5;
                double angle;
                angle = 0;
                rotatecentrex = tx1;
                rotatecentrey = ty1;
                ma = tx1 - tx2;
                mb = ty1 - ty2;
                double ara, arb;
                ara = abs(tx2 - tx1);
                arb = abs(ty2 - ty1);
                // A tiny divisor stands in for a zero dy so Atan gets a very large ratio instead
                // of a division by zero.
                if (arb == 0) arb = 0.000000000000000100;
                angle = Math.Atan(ara / arb);
                if (angle < 0) angle = -angle;
                angle *= radians;
                angle += 180;
                // The quadrant is chosen from the sign of tx1 - tx2 and ty1 - ty2 after ordering.
                // For a vertical segment, ara is 0, so Atan gives 0, the angle becomes 180, and
                // none of these three adjustments apply.
                if (ma >= 0 && mb < 0) angle = 180 - angle;
                if (ma < 0 && mb < 0) angle = 180 + angle;
                if (ma < 0 && mb >= 0) angle = 360 - angle;
                textdisp = (int)(lenmag / 2 - (len * 16 / 2));
                // The first label starts 200 units along the segment. textdisp is a shared field
                // and is never passed to netdraw as an argument.
                textdisp = 200;
            // The segment ends are saved and restored around netdraw so that the next label uses
            // the original ends, whatever the call does to these shared fields.
            L6:
                int a1, a2, a3, a4;
                a1 = tx1;
                a2 = tx2;
                a3 = ty1;
                a4 = ty2;
                netdraw(nameebx, angle, tx1, ty1, layer, e);
                textdisp = textdisp + len * 16 + 200;
                tx1 = a1;
                tx2 = a2;
                ty1 = a3;
                ty2 = a4;
                // The loop stops once the next label would end within 100 units of the far end,
                // and at least one label is always drawn. For example, with len 5 and a length of
                // 1000, labels go at 200, 480 and 760; the next would start at 1040, and 1040 + 80
                // >= 900 stops the loop.
                if (textdisp + len * 16 >= lenmag - 100) goto L5;
                goto L6;
            }
        // The walk stops when the point after the new bx is the 0xfffe terminator, because the
        // last point starts no segment.
        L5:
            bx += 9;
            if (trackdata[bx + 9] != 0xfffe) goto L1;
        }

        /// <summary>
        /// Same labelling as drawnetnames2, but it does nothing above zoom 4 or with names off. It
        /// labels only segments on drawonetracklayer whose layer is enabled.
        /// </summary>
        void drawnetnames(int bx, PaintEventArgs e)
        {
            if (zoom > 4) return;
            if (netnamesonq == 0) return;
            int nameebx = bx;
            bx += 16;
        L1:
            int layer = trackdata[bx + 9 + 2] & 255;
            {
                if (layer != drawonetracklayer) goto L5;
                if (layerenabled(layer) == 0) goto L5;
                int ecx;
                int len = 0;
                for (ecx = 0; ecx <= 15; ecx++)
                    if (trackdata[nameebx + ecx] != 32) len++;
                tx1 = trackdata[bx];
                ty1 = trackdata[bx + 1];
                tx2 = trackdata[bx + 9];
                ty2 = trackdata[bx + 9 + 1];
                if (tx2 < tx1)
                {
                    int aba, abb;
                    aba = tx1;
                    abb = tx2;
                    tx1 = abb;
                    tx2 = aba;
                    aba = ty1;
                    abb = ty2;
                    ty1 = abb;
                    ty2 = aba;
                }

                if (tx1 == tx2)
                    if (ty2 >= ty1)
                    {
                        int aba, abb;
                        aba = tx1;
                        abb = tx2;
                        tx1 = abb;
                        tx2 = aba;
                        aba = ty1;
                        abb = ty2;
                        ty1 = abb;
                        ty2 = aba;
                    }

                double lenmag = 0;
                double ma, mb;
                ma = tx2 - tx1;
                mb = ty2 - ty1;
                lenmag = Math.Sqrt(ma * ma + mb * mb);
                if (len * 16 + 200 > lenmag) goto L5;
                double angle;
                angle = 0;
                rotatecentrex = tx1;
                rotatecentrey = ty1;
                ma = tx1 - tx2;
                mb = ty1 - ty2;
                double ara, arb;
                ara = abs(tx2 - tx1);
                arb = abs(ty2 - ty1);
                if (arb == 0) arb = 0.000000000000000100;
                angle = Math.Atan(ara / arb);
                if (angle < 0) angle = -angle;
                angle *= radians;
                angle += 180;
                if (ma >= 0 && mb < 0) angle = 180 - angle;
                if (ma < 0 && mb < 0) angle = 180 + angle;
                if (ma < 0 && mb >= 0) angle = 360 - angle;
                textdisp = (int)(lenmag / 2) - (len * 16 / 2);
                textdisp = 200;
            L6:
                int a1, a2, a3, a4;
                a1 = tx1;
                a2 = tx2;
                a3 = ty1;
                a4 = ty2;
                netdraw(nameebx, angle, tx1, ty1, layer, e);
                textdisp = textdisp + len * 16 + 200;
                tx1 = a1;
                tx2 = a2;
                ty1 = a3;
                ty2 = a4;
                if (textdisp + len * 16 >= lenmag - 100) goto L5;
                goto L6;
            }
        L5:
            bx += 9;
            if (trackdata[bx + 9] != 0xfffe) goto L1;
        }

        /// <summary>
        /// Replaces everything from the last '.' onward with ext, for example "board.sch" with
        /// ".ppwidth" gives "board.ppwidth". With no dot at all, dotpos stays 0 and the name
        /// becomes ext alone.
        /// </summary>
        void ChangeFileExt(string ext)
        {
            /* make filename out of schematicfname */
            string ans;
            int dotpos = 0;
            ans = "";
            for (int i = 0; (i <= schematicfname.Length - 1); i++)
                if (schematicfname[i] == '.') dotpos = i; /* last dot */
            for (int i = 0; (i != dotpos); i++)
                ans += schematicfname[i];
            ans += ext;

            schematicfname = ans;
        }

        /// <summary>
        /// Symbol records in symboldata22 are 12 fixed words followed by two strings, each ended by
        /// 255. The returned index is the start of the next record.
        /// </summary>
        int fulldioversymbol2(int di)
        {
            di += 12;

            return twicesymboldatapast2552(di);
        }

        int twicesymboldatapast2552(int ebx)
        {
            while (symboldata22[ebx] != 255) ebx++;
            ebx++;
            while (symboldata22[ebx] != 255) ebx++;
            return ebx + 1;
        }

        /// <summary>
        /// Returns the index just past the 255 that ends the string starting at ebx in textdata22.
        /// </summary>
        int textdatapast2552(int ebx)
        {
            while (textdata22[ebx] != 255) ebx++;
            ebx++;
            return ebx;
        }

        /// <summary>
        /// Skips one slibrary22 entry. The entry has schdefdatawidth header words, a 255-ended
        /// name, and four sections, each closed by 65535.
        /// </summary>
        int fulldioverschem2(int di)
        {
            di += schdefdatawidth;
            di = slibrarypast2552(di);
            // In the first section, each group holds 4-word items up to a 65534 word. The 65534 is
            // only tested at item starts.
            while (slibrary22[di] != 65535)
            {
                while (slibrary22[di] != 65534)
                    di += 4;
                di++;
            }

            // The second section holds 6-word items, each followed by a 255-ended string.
            di++;
            while (slibrary22[di] != 65535)
            {
                di += 6;
                di = slibrarypast2552(di);
            }
            di++;
            // The third section holds fixed 6-word items.
            while (slibrary22[di] != 65535)
                di += 6;
            di++;
            // The fourth section holds 10-word pin items, each followed by a 255-ended string.
            // layernetonesymbol reads these items in slibrary.
            while (slibrary22[di] != 65535)
            {
                di += 10;
                di = slibrarypast2552(di);
            }
            return di + 1;
        }

        /// <summary>
        /// Same walk as fulldioversymbol2, over symboldata11.
        /// </summary>
        int fulldioversymbol1(int di)
        {
            di += 12;

            return twicesymboldatapast2551(di);
        }

        int twicesymboldatapast2551(int ebx)
        {
            while (symboldata11[ebx] != 255) ebx++;
            ebx++;
            while (symboldata11[ebx] != 255) ebx++;
            return ebx + 1;
        }

        int textdatapast2551(int ebx)
        {
            while (textdata11[ebx] != 255) ebx++;
            ebx++;
            return ebx;
        }

        int slibrarypast2552(int di)
        {
            while (slibrary22[di] != 255) di++;
            di++;
            return di;
        }

        /// <summary>
        /// Same layout walk as fulldioverschem2, over slibrary11.
        /// </summary>
        int fulldioverschem1(int di)
        {
            di += schdefdatawidth;
            di = slibrarypast2551(di);
            while (slibrary11[di] != 65535)
            {
                while (slibrary11[di] != 65534)
                    di += 4;
                di++;
            }

            di++;
            while (slibrary11[di] != 65535)
            {
                di += 6;
                di = slibrarypast2551(di);
            }
            di++;
            while (slibrary11[di] != 65535)
                di += 6;
            di++;
            while (slibrary11[di] != 65535)
            {
                di += 10;
                di = slibrarypast2551(di);
            }
            return di + 1;
        }

        int slibrarypast2551(int di)
        {
            while (slibrary11[di] != 255) di++;
            di++;
            return di;
        }

        /// <summary>
        /// Reattaches track points to symbol pins after the symbol at symbolmaxadd has changed.
        /// Word 8 of that record is its reference type and word 7 its reference number.
        /// </summary>
        void lineuptrackssymbols(int symbolmaxadd)
        {
            int ebx, orgebx;
            int SYMB1, SYMB2;
            orgebx = symboldata[symbolmaxadd + 8];
            SYMB1 = orgebx;
            orgebx = symboldata[symbolmaxadd + 7];
            SYMB2 = orgebx;
            ebx = 1;

            // If any point is already attached to this symbol, the method returns without touching
            // anything.
            while (trackdata[ebx] != 65535)
            {
                ebx += 16;
            // A point counts as attached to the symbol when its set8 bit is on, the low byte of
            // word 3 equals SYMB1 and word 4 equals SYMB2.
            L1:
                if ((trackdata[ebx + 3] & set8) == 0) goto L2;
                if ((trackdata[ebx + 3] & 255) != SYMB1) goto L2;
                if (trackdata[ebx + 4] != SYMB2) goto L2;
                goto dont_reset_loop;
            L2:
                ebx += 9;
                if (trackdata[ebx] != 0xfffe) goto L1;
                ebx++;
            }

            // Otherwise every point in every net is re-tested, not only those near the symbol.
            ebx = 1;
            while (trackdata[ebx] != 65535)
            {
                ebx += 16;
            L11:
                int linetype1 = -1;
                int linetype2 = -1;
                // The last point of a net takes both layers from its own word 2, while 0xfffd in
                // word 2 defers both to the next point's layer. Any other point tests its own
                // layer and the next one.
                if (trackdata[ebx + 9] == 0xfffe)
                {
                    linetype1 = trackdata[ebx + 2] & 255;
                    linetype2 = linetype1;
                }
                else if (trackdata[ebx + 2] == 0xfffd)
                {
                    linetype1 = trackdata[ebx + 2 + 9] & 255;
                    linetype2 = trackdata[ebx + 2 + 9] & 255;
                }
                else if (trackdata[ebx + 2] != 0xfffd && trackdata[ebx + 9] != 0xfffe)
                {
                    linetype1 = trackdata[ebx + 2] & 255;
                    linetype2 = trackdata[ebx + 2 + 9] & 255;
                }


                // doesn't have layersymbol
                if (linetype1 == 0 || linetype2 == 0)
                {
                }
                else if (layernetsymbols(trackdata[ebx], trackdata[ebx + 1], linetype1, linetype2) == 0)
                {
                    // if the symbol probably got deleted
                    trackdata[ebx + 3] = trackdata[ebx + 3] & reset8;
                }
                else
                {
                    // A pin was found, so the old low byte is replaced by hit2reftype and bit 256
                    // is set. lineuptracksafterforwardannotate clears that same bit with 0xfeff.
                    int eax;
                    eax = trackdata[ebx + 3];
                    eax &= 0xff00;
                    eax &= reset8;
                    eax += hit2reftype;
                    eax |= 256;
                    trackdata[ebx + 3] = eax;
                    // Words 4 and 5 take the reference and pin numbers that layernetsymbols left
                    // in the hit2 fields.
                    trackdata[ebx + 4] = hit2refnumber;
                    trackdata[ebx + 5] = hit2pinnumber;
                }

                ebx += 9;
                if (trackdata[ebx] != 0xfffe) goto L11;
                ebx++;
            }
        dont_reset_loop:
            return;
        }

        /// <summary>
        /// Tests each symbol in turn, and on the first pin found at (netx, nety) on either layer it
        /// returns 1 with hit2reftype, hit2refnumber and hit2pinnumber filled. lastbx is the shared
        /// cursor that layernetonesymbol reads.
        /// </summary>
        int layernetsymbols(int netx, int nety, int layer1, int layer2)
        {
            int edi;
            hit2reftype = 0;
            hit2refnumber = 0;
            hit2pinnumber = 0;
            edi = 1;
            lastbx = edi;
            while (true)
            {
                edi = lastbx;
                if (symboldata[edi] == 65535) return 0; /* end of data */
                hit2reftype = symboldata[edi + 8];
                hit2refnumber = symboldata[edi + 7];
                // The hit2 fields are only meaningful after a return of 1, because a return of 0
                // leaves the last symbol's values in them.
                if (layernetonesymbol(netx, nety, layer1, layer2) != 0) return 1; /* Found attaching symbol */
                lastbx = fulldioversymbol(lastbx);
            }
        }

        /// <summary>
        /// Checks whether any pin of the symbol at lastbx lands exactly on (netx, nety) on a
        /// matching layer, and on a match sets hit2pinnumber.
        /// </summary>
        int layernetonesymbol(int netx, int nety, int layer1, int layer2)
        {
            int ebx;
            /* hit2reftype contains the type of the selected pcb symbol */

            ebx = lastbx + 12;
            // The symbol's library name is the 255-ended string at word 12 of its record.
            schemnamebuff = "";
            while (symboldata[ebx] != 255)
            {
                schemnamebuff += ((char)symboldata[ebx]).ToString();
                ebx++;
            }

            if (schem_name_existq() == 0)
            {
                MessageBox.Show("Fatal error reading internal library.", "Netonesymbol.");
                for (;;)
                {
                }
            }

            /* Found schem, do it. */
            ebx = lastbx;
            // Words 0, 1, 10 and 9 of the symbol record hold its placement x, y, angle and pin-pad
            // layer choice, and set11 in word 2 marks it flipped.
            SYMBOLSTARTX = symboldata[ebx];
            SYMBOLSTARTY = symboldata[ebx + 1];
            SYMBOLANGLE = symboldata[ebx + 10];

            symbolpinpadlayer = symboldata[ebx + 9];

            SYMBOLFLIPPEDq = 0;
            if ((symboldata[ebx + 2] & set11) != 0) SYMBOLFLIPPEDq = 1;

            // The library entry is read at lastschemdi, a shared field. Its first two words are
            // the origin that pin positions are measured from.
            ebx = lastschemdi;
            SCHEMSTARTX = slibrary[ebx];
            SCHEMSTARTy = slibrary[ebx + 1];


            // The first three sections are skipped with the same steps as fulldioverschem to reach
            // the pin list.
            ebx += schdefdatawidth;
            ebx = slibrarypast255(ebx);

            while (slibrary[ebx] != 65535)
            {
                while (slibrary[ebx] != 65534)
                    ebx += 4;


                ebx++;
            }

            ebx++;
            while (slibrary[ebx] != 65535)
            {
                ebx += 6;
                ebx = slibrarypast255(ebx);
            }
            ebx++;
            while (slibrary[ebx] != 65535)
                ebx += 6;
            ebx++;
            // Each pin is made relative to the library origin, mirrored in x when flipped, rotated
            // about 0,0 and then moved to the symbol position. The mirror has to come before the
            // rotation. For example, a pin at (150, 50) with origin (100, 0) on a flipped symbol
            // is (-50, 50) before rotating.
            while (slibrary[ebx] != 65535)
            {
                tx1 = slibrary[ebx] - SCHEMSTARTX;
                if (SYMBOLFLIPPEDq != 0) tx1 = -tx1;
                ty1 = slibrary[ebx + 1] - SCHEMSTARTy;
                /* do a rotation transform to tx1 and ty1 */
                angle = SYMBOLANGLE;
                int layer = 0;
                layer = slibrary[ebx + 2] & 255;
                layer = choosepinpadlayer(layer, symbolpinpadlayer);
                orgx = 0;
                orgy = 0;
                textcharrotatetx1ty1(angle);
                tx1 += SYMBOLSTARTX;
                ty1 += SYMBOLSTARTY;
                if (tx1 != netx) goto L11;
                if (ty1 != nety) goto L11;
                // Pin layer 128 matches a track on any layer.
                if (layer == 128) goto L10;
                if (layer == layer1) goto L10;
                if (layer == layer2) goto L10;
                goto L11;
            L10:
                hit2pinnumber = slibrary[ebx + 6];
                return 1;
            L11:
                ebx += 10;
                ebx = slibrarypast255(ebx);
            }

            return 0;
        }

        /// <summary>
        /// After forward annotation, moves each attached point onto its pin's current position. A
        /// point whose pin is no longer found is detached and parked at LOWERLIMIT, UPPERLIMIT.
        /// </summary>
        void lineuptracksafterforwardannotate()
        {
            int errorloop = 0;
            int retype = 0;
            int rerefno = 0;
            int repinno = 0;
            int ebx = 1;
            while (trackdata[ebx] != 65535)
            {
                ebx += 16; // first line segment.
            L1:
                if ((trackdata[ebx + 3] & set8) == 0) goto L2; // if it is not attached
                // The reference is handed to getrefpindxcx through the shared ref2 fields, and a
                // successful result comes back in refpindx and refpincx.
                ref2type = trackdata[ebx + 3] & 255;
                ref2number = trackdata[ebx + 4];
                pin2number = trackdata[ebx + 5];
                if (getrefpindxcx() == 0) goto nofind; // data remains in refpindx, refpincx.
                trackdata[ebx] = refpindx;
                trackdata[ebx + 1] = refpincx;
                goto L2;

            // Masking with 0xfeff clears only bit 256, so the type byte read just below is
            // unchanged.
            nofind:
                trackdata[ebx + 3] = trackdata[ebx + 3] & 0xfeff;
                trackdata[ebx] = LOWERLIMIT;
                trackdata[ebx + 1] = UPPERLIMIT;

                // mark for message
                retype = trackdata[ebx + 3] & 255;
                rerefno = trackdata[ebx + 4];
                repinno = trackdata[ebx + 5];
                // Only the last missing pin is kept, so one message is shown however many points
                // failed.
                errorloop = 1;
            L2:
                ebx += 9; // line segment continue.
                if (trackdata[ebx] != 0xfffe) goto L1;
                ebx++;
            }

            if (errorloop != 0)
            {
                int ebx2;
                string jmnf = "";
                // reftypes has 8 words per type, each holding a 255-ended prefix. For example,
                // prefix "U", ref 3 and pin 7 produce "U3 Pin 7".
                ebx2 = retype * 8;
                while (reftypes[ebx2] != 255)
                {
                    string message = "";
                    message += ((char)reftypes[ebx2]).ToString();
                    jmnf += message;
                    ebx2++;
                }

                jmnf += Convert.ToString(rerefno);
                jmnf += " ";
                jmnf += "Pin ";
                jmnf += Convert.ToString(repinno);
                MessageBox.Show("Component has pin missing in pcb definition. " + jmnf);
            }
        }

        /// <summary>
        /// Sizes vias at track bends, then lets attached points take their pad sizes, then redraws.
        /// </summary>
        void autoviaclick(object sender, EventArgs e)
        {
            int ebx;
            ebx = 1;
            while (trackdata[ebx] != 65535)
            {
                // Both passes start at each net's second point, so the first point keeps its
                // sizes.
                ebx += 16 + 9;
                while (true)
                {
                    // The last point has no following segment and is left for the pad pass.
                    if (trackdata[ebx + 9] == 0xfffe) break;
                    int pixels = trackdata[ebx + 6];
                    // The narrower of the two meeting widths sets the via size.
                    if (trackdata[ebx + 9 + 6] < pixels) pixels = trackdata[ebx + 9 + 6];
                    int via;
                    // The via is half that width and at least 20, and the pad is at least 1.5
                    // times the via. For example, widths 30 and 50 give pixels 30, a via of 20 and
                    // a pad of 30, while widths 100 and 80 give a via of 40 and a pad of 80.
                    via = pixels / 2;
                    if (via < 20) via = 20;

                    if (pixels < via * 3 / 2) pixels = via * 3 / 2;

                    trackdata[ebx + 7] = via;
                    trackdata[ebx + 8] = pixels;
                    ebx += 9;
                }

                ebx += 9;
                ebx++;
            }

            ebx = 1;
            while (trackdata[ebx] != 65535)
            {
                ebx += 16 + 9;
            L1:
                if ((trackdata[ebx + 3] & set8) == 0) goto L2;
                int ecx;
                // Passes ref number, type, pin and position. A result of 0 leaves the via sizes in
                // place.
                ecx = getsizeofpadinner(trackdata[ebx + 4], trackdata[ebx + 3] & 255, trackdata[ebx + 5], trackdata[ebx],
                    trackdata[ebx + 1]);
                if (ecx == 0) goto L2;
                trackdata[ebx + 7] = ecx;
                // globalouterwidth, a shared field, is written as the outer size together with the
                // inner size.
                trackdata[ebx + 8] = globalouterwidth;
            L2:
                ebx += 9;
                if (trackdata[ebx] != 0xfffe) goto L1;
                ebx++;
            }

            redraw();
        }

        /// <summary>
        /// Raises every track point's width (word 6) to at least a value from 1 to 2000 chosen in a
        /// dialog, then redraws.
        /// </summary>
        void settrackminwidth(object sender, EventArgs e)
        {
            int num;
            num = 1;
            Form107 q = new Form107();
            q.textBox1.Text = "20";
            q.textBox1.Focus();
            q.textBox1.Select();
            // The dialog reopens after a bad or out-of-range entry until a valid number is given
            // or it is cancelled (dr 0).
            while (true)
            {
                q.ShowDialog();
                if (q.dr == 0) return;
                try
                {
                    num = Convert.ToInt32(q.textBox1.Text);
                }
                catch (Exception)
                {
                    MessageBox.Show("Bad number.");
                    continue;
                }

                if (num < 1 || num > 2000)
                {
                    MessageBox.Show("Track width out of range.");
                    continue;
                }
                break; /* valid */
            }

            int ebx;
            ebx = 1;
            while (trackdata[ebx] != 65535)
            {
                // The first point of each net is skipped, so only the later points are widened.
                // For example, with 25 a width of 20 becomes 25 and a width of 30 stays.
                ebx += 16 + 9;
                while (trackdata[ebx] != 0xfffe)
                {
                    if (trackdata[ebx + 6] < num) trackdata[ebx + 6] = num;
                    ebx += 9;
                }

                ebx++;
            }

            redraw();
        }

        /// <summary>
        /// Chooses a zoom that fits the board outline in the window and centres the view on it.
        /// </summary>
        void adjustzoom()
        {
            zoom = 9;
            getlimits();
            x1 = outlineminx;
            x2 = outlinemaxx;
            y1 = outlineminy;
            y2 = outlinemaxy;
            int xzoom, yzoom;
            xzoom = 1;
            // The loop assigns the zoom field itself, so each mpyzoom call runs with that zoom in
            // place. The first zoom in 1..9 whose window span exceeds the outline width wins, and
            // 1 is kept if none does.
            for (zoom = 1; zoom <= 9; zoom++)
                if (mpyzoom(Width) > abs(x2 - x1))
                {
                    xzoom = zoom;
                    break;
                }

            yzoom = 1;
            for (zoom = 1; zoom <= 9; zoom++)
                if (mpyzoom(Height) > abs(y2 - y1))
                {
                    yzoom = zoom;
                    break;
                }

            // The larger of the two fitting zooms is used so that both the width and the height
            // fit.
            zoom = yzoom;
            if (xzoom > zoom) zoom = xzoom;
            // The centre is the midpoint of the outline, for example x from 1000 to 5000 gives
            // middlex 3000.
            middlex = (x2 - x1) / 2 + x1;
            middley = (y2 - y1) / 2 + y1;
        }
    }
}
