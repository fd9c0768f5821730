/*
 * Draws the moving shadow copy of schematic items, such as references, value labels, text and
 * filled outlines, at the offset shadowx/shadowy. It also keeps the recent-file list, handles the
 * zoom wheel and a track coordinate fix, and rotates the undo and redo snapshots. Drawing routines
 * pass data through form fields (textx, texty, orgtextx, toriginx1, tangle1, thistextflip,
 * thistextwidth, tx1..ty2, orgx, orgy, angle), so callers must set them before calling a character
 * routine. Every drawn point goes through one chain: subtract SCHEMSTARTX/Y, add the shadow
 * offset, then map world to client pixels in shadowdrawline.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Diagnostics; // System.Diagnostics.Process.Start
using System.Media;
using System.Collections.Generic; // list

namespace schemen52
{
public partial class Form1 : Form
{
    #region shadowdrawroomref
    /// <summary>
    /// Draws one reference record from shadowrefdata at bx as a yellow X whose arms reach
    /// mode_movevalue each way from the point in words [bx] and [bx+1]. After the X it draws the
    /// reference-type characters and the digits of 123. Example: point (1000,2000) with v=50 gives
    /// a first arm from (950,1950) to (1050,2050), before the schematic-start and shadow offsets
    /// are applied.
    /// </summary>
    void shadowdrawoneref(PaintEventArgs e, int bx)
    {
        // hatch is cleared first and set only when bit set13 of the record's third word is on.
        hatch = 0;
        if ((shadowrefdata[bx + 2] & set13) != 0)
            hatch = 1;

        int di = 0, si = 0, cx;
        int v = mode_movevalue;

        si = shadowrefdata[bx];
        di = si - v; x1 = di;
        di = si + v; x2 = di;

        si = shadowrefdata[bx + 1];
        di = si - v; y1 = di;
        di = si + v; y2 = di;

        x1 -= SCHEMSTARTX;
        y1 -= SCHEMSTARTY;
        x2 -= SCHEMSTARTX;
        y2 -= SCHEMSTARTY;

        x1 += shadowx;
        x2 += shadowx;
        y1 += shadowy;
        y2 += shadowy;


        shadowdrawline(e, x1, y1, x2, y2, 1, Brushes.Yellow);


        // The second arm keeps the same x span, but y runs from +v to -v, so it crosses the first
        // arm to form the X.
        si = shadowrefdata[bx];
        di = si - v; x1 = di;
        di = si + v; x2 = di;

        si = shadowrefdata[bx + 1];
        di = si + v; y1 = di;
        di = si - v; y2 = di;

        x1 -= SCHEMSTARTX;
        y1 -= SCHEMSTARTY;
        x2 -= SCHEMSTARTX;
        y2 -= SCHEMSTARTY;

        x1 += shadowx;
        x2 += shadowx;
        y1 += shadowy;
        y2 += shadowy;


        shadowdrawline(e, x1, y1, x2, y2, 1, Brushes.Yellow);

        // Text state read by shadoww1textchar. textx advances per character, while orgtextx stays
        // at the start point and serves as the mirror axis.
        thistextsize = SCHEMNAMEBUFFLEN;
        thistextwidth = 1;
        textx = shadowrefdata[bx];
        texty = shadowrefdata[bx + 1];

        orgtextx = shadowrefdata[bx];
        orgtexty = shadowrefdata[bx + 1];
        tangle1 = 0;


        // reftypes is read in eight-entry rows indexed by shadowreftype. Characters are drawn
        // until an entry of 255; the loop has no other stop, so each row needs that 255.
        cx = shadowreftype * 8;
        while (true)
        {
            di = reftypes[cx];
            if (di == 255)
            {
                break;
            }

            thistextflip = 0;
            shadoww1textchar(e, di, Brushes.Yellow);

            // divsize(200) is the character pitch used by every text loop in this file.
            textx += divsize(200);
            cx++;
        }


        // The fixed number is printed by shadowpinsax2dec, which continues from the current textx
        // after the type characters.
        di = 123;
        shadowpinsax2dec(e, di, Brushes.Yellow);
    }
    #endregion

    #region shadowdisplayvaluestring
    /// <summary>
    /// Same pattern as shadowdrawoneref, but the X is centred on shadowvaluex/shadowvaluey with
    /// half-size mode_blockmodeshift, drawn in green-yellow, and followed by five fixed character
    /// codes.
    /// </summary>
    void shadowdisplayvaluestring(PaintEventArgs e)
    {
        x1 = shadowvaluex - mode_blockmodeshift; x2 = shadowvaluex + mode_blockmodeshift;
        y1 = shadowvaluey - mode_blockmodeshift; y2 = shadowvaluey + mode_blockmodeshift;

        x1 -= SCHEMSTARTX;
        y1 -= SCHEMSTARTY;
        x2 -= SCHEMSTARTX;
        y2 -= SCHEMSTARTY;

        x1 += shadowx;
        x2 += shadowx;
        y1 += shadowy;
        y2 += shadowy;


        shadowdrawline(e, x1, y1, x2, y2, 1, Brushes.GreenYellow);


        x1 = shadowvaluex - mode_blockmodeshift; x2 = shadowvaluex + mode_blockmodeshift;
        y1 = shadowvaluey + mode_blockmodeshift; y2 = shadowvaluey - mode_blockmodeshift;


        x1 -= SCHEMSTARTX;
        y1 -= SCHEMSTARTY;
        x2 -= SCHEMSTARTX;
        y2 -= SCHEMSTARTY;

        x1 += shadowx;
        x2 += shadowx;
        y1 += shadowy;
        y2 += shadowy;


        shadowdrawline(e, x1, y1, x2, y2, 1, Brushes.GreenYellow);

        thistextsize = SCHEMNAMEBUFFLEN;
        thistextwidth = 1;
        textx = shadowvaluex;
        texty = shadowvaluey;

        orgtextx = shadowvaluex;
        orgtexty = shadowvaluey;
        tangle1 = 0;

        thistextflip = 0;


        // Each code goes through shadoww1textchar, which subtracts 32 to find its glyph. The pitch
        // is added between characters but not after the last one.
        shadoww1textchar(e, 86, Brushes.GreenYellow); textx += divsize(200);
        shadoww1textchar(e, 97, Brushes.GreenYellow); textx += divsize(200);
        shadoww1textchar(e, 108, Brushes.GreenYellow); textx += divsize(200);
        shadoww1textchar(e, 117, Brushes.GreenYellow); textx += divsize(200);
        shadoww1textchar(e, 101, Brushes.GreenYellow);
    }
    #endregion

    #region shadowdrawonetext
    /// <summary>
    /// Draws one text record from shadowtextdata at ebx. Words [0],[1] hold the position, [3] the
    /// size, [4] the angle (only the low two bits, so 0..3) and [5] the stroke width. Character
    /// codes follow from [6] until a 255. A set11 bit in word [2] mirrors the characters.
    /// toriginx1/toriginy1 become the rotation centre and orgtextx the mirror axis.
    /// </summary>
    void shadowdrawonetext(PaintEventArgs e, int ebx)
    {
        thistextflip = 0;
        if ((textdata[ebx + 2] & set11) != 0)
            thistextflip = 1;

        textx = shadowtextdata[ebx];
        texty = shadowtextdata[ebx + 1];

        orgtextx = shadowtextdata[ebx];
        orgtexty = shadowtextdata[ebx + 1];

        toriginx1 = shadowtextdata[ebx];
        toriginy1 = shadowtextdata[ebx + 1];

        thistextwidth = shadowtextdata[ebx + 5];
        thistextsize = shadowtextdata[ebx + 3];
        tangle1 = shadowtextdata[ebx + 4] & 3;
        // ebx is a local copy, so the caller's index is unchanged.
        ebx += 6;
        while (!(shadowtextdata[ebx] == 255))
        {
            shadowtextchar(e, shadowtextdata[ebx]);
            textx += divsize(200);
            ebx++;
        }
    }
    #endregion

    #region shadowtextchar
    /// <summary>
    /// Draws one glyph as white segments. The code is reduced by 32 and only results 0..96 are
    /// drawn; other codes return silently. Glyph n starts at textdata2[n*32]. Each entry packs one
    /// point, with x in the low byte and y as the value divided by set8, and each pair of entries
    /// forms one segment. A low byte of 255 at the start of a pair ends the glyph. Example: code 65
    /// gives n=33 and start index 1056.
    /// </summary>
    void shadowtextchar(PaintEventArgs e, int inputchar)
    {
        inputchar -= 32;
        if (inputchar < 0 || inputchar > 96)
            return;
        int ebx = inputchar * 32, ax, cx, dx;
        int halft, halftsize;
        // halft is half of divsize(150) and halftsize half of divsize(200). Subtracting halft from
        // x and adding halftsize to y centres the glyph cell on textx,texty.
        halft = 150;
        halft = divsize(halft); halft /= 2;

        halftsize = 200;
        halftsize = divsize(halftsize); halftsize /= 2;
        while (true)
        {
            dx = textdata2[ebx];
            dx = dx & 255;
            if (dx == 255)
                return;
            tx1 = divsize(dx);
            tx1 += textx;

            tx1 -= halft;

            orgx = toriginx1;
            orgy = toriginy1;
            angle = tangle1;
            ax = textdata2[ebx];
            ax = ax / set8;
            ax = divsize(ax);
            // Glyph y is subtracted from texty rather than added.
            ty1 = -ax;
            ty1 += texty;
            ty1 += halftsize;
            dx = textdata2[ebx + 1];
            dx = dx & 255;
            dx = divsize(dx);
            dx += textx;

            dx -= halft;

            cx = dx;
            ax = textdata2[ebx + 1];
            ax = ax / set8;
            ax = divsize(ax);
            ax = -ax;
            ax += texty;
            ax += halftsize;
            dx = ax;

            tx2 = cx;
            ty2 = dx;
            // Mirroring reflects both endpoints across x = orgtextx before rotation, so flipped
            // text still turns about the same origin.
            if (thistextflip != 0)
            {
                tx1 -= orgtextx;
                tx1 = -tx1;
                tx1 += orgtextx;

                tx2 -= orgtextx;
                tx2 = -tx2;
                tx2 += orgtextx;
            }

            // These rotations read orgx, orgy and angle, which are reloaded above for each segment
            // from toriginx1/toriginy1 and tangle1.
            funcanglety1tx1();

            funcanglety2tx2();

            // Moves the segment from schematic coordinates to the shadow's position.
            tx1 -= SCHEMSTARTX;
            ty1 -= SCHEMSTARTY;
            tx2 -= SCHEMSTARTX;
            ty2 -= SCHEMSTARTY;
            tx1 += shadowx;
            tx2 += shadowx;
            ty1 += shadowy;
            ty2 += shadowy;
            shadowdrawline(e, tx1, ty1, tx2, ty2, thistextwidth, Brushes.White);
            ebx += 2;
        }
    }
    #endregion

    #region shadowpinsax2dec
    /// <summary>
    /// Prints ax in decimal at textx without leading zeros, up to five digits. Each test looks for
    /// the highest non-zero digit and jumps into the chain of draws at that place. From there every
    /// lower digit is drawn, zeros included, with the pitch added between digits. Example: 123 has
    /// 0 ten-thousands and 0 thousands, then dx=1, so it jumps to L2 and draws 1, 2, 3. A value of
    /// 0 falls through to a single 0.
    /// </summary>
    void shadowpinsax2dec(PaintEventArgs e, int ax, Brush color)
    {
        int dx = ax / 10000;
        ax %= 10000; // don't worry if ax > 10000.
        if (dx != 0)
        {
            goto L0;
        }

        dx = ax / 1000;
        ax %= 1000;
        if (dx != 0)
        {
            goto L1;
        }

        dx = ax / 100;
        ax %= 100;
        if (dx != 0)
        {
            goto L2;
        }

        dx = ax / 10;
        ax %= 10;
        if (dx != 0)
        {
            goto L3;
        }

        // Reached only for values 0..9, which are drawn as one character.
        dx = ax;
        shadoww1textchar(e, dx + '0', color);
        return;


        L0:
       shadoww1textchar(e, dx + '0', color);

        textx += divsize(200);

        dx = ax / 1000;
        ax %= 1000;

        L1:
       shadoww1textchar(e, dx + '0', color);

        textx += divsize(200);

        dx = ax / 100;
        ax %= 100;

        L2:
       shadoww1textchar(e, dx + '0', color);

        textx += divsize(200);

        dx = ax / 10;
        ax %= 10;

        L3:
        shadoww1textchar(e, dx + '0', color);

        textx += divsize(200);

        dx = ax;
        shadoww1textchar(e, dx + '0', color);
    }
    #endregion

    #region shadowtextdatapast255
    /// <summary>
    /// Returns the index one past the first 255 at or after ebx. A 255 at ebx itself gives ebx+1.
    /// </summary>
    int shadowtextdatapast255(int ebx)
    {
        while (!(shadowtextdata[ebx] == 255))
            ebx++;
        ebx++;
        return ebx;
    }
    #endregion

    #region shadowdrawsquare1
    /// <summary>
    /// Draws a filled square of side scalemx(40) centred on a world point. A pen that wide, drawing
    /// a horizontal line of the same length, covers exactly that square. The point is mapped like
    /// in shadowdrawline: subtract the view centre middlex/middley, scale, then add half the client
    /// size.
    /// </summary>
    void shadowdrawconsquare(PaintEventArgs e, int x1, int y1, Brush color)
    {
        int ax;

        radius = 40; radius = scalemx(radius);

        x1 -= middlex;
        y1 -= middley;

        x1 = scalemx(x1);
        y1 = scalemy(y1);

        ax = (int)ClientWidth;
        ax = ax >> 1;
        x1 += ax;

        ax = (int)ClientHeight;
        ax = ax >> 1;
        y1 += ax;

       // Nothing is drawn when the square lies fully outside the client area on any side.
       if (y1 + radius < 0) return;
       if (y1 - radius > ClientHeight) return;
       if (x1 + radius < 0) return;
       if (x1 - radius > ClientWidth) return;

        Pen pen;
        pen = new Pen(color, radius);
        e.Graphics.DrawLine(pen, x1 - radius / 2, y1, x1 + radius / 2, y1);
    }
    #endregion

    #region shadoww1textchar
    /// <summary>
    /// Uses the same glyph walk, centring, mirroring and rotation as shadowtextchar. Each segment
    /// is drawn with the given brush at a fixed width of 5 before scaling, so shadowdrawline adds
    /// round end caps once the scaled width exceeds 3.
    /// </summary>
    void shadoww1textchar(PaintEventArgs e, int inputchar, Brush color)
    {
        inputchar -= 32;
        if (inputchar < 0 || inputchar > 96)
            return;
        int ax, dx;
        int ebx = inputchar * 32;
        int halft, halftsize;
        halft = 150;
        halft = divsize(halft); halft /= 2;

        halftsize = 200;
        halftsize = divsize(halftsize); halftsize /= 2;
        while (true)
        {
            dx = textdata2[ebx];
            dx = dx & 255;
            if (dx == 255)
                return;
            tx1 = divsize(dx);
            tx1 += textx;

            tx1 -= halft;

            orgx = toriginx1;
            orgy = toriginy1;
            angle = tangle1;
            ax = textdata2[ebx];
            ax = ax / set8;
            ax = divsize(ax);
            ty1 = -ax;
            ty1 += texty;
            ty1 += halftsize;

            dx = textdata2[ebx + 1];
            dx = dx & 255;
            dx = divsize(dx);
            dx += textx;

            dx -= halft;

            int cx = dx;
            ax = textdata2[ebx + 1];
            ax = ax / set8;
            ax = divsize(ax);
            ax = -ax;
            ax += texty;
            ax += halftsize;
            dx = ax;

            tx2 = cx;
            ty2 = dx;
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

            radius = 1;

            tx1 -= SCHEMSTARTX;
            ty1 -= SCHEMSTARTY;
            tx2 -= SCHEMSTARTX;
            ty2 -= SCHEMSTARTY;
            tx1 += shadowx;
            tx2 += shadowx;
            ty1 += shadowy;
            ty2 += shadowy;
                shadowdrawline(e, tx1, ty1, tx2, ty2, 5, color);


                ebx += 2;
        }
    }
    #endregion

    #region shadowdrawline
    /// <summary>
    /// Maps both endpoints and the width from world to client pixels and draws the line. A line is
    /// skipped only when both ends lie beyond the same client edge by more than the width, so a
    /// line crossing the view is still drawn. For widths over 3, filled circles round off both
    /// ends.
    /// </summary>
    void shadowdrawline(PaintEventArgs e, int x1, int y1, int x2, int y2, int radius, Brush color)
    {
        int ax;

        // The radius parameter hides the form's radius field, so only this local scaled width is
        // used below.
        radius = scalemx(radius);

        x1 -= middlex;
        y1 -= middley;
        x2 -= middlex;
        y2 -= middley;

        x1 = scalemx(x1);
        y1 = scalemy(y1);
        x2 = scalemx(x2);
        y2 = scalemy(y2);

        ax = (int)ClientWidth;
        ax = ax >> 1;
        x1 += ax;

        ax = (int)ClientHeight;
        ax = ax >> 1;
        y1 += ax;

        ax = (int)ClientWidth;
        ax = ax >> 1;
        x2 += ax;

        ax = (int)ClientHeight;
        ax = ax >> 1;
        y2 += ax;

        if (y1 + radius < 0 && y2 + radius < 0) return;
        if (y1 - radius > ClientHeight && y2 - radius > ClientHeight) return;
        if (x1 + radius < 0 && x2 + radius < 0) return;
        if (x1 - radius > ClientWidth && x2 - radius > ClientWidth) return;

        Pen pen;
        pen = new Pen(color, radius);
        e.Graphics.DrawLine(pen, x1, y1, x2, y2);

        if (radius > 3)
        {
            e.Graphics.FillEllipse(color, x1 - radius / 2, y1 - radius / 2, radius, radius);
            e.Graphics.FillEllipse(color, x2 - radius / 2, y2 - radius / 2, radius, radius);
        }
    }
    #endregion

    #region shadowfulldioverschem
    /// <summary>
    /// Steps over one schematic entry in slibrary starting at di and returns the index after it.
    /// After the header and name come six sections, each ended by 65535. The word after the last
    /// 65535 is then checked; if it equals reset1, another entry follows and is skipped too.
    /// </summary>
    int shadowfulldioverschem(int di)
    {
        // The header is 8 words, followed by a name ended by 255.
        L0:
        di += 8;
        di = slibrarypast255(di);
        // Outlines: groups of 4-word points, each group ended by reset0.
        while (!(slibrary[di] == 65535))
        {
            while (!(slibrary[di] == reset0))
                di += 4;
            di++;
        }


        // Next come six-word records, each followed by 255-terminated text. After them: six-word
        // records with no text, ten-word records with text, single words, and three-word records.
        di++;
        while (!(slibrary[di] == 65535))
        {
            di += 6;

            di = slibrarypast255(di);
        }

        di++;
        while (!(slibrary[di] == 65535))
            di += 6;

        di++;
        while (!(slibrary[di] == 65535))
        {
            di += 10;

            di = slibrarypast255(di);
        }

        di++;
        while (!(slibrary[di] == 65535))
            di++;
        di++;
        while (!(slibrary[di] == 65535))
            di += 3;
        // Steps past the last section's 65535 and the marker word after it.
        di++;
        di++;
        if (slibrary[di - 1] == reset1) goto L0;

        return di;
    }
    #endregion

    #region pcbcad52help
    public void pcbcad52help(Object sender, EventArgs e)
    {
        // Opens the manual through the shell, so the program set for .htm files shows it.
        Process.Start(new ProcessStartInfo(drivestring + @"pcbcad52\manual.htm") { UseShellExecute = true });
    }
    #endregion

    #region MouseWheel2
    private void MouseWheel2(Object sender, System.Windows.Forms.MouseEventArgs e)
    {
        // Delta divided by set6 gives wheel steps. Scrolling forward (positive Delta) lowers zoom
        // and scrolling back raises it, and the result is kept in 1..7. Example: zoom 2 with two
        // forward steps gives 0, which is clamped to 1.
        int i = e.Delta / set6;
        zoom = zoom - i;
        if (zoom > 7)
            zoom = 7;
        if (zoom < 1)
            zoom = 1;
        redraw();
    }
    #endregion

    #region resize
    private void resize(Object sender, System.EventArgs e)
    {
        redraw();
    }
    #endregion

    #region kpreview
    #region loadkpreviousfiles
    /// <summary>
    /// Fills kpreviousfiles from schpreviousfiles by reading 20 length-prefixed strings, the layout
    /// savekpreviousfiles writes. A missing file leaves the list unchanged. A failed read, such as
    /// one past the end of a shorter file, is ignored, and that slot keeps its earlier value.
    /// </summary>
    void loadkpreviousfiles()
    {
        int l;
        if (!System.IO.File.Exists(drivestring + @"pcbcad52\" + "schpreviousfiles"))
        {
            return;
        }

        FileStream fs = new FileStream
                            (
                            drivestring + @"pcbcad52\" + "schpreviousfiles",
                            FileMode.Open, FileAccess.Read
                            );
        BinaryReader binreader = new BinaryReader(fs);

        l = 0; goto L1;
        L0: // which one can't be read.
        try { kpreviousfiles[l] = binreader.ReadString(); }
        catch { }

        l++;
        L1:
        if (l < 20) goto L0;

        binreader.Close();
        fs.Close();


    }
    #endregion

    #region savekpreviousfiles
    /// <summary>
    /// Overwrites the file with all 20 slots in order, empty ones included, so a saved file always
    /// holds exactly 20 strings.
    /// </summary>
    void savekpreviousfiles()
    {
        FileStream fs = new FileStream
                (
                    drivestring + @"pcbcad52\" + "schpreviousfiles",
                    FileMode.Create, FileAccess.Write
                );
        BinaryWriter binwriter = new BinaryWriter(fs);

        int l; l = 0;
        L0:
        binwriter.Write(kpreviousfiles[l]); l++;
        if (l < 20) goto L0;

        binwriter.Close();
        fs.Close();
    }
    #endregion

    #region kpreviousfileadd
    /// <summary>
    /// Moves fname to the top of the 20-slot recent list. Existing copies are blanked, the
    /// non-empty entries are packed to the front in order, everything moves down one slot (dropping
    /// slot 19), and fname goes into slot 0. Example: [a,b,c,""] adding b becomes [a,"",c] →
    /// [a,c,""] → [b,a,c].
    /// </summary>
    void kpreviousfileadd(string fname)
    {
        int edx;
        for (edx = 0; edx < 20; edx++)
            if (kpreviousfiles[edx] == fname)
                kpreviousfiles[edx] = "";  // don't delete after.


        // The temporary array starts as all empty strings, so the slots after the packed entries
        // stay empty.
        string[] playpreviousfiles = new string[20];

        edx = 0;
        L1:
        playpreviousfiles[edx] = "";
        edx++;
        if (edx < 20) goto L1;

        int edi;
        edx = 0; edi = 0;
        L2:
        if (kpreviousfiles[edx] == "") goto L3;
        playpreviousfiles[edi] = kpreviousfiles[edx]; edi++;
        L3:
        edx++;
        if (edx < 20) goto L2;




        edx = 0;
        L4:
        kpreviousfiles[edx] = playpreviousfiles[edx];
        edx++;
        if (edx < 20) goto L4;

        // Shifting runs from slot 18 down to 0, so each entry is copied before it is overwritten.
        edx = 18;
        L0:
        kpreviousfiles[edx + 1] = kpreviousfiles[edx];
        edx--;
        if (edx != -1) goto L0;
        kpreviousfiles[0] = fname;
    }
    #endregion

    #region kpreviousclick
    /// <summary>
    /// Reopens a recent schematic. If systemempty returns 0, Form8 asks for confirmation; dr 0
    /// skips loading and goes straight to redraw and re-adding the current name. Otherwise Form5
    /// lists the non-empty entries. Cancelling or selecting nothing returns without a redraw.
    /// </summary>
    void kpreviousclick(Object sender, System.EventArgs e)
    {

        changefunction0();

        if (systemempty() == 0)
        {

            Form8 form8 = new Form8(); // schem system not empty, continue?
            form8.ShowDialog();
            if (form8.dr == 0)
                goto L2;
        }


        Form5 form5 = new Form5();
        int l;
        for (l = 0; l < 20; l++)
            if (kpreviousfiles[l] != "")
                form5.listBox1.Items.Add(kpreviousfiles[l]);
        form5.ShowDialog();

        if (form5.DialogResult != DialogResult.OK)
            return;

        if (form5.listBox1.SelectedIndex < 0)
            return;

        // The list box index is used as the slot index below. The two agree while non-empty
        // entries are packed from slot 0, as kpreviousfileadd leaves them.
        schematicfname = Convert.ToString(form5.listBox1.SelectedItem);
        if (!System.IO.File.Exists(schematicfname))
        {
            kpreviousfiles[form5.listBox1.SelectedIndex] = "";
            MessageBox.Show("File no longer exists");
            return;
        }

        // After loading, all undo and redo copies are reset to the loaded data. The view is then
        // reset to zoom 7 centred at 30000,30000.
        commonload();
        resetcontrolz();
        zoom = 7;

        middlex = 30000;
        middley = 30000;
        adjustzoom();



    L2:
        redraw();
        Focus();

        // Reached on both paths, so the confirmation-cancel path re-adds the name already in
        // schematicfname.
        kpreviousfileadd(schematicfname);

    }
    #endregion
    #endregion

    #region fix
    /// <summary>
    /// Walks trackdata from index 1. Each track has 16 words before its entries, entries are 9
    /// words apart, reset0 ends a track and 65535 ends the list. The first word of each entry is
    /// passed through fixer, and then the view is repainted.
    /// </summary>
    void fix(Object sender, System.EventArgs e)
    {

        int edi;
        edi = 1;
        goto L1;
    L0:
        edi += 16;
    L2:
        if (trackdata[edi] == reset0) goto L3;
        trackdata[edi] = fixer(trackdata[edi]);
        edi += 9;
        goto L2;
    L3:
        edi++;
    L1:
        if (trackdata[edi] != 65535) goto L0;
        Invalidate();
    }

    /// <summary>
    /// Leaves multiples of 100 unchanged and subtracts SCHEMNAMEBUFFLEN from any other value.
    /// Example: 1200 stays; 1250 becomes 1250 minus SCHEMNAMEBUFFLEN. Division truncates toward
    /// zero, so -150 gives -100, which differs, and that value is reduced as well.
    /// </summary>
    int fixer(int ax)
    {
        int dx;
        dx = ax / 100;
        dx *= 100;
        if (dx != ax)
            ax -= SCHEMNAMEBUFFLEN;
        return ax;
    }
    #endregion
    #region getpointxy
    /// <summary>
    /// Maps a symbol point to client pixels and leaves the result in tx1, ty1. The point is made
    /// relative to SCHEMSTARTX/Y, mirrored by symbolmirroredx/y, rotated by SYMBOLANGLE about
    /// (0,0), moved by SYMBOLSTARTX/Y, and then mapped around middlex/middley. Because mirroring
    /// comes before rotation, swapping the two would move rotated, mirrored symbols.
    /// </summary>
    void getpointxy(int x1, int y1)
    {
        tx1 = x1; ty1 = y1;

        tx1 -= SCHEMSTARTX; ty1 -= SCHEMSTARTY;

        if (symbolmirroredx != 0)
            tx1 = -tx1;
        if (symbolmirroredy != 0)
            ty1 = -ty1;
        orgx = 0; orgy = 0; angle = SYMBOLANGLE;


        funcanglety1tx1();

        tx1 += SYMBOLSTARTX; ty1 += SYMBOLSTARTY;
        tx1 -= middlex;
        tx1 = scalemx(tx1);
        tx1 += (int)ClientWidth / 2;

        ty1 -= middley; ty1 = scalemx(ty1);
        ty1 += (int)ClientHeight / 2;
    }
    #endregion

    #region shadowfillsymboltracks
    /// <summary>
    /// Fills each outline in shadowtrackdata from di until a 65535. After each one, it skips the
    /// 4-word points up to reset0 and one more word to reach the next outline.
    /// </summary>
    void shadowfillsymboltracks(int di, PaintEventArgs e)
    {
        while (!(shadowtrackdata[di] == 65535))
        {
            shadowfillsymboltrack(di, e);

            while (!(shadowtrackdata[di] == reset0))
                di += 4;

            di++;
        }
    }
    #endregion

    #region shadowfillsymboltrack
    /// <summary>
    /// Fills one outline in greycolor, but only when it is closed, meaning its first and last
    /// points are equal. The last point is found by scanning to reset0 and stepping back 4 words.
    /// An open outline draws nothing.
    /// </summary>
    void shadowfillsymboltrack(int di, PaintEventArgs e)
    {

        List<Point> points = new List<Point>();

        int ebp = di;
        int cx = shadowtrackdata[di];
        int ax = shadowtrackdata[di + 1];
        while (!(shadowtrackdata[di] == reset0))
            di += 4;
        di -= 4;
        int ebx = shadowtrackdata[di];
        int dx = shadowtrackdata[di + 1];

        if (cx == ebx && ax == dx)
        {
            di = ebp;
            while (!(shadowtrackdata[di] == reset0))
            {
                shadowgetpointxy(shadowtrackdata[di], shadowtrackdata[di + 1]);


                Point point = new Point(tx1, ty1);

                points.Add(point);

                di += 4;
            }

            Point[] parray2;
            parray2 = points.ToArray();



            SolidBrush sb;
            sb = new SolidBrush(greycolor);
            e.Graphics.FillPolygon(sb, parray2);
        }

    }
    #endregion

    #region shadowgetpointxy
    /// <summary>
    /// Like getpointxy but without mirroring or rotation: adds the shadow offset, removes
    /// SCHEMSTARTX/Y, then maps to client pixels into tx1, ty1.
    /// </summary>
    void shadowgetpointxy(int x1, int y1)
    {
        tx1 = x1; ty1 = y1;

        tx1 += shadowx;
        ty1 += shadowy;

        tx1 -= SCHEMSTARTX; ty1 -= SCHEMSTARTY;

        orgx = 0; orgy = 0; angle = SYMBOLANGLE;


        tx1 -= middlex;
        tx1 = scalemx(tx1);
        tx1 += (int)ClientWidth / 2;

        ty1 -= middley; ty1 = scalemx(ty1);
        ty1 += (int)ClientHeight / 2;
    }
    #endregion


    #region newschoutline
    /// <summary>
    /// Saves an undo snapshot first, then calls mmu(900, 1). Any result other than 1 shows a
    /// message and returns, keeping the snapshot. Otherwise the editor enters mode_newschoutline,
    /// and the status bar asks for the first click.
    /// </summary>
    void newschoutline(Object sender, System.EventArgs e)
    {
        copymaintozero();

        changefunction0();


        if (mmu(900, 1) != 1)
        {
            MessageBox.Show("No room for new line",
                      "New Line.");
            return;
        }


        mode = mode_newschoutline;
        statusbar1str = "Move cursor to top left hand side start position for schematic outline then click left mouse button.";
        sb1update();

    }
    #endregion

    #region resetcontrolz
    /// <summary>
    /// Fills all five undo slots (00..44) and all five redo slots (m00..m44) with copies of the
    /// current data.
    /// </summary>
    void resetcontrolz()
    {
        // use faster system copy.

        System.Array.Copy(symboldata, symboldata00, symboldata.Length);
        System.Array.Copy(symboldata, symboldata11, symboldata.Length);
        System.Array.Copy(symboldata, symboldata22, symboldata.Length);
        System.Array.Copy(symboldata, symboldata33, symboldata.Length);
        System.Array.Copy(symboldata, symboldata44, symboldata.Length);

        System.Array.Copy(trackdata, trackdata00, trackdata.Length);
        System.Array.Copy(trackdata, trackdata11, trackdata.Length);
        System.Array.Copy(trackdata, trackdata22, trackdata.Length);
        System.Array.Copy(trackdata, trackdata33, trackdata.Length);
        System.Array.Copy(trackdata, trackdata44, trackdata.Length);

        System.Array.Copy(textdata, textdata00, textdata.Length);
        System.Array.Copy(textdata, textdata11, textdata.Length);
        System.Array.Copy(textdata, textdata22, textdata.Length);
        System.Array.Copy(textdata, textdata33, textdata.Length);
        System.Array.Copy(textdata, textdata44, textdata.Length);

        System.Array.Copy(slibrary, slibrary00, slibrary.Length);
        System.Array.Copy(slibrary, slibrary11, slibrary.Length);
        System.Array.Copy(slibrary, slibrary22, slibrary.Length);
        System.Array.Copy(slibrary, slibrary33, slibrary.Length);
        System.Array.Copy(slibrary, slibrary44, slibrary.Length);



        System.Array.Copy(symboldata, symboldatam00, symboldata.Length);
        System.Array.Copy(symboldata, symboldatam11, symboldata.Length);
        System.Array.Copy(symboldata, symboldatam22, symboldata.Length);
        System.Array.Copy(symboldata, symboldatam33, symboldata.Length);
        System.Array.Copy(symboldata, symboldatam44, symboldata.Length);

        // Index 0 of each redo symbol copy is set to 255 here, while copyzerotomain writes 0 there
        // when it stores a state in symboldatam00.
        symboldatam00[0] = 255;
        symboldatam11[0] = 255;
        symboldatam22[0] = 255;
        symboldatam33[0] = 255;
        symboldatam44[0] = 255;

        System.Array.Copy(trackdata, trackdatam00, trackdata.Length);
        System.Array.Copy(trackdata, trackdatam11, trackdata.Length);
        System.Array.Copy(trackdata, trackdatam22, trackdata.Length);
        System.Array.Copy(trackdata, trackdatam33, trackdata.Length);
        System.Array.Copy(trackdata, trackdatam44, trackdata.Length);

        System.Array.Copy(textdata, textdatam00, textdata.Length);
        System.Array.Copy(textdata, textdatam11, textdata.Length);
        System.Array.Copy(textdata, textdatam22, textdata.Length);
        System.Array.Copy(textdata, textdatam33, textdata.Length);
        System.Array.Copy(textdata, textdatam44, textdata.Length);

        System.Array.Copy(slibrary, slibrarym00, slibrary.Length);
        System.Array.Copy(slibrary, slibrarym11, slibrary.Length);
        System.Array.Copy(slibrary, slibrarym22, slibrary.Length);
        System.Array.Copy(slibrary, slibrarym33, slibrary.Length);
        System.Array.Copy(slibrary, slibrarym44, slibrary.Length);
    }
    #endregion

    #region copymaintozero
    /// <summary>
    /// Pushes the current data onto the undo history. Slots move oldest first (33→44 first, main→00
    /// last), so each slot is read before it is overwritten. The previous 44 content is lost.
    /// </summary>
    void copymaintozero()
    {
        // use faster system copy.

        System.Array.Copy(symboldata33, symboldata44, symboldata33.Length);
        System.Array.Copy(trackdata33, trackdata44, trackdata33.Length);
        System.Array.Copy(textdata33, textdata44, textdata33.Length);
        System.Array.Copy(slibrary33, slibrary44, slibrary33.Length);

        System.Array.Copy(symboldata22, symboldata33, symboldata22.Length);
        System.Array.Copy(trackdata22, trackdata33, trackdata22.Length);
        System.Array.Copy(textdata22, textdata33, textdata22.Length);
        System.Array.Copy(slibrary22, slibrary33, slibrary22.Length);

        System.Array.Copy(symboldata11, symboldata22, symboldata11.Length);
        System.Array.Copy(trackdata11, trackdata22, trackdata11.Length);
        System.Array.Copy(textdata11, textdata22, textdata11.Length);
        System.Array.Copy(slibrary11, slibrary22, slibrary11.Length);

        System.Array.Copy(symboldata00, symboldata11, symboldata00.Length);
        System.Array.Copy(trackdata00, trackdata11, trackdata00.Length);
        System.Array.Copy(textdata00, textdata11, textdata00.Length);
        System.Array.Copy(slibrary00, slibrary11, slibrary00.Length);

        System.Array.Copy(symboldata, symboldata00, symboldata.Length);
        System.Array.Copy(trackdata, trackdata00, trackdata.Length);
        System.Array.Copy(textdata, textdata00, textdata.Length);
        System.Array.Copy(slibrary, slibrary00, slibrary.Length);
    }
    #endregion

    #region copyzerotomain
    /// <summary>
    /// Undo step. First the current data is pushed onto the redo history in the same oldest-first
    /// order. Then slot 00 becomes the main data and each older undo slot moves up one. Slot 44 is
    /// copied into 33 but keeps its own content, so both hold the same state afterwards.
    /// </summary>
    void copyzerotomain()
    {
        // use faster system copy.

        System.Array.Copy(symboldatam33, symboldatam44, symboldata.Length);
        // Lengths come from the main arrays, so each redo copy must be at least as long as its
        // main array.
        System.Array.Copy(trackdatam33, trackdatam44, trackdata.Length);
        System.Array.Copy(textdatam33, textdatam44, textdata.Length);
        System.Array.Copy(slibrarym33, slibrarym44, slibrary.Length);

        System.Array.Copy(symboldatam22, symboldatam33, symboldata.Length);
        System.Array.Copy(trackdatam22, trackdatam33, trackdata.Length);
        System.Array.Copy(textdatam22, textdatam33, textdata.Length);
        System.Array.Copy(slibrarym22, slibrarym33, slibrary.Length);

        System.Array.Copy(symboldatam11, symboldatam22, symboldata.Length);
        System.Array.Copy(trackdatam11, trackdatam22, trackdata.Length);
        System.Array.Copy(textdatam11, textdatam22, textdata.Length);
        System.Array.Copy(slibrarym11, slibrarym22, slibrary.Length);

        System.Array.Copy(symboldatam00, symboldatam11, symboldata.Length);
        System.Array.Copy(trackdatam00, trackdatam11, trackdata.Length);
        System.Array.Copy(textdatam00, textdatam11, textdata.Length);
        System.Array.Copy(slibrarym00, slibrarym11, slibrary.Length);

        System.Array.Copy(symboldata, symboldatam00, symboldata.Length);
        System.Array.Copy(trackdata, trackdatam00, trackdata.Length);
        System.Array.Copy(textdata, textdatam00, textdata.Length);
        System.Array.Copy(slibrary, slibrarym00, slibrary.Length);
        symboldatam00[0] = 0;


        System.Array.Copy(symboldata00, symboldata, symboldata.Length);
        System.Array.Copy(trackdata00, trackdata, trackdata.Length);
        System.Array.Copy(textdata00, textdata, textdata.Length);
        System.Array.Copy(slibrary00, slibrary, slibrary.Length);

        System.Array.Copy(symboldata11, symboldata00, symboldata.Length);
        System.Array.Copy(trackdata11, trackdata00, trackdata.Length);
        System.Array.Copy(textdata11, textdata00, textdata.Length);
        System.Array.Copy(slibrary11, slibrary00, slibrary.Length);

        System.Array.Copy(symboldata22, symboldata11, symboldata.Length);
        System.Array.Copy(trackdata22, trackdata11, trackdata.Length);
        System.Array.Copy(textdata22, textdata11, textdata.Length);
        System.Array.Copy(slibrary22, slibrary11, slibrary.Length);

        System.Array.Copy(symboldata33, symboldata22, symboldata.Length);
        System.Array.Copy(trackdata33, trackdata22, trackdata.Length);
        System.Array.Copy(textdata33, textdata22, textdata.Length);
        System.Array.Copy(slibrary33, slibrary22, slibrary.Length);

        System.Array.Copy(symboldata44, symboldata33, symboldata.Length);
        System.Array.Copy(trackdata44, trackdata33, trackdata.Length);
        System.Array.Copy(textdata44, textdata33, textdata.Length);
        System.Array.Copy(slibrary44, slibrary33, slibrary.Length);
    }
    #endregion
}// class

}// namespace
