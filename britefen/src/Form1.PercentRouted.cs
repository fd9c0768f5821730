using System;
using System.Windows.Forms;
using System.Media;
using Microsoft.Win32.SafeHandles;
using System.Drawing;

namespace britefen
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Returns 1 when any end of line1 equals any end of line2 exactly, checking all four
        /// pairings, and 0 otherwise; lines that cross or overlap without a shared end give 0.
        /// </summary>
        int tracksexactlyq() {
            if (line1x1 == line2x1 && line1y1 == line2y1) goto lbl_common;
            if (line1x1 == line2x2 && line1y1 == line2y2) goto lbl_common;
            if (line1x2 == line2x1 && line1y2 == line2y1) goto lbl_common;
            if (line1x2 == line2x2 && line1y2 == line2y2) goto lbl_common;
            return 0;

        lbl_common:
            return 1;
        }

        /// <summary>
        /// Returns 1 when doublehypot of the offset from (px1, py1) to (dx, cx) is at most
        /// allclearance plus the effective radii of line1 and line2, else 0. It also leaves the
        /// smaller axis distance in tracktwopointsax.
        /// </summary>
        int ztracktwopoints(int dx, int cx) {
            int changecorner;
            int xdiff;
            int ydiff;
            int ybigger;
            int hypot;
            int smallax;
            int clearanceandradius;
            int result;

            xdiff = Math.Abs(px1 - dx);
            ydiff = Math.Abs(py1 - cx);
            hypot = doublehypot(ydiff, xdiff);
            // On a tie, xdiff is kept, which then equals ydiff anyway.
            tracktwopointsax = xdiff;
            if (ydiff < xdiff) tracktwopointsax = ydiff;

            if (ydiff < xdiff) {
                smallax = ydiff;
                ybigger = xdiff;
            }
            else  {
                smallax = xdiff;
                ybigger = ydiff;
            }

            // With a nonzero line1shape and a diagonal offset, the radius becomes doublehypot(r,
            // small*r/big). For example r=10, xdiff=30, ydiff=40 gives 30*10/40 = 7 by integer
            // division, so doublehypot(10, 7) is used. Requiring both diffs to be nonzero also
            // keeps ybigger from being zero in the division.
            clearanceandradius = line1radius;
            if (line1shape != 0) {
                if (xdiff != 0 && ydiff != 0) {
                    clearanceandradius = doublehypot(line1radius, smallax * line1radius / ybigger);
                }
            }

            // Same stretching for line2's radius, driven by line2shape.
            changecorner = line2radius;
            if (line2shape != 0) {
                if (xdiff != 0 && ydiff != 0) {
                    changecorner = doublehypot(line2radius, smallax * line2radius / ybigger);
                }
            }
            result = 0;
            // The test is inclusive, so a distance exactly equal to the summed allowance still
            // returns 1.
            if (hypot <= allclearance + clearanceandradius + changecorner) result = 1;
            return result;
        }

        /// <summary>
        /// Counts points whose word 3 has set8 and not set11 and whose following point has zero in
        /// the low byte of word 2. Each point is paired with the next one, so a net's last point is
        /// only ever read as the "next" point.
        /// </summary>
        int trackslefttoroute() {
            int si;
            int count;
            si = 1;
            count = 0;
            while (trackdata[si] != 65535) {
                // Skips the 16-word net header so si lands on the first point.
                si += 16;
            lbl_route:
                if ((trackdata[si + 3] & set8) == 0) goto lbl_done;
                if ((trackdata[si + 3] & set11) != 0) goto lbl_done;

                if ((trackdata[si + 9 + 2] & 255) == 0) count += 1;
            lbl_done:
                si += 9;
                // The first point is tested before any terminator check, so each net needs at
                // least two points for this walk.
                if (trackdata[si + 9] != 65534) goto lbl_route;
                // Jumps over the net's last point and its 65534 terminator onto the next header.
                si += 9 + 1;
            }
            return count;
        }

        /// <summary>
        /// Reverses the order of the 9-word points of the track containing bx, in place.
        /// startoftrack gives the first point, the points are counted into segscount, and pairs are
        /// swapped outward from the middle. aqinvertphaseshift then re-aligns words 2 and 6 with
        /// the new order.
        /// </summary>
        void inverttrackebx(int bx) {
            int b;
            int si;
            int di;
            int count;
            int src;
            int dst;
            int al;
            int ah;

            bx = startoftrack(bx);
            // Kept in a field because aqinvertphaseshift and aqinvertmaxadd both work from this
            // start index.
            invertstartoftrack = bx;

            // Starts at 1 because the point at bx is counted before the loop looks ahead to the
            // next one.
            count = 1;
            while (trackdata[bx + 9] != 65534) {
                bx += 9;
                count += 1;
            }

            // aqinvertmaxadd mirrors trackmaxadd using this count, so it must run after this
            // method.
            segscount = count;
            // Even and odd counts differ only in where the two cursors start; an odd count leaves
            // the middle point in place.
            if ((count & 1) != 0) goto lbl_odd;

            bx = invertstartoftrack;

            // Even example with points P0..P3: si starts at P2 and di at P1. The first pass swaps
            // P1 and P2, the second swaps P0 and P3, and count goes from 2 to 0.
            bx += segscount / 2 * 9;
            si = bx;
            di = bx - 9;
            count = segscount / 2;
        lbl_swap:
            src = si;
            dst = di;
            // All 9 words are swapped one by one, so coordinates and flags move together.
            for (b = 1; b <= 9; b++) {
                al = trackdata[src];
                ah = trackdata[dst];
                trackdata[src] = ah;
                trackdata[dst] = al;
                src++;
                dst++;
            }
            di -= 9;
            si += 9;
            count -= 1;
            if (count != 0) goto lbl_swap;
            aqinvertphaseshift();
            return;
        lbl_odd:
            bx = (segscount - 1) / 2 * 9;
            bx += invertstartoftrack;
            si = bx + 9;
            di = bx - 9;
            count = (segscount - 1) / 2;
        lbl_swap2:
            src = si;
            dst = di;

            for (b = 1; b <= 9; b++) {
                al = trackdata[src];
                ah = trackdata[dst];
                trackdata[src] = ah;
                trackdata[dst] = al;
                src++;
                dst++;
            }

            di -= 9;
            si += 9;
            count -= 1;
            if (count != 0) goto lbl_swap2;
            aqinvertphaseshift();
        }

        /// <summary>
        /// Sums doublehypot over each pair of consecutive points in fromtotrackdata, which has no
        /// header: the first point is at index 1. The first pair is added before the terminator is
        /// checked, so at least two points are needed.
        /// </summary>
        int fromtogetnetlength() {
            int sum;
            int x;
            int y;
            int idx;

            idx = 1;
            sum = 0;
        lbl_nl:
            x = fromtotrackdata[idx] - fromtotrackdata[idx + 9];
            y = fromtotrackdata[idx + 1] - fromtotrackdata[idx + 9 + 1];
            sum = sum + doublehypot(x, y);
            idx += 9;
            if (fromtotrackdata[idx + 9] != 65534) goto lbl_nl;
            return sum;
        }

        /// <summary>
        /// Returns doublehypot of the x and y differences between the trackdata points at si and
        /// startpoint; swapping the two only flips the signs of the differences.
        /// </summary>
        int getsegrootax(int si, int startpoint) {

            int x, y, result;
            int di = startpoint;
            x = trackdata[si] - trackdata[di];

            y = trackdata[si + 1] - trackdata[di + 1];

            result = doublehypot(x, y);

            return result;
        }

        /// <summary>
        /// Across all nets, counts the points from the second onward whose word 3 has set8, and how
        /// many of those have a nonzero low byte in word 2. It then shows the share as a truncated
        /// percentage: 2 of 3 gives 200/3 = 66.
        /// </summary>
        void percentroutedclick(object sender, EventArgs e) {
            changefunction0();
            int si;
            int count;
            int routed;

            int end;

            si = 1;
            count = 0;
            routed = 0;
            while (trackdata[si] != 65535) {
                // Adding 16+9 skips the header and also the net's first point, which is never
                // counted.
                si = si + 16 + 9;
            lbl_percr:
                if (trackdata[si] == 65534) goto lbl_nextnet;
                if ((trackdata[si + 3] & set8) == 0) goto lbl_nch;

                count += 1;
                if ((trackdata[si + 2] & 255) == 0) goto lbl_nch;
                routed += 1;
            lbl_nch:
                si += 9;
                goto lbl_percr;

            lbl_nextnet:
                si++;
            }

            // Multiplying before dividing keeps precision, and a count of zero reports 0 instead
            // of dividing by zero.
            if (count != 0) end = routed * 100 / count; else end = 0;
            MessageBox.Show("Tracks routed "+Convert.ToString(end) +"%");
        }

        /// <summary>
        /// Same walk and arithmetic as percentroutedclick, but the percentage is returned rather
        /// than shown.
        /// </summary>
        int percentrouted() {
            int si;
            int count;    int routed;
            int end;

            si = 1;
            count = 0;
            routed = 0;
        lbl_nn:
            if (trackdata[si] == 65535) goto lbl_nmore;
            si = si + 16 + 9;
        lbl_percr:
            if (trackdata[si] == 65534) goto lbl_nextnet;
            if ((trackdata[si + 3] & set8) == 0) goto lbl_nch;

            count += 1;
            if ((trackdata[si + 2] & 255) == 0) goto lbl_nch;
            routed += 1;
        lbl_nch:
            si += 9;
            goto lbl_percr;
        lbl_nextnet:
            si += 1;
            goto lbl_nn;
        lbl_nmore:
            if (count != 0) end = routed * 100 / count; else end = 0;
            return end;
        }

        /// <summary>
        /// Compacts trackdata in place, net by net. The header is always kept. If twoconnsq finds
        /// at least two set8 points, only set8 points survive; otherwise every point is kept. The
        /// write cursor di never passes the read cursor si, so forward copying never overwrites
        /// unread words. Afterwards words 2 and 6 of every point are reset.
        /// </summary>
        void rubberbandlot() {
            int b;
            int si;
            int di;

            si = 1;
            di = si;

        lbl_all:
            if (trackdata[si] == 65535) goto lbl_endall;
            for (b = 1; b <= 16; b++) {
                trackdata[di] = trackdata[si];
                si++;
                di++;
            }
            // si now sits on the net's first point, which is where twoconnsq starts counting.
            if (twoconnsq(si) == 0) goto lbl_notwro;

        lbl_route:
            if (trackdata[si] == 65534) goto lbl_endof;
            if ((trackdata[si + 3] & set8) != 0) goto lbl_routed;
            si += 9;
            goto lbl_route;
        lbl_routed:
            for (b = 1; b <= 9; b++) {
                trackdata[di] = trackdata[si];
                si++;
                di++;
            }
            goto lbl_route;

        lbl_notwro:
            if (trackdata[si] == 65534) goto lbl_endof;
            for (b = 1; b <= 9; b++) {
                trackdata[di] = trackdata[si];
                si++;
                di++;
            }
            goto lbl_notwro;
        lbl_endof:
            trackdata[di] = trackdata[si];
            si++;
            di++;
            goto lbl_all;
        lbl_endall:
            trackdata[di] = 65535;

            //------------------------
            //--- reset maxadd
            //-------------------------
            si = 1;
        // Each net's first point gets 65533 in word 2, and later points get 0; word 6 becomes 1
        // everywhere. Zeroing word 2 clears the low byte that percentrouted counts as routed, so
        // it reports 0 afterwards.
        lbl_resta:
            if (trackdata[si] == 65535) goto lbl_endresa;
            si += 16;
            // The first point is written without a terminator check, so every net must still hold
            // at least one point here.
            trackdata[si + 2] = 65533;
            trackdata[si + 6] = 1;
            si += 9;
        lbl_bit:
            if (trackdata[si] == 65534) goto lbl_endit;
            trackdata[si + 2] = 0;
            trackdata[si + 6] = 1;
            si += 9;
            goto lbl_bit;

        lbl_endit:
            si++;
            goto lbl_resta;
        lbl_endresa:
            return;
        }

        /// <summary>
        /// Copies autoplacearray into autoplacearraybest word by word up to and including the 65535
        /// marker, which is copied before it is tested; nothing after the marker is touched.
        /// </summary>
        void copytobestnet() {
            int al;
            int source;
            int dest;
            source = 0;
            dest = 0;
        lbl_more:
            al = autoplacearray[source];
            autoplacearraybest[dest] = al;
            source++;
            dest++;
            if (al != 65535) goto lbl_more;
        }

        /// <summary>
        /// Returns how many points after each net's first one have set8 in word 3, using the same
        /// walk as percentrouted.
        /// </summary>
        int segstoroute() {
            int si;
            int count;

            si = 1;
            count = 0;
        lbl_newnet:
            if (trackdata[si] == 65535) goto lbl_done;

            si += 16 + 9;
        lbl_notr:
            if (trackdata[si] == 65534) goto lbl_endnet;

            if ((trackdata[si + 3] & set8) == 0) goto lbl_ro;

            count += 1;
            if ((trackdata[si + 2] & 255) == 0) goto lbl_ro;
        lbl_ro:
            si += 9;
            goto lbl_notr;
        lbl_endnet:
            si++;
            goto lbl_newnet;
        lbl_done:
            return count;
        }

        /// <summary>
        /// In every net with at least three points, asks dupexy about each point in turn; a nonzero
        /// answer is an index passed to erasetracksegment.
        /// </summary>
        void undupelot() {
            int si;
            int di;
            int count;

        lbl_started:
            si = 1;
        lbl_all:
            if (trackdata[si] == 65535) goto lbl_done;
            si += 16;
            di = si;
            count = 0;
        lbl_count:
            if (trackdata[di] == 65534) goto lbl_ac;
            count += 1;
            di += 9;
            goto lbl_count;
        lbl_ac:
            if (count < 3) goto lbl_skip;
        lbl_skip1:
            if (trackdata[si] == 65534) goto lbl_nextnet;
            di = dupexy(si);
            if (di == 0) goto lbl_skip2;
            erasetracksegment(di);
            // Erasing shifts every later word down by 9, so saved indices are stale. The scan
            // restarts from index 1 and finishes only after a full pass in which dupexy returns 0
            // everywhere.
            goto lbl_started;
        lbl_skip2:
            si += 9;
            goto lbl_skip1;
        lbl_skip:
            if (trackdata[si] == 65534) goto lbl_nextnet;
            si += 9;
            goto lbl_skip;
        lbl_nextnet:
            si++;
            goto lbl_all;
        lbl_done:
            return;
        }

        /// <summary>
        /// Formats a length held in thousandths into inchesstring: 12345 gives "12.345 inches" and
        /// 5 gives "0.005 inches", since D3 pads the remainder to three digits.
        /// </summary>
        void toinches(int ax) {
            inchesstring = Convert.ToString(ax / 1000);
            ax %= 1000;
            inchesstring += "." + ax.ToString("D3") + " inches";
        }

        /// <summary>
        /// Returns the summed doublehypot length between consecutive points over every net; a net
        /// with a single point adds nothing.
        /// </summary>
        int getnetlengths() {
            int si;
            int result;

            int x, y;
            si = 1;
            result = 0;

        lbl_newnet:
            if (trackdata[si] == 65535) goto lbl_done;

            si += 16;
        lbl_line:
            if (trackdata[si + 9] == 65534) goto lbl_nextnet;

            x = trackdata[si] - trackdata[si + 9];

            y = trackdata[si + 1] - trackdata[si + 9 + 1];

            result = result + doublehypot(x, y);
            si += 9;
            goto lbl_line;
        lbl_nextnet:
            si = si + 1 + 9;
            goto lbl_newnet;
        lbl_done:
            return result;
        }

        /// <summary>
        /// Walks the 5-word cent entries from MAPLIBPTR2 until 65535, passing each entry's word 0
        /// (a symboldata index) to hclearonesymbol with edistart set. MAPLIBPTR stays on the
        /// current entry so the callee can read its other words.
        /// </summary>
        void spad_spad() {

            int dx;
            MAPLIBPTR = MAPLIBPTR2;
        lbl_nextclear:
            dx = cent[MAPLIBPTR];
            if (dx == 65535) goto lbl_done;

            edistart = dx;
            hclearonesymbol(dx);

            MAPLIBPTR += 5;
            goto lbl_nextclear;
        lbl_done:
            return;
        }

        /// <summary>
        /// Same walk, but starting from the entry at index 1 and calling uwclearonesymbol.
        /// </summary>
        void spad_strk() {

            int dx;
            MAPLIBPTR = 1;
        lbl_nextclear:
            dx = cent[MAPLIBPTR];
            if (dx == 65535) goto lbl_done;

            edistart = dx;
            uwclearonesymbol(dx);
            MAPLIBPTR += 5;
            goto lbl_nextclear;
        lbl_done:
            return;
        }

        /// <summary>
        /// Maps each library track of the cent entry at MAPLIBPTR onto the board using the
        /// position, angle and flip of the symbol at symboldata index di. For every piece whose end
        /// point is on clearancelayer, it calls twolines with that piece as line2 against the line1
        /// the caller loaded.
        /// </summary>
        void uwclearonesymbol(int di) {

            int al;
            int edi;

            SYMBOLSTARTX = symboldata[di];

            SYMBOLSTARTY = symboldata[di + 1];

            SYMBOLANGLE = symboldata[di + 10];
            SYMBOLFLIPPEDq = 0;
            if ((symboldata[di + 2] & set11) != 0) SYMBOLFLIPPEDq = 1;

            // Word 1 of the cent entry points at the library origin, and word 2 at the track list.
            di = cent[MAPLIBPTR + 1];
            SCHEMSTARTX = slibrary[di];

            SCHEMSTARTy = slibrary[di + 1];

            di = cent[MAPLIBPTR + 2];

        // Library tracks are 4-word points (x, y, layer in the low byte of word 2, width in word
        // 3); 65534 closes a track and 65535 closes the list.
        lbl_strk:
            if (slibrary[di] == 65535) goto lbl_done;
            di += 4;
        lbl_download:
            if ((slibrary[di + 2] & 255) != clearancelayer) goto lbl_skip;
            // Each end is made relative to the library origin, mirrored by NEGDXIFSFLIPPED,
            // rotated about (0,0) by the symbol angle, and then moved to the symbol position.
            edi = di - 4;
            tx1 = slibrary[edi];

            tx1 -= SCHEMSTARTX;
            ty1 = slibrary[edi + 1];

            ty1 -= SCHEMSTARTy;
            tx1 = NEGDXIFSFLIPPED(tx1);
            angle = (int)SYMBOLANGLE;
            orgx = 0;
            orgy = 0;
            textcharrotatetx1ty1((int)angle);

            line2x1 = tx1 + SYMBOLSTARTX;
            line2y1 = ty1 + SYMBOLSTARTY;

            tx1 = slibrary[di];

            tx1 -= SCHEMSTARTX;
            ty1 = slibrary[di + 1];

            ty1 -= SCHEMSTARTy;
            tx1 = NEGDXIFSFLIPPED(tx1);
            angle = (int)SYMBOLANGLE;
            orgx = 0;
            orgy = 0;
            textcharrotatetx1ty1((int)angle);

            line2x2 = tx1 + SYMBOLSTARTX;
            line2y2 = ty1 + SYMBOLSTARTY;
            al = slibrary[di + 3];

            // Half the library width becomes the radius, with a zero shape.
            line2radius = al / 2;
            line2shape = 0;
            twolines();
            if (segerrorq == 0) goto lbl_skip;


            clrerrsq = 1;

            // A clash sets clrerrsq and marks set10 both on the symbol being checked (edistart)
            // and on the one at esistart, which this method does not set.
            symboldata[edistart + 2] = symboldata[edistart + 2] | set10;

            symboldata[esistart + 2] = symboldata[esistart + 2] | set10;

        lbl_skip:
            di += 4;
            if (slibrary[di] != 65534) goto lbl_download;
            // Moves past the 65534 terminator onto the next track's first point.
            di++;
            goto lbl_strk;
        lbl_done:
            return;
        }

        /// <summary>
        /// Checks vias: a point whose word 2 low byte differs from the next point's is a layer
        /// change. That point becomes a zero-length line2 with half of word 8 as radius, and
        /// twolines tests it against line1. Adding 16+9 means each net's first point is never taken
        /// as a via.
        /// </summary>
        void spad_via() {
            int si;
            int al;
            int ebx;
            int di;
            int midx;
            int midy;

            si = 1;
        lbl_all:
            if (trackdata[si] == 65535) goto lbl_done;
            si += 16 + 9;
        lbl_line:
            if (trackdata[si + 9] == 65534) goto lbl_nextnet;

            di = trackdata[si + 2] & 255;
            ebx = trackdata[si + 9 + 2] & 255;
            if (di == ebx) goto lbl_skip;

            ebx = trackdata[si];
            line2x1 = ebx;
            line2x2 = ebx;
            ebx = trackdata[si + 1];
            line2y1 = ebx;
            line2y2 = ebx;
            al = trackdata[si + 8];
            line2radius = al / 2;
            line2shape = 0;
            // Line1's midpoint is the lower end plus half the span; for example, ends 10 and 21
            // give 10 + 11/2 = 15.
            if (line1x1 < line1x2) goto lbl_f11;
            midx = line1x1 - line1x2;
            midx /= 2;
            midx += line1x2;
            goto lbl_f1;
        lbl_f11:
            midx = line1x2 - line1x1;
            midx /= 2;
            midx += line1x1;
        lbl_f1:
            if (line1y1 < line1y2) goto lbl_f22;
            midy = line1y1 - line1y2;
            midy /= 2;
            midy += line1y2;
            goto lbl_f2;
        lbl_f22:
            midy = line1y2 - line1y1;
            midy /= 2;
            midy += line1y1;
        lbl_f2:
            if (midx == line2x1 && midy == line2y1) goto lbl_skip;
            twolines();
            if (segerrorq != 0) goto lbl_err;
            goto lbl_skip;
        lbl_err:
            clrerrsq = 1;
            // An error marks set10 on the via point's word 2 and on the symbol at esistart.
            trackdata[si + 2] = trackdata[si + 2] | set10;
            symboldata[esistart + 2] = symboldata[esistart + 2] | set10;

        lbl_skip:
            si += 9;
            goto lbl_line;
        lbl_nextnet:
            si = si + 9 + 1;
            goto lbl_all;
        lbl_done:
            return;
        }

        /// <summary>
        /// Same cent walk as spad_spad, but each entry goes through swclearonesymbol.
        /// </summary>
        void strk_strk() {

            int dx;
            MAPLIBPTR = MAPLIBPTR2;
        lbl_nextclear:
            dx = cent[MAPLIBPTR];
            if (dx == 65535) goto lbl_done;

            edistart = dx;
            swclearonesymbol(dx);

            MAPLIBPTR += 5;
            goto lbl_nextclear;
        lbl_done:
            return;

        }

        /// <summary>
        /// Same mapping and layer filter as uwclearonesymbol, but uses twolines2, and returns at
        /// once when di equals strkstrkaddress.
        /// </summary>
        void swclearonesymbol(int di) {
            int al;
            int edi;

            if (di == strkstrkaddress) return;
            SYMBOLSTARTX = symboldata[di];

            SYMBOLSTARTY = symboldata[di + 1];

            SYMBOLANGLE = symboldata[di + 10];
            SYMBOLFLIPPEDq = 0;
            if ((symboldata[di + 2] & set11) != 0) SYMBOLFLIPPEDq = 1;

            di = cent[MAPLIBPTR + 1];
            SCHEMSTARTX = slibrary[di];

            SCHEMSTARTy = slibrary[di + 1];

            di = cent[MAPLIBPTR + 2];

        lbl_strk:
            if (slibrary[di] == 65535) goto lbl_done;
            di += 4;
        lbl_download:
            if ((slibrary[di + 2] & 255) != clearancelayer) goto lbl_skip;
            edi = di - 4;
            tx1 = slibrary[edi];

            tx1 -= SCHEMSTARTX;
            ty1 = slibrary[edi + 1];

            ty1 -= SCHEMSTARTy;
            tx1 = NEGDXIFSFLIPPED(tx1);
            angle = (int)SYMBOLANGLE;
            orgx = 0;
            orgy = 0;
            textcharrotatetx1ty1((int)angle);

            tx1 += (int)SYMBOLSTARTX;

            ty1 += (int)SYMBOLSTARTY;

            line2x1 = tx1;
            line2y1 = ty1;

            tx1 = slibrary[di];

            tx1 -= SCHEMSTARTX;
            ty1 = slibrary[di + 1];

            ty1 -= SCHEMSTARTy;
            tx1 = NEGDXIFSFLIPPED(tx1);
            angle = (int)SYMBOLANGLE;
            orgx = 0;
            orgy = 0;
            textcharrotatetx1ty1((int)angle);
            tx1 += (int)SYMBOLSTARTX;

            ty1 += (int)SYMBOLSTARTY;

            line2x2 = tx1;
            line2y2 = ty1;
            al = slibrary[di + 3];

            line2radius = al / 2;
            line2shape = 0;
            twolines2();
            if (segerrorq == 0) goto lbl_skip;


            clrerrsq = 1;

            symboldata[edistart + 2] = symboldata[edistart + 2] | set10;

            symboldata[esistart + 2] = symboldata[esistart + 2] | set10;

        lbl_skip:
            di += 4;
            if (slibrary[di] != 65534) goto lbl_download;
            di++;
            goto lbl_strk;
        lbl_done:
            return;
        }

        /// <summary>
        /// Same via walk as spad_via, but without the midpoint exception, so every layer change is
        /// tested.
        /// </summary>
        void strk_via() {
            int si;
            int al;
            int ebx;
            int di;

            si = 1;
        lbl_all:
            if (trackdata[si] == 65535) goto lbl_done;
            si += 16 + 9;
        lbl_line:
            if (trackdata[si + 9] == 65534) goto lbl_nextnet;

            di = trackdata[si + 2] & 255;
            ebx = trackdata[si + 9 + 2] & 255;
            if (di == ebx) goto lbl_skip;
            ebx = trackdata[si];

            line2x1 = ebx;
            line2x2 = ebx;
            ebx = trackdata[si + 1];

            line2y1 = ebx;
            line2y2 = ebx;
            al = trackdata[si + 8];

            line2radius = al / 2;
            line2shape = 0;
            twolines();
            if (segerrorq != 0) goto lbl_err;
            goto lbl_skip;
        lbl_err:
            clrerrsq = 1;
            trackdata[si + 2] = trackdata[si + 2] | set10;
            symboldata[esistart + 2] = symboldata[esistart + 2] | set10;

        lbl_skip:
            si += 9;
            goto lbl_line;
        lbl_nextnet:
            si = si + 9 + 1;
            goto lbl_all;
        lbl_done:
            return;

        }

        /// <summary>
        /// Truncates toward zero, so sqrt(10) returns 3.
        /// </summary>
        int sqrt(int ax) {

            double result = ax;
            double end1 = Math.Sqrt(result);
            
            return (int) end1;
        }

        /// <summary>
        /// Sets segerrorq to 1 when line1, walked point by point, meets a zlines hit. Padded
        /// bounding boxes of both lines are compared first, so lines whose boxes are apart return
        /// quickly with segerrorq 0.
        /// </summary>
        void twolines2() {

            int x1, x2, y1, y2;
            int x3, x4, y3, y4;
            int clearance;
            int q;
            int count;
            int radiuseffect;
            int radius1;

            segerrorq=0;
//---------------


	clearance=compclearance;
	radius1=line1radius;
	// A nonzero shape doubles the radius here, unlike the stretching used in ztracktwopoints.
	if (line1shape!= 0) radius1=line1radius*2;

	int radius2=line2radius;
	if (line2shape!= 0) radius2=line2radius*2;

	x1=line1x1;
	x2=line1x2;

	// x1 becomes the larger x end and x2 the smaller one, then each is pushed outward by radius
	// plus compclearance.
	if (x1<x2) {	x1=line1x2; x2=line1x1;	}
	x1+=radius1;   x1+=clearance;
	x2-=radius1;   x2-=clearance;
	
//--------------- find the bottom xline
	x3=line2x1;
	x4=line2x2;

	if (x3<x4) {	x4=line2x1; x3=line2x2;	}
	x3+=radius2;   x3+=clearance;
	x4-=radius2;   x4-=clearance;
//--------------- see if no xover
	if (x3<x2) return/* nc*/;
	if (x1<x4) return/* nc*/;

//-------------- find y lines
	y1=line1y1;
	y2=line1y2;

	if (y1<y2) { y2=line1y1;	y1=line1y2; }
	y1+=radius1;
	y1+=clearance;
	y2-=radius1;
	y2-=clearance;
//--------------- find the bottom xline
	y3=line2y1;
	y4=line2y2;

	if (y3<y4) {	y4=line2y1; y3=line2y2;	}
	y3+=radius2;   y3+=clearance;
	y4-=radius2;   y4-=clearance;
//--------------- see if no xover
	if (y3<y2) return/* nc*/;
	if (y1<y4) return/* nc*/;

/////////////// do the hard work!! 
	radiuseffect=0;
	// The walk starts at line1's first end; x1 and y1 are reused as |dx| and |dy|.
	y2=line1y1;
	x2=line1x1;
//               abs dx     abs dy
	x1=Math.Abs(x2-line1x2);	
    y1=Math.Abs(y2-line1y2);

	line1incx=1;
	if (x2>=line1x2) line1incx=-1;
	line1incy=1;
	if (y2>=line1y2) line1incy=-1;

	// When |dx| >= |dy|, x steps every point and y follows; otherwise y steps every point.
	// line1incx and line1incy keep the directions in shared fields.
	if (x1>=y1) goto less1to45;

//-------------------- less than 45 deg
	if (line1incx!=1) goto lbl_incl;
//------------ settrack forwards


	count=y1+1;
	q=line1incy;
	p2adlp1:
	if (zlines(x2,y2)!= 0) goto err; //---------------------------}
	y2+=q;

	// radiuseffect gathers |dx| per step and moves x by one each time it reaches |dy|. For (0,0)
	// to (2,5) the visits are (0,0),(0,1),(0,2),(1,3),(1,4),(2,5).
	radiuseffect+=x1;
	if (radiuseffect<y1) goto lbl_al;
	radiuseffect-=y1;
	x2+=1;
lbl_al:
	count-=1;
	if (count!= 0) goto p2adlp1;
	return/* nc*/;
err:
	segerrorq=1; return/* nc*/;

//------------------- settrack backwards
lbl_incl:
	count=y1+1;
	q=line1incy;
	p2aellp1:
	if (zlines(x2,y2)!= 0) goto err; //---------------------------}
	y2+=q;

	radiuseffect+=x1;
	if (radiuseffect<y1) goto lbl_al2;
	radiuseffect-=y1;
	x2-=1;
lbl_al2:
	count-=1;
	if (count!= 0) goto p2aellp1;
	return/* nc*/;

//-------------------------- 45 and over deg
	less1to45:
	if (line1incy!=1) goto jlbl_incl2;
	// Shallow case, mirrored: x steps each point, and y moves by one whenever radiuseffect reaches
	// |dx|.
	count=x1+1;
	q=line1incx;
	p2adlp2:
	if (zlines(x2,y2)!= 0) goto err; //---------------------------}
	x2+=q;

	radiuseffect+=y1;
	if (radiuseffect<x1) goto lbl_al3;
	radiuseffect-=x1;
	y2+=1;

lbl_al3:
	count-=1;
	if (count!= 0) goto p2adlp2;
	return/* nc*/;

//--------- backwards
	jlbl_incl2:
	count=x1+1;
	q=line1incx;
	p2aellp2:
	if (zlines(x2,y2)!= 0) goto err; //---------------------------}
	x2+=q;
	radiuseffect+=y1;
	if (radiuseffect<x1) goto lbl_al4;
	radiuseffect-=x1;
	y2-=1;

lbl_al4:
	count-=1;
	if (count!= 0) goto p2aellp2;
	return/* nc*/;
        }

        /// <summary>
        /// Returns 1 when the grid cell at (dx, cx) is free on the current layer, and 0 when it is
        /// taken or out of range.
        /// </summary>
        int dxcxmatrixposfree(int dx, int cx) {
            ulong hugeex;
            int ax;
            int offset;
            int temp;

            // check exe start!!!!
            if (dx == routestartx && cx == routestarty) return 1;

            // Layers outside 1..128 and coordinates outside LOWERLIMIT..UPPERLIMIT give 0.
            if (layer < 1 || layer > 128) return 0;
            if (cx < LOWERLIMIT || cx >UPPERLIMIT || dx < LOWERLIMIT || dx > UPPERLIMIT) return 0;

            cx -= LOWERLIMIT;
            dx -= LOWERLIMIT;
            // divres rounds the offsets to grid steps before matrixesi turns them into a cell
            // index.
            dx = divres(dx);
            cx = divres(cx);
            ax = matrixesi(dx , cx);

            // Each cell holds two words, one per 64 layers.
            ax <<= 1;   /*------------ two words per cell */

            // For layer 70: bit 69&63 = 5 and word (69>>6)&1 = 1, so the test reads word 2*cell+1
            // with mask 1<<5.
            offset = (layer - 1) & 63;

            hugeex = 1;
            for (temp = 1; temp <= offset; temp++) hugeex = hugeex << 1;

            dx = (layer - 1) >> 6;
            dx &= 1;
            ax += dx;

            // A clear bit means the layer is unused at this cell.
            if ((matrix[ax] & hugeex) == 0) return 1;
            return 0;
            }

        /// <summary>
        /// Draws one character stroke by stroke through drawline using the text globals.
        /// </summary>
        void textchar360(int inputchar,PaintEventArgs e) {
            int bx;
            int dx;
            int halfwidth;
            int halfheight;

            // Only codes 32..128 are drawn; each glyph occupies 32 words of textdata2.
            inputchar -= 32;
            if (inputchar < 0 || inputchar > 96) return;
            bx = inputchar * 32;

            halfwidth = 150;
            halfwidth = divsize(halfwidth);
            halfwidth /= 2;
            halfheight = 200;
            halfheight = divsize(halfheight);
            halfheight /= 2;
            while (true) {

                // Each word holds one point: the low byte is x and the high byte is y. A low byte
                // of 255 ends the glyph.
                dx = (textdata2[bx] & 255);
                if (dx == 255) return;


                tx1 = divsize(dx);
                tx1 += textx;
                tx1 -= halfwidth;
                orgx = toriginx1;
                orgy = toriginy1;

                // y is negated and moved by half the cell height so the glyph is centred on
                // (textx, texty).
                ty1 = -divsize(textdata2[bx] / 256);
                ty1 += texty;
                ty1 += halfheight;

                dx = textdata2[bx + 1] & 255;
                dx = divsize(dx);
                dx += textx;
                dx -= halfwidth;

                int bit16 = dx;

                dx = textdata2[bx + 1] / 256;
                dx = -divsize(dx);
                dx += texty;
                dx += halfheight;

                int bit16b = dx;
                tx2 = bit16;
                ty2 = bit16b;

                // textdisp shifts x before rotation by tangle1.
                tx1 += textdisp;
                tx2 += textdisp;
                rotatetx1ty1(tangle1);

                rotatetx2ty2(tangle1);
                drawline(tx1, ty1, tx2, ty2, thistextwidth, thistextcolor, e);
                // Each stroke uses its own pair of words, so strokes need not connect.
                bx += 2;


            }

        }

        /// <summary>
        /// For each record in symboldata until 65535, reads its name into schemnamebuff, then grows
        /// the outline box through outline_sy_sub. fulldioversymbol gives the next record's index.
        /// </summary>
        void outlinesymbols() {
            hatch = 0;
            lastbx = 1;

            while (true) {

                int di;
                int eax;

                eax = lastbx;
                if (symboldata[eax] == 65535) return;

                // The name begins at word 12 with one character per word and ends at 255.
                di = lastbx + 12;
                schemnamebuff = "";

                int pntr = 0;
                while (symboldata[di] != 255) {
                    schemnamebuff += Convert.ToChar(symboldata[di]).ToString();
                    pntr++;
                    di++;
                }



                if (schem_name_existq() == 0) {
                    MessageBox.Show("Fatal error reading library", "Draw symbols.");
                    while (true) ;
                }
                outline_sy_sub();
                lastbx = fulldioversymbol(lastbx);

            }

        }

        /// <summary>
        /// Loads the position, angle, flip and layer of the symbol at lastbx, plus the library
        /// origin and reference settings at lastschemdi, then feeds the library tracks into the
        /// outline box.
        /// </summary>
        void outline_sy_sub() {
            int bx;

            bx = lastbx;
            SYMBOLSTARTX = symboldata[bx];

            SYMBOLSTARTY = symboldata[bx + 1];

            SYMBOLANGLE = symboldata[bx + 10];
            SYMBOLFLIPPEDq = 0;
            if ((symboldata[bx + 2] & set11) != 0) SYMBOLFLIPPEDq = 1;

            symbolpinpadlayer = symboldata[bx + 9];

            bx = lastschemdi;

            SCHEMSTARTX = slibrary[bx];

            SCHEMSTARTy = slibrary[bx + 1];

            // Word 4 packs size in the low byte and width above it; a width of 0 is forced to 1.
            globalrefsize = (int) slibrary[bx + 4] & 255;
            globalrefwidth = (int) (slibrary[bx + 4] / set8) & 255;
            if (globalrefwidth == 0) globalrefwidth = 1;
            // Tracks start after schdefdatawidth words, with slibrarypast255 stepping over the
            // rest.
            bx = lastschemdi + schdefdatawidth;

            bx = slibrarypast255(bx);
            bx = outline_drawsymboltracks(bx);
        }

        /// <summary>
        /// Handles tracks until 65535 and returns the index just past that marker.
        /// </summary>
        int outline_drawsymboltracks(int di) {
            while (slibrary[di] != 65535) {
                di = outline_drawsymboltrack(di);
            }
            return (di+1);
        }
      
        /// <summary>
        /// Transforms each piece of one library track, with no layer filter, and adds its ends to
        /// the outline box; returns the index past the 65534 terminator.
        /// </summary>
        int outline_drawsymboltrack(int di) {
            di += 4;
        lbl_download:
            int edi = di - 4;
            tx1 = (int)slibrary[edi];

            ty1 = (int)slibrary[edi + 1];

            tx1 -= SCHEMSTARTX;
            ty1 -= SCHEMSTARTy;
            tx1 = NEGDXIFSFLIPPED(tx1);

            orgx = 0;
            orgy = 0;
            angle = SYMBOLANGLE;
            textcharrotatetx1ty1(angle);
            tx1 += SYMBOLSTARTX;
            ty1 += SYMBOLSTARTY;

            tx2 = (int)slibrary[di];
            ty2 = (int)slibrary[di + 1];

            tx2 -= SCHEMSTARTX;
            ty2 -= SCHEMSTARTy;
            tx2 = NEGDXIFSFLIPPED(tx2);

            angle = SYMBOLANGLE;
            orgx = 0;
            orgy = 0;
            textcharrotatetx2ty2(angle);

            tx2 += SYMBOLSTARTX;
            ty2 += SYMBOLSTARTY;
            outline_drawtrack();
            di += 4;

            if (slibrary[di] != 65534) goto lbl_download;

            return (di+1);

        }

        /// <summary>
        /// Widens outlineminx/miny/maxx/maxy to include both ends; the caller must seed these
        /// fields beforehand.
        /// </summary>
        void outline_drawtrack() {
            if (tx1 < outlineminx) outlineminx = tx1;
            if (ty1 < outlineminy) outlineminy = ty1;

            if (tx1 > outlinemaxx) outlinemaxx = tx1;
            if (ty1 > outlinemaxy) outlinemaxy = ty1;

            if (tx2 < outlineminx) outlineminx = tx2;
            if (ty2 < outlineminy) outlineminy = ty2;

            if (tx2 > outlinemaxx) outlinemaxx = tx2;
            if (ty2 > outlinemaxy) outlinemaxy = ty2;
        }

        /// <summary>
        /// Grows the outline box over every text record; textdatapast255 moves from the characters
        /// to the next record.
        /// </summary>
        void outline_drawtext() {
            int di;
            for (di = 1; textdata[di] != 65535; di = textdatapast255(di)) {

                outline_drawonetext(di);
                di += 6;
            }

        }
       

        /// <summary>
        /// A record holds x, y, flags with colour in the low byte, size, angle and width, then
        /// characters until 255. Each character advances textx by divsize(200).
        /// </summary>
        void outline_drawonetext(int ebx) {

            char inputchar;
            hatch = 0;
            if ((textdata[ebx + 2] & set13) != 0) hatch = 1;

            thistextflip = 0;
            if ((textdata[ebx + 2] & set11) != 0) thistextflip = 1;

            int eax = (textdata[ebx + 2] & 255);
            thistextcolor = colortable(eax);

            textx = textdata[ebx];

            texty = textdata[ebx + 1];
            orgtextx = textdata[ebx];
            orgtexty = textdata[ebx + 1];
            toriginx1 = textdata[ebx];
            toriginy1 = textdata[ebx + 1];
            thistextwidth = textdata[ebx + 5];
            thistextsize = textdata[ebx + 3];
            tangle1 = textdata[ebx + 4];

            tangle2 = 0;
            ebx += 6;

            while (textdata[ebx] != 255) {
                inputchar = (char)textdata[ebx];
                outline_textchar(inputchar);
                textx += divsize(200);
                ebx += 1;
            }
        }

        /// <summary>
        /// Same stroke decoding as textchar360, but it mirrors about orgtextx when flipped, skips
        /// textdisp, and adds the ends to the outline box instead of drawing.
        /// </summary>
        void outline_textchar(int inputchar) {
            int bx;
            int dx;
            int halfwidth;
            int halfheight;

            inputchar -= 32;
            if (inputchar < 0 || inputchar > 96) return;
            bx = inputchar * 32;

            halfwidth = 150;
            halfwidth = divsize(halfwidth);
            halfwidth /= 2;
            halfheight = 200;
            halfheight = divsize(halfheight);
            halfheight /= 2;

            while (true) {
                dx = (textdata2[bx] & 255);
                if (dx == 255) return;

                tx1 = divsize(dx);
                tx1 += textx;
                tx1 -= halfwidth;
                orgx = toriginx1;
                orgy = toriginy1;

                angle = (int)tangle1;

                ty1 = -divsize(textdata2[bx] / 256);
                ty1 += texty;
                ty1 += halfheight;

                dx = textdata2[bx + 1] & 255;
                dx = divsize(dx);
                dx += textx;
                dx -= halfwidth;

                int bit16 = dx;

                dx = textdata2[bx + 1] / 256;
                dx = -divsize(dx);
                dx += texty;
                dx += halfheight;

                int bit16b = dx;
                tx2 = bit16;
                ty2 = bit16b;

                if (thistextflip != 0) {
                    tx1 -= orgtextx;
                    tx1 = -tx1;
                    tx1 += orgtextx;

                    tx2 -= orgtextx;
                    tx2 = -tx2;
                    tx2 += orgtextx;
                }
                textcharrotatetx1ty1(tangle1);
                textcharrotatetx2ty2(tangle1);
                outline_drawline(tx1, ty1, tx2, ty2, thistextwidth, thistextcolor);
                bx += 2;
            }
        }

        /// <summary>
        /// Only the four endpoint coordinates change the outline box.
        /// </summary>
        void outline_drawline(int x1,int y1,int x2,int y2,int radius,System.Drawing.Brush color) {
            if (x1 < outlineminx) outlineminx = x1;
            if (y1 < outlineminy) outlineminy = y1;

            if (x1 > outlinemaxx) outlinemaxx = x1;
            if (y1 > outlinemaxy) outlinemaxy = y1;

            if (x2 < outlineminx) outlineminx = x2;
            if (y2 < outlineminy) outlineminy = y2;

            if (x2 > outlinemaxx) outlinemaxx = x2;
            if (y2 > outlinemaxy) outlinemaxy = y2;


        }

        /// <summary>
        /// Finds a 16-word net name not used by any header and stores it in netnamenumber. Words
        /// 0-2 are fixed, and words 3-15 form a decimal counter running 48..57.
        /// </summary>
        void getnextnetname() {
            int press;
            int si;
            int di;
            int[] restore = new int[16];
            int[] buff = new int[16];

            restore[0] = 78;
            restore[1] = 69;
            restore[2] = 84;
            for (press = 3; press <= 15; press++) restore[press] = 48;
        lbl_relook:
            si = 1;
        lbl_all:
            if (trackdata[si] == 65535) goto lbl_allcompared;

            for (press = 1; press <= 16; press++) {
                buff[press - 1] = trackdata[si];
                si++;
            }
            for (press = 1; press <= 16; press++) {
                if (restore[press - 1] != buff[press - 1]) goto lbl_notsame;
            }
            goto lbl_gotnameok;

        lbl_notsame:
            while (trackdata[si] != 65534) si += 9;
            si++;
            goto lbl_all;

        lbl_allcompared:
            for (press = 1; press <= 16; press++) netnamenumber[press - 1] = restore[press - 1];
            return;

        // A match bumps the counter from the right: 58 resets to 48 and carries left, so ...48,57
        // becomes ...49,48. Then every header is compared again.
        lbl_gotnameok:
            di = 15;
        lbl_incit:
            restore[di]++;
            if (restore[di] == 58) {
                restore[di] = 48;
                di--;
                goto lbl_incit;
            }
            goto lbl_relook;
        }

        /// <summary>
        /// Adds one to netnamenumber, carrying from word 15 leftward whenever a word passes 57.
        /// </summary>
        void incit() {
            int bx;

            bx = 15;
            while (true) {
                netnamenumber[bx]++;
                if (netnamenumber[bx] <= 57) return;

                netnamenumber[bx] = 48;
                bx--;
            }
        }

        /// <summary>
        /// Rounds to the nearest grid step, with halves rounding down. With matrixres 10: 14 gives
        /// 1, 15 gives 1, 16 gives 2.
        /// </summary>
        int divres(int ax) {
            int bx;

            int result;
            bx = ax / matrixres;
            ax %= matrixres;
            result = matrixres / 2;

            if (ax > result) bx++;
            return bx;
        }

        /// <summary>
        /// Returns 1 as soon as two points from si up to the 65534 terminator have set8 in word 3,
        /// and 0 otherwise.
        /// </summary>
        int twoconnsq(int si) {
            int count;
            int result;
            count = 0;
        lbl_nc:
            if (trackdata[si] == 65534) goto lbl_done;
            if ((trackdata[si + 3] & set8) == 0) goto lbl_ly;
            count += 1;
            if (count >= 2) goto lbl_t2;
        lbl_ly:
            si += 9;
            goto lbl_nc;
        lbl_done:
            result = 0;
            return result;
        lbl_t2:
            result = 1;
            return result;

        }

        /// <summary>
        /// Deletes the 9-word point at si by shifting every later word down by 9, up to and
        /// including the 65535 end marker.
        /// </summary>
        void erasetracksegment(int si) {
            int di;
            int bx;
            di = si + 9;
        lbl_restore:
            bx = trackdata[di];
            trackdata[si] = bx;
            si++;
            di++;
            if (bx != 65535) goto lbl_restore;
        }

        /// <summary>
        /// Walking backward from the second-to-last point, copies words 2 and 6 of each point into
        /// the following one, then writes 65533 into the first point's word 2. The backward order
        /// stops one value from cascading down the whole track. The step back from endoftrack must
        /// land on a point boundary.
        /// </summary>
        void aqinvertphaseshift() {
            int si;

            si = invertstartoftrack;
            si = endoftrack(si);
            si--;
            si -= 18;

        lbl_f3:
            trackdata[si + 9 + 2] = trackdata[si + 2];
            trackdata[si + 9 + 6] = trackdata[si + 6];
            if (si == invertstartoftrack) goto lbl_f4;
            si -= 9;
            goto lbl_f3;

        lbl_f4:
            trackdata[invertstartoftrack + 2] = 65533;

        }

        /// <summary>
        /// Moves trackmaxadd to its mirrored position after a reversal. If it sat k points from the
        /// start of a track with segscount points, it now sits segscount-1-k points in: with 5
        /// points, index 1 becomes 3. The walk stops only when it reaches trackmaxadd, so
        /// trackmaxadd must be a point of this track.
        /// </summary>
        void aqinvertmaxadd() {
            int counter;
            int si;

            si = invertstartoftrack;

            counter = 0;
        lbl_findwhere:
            if (si == trackmaxadd) goto lbl_donefw;
            si += 9;
            counter++;
            goto lbl_findwhere;
        lbl_donefw:
            si = segscount - 1 - counter;
            si *= 9;
            trackmaxadd = invertstartoftrack + si;
        }
    }
}
