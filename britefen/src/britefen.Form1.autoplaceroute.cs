/*
 * Menu actions and batch routines for a board editor, all working in place on the shared integer
 * arrays symboldata, cent and trackdata, whose lists end at a 65535 word. A track is a 16-word
 * header followed by 9-word points and closed by a reset0 word, so walkers step 16, then 9 at a
 * time, then 1 past the terminator to reach the next header. In each point, word 2's low byte is
 * the layer, word 6 the width, and word 3 carries a set8 flag and a low-byte reference. Most
 * handlers call copymaintozero and changefunction0 first, then rubberbandlot and undupelot, and
 * finish with adjustzoom and redraw. Covered here: place-and-route search, mitring, corner
 * placement, net optimisation, layer bias, and clearance, continuity, layer and via checks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace britefen
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Tries symbol orderings, routing each with simpleroute and then simpleroute2, and keeps
        /// the ordering that routes the most segments. It then re-routes with that ordering and
        /// rewrites symboldata so the symbols sit in that order. Passes run until everything
        /// routes, Form38 clears dr, or incautoplacearray reports no more orderings.
        /// </summary>
        void specialplaceroute()
        {
            changefunction0();
            int lleft, p, q, l, i, j, k, m, n, o, ed2minimum, combini;
            Form38 f38 = new Form38();
            f38.Text = "Auto-Placing and Routing";
            f38.dr = 1;
            f38.Show();
            doevents();
            // Count symbols by stepping from word 1 with fulldioversymbol until the 65535
            // terminator.
            i = 1;
            j = 0;
            while (symboldata[i] != 65535)
            {
                i = fulldioversymbol(i);
                j++;
            }
            if ((j < 3) || (j > 9999))
            {
                MessageBox.Show("Number of symbols out of range.", "Place and Route");
                goto pr9;
            }
            autoplacecount = j;
            rubberbandlot();
            undupelot();
            j = 0;
            i = 0;
            k = 0;
        // Start both orderings as the identity, e.g. 4 symbols gives 0,1,2,3 then 65535; the count
        // is at least 3 here, so this do-while shape is safe.
        pr1: autoplacearray[i] = j; orgautoplacearray[k] = j;
            k++;
            i++;
            j++;
            // Zero(s) on the end of the array
            if (j < autoplacecount) goto pr1;
            autoplacearray[i] = 65535;
            orgautoplacearray[k] = 65535;
            i = 0;
            // One zero per symbol, closed by 65535.
            for (l = 1; l <= autoplacecount; l++)
            {
                countsarray[i] = 0;
                i++;
            }
            countsarray[i] = 65535;
            // Saves the identity ordering as the first best, so a best exists even if the first
            // pass fails.
            copytobestnet();
            // This loop is for trying to improve the routing through swapping
            lleft = 0;
            ed2minimum = 0;
            combcount = 0;
            o = segstoroute();
            // o is the segment total used as a divisor for the percentage; with lleft 45 and o 60
            // the box shows 75%.
            if (o == 0) o = 1;
        pr2: combcount++;
            f38.textBox1.Text = "Pass " + Convert.ToString(combcount) + " Best route " +
            Convert.ToString(lleft) + "/" +
            Convert.ToString(o) + " " +
            Convert.ToString(lleft * 100 / o) + "%";
            f38.Update();
            doevents();
            // Route
            rubberbandlot();
            undupelot();
            autosquare();
            fastp3();
            // On the first pass nothing better than the start exists, so the run ends; on later
            // passes the saved best is restored instead.
            if (autosquarederrorq != 0)
            {
                MessageBox.Show("Components will go off board.", "Place and Route");
                if (combcount > 1) goto pr3;
                goto pr9;
            }
            simpleroute();
            combini = getnoofsegsrouted();
            // Equal counts also replace the best, so later orderings win ties; ed2minimum records
            // which router produced the best.
            if (combini < lleft) goto pr5;
            lleft = combini;
            copytobestnet();
            ed2minimum = 0;
        pr5: if (allroutedq() != 0) goto pr3;
            doevents();
            // Clearing dr on Form38 ends the search after the first router of this pass.
            if (f38.dr == 0) goto pr3;
            simpleroute2();
            combini = getnoofsegsrouted();
            if (combini < lleft) goto pr51;
            lleft = combini;
            copytobestnet();
            ed2minimum = 1;
        pr51: if (allroutedq() != 0) goto pr3;
            // Test to see if we have been through all combinations
            if (incautoplacearray() != 0) goto pr3;
            goto pr2;
        pr3:
            // Recover best net
            i = 0;
        // Copy the best ordering back, terminator included.
        pr4: n = autoplacearraybest[i];
            autoplacearray[i] = n;
            i++;
            if (n != 65535) goto pr4;
            rubberbandlot();
            undupelot();
            autosquare();
            fastp3();
            // Re-run the router that produced the best result so the tracks match the restored
            // ordering.
            if (ed2minimum != 0) simpleroute2();
            else simpleroute();
            // Remold the clist
            // pointer
            l = 0;
            p = 1;
            while (true)
            {
                // Get symbol from plist
                m = autoplacearraybest[l];
                if (m == 65535) break;
                // Point to symbol in dio
                i = 1;
                // Reach the m-th symbol by stepping m times from word 1.
                while (m != 0)
                {
                    i = fulldioversymbol(i);
                    m = m - 1;
                }
                // Copy 12 words
                for (j = 1; j <= 12; j++)
                {
                    cent[p] = symboldata[i];
                    i++;
                    p++;
                }
                // Cut out [GND]
                do { n = symboldata[i]; cent[p] = n; i++; p++; } while (n != 255);
                // Cut out [VCC]
                do { n = symboldata[i]; cent[p] = n; i++; p++; } while (n != 255);
                l++;
            }
            cent[p] = 65535;
            // Recover cent
            // array (clist )
            i = 1;
            j = 1;
            while (cent[i] != 65535)
            {
                // Copy 12 words
                for (k = 1; k <= 12; k++)
                {
                    n = cent[i];
                    symboldata[j] = n;
                    i++;
                    j++;
                }
                // Cut out [GND]
                do { n = cent[i]; symboldata[j] = n; i++; j++; } while (n != 255);
                // Cut out [VCC]
                do { n = cent[i]; symboldata[j] = n; i++; j++; } while (n != 255);
            }
            symboldata[j] = 65535;
        // Also reached when the symbol count is out of range, so the final percentage message is
        // still shown then.
        pr9:
            f38.Close();
            adjustzoom();
            redraw();
            Text = "";
            MessageBox.Show("Autorouted " + Convert.ToString(percentrouted()) + "%", "Autoroute.");
        }
        void mitreclick(object sender, EventArgs e)
        {
            copymaintozero();
            mitre();
        }
        /// <summary>
        /// Cuts 45-degree corners into right-angle bends: for each point with two following points
        /// on one layer, an L of a vertical and a horizontal segment gets a corner point inserted
        /// by mitreinsert and the two points moved by mitreresolution. A nonzero return from
        /// mitreinsert stops the whole pass.
        /// </summary>
        void mitre()
        {
            int i, j, k, m, n;
            changefunction0();
            mitreresolution = 100;
            // Corners are cut by 100 units, or 50 when autorouteresolution is set.
            if (autorouteresolution != 0) mitreresolution = 50;
            i = 1;
        wl1: if (trackdata[i] == 65535) goto wl3;
            n = i + 16;
            // Count how many connections a track has.
            if (mitreconcount(i) == 0) goto wl2;
            // Select all tracks with two connections.
            // Search ascending connection.
        wl1b: if (trackdata[n + 9] == reset0) goto wl2;
            // A bend needs this point and the two that follow it.
            if (trackdata[n + 18] == reset0) goto wl2;
            // Points whose word 3 has set8 are not moved.
            if ((trackdata[n + 9 + 3] & set8) != 0) goto wl1c; // Skip.
            // If connected to one of its neighbours via its end then look onwards
            if ((trackdata[n + 9 + 2] & 0xff) == (trackdata[n + 18 + 2] & 0xff))
            {
                // Ensure track and neighbour are in the right order.
                if (trackdata[n] == trackdata[n + 9])
                {
                    // First segment vertical (same x, different y), second horizontal (same y):
                    // handled at mc4.
                    if ((trackdata[n + 1] != trackdata[n + 9 + 1]) && (trackdata[n + 9] != trackdata[n + 18]) && (trackdata[n + 9 + 1] == trackdata[n + 18 + 1])) goto mc4;
                }
                // Or find neighbours connection to track.
                if (trackdata[n] != trackdata[n + 9])
                {
                    // First segment horizontal, second vertical: handled at mc2.
                    if ((trackdata[n + 1] == trackdata[n + 9 + 1]) && (trackdata[n + 9] == trackdata[n + 18]) && (trackdata[n + 9 + 1] != trackdata[n + 18 + 1])) goto mc2;
                }
            }
        // Advance one point; after a mitre this lands on the moved corner.
        wl1c: n = n + 9;
            goto wl1b;
            // Locate the end of the track.
        wl2: n = n + 9;
            // Scan to the reset0 terminator; the next header starts one word later.
            if (trackdata[n] != reset0) goto wl2;
            i = n + 1;
            goto wl1;
            // Position 2 - Other x the same.
        mc2: if (checkdiff200(n) == 0) goto wl1c;
            // Decode positions from neighbour.
            k = (trackdata[n + 9] - trackdata[n]) & set15;
            m = (trackdata[n + 18 + 1] - trackdata[n + 9 + 1]) & set15;
            j = 0;
            if (k != 0) j++;
            if (m != 0) j = j + 2;
            if (j == 0) goto pos1;
            if (j == 1) goto pos2;
            if (j == 2) goto pos4;
            goto pos3;
            // Position 1 - Both of the x values the same.
        mc4: if (checkdiff200(n) == 0) goto wl1c;
            // Same four-way choice, using the y difference of the first segment and the x
            // difference of the second.
            k = (trackdata[n + 9 + 1] - trackdata[n + 1]) & set15;
            m = (trackdata[n + 18] - trackdata[n + 9]) & set15;
            j = 0;
            if (k != 0) j++;
            if (m != 0) j = j + 2;
            if (j == 0) goto pos5;
            if (j == 3) goto pos6;
            if (j == 1) goto pos7;
            goto pos8;
        // With resolution 100 and the corner at (1000,500), the corner moves to (900,500) and the
        // point after it becomes (1000,600).
        pos1: if (mitreinsert(n) != 0) goto wl3;
            trackdata[n + 9] -= mitreresolution;
            trackdata[n + 18] = trackdata[n + 9] + mitreresolution;
            trackdata[n + 18 + 1] = trackdata[n + 9 + 1] + mitreresolution;
            goto wl1c;
        pos2: if (mitreinsert(n) != 0) goto wl3;
            trackdata[n + 9] += mitreresolution;
            trackdata[n + 18] = trackdata[n + 9] - mitreresolution;
            trackdata[n + 18 + 1] = trackdata[n + 9 + 1] + mitreresolution;
            goto wl1c;
        pos3: if (mitreinsert(n) != 0) goto wl3;
            trackdata[n + 9] += mitreresolution;
            trackdata[n + 18] = trackdata[n + 9] - mitreresolution;
            trackdata[n + 18 + 1] = trackdata[n + 9 + 1] - mitreresolution;
            goto wl1c;
        pos4: if (mitreinsert(n) != 0) goto wl3;
            trackdata[n + 9] -= mitreresolution;
            trackdata[n + 18] = trackdata[n + 9] + mitreresolution;
            trackdata[n + 18 + 1] = trackdata[n + 9 + 1] - mitreresolution;
            goto wl1c;
        // Vertical-first case: with the corner at (1000,500) it moves to (1000,400) and the next
        // point becomes (1100,500).
        pos5: if (mitreinsert(n) != 0) goto wl3;
            trackdata[n + 9 + 1] -= mitreresolution;
            trackdata[n + 18 + 1] = trackdata[n + 9 + 1] + mitreresolution;
            trackdata[n + 18] = trackdata[n + 9] + mitreresolution;
            goto wl1c;
        pos6: if (mitreinsert(n) != 0) goto wl3;
            trackdata[n + 9 + 1] += mitreresolution;
            trackdata[n + 18 + 1] = trackdata[n + 9 + 1] - mitreresolution;
            trackdata[n + 18] = trackdata[n + 9] - mitreresolution;
            goto wl1c;
        pos7: if (mitreinsert(n) != 0) goto wl3;
            trackdata[n + 9 + 1] += mitreresolution;
            trackdata[n + 18 + 1] = trackdata[n + 9 + 1] - mitreresolution;
            trackdata[n + 18] = trackdata[n + 9] + mitreresolution;
            goto wl1c;
        pos8: if (mitreinsert(n) != 0) goto wl3;
            trackdata[n + 9 + 1] -= mitreresolution;
            trackdata[n + 18 + 1] = trackdata[n + 9 + 1] + mitreresolution;
            trackdata[n + 18] = trackdata[n + 9] - mitreresolution;
            goto wl1c;
        wl3:
            adjustzoom();
            redraw();
        }
        /// <summary>
        /// Shows the total from getnetlengths, converted by toinches, in a read-only Form17 box.
        /// </summary>
        void netlengthclick(object sender, EventArgs e)
        {
            changefunction0();
            toinches(getnetlengths());
            Form17 form17 = new Form17();
            form17.textBox1.Text = inchesstring;
            form17.textBox1.ReadOnly = true;
            form17.ShowDialog();
        }
        /// <summary>
        /// Packs symbols toward the corner at (5500,5500). For each cent record not flagged as
        /// moving, it tries squares growing by 100 and takes the first spot along the square's edge
        /// where will_i_overlapq finds no overlap. Symbols with no free spot up to a limit of 54400
        /// are left where they are.
        /// </summary>
        void autoplacecornerclick(object sender, EventArgs e)
        {
            int j, n, m, i, l, k;
            int o = 0;
            copymaintozero();
            changefunction0();
            rubberbandlot();
            undupelot();
            centdrawsymbols();
            n = 1;
            k = 0;
            // k is the symbol count used for the progress percentage.
            while (symboldata[n] != 65535)
            {
                n = fulldioversymbol(n);
                // Count components.
                k++;
            }
            l = 0;
            i = 1;
            while (true)
            {
                if (cent[i] == 65535) break;
                // Ignore components on the move.
                if (cent[i + 6] != 0) goto at2;
                modlimit = 5500;
            // Start test at 1 diode and go up in steps of 100
        at0: modx = modlimit;
                mody = 5500;
                // while pads touch other components - add a diode and try again.
            at1: m = modx + cent[i + 7];
                // The test box runs from (modx,mody) to that point plus the symbol's width (word
                // 7) and height (word 8).
                n = mody + cent[i + 8];
                if (will_i_overlapq(modx, m, mody, n, i) == 0) goto at3;
                mody = mody + 100;
                // First scan the square's right edge, x = modlimit, with y from 5500 upward.
                if (mody < modlimit) goto at1;
                mody = modlimit;
                // Then scan its top edge, y = modlimit, with x from 5500 up to the limit.
                modx = 5500;
            at11: m = modx + cent[i + 7];
                n = mody + cent[i + 8];
                if (will_i_overlapq(modx, m, mody, n, i) == 0) goto at3;
                modx = modx + 100;
                if (modx <= modlimit) goto at11;
                modlimit = modlimit + 100;
                if (modlimit < 54500) goto at0;
                goto at2;
            // Shift symbol away from the side or corner.
        at3: j = cent[i] - modx;
                // Move the symbol so its x is modx, adding the shift to word 4. From x 8000 to
                // 5600, j is 2400, words 0 and 1 drop by 2400 and word 4 rises by 2400; y works
                // the same way.
                cent[i] = cent[i] - j;
                cent[i + 1] = cent[i + 1] - j;
                cent[i + 4] = cent[i + 4] + j;
                j = cent[i + 2] - mody;
                cent[i + 2] = cent[i + 2] - j;
                cent[i + 3] = cent[i + 3] - j;
                cent[i + 5] = cent[i + 5] + j;
                // Work out percent done.
                l++;
                // The title is updated only when the whole percentage increases.
                j = (100 * l) / k;
                if (o >= j) goto at2;
                o = j;
                Text = Convert.ToString(j) +
                    "% - Autoplacing to corner";
            at2: i = i + 9;
            }
            // Applies the recorded shifts, then tracks are re-aligned to the moved pads.
            updatesymbolshifts();
            lineuptracks();
            adjustzoom();
            redraw();
            Text = "";
        }
        void swapautoplaceclick(object sender, EventArgs e)
        {
            copymaintozero();
            fastp();
        }
        void autoautoplaceclick(object sender, EventArgs e)
        {
            copymaintozero();
            autoautoplace();
        }
        void rotautoclick(object sender, EventArgs e)
        {
            copymaintozero();
            rotation();
        }
        /// <summary>
        /// Zeros words 10 and 11 of every symbol whose word 2 has bit 2 clear.
        /// </summary>
        void orientclick(object sender, EventArgs e)
        {
            copymaintozero();
            changefunction0();
            rubberbandlot();
            undupelot();
            int i = 1;
            while (symboldata[i] != 65535)
            {
                if ((symboldata[i + 2] & 4) == 0)
                {
                    symboldata[i + 10] = 0;
                    symboldata[i + 11] = 0;
                }
                i = i + 12;
                // Skip the 12-word header, then let twicesymboldatapast255 step past the two lists
                // that each end in 255.
                i = twicesymboldatapast255(i);
            }
            lineuptracks();
            adjustzoom();
            redraw();
        }
        /// <summary>
        /// Two passes over tracks with two connections: optimise_x on each point, repeating a track
        /// while netswappedq reports a swap, then optimise_s on each point that has two points
        /// after it. It then runs spinner and factorialoptnet and reports the net length.
        /// </summary>
        void optnetclick(object sender, System.EventArgs e)
        {
            int i, k, l, m;
            copymaintozero();
            changefunction0();
            rubberbandlot();
            undupelot();
            statusbar1str = "Optimising, please wait...";
            sb1update();
            netswappedq = 0;
            // First pass of net optmisation uses heavier optmisation.
            i = 1;
        op1: m = i;
            if (trackdata[i] == 65535) goto end1;
            // Skip the 16-word header to the first point.
            i = i + 16;
            // Ignore one connection tracks.
            if (twoconnsq(i) == 0) goto op3;
            m = i;
        // Re-run the whole track from its first point until a pass makes no swap.
        op1a: netswappedq = 0;
        op2: if (trackdata[i + 9] == reset0) goto end2;
            optimise_x(i);
            i = i + 9;
            goto op2;
        end2: if (netswappedq == 0) goto op3;
            i = m;
            goto op1a;
        op3: i = i + 9;
            // Locate the end of the track.
            if (trackdata[i] != reset0) goto op3;
            i = i + 1;
            goto op1;
        end1: i = m;
            k = netswappedq;
            netswappedq = 0;
            if (k != 0) goto op1;
            // Second pass uses lighter optmisation.
            i = 1;
        at1: if (trackdata[i] == 65535) goto end3;
            i = i + 16;
            if (twoconnsq(i) == 0) goto at3;
        at2: if (trackdata[i + 9] == reset0) goto at3;
            // optimise_s needs the point and two more after it.
            if (trackdata[i + 18] == reset0) goto at3;
            optimise_s(i);
            i = i + 9;
            goto at2;
        at3: i = i + 9;
            if (trackdata[i] != reset0) goto at3;
            i = i + 1;
            goto at1;
        end3: spinner();
            factorialoptnet();
            adjustzoom();
            statusbar1str = "";
            toinches(getnetlengths());
            MessageBox.Show("Net length = " + inchesstring);
            redraw();
        }
        void rubberclick(object sender, EventArgs e)
        {
            changefunction0();
            copymaintozero();
            undupelot();
            rubberbandlot();
            adjustzoom();
            redraw();
        }
        /// <summary>
        /// Puts each segment of two-connection tracks on layer 2 if it runs more across than up,
        /// otherwise on layer 1, and sets its width to 25. The change goes on the segment's end
        /// point, keeping its high byte.
        /// </summary>
        void layer2biasclick(object sender, EventArgs e)
        {
            int j;
            int k;
            int m;
            copymaintozero();
            changefunction0();
            rubberbandlot();
            undupelot();
            j = 1;
        wl1: if (trackdata[j] == 65535) goto wl3;
            j = j + 16;
            // Ignore one connection tracks.
            if (twoconnsq(j) == 0) goto wl2;
        wla: if (trackdata[j + 9] == reset0) goto wl2;
            // With dx 300 and dy 100 the segment gets layer 2; equal spans, including two zeros,
            // give layer 1.
            k = abs(trackdata[j + 9] - trackdata[j]);
            m = abs(trackdata[j + 9 + 1] - trackdata[j + 1]);
            if (k > m) trackdata[j + 9 + 2] = (trackdata[j + 9 + 2] & 0xff00) | 2;
            if (k <= m) trackdata[j + 9 + 2] = (trackdata[j + 9 + 2] & 0xff00) | 1;
            trackdata[j + 9 + 6] = 25;
            j = j + 9;
            goto wla;
        wl2: j = j + 9;
            if (trackdata[j] != reset0) goto wl2;
            j++;
            goto wl1;
        wl3:
            adjustzoom();
            redraw();
        }
        /// <summary>
        /// Sets the insert-vertical mode and prompts for the start click.
        /// </summary>
        void insvertclick(object sender, EventArgs e)
        {
            changefunction0();
            mode = mode_insertvertical;
            statusbar1str = "Move cursor to start position for insert then click left mouse button.";
            sb1update();
        }
        void inshorclick(object sender, EventArgs e)
        {
            changefunction0();
            mode = mode_inserthorizontal;
            statusbar1str = "Move cursor to start position for insert then click left mouse button.";
            sb1update();
        }
        /// <summary>
        /// Runs each clearance check against Form80, then opens Form16 if clrerrsq was set or
        /// reports no errors.
        /// </summary>
        void clearstartclick(object sender, EventArgs e)
        {
            Form80 f80 = new Form80();
            f80.textBox1.Enabled = true;
            f80.label1.Text = "Clearance = " + Convert.ToString(allclearance) + " thou of an inch";
            f80.Show();
            changefunction0();
            unhighlight();
            maplib();
            clrerrsq = 0;
            trkclr(f80);
            spadclr(f80);
            strkclr(f80);
            viaclr(f80);
            textclr(f80);
            // A nonzero samepointsamelayer result also counts as an error.
            if (samepointsamelayer(f80) != 0) clrerrsq = 1;
            f80.Close();
            redraw();
            if (clrerrsq != 0)
            {
                Form16 form16 = new Form16();
                form16.Show();
            }
            if (clrerrsq == 0) MessageBox.Show("No errors found", "Clearance check.");
        }
        /// <summary>
        /// Asks for the global clearance until a whole number from 1 to 2000 is given or the dialog
        /// is left with dr 0.
        /// </summary>
        void clearancesclick(object sender, System.EventArgs e)
        {
        wl1: Form25 form25 = new Form25();
            form25.textBox1.Text = Convert.ToString(allclearance);
            form25.textBox1.MaxLength = 4;
            form25.textBox1.Focus();
            form25.textBox1.Select();
            form25.ShowDialog();
            if (form25.dr == 0) return;
            try
            {
                // The value is stored before the range test, so a rejected number stays in
                // allclearance and appears in the next prompt.
                allclearance = Convert.ToInt32(form25.textBox1.Text);
            }
            catch
            {
                MessageBox.Show("Bad number.");
                goto wl1;
            }
            if ((allclearance >= 1) && (allclearance <= 2000)) goto sq1;
            MessageBox.Show("Clearance out of range.");
            goto wl1;
        sq1: ;
        }
        void clearunhighlightclick(object sender, System.EventArgs e)
        {
            changefunction0();
            unhighlight();
            redraw();
        }
        /// <summary>
        /// After an explanation dialog, checks every track point and stops at the first problem,
        /// selecting and centring that track. Pass one flags unrouted points and pad connections on
        /// the wrong layer. Pass two flags a track end on a pad of the same layer that isn't
        /// flagged as connected.
        /// </summary>
        void contcheckclick(object sender, EventArgs e)
        {
            changefunction0();
            int j, i, l;
            int k;
            int m;
            int n, o;
            string stringa;
            Form34 f34 = new Form34();
            stringa = "Any tracks with layer 0 and width 1 are considered unrouted.";
            f34.listBox1.Items.Add(stringa);
            stringa = "Dont use this for a PCB outline, use width of 2 instead.";
            f34.listBox1.Items.Add(stringa);
            stringa = "";
            f34.listBox1.Items.Add(stringa);
            stringa = "If you are designing a single sided board with links,";
            f34.listBox1.Items.Add(stringa);
            stringa = "run the links onto layer 0 but make sure width is greater";
            f34.listBox1.Items.Add(stringa);
            stringa = "than one.";
            f34.listBox1.Items.Add(stringa);
            f34.ShowDialog();
            // Continuity check for tracks.
            j = 1;
        // Pass one; a point with set8 in word 3 is connected to a pad.
        wt1: if (trackdata[j] == 65535) goto sw1;
            j = j + 16;
        wt1a: if ((trackdata[j + 3] & set8) != 0) goto wt1bb;
            i = j;
            // When word 2 equals reset1, the layer and width are taken from the next point.
            if (trackdata[i + 2] == reset1) i = i + 9;
            k = trackdata[i + 6];
            i = trackdata[i + 2] & 255;
            // Layer 0 with width 1 counts as unrouted.
            if ((i == 0) && (k == 1)) goto e1;
            goto wt1b;
        wt1bb: i = j;
            if (trackdata[i + 2] == reset1) i = i + 9;
            i = trackdata[i + 2] & 255;
            if (i == 0) goto e1;
            // The pad is named by word 3's low byte, word 4 and word 5, and getrefpinlayer returns
            // its layer.
            ref2type = trackdata[j + 3] & 255;
            ref2number = trackdata[j + 4];
            pin2number = trackdata[j + 5];
            k = getrefpinlayer();
            // Layer 128 is accepted against any track layer.
            if (k == 128) goto ct0;
            if (k == i) goto ct0;
            // Otherwise the next point's layer may match the pad; if no next point exists it is a
            // discontinuity.
            i = j + 9;
            if (trackdata[i] == reset0) goto e1;
            i = (trackdata[i + 2] & 255);
            if (i == k) goto ct0;
        e1: MessageBox.Show("Discontinuity found.", "Continuity Check");
            trackmaxadd = j;
            // The selection steps back one point unless this point's word 2 is reset1.
            if (trackdata[trackmaxadd + 2] != reset1) trackmaxadd -= 9;
            gettrackattributes();
            trackinfo();
            mode = 3;
            middlex = trackdata[trackmaxadd];
            middley = trackdata[trackmaxadd + 1];
            settrackoriginxy();
            zoom = 3;
            redraw();
            return;
        ct0:
        wt1b: j = j + 9;
            if (trackdata[j] != reset0) goto wt1a;
            j++;
            goto wt1;
        sw1: j = 1;
        // Continuity check for pads & tracks.
        ws1: if (trackdata[j] == 65535) goto wt3;
            j = j + 16;
        // Pass two, one segment at a time; l is the end point's layer, used for both ends.
        wt2: m = trackdata[j];
            o = trackdata[j + 1];
            l = trackdata[j + 2 + 9] & 255;
            n = trackdata[j + 9];
            k = trackdata[j + 9 + 1];
            if ((trackdata[j + 3] & set8) != 0) goto ws2a;
            // A nonzero clrnetsymbols result means a pad lies at the point, and clayer then holds
            // that pad's layer.
            if (clrnetsymbols(m, o) == 0) goto ws2a;
            if (clayer == 128) goto ws2c;
            if (clayer == l) goto ws2c;
        ws2a: if ((trackdata[j + 9 + 3] & set8) != 0) goto wt4;
            if (clrnetsymbols(n, k) == 0) goto wt4;
            if (clayer == 128) goto ws2b;
            if (clayer != l) goto wt4;
        // The end point is the one reported.
        ws2b: j = j + 9;
        ws2c:
            MessageBox.Show("Error: Track is laying under pad of same layer without being explicitly connected to it.");
            trackmaxadd = j;
            middlex = trackdata[j];
            middley = trackdata[j + 1];
            originx = middlex;
            originy = middley;
            mode = 3;
            trackinfo();
            redraw();
            return;
        wt4: j = j + 9;
            if (trackdata[j + 9] != reset0) goto wt2;
            // Past the last point: skip the terminator to the next header.
            j = j + 1 + 9;
            goto ws1;
        wt3: MessageBox.Show("Continuity OK", "Continuity Check");
        }
        /// <summary>
        /// Asks for a top layer between 1 and alllayerkm1 and selects the first track point whose
        /// layer is above it.
        /// </summary>
        void tracksoutofrangeclick(object sender, EventArgs e)
        {
            int j;
            int k, m, i;
            changefunction0();
            // Get maximum layer number.
        ge1: Form45 f45 = new Form45();
            f45.textBox1.Text = "2";
            f45.textBox1.Focus();
            f45.textBox1.Select();
            f45.ShowDialog();
            if (f45.dr == 0) return;
            try
            {
                j = Convert.ToInt32(f45.textBox1.Text);
            }
            catch
            {
                MessageBox.Show("Bad number.");
                goto ge1;
            }
            if ((j > alllayerkm1) || (j < 1))
            {
                MessageBox.Show("Number out of range.");
                goto ge1;
            }
            // Find track out of range.
            i = 1;
        ge2: if (trackdata[i] == 65535) goto ge3;
            i = i + 16;
        wt1b: k = trackdata[i + 2] & 255;
            // A reset1 point takes its layer from the next point.
            if (trackdata[i + 2] == reset1) k = trackdata[i + 2 + 9] & 255;
            if (k > j)
            {
                MessageBox.Show("Track layer out of range " +
                    Convert.ToString(k), " ",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                trackmaxadd = i;
                middlex = trackdata[i];
                middley = trackdata[i + 1];
                mode = 3;
                settrackoriginxy();
                statusbar1str = "Edit Track.";
                trackinfo();
                zoom = 3;
                redraw();
                return;
            }
            i = i + 9;
            if (trackdata[i] != reset0) goto wt1b;
            i++;
            goto ge2;
        ge3: MessageBox.Show("All tracks within specified layers.");
        }
        /// <summary>
        /// Asks for a non-negative size and steps through points where the layer changes from one
        /// point to the next and word 7 is smaller than that size. Each point is centred and shown
        /// in Form49.
        /// </summary>
        void viasoutofrangeclick(object sender, System.EventArgs e)
        {
            int i, j, k, m, n;
            // Get maximum drill diameter and test against vias.
        mav: Form48 f48 = new Form48();
            f48.textBox1.Focus();
            f48.textBox1.Select();
            f48.textBox1.Text = "20";
            f48.ShowDialog();
            if (f48.dr == 0) goto g23;
            try
            {
                k = Convert.ToInt32(f48.textBox1.Text);
            }
            catch
            {
                MessageBox.Show("Bad number.");
                goto mav;
            }
            if (k < 0)
            {
                MessageBox.Show("Number out of range.");
                goto mav;
            }
            m = 1;
        wt1: if (trackdata[m] == 65535) goto g25;
            // Adding 25 (16 header words plus one point) starts at the track's second point.
            m = m + 25;
        wt1b: if (trackdata[m + 9] == reset0) goto g26;
            j = trackdata[m + 2] & 0xff;
            i = trackdata[m + 9 + 2] & 0xff;
            // Same layer on both points means no layer change, so the point is passed over.
            if (i == j) goto g28;
            n = trackdata[m + 7];
            if (n >= k) goto g28;
            trackmaxadd = m;
            middlex = trackdata[m];
            middley = trackdata[m + 1];
            originx = trackdata[m];
            originy = trackdata[m + 1];
            mode = 3;
            zoom = 2;
            displayorigin();
            redraw();
        wt5: Form49 f49 = new Form49();
            f49.textBox1.Text = Convert.ToString(trackdata[m + 7]);
            f49.Left = 0; f49.Top = 0;
            f49.ShowDialog();
            // dr 0 ends the walk and redraws, while a checked box ends it with no redraw.
            if (f49.dr == 0) goto g23;
            if ((f49.dr != 0) && (f49.checkBox1.Checked)) goto g24;
            if (f49.dr != 0) goto g28;
            goto wt5;
        // Skip past the reset0 terminator to the next header.
        g26: m = m + 9 + 1;
            goto wt1;
        g28: m = m + 9;
            goto wt1b;
        g25: MessageBox.Show("Function complete");
        g23: changefunction0();
            redraw();
        g24: ;
        }
    }
}
