/*
 * Draws pin labels and stroke-font characters onto a printed page, clipped to the block rectangle
 * bstartx..bendx, bstarty..bendy, and holds the menu handlers that edit text, pin, track and pad
 * records. The records sit in flat Int32 arrays that end with a NETNAMEMAPLEN word. Printing runs
 * printdrawonecon or printpinsax2dec into printw1textchar, which turns each glyph stroke into a
 * printdrawline call. printdrawline clips the stroke through printtruncate and printtrunk, then
 * scales it with printscalemx and printscalemy. These methods pass coordinates through the shared
 * fields x1, y1, x2, y2 and tx1..ty2 rather than through arguments, so their call order matters.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Resources;

namespace pcbsymb52
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Prints the condata record at bx. Its layout is x and y at +0 and +1, a layer in the low
        /// 8 bits of +2, a size at +3, the number position at +4 and +5, the number at +6, an angle
        /// in the low 2 bits of +7, the name position at +8 and +9, and name characters from +10 up
        /// to a 255 word. The name is drawn with stroke radius 1 and the number with radius 4.
        /// </summary>
        void printdrawonecon(PrintPageEventArgs e, int bx)
        {
            Int32 i, j, k;
            Brush ebx;
            ebx = colortable(condata[bx + 2] & (Int32)255);
            hatch = 0;
            // Size code 3 gives a text size of (3+1)*15 = 60.
            thistextsize = (condata[bx + 3] + 1) * 15;
            j = divsize(100);
            x1 = condata[bx] - j;
            x2 = condata[bx] + j;
            y1 = condata[bx + 1] - j;
            y2 = condata[bx + 1] + j;

            xx1 = condata[bx] - j;
            xx2 = condata[bx] + j;
            yy1 = condata[bx + 1] + j;
            yy2 = condata[bx + 1] - j;

            thistextwidth = 1;
            textx = condata[bx + 8];
            texty = condata[bx + 9];
            orgtextx = condata[bx + 8];
            orgtexty = condata[bx + 9];
            // Text origin and angle are the name's own position, so the rotation of the name turns
            // about where the name starts.
            tangle1 = condata[bx + 7] & (Int32)3;
            toriginx1 = condata[bx + 8];
            toriginy1 = condata[bx + 9];
            // bx is saved in k because the character loop moves bx past the name and the number
            // fields are read relative to the record start.
            k = bx;
            bx += 10;
            for (; ; )
            {
                if (condata[bx] == 255)
                    break;
                thistextflip = 0;
                printw1textchar(e, condata[bx], 1);
                bx++;
                // Every name character advances the pen by divsize(200), a fixed pitch.
                i = 200;
                i = divsize(i);
                textx += i;
            }
            // Restores the record start; the fields at +4..+7 describe the pin number and are read
            // from here.
            bx = k;
            thistextflip = 0;
            thistextwidth = 1;
            textx = condata[bx + 4];
            texty = condata[bx + 5];
            orgtextx = condata[bx + 4];
            orgtexty = condata[bx + 5];
            tangle1 = condata[bx + 7] & 3;
            toriginx1 = condata[bx + 4];
            toriginy1 = condata[bx + 5];
            printpinsax2dec(e, condata[bx + 6], 4);
            hatch = 0;
        }

        /// <summary>
        /// Clips the segment tx1,ty1 to tx2,ty2 one end at a time. For each end outside the
        /// rectangle, x1,y1 is loaded with that end and x2,y2 with the other end, and printtrunk
        /// walks inward. When it returns 0, the first inside point it found replaces that end. When
        /// it returns nonzero, the end is left where it was. The second end is walked toward the
        /// first end as already clipped.
        /// </summary>
        void printtruncate()
        {
            if (printtrackonscreenq(tx1, ty1) == 1)
                goto L1;
            x1 = tx1;
            y1 = ty1;
            x2 = tx2;
            y2 = ty2;
            if (printtrunk() != 0)
                goto L1;
            tx1 = x1;
            ty1 = y1;
        L1:
            if (printtrackonscreenq(tx2, ty2) == 1)
                return;
            x1 = tx2;
            y1 = ty2;
            x2 = tx1;
            y2 = ty1;
            if (printtrunk() != 0)
                return;
            tx2 = x1;
            ty2 = y1;
        }

        /// <summary>
        /// Orders the block corners so that bstartx &lt;= bendx and bstarty &lt;= bendy. Both
        /// printtrackonscreenq and printtrunk compare against these bounds as a lower and an upper
        /// limit. For example, a block dragged from x 500 to x 200 becomes 200..500.
        /// </summary>
        void correctblockcoords()
        {
            Int32 ebx;
            if (bstartx <= bendx)
                goto L1;
            ebx = bstartx;
            bstartx = bendx;
            bendx = ebx;
        L1:
            if (bstarty <= bendy)
                return;
            ebx = bstarty;
            bstarty = bendy;
            bendy = ebx;
        }

        /// <summary>
        /// The parameters x1..y2 hide the fields of the same names, so this.tx1..this.ty2 carry the
        /// segment into printtruncate. printtrunk overwrites the fields x1 and y1, not these
        /// parameters.
        /// </summary>
        void printdrawline(Int32 x1, Int32 y1, Int32 x2, Int32 y2, Int32 radius, PrintPageEventArgs e)
        {
            System.Drawing.SolidBrush SolidBrushk;

            this.tx1 = x1;
            this.ty1 = y1;
            this.tx2 = x2;
            this.ty2 = y2;
            printtruncate();
            x1 = this.tx1;
            y1 = this.ty1;
            x2 = this.tx2;
            y2 = this.ty2;
            // After clipping, a segment whose both ends still lie beyond the same edge has no
            // visible part and is skipped.
            if (x1 < bstartx && x2 < bstartx)
                return;
            if (x1 > bendx && x2 > bendx)
                return;
            if (y1 < bstarty && y2 < bstarty)
                return;
            if (y1 > bendy && y2 > bendy)
                return;
            // Coordinates are made relative to the block's top-left corner, so the block's corner
            // prints at the page origin.
            x1 -= bstartx;
            y1 -= bstarty;
            x2 -= bstartx;
            y2 -= bstarty;
            // The width goes through the same x scale as the coordinates, so strokes thicken or
            // thin with the print scale and zoom.
            radius = printscalemx(radius);
            x1 = printscalemx(x1);
            y1 = printscalemy(y1);
            x2 = printscalemx(x2);
            y2 = printscalemy(y2);
            System.Drawing.Pen Pen1 = new System.Drawing.Pen(System.Drawing.Color.Black);
            Pen1.Width = radius;
            e.Graphics.DrawLine(Pen1, x1, y1, x2, y2);
            Pen1.Dispose();
            // Wide strokes get a filled circle of the pen's diameter at each end to round the
            // joins. With a scaled radius of 8, an 8-unit circle is centred on each endpoint, 4
            // units either side.
            if (radius <= 3)
                return;
            SolidBrushk = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            e.Graphics.FillEllipse(SolidBrushk, x1 - radius / 2, y1 - radius / 2, radius, radius);
            e.Graphics.FillEllipse(SolidBrushk, x2 - radius / 2, y2 - radius / 2, radius, radius);
        }

        /// <summary>
        /// Prints ax in decimal with no leading zeros, for values up to five digits. The first
        /// block finds the highest nonzero digit and jumps to its label. The labels then fall
        /// through, so every lower digit, zeros included, is printed after it. For 305, the
        /// hundreds digit 3 enters at L5, then 0 and 5 follow. For 0 only the last branch runs and
        /// a single '0' is printed. Each digit after the first moves textx on by divsize(200).
        /// </summary>
        void printpinsax2dec(PrintPageEventArgs e, Int32 ax, Int32 radius)
        {
            Int32 i;
            i = ax / 10000;
            ax %= 10000;
            if (i != 0)
                goto L3;
            i = ax / 1000;
            ax %= 1000;
            if (i != 0)
                goto L4;
            i = ax / 100;
            ax %= 100;
            if (i != 0)
                goto L5;
            i = ax / 10;
            ax %= 10;
            if (i != 0)
                goto L6;
            i = ax;
            // 0x30 is the ASCII code of '0', so a digit value plus 0x30 is its character code.
            printw1textchar(e, i + 0x30, radius);
            return;
        L3:
            printw1textchar(e, i + 0x30, radius);
            textx += divsize(200);
            i = ax / 1000;
            ax %= 1000;
        L4:
            printw1textchar(e, i + 0x30, radius);
            textx += divsize(200);
            i = ax / 100;
            ax %= 100;
        L5:
            printw1textchar(e, i + 0x30, radius);
            textx += divsize(200);
            i = ax / 10;
            ax %= 10;
        L6:
            printw1textchar(e, i + 0x30, radius);
            textx += divsize(200);
            i = ax;
            printw1textchar(e, i + 0x30, radius);
        }

        /// <summary>
        /// Maps a block-relative x to printer units. The value is multiplied by 4 and by
        /// xprintdiv/1000, then halved once for each zoom level above 1. For example, x=100,
        /// xprintdiv=500 and zoom=3 gives 400*500/1000 = 200, then 100, then 50. Integer division
        /// truncates at each halving.
        /// </summary>
        Int32 printscalemx(Int32 x)
        {
            Int32 ebx;
            Int32 ecx;

            x <<= 2;
            x = x * xprintdiv / 1000;
            ecx = zoom;
            for (; ; )
            {
                if (ecx <= 1)
                    goto L7;
                x /= 2;
                ecx--;
            }
        L7:
            ebx = x;
            // A result of 0 is returned as 1. A thin stroke width or an edge coordinate therefore
            // never scales to zero.
            if (x != 0)
                goto L8;
            x = 1;
        L8:
            return x;
        }

        /// <summary>
        /// Same as printscalemx, using yprintdiv. It multiplies before dividing by 1000, so large y
        /// values need the product 4*y*yprintdiv to stay within Int32.
        /// </summary>
        Int32 printscalemy(Int32 y)
        {
            Int32 ebx;
            Int32 ecx;
            y <<= 2;
            y *= yprintdiv;
            y /= 1000;
            ecx = zoom;
            for (; ; )
            {
                if (ecx <= 1)
                    goto L9;
                y /= 2;
                ecx--;
            }
        L9:
            ebx = y;
            if (y != 0)
                goto L11;
            y = 1;
        L11:
            return y;
        }

        /// <summary>
        /// Returns 1 when x,y lies in the block: the start bounds are inclusive and the end bounds
        /// exclusive. Otherwise it returns 0. A point exactly on bendx or bendy therefore counts as
        /// outside.
        /// </summary>
        Int32 printtrackonscreenq(Int32 x, Int32 y)
        {
            Int32 eax;
            if (!(x < bendx))
                goto L1;
            if (x < bstartx)
                goto L1;
            if (!(y < bendy))
                goto L1;
            if (y < bstarty)
                goto L1;
            eax = 1;
            goto L2;
        L1:
            eax = 0;
        L2:
            return eax;
        }

        /// <summary>
        /// Walks a Bresenham line from the fields x1,y1 toward x2,y2 and looks for the first point
        /// inside the block. On success it stores that point in x1,y1 and returns 0. It returns 1
        /// when no tested point is inside, or when both ends are the same point. The walk runs
        /// along the longer axis for that many steps. The error term m adds the shorter delta each
        /// step and moves the other axis once it reaches the longer delta. Each point is tested
        /// before stepping, so the far end itself is never tested.
        /// </summary>
        Int32 printtrunk()
        {
            Int32 ecx;
            Int32 edx;
            Int32 edi;
            Int32 esi;
            Int32 l;
            Int32 m;
            Int32 o;
            Int32 eax;
            Int32 al;
            m = 0;
            edi = y1;
            esi = x1;
            if (esi != x2)
                goto L19;
            // Equal x with different y jumps to L18, which is empty and falls into the general
            // walk at L19.
            if (edi != y2)
                goto L18;
            al = 1;
            goto L20;
        L18:

        L19:
            l = abs(x1 - x2);
            eax = abs(y1 - y2);
            o = 1;
            if (esi >= x2)
                o = -1;
            edx = 1;
            if (edi >= y2)
                edx = -1;
            // When the y delta is larger, the walk is y-major with ecx = |dy| steps. Otherwise it
            // is x-major at L25 with ecx = |dx| steps.
            if (l >= eax)
                goto L25;
            ecx = eax;
        L21:
            if (esi >= bendx)
                goto L22;
            if (esi < bstartx)
                goto L22;
            if (edi >= bendy)
                goto L22;
            // Reached only after the x range and the lower-than-bendy test pass, so meeting the
            // bstarty test means the point is inside.
            if (edi >= bstarty)
                goto L23;
        L22:
            edi += edx;
            m += l;
            if (m >= eax)
                goto L24;
            goto L26;
        L24:
            m -= eax;
            esi += o;
        L26:
            ecx--;
            if (ecx != 0)
                goto L21;

            al = 1;
            goto L20;
        L23:
            x1 = esi;
            y1 = edi;
            al = 0;
            goto L20;
        // From (0,0) toward (4,2), the x-major walk tests (0,0), (1,0), (2,1) and (3,1): m goes 2,
        // 4 (reset to 0, y+1), 2, 4 (reset to 0, y+1).
        L25:
            ecx = l;
        L27:
            if (esi >= bendx)
                goto L28;
            if (esi < bstartx)
                goto L28;
            if (edi >= bendy)
                goto L28;
            if (edi >= bstarty)
                goto L23;
        L28:
            esi += o;
            m += eax;
            if (m >= l)
                goto L30;
            goto L31;
        L30:
            m -= l;
            edi += edx;
        L31:
            ecx--;
            if (ecx != 0)
                goto L27;
            al = 1;
        L20:
            return al;
        }

        /// <summary>
        /// Draws one character from the stroke table textdata2. Codes 32..128 are accepted; others
        /// draw nothing. Each glyph has 32 table words starting at (code-32)*32. The words are read
        /// in pairs, each pair one stroke. The low byte of a word is the x, the word divided by
        /// set8 is the y, and a low byte of 255 ends the glyph. The glyph is scaled by divsize and
        /// placed at textx, texty. Its y is negated, so table y grows upward on the page.
        /// </summary>
        void printw1textchar(PrintPageEventArgs e, Int32 inputchar, Int32 radius)
        {
            inputchar -= 32;
            if (inputchar < 0 || inputchar > 96)
                return;
            Int32 eax;
            Int32 esi = inputchar * 32;
            Int32 ebx, i, j;
            Int32 edi = 150;

            // edi is half of divsize(150) and j is half of divsize(200). They shift the glyph left
            // and down so that textx, texty falls near the middle of the character cell.
            edi = divsize(edi);
            edi /= 2;
            j = 200;
            j = divsize(j);
            j /= 2;
        L1:
            eax = textdata2[esi] & (Int32)255;
            if (eax == 255)
                return;
            tx1 = divsize(eax);
            tx1 += textx;
            tx1 -= edi;
            // orgx, orgy and angle are reloaded for every stroke before funcanglety1tx1 and
            // funcanglety2tx2 run on the two endpoints.
            orgx = toriginx1;
            orgy = toriginy1;
            angle = tangle1;
            ty1 = -divsize(textdata2[esi] / set8);
            ty1 += texty;
            ty1 += j;
            eax = textdata2[esi + 1] & (Int32)255;
            eax = divsize(eax);
            eax += textx;
            eax -= edi;
            i = eax;
            eax = textdata2[esi + 1] / set8;
            eax = -divsize(eax);
            eax += texty;
            eax += j;
            ebx = eax;
            tx2 = i;
            ty2 = ebx;
            // With thistextflip set, both x values are mirrored about orgtextx: x becomes
            // 2*orgtextx - x, done as subtract, negate, add.
            if (thistextflip != 0)
                goto L51;
            goto L16;
        L51:
            tx1 -= orgtextx;
            tx1 = -tx1;
            tx1 += orgtextx;
            tx2 -= orgtextx;
            tx2 = -tx2;
            tx2 += orgtextx;
        L16:
            funcanglety1tx1();
            funcanglety2tx2();
            printdrawline(tx1, ty1, tx2, ty2, radius, e);
            // Moves to the next pair. Only the first word of each pair is checked for the 255 end
            // mark.
            esi += 2;
            goto L1;
        }

        /// <summary>
        /// Moves both segment ends into block-relative coordinates, the same shift printdrawline
        /// applies.
        /// </summary>
        void adjusttx1ty1tx2ty2()
        {
            tx1 -= bstartx;
            tx2 -= bstartx;
            ty1 -= bstarty;
            ty2 -= bstarty;
        }

        /// <summary>
        /// Edits reference text settings. The list box is filled with names from reftypes, 8 words
        /// per entry, for entries 0..mode_movevalue inclusive. Each name ends early at a 255 word.
        /// </summary>
        void refattrclick(Object sender, EventArgs e)
        {
            Int32 ecx;
            Int32 eax;
            String ebx;
            Form28 form28 = new Form28();
            ecx = 0;
            for (; ; )
            {
                if (ecx > mode_movevalue)
                    break;
                ebx = "";
                eax = 0;
            L3:
                if (eax >= 8)
                    goto L22;
                if (reftypes[ecx * 8 + eax] == 255)
                    goto L22;
                ebx += (char)reftypes[ecx * 8 + eax];
                eax++;
                goto L3;
            L22:
                form28.listBox1.Items.Add(ebx);

                ecx++;
            }
            form28.listBox1.SelectedIndex = reftype;
            form28.textBox1.Text = Convert.ToString(globalrefsize);
            form28.textBox2.Text = Convert.ToString(globalrefwidth);
            form28.textBox1.Focus();
            form28.textBox1.SelectAll();

            // The dialog is shown again until its values pass the checks or it is cancelled. Size
            // must be 8..255 and width 1..255. On cancel (dr 0) neither the sizes nor reftype
            // change, but the view is still redrawn.
            for (;;)
            {
                form28.ShowDialog();
                if (form28.dr == 0)
                    goto L4;

                Int32 refsize, refwidth;
                try
                {
                    refsize = Convert.ToInt32(form28.textBox1.Text);
                    refwidth = Convert.ToInt32(form28.textBox2.Text);
                }
                catch
                {
                    MessageBox.Show("Bad number.");
                    continue;

                }
                if (refsize > 255 || refsize < 8)
                {
                    MessageBox.Show("Reference size out of range.");
                    continue;
                }
                if (refwidth > 255 || refwidth < 1)
                {
                    MessageBox.Show("Reference width out of range.");
                    continue;
                }
                this.globalrefsize = refsize;
                this.globalrefwidth = refwidth;
                break;
            }
            // The selected reference type is taken only after OK with valid numbers.
            reftype = form28.listBox1.SelectedIndex;
        L4:
            Invalidate();
        }

        /// <summary>
        /// Adds a pin named by the user at the position of the current pad (padata at padmaxadd and
        /// padmaxadd+1). The new condata record goes in place of the NETNAMEMAPLEN end word and
        /// gets a new end word after it. The pin then becomes the object being edited (mode 4).
        /// </summary>
        void pinpadclick(Object sender, EventArgs e)
        {
            Int32 i;
            Int32 j;
            Int32 ecx;
            Int32 ebp;
            ebp = padata[padmaxadd];
            ecx = padata[padmaxadd + 1];
            changefunction0();
            // mmu(120, 3) must report room before anything is written. On failure the status text
            // is cleared and the method returns.
            if (mmu(120, 3) == 0)
            {
                MessageBox.Show("Not enough memory", "New Pin");
                statusbar1str = " ";
                Invalidate();
                return;
            }
            i = 1;

        // Finds the condata end word: each record is 10 header words followed by a name, which
        // condatapast255 steps past.
        L501:
            if (condata[i] == NETNAMEMAPLEN)
                goto L502;
        L504:
            i += 10;
            i = condatapast255(i);
            goto L501;

        L502:
            j = ebp;
            ecx = padata[padmaxadd + 1];
            // Both pad coordinates must lie within LOWERLIMIT..UPPERLIMIT before the dialog opens.
            if (j > UPPERLIMIT ||
                j < LOWERLIMIT ||
                ecx > UPPERLIMIT ||
                ecx < LOWERLIMIT)
                goto L503;
            goto L500;

        L503:
            MessageBox.Show("Coordinates out of range.", "New Pin");
            return;

        L500:
            Form321 form321 = new Form321();
            form321.textBox1.Text = "";
            form321.textBox1.MaxLength = 100;
            form321.textBox1.Focus();
            form321.ShowDialog();
            if (form321.dr == 0)
                return;

            // The end of condata is found again after the dialog before the record is written.
            i = 1;
        L299:
            if (condata[i] == NETNAMEMAPLEN)
                goto L300;
        L302:
            i += 10;
            i = condatapast255(i);
            goto L299;
        L300:

            copymaintozero();
            conmaxadd = i;
            condata[i] = j;
            condata[i + 1] = ecx;
            condata[i + 2] = nextpinlayer;
            condata[i + 3] = nextpinsize;
            // The number is placed 100 left and SCHEMNAMEBUFFLEN above the pin, and the name 100
            // right at the same height. A pad at (1000, 2000) gives the number at (900,
            // 2000-SCHEMNAMEBUFFLEN) and the name at (1100, 2000).
            condata[i + 4] = j - 100;
            condata[i + 5] = ecx - SCHEMNAMEBUFFLEN;
            // The number stays 0 until uniquepinnumber fills it once the record is complete.
            condata[i + 6] = 0;
            condata[i + 7] = nextpinangle;
            condata[i + 8] = j + 100;
            condata[i + 9] = ecx;
            i += 10;
            for (j = 1; j <= form321.textBox1.Text.Length; j++)
            {
                condata[i] = form321.textBox1.Text[j - 1];
                i++;
            }
            // Backing up one word makes i+1 the word just after the last character. An empty name
            // places the 255 right after the header. For "A" the layout is 'A', then 255, then the
            // end word.
            i--;
            condata[i + 1] = 255;
            condata[i + 2] = NETNAMEMAPLEN;
            condata[conmaxadd + 6] = uniquepinnumber();
            mode = 4;
            displayoriginoff();
            setpinoriginxy();
            pininfo();
            statusbar1str = "Edit Pin.";
            Invalidate();
        }

        /// <summary>
        /// Edits the current text record: position at +0 and +1, layer in the low 7 bits of +2,
        /// size at +3, angle in the low 2 bits of +4, width at +5, and characters from +6 up to a
        /// 255 word. The dialog loops until every field is valid or it is cancelled. The record is
        /// then rewritten with the new string at the end of textdata, and textmaxadd points to it
        /// there.
        /// </summary>
        void textattrclick(Object sender, EventArgs e)
        {
            Int32 i;
            Int32 j;
            Int32 k;
            Int32[] u0050 = new Int32[400];
            displayoriginoff();
            globaltextwidth = textdata[textmaxadd + 5];
            globaltextsize = textdata[textmaxadd + 3];
            globaltextangle = textdata[textmaxadd + 4] & 3;
            k = textdata[textmaxadd + 2] & (Int32)127;
            i = textmaxadd + 6;
            globaltextstring = "";
            for (; ; )
            {
                if (textdata[i] == 255)
                    break;
                globaltextstring += (Char)textdata[i];
                i++;
            }
            Form13 form13 = new Form13();
            form13.textBox1.MaxLength = 200;
            form13.textBox3.MaxLength = 5;
            form13.textBox4.MaxLength = 4;
            form13.textBox5.MaxLength = 3;
            form13.comboBox1.Items.Add("0");
            form13.comboBox1.Items.Add("90");
            form13.comboBox1.Items.Add("180");
            form13.comboBox1.Items.Add("270");
            form13.comboBox1.SelectedIndex = globaltextangle;
            form13.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            form13.textBox1.Text = this.globaltextstring;
            form13.textBox3.Text = Convert.ToString(globaltextsize);
            form13.textBox4.Text = Convert.ToString(globaltextwidth);
            form13.textBox5.Text = Convert.ToString(k);
            form13.textBox1.SelectAll();
            form13.textBox1.Focus();
            while (true)
            {
                form13.ShowDialog();
                if (form13.dr == 0)
                    return;
                // The angle list stores the codes 0..3 for 0, 90, 180 and 270 degrees, the same
                // 2-bit code kept in +4.
                switch (form13.comboBox1.Text)
                {
                    case "0":
                        globaltextangle = 0;
                        break;
                    case "90":
                        globaltextangle = 1;
                        break;
                    case "180":
                        globaltextangle = 2;
                        break;
                    case "270":
                        globaltextangle = 3;
                        break;
                    default:
                        MessageBox.Show("Angle out of range");
                        continue;
                }
                try
                {
                    this.globaltextstring = form13.textBox1.Text;
                    this.globaltextsize = Convert.ToInt32(form13.textBox3.Text);
                    this.globaltextwidth = Convert.ToInt32(form13.textBox4.Text);
                    k = Convert.ToInt32(form13.textBox5.Text);
                }
                catch
                {
                    MessageBox.Show("Bad number.");
                    continue;
                }
                // Checks are size 8..NETNAMEMAPLEN, width 1..2000, layer 0..127, and a string of
                // at least one character. Any failure shows a message and reopens the dialog.
                if (globaltextsize < 8 ||
                    globaltextsize > NETNAMEMAPLEN)
                {
                    MessageBox.Show("Size out of range.");
                    continue;
                }
                if (globaltextwidth < 1 ||
                    globaltextwidth > 2000)
                {
                    MessageBox.Show("Width out of range.");
                    continue;
                }
                if (k < 0 ||
                    k > 127)
                {
                    MessageBox.Show("Layer out of range.");
                    continue;
                }
                if (globaltextstring.Length == 0)
                {
                    MessageBox.Show("Text string too short.");
                    continue;
                }
                break;
            }
            // The attributes are written in place before the room check, so they are kept even
            // when mmu refuses the longer string.
            textdata[textmaxadd + 5] = globaltextwidth;
            textdata[textmaxadd + 3] = globaltextsize;
            // Mask 65532 keeps bits 2..15 of the angle word, so other flags in it survive and only
            // the angle code is replaced.
            textdata[textmaxadd + 4] = (textdata[textmaxadd + 4] & (Int32)65532) + globaltextangle;
            // Mask 65280 keeps bits 8..15 of the flags word and clears the old layer bits,
            // including bit 7, before the new layer is added.
            textdata[textmaxadd + 2] = (textdata[textmaxadd + 2] & (Int32)65280) + k;
            // Room is requested for a 6-word header, the new string and its 255 end word.
            if (mmu(6 + globaltextstring.Length + 1, 5) == 1)
                goto L1;
            MessageBox.Show("No room for text change.", "New text");
            Invalidate();
            return;
        L1:
            i = textmaxadd;
            for (j = 0; j <= 5; j++)
            {
                u0050[j] = (UInt16)textdata[i];
                i++;
            }
            copymaintozero();
            erasetext(textmaxadd);
            i = 1;
        // Each text record is 6 header words followed by its string, which textdatapast255 steps
        // past, until the end word.
        L17:
            if (textdata[i] == NETNAMEMAPLEN)
                goto L18;
            i += 6;
        L22:
            i = textdatapast255(i);
            goto L17;
        L18:
            textmaxadd = i;
            for (j = 0; j <= 5; j++)
            {
                textdata[i] = u0050[j];
                i++;
            }
            for (j = 0; j <= globaltextstring.Length - 1; j++)
            {
                textdata[i] = globaltextstring[j];
                i++;
            }
            // The string gets its 255 end word and the list gets its end word right after.
            textdata[i] = 255;
            textdata[i + 1] = NETNAMEMAPLEN;
            gettextattributes();
            textinfo();
            Invalidate();
            form13.Close();
        }

        /// <summary>
        /// Centres the view on the current text's position.
        /// </summary>
        void textcurrclick(Object sender, EventArgs e)
        {
            middlex = textdata[textmaxadd];
            middley = textdata[textmaxadd + 1];
            settextoriginxy();
            Invalidate();
        }

        /// <summary>
        /// Deletes the current text record by copying every later record down over it: 6 header
        /// words, characters, and its 255. A new end word follows. For example, with record A at 1
        /// (6 header words, "AB", 255) and B at 10, B is copied to index 1 onward.
        /// </summary>
        void textdelclick(Object sender, EventArgs e)
        {
            copymaintozero();
            displayoriginoff();
            Int32 i;
            Int32 j = textmaxadd;
            i = textmaxadd + 6;
            i = textdatapast255(i);
            while (textdata[i] != NETNAMEMAPLEN)
            {
                for (Int32 k = 1; k <= 6; k++)
                {
                    textdata[j] = textdata[i];
                    i++;
                    j++;
                }
                while (textdata[i] != 255)
                {
                    textdata[j] = textdata[i];
                    i++;
                    j++;
                }
                textdata[j] = 255;
                i++;
                j++;
            }
            textdata[j] = NETNAMEMAPLEN;
            compgonemakemode0();
            Invalidate();
        }

        /// <summary>
        /// XOR with set11 toggles that bit of the flags word, so a second flip restores the text.
        /// </summary>
        void textflipclick(Object sender, EventArgs e)
        {
            displayoriginoff();
            copymaintozero();
            textdata[textmaxadd + 2] = textdata[textmaxadd + 2] ^ (Int32)set11;
            gettextattributes();
            Invalidate();
        }

        /// <summary>
        /// Only changes mode and the status prompt. The text is placed on a later left click.
        /// </summary>
        void textmoveclick(Object sender, EventArgs e)
        {
            mode = mode_movetext;
            statusbar1str = "Move cursor to position then click left mouse button.";
            sb1update();
        }

        /// <summary>
        /// Only changes mode and the status prompt, as for move.
        /// </summary>
        void textrepeatclick(Object sender, EventArgs e)
        {
            mode = mode_repeattext;
            statusbar1str = "Move cursor to position then click left mouse button.";
            sb1update();
        }

        /// <summary>
        /// Asks for a layer 0..127 and puts it in every point of the current track except the
        /// first. That point is skipped because its +2 word holds the reset1 start mark. Track
        /// points are 4 words each: x, y, a flags word at +2, and a further word at +3. A track
        /// ends with a single reset0 word.
        /// </summary>
        void trackwholelayerclick(Object sender, EventArgs e)
        {
            Int32 i;
            Int32 j;
            Form9 form9 = new Form9();
            form9.textBox1.MaxLength = 3;
            form9.textBox1.Focus();
            form9.textBox1.SelectAll();

            while (true)
            {
                form9.ShowDialog();
                if (form9.dr == 0)
                {
                    form9.Close();
                    return;
                }
                try
                {
                    i = Convert.ToInt32(form9.textBox1.Text);
                }
                catch
                {
                    MessageBox.Show("Bad number.");
                    continue;
                }
                if (i >= 0 &&
                    i <= 127)
                    break;
                MessageBox.Show("Track layer out of range.");
            }
            form9.Close();
            copymaintozero();
            j = startoftrack(trackmaxadd);
            j += 4;
            // Mask 65280 keeps bits 8..15 and replaces the low bits with the layer.
            while (trackdata[j] != reset0)
            {
                trackdata[j + 2] = (trackdata[j + 2] & (Int32)65280) + i;
                j += 4;
            }
            // Later new tracks also take this layer.
            nexttracklayer = i;
            trackinfo();
            rubberbandoff();
            displayoriginoff();
            Invalidate();
        }

        /// <summary>
        /// Moves the current point one point back, unless it is already the track's first point (+2
        /// equal to reset1). The view is recentred only when posonscreenq reports the point off
        /// screen. mousemove replays the last mouse event.
        /// </summary>
        void trackbackclick(Object sender, EventArgs e)
        {
            if (trackdata[trackmaxadd + 2] == reset1)
                return;
            if (trackdata[trackmaxadd + 2] != reset1) 
                trackmaxadd -= 4;
            gettrackattributes();
            settrackoriginxy();
            if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) != 0)
                goto L2;
            middlex = trackdata[trackmaxadd];
            middley = trackdata[trackmaxadd + 1];
        L2:
            Invalidate();
            mousemove(laste);
            trackinfo();
        }

        /// <summary>
        /// Centres the view on the current track point and refreshes the track attributes and info.
        /// </summary>
        void trackcurrclick(Object sender, EventArgs e)
        {
            middlex = trackdata[trackmaxadd];
            middley = trackdata[trackmaxadd + 1];
            settrackoriginxy();
            Invalidate();
            gettrackattributes();
            trackinfo();
        }

        /// <summary>
        /// Deletes the current track point. It first finds the track's first point by stepping back
        /// to the reset1 mark. If reset0 sits at first+8, the track has just two points and the
        /// whole track goes instead. Otherwise every later word, up to and including the list end
        /// word, is shifted down 4 words over the current point. What happens next depends on
        /// whether that point was the first, the last or a middle one.
        /// </summary>
        void trackdelclick(Object sender, EventArgs e)
        {
            copymaintozero();
            Int32 i;
            Int32 j = trackmaxadd;
        L1:
            if (trackdata[j + 2] == reset1)
                goto L2;
            j -= 4;
            goto L1;
        L2:
            if (trackdata[j + 8] != reset0)
                goto L3;
            deletetrack(j);
            compgonemakemode0();
            Invalidate();
            goto L10;
        L3:
            rubberbandoff();
            if (rubberq != 0)
            {
                rubberq = 0;
            }
            displayoriginoff();
            // When the first point is deleted, the old second point slides into its place and must
            // get the reset1 start mark.
            if (trackdata[trackmaxadd + 2] != reset1)
                goto L4;
            j = trackmaxadd + 4;
            i = trackmaxadd;

        L401:
            if (trackdata[j] == NETNAMEMAPLEN)
                goto L402;
        L404:
            trackdata[i] = trackdata[j];
            j++;
            i++;
            goto L401;
        L402:
            trackdata[i] = NETNAMEMAPLEN;
            trackdata[trackmaxadd + 2] = reset1;
            hatchtrackmaxadd();
            gettrackattributes();
            trackinfo();
            if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) != 0)
                goto L5;
            middlex = trackdata[trackmaxadd];
            middley = trackdata[trackmaxadd + 1];
        L5:
            settrackoriginxy();
            Invalidate();
            goto L10;
        // When the last point is deleted, reset0 slides onto the current slot, so the current
        // point moves back one.
        L4:
            if (trackdata[trackmaxadd + 4] != reset0)
                goto L6;
            j = trackmaxadd + 4;
            i = trackmaxadd;

        L301:
            if (trackdata[j] == NETNAMEMAPLEN)
                goto L302;
        L304:
            trackdata[i] = trackdata[j];
            j++;
            i++;
            goto L301;
        L302:
            trackdata[i] = NETNAMEMAPLEN;
            trackmaxadd -= 4;
            gettrackattributes();
            trackinfo();
            hatchtrackmaxadd();
            if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) != 0)
                goto L7;
            middlex = trackdata[trackmaxadd];
            middley = trackdata[trackmaxadd + 1];
        L7:
            settrackoriginxy();
            Invalidate();
            goto L10;
        // When a middle point is deleted, the next point slides into the current slot and becomes
        // the current point.
        L6:
            j = trackmaxadd + 4;
            i = trackmaxadd;

        L201:
            if (trackdata[j] == NETNAMEMAPLEN)
                goto L202;
        L204:

            trackdata[i] = trackdata[j];
            j++;
            i++;
            goto L201;
        L202:
            trackdata[i] = NETNAMEMAPLEN;
            gettrackattributes();
            trackinfo();
            hatchtrackmaxadd();
            if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) != 0)
                goto L8;
            middlex = trackdata[trackmaxadd];
            middley = trackdata[trackmaxadd + 1];
        L8:
            settrackoriginxy();
            Invalidate();
        L10:
            mousemove(laste);
        }

        /// <summary>
        /// Clears the edit mode, origin marker and status text once the selected object is gone.
        /// </summary>
        void compgonemakemode0()
        {
            mode = 0;
            displayoriginoff();
            originx = 0;
            originy = 0;
            statusbar1str = " ";
            statusbar2str = " ";
        }

        /// <summary>
        /// Copies words from eesi to eedi up to the list end word and then writes the end word.
        /// Copying forward keeps overlapping moves correct only toward lower indices (eedi &lt;
        /// eesi).
        /// </summary>
        void trackdataesitoedi65535(Int32 eesi, Int32 eedi)
        {
            while (trackdata[eesi] != NETNAMEMAPLEN)
            {
                trackdata[eedi] = trackdata[eesi];
                eesi++;
                eedi++;
            }
            trackdata[eedi] = NETNAMEMAPLEN;
        }

        /// <summary>
        /// Follows the block reversal in trackinvertclick. The +2 and +3 words of each point move
        /// one point toward the end of the track, and the first point gets reset1 again. For points
        /// P0..P3, P3 takes P2's words, P2 takes P1's, P1 takes P0's, and P0 gets the start mark.
        /// esi starts at the second-to-last point: the reset0 word minus 8.
        /// </summary>
        void invertphaseshift()
        {
            Int32 edx;
            Int32 esi;

            esi = trackmaxadd;
        L1:
            if (trackdata[esi] == reset0)
                goto L2;
            esi += 4;
            goto L1;
        L2:
            esi -= 8;

        L6:
            edx = trackdata[esi + 2];
            trackdata[esi + 4 + 2] = edx;
            edx = trackdata[esi + 3];
            trackdata[esi + 4 + 3] = edx;
            if (esi == invertstartoftrack)
                goto L7;
            esi -= 4;
            goto L6;
        L7:
            esi = invertstartoftrack;
            trackdata[esi + 2] = reset1;
        }

        /// <summary>
        /// Keeps the current point on the same physical point after reversal. The current point's
        /// index within the track is found and mapped to segscount-1-index. With 5 points, index 1
        /// becomes 3.
        /// </summary>
        void invertmaxadd()
        {
            Int32 edx;
            Int32 esi;
            Int32 edi;
            esi = startoftrack(trackmaxadd);
            edi = 0;
        L1:
            if (esi == trackmaxadd)
                goto L2;
            esi += 4;
            edi++;
            goto L1;
        L2:
            edx = (segscount - 1 - edi) * 4;
            esi = startoftrack(trackmaxadd);
            esi += edx;
            trackmaxadd = esi;
        }

        /// <summary>
        /// Jumps to the last point of the current track: the one followed by reset0.
        /// </summary>
        void trackendclick(Object sender, EventArgs e)
        {
            if (trackdata[trackmaxadd + 4] == reset0)
                return;
            while (trackdata[trackmaxadd + 4] != reset0)
                trackmaxadd += 4;
            gettrackattributes();
            trackinfo();
            if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) != 0)
                goto L1;
            middlex = trackdata[trackmaxadd];
            middley = trackdata[trackmaxadd + 1];
        L1:
            settrackoriginxy();
            Invalidate();
            mousemove(laste);
        }

        /// <summary>
        /// Jumps to the first point of the current track: the one whose +2 word is reset1.
        /// </summary>
        void trackhomeclick(Object sender, EventArgs e)
        {
            if (trackdata[trackmaxadd + 2] == reset1)
                return;
        L1:
            if (trackdata[trackmaxadd + 2] == reset1)
                goto L2;
            trackmaxadd -= 4;
            goto L1;
        L2:
            gettrackattributes();
            trackinfo();
            if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) != 0)
                goto L3;
            middlex = trackdata[trackmaxadd];
            middley = trackdata[trackmaxadd + 1];
        L3:
            settrackoriginxy();
            Invalidate();
            mousemove(laste);
        }

        /// <summary>
        /// Reverses the current track's points by swapping whole 4-word blocks from the middle
        /// outward. invertphaseshift then realigns the +2 and +3 words, and invertmaxadd moves the
        /// current index. The point count goes into segscount for invertmaxadd.
        /// </summary>
        void trackinvertclick(Object sender, EventArgs e)
        {
            copymaintozero();
            Int32 i;
            Int32 j;
            Int32 k;
            Int32 esi;
            Int32 edi;
            Int32 ecx, edx, ebx, ebp;
            esi = startoftrack(trackmaxadd);
            invertstartoftrack = esi;
            ebp = 1;

        L01:
            if (trackdata[esi + 4] != reset0)
                goto L02;
            goto L10;
        L02:
            esi += 4;
            ebp++;
            goto L01;
        L10:
            segscount = ebp;
            // With an even count n, the swaps start at blocks n/2-1 and n/2 and run n/2 times.
            // With 4 points the pairs swapped are (1,2) then (0,3).
            if ((ebp & 1) == 1)
                goto L3;
            esi = startoftrack(trackmaxadd);
            esi += ebp / 2 * 4;
            edi = esi;
            edx = esi - 4;
            ebx = ebp / 2;

        L1:
            ecx = edi;
            ebp = edx;
            k = 0;

        L5:
            i = trackdata[ecx];
            j = trackdata[ebp];
            trackdata[ecx] = j;
            trackdata[ebp] = i;
            ecx++;
            ebp++;
            k++;
            if (k != 4)
                goto L5;
            edx -= 4;
            edi += 4;
            ebx--;
            if (ebx != 0)
                goto L1;
            invertphaseshift();
            invertmaxadd();
            goto L4;

        // With an odd count, the middle block stays put and (n-1)/2 pairs around it are swapped.
        // With 5 points the pairs are (1,3) then (0,4).
        L3:
            k = (ebp - 1) / 2;
            esi = startoftrack(trackmaxadd);
            esi += k * 4;
            edi = esi + 4;
            edx = esi - 4;
            ebx = (ebp - 1) / 2;

        L6:
            ecx = edi;
            ebp = edx;
            k = 0;

        L2:
            i = trackdata[ecx];
            j = trackdata[ebp];
            trackdata[ecx] = j;
            trackdata[ebp] = i;
            ecx++;
            ebp++;
            k++;
            if (k != 4)
                goto L2;
            edi += 4;
            edx -= 4;
            ebx--;
            if (ebx != 0)
                goto L6;
            invertphaseshift();
            invertmaxadd();
        L4:
            hatchtrackmaxadd();
            gettrackattributes();
            Invalidate();
            mousemove(laste);
        }

        /// <summary>
        /// Finds the first point of the current track and sets the set13 bit in the +2 word of its
        /// second point.
        /// </summary>
        void hatchtrackmaxadd()
        {
            Int32 eax = trackmaxadd;
        L1:
            if (trackdata[eax + 2] == reset1)
                goto L2;
            eax -= 4;
            goto L1;
        L2:
            trackdata[eax + 4 + 2] = trackdata[eax + 4 + 2] | (Int32)(set13);
        }

        /// <summary>
        /// Adds an arc as a new track at the end of trackdata, made of one point per degree. The
        /// first two points of the current track give the radius (the distance between them) and
        /// the centre (their smaller x and smaller y). Both angles must be 0..360, and mmu(1440, 1)
        /// must report room.
        /// </summary>
        void trackcircleclick(Object sender, EventArgs e)
        {
            copymaintozero();
            Int32 ua;
            Int32 i;
            Form2777 form2777 = new Form2777();
            Int32 degree1;
            Int32 degree2;
            while (true)
            {
                form2777.ShowDialog();
                if (Convert.ToString(form2777.DialogResult) != "OK")
                    return;
                try { degree1 = Convert.ToInt32(form2777.textBox1.Text); }
                catch { MessageBox.Show("Start degree's invalid"); continue; }
                if (degree1 < 0 || degree1 > 360)
                {
                    MessageBox.Show("Start degree's must be 0-360");
                    continue;
                }
                try { degree2 = Convert.ToInt32(form2777.textBox2.Text); }
                catch { MessageBox.Show("End degree's invalid"); continue; }
                if (degree2 < 0 || degree2 > 360)
                {
                    MessageBox.Show("End degree's must be 0-360");
                    continue;
                }
                break;
            }
            if (mmu(1440, 1) != 1)
            {
                MessageBox.Show("No room for arc.", "Edit track");
                return;
            }

            unhatchtracks();
            Int32 x1, y1;
            Int32 esi = startoftrack(trackmaxadd);
            y1 = trackdata[esi] - trackdata[esi + 4];
            ua = trackdata[esi + 1] - trackdata[esi + 4 + 1];
            y1 = abs(y1);
            ua = abs(ua);
            Int32 tcradius = sqrt(y1 * y1 + ua * ua);
            x1 = trackdata[esi] < trackdata[esi + 4] ?
                trackdata[esi] : trackdata[esi + 4];
            Int32 y1t = trackdata[esi + 1] < trackdata[esi + 4 + 1] ?
                trackdata[esi + 1] : trackdata[esi + 4 + 1];
            // The point count is end minus start plus 1, with 360 added when the arc wraps past 0,
            // and at least 2. So 0..90 gives 91 points and 350..10 gives 21.
            Double dangle = degree2 - degree1;
            ++dangle;
            if (degree1 > degree2)
                dangle += 360;
            if (dangle < 2.0)
                      dangle = 2.0;

        L1:
            Int32 ebused = 1;
            // Finds the list end word by checking every index in turn. The new track overwrites
            // it, and trackmaxadd points to the arc's first point.
            while (trackdata[ebused] != NETNAMEMAPLEN)
                ebused++;

            Int32 eaxfirst = 1;
            trackmaxadd = ebused;
            i = degree1;
        L2:
            Int32 eaxnewdegree;
            again:
            eaxnewdegree = i % 360;
            Double edimuliplier = sindx2(eaxnewdegree);

            // Each sin and cos value from sindx2 and cosdx2 is multiplied by radius/255, then
            // added to the centre. y1t goes into the y word and x1 into the x word.
            edimuliplier *= tcradius / 255.0;
            Int32 x1t = x1;
            x1t = (Int32)edimuliplier + y1t;
            trackdata[ebused + 1] = x1t;
            edimuliplier = cosdx2(eaxnewdegree);

            edimuliplier *= tcradius / 255.0;
            Int32 cosoffset = (Int32)edimuliplier + x1;
            trackdata[ebused] = cosoffset;
            if (eaxfirst == 1)
            {
                // Only the first arc point gets the reset1 start mark. The others get 0 in their
                // flags word.
                trackdata[ebused + 2] = reset1;
                eaxfirst = 0;
            }
            else trackdata[ebused + 2] = 0;
            trackdata[ebused + 3] = 0;
            // The words written past the current point are overwritten by the next point, or by
            // the end words once the loop stops.
            trackdata[ebused + 4] = 0;
            trackdata[ebused + 5] = 0;
            trackdata[ebused + 6] = 1;
            trackdata[ebused + 7] = mode_newseperator;
            trackdata[ebused + 8] = mode_editvalue;
            ebused += 4;
            i++;
            dangle--;
            if (dangle != 0)
                goto again;
            // A reset0 word ends the arc track and NETNAMEMAPLEN ends the list.
            trackdata[ebused] = reset0;
            trackdata[ebused + 1] = NETNAMEMAPLEN;
            hatchtrackmaxadd();
            settrackoriginxy();
            redraw();
        }

        /// <summary>
        /// Returns 1 when the radius is from mode_shifttrack to 40000 and a circle of that radius
        /// around x1, y1 stays within LOWERLIMIT..UPPERLIMIT on both axes. Otherwise it returns 0.
        /// </summary>
        Int32 trackcircleok(Int32 tcradius, Int32 x1, Int32 y1)
        {
            Int32 eax = 0;
            if (tcradius < mode_shifttrack)
                goto l1;
            if (tcradius > 40000)
                goto l1;
            if ((tcradius + x1) > UPPERLIMIT)
                goto l1;
            if ((x1 - tcradius) < LOWERLIMIT)
                goto l1;
            if ((tcradius + y1) > UPPERLIMIT)
                goto l1;
            if ((y1 - tcradius) < LOWERLIMIT)
                goto l1;
            eax = 1;
        l1:
            return eax;
        }

        /// <summary>
        /// Removes the whole current track and clears the selection.
        /// </summary>
        void trackkillclick(Object sender, EventArgs e)
        {
            copymaintozero();
            deletetrack(trackmaxadd);
            compgonemakemode0();
            Invalidate();
        }

        /// <summary>
        /// Copies the current track's layer (low 7 bits of the +2 word) into every non-first point
        /// of every track. When the current point is a first point, its +2 word is the reset1 mark,
        /// so the layer is read from the second point.
        /// </summary>
        void trackcopyclick(Object sender, EventArgs e)
        {
            copymaintozero();
            Int32 eax;
            Int32 ebx;
            ebx = trackmaxadd;
            if (trackdata[ebx + 2] == reset1)
                ebx += 4;
            eax = trackdata[ebx + 2] & (Int32)127;
            ebx = 1;
        // At each track, the first point is skipped, later points are set until the reset0 word,
        // and the next track starts one word after it. The loop stops at the list end word.
        L1:
            if (trackdata[ebx] == NETNAMEMAPLEN)
                goto L2;
            ebx += 4;
        L4:
            if (trackdata[ebx] == reset0)
                goto L5;
            // Bits 8..15 are kept and bit 7 and the old layer bits are cleared before the layer is
            // ORed in.
            trackdata[ebx + 2] = trackdata[ebx + 2] & (Int32)65280;
            trackdata[ebx + 2] = trackdata[ebx + 2] | eax;
            ebx += 4;
            goto L4;
        L5:
            ebx++;
            goto L1;
        L2:
            Invalidate();
        }

        /// <summary>
        /// Copies the current pad's words +2..+5 into every pad record (6 words each). Where a
        /// pad's +4/+5 order differs from the current pad's, +4 and +5 are swapped, so each pad
        /// keeps its own orientation.
        /// </summary>
        void padcopy2click(Object sender, EventArgs e)
        {
            Int32 i;
            Int32 arg_0 = 0, arg_4 = 0;
            Int32 edi = padata[padmaxadd + 4];
            Int32 ebx = padata[padmaxadd + 5];
            copymaintozero();
            // arg_4 is 1 when the current pad has +4 >= +5. arg_0 is worked out the same way for
            // each pad.
            if (edi < ebx)
                goto L1;
            arg_4 = 1;
        L1:
            i = 1;
        L2:
            if (padata[i] == NETNAMEMAPLEN)
                goto L8;
            arg_0 = 0;
            if (padata[i + 4] < padata[i + 5])
                goto L3;
            arg_0 = 1;
        L3:
            if (arg_4 != arg_0)
                goto L4;
            padata[i + 2] = padata[padmaxadd + 2];
            padata[i + 3] = padata[padmaxadd + 3];
            padata[i + 4] = padata[padmaxadd + 4];
            padata[i + 5] = padata[padmaxadd + 5];
            goto L7;

        // Current pad 40,20 (arg_4 1) and a pad with 10,30 (arg_0 0) differ, so that pad gets
        // 20,40.
        L4:
            padata[i + 2] = padata[padmaxadd + 2];
            padata[i + 3] = padata[padmaxadd + 3];
            padata[i + 4] = padata[padmaxadd + 5];
            padata[i + 5] = padata[padmaxadd + 4];
        L7:
            i += 6;
            goto L2;
        L8:
            Invalidate();
        }

        /// <summary>
        /// Copies the current pad's +2 word to every pad record, 6 words apart, until the list end
        /// word.
        /// </summary>
        void padcopylayerclick(Object sender, EventArgs e)
        {
            copymaintozero();
            Int32 i = 1;
        L1:
            if (padata[i] == NETNAMEMAPLEN)
                goto L2;
            padata[i + 2] = padata[padmaxadd + 2];
            i += 6;
            goto L1;
        L2:
            Invalidate();
        }
    }
}
