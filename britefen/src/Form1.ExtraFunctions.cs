/*
 * Menu handlers in a partial Form1 that edit two flat integer buffers, symboldata for placed
 * symbols and trackdata for nets. In trackdata each net is a 16-cell name followed by 9-cell
 * segment records and a 65534 terminator, and 65535 ends the buffer. The handlers walk these
 * buffers with index arithmetic and goto labels, and several call copymaintozero before editing.
 * The work covers a pairwise swap search that keeps only swaps that shorten total net length,
 * corner rounding, Gerber import, net lookup, a board outline, and merging nets that share a name.
 * fixsplitnets stages merged nets in splitnettracks through fixnet before copying them back, and
 * optimise_x and optimise_s reorder segment records in place.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace britefen
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Tries every pair of visible symbols and keeps an exchange of their positions only when
        /// total net length drops. Full passes repeat until a pass accepts no swap or the progress
        /// window sets dr to 0.
        /// </summary>
        void fastp2(object sender, EventArgs e)
        {

            changefunction0();

            // dr starts at 1, and the loop at L1 stops as soon as it reads 0, so this window is
            // the only way to end a long search early.
            Form38 f38 = new Form38();
            f38.Text = "Swap Auto-Placing";
            f38.dr = 1;
            f38.Show();
            int k;
            int i, j, symbolcount, a, b, z, m, n;
            string fstring;
            int bq, r, s, t, u, v, w, minx1, minx2, minq1, minq2;
            int memaxq;

            // Symbol records vary in length, so they are counted by hopping from index 1 with
            // fulldioversymbol until the 65535 terminator.
            i = 1; symbolcount = 0;
            while (symboldata[i] != 65535)
            {
                symbolcount++;
                i = fulldioversymbol(i);
            }
            // Fewer than three symbols leaves nothing useful to swap, and the upper bound caps the
            // pass cost, which grows with the square of the count.
            if (symbolcount < 3 || symbolcount > 10000)
            {
                MessageBox.Show("Number of symbols out of range.", "Swap autoplace");
                f38.Close();
                adjustzoom(); redraw(); return;
            }

            // Brings the layout to an optimised baseline first, so later length comparisons
            // measure the swap and not leftover slack; fastporglength keeps this starting length
            // for the improvement report.
            rubberbandlot();
            undupelot();
            autooptimise();
            spinner();
            factorialoptnet();
            z = getnetlengths();
            fastporglength = z;
            fastnetlen2 = z;
            loadfastlen = track65535() + 1;

        // memaxq is cleared at the start of each full pass and set by any accepted swap, so
        // another pass runs only after something improved.
        L2: // go back here to repeat this option

            memaxq = 0; s = symbolcount - 1;

        // s runs down from symbolcount-1 to 1 and n from 0 to s-1, visiting each unordered pair
        // once; with 4 symbols the pairs are (0,3),(1,3),(2,3),(0,2),(1,2),(0,1).
        L3:  // labourious swap of all combinations

            n = 0;

        L0:
            i = findaddress(n);

            // findaddress turns the ordinals n and s into record start indexes in symboldata.
            r = findaddress(s);



            if ((symboldata[i + 2] & 0x0004) != 0) goto L1;  // if invisible then skip swap

            if ((symboldata[r + 2] & 0x0004) != 0) goto L1;  // if invisible then skip swap

            // Symbols with the same +8 reference type, the same 0x0800 flag and identical cells
            // from +12 up to the 255 end mark are treated as interchangeable and go to L6; any
            // difference sends them to the bounding-box swap at L9.
            b = symboldata[r + 8]; if (symboldata[i + 8] != b) goto L9;
            z = symboldata[r + 2] & 0x0800;
            m = symboldata[i + 2] & 0x0800;
            if (z != m) goto L9;
            // Cells are compared in lockstep, and reaching a shared 255 means every earlier cell
            // matched.
            j = i + 12; k = r + 12;
        L8:
            z = symboldata[j]; if (z != symboldata[k]) goto L9;
            // matching reference types
            if (z == 255) goto L6;
            j++; k++; goto L8;

            // move symbols to zero x per y

        L9:
            getbounds(r);
            // getbounds writes only the g1 fields, so r's box is copied to g2 before the call for
            // i overwrites g1.
            g2minx = g1minx; g2maxx = g1maxx; g2miny = g1miny; g2maxy = g1maxy;


            // minx1/minq1 hold i's box origin and minx2/minq2 hold r's box origin, saved before
            // the boxes are shifted to zero.
            getbounds(i); minx1 = g1minx; minq1 = g1miny; minx2 = g2minx; minq2 = g2miny;


            // Shifting both boxes to start at zero leaves only their sizes to compare.
            g1maxx -= g1minx; g1minx = 0;
            g1maxy -= g1miny; g1miny = 0;
            g2maxx -= g2minx; g2minx = 0;
            g2maxy -= g2miny; g2miny = 0;

            // Only symbols whose boxes have the same width and height are swapped this way, so
            // each fits the space the other leaves.
            if (g1maxx != g2maxx || g1maxy != g2maxy) goto L1;

            // Length before the trial swap; the swap is kept only if the length after it is
            // strictly smaller.
            fastnetlen1 = getnetlengths();

            // load packet tracks into buffer with coordinates in 1 and 11

            savefasttracks();



            // Each symbol keeps its own origin-to-box offset but moves into the other's box; with
            // i at x=1000, box 900 (offset 100) and r at x=5000, box 4950 (offset 50), i becomes
            // 5050 and r becomes 950. Y is handled the same way below.
            bq = symboldata[i]; a = symboldata[r];
            v = bq - minx1; w = a - minx2;
            bq = minx1 + w; a = minx2 + v;
            symboldata[i] = a; symboldata[r] = bq;
            bq = symboldata[i + 1]; a = symboldata[r + 1];
            u = bq - minq1; t = a - minq2;
            bq = minq1 + t; a = minq2 + u;
            symboldata[i + 1] = a; symboldata[r + 1] = bq;
            // Tracks are reattached to the moved symbols before re-optimising, since the length
            // measure runs over the tracks.
            flineuptracks(i, r);

            // The same optimisation chain as the baseline is rerun, so both lengths are measured
            // under equal conditions.
            autooptimise();
            spinner();
            factorialoptnet();

            fastnetlen2 = getnetlengths();
            // Equal length counts as no gain and the swap is undone, which lets the repeat loop
            // end.
            if (fastnetlen2 < fastnetlen1) goto L5;
            // restore original

            fastnetlen2 = fastnetlen1;

            // Reverses the move using the saved origins: i returns to minx1 + its offset and r to
            // minx2 + its offset, giving back 1000 and 5000 in the example above.
            bq = symboldata[i]; a = symboldata[r];
            v = bq - minx2; w = a - minx1;
            bq = minx2 + w; a = minx1 + v;
            symboldata[i] = a; symboldata[r] = bq;
            bq = symboldata[i + 1]; a = symboldata[r + 1];
            u = bq - minq2; t = a - minq1;
            bq = minq2 + t; a = minq1 + u;
            symboldata[i + 1] = a; symboldata[r + 1] = bq;
            // Puts back the track buffer saved by savefasttracks, since optimisation may have
            // changed more than the two symbols' tracks.
            loadfasttracks(); goto L1;



        L5:
            memaxq = 1;
            // Builds a status line such as "Swapped R-3 R-7 Improvement …" from each symbol's type
            // text and +7 number.
            fstring = "Swapped ";
            // reftypes holds 8 cells per type, read as characters up to a 255 end mark.
            a = symboldata[i + 8] * 8;
            while (reftypes[a] != 255) { fstring += ((char)reftypes[a]).ToString(); a++; }
            fstring += "-";
            fstring += System.Convert.ToString(symboldata[i + 7]);
            fstring += " ";
            a = symboldata[r + 8] * 8;
            while (reftypes[a] != 255) { fstring += ((char)reftypes[a]).ToString(); a++; }
            fstring += "-";
            fstring += System.Convert.ToString(symboldata[r + 7]);
            fstring += " ";

            // Reports the total gain since the start of the command, not just this swap's gain.
            toinches(fastporglength - fastnetlen2);
            fstring += "Improvement " + inchesstring;
            f38.textBox1.Text = fstring;
            doevents(); goto L1;
            ;

        // exchange placement
        L6:
            fastnetlen1 = getnetlengths();


            // save coordinates only
            savefasttracks();

            // Identical symbols swap their x, y and also the +10 and +11 fields, so each takes
            // over the other's full placement.
            z = symboldata[i]; m = symboldata[r];
            symboldata[i] = m; symboldata[r] = z;
            z = symboldata[i + 1]; m = symboldata[r + 1];
            symboldata[i + 1] = m; symboldata[r + 1] = z;

            z = symboldata[i + 10]; m = symboldata[r + 10];
            symboldata[i + 10] = m; symboldata[r + 10] = z;

            z = symboldata[i + 11]; m = symboldata[r + 11];
            symboldata[i + 11] = m; symboldata[r + 11] = z;

            // try improve

            flineuptracks(i, r);

            autooptimise();
            spinner();
            factorialoptnet();

            fastnetlen2 = getnetlengths();
            // Keeps the exchange only on a strict decrease, as in the bounding-box path.
            if (fastnetlen2 >= fastnetlen1) goto L7;
            goto L4;

        L7:// restore original

            fastnetlen2 = fastnetlen1;

            // The exchange is its own inverse, so repeating the same four swaps restores the
            // original placement.
            z = symboldata[i]; m = symboldata[r];
            symboldata[i] = m; symboldata[r] = z;
            z = symboldata[i + 1]; m = symboldata[r + 1];
            symboldata[i + 1] = m; symboldata[r + 1] = z;

            z = symboldata[i + 10]; m = symboldata[r + 10];
            symboldata[i + 10] = m; symboldata[r + 10] = z;

            z = symboldata[i + 11]; m = symboldata[r + 11];
            symboldata[i + 11] = m; symboldata[r + 11] = z;

            loadfasttracks(); goto L1;

        L4:
            memaxq = 1;
            // Same status message as at L5, for swaps made by the direct exchange.
            fstring = "Swapped ";
            a = symboldata[i + 8] * 8;
            while (reftypes[a] != 255)
            { fstring += ((char)reftypes[a]).ToString(); a++; }
            fstring += "-";
            fstring += System.Convert.ToString(symboldata[i + 7]);
            fstring += " ";
            a = symboldata[r + 8] * 8;
            while (reftypes[a] != 255)
            { fstring += ((char)reftypes[a]).ToString(); a++; }
            fstring += "-";
            fstring += System.Convert.ToString(symboldata[r + 7]);
            fstring += " ";

            toinches(fastporglength - fastnetlen2);
            fstring += "Improvement " + inchesstring;
            f38.textBox1.Text = fstring;
            doevents(); goto L1;
            ;





        // end of one swap


        L1:
            if (f38.dr == 0) goto last;
            doevents();
            // Advances to the next pair; the pass ends when s reaches 0.
            n++; if (n != s) goto L0;
            s--; if (s != 0) goto L3;
            //loop to repeat swapping
            if (memaxq != 0) goto L2;
            // done no more improvements

        last:

            MessageBox.Show("Done", "Swap autoplace");
            // finish
            f38.Close();
            // Rescales and repaints once at the end, whether the search finished or was stopped.
            adjustzoom(); redraw();
        }

        /// <summary>
        /// Replaces each right-angle corner between two same-layer segments with a short arc of
        /// points of the radius typed in, working one net at a time through trackdata.
        /// </summary>
        void roundallclick(object sender, EventArgs e)
        {

            changefunction0();

            int k, n, o, p, q, r, s, t, u, v, w, min, dy, a, b, c, d, inset;

        // Keeps prompting until a whole number is entered or the dialog is cancelled.
        getinset:
            Form33 f33 = new Form33();
            f33.textBox1.Text = "25";
            f33.textBox1.Focus();
            f33.textBox1.Select();
            f33.ShowDialog();
            if (f33.dr == 0) return;
            try
            {
                inset = System.Convert.ToInt32(f33.textBox1.Text);
            }
            catch
            {
                MessageBox.Show("Bad number.");
                goto getinset;
            }
            // Radius must lie between 25 and CIRCUMGAP; smaller values are refused outright.
            if (inset < 25 || inset > CIRCUMGAP)
            {
                MessageBox.Show("Number out of range.");
                goto getinset;
            }

            // copymaintozero is called before any track is edited.
            copymaintozero();

            // round all outer corners

            k = 1;

        // k starts on a net's name; adding 16 lands on its first segment record.
        next:
            if (trackdata[k] == 65535) goto finished;   // end of tracks
            k += 16;
        L0:

            // scan 2 segments
            q = k;
            // Only the low 7 bits of +2 are compared as the layer, so corners between layers are
            // left as they are.
            r = trackdata[q + 2] & 0x007f;
            s = trackdata[q + 2 + 9] & 0x007f;// in different layers
            if (r != s) goto L19;
            if (trackdata[q + 2] == 65533) goto L19;// thermal
            if (trackdata[q + 9] == 65534) goto L19;// last line
            if ((trackdata[q + 3] & 0x0100) != 0) goto L19;// fixed

            // (a,b) is the previous point, (c,d) the corner point at q and (s,t) the next point.
            a = trackdata[q - 9];
            b = trackdata[q - 9 + 1];
            c = trackdata[q];
            d = trackdata[q + 1];// points of interest
            s = trackdata[q + 9];
            t = trackdata[q + 9 + 1];



            // find good corners

            if (a != c && c == s && b == d && d != t) goto L1;
            // Together with the test above, accepts only a corner whose two legs are axis-aligned:
            // horizontal then vertical, or vertical then horizontal. For example
            // (0,100)->(500,100)->(500,900) qualifies.
            if (a == c && c != s && b != d && d == t) goto L1;
            goto L19;

        L1:

            min = 0;
            // min becomes the horizontal leg length and dy the vertical one (one leg of each pair
            // is 0), then min keeps the shorter; in the example the legs are 500 and 800, so 500
            // must be at least the radius.
            if (abs(c - a) > min) min = abs(c - a);
            if (abs(c - s) > min) min = abs(c - s);
            dy = 0;
            if (abs(d - b) > dy) dy = abs(d - b);
            if (abs(d - t) > dy) dy = abs(d - t);
            if (dy < min) min = dy;
            if (min < inset) goto L19;// too tight or overlap


            // The arc takes the layer field +2 and the +6 field from the net's first segment
            // record at k.
            r = inset; u = trackdata[k + 2]; p = trackdata[k + 6];// r radius
            // create room for 9 new tracks in buffer or 10 max
            if (mmu(99, 1) != 1)
            {
                MessageBox.Show("No room for new track segments",
                    "Track Corner.");
                return;
            }
            // ripple privous data up room to 7

            q = track65535();
            // Copies every cell from the buffer end down to k, mode_findreference cells higher.
            // Working top-down keeps the overlapping source cells from being overwritten before
            // they are read.
            n = q + mode_findreference;
        L2:
            o = trackdata[q];
            trackdata[n] = o;
            q--;
            n--;
            if (q >= k) goto L2;

            // Arc points are written from q=k, starting at the corner record itself and filling
            // the opened gap.
            q = k;
            // The centre (v,w) sits r inward from the corner on both axes, so the arc bends inside
            // the corner; each branch below picks the signs for its orientation.
            v = c - r;
            w = d - r;

            // direction 0-90
        L10:
            if (c <= a) goto L5; if (c != s) goto L5;
            if (b != d) goto L5; if (t >= d) goto L5;

            // Points are centre plus r times the scaled sine and cosine of angle. sindx and cosdx
            // are divided by 255, so they return values scaled by 255.
            for (angle = 0; angle <= 90; angle += mode_definitions)
            {
                trackdata[q] = sindx(angle) * r / 255 + v;
                trackdata[q + 1] = cosdx(angle) * r / 255 + w;
                trackdata[q + 2] = u;
                trackdata[q + 3] = 0;
                trackdata[q + 4] = 0; trackdata[q + 5] = 0;
                // Each new record gets width 40 and viaouterk at +7/+8, the same minimum that
                // viaminclick enforces.
                trackdata[q + 6] = p; trackdata[q + 7] = 40;
                trackdata[q + 8] = viaouterk;
                q += 9;
            }
            // Only the first matching orientation writes an arc; the rest are skipped.
            goto L19;
        L5:
            /// direction -90 - 0
            q = k;
            v = c - r;
            w = d - r;
            if (c != a) goto L6; if (s >= c) goto L6;
            if (b >= d) goto L6; if (t != d) goto L6;

            for (angle = 90; angle >= 0; angle -= mode_definitions)
            {
                trackdata[q] = sindx(angle) * r / 255 + v;
                trackdata[q + 1] = cosdx(angle) * r / 255 + w;
                trackdata[q + 2] = u;
                trackdata[q + 3] = 0;
                trackdata[q + 4] = 0; trackdata[q + 5] = 0;
                trackdata[q + 6] = p; trackdata[q + 7] = 40;
                trackdata[q + 8] = viaouterk;
                q += 9;
            }
            goto L19;
            /// direction -90 - -180 and +180 - 90

        L6:
            q = k;
            v = c - r;
            w = d + r;
            if (a >= c) goto L7; if (s != c) goto L7;
            if (b != d) goto L7; if (t <= d) goto L7;
            // With a 30 degree step the 90 degree arc has 4 points (180, 150, 120, 90), filling 36
            // cells.
            for (angle = 180; angle >= 90; angle -= 30)
            {
                trackdata[q] = sindx(angle) * r / 255 + v;
                trackdata[q + 1] = cosdx(angle) * r / 255 + w;
                trackdata[q + 2] = u;
                trackdata[q + 3] = 0;
                trackdata[q + 4] = 0; trackdata[q + 5] = 0;
                trackdata[q + 6] = p; trackdata[q + 7] = 40;
                trackdata[q + 8] = viaouterk;
                q += 9;
            }
            goto L19;
        L7:
            q = k;
            v = c - r;
            w = d + r;
            if (a != c) goto L8; if (s >= c) goto L8;
            if (b <= d) goto L8; if (t != d) goto L8;
            for (angle = 90; angle <= 180; angle += 30)
            {
                trackdata[q] = sindx(angle) * r / 255 + v;
                trackdata[q + 1] = cosdx(angle) * r / 255 + w;
                trackdata[q + 2] = u;
                trackdata[q + 3] = 0;
                trackdata[q + 4] = 0; trackdata[q + 5] = 0;
                trackdata[q + 6] = p; trackdata[q + 7] = 40;
                trackdata[q + 8] = viaouterk;
                q += 9;
            }
            goto L19;
        L8:
            q = k;
            v = c + r;
            w = d + r;
            if (a <= c) goto L9; if (s != c) goto L9;
            if (b != d) goto L9; if (t <= d) goto L9;
            for (angle = 180; angle <= 270; angle += 30)
            {
                trackdata[q] = sindx(angle) * r / 255 + v;
                trackdata[q + 1] = cosdx(angle) * r / 255 + w;
                trackdata[q + 2] = u;
                trackdata[q + 3] = 0;
                trackdata[q + 4] = 0; trackdata[q + 5] = 0;
                trackdata[q + 6] = p; trackdata[q + 7] = 40;
                trackdata[q + 8] = viaouterk;
                q += 9;
            }
            goto L19;

        L9:
            q = k;
            v = c + r;
            w = d + r;
            if (a != c) goto L00; if (s <= c) goto L00;
            if (b <= d) goto L00; if (t != d) goto L00;
            for (angle = 270; angle >= 180; angle -= 30)
            {
                trackdata[q] = sindx(angle) * r / 255 + v;
                trackdata[q + 1] = cosdx(angle) * r / 255 + w;
                trackdata[q + 2] = u;
                trackdata[q + 3] = 0;
                trackdata[q + 4] = 0; trackdata[q + 5] = 0;
                trackdata[q + 6] = p; trackdata[q + 7] = 40;
                trackdata[q + 8] = viaouterk;
                q += 9;
            }
            goto L19;
        L00:
            q = k;
            v = c + r;
            w = d - r;
            if (a <= c) goto L01; if (s != c) goto L01;
            if (b != d) goto L01; if (t >= d) goto L01;
            for (angle = 360; angle >= 270; angle -= 30)
            {
                trackdata[q] = sindx(angle) * r / 255 + v;
                trackdata[q + 1] = cosdx(angle) * r / 255 + w;
                trackdata[q + 2] = u;
                trackdata[q + 3] = 0;
                trackdata[q + 4] = 0; trackdata[q + 5] = 0;
                trackdata[q + 6] = p; trackdata[q + 7] = 40;
                trackdata[q + 8] = viaouterk;
                q += 9;
            }
            goto L19;

        L01:
            q = k;
            v = c + r;
            w = d - r;
            // The last of eight orientation tests; a corner matching none of them writes no arc.
            if (a != c) goto L19; if (s <= c) goto L19;
            if (b >= d) goto L19; if (t != d) goto L19;
            for (angle = 270; angle <= 360; angle += 30)
            {
                trackdata[q] = sindx(angle) * r / 255 + v;
                trackdata[q + 1] = cosdx(angle) * r / 255 + w;
                trackdata[q + 2] = u;
                trackdata[q + 3] = 0;
                trackdata[q + 4] = 0; trackdata[q + 5] = 0;
                trackdata[q + 6] = p; trackdata[q + 7] = 40;
                trackdata[q + 8] = viaouterk;
                q += 9;
            }


        // Moves to the next record; the net is done when a 65534 terminator is reached.
        L19:
            k += 9;
            if (trackdata[k] != 65534) goto L0;
            k++; goto next;
        // done next track
        finished:
            redraw();

        }

        /// <summary>
        /// Imports one Gerber file as either copper (apertures) or drill holes onto a chosen layer,
        /// then offers to append further files.
        /// </summary>
        void gerberimportclick(object sender, EventArgs e)
        {

            changefunction0();
            int i, r;
            string fstring;

            System.IO.StreamReader f1;
            string[] fieldarray = new string[3];



            // A non-empty design must be confirmed and cleared through Form7 before importing.
            if (systemempty() != 1)
            {
                Form7 q7 = new Form7();
                q7.ShowDialog();
                if (q7.dr == 0) goto end;
                // clear all
                clearlot();
                redraw();
            }



            masternumber = 0;
        get:

            // get pcb file details
            OpenFileDialog d = new OpenFileDialog();
            d.InitialDirectory = drivestring + "pcbcad52\\output\\";
            d.Filter = "Gerber files |*.*";

            // ShowDialog's DialogResult is compared by its name.
            if (d.ShowDialog().ToString() == "Cancel") goto end;
            libraryfname = d.FileName;


        repeat:   // get layer number


            Form40 f40 = new Form40();
            f40.textBox1.Text = libraryfname; f40.textBox1.Enabled = true;
            f40.textBox2.Text = "0";
            f40.radioButton1.Checked = true; f40.radioButton2.Checked = false;
            f40.checkBox1.Checked = false;
            f40.textBox1.Focus();
            f40.textBox1.Select();
            f40.ShowDialog();
            if (f40.dr == 0) goto end;
            try
            {
                masterlayer = System.Convert.ToInt32(f40.textBox2.Text);
            }
            catch
            {
                MessageBox.Show("Bad number.");
                goto repeat;
            }
            // Layer must fit the 7-bit layer field (0–127) used in track records.
            if (masterlayer < 0 || masterlayer > 0x007f)
            {
                MessageBox.Show("Layer out of range.");
                goto repeat;
            }


            f1 = new System.IO.StreamReader(libraryfname);

            // radioButton1 selects the copper path; otherwise the file is read as drill data.
            if (f40.radioButton1.Checked == true)
            {
                // do apertures
                if (f40.checkBox1.Checked == true)
                {
                    Window42 f42 = new Window42();
                    f42.dg1.Width = 650; f42.dg1.ColumnCount = 3;
                    f42.dg1.Columns[0].Width = 100;
                    f42.dg1.Columns[1].Width = 100;
                    f42.dg1.Columns[2].Width = 300;
                    System.Windows.Forms.DataGridViewCellStyle cellstyle =
                        new System.Windows.Forms.DataGridViewCellStyle();
                    cellstyle.BackColor = System.Drawing.Color.Aqua;

                    f42.dg1.Columns[0].Name = "D-Number";
                    f42.dg1.Columns[1].Name = "Aperture";
                    f42.dg1.Columns[2].Name = "Shape(c=circle r=rectangle";


                    // Offers 1000 editable rows, labelled D-10 to D-1009, each defaulting to size
                    // 1 and circle.
                    for (i = 0; i <= 999; i++)
                    {
                        fieldarray[0] = "D-" + Convert.ToString(i + 10); ;
                        fieldarray[1] = "1";
                        fieldarray[2] = "c";
                        f42.dg1.Rows.Add(fieldarray);
                    }

                repeatdg1:

                    f42.ShowDialog();


                    // Every row is validated, and any bad row reopens the grid. Rows before the
                    // bad one have already been stored.
                    for (i = 0; i <= 999; i++)
                    {
                        try { fstring = f42.dg1.Rows[i].Cells[1].Value.ToString(); }
                        catch { fstring = ""; }
                        try { r = Convert.ToInt32(fstring); }
                        catch
                        {
                            MessageBox.Show("Invalid aperture data at D-" + Convert.ToString(i + 10));
                            goto repeatdg1;
                        }
                        if (r < 0 || r > 1999)
                        {
                            MessageBox.Show("Aperture out of range at D-" + Convert.ToString(i + 10));
                            goto repeatdg1;
                        }
                        // Each row takes two slots: size at i*2+1 and shape at i*2+2, so D-10 uses
                        // holesizes[1] and [2] and D-11 uses [3] and [4].
                        holesizes[i * 2 + 1] = r;
                        // read shape
                        try { fstring = f42.dg1.Rows[i].Cells[2].Value.ToString(); }
                        catch { fstring = ""; }
                        if (fstring != "c" && fstring != "r")
                        {
                            MessageBox.Show("Shape must be c or r at D-" + Convert.ToString(i + 10));
                            goto repeatdg1;
                        }
                        // Shape is stored as 0 for "c" and 1 for "r".
                        if (fstring == "c") holesizes[i * 2 + 2] = 0; else holesizes[i * 2 + 2] = 1;
                    }
                }

                //do file

                if (gerbercopperlayer(f1) != 0) goto end;
            }
            // do holes
            ;
            // A nonzero result from the copper reader ends the import; the drill path below runs
            // only when radioButton1 is off.
            if (f40.radioButton1.Checked == false)
            {
                if (f40.checkBox1.Checked == true)
                {
                    Window43 f43 = new Window43();


                    // Drill tool rows T-1 to T-1000, each defaulting to size 1.
                    for (i = 0; i <= 999; i++)
                    {
                        fieldarray[0] = "T-" + Convert.ToString(i + 1); ;
                        fieldarray[1] = "1";
                        f43.dg1.Rows.Add(fieldarray);
                    }

                repeatdg2:

                    f43.ShowDialog();


                    for (i = 0; i <= 999; i++)
                    {
                        try { fstring = f43.dg1.Rows[i].Cells[1].Value.ToString(); }
                        catch { fstring = ""; }
                        try { r = Convert.ToInt32(fstring); }
                        catch
                        {
                            MessageBox.Show("Invalid aperture data at T-" + Convert.ToString(i + 10));
                            goto repeatdg2;
                        }
                        if (r < 0 || r > 1999)
                        {
                            MessageBox.Show("Aperture out of range at T-" + Convert.ToString(i + 10));
                            goto repeatdg2;
                        }
                        // Tool sizes go to drillholesizes[1..1000], one slot per row.
                        drillholesizes[i + 1] = r;
                    }
                }

                //do file

                if (gerberdrillayer(f1) != 0) goto end;
            }

            // Sets a fixed zoom and view centre so the imported data is in view.
            zoom = 5; middlex = 7000; middley = 53000;
            // Answering Yes goes back to the file dialog without clearing, so the next file is
            // added to what is loaded.
            redraw(); if (((System.Convert.ToString(MessageBox.Show("Append another Gerber file ? ", "", MessageBoxButtons.YesNo)) == "Yes"))) goto get;
        end:
            redraw();
            this.Focus();
        }

        /// <summary>
        /// Clears the design after confirmation, lets the user pick a .sch file, and passes it to
        /// forwardcommon.
        /// </summary>
        void forwardannotateclick(object sender, EventArgs e)
        {

            changefunction0();

            if (systemempty() != 1)
            {
                Form7 q7 = new Form7();
                q7.ShowDialog();
                if (q7.dr == 0) return;
                // clear all
                clearlot();
            }

        L0:

            // get cad file details
            OpenFileDialog d = new OpenFileDialog();
            d.InitialDirectory = drivestring + "pcbcad52\\";
            d.Filter = "Schematic files |*.sch";

            // Cancel leaves any clearing already done in place.
            if (d.ShowDialog().ToString() == "Cancel") return;
            schematicfname = d.FileName;
            // verify filename extension
            if (getfileextension(schematicfname) != ".sch") goto L0;
            // Reached only when the chosen name ends in ".sch"; otherwise the dialog reopens.
            forwardcommon();
        }

        // check minimum outer width

        void viaminclick(object sender, EventArgs e)
        {
            // Walks every segment record in trackdata and raises any +7 width below 40 to 40,
            // setting +8 to viaouterk.
            changefunction0();

            int l;
            l = 1;
        nexttrack:
            if (trackdata[l] == 65535) goto wrapup;
            // more data?
            l += 16;
            // bypass netname
        L0:
            if (trackdata[l] == 65534) goto last;
            // Records already at 40 or more are left unchanged.
            if (trackdata[l + 7] >= 40) goto next;
            trackdata[l + 7] = 40; trackdata[l + 8] = viaouterk;
        next:
            l += 9; goto L0;
        last:
            l++; goto nexttrack;

        wrapup:
            redraw();
            MessageBox.Show("Done");

        }


        /// <summary>
        /// Looks up a net by exact name, centres the view on its first point and selects it.
        /// </summary>
        void findnetnameclick(object sender, EventArgs e)
        {

            changefunction0();

        L0:
            Form50 f50 = new Form50();
            f50.textBox1.MaxLength = 16;
            f50.textBox1.Focus();
            f50.textBox1.Select();
            f50.ShowDialog();
            if (f50.dr == 0) return;
            // check for spaces in string
            int z;

            // Any space is refused because names are space-padded, so a space would be taken for
            // padding.
            for (z = 1; z <= f50.textBox1.Text.Length; z++)
            {
                if (f50.textBox1.Text[z - 1] == ' ')
                {
                    MessageBox.Show("Space character not allowed in netnames");
                    goto L0;
                }
            }

            // Pads to 16 characters to match the fixed 16-cell name stored at the head of each
            // net.
            while (f50.textBox1.Text.Length != 16)
                f50.textBox1.Text = f50.textBox1.Text + " ";

            int k, i;
            string fstring;
            k = 1;
        next:
        //exit all
            if (trackdata[k] == 65535) goto failed;// not found
            // check next net
            fstring = "";
            // Rebuilds the stored name by casting each cell to a character.
            for (i = 1; i <= 16; i++) fstring += ((char)trackdata[k + i - 1]).ToString();
            if (fstring == f50.textBox1.Text) goto found;
            k += 16;
        nextsegment:
        if (trackdata[k] == 65534) goto nextnet;
            k += 9; goto nextsegment;
        //exit seg
        nextnet:
            k++; goto next;
        //exit net

        found:
            k += 16;
            // first data packet of searched netname
            
            trackmaxadd = k;
            // The first segment's x and y become the view centre.
            middlex = trackdata[k];
            middley = trackdata[k + 1];
            hatchtrackmaxadd();
            trackinfo();
            settrackoriginxy();


            // Switches to mode 3 with zoom 4 before repainting to show the selection.
            zoom = 4; mode = 3; redraw();
            return;

        failed:

            MessageBox.Show("Netname '" + f50.textBox1.Text + "' not found");
        }



        /// <summary>
        /// Mirrors a coordinate within the range LOWERLIMIT to UPPERLIMIT: LOWERLIMIT maps to
        /// UPPERLIMIT and back, and the midpoint stays put.
        /// </summary>
        int gerberflip(int ax)
        {

            return UPPERLIMIT - ax + LOWERLIMIT;

        }



        /// <summary>
        /// Rewrites each symbol's +10 rotation from the low two flag bits of +2, then lines tracks
        /// up again.
        /// </summary>
        void legacyclick(object sender, EventArgs e) // remove leftover rotations
        {

            int k, r;


            copymaintozero();

            k = 1;
        next0:
            if (symboldata[k] == 65535) goto complete;
            // Bits 0–1 map to 0, 90, 180 or 270 degrees.
            r = symboldata[k + 2] & 0x0003; r *= 90; symboldata[k + 10] = r;// set corrected rotation
            // Skips the 12-cell header and then two 255-terminated lists to reach the next record.
            k += 12; k = symboldatapast255(k); k = symboldatapast255(k); goto next0;


        complete:
            lineuptracks();
            redraw();




        }

        /// <summary>
        /// Calls copymaintozero before merging nets, then repaints.
        /// </summary>
        void fixsplitnetsclick(object sender, EventArgs e)
        {

            copymaintozero();

            fixsplitnets(); redraw();




        }




        /// <summary>
        /// Merges every group of nets that share a name into one net whose segments follow in scan
        /// order, rebuilding trackdata from the splitnettracks staging buffer.
        /// </summary>
        void fixsplitnets()
        {
            int k, fnt;
            string f50text;

            // index splitnettracks with netnames with more than 1 segment and more than 1 net


            splitnettracks[1] = 65535;
            // Marking splitnettracks[1] as 65535 empties the staging buffer. fixnet is called for
            // every net occurrence, but it stages each name only once.
            fnt = 1;

        scan:

            if (trackdata[fnt] == 65535) goto found;
            // get next net
            f50text = "";
            // Reads the 16-cell name as characters for comparison in fixnet.
            for (k = 0; k <= 15; k++) f50text +=
                    ((char)trackdata[fnt + k]).ToString();

            fixnet(f50text);

            // next

            fnt += 16;
        // Skips the net's 9-cell records up to the 65534 terminator, then steps past it.
        next0: if (trackdata[fnt] == 65534) goto last;
            fnt += 9; goto next0;
        last: fnt++;


            goto scan;








        // Staging holds every net once, so it is copied over trackdata up to its 65535 and the end
        // mark is written after it.
        found:

            // copy splitnettracks to trackdata

            fnt = 1;
        next1:
            if (splitnettracks[fnt] == 65535) goto foundrap;
            trackdata[fnt] = splitnettracks[fnt]; fnt++; goto next1;

        foundrap:

            trackdata[fnt] = 65535;

            /// convert vias from jump code

            // check via

            fnt = 1;
        scan3: if (trackdata[fnt] == 65535) goto found3;
            // Skips each net's name and its first record, so only records after the first are
            // examined.
            fnt += 16 + 9;
        next3: if (trackdata[fnt] == 65534) goto last3;
            // A later record carrying 65533 at +2 is the start record of a net that fixnet
            // appended. It gets +2 cleared to 0 and +6 set to 1.
            if (trackdata[fnt + 2] != 65533) goto seterror3;
            trackdata[fnt + 6] = 1; trackdata[fnt + 2] = 0;
        seterror3:
            fnt += 9; goto next3;
        last3:
            fnt += 1; goto scan3;


        // undupelot2 runs on the rebuilt trackdata after the conversion.
        found3:
            undupelot2();



        }


        /// <summary>
        /// Appends to splitnettracks one net named netname1 that holds the records of every
        /// trackdata net with that name. It does nothing if the name is already staged or absent.
        /// </summary>
        void fixnet(string netname1)
        {

            int k, i;
            string f50text;


            // check if fixed and exit
            k = 1;
        scan1:
            if (splitnettracks[k] == 65535) goto newnet;
            // get next net
            f50text = "";
            for (i = 0; i <= 15; i++) f50text +=
                    ((char)splitnettracks[k + i]).ToString();
            // A name already present was gathered in full by an earlier call.
            if (netname1 == f50text) goto wrapup; // already added
            k += 16;
        nextsegment1:
             if (splitnettracks[k] == 65534) goto nextnet1;
            k += 9; goto nextsegment1;
        nextnet1:
            k += 1; goto scan1;

        newnet:


            // gather tracks and move to indexed

            k = 1;
            int fnt;
            fnt = 1;
        // fnt is set to the current 65535 end of the staging buffer, so the new net overwrites
        // that mark.
        next2:
            if (splitnettracks[fnt] == 65535) goto net_found;
            fnt += 1; goto next2;
        net_found:

            // search main buffer

            k = 1;
        // The first net with this name supplies the name cells and its records; later matches add
        // records only.
        scan2:
            if (trackdata[k] == 65535) goto wrapup;
            // get next net
            f50text = "";
            for (i = 0; i <= 15; i++) f50text +=
                    ((char)trackdata[k + i]).ToString();

            if (f50text != netname1) goto netmismatch2;

            // save these tracks

            for (i = 0; i <= 15; i++)
            {
                // Copies the 16 name cells once, advancing source and destination together.
                splitnettracks[fnt] = trackdata[k]; fnt++; k++;
            }


            // get each track net

            while (trackdata[k] != 65534)
            {
                // Records are copied 9 cells at a time until the source terminator, which is not
                // copied.
                for (i = 0; i <= 8; i++)
                {
                    splitnettracks[fnt] = trackdata[k]; fnt++; k++;
                }
            }

            // store line end

            k++;

        // look for repeats

        scan3:

            if (trackdata[k] == 65535) goto endmainscan;
            // get next net
            f50text = "";
            for (i = 0; i <= 15; i++) f50text +=
                    ((char)trackdata[k + i]).ToString();

            // Any further net with the same name is appended directly after the previous records.
            if (f50text != netname1) goto netmismatch3;




            // compare and save

            k += 16;

            // The name is skipped and only records are appended; after the scan one 65534 and then
            // 65535 close the staging buffer.
            while (trackdata[k] != 65534)
            {
                for (i = 0; i <= 8; i++)
                {
                    splitnettracks[fnt] = trackdata[k]; fnt++; k++;
                }
            }
            k++;

            goto scan3;

        netmismatch3:



            k += 16;
        nextsegment3:
            if (trackdata[k] == 65534) goto nextnet3;
            k += 9; goto nextsegment3;
        //exit seg
        nextnet3:
        k++; goto scan3;
            //exit net


        netmismatch2:



            k += 16;
        nextsegment2:
            if (trackdata[k] == 65534) goto nextnet2;
            k += 9; goto nextsegment2;
        //exit seg
        nextnet2:
            k++; goto scan2;
            //exit net

        endmainscan:

            // fixed dummy last entry

            splitnettracks[fnt] = 65534; splitnettracks[fnt + 1] = 65535;












        // Every path ends here, including the already-staged and name-not-found cases.
        wrapup: return;

        }





        /// <summary>
        /// Appends a new rectangular net named "outline" enclosing the design bounds plus a margin,
        /// snapped to the grid and clamped to the coordinate limits.
        /// </summary>
        void pcboutlineclick(object sender, EventArgs e)  // automated outline function
        {

            copymaintozero();

            changefunction0();



            // Bounds are taken from the outline fields after getlimits.
            getlimits();

            // space for 5 segments required in buffer index
            if (mmu(90, 1) != 1)
            {
                MessageBox.Show("No room for pcb outline", "PCB outline.");
                return;
            }



            // enlarge limits by 200 then snap

            outlineminx -= 200; outlineminy -= 200;
            // Adds a 200-unit margin on every side before snapping.
            outlinemaxx += 200; outlinemaxy += 200;

            int a;
            // snapmode is forced to 6 only for these four values and then restored.
            a = snapmode; snapmode = 6;
            outlineminx = snapax(outlineminx);
            outlinemaxx = snapax(outlinemaxx);
            outlineminy = snapax(outlineminy);
            outlinemaxy = snapax(outlinemaxy);
            snapmode = a;

            // cap at system limits
            if (outlineminx < LOWERLIMIT) outlineminx = LOWERLIMIT;
            // Clamping follows snapping, so an edge pulled back to a limit may sit off the grid.
            if (outlineminy < LOWERLIMIT) outlineminy = LOWERLIMIT;
            if (outlinemaxx > UPPERLIMIT) outlinemaxx = UPPERLIMIT;
            if (outlinemaxy > UPPERLIMIT) outlinemaxy = UPPERLIMIT;




            int k;

            // link to end

            k = 1;
        // Scans cell by cell to the 65535 end mark; the new net overwrites it and writes fresh
        // 65534/65535 marks after it.
        nextnet:
            if (trackdata[k] == 65535) goto endscan; k++; goto nextnet;
        endscan:

            // add new trace to this location initial direction loop    

            // get next free netname nnn

            getnextnetname();


            // build outline start with netname

            string mm;
            int j;
            // The name is space-padded to the 16 cells every net header uses, one character per
            // cell.
            mm = "outline         ";
            for (j = 0; j <= 15; j++) { trackdata[k] = mm[j]; k++; }


            // The first record carries 65533 at +2, the same code fixsplitnets treats as a net
            // start; the other records use 0.
            trackdata[k] = outlineminx; trackdata[k + 1] = outlineminy;
            trackdata[k + 2] = 65533; trackdata[k + 3] = 0; trackdata[k + 4] = 0;
            trackdata[k + 5] = 0; trackdata[k + 6] = 10; trackdata[k + 7] = 40;
            trackdata[k + 8] = viaouterk; k += 9;

            // Corners run (minx,miny), (maxx,miny), (maxx,maxy), (minx,maxy) and back to the
            // start; for bounds (1000,2000)–(8000,6000) that is five points closing the loop.
            trackdata[k] = outlinemaxx; trackdata[k + 1] = outlineminy;
            trackdata[k + 2] = 0; trackdata[k + 3] = 0; trackdata[k + 4] = 0;
            trackdata[k + 5] = 0; trackdata[k + 6] = 10; trackdata[k + 7] = 40;
            trackdata[k + 8] = viaouterk; k += 9;


            trackdata[k] = outlinemaxx; trackdata[k + 1] = outlinemaxy;
            trackdata[k + 2] = 0; trackdata[k + 3] = 0; trackdata[k + 4] = 0;
            trackdata[k + 5] = 0; trackdata[k + 6] = 10; trackdata[k + 7] = 40;
            trackdata[k + 8] = viaouterk; k += 9;


            trackdata[k] = outlineminx; trackdata[k + 1] = outlinemaxy;
            trackdata[k + 2] = 0; trackdata[k + 3] = 0; trackdata[k + 4] = 0;
            trackdata[k + 5] = 0; trackdata[k + 6] = 10; trackdata[k + 7] = 40;
            trackdata[k + 8] = viaouterk;
            k += 9;

            // loop back
            trackdata[k] = outlineminx; trackdata[k + 1] = outlineminy;
            // The fifth record repeats the start point so the last side is drawn.
            trackdata[k + 2] = 0; trackdata[k + 3] = 0; trackdata[k + 4] = 0;
            trackdata[k + 5] = 0; trackdata[k + 6] = 10; trackdata[k + 7] = 40;
            trackdata[k + 8] = viaouterk;
            k += 9;

            // end of line mark
            trackdata[k] = 65534; trackdata[k + 1] = 65535;

            // mmu(90,1) was checked earlier for room for this 5-record net before anything was
            // written.
            redraw();
        }






        // simple swap X all else right





        void optimise_x(int si)
        {

            // Compares the record at si with the next one and swaps them when the next one sorts
            // first, by x and then by y.
            int x, y;

            // check x
            x = trackdata[si + 9];
            y = trackdata[si];
            // Swaps when the current x is larger, or when x is equal and the current y is larger;
            // for example (500,40) then (500,10) swaps, and equal points stay put.
            if (y < x) return;
            if (y == x)
            { x = trackdata[si + 9 + 1]; y = trackdata[si + 1]; if (y <= x) return; }
            // exchange with next record
            netswappedq = 1;

            int sz;
            sz = si;
            // Exchanges all 9 cells of the two records; netswappedq tells the caller a swap
            // happened.
            for (x = 1; x < 10; x++)
            { y = trackdata[sz]; trackdata[sz] = trackdata[sz + 9]; trackdata[sz + 9] = y; sz++; }
            // If the 65533 start code moved to the second record, the two +2 fields are exchanged
            // back so the code stays on the record at si.
            if (trackdata[si + 2 + 9] == 65533)
            {
                y = trackdata[si + 2]; trackdata[si + 2] = trackdata[si + 9 + 2];
                trackdata[si + 9 + 2] = y;
            }

        }

        // select and swap to front

        void optimise_s(int si)
        {
            // Among the records after start up to the 65534 terminator, finds the one with the
            // smallest getsegrootax value and swaps it into the slot just after start.
            int x, xq, z;
            int start = si;
            si += 9;
            // bmax starts at 65535, so only values below that can be chosen; if none is, s stays
            // at the first candidate and the swap changes nothing.
            int bmax = 65535;
            int s = si;

        next:
            x = getsegrootax(si, start);
            // The strict comparison keeps the earliest record when values tie.
            if (x >= bmax) goto skip;
            s = si;
            bmax = x;
        skip:
            si += 9;
            if (trackdata[si] != 65534) goto next;

            // exchange with front
            si = start + 9;
            // Swaps 9 cells between the chosen record and the record at start+9; the record at
            // start stays where it is.
            z = s;
            for (x = 1; x <= 9; x++)
            { xq = trackdata[si]; trackdata[si] = trackdata[z]; trackdata[z] = xq; si++; z++; }

        }

    }
}
