/*
 * Runs per-layer clearance checks on the board's track list, and lets the user drag library
 * symbols from the side list onto the board. trkclr, viaclr, spadclr and strkclr each loop over
 * layers 1 to 127. The track and via passes load the current segment or via into the shared line1
 * fields and call the comparison routines. The shown comparison routines load each other object
 * into line2 and call twolines; when segerrorq is set they raise clrerrsq and OR set10 into the
 * layer words of both objects. trackdata is a flat word array of records: 16 name words, then
 * 9-word points ended by reset0, with the whole list ended by 65535. The drag handlers set
 * shadowq, shadowx/shadowy and kfcerstring so shadowdraw can preview the symbol, and the drop
 * appends a new symbol record to symboldata.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace britefen
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Walks every track record for each layer and, for each segment whose end point lies on
        /// that layer, loads it into line1 and runs the four track checks. A segment runs from the
        /// previous 9-word point to the current one, so a record's first point only serves as a
        /// start. trackcomp2address keeps the record start and clearnetname1 its name for the
        /// checks, and esistart keeps the end point's address so the checks can flag it.
        /// </summary>
        void trkclr(Form80 form80)
        {
            clearancelayer = 1;

        L0:
            sicount = 1;
            int j, n, o;
            o = 1;
            while (true)
            {
                // A first name word of 65535 ends the record list.
                if (trackdata[o] == 65535) break;
                trackcomp2address = o;

                n = o;
                clearnetname1 = "";
                for (j = 1; j <= 16; j++)
                {
                    // Each of the 16 name words becomes one char, so clearnetname1 always holds
                    // exactly 16 chars, which trk_trk indexes 0 to 15.
                    clearnetname1 += ((char)trackdata[n]).ToString();
                    n++;
                }

                // Skips the name and the first point, so o now addresses the second point, the end
                // of the first segment.
                o = o + 16 + 9;

                do
                {
                    // The layer is the low byte of the point's third word; the mask leaves out any
                    // other bits kept there, such as flags ORed in by the checks.
                    j = trackdata[o + 2] & 255;
                    if (j == clearancelayer)
                    {
                        // n is the previous point, the segment's start.
                        n = o - 9;

                        line1x1 = trackdata[n];
                        line1y1 = trackdata[n + 1];
                        line1x2 = trackdata[o];
                        line1y2 = trackdata[o + 1];
                        // The seventh word is halved into a radius: 10 gives 5, and integer
                        // division makes 11 give 5 as well.
                        line1radius = trackdata[o + 6] / 2;
                        line1shape = 0;

                        esistart = o;

                        // The status box and message pump run only when the bits of sicount
                        // selected by alllayerkm1 are all zero, so the UI refreshes now and then
                        // rather than for every segment.
                        if ((sicount & alllayerkm1) == 0)
                        {
                            form80.textBox1.Text = "Track " + Convert.ToString(sicount) + " Layer " + Convert.ToString(clearancelayer);
                            form80.Update();
                            form80.Update();
                            doevents();
                        }

                        // Each check starts with compclearance freshly set from allclearance.
                        j = allclearance;
                        compclearance = j;
                        trk_trk();

                        j = allclearance;
                        compclearance = j;
                        trk_spad();

                        j = allclearance;
                        compclearance = j;
                        trk_strk();

                        j = allclearance;
                        compclearance = j;

                        trk_via();

                        sicount++;
                    }
                    // Steps to the next point; a word equal to reset0 in the x position ends the
                    // record.
                    o += 9;
                } while (trackdata[o] != reset0);
                // Passes the terminator to the next record's first name word.
                o += 1;
            }

            clearancelayer++;
            // Layers run from 1 to 127, and sicount restarts for each one.
            if (clearancelayer < 128) goto L0;
        }
        /// <summary>
        /// Tests the segment in line1 against every segment of other-net records, from the current
        /// record onward, so each pair of records is tested once per layer, from the earlier
        /// record. A record with the same 16-char name is skipped, which also skips the current
        /// track itself. Only segments whose end point is on clearancelayer are loaded into line2,
        /// and a twolines hit flags both end points.
        /// </summary>
        void trk_trk()
        {
            int j, k, l, m;
            m = trackcomp2address;
            while (true)
            {
                if (trackdata[m] == 65535) return;
                l = m;
                for (k = 1; k <= 16; k++)
                {
                    // Any mismatch breaks out with k at 16 or less, so only a full 16-word match
                    // leaves k at 17.
                    if (trackdata[l] != clearnetname1[k - 1]) break;
                    l++;
                }
                if (k > 16)
                {
                    // Same net: jumps past the name, then steps through the points up to the
                    // reset0 terminator and past it.
                    m = m + 16 + 9;
                    do
                    {
                        m += 9;
                    } while (trackdata[m] != reset0);
                    m++;
                    continue;
                }
                m += 16;
                // The loop stops when the next point is the terminator, so each consecutive pair
                // m, m+9 forms one segment.
                while (trackdata[m + 9] != reset0)
                {
                    j = trackdata[m + 9 + 2] & 255;
                    if (j == clearancelayer)
                    {
                        line2x1 = trackdata[m];
                        line2y1 = trackdata[m + 1];
                        line2x2 = trackdata[m + 9];
                        line2y2 = trackdata[m + 9 + 1];
                        j = trackdata[m + 9 + 6];
                        line2radius = j / 2;
                        line2shape = 0;
                        twolines();
                        if (segerrorq != 0)
                        {
                            clrerrsq = 1;
                            // The flags are ORed in, so a point that is already flagged stays
                            // flagged and the other bits of the word are kept.
                            trackdata[m + 9 + 2] = trackdata[m + 9 + 2] | set10;
                            trackdata[esistart + 2] = trackdata[esistart + 2] | set10;
                        }
                    }
                    m += 9;
                }
                // m+9 is the terminator here, and one more word reaches the next record.
                m = m + 9 + 1;
            }
        }
        /// <summary>
        /// Steps back from the current end point, 9 words at a time, until a layer word equals
        /// reset1, and stores that address in ubackadd. It then passes every symbol in cent to
        /// clearonesymbol, reading 5-word entries from index 1 until the first word is 65535.
        /// edistart holds the symbol address for the callee.
        /// </summary>
        void trk_spad()
        {
            int k, n;
            k = esistart;
            while (trackdata[k + 2] != reset1) k -= 9;
            ubackadd = k;

            MAPLIBPTR = 1;
        L0:
            n = cent[MAPLIBPTR];
            if (n == 65535) return;
            edistart = n;
            clearonesymbol(n);
            MAPLIBPTR += 5;
            goto L0;
        }
        /// <summary>
        /// Runs spadclr2 once per layer from 1 to 127; the layer reaches the symbol routine only
        /// through clearancelayer.
        /// </summary>
        void spadclr(Form80 form80)
        {
            clearancelayer = 1;
        L0:
            spadclr2(form80);
            clearancelayer++;
            if (clearancelayer < 128) goto L0;
        }
        /// <summary>
        /// Hands every symbol in cent to eclearonesymbol, with esistart set to the symbol's address
        /// rather than to a track point. MAPLIBPTR2 is its own cursor, separate from the MAPLIBPTR
        /// used by trk_spad and wclearonesymbol.
        /// </summary>
        void spadclr2(Form80 form80)
        {
            int n;
            sicount = 1;
            MAPLIBPTR2 = 1;
        L0:
            n = cent[MAPLIBPTR2];
            if (n == 65535) return;
            esistart = n;
            eclearonesymbol(form80, n);
            MAPLIBPTR2 += 5;
            goto L0;
        }
        /// <summary>
        /// Same layer loop as spadclr, but driving strkclr2.
        /// </summary>
        void strkclr(Form80 form80)
        {
            clearancelayer = 1;
        L0:
            strkclr2(form80);
            clearancelayer++;
            if (clearancelayer < 128) goto L0;
        }
        /// <summary>
        /// Same cent walk as spadclr2, but calling fclearonesymbol for each symbol.
        /// </summary>
        void strkclr2(Form80 form80)
        {
            int n;
            sicount = 1;
            MAPLIBPTR2 = 1;
        L0:
            n = cent[MAPLIBPTR2];
            if (n == 65535) return;
            esistart = n;
            fclearonesymbol(n);
            MAPLIBPTR2 += 5;
            goto L0;
        }
        /// <summary>
        /// Finds each via, meaning a point whose layer differs from the next point's, and checks it
        /// against the vias of other records through via_via. The via goes into line1 as a
        /// zero-length line at that point. For example, in a record with points on layers 1, 1, 2,
        /// the second point differs from the third, so it is the via. The scan starts at the second
        /// point and stops before the last, so neither end point is ever a candidate.
        /// </summary>
        void viaclr(Form80 form80)
        {
            int j, k, m;
            clearancelayer = 1;
        L0:
            sicount = 1;
            m = 1;

            while (true)
            {
                if (trackdata[m] == 65535) break;
                // via_via starts its scan at this record and skips every record with the same
                // name.
                viacomp2address = m;

                m = m + 16 + 9;
                while (true)
                {
                    // Stops once the following word is the terminator, because the last point has
                    // no next point to differ from.
                    if (trackdata[m + 9] == reset0) break;
                    k = trackdata[m + 2] & 255;
                    j = trackdata[m + 9 + 2] & 255;

                    if (k != j)
                    {
                        k = trackdata[m];
                        line1x1 = k;
                        line1x2 = k;
                        k = trackdata[m + 1];
                        line1y1 = k;
                        line1y2 = k;
                        // The via radius comes from the ninth word, not from the seventh word used
                        // for segment sizes.
                        line1radius = trackdata[m + 8] / 2;
                        line1shape = 0;
                        esistart = m;

                        if ((sicount & alllayerkm1) == 0)
                        {
                            form80.textBox1.Text = "Track via " + Convert.ToString(sicount) + " Layer " + Convert.ToString(clearancelayer);
                            form80.Update();

                            doevents();
                        }

                        k = allclearance;
                        compclearance = k;
                        via_via();

                        sicount++;
                    }
                    m += 9;
                }

                m = m + 9 + 1;
            }

            clearancelayer++;
            if (clearancelayer < 128) goto L0;
        }

        /// <summary>
        /// Looks for points of different nets that share exact coordinates and a layer, flags the
        /// other net's point with set10, and returns 1 if any were found, otherwise 0. For each
        /// point k of each record it scans every record with a different 16-char name. A point
        /// counts on its own layer and on the next point's, so a via point counts on both. For
        /// example, if k is on layer 1 and followed by a layer 2 point, and l is on layer 2 at the
        /// same place, then o equals n and l is flagged.
        /// </summary>
        int samepointsamelayer(Form80 form80)
        {
            int j, k, l, m, n, o, x;
            string t3, t4;
            int q = 0;
            k = 1;

            int microcount = 0;

        L0:
            microcount++;
            // L0 is reached once per record of k, so the status text updates every 16 records and
            // shows k's address.
            if ((microcount & 15) == 0)
            {
                form80.textBox1.Text = "Same point, same layer, but different net name check. " + System.Convert.ToString(k);
                form80.Update();
                doevents();
            }

            if (trackdata[k] == 65535) goto L6;
            t3 = "";
            for (j = 1; j <= 16; j++) t3 += ((char)trackdata[k + j - 1]).ToString();

            k += 16;
        L2:
            l = 1;
        L1:
            if (trackdata[l] == 65535) goto L3;
            t4 = "";
            for (j = 1; j <= 16; j++) t4 += ((char)trackdata[l + j - 1]).ToString();
            for (j = 1; j <= 16; j++) if (t4[j - 1] != t3[j - 1]) goto L01;
            // The names match, so the whole record is passed over with endoftrack and the scan
            // goes on from the address it returns.
            l += 16;
            l = endoftrack(l);
            goto L1;
        L01:
            l += 16;
        L02:

            if (trackdata[k] != trackdata[l]) goto L004;
            if (trackdata[k + 1] != trackdata[l + 1]) goto L004;

            // m and n are the layers of k and l; a layer word equal to reset1 has its layer read
            // from the following point instead.
            m = trackdata[k + 2] & 255;
            if (trackdata[k + 2] == reset1) m = trackdata[k + 2 + 9] & 255;
            n = trackdata[l + 2] & 255;
            if (trackdata[l + 2] == reset1) n = trackdata[l + 2 + 9] & 255;
            o = m;
            x = n;
            // o and x are the layers of the next points, falling back to m and n at a record's
            // last point.
            if (trackdata[k + 9] != reset0) o = trackdata[k + 9 + 2] & 255;
            if (trackdata[l + 9] != reset0) x = trackdata[l + 9 + 2] & 255;
            if (m == n) goto L005;
            if (m == x) goto L005;
            if (o == n) goto L005;
            if (o == x) goto L005;
            goto L004;
        // The flag goes on l's layer word, or on the next point's word when l's equals reset1, so
        // that marker word stays unchanged.
        L005:
            if (trackdata[l + 2] == reset1) trackdata[l + 2 + 9] = trackdata[l + 2 + 9] | set10;
            else trackdata[l + 2] = trackdata[l + 2] | set10;
            q = 1;

        // Steps l through its points; the reset0 word ends the record, and l++ passes it.
        L004:
            l += 9;
            if (trackdata[l] != reset0) goto L02;
            l++;

            goto L1;
        // After every record has been compared, k moves to its next point; at its terminator k
        // steps to the next record and re-enters L0.
        L3:
            k += 9;
            if (trackdata[k] != reset0) goto L2;
            k++;
            goto L0;

        L6: return q;
        }
        /// <summary>
        /// Stores the start of the current track, found from esistart, in ubackadd, then passes
        /// every symbol in cent to wclearonesymbol, using the same 5-word walk as trk_spad.
        /// </summary>
        void trk_strk()
        {
            int n;
            ubackadd = startoftrack(esistart);
            MAPLIBPTR = 1;
        L0:
            n = cent[MAPLIBPTR];
            if (n == 65535) return;
            edistart = n;
            wclearonesymbol(n);
            MAPLIBPTR += 5;
            goto L0;
        }
        /// <summary>
        /// Places each track of a library symbol on the board and tests those on clearancelayer
        /// against the segment in line1. Each library point is made relative to the library origin,
        /// passed through NEGDXIFSFLIPPED with SYMBOLFLIPPEDq taken from the set11 bit, rotated by
        /// the symbol angle about 0,0, and moved to the symbol position. Library tracks are 4-word
        /// points ended by reset0, and the list ends with 65535. A hit flags both the current track
        /// point and the symbol's flag word.
        /// </summary>
        void wclearonesymbol(int di)
        {
            int j, k;
            SYMBOLSTARTX = symboldata[di];
            SYMBOLSTARTY = symboldata[di + 1];
            SYMBOLANGLE = symboldata[di + 10];
            SYMBOLFLIPPEDq = 0;
            if ((symboldata[di + 2] & set11) != 0) SYMBOLFLIPPEDq = 1;
            // MAPLIBPTR must still index this symbol's cent entry: its second word gives the
            // library entry, whose first two words are the origin, and its third word gives the
            // start of the track list.
            di = cent[MAPLIBPTR + 1];
            SCHEMSTARTX = slibrary[di];
            SCHEMSTARTy = slibrary[di + 1];
            di = cent[MAPLIBPTR + 2];
        L0:
            if (slibrary[di] == 65535) return;
            // di moves to the second point; each segment runs from di-4 to di and takes its layer
            // and size from di.
            di += 4;
        L1:
            k = slibrary[di + 2] & 255;
            if (k != clearancelayer) goto L2;
            j = di - 4;
            tx1 = slibrary[j] - SCHEMSTARTX;
            ty1 = slibrary[j + 1] - SCHEMSTARTy;
            tx1 = NEGDXIFSFLIPPED(tx1);
            angle = SYMBOLANGLE;
            orgx = 0;
            orgy = 0;
            textcharrotatetx1ty1(angle); tx1 += SYMBOLSTARTX; ty1 += SYMBOLSTARTY;
            // When cleardxcxhittrackq returns nonzero for either end, the segment is not tested.
            if (cleardxcxhittrackq(tx1, ty1) != 0) goto L2;
            line2x1 = tx1;
            line2y1 = ty1;
            tx1 = slibrary[di] - SCHEMSTARTX;
            ty1 = slibrary[di + 1] - SCHEMSTARTy;
            tx1 = NEGDXIFSFLIPPED(tx1);
            angle = SYMBOLANGLE;
            orgx = 0;
            orgy = 0;
            textcharrotatetx1ty1(angle); tx1 += SYMBOLSTARTX; ty1 += SYMBOLSTARTY;
            if (cleardxcxhittrackq(tx1, ty1) != 0) goto L2;
            line2x2 = tx1;
            line2y2 = ty1;
            k = slibrary[di + 3];
            // Halved like track sizes, so 8 gives a radius of 4.
            line2radius = k / 2;
            line2shape = 0;
            twolines();
            if (segerrorq == 0) goto L2;
            clrerrsq = 1;
            trackdata[esistart + 2] = trackdata[esistart + 2] | set10;
            // This is the same word whose set11 bit gave the flip state; ORing keeps that bit.
            symboldata[edistart + 2] = symboldata[edistart + 2] | set10;
        L2:
            di += 4;
            if (slibrary[di] != reset0) goto L1;
            di++;
            goto L0;
        }

        /// <summary>
        /// Tests the segment in line1 against every via in records whose name differs from the
        /// current track's. Unlike trk_trk, it scans all records from the start. A via is loaded as
        /// a zero-length line2 with a radius of half its ninth word, and a hit flags both the via
        /// point and the current end point.
        /// </summary>
        void trk_via()
        {
            int j, k, l, n;
            n = 1;
            while (true)
            {
                if (trackdata[n] == 65535) return;
                k = n;

                j = trackcomp2address;
                for (l = 1; l <= 16; l++)
                {
                    // Any differing name word jumps to L4, where that record's vias are checked; a
                    // full 16-word match falls through and the record is skipped.
                    if (trackdata[k] != trackdata[j]) goto L4;
                    k++;
                    j++;
                }

                n += 16;
                while (trackdata[n] != reset0)
                {
                    n += 9;
                }
                n++;
                continue;
L4:
                n = n + 16 + 9;
                while (true)
                {
                    // The last point has no successor to compare layers with, so the scan ends
                    // before it.
                    if (trackdata[n + 9] == reset0) break;
                    k = trackdata[n + 2] & 255;
                    j = trackdata[n + 9 + 2] & 255;
                    if (j == k) goto L7;
                    j = trackdata[n];
                    line2x1 = j;
                    line2x2 = j;
                    j = trackdata[n + 1];
                    line2y1 = j;
                    line2y2 = j;
                    line2radius = trackdata[n + 8] / 2;
                    line2shape = 0;
                    twolines();
                    if (segerrorq == 0) goto L7;
                    clrerrsq = 1;
                    trackdata[n + 2] = trackdata[n + 2] | set10;
                    trackdata[esistart + 2] = trackdata[esistart + 2] | set10;
            L7: n += 9;
                };

                n = n + 9 + 1;
            }
        }

        /// <summary>
        /// Same via scan as trk_via, but against the via in line1 and starting at viacomp2address.
        /// Each pair of vias in differently named records is therefore met once per layer pass,
        /// from the earlier record.
        /// </summary>
        void via_via()
        {
            int j, k, l, n;
            n = viacomp2address;
            while (true)
            {
                if (trackdata[n] == 65535) return;
                l = viacomp2address;
                for (k = 0; k < 16; k++) if (trackdata[n + k] != trackdata[l + k]) break;
                if (k == 16)
                {
                    n += 16;
                    while (trackdata[n] != reset0) n += 9;
                    n++;
                    continue;
                }
                n = n + 16 + 9;
                while (true)
                {
                    if (trackdata[n + 9] == reset0) break;
                    k = trackdata[n + 2] & 255;
                    j = trackdata[n + 9 + 2] & 255;
                    if (j == k) goto L7;
                    j = trackdata[n];
                    line2x1 = j;
                    line2x2 = j;
                    j = trackdata[n + 1];
                    line2y1 = j;
                    line2y2 = j;
                    line2radius = trackdata[n + 8] / 2;
                    line2shape = 0;
                    twolines();
                    if (segerrorq == 0) goto L7;
                    clrerrsq = 1;
                    trackdata[n + 2] = trackdata[n + 2] | set10;
                    trackdata[esistart + 2] = trackdata[esistart + 2] | set10;
            L7:     n += 9;

                };

                n = n + 9 + 1;
            }
        }

        /// <summary>
        /// Finds the first placed symbol that has a connection point exactly at netx, nety. Symbols
        /// are walked with fulldioversymbol from index 1, and hit2reftype and hit2refnumber are
        /// loaded from words +8 and +7 before each test. A hit returns 1, with lastbx at the symbol
        /// and hit2pinnumber and clayer set; otherwise the result is 0 and hit2pinnumber is still
        /// 0.
        /// </summary>
        int clrnetsymbols(int netx, int nety)
        {
            hit2reftype = 0;
            hit2refnumber = 0;
            hit2pinnumber = 0;

            lastbx = 1;

        L0:
            if (symboldata[lastbx] == 65535) return 0;
            hit2reftype = symboldata[lastbx + 8];
            hit2refnumber = symboldata[lastbx + 7];

            if (clrnetonesymbol(netx, nety) != 0) return 1;

            lastbx = fulldioversymbol(lastbx);
            goto L0;
        }
        /// <summary>
        /// Looks up the symbol's library entry by the name stored from word +12 up to 255, then
        /// skips the track, text and pad sections to reach the connections. Each connection is a
        /// 10-word block plus a 255-ended string. Its point is made relative to the origin, negated
        /// in x for a flipped symbol, rotated, moved to the symbol position, and compared exactly
        /// with netx, nety. A failed lookup shows a message, and the walk goes on from lastschemdi.
        /// </summary>
        int clrnetonesymbol(int netx, int nety)
        {
            int j;
            schemnamebuff = "";
            for (j = lastbx + 12; symboldata[j] != 255; j++) schemnamebuff += ((char)symboldata[j]).ToString();
            if (schem_name_existq() == 0) MessageBox.Show("Fatal error reading internal library.", "Netonesymbol.");
            j = lastbx;
            SYMBOLSTARTX = symboldata[j];
            SYMBOLSTARTY = symboldata[j + 1];
            SYMBOLANGLE = symboldata[j + 10];
            SYMBOLFLIPPEDq = 0;
            if ((symboldata[j + 2] & set11) != 0) SYMBOLFLIPPEDq = 1;
            j = lastschemdi;
            SCHEMSTARTX = slibrary[j];
            SCHEMSTARTy = slibrary[j + 1];
            // Skips the header and the 255-ended name.
            j = j + schdefdatawidth;
            j = slibrarypast255(j);
        // Track groups are 4-word points ended by reset0, and the section ends with 65535.
        L0:
            //Text characters etc
            if (slibrary[j] == 65535) goto L1;
            while (slibrary[j] != reset0) j += 4;
            j++;
            goto L0;
        L1: j++;
        // Text section: 6 words plus a 255-ended string per entry.
        L2:

            if (slibrary[j] == 65535) goto L3;
            j += 6;
            j = slibrarypast255(j);
            goto L2;
        L3: j++;
        // Pad section: fixed 6-word entries with no string.
        L4:
            if (slibrary[j] == 65535) goto L5;
            j += 6;
            goto L4;
        L5: j++;
        L6:
            if (slibrary[j] == 65535) return 0;
            tx1 = slibrary[j] - SCHEMSTARTX;
            if (SYMBOLFLIPPEDq != 0) tx1 = -tx1;
            ty1 = slibrary[j + 1] - SCHEMSTARTy;


            angle = SYMBOLANGLE;
            orgx = 0;
            orgy = 0;
            textcharrotatetx1ty1(angle);
            tx1 += SYMBOLSTARTX;
            ty1 += SYMBOLSTARTY;
            if (tx1 != netx) goto L7;
            if (ty1 != nety) goto L7;
            // Word +6 of the connection holds the pin number, and the low byte of word +2 holds
            // its layer.
            hit2pinnumber = slibrary[j + 6];
            clayer = slibrary[j + 2] & 255;
            return 1;
L7:
            j += 10;
            j = slibrarypast255(j);
            goto L6;
        }

        void displayorigin()
        {
            redraw();
        }
        /// <summary>
        /// Copies words 1 to loadfastlen of trackdata into fasttrackdata; loadfasttracks copies
        /// them back, so together they restore the track list as saved. Index 0 and any words past
        /// loadfastlen are left untouched.
        /// </summary>
        void savefasttracks()
        {
            int a;
            for (a = 1; a <= loadfastlen; a++) fasttrackdata[a] = trackdata[a];
        }
        void loadfasttracks()
        {
            int a;
            for (a = 1; a <= loadfastlen; a++) trackdata[a] = fasttrackdata[a];
        }
        /// <summary>
        /// Moves every track point tied to a pin of symbol sii or dii onto that pin's position. A
        /// point is tied when bit set8 is set in its fourth word, whose low byte is the ref type;
        /// words five and six hold the ref number and the pin. When getrefpindxcx returns 0, reset8
        /// clears the tie and the point is set to LOWERLIMIT, UPPERLIMIT; otherwise the point takes
        /// refpindx, refpincx.
        /// </summary>
        void flineuptracks(int sii, int dii)
        {
            int a;
            a = 1;
        L0:
            if (trackdata[a] == 65535) return;
            a += 16;
        L1:
            if ((trackdata[a + 3] & set8) == 0) goto L2;
            // ref2type, ref2number and pin2number are all set before the getrefpindxcx call below.
            ref2type = trackdata[a + 3] & 255;
            ref2number = trackdata[a + 4];
            pin2number = trackdata[a + 5];
            // Either symbol matches by its symboldata ref type (+8) and ref number (+7).
            if (ref2type != symboldata[sii + 8]) goto L3;
            if (ref2number != symboldata[sii + 7]) goto L3;
            goto L4;
        L3:
            if (ref2type != symboldata[dii + 8]) goto L2;
            if (ref2number != symboldata[dii + 7]) goto L2;

        L4:
            if (getrefpindxcx() == 0)
            {
                trackdata[a + 3] = trackdata[a + 3] & reset8;
                trackdata[a] = LOWERLIMIT;
                trackdata[a + 1] = UPPERLIMIT;
            }
            else
            {
                trackdata[a] = refpindx;
                trackdata[a + 1] = refpincx;
            }
        L2:
            a += 9;
            if (trackdata[a] != reset0) goto L1;
            a++;
            goto L0;
        }
        /// <summary>
        /// Returns 1 when schsymboldata holds a symbol with the same ref number (+7), ref type (+8)
        /// and 255-ended name (+12) as the symboldata record at startadd, or 0 on reaching the
        /// 65535 end. The numbers are compared first, so names are only built for candidates.
        /// </summary>
        int pcbinsch(int startadd)
        {

            string x;
            int j;
            string y;
            int yi, k;

            k = 1;
        L0:
            if (schsymboldata[k] == 65535) return 0;
            if (symboldata[startadd + 7] != schsymboldata[k + 7]) goto L3;
            if (symboldata[startadd + 8] != schsymboldata[k + 8]) goto L3;

            //compare schem references
            j = startadd + 12;
            x = "";
            while (symboldata[j] != 255)
            {
                x += ((char)symboldata[j]).ToString();
                j++;
            }

            yi = k + 12;
            y = "";
            while (schsymboldata[yi] != 255)
            {
                y += ((char)schsymboldata[yi]).ToString();
                yi++;
            }
            if (x != y) goto L3;


            return 1;
        // Skips a 12-word header and two 255-ended strings, repeating while the word just after
        // the strings differs from reset0; k then sits past that word, at the next entry.
        L3:
            k += 12;
            k = schsymboldatapast255(k);
            k = schsymboldatapast255(k);
            k++;
            if (schsymboldata[k - 1] != reset0) goto L3;
            goto L0;

        }
        /// <summary>
        /// The effect ends as Copy whatever the data format, so any drag over the tree is accepted.
        /// </summary>
        private void treeView1_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
                e.Effect = DragDropEffects.Copy;

            e.Effect = DragDropEffects.Copy;
        }

        private void treeView1_DragDrop(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// kfcerstring takes the pressed item's text; shadowdraw finds the library entry to preview
        /// by that name.
        /// </summary>
        void ListDragSource_MouseDown(object sender, MouseEventArgs e)
        {
            // Get the index of the item under the mouse.
            indexOfItemUnderMouseToDrag = tbar2.IndexFromPoint(e.X, e.Y);
            if (indexOfItemUnderMouseToDrag != ListBox.NoMatches)
                kfcerstring = tbar2.Items[indexOfItemUnderMouseToDrag].ToString();
            if (indexOfItemUnderMouseToDrag != ListBox.NoMatches)
            {

                // Remember the point where the mouse down occurred. 
                // The DragSize indicates the size that the mouse can move 
                // before a drag event should be started.                
                Size dragSize = SystemInformation.DragSize;
                // Create a rectangle using the DragSize, with the mouse position being
                // at the center of the rectangle.
                dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2),
                                                                e.Y - (dragSize.Height / 2)), dragSize);
            }
            else
                // Reset the rectangle if the mouse is not over an item in the ListBox.
                dragBoxFromMouseDown = Rectangle.Empty;
        }
        void ListDragSource_MouseUp(object sender, MouseEventArgs e)
        {
            // Reset the drag rectangle when the mouse button is raised.
            dragBoxFromMouseDown = Rectangle.Empty;
        }
        void ListDragSource_MouseMove(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // If the mouse moves outside the rectangle, start the drag.
                if (dragBoxFromMouseDown != Rectangle.Empty && !dragBoxFromMouseDown.Contains(e.X, e.Y))
                {


                    // Proceed with the drag and drop, passing in the list item.                    
                    try
                    {
                    }
                    finally
                    {
                        screenOffset = SystemInformation.WorkingArea.Location;
                        // DoDragDrop blocks until the drop ends, and the drag-over and drop
                        // handlers run while it waits.
                        DragDropEffects dropEffect = tbar2.DoDragDrop(
                              tbar2.Items[indexOfItemUnderMouseToDrag],
                              DragDropEffects.Move | DragDropEffects.Copy |
                              DragDropEffects.Link | DragDropEffects.Scroll);
                        if (dropEffect == DragDropEffects.Move)
                        {
                            // Select the previous item in the list as long as the list has an item.
                            if (indexOfItemUnderMouseToDrag > 0)
                                tbar2.SelectedIndex = indexOfItemUnderMouseToDrag - 1;
                            else if (tbar2.Items.Count > 0)
                                // Selects the first item.
                                tbar2.SelectedIndex = 0;
                            // Else the list is empty. Do not select an item.
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns the drag point into board coordinates for the preview. e.X and e.Y are screen
        /// coordinates, so subtracting the form's Left and Top, plus ms1's height for y, gives a
        /// form position, which is kept in mousemovex/y. That position is taken relative to the
        /// form centre, scaled by mpyzoom and offset by middlex/middley. For a form 800 wide at
        /// Left 100 with e.X 600, x is 500, which is 100 right of centre before scaling.
        /// </summary>
        void ListDragTarget_DragOver(object sender, DragEventArgs e)
        {

            mousemovex = shadowx;
            mousemovey = shadowy;


            // shadowq = 1 lets shadowdraw paint the preview during redraw.
            shadowq = 1;
            e.Effect = DragDropEffects.Copy;
            ClientWidth = this.Width;
            ClientHeight = this.Height;
            int a = this.Top;
            int la = this.Left;
            shadowx = e.X - la;
            shadowy = e.Y - a - ms1.Height;

            mousemovex = shadowx;
            mousemovey = shadowy;
            shadowx -= ClientWidth / 2;
            shadowx = mpyzoom(shadowx);
            shadowy -= ClientHeight / 2;
            shadowy = mpyzoom(shadowy);
            shadowx += middlex;
            shadowy += middley;


            e.Effect = DragDropEffects.Copy;
            shadowq = 1;

            // Reads the index stored at mouse down, so the preview follows the item being dragged.
            kfcerstring = tbar2.Items[indexOfItemUnderMouseToDrag].ToString();


            redraw();
        }

        /// <summary>
        /// Places the dropped library symbol at the last previewed point. The dropped string is
        /// matched against the library names; if none matches, a message shows the last name read
        /// and nothing is added. The point is snapped and checked against LOWERLIMIT..UPPERLIMIT
        /// before a record is appended to symboldata.
        /// </summary>
        void ListDragTarget_DragDrop(object sender, DragEventArgs e)
        {
            copymaintozero();
            shadowq = 0;
            string s = (string)e.Data.GetData(typeof(string));
            int a = 1, k, j, x, y;
            string x1 = "";
            changefunction0();


        L0:
            if (slibrary[a] == 65535) goto error;
            k = a + schdefdatawidth;
            x1 = "";
            while (slibrary[k] != 255)
            {
                char c = (char)slibrary[k];
                x1 += c.ToString();
                k++;
            }
            if (s == x1)
            {
                lastschemdi = a;
                goto copy;
            }
            a = fulldioverschem(a);
            goto L0;
        error: MessageBox.Show("Symbol not found:" + x1); return;
        copy:

            int formtop = this.Top;
            int formleft = this.Left;

            x = e.X;
            y = e.Y;

            // Replaces e.X/e.Y: the drop uses the board position from the last drag-over.
            x = shadowx;
            y = shadowy;
            x = snapax(x); y = snapax(y);
            if (
                (x <= UPPERLIMIT) && (x >= LOWERLIMIT) &&
                (y <= UPPERLIMIT) && (y >= LOWERLIMIT))
            {
                // Finds the 65535 end of symboldata; the new record overwrites it, and
                // symbolmaxadd keeps its start.
                a = 1;
                while (symboldata[a] != 65535) a = fulldioversymbol(a);

                symbolmaxadd = a;
                j = lastschemdi;

                int schemx, schemy;
                schemx = slibrary[j];
                schemy = slibrary[j + 1];
                // getnextrefnumber receives the library ref type; nextrefnumber is stored at +7
                // below.
                getnextrefnumber(slibrary[j + 5]);
                j = lastschemdi;
                int symbolx, symboly;
                symbolx = (x);
                symboly = (y);
                // j is lastschemdi again, so schemx - slibrary[j] is 0 and k = -(0+1)+1 = 0; the
                // origin lands exactly on the snapped point, so 1200 stays 1200.
                k = schemx;
                k -= slibrary[j];
                k = -(k + 1) + 1;
                symbolx += k;
                k = schemy;
                k -= slibrary[j + 1];
                k = -(k + 1) + 1;
                symboly += k;
                // The masks keep both coordinates to 16 bits.
                symbolx &= 65535;
                symboly &= 65535;
                symboldata[a] = symbolx;
                symboldata[a + 1] = symboly;
                symboldata[a + 2] = 0;
                symbolx = slibrary[j + 2];

                symboldata[a + 4] = symbolx;
                symboly = slibrary[j + 3];

                symboldata[a + 5] = symboly;
                x = slibrary[j + 5];
                symboldata[a + 8] = x;
                symboldata[a + 7] = nextrefnumber;

                x = slibrary[j + 6];
                symboldata[a + 3] = x;
                x = slibrary[j + 7];
                symboldata[a + 6] = x;
                // Word +10 is the angle that wclearonesymbol reads and word +2 is cleared, so a
                // new symbol is unrotated and unflipped.
                symboldata[a + 9] = 0;
                symboldata[a + 10] = 0;
                symboldata[a + mode_findedittrack2] = 0;
                a += 12;
                // Copies the library name including its 255 end; a second 255 follows as an empty
                // string, then 65535 closes the list.
                j = lastschemdi + schdefdatawidth;
            L5:
                x = slibrary[j];
                symboldata[a] = x;
                a++;
                j++;
                if (x != 255) goto L5;
                symboldata[a] = 255;
                a++;
                symboldata[a] = 65535;
                // The line-up and info calls run only after the 65535 end is written, so they see
                // the finished record.
                lineuptracks();

                lineuptrackssymbols(symbolmaxadd);
                symboloriginxy();
                symbolinfo();


                mode = mode_editsymbol;
                this.Invalidate();
                this.Focus();
            }
            else MessageBox.Show("Coordinates out of range.", "New symbol");
            redraw();
        }

        /// <summary>
        /// Rebuilds the list box tbar2 only when the number of library entries differs from
        /// numberofitems, so repeated paints of an unchanged library return early. Names are added
        /// after sortslibrary runs, one per entry. The height is (entries+3) font heights, capped
        /// at half the form's height; for example, 5 entries at 13 px give 104 px.
        /// </summary>
        void treeview(PaintEventArgs e)
        {
            int waterfall;
            int i, j, k, n;
            string fn;

            j = 0;
            k = 1;
        L04:
            if (slibrary[k] == 65535) goto L03;
            k = fulldioverschem(k);
            j++;
            goto L04;
        L03:
            if (j != numberofitems) numberofitems = j;
            else return;

            j = 0;
            // An empty library just clears the list, and numberofitems has already been set to 0
            // above.
            if (slibrary[1] == 65535)
            {
                tbar2.Items.Clear();
                tbar3.Update();
                tbar2.Update();
                return;
            }

            sortslibrary();

            tbar2.Items.Clear();
            n = 1;
        L00:
            if (slibrary[n] == 65535) goto L01;
            i = n + schdefdatawidth;
            fn = "";
            while (slibrary[i] != 255)
            {
                fn += ((char)slibrary[i]).ToString();
                i++;
            }
            j++;
            tbar2.Items.Add(fn);

            n = fulldioverschem(n);
            goto L00;
        L01:
            waterfall = (j + 3);
            waterfall *= tbar2.Font.Height;
            if (waterfall > this.Height / 2) waterfall = this.Height / 2;
            tbar2.Height = waterfall;
            int m;
            int width = 0;
            string s = "";
            for (m = 0; m <= (tbar2.Items.Count - 1); ++m)
            {
                s = tbar2.Items[m].ToString();
                if (width < s.Length) width = s.Length;
            }
            // This character-count width is replaced three lines below by the widest measured name
            // plus SCHEMNAMEBUFFLEN.
            width *= 12;
            tbar2.Width = width + 20;
            if (tbar2.Width < 100) tbar2.Width = 100;
            tbar2.Width = gettbar2width() + SCHEMNAMEBUFFLEN;
            tbar2.Top = tbar3.Bottom;

            tbar3.Update();
            tbar2.Update();
        }

        /// <summary>
        /// Returns the widest item text in pixels for the list's font, or 0 when the list is empty.
        /// </summary>
        int gettbar2width()
        {
            int maxStringWidth = 0;

            // Iterate through the items in the listbox
            foreach (object item in tbar2.Items)
            {
                string itemText = item.ToString();
                int stringWidth = TextRenderer.MeasureText(itemText, tbar2.Font).Width;
                if (stringWidth > maxStringWidth)
                {
                    maxStringWidth = stringWidth;
                }
            }

            return maxStringWidth;
        }
        /// <summary>
        /// Forwards list keys to keydown2 and marks them handled.
        /// </summary>
        void ListDragSource_keydown(object sender, KeyEventArgs e)
        {
            keydown2(sender, e);
            e.Handled = true;
        }

        /// <summary>
        /// Paints a preview of the dragged library symbol at shadowx, shadowy while shadowq is 1.
        /// It finds the entry named kfcerstring and copies its track, text, pad and connection
        /// sections into the four shadow lists. Each list is then drawn, with every point offset by
        /// minus the library origin plus the snapped position, without rotation or flipping. If no
        /// entry has that name, nothing is drawn.
        /// </summary>
        void shadowdraw(PaintEventArgs ev)
        {
            if (shadowq != 1) return;
            int j, k, m, n, r;

            string o;

            j = 1;
        L0:
            if (slibrary[j] == 65535) return;
            o = "";
            k = j + schdefdatawidth;
            while (slibrary[k] != 255)
            {
                char c = (char)slibrary[k];
                o += c.ToString();
                k++;
            }
            if (kfcerstring == o) goto L2;
            j = shadowfulldioverschem(j);
            goto L0;
        L2:

            shadowtrackdata[1] = 65535;
            shadowtextdata[1] = 65535;
            shadowpadata[1] = 65535;
            shadowcondata[1] = 65535;
            SCHEMSTARTX = slibrary[j];
            SCHEMSTARTy = slibrary[j + 1];
            shadowreftype = slibrary[j + 5];

            shadowrefx = slibrary[j + 2];
            shadowrefy = slibrary[j + 3];
            // Word +4 packs the ref size in its low byte and the width in the byte obtained by
            // dividing by set8; a width of 0 becomes 1.
            globalrefsize = slibrary[j + 4] & 255;
            globalrefwidth = (slibrary[j + 4] / set8) & 255;
            if (globalrefwidth == 0) globalrefwidth = 1;
            j += schdefdatawidth;
            j = slibrarypast255(j);
            n = 1;
            while (shadowtrackdata[n] != 65535) n++;
        // Copies the track section word by word, including its 65535 end.
        L4:
            m = slibrary[j];
            shadowtrackdata[n] = m;
            j++;
            n++;
            if (m != 65535) goto L4;

            n = 1;

        L0T:
            if (shadowtextdata[n] == 65535) goto L1T;
            n += 6;
            n = shadowtextdatapast255(n);
            goto L0T;
        // Text entries are 6 words plus a 255-ended string; the loop stops at the library's 65535,
        // so that value is written here and skipped with j++.
        L1T:
            while (slibrary[j] != 65535)
            {
                for (m = 1; m <= 6; m++)
                {
                    shadowtextdata[n] = slibrary[j];
                    j++;
                    n++;
                }


            L3:
                m = slibrary[j];
                shadowtextdata[n] = m;
                j++;
                n++;
                if (m != 255) goto L3;
            }
            shadowtextdata[n] = 65535;
            j++; n++;

            n = 1;
            while (shadowpadata[n] != 65535) n++;
        // Pads have no strings, so the section is copied word by word up to and including 65535.
        L4W:
            m = slibrary[j];
            shadowpadata[n] = m;
            j++;
            n++;
            if (m != 65535) goto L4W;

            n = 1;

        L0K:
            if (shadowcondata[n] == 65535) goto L1K;
            n += 10;
            n = shadowcondatapast255(n);
            goto L0K;
        // Connections are 10 words plus a 255-ended string, copied the same way as the text
        // entries.
        L1K:
            while (slibrary[j] != 65535)
            {
                for (m = 1; m <= 10; m++)
                {
                    shadowcondata[n] = slibrary[j];
                    j++;
                    n++;
                }


        L3K:
                m = slibrary[j];
                shadowcondata[n] = m;
                j++;
                n++;
                if (m != 255) goto L3K;
            }
            shadowcondata[n] = 65535;


            // Snapping puts the preview on the same grid the drop uses.
            shadowx = snapax(shadowx);
            shadowy = snapax(shadowy);

            r = 1;
        L0A:  if (shadowtrackdata[r] == 65535) goto L1A;
        // Tracks are 4-word points ended by reset0. Each pair r, r+4 is drawn as one segment,
        // coloured by the second point's layer word masked by alllayerkm1, with that point's
        // fourth word passed as the radius.
        L2A:
            if (shadowtrackdata[r + 4] == reset0) goto L3A;
            tx1 = shadowtrackdata[r + 0];
            ty1 = shadowtrackdata[r + 1];
            tx2 = shadowtrackdata[4 + r + 0];
            ty2 = shadowtrackdata[4 + r + 1];
            tx1 -= SCHEMSTARTX;
            ty1 -= SCHEMSTARTy;
            tx2 -= SCHEMSTARTX;
            ty2 -= SCHEMSTARTy;
            tx1 += shadowx;
            tx2 += shadowx;
            ty1 += shadowy;
            ty2 += shadowy;
            drawtrackcolor = colortable(shadowtrackdata[r + 4 + 2] & alllayerkm1);
            radius = shadowtrackdata[r + 4 + 3];
            shadowdrawtrack(ev, drawtrackcolor, radius);
            r += 4;
            goto L2A;
        L3A:
            r = r + 4 + 1;
            goto L0A;
        L1A:

            shadowdrawref(ev);

            j = 1;
        L0B:
            if (shadowtextdata[j] == 65535) goto L1B;
            shadowdrawonetext(ev, j);
            j += 6;
            j = shadowtextdatapast255(j);
            goto L0B;
        L1B:
            j = 1;
        // Pads are fixed 6-word entries with no string to skip.
        L0H:
            if (shadowpadata[j] == 65535) goto L1H;
            shadowdrawonepad(ev, j);
            j += 6;
            goto L0H;
        L1H:
            j = 1;
        L0J:
            if (shadowcondata[j] == 65535) return;
            shadowdrawonecon(ev, j);
            j += 10;
            j = shadowcondatapast255(j);
            goto L0J;
        }


        /// <summary>
        /// Returns the address just past a library entry by skipping the header and name, then the
        /// track, text, pad and connection sections, each ended by 65535. The result is the next
        /// entry's first word, or the list's final 65535. The walk follows the same section layout
        /// that clrnetonesymbol reads and shadowdraw copies.
        /// </summary>
        int shadowfulldioverschem(int di)
        {
            di += schdefdatawidth;
            di = slibrarypast255(di);

        L0:
            if (slibrary[di] == 65535) goto L1;
            while (slibrary[di] != reset0) di += 4;
            di++;
            goto L0;
        L1: di++;
        L2:
            if (slibrary[di] == 65535) goto L3;
            di += 6;
            di = slibrarypast255(di);
            goto L2;
        L3:
            di++;
        L4:
            if (slibrary[di] == 65535) goto L5;
            di += 6;
            goto L4;
        L5:
            di++;
        L6:
            if (slibrary[di] == 65535) goto L7;
            di += 10;
            di = slibrarypast255(di);
            goto L6;
        L7:
            di++;
            return di;
        }
    }
}
