/*
 * Draws one schematic symbol to a print page, and two wizards fill the symbol's data arrays. The
 * print routines read pin records from condata, reference records from refdata and text records
 * from textdata. Each routine clips against the window bounds bstartx..bendx and bstarty..bendy,
 * shifts to that window's origin, scales with scalemx/scalemy and draws with GDI+. Text is drawn
 * stroke by stroke from the glyph table textdata2. Much of the state passes through shared fields
 * such as textx, texty, tangle1, tx1..ty2 and x1..y2, so each caller sets them before the
 * character routines run. silpackageclick and dilpackageclick clear the drawing, ask for a pin
 * count, a name and a reference type, then write pins, an outline box, a reference marker and the
 * name into those arrays.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace schsymb52
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Walks from (x1,y1) toward (x2,y2) in integer line steps until a point falls inside the
        /// window [bstartx,bendx) × [bstarty,bendy). On a hit it stores that point back into x1,y1
        /// and returns 0. It returns 1 when both endpoints are equal or no tested point is inside.
        /// The point tests come before each step, and the counter reaches zero before (x2,y2)
        /// itself would be tested.
        /// </summary>
        private int printtrunk()
        {
            int i, x, y, count, negx, leng, y1mod;

            int a;
            a = 0;

            y = y1;
            x = x1;
            // Equal endpoints give zero steps on both axes, so i would start at 0. The
            // decrement-then-test loop below would then go below zero instead of stopping, which
            // is why this case returns first.
            if (x == x2)
            {
                if (y == y2) return 1;
            }


            // count is the x distance and leng the y distance; the larger one sets how many steps
            // are taken, one unit per step on that axis.
            count = Math.Abs(x1 - x2);
            leng = Math.Abs(y1 - y2);

            negx = 1;
            if (x >= x2) negx = -1;

            y1mod = 1;
            if (y >= y2) y1mod = -1;

            // The y-major case. a accumulates the x distance each step, and x moves by one when a
            // reaches leng. Example from (0,0) to (2,5): a runs 2, 4, 6→1 (x=1), 3, 5→0 (x=2), so
            // the tested points are (0,0), (0,1), (0,2), (1,3) and (1,4).
            if (count < leng)
            {
                i = leng;

            L1:
                if (x >= bendx) goto L2;

                if(x < bstartx) goto L2;

                if (y >= bendy) goto L2;

                if (y < bstarty) goto L2;

                goto L3;

            L2:
                y = y + y1mod;
                a = a + count;
                if (a >= leng)
                {
                    a = a - leng;
                    x = x + negx;

                }
                i = i - 1;
                if (i != 0)
                    goto L1;

                return 1;
            }

            // The x-major case, also used when both distances are equal. The roles swap: x always
            // steps and y steps when a reaches count.
            i = count;

        L4:
            if (x >= bendx) goto L5;

            if(x < bstartx) goto L5;

            if (y >= bendy) goto L5;

            if (y < bstarty) goto L5;

            goto L3;

        L5:
            x = x + negx;
            a = a + leng;
            if (a >= count)
            {
                a = a - count;
                y = y + y1mod;

            }
            i = i - 1;
            if (i != 0)
                goto L4;

            return 1;

        // Found inside the window: the caller's start point is moved to the first visible point.
        L3:
            x1 = x;
            y1 = y;
            return 0;
        }

        /// <summary>
        /// Prints one pin record starting at condata[bx]. The slots used are: [0],[1] the pin
        /// point; [3] the size index; [4],[5] the pin-number position; [6] the pin number; [7] the
        /// angle in its low two bits; [8],[9] the name position; [10…] the name characters up to a
        /// 255. Text size is (size index + 1) × mode_movevalue.
        /// </summary>
        void printdrawonecon(int bx, PrintPageEventArgs e)

        {
            hatch = 0;
            thistextsize = (condata[bx + 3] + 1) * mode_movevalue;
            printdrawconsquare(e, condata[bx], condata[bx + 1]);
            thistextwidth = 1;
            textx = condata[bx + 8];
            texty = condata[bx + 9];
            orgtextx = condata[bx + 8];
            orgtexty = condata[bx + 9];
            // Only the low two bits give the angle. tangle1 is not reset before the pin number is
            // drawn, so the number uses the same angle as the name.
            tangle1 = (condata[bx + 7] & 3);
            toriginx1 = condata[bx + 8];
            toriginy1 = condata[bx + 9];
            int di;
            int wbx = bx;

            // The name starts right after the ten header slots. Each character advances textx by
            // divsize(200), and the walk stops at the 255 terminator.
            bx = bx + 10;
            while (true)
            {
                if (condata[bx] == 255) break;
                thistextflip = 0;
                printw1textchar(condata[bx], e);
                bx++;
                di = 200;
                di = divsize(di);
                textx = textx + di;
            }

            // bx was moved along the name, so it is reset from wbx before the header slots for the
            // number are read again.
            bx = wbx;

            thistextflip = 0;
            thistextwidth = 1;
            textx = condata[bx + 4];
            texty = condata[bx + 5];
            toriginx1 = condata[bx + 4];
            toriginy1 = condata[bx + 5];
            orgtextx = condata[bx + 4];
            orgtexty = condata[bx + 5];

            printpinsax2dec(condata[bx + 6], e);

            hatch = 0;

        }

        /// <summary>
        /// Prints a reference record as an X of half-width mode_movevalue centred on
        /// refdata[bx],refdata[bx+1]. It then writes the reftypes entry for the current reftype and
        /// the fixed number 123 after it. It overwrites the shared fields x1, y1, x2 and y2.
        /// </summary>
        void printdrawoneref(int bx, PrintPageEventArgs e)

        {
            int ax, dhi, dx;

            int v = mode_movevalue;
            ax = refdata[bx] - v;
            x1 = ax;
            ax = refdata[bx] + v;
            x2 = ax;
            ax = refdata[bx + 1] - v;
            y1 = ax;
            ax = refdata[bx + 1] + v;
            y2 = ax;
            printdrawline(x1, y1, x2, y2, 1, e);
            ax = refdata[bx] - v;
            x1 = ax;
            ax = refdata[bx] + v;
            x2 = ax;
            ax = refdata[bx + 1] + v;
            y1 = ax;
            ax = refdata[bx + 1] - v;
            y2 = ax;
            printdrawline(x1, y1, x2, y2, 1, e);
            thistextsize = 50;
            thistextwidth = 1;
            textx = refdata[bx];
            texty = refdata[bx + 1];
            orgtextx = refdata[bx];
            orgtexty = refdata[bx + 1];
            tangle1 = 0;


            // reftypes holds 8 slots per type. Reading stops only at a 255, so each entry must
            // contain one.
            dhi = reftype * 8;

            while (true)
            {
                dx = reftypes[dhi];
                if (dx == 255) break;
                thistextflip = 0;
                printw1textchar(dx, e);
                textx = textx + divsize(200);
                dhi++;
            }

            // printpinsax2dec draws 123 as the three digit characters 1, 2 and 3 after the type
            // letters.
            ax = 123;
            printpinsax2dec(ax, e);

        }

        /// <summary>
        /// Prints a marker at valuex,valuey: an X of half-width mode_blockmodeshift, then five
        /// fixed character codes at size 50. Each code advances textx by divsize(200).
        /// </summary>
        void printdisplayvaluestring(PrintPageEventArgs e)

        {
            x1 = valuex - mode_blockmodeshift;
            x2 = valuex + mode_blockmodeshift;
            y1 = valuey - mode_blockmodeshift;
            y2 = valuey + mode_blockmodeshift;
            printdrawline(x1, y1, x2, y2, 1, e);

            x1 = valuex - mode_blockmodeshift;
            x2 = valuex + mode_blockmodeshift;
            y1 = valuey + mode_blockmodeshift;
            y2 = valuey - mode_blockmodeshift;
            printdrawline(x1, y1, x2, y2, 1, e);

            thistextsize = 50;
            thistextwidth = 1;
            textx = valuex;
            texty = valuey;
            orgtextx = valuex;
            orgtexty = valuey;
            tangle1 = 0;

            thistextflip = 0;
            printw1textchar(86, e);
            textx = textx + divsize(200);

            thistextflip = 0;
            printw1textchar(65, e);
            textx = textx + divsize(200);

            thistextflip = 0;
            printw1textchar(76, e);
            textx = textx + divsize(200);

            thistextflip = 0;
            printw1textchar(85, e);
            textx = textx + divsize(200);

            thistextflip = 0;
            printw1textchar(69, e);
            textx = textx + divsize(200);
        }

        /// <summary>
        /// Prints one textdata record at ebx. The slots are: [0],[1] the position, which is also
        /// the rotation origin; [2] flags, where the set11 bit mirrors the text; [3] the size; [4]
        /// the angle in its low two bits; [5] the stroke width; [6…] the characters up to a 255.
        /// </summary>
        void printdrawonetext(int ebx,PrintPageEventArgs e)

        {
            thistextflip = 0;
            if ((textdata[ebx + 2] & set11) != 0) thistextflip = 1;
            textx = textdata[ebx];
            texty = textdata[ebx + 1];
            orgtextx = textdata[ebx];
            orgtexty = textdata[ebx + 1];
            toriginx1 = textdata[ebx];
            toriginy1 = textdata[ebx + 1];
            thistextwidth = textdata[ebx + 5];
            thistextsize = textdata[ebx + 3];
            tangle1 = (textdata[ebx + 4] & 3);
            // The character walk uses printtextchar rather than printw1textchar, so the record's
            // stroke width from slot [5] is honoured.
            ebx += 6;
            while (textdata[ebx] != 255)
            {
                printtextchar(textdata[ebx], e);
                textx = textx + divsize(200);
                ebx++;
            }
        }

        /// <summary>
        /// Draws one character from textdata2 using the stroke width in thistextwidth. Each stroke
        /// is two entries, a start point and an end point. In each entry the low byte is x and the
        /// value divided by set8 is y. The glyph ends when a start entry's low byte is 255.
        /// </summary>
        void printtextchar(int inputchar, PrintPageEventArgs e)

        {
            int bx, i;
            int dhi;
            int di, dx, bp;

            // Only codes 32 to 128 have glyphs; any other code draws nothing. Each glyph owns 32
            // slots, so code 65 starts at (65−32)×32 = 1056.
            inputchar -= 32;
            if (inputchar < 0 || inputchar > 96) return;

            dhi = inputchar * 32;
            // di, half of divsize(150), moves the glyph left by half a cell. bp, half of
            // divsize(200), moves it down by half a cell, so textx,texty falls near the glyph's
            // centre.
            di = 150;
            di = divsize(di);
            di = di / 2;

            bp = 200;
            bp = divsize(bp);
            bp = bp / 2;

            L1:
            i = textdata2[dhi] & 255;
            if (i == 255) return;
            tx1 = divsize(i);
            tx1 = tx1 + textx;
            tx1 = tx1 - di;
            // orgx, orgy and angle are loaded from the text origin and tangle1 on every stroke,
            // ahead of the funcanglety calls below.
            orgx = toriginx1;
            orgy = toriginy1;
            angle = tangle1;
            // Glyph y is negated. Page y grows downward, so larger glyph y values end up higher on
            // the page.
            ty1 = textdata2[dhi] / set8;
            ty1 = -divsize(ty1);
            ty1 = ty1 + texty;
            ty1 = ty1 + bp;

            i = textdata2[dhi + 1] & 255;
            i = divsize(i);
            i = i + textx;
            i = i - di;
            bx = i;

            i = textdata2[dhi + 1] / set8;
            i = -divsize(i);
            i = i + texty;
            i = i + bp;
            dx = i;

            tx2 = bx;
            ty2 = dx;

            // Mirroring reflects both x values about orgtextx: an x that is 30 right of orgtextx
            // ends up 30 left of it.
            if(thistextflip != 0)
            {
                tx1 = tx1 - orgtextx;
                tx1 = -tx1;
                tx1 = tx1 + orgtextx;

                tx2 = tx2 - orgtextx;
                tx2 = -tx2;
                tx2 = tx2 + orgtextx;
            }

            funcanglety1tx1();
            funcanglety2tx2();
            // This sets the shared field radius. printdrawline takes its width from its own
            // parameter, which here is thistextwidth.
            radius = 1;
            printdrawline(tx1, ty1, tx2, ty2, thistextwidth, e);
            dhi += 2;
            goto L1;
        }

        /// <summary>
        /// Draws the square pin marker. The point passes through printtruncate in tx1/ty1 and is
        /// skipped if it falls outside the window, bounds included. One horizontal line whose width
        /// equals its length, scalemx(mode_repeatseperator), gives a filled square centred on the
        /// point.
        /// </summary>
        void printdrawconsquare(PrintPageEventArgs e,int x1,int y1)

        {
            tx1 = x1;
            ty1 = y1;
            printtruncate();
            x1 = tx1;
            y1 = ty1;
            if (x1 < bstartx) return;
            if(x1 > bendx) return;
            if(y1 < bstarty) return;
            if(y1 > bendy) return;
            // Coordinates are made relative to the window corner before scaling, so
            // bstartx,bstarty maps to the page origin.
            x1 -= bstartx;
            y1 -= bstarty;
            radius = mode_repeatseperator;

            radius = scalemx(radius);

            x1 = scalemx(x1);
            y1 = scalemy(y1);

            Pen p = new Pen(Color.Black);
            p.Width = radius;

            e.Graphics.DrawLine(p, x1 - radius / 2, y1, x1 + radius / 2, y1);
            p.Dispose();
        }

        /// <summary>
        /// Same stroke walk as printtextchar, except that every stroke is drawn one unit wide. Pin
        /// names, pin numbers, reference letters and the value marker use this routine.
        /// </summary>
        void printw1textchar(int inputchar, PrintPageEventArgs e)

        {
            int bx, i;
            int dhi;
            int di, dx, bp;

            inputchar -= 32;
            if (inputchar < 0 || inputchar > 96) return;

            dhi = inputchar * 32;
            di = 150;
            di = divsize(di);
            di = di / 2;

            bp = 200;
            bp = divsize(bp);
            bp = bp / 2;

            L1:
            i = textdata2[dhi] & 255;
            if (i == 255) return;
            tx1 = divsize(i);
            tx1 = tx1 + textx;
            tx1 = tx1 - di;
            orgx = toriginx1;
            orgy = toriginy1;
            angle = tangle1;
            ty1 = textdata2[dhi] / set8;
            ty1 = -divsize(ty1);
            ty1 = ty1 + texty;
            ty1 = ty1 + bp;

            i = textdata2[dhi + 1] & 255;
            i = divsize(i);
            i = i + textx;
            i = i - di;
            bx = i;

            i = textdata2[dhi + 1] / set8;
            i = -divsize(i);
            i = i + texty;
            i = i + bp;
            dx = i;

            tx2 = bx;
            ty2 = dx;

            if (thistextflip != 0)
            {
                tx1 = tx1 - orgtextx;
                tx1 = -tx1;
                tx1 = tx1 + orgtextx;

                tx2 = tx2 - orgtextx;
                tx2 = -tx2;
                tx2 = tx2 + orgtextx;
            }

            funcanglety1tx1();
            funcanglety2tx2();
            radius = 1;
            printdrawline(tx1, ty1, tx2, ty2, 1, e);
            dhi += 2;
            goto L1;
        }

        /// <summary>
        /// Writes ax in decimal with no leading zeros. Each label enters a fall-through chain at
        /// the first non-zero digit, and each printed digit advances textx by divsize(200). Example
        /// 123: the 10000 and 1000 digits are 0, the 100 digit is 1 with ax=23, so the chain enters
        /// at L2 and prints 1, 2 and 3. A value of 0 reaches the single-digit path and prints "0".
        /// </summary>
        private void printpinsax2dec(int ax, PrintPageEventArgs e)

        {
            int dl;

            dl = ax / 10000;
            ax = ax % 10000;
            if (dl != 0) goto L0;
            dl = ax / 1000;
            ax = ax % 1000;
            if (dl != 0) goto L1;
            dl = ax / 100;
            ax = ax % 100;
            if (dl != 0) goto L2;
            dl = ax / 10;
            ax = ax % 10;
            if (dl != 0) goto L3;
            dl = ax;
            printw1textchar(dl + 48, e);
            return;
            L0:
            printw1textchar(dl + 48, e);
            textx = textx + divsize(200);
            dl = ax / 1000;
            ax = ax % 1000;
            L1:
            printw1textchar(dl + 48, e);
            textx = textx + divsize(200);
            dl = ax / 100;
            ax = ax % 100;
            L2:
            printw1textchar(dl + 48, e);
            textx = textx + divsize(200);
            dl = ax / 10;
            ax = ax % 10;
            L3:
            printw1textchar(dl + 48, e);
            textx = textx + divsize(200);
            dl = ax;
            printw1textchar(dl + 48, e);
        }

        /// <summary>
        /// Draws one line in schematic units. It clips through printtruncate using the tx/ty
        /// fields, then drops the line if both ends lie beyond the same window edge. Lines that
        /// only partly cross the window are drawn in full and left to the page's own clipping.
        /// </summary>
        void printdrawline(int x1, int y1, int x2, int y2, int radius, PrintPageEventArgs e)

        {
            tx1 = x1;
            ty1 = y1;
            tx2 = x2;
            ty2 = y2;
            printtruncate();
            x1 = tx1;
            y1 = ty1;
            x2 = tx2;
            y2 = ty2;
            if (x1 < bstartx && x2 < bstartx) return;
            if (x1 > bendx && x2 > bendx) return;
            if (y1 < bstarty && y2 < bstarty) return;
            if (y1 > bendy && y2 > bendy) return;
            x1 -= bstartx;
            y1 -= bstarty;
            x2 -= bstartx;
            y2 -= bstarty;

            // The width is scaled like x, so it grows with the zoom in the same way as the
            // coordinates.
            radius = scalemx(radius);

            x1 = scalemx(x1);
            y1 = scalemy(y1);

            x2 = scalemx(x2);
            y2 = scalemy(y2);

            Pen p = new Pen(Color.Black);
            p.Width = radius;

            e.Graphics.DrawLine(p, x1, y1, x2, y2);
            p.Dispose();
            // For pens wider than 3 the ends are filled with circles of the pen's width, which
            // rounds the joints between strokes.
            if(radius > 3)
            {
                SolidBrush sb = new SolidBrush(Color.Black);
                e.Graphics.FillEllipse(sb, x1 - radius / 2, y1 - radius / 2, radius, radius);
                e.Graphics.FillEllipse(sb, x2 - radius / 2, y2 - radius / 2, radius, radius);

            }

        }

        /// <summary>
        /// Single-row package wizard. It clears the current drawing and asks Form16 for a pin count
        /// from 1 to 100, a part name and a reference type. It then asks Form17 for each pin's
        /// name. Pins go down one column 100 units apart, and the result is a box, a reference
        /// marker and the part name. Cancelling a pin dialog clears everything written so far.
        /// </summary>
        private void silpackageclick(object sender, EventArgs e)
        {
            copymaintozero();
            changefunction0();
            clearlot();
            redraw();

            int i, j, k, l, m, n, o;

            int initv;
   
            string name;
            int maxnamelen;
            string s;
            int ax;

            Form16 form16;

        // Each retry builds a new Form16, so a bad or out-of-range count reopens an empty dialog
        // with the defaults.
        L01:
            form16 = new Form16();
            form16.StartPosition = FormStartPosition.CenterScreen;
            form16.textBox1.MaxLength = 3;
            form16.textBox1.Text = "1";
            form16.textBox2.MaxLength = 30;
            form16.textBox2.Text = "Name";
            form16.textBox1.SelectAll();
            form16.textBox1.Focus();

            // The list is filled with the 26 reftypes entries. Each entry has up to 8 characters
            // and stops at its first 255; the chosen index becomes reftype.
            for (l = 0; l <= 25; l++)
            {
                s = "";
                for(m = 0;m < 8;m++)
                {
                    if (reftypes[l * 8 + m] == 255)
                        break;

                    ax = reftypes[l * 8 + m];
                    s += ((Char)ax).ToString();
                }
                form16.listBox1.Items.Add(s);
            }
            form16.listBox1.SelectedIndex = 0;

            form16.ShowDialog();


            // When dr is 0 the wizard returns, and the drawing stays cleared.
            if (form16.dr == 0) return;
            try
            {
                i = Convert.ToInt32(form16.textBox1.Text);
                name = form16.textBox2.Text;
            }
            catch
            {
                MessageBox.Show("Bad number.");
                goto L01;
            }

            if (i > 100 || i < 1)
            {
                MessageBox.Show("Number of pins out of range.");
                goto L01;
            }

            int dialogselection = form16.listBox1.SelectedIndex;

            reftype = dialogselection;
            maxnamelen = 0;
            j = 1;

            for (k = 0;k < i;k++)
            {
                n = MIDDLELIMIT;
                // Pin k sits at x=MIDDLELIMIT, y=32100+k×100, so pin 3 (k=2) is at y=32300.
                o = 32100 + k * 100;


                // If mmu(120, 3) does not return 1, the wizard stops. Pins already written stay in
                // condata, and no box or name is added.
                if (mmu(120, 3) != 1)
                {
                    MessageBox.Show("No room for new pin.", "New pin.");
                    return;
                }

                // Pin records are written from index 1 onward. The name text is placed 100 to the
                // right of the pin, and the number starts 100 left and 50 up before
                // adjustpinnoposleft moves it.
                condata[j] = n;
                condata[j + 1] = o;
                condata[j + 2] = set7;
                condata[j + 3] = 1;
                condata[j + 4] = n - 100;
                condata[j + 5] = o - 50;
                condata[j + 6] = k + 1;
                condata[j + 7] = 0;
                condata[j + 8] = (n + 100);
                condata[j + 9] = o;
                j += 10;
                // A 255 and the NETNAMEMAPLEN end marker are written at once. adjustpinnoposleft
                // and any redraw while the pin dialog is open then find a properly ended list. The
                // name characters later overwrite this 255.
                condata[j] = 255;
                condata[j + 1] = NETNAMEMAPLEN;
                
                adjustpinnoposleft(k);

                middlex = n;
                middley = o;

                Form17 form17 = new Form17();
                form17.StartPosition = FormStartPosition.CenterScreen;
                form17.Left = 0;
                form17.Top = 0;
                form17.textBox1.Text = Convert.ToString(k + 1) + " of " + Convert.ToString(i);
                form17.textBox2.Text = "";
                form17.textBox2.MaxLength = 100;
                form17.textBox2.Select();
                form17.ShowDialog();
                // A cancelled pin dialog jumps to L10, which clears all pins entered so far.
                if (form17.dialogresult == 0) goto L10;
                if (maxnamelen < form17.textBox2.Text.Length)
                    maxnamelen = form17.textBox2.Text.Length;

                // After the name and its 255, j points at the NETNAMEMAPLEN slot, so the next pin
                // record starts by overwriting it.
                for (l = 1;l <= form17.textBox2.Text.Length;l++)
                {
                    condata[j] = form17.textBox2.Text[l-1];
                    j++;
                }
                condata[j] = 255;
                j++;
                condata[j] = NETNAMEMAPLEN;

            }

            valuex = 32100;
            valuey = MIDDLELIMIT;
            refdata[1] = 32100;
            refdata[2] = valuey - 100;
            refdata[3] = reftype;
            refdata[4] = NETNAMEMAPLEN;


            if (name.Length > maxnamelen)
                maxnamelen = name.Length;

            // Box width in 100-unit steps is half the longest name plus 2, with a minimum of 7. A
            // 12-character name gives 8, so the right edge is at MIDDLELIMIT+800.
            initv = maxnamelen / 2 + 2;
            if (initv < 7)
                initv = 7;

            // Each trackdata point has four slots: x, y, then two values. The first point has
            // reset1 and 0 in them; the others have 0 and 5. These five points close a rectangle,
            // and reset0 followed by NETNAMEMAPLEN ends the list.
            j = 1;
            trackdata[j] = MIDDLELIMIT;
            trackdata[j + 1] = 31700;
            trackdata[j + 2] = reset1;
            trackdata[j + 3] = 0;
            j += 4;

            trackdata[j] = MIDDLELIMIT;
            trackdata[j + 1] = MIDDLELIMIT + (i + 1) * 100;
            trackdata[j + 2] = 0;
            trackdata[j + 3] = 5;
            j += 4;

            trackdata[j] = MIDDLELIMIT + initv * 100;
            trackdata[j + 1] = MIDDLELIMIT + (i + 1) * 100;
            trackdata[j + 2] = 0;
            trackdata[j + 3] = 5;
            j += 4;

            trackdata[j] = MIDDLELIMIT + initv * 100;
            trackdata[j + 1] = 31700;
            trackdata[j + 2] = 0;
            trackdata[j + 3] = 5;
            j += 4;

            trackdata[j] = MIDDLELIMIT;
            trackdata[j + 1] = 31700;
            trackdata[j + 2] = 0;
            trackdata[j + 3] = 5;
            j += 4;

            trackdata[j] = reset0;
            trackdata[j + 1] = NETNAMEMAPLEN;

            // The name record has the layout printdrawonetext reads: position, flag set7, size
            // 0x32 (50), angle 0, width 5, then the characters, a 255 and the list end marker.
            j = 1;
            textdata[j] = 32100;
            textdata[j + 1] = valuey - 200;
            textdata[j + 2] = set7;
            textdata[j + 3] = 0x32;
            textdata[j + 4] = 0;
            textdata[j + 5] = 5;
            j = j + 6;
            for (l = 1;l <= name.Length;l++)
            {
                textdata[j] = name[l-1];
                j++;
            }
            textdata[j] = 255;
            textdata[j + 1] = NETNAMEMAPLEN;

            schemnamebuff = name;

            adjustzoom();
            redraw();
            return;
        L10:
            clearlot();
            redraw();
            return;

        }

        /// <summary>
        /// Moves the number of pin record count (0-based) left so that its digits end near the pin.
        /// The shift is 100 plus 50 per digit after the first. Pin 5 goes to x−100 and pin 12 to
        /// x−150. The y offset is −50.
        /// </summary>
        void adjustpinnoposleft(int count)

        {
            int ax, di;
            int bl;

            bl = 0;
            // Records start at index 1. Each hop adds the 10 header slots and lets condatapast255
            // skip the name to the next record.
            ax = 1;
        L01:
            if (bl == count) goto L0;
            ax += 10;
            ax = condatapast255(ax);
            bl++;
            goto L01;
        L0:
            bl = condata[ax + 6];
            di = 0;
        L3:
            if (bl < 10) goto L1;
            bl /= 10;
            di++;
            goto L3;
        L1:
            di = di * 50 + 100;
            condata[ax + 4] = condata[ax] - di;
            condata[ax + 5] = condata[ax + 1] - 50;
        }

        /// <summary>
        /// Dual-row package wizard. It asks Form15 for a pin count per side and then names 2 ×
        /// count pins. Left pins run down from y=32100 and right pins run back up, numbered count+1
        /// to 2 × count. The right column is then moved clear of the widest pair of names, and the
        /// outline box is sized from the pin extremes.
        /// </summary>
        private void dilpackageclick(object sender, EventArgs e)
        {
            changefunction0();
            copymaintozero();
            clearlot();
            redraw();

            int i, j, k, l, m, n, o, p;

            string s, name;
            int ax, maxlen;

            Form15 form15;

        L01:
            form15 = new Form15();
            form15.StartPosition = FormStartPosition.CenterScreen;
            form15.textBox1.MaxLength = 3;
            form15.textBox1.Text = "1";
            form15.textBox2.MaxLength = 30;
            form15.textBox2.Text = "Name";
            form15.textBox1.SelectAll();
            form15.textBox1.Select();
            form15.textBox1.Focus();

            for (l = 0; l <= 25; l++)
            {
                s = "";
                for (m = 0; m < 8; m++)
                {
                    if (reftypes[l * 8 + m] == 255)
                        break;

                    ax = reftypes[l * 8 + m];
                    s += ((Char)ax).ToString();
                }
                form15.listBox1.Items.Add(s);
            }
            form15.listBox1.SelectedIndex = 0;

            form15.ShowDialog();


            // Unlike the single-row wizard, this one checks the form's standard DialogResult for
            // OK.
            if (form15.DialogResult != DialogResult.OK) return;
            try
            {
                i = Convert.ToInt32(form15.textBox1.Text);
                name = form15.textBox2.Text;
            }
            catch
            {
                MessageBox.Show("Bad number.");
                goto L01;
            }

            if (i > 100 || i < 1)
            {
                MessageBox.Show("Number of pins out of range.");
                goto L01;
            }

            int dialogselection = form15.listBox1.SelectedIndex;

            reftype = dialogselection;
            j = 1;

            for (k = 0; k < i; k++)
            {
                n = MIDDLELIMIT;
                o = 32100 + k * 100;

                changefunction0();
                // Room is checked with mode_shifttrack before every pin. A failure stops the
                // wizard, and pins already written are kept.
                if (mmu(mode_shifttrack, 3) != 1)
                {
                    MessageBox.Show("No room for new pin.", "New pin.");
                    return;
                }

                condata[j] = n;
                condata[j + 1] = o;
                condata[j + 2] = set7;
                condata[j + 3] = 1;
                condata[j + 4] = n - 100;
                condata[j + 5] = o - 50;
                condata[j + 6] = k + 1;
                condata[j + 7] = 0;
                condata[j + 8] = (n + 100);
                condata[j + 9] = o;
                j += 10;
                condata[j] = 255;
                condata[j + 1] = NETNAMEMAPLEN;

                adjustpinnoposleft(k);

                middlex = n;
                middley = o;

                Form17 form17 = new Form17();
                form17.StartPosition = FormStartPosition.CenterScreen;
                form17.Left = 0;
                form17.Top = 0;
                form17.textBox1.Text = Convert.ToString(k + 1) + " of " + Convert.ToString(i*2);
                form17.textBox2.Text = "";
                form17.textBox2.MaxLength = 100;
                form17.textBox2.Select();
                form17.ShowDialog();
                if (form17.dialogresult == 0) goto L20;

                for (l = 1; l <= form17.textBox2.Text.Length; l++)
                {
                    condata[j] = form17.textBox2.Text[l - 1];
                    j++;
                }
                condata[j] = 255;
                j++;
                condata[j] = NETNAMEMAPLEN;

            }

            for(k = 0;k < i;k++)
            {
                n = MIDDLELIMIT;
                // The right pin for k goes to y=32100+(i−k−1)×100, so with i=4 pin 5 faces pin 4
                // and pin 8 faces pin 1. Its x starts at n+0xe10 (n+3600) and is moved to its
                // final place later.
                o = 32100 + (i - k) * 100;

                changefunction0();
                if (mmu(mode_shifttrack, 3) != 1)
                {
                    MessageBox.Show("No room for new pin.", "New pin.");
                    return;
                }

                p = j;

                // The number is 100 right of the pin and the name starts 500 left;
                // adjustpinnamepos2 then places the name by its length.
                condata[j] = n + 0xe10;
                condata[j + 1] = o - 100;
                condata[j + 2] = set7;
                condata[j + 3] = 1;
                condata[j + 4] = n + 0x64 + 0xe10;
                condata[j + 5] = o - 100 - 50;
                condata[j + 6] = k + 1 + i;
                condata[j + 7] = 0;
                condata[j + 8] = n - 0x1f4 + 0xe10;
                condata[j + 9] = o - 100;
                j += 10;
                condata[j] = 255;
                condata[j + 1] = NETNAMEMAPLEN;

                middlex = n + 0xe10;
                middley = o;

                Form17 form17 = new Form17();
                form17.StartPosition = FormStartPosition.CenterScreen;
                form17.textBox1.Text = Convert.ToString(i+k+1) + " of " + Convert.ToString(i * 2);
                form17.Left = 0;
                form17.Top = 0;
                form17.textBox2.Text = "";
                form17.textBox2.MaxLength = 100;
                form17.textBox2.Select();
                form17.ShowDialog();
                if (form17.dialogresult == 0) goto L20;

                for (l = 1; l <= form17.textBox2.Text.Length; l++)
                {
                    condata[j] = form17.textBox2.Text[l - 1];
                    j++;
                }
                condata[j] = 255;
                j++;
                condata[j] = NETNAMEMAPLEN;
                adjustpinnamepos2(p);
            }

            valuex = 32100;
            valuey = MIDDLELIMIT;
            j = 1;
            refdata[1] = 32100;
            refdata[2] = 31900;
            refdata[3] = reftype;
            refdata[4] = NETNAMEMAPLEN;

            maxlen = 0;
            // Each row pairs left record k−1 with the right record at 2i−1−(k−1), the one at the
            // same y. Their two name lengths are summed to find the widest row.
            for(k = 1;k <= i;k++)
            {
                l = getconnamelen(k - 1);
                l += getconnamelen(i * 2 - 1 - (k-1));
                if (l > maxlen) maxlen = l;
            }

            if (maxlen < 6) maxlen = 6;

            if (name.Length > maxlen)
                maxlen = name.Length;
            // Rounding maxlen up to an even number keeps maxlen×50 a multiple of 100. A widest row
            // of 9 becomes 10, and the right pins go to MIDDLELIMIT+900.
            if ((maxlen & 1) == 1) maxlen++;
            // adjustpinpos only moves the pin point. adjustpinnamepos therefore runs afterwards to
            // put each right-side name and number back beside its pin.
            for (k = i;k < i * 2;k++)
            {
                adjustpinpos(k, maxlen * 50 + MIDDLELIMIT+400);
            }

            for (k = i; k < i * 2; k++)
            {
                adjustpinnamepos(k);

            }

            // This pass finds the lowest and highest pin x and y. NETNAMEMAPLEN is the starting
            // minimum, so pin coordinates are taken to lie below it.
            n = NETNAMEMAPLEN;
            p = NETNAMEMAPLEN;
            int maxx = 0;
            int maxy = 0;
            j = 1;
            while (condata[j] != NETNAMEMAPLEN)
            {
                if (n > condata[j]) n = condata[j];
                if (p > condata[j + 1]) p = condata[j + 1];

                if (maxx < condata[j]) maxx = condata[j];
                if (maxy < condata[j + 1]) maxy = condata[j + 1];
                j = j + 10;
                j = condatapast255(j);
            }

            // The box top is 400 above the highest pin and its bottom 100 below the lowest; its
            // sides pass through the two pin columns.
            p -= 400;
            maxy = maxy + 100;

            j = 1;
            trackdata[j] = n;
            trackdata[j + 1] = p;
            trackdata[j + 2] = reset1;
            trackdata[j + 3] = 0;
            j += 4;

            trackdata[j] = n;
            trackdata[j + 1] = maxy;
            trackdata[j + 2] = 0;
            trackdata[j + 3] = 5;
            j += 4;

            trackdata[j] = maxx;
            trackdata[j + 1] = maxy;
            trackdata[j + 2] = 0;
            trackdata[j + 3] = 5;
            j += 4;

            trackdata[j] = maxx;
            trackdata[j + 1] = p;
            trackdata[j + 2] = 0;
            trackdata[j + 3] = 5;
            j += 4;

            trackdata[j] = n;
            trackdata[j + 1] = p;
            trackdata[j + 2] = 0;
            trackdata[j + 3] = 5;
            j += 4;

            trackdata[j] = reset0;
            trackdata[j + 1] = NETNAMEMAPLEN;

            j = 1;
            textdata[j] = valuex;
            textdata[j + 1] = valuey - 200;
            textdata[j + 2] = set7;
            textdata[j + 3] = 0x32;
            textdata[j + 4] = 0;
            textdata[j + 5] = 5;
            j = j + 6;
            for (l = 1; l <= name.Length; l++)
            {
                textdata[j] = name[l-1];
                j++;
            }
            textdata[j] = 255;
            textdata[j + 1] = NETNAMEMAPLEN;

            schemnamebuff = name;


            adjustzoom();
            redraw();
            return;
        L20:
            clearlot();
            redraw();
            return;
        }

        /// <summary>
        /// Places the name of the right-side record starting at si to the left of its pin, at (name
        /// length × 50 + 50) before the pin: a 3-character name starts 200 left. The number goes
        /// 100 right of the pin and 50 up.
        /// </summary>
        void adjustpinnamepos2(int si)

        {
            int ax = 0;
            int di = si + 10;
            ax = 0;
            while (condata[di] != 255)
            {
                ax++;
                di++;
            }
            ax = ax * 50 + 50;
            condata[si + 8] = condata[si] - ax;
            condata[si + 4] = condata[si] + 100;
            condata[si + 5] = condata[si + 1] - 50;

        }

        /// <summary>
        /// Returns the number of name characters in pin record count (0-based). It reaches the
        /// record by the same hop as adjustpinnoposleft and counts up to the 255.
        /// </summary>
        int getconnamelen(int count)

        {
            int ax;
            int bl;

            bl = 0;
            ax = 1;
        L01:
            if (bl == count) goto L0;
            ax += 10;
            ax = condatapast255(ax);
            bl++;
            goto L01;
        L0:
            ax += 10;
            bl = 0;
            while(condata[ax] != 255)
            {
                bl++;
                ax++;
            }
            return bl;
        }

        /// <summary>
        /// For ax of zero or more, rounds up to the next multiple of 100: 250 gives 300 and 300
        /// stays 300.
        /// </summary>
        int roundup100(int ax)

        {
            if (ax == ax / 100 * 100) return (ax / 100) * 100;
            else return (ax / 100) * 100 + 100;
        }

        /// <summary>
        /// Sets only the x slot of pin record count (0-based). The number and name positions are
        /// left where they were.
        /// </summary>
        void adjustpinpos(int count, int x)
        {
            int ax;

            int bl;

            bl = 0;
            ax = 1;
        L01:
            if (bl == count) goto L0;
            ax += 10;
            ax = condatapast255(ax);
            bl++;
            goto L01;
        L0:
            condata[ax] = x;
        }

        /// <summary>
        /// Same placement as adjustpinnamepos2, but it finds the record by its 0-based index
        /// instead of taking its start.
        /// </summary>
        void adjustpinnamepos(int count)

        {
            int ax, di;
            int bl;

            bl = 0;
            ax = 1;
        L01:
            if (bl == count) goto L0;
            ax += 10;
            ax = condatapast255(ax);
            bl++;
            goto L01;
        L0:
            
            di = ax + 10;
            bl = 0;
            while(condata[di] != 255)
            {
                bl++;
                di++;
            }
            di = bl;

            di = di * 50 + 50;
            condata[ax + 8] = condata[ax] - di;
            condata[ax + 4] = condata[ax] + 100;
            condata[ax + 5] = condata[ax + 1] - 50;

        }

        /// <summary>
        /// Counts decimal digits by dividing by 10 until the value is below 10: 7 gives 1 and 123
        /// gives 3. Any value below 10, negatives included, gives 1.
        /// </summary>
        int nodigits(int ax)

        {
            int bx = 1;
            int di;
        L01:
            if (ax < 10)
            {
                di = bx;
                return di;
            }
            ax /= 10;
            bx++;
            goto L01;
        }
    }
}
