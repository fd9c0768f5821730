/*
 * Prints schematic symbols, their text, reference labels, values and net tags onto a printed page,
 * fills the symbol list box from the symbol library, and lets the user drag a library symbol from
 * that list onto the drawing. Symbol data lives in flat int arrays (slibrary, symboldata,
 * trackdata) whose records are walked by index: strings end in 255, sections end in 65535, and the
 * parts of a symbol are closed by reset1 or, for the last part, reset0. The print methods share
 * position, angle and text-cursor fields such as textx, toriginx1 and tangle1; one method sets
 * them and the character drawers read them. While a symbol is dragged, DragOver stores the drop
 * point and name and sets shadowq, which makes shadowdraw copy that symbol into the shadow arrays
 * and paint it in cyan. DragDrop clears shadowq and appends the symbol to symboldata at the last
 * preview point.
 */
using Microsoft.VisualBasic;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Security.Policy;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;


namespace schemen52
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Draws every track record of a symbol starting at slibrary[di], letting
        /// printdrawsymboltrack advance di past each record, and returns the index just after the
        /// 65535 that ends the section, so the caller can read the next section from there.
        /// </summary>
        private int printdrawsymboltracks(System.Drawing.Printing.PrintPageEventArgs e, int di)
        {
            while( slibrary[di] != 65535)
            {
                di = printdrawsymboltrack(e, di);
            }
            di++;
            return (di);
        }
        /// <summary>
        /// Prints a symbol's free text records from slibrary starting at di. Each record is six
        /// words (x, y, flags with set11 as the flip bit, size, angle in the low two bits, width)
        /// followed by character codes ending in 255; the section ends in 65535 and the returned
        /// index points just past it.
        /// </summary>
        private int printdrawsymboltext(System.Drawing.Printing.PrintPageEventArgs e, int di)
        {
            int ax;
            int dx, cx;
            while (true)
            {
                if (slibrary[di] == 65535) break;
                thistextsize = slibrary[di + 3];
                thistextwidth = slibrary[di + 5];
                thistextflip = 0;
                if ((slibrary[di + 2] & set11) != 0) thistextflip = 1;

                // Library coordinates are relative to the library symbol's origin
                // SCHEMSTARTX/SCHEMSTARTY; moving them onto SYMBOLSTARTX/SYMBOLSTARTY places the
                // text where the symbol sits on the sheet.
                dx = slibrary[di];
                dx -= SCHEMSTARTX;
                dx += SYMBOLSTARTX;
                cx = slibrary[di + 1];
                cx -= SCHEMSTARTY;
                cx += SYMBOLSTARTY;
                textx = dx;
                texty = cx;
                orgtextx = dx;
                orgtexty = cx;
                dx = slibrary[di];
                dx -= SCHEMSTARTX;
                dx += SYMBOLSTARTX;
                toriginx1 = dx;
                cx = slibrary[di + 1];
                cx -= SCHEMSTARTY;
                cx += SYMBOLSTARTY;
                toriginy1 = cx;
                // The text is turned first about its own start point by tangle1, then about the
                // symbol origin (toriginx2, toriginy2) by the symbol angle tangle2; the character
                // drawers apply the two rotations in that order.
                tangle1 = slibrary[di + 4] & 3;
                toriginx2 = SYMBOLSTARTX;
                toriginy2 = SYMBOLSTARTY;
                tangle2 = SYMBOLANGLE;
                di += 6;
                // Mirroring in x reflects the start point about SYMBOLSTARTX (textx becomes
                // 2*SYMBOLSTARTX - textx) and then shifts it left by the width of every character
                // after the first, so the string still reads left to right. Example: SYMBOLSTARTX
                // 1000, textx 1300 and four characters give 700, then a further shift left by
                // divsize(600).
                if (symbolmirroredx != 0)
                {
                    ax = di;
                    cx = 0;
                    // Counts the characters up to the 255 without moving di; one less than the
                    // count is the number of character steps between the first and the last
                    // character.
                    while (slibrary[ax] != 255)
                    {
                        ax++;
                        cx++;
                    }
                    if (cx > 0) cx--;
                    textx -= 2 * (textx - SYMBOLSTARTX);
                    textx -= divsize(cx * 200);
                    orgtextx = textx;
                    toriginx1 = textx;
                }
                // Mirroring in y only reflects the start point about SYMBOLSTARTY; no length
                // correction is needed because characters advance along x.
                if (symbolmirroredy != 0)
                {
                    texty -= 2 * (texty - SYMBOLSTARTY);
                    orgtexty = texty;
                    toriginy1 = texty;
                }
                // Draws the characters one by one, advancing by divsize(200) each time; di ends
                // just past the 255, so the outer loop lands on the next record or on the 65535.
                while (true)
                {
                    ax = slibrary[di];
                    di++;
                    if (ax == 255) break;
                    printtextchar(e, ax);
                    textx += divsize(200);
                }
            }
            // Skips the 65535 that closes the text section.
            di++;
            return (di);
        }
        /// <summary>
        /// Marks board point (x1, y1) on the page as a filled square whose side is
        /// printscalemx(mode_newsymbol): a horizontal stroke as long as the pen is wide. A point
        /// that lies outside the window bstartx..bendx, bstarty..bendy after printtruncate is not
        /// drawn.
        /// </summary>
        private void printdrawcrossdxcx(System.Drawing.Printing.PrintPageEventArgs e, int x1, int y1)
        {
            // printtruncate works on the shared tx1/ty1 fields, so the point is passed in through
            // them and read back afterwards.
            tx1 = x1;
            ty1 = y1;
            printtruncate();
            x1 = tx1;
            y1 = ty1;
            if (x1 < bstartx) return;
            if (x1 > bendx) return;
            if (y1 < bstarty) return;
            if (y1 > bendy) return;
            // Board coordinates are made relative to the window's top-left corner before they are
            // scaled to page units.
            x1 -= bstartx;
            y1 -= bstarty;
            radius = printscalemx(mode_newsymbol);
            x1 = printscalemx(x1);
            y1 = printscalemy(y1);
            Pen aPen = new Pen(Color.Black);

            aPen.Width = radius;
            e.Graphics.DrawLine(aPen, x1 - radius / 2, y1, x1 + radius / 2, y1);
            aPen.Dispose();
        }
        /// <summary>
        /// Prints the reference label of the symbol record at symboldata[lastbx2]: the prefix text
        /// for its reference type followed by its number. Words +4 and +5 hold the label position,
        /// +8 the reference type and +7 the reference number.
        /// </summary>
        private void printdrawreference(System.Drawing.Printing.PrintPageEventArgs e)
        {
            int ax;
            int bx, dl, bp, dh, cx;

            bx = lastbx2;
            thistextsize = SCHEMNAMEBUFFLEN;
            dl = symboldata[bx + 4];
            dl -= SCHEMSTARTX;
            dl += SYMBOLSTARTX;
            dh = symboldata[bx + 5];
            dh -= SCHEMSTARTY;
            dh += SYMBOLSTARTY;
            textx = dl;
            texty = dh;
            orgtextx = dl;
            orgtexty = dh;
            toriginx1 = dl;
            toriginy1 = dh;
            tangle1 = 0;
            toriginx2 = SYMBOLSTARTX;
            toriginy2 = SYMBOLSTARTY;
            tangle2 = SYMBOLANGLE;
            tangle2 = 0;
            // Prefix strings sit in reftypes in slots of eight words per type, each ending in 255;
            // for example, type 3 starts at index 24.
            bp = symboldata[bx + 8];
            bp *= 8;
            // Here the mirrored width is the prefix length plus lengthdec of the reference number,
            // with no minus one as in the plain text case, and the label moves left by that many
            // divsize(200) steps.
            if (symbolmirroredx != 0)
            {
                ax = bp;
                cx = 0;
                while (reftypes[ax] != 255)
                {
                    ax++;
                    cx++;
                }
                cx += lengthdec(symboldata[lastbx2 + 7]);
                textx -= 2 * (textx - SYMBOLSTARTX);
                textx -= divsize(cx * 200);
                orgtextx = textx;
                toriginx1 = textx;
            }
            if (symbolmirroredy != 0)
            {
                texty -= 2 * (texty - SYMBOLSTARTY);
                orgtexty = texty;
                toriginy1 = texty;
            }

            // Prints the prefix with the flip flag cleared for every character, then
            // printpinsax2dec prints the number starting where textx stopped.
            while (true)
            {
                ax = reftypes[bp];
                bp++;
                if (ax == 255) break;
                thistextflip = 0;

                printw1textchar(e, ax);
                textx += divsize(200);
            }
            ax = symboldata[lastbx2 + 7];
            printpinsax2dec(e, ax);
        }
        /// <summary>
        /// Prints the value string of the current symbol at its value position, words +3 (x) and +6
        /// (y) of the record at lastbx2. The string is read after the 12 header words of the record
        /// at lastbx, with symboldatapast255 skipping the first 255-terminated string, which is the
        /// symbol name in the layout ListDragTarget_DragDrop writes.
        /// </summary>
        private void printdrawvalue(System.Drawing.Printing.PrintPageEventArgs e)
        {
            int ax, bx, dl, bp, dh, cx;

            bx = lastbx2;
            thistextsize = SCHEMNAMEBUFFLEN;
            dl = symboldata[bx + 3];
            dl -= SCHEMSTARTX;
            dl += SYMBOLSTARTX;
            dh = symboldata[bx + 6];
            dh -= SCHEMSTARTY;
            dh += SYMBOLSTARTY;
            textx = dl;
            texty = dh;
            orgtextx = dl;
            orgtexty = dh;
            toriginx1 = dl;
            toriginy1 = dh;
            tangle1 = 0;
            toriginx2 = SYMBOLSTARTX;
            toriginy2 = SYMBOLSTARTY;
            tangle2 = SYMBOLANGLE;
            tangle2 = 0;
            bp = lastbx + 12;
            bp = symboldatapast255(bp);
            if (symbolmirroredx != 0)
            {
                ax = bp;
                cx = 0;
                while (symboldata[ax] != 255)
                {
                    ax++;
                    cx++;
                }
                // Uses the same width correction as plain text: one less than the character count,
                // times divsize(200).
                if (cx > 0) cx--;
                textx -= 2 * (textx - SYMBOLSTARTX);
                textx -= divsize(cx * 200);
                orgtextx = textx;
                toriginx1 = textx;
            }
            if (symbolmirroredy != 0)
            {
                texty -= 2 * (texty - SYMBOLSTARTY);
                orgtexty = texty;
                toriginy1 = texty;
            }

            // Returns straight from the loop on the 255, since nothing else is printed after the
            // value string.
            while (true)
            {
                ax = symboldata[bp];
                bp++;
                if (ax == 255) return;
                thistextflip = 0;

                printw1textchar(e, ax);
                textx += divsize(200);
            }
        }
        /// <summary>
        /// Draws a page-space filled square centred on board point (dx, cx). The scaled radius is
        /// halved and then used doubled as the pen width and as the half-length of the stroke;
        /// unlike printdrawcrossdxcx there is no window test. Example: printscalemx(radius) of 9
        /// gives 4, so an 8-unit stroke that is 8 units wide.
        /// </summary>
        private void printsquare(System.Drawing.Printing.PrintPageEventArgs e, int dx, int cx, int radius)
        {
            dx -= bstartx;
            cx -= bstarty;
            dx = printscalemx(dx);
            cx = printscalemy(cx);
            radius = printscalemx(radius) / 2;
            Pen aPen = new Pen(Color.Black);

            aPen.Width = radius * 2;
            e.Graphics.DrawLine(aPen, dx - radius, cx, dx + radius, cx);
            aPen.Dispose();
        }
        /// <summary>
        /// Prints the 16 characters stored just before trackdata[tagaddress], trailing spaces
        /// included, at the tagdx/tagcx that printblankouttag stores. The angle comes from word +3
        /// of the record at tagaddress2, divided by set10 and masked to 0..3.
        /// </summary>
        private void printdisplaytag(System.Drawing.Printing.PrintPageEventArgs e)
        {
            int ax, bx;

            bx = tagaddress2;
            tangle1 = trackdata[bx + 3] / set10 & 3;
            bx = tagaddress - 16;
            thistextsize = SCHEMNAMEBUFFLEN;
            orgtextx = tagdx;
            toriginx1 = tagdx;
            textx = tagdx;
            orgtexty = tagcx;
            toriginy1 = tagcx;
            texty = tagcx;
            tangle2 = 0;
            thistextflip = 0;
            thistextsize = SCHEMNAMEBUFFLEN;

            for (int sl=1; sl <= 16; sl++)
            {
                ax = trackdata[bx];
                bx++;
                printw1textchar(e, ax);
                textx += divsize(200);
            }
        }
        /// <summary>
        /// Clears the area behind a tag and draws its outline. The box starts one SCHEMNAMEBUFFLEN
        /// left of (dx, cx), reaches one SCHEMNAMEBUFFLEN above and below, and extends right by one
        /// SCHEMNAMEBUFFLEN per character before the first space. It has to run before
        /// printdisplaytag, which reads the tagdx/tagcx stored here.
        /// </summary>
        private void printblankouttag(System.Drawing.Printing.PrintPageEventArgs e, int dx, int cx)
        {
            int bx;
            tagdx = dx;
            tagcx = cx;
            dx -= SCHEMNAMEBUFFLEN;
            tagdx1 = dx;
            tagcx1 = cx;
            tagcx2 = cx;
            bx = tagaddress - 16;
            cx = 16;
            dx = 0;
            // Counts characters until the first space (32), at most 16. Example: "VCC" followed by
            // spaces gives dx 3, so tagdx2 = tagdx + 3*SCHEMNAMEBUFFLEN.
            while (true)
            {
                if (trackdata[bx] == 32) { }
                else
                {
                    dx++;
                    bx++;
                    cx--;
                    if (cx != 0) continue;
                }
                break;
            }
            tagdx2 = tagdx + dx * SCHEMNAMEBUFFLEN;
            tx1 = tagdx1;
            tx2 = tagdx2;
            ty1 = tagcx1 + SCHEMNAMEBUFFLEN;
            ty2 = tagcx2 - SCHEMNAMEBUFFLEN;
            radius = 100;
            bx = tagaddress2;
            angle = trackdata[bx + 3] / set10 & 3;
            // Both corners are rotated about the tag origin by funcanglety1tx1 and
            // funcanglety2tx2; printdrawFILLEDRECT reorders corners, so a rotation that swaps them
            // still gives a valid rectangle.
            orgx = tagdx;
            orgy = tagcx;
            funcanglety1tx1();
            funcanglety2tx2();
            printdrawFILLEDRECT(e, tx1, ty1, tx2, ty2, Color.White);
            // The four corners are rotated one at a time and joined by four tracks of radius 1:
            // top edge 1-2, right 2-4, left 1-3 and bottom 3-4, in the unrotated frame.
            tx1 = tagdx1;
            ty1 = tagcx1 - SCHEMNAMEBUFFLEN;
            funcanglety1tx1();
            point1x = tx1;
            point1y = ty1;
            tx1 = tagdx2;
            ty1 = tagcx1 - SCHEMNAMEBUFFLEN;
            funcanglety1tx1();
            point2x = tx1;
            point2y = ty1;
            tx1 = tagdx1;
            ty1 = tagcx1 + SCHEMNAMEBUFFLEN;
            funcanglety1tx1();
            point3x = tx1;
            point3y = ty1;
            tx1 = tagdx2;
            ty1 = tagcx1 + SCHEMNAMEBUFFLEN;
            funcanglety1tx1();
            point4x = tx1;
            point4y = ty1;
            tx1 = point1x;
            ty1 = point1y;
            tx2 = point2x;
            ty2 = point2y;
            radius = 1;
            hatch = 0;
            printdrawtrack(e);
            tx1 = point2x;
            ty1 = point2y;
            tx2 = point4x;
            ty2 = point4y;
            radius = 1;
            hatch = 0;
            printdrawtrack(e);
            tx1 = point1x;
            ty1 = point1y;
            tx2 = point3x;
            ty2 = point3y;
            radius = 1;
            hatch = 0;
            printdrawtrack(e);
            tx1 = point3x;
            ty1 = point3y;
            tx2 = point4x;
            ty2 = point4y;
            radius = 1;
            hatch = 0;
            printdrawtrack(e);
        }
        /// <summary>
        /// Fills a board-space rectangle on the page. Corners may arrive in any order, since they
        /// are swapped after scaling so that x1 &lt;= x2 and y1 &lt;= y2.
        /// </summary>
        private void printdrawFILLEDRECT(System.Drawing.Printing.PrintPageEventArgs e, int x1, int y1, int x2, int y2, Color rcolor)
        {
            int ax;
            x1 -= bstartx;
            y1 -= bstarty;
            x2 -= bstartx;
            y2 -= bstarty;
            x1 = printscalemx(x1);
            y1 = printscalemy(y1);
            x2 = printscalemx(x2);
            y2 = printscalemy(y2);
            if (!(x1 < x2))
            {
                ax = x1;
                x1 = x2;
                x2 = ax;
            }
            if (!(y1 < y2))
            {
                ax = y1;
                y1 = y2;
                y2 = ax;
            }

            SolidBrush solidBrush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(solidBrush, new Rectangle(x1, y1, abs(x2 - x1), abs(y2 - y1)));
            solidBrush.Dispose();
        }

        /// <summary>
        /// Converts a board x distance to page units by scaling the board window width bendx -
        /// bstartx to the page width. sheetsizes holds two entries per printscaletoa4page; x uses
        /// the second in portrait and the first in landscape, or 8100 / 11500 when both are zero.
        /// The window width must not be zero. Example: zeros in portrait, x 500 and a window 10000
        /// wide give 500*8100/10000 = 405.
        /// </summary>
        private int printscalemx(int x)
        {

            int dx, cx;

            cx = sheetsizes[printscaletoa4page * 2];
            dx = sheetsizes[printscaletoa4page * 2 + 1];
            if (dx == 0 && cx == 0 )
            {
                if (printlandscapeq != 0) x = x * 11500 / (bendx - bstartx);
                else x = x * 8100 / (bendx - bstartx);
            }
            else
            if (printlandscapeq == 0 ) x = x * dx / (bendx-bstartx);
            else x = x * cx / (bendx - bstartx);
            // A result of 0 becomes 1, so thin lines and small marks keep a visible width;
            // negative results are left unchanged.
            if (x == 0) x = 1;

            return x;
        }
        /// <summary>
        /// Uses the same scale as printscalemx but with no minimum of 1, so small values can come
        /// out as 0.
        /// </summary>
        private int printscalemxnonrad(int x)
        {

            int dx, cx;

            cx = sheetsizes[printscaletoa4page * 2];
            dx = sheetsizes[printscaletoa4page * 2 + 1];
            if (dx == 0 && cx == 0)
            {
                if (printlandscapeq != 0) x = x * 11500 / (bendx - bstartx);
                else x = x * 8100 / (bendx - bstartx);
            }
            else
            if (printlandscapeq == 0) x = x * dx / (bendx - bstartx);
            else x = x * cx / (bendx - bstartx);

            return x;
        }

        /// <summary>
        /// The y counterpart: the board height bendy - bstarty maps to the first sheetsizes entry
        /// in portrait and the second in landscape, or to 11500 / 8100 when both are zero, so width
        /// and height swap with orientation. No minimum is applied.
        /// </summary>
        private int printscalemynonrad(int y)
        {

            int dx, cx;
            cx = sheetsizes[printscaletoa4page * 2];
            dx = sheetsizes[printscaletoa4page * 2 + 1];
            if ( dx == 0  && cx == 0)
            {
                if (printlandscapeq == 0) y = y * 11500 / (bendy - bstarty);
                else y = y * 8100 / (bendy - bstarty);
            }
            else
            if (printlandscapeq == 0) y = y * cx / (bendy - bstarty);
            else y = y * dx / (bendy - bstarty);


            return y;
        }
        /// <summary>
        /// Same as printscalemynonrad except that a result of 0 becomes 1.
        /// </summary>
        private int printscalemy(int y)
        {
            int dx, cx;
            cx = sheetsizes[printscaletoa4page * 2];
            dx = sheetsizes[printscaletoa4page * 2 + 1];
            if (dx == 0 && cx == 0)
            {
                if (printlandscapeq == 0) y = y * 11500 / (bendy - bstarty);
                else y = y * 8100 / (bendy - bstarty);
            }
            else
            if (printlandscapeq == 0) y = y * cx / (bendy - bstarty);
            else y = y * dx / (bendy - bstarty);
            if (y == 0) y = 1;
            return y;
        }

        /// <summary>
        /// Draws one character from the stroke font textdata2 at textx/texty. The glyph for a code
        /// starts at (code - 32) * 32, so 'A' (65) starts at 1056; codes from 128 up return at
        /// once. Each word packs one point, x in the low byte and y as the value divided by set8;
        /// each pair of words is one line segment, and a low byte of 255 ends the glyph.
        /// </summary>
        private void printw1textchar2(System.Drawing.Printing.PrintPageEventArgs e, int ax)
        {
            int cx, dx, bx;
            int dx2, cx2;
            int bx2;

            ax -= 32;
            if (!(ax < 96)) return;

            ax = ax * 32;
            bx = ax;
            // Half of a scaled 150-unit cell width is taken from x and half of a scaled 200-unit
            // height is added to the negated glyph y, placing the glyph relative to the text
            // point.
            cx = 150;
            cx = divsize(cx);
            cx /= 2;
            dx = 200;
            dx = divsize(dx);
            dx /= 2;

            while (true)
            {
                ax = textdata2[bx] & 255;
                if (ax == 255) return;

                tx1 = divsize(ax);
                tx1 += textx;
                tx1 -= cx;
                orgx = toriginx1;
                orgy = toriginy1;
                angle = tangle1;
                ty1 = -divsize(textdata2[bx] / set8);
                ty1 += texty;
                ty1 += dx;


                ax = textdata2[bx + 1] & 255;
                ax = divsize(ax);
                ax += textx;
                ax -= cx;
                cx2 = ax;
                ax = textdata2[bx + 1] / set8;
                ax = -divsize(ax);
                ax += texty;
                ax += dx;

                dx2 = ax;
                tx2 = cx2;
                ty2 = dx2;

                // Flipped text mirrors both ends of the segment about orgtextx, the start of the
                // string.
                if (thistextflip != 0)
                {
                    tx1 -= orgtextx;
                    tx1 = -tx1;
                    tx1 += orgtextx;
                    tx2 -= orgtextx;
                    tx2 = -tx2;
                    tx2 += orgtextx;
                }
                // Applies two rotations in turn: about (toriginx1, toriginy1) by tangle1, then
                // about (toriginx2, toriginy2) by tangle2. funcanglety1tx1 and funcanglety2tx2
                // read orgx, orgy and angle, so those fields are set before each pair of calls.
                funcanglety1tx1();
                funcanglety2tx2();
                bx2 = toriginx2;
                orgx = bx2;
                bx2 = toriginy2;
                orgy = bx2;
                angle = tangle2;
                funcanglety1tx1();
                funcanglety2tx2();

                radius = 1;
                printdrawline(e, tx1, ty1, tx2, ty2, 5, Color.Black);
                bx += 2;
            }
        }

        /// <summary>
        /// Rebuilds list box tbar2 with the symbol names in slibrary, but only when the symbol
        /// count differs from numberofitems; with an equal count it returns at once and the list is
        /// kept as it is. Records start at index 1, and fulldioverschem steps from one symbol to
        /// the next.
        /// </summary>
        private void treeview()
        {
            int cx; int dx; int si; string name;
            cx = 1;
            si = 0;
            while (true)
            {
                dx = slibrary[cx];
                if (dx == 65535) break;
                cx = fulldioverschem(cx);
                si++;
            }
            if (si != numberofitems) numberofitems = si;
            else return;
            // An empty library (65535 at index 1) clears the list and stops before sorting;
            // numberofitems has already been set to 0 by then.
            if (slibrary[1] == 65535)
            {
                tbar2.Items.Clear();
                tbar3.Update();
                tbar2.Update();
                return;
            }
            // sortslibrary reorders slibrary before the names are read, so the list follows the
            // sorted library order.
            sortslibrary();
            tbar2.Items.Clear();
            cx = 0;
            si = 1;
            while (true)
            {

                if (slibrary[si] == 65535) break;
                // The name starts eight words into the symbol record and runs up to the 255, one
                // character code per word.
                dx = si + 8;
                name = "";
                while (true)
                {
                    if (slibrary[dx] == 255) break;
                    name = name + ((char)slibrary[dx]).ToString();
                    dx++;
                }
                cx++;
                tbar2.Items.Add(name);
                si = fulldioverschem(si);
            }
            // The height leaves three spare rows beyond the names and is capped at half the form
            // height. Example: 5 names at a font height of 15 give 120 pixels.
            dx = (cx + 3) * tbar2.Font.Height;
            if (dx > (this.Height / 2)) dx = this.Height / 2;
            tbar2.Height = dx;
            dx = 0;
            si = 0;
            string s;
            while (true)
            {
                if (si > (tbar2.Items.Count - 1)) break;
                s = tbar2.Items[si].ToString();
                if (dx < s.Length) dx = s.Length;
                si++;
            }
            // A width from the longest name times 12 plus 20 is set first, then replaced by the
            // measured pixel width of the widest item plus SCHEMNAMEBUFFLEN.
            dx *= 12;
            tbar2.Width = dx + 20;
            tbar2.Width = gettbar2width() + SCHEMNAMEBUFFLEN;
            // The list sits directly below tbar3.
            tbar2.Top = tbar3.Bottom;
            tbar3.Update();
            tbar2.Update();
        }
        /// <summary>
        /// Returns the rendered pixel width of the widest item in tbar2's font, or 0 when the list
        /// is empty.
        /// </summary>
        private int gettbar2width()
        {
            int maxWidth = 0;

            foreach (string item in tbar2.Items)
            {
                // Measure the width of the item's text
                int itemWidth = TextRenderer.MeasureText(item, tbar2.Font).Width;

                // Update maxWidth if the current item is wider
                if (itemWidth > maxWidth)
                {
                    maxWidth = itemWidth;
                }
            }

            return maxWidth;
        }
        /// <summary>
        /// Accepts any drag as Copy, whatever its data format.
        /// </summary>
        private void treeView1_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
                e.Effect = DragDropEffects.Copy;
            e.Effect = DragDropEffects.Copy;
        }

        // Start the drag-and-drop operation with a left click on a list item.
        private void ListDragSource_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Get the index of the item the mouse is below.
            indexOfItemUnderMouseToDrag = tbar2.IndexFromPoint(e.X, e.Y);

            if (indexOfItemUnderMouseToDrag != -1)
            {
                // Remember the point where the mouse down occurred.
                // The DragSize indicates the size that the mouse can move
                // before a drag event should be started.                
                Size dragSize = SystemInformation.DragSize;

                // Create a rectangle using the DragSize, with the mouse
                // position being at the center of the rectangle.
                dragBoxFromMouseDown = new Rectangle(new Point(
                                           e.X - (dragSize.Width / 2),
                                           e.Y - (dragSize.Height / 2)),
                                           dragSize);
            }
            else
                // Reset the Rectangle if the mouse is not over an item in the list.
                dragBoxFromMouseDown = Rectangle.Empty;
        }

        // Reset the drag rectangle when the mouse button is raised.
        private void ListDragSource_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            dragBoxFromMouseDown = Rectangle.Empty;
        }

        // If the mouse moves outside the rectangle, start the drag.
        private void ListDragSource_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (((e.Button & System.Windows.Forms.MouseButtons.Left) ==
            System.Windows.Forms.MouseButtons.Left) &&
            (dragBoxFromMouseDown != Rectangle.Empty) &&
            (!dragBoxFromMouseDown.Contains(e.X, e.Y)))
            {
                // The payload is the item's text. ListDragTarget_DragOver reads the name again
                // through indexOfItemUnderMouseToDrag, and ListDragTarget_DragDrop matches the
                // string against the library names.
                screenOffset = SystemInformation.WorkingArea.Location;

                // Proceed with the drag-and-drop, passing in the list item.       
                DragDropEffects dropEffect = tbar2.DoDragDrop(tbar2.Items[indexOfItemUnderMouseToDrag],
                DragDropEffects.All | DragDropEffects.Link);

                // If the drag operation was a move then select a neighbouring item.
                if (dropEffect == DragDropEffects.Move)
                {
                    // if index is greater than 0 make the previous index the selected one
                    if (indexOfItemUnderMouseToDrag > 0)
                        tbar2.SelectedIndex = indexOfItemUnderMouseToDrag - 1;
                    else if (tbar2.Items.Count > 0)
                        tbar2.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Runs while a symbol is dragged over the form. It turns the preview on (shadowq 1), works
        /// out the drop point in drawing units, stores the dragged name in kfcerstring and redraws,
        /// so shadowdraw can paint the preview.
        /// </summary>
        private void ListDragTarget_DragOver(object sender, DragEventArgs e)
        {
            mousemovex = shadowx;
            mousemovey = shadowy;
            shadowq = 1;
            e.Effect = DragDropEffects.Copy;

            ClientWidth = this.Width;
            ClientHeight = this.Height;
            int ax, dx;
            ax = this.Top;
            dx = this.Left;

            // e.X/e.Y are screen coordinates. Subtracting the form's Left and Top and the ms1
            // height gives a form point, which is taken relative to the form centre, scaled by
            // mpyzoom and offset by the view centre middlex/middley. Example: Left 100, width
            // 1000, e.X 700 gives 600, then 100 from centre, then mpyzoom(100) + middlex.
            shadowx = e.X - dx;
            shadowy = e.Y - ax  - ms1.Height;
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
            kfcerstring = tbar2.Items[indexOfItemUnderMouseToDrag].ToString();
            redraw();
        }

        /// <summary>
        /// Places the dropped symbol. It ends the preview, finds the library symbol whose name
        /// equals the dropped string, appends one record per part to the end of symboldata at the
        /// last snapped preview point, and enters symbol edit mode.
        /// </summary>
        private void ListDragTarget_DragDrop(object sender, DragEventArgs e)
        {
            shadowq = 0;
            copymaintozero();


            string kfce2string = (string)e.Data.GetData(typeof(string));
            int cx, ax, bx, bp, dx, di, si, arg;
            string istring = "";
            changefunction0();
            // Walks the library symbols, building each name from the words at +8 up to the 255 and
            // comparing it with the dropped string; the loop stops on a match or at the 65535 end.
            cx = 1;
            while (true)
            {
                if (slibrary[cx] == 65535) break;
                bx = cx + 8;
                istring = "";
                while (true)
                {
                    if (slibrary[bx] == 255) break;
                    istring = istring + ((char)slibrary[bx]).ToString();
                    bx++;
                }
                if (istring == kfce2string) break;
                cx = fulldioverschem(cx);
            }

            if (slibrary[cx] == 65535)
            {
                MessageBox.Show("Symbol not found:" + istring);
                return;
            }
            lastschemdi = cx;
            int kfce_x = e.X;
            int kfce_y = e.Y;
            // The drop uses the preview point from the last DragOver rather than e.X/e.Y, so the
            // symbol lands where its shadow was drawn.
            kfce_x = shadowx;
            kfce_y = shadowy;


            // Both coordinates snap through snapax and must lie within LOWERLIMIT..UPPERLIMIT;
            // otherwise only a message is shown and nothing is added.
            kfce_x = snapax(kfce_x);
            kfce_y = snapax(kfce_y);
            if (kfce_x > UPPERLIMIT || kfce_x < LOWERLIMIT ||
                kfce_y > UPPERLIMIT ||
                kfce_y < LOWERLIMIT)
            {
                MessageBox.Show("Coordinates out of range.", "New symbol");

            }
            else
            {
                // di ends on the 65535 that closes symboldata, and the new symbol is written over
                // it. symbolmaxadd keeps the symbol's start so that flag set13 can be set on its
                // word +2 afterwards.
                di = 1;
                while (symboldata[di] != 65535) di = fulldioversymbol(di);
                symbolmaxadd = di;
                // dx/si hold the first part's library origin. getnextrefnumber for the symbol's
                // reference type gives nextrefnumber, which is written into every part.
                bp = lastschemdi;
                dx = slibrary[bp];
                si = slibrary[bp+1];
                getnextrefnumber(slibrary[bp+5]);
                arg = 1;
            // Per part: cx ends as the part origin minus the first part's origin, so each part
            // keeps its offset from the first, masked to 16 bits. Example: first part at (1000,
            // 2000), second at (1500, 2000) and a drop at (300, 400) place the second part at
            // (800, 400).
            L1:
                bp = lastschemdi;
                //x
                ax = kfce_x;
                cx = dx;
                cx -= slibrary[bp];
                cx = -(cx + 1);
                cx += 1;
                ax += cx;
                ax &= 65535;
                //y
                cx = si;
                cx -= slibrary[bp + 1];
                cx = -(cx + 1);
                cx += 1;
                bx = kfce_y;
                bx += cx;
                bx &= 65535;
                // The 12-word header holds the position, flags 0 at +2, value x at +3, reference
                // position at +4/+5, value y at +6, reference number at +7, reference type at +8,
                // and zeros at +9, +10 and the word at mode_findedittrack2.
                symboldata[di] = ax;
                symboldata[di + 1] = bx;
                symboldata[di + 2] = 0;
                ax = slibrary[bp + 2];
                symboldata[di + 4] = ax;
                bx = slibrary[bp + 3];
                symboldata[di + 5] = bx;
                cx = slibrary[bp + 5];
                symboldata[di + 8] = cx;
                symboldata[di + 7] = nextrefnumber;
                cx = slibrary[bp + 6];
                symboldata[di + 3] = cx;
                // add pin# width
                cx = slibrary[bp + 7];
                symboldata[di + 6] = cx;
                symboldata[di + 9] = 0;
                symboldata[di + 10] = 0;
                symboldata[di + mode_findedittrack2] = 0;
                di += 12;
                // Only the first part (arg 1) gets the library name and a one-character value
                // string of mode_findsymbol; later parts get two empty strings, each a lone 255.
                if (arg == 0) goto L2;
                    bp = lastschemdi + 8;
                //copy st
                L4:
                cx = slibrary[bp];
                symboldata[di] = cx;
                di++;
                bp++;
                if (cx != 255) goto L4;
                goto L7;
                L2:
                symboldata[di] = 255;
                di++;
                L7:
                if (arg == 0) goto L3;
                symboldata[di] = mode_findsymbol;
                di++;
                symboldata[di] = 255;
                di++;
                goto L5;
                L3:
                symboldata[di] = 255;
                di++;
                // Each part ends with reset1 and a provisional 65535, which the next part's header
                // overwrites.
                L5:
                arg = 0;
                symboldata[di] = reset1;
                di++;
                symboldata[di] = 65535;
                lastschemdi = dioversubschem(lastschemdi);
                // Parts continue while the word before the next library part is not reset0. Once
                // it is, the last reset1 becomes reset0 with 65535 after it, matching the library
                // layout.
                if (slibrary[lastschemdi - 1] != reset0) goto L1;
                di--;
                symboldata[di] = reset0;
                di++;
                symboldata[di] = 65535;
                // With the record complete, the symbol origin and info are refreshed, edit mode is
                // entered and lineuptrackssymbols runs.
                statusbar1str = "Edit Symbol";
                symboloriginxy();
                symbolinfo();
                mode = mode_editsymbol;
                symboldata[symbolmaxadd + 2] |= set13;
                lineuptrackssymbols();
            }

            this.Focus();

            redraw();
            this.Focus();
            // The effect is set to None once the drop has been handled, so the source's DoDragDrop
            // does not report a Move.
            e.Effect = DragDropEffects.None;
            Show();
            Select();
            this.Focus();
            this.Update();
            Show();
        }

        /// <summary>
        /// Keys pressed in the list go to the form's keydown2 handler and are marked handled, so
        /// the list box does not act on them as well.
        /// </summary>
        private void ListDragSource_keydown(object sender, KeyEventArgs e)
        {
            keydown2(sender, e);
            e.Handled = true;
        }

        /// <summary>
        /// Paints the dragged symbol as a cyan preview while shadowq is 1. It finds the library
        /// symbol named kfcerstring, copies its sections part by part into the shadow arrays, then
        /// draws tracks, connections, references, value and text offset to the snapped preview
        /// point. An unknown name returns without drawing.
        /// </summary>
        private void shadowdraw(System.Windows.Forms.PaintEventArgs e)
        {
            if (shadowq != 1) return;
            int bx, si, dl, ax, i;
            string rtbtopstring2;

            rtbtopstring2 = kfcerstring;
            bx = 1;
            string s; 
            while (true)
            {
                si = slibrary[bx];
                
                if (si == 65535) return;
                s = "";
                dl = bx + 8;
                while (true)
                {
                    if (slibrary[dl] == 255) break;
                    char c = (char)slibrary[dl];
                    s = s + c.ToString();
                    dl++;
                }
                if (rtbtopstring2 == s) break;
                
                bx = shadowfulldioverschem(bx);
            }
            // The shadow arrays are used from index 1; a 65535 there marks each one empty before
            // the parts are appended.
            shadowtrackdata[1] = 65535;
            shadowtextdata[1] = 65535;
            shadowpadata[1] = 65535;
            shadowrefdata[1] = 65535;
            shadowcondata[1] = 65535;
            shadowseperdata[1] = 65535;

            // SCHEMSTARTX/SCHEMSTARTY are set to this symbol's library origin. The print methods
            // read the same fields to rebase library coordinates, so after a preview they hold
            // this origin.
            si = slibrary[bx];
            SCHEMSTARTX = si;
            si = slibrary[bx + 1];
            SCHEMSTARTY = si;
            shadowreftype = slibrary[bx + 5];
            shadowvaluex = slibrary[bx + 6];
            shadowvaluey = slibrary[bx + 7];
// One pass per part: the name is skipped, then each section in library order is appended to the
// end of its shadow array (tracks, text, pads, connections, separators, references).
L5:
            bx += 8;
            bx = slibrarypast255(bx);

            dl = 1;
            while (true)
            {
                if (shadowtrackdata[dl] == 65535) break;
                dl++;
            }

// Tracks are copied word by word together with their 65535, so the next part's scan finds that
// terminator and writes over it; pads, separators and references are copied the same way.
L8:
            ax = slibrary[bx];
            shadowtrackdata[dl] = ax;
            bx++;
            dl++;
            if (ax != 65535) goto L8;
            dl = 1;
            while (true)
            {
                if (shadowtextdata[dl] == 65535) break;
                dl += 6;
                dl = shadowtextdatapast255(dl);
            }

            // Text records are six words plus a 255-terminated string. The 65535 is written
            // separately and skipped in slibrary with bx++.
            while (true)
            {
                if (slibrary[bx] == 65535) break;

                for (i = 1; i <= 6; i++)
                {
                    shadowtextdata[dl] = slibrary[bx];
                    bx++;
                    dl++;
                }
            L14:
                ax = slibrary[bx];
                shadowtextdata[dl] = ax;
                bx++;
                dl++;
                if (ax != 255) goto L14;
            }
            shadowtextdata[dl] = 65535;
            bx++;

            dl = 1;
            while (true)
            {
                if (shadowpadata[dl] == 65535) break;
                dl++;
            }

L18:
            ax = slibrary[bx];
            shadowpadata[dl] = ax;
            bx++;
            dl++;
            if (ax != 65535) goto L18;

            dl = 1;
            while (true)
            {
                if (shadowcondata[dl] == 65535) break;
                dl += 10;
                dl = shadowcondatapast255(dl);
            }

            // Connection records are ten words plus a 255-terminated name, handled like the text
            // records.
            while (true)
            {
                if (slibrary[bx] == 65535) break;

                for (i = 1; i <= 10; i++)
                {
                    shadowcondata[dl] = slibrary[bx];
                    bx++;
                    dl++;
                }
            L24:
                ax = slibrary[bx];
                shadowcondata[dl] = ax;
                bx++;
                dl++;
                if (ax != 255) goto L24;
            }
            shadowcondata[dl] = 65535;
            bx++;

            dl = 1;
            while (true)
            {
                if (shadowseperdata[dl] == 65535) break;
                dl++;
            }

L28:
            ax = slibrary[bx];
            shadowseperdata[dl] = ax;
            bx++;
            dl++;
            if (ax != 65535) goto L28;



            // The reference scan steps three words at a time, the size of one reference record.
            dl = 1;
            while (true)
            {
                if (shadowrefdata[dl] == 65535) break;
                dl += 3;

            }
L31:
            ax = slibrary[bx];
            shadowrefdata[dl] = ax;
            bx++;
            dl++;
            if (ax != 65535) goto L31;

            // The word after the references is the part marker: reset0 ends the symbol, and any
            // other value means another part follows.
            ax = slibrary[bx];
            bx++;
            if (ax != reset0) goto L5;


            shadowx = snapax(shadowx);
            shadowy = snapax(shadowy);
            // Tracks are polylines of four-word points closed by a reset0 word. Each inner step
            // draws to the next point using that point's width at +3, and the outer step of five
            // skips the last point and its reset0. Example: points at 1 and 5 with reset0 at 9
            // draw one segment, and the next track starts at 10.
            for (dl = 1; shadowtrackdata[dl] != 65535; dl += 4 + 1)
            {
                shadowfillsymboltracks(dl, e);
                while (shadowtrackdata[dl + 4] != reset0)
                {
                    tx1 = shadowtrackdata[dl];
                    ty1 = shadowtrackdata[dl + 1];

                    tx2 = shadowtrackdata[4 + dl];
                    ty2 = shadowtrackdata[4 + dl + 1];

                    // Library coordinates become preview coordinates by removing the library
                    // origin and adding the snapped drop point.
                    tx1 -= SCHEMSTARTX;
                    ty1 -= SCHEMSTARTY;
                    tx2 -= SCHEMSTARTX;
                    ty2 -= SCHEMSTARTY;


                    tx1 += shadowx;
                    tx2 += shadowx;
                    ty1 += shadowy;
                    ty2 += shadowy;

                    radius = shadowtrackdata[dl + 4 + 3];
                    radius = scalemx(radius);
                    shadowdrawtrack(e, Brushes.Cyan, radius);
                    dl += 4;
                }
            }

            hatch = 0;

            dl = 1;
            while (true)
            {
                if (shadowseperdata[dl] == 65535) break;
                dl++;
            }

            // Connections are drawn record by record, stepping over the ten fixed words and the
            // name with shadowcondatapast255.
            dl = 1;
            while (true)
            {
                if (shadowcondata[dl] == 65535) break;
                shadowdrawonecon(e, dl);
                dl += 10;
                dl = shadowcondatapast255(dl);
            }

            dl = 1;
            while (true)
            {
                if (shadowrefdata[dl] == 65535) break;
                shadowdrawoneref(e, dl);
                dl += 3;
            }

            shadowdisplayvaluestring(e);

            dl = 1;
            while (true)
            {
                if (shadowtextdata[dl] == 65535) break;
                shadowdrawonetext(e, dl);
                dl += 6;
                dl = shadowtextdatapast255(dl);

            }
        }
        /// <summary>
        /// Draws one track in screen space from the shared tx1..ty2 board coordinates: made
        /// relative to middlex/middley, scaled, then centred in ClientWidth by ClientHeight. A
        /// segment with both ends past the same edge by more than radius is skipped, and a pen
        /// wider than 3 gets round ends.
        /// </summary>
        private void shadowdrawtrack(PaintEventArgs e, Brush color, int radius)
        {
            tx1 -= middlex;
            ty1 -= middley;
            tx2 -= middlex;
            ty2 -= middley;

            tx1 = scalemx(tx1);
            ty1 = scalemy(ty1);
            tx2 = scalemx(tx2);
            ty2 = scalemy(ty2);
            tx1 += ClientWidth / 2;
            ty1 += ClientHeight / 2;
            tx2 += ClientWidth / 2;
            ty2 += ClientHeight / 2;
            if (ty1 + radius < 0 && ty2 + radius < 0) return;
            if (ty1 - radius > ClientHeight && ty2 - radius > ClientHeight) return;
            if (tx1 + radius < 0 && tx2 + radius < 0) return;
            if (tx1 - radius > ClientWidth && tx2 - radius > ClientWidth) return;
            Pen aPen = new Pen(color, radius);
            e.Graphics.DrawLine(aPen, tx1, ty1, tx2, ty2);
            if (radius > 3)
            {
                e.Graphics.FillEllipse(color, tx1 - radius / 2, ty1 - radius / 2, radius, radius);
                e.Graphics.FillEllipse(color, tx2 - radius / 2, ty2 - radius / 2, radius, radius);
            }
        }


        /// <summary>
        /// Draws one connection from shadowcondata[bx] in cyan: a square at its offset position,
        /// its name at words +8/+9 with the angle from word +7, and the number in word +6 at words
        /// +4/+5. The text size is word +3 plus 1, times mode_movevalue.
        /// </summary>
        private void shadowdrawonecon(PaintEventArgs e, int bx)
        {

            int ax, dx, cx;
            int bp;

            thistextsize = (shadowcondata[bx + 3] + 1) * mode_movevalue;

            dx = shadowcondata[bx];
            cx = shadowcondata[bx + 1];


            dx -= SCHEMSTARTX;
            cx -= SCHEMSTARTY;
            x2 -= SCHEMSTARTX;
            y2 -= SCHEMSTARTY;


            dx += shadowx;
            x2 += shadowx;
            cx += shadowy;
            y2 += shadowy;


            shadowdrawconsquare(e, dx, cx,  Brushes.Cyan);

            thistextwidth = 1;

            textx = shadowcondata[bx + 8];
            texty = shadowcondata[bx + 9];
            orgtextx = shadowcondata[bx + 8];
            orgtexty = shadowcondata[bx + 9];

            tangle1 = shadowcondata[bx + 7] & 3;
            toriginx1 = shadowcondata[bx + 8];
            toriginy1 = shadowcondata[bx + 9];


            bp = bx;
            bx += 10;
            while (true)
            {
                if (shadowcondata[bx] == 255) break;
                thistextflip = 0;
                shadoww1textchar(e, shadowcondata[bx],  Brushes.Cyan);
                bx++;
                ax = 200; ax = divsize(ax); textx += ax;
            }
            bx = bp;
                thistextflip = 0;
                thistextwidth = 1;

                textx = shadowcondata[bx + 4];
                texty = shadowcondata[bx + 5];

                toriginx1 = shadowcondata[bx + 4];
                toriginy1 = shadowcondata[bx + 5];

                orgtextx = shadowcondata[bx + 4];
                orgtexty = shadowcondata[bx + 5];

                shadowpinsax2dec(e, shadowcondata[bx + 6],  Brushes.Cyan);
            hatch = 0;



        }
        /// <summary>
        /// Returns the index just after the next 255 at or after zx; callers pass the index just
        /// past a record's fixed words, so the result is the start of the next record.
        /// </summary>
        private int shadowcondatapast255(int zx)
        {

            while (true)
            {
                if (shadowcondata[zx] == 255) break;
                zx++;
            }
            zx++;
            return (zx);
        }
    }
}
