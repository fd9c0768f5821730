/*
 * Draws the board view for Form1 and walks the flat integer arrays trackdata, slibrary and
 * symboldata that hold tracks and symbols. Drawing methods take world coordinates from shared
 * fields such as tx1, ty1, tx2 and ty2, rotate them about text and symbol origins, then map them
 * to the client area by subtracting middlex/middley, scaling and adding half the client size. Each
 * caller must therefore load those fields right before the call that uses them. trackdata is
 * walked as groups: a 16-word header, nine-word point records, a reset0 word, and 65535 after the
 * last group. The search, layer-check and route-insert methods all step through it this way. A
 * dialog handler copies the display flags and two 64-bit layer masks into a Window16 and back.
 */
using britefennew;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace britefen
{
    public partial class Form1 : Form
    {

        void printerswitchesclick(Object sender, EventArgs e)
        {
            changefunction0();
            Window16 a1;
            a1 = new Window16();
            // Each checkbox is cleared and then ticked when its flag is nonzero, so any nonzero
            // flag value shows as ticked.
            a1.checkBox1.Checked = false;
            if (tracksenabled != 0) a1.checkBox1.Checked = true;
            a1.checkBox2.Checked = false;
            if (textenabled != 0) a1.checkBox2.Checked = true;
            a1.checkBox3.Checked = false;
            if (padsenabled != 0) a1.checkBox3.Checked = true;
            a1.checkBox4.Checked = false;
            if (symbolsenabled != 0) a1.checkBox4.Checked = true;
            a1.checkBox5.Checked = false;
            if (pinnameenabled != 0) a1.checkBox5.Checked = true;
            a1.checkBox6.Checked = false;
            if (pinnumberenabled != 0) a1.checkBox6.Checked = true;
            a1.checkBox7.Checked = false;
            if (pinsenabled != 0) a1.checkBox7.Checked = true;
            a1.checkBox8.Checked = false;
            if (componentrefenabled != 0) a1.checkBox8.Checked = true;
            a1.checkBox9.Checked = false;
            if (displayroutingenabled != 0) a1.checkBox9.Checked = true;
            a1.checkBox18.Checked = false;
            if (netnamesonq != 0) a1.checkBox18.Checked = true;
            a1.checkBox22.Checked = false;
            if (gridonq != 0) a1.checkBox22.Checked = true;
            a1.checkBox19.Checked = false;
            if (symboltextenabled != 0) a1.checkBox19.Checked = true;
            a1.checkBox20.Checked = false;
            if (symboltracksenabled != 0) a1.checkBox20.Checked = true;
            a1.checkBox21.Checked = false;
            if (symbolpadsenabled != 0) a1.checkBox21.Checked = true;

            int j;
            // Labels are filled only for indexes 0 to alllayerkm1; the list items below take their
            // text from these slots.
            string[] osd = new string[128];

            j = 0;
            while (!(j > alllayerkm1))
            {
                osd[j] = "Layer " + Convert.ToString(j);
                j++;
            }
            // n is a one-bit mask that doubles each pass, so item j is checked exactly when bit j
            // of layersenabled0 is set; this adds 64 items.
            ulong n = 1;
            j = 0;
            while (!(j > 63))
            {
                bool q = false;
                if ((layersenabled0 & n) != 0) q = true;
                a1.checkedListBox1.Items.Add(osd[j], q);
                n = n * 2;
                j++;
            }
            // A second run of 64 items follows for layersenabled1, labelled from osd at offset
            // set6. Item order therefore matters when the states are read back below.
            n = 1;
            j = 0;
            while (!(j > 63))
            {
                bool q = false;
                if ((layersenabled1 & n) != 0) q = true;
                a1.checkedListBox1.Items.Add(osd[j + set6], q);
                n = n * 2;
                j++;
            }
            a1.checkedListBox1.CheckOnClick = true;
            a1.ShowDialog();
            // When dr is 0, no flag or mask is changed; the view is only redrawn.
            if (a1.dr == 0)
            {
                redraw();
                return;
            }
            // On accept every flag is rewritten as exactly 0 or 1, whatever nonzero value it held
            // before.
            tracksenabled = 0;
            if (a1.checkBox1.Checked) tracksenabled = 1;
            textenabled = 0;
            if (a1.checkBox2.Checked) textenabled = 1;
            padsenabled = 0;
            if (a1.checkBox3.Checked) padsenabled = 1;
            symbolsenabled = 0;
            if (a1.checkBox4.Checked) symbolsenabled = 1;
            pinnameenabled = 0;
            if (a1.checkBox5.Checked) pinnameenabled = 1;
            pinnumberenabled = 0;
            if (a1.checkBox6.Checked) pinnumberenabled = 1;
            pinsenabled = 0;
            if (a1.checkBox7.Checked) pinsenabled = 1;
            componentrefenabled = 0;
            if (a1.checkBox8.Checked) componentrefenabled = 1;
            displayroutingenabled = 0;
            if (a1.checkBox9.Checked) displayroutingenabled = 1;
            netnamesonq = 0;
            if (a1.checkBox18.Checked) netnamesonq = 1;
            gridonq = 0;
            if (a1.checkBox22.Checked) gridonq = 1;
            symboltextenabled = 0;
            if (a1.checkBox19.Checked) symboltextenabled = 1;
            symboltracksenabled = 0;
            if (a1.checkBox20.Checked) symboltracksenabled = 1;
            symbolpadsenabled = 0;
            if (a1.checkBox21.Checked) symbolpadsenabled = 1;

            // The check state of each item is kept as its enum name, so the comparisons below test
            // for the text "Checked".
            string[] abox = new string[128];
            j = 0;
            while (!(j > alllayerkm1))
            {
                abox[j] = a1.checkedListBox1.GetItemCheckState(j).ToString();
                j++;
            }
            // The mask is rebuilt by adding one power of two per checked item. Each bit is added
            // at most once, so the sum equals a bitwise OR. For example, items 0 and 2 checked
            // give 1 + 4 = 5.
            ulong axx = 1;
            layersenabled0 = 0;
            j = 0;
            while (!(j > 63))
            {
                if (abox[j] == "Checked") layersenabled0 = layersenabled0 + axx;
                axx = axx * 2;
                j++;
            }

            axx = 1;
            layersenabled1 = 0;
            j = 0;
            while (!(j > 63))
            {
                // Bits of the second mask are read from abox at offset set6, the same offset used
                // for the labels when the list was filled.
                if (abox[j + set6] == "Checked") layersenabled1 = layersenabled1 + axx;
                axx = axx * 2;
                j++;
            }

            redraw();
        }


        /// <summary>
        /// Returns the highlight brush that sdraw_sensible_pad uses in place of the layer colour
        /// when symbolerror is nonzero.
        /// </summary>
        Brush errorbrush()
        {
            Brush br;
            br = Brushes.Yellow;
            return br;
        }


        /// <summary>
        /// Draws the segment held in the fields tx1,ty1 to tx2,ty2. Those fields are converted in
        /// place from world to screen coordinates, so they must be reloaded before the next call.
        /// </summary>
        void drawtrack(Brush color, int radius, PaintEventArgs e)
        {
            {
                // The width is scaled with the x scale only, and the same pixel width is used in
                // both directions.
                radius = scalemx(radius);
                // World to screen: subtract the view centre, scale, then shift by half the client
                // size. With a scale that halves, middlex 1000, tx1 1200 and ClientWidth 800 give
                // 200, then 100, then 500.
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
                // The segment is skipped only when both ends lie beyond the same edge by more than
                // the width. A line whose ends are on opposite sides of the view is still drawn.
                if ((ty1 + radius < 0 && ty2 + radius < 0) || (ty1 - radius > ClientHeight && ty2 - radius > ClientHeight) || (tx1 + radius < 0 && tx2 + radius < 0) || (tx1 - radius > ClientWidth && tx2 - radius > ClientWidth))
                {
                    return;
                }
                Pen pen = new Pen(color, radius);
                e.Graphics.DrawLine(pen, tx1, ty1, tx2, ty2);
                // Round end caps are added only when the scaled width is over 3 pixels; the width
                // is used as the disc diameter.
                if (radius > 3)
                {
                    e.Graphics.FillEllipse(color, tx1 - radius / 2, ty1 - radius / 2, radius, radius);
                    e.Graphics.FillEllipse(color, tx2 - radius / 2, ty2 - radius / 2, radius, radius);
                }
            }
            // The overlay uses a quarter of the already scaled width. For example, a scaled width
            // of 10 gives 2, while a scaled width of 3 gives 0 and draws nothing.
            radius /= 4;
            if (radius <= 0) ;
            else
            if (hatch == 0) ;
            else
            {
                Pen pen = new Pen(Brushes.Green, radius);
                // The overlay is green only for tracks drawn with Brushes.Red; every other colour
                // gets dark red.
                if (color != Brushes.Red) pen.Color = Color.DarkRed;
                e.Graphics.DrawLine(pen, tx1, ty1, tx2, ty2);
            }
        }


        void drawvias(int bx, PaintEventArgs e)
        {
            // The scan starts one record past bx and compares each record with the next; it stops
            // at a terminator in either.
            bx += 9; //skip a blank one
            while (!(trackdata[bx] == reset0))
            {
                if (trackdata[bx + 9] == reset0) return;
                // Only the low byte of word 2 is compared. A via is drawn at the first record's
                // point wherever the two bytes differ, with words 7 and 8 giving the inner and
                // outer sizes.
                int osx = trackdata[bx + 2] & 255;
                int osy = trackdata[bx + 2 + 9] & 255;
                if (osx == osy) ;
                else via(trackdata[bx + 0], trackdata[bx + 1], trackdata[bx + 7], trackdata[bx + 8], e);
                bx += 9;
            }
        }

        /// <summary>
        /// Both diameters use the x scale. The outer disc in colortable(128) is filled first so
        /// that the black inner disc lands on top of it.
        /// </summary>
        void via(int x, int y, int isize, int osize, PaintEventArgs e)

        {
            int dx;
            int cx;
            dx = y;
            cx = x;
            dx -= middley;
            cx -= middlex;
            dx = scalemy(dx);
            cx = scalemx(cx);
            dx += ClientHeight / 2;
            cx += ClientWidth / 2;
            y = dx;
            x = cx;
            int osx, osy;
            osx = osize; osy = isize;
            osx = scalemx(osx);
            osy = scalemx(osy);

            e.Graphics.FillEllipse(colortable(128), x - osx / 2, y - osx / 2, osx, osx);
            e.Graphics.FillEllipse(Brushes.Black, x - osy / 2, y - osy / 2, osy, osy);
        }


        void triangles(PaintEventArgs e)
        {

            int di;
            // Walks the segments of the track that begins at startoftrack(trackmaxadd), stepping
            // one nine-word record at a time, until the next record is the group terminator.
            di = startoftrack(trackmaxadd);
            while (!(trackdata[di + 9] == reset0))
            {
                // The half-width starts from the next record's word 6. Unless word 2 of this
                // record equals reset1, the larger of the two records' widths is used; the result
                // is then halved.
                radius = trackdata[di + 9 + 6];
                if (trackdata[di + 2] == reset1) ;
                else if (radius < trackdata[di + 6]) radius = trackdata[di + 6];
                radius /= 2;
                int x1, y1, x2, y2;
                x1 = trackdata[di];
                y1 = trackdata[di + 1];
                x2 = trackdata[di + 9];
                y2 = trackdata[di + 1 + 9];
                // Only segments whose start record has the set8 bit clear in word 3 get a marker.
                if ((trackdata[di + 3] & set8) == 0)
                {
                    int p1x, p1y, p2x, p2y, p3x, p3y;
                    double angle, alpha, beta;
                    beta = y1 - y2;
                    alpha = x1 - x2;
                    double elx = abs(x1 - x2);
                    double ely = abs(y1 - y2);
                    // A tiny ely avoids division by zero for horizontal segments; atan then gives
                    // close to a quarter turn.
                    if (ely == 0) ely = 0.0001;
                    angle = Math.Atan(elx / ely);
                    if (angle < 0) angle = -angle;
                    // The bearing is converted by radians, offset by 180 and folded by the signs
                    // of alpha and beta into one full-turn value, then converted back for Math.Sin
                    // and Math.Cos.
                    angle *= radians;
                    angle += 180;
                    if (alpha >= 0 && beta < 0) angle = 180 - angle;
                    if (alpha < 0 && beta < 0) angle = 180 + angle;
                    if (alpha < 0 && beta >= 0) angle = 360 - angle;
                    angle /= radians;
                    p1x = x1 + (int)(Math.Sin(angle) * radius);
                    p1y = y1 + (int)(Math.Cos(angle) * radius);

                    // p2 and p3 sit a quarter turn either side of p1's direction. Since
                    // sin(a+3π/2) = -sin(a+π/2), they lie on opposite sides of the start point and
                    // form the base, with p1 as the tip.
                    p2x = x1 + (int)(Math.Sin(angle + Math.PI * 1.5) * radius);
                    p2y = y1 + (int)(Math.Cos(angle + Math.PI * 1.5) * radius);

                    p3x = x1 + (int)(Math.Sin(angle + Math.PI / 2) * radius);
                    p3y = y1 + (int)(Math.Cos(angle + Math.PI / 2) * radius);

                    p1x = scalemx(p1x - middlex);
                    p1y = scalemy(p1y - middley);
                    p2x = scalemx(p2x - middlex);
                    p2y = scalemy(p2y - middley);
                    p3x = scalemx(p3x - middlex);
                    p3y = scalemy(p3y - middley);
                    p1x += ClientWidth / 2;
                    p1y += ClientHeight / 2;
                    p2x += ClientWidth / 2;
                    p2y += ClientHeight / 2;
                    p3x += ClientWidth / 2;
                    p3y += ClientHeight / 2;
                    // The triangle is skipped only when all three corners lie beyond the same edge
                    // of the client area.
                    if (!(p1x < 0 && p2x < 0 && p3x < 0)
                        && !(p1x > ClientWidth && p2x > ClientWidth && p3x > ClientWidth)
                        && !(p1y < 0 && p2y < 0 && p3y < 0)
                        && !(p1y > ClientHeight && p2y > ClientHeight && p3y > ClientHeight))
                    {
                        radius = scalemx(radius);
                        System.Drawing.Drawing2D.GraphicsPath ss1 = new System.Drawing.Drawing2D.GraphicsPath();
                        System.Drawing.Drawing2D.GraphicsPath ss2 = new System.Drawing.Drawing2D.GraphicsPath();
                        System.Drawing.Drawing2D.GraphicsPath ss3 = new System.Drawing.Drawing2D.GraphicsPath();

                        ss1.AddLine(p1x, p1y, p2x, p2y);
                        ss2.AddLine(p2x, p2y, p3x, p3y);
                        ss3.AddLine(p3x, p3y, p1x, p1y);

                        Pen pen = new Pen(Color.White, 1);
                        // The three edge paths are merged into ss1, which is filled as one white
                        // shape.
                        ss1.AddPath(ss2, true);
                        ss1.AddPath(ss3, true);
                        e.Graphics.FillPath(Brushes.White, ss1);
                    }
                }
                di += 9;
            }
        }


        /// <summary>
        /// The coordinates are already in screen pixels, and the radius argument is replaced by a
        /// fixed 3-pixel pen.
        /// </summary>
        void simpledrawline(int x1, int y1, int x2, int y2, int radius, Brush color, PaintEventArgs e)
        {
            // Lines with either end above SCHEMNAMEBUFFLEN in y are not drawn. Lines starting
            // inside the rectangle from the origin to tbar2's width and height are not drawn
            // either.
            if (y1 < SCHEMNAMEBUFFLEN) return;
            if (y2 < SCHEMNAMEBUFFLEN) return;
            if (x1 < tbar2.Width && y1 < tbar2.Height) return;
            radius = 3;
            Pen pen = new Pen(color, radius);
            e.Graphics.DrawLine(pen, x1, y1, x2, y2);
        }


        /// <summary>
        /// Rotates the field point tx1,ty1 about rotatecentrex/rotatecentrey by angle, keeping its
        /// distance. The bearing is worked out with the same atan and quadrant folding used in
        /// triangles.
        /// </summary>
        void rotatetx1ty1(double angle)
        {
            double alpha, radius;
            double offx = tx1 - rotatecentrex;
            double offy = ty1 - rotatecentrey;
            radius = Math.Sqrt(offx * offx + offy * offy);
            double elx = abs(tx1 - rotatecentrex);
            double ely = abs(ty1 - rotatecentrey);
            {
                // When the point is level with the centre, the near-zero ely makes atan return
                // almost a quarter turn instead of dividing by zero. A point on the centre has
                // radius 0 and stays put.
                if (ely == 0) ely = 0.00000000000000001;
                alpha = Math.Atan(elx / ely);
                if (alpha < 0) alpha = -alpha;
                alpha *= radians;
                alpha += 180;
                if (offx >= 0 && offy < 0) alpha = 180 - alpha;
                if (offx < 0 && offy < 0) alpha = 180 + alpha;
                if (offx < 0 && offy >= 0) alpha = 360 - alpha;
                alpha = alpha + angle + 90;
                alpha /= radians;
                // The results are truncated to int, so repeated rotations of the same point can
                // drift by a unit.
                tx1 = (int)(rotatecentrex + Math.Sin(alpha) * radius);
                ty1 = (int)(rotatecentrey + Math.Cos(alpha) * radius);
            }
        }

        /// <summary>
        /// Same rotation as rotatetx1ty1, applied to the second endpoint tx2,ty2; callers use the
        /// two as a pair.
        /// </summary>
        void rotatetx2ty2(double angle)
        {
            double alpha, radius;
            double offx = tx2 - rotatecentrex;
            double offy = ty2 - rotatecentrey;
            radius = Math.Sqrt(offx * offx + offy * offy);
            double ely = abs(ty2 - rotatecentrey);
            {
                double elx = abs(tx2 - rotatecentrex);
                if (ely == 0) ely = 0.00000000000000001;
                alpha = Math.Atan(elx / ely);
                if (alpha < 0) alpha = -alpha;
                alpha *= radians;
                alpha += 180;
                if (offx >= 0 && offy < 0) alpha = 180 - alpha;
                if (offx < 0 && offy < 0) alpha = 180 + alpha;
                if (offx < 0 && offy >= 0) alpha = 360 - alpha;
                alpha = alpha + angle + 90;
                alpha /= radians;
                tx2 = (int)(rotatecentrex + Math.Sin(alpha) * radius);
                ty2 = (int)(rotatecentrey + Math.Cos(alpha) * radius);
            }
        }


        /// <summary>
        /// Needs ebx on a record boundary. It returns the index just past the reset0 word, which is
        /// the start of the next group or the final 65535.
        /// </summary>
        int endoftrack(int ebx)
        {
            while (!(trackdata[ebx] == reset0)) ebx += 9;
            return ebx + 1;
        }


        void greydrawvias(int bx, PaintEventArgs e)
        {

            // Draws nothing for a record whose word 2 equals reset1, at the end of a group, or
            // when the low layer bytes of the record and the next one match.
            if (trackdata[bx + 2] == reset1) return;
            if (trackdata[bx + 9] == reset0) return;
            int osx = trackdata[bx + 2] & 255;
            int osy = trackdata[bx + 2 + 9] & 255;
            if (osx == osy) return;

            // The grey via has an inner size of 0, and its outer size is word 8 grown by ppwidth
            // on each side.
            greyvia(trackdata[bx], trackdata[bx + 1], 0, trackdata[bx + 8] + ppwidth * 2, e);
        }


        /// <summary>
        /// Each call to drawsymboltrack returns the index after the track it drew; the loop depends
        /// on that index moving forward until the 65535 word.
        /// </summary>
        int drawsymboltracks(int di , PaintEventArgs e)
        {
            {
                while (!(slibrary[di] == 65535))
                    di = drawsymboltrack(di,e);
            }
            return di + 1;
        }


        /// <summary>
        /// Each text entry is six words (x, y, colour byte with flag bits, size, quarter-turn
        /// angle, width) followed by character codes ended by 255. The list ends at 65535.
        /// </summary>
        int drawsymboltext(int di, PaintEventArgs e)
        {
            while (!(slibrary[di] == 65535))
            {
                thistextsize = slibrary[di + 3];
                thistextwidth = slibrary[di + 5];
                thistextcolor = colortable(slibrary[di + 2] & 255);
                thistextflip = 0;
                if ((slibrary[di + 2] & set11) != 0) thistextflip = 1;
                int cx, dx;

                // The schematic-relative position is moved onto the placed symbol by subtracting
                // SCHEMSTARTX/y and adding SYMBOLSTARTX/Y.
                dx = slibrary[di];
                dx -= SCHEMSTARTX;
                dx += SYMBOLSTARTX;
                cx = slibrary[di + 1];
                cx -= SCHEMSTARTy;
                cx += SYMBOLSTARTY;
                textx = dx;
                texty = cx;
                orgtextx = dx; orgtexty = cx;

                dx = slibrary[di];
                dx -= SCHEMSTARTX;
                dx += SYMBOLSTARTX;
                toriginx1 = dx;
                cx = slibrary[di + 1];
                cx -= SCHEMSTARTy;
                cx += SYMBOLSTARTY;
                toriginy1 = cx;
                // Only the low two bits hold the angle in quarter turns; for example 3 gives 270.
                tangle1 = (slibrary[di + 4] & 3) * 90;

                // The second rotation stage turns the text with the whole symbol, by SYMBOLANGLE
                // about the symbol's start point.
                toriginx2 = SYMBOLSTARTX;
                toriginy2 = SYMBOLSTARTY;
                tangle2 = SYMBOLANGLE;

                di += 6;

                while (true)
                {
                    int ax;
                    ax = slibrary[di]; di++;
                    if (ax == 255) break;
                    if (symboltextenabled != 0)
                        textchar2(ax, e);
                    // The pen advances by one character cell even when symbol text is switched
                    // off.
                    textx += divsize(200);
                }
            }
            return di + 1;
        }


        void sdraw_sensible_pad(int ebx, PaintEventArgs e)
        {

            // The pad position is made relative to the symbol, mirrored through NEGDXIFSFLIPPED
            // and rotated by SYMBOLANGLE about 0,0 before the placement offset is added.
            tx1 = slibrary[ebx] - SCHEMSTARTX;
            ty1 = slibrary[ebx + 1] - SCHEMSTARTy;
            tx1 = NEGDXIFSFLIPPED(tx1);
            angle = SYMBOLANGLE;
            orgx = 0; orgy = 0;
            textcharrotatetx1ty1(angle);
            tx1 += SYMBOLSTARTX;
            ty1 += SYMBOLSTARTY;


            int ax, ah, osx, osy;
            // Words 3, 4 and 5 give the hole diameter and the two pad sizes; all three are scaled
            // with the x scale.
            osy = slibrary[ebx + 5];
            osx = slibrary[ebx + 4];
            ax = slibrary[ebx + 3];
            osx = scalemx(osx);
            ax = scalemx(ax);
            osy = scalemx(osy);

            ah = slibrary[ebx + 2] & 255;
            ah = choosepinpadlayer(ah, symbolpinpadlayer);

            Brush gfxcolor;
            gfxcolor = colortable(ah);
            if (symbolerror != 0) gfxcolor = errorbrush();

            tx1 -= middlex;
            ty1 -= middley;
            tx1 = scalemx(tx1);
            ty1 = scalemy(ty1);
            tx1 += ClientWidth / 2;
            ty1 += ClientHeight / 2;
            // Pads lying more than a full pad size beyond an edge are skipped.
            if (ty1 + osy < 0) return;
            if (ty1 - osy > ClientHeight) return;
            if (tx1 + osx < 0) return;
            if (tx1 - osx > ClientWidth) return;


            // When the set12 bit is set, the pad is drawn as one straight stroke. Its length is
            // the larger size and its pen width the smaller, and it is rotated about the pad
            // centre.
            if ((((slibrary[ebx + 2] & set12) != 0)))
            {
                if (!(osx < osy))
                {
                    ttx1 = tx1 - osx / 2;
                    tty1 = ty1;
                    ttx2 = tx1 + osx / 2;
                    tty2 = ty1;
                    orgx = tx1;
                    orgy = ty1;
                    textcharrotatettx1tty1(angle);
                    textcharrotatettx2tty2(angle);
                    Pen pen = new Pen(gfxcolor);
                    pen.Width = osy;
                    e.Graphics.DrawLine(pen, ttx1, tty1, ttx2, tty2);
                    pen.Dispose();
                    // The hole is a black disc at the pad centre. The centre is the rotation
                    // origin, so the disc needs no rotation.
                    if (ax != 0)
                    {
                        SolidBrush solidbrush = new SolidBrush(Color.Black);
                        e.Graphics.FillEllipse(solidbrush, tx1 - ax / 2, ty1 - ax / 2, ax, ax);
                    }
                }
                else
                {
                    ttx1 = tx1;
                    tty1 = ty1 - osy / 2;
                    ttx2 = tx1;
                    tty2 = ty1 + osy / 2;
                    orgx = tx1;
                    orgy = ty1;
                    textcharrotatettx1tty1(angle);
                    textcharrotatettx2tty2(angle);
                    Pen pen = new Pen(gfxcolor);
                    pen.Width = osx;
                    e.Graphics.DrawLine(pen, ttx1, tty1, ttx2, tty2);
                    pen.Dispose();
                    if (ax != 0)
                    {
                        SolidBrush solidbrush = new SolidBrush(Color.Black);
                        e.Graphics.FillEllipse(solidbrush, tx1 - ax / 2, ty1 - ax / 2, ax, ax);
                    }
                }
                return;
            }
            // Otherwise the stroke is shortened by half the smaller size at each end and capped
            // with discs of that diameter. For example, osx 40 and osy 20 give ends at tx1-10 and
            // tx1+10 with 20-wide discs, spanning the full 40.
            if (!((slibrary[ebx + 2] & set12) != 0))
                if (!(osx < osy))
                {
                    // Equal sizes take this branch and give a zero-length line with full-size
                    // discs, which is a circle.
                    ttx1 = tx1 - osx / 2 + osy / 2;
                    tty1 = ty1;
                    ttx2 = tx1 + osx / 2 - osy / 2;
                    tty2 = ty1;
                    orgx = tx1;
                    orgy = ty1;
                    textcharrotatettx1tty1(angle);
                    textcharrotatettx2tty2(angle);
                    Pen pen = new Pen(gfxcolor);
                    pen.Width = osy;
                    e.Graphics.DrawLine(pen, ttx1, tty1, ttx2, tty2);
                    pen.Dispose();
                    e.Graphics.FillEllipse(gfxcolor, ttx1 - osy / 2, tty1 - osy / 2, osy, osy);
                    e.Graphics.FillEllipse(gfxcolor, ttx2 - osy / 2, tty2 - osy / 2, osy, osy);
                    if (ax != 0)
                    {
                        SolidBrush solidbrush = new SolidBrush(Color.Black);
                        e.Graphics.FillEllipse(solidbrush, tx1 - ax / 2, ty1 - ax / 2, ax, ax);
                    }
                }
                else
                {
                    ttx1 = tx1;
                    tty1 = ty1 - osy / 2 + osx / 2;
                    ttx2 = tx1;
                    tty2 = ty1 + osy / 2 - osx / 2;
                    orgx = tx1;
                    orgy = ty1;
                    textcharrotatettx1tty1(angle);
                    textcharrotatettx2tty2(angle);
                    Pen pen = new Pen(gfxcolor);
                    pen.Width = osx;
                    e.Graphics.DrawLine(pen, ttx1, tty1, ttx2, tty2);
                    pen.Dispose();
                    e.Graphics.FillEllipse(gfxcolor, ttx1 - osx / 2, tty1 - osx / 2, osx, osx);
                    e.Graphics.FillEllipse(gfxcolor, ttx2 - osx / 2, tty2 - osx / 2, osx, osx);
                    if (ax != 0)
                    {
                        SolidBrush solidbrush = new SolidBrush(Color.Black);
                        e.Graphics.FillEllipse(solidbrush, tx1 - ax / 2, ty1 - ax / 2, ax, ax);
                    }
                }
        }

        void drawreference(PaintEventArgs e)
        {
            int cx, dx, bx, ax;
            int di;

            // Works on the symbol at lastbx. Words 4 and 5 give the reference position, and the
            // angle word is made relative to SYMBOLANGLE.
            bx = lastbx;
            thistextsize = globalrefsize;

            dx = symboldata[bx + 4];
            dx -= SCHEMSTARTX;
            dx += SYMBOLSTARTX;
            cx = symboldata[bx + 5];
            cx -= SCHEMSTARTy;
            cx += SYMBOLSTARTY;
            textx = dx;
            texty = cx;

            orgtextx = dx;
            orgtexty = cx;

            toriginx1 = dx;
            toriginy1 = cx;
            tangle1 = symboldata[bx + mode_findedittrack2];
            tangle1 -= SYMBOLANGLE;

            toriginx2 = SYMBOLSTARTX;
            toriginy2 = SYMBOLSTARTY;
            tangle2 = SYMBOLANGLE;


            // Word 8 selects a block of eight entries in reftypes; characters are drawn from it
            // until a 255 entry.
            cx = symboldata[bx + 8];
            cx *= 8;
            a3:

            di = cx;

            ax = reftypes[di];
            cx++;
            if (ax == 255) goto a4;


            thistextflip = 0;
            w1textchar2(ax, globalrefwidth, e);
            textx += divsize(200);


            goto a3;
            a4:

            {
                // After the type letters, word 7 is drawn as a decimal number in the same width.
                ax = symboldata[lastbx + 7];
                pinsax2dec(ax, globalrefwidth, e);
                return;
            }
        }

        /// <summary>
        /// Draws one character from the textdata2 stroke table at the shared text cursor, with
        /// radius used as the stroke width.
        /// </summary>
        void w1textchar2(int ax, int radius, PaintEventArgs e)
        {
            int cx, dx, bx, si, di, ebx, ah;
            // Codes are shifted down by 32, and those at 128 or above are ignored. Each glyph owns
            // 32 words, so 'A' (65) starts at word 33 × 32 = 1056.
            ax -= 32;
            if (ax >= 96) return;

            di = ax;
            di = di << 5;

            a2:

            ax = textdata2[di];
            ax &= 255;

            if (ax == 255) goto a1;
            // Glyph units are scaled by divsize. The glyph is shifted left by half of divsize(150)
            // and down by half of divsize(200), and y is negated so glyph y points up.
            tx1 = divsize(ax);
            tx1 += textx;
            int textskew;
            textskew = 150;
            textskew = divsize(textskew);
            textskew /= 2;
            tx1 -= textskew;


            orgx = toriginx1; orgy = toriginy1; angle = (int)tangle1;

            ax = textdata2[di] / set8;
            ax = divsize(ax);
            ty1 = -ax;
            ty1 += texty;

            int textskewy;
            textskewy = 200;
            textskewy = divsize(textskewy);
            textskewy /= 2;
            ty1 += textskewy;

            // Words di and di+1 form one stroke; the pointer then moves on by two, so strokes do
            // not share points.
            ax = textdata2[di + 1]; ax &= 255;

            ax = divsize(ax);
            ax += textx;
            ax -= textskew;
            si = ax;

            ax = textdata2[di + 1];
            ax = ax / set8;
            ax = divsize(ax);
            ax = -ax; ax += texty; ax += textskewy;
            ah = ax;

            tx2 = si;
            ty2 = ah;

            // A flipped text is mirrored about orgtextx before its own rotation.
            if (thistextflip != 0)
            {
                tx1 -= orgtextx;
                tx1 = -tx1;
                tx1 += orgtextx;
                tx2 -= orgtextx;
                tx2 = -tx2;
                tx2 += orgtextx;
            }

            orgx = orgtextx;
            orgy = orgtexty;
            // The rotation order is text angle about the text origin, then the symbol mirror about
            // toriginx2, then the symbol angle about toriginx2/toriginy2.
            textcharrotatetx1ty1(tangle1);
            textcharrotatetx2ty2(tangle1);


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

            drawtrackcolor = Brushes.White;
            // drawtrack turns the world coordinates into screen ones and draws the stroke in
            // white.
            drawtrack(drawtrackcolor, radius, e);
            di += 2;
            goto a2;

            a1:;
        }

        void pinsax2dec(int ax, int radius, PaintEventArgs e)
        {
            int cx, dx, di, bx, ebx;
            // The part above AUTOPLACEENTRIES is printed as a single character, followed by four
            // zero-padded digits of the remainder.
            cx = ax / AUTOPLACEENTRIES;
            ax %= AUTOPLACEENTRIES;


            // With no leading part, the jumps skip leading zeros, and the last digit is always
            // printed. For example, 305 (below AUTOPLACEENTRIES) jumps to labb2 and prints 3, 0,
            // 5; 0 prints a single 0.
            if (cx == 0)
            {
                cx = ax / 1000;
                ax %= 1000;
                // Jumping to labb1 carries in the thousands digit and remainder just computed, so
                // the chain goes on from there.
                if (cx != 0) goto labb1;
                cx = ax / 100;
                ax %= 100;
                if (cx != 0) goto labb2;
                cx = ax / 10;
                ax %= 10;
                if (cx != 0) goto labb3;
                cx = ax;
                w1textchar2(cx + 48, radius, e);
                return;
            }

            w1textchar2(cx + 48, radius, e);
            textx += divsize(200);

            cx = ax / 1000;
            ax %= 1000;
            labb1:
            w1textchar2(cx + 48, radius, e);
            textx += divsize(200);

            cx = ax / 100;
            ax %= 100;
            labb2:
            w1textchar2(cx + 48, radius, e);
            textx += divsize(200);

            cx = ax / 10;
            ax %= 10;
            labb3:
            w1textchar2(cx + 48, radius, e);
            textx += divsize(200);

            cx = ax;
            w1textchar2(cx + 48, radius, e);
            return;
        }


        /// <summary>
        /// Scans every group for the shortest segment whose end record has layer byte 0 and width
        /// word 1. It returns the index of the segment's start record, or 0 when none qualifies.
        /// </summary>
        int find_shortest()
        {
            int si, di, bx;
            int cx, dx, lshort;
            si = 1;
            di = 1;
            lshort = 65535;
            a1:
            if (trackdata[si] == 65535) goto alab1;
            si += 16;
            a2:


            if (trackdata[si + 9] == reset0) goto alab2;
            if ((trackdata[si + 9 + 2] & 255) != 0) goto alab2;
            if (trackdata[si + 9 + 6] != 1) goto alab2;

            cx = trackdata[si] - trackdata[si + 9];

            dx = trackdata[si + 1] - trackdata[si + 9 + 1];

            cx = doublehypot(cx, dx);

            // Only strictly shorter lengths replace the best one, so on ties the first segment
            // found is kept. Lengths of 65535 or more never count.
            if (cx >= lshort) goto alab2;

            di = si;
            lshort = cx;

            alab2:

            si += 9;
            if (trackdata[si] != reset0) goto a2;
            si++;
            goto a1;

            alab1:

            {
                if (lshort == 65535) return 0;
                return di;
            }
        }


        void hatchtrackmaxadd()
        {
            int di;
            // Steps back from trackmaxadd to the nearest record whose word 2 equals reset1, then
            // sets the set13 bit in the layer word of the record after it. Such a record must lie
            // at or before trackmaxadd.
            di = trackmaxadd;
            while (!(trackdata[di + 2] == reset1)) di -= 9;
            trackdata[di + 9 + 2] = trackdata[di + 9 + 2] | set13;
            return;
        }


        /// <summary>
        /// Builds the cent index of five slots per symbol: its symboldata start, then four slibrary
        /// positions from fdrawonesymbol. The list ends with 65535.
        /// </summary>
        void maplib()
        {
            int bx, di;
            int si;
            bx = 1;
            di = 1;
            a11:
            if (symboldata[di] == 65535) goto a22;
            cent[bx] = di;
            fdrawonesymbol(bx + 1, di);
            bx += 5;
            // fulldioversymbol supplies the start of the next symbol, and the walk stops at the
            // 65535 word.
            di = fulldioversymbol(di);
            goto a11;
            a22:

            cent[bx] = 65535;
            return;
        }


        void RESET_ROUTEB3()
        {
            int bx;
            bx = 1;
            while (!(trackdata[bx] == 65535))
            {
                bx += 16;
                while (!(trackdata[bx] == reset0))
                {
                    // Masks word 3 of every point record in every group with reset11; headers and
                    // terminators are skipped.
                    trackdata[bx + 3] = trackdata[bx + 3] & reset11;
                    bx += 9;
                }
                bx++;
            }
        }


        /// <summary>
        /// Returns 1 as soon as a pin-linked record (set8 set in word 3) has a pin layer above
        /// NO_AUTOROUTELAYERS. Otherwise it returns 0; a layer of 128 is ignored.
        /// </summary>
        int checkforlayer1_2()
        {
            int bx, ax;
            int si;
            bx = 1;
            a1:
            if (trackdata[bx] == 65535) goto la1;
            bx += 16;
            a2:


            if ((trackdata[bx + 3] & set8) == 0) goto a3;

            // getrefpinlayer reads ref2type, ref2number and pin2number, so these must be set
            // before the call.
            ref2type = trackdata[bx + 3] & 255;
            ref2number = trackdata[bx + 4];
            pin2number = trackdata[bx + 5];
            ax = getrefpinlayer();
            if (ax == 128) goto a3;
            if (ax > NO_AUTOROUTELAYERS) { return 1; }
            a3:

            bx += 9;
            if (trackdata[bx] != reset0) goto a2;
            bx++;
            goto a1;


            la1:;
            return 0;
        }

        void INVERTLOT()
        {
            int bx, di;
            int ax;
            int dx;
            int si;

            bx = 1;
            a20:
            if (trackdata[bx] == 65535) goto la1;
            bx += 16;
            // inverttrackebx is given the first record after each group header; the loop then runs
            // on to that group's reset0.
            inverttrackebx(bx);
            la22345:
            bx += 9;
            if (trackdata[bx] != reset0) goto la22345;

            bx++;
            goto a20;

            la1:;

        }


        /// <summary>
        /// Same scan as find_shortest with different criteria. The end record's layer byte must be
        /// 0, the start must not have set11, and both ends must have set8 in word 3.
        /// </summary>
        int find_track()
        {
            int bx, di;
            int si, cx, dx, lshort;

            si = 1;
            di = 1;
            lshort = 65535;

            a1:
            if (trackdata[si] == 65535) goto alab1;
            si += 16;
            a2:


            if (trackdata[si + 9] == reset0) goto alab2;
            if ((trackdata[si + 9 + 2] & 0xFF) != 0) goto alab2;
            if ((trackdata[si + 3] & set11) != 0) goto alab2;
            if ((trackdata[si + 3] & set8) == 0) goto alab2;
            if ((trackdata[si + 9 + 3] & set8) == 0) goto alab2;

            cx = trackdata[si] - trackdata[si + 9];

            dx = trackdata[si + 1] - trackdata[si + 9 + 1];

            cx = doublehypot(cx, dx);

            if (cx >= lshort) goto alab2;

            di = si;
            lshort = cx;

            alab2:

            si += 9;
            if (trackdata[si] != reset0) goto a2;
            si++;
            goto a1;

            alab1:

            {
                if (lshort == 65535) return 0;
                return di;
            }
        }


        void getstartendlayers()
        {
            int bx;
            int ax;
            int di;

            // Reads the pin layers at both ends of the segment at route1si. Each lookup reads the
            // shared ref2 fields, so they are loaded just before each call.
            bx = route1si;
            ref2type = trackdata[bx + 3] & 255;
            ref2number = trackdata[bx + 4];
            pin2number = trackdata[bx + 5];
            startlayer = getrefpinlayer();

            bx = route1si;
            bx += 9;
            ref2type = trackdata[bx + 3] & 255;
            ref2number = trackdata[bx + 4];
            pin2number = trackdata[bx + 5];
            endlayer = getrefpinlayer();
        }


        /// <summary>
        /// Returns 1 when routex,routey can replace the last route point instead of adding a new
        /// one. The last record must have no set8 pin link, must be on the current layer, and must
        /// continue a straight run.
        /// </summary>
        int overwriteq()
        {
            int cx, dx, bx, si;
            bx = routemaxadd;
            bx -= 9;
            if ((trackdata[bx + 3] & set8) != 0) return 0;
            dx = trackdata[bx + 2];
            dx &= 255;
            if (layer != dx) return 0;
            dx = trackdata[bx];
            bx -= 9;
            cx = trackdata[bx];
            // When the last two points share x and routex matches it, the run is vertical.
            // Otherwise the y values are checked. For example, points (100,50), (100,80) and then
            // route (100,120) gives 1.
            if (dx == cx) goto labb21;
            goto labb1;
            labb21:
            if (dx == routex) goto labb2;
            labb1:
            bx++;
            cx = trackdata[bx];
            bx += 9;
            dx = trackdata[bx];
            if (dx != cx) return 0;
            if (routey != dx) return 0;
            labb2:
            return 1;
        }


        int matrixesi(int dx, int cx)
        {
            // Row-major index with cx as row and dx as column. A matrixbitwidth of 100 maps dx 5,
            // cx 3 to 305.
            return cx * matrixbitwidth + dx;
        }


        void ROUTEADDSEG_2()
        {
            ras++;
            int di, bx;
            int cx, dx;

            // A straight continuation moves the last point instead of growing the array.
            if (overwriteq() != 0)
            {
                bx = routemaxadd;
                bx -= 9;
                trackdata[bx] = routex;
                trackdata[bx + 1] = routey;
                return;
            }
            // Locates the final 65535 word. Everything from routemaxadd through it is shifted up
            // nine words, copying from the top down so no word is overwritten before it is moved.
            cx = au_esitrack65535();
            di = cx;
            dx = cx;
            dx = dx + 9 + 9;

            // The shift is refused if the data would pass index 750000; the application exits
            // instead.
            if (dx > 750000) { MessageBox.Show("No room to autoroute track. ROUTEADDSEG_2"); Application.Exit(); }

            bx = di + 9;

        a4:
            trackdata[bx] = trackdata[di];
            di--; bx--;
            if (di >= routemaxadd) goto a4;

            bx = routemaxadd;

            // The new record takes the route point, the layer in the low byte, zero link words,
            // and getwidth in words 6 and 8 with half of it in word 7. routemaxadd then points
            // past it.
            trackdata[bx] = routex;
            trackdata[bx + 1] = routey;
            trackdata[bx + 2] = (layer & 255);
            trackdata[bx + 3] = 0;
            trackdata[bx + 4] = 0;
            trackdata[bx + 5] = 0;
            trackdata[bx + 6] = getwidth;
            trackdata[bx + 7] = getwidth / 2;
            trackdata[bx + 8] = getwidth;

            bx += 9;
            routemaxadd = bx;
            return;
        }


        void fdrawonesymbol(int bx, int di)
        {
            // The symbol name begins 12 words into its symboldata entry and ends at 255; it is
            // matched against the library through schem_name_existq, which sets lastschemdi.
            di += 12;

            {
                schemnamebuff = "";
                while (symboldata[di] != 255)
                {
                    schemnamebuff += ((char)symboldata[di]).ToString();
                    di++;
                }
                if (schem_name_existq() == 0)
                {
                    MessageBox.Show("Fatal error at FDRAWONESYMBOL");
                    Application.Exit();
                }
                di = lastschemdi;
                // Records the library entry start, then skips eight words and the name to reach
                // the track section.
                cent[bx] = di; bx++; di += 8;
                di = slibrarypast255(di);
            }

            // The track section is made of four-word records, ended by reset0 per track and by
            // 65535 overall.
            cent[bx] = di;
            bx++;
            while (slibrary[di] != 65535)
            {
                while (slibrary[di] != reset0) di += 4;
                di++;
            }

            {
                di++;

                // The next section holds six-word headers, each followed by text ended with 255;
                // its start is not stored.
                while (slibrary[di] != 65535)
                {
                    di += 6;
                    di = slibrarypast255(di);
                }

                di++;
                // The last two slots hold the start of the six-word-record section and the
                // position just past its 65535.
                cent[bx] = di;
                bx++;
                while (slibrary[di] != 65535) di += 6;
                di++;
                cent[bx] = di;
                return;
            }
        }


        /// <summary>
        /// Returns the index of the 65535 word that follows all groups, scanning forward from
        /// routemaxadd.
        /// </summary>
        int au_esitrack65535()
        {
            int ebx;
            ebx = routemaxadd;
            while (true)
            {
                do ebx += 9; while (trackdata[ebx] != reset0);
                ebx++;
                if (trackdata[ebx] == 65535) return ebx;
                // After a reset0 that is not followed by 65535, the next group's header and first
                // record are skipped before the scan goes on.
                ebx = ebx + 16 + 9;
            }
        }
    }
}
