/*
 * Prints the board on a page through a PrintPage handler, and removes single track or symbol
 * records from their integer arrays by moving later records down. printredraw is the entry point.
 * It sets the print divisors, puts the block corners in order, then paints copper pours, an
 * optional grey pass, then text, tracks with vias, and symbols. The drawing helpers share fields
 * (tx1, ty1, tx2, ty2, radius, textx, texty, the origins and angles) that callers fill before each
 * call, and several helpers overwrite them. Points are mirrored if asked, dropped when outside the
 * block, moved to the block corner and scaled before GDI+ draws them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Printing = System.Drawing.Printing;

namespace britefen
{
    public partial class Form1
    {
        /// <summary>
        /// Removes one track record by copying every word after its end down to 16 words before
        /// startoftrack's result, so its 16-word header goes too. The 65535 end marker is then
        /// written after the moved data. If the track was the last one, only the end marker moves.
        /// </summary>
        void erasetrack(int ebx)
        {
            int e, k;
            ebx = startoftrack(ebx);
            k = ebx - 16;
            e = endoftrack(ebx);
            // Copies word by word up to, but not including, the list's 65535 marker.
            while (trackdata[e] != 65535)
            {
                trackdata[(k)] = trackdata[e];
                e++;
                k++;
            }
            trackdata[k] = 65535;
        }
        /// <summary>
        /// Removes one symbol record by copying the records behind it down to its start.
        /// fulldioversymbol gives the index just past it. Each later record is copied as 12 fixed
        /// words plus two 255-terminated strings, terminators included. Copying stops at 65535, and
        /// that marker is written at the new end.
        /// </summary>
        void erasesymbol(int bx)
        {
            int e, k, l, m;
            m = bx;
            l = fulldioversymbol(bx);
xerasesym1:
            if (symboldata[l] == 65535) goto xerasesym2;
            for (k = 1; k <= 12; k++)
            {
                symboldata[m] = symboldata[l];
                l++;
                m++;
            }
// First string of the record, copied with its 255 terminator.
xerasesym3:
            e = symboldata[l];
            symboldata[m] = e;
            l++;
            m++;
            if (e != 255) goto xerasesym3;
// Second string, copied the same way, after which the next record starts.
xerasesym4:
            e = symboldata[l];
            symboldata[m] = e;
            l++;
            m++;
            if (e != 255) goto xerasesym4;
            goto xerasesym1;
xerasesym2:
            symboldata[m] = 65535;
        }

        /// <summary>
        /// Prints the whole layout as a single page. HasMorePages stays at its default of false, so
        /// printing ends after this call.
        /// </summary>
        void pd_PrintPage(Object sender, Printing.PrintPageEventArgs e)
        {
            printredraw(e);
        }
        void printredraw(Printing.PrintPageEventArgs e)
        {
            int k, l, m;
            // With the divisors at 1000, printscalemx turns one stored unit into 4 units at zoom
            // 1, and this transform draws each unit at a tenth of the page unit.
            e.Graphics.ScaleTransform(0.1f, 0.1f);
            xprintdiv = 1000;
            yprintdiv = 1000;
            // The block tests in every helper assume start <= end, so the corners must be ordered
            // before anything is drawn.
            correctblockcoords();
            // Pour records begin at index 1 and are 21 words long. Words 0-3 hold two corners and
            // word 4 the layer, and the list ends at 65535.
            m = 1;
xprintredr1:
            if (pourdata[m] == 65535) goto xprintredr2;
            k = pourdata[m + 4];
            if (layerenabled(k) == 0) goto xprintredr3;
            x1 = pourdata[m];
            y1 = pourdata[m + 1];
            x2 = pourdata[m + 2];
            y2 = pourdata[m + 3];
            l = y1 + (abs(y2 - y1) / 2);
            radius = abs(y2 - y1) / 2;
            // Picks the pour colour from the power-plane and invert flags. Plane 1 with invert 0
            // gives k=1 and black; invert 1 alone gives 2 and black; neither flag, or both (k=3),
            // gives white.
            k = printpowerplaneq + (printinvertq * 2);
            k &= 3;
            // A stroke of width x2-x1 along the vertical centre line from y1 to y2 covers the
            // rectangle. These helpers add no round ends, so the corners stay square.
            if (k == 0 || k == 3) printdrawlinewhiteonly(e, (x2 - x1) / 2 + x1, y1, (x2 - x1) / 2 + x1, y2, x2 - x1);
            else printdrawlineblackonly(e, (x2 - x1) / 2 + x1, y1, (x2 - x1) / 2 + x1, y2, x2 - x1);
xprintredr3:
            m += 7 * 3;
            goto xprintredr1;
xprintredr2:
            if (printpowerplaneq == 0) goto xprintredr4;
            if (textenabled == 0) goto xprintredr6;
            l = 1;
xprintredr7:
            if (textdata[(l)] == 65535) goto xprintredr8;
            k = textdata[(l + 2)] & 255;
            if (layerenabled(k) == 0) goto xprintredr9;
            if (k == 0) goto xprintredr9;
		greyprintdrawonetext(e,l);
// A text record has 6 fixed words and then a 255-terminated string. textdatapast255 moves l past
// that string to the next record.
xprintredr9:
            l += 2 * 3;
            l = textdatapast255(l );
            goto xprintredr7;
xprintredr8:
xprintredr6:
            if (tracksenabled == 0) goto xprintredr10;
            greyprintnettracks(e);
xprintredr10:
            if (symbolsenabled == 0) goto xprintredr11;
            greyprintsymbols(e);
xprintredr11:
xprintredr4:
            if (textenabled == 0) goto xprintredr12;
            l = 1;
xprintredr13:
            if (textdata[(l)] == 65535) goto xprintredr14;
            k = textdata[(l + 2)] & 255;
            if (layerenabled(k) == 0) goto xprintredr15;
            printdrawonetext(e, l);
xprintredr15:
            l += 2 * 3;
            l = textdatapast255(l );
            goto xprintredr13;
xprintredr14:
xprintredr12:
            if (tracksenabled == 0) goto xprintredr16;
            printnettracks(e);
xprintredr16:
            if (symbolsenabled == 0) goto xprintredr17;
            printsymbols(e);
xprintredr17:
            return;
        }


        /// <summary>
        /// Draws the segment held in tx1..ty2 with width radius, and gives it round ends with
        /// filled circles. It leaves scaled page values in tx1..ty2 and radius, so callers reload
        /// them for each segment. printmirroryq changes the x values and printmirrorxq the y
        /// values.
        /// </summary>
        void printdrawtrack(Printing.PrintPageEventArgs e)
        {
            Color xcolor;
            if (printinvertq == 0) xcolor = Color.Black;
            else xcolor = Color.White;
            if (printmirroryq == 1)
            {
                tx1 = printmirrory(tx1);
                tx2 = printmirrory(tx2);
            }
            if (printmirrorxq == 1)
            {
                ty1 = printmirrorx(ty1);
                ty2 = printmirrorx(ty2);
            }
            // A segment is skipped only when both ends lie beyond the same edge of the block. One
            // that crosses the block is drawn whole.
            if (tx1 < bstartx) if (tx2 < bstartx) return;
            if (tx1 > bendx) if (tx2 > bendx) return;
            if (ty1 < bstarty) if (ty2 < bstarty) return;
            if (ty1 > bendy) if (ty2 > bendy) return;
            // Shifting to the block corner must come before scaling, so the corner lands at page
            // origin.
            adjusttx1ty1tx2ty2();
            tx1 = printscalemx(tx1);
            ty1 = printscalemy(ty1);
            tx2 = printscalemx(tx2);
            ty2 = printscalemy(ty2);
            // Width is scaled with the x factor, so it matches the horizontal scale.
            radius = printscalemx(radius);
            Pen xp = new Pen(xcolor);
            xp.Width = radius;
            e.Graphics.DrawLine(xp, tx1, ty1, tx2, ty2);
            xp.Dispose();
            SolidBrush xsb = new SolidBrush(xcolor);
            // Circles with diameter equal to the pen width, centred on each end, give round ends.
            // For width 8, the box starts 4 units left of and above the end point.
            e.Graphics.FillEllipse(xsb, tx1 - (radius / 2), ty1 - (radius / 2), radius, radius);
            e.Graphics.FillEllipse(xsb, tx2 - (radius / 2), ty2 - (radius / 2), radius, radius);

        }
        /// <summary>
        /// Swaps corners so start &lt;= end on each axis separately. Example: bstartx 500, bendx
        /// 100 becomes 100 and 500, with y untouched.
        /// </summary>
        void correctblockcoords()
        {
            int sx;
            if (bstartx > bendx)
            {
                sx = bstartx;
                bstartx = bendx;
                bendx = sx;
            }
            if (bstarty > bendy)
            {
                sx = bstarty;
                bstarty = bendy;
                bendy = sx;
            }
        }
        void adjusttx1ty1tx2ty2()
        {
            tx1 -= bstartx;
            tx2 -= bstartx;
            ty1 -= bstarty;
            ty2 -= bstarty;
        }
        /// <summary>
        /// Follows the same path as printdrawtrack, but takes the end points and width as
        /// arguments. It still writes the mirrored end points into tx1..ty2. Round ends are added
        /// only when the scaled width exceeds 3, so thin strokes stay plain lines.
        /// </summary>
        void printdrawline(Printing.PrintPageEventArgs e, int x1, int y1, int x2, int y2, int radius)
        {
            Color xcolor;
            if (printinvertq == 0) xcolor = Color.Black;
            else xcolor = Color.White;
            tx1 = x1;
            ty1 = y1;
            tx2 = x2;
            ty2 = y2;
            if (printmirroryq == 1)
            {
                tx1 = printmirrory(tx1);
                tx2 = printmirrory(tx2);
            }
            if (printmirrorxq == 1)
            {
                ty1 = printmirrorx(ty1);
                ty2 = printmirrorx(ty2);
            }
            x1 = tx1;
            y1 = ty1;
            x2 = tx2;
            y2 = ty2;
            if (x1 < bstartx) if (x2 < bstartx) return;
            if (x1 > bendx) if (x2 > bendx) return;
            if (y1 < bstarty) if (y2 < bstarty) return;
            if (y1 > bendy) if (y2 > bendy) return;
            x1 -= bstartx;
            y1 -= bstarty;
            x2 -= bstartx;
            y2 -= bstarty;
            radius = printscalemx(radius);
            x1 = printscalemx(x1);
            y1 = printscalemy(y1);
            x2 = printscalemx(x2);
            y2 = printscalemy(y2);
            Pen xp = new Pen(xcolor);
            xp.Width = radius;
            e.Graphics.DrawLine(xp, x1, y1, x2, y2);
            xp.Dispose();
            if (radius > 3)
            {
                SolidBrush xsb = new SolidBrush(xcolor);
                e.Graphics.FillEllipse(xsb, x1 - radius / 2, y1 - radius / 2, radius, radius);
                e.Graphics.FillEllipse(xsb, x2 - radius / 2, y2 - radius / 2, radius, radius);
            }

        }
        /// <summary>
        /// Black version for pour rectangles. The colour ignores the invert flag, and no end
        /// circles are drawn, so a wide stroke fills a rectangle with square ends.
        /// </summary>
        void printdrawlineblackonly(Printing.PrintPageEventArgs e, int x1, int y1, int x2, int y2, int radius)
        {
            Color xcolor = Color.Black;
            tx1 = x1;
            ty1 = y1;
            tx2 = x2;
            ty2 = y2;
            if (printmirroryq == 1)
            {
                tx1 = printmirrory(tx1);
                tx2 = printmirrory(tx2);
            }
            if (printmirrorxq == 1)
            {
                ty1 = printmirrorx(ty1);
                ty2 = printmirrorx(ty2);
            }
            x1 = tx1;
            y1 = ty1;
            x2 = tx2;
            y2 = ty2;
            if (x1 < bstartx) if (x2 < bstartx) return;
            if (x1 > bendx) if (x2 > bendx) return;
            if (y1 < bstarty) if (y2 < bstarty) return;
            if (y1 > bendy) if (y2 > bendy) return;
            x1 -= bstartx;
            y1 -= bstarty;
            x2 -= bstartx;
            y2 -= bstarty;
            radius = printscalemx(radius);
            x1 = printscalemx(x1);
            y1 = printscalemy(y1);
            x2 = printscalemx(x2);
            y2 = printscalemy(y2);
            Pen xp = new Pen(xcolor);
            xp.Width = radius;
            e.Graphics.DrawLine(xp, x1, y1, x2, y2);


            xp.Dispose();

        }
        /// <summary>
        /// White counterpart of printdrawlineblackonly, with the same steps. printredraw uses it
        /// for pour rectangles when k is 0 or 3.
        /// </summary>
        void printdrawlinewhiteonly(Printing.PrintPageEventArgs e, int x1, int y1, int x2, int y2, int radius)
        {
            Color xcolor = Color.White;
            tx1 = x1;
            ty1 = y1;
            tx2 = x2;
            ty2 = y2;
            if (printmirroryq == 1)
            {
                tx1 = printmirrory(tx1);
                tx2 = printmirrory(tx2);
            }
            if (printmirrorxq == 1)
            {
                ty1 = printmirrorx(ty1);
                ty2 = printmirrorx(ty2);
            }
            x1 = tx1;
            y1 = ty1;
            x2 = tx2;
            y2 = ty2;
            if (x1 < bstartx) if (x2 < bstartx) return;
            if (x1 > bendx) if (x2 > bendx) return;
            if (y1 < bstarty) if (y2 < bstarty) return;
            if (y1 > bendy) if (y2 > bendy) return;
            x1 -= bstartx;
            y1 -= bstarty;
            x2 -= bstartx;
            y2 -= bstarty;
            radius = printscalemx(radius);
            x1 = printscalemx(x1);
            y1 = printscalemy(y1);
            x2 = printscalemx(x2);
            y2 = printscalemy(y2);
            Pen xp = new Pen(xcolor);
            xp.Width = radius;
            e.Graphics.DrawLine(xp, x1, y1, x2, y2);


            xp.Dispose();

        }
        /// <summary>
        /// Writes ax in decimal without leading zeros, moving textx on by divsize(200) after every
        /// digit but the last. The first nonzero place among 10000s, 1000s, 100s and 10s picks the
        /// entry label, and every lower digit, zeros included, is printed. Example 305: the 100s
        /// give 3, so '3', '0', '5' are drawn. 0 prints a single '0'. Digits are correct only for
        /// values below 100000.
        /// </summary>
        void printpinsax2dec(Printing.PrintPageEventArgs e, int ax, int radius2)
        {
            int bx;
            bx = ax / 10000;
            ax %= 10000;
            if (bx != 0) goto xpinsax2d2;
            bx = ax / 1000;
            ax %= 1000;
            if (bx != 0) goto xpinsax2d3a;
            bx = ax / 100;
            ax %= 100;
            if (bx != 0) goto xpinsax2d4a;
            bx = ax / 10;
            ax %= 10;
            if (bx != 0) goto xpinsax2d5a;
            bx = ax;
            printw1textchar2(e, bx + 48, radius2);
            return;

xpinsax2d2:
            printw1textchar2(e, bx + 48, radius2);
            textx += divsize(200);
            bx = ax / 1000;
            ax %= 1000;

xpinsax2d3a:
            printw1textchar2(e, bx + 48, radius2);
            textx += divsize(200);
            bx = ax / 100;
            ax %= 100;
xpinsax2d4a:
            printw1textchar2(e, bx + 48, radius2);
            textx += divsize(200);

            bx = ax / 10;
            ax %= 10;
xpinsax2d5a:
            printw1textchar2(e, bx + 48, radius2);
            textx += divsize(200);
            bx = ax;
            printw1textchar2(e, bx + 48, radius2);
        }
        /// <summary>
        /// Reads a text record: words 0 and 1 are the anchor, word 2 holds flags with 0x0800 for
        /// flip, word 3 the size, word 4 the angle, word 5 the stroke width, and character codes
        /// follow up to 255. The anchor seeds the pen (textx/texty), the flip axis (orgtextx) and
        /// the first rotation centre (toriginx1/y1). tangle2 is 0 for the second rotation.
        /// </summary>
        void printdrawonetext(Printing.PrintPageEventArgs e, int ebx)
        {
            thistextflip = 0;
            if ((textdata[ebx + 2] & 0x0800) != 0) thistextflip = 1;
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
xprintodtxt2:
            if (textdata[ebx] == 255) return;
            printtextchar(e, textdata[ebx]);
            textx += divsize(200);
            ebx++;
            goto xprintodtxt2;
        }
        /// <summary>
        /// Draws one character from textdata2, 32 words per code for codes 32 to 128. Each word
        /// packs x in its low byte and y in its high byte, each pair of words is one stroke, and a
        /// low byte of 255 ends the glyph. Points are scaled by divsize, shifted back by half the
        /// 150 by 200 cell so the pen sits at the cell centre, flipped if set, then rotated by
        /// tangle1 about toriginx1/y1 and by tangle2 about toriginx2/y2.
        /// </summary>
        void printtextchar(Printing.PrintPageEventArgs e, int inputchar)
        {
            int data;
            int bx;
            int cx, dx;
            // Example: 'A' (65) gives index 33, so its strokes start at word 1056.
            inputchar -= 32;
            if (inputchar < 0 || inputchar > 96) return;
            bx = inputchar * 32;
            int offsetx;
            int offsety;
            offsetx = divsize(3 * 50);
            offsetx /= 2; // centralize character
            offsety = divsize(4 * 50);
            offsety /= 2;	// centralize character

xprintchar1:
            data = textdata2[bx] & 255;
            if (data == 255) return;
            tx1 = divsize(data);
            tx1 += textx;
            tx1 -= offsetx;
            orgx = toriginx1;
            orgy = toriginy1;
            angle = (int)tangle1;
            ty1 = (textdata2[bx] / 256);
            ty1 = divsize(ty1);
            // Negating makes larger glyph y land higher on the page, since page y grows downward.
            ty1 = -ty1;
            ty1 += texty;
            ty1 += offsety;
            data = textdata2[bx + 1] & 255;
            data = divsize(data);
            data += textx;
            data -= offsetx;
            dx = data;
            data = textdata2[bx + 1] / 256;
            data = divsize(data);
            data = -data;
            data += texty;
            data += offsety;
            cx = data;
            tx2 = dx;
            ty2 = cx;
            // Mirrors x about orgtextx as 2*orgtextx - x. Example: orgtextx 100 and tx1 130 give
            // 70.
            if (thistextflip != 0)
            {
                tx1 -= orgtextx;
                tx1 = -tx1;
                tx1 += orgtextx;
                tx2 -= orgtextx;
                tx2 = -tx2;
                tx2 += orgtextx;
            }

            textcharrotatetx1ty1(angle);
            textcharrotatetx2ty2(angle);

            orgx = toriginx2;
            orgy = toriginy2;
            angle = (int)tangle2;
            textcharrotatetx1ty1(angle);
            textcharrotatetx2ty2(angle);

            radius = 1;

            printdrawline(e, tx1, ty1, tx2, ty2, thistextwidth);
            // Strokes are separate word pairs (0,1), (2,3) and so on, not a joined path.
            bx += 2;
            goto xprintchar1;
        }
        /// <summary>
        /// Returns 1 when the point lies in the half-open block, with x in [bstartx, bendx) and y
        /// in [bstarty, bendy), else 0. The event argument is not read.
        /// </summary>
        int PRINTtrackonscreenq(Printing.PrintPageEventArgs e, int x, int y)
        {
            int result;
            if (x >= bendx) result = 0;
            else
                if (x < bstartx) result = 0;
            else
                    if (y >= bendy) result = 0;
                else
                        if (y < bstarty) result = 0;
                    else
                        result = 1;

            return result;
        }

        /// <summary>
        /// Paints tracks layer by layer. It starts at displaystartlayer and steps through all 256
        /// layer values, wrapping after 255, and scans every track record on each pass, so the
        /// start layer is painted first and lies under the rest. A record is a 16-word header, then
        /// 9-word points, then 65534; the list ends at 65535. Each segment joins a point to the
        /// next and takes its layer (word 2) and width (word 6) from the end point.
        /// </summary>
        void printnettracks(Printing.PrintPageEventArgs e)
        {
            int k, l, m;
            drawonetracklayer = displaystartlayer;
xpodrawt0:
            m = 1;
xpodrawt1:
            if (trackdata[m] == 65535) goto xpodrawt2;
            m += 16;
// m is the start point and m+9 the end point, so offsets 9+2 and 9+6 read the end point's layer
// and width.
xpodrawt3:
            l = trackdata[m + 9 + 2] & 255;
            if (l != drawonetracklayer) goto xpodrawt4;
            if (layerenabled(l) == 0) goto xpodrawt4;

            k = trackdata[m + 9 + 6];//track width
            radius = k;
            tx1 = trackdata[m];
            ty1 = trackdata[m + 1];
            tx2 = trackdata[m + 9];
            ty2 = trackdata[m + 1 + 9];

            printdrawtrack(e);
xpodrawt4:
            m += 9;
            // After m moves to the end point, a 65534 right behind it means the record's last
            // segment is done. m+9+1 steps over that point and the terminator to the next record.
            if (trackdata[(m + 9)] != 65534) goto xpodrawt3;
            m = m + 9 + 1;
            goto xpodrawt1;
xpodrawt2:

            drawonetracklayer++; drawonetracklayer &= 255; if (drawonetracklayer != displaystartlayer) goto xpodrawt0;


            // Vias are drawn in a separate pass after all layers, so they sit on top of every
            // track.
            m = 1;
xpodrawt5:
            if (trackdata[m] == 65535) return;
            m += 16;
            printdrawvias(e, m);
xpodrawt6:
            m += 9;
            if (trackdata[m] != 65534) goto xpodrawt6;
            m++;
            goto xpodrawt5;
        }
        /// <summary>
        /// Draws a via as a disc of osize in the ink colour (black, or white when inverted), with a
        /// disc of isize in the other colour over it, leaving a ring. Unlike tracks, only the
        /// centre is tested against the half-open block, so a via with its centre outside is
        /// skipped.
        /// </summary>
        void printvia(Printing.PrintPageEventArgs e, int x, int y, int isize, int osize)
        {
            int bx, dx;
            Color colori, coloro;
            if (printinvertq == 0)
            {
                colori = Color.Black;
                coloro = Color.White;
            }
            else
            {
                coloro = Color.Black;
                colori = Color.White;
            }
            if (printmirroryq == 1)
            {
                x = printmirrory(x);
            }
            if (printmirrorxq == 1)
            {
                y = printmirrorx(y);
            }
            if (x < bstartx) return;
            if (x >= bendx) return;
            if (y < bstarty) return;
            if (y >= bendy) return;
            bx = osize;
            bx = printscalemx(bx);
            dx = isize;
            dx = printscalemx(dx);


            x -= bstartx;
            y -= bstarty;
            x = printscalemx(x);
            y = printscalemy(y);
            SolidBrush xsb = new SolidBrush(colori);
            e.Graphics.FillEllipse(xsb, x - bx / 2, y - bx / 2, bx, bx);
            xsb.Dispose();
            SolidBrush xsb1 = new SolidBrush(coloro);
            e.Graphics.FillEllipse(xsb1, x - dx / 2, y - dx / 2, dx, dx);
            xsb1.Dispose();
        }
        /// <summary>
        /// Walks symbol placements from index 1 until 65535. Each name, read from word 12 up to
        /// 255, is built into schemnamebuff and checked with schem_name_existq before printsy_sub
        /// draws it. lastbx carries the current placement to printsy_sub and printdrawreference,
        /// and fulldioversymbol moves it to the next one.
        /// </summary>
        void printsymbols(Printing.PrintPageEventArgs e)
        {
            int k;
            lastbx = 1;
xpsy1:
            int bx = lastbx;

            if (symboldata[bx] == 65535) return;
            k = lastbx;
            k += 12;
            schemnamebuff = "";
xpsy2:
            if (symboldata[k] == 255) goto xpsy3;
            // Each word becomes one character of the name.
            schemnamebuff += ((char)symboldata[k]).ToString();
            k++;
            goto xpsy2;
xpsy3:
            if (schem_name_existq() == 0)
            {
                MessageBox.Show("Fatal error reading library", "Draw symbols.");
                Application.Exit();
            }
            printsy_sub(e);

            lastbx = fulldioversymbol(lastbx);
            goto xpsy1;
        }

        /// <summary>
        /// Starts at the record's second point, since a via needs a segment arriving and one
        /// leaving. A point's layer is that of the segment ending there, so a via is drawn where it
        /// differs from the next point's layer. The scan stops at the last point, using words 7 and
        /// 8 for the via sizes.
        /// </summary>
        void printdrawvias(Printing.PrintPageEventArgs e, int bx)
        {
            bx = bx + 9;
xpodraws2:
            if (trackdata[(bx)] == 65534) return;	//	x position
            if (trackdata[(bx + 9)] == 65534) return;
            int k = trackdata[bx + 2] & 255;
            int l = trackdata[bx + 2 + 9] & 255;
            if (k == l) goto xpodraws3;//  if same layer then no via
            printvia(e, trackdata[bx], trackdata[bx + 1], trackdata[bx + 7], trackdata[bx + 8]);
xpodraws3:
            bx = bx + 9;
            goto xpodraws2;
        }

        /// <summary>
        /// Decodes the glyph as printtextchar does, but for symbol text. The first rotation comes
        /// from funcanglety1tx1/funcanglety2tx2. If the symbol is flipped, x is then mirrored about
        /// toriginx2 before the tangle2 rotation about the symbol origin. Strokes go through
        /// printdrawline with width thistextwidth.
        /// </summary>
        void printtextchar2(Printing.PrintPageEventArgs e, int inputchar)
        {
            int data;
            int bx;
            int cx, dx;
            inputchar -= 32; if (inputchar < 0 || inputchar > 96) return;
            bx = inputchar * 32;
            int offsetx;
            int offsety;
            offsetx = divsize(3 * 50);
            offsetx /= 2; // centralize character
            offsety = divsize(4 * 50);
            offsety /= 2;	// centralize character
xprintchar1:
            data = textdata2[(bx)] & 255;
            if (data == 255) return;
            tx1 = divsize(data);
            tx1 += textx;//xxpos
            tx1 -= offsetx;
            orgx = toriginx1;
            orgy = toriginy1;
            angle = (int)tangle1;
            ty1 = (textdata2[bx] / 256);
            ty1 = divsize(ty1);
            ty1 = -ty1;
            ty1 += texty;
            ty1 += offsety;

            data = textdata2[bx + 1] & 255;
            data = divsize(data);
            data += textx;
            data -= offsetx;
            dx = data;
            data = textdata2[bx + 1] / 256;
            data = divsize(data);
            data = -data;
            data += texty;
            data += offsety;
            cx = data;
            tx2 = dx;
            ty2 = cx;
            if (thistextflip != 0)
            {
                tx1 -= orgtextx;
                tx1 = -tx1;
                tx1 += orgtextx;
                tx2 -= orgtextx;
                tx2 = -tx2;
                tx2 += orgtextx;
            }

            funcanglety1tx1();
            funcanglety2tx2();

            if (SYMBOLFLIPPEDq != 0)
            {
                data = tx1;
                data -= toriginx2;
                data = -data;
                tx1 = data + toriginx2;

                data = tx2;
                data -= toriginx2;
                data = -data;
                tx2 = data + toriginx2;
            }

            orgx = toriginx2;
            orgy = toriginy2;
            angle = (int)tangle2;
            textcharrotatetx1ty1(angle);
            textcharrotatetx2ty2(angle);

            printdrawline(e, tx1, ty1, tx2, ty2, thistextwidth);
            bx += 2;
            goto xprintchar1;
        }

        /// <summary>
        /// Follows the same glyph walk as printtextchar2, but draws through printdrawtrack with
        /// width radius2, so every stroke gets round ends. Codes from 128 up return at once.
        /// </summary>
        void printw1textchar2(Printing.PrintPageEventArgs e, int ax, int radius2)
        {
            ax -= 32; if (ax >= 96) return;
            int bp = ax * 32;
            int cx, dx, px, py;
            cx = 3 * 50;
            cx = divsize(cx);
            cx /= 2; // centralize character
            dx = 4 * 50;
            dx = divsize(dx);
            dx /= 2;	// centralize character
xpwprintchar1:
            ax = textdata2[bp] & 255;
            if (ax == 255) return;
            tx1 = divsize(ax);
            tx1 += textx;
            tx1 -= cx;
            orgx = toriginx1;
            orgy = toriginy1;
            angle = (int)tangle1;
            ty1 = (textdata2[bp] / 256);
            ty1 = divsize(ty1);
            ty1 = -ty1;
            ty1 += texty;
            ty1 += dx;
            ax = textdata2[bp + 1] & 255;
            ax = divsize(ax);
            ax += textx;
            ax -= cx;
            px = ax;
            ax = textdata2[bp + 1] / 256;
            ax = divsize(ax);
            ax = -ax;
            ax += texty;
            ax += dx;
            py = ax;
            tx2 = px;
            ty2 = py;
            if (thistextflip != 0)
            {
                tx1 -= orgtextx;
                tx1 = -tx1;
                tx1 += orgtextx;
                tx2 -= orgtextx;
                tx2 = -tx2;
                tx2 += orgtextx;
            }

            funcanglety1tx1();
            funcanglety2tx2();
            if (SYMBOLFLIPPEDq != 0)
            {
                ax = tx1;
                ax -= toriginx2;
                ax = -ax;
                tx1 = ax + toriginx2;
                ax = tx2;
                ax -= toriginx2;
                ax = -ax;
                tx2 = ax + toriginx2;
            }
            orgx = toriginx2;
            orgy = toriginy2;
            angle = (int)tangle2;
            textcharrotatetx1ty1(angle);
            textcharrotatetx2ty2(angle);

            radius = radius2;
            printdrawtrack(e);
            bp += 2;
            goto xpwprintchar1;
        }
        /// <summary>
        /// Draws the placement at lastbx using the library entry at lastschemdi. Placement words 0
        /// and 1 give the position, word 2 bit 2048 the flip, word 9 the pad layer and word 10 the
        /// angle. Entry words 0 and 1 give the origin, and word 4 the reference size (low byte) and
        /// width (high byte, 0 read as 1). After the header and a 255-terminated string come
        /// tracks, text, pads and pins, each ended by 65535, and each drawer returns the index
        /// after its section.
        /// </summary>
        void printsy_sub(Printing.PrintPageEventArgs e)
        {
            int di;
            int bx;
            int cx;
            int temp;
            int k;
            int orgtxtx, orgtxty;
            di = lastbx;
            bx = di;
            SYMBOLSTARTX = symboldata[bx + 0];
            SYMBOLSTARTY = symboldata[bx + 1];
            SYMBOLANGLE = symboldata[bx + 10];
            SYMBOLFLIPPEDq = 0;
            if ((symboldata[bx + 2] & 2048) != 0) SYMBOLFLIPPEDq = 1;
            symbolpinpadlayer = symboldata[bx + 9];
            di = lastschemdi;
            bx = di;
            SCHEMSTARTX = slibrary[bx + 0];
            SCHEMSTARTy = slibrary[bx + 1];
            globalrefsize = slibrary[bx + 4] & 255;
            globalrefwidth = slibrary[bx + 4] / 256 & 255;
            if (globalrefwidth == 0) globalrefwidth = 1;
            if (componentrefenabled == 0) goto xsy1;
            printdrawreference(e);
        xsy1:
            bx = lastschemdi + schdefdatawidth;
            bx = slibrarypast255(bx);
            bx = printdrawsymboltracks(e, bx);
            bx = printdrawsymboltext(e, bx);

        // Pads are 6 words each. Word 2's low byte is mapped through choosepinpadlayer with the
        // placement's pad layer before the enabled test.
        xsy6:
            temp = slibrary[bx];
            if (temp == 65535) goto xsy7;
            if (symbolpadsenabled == 0) goto xsy10;
            k = slibrary[bx + 2] & 255;
            k = choosepinpadlayer(k, symbolpinpadlayer);
            if (layerenabled(k) == 0) goto xsy10;
            printsdraw_sensible_pad(e, bx);
        xsy10:
            bx += 6;
            goto xsy6;
        xsy7:;
            // Steps over the pad section's 65535.
            bx++;
        // Pin layout: words 0 and 1 position, word 3 low bits size, words 4 and 5 number position,
        // word 6 number, word 7 low bits angle quarter, words 8 and 9 name position, then the name
        // up to 255.
        xsy8:;
            temp = slibrary[bx];
            if (temp == 65535) return;
            tx1 = temp;
            temp = slibrary[bx + 1];
            ty1 = temp;
            tx1 -= SCHEMSTARTX;
            ty1 -= SCHEMSTARTy;
            // Library points are placed by subtracting the entry origin, mirroring if flipped,
            // rotating about 0 by the symbol angle and adding the placement position.
            tx1 = (NEGDXIFSFLIPPED(tx1));
            angle = SYMBOLANGLE;
            orgx = 0;
            orgy = 0;
            textcharrotatetx1ty1(angle);
            tx1 += SYMBOLSTARTX;
            ty1 += SYMBOLSTARTY;
            // Example: low bits 2 give (2+1)*15 = 45.
            thistextsize = ((slibrary[bx + 3] & 3) + 1) * 15;

            if (pinnameenabled == 0) goto xsy11;
            thistextflip = 0;
            di = bx;
            temp = slibrary[di + 8];
            temp -= SCHEMSTARTX;
            temp += SYMBOLSTARTX;
            orgtxtx = temp;
            temp = slibrary[di + 9];
            temp -= SCHEMSTARTy;
            temp += SYMBOLSTARTY;
            orgtxty = temp;
            textx = orgtxtx;
            texty = orgtxty;
            orgtextx = orgtxtx;
            orgtexty = orgtxty;

            temp = slibrary[di + 8];
            temp -= SCHEMSTARTX;
            temp += SYMBOLSTARTX;
            toriginx1 = temp;
            temp = slibrary[di + 9];
            temp -= SCHEMSTARTy;
            temp += SYMBOLSTARTY;
            toriginy1 = temp;
            // Quarter turns to degrees: 3 gives 270.
            tangle1 = (slibrary[di + 7] & 3) * 90;
            toriginx2 = SYMBOLSTARTX;
            toriginy2 = SYMBOLSTARTY;
            tangle2 = (SYMBOLANGLE);

            di += 10;
        xsy13:;
            cx = slibrary[di];
            di++;
            temp = cx;
            if (temp == 255) goto xsy14;
            printw1textchar2(e, temp, 1);
            textx += divsize(200);
            goto xsy13;
        xsy14:;
        xsy11:
            if (pinnumberenabled == 0) goto xsy16;
            di = bx;
            thistextflip = 0;
            temp = slibrary[di + 4];
            temp -= SCHEMSTARTX;
            temp += SYMBOLSTARTX;
            orgtxtx = temp;
            temp = slibrary[di + 5];
            temp -= SCHEMSTARTy;
            temp += SYMBOLSTARTY;
            orgtxty = temp;
            textx = orgtxtx;
            texty = orgtxty;
            orgtextx = orgtxtx;
            orgtexty = orgtxty;

            temp = slibrary[di + 4];
            temp -= SCHEMSTARTX;
            temp += SYMBOLSTARTX;
            toriginx1 = temp;
            temp = slibrary[di + 5];
            temp -= SCHEMSTARTy;
            temp += SYMBOLSTARTY;
            toriginy1 = temp;
            tangle1 = (slibrary[di + 7] & 3) * 90;
            toriginx2 = SYMBOLSTARTX;
            toriginy2 = SYMBOLSTARTY;
            tangle2 = (SYMBOLANGLE);

            temp = slibrary[di + 6];	//	pin number

            printpinsax2dec(e, temp, 1);

        xsy16:
            bx = bx + 10;
            bx = slibrarypast255(bx);
            goto xsy8;
        }
        /// <summary>
        /// Draws one symbol polyline. Points are 4 words: x, y, layer in word 2's low byte, width
        /// in word 3. Each segment takes the end point's layer and width, with di at the end point
        /// and di-4 at the start. Returns the index after the 65534 terminator.
        /// </summary>
        int printdrawsymboltrack(Printing.PrintPageEventArgs e, int di)
        {
            di += 4;

        swsdex1:
            int xbx = di - 4;
            tx1 = slibrary[xbx + 0];
            ty1 = slibrary[xbx + 1];
            tx1 -= SCHEMSTARTX;
            ty1 -= SCHEMSTARTy;
            tx1 = NEGDXIFSFLIPPED(tx1);
            orgx = 0;
            orgy = 0;
            angle = SYMBOLANGLE;
            textcharrotatetx1ty1(angle);
            tx1 += SYMBOLSTARTX;
            ty1 += SYMBOLSTARTY;

            tx2 = slibrary[di + 0];
            ty2 = slibrary[di + 1];
            tx2 -= SCHEMSTARTX;
            ty2 -= SCHEMSTARTy;
            tx2 = NEGDXIFSFLIPPED(tx2);
            angle = SYMBOLANGLE;
            orgx = 0;
            orgy = 0;
            textcharrotatetx2ty2(angle);
            tx2 += SYMBOLSTARTX;
            ty2 += SYMBOLSTARTY;

            radius = slibrary[di + 3];
            if (layerenabled(slibrary[di + 2] & 255) == 0) goto swsdex2;
            if (symboltracksenabled == 0) goto swsdex2;
            printdrawtrack(e);
        swsdex2:
            di += 4;
            if (slibrary[di] != 65534) goto swsdex1;
            return di + 1;
        }
        /// <summary>
        /// Draws polylines until the section's 65535 and returns the index after it.
        /// </summary>
        int printdrawsymboltracks(Printing.PrintPageEventArgs e, int di)
        {
            L1:

            if (slibrary[di] == 65535) return (di + 1);
            di = printdrawsymboltrack(e, di);
            goto L1;
        }
        /// <summary>
        /// Text records: words 0 and 1 position, word 2 flags (set11 flips), word 3 size, word 4
        /// low bits angle quarter, word 5 width, and characters from word 6 up to 255. The section
        /// ends at 65535, and the index after it is returned. The position is moved by origin and
        /// placement only; turning by the symbol angle about toriginx2 happens per stroke.
        /// </summary>
        int printdrawsymboltext(Printing.PrintPageEventArgs e, int di)
        {
            int cx;
            int temp;
            int orgttextx;
            int orgttexty;
xsdi1:
            cx = slibrary[di];
            if (cx == 65535) return (di + 1);
            thistextsize = slibrary[di + 3];
            thistextwidth = slibrary[di + 5];
            thistextflip = 0;
            if ((slibrary[di + 2] & set11) != 0) thistextflip = 1;
            temp = slibrary[di];
            temp -= SCHEMSTARTX;
            temp += SYMBOLSTARTX;
            orgttextx = temp;
            temp = slibrary[di + 1];
            temp -= SCHEMSTARTy;
            temp += SYMBOLSTARTY;
            orgttexty = temp;
            textx = orgttextx;
            texty = orgttexty;
            orgtextx = orgttextx;
            orgtexty = orgttexty;

            temp = slibrary[di];
            temp -= SCHEMSTARTX;
            temp += SYMBOLSTARTX;
            toriginx1 = temp;
            temp = slibrary[di + 1];
            temp -= SCHEMSTARTy;
            temp += SYMBOLSTARTY;
            toriginy1 = temp;
            tangle1 = (slibrary[di + 4] & 3) * 90;
            toriginx2 = SYMBOLSTARTX;
            toriginy2 = SYMBOLSTARTY;
            tangle2 = (SYMBOLANGLE);

            di += 6;
        xsdi2:;
            cx = slibrary[di];
            di++;
            temp = cx;
            if (temp == 255) goto xsdi3;
            printtextchar2(e, temp);
            textx += divsize(200);
            goto xsdi2;
        xsdi3:;
            goto xsdi1;
        }
        /// <summary>
        /// Prints the reference as a prefix from reftypes followed by the decimal number in word 7.
        /// Its position (words 4 and 5) is shifted like symbol text. tangle1 is the stored angle in
        /// word 11 taken relative to the symbol angle, which tangle2 then supplies. Strokes use
        /// globalrefwidth.
        /// </summary>
        void printdrawreference(Printing.PrintPageEventArgs e)
        {
            int di;
            int bx;
            int cx;
            int temp;
            int szo;
            bx = lastbx;
            di = bx;
            szo = globalrefsize;
            thistextsize = szo;
            temp = symboldata[bx + 4];
            temp -= SCHEMSTARTX;
            temp += SYMBOLSTARTX;
            orgtextx = temp;
            temp = symboldata[bx + 5];
            temp -= SCHEMSTARTy;
            temp += SYMBOLSTARTY;
            orgtexty = temp;
            textx = orgtextx;
            texty = orgtexty;


            temp = symboldata[bx + 4];
            temp -= SCHEMSTARTX;
            temp += SYMBOLSTARTX;
            toriginx1 = temp;
            temp = symboldata[bx + 5];
            temp -= SCHEMSTARTy;
            temp += SYMBOLSTARTY;
            toriginy1 = temp;
            temp = symboldata[bx + 11];	//	globalrefangle;
            temp -= SYMBOLANGLE;
            tangle1 = temp;
            toriginx2 = SYMBOLSTARTX;
            toriginy2 = SYMBOLSTARTY;
            tangle2 = (SYMBOLANGLE);

            di = symboldata[bx + 8];
            // reftypes slots are 8 words long. Type 2 starts at word 16.
            di <<= 3;
        xprodr1:;
            cx = reftypes[di];
            di++;
            temp = cx;
            if (temp == 255) goto xprodr2;
            thistextflip = 0;
            printw1textchar2(e, temp, globalrefwidth);
            textx += divsize(200);
            goto xprodr1;
        xprodr2:;
            temp = symboldata[lastbx + 7];

            printpinsax2dec(e, temp, globalrefwidth);
        }
        /// <summary>
        /// Scales x as x*4*xprintdiv, halved zoom-1 times, then divided by 1000. Example: divisor
        /// 1000, zoom 3, x 100 gives 400000, then 100000, then 100. A result of 0 becomes 1, so
        /// widths never vanish. The product fits in an int only for |x| up to 536870 at divisor
        /// 1000.
        /// </summary>
        int printscalemx(int x)
        {
            x *= 4;
            x *= xprintdiv;
            int n = zoom;

            while (n > 1)
            {
                x /= 2;
                n--;
            }
            x /= 1000;
            if (x == 0) x = 1;
            return x;
        }
        /// <summary>
        /// Same steps for y with yprintdiv, so both axes scale alike while the divisors match.
        /// </summary>
        int printscalemy(int y)
        {
            y *= 4;
            y *= yprintdiv;
            int n = zoom;

            while (n > 1)
            {
                y /= 2;
                n--;
            }
            y /= 1000;
            if (y == 0) y = 1;
            return y;
        }
    }
}
