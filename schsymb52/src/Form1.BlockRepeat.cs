/*
 * Holds block-mode editing and small record helpers for a symbol editor whose drawing lives in
 * flat int arrays: tracks, texts, pins, references and separators. Each array is scanned from
 * index 1 and ends at NETNAMEMAPLEN. selectitems marks the tracks, texts, pins and references
 * whose anchor lies in the block box by setting set8. repeatblock first runs dummyrepeat, which
 * checks the field limits and asks mmu for room, then appends offset copies of the marked items.
 * shiftblock checks with dummyshiftok and then moves items in place. The other helpers copy the
 * current pin, text or track attributes into next* fields, set originx/originy, build status-bar
 * strings and build the right-click menu for the current mode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Invalidate only marks the client area for repainting; the drawing itself happens later
        /// in the form's paint handling, so callers see no change until then.
        /// </summary>
        private void redraw()
        {
            this.Invalidate();
        }

        /// <summary>
        /// Makes the horizontal middle column and the y value at sepermaxadd the origin for
        /// relative moves; a separator is stored as a single int holding only its y coordinate.
        /// </summary>
        private void seperoriginxy()
        {
            originx = middlex;
            originy = seperdata[sepermaxadd];
        }

        /// <summary>
        /// Returns the smallest positive pin number that no pin holds in field 6. On each match the
        /// candidate goes up by one and the whole list is scanned again, because an earlier pin may
        /// already hold the new candidate. Example: pins numbered 2, 1, 4 make 1 taken, then 2
        /// taken, then 3 free, so the result is 3. The cost grows with the square of the pin count.
        /// </summary>
        private int uniquepinnumber()
        {
            int si;
            int retVal = 1;
            bool found = true;
            while (found)
            {
                found = false;
                // A pin record is 10 header ints followed by name characters that end in 255. The
                // body skips the header, and condatapast255 then steps over the name to the next
                // record.
                for (si = 1; condata[si] != NETNAMEMAPLEN; si = condatapast255(si))
                {
                    if (condata[si + 6] == retVal)
                    {
                        retVal++;
                        found = true;
                        break;
                    }
                    si += 10;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Checks whether room more ints fit in one array. rtype 1 is tracks, 2 separators, 3 pins,
        /// 4 references, 5 texts and 6 slibrary. It walks to that array's terminator, adds room
        /// plus a small per-type margin, and returns 1 if the sum is at most 750000 and 0 if not.
        /// Any other rtype shows a message and returns 2. Example: 100 separators end at index 101,
        /// so room 5 gives 107 and the result is 1.
        /// </summary>
        private int mmu(int room, int rtype)
        {
            int dx;
            int bx;
            int retVal = 1;
            if (rtype == 1)
            {
                bx = 1;
                while (trackdata[bx] != NETNAMEMAPLEN)
                {
                    // A track is a run of 4-int points closed by a reset0 value. The do-while
                    // steps one point before it tests, and bx++ then passes the sentinel to the
                    // next track's first point.
                    do
                    {
                        bx += 4;
                        dx = trackdata[bx];
                    } while (dx != reset0);
                    bx++;
                }
                bx += 1 + room;
                // The margins differ by type: one extra slot for tracks, pins and separators, none
                // for references, and ten for texts and slibrary.
                if (bx > 750000) retVal = 0;
            }
            else if (rtype == 2)
            {
                bx = 1;
                while (seperdata[bx] != NETNAMEMAPLEN) bx++;
                bx += 1 + room;
                if (bx > 750000) retVal = 0;
            }
            else if (rtype == 3)
            {
                bx = 1;
                for (; condata[bx] != NETNAMEMAPLEN; bx = condatapast255(bx))
                {
                    bx += 10;
                }
                bx += 1 + room;
                if (bx > 750000) retVal = 0;
            }
            else if (rtype == 4)
            {
                bx = 1;
                while (refdata[bx] != NETNAMEMAPLEN) bx += 3;
                bx += room;
                if (bx > 750000) retVal = 0;
            }
            else if (rtype == 5)
            {
                bx = 1;
                // The body skips each text's 6-int header, and textdatapast255 steps over its
                // characters.
                for (; textdata[bx] != NETNAMEMAPLEN; bx = textdatapast255(bx))
                {
                    bx += 6;
                }
                bx += room + 10;
                if (bx > 750000) retVal = 0;
            }
            else if (rtype == 6)
            {
                bx = 1;
                // fulldioverschem moves from one slibrary record to the next, so the loop body is
                // empty.
                for (; slibrary[bx] != NETNAMEMAPLEN; bx = fulldioverschem(bx))
                { }
                bx += room + 10;
                if (bx > 750000) retVal = 0;
            }
            else
            {
                MessageBox.Show("Fatal error at MMU.", "MMU.");
                retVal = 2;
            }
            return retVal;
        }

        /// <summary>
        /// Walks back from a point index in 4-int steps until it reaches a point whose flag field
        /// equals reset1, the marker of a track's first point. zx must sit on a point boundary
        /// inside a track, or the loop will not land on that marker.
        /// </summary>
        private int startoftrack(int zx)
        {
            while (trackdata[zx + 2] != reset1)
            {
                zx -= 4;
            }
            return zx;
        }

        /// <summary>
        /// Opens four slots at roomfor by moving every int from roomfor up to the index track65535
        /// returns four places higher. The copy runs from the top down, so each value moves before
        /// the step below overwrites it. The four slots at roomfor keep their old values until the
        /// caller writes the new point.
        /// </summary>
        private void trackmakeroom(int roomfor)
        {
            int bx = track65535();
            int dx = bx + 4;
            while (bx >= roomfor)
            {
                trackdata[dx] = trackdata[bx];
                dx--;
                bx--;
            }
        }

        /// <summary>
        /// Finds the first point of the track that holds trackmaxadd and sets set13 in the flag
        /// field of the point after it. The code keeps per-track flags in that slot, and set8
        /// selection lives there too.
        /// </summary>
        private void hatchtrackmaxadd()
        {
            int bx = trackmaxadd;
            while (trackdata[bx + 2] != reset1)
            {
                bx -= 4;
            }
            trackdata[bx + 4 + 2] = (int)(trackdata[bx + 4 + 2] | set13);
        }

        /// <summary>
        /// Loads nexttrackwidth from field 3 of the point after trackmaxadd. When that slot is the
        /// reset0 track end there is no next point, so field 3 of the point at trackmaxadd is used
        /// instead.
        /// </summary>
        private void gettrackattributes()
        {
            int bx = trackmaxadd;
            bx += 4;
            int dx = trackdata[bx];
            int si = trackdata[bx + 3];
            if (dx == reset0)
            {
                nexttrackwidth = trackdata[bx + 3 - 4];
                return;
            }
            nexttrackwidth = si;
        }

        /// <summary>
        /// Returns 1 when (x, y) lies in the window minxeen2..maxxeen2 by minyeen2..maxyeen2, edges
        /// included, and 0 otherwise.
        /// </summary>
        private int posonscreenq(int x, int y)
        {
            int retVal = 1;
            if (x > maxxeen2) retVal = 0;
            if (x < minxeen2) retVal = 0;
            if (y > maxyeen2) retVal = 0;
            if (y < minyeen2) retVal = 0;
            return retVal;
        }

        /// <summary>
        /// Repositions the number (fields 4, 5) and the name (fields 8, 9) of the pin at conmaxadd
        /// against its anchor. Angles 0 and 2 move them along x, and angles 1 and 3 along y. Each
        /// label stays on its side of the anchor. On one side it sits 75 units away; on the other
        /// it moves a further (size+1)*mode_movevalue for each character past the first.
        /// </summary>
        private void autoadjustpinatconmaxadd()
        {
            int al = condata[conmaxadd + 7];
            int si;
            if (al == 0)
            {
                si = condata[conmaxadd + 4];
                // lengthdec gives the digit count minus one, so a one-digit number gets only the
                // 75 gap. With anchor x 1000, number 7 lands at 925. Number 42 with size 0 and
                // mode_movevalue 10 lands at 1000 - 10 - 75 = 915.
                if (si <= condata[conmaxadd])
                    si = condata[conmaxadd] - (condata[conmaxadd + 3] + 1) * mode_movevalue * lengthdec(condata[conmaxadd + 6]) - 75;
                // This tests the value the previous line may have just written. A label already
                // placed at or below the anchor is left there, and one above it is set to anchor
                // plus 75.
                if (si > condata[conmaxadd])
                    si = condata[conmaxadd] + 75;
                condata[conmaxadd + 4] = si;
                si = condata[conmaxadd + 8];
                if (si <= condata[conmaxadd])
                    si = condata[conmaxadd] - (condata[conmaxadd + 3] + 1) * mode_movevalue * lengthstringcondata(conmaxadd) - 75;
                if (si > condata[conmaxadd])
                    si = condata[conmaxadd] + 75;
                condata[conmaxadd + 8] = si;
            }
            // Angle 2 mirrors angle 0. Labels right of the anchor get the length-based push, and
            // labels at or left of it sit 75 units to the left.
            if (al == 2)
            {
                si = condata[conmaxadd + 4];
                if (si > condata[conmaxadd])
                    si = condata[conmaxadd] + (condata[conmaxadd + 3] + 1) * mode_movevalue * lengthdec(condata[conmaxadd + 6]) + 75;
                if (si <= condata[conmaxadd])
                    si = condata[conmaxadd] - 75;
                condata[conmaxadd + 4] = si;
                si = condata[conmaxadd + 8];
                if (si > condata[conmaxadd])
                    si = condata[conmaxadd] + (condata[conmaxadd + 3] + 1) * mode_movevalue * lengthstringcondata(conmaxadd) + 75;
                if (si <= condata[conmaxadd])
                    si = condata[conmaxadd] - 75;
                condata[conmaxadd + 8] = si;
            }
            int di;
            // Angles 1 and 3 apply the same rules to the y fields 5 and 9. Angle 1 pushes labels
            // at or below the anchor's y, and angle 3 pushes those above it.
            if (al == 1)
            {
                di = condata[conmaxadd + 5];
                if (di <= condata[conmaxadd + 1])
                    di = condata[conmaxadd + 1] - (condata[conmaxadd + 3] + 1) * mode_movevalue * lengthdec(condata[conmaxadd + 6]) - 75;
                if (di > condata[conmaxadd + 1])
                    di = condata[conmaxadd + 1] + 75;
                condata[conmaxadd + 5] = di;
                di = condata[conmaxadd + 9];
                if (di <= condata[conmaxadd + 1])
                    di = condata[conmaxadd + 1] - (condata[conmaxadd + 3] + 1) * mode_movevalue * lengthstringcondata(conmaxadd) - 75;
                if (di > condata[conmaxadd + 1])
                    di = condata[conmaxadd + 1] + 75;
                condata[conmaxadd + 9] = di;
            }
            if (al == 3)
            {
                di = condata[conmaxadd + 5];
                if (di > condata[conmaxadd + 1])
                    di = condata[conmaxadd + 1] + (condata[conmaxadd + 3] + 1) * mode_movevalue * lengthdec(condata[conmaxadd + 6]) + 75;
                if (di <= condata[conmaxadd + 1])
                    di = condata[conmaxadd + 1] - 75;
                condata[conmaxadd + 5] = di;
                di = condata[conmaxadd + 9];
                if (di > condata[conmaxadd + 1])
                    di = condata[conmaxadd + 1] + (condata[conmaxadd + 3] + 1) * mode_movevalue * lengthstringcondata(conmaxadd) + 75;
                if (di <= condata[conmaxadd + 1])
                    di = condata[conmaxadd + 1] - 75;
                condata[conmaxadd + 9] = di;
            }
        }

        /// <summary>
        /// Builds the status-bar text for the next pin from the angle code times 90 and the size
        /// code. Example: angle 3 and size 1 give " Angle=270 Size=1 ".
        /// </summary>
        private void pininfo()
        {
            string str = " ";
            int bx = nextpinangle;
            int si = bx * 90;
            str = str + "Angle=" + Convert.ToString(si) + " ";
            si = nextpinsize;
            str = str + "Size=" + Convert.ToString(si) + " ";
            statusbar2str = str;
        }

        /// <summary>
        /// Makes the current pin's anchor the origin that repeat and shift offsets are measured
        /// from.
        /// </summary>
        private void setpinoriginxy()
        {
            originx = condata[conmaxadd];
            originy = condata[conmaxadd + 1];
        }

        /// <summary>
        /// Copies the current pin's size (low two bits of field 3) and angle code (low two bits of
        /// field 7) into the values used for the next pin.
        /// </summary>
        private void getpinattributes()
        {
            int bx = conmaxadd;
            int ax = condata[bx + 3];
            nextpinsize = ax & 3;
            ax = condata[bx + 7];
            nextpinangle = ax & 3;
        }

        /// <summary>
        /// Appends a copy of each selected item, moved by (tracksx - originx, tracksy - originy),
        /// and leaves the originals in place. dummyrepeat must pass first. Its 0 means a point
        /// would leave the field and is reported here. Its 2 means an array lacks room and was
        /// already reported. Either way this method returns 1; it returns 0 on success.
        /// </summary>
        private int repeatblock(int tracksx, int tracksy)
        {
            int bx, si, di, dx, cx, src, dst;
            int retVal = 0;
            cx = dummyrepeat(tracksx, tracksy);
            if (cx == 0)
            {
                MessageBox.Show("Function out of range.", "Blockmode.");
                retVal = 1;
            }
            else if (cx != 1)
            {
                retVal = 1;
            }
            else
            {
                statusbar1str = "Repeating. Please wait.";
                si = 1;
                // Each copy goes to the current end of the list, which this loop then reaches.
                // Clearing set8 on the copy is what stops it from being copied again.
                for (; refdata[si] != NETNAMEMAPLEN; si += 3)
                {
                    if ((refdata[si + 2] & set8) != 0)
                    {
                        // The terminator is searched again for every copy because the list has
                        // just grown.
                        di = 1;
                        while (refdata[di] != NETNAMEMAPLEN) di += 3;
                        src = si;
                        dst = di;
                        for (cx = 1; cx <= 3; cx++)
                        {
                            refdata[dst] = refdata[src];
                            src++;
                            dst++;
                        }
                        // Cursor offset from the origin; dummyrepeat already checked the same
                        // offset for each selected reference.
                        cx = tracksy - originy;
                        dx = tracksx - originx;
                        refdata[di] = refdata[si] + dx;
                        refdata[di + 1] = refdata[si + 1] + cx;
                        // The copy keeps the other flag bits but starts unselected.
                        refdata[di + 2] = refdata[si + 2] & reset8;
                        di += 3;
                        refdata[di] = NETNAMEMAPLEN;
                    }
                }
                // A track's selection is read from the set8 bit in its second point's flag field,
                // where selectitems puts it.
                si = 1;
                while (trackdata[si] != NETNAMEMAPLEN)
                {
                    if ((trackdata[si + 4 + 2] & set8) != 0)
                    {
                        // Each selected track is appended point by point at the index track65535
                        // returns. Its offset goes through snapax, so track copies move by the
                        // snapped offset while texts, pins and references move by the raw one.
                        bx = track65535();
                        while (trackdata[si] != reset0)
                        {
                            for (cx = 0; cx <= 3; cx++) trackdata[bx + cx] = trackdata[si + cx];
                            cx = snapax(tracksy - originy);
                            dx = snapax(tracksx - originx);
                            trackdata[bx] = trackdata[si] + dx;
                            trackdata[bx + 1] = trackdata[si + 1] + cx;
                            trackdata[bx + 2] = trackdata[si + 2];
                            // The first point's flag field holds the reset1 marker that
                            // startoftrack looks for, so it is copied unchanged; every later point
                            // loses set8.
                            if (trackdata[si + 2] != reset1) trackdata[bx + 2] = trackdata[bx + 2] & reset8;
                            si += 4;
                            bx += 4;
                        }
                        // Closes the new track with reset0 and writes the list terminator after
                        // it.
                        trackdata[bx] = reset0;
                        trackdata[bx + 1] = NETNAMEMAPLEN;
                    }
                    while (trackdata[si] != reset0) si++;
                    si++;
                }
                si = 1;
                for (; textdata[si] != NETNAMEMAPLEN; si = textdatapast255(si))
                {
                    if ((textdata[si + 2] & set8) != 0)
                    {
                        // text65535 returns the terminator index. The 6-int header is copied there
                        // first, then its position and flags are adjusted.
                        di = text65535();
                        src = si;
                        dst = di;
                        for (cx = 1; cx <= 6; cx++)
                        {
                            textdata[dst] = textdata[src];
                            src++;
                            dst++;
                        }
                        textdata[di] = textdata[si] + (tracksx - originx);
                        textdata[di + 1] = textdata[si + 1] + (tracksy - originy);
                        textdata[di + 2] = textdata[si + 2] & reset8;
                        src = si + 6;
                        dst = di + 6;
                        // Copies the characters and then the 255 marker itself, so the copy is a
                        // whole record before a new terminator goes after it.
                        while (textdata[src] != 255)
                        {
                            textdata[dst] = textdata[src];
                            src++;
                            dst++;
                        }
                        textdata[dst] = textdata[src];
                        dst++;
                        textdata[dst] = NETNAMEMAPLEN;
                    }
                    si += 6;
                }
                si = 1;
                for (; condata[si] != NETNAMEMAPLEN; si = condatapast255(si))
                {
                    if ((condata[si + 2] & set8) != 0)
                    {
                        // con65535 gives the append point. The 10 header ints and the 255-ended
                        // name are copied before any field is changed.
                        di = con65535();
                        src = si;
                        dst = di;
                        for (cx = 1; cx <= 10; cx++)
                        {
                            condata[dst] = condata[src];
                            dst++;
                            src++;
                        }
                        while (condata[src] != 255)
                        {
                            condata[dst] = condata[src];
                            dst++;
                            src++;
                        }
                        condata[dst] = condata[src];
                        dst++;
                        condata[dst] = NETNAMEMAPLEN;
                        // The anchor, number position and name position all move by the same
                        // offset, so the labels keep their place against the pin. Size and angle
                        // come over unchanged.
                        condata[di] = condata[si] + (tracksx - originx);
                        condata[di + 1] = condata[si + 1] + (tracksy - originy);
                        condata[di + 2] = condata[si + 2] & reset8;
                        condata[di + 4] = condata[si + 4] + (tracksx - originx);
                        condata[di + 5] = condata[si + 5] + (tracksy - originy);
                        // This is called after the copy is in the list, with the source's number
                        // still in field 6. That number therefore counts as taken, and the copy
                        // gets the lowest free number instead.
                        condata[di + 6] = uniquepinnumber();
                        condata[di + 8] = condata[si + 8] + (tracksx - originx);
                        condata[di + 9] = condata[si + 9] + (tracksy - originy);
                    }
                    si += 10;
                }
                // seperend is fixed before copying, so separators appended by this loop are never
                // copied again. Separators carry no flag, so one is repeated when its y lies in
                // bstarty..bendy, edges included.
                int seperend = 1;
                while (seperdata[seperend] != NETNAMEMAPLEN) seperend++;
                si = 1;
                for (; seperdata[si] != NETNAMEMAPLEN; si++)
                {
                    if (seperdata[si] >= bstarty && seperdata[si] <= bendy && si < seperend)
                    {
                        di = 1;
                        while (seperdata[di] != NETNAMEMAPLEN) di++;
                        src = si;
                        dst = di;
                        for (cx = 1; cx <= 1; cx++)
                        {
                            seperdata[dst] = seperdata[src];
                            src++;
                            dst++;
                        }
                        cx = tracksy - originy;
                        // Only y gets the offset, since a separator is a y value alone.
                        seperdata[di] = seperdata[si] + cx;
                        di++;
                        seperdata[di] = NETNAMEMAPLEN;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Clears all selection, then sets set8 on each track, text, pin and reference whose anchor
        /// lies in the block box. A track is judged by its first point only, and its flag goes in
        /// the second point's flag field. The value and the separators are never flagged.
        /// </summary>
        private void selectitems()
        {
            deselectitems();
            int si = 1;
            while (trackdata[si] != NETNAMEMAPLEN)
            {
                if (dxcxinsideboxq(trackdata[si], trackdata[si + 1]) != 0) trackdata[si + 4 + 2] = (int)(trackdata[si + 4 + 2] | set8);
                while (trackdata[si] != reset0) si += 4;
                si++;
            }
            si = 1;
            for (; textdata[si] != NETNAMEMAPLEN; si = textdatapast255(si))
            {
                if (dxcxinsideboxq(textdata[si], textdata[si + 1]) != 0) textdata[si + 2] = (int)(textdata[si + 2] | set8);
                si += 6;
            }
            si = 1;
            for (; condata[si] != NETNAMEMAPLEN; si = condatapast255(si))
            {
                if (dxcxinsideboxq(condata[si], condata[si + 1]) != 0) condata[si + 2] = (int)(condata[si + 2] | set8);
                si += 10;
            }
            si = 1;
            while (refdata[si] != NETNAMEMAPLEN)
            {
                if (dxcxinsideboxq(refdata[si], refdata[si + 1]) != 0) refdata[si + 2] = (int)(refdata[si + 2] | set8);
                si += 3;
            }
        }

        /// <summary>
        /// Clears set8 on every track, text, pin and reference, in the same flag fields selectitems
        /// sets.
        /// </summary>
        private void deselectitems()
        {
            int si = 1;
            while (trackdata[si] != NETNAMEMAPLEN)
            {
                trackdata[si + 4 + 2] = (int)(trackdata[si + 4 + 2] & reset8);
                while (trackdata[si] != reset0) si += 4;
                si++;
            }
            si = 1;
            for (; textdata[si] != NETNAMEMAPLEN; si = textdatapast255(si))
            {
                textdata[si + 2] = (int)(textdata[si + 2] & reset8);
                si += 6;
            }
            si = 1;
            for (; condata[si] != NETNAMEMAPLEN; si = condatapast255(si))
            {
                condata[si + 2] = (int)(condata[si + 2] & reset8);
                si += 10;
            }
            si = 1;
            while (refdata[si] != NETNAMEMAPLEN)
            {
                refdata[si + 2] = (int)(refdata[si + 2] & reset8);
                si += 3;
            }
        }

        /// <summary>
        /// Returns 1 when (dx, cx) lies in the block box, edges included, and 0 otherwise. The
        /// corners are ordered first, so the test works whichever corner was set first. Example:
        /// bstarty 500 and bendy 100 accept any cx from 100 to 500.
        /// </summary>
        private int dxcxinsideboxq(int dx, int cx)
        {
            int si;
            int retVal = 0;
            int ax = bstarty;
            int bx = bendy;
            if (ax < bx)
            {
                si = bx;
                bx = ax;
                ax = si;
            }
            if (cx >= bx && cx <= ax)
            {
                ax = bstartx;
                bx = bendx;
                if (ax < bx)
                {
                    si = bx;
                    bx = ax;
                    ax = si;
                }
                if (dx >= bx && dx <= ax)
                    retVal = 1;
            }
            return retVal;
        }

        /// <summary>
        /// Returns 1 when globaldx and globalcx both lie in LOWERLIMIT..UPPERLIMIT, edges included.
        /// Callers pass the point through these shared fields rather than as arguments.
        /// </summary>
        private int globaldxcxonfieldq()
        {
            int retVal = 0;
            if (globalcx >= LOWERLIMIT && globalcx <= UPPERLIMIT &&
                globaldx >= LOWERLIMIT && globaldx <= UPPERLIMIT)
                retVal = 1;
            return retVal;
        }

        /// <summary>
        /// Dry run for repeatblock that changes no item. It checks that the four block corners and
        /// each selected reference, text anchor, track point and pin anchor stay on the field after
        /// the offset, and returns 0 at the first one that does not. For each type it sums the ints
        /// the copies need and asks mmu for room, returning 2 after a message when there is none.
        /// It returns 1 when every check passes, leaving globaldx and globalcx at the last point
        /// tested.
        /// </summary>
        private int dummyrepeat(int tracksx, int tracksy)
        {
            int si, bx, ax, di;
            ax = tracksx - originx;
            bx = tracksy - originy;
            globaldx = bstartx + ax;
            globalcx = bstarty + bx;
            if (globaldxcxonfieldq() == 0) return 0;
            globaldx = bstartx + ax;
            globalcx = bendy + bx;
            if (globaldxcxonfieldq() == 0) return 0;
            globaldx = bendx + ax;
            globalcx = bstarty + bx;
            if (globaldxcxonfieldq() == 0) return 0;
            globaldx = bendx + ax;
            globalcx = bendy + bx;
            if (globaldxcxonfieldq() == 0) return 0;
            si = 1;
            ax = 0;
            for (; refdata[si] != NETNAMEMAPLEN; si += 3)
            {
                if ((refdata[si + 2] & set8) != 0)
                {
                    // Each reference copy takes three ints.
                    ax += 3;
                    globaldx = refdata[si] + (tracksx - originx);
                    globalcx = refdata[si + 1] + (tracksy - originy);
                    if (globaldxcxonfieldq() == 0) return 0;
                }
            }
            if (mmu(ax, 4) != 1)
            {
                MessageBox.Show("No room for reference.", "Blockmode.");
                return 2;
            }
            si = 1;
            ax = 0;
            for (; textdata[si] != NETNAMEMAPLEN; si = textdatapast255(si))
            {
                if ((textdata[si + 2] & set8) != 0)
                {
                    // A text copy needs its 6-int header, one int per character and one for the
                    // 255 marker. Example: "AB" needs 6 + 2 + 1 = 9.
                    ax += 6;
                    globaldx = textdata[si] + (tracksx - originx);
                    globalcx = textdata[si + 1] + (tracksy - originy);
                    if (globaldxcxonfieldq() == 0) return 0;
                    di = si + 6;
                    while (textdata[di] != 255)
                    {
                        di++;
                        ax++;
                    }
                    ax++;
                }
                si += 6;
            }
            if (mmu(ax, 5) != 1)
            {
                MessageBox.Show("No room for text.", "Blockmode.");
                return 2;
            }
            si = 1;
            ax = 0;
            while (trackdata[si] != NETNAMEMAPLEN)
            {
                if ((trackdata[si + 4 + 2] & set8) != 0)
                {
                    // Every point of a selected track is range-checked, not just the first. Each
                    // point needs four ints, plus one more per track for its reset0.
                    di = si;
                    while (trackdata[di] != reset0)
                    {
                        globaldx = trackdata[di] + (tracksx - originx);
                        globalcx = trackdata[di + 1] + (tracksy - originy);
                        if (globaldxcxonfieldq() == 0) return 0;
                        di += 4;
                        ax += 4;
                    }
                    ax++;
                }
                while (trackdata[si] != reset0) si += 4;
                si++;
            }
            if (mmu(ax, 1) != 1)
            {
                MessageBox.Show("No room for line.", "Blockmode.");
                return 2;
            }
            ax = 0;
            si = 1;
            for (; condata[si] != NETNAMEMAPLEN; si = condatapast255(si))
            {
                if ((condata[si + 2] & set8) != 0)
                {
                    globaldx = condata[si] + (tracksx - originx);
                    globalcx = condata[si + 1] + (tracksy - originy);
                    if (globaldxcxonfieldq() == 0) return 0;
                    // A pin needs 10 header ints, its name characters and the 255 marker. Only its
                    // anchor is range-checked, not its number or name position.
                    di = si + 10;
                    ax += 10;
                    while (condata[di] != 255)
                    {
                        di++;
                        ax++;
                    }
                    ax++;
                }
                si += 10;
            }
            if (mmu(ax, 3) != 1)
            {
                MessageBox.Show("No room for pin.", "Blockmode.");
                return 2;
            }
            // Counts separators with y above bstarty and at most bendy, one int each.
            si = 1;
            ax = 0;
            while (seperdata[si] != NETNAMEMAPLEN)
            {
                if (seperdata[si] > bstarty && seperdata[si] <= bendy)
                {
                    ax++;
                }
                si++;
            }
            if (mmu(ax, 2) != 1)
            {
                MessageBox.Show("No room for seperator.", "Blockmode.");
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// Makes the value's position the origin for offsets.
        /// </summary>
        private void valueoriginxy()
        {
            originx = valuex;
            originy = valuey;
        }

        /// <summary>
        /// Makes the anchor of the text at textmaxadd the origin for offsets.
        /// </summary>
        private void settextoriginxy()
        {
            originx = textdata[textmaxadd];
            originy = textdata[textmaxadd + 1];
        }

        /// <summary>
        /// Builds the status-bar text for the next text: width, angle code times 90, size, and the
        /// word Flipped when the flip bit is set.
        /// </summary>
        private void textinfo()
        {
            string str = " ";
            var val = nexttextwidth;
            str = str + " Width=" + Convert.ToString(val) + " ";
            int bx = nexttextangle;
            int si = bx * 90;
            str = str + "Angle=" + Convert.ToString(si) + " ";
            val = nexttextsize;
            str = str + "Size=" + Convert.ToString(val) + " ";
            bx = nexttextflip;
            if (bx != 0) str += "Flipped ";
            statusbar2str = str;
        }

        /// <summary>
        /// Reads the current text's width (field 5), angle code (low two bits of field 4), size
        /// (field 3) and flip bit (set11 of the flags) into the next-text values. nexttextflip
        /// keeps the masked bit, so when flipped it holds that bit's value, not 1.
        /// </summary>
        private void gettextattributes()
        {
            int bx = textmaxadd;
            nexttextwidth = textdata[bx + 5];
            int ax = textdata[bx + 4];
            nexttextangle = ax & 3;
            nexttextsize = textdata[bx + 3];
            ax = textdata[bx + 2];
            nexttextflip = ax & set11;
        }

        /// <summary>
        /// Moves the block contents in place by (tracksx - originx, tracksy - originy). If
        /// dummyshiftok finds the moved origin or a moved box corner off the field, it reports,
        /// returns 1 and changes nothing. Otherwise it moves the origin, the items and the box, and
        /// returns 0. Tracks, texts and pins move when set8 is set. References and the value move
        /// when they lie in the box, and separators do not move.
        /// </summary>
        private int shiftblock(int tracksx, int tracksy)
        {
            int si, bx;
            int retVal = 0;
            // Kept in fields rather than locals because dummyshiftok reads them.
            blockshiftx = tracksx - originx;
            blockshifty = tracksy - originy;
            if (dummyshiftok() != 0)
            {
                MessageBox.Show("Function out of range.", "Blockmode");
                retVal = 1;
            }
            else
            {
                originx += blockshiftx;
                originy += blockshifty;
                si = 1;
                // References and the value are tested against the box before the box itself moves
                // at the end; moving the box first would test them against the shifted area.
                while (refdata[si] != NETNAMEMAPLEN)
                {
                    globaldx = refdata[si];
                    globalcx = refdata[si + 1];
                    if (dxcxinsideboxq(globaldx, globalcx) != 0)
                    {
                        refdata[si] += blockshiftx;
                        refdata[si + 1] += blockshifty;
                    }
                    si += 3;
                }
                if (dxcxinsideboxq(valuex, valuey) != 0)
                {
                    valuex += blockshiftx;
                    valuey += blockshifty;
                }
                si = 1;
                while (trackdata[si] != NETNAMEMAPLEN)
                {
                    // The track's selection bit is read once from its second point, then applied
                    // to every point, the first included.
                    if ((trackdata[si + 4 + 2] & set8) != 0)
                        bx = 1;
                    else
                        bx = 0;
                    while (trackdata[si] != reset0)
                    {
                        if (bx != 0)
                        {
                            trackdata[si] += blockshiftx;
                            trackdata[si + 1] += blockshifty;
                        }
                        si += 4;
                    }
                    si++;
                }
                si = 1;
                for (; textdata[si] != NETNAMEMAPLEN; si = textdatapast255(si))
                {
                    if ((textdata[si + 2] & set8) != 0)
                    {
                        textdata[si] += blockshiftx;
                        textdata[si + 1] += blockshifty;
                    }
                    si += 6;
                }
                si = 1;
                for (; condata[si] != NETNAMEMAPLEN; si = condatapast255(si))
                {
                    // A pin's number and name positions move with its anchor.
                    if ((condata[si + 2] & set8) != 0)
                    {
                        condata[si] += blockshiftx;
                        condata[si + 1] += blockshifty;
                        condata[si + 4] += blockshiftx;
                        condata[si + 5] += blockshifty;
                        condata[si + 8] += blockshiftx;
                        condata[si + 9] += blockshifty;
                    }
                    si += 10;
                }
                // The box follows its contents, so the selection stays on the moved items for
                // later shifts or repeats.
                bstartx += blockshiftx;
                bendx += blockshiftx;
                bstarty += blockshifty;
                bendy += blockshifty;
            }
            return retVal;
        }

        /// <summary>
        /// Returns 0 when the shifted origin and all four shifted box corners lie on the field, and
        /// 1 otherwise. That is the reverse of dummyrepeat, where 1 means success. Only these five
        /// points are tested, not individual items.
        /// </summary>
        private int dummyshiftok()
        {
            int retVal = 1;
            int dx = blockshiftx + originx;
            int cx = blockshifty + originy;
            globaldx = dx;
            globalcx = cx;
            if (globaldxcxonfieldq() != 0)
            {
                dx = bstartx + blockshiftx;
                cx = bstarty + blockshifty;
                globaldx = dx;
                globalcx = cx;
                if (globaldxcxonfieldq() != 0)
                {
                    dx = bstartx + blockshiftx;
                    cx = bendy + blockshifty;
                    globaldx = dx;
                    globalcx = cx;
                    if (globaldxcxonfieldq() != 0)
                    {
                        dx = bendx + blockshiftx;
                        cx = bstarty + blockshifty;
                        globaldx = dx;
                        globalcx = cx;
                        if (globaldxcxonfieldq() != 0)
                        {
                            dx = bendx + blockshiftx;
                            cx = bendy + blockshifty;
                            globaldx = dx;
                            globalcx = cx;
                            if (globaldxcxonfieldq() != 0)
                            {
                                retVal = 0;
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Same effect as valueoriginxy: the value's position becomes the origin.
        /// </summary>
        private void setvalueoriginxy()
        {
            originx = valuex;
            originy = valuey;
        }

        /// <summary>
        /// Returns the count of decimal digits minus one for a positive value: 7 gives 0, 42 gives
        /// 1 and 123 gives 2. Zero or a negative value gives -1.
        /// </summary>
        private int lengthdec(int ax)
        {
            int retVal = -1;
            while (ax > 0)
            {
                ax /= 10;
                retVal++;
            }
            return retVal;
        }

        /// <summary>
        /// Returns the length minus one of the pin name that follows the 10-int header at si: "CLK"
        /// gives 2 and an empty name gives -1. The name must end in 255.
        /// </summary>
        private int lengthstringcondata(int si)
        {
            int retVal = -1;
            si += 10;
            while (condata[si] != 255)
            {
                retVal++;
                si++;
            }
            return retVal;
        }

        /// <summary>
        /// Returns the index of textdata's terminator, where a new text record can go. It steps
        /// over each record's 6-int header and 255-ended characters, and an empty list gives 1.
        /// </summary>
        private int text65535()
        {
            int retVal = 1;
            while (textdata[retVal] != NETNAMEMAPLEN)
            {
                retVal += 6;
                while (textdata[retVal] != 255) retVal++;
                retVal++;
            }
            return retVal;
        }

        /// <summary>
        /// Does the same for condata: it skips the 10-int header and lets condatapast255 step over
        /// the name. An empty list gives 1.
        /// </summary>
        private int con65535()
        {
            int retVal = 1;
            for (; condata[retVal] != NETNAMEMAPLEN; retVal = condatapast255(retVal))
            {
                retVal += 10;
            }
            return retVal;
        }

        /// <summary>
        /// Builds a new right-click menu for the current mode and installs it as the form's
        /// ContextMenuStrip, so the menu reflects the mode when this runs. Items appear in the
        /// order they are added. The starred title lines have no handler, so clicking them does
        /// nothing. A mode with no branch here gets an empty menu.
        /// </summary>
        private void cms_Opening(object sender)
        {
            ContextMenuStrip cms = new ContextMenuStrip();
            ContextMenuStrip cm = new ContextMenuStrip();
            string ax;
            cms.Items.Clear();
            ax = "No options";
            cms.Items.Add(ax);

            // Mode 0 is the main menu, and each entry is tied to its click handler here. The F-key
            // names are only label text; no keys are bound in this method.
            if (mode == 0)
            {
                ax = "*** Main Menu ***";
                cm.Items.Add(ax);
                ax = "F1 Edit line";
                cm.Items.Add(ax, null, new EventHandler(f1editlineclick));
                ax = "F2 New line";
                cm.Items.Add(ax, null, new EventHandler(f2newlineclick));
                ax = "F3 Edit seperator";
                cm.Items.Add(ax, null, new EventHandler(f3editseparatorclick));
                ax = "F4 New seperator";
                cm.Items.Add(ax, null, new EventHandler(f4newseperatorclick));
                ax = "F5 Edit text";
                cm.Items.Add(ax, null, new EventHandler(f5edittextclick));
                ax = "F6 New text";
                cm.Items.Add(ax, null, new EventHandler(f6newtextclick));
                ax = "F7 Edit pin";
                cm.Items.Add(ax, null, new EventHandler(f7editpinclick));
                ax = "F8 New pin";
                cm.Items.Add(ax, null, new EventHandler(f8newpinclick));
                ax = "F9 Blockmode";
                cm.Items.Add(ax, null, new EventHandler(f9blockmodeclick));
                ax = "Edit reference";
                cm.Items.Add(ax, null, new EventHandler(editreferenceclick));
                ax = "New reference";
                cm.Items.Add(ax, null, new EventHandler(newreferenceclick));
                ax = "Edit value";
                cm.Items.Add(ax, null, new EventHandler(editvalueclick));
                ax = "Status";
                cm.Items.Add(ax, null, new EventHandler(statusclick));
                ax = "Re-Align definition";
                cm.Items.Add(ax, null, new EventHandler(realigndefinitionclick));
            }
            if (mode == 3)
            {
                ax = "*** Edit line ***";
                cm.Items.Add(ax);
                ax = "Back one segment";
                cm.Items.Add(ax, null, new EventHandler(linebackclick));
                ax = "Current segment";
                cm.Items.Add(ax, null, new EventHandler(linecurrentclick));
                ax = "Delete segment";
                cm.Items.Add(ax, null, new EventHandler(linedeleteclick));
                ax = "End segment";
                cm.Items.Add(ax, null, new EventHandler(lineendclick));
                ax = "Home segment";
                cm.Items.Add(ax, null, new EventHandler(linehomeclick));
                ax = "Invert";
                cm.Items.Add(ax, null, new EventHandler(lineinvertclick));
                ax = "Make arc from track";
                cm.Items.Add(ax, null, new EventHandler(linecircleclick));
                ax = "Kill whole line";
                cm.Items.Add(ax, null, new EventHandler(linekillclick));
                ax = "Next segment";
                cm.Items.Add(ax, null, new EventHandler(linenextclick));
                ax = "Repeat line";
                cm.Items.Add(ax, null, new EventHandler(linerepeatclick));
                ax = "Shift line";
                cm.Items.Add(ax, null, new EventHandler(lineshiftclick));
                ax = "Line width";
                cm.Items.Add(ax, null, new EventHandler(linelinewidthtclick));
                ax = "Segment width";
                cm.Items.Add(ax, null, new EventHandler(linesegmentwidthtclick));
            }
            if (mode == 5)
            {
                ax = "*** Edit text ***";
                cm.Items.Add(ax);
                ax = "Attributes";
                cm.Items.Add(ax, null, new EventHandler(textattrclick));
                ax = "Current";
                cm.Items.Add(ax, null, new EventHandler(textcurrentclick));
                ax = "Delete";
                cm.Items.Add(ax, null, new EventHandler(textdeleteclick));
                ax = "Flip";
                cm.Items.Add(ax, null, new EventHandler(textflipclick));
                ax = "Move";
                cm.Items.Add(ax, null, new EventHandler(textmoveclick));
                ax = "Repeat";
                cm.Items.Add(ax, null, new EventHandler(textrepeatclick));
            }
            if (mode == 4)
            {
                ax = "*** Edit pin ***";
                cm.Items.Add(ax);
                ax = "Attributes";
                cm.Items.Add(ax, null, new EventHandler(pinsattrclick));
                ax = "Current";
                cm.Items.Add(ax, null, new EventHandler(pinscurrentclick));
                ax = "Delete";
                cm.Items.Add(ax, null, new EventHandler(pinsdeleteclick));
                ax = "Move pin number";
                cm.Items.Add(ax, null, new EventHandler(pinsmovepinnumberclick));
                ax = "Move pin name";
                cm.Items.Add(ax, null, new EventHandler(pinsmovepinnameclick));
                ax = "Move whole pin";
                cm.Items.Add(ax, null, new EventHandler(pinsmovewholepinclick));
                ax = "All pin size";
                cm.Items.Add(ax, null, new EventHandler(pinsallpinsizeclick));
                ax = "Repeat whole pin";
                cm.Items.Add(ax, null, new EventHandler(pinsrepeatclick));
                ax = "Mirror in x direction";
                cm.Items.Add(ax, null, new EventHandler(pinsmirrorxclick));
                ax = "Mirror in y direction";
                cm.Items.Add(ax, null, new EventHandler(pinsmirroryclick));
                ax = "Auto adjust pin name and number";
                cm.Items.Add(ax, null, new EventHandler(autoadjustpinclick));
            }
            if (mode == 6)
            {
                ax = "*** Edit reference ***";
                cm.Items.Add(ax);
                ax = "Current";
                cm.Items.Add(ax, null, new EventHandler(refcurrclick));
                ax = "Delete";
                cm.Items.Add(ax, null, new EventHandler(refdeleteclick));
                ax = "Move";
                cm.Items.Add(ax, null, new EventHandler(refmoveclick));
                ax = "Repeat";
                cm.Items.Add(ax, null, new EventHandler(refrepeatclick));
                ax = "Reference type name";
                cm.Items.Add(ax, null, new EventHandler(reftypeclick));
                ax = "Change reference names";
                cm.Items.Add(ax, null, new EventHandler(refnamesclick));
            }
            if (mode == 7)
            {
                ax = "*** Edit seperator ***";
                cm.Items.Add(ax);
                ax = "Current";
                cm.Items.Add(ax, null, new EventHandler(sepercurrclick));
                ax = "Delete";
                cm.Items.Add(ax, null, new EventHandler(seperdeleteclick));
                ax = "Repeat";
                cm.Items.Add(ax, null, new EventHandler(seperrepeatclick));
            }
            if (mode == mode_editvalue)
            {
                ax = "*** Edit value ***";
                cm.Items.Add(ax);
                ax = "Current";
                cm.Items.Add(ax, null, new EventHandler(valuecurrclick));
                ax = "Move";
                cm.Items.Add(ax, null, new EventHandler(valuemoveclick));
            }
            if (mode == 8)
            {
                ax = "*** Blockmode ***";
                cm.Items.Add(ax);
                ax = "Rotate anticlockwise";
                cm.Items.Add(ax, null, new EventHandler(blockanticlick));
                ax = "Current";
                cm.Items.Add(ax, null, new EventHandler(blockcurrclick));
                ax = "Erase";
                cm.Items.Add(ax, null, new EventHandler(blockeraseclick));
                ax = "Rotate clockwise";
                cm.Items.Add(ax, null, new EventHandler(blockclockclick));
                ax = "Set origin";
                cm.Items.Add(ax, null, new EventHandler(blockoriginclick));
                ax = "Print";
                cm.Items.Add(ax, null, new EventHandler(blockprinterclick));
                ax = "Repeat";
                cm.Items.Add(ax, null, new EventHandler(blockrepeatclick));
                ax = "Shift";
                cm.Items.Add(ax, null, new EventHandler(blockshiftclick));
            }
            // Replaces whatever menu the form held before.
            this.ContextMenuStrip = cm;
        }

        /// <summary>
        /// Shows a plain "test" message box. It has the EventHandler signature, so it can be hooked
        /// to a menu item.
        /// </summary>
        private void test(object sender, EventArgs e)
        {
            MessageBox.Show("test");
        }
    }
}
