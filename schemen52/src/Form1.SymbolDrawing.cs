/*
 * Draws placed schematic symbols from two flat int arrays: symboldata holds placements (position,
 * angle and mirror flags, reference and value) and slibrary holds library shapes (tracks, texts
 * and pins) as offsets from a library origin. Both arrays are walked by index, with 255 ending
 * strings, 65535 ending lists and reset0 ending groups, and the walkers return the index just past
 * each marker. sy_sub is the main drawing path: for each part it loads placement fields, then
 * draws tracks, value, reference, texts and pins, and the text helpers read shared fields such as
 * textx, toriginx1 and tangle1. znetonesymbol and getrefpindxcx repeat the same walk to locate one
 * pin, and the remaining methods are editor commands and small utilities.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SF = System.Windows.Forms.SaveFileDialog;
using TB = System.Windows.Forms.TextBox;

namespace schemen52
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Draws the placed symbol whose first record is at lastbx, using lastschemdi as its
        /// library entry. Each pass of the reset0 loop handles one part, and symboldata and
        /// slibrary are advanced in step, so a multi-part symbol needs as many library parts as
        /// placed parts. Library points are made relative to SCHEMSTART, mirrored, rotated by
        /// SYMBOLANGLE and then moved to SYMBOLSTART; drawsymboltrack uses the same
        /// mirror-then-rotate order.
        /// </summary>
        private void sy_sub(System.Windows.Forms.PaintEventArgs e)
        {
            hatch = 0;
            lastbx2 = lastbx;
            hatch = 0;
            // The set13 bit in the first record's flag word marks the symbol as hatched, and hatch
            // then switches the helpers to their highlight colours for every part.
            if( ( symboldata[lastbx + 2] & set13 ) != 0 )
                hatch = 1;
         reset0:
            int di, ah, al, bx;
            // Flag word layout as read here: bits 0-1 are the quarter-turn angle, bit value 8
            // mirrors in X and 16 mirrors in Y.
            di = lastbx2;
            SYMBOLSTARTX = symboldata[di];
            SYMBOLSTARTY = symboldata[di + 1];
            SYMBOLANGLE = symboldata[di + 2] & 3;
            symbolmirroredx = symboldata[di + 2] & 8;
            symbolmirroredy = symboldata[di + 2] & 16;
            // The library entry begins with its origin; every library coordinate below is offset
            // from it.
            di = lastschemdi;
            SCHEMSTARTX = slibrary[di];
            SCHEMSTARTY = slibrary[di + 1];
            // bx becomes the first record of the full symbol containing this part, so the value is
            // drawn only when this part is that first record.
            bx = distartoffullsymbol(lastbx2);
            // Skip the eight-word entry header and the 255-terminated string after it to reach the
            // track list.
            di = lastschemdi + 8;
            di = slibrarypast255(di);
            // drawsymboltracks returns the index just past the track list's 65535, which is where
            // the text list starts.
            di = drawsymboltracks(di, e);
            if (bx == lastbx2)
                if( valueenabled != 0)
                    drawvalue(e);
            if (componentrefenabled != 0)
                drawreference(e);
            // The returned index is just past the text list's 65535.
            di = drawsymboltext(di, e);
         // This block of six-word entries is skipped without drawing; di++ then steps over its
         // 65535 to the pin list.
         whilesdsym1010:
            while (slibrary[di] != 65535)
                di += 6;
            di++;
         whilesdsymi:
            while (slibrary[di] != 65535)
            {
                // The pin point goes through the same offset, mirror, rotate and place steps as
                // the tracks, leaving the placed point in tx1/ty1 for the pin marker.
                tx1 = slibrary[di];
                ty1 = slibrary[di + 1];
                tx1 -= SCHEMSTARTX;
                ty1 -= SCHEMSTARTY;
                if( symbolmirroredx != 0)
                    tx1 = -tx1;
                if( symbolmirroredy != 0 )
                    ty1 = -ty1;
                angle = SYMBOLANGLE;
                simplefuncanglety1tx1();
                tx1 += SYMBOLSTARTX;
                ty1 += SYMBOLSTARTY;
                // Text size comes from the low two bits of word 3, giving one to four times
                // mode_movevalue; bits equal to 2 give 3 * mode_movevalue.
                thistextsize = (( slibrary[di + 3] & 3 ) + 1 ) * mode_movevalue;
                if (pinsenabled != 0)
                    drawcrossdxcx(tx1, ty1, e);
                if( pinnameenabled == 0 )
                    goto noname;
                // Pin name layout: words 8 and 9 hold the name position, word 7 bits 0-1 its
                // angle, and the characters start at word 10. The position is only translated
                // here; rotation by tangle1 about the text origin and then by tangle2 about the
                // symbol origin happens per stroke in w1textchar2.
                thistextflip = 0;
                bx = di;
                ah = slibrary[bx + 8];
                ah -= SCHEMSTARTX;
                ah += SYMBOLSTARTX;
                al = slibrary[bx + 9];
                al -= SCHEMSTARTY;
                al += SYMBOLSTARTY;
                textx = ah;
                texty = al;
                orgtextx = ah;
                orgtexty = al;
                ah = slibrary[bx + 8];
                ah -= SCHEMSTARTX;
                ah += SYMBOLSTARTX;
                toriginx1 = ah;
                al = slibrary[bx + 9];
                al -= SCHEMSTARTY;
                al += SYMBOLSTARTY;
                toriginy1 = al;
                tangle1 = slibrary[bx + 7] & 3;
                toriginx2 = SYMBOLSTARTX;
                toriginy2 = SYMBOLSTARTY;
                tangle2 = SYMBOLANGLE;
                bx += 10;
                // Mirrored in X, the name start is reflected about SYMBOLSTARTX: SYMBOLSTARTX 100
                // and textx 130 give 70. Horizontal names (angle 0 or 2) are then also moved by
                // (length - 1) advances of divsize(200), left for angle 0 and right for angle 2;
                // vertical names only get the reflection.
                if ( symbolmirroredx != 0 )
                {
                    if(tangle1==0)
                    {
                        // Counts the name characters up to the 255 terminator on a copy of the
                        // index; bx is restored afterwards for drawing.
                        int saveb = bx;
                        int leng = 0;
                     lencount1:
                        if( slibrary[bx] == 255 )
                            goto exitlencount1;
                        bx++;
                        leng++;
                        goto lencount1;
                     exitlencount1:
                        if(leng>0)
                            leng--;
                        textx -= 2 * (textx - SYMBOLSTARTX);
                        textx -= divsize( leng * 200 );
                        bx = saveb;
                        orgtextx = textx;
                        toriginx1 = textx;
                    }
                    if(tangle1==2)
                    {
                        int saveb = bx;
                        int leng=0;
                     lencount2:
                        if( slibrary[bx] == 255 )
                            goto exitlencount2;
                        bx++;
                        leng++;
                        goto lencount2;
                    exitlencount2:
                        if(leng>0)
                            leng--;
                        textx -= 2 * (textx - SYMBOLSTARTX);
                        textx += divsize( leng * 200 );
                        bx = saveb;
                        orgtextx = textx;
                        toriginx1 = textx;
                    }
                    if(tangle1==1)
                    {
                        textx -= 2 * (textx - SYMBOLSTARTX);
                        orgtextx = textx;
                        toriginx1 = textx;
                    }
                    if(tangle1==3)
                    {
                        textx -= 2 * (textx - SYMBOLSTARTX);
                        orgtextx = textx;
                        toriginx1 = textx;
                    }
                }
                // Y mirroring reflects every angle about SYMBOLSTARTY; vertical names (angle 1 or
                // 3) are also moved by (length - 1) advances, subtracted for angle 1 and added for
                // angle 3.
                if( symbolmirroredy != 0 )
                {
                    if(tangle1==0)
                    {
                        texty -= 2 * (texty - SYMBOLSTARTY);
                        orgtexty = texty;
                        toriginy1 = texty;
                    }
                    if(tangle1==2)
                    {
                        texty -= 2 * (texty - SYMBOLSTARTY);
                        orgtexty = texty;
                        toriginy1 = texty;
                    }
                    if(tangle1==1)
                    {
                        int saveb = bx;
                        int leng=0;
                     lencount3:
                        if( slibrary[bx] == 255 )
                            goto exitlencount3;
                        bx++;
                        leng++;
                        goto lencount3;
                     exitlencount3:
                        if(leng>0)
                            leng--;
                        texty -= 2 * (texty - SYMBOLSTARTY);
                        texty -= divsize( leng * 200 );
                        bx = saveb;
                        orgtexty = texty;
                        toriginy1 = texty;
                    }
                    if(tangle1==3)
                    {
                        int saveb = bx;
                        int leng=0;
                     lencount4:
                        if( slibrary[bx] == 255 )
                            goto exitlencount4;
                        bx++;
                        leng++;
                        goto lencount4;
                     exitlencount4:
                        if(leng>0)
                            leng--;
                        texty -= 2 * (texty - SYMBOLSTARTY);
                        texty += divsize( leng * 200 );
                        bx = saveb;
                        orgtexty = texty;
                        toriginy1 = texty;
                    }
                }
             // Draws the name one character at a time, advancing textx by divsize(200) after each;
             // bx ends just past the 255.
             wpn2:
                al = slibrary[bx];
                bx++;
                if( al == 255 )
                    goto donepinname;
                w1textchar2( al, e );
                textx += divsize( 200);
                goto wpn2;
             donepinname:
             noname:
                if( pinnumberenabled == 0 )
                    goto donepindec;
                // Pin number layout: words 4 and 5 hold its position, word 6 the number, and word
                // 7 the same angle bits used for the name.
                bx = di;
                bx = di;
                ah = slibrary[bx + 4];
                ah -= SCHEMSTARTX;
                ah += SYMBOLSTARTX;
                al = slibrary[bx + 5];
                al -= SCHEMSTARTY;
                al += SYMBOLSTARTY;
                textx = ah;
                texty = al;
                orgtextx = ah;
                orgtexty = al;
                ah = slibrary[bx + 4];
                ah -= SCHEMSTARTX;
                ah += SYMBOLSTARTX;
                toriginx1 = ah;
                al = slibrary[bx + 5];
                al -= SCHEMSTARTY;
                al += SYMBOLSTARTY;
                toriginy1 = al;
                tangle1 = slibrary[bx + 7] & 3;
                toriginx2 = SYMBOLSTARTX;
                toriginy2 = SYMBOLSTARTY;
                tangle2 = SYMBOLANGLE;
                // The mirror shift uses lengthdec, which is digit count minus one, so pin number
                // 123 is moved by divsize(2 * 200), as a three-character string would be.
                if (symbolmirroredx != 0)
                {
                    if (tangle1 == 0)
                    {
                        textx -= 2 * (textx - SYMBOLSTARTX);
                        int leng, md;
                        leng = slibrary[bx + 6];
                        md = lengthdec(leng);
                        textx -= divsize(md * 200);
                        orgtextx = textx;
                        toriginx1 = textx;
                    }
                    if (tangle1 == 1)
                    {
                        textx -= 2 * (textx - SYMBOLSTARTX);
                        orgtextx = textx;
                        toriginx1 = textx;
                    }
                    if (tangle1 == 3)
                    {
                        textx -= 2 * (textx - SYMBOLSTARTX);
                        orgtextx = textx;
                        toriginx1 = textx;
                    }
                    if (tangle1 == 2)
                    {
                        int leng, md;
                        leng = slibrary[bx + 6];
                        md = lengthdec(leng);
                        textx -= 2 * (textx - SYMBOLSTARTX);
                        textx += divsize(md * 200);
                        orgtextx = textx;
                        toriginx1 = textx;
                    }
                }
                if (symbolmirroredy != 0)
                {
                    if (tangle1 == 0)
                    {
                        texty -= 2 * (texty - SYMBOLSTARTY);
                        orgtexty = texty;
                        toriginy1 = texty;
                    }
                    if (tangle1 == 2)
                    {
                        texty -= 2 * (texty - SYMBOLSTARTY);
                        orgtexty = texty;
                        toriginy1 = texty;
                    }
                    if (tangle1 == 3)
                    {
                        int leng, md;
                        texty -= 2 * (texty - SYMBOLSTARTY);
                        leng = slibrary[bx + 6];
                        md = lengthdec(leng);
                        texty += divsize(md * 200);
                        orgtexty = texty;
                        toriginy1 = texty;
                    }
                    if (tangle1 == 1)
                    {
                        int leng, md;
                        texty -= 2 * (texty - SYMBOLSTARTY);
                        leng = slibrary[bx + 6];
                        md = lengthdec(leng);
                        texty -= divsize(md * 200);
                        orgtexty = texty;
                        toriginy1 = texty;
                    }
                }
                // Writes the pin number in decimal without leading zeros, starting at textx.
                pinsax2dec(slibrary[bx + 6], e);
             donepindec:
                di += 10;
                di = slibrarypast255(di);
                goto whilesdsymi;
            }

            // Advance both arrays to the next part; the loop repeats while the word just before
            // the new library position is not reset0, so the library entry decides how many parts
            // are drawn.
            lastbx2 = dioversubsymbol(lastbx2);
            lastschemdi = dioversubschem(lastschemdi);
            bx = lastschemdi;
            if (slibrary[bx - 1] != reset0)
                goto reset0;

        }


        /// <summary>
        /// Finds the placed part whose reference type and number equal ref2type and ref2number,
        /// scanning parts from index 1 to the 65535 end. The first match is stored in lastbx and
        /// znetonesymbol then looks for pin pin2number on it; 1 is returned only if both are found,
        /// otherwise 0.
        /// </summary>
        private int getrefpindxcx()
        {
            int di;
            di = 1;
            whileppc:
            if (symboldata[di] == 65535)
                goto retfalse;
            // Word 8 holds the reference type and word 7 the reference number.
            if (ref2type != symboldata[di + 8])
                goto nf;
            if (ref2number == symboldata[di + 7])
                goto retsisn;
            nf:
            di = dioversubsymbol(di);
            goto whileppc;
            retsisn:
            lastbx = di;
            // Only the first matching part is tried; znetonesymbol leaves the pin in refpindx,
            // refpincx and refpinname.
            if (znetonesymbol() == 0)
                goto retf;
            retr:
            bool Function = true;
            goto endfunc;
        retfalse:
            retf:
            Function = false;
        endfunc:
            return Convert.ToInt32(Function);

        }

        /// <summary>
        /// Returns the index of the next part record: twelve header words, the name and value
        /// strings each ending in 255, and one trailing word that callers read at index - 1 to test
        /// for reset0.
        /// </summary>
        private int sioversubsymbol(int si)
        {
            si += 12;
            si = symboldatapast255(si);
            si = symboldatapast255(si);
            si++;
            return si;
        }

        /// <summary>
        /// Returns the index just past the next 65535 at or after di; if di already holds 65535 it
        /// moves by one.
        /// </summary>
        private int slibrarypast65535(int di)
        {
        keepgoing:
            if (slibrary[di] != 65535)
                di++;
            else
                goto exit;
            goto keepgoing;
        exit:
            di++;
            return di;
        }

        /// <summary>
        /// Skips all parts of one full symbol by stepping one part at a time until the trailing
        /// word of the part just passed is reset0, then returns the next full symbol's index.
        /// </summary>
        private int fulldioversymbol(int di)
        {
        reset0:
            di = dioversubsymbol(di);
            if (symboldata[di - 1] != reset0)
                goto reset0;

            return di;
        }

        /// <summary>
        /// Returns the index just past the next 255 at or after di, the start of whatever follows a
        /// terminated string.
        /// </summary>
        private int slibrarypast255(int di)
        {
         whilesdsym10109:
            if (slibrary[di] != 255)
                di++;
            else
                goto donesdsym10109;
            goto whilesdsym10109;
         donesdsym10109:
            di++;
            return di;
        }

        /// <summary>
        /// Rotates (tx1, ty1) about 0,0 by angle quarter-turns: 1 maps (x, y) to (-y, x), 2 to (-x,
        /// -y) and 3 to (y, -x); (10, 0) with angle 1 becomes (0, 10). Only the low two bits are
        /// used, and the masked value is written back to angle.
        /// </summary>
        private void simplefuncanglety1tx1()
        {
            angle &= 3;
            if (angle == 1)
            {
                int asave;
                asave = tx1;
                tx1 = ty1;
                ty1 = asave;
                tx1 = -tx1;
            }
            if (angle == 2)
            {
                tx1 = -tx1;
                ty1 = -ty1;
            }
            if (angle == 3)
            {
                tx1 = -tx1;
                int asave;
                asave = tx1;
                tx1 = ty1;
                ty1 = asave;
            }
        }

        /// <summary>
        /// Same step as sioversubsymbol: returns the index of the next part record.
        /// </summary>
        private int dioversubsymbol(int di)
        {
            di += 12;
            di = symboldatapast255(di);
            di = symboldatapast255(di);
            di++;
            return di;
        }

        /// <summary>
        /// Builds the status-bar summary of the part at symbolmaxadd in statusbar2str: angle in
        /// degrees (flag bits times 90), the reference letters from reftypes row word 8 * 8 (eight
        /// entries per row, ending at 255) followed by the number in word 7, the name, this part's
        /// value string and the mirror axes.
        /// </summary>
        private void symbolinfo()
        {
            string strg = "";
            int add = symbolmaxadd;
            int al = symboldata[add + 2] & 3;
            strg = strg + "Angle=" + Convert.ToString(al * 90) + " ";

            strg = strg + "Reference=";
            add = symbolmaxadd;
            al = symboldata[add + 8];
            al *= 8;
            whilerft:
            if (reftypes[al] == 255)
                goto exitrft;
            strg += ((char)reftypes[al]).ToString();
            al++;
            goto whilerft;
        exitrft:
            add = symbolmaxadd;
            strg += Convert.ToString(symboldata[add + 7]);
            strg += " ";
            // The name is read from the first part of the full symbol, twelve words in, while the
            // value below comes from this part after its own name string.
            add = distartoffullsymbol(symbolmaxadd) + 12;
            strg += " Name=";
        whilesns:
            if (symboldata[add] == 255)
                goto doneswhilesns;
            strg += ((char)symboldata[add]).ToString();
            add++;
            goto whilesns;
        doneswhilesns:
            strg += " ";
            strg += " ";
            add = symbolmaxadd + 12;
            add = symboldatapast255(add);
            strg += " Value=";
        whileval:
            if (symboldata[add] == 255)
                goto doneswhileval;
            strg += ((char)symboldata[add]).ToString();
            add++;
            goto whileval;
        doneswhileval:
            strg += " ";
            strg += " ";
            // al encodes the mirror flags as 1 for X, 2 for Y and 3 for both, which selects the
            // suffix.
            al = 0;
            if ((symboldata[symbolmaxadd + 2] & 8) != 0)
                al++;
            if ((symboldata[symbolmaxadd + 2] & 16) != 0)
                al += 2;
            if (al != 0)
                strg += "Mirrored";
            if (al == 1)
                strg += " X ";
            if (al == 2)
                strg += " Y ";
            if (al == 3)
                strg += " XY ";
            statusbar2str = strg;

        }

        /// <summary>
        /// Sets the editing origin to the position of the part at symbolmaxadd.
        /// </summary>
        private void symboloriginxy()
        {
            originx = symboldata[symbolmaxadd];
            originy = symboldata[symbolmaxadd + 1];
        }

        /// <summary>
        /// Returns the index of the first part of the full symbol that contains part di. It walks
        /// parts from index 1, keeping in bx the start of each full symbol, where a new one begins
        /// after a part whose trailing word is reset0, and stops on reaching di. If di is never
        /// reached, the start of the last full symbol before the 65535 end is returned, or 1 for an
        /// empty list.
        /// </summary>
        private int distartoffullsymbol(int di)
        {
            int si, bx;
            int dx = 1;
            bx = 1;
        dox69:
            if (symboldata[dx] == 65535)
                goto exitdox69;
            bx = dx;
        whilepc2i69:
            if (dx == di)
                goto exitwhilepc2i69;
            dx = sioversubsymbol(dx);
            if (symboldata[dx - 1] != reset0)
                goto whilepc2i69;
            goto dox69;
        exitdox69:
        exitwhilepc2i69:
            si = bx;
            return si;
        }


        /// <summary>
        /// Draws the value string at the position in words 3 and 6, translated to the placement.
        /// Both text angles are set to zero here, while pin and library texts take tangle2 from
        /// SYMBOLANGLE. In X mirror it is reflected and moved left by (length - 1) advances like
        /// pin names; it is drawn in symbolcolor when hatched, otherwise light green.
        /// </summary>
        private void drawvalue(System.Windows.Forms.PaintEventArgs e)
        {
            int ax, bx, cx, dx;
            int di = lastbx2;
            thistextsize = SCHEMNAMEBUFFLEN;
            dx = symboldata[di + 3];
            dx -= SCHEMSTARTX;
            dx += SYMBOLSTARTX;
            cx = symboldata[di + 6];
            cx -= SCHEMSTARTY;
            cx += SYMBOLSTARTY;
            textx = dx;
            texty = cx;
            orgtextx = dx;
            orgtexty = cx;
            toriginx1 = dx;
            toriginy1 = cx;
            tangle1 = 0;
            toriginx2 = SYMBOLSTARTX;
            toriginy2 = SYMBOLSTARTY;
            tangle2 = SYMBOLANGLE;
            tangle2 = 0;
            // The value string follows the name string of the record at lastbx.
            bx = lastbx + 12;
            bx = symboldatapast255(bx);
            if ( symbolmirroredx != 0 )
            {
                int q;
                int save = bx;
                q = 0;
            q1:
                if( symboldata[save] == 255 )
                    goto qexit1;
                q++;
                save++;
                goto q1;
            // q is length minus one, as for pin names.
            qexit1:
                if( q > 0 )
                    q--;
                textx -= 2 * ( textx - SYMBOLSTARTX );
                textx -= divsize( q * 200 );
                orgtextx = textx;
                toriginx1 = textx;
            }
            if( symbolmirroredy != 0 )
            {
                texty -= 2 * ( texty - SYMBOLSTARTY );
                orgtexty = texty;
                toriginy1 = texty;
            }
            whilepn:
            ax = symboldata[bx];
            bx++;
            if (ax == 255)
                return;
            thistextflip = 0;
            if (hatch != 0)
                w1textchar(ax, symbolcolor, e);
            else
                w1textchar(ax, Brushes.LightGreen, e);
            textx += divsize(200);
            goto whilepn;

        }

        /// <summary>
        /// Draws the pin marker: converts the world point to screen space by subtracting the view
        /// centre middlex/middley, scaling and adding half the client size. Each coordinate is then
        /// halved until its magnitude is at most reset15. The mark is a horizontal line radius long
        /// drawn with a pen radius wide, roughly a square, cyan or red when hatched.
        /// </summary>
        private void drawcrossdxcx( int x1, int y1, System.Windows.Forms.PaintEventArgs e )
        {
            radius = scalemx(mode_newsymbol);
            x1 -= middlex;
            y1 -= middley;
            x1 = scalemx(x1);
            y1 = scalemy(y1);
            x1 += ClientWidth / 2;
            y1 += ClientHeight / 2;
        whilex1:
            if( abs(x1) <= reset15 )
                goto donex1;
            x1 /= 2;
            goto whilex1;
        donex1:
        whiley1:
            if( abs(y1) <= reset15 )
                goto doney1;
            y1 /= 2;
            goto whiley1;
        doney1:
            Pen updnpen;
            Brush upbr;
            upbr = Brushes.Cyan;
            if( hatch != 0 )
                upbr = Brushes.Red;
            updnpen = new Pen( upbr, radius );
            e.Graphics.DrawLine(updnpen, x1 - radius / 2, y1, x1 + radius / 2, y1);
        }

        /// <summary>
        /// Draws the reference label, type letters from reftypes followed by the number in word 7,
        /// at the position in words 4 and 5. In X mirror the shift counts the letters plus
        /// lengthdec of the number, the total length minus one: letters "R" and number 12 give 1 +
        /// 1 = 2 advances. Letters are yellow unless hatched, and the number follows through
        /// pinsax2deccolor, or pinsax2dec in symbolcolor when hatched.
        /// </summary>
        private void drawreference(System.Windows.Forms.PaintEventArgs e)
        {
            int ax, bx, cx, dx;
            int di = lastbx2;
            thistextsize = SCHEMNAMEBUFFLEN;
            dx = symboldata[di + 4];
            dx -= SCHEMSTARTX;
            dx += SYMBOLSTARTX;
            cx = symboldata[di + 5];
            cx -= SCHEMSTARTY;
            cx += SYMBOLSTARTY;
            textx = dx;
            texty = cx;
            orgtextx = dx;
            orgtexty = cx;
            toriginx1 = dx;
            toriginy1 = cx;
            tangle1 = 0;
            toriginx2 = SYMBOLSTARTX;
            toriginy2 = SYMBOLSTARTY;
            tangle2 = SYMBOLANGLE;
            tangle2 = 0;
            bx = symboldata[di + 8];
            bx *= 8;
            if (symbolmirroredx != 0)
            {
                int q;
                int save = bx;
                q = 0;
            q1:
                if (reftypes[save] == 255)
                    goto qexit1;
                q++;
                save++;
                goto q1;
            qexit1:
                q += lengthdec(symboldata[lastbx2 + 7]);
                textx -= 2 * (textx - SYMBOLSTARTX);
                textx -= divsize(q * 200);
                orgtextx = textx;
                toriginx1 = textx;
            }
            if (symbolmirroredy != 0)
            {
                texty -= 2 * (texty - SYMBOLSTARTY);
                orgtexty = texty;
                toriginy1 = texty;
            }
        whilepn:
            ax = reftypes[bx];
            bx++;
            if (ax == 255)
                goto doneswhilepn;
            thistextflip = 0;
            if (hatch != 0)
                w1textchar(ax, symbolcolor, e);
            else
                w1textchar(ax, Brushes.Yellow, e);
            textx += divsize(200);
            goto whilepn;
        doneswhilepn:
            ax = symboldata[lastbx2 + 7];
            if (hatch == 0)
                pinsax2deccolor(ax, Brushes.Yellow, e);
            else
                pinsax2dec(ax, e);

        }

        /// <summary>
        /// Writes ax as decimal digits in the given brush, skipping leading zeros by jumping to the
        /// first non-zero place and falling through the later labels, each drawing one digit and
        /// advancing textx. For 345 the ten-thousands and thousands are zero, digit3 writes '3',
        /// digit4 writes '4', then '5'. Zero writes a single '0'.
        /// </summary>
        private void pinsax2deccolor(int ax, Brush color, System.Windows.Forms.PaintEventArgs e)
        {
            int l;
            l = ax / 10000;
            ax %= 10000;
            if ( l != 0)
                goto digit1;
            l = ax / 1000;
            ax %= 1000;
            if ( l != 0)
                goto digit2;
            l = ax / 100;
            ax %= 100;
            if ( l != 0)
                goto digit3;
            l = ax / 10;
            ax %= 10;
            if ( l != 0)
                goto digit4;
            l = ax;
            w1textchar( l + 48, color, e);
            return;
        digit1:
            w1textchar( l + 48, color, e );
            textx += divsize(200 );
            l = ax / 1000;
            ax %= 1000;
        digit2:
            w1textchar( l + 48, color, e );
            textx += divsize(200 );
            l = ax / 100;
            ax %= 100;
        digit3:
            w1textchar( l + 48, color, e );
            textx += divsize(200 );
            l = ax / 10;
            ax %= 10;
        digit4:
            w1textchar( l + 48, color, e );
            textx += divsize(200 );
            l = ax;
            w1textchar( l + 48, color, e );
       }

        /// <summary>
        /// Same digit routine as pinsax2deccolor, always in symbolcolor.
        /// </summary>
        private void pinsax2dec(int ax, System.Windows.Forms.PaintEventArgs e)
        {
            int l;
            l = ax/ 10000;
            ax %= 10000;
            if (l != 0)
                goto digit1;
            l = ax / 1000;
            ax %= 1000;
            if (l != 0)
                goto digit2;
            l = ax / 100;
            ax %= 100;
            if (l != 0)
                goto digit3;
            l = ax / 10;
            ax %= 10;
            if (l != 0)
                goto digit4;
            l = ax;
            w1textchar(l + 48, symbolcolor, e);
            return;
        digit1:
            w1textchar(l + 48, symbolcolor, e);
            textx += divsize(200);
            l = ax / 1000;
            ax %= 1000;
        digit2:
            w1textchar(l + 48, symbolcolor, e);
            textx += divsize(200);
            l = ax / 100;
            ax %= 100;
        digit3:
            w1textchar(l + 48, symbolcolor, e);
            textx += divsize(200);
            l = ax / 10;
            ax %= 10;
        digit4:
            w1textchar(l + 48, symbolcolor, e);
            textx += divsize(200);
            l = ax;
            w1textchar(l + 48, symbolcolor, e);

        }

        /// <summary>
        /// Fills each closed track of a library part before outlines are drawn. Tracks are
        /// four-word points ending in reset0 and the list ends at 65535; after each fill di moves
        /// past that track's reset0 to the next track.
        /// </summary>
        private void fillsymboltracks(int di, System.Windows.Forms.PaintEventArgs e)
        {
        whiledst1000:
            if (slibrary[di] == 65535)
                goto exitwhilest1000;
            fillsymboltrack(di, e);
        whilepast255:
            if (slibrary[di] == reset0)
                goto donewhilepast255;
            di += 4;
            goto whilepast255;
        donewhilepast255:
            di++;
            goto whiledst1000;

        exitwhilest1000:
            return;
        }

        /// <summary>
        /// Fills one track as a polygon in greycolor only when it is closed: the first point's
        /// coordinates must equal those of the last point before reset0, otherwise nothing is
        /// drawn. Each point is converted by getpointxy and the result read back from tx1 and ty1.
        /// </summary>
        private void fillsymboltrack( int di, System.Windows.Forms.PaintEventArgs e )
        {
            List<Point> track = new List<Point>();
            int si = di;
            int ax = slibrary[di];
            int dx = slibrary[di + 1];
            whilepast255:
                if (slibrary[di] == reset0)
                    goto donewhilepast255;
                di += 4;
                goto whilepast255;
            // di stopped on reset0, so stepping back four words reaches the last point.
            donewhilepast255:
                di -= 4;
            int bx = slibrary[di];
            int cx = slibrary[di + 1];
            if (ax != bx || dx != cx)
                goto exit2;
            di = si;
            whilewa1c:
                if (slibrary[di] == reset0)
                    goto donewhilewa1c;
                getpointxy(slibrary[di], slibrary[di + 1]);
                Point inp = new Point(tx1, ty1);
                track.Add(inp);
                di += 4;
                goto whilewa1c;
            donewhilewa1c:
                Point[] pointarray = track.ToArray();
                SolidBrush dboard2 = new SolidBrush( greycolor);
                e.Graphics.FillPolygon(dboard2, pointarray);
            exit2:
                return;

        }

        /// <summary>
        /// Fills closed tracks first so the outlines are drawn over them, then returns the index
        /// just past the list's 65535, the start of the text list.
        /// </summary>
        private int drawsymboltracks(int di, System.Windows.Forms.PaintEventArgs e)
        {
            fillsymboltracks(di, e);
        whilest1000:
            if (slibrary[di] == 65535)
                goto exitwhilest1000;
            di = drawsymboltrack( di, e );
            goto whilest1000;
        exitwhilest1000:
            di++;
            return di;
        }

        /// <summary>
        /// Draws each library text: a six-word header (position in words 0 and 1, set11 flip bit in
        /// word 2, size 3, angle bits 4, width 5) followed by characters ending in 255. Positions
        /// are only translated; tangle1 from the header and tangle2 from SYMBOLANGLE carry the
        /// rotation. In X mirror the start is reflected and moved left by (length - 1) advances.
        /// Returns the index just past the list's 65535.
        /// </summary>
        private int drawsymboltext(int di, System.Windows.Forms.PaintEventArgs e )
        {
        whilest1010b:
            if( slibrary[di] == 65535 )
                goto exitwhilest1010b;
            thistextsize = slibrary[di + 3];
            thistextwidth = slibrary[di + 5];
            thistextflip = 0;
            if ((slibrary[di + 2] & set11) != 0)
               thistextflip = 1;
            int cx, bx;
            int ax;
            ax = slibrary[di];
            ax -= SCHEMSTARTX;
            ax += SYMBOLSTARTX;
            bx = slibrary[di + 1];
            bx -= SCHEMSTARTY;
            bx += SYMBOLSTARTY;
            textx = ax;
            texty = bx;
            orgtextx = ax;
            orgtexty = bx;
            ax = slibrary[di];
            ax -= SCHEMSTARTX;
            ax += SYMBOLSTARTX;
            toriginx1 = ax;
            bx = slibrary[di + 1];
            bx -= SCHEMSTARTY;
            bx += SYMBOLSTARTY;
            toriginy1 = bx;
            tangle1 = slibrary[di + 4] & 3;
            toriginx2 = SYMBOLSTARTX;
            toriginy2 = SYMBOLSTARTY;
            tangle2 = SYMBOLANGLE;
            di += 6;
            if (symbolmirroredx != 0)
            {
                int l;
                int save = di;
                l = 0;
            while5x:
                if (slibrary[save] == 255)
                    goto exitwhile5x;
                l++;
                save++;
                goto while5x;
            exitwhile5x:
                if (l > 0)
                    l--;
                textx -= 2 * (textx - SYMBOLSTARTX);
                textx -= divsize(l * 200);
                orgtextx = textx;
                toriginx1 = textx;
            }
            if (symbolmirroredy != 0)
            {
                texty -= 2 * (texty - SYMBOLSTARTY);
                orgtexty = texty;
                toriginy1 = texty;
            }
        whilesnsb:
            if (slibrary[di] == 255)
                goto donewhilesnsb;
            cx = slibrary[di];
            di++;
            if (hatch == 0)
                textchar(cx, symbolcolor, e);
            else
                textchar(cx, Brushes.Red, e);
            textx += divsize(200);
            goto whilesnsb;
        donewhilesnsb:
            di++;
            goto whilest1010b;
        exitwhilest1010b:
            di++;
            return di;
        }

        /// <summary>
        /// Returns the number of decimal digits minus one: 7 gives 0 and 345 gives 2. Zero and
        /// negative values give -1.
        /// </summary>
        private int lengthdec(int ax)
        {
            int r = -1;
        whx1:
            if (ax <= 0)
                goto endx1;
            ax /= 10;
            r++;
            goto whx1;
        endx1:
            return r;
        }

        /// <summary>
        /// Finds pin pin2number on the symbol placed at lastbx, stores its placed position in
        /// refpindx/refpincx and its name in refpinname, and returns 1; returns 0 if no part has
        /// that pin. The symbol name is copied into schemnamebuff and checked with
        /// schem_name_existq, with a message and Application.Exit if absent, and lastschemdi is
        /// then used as the library entry.
        /// </summary>
        private int znetonesymbol()
        {
            lastbx2 = lastbx;
            int si = lastbx2 + 12;
            schemnamebuff = "";
        wg:
            if (symboldata[si] == 255)
                goto donewgc;
            schemnamebuff += ((char)symboldata[si]).ToString();
            si++;
            goto wg;
        donewgc:
            if (schem_name_existq() == 0)
            {
                MessageBox.Show("Fatal error reading internal library.", "znetonesymbol.");
                System.Windows.Forms.Application.Exit();
            }
        reset0:
            si = lastbx2;
            SYMBOLSTARTX = symboldata[si];
            SYMBOLSTARTY = symboldata[si + 1];
            SYMBOLANGLE = symboldata[si + 2] & 3;
            symbolmirroredx = symboldata[si + 2] & 8;
            symbolmirroredy = symboldata[si + 2] & 16;
            si = lastschemdi;
            SCHEMSTARTX = slibrary[si];
            SCHEMSTARTY = slibrary[si + 1];
            si += SCHDEFDATAWIDTH;
            si = slibrarypast255(si);
        // Skips the track list word by word to its 65535, then the text list (six header words
        // plus a 255-ended string each), then the six-word block, leaving si at the first pin.
        whilesdsym1010:
            if (slibrary[si] == 65535)
                goto doneswhilesdsym1010;
            si++;
            goto whilesdsym1010;
        doneswhilesdsym1010:
            si++;
        whilesdsym1010f:
            if (slibrary[si] == 65535)
                goto doneewhilesdsym1010f;
            si += 6;
            si = slibrarypast255(si);
            goto whilesdsym1010f;
        doneewhilesdsym1010f:
            si++;
        whilesdsym1010f2:
            if (slibrary[si] == 65535)
                goto doneewhilesdsym1010f2;
            si += 6;
            goto whilesdsym1010f2;
        doneewhilesdsym1010f2:
            si++;
        whilesdsymi:
            if (slibrary[si] == 65535)
                goto doneswhilesdsym1012;
            // The pin number is word 6 of each ten-word pin header.
            if (pin2number != slibrary[si + 6])
                goto whilesdsymcont;
            goto doneswhilesdsymi;
        whilesdsymcont:
            si += 10;
            si = slibrarypast255(si);
            goto whilesdsymi;
        // The pin point is transformed as in sy_sub: offset from the library origin, mirrored,
        // rotated, then moved to the placement.
        doneswhilesdsymi:
            tx1 = slibrary[si];
            ty1 = slibrary[si + 1];
            tx1 -= SCHEMSTARTX;
            ty1 -= SCHEMSTARTY;
            if (symbolmirroredx != 0)
                tx1 = -tx1;
            if (symbolmirroredy != 0)
                ty1 = -ty1;
            angle = SYMBOLANGLE;
            simplefuncanglety1tx1();
            refpindx = tx1 + SYMBOLSTARTX;
            refpincx = ty1 + SYMBOLSTARTY;
            si += 10;
            refpinname = "";
        wrpn:
            if (slibrary[si] == 255)
                goto exitwrpn;
            refpinname += ((char)slibrary[si]).ToString();
            si++;
            goto wrpn;
        exitwrpn:
            goto retr;
        doneswhilesdsym1012:
            lastschemdi = dioversubschem(lastschemdi);
            lastbx2 = dioversubsymbol(lastbx2);
            // Here the end of the symbol is taken from the placed part's trailing word in
            // symboldata, whereas sy_sub tests slibrary.
            if (symboldata[lastbx2 - 1] != reset0)
                goto reset0;
            goto retf;
        retr:
            bool Function = true;
            goto endfunc;
        retf:
            Function = false;
        endfunc:
            return Convert.ToInt32(Function);
        }


        /// <summary>
        /// Draws one track as joined segments. Each pass takes the previous point at si and the
        /// current one at di, transforms both by offset, mirror and rotation about 0,0, and draws
        /// with the width in word 3 of the current point. A second point is always read, and the
        /// loop stops when the word after the current point is reset0; the index past it is
        /// returned.
        /// </summary>
        private int drawsymboltrack(int di, System.Windows.Forms.PaintEventArgs e)
        {
            di += 4;
        dosdst1000:
            int si = di - 4;
            tx1 = slibrary[si];
            ty1 = slibrary[si + 1];
            tx1 -= SCHEMSTARTX;
            ty1 -= SCHEMSTARTY;
            if( symbolmirroredx != 0 )
                tx1 = -tx1;
            if( symbolmirroredy != 0 )
                ty1 = -ty1;
            orgx = 0;
            orgy = 0;
            angle = SYMBOLANGLE;
            funcanglety1tx1();
            tx1 += SYMBOLSTARTX;
            ty1 += SYMBOLSTARTY;
            tx2 = slibrary[di];
            ty2 = slibrary[di + 1];
            tx2 -= SCHEMSTARTX;
            ty2 -= SCHEMSTARTY;
            if (symbolmirroredx != 0)
                tx2 = -tx2;
            if (symbolmirroredy != 0)
                ty2 = -ty2;
            angle = SYMBOLANGLE;
            orgx = 0;
            orgy = 0;
            funcanglety2tx2();
            tx2 += SYMBOLSTARTX;
            ty2 += SYMBOLSTARTY;
            radius = slibrary[di + 3];
            radius = scalemx(radius);
            drawtrack( symbolcolor, radius , e);
            di += 4;
            if (slibrary[di] != reset0)
                goto dosdst1000;
            di++;
            return di;
        }

        /// <summary>
        /// Returns the editor to mode 0: clears originx/originy and the rbx/rby fields, removes
        /// hatching from tracks, texts and symbols, clears both status strings and blockboxonq,
        /// then redraws. Does nothing when already in mode 0.
        /// </summary>
        private void changefunction0()
        {
            if (mode == 0)
                return;
            originx = 0;
            originy = 0;
            rbx1 = 0;
            rby1 = 0;
            rbx2 = 0;
            rby2 = 0;
            rbx3 = 0;
            rby3 = 0;
            unhatchtracks();
            unhatchtexts();
            unhatchsymbols();
            statusbar1str = "";
            statusbar2str = "";
            blockboxonq = 0;
            mode = 0;
            redraw();
        }

        /// <summary>
        /// Looks for a track with a point at (dx, cx) whose name differs from oldtname. trackdata
        /// holds tracks as a 16-word header and nine-word points ending in reset0, with the list
        /// ending at 65535. Name words from 16 before startoftrack's result, up to
        /// mode_findeditpin, are compared; if any differ the name is copied into netnamenumber and
        /// 1 is returned, otherwise the search goes on and ends with 0.
        /// </summary>
        private int dxcxnetq(int dx, int cx)
        {
            int di, si, bx;
            di = 1;
        whilett16:
            if (trackdata[di] == 65535)
                goto exitwhilett16;
            di += 16;
        again3:
            if (dx != trackdata[di])
                goto nextdi;
            if (cx != trackdata[di + 1])
                goto nextdi;
            si = startoftrack(di);
            si -= 16;
            for (bx = 0; bx <= mode_findeditpin; bx++)
            {
                if (trackdata[si] != oldtname[bx])
                    goto nope;
                si++;
            }
            goto nextdi;
        nope:
            di = startoftrack(di);
            di -= 16;
            for (cx = 0; cx <= mode_findeditpin; cx++)
            {
                netnamenumber[cx] = trackdata[di];
                di++;
            }
            goto ret1;
        nextdi:
            di += 9;
            if (trackdata[di] != reset0)
                goto again3;
            di++;
            goto whilett16;
        exitwhilett16:
            goto ret0;
        ret0:
            bool Function = false;
            goto endfunc;
        ret1:
            Function = true;
        endfunc:
            return Convert.ToInt32(Function);

         }
        /// <summary>
        /// Plays the wave file under drivestring; if creating or playing it throws, Console.Beep is
        /// used instead.
        /// </summary>
        private void beep()
        {
            try
            {
                SoundPlayer player = new SoundPlayer(drivestring + "pcbcad52\\beep.wav");
                player.Play();
            }
            catch
            {
                System.Console.Beep();
            }

        }

        /// <summary>
        /// Saves default settings to the .def file under drivestring, replacing any existing file.
        /// The write order, with gridonq in both first and third place, is the file layout, so a
        /// reader has to follow it.
        /// </summary>
        private void savedeflt()
        {
            var stream22 = new FileStream(drivestring + "pcbcad52\\schemen.def", FileMode.Create, FileAccess.Write);
            var writer22 = new BinaryWriter(stream22);
            writer22.Write(gridonq);
            writer22.Write(snapmode);
            writer22.Write(gridonq);
            writer22.Write(fixangle);
            writer22.Write(reloriginx);
            writer22.Write(reloriginy);
            writer22.Write(imp_metric);
            writer22.Close();
            stream22.Close();
        }

        /// <summary>
        /// Draws one character as strokes from textdata2, used for pin names. Codes of 128 and up
        /// are skipped; a glyph occupies 32 words from (ax - 32) * 32. Each word packs x in its low
        /// byte and y in the part divided by set8, consecutive word pairs are the two ends of a
        /// stroke, and a low byte of 255 ends the glyph.
        /// </summary>
        private void w1textchar2(int ax, System.Windows.Forms.PaintEventArgs e)
        {
            int cx;
            ax -= 32;
            if (!(ax < 96))
                return;
            // cx, half of divsize(150), is taken off x and bx, half of divsize(200), is added to
            // y, placing the glyph relative to textx and texty.
            int di;
            di = ax * 32;
            cx = 150;
            cx = divsize(cx);
            cx /= 2;
            int bx;
            int dx;
            bx = 200;
            bx = divsize(bx);
            bx /= 2;
        whilepn:
            ax = textdata2[di] & 255;
            if (ax == 255)
                goto doneswhilepn;
            tx1 = divsize(ax);
            tx1 += textx;
            tx1 -= cx;
            orgx = toriginx1;
            orgy = toriginy1;
            angle = tangle1;
            // Glyph y values are negated before texty is added, flipping the glyph vertically.
            ty1 = -divsize(textdata2[di] / set8);
            ty1 += texty;
            ty1 += bx;
            ax = textdata2[di + 1] & 255;
            ax = divsize(ax);
            ax += textx;
            ax -= cx;
            dx = ax;
            ax = textdata2[di + 1] / set8;
            ax = -divsize(ax);
            ax += texty;
            ax += bx;
            tx2 = dx;
            ty2 = ax;
            // A flipped text mirrors both stroke ends about orgtextx.
            if (thistextflip != 0)
            {
                tx1 -= orgtextx;
                tx1 = -tx1;
                tx1 += orgtextx;
                tx2 -= orgtextx;
                tx2 = -tx2;
                tx2 += orgtextx;
            }
            // Two rotations in order: by tangle1 about the text origin toriginx1/toriginy1, then
            // by tangle2 about the symbol origin toriginx2/toriginy2.
            funcanglety1tx1();
            funcanglety2tx2();
            orgx = toriginx2;
            orgy = toriginy2;
            angle = tangle2;
            funcanglety1tx1();
            funcanglety2tx2();
            radius = 1;
            if (hatch == 0)
                drawline(tx1, ty1, tx2, ty2, 5,Brushes.Cyan, e);
            else
            {
                drawline(tx1, ty1, tx2, ty2, 5,Brushes.Red, e);
            }
            di += 2;
            goto whilepn;
        doneswhilepn:
            return;
        }
        /// <summary>
        /// Returns 1 if ax is an ASCII digit from '0' to '9', otherwise 0.
        /// </summary>
        private int c0_9q(int ax)
        {
            if (ax < '0' || ax > '9')
                goto c09qf;
            ax = 1;
            goto c09qend;
        c09qf:
            ax = 0;
        c09qend:
            return ax;
        }

        /// <summary>
        /// Returns the text from the last '.' to the end, lower-cased and including the dot:
        /// "Board.SCH" gives ".sch". Returns an empty string when there is no dot.
        /// </summary>
        private string getfileextension(string ext)
        {
            string ff;
            int di;
            int bx = -1;
            for (di = 0; di <= ext.Length - 1; di++)
            {
                if (ext[di] == '.')
                    bx = di;
            }
            if (bx == -1)
                return "";
            ff = "";
            di = bx;
            for (; di <= ext.Length - 1; di++)
                ff += ext[di].ToString();
            ff = ff.ToLower();
            return ff;

        }
        /// <summary>
        /// Checks placed symbols for pins at the same point. After leaving the current mode,
        /// pinoverlapq2 is called once per full symbol with the write index di and returns the next
        /// one, or -1 when pindupearray is full. Points are then counted against the list, and a
        /// count above one is reported; the first such point centres the view there, hatches its
        /// symbol via set13, selects it in symbolmaxadd, shows its info and enters symbol edit mode
        /// at zoom 2.
        /// </summary>
        private void pinoverlapclick(object sender, EventArgs e)
        {
            changefunction0();
            int si;
            int di;
            di = 1;
            // Starts the list empty, so the scan stops at once if nothing is added.
            pindupearray[1] = 65535;
            lastbx = 1;
        reffind:
            si = lastbx;
            if (symboldata[si] == 65535)
                goto exitreffind;
            di = pinoverlapq2(di);
            if (di == -1)
            {
                System.Windows.Forms.MessageBox.Show("Out of space for pins on same point check.");
                return;
            }
            lastbx = fulldioversymbol(lastbx);
            goto reffind;
        exitreffind:
            di = 1;
            for (; pindupearray[di] != 65535 ; di += 2) 
            {
                int bx;
                int cx;
                cx = 1;
                bx = 0;
                for (; pindupearray[cx] != 65535 ; cx+=4 )
                {
                    if (pindupearray[di] == pindupearray[cx] && pindupearray[di + 1] == pindupearray[cx + 1])
                        bx++;
                }
                if (bx > 1)
                {
                    System.Windows.Forms.MessageBox.Show("Symbol component pins overlap.");
                    middlex = pindupearray[di];
                    middley = pindupearray[di + 1];
                    originx = middlex;
                    originy = middley;
                    statusbar1str = "Edit Symbol.";
                    // Entries are read as x, y, the placed record whose flags get hatched, and the
                    // value given to symbolmaxadd.
                    int temp = pindupearray[di + 2];
                    symboldata[temp + 2] = symboldata[temp + 2] | set13;
                    symbolmaxadd = pindupearray[di + 3];
                    symbolinfo();
                    zoom = 2;
                    mode = mode_editsymbol;
                    redraw();
                    return;
                }
            }
            MessageBox.Show("No pins overlap.");
            return;
        }

    }


}
