/*
 * Places symbols automatically and prepares routing. It builds a bounding box for each symbol,
 * packs the movable symbols into a square that grows from one corner, and searches for an
 * arrangement with a shorter total net length. The three searches each follow the same cycle. They
 * change the layout, run autooptimise, spinner and factorialoptnet, and compare getnetlengths with
 * the best result so far, then keep or undo the change. autoautoplace tries orderings from
 * incautoplacearray packed by autosquare, fastp tries swaps of matching symbols, and rotation
 * tries symbol angles. State passes through the form's int arrays and fields such as cent,
 * symboldata, trackdata and lastbx, so autosquare first rebuilds cent with centdrawsymbols,
 * because its placement and updatesymbolshifts read their boxes from there. Each long search shows
 * a Form38 window, pumps events with doevents and stops once that window's dr field becomes 0.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Imaging;

namespace britefen
{
    public partial class Form1 : Form
    {

        // Storage arrays.
        int[] rotcentorg, fromtotrackdata, autoplacearray, orgautoplacearray, countsarray, autoplacearraybest, temparray;
        /// <summary>
        /// As walked below, trackdata holds nets of 16 header words followed by 9-word records;
        /// each net ends with a word equal to reset0 and the list ends with 65535. symboldata holds
        /// variable-length symbol records from index 1, stepped by fulldioversymbol and ended by
        /// 65535. cent holds 9-word boxes from index 1 in symbol order, ended by 65535, and
        /// autoautoplace also reuses it as scratch.
        /// </summary>
        int[] reftypes, cent, trackdata, textdata, slibrary, symboldata;

        // ---------- ROUTER AND SPIN FUNCTIONS ----------

        private void spin(int originalsi)
        {
            // Nets that twoconnsq rejects are left unchanged. Otherwise the net's records are
            // copied into fromtotrackdata and each cumulative count of spintrackoneseg calls is
            // tried there; the count giving the shortest fromtogetnetlength is replayed and
            // written back.
            if (twoconnsq(originalsi+16) == 0)
                return;

            int lowestexecutedsegsi, lowestresult, letter, segcount, bx, bp, ax;
            int taha1letter, tempsi;
            // Counts the 9-word records from the net's first record up to its reset0 terminator;
            // for example, records at +16, +25 and +34 with reset0 at +43 give 3.
            bp = originalsi + 16;
            segcount = 0;
            while (true)
            {
                if (trackdata[bp] == reset0)
                    break;

                bp += 9;
                segcount++;
            }

            // Nets of eight records or fewer are left as they are.
            if (segcount <= 8)
                return;

            taha1letter = segcount;
            // Copies the records, terminator word included, into fromtotrackdata from index 1, so
            // the first record occupies 1..9 and the second starts at 10.
            bp = originalsi + 16;

            letter = 1;

            while (true)
            {
                ax = trackdata[bp];
                fromtotrackdata[letter] = ax;
                bp++;

                letter++;

                if (ax == reset0)
                    break;
            }

            // The copy is not restored between trials, so trial k measures the state after k
            // cumulative spintrackoneseg calls. With a strict < the smallest k wins among equal
            // lengths, and MAXINTEGER makes the first trial always set the minimum.
            lowestexecutedsegsi = 1;
            lowestresult = MAXINTEGER;

            segcount = 1;
            while (segcount <= taha1letter)
            {
                spintrackoneseg();
                ax = fromtogetnetlength();
                if (ax < lowestresult)
                {
                    lowestexecutedsegsi = segcount;
                    lowestresult = ax;
                }

                segcount++;
            }

            // The trial loop left the copy after taha1letter calls, so the untouched records are
            // reloaded and exactly lowestexecutedsegsi calls are replayed to rebuild the winning
            // state.
            bp = originalsi + 16;
            letter = 1;
            while (true)
            {
                ax = trackdata[bp];
                fromtotrackdata[letter] = ax;
                bp++;

                letter++;

                if (ax == reset0)
                    break;
            }

            segcount = 1;
            while (segcount <= lowestexecutedsegsi)
            {
                spintrackoneseg();
                segcount++;
            }

            // Before writing back, word 3 of the first record is set to reset1 and word 2 of every
            // later record, starting at index 10, is zeroed.
            fromtotrackdata[3] = reset1;

            tempsi = 10;
            while (true)
            {
                if (fromtotrackdata[tempsi] == reset0)
                    break;

                fromtotrackdata[tempsi + 2] = 0;
                tempsi += 9;
            }

            // Copies the working records back over the net up to and including the first reset0
            // word.
            bp = originalsi + 16;
            letter = 1;

            while (true)
            {
                ax = fromtotrackdata[letter];
                trackdata[bp] = ax;
                bp++;

                letter++;

                if (ax == reset0)
                    break;
            }
        }

        /// <summary>
        /// Counts, over all nets, the records from the second one onward whose word 3 has a set8
        /// bit and whose word 2 has a nonzero low byte.
        /// </summary>
        private int getnoofsegsrouted()
        {
            int letter, no;
            letter = 1;
            no = 0;
            while (true)
            {
                if (trackdata[letter] == 65535)
                    break;

                // Skips the 16 header words and the first record, which is never counted.
                letter += 16 + 9;

                while (true)
                {
                    if (trackdata[letter] == reset0)
                        break;

                    if ((trackdata[letter + 3] & set8) != 0)
                        if ((trackdata[letter + 2] & 0xff) != 0)
                            no++;

                    letter += 9;
                }

                // Steps over the reset0 terminator to the next net's header or to the 65535 that
                // ends the list.
                letter++;
            }
            return no;
        }

        /// <summary>
        /// Returns 1 when every record from the second onward with a set8 bit in word 3 also has a
        /// nonzero low byte in word 2, otherwise 0. With no set8 records both counts stay 0 and the
        /// result is 1.
        /// </summary>
        private int allroutedq()
        {
            int letter, cob, routed;
            letter = 1;
            cob = 0;
            routed = 0;
            while (true)
            {
                if (trackdata[letter] == 65535)
                    break;

                letter += 16 + 9;

                while (true)
                {
                    if (trackdata[letter] == reset0)
                        break;

                    if ((trackdata[letter + 3] & set8) != 0)
                    {
                        cob++;

                        if ((trackdata[letter + 2] & 0xff) != 0)
                            routed++;
                    }

                    letter += 9;
                }

                letter++;
            }

            int ax = 0;
            if (cob == routed)
                ax = 1;

            return ax;
        }

        /// <summary>
        /// Runs one routing pass and then, unless AUTOROUTEPASSES is 0, a second pass over the
        /// board as INVERTLOT leaves it, with INVERTLOT called again after that pass.
        /// </summary>
        private void simpleroute()
        {
            rubberbandlot();
            undupelot();

            setupresolution();
            RESET_ROUTEB3();

            // A nonzero checkforlayer1_2 aborts before any routing pass, after rubberbandlot,
            // undupelot and setupresolution have already run.
            if (checkforlayer1_2() != 0)
            {
                MessageBox.Show("Insufficient autoroute layers. Increase and try again.", "Autoroute");
                return;
            }

            routeboard_2_noescape();

            if (AUTOROUTEPASSES == 0)
                return;

            // RESET_ROUTEB3 runs again before the second pass, and the two INVERTLOT calls bracket
            // only that pass.
            RESET_ROUTEB3();
            INVERTLOT();

            routeboard_2_noescape();
            INVERTLOT();
        }

        /// <summary>
        /// Does the same preparation as simpleroute with the passes in the other order. The
        /// INVERTLOT-bracketed pass runs first, and the plain pass runs second only if
        /// AUTOROUTEPASSES is nonzero; no RESET_ROUTEB3 precedes that second pass.
        /// </summary>
        private void simpleroute2()
        {
            rubberbandlot();
            undupelot();

            setupresolution();
            RESET_ROUTEB3();

            if (checkforlayer1_2() != 0)
            {
                MessageBox.Show("Insufficient autoroute layers. Increase and try again.", "Autoroute");
                return;
            }

            RESET_ROUTEB3();
            INVERTLOT();

            routeboard_2_noescape();
            INVERTLOT();

            if (AUTOROUTEPASSES == 0)
                return;

            routeboard_2_noescape();
        }

        // ---------- AUTOPLACE FUNCTIONS ----------

        private int incautoplacearray()
        {
            // Advances countsarray as a mixed-radix counter and rebuilds autoplacearray as the
            // ordering it selects from orgautoplacearray. Digit 0 counts modulo autoplacecount,
            // digit 1 modulo one less, and so on down to 1. Returns 0 after producing the next
            // ordering, and 1 once the counter wraps to all zeros, which happens after
            // autoplacecount! orderings counting the start.
            int letter, no2, value, orgno, ax;

            int bp = 0;

            no2 = autoplacecount;

            // Carry loop: a digit that reaches its base is reset to 0 and the next digit, whose
            // base is one smaller, is incremented. The last digit has base 1 and so always
            // carries, and reaching the 65535 terminator means every digit has wrapped.
            while (true)
            {
                if (countsarray[bp] == 65535)
                    break;

                value = countsarray[bp];
                value++;
                if (value == no2)
                {
                    countsarray[bp] = 0;
                    bp++;
                    no2--;
                    continue;
                }

                countsarray[bp] = value;
                // bp and no2 are reused from here on; bp restarts at 0 to copy the original order,
                // terminator included, into temparray.
                bp = 0;
                orgno = 0;

                while (true)
                {
                    ax = orgautoplacearray[bp];
                    temparray[orgno] = ax;
                    bp++;
                    orgno++;

                    if (ax == 65535)
                        break;
                }

                // Each digit picks the element at that position among those not yet taken, and the
                // shift loop closes the gap by moving the rest left, terminator included. Example:
                // entries 0,1,2 with counts 0,1,0 pick 0 leaving 1,2, then index 1 giving 2
                // leaving 1, then 1, so autoplacearray becomes 0,2,1.
                bp = 0;
                orgno = 0;

                while (true)
                {
                    no2 = countsarray[bp];
                    if (no2 == 65535)
                        break;

                    ax = temparray[no2];
                    autoplacearray[orgno] = ax;
                    letter = no2 + 1;

                    while (true)
                    {
                        ax = temparray[letter];
                        temparray[no2] = ax;
                        letter++;
                        no2++;

                        if (ax == 65535)
                            break;
                    }

                    bp++;
                    orgno++;
                }

                autoplacearray[orgno] = 65535;

                return 0;
            }

            return 1;
        }

        private void autosquare()
        {
            // Rebuilds cent and then places each movable symbol (cent word 6 equal to 0) in
            // autoplacearray order at the first free spot found by growing square rings from the
            // corner (5500, 5500). Placed boxes are written back into cent, so later symbols avoid
            // them. Sets autosquarederrorq to 1 and stops when a symbol finds no spot before start
            // reaches 54500.
            autosquarederrorq = 0;
            centdrawsymbols();

            sicount = autoplacecount;

            int rot, ax, bx, cx, dx, start, si;
            bool placed;

            int bp = 0; 

            while (true)
            {
                if (autoplacearray[bp] == 65535)
                    break;

                // autoplacearray holds zero-based symbol numbers, and symbol n's box starts at
                // cent index n*9+1, so symbol 2 uses 19..27.
                rot = autoplacearray[bp];
                rot *= 9;
                rot++;

                if (cent[rot + 6] == 0)
                {
                    // start is the ring's outer coordinate. The first scan keeps minimum x at
                    // start and moves y from 5500 while y stays below start; the second keeps
                    // minimum y at start and moves x from 5500 up to start, both in steps of 100.
                    // With start 5600 the spots tried are (5600,5500), (5500,5600) and
                    // (5600,5600).
                    start = 5500;

                    while (true)
                    {
                        ax = start;
                        bx = ax;
                        bx += cent[rot + 7];

                        cx = 5500;
                        dx = cx;
                        dx += cent[rot + 8];

                        placed = false;

                        while (true)
                        {
                            si = 1;
                            while (cent[si] != 65535)
                            {
                                // Strict comparisons make this a rectangle intersection test in
                                // which boxes that only touch along an edge do not block each
                                // other; reaching the 65535 terminator means nothing intersects.
                                if (bx > cent[si] && cent[si + 1] > ax && cent[si + 3] > cx && cent[si + 2] < dx)
                                    break;

                                si += 9;
                            }

                            if (cent[si] == 65535)
                            {
                                placed = true;
                                break;
                            }

                            cx += 100;
                            dx += 100;

                            if (cx >= ax)
                                break;
                        }

                        if (placed)
                            break;

                        cx = start;
                        dx = cx;
                        dx += cent[rot + 8];

                        ax = 5500;
                        bx = ax;
                        bx += cent[rot + 7];

                        while (true)
                        {
                            si = 1;
                            while (cent[si] != 65535)
                            {
                                if (bx > cent[si] && cent[si + 1] > ax && cent[si + 3] > cx && cent[si + 2] < dx)
                                    break;

                                si += 9;
                            }

                            if (cent[si] == 65535)
                            {
                                placed = true;
                                break;
                            }

                            ax += 100;
                            bx += 100;

                            if (ax > cx)
                                break;
                        }

                        if (placed)
                            break;

                        // Grows the ring by one grid step, so start values from 5500 to 54400 are
                        // tried.
                        start += 100;
                        if (start >= 54500)
                        {
                            autosquarederrorq = 1;
                            break;
                        }
                    }

                    // On failure the remaining movable symbols keep the 55000 origin that
                    // centdrawsymbols gave them, while updatesymbolshifts and lineuptracks below
                    // still run for the shifts already made.
                    if (autosquarederrorq != 0)
                        break;

                    // Moves the box so its minimum corner lands on (modx, mody) and adds the same
                    // offset to words 4 and 5, which updatesymbolshifts subtracts from the origin.
                    // Example: minimum x 54980 placed at 5600 gives an offset of 49380, so the
                    // maximum and the origin x also fall by 49380.
                    modx = ax;
                    mody = cx;

                    ax = cent[rot];
                    ax -= modx;

                    cent[rot] = cent[rot] - ax;
                    cent[rot + 1] = cent[rot + 1] - ax;
                    cent[rot + 4] = cent[rot + 4] + ax;

                    ax = cent[rot + 2];
                    ax -= mody;

                    cent[rot + 2] = cent[rot + 2] - ax;
                    cent[rot + 3] = cent[rot + 3] - ax;
                    cent[rot + 5] = cent[rot + 5] + ax;
                }

                bp++;
            }

            updatesymbolshifts();
            lineuptracks();
        }

        private void autooptimise()
        {
            // Makes two sweeps over every net accepted by twoconnsq. The first calls optimise_x on
            // each record that has a following record, repeating over the net until a sweep leaves
            // netswappedq at 0. The second calls optimise_s once per record while the word at
            // mode_movepinname past it is not reset0.
            int letter, spint1;

            letter = 1;
            while (true)
            {
                if (trackdata[letter] == 65535)
                    break;

                letter += 16;

                if (twoconnsq(letter) != 0)
                {
                    spint1 = letter;

                    while (true)
                    {
                        netswappedq = 0;

                        while (true)
                        {
                            if (trackdata[letter + 9] == reset0)
                                break;

                            optimise_x(letter);
                            letter += 0x9;
                        }

                        if (netswappedq == 0)
                            break;

                        // netswappedq was nonzero after this sweep, so the sweep restarts from the
                        // net's first record.
                        letter = spint1;
                    }
                }

                // Advances from wherever the sweep stopped to the reset0 terminator; the do-while
                // steps one record before its first test, and letter++ then moves to the next net.
                do
                {
                    letter += 0x9;
                } while (trackdata[letter] != reset0);

                letter++;
            }

            letter = 1;
            while (true)
            {
                if (trackdata[letter] == 65535)
                    break;

                letter += 16;
                if (twoconnsq(letter) != 0)
                {
                    while (true)
                    {
                        if (trackdata[letter + mode_movepinname] == reset0)
                            break;

                        optimise_s(letter);
                        letter += 0x9;
                    }
                }

                do
                {
                    letter += 0x9;
                } while (trackdata[letter] != reset0);

                letter++;
            }
        }

        private int mitreconcount(int si)
        {
            // Counts the records from the second one onward, in the net starting at si, whose word
            // 3 has a set8 bit; si+16 is that net's first record.
            int letter = 0;
            si += 16;

            while (true)
            {
                if (trackdata[si+9] == reset0)
                    break;

                if ((trackdata[si + 9 + 3] & set8) != 0)
                    letter++;

                si += 9;
            }

            return letter;
        }

        /// <summary>
        /// Returns 1 only when each of four pairs is either equal or at least the gooddifq
        /// threshold apart: the x and y of the record at si against the next record, and of that
        /// next record against the one at si+mode_movepinname. Any pair that is closer but not
        /// equal gives 0; for example, with threshold 200, x values 5500 and 5650 differ by 150, so
        /// the result is 0.
        /// </summary>
        private int checkdiff200(int si)
        {
            int ax;

            if (gooddifq(trackdata[si], trackdata[si + 9]) != 0
                || gooddifq(trackdata[si + 1], trackdata[si + 9 + 1]) != 0
                || gooddifq(trackdata[si + 9], trackdata[si + mode_movepinname]) != 0
                || gooddifq(trackdata[si + 9 + 1], trackdata[si + mode_movepinname + 1]) != 0)
                ax = 0;
            else
                ax = 1;

            return ax;
        }

        /// <summary>
        /// Shifts trackdata from esi+mode_movepinname up to the index track65535 returns, moving it
        /// 9 words higher, then copies the 9 words at esi+9 into esi+18..esi+26 and returns 0. If
        /// mmu does not return 1, it shows a message, sets the status text and returns 1 without
        /// touching trackdata.
        /// </summary>
        private int mitreinsert(int esi)
        {
            int avail, src, dest, ax;

            int edi, ecx, cx, letter;

            int bp = 0;

            if (mmu(mode_findreference, 1) != 1)
            {
                MessageBox.Show("No room to add segment.", "Edit Track.");
                statusbar1str = "Edit track.";
                bp = 1;
            }
            else
            {
                edi = esi;

                avail = track65535();
                src = avail;

                dest = avail;
                dest += 9;

                cx = edi + mode_movepinname;
                ecx = cx;

                // Copies from the top down so that, while source and destination overlap, no word
                // is overwritten before it is read; both avail and ecx are included.
                while (true)
                {
                    ax = trackdata[src];
                    trackdata[dest] = ax;

                    if (ecx == src)
                        break;

                    src--;
                    dest--;
                }

                src = esi;
                src += 9;

                dest = src;
                dest += 9;

                // letter counts from 1 to 9, so exactly nine words are copied.
                letter = 1;

                while (true)
                {
                    ax = trackdata[src];
                    trackdata[dest] = ax;

                    dest++;
                    src++;

                    letter++;
                    if (letter > 9)
                        break;
                }
            }

            return bp;
        }

        private void centdrawsymbols()
        {
            // Moves every symbol lacking the 0x04 bit in word 2 to origin (55000, 55000), then
            // writes one 9-word box per symbol into cent in symboldata order. The words are min x,
            // max x, min y, max y, x shift and y shift (both 0), the 0x04 flag as 1 or 0, width,
            // and height. The cursor lastbx is shared with centdrawonesymbol, which reads the
            // symbol it points to.
            int ax, cx, letter;

            letter = 1;
            while (true)
            {
                if (symboldata[letter] == 65535)
                    break;

                if ((symboldata[letter + 2] & 0x04) != 0x04)
                {
                    symboldata[letter] = 55000;
                    symboldata[letter + 1] = 55000;
                }

                letter = fulldioversymbol(letter);
            }

            lastbx = 1;
            cx = 1;

            // The terminator is written first so cent stays valid with no symbols; each new box
            // then moves it 9 words on.
            cent[cx] = 65535;

            while (true)
            {
                letter = lastbx;
                if (symboldata[letter] == 65535)
                    break;

                centdrawonesymbol();

                // Snaps the minimum corner down onto the grid measured from the symbol origin, in
                // steps of 100 or of 50 with autoplacetohalfgrid. Example: origin x 55000 and
                // minimum 54930 are 70 apart, so the minimum drops by 30 to 54900.
                ax = 100;
                if (autoplacetohalfgrid != 0)
                    ax = 50;

                letter = abs(SYMBOLSTARTX - centminx);
                if ((letter % ax) != 0)
                    centminx -= ax - (letter % ax);

                letter = abs(SYMBOLSTARTY - centminy);
                if ((letter % ax) != 0)
                    centminy -= ax - (letter % ax);

                // Only the maximum corner grows by placewidth, so the width and height include
                // that spacing and boxes packed edge to edge keep it between symbols.
                centmaxx += placewidth;
                centmaxy += placewidth;

                cent[cx] = centminx;
                cent[cx + 1] = centmaxx;
                cent[cx + 2] = centminy;
                cent[cx + 3] = centmaxy;

                cent[cx + 4] = 0;
                cent[cx + 5] = 0;

                letter = lastbx;
                ax = 0;
                if ((symboldata[letter + 2] & 0x04) == 0x04)
                    ax = 1;

                cent[cx + 6] = ax;

                cent[cx + 7] = centmaxx - centminx;
                cent[cx + 8] = centmaxy - centminy;

                cent[cx + 9] = 65535;
                cx += 9;

                lastbx = fulldioversymbol(lastbx);
            }
        }

        private void centdrawonesymbol()
        {
            // Computes centminx..centmaxy, the bounds of the symbol at lastbx. Each library point
            // is taken relative to the library start, passed through NEGDXIFSFLIPPED, rotated by
            // the symbol angle about 0,0, and moved to the symbol origin.
            int letter;

            letter = lastbx;

            SYMBOLSTARTX = symboldata[letter];
            SYMBOLSTARTY = symboldata[letter + 1];
            SYMBOLANGLE = symboldata[letter + 10];

            SYMBOLFLIPPEDq = 0;
            if ((symboldata[letter + 2] & set11) != 0)
                SYMBOLFLIPPEDq = 1;

            // The name starts at word 12 and ends with 255; schem_name_existq looks it up, and the
            // entry position is then read from lastschemdi.
            letter += 12;
            schemnamebuff = "";

            while (true)
            {
                if (symboldata[letter] == 255)
                    break;

                schemnamebuff += ((char)symboldata[letter]).ToString();
                letter++;
            }

            if (schem_name_existq() == 0)
            {
                MessageBox.Show("Fatal error reading internal library", "centdrawonesymbol");
                Application.Exit();
            }

            letter = lastschemdi;
            SCHEMSTARTX = slibrary[letter];
            SCHEMSTARTy = slibrary[letter + 1];

            letter += 8;
            letter = slibrarypast255(letter);

            // The bounds start inverted, minimum 65535 and maximum 0, so the first point sets
            // both.
            centminx = 65535;
            centmaxx = 0;

            centminy = 65535;
            centmaxy = 0;

            int ax;

            // First section: groups of 4-word points, each group closed by reset0 and the section
            // closed by 65535; every point extends the bounds.
            while (true)
            {
                if (slibrary[letter] == 65535)
                    break;

                do
                {
                    tx1 = slibrary[letter] - SCHEMSTARTX;
                    ty1 = slibrary[letter + 1] - SCHEMSTARTy;

                    tx1 = NEGDXIFSFLIPPED(tx1);

                    orgx = 0;
                    orgy = 0;

                    angle = SYMBOLANGLE;
                    textcharrotatetx1ty1(angle);

                    tx1 += SYMBOLSTARTX;
                    ty1 += SYMBOLSTARTY;

                    if (tx1 < centminx)
                        centminx = tx1;

                    if (tx1 > centmaxx)
                        centmaxx = tx1;

                    if (ty1 < centminy)
                        centminy = ty1;

                    if (ty1 > centmaxy)
                        centmaxy = ty1;

                    letter += 4;
                } while (slibrary[letter] != reset0);

                letter++;
            }

            letter++;

            // Second section: 6-word entries, each followed by a 255-terminated string that
            // slibrarypast255 skips; only each entry's point counts.
            while (true)
            {
                if (slibrary[letter] == 65535)
                    break;

                tx1 = slibrary[letter] - SCHEMSTARTX;
                ty1 = slibrary[letter + 1] - SCHEMSTARTy;

                tx1 = NEGDXIFSFLIPPED(tx1);

                orgx = 0;
                orgy = 0;

                angle = SYMBOLANGLE;
                textcharrotatetx1ty1(angle);

                tx1 += SYMBOLSTARTX;
                ty1 += SYMBOLSTARTY;

                if (tx1 < centminx)
                    centminx = tx1;

                if (tx1 > centmaxx)
                    centmaxx = tx1;

                if (ty1 < centminy)
                    centminy = ty1;

                if (ty1 > centmaxy)
                    centmaxy = ty1;

                letter += 6;
                letter = slibrarypast255(letter);
            }

            letter++;

            // Third section: 6-word entries whose words 4 and 5 give two sizes. The larger one, or
            // word 4 on a tie, becomes a horizontal or vertical line of that length centred on the
            // point and turned by the angle about it, and both ends and the point extend the
            // bounds. Example: sizes 200 and 50 at (1000,2000) give ends (900,2000) and
            // (1100,2000) before turning.
            while (true)
            {
                int dx;

                if (slibrary[letter] == 65535)
                    break;

                tx1 = slibrary[letter];
                ty1 = slibrary[letter + 1];

                tx1 = slibrary[letter] - SCHEMSTARTX;
                ty1 = slibrary[letter + 1] - SCHEMSTARTy;

                tx1 = NEGDXIFSFLIPPED(tx1);

                orgx = 0;
                orgy = 0;

                angle = SYMBOLANGLE;
                textcharrotatetx1ty1(angle);

                tx1 += SYMBOLSTARTX;
                ty1 += SYMBOLSTARTY;

                dx = slibrary[letter + 4];
                ax = slibrary[letter + 5];

                if (dx >= ax)
                {
                    ttx1 = tx1;
                    ttx1 -= (dx / 2);

                    tty1 = ty1;

                    ttx2 = tx1;
                    ttx2 += (dx / 2);

                    tty2 = ty1;

                    orgx = tx1;
                    orgy = ty1;

                    textcharrotatettx1tty1(angle);
                    textcharrotatettx2tty2(angle);

                    if (ttx1 < centminx)
                        centminx = ttx1;

                    if (ttx1 > centmaxx)
                        centmaxx = ttx1;

                    if (tty1 < centminy)
                        centminy = tty1;

                    if (tty1 > centmaxy)
                        centmaxy = tty1;

                    if (ttx2 < centminx)
                        centminx = ttx2;

                    if (ttx2 > centmaxx)
                        centmaxx = ttx2;

                    if (tty2 < centminy)
                        centminy = tty2;

                    if (tty2 > centmaxy)
                        centmaxy = tty2;
                }
                else
                {
                    ttx1 = tx1;
                    tty1 = ty1;
                    tty1 -= (ax / 2);

                    ttx2 = tx1;
                    tty2 = ty1;
                    tty2 += (ax / 2);

                    orgx = tx1;
                    orgy = ty1;

                    textcharrotatettx1tty1(angle);
                    textcharrotatettx2tty2(angle);

                    if (ttx1 < centminx)
                        centminx = ttx1;

                    if (ttx1 > centmaxx)
                        centmaxx = ttx1;

                    if (tty1 < centminy)
                        centminy = tty1;

                    if (tty1 > centmaxy)
                        centmaxy = tty1;

                    if (ttx2 < centminx)
                        centminx = ttx2;

                    if (ttx2 > centmaxx)
                        centmaxx = ttx2;

                    if (tty2 < centminy)
                        centminy = tty2;

                    if (tty2 > centmaxy)
                        centmaxy = tty2;
                }

                if (tx1 < centminx)
                    centminx = tx1;

                if (tx1 > centmaxx)
                    centmaxx = tx1;

                if (ty1 < centminy)
                    centminy = ty1;

                if (ty1 > centmaxy)
                    centmaxy = ty1;

                letter += 6;
            }

            letter++;

            // Fourth section: 10-word entries, each followed by a 255-terminated string; only the
            // point counts.
            while (true)
            {
                if (slibrary[letter] == 65535)
                    break;

                tx1 = slibrary[letter] - SCHEMSTARTX;
                ty1 = slibrary[letter + 1] - SCHEMSTARTy;

                tx1 = NEGDXIFSFLIPPED(tx1);

                orgx = 0;
                orgy = 0;

                angle = SYMBOLANGLE;
                textcharrotatetx1ty1(angle);

                tx1 += SYMBOLSTARTX;
                ty1 += SYMBOLSTARTY;

                if (tx1 < centminx)
                    centminx = tx1;

                if (tx1 > centmaxx)
                    centmaxx = tx1;

                if (ty1 < centminy)
                    centminy = ty1;

                if (ty1 > centmaxy)
                    centmaxy = ty1;

                letter += 10;
                letter = slibrarypast255(letter);
            }
        }

        /// <summary>
        /// Returns 1 if any coordinate lies outside 5000..54999, or if the box intersects any cent
        /// box starting before index si, using the same strict test as autosquare; otherwise
        /// returns 0. Passing a box's own index as si checks it only against the boxes before it.
        /// </summary>
        private int will_i_overlapq(int ax, int bx, int cx, int dx, int si)
        {
            int letter;
            int ret = 0;

            if (ax >= 55000 || ax < 5000
                || bx >= 55000 || bx < 5000
                || cx >= 55000 || cx < 5000
                || dx >= 55000 || dx < 5000)
            {
                ret = 1;
            }
            else
            {
                letter = 1;

                while (letter < si && cent[letter] != 65535)
                {
                    if (bx > cent[letter] && cent[letter + 1] > ax && cent[letter + 3] > cx && cent[letter + 2] < dx)
                    {
                        ret = 1;
                        break;
                    }

                    letter += 9;
                }
            }

            return ret;
        }

        private void updatesymbolshifts()
        {
            // Walks symbols and cent boxes in step, one 9-word box per symbol, which holds because
            // centdrawsymbols built cent in symboldata order. Movable symbols have their
            // accumulated shifts subtracted from their origin, while fixed ones are skipped.
            const int centxshift = 4;
            const int centyshift = 5;

            int no, letter, ax;
            no = 1;
            letter = 1;

            while(true)
            {
                if (symboldata[no] == 65535)
                    break;

                if (cent[letter + 6] == 0)
                {
                    ax = cent[letter + centxshift];
                    symboldata[no] = symboldata[no] - ax;

                    ax = cent[letter + centyshift];
                    symboldata[no + 1] = symboldata[no + 1] - ax;
                }

                no = fulldioversymbol(no);

                letter += 9;
            }
        }

        private void fastp()
        {
            // Tries swapping each pair of movable symbols that share word 8, the set11 bit of word
            // 2 and the name string. A swap exchanges origin, angle and the word at
            // mode_findedittrack2 and re-optimises, and it is kept only if the net length strictly
            // drops; otherwise it is swapped back and loadfasttracks restores the tracks. Passes
            // repeat until one keeps no swap or dr becomes 0.
            changefunction0();

            int letter, bp, spint1, esi, n;
            int dx;
            bool stopped, samename;

            string disp;

            Form38 f10 = new Form38();
            f10.Text = "Swap Auto-Placing";
            f10.dr = 1;
            f10.Show();
            doevents();

            bp = 1;
            n = 0;

            while (true)
            {
                if (symboldata[bp] == 65535)
                    break;

                n++;
                bp = fulldioversymbol(bp);
            }

            // With fewer than 3 or more than 10000 symbols, only the message is shown.
            if (n < 3 || n >= 10001)
            {
                MessageBox.Show("Number of symbols out of range.", "Swap autoplace");
            }
            else
            {
                rubberbandlot();
                undupelot();
                autooptimise();

                spinner();
                factorialoptnet();

                // fastporglength stays at the starting length, so the improvement shown is
                // cumulative, while fastnetlen2 follows the latest kept length.
                dx = getnetlengths();
                fastporglength = dx;
                fastnetlen2 = dx;

                loadfastlen = track65535() + 1;

                stopped = false;

                do
                {
                    bp = 1;
                    // Any kept swap sets fastplacesort to 1, which forces another full pass.
                    fastplacesort = 0;

                    while (true)
                    {
                        if (symboldata[bp] == 65535)
                            break;

                        if ((symboldata[bp + 2] & 0x04) == 0x04)
                        {
                            bp = fulldioversymbol(bp);
                            continue;
                        }

                        spint1 = bp;

                        // bp walks the symbols after spint1, so each unordered pair is tried once
                        // per pass.
                        while (true)
                        {
                            doevents();
                            if (f10.dr == 0)
                            {
                                stopped = true;
                                break;
                            }

                            bp = fulldioversymbol(bp);
                            if (symboldata[bp] == 65535)
                                break;

                            n = symboldata[spint1 + 8];

                            if ((symboldata[bp + 2] & 0x04) == 0x04)
                                continue;

                            if ((symboldata[spint1 + 2] & 0x04) == 0x04)
                                continue;

                            if (symboldata[bp + 8] != n)
                                continue;

                            dx = symboldata[bp + 2];
                            dx = dx & set11;
                            esi = symboldata[spint1 + 2];

                            esi = esi & set11;
                            if (dx != esi)
                                continue;

                            esi = bp + 12;
                            letter = spint1 + 12;
                            samename = false;

                            // Compares the two names word by word from word 12; they match only if
                            // both reach the 255 terminator together.
                            while (true)
                            {
                                dx = symboldata[esi];
                                if (dx != symboldata[letter])
                                    break;

                                if (dx == 255)
                                {
                                    samename = true;
                                    break;
                                }

                                esi++;
                                letter++;
                            }

                            if (!samename)
                                continue;

                            // Measures and saves the tracks before swapping, so a rejected swap
                            // can be reverted by loadfasttracks.
                            fastnetlen1 = getnetlengths();
                            savefasttracks();

                            dx = symboldata[bp];
                            esi = symboldata[spint1];

                            symboldata[bp] = esi;
                            symboldata[spint1] = dx;

                            dx = symboldata[bp + 1];
                            esi = symboldata[spint1 + 1];

                            symboldata[bp + 1] = esi;
                            symboldata[spint1 + 1] = dx;

                            dx = symboldata[bp + 10];
                            esi = symboldata[spint1 + 10];

                            symboldata[bp + 10] = esi;
                            symboldata[spint1 + 10] = dx;

                            dx = symboldata[bp + mode_findedittrack2];
                            esi = symboldata[spint1 + mode_findedittrack2];

                            symboldata[bp + mode_findedittrack2] = esi;
                            symboldata[spint1 + mode_findedittrack2] = dx;

                            flineuptracks(bp, spint1);

                            autooptimise();

                            spinner();
                            factorialoptnet();

                            fastnetlen2 = getnetlengths();

                            // A tie counts as no gain: an equal length undoes the swap, and
                            // fastnetlen2 goes back to the pre-swap length.
                            if (fastnetlen2 >= fastnetlen1)
                            {
                                fastnetlen2 = fastnetlen1;

                                dx = symboldata[bp];
                                esi = symboldata[spint1];

                                symboldata[bp] = esi;
                                symboldata[spint1] = dx;

                                dx = symboldata[bp + 1];
                                esi = symboldata[spint1 + 1];

                                symboldata[bp + 1] = esi;
                                symboldata[spint1 + 1] = dx;

                                dx = symboldata[bp + 10];
                                esi = symboldata[spint1 + 10];

                                symboldata[bp + 10] = esi;
                                symboldata[spint1 + 10] = dx;

                                dx = symboldata[bp + mode_findedittrack2];
                                esi = symboldata[spint1 + mode_findedittrack2];

                                symboldata[bp + mode_findedittrack2] = esi;
                                symboldata[spint1 + mode_findedittrack2] = dx;

                                loadfasttracks();
                                continue;
                            }

                            // Each symbol is shown as the text in reftypes at eight times its word
                            // 8, read up to 255, then a dash and its word 7.
                            disp = "Swapped ";

                            esi = symboldata[bp + 8];
                            esi *= 8;

                            while (true)
                            {
                                if (reftypes[esi] == 255)
                                    break;

                                disp += ((char)reftypes[esi]).ToString();
                                esi += 1;
                            }

                            disp += "-";
                            disp = disp + System.Convert.ToString(symboldata[bp + 7]) + " ";

                            esi = symboldata[spint1 + 8];
                            esi *= 8;

                            while (true)
                            {
                                if (reftypes[esi] == 255)
                                    break;

                                disp += ((char)reftypes[esi]).ToString();
                                esi += 1;
                            }

                            disp += "-";
                            disp = disp + System.Convert.ToString(symboldata[spint1 + 7]) + " ";

                            toinches(fastporglength - fastnetlen2);

                            disp = disp + "Improvement " + inchesstring;

                            f10.textBox1.Text = disp;

                            doevents();

                            fastplacesort = 1;
                        }

                        if (stopped)
                            break;

                        // The next outer step starts from the symbol after spint1, whether or not
                        // a swap was kept.
                        bp = fulldioversymbol(spint1);
                    }
                } while (!stopped && fastplacesort != 0);

                MessageBox.Show("Done", "Swap autoplace");
            }

            f10.Close();

            adjustzoom();
            redraw();
        }

        private void autoautoplace()
        {
            // Enumerates orderings of all symbols through incautoplacearray, packs the board with
            // autosquare in each order, and keeps the order with the shortest net length. At the
            // end it places once more in the best order and rewrites symboldata so the records are
            // stored in that order.
            changefunction0();

            int letter, no, minstart, bp, edi, ecx, ax, spint1;
            bool offboard;

            Form38 f10 = new Form38();
            f10.Text = "Auto-AutoPlacing";
            f10.dr = 1;
            f10.Show();
            doevents();

            letter = 1;
            no = 0;

            while (true)
            {
                if (symboldata[letter] == 65535)
                    break;

                no++;
                letter = fulldioversymbol(letter);
            }

            // Accepts 3..9999 symbols; since the number of orderings grows as the factorial of
            // this count, larger boards end through dr or a zero net length.
            if (no < 3 || no > 9999)
            {
                MessageBox.Show("Number of symbols out of range.", "Auto-autoplace");
            }
            else
            {
                autoplacecount = no;
                rubberbandlot();
                undupelot();

                no = 0;
                letter = 0;
                bp = 0;

                // Both arrays start as the identity order 0..n-1; orgautoplacearray stays fixed as
                // the list the counter picks from.
                while(true)
                {
                    autoplacearray[letter] = no;
                    orgautoplacearray[bp] = no;
                    bp++;

                    letter++;
                    no++;

                    if (no >= autoplacecount)
                        break;
                }

                autoplacearray[letter] = 65535;
                orgautoplacearray[bp] = 65535;

                letter = 0;

                // Sets up n zero digits for the counter, closed by 65535.
                for (int i = 1; i <= autoplacecount; i++)
                {
                    countsarray[letter]=0;
                    letter++;
                }

                countsarray[letter] = 65535;

                autosquare();
                autooptimise();

                spinner();
                factorialoptnet();

                // minnetlength is the length with the identity order, and minstart accumulates the
                // total improvement shown in the window.
                minnetlength = getnetlengths();
                minstart = 0;

                autosquare();
                autooptimise();

                spinner();
                factorialoptnet();

                copytobestnet();
                combcount=0;

                offboard = false;

                // The first pass re-evaluates the identity order, because the counter advances
                // only at the end of each pass.
                while (true)
                {
                    combcount++;
                    toinches(minnetlength);

                    string stemp = "Pass = ";
                    stemp += System.Convert.ToString(combcount);
                    stemp = stemp + " Net = " + inchesstring;
                    stemp += " Improvement = ";

                    toinches(minstart);

                    stemp = stemp + inchesstring;

                    f10.textBox1.Text = stemp;
                    doevents();

                    autosquare();
                    autooptimise();
                    spinner();
                    factorialoptnet();

                    // offboard is set only when the very first pass fails; a later failure still
                    // leads to restoring the best order found.
                    if (autosquarederrorq != 0)
                    {
                        MessageBox.Show("Components will go off board. Reduce spacing.", "Auto-autoplace");
                        offboard = (combcount == 1);
                        break;
                    }

                    ecx = getnetlengths();

                    // Only a strictly shorter length replaces the best, so among equal lengths the
                    // earliest order is kept.
                    if (ecx < minnetlength)
                    {
                        minstart += minnetlength - ecx;
                        minnetlength = ecx;
                        copytobestnet();
                    }

                    if (minnetlength == 0)
                        break;

                    if (incautoplacearray() != 0)
                        break;

                    doevents();

                    if (f10.dr == 0)
                        break;
                }

                if (!offboard)
                {
                    // Copies the best order, terminator included, back into autoplacearray and
                    // places again so the board matches it.
                    letter = 0;

                    while (true)
                    {
                        ecx = autoplacearraybest[letter];
                        autoplacearray[letter] = ecx;
                        letter++;

                        if (ecx == 65535)
                            break;
                    }

                    autosquare();
                    autooptimise();

                    spinner();
                    factorialoptnet();

                    // Gathers each symbol record, in best order, into cent used as scratch: 12
                    // fixed words and then two strings each ending with 255. Symbol k is found by
                    // calling fulldioversymbol k times from index 1, and cent holds no boxes
                    // afterwards.
                    bp = 0;
                    letter = 1;

                    while (true)
                    {
                        ecx = autoplacearraybest[bp];
                        if (ecx == 65535)
                            break;

                        ax = 1;

                        while (true)
                        {
                            if (ecx == 0)
                                break;

                            ax = fulldioversymbol(ax);
                            ecx--;
                        }

                        spint1 = ax;

                        for (int i = 1; i <= 12; i++)
                        {
                            ecx = symboldata[spint1];
                            cent[letter] = ecx;
                            spint1++;
                            letter++;
                        }

                        do
                        {
                            ecx = symboldata[spint1];
                            cent[letter] = ecx;
                            spint1++;
                            letter++;
                        } while (ecx != 255);

                        do
                        {
                            ecx = symboldata[spint1];
                            cent[letter] = ecx;
                            spint1++;
                            letter++;
                        } while (ecx != 255);

                        bp++;
                    }

                    cent[letter] = 65535;

                    // Copies the reordered records back over symboldata from index 1 and closes
                    // the list with 65535.
                    letter = 1;
                    edi = 1;

                    while (cent[letter] != 65535)
                    {
                        for (int i = 1; i <= 12; i++)
                        {
                            ecx = cent[letter];
                            symboldata[edi] = ecx;
                            letter++;
                            edi++;
                        }

                        do
                        {
                            ecx = cent[letter];
                            symboldata[edi] = ecx;
                            letter++;
                            edi++;
                        } while (ecx != 255);

                        do
                        {
                            ecx = cent[letter];
                            symboldata[edi] = ecx;
                            letter++;
                            edi++;
                        } while (ecx != 255);
                    }

                    symboldata[edi] = 65535;
                }
            }

            f10.Close();

            MessageBox.Show("Done.");

            adjustzoom();
            redraw();
        }

        private void rotation()
        {
            // Searches symbol angles, with incsymboldataangles advancing them after each pass and
            // returning nonzero when done. A strictly shorter pass saves its state with
            // symboldatatorotcent; at the end rotcenttosymboldata restores the best saved state
            // before corner and the optimisers run again.
            changefunction0();

            int letter, dx, ecx;

            Form38 f10 = new Form38();
            f10.Text = "Rotational Auto-Placing";
            f10.dr = 1;
            f10.Show();
            doevents();

            letter = 1;
            dx = 0;

            // Counts only symbols without the 0x04 bit in word 2; with none, the search is
            // skipped.
            while (true)
            {
                if (symboldata[letter]==65535)
                    break;

                if ((symboldata[letter + 2] & 0x04) != 0x04)
                    dx++;

                letter = fulldioversymbol(letter);
            }

            if (dx == 0)
            {
                MessageBox.Show("Nothing to do.", "Rotational Autoplace");
            }
            else
            {
                // symboldataendsi becomes the index of the 65535 terminator, so
                // copysymboldatatooriginal copies the terminator as well.
                letter = 1;

                while (true)
                {
                    if (symboldata[letter] == 65535)
                        break;

                    letter = fulldioversymbol(letter);
                }

                symboldataendsi = letter;

                copysymboldatatooriginal();
                corner();

                // The starting state is saved as the best, so a search that never improves
                // restores it.
                symboldatatorotcent();

                rubberbandlot();
                undupelot();

                lineuptracks();
                autooptimise();

                spinner();
                factorialoptnet();

                ecx = getnetlengths();
                fastporglength = ecx;
                fastnetlen2 = ecx;

                letter = 1;

                // The first pass re-evaluates the starting angles, because they advance only at
                // the end of each pass.
                while (true)
                {
                    corner();
                    autooptimise();

                    spinner();
                    factorialoptnet();

                    ecx = getnetlengths();

                    if (ecx < fastnetlen2)
                    {
                        fastnetlen2 = ecx;
                        symboldatatorotcent();
                    }

                    toinches(fastporglength - fastnetlen2);
                    f10.textBox1.Text = "Pass=" + System.Convert.ToString(letter) + " Improvement=" + inchesstring;

                    doevents();
                    letter++;

                    if (incsymboldataangles() != 0)
                        break;

                    doevents();

                    if (f10.dr == 0)
                        break;
                }

                rotcenttosymboldata();
                corner();

                autooptimise();

                spinner();
                factorialoptnet();

                MessageBox.Show("Done", "Rotational Autoplace");
            }

            f10.Close();

            adjustzoom();
            redraw();
        }

        private void unhighlight()
        {
            // ANDs word 2 with reset10 in the track records from each net's second record, in
            // every symbol record, and in every text entry of 6 fixed words plus a 255-terminated
            // string.
            int letter = 1;

            while (true)
            {
                if (trackdata[letter] == 65535)
                    break;

                letter += 16;
                letter += 9;

                do
                {
                    trackdata[letter + 2] = trackdata[letter + 2] & reset10;
                    letter += 9;
                } while (trackdata[letter] != reset0);

                letter++;
            }

            letter = 1;

            while (true)
            {
                if(symboldata[letter]==65535)
                break;

                symboldata[letter + 2] = symboldata[letter + 2] & reset10;
                letter = fulldioversymbol(letter);
            }

            letter = 1;

            while (true)
            {
                if (textdata[letter] == 65535)
                    break;

                textdata[letter + 2] = textdata[letter + 2] & reset10;
                letter += 6;

                while (true)
                {
                    if (textdata[letter] == 255)
                        break;

                    letter++;
                }

                letter++;
            }
        }

        /// <summary>
        /// Returns 1 when the two values differ by less than 200, or by less than 100 when
        /// autorouteresolution is nonzero; equal values return 0. Example: 5500 and 5600 give 1 at
        /// the default threshold and 0 with autorouteresolution set.
        /// </summary>
        private int gooddifq(int ax, int bx)
        {
            int ret = 0;

            ax = abs(ax - bx);
            if (ax != 0)
            {
                bx = 200;
                if (autorouteresolution != 0)
                    bx = 100;

                if (ax < bx)
                    ret = 1;
            }

            return ret;
        }

        private void copysymboldatatooriginal()
        {
            // Copies symboldata indexes 1 through symboldataendsi inclusive into rotcentorg; the
            // caller must set symboldataendsi first, and index 1 is always copied.
            int letter = 1;
            
            while (true)
            {
                rotcentorg[letter] = symboldata[letter];
                letter++;

                if (letter > symboldataendsi)
                    break;
            }
        }
    }
}
