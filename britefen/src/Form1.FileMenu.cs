/*
 * Draws and edits a printed-circuit layout held in flat word arrays, and runs the File menu
 * commands that load, save, clear and merge layout files. Tracks, text, symbols and library
 * entries are stored as variable-length records closed by marker values, so most routines walk an
 * array record by record until its end marker. Drawing maps board units to the window by
 * subtracting middlex/middley, scaling by a zoom-dependent shift and adding half the client size,
 * so zoom and the view centre must be set before any paint. Draw routines pass state through
 * shared fields such as hatch, radius, tx1..ty2 and the text origin, setting them just before each
 * lower-level draw call.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace britefen
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns 1 when the point (dx, cx) is within clearance of (px1, py1), else 0, and leaves
        /// the smaller of the two axis offsets in tracktwopointsax. The limit is allclearance plus
        /// one allowance per line. Each allowance is that line's radius, or, when the line's shape
        /// is nonzero and the offset is diagonal, the radius times the tangent of the folded angle
        /// between the line and the px1/py1-to-point direction, times 1.414.
        /// </summary>
        private int tracktwopoints(int dx, int cx)
        {
            int ax = abs(px1 - dx);
            int bx = abs(py1 - cx);
            int dista = doublehypot(bx, ax);
            tracktwopointsax = ax;
            if (bx < ax) tracktwopointsax = bx;
            int as1 = line1radius;
            if (line1shape != 0)
            {
                // A purely horizontal or vertical offset keeps the plain radius; only diagonal
                // offsets take the angle-based allowance.
                if (ax != 0 && bx != 0)
                {
                    double fa = angleofline(line1x1, line1y1, line1x2, line1y2);
                    double fb = angleofline(px1, py1, dx, cx);
                    fa -= fb;
                    // The difference is folded into 0..90 and then mirrored about 45, so 60
                    // becomes 30 and the tangent only ever sees 0..45.
                    fa = makeless90(fa);
                    if (fa > 45d)
                    {
                        fa = -fa;
                        fa += 90d;
                    }
                    // Math.Tan takes its argument in radians, so the folded angle is divided by
                    // radians first.
                    fa /= radians;
                    fa = Math.Tan(fa);
                    as1 = (int)(line1radius * fa * 1.414);
                }
            }
            int as2 = line2radius;
            if (line2shape != 0)
            {
                if (ax != 0 && bx != 0)
                {
                    double fa = angleofline(line2x1, line2y1, line2x2, line2y2);
                    double fb = angleofline(px1, py1, dx, cx);
                    fa -= fb;
                    fa = makeless90(fa);
                    if (fa > 45d)
                    {
                        fa = -fa;
                        fa += 90d;
                    }
                    fa /= radians;
                    fa = Math.Tan(fa);
                    as2 = (int)(line2radius * fa * 1.414);
                }
            }
            int mgone = 0;
            // Example: allclearance 10 with allowances of 8 and 8 flags any distance up to 26.
            if (dista <= (allclearance + as1 + as2)) mgone = 1;
            return mgone;
        }

        /// <summary>
        /// Wraps an angle into 0..90 by whole steps of 90: -30 gives 60 and 200 gives 20, while
        /// exactly 0 and 90 are left as they are.
        /// </summary>
        private double makeless90(double ax)
        {
            while (ax < 0d) ax += 90d;
            while (ax > 90d) ax -= 90d;
            return ax;
        }

        /// <summary>
        /// Samples the board every 100 units in both directions between LOWERLIMIT and UPPERLIMIT.
        /// It marks each sample with a 10-unit dash, yellow where dxcxmatrixposfree returns nonzero
        /// and blue where it returns zero.
        /// </summary>
        private void fillmatrix(PaintEventArgs e)
        {
            for (int dx = LOWERLIMIT; dx < UPPERLIMIT; dx += 100)
            {
                for (int cx = LOWERLIMIT; cx < UPPERLIMIT; cx += 100)
                {
                    if (dxcxmatrixposfree(dx, cx) != 0)
                    {
                        drawline(dx, cx, dx + 10, cx, 10, Brushes.Yellow, e);
                    }
                    else
                    {
                        drawline(dx, cx, dx + 10, cx, 10, Brushes.Blue, e);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes library entries whose name strings repeat an earlier entry's, keeping the
        /// earliest copy. An entry's string runs from just past its schdefdatawidth-word header up
        /// to the 255 marker. When entries i and j match, j is removed and both loops restart from
        /// the first entry, because deleteschem shifts every following entry down and the old
        /// indexes would point at the wrong records. The outer loop ends after a full pass finds no
        /// match.
        /// </summary>
        private void removeduplicatessymbols()
        {
            bool again = true;
            while (again)
            {
                again = false;
                // Entries start at index 1, and the library ends where a 0xffff word sits in place
                // of the next entry.
                for (int i = 1; slibrary[i] != 0xffff; i = fulldioverschem(i))
                {
                    for (int j = 1; slibrary[j] != 0xffff; j = fulldioverschem(j))
                    {
                        if (i == j) continue;
                        int ax = i + schdefdatawidth;
                        int bx = j + schdefdatawidth;
                        string s1 = "";
                        string s2 = "";
                        while (slibrary[ax] != 255)
                        {
                            s1 += ((char)slibrary[ax]).ToString();
                            ax++;
                        }
                        while (slibrary[bx] != 255)
                        {
                            s2 += ((char)slibrary[bx]).ToString();
                            bx++;
                        }
                        if (s1 == s2)
                        {
                            deleteschem(j);
                            again = true;
                            break;
                        }
                    }
                    if (again) break;
                }
            }
        }

        /// <summary>
        /// Removes the library entry at di by copying every following entry down over it, word by
        /// word, up to the 0xffff that ends the library. Copying forward works in place because the
        /// destination di always stays behind the source ax. Each entry is copied in the order
        /// fulldioverschem0 walks it: header, 255-terminated name, a block up to 0xffff, then three
        /// lists closed by 0xffff. These hold 6-word items with a string, plain 6-word items, and
        /// 10-word items with a string.
        /// </summary>
        private void deleteschem(int di)
        {
            int ax = fulldioverschem(di);
            while (true)
            {
                // A 0xffff where the next entry would start means every following entry has been
                // moved.
                if (slibrary[ax] == 0xffff) { break; }
                int ax2;
                for (int cx = 1; cx <= schdefdatawidth; cx++)
                {
                    slibrary[di] = slibrary[ax];
                    ax++;
                    di++;
                }
                do
                {
                    ax2 = slibrary[ax];
                    slibrary[di] = ax2;
                    ax++;
                    di++;
                } while (ax2 != 255);
                // This block is copied through its closing 0xffff, so its marker moves down with
                // it.
                do
                {
                    ax2 = slibrary[ax];
                    slibrary[di] = ax2;
                    ax++;
                    di++;
                } while (ax2 != 0xffff);
                while (slibrary[ax] != 0xffff)
                {
                    for (int cx = 1; cx <= 6; cx++)
                    {
                        slibrary[di] = slibrary[ax];
                        ax++;
                        di++;
                    }
                    do
                    {
                        ax2 = slibrary[ax];
                        slibrary[di] = ax2;
                        ax++;
                        di++;
                    } while (ax2 != 255);
                }
                // The list's end marker is written directly and the source marker is skipped; the
                // two later lists are closed the same way.
                slibrary[di] = 0xffff;
                ax++;
                di++;
                while (slibrary[ax] != 0xffff)
                {
                    for (int cx = 1; cx <= 6; cx++)
                    {
                        slibrary[di] = slibrary[ax];
                        ax++;
                        di++;
                    }
                }
                slibrary[di] = 0xffff;
                ax++;
                di++;
                while (slibrary[ax] != 0xffff)
                {
                    for (int cx = 1; cx <= 10; cx++)
                    {
                        slibrary[di] = slibrary[ax];
                        ax++;
                        di++;
                    }
                    do
                    {
                        ax2 = slibrary[ax];
                        slibrary[di] = ax2;
                        ax++;
                        di++;
                    } while (ax2 != 255);
                }
                slibrary[di] = 0xffff;
                ax++;
                di++;
            }
            // Closes the shortened library; words beyond this marker keep their old contents.
            slibrary[di] = 0xffff;
        }

        private int abs(int ax)
        {
            if (ax < 0) ax = -ax;
            return ax;
        }

        /// <summary>
        /// Layer 128 on orglayer is never changed; otherwise a newlayer of 0 keeps orglayer and any
        /// other value replaces it.
        /// </summary>
        private int choosepinpadlayer(int orglayer, int newlayer)
        {
            if (orglayer == 128) return 128;
            if (newlayer == 0) return orglayer;
            return newlayer;
        }

        /// <summary>
        /// Writes the 16 trackdata words starting at startbx as characters at (x, y), rotated by
        /// textangle, with fixed size 20 and width 2. Each character goes through textchar360, and
        /// textx advances by divsize(200) per character. Colour entry 0 is used for a nonzero layer
        /// and entry 1 for layer 0. The 16 words match the header the track walkers skip before
        /// each record's first point.
        /// </summary>
        private void netdraw(int startbx, double textangle, int x, int y, int layer, PaintEventArgs
            e)
        {
            hatch = 0;
            thistextflip = 0;
            if (layer != 0) thistextcolor = colortable(0);
            else thistextcolor = colortable(1);
            textx = x;
            texty = y;
            orgtextx = x;
            orgtexty = y;
            toriginx1 = x;
            toriginy1 = y;
            thistextwidth = 2;
            thistextsize = 20;
            tangle1 = textangle;
            tangle2 = 0d;
            for (int ax = 0; ax <= 15; ax++)
            {
                textchar360(trackdata[startbx], e);
                textx += divsize(200);
                startbx++;
            }
        }

        /// <summary>
        /// Wraps an integer angle into 0..359 by steps of 360, so -90 gives 270 and 720 gives 0.
        /// </summary>
        private int makeless360(int ax)
        {
            while (ax < 0) ax += 360;
            while (ax > 359) ax -= 360;
            return ax;
        }

        /// <summary>
        /// Returns 1 if layer ax is switched on. The low six bits choose a bit and the higher bits
        /// choose the mask: layers 0..63 test layersenabled0 and 64..127 test layersenabled1, so
        /// layer 70 tests bit 6 of layersenabled1. Layer 128 always counts as enabled, and layers
        /// above 128 return 0.
        /// </summary>
        private int layerenabled(int ax)
        {
            ulong edx = 1;
            if (ax == 128) return 1;
            int edi, ecx = ax & 63;
            edx <<= ecx;
            edi = 0;
            ecx = ax >> 6;
            if (ecx == 0 && (layersenabled0 & edx) != 0)
                edi = 1;
            if (ecx == 1 && (layersenabled1 & edx) != 0)
                edi = 1;
            return edi;
        }

        /// <summary>
        /// Returns the index of the symbol record after the one at di in symboldata00. Each record
        /// is a 12-word header followed by two 0xff-terminated strings.
        /// </summary>
        private int fulldioversymbol0(int di)
        {
            di += 12;
            return twicesymboldatapast2550(di);
        }

        /// <summary>
        /// Skips two 0xff-terminated runs and returns the index just past the second marker.
        /// </summary>
        private int twicesymboldatapast2550(int ebx)
        {
            while (symboldata00[ebx] != 0xff) ebx++;
            ebx++;
            while (symboldata00[ebx] != 0xff) ebx++;
            return ebx + 1;
        }

        /// <summary>
        /// Returns the index just past the next 0xff in textdata00.
        /// </summary>
        private int textdatapast2550(int ebx)
        {
            while (textdata00[ebx] != 0xff) ebx++;
            ebx++;
            return ebx;
        }

        /// <summary>
        /// Returns the index of the library entry after the one at di in slibrary00. After the
        /// header and 0xff-terminated name, it skips a block of groups of 4-word items, each group
        /// closed by 0xfffe and the block by 0xffff. Three lists follow, each closed by 0xffff:
        /// 6-word items each followed by a 0xff-terminated string, plain 6-word items, and 10-word
        /// items each followed by a string.
        /// </summary>
        private int fulldioverschem0(int di)
        {
            di += schdefdatawidth;
            di = slibrarypast2550(di);
            while (slibrary00[di] != 0xffff)
            {
                while (slibrary00[di] != 0xfffe) di += 4;
                di++;
            }
            di++;
            while (slibrary00[di] != 0xffff)
            {
                di += 6;
                di = slibrarypast2550(di);
            }
            di++;
            while (slibrary00[di] != 0xffff) di += 6;
            di++;
            while (slibrary00[di] != 0xffff)
            {
                di += 10;
                di = slibrarypast2550(di);
            }
            // Steps past the last list's 0xffff to land on the next entry.
            return di + 1;
        }

        private int slibrarypast2550(int di)
        {
            while (slibrary00[di] != 0xff) di++;
            di++;
            return di;
        }

        /// <summary>
        /// Finds the bounding box of all track points. The minimums start at UPPERLIMIT and the
        /// maximums at LOWERLIMIT, so the first point replaces them. Each track record is a 16-word
        /// header followed by 9-word points up to a 0xfffe, and only the first two words of each
        /// point are compared. outlinesymbols and outline_drawtext run after the tracks.
        /// </summary>
        private void getlimits()
        {
            outlineminx = UPPERLIMIT;
            outlineminy = UPPERLIMIT;
            outlinemaxx = LOWERLIMIT;
            outlinemaxy = LOWERLIMIT;
            int di = 1;
            while (trackdata[di] != 0xffff)
            {
                di += 16;
                while (trackdata[di] != 0xfffe)
                {
                    if (trackdata[di] > outlinemaxx)
                        outlinemaxx = trackdata[di];
                    if (trackdata[di] < outlineminx)
                        outlineminx = trackdata[di];
                    if (trackdata[di + 1] > outlinemaxy)
                        outlinemaxy = trackdata[di + 1];
                    if (trackdata[di + 1] < outlineminy)
                        outlineminy = trackdata[di + 1];
                    di += 9;
                }
                // Steps past the 0xfffe; the records end at a 0xffff where the next header would
                // start.
                di++;
            }
            outlinesymbols();
            outline_drawtext();
        }

        /// <summary>
        /// Scales a size up with zoom, so that after drawline shrinks it with scalemx it keeps the
        /// same screen size. Zoom 3 is unchanged and each step doubles, so at zoom 5 an input of 50
        /// becomes 200, which scalemx turns back into 50. Integer division at zooms 1 and 2 drops
        /// the remainder, and zooms outside 1..9 return the value unchanged.
        /// </summary>
        private int mpyzoom(int ax)
        {
            if (zoom == 1)
            {
                return ax /= 4;
            }
            if (zoom == 2)
            {
                return ax /= 2;
            }
            if (zoom == 3)
            {
                return ax;
            }
            if (zoom == 4)
            {
                return ax *= 2;
            }
            if (zoom == 5)
            {
                return ax *= 4;
            }
            if (zoom == 6)
            {
                return ax *= 8;
            }
            if (zoom == 7)
            {
                return ax *= 16;
            }
            if (zoom == 8)
            {
                return ax *= 32;
            }
            if (zoom == 9)
            {
                return ax *= 64;
            }
            return ax;
        }

        /// <summary>
        /// Converts a board length to pixels as x*4 &gt;&gt; (zoom-1). Zoom 3 is one to one, zoom 9
        /// divides by 64 (6400 becomes 100) and zoom 1 multiplies by 4. A result of 0 is raised to
        /// 1 so thin lines stay visible, and the shift rounds negative values toward minus
        /// infinity.
        /// </summary>
        private int scalemx(int x)
        {
            x *= 4;
            x >>= (zoom - 1);
            if (x == 0) x = 1;
            return x;
        }

        /// <summary>
        /// Same formula, which drawline applies to coordinates after the view centre is subtracted,
        /// so a point exactly on the centre maps to 1 rather than 0.
        /// </summary>
        private int scalemxnonrad(int x)
        {
            x *= 4;
            x >>= (zoom - 1);
            if (x == 0) x = 1;
            return x;
        }

        /// <summary>
        /// Same formula again, used by grid for row positions.
        /// </summary>
        private int scalemy(int y)
        {
            y *= 4;
            y >>= (zoom - 1);
            if (y == 0) y = 1;
            return y;
        }

        /// <summary>
        /// Draws all tracks one layer at a time, starting at displaystartlayer and advancing by
        /// (layer + 1) &amp; alllayerkm1. The start layer is painted first and later layers paint
        /// over it, and the loop ends when the count returns to the start layer. Within a record
        /// each segment joins a point to the one 9 words on, taking its layer, flags and radius
        /// from that second point. Vias are drawn in a separate pass after all layers, so they land
        /// on top, and mode 3 adds the nettracks2 overlay.
        /// </summary>
        private void nettracks(PaintEventArgs e)
        {
            int di;
            drawonetracklayer = displaystartlayer;
            do
            {
                di = 1;
                while (trackdata[di] != 0xffff)
                {
                    int ebx = di;
                    di += 16;
                    hatch = 0;
                    // The hatch flag is read from the record's first segment and applies to all of
                    // its segments.
                    if ((trackdata[di + 9 + 2] & set13) != 0) hatch = 1;
                    do
                    {
                        // The low 8 bits of the flag word give the layer; set10 switches the
                        // segment to the error brush.
                        int eax = trackdata[di + 9 + 2] & 255;
                        if (eax == drawonetracklayer && layerenabled(eax) != 0)
                        {
                            radius = trackdata[di + 9 + 6];
                            tx1 = trackdata[di];
                            ty1 = trackdata[di + 1];
                            tx2 = trackdata[di + 9];
                            ty2 = trackdata[di + 1 + 9];
                            drawtrackcolor = colortable(trackdata[di + 9 + 2] & 255);
                            if ((trackdata[di + 2 + 9] & set10) != 0)
                                drawtrackcolor = errorbrush();
                            drawtrack(drawtrackcolor, radius, e);
                        }
                        di += 9;
                    } while (trackdata[di + 9] != 0xfffe);
                    // ebx still holds the record's start, where its 16-word header sits.
                    drawnetnames(ebx, e);
                    // Skips the final point and the 0xfffe to reach the next record.
                    di = di + 9 + 1;
                }
                drawonetracklayer = (drawonetracklayer + 1) & alllayerkm1;
            } while (drawonetracklayer != displaystartlayer);
            di = 1;
            while (trackdata[di] != 0xffff)
            {
                di += 16;
                drawvias(di, e);
                do
                {
                    di += 9;
                } while (trackdata[di] != 0xfffe);
                di++;
            }
            if (mode == 3) nettracks2(e);
        }

        /// <summary>
        /// Draws one track record again without any layer filter. startoftrack(trackmaxadd) gives
        /// its first point, and its header starts 16 words earlier. Hatch and the error brush come
        /// from the literal masks 0x2000 and 0x0400, and the record's net names, triangles and vias
        /// are drawn afterwards.
        /// </summary>
        private void nettracks2(PaintEventArgs e)
        {
            int edi = startoftrack(trackmaxadd);
            int ebx = edi - 16;
            hatch = 0;
            if ((trackdata[edi + 9 + 2] & 0x2000) != 0) hatch = 1;
            do
            {
                radius = trackdata[edi + 9 + 6];
                tx1 = trackdata[edi];
                ty1 = trackdata[edi + 1];
                tx2 = trackdata[edi + 9];
                ty2 = trackdata[edi + 1 + 9];
                drawtrackcolor = colortable(trackdata[edi + 9 + 2] & 0xff);
                if ((trackdata[edi + 2 + 9] & 0x0400) != 0)
                    drawtrackcolor = errorbrush();
                drawtrack(drawtrackcolor, radius, e);
                edi += 9;
            } while (trackdata[edi + 9] != 0xfffe);
            drawnetnames2(ebx, e);
            triangles(e);
            edi = startoftrack(trackmaxadd);
            drawvias(edi, e);
        }

        private void redraw()
        {
            this.Invalidate();
        }

        /// <summary>
        /// Draws a dashed white crosshair through the mouse position, with 25-pixel dashes every 50
        /// pixels out to the form's edges in all four directions.
        /// </summary>
        private void straightdraw(PaintEventArgs e)
        {
            for (int ax = mousemovex; ax <= this.Width; ax += 50)
            {
                simpledrawline(ax, mousemovey, ax + 25, mousemovey, 1, Brushes.White, e);
            }
            for (int ax = mousemovex; ax > 0; ax -= 50)
            {
                simpledrawline(ax, mousemovey, ax - 25, mousemovey, 1, Brushes.White, e);
            }
            for (int ax = mousemovey; ax <= this.Height; ax += 50)
            {
                simpledrawline(mousemovex, ax, mousemovex, ax + 25, 1, Brushes.White, e);
            }
            for (int ax = mousemovey; ax >= 0; ax -= 50)
            {
                simpledrawline(mousemovex, ax, mousemovex, ax - 25, 1, Brushes.White, e);
            }
        }

        /// <summary>
        /// Builds a new opaque brush from col, which holds red, green and blue bytes per entry, so
        /// entry 2 reads col[6..8]. Entry 128 returns cyan instead, but its table bytes are read
        /// first, so col must reach index 386.
        /// </summary>
        private Brush colortable(int ax)
        {
            byte red, green, blue;
            int edx = ax * 3;
            red = col[edx];
            green = col[edx + 1];
            blue = col[edx + 2];
            Color ecolor = Color.FromArgb(255, red, green, blue);
            SolidBrush efill = new SolidBrush(ecolor);
            if (ax != 128) return efill;
            Color functioncolour = Color.FromArgb(255, 0, 255, 255);
            SolidBrush functionfill = new SolidBrush(functioncolour);
            return functionfill;
        }

        /// <summary>
        /// Draws a round-ended line given in board units. Each point is shifted by middlex/middley,
        /// scaled with scalemxnonrad and offset by half the client size. For example, at zoom 3
        /// with middlex 30000 and ClientWidth 800, x 30100 lands at 500. The line is skipped when
        /// both ends lie beyond the same window edge by more than the width, and the ends are
        /// filled with circles only when the scaled width is above 3.
        /// </summary>
        private void drawline(int x1, int y1, int x2, int y2, int radius, Brush color,
            PaintEventArgs e)
        {
            radius = scalemx(radius);
            x1 -= middlex;
            y1 -= middley;
            x2 -= middlex;
            y2 -= middley;
            x1 = scalemxnonrad(x1);
            y1 = scalemxnonrad(y1);
            x2 = scalemxnonrad(x2);
            y2 = scalemxnonrad(y2);
            x1 += ClientWidth / 2;
            y1 += ClientHeight / 2;
            x2 += ClientWidth / 2;
            y2 += ClientHeight / 2;
            if (y1 + radius < 0 && y2 + radius < 0) return;
            if (y1 - radius > ClientHeight && y2 - radius > ClientHeight) return;
            if (x1 + radius < 0 && x2 + radius < 0) return;
            if (x1 - radius > ClientWidth && x2 - radius > ClientWidth) return;
            Pen epen = new Pen(color, (float)radius);
            e.Graphics.DrawLine(epen, x1, y1, x2, y2);
            if (radius > 3)
            {
                e.Graphics.FillEllipse(color, x1 - radius / 2, y1 - radius / 2, radius,
                    radius);
                e.Graphics.FillEllipse(color, x2 - radius / 2, y2 - radius / 2, radius,
                    radius);
            }
        }

        /// <summary>
        /// Outlines the LOWERLIMIT..UPPERLIMIT square in white, leaving the last corner pair in the
        /// shared x1..y2 fields.
        /// </summary>
        private void box(PaintEventArgs e)
        {
            x1 = LOWERLIMIT; y1 = LOWERLIMIT; x2 = LOWERLIMIT; y2 = UPPERLIMIT;
            drawline(x1, y1, x2, y2, 1, Brushes.White, e);
            x1 = LOWERLIMIT; y1 = UPPERLIMIT; x2 = UPPERLIMIT; y2 = UPPERLIMIT;
            drawline(x1, y1, x2, y2, 1, Brushes.White, e);
            x1 = UPPERLIMIT; y1 = UPPERLIMIT; x2 = UPPERLIMIT; y2 = LOWERLIMIT;
            drawline(x1, y1, x2, y2, 1, Brushes.White, e);
            x1 = UPPERLIMIT; y1 = LOWERLIMIT; x2 = LOWERLIMIT; y2 = LOWERLIMIT;
            drawline(x1, y1, x2, y2, 1, Brushes.White, e);
        }

        /// <summary>
        /// Draws grid dots every 100 board units, or every 1000 above zoom 4, where scaling shrinks
        /// the board more. Rows run downward, so the first row below the window ends the whole
        /// drawing, while within a row the first dot past the right edge ends that row. It measures
        /// the form's Width and Height rather than the client size, and it leaves x1 and y1
        /// changed.
        /// </summary>
        private void grid(PaintEventArgs e)
        {
            int steptonext, myy, myx, ecx;
            Pen epen = new Pen(Color.White, 4.0f);
            ecx = this.Width;
            myy = this.Height;
            if (gridonq == 0) return;
            if (zoom > 4) steptonext = 1000;
            else steptonext = 100;
            int halfecx = ecx / 2;
            x1 = LOWERLIMIT + steptonext;
            y1 = LOWERLIMIT + steptonext;
            do
            {
                myx = scalemy(y1 - middley);
                myx += (myy / 2);
                if (myx > myy) return;
                if (myx >= 0)
                {
                    do
                    {
                        int dotx = scalemx(x1 - middlex) + halfecx;
                        if (dotx > ecx) break;
                        if (dotx > 0)
                        {
                            e.Graphics.DrawLine(epen, dotx - 2, myx, dotx + 2, myx);
                        }
                        x1 += steptonext;
                    } while (x1 < UPPERLIMIT);
                }
                x1 = LOWERLIMIT + steptonext;
                y1 += steptonext;
            } while (y1 < UPPERLIMIT);
        }

        private void filedirclick(object sender, System.EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.InitialDirectory = drivestring + "pcbcad52\\";
            openFileDialog1.Filter = "PCB files |*.pcb";
            openFileDialog1.ShowDialog();
            this.Focus();
        }

        /// <summary>
        /// Loads a .pcb file. When systemempty returns 0, Form2 is shown first and a dr of 0
        /// cancels. The dialog repeats until a file with the .pcb extension is chosen or Cancel is
        /// pressed. After loading, the view is reset to zoom 9 centred on 30000, 30000.
        /// </summary>
        private void fileloadclick(object sender, System.EventArgs e)
        {
            changefunction0();
            bool proceed = true;
            if (systemempty() == 0)
            {
                Form2 newform2 = new Form2();
                newform2.ShowDialog();
                if (newform2.dr == 0) proceed = false;
            }
            while (proceed)
            {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();
                openFileDialog1.InitialDirectory = drivestring + "pcbcad52\\";
                openFileDialog1.Filter = "PCB files |*.pcb";
                if (Convert.ToString(openFileDialog1.ShowDialog()) == "Cancel")
                    break;
                schematicfname = openFileDialog1.FileName;
                if (getfileextension(schematicfname) != ".pcb") continue;
                commonload();
                resetcontrolz();
                loadref();
                loaddeflt();
                loadgerbernets();
                loadpp();
                loadnetnamesonq();
                ChangeFileExt(".pcb");
                zoom = 9;
                middlex = 30000; middley = 30000;
                adjustzoom();
                redraw();
                break;
            }
            this.Focus();
            kpreviousfileadd(schematicfname);
        }

        /// <summary>
        /// Saves the layout, and a nonzero result from commonsave stops before anything else is
        /// written. After the other save steps, the current file name is written character by
        /// character to drivestring + previousfname.
        /// </summary>
        private void filesaveclick(object sender, System.EventArgs e)
        {
            changefunction0();
            if (commonsave() != 0) return;
            resetcontrolz();
            savedeflt();
            savepp();
            savenetnamesonq();
            savegerbernets();
            ChangeFileExt(".pcb");
            int ebx;
            StreamWriter fsw = new StreamWriter(drivestring + previousfname);
            for (ebx = 0; ebx < schematicfname.Length; ebx++)
            {
                fsw.Write(schematicfname[ebx]);
            }
            fsw.Close();
            redraw();
            this.Focus();
            kpreviousfileadd(schematicfname);
        }

        /// <summary>
        /// Clears the layout only when systemempty reports content and Form7 returns a nonzero dr.
        /// Zoom is set to 4 whichever way the dialog ends.
        /// </summary>
        private void filenewclick(object sender, System.EventArgs e)
        {
            changefunction0();
            if (systemempty() != 1)
            {
                Form7 newform = new Form7();
                newform.ShowDialog();
                if (newform.dr != 0)
                {
                    clearlot();
                    resetcontrolz();
                }
            }
            zoom = 4;
            redraw();
        }

        /// <summary>
        /// Appends another .pcb file's symbols, tracks, text and library entries to the current
        /// arrays. The file holds six sections, each a 32-bit word count stored as low then high
        /// 16-bit half, followed by that many 16-bit words; the third and fifth are skipped. A
        /// first pass only checks that each appended section stays under 750000 words. The file is
        /// then reopened and each section copied starting at the array's end marker. Clashing
        /// symbol references and identical net names in the merged part are then renumbered, and
        /// the loop exits after one merge.
        /// </summary>
        private void filemergeclick(object sender, System.EventArgs e)
        {
            changefunction0();
            while (true)
            {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();
                openFileDialog1.InitialDirectory = drivestring + "pcbcad52\\";
                openFileDialog1.Filter = "PCB files |*.pcb";
                if (Convert.ToString(openFileDialog1.ShowDialog()) == "Cancel")
                    break;
                schematicfname = openFileDialog1.FileName;
                if (getfileextension(schematicfname) != ".pcb") continue;
                copymaintozero();
                System.IO.FileStream fileStream = new FileStream(schematicfname, FileMode.Open,
                    FileAccess.Read);
                BinaryReader binReader = new BinaryReader(fileStream);
                int edi, eax, ecx;
                ushort ushortvalue;
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx = ushortvalue;
                ushortvalue = (ushort)binReader.ReadInt16();
                // Example: halves 0x0010 then 0x0001 give 16 + 65536 = 65552 words; a high half of
                // 0x8000 or more makes the int negative, which the room check rejects.
                ecx += (ushortvalue * 65536);
                edi = 1;
                while (symboldata[edi] != 0xffff)
                    edi = fulldioversymbol(edi);
                edi++;
                edi += ecx;
                if (ecx < 0 || edi > 750000)
                {
                    MessageBox.Show("No room to merge symbol.", "Merge");
                    fileStream.Close(); break;
                }
                while (ecx != 0)
                {
                    ushortvalue = (ushort)binReader.ReadInt16();
                    ecx--;
                }
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx = ushortvalue;
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx += (ushortvalue * 65536);
                edi = 1;
                while (trackdata[edi] != 0xffff) edi++;
                edi++;
                edi += ecx;
                if (ecx < 0 || edi > 750000)
                {
                    MessageBox.Show("No room to merge track.", "Merge");
                    fileStream.Close(); break;
                }
                while (ecx != 0)
                {
                    ushortvalue = (ushort)binReader.ReadInt16();
                    ecx--;
                }
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx = ushortvalue;
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx += (ushortvalue * 65536);
                while (ecx != 0)
                {
                    ushortvalue = (ushort)binReader.ReadInt16();
                    ecx--;
                }
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx = ushortvalue;
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx += (ushortvalue * 65536);
                edi = 1;
                while (textdata[edi] != 0xffff)
                {
                    edi += 6;
                    edi = textdatapast255(edi);
                }
                edi += 2;
                edi += ecx;
                if (ecx < 0 || edi > 750000)
                {
                    MessageBox.Show("No room to merge text.", "Merge");
                    fileStream.Close(); break;
                }
                while (ecx != 0)
                {
                    ushortvalue = (ushort)binReader.ReadInt16();
                    ecx--;
                }
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx = ushortvalue;
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx += (ushortvalue * 65536);
                while (ecx != 0)
                {
                    ushortvalue = (ushort)binReader.ReadInt16();
                    ecx--;
                }
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx = ushortvalue;
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx += (ushortvalue * 65536);
                edi = 1;
                while (slibrary[edi] != 0xffff)
                    edi = fulldioverschem(edi);
                edi++;
                edi += ecx;
                if (ecx < 0 || edi > 750000)
                {
                    MessageBox.Show("No room to merge text.", "Merge");
                    fileStream.Close(); break;
                }
                while (ecx != 0)
                {
                    ushortvalue = (ushort)binReader.ReadInt16();
                    ecx--;
                }
                fileStream.Close();
                // Second pass: the file is read again from the start, this time copying the kept
                // sections instead of skipping them.
                fileStream = new FileStream(schematicfname, FileMode.Open, FileAccess.Read);
                binReader = new BinaryReader(fileStream);
                edi = 1;
                while (symboldata[edi] != 0xffff)
                    edi = fulldioversymbol(edi);
                // Marks where the appended symbols begin, so the renumbering below can tell
                // existing symbols (before it) from merged ones (from it on).
                mergesymbolsaddress = edi;
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx = ushortvalue;
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx += (ushortvalue * 65536);
                if (ecx < 0 || edi + ecx > 750000)
                {
                    MessageBox.Show("No room to merge symbol.", "Merge");
                    fileStream.Close(); break;
                }
                while (ecx != 0)
                {
                    ushortvalue = (ushort)binReader.ReadInt16();
                    symboldata[edi] = ushortvalue;
                    edi++;
                    ecx--;
                }
                edi = 1;
                while (trackdata[edi] != 0xffff) edi++;
                // Marks where the appended tracks begin, for the net-name check below.
                mergetrackaddress = edi;
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx = ushortvalue;
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx += (ushortvalue * 65536);
                if (ecx < 0 || edi + ecx > 750000)
                {
                    MessageBox.Show("No room to merge track.", "Merge");
                    fileStream.Close(); break;
                }
                while (ecx != 0)
                {
                    ushortvalue = (ushort)binReader.ReadInt16();
                    trackdata[edi] = ushortvalue;
                    edi++;
                    ecx--;
                }
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx = ushortvalue;
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx += (ushortvalue * 65536);
                while (ecx != 0)
                {
                    ushortvalue = (ushort)binReader.ReadInt16();
                    ecx--;
                }
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx = ushortvalue;
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx += (ushortvalue * 65536);
                edi = 1;
                while (textdata[edi] != 0xffff)
                {
                    edi += 6;
                    edi = textdatapast255(edi);
                }
                if (ecx < 0 || edi + ecx > 750000)
                {
                    MessageBox.Show("No room to merge text.", "Merge");
                    fileStream.Close(); break;
                }
                while (ecx != 0)
                {
                    ushortvalue = (ushort)binReader.ReadInt16();
                    textdata[edi] = ushortvalue;
                    edi++;
                    ecx--;
                }
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx = ushortvalue;
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx += (ushortvalue * 65536);
                while (ecx != 0)
                {
                    ushortvalue = (ushort)binReader.ReadInt16();
                    ecx--;
                }
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx = ushortvalue;
                ushortvalue = (ushort)binReader.ReadInt16();
                ecx += (ushortvalue * 65536);
                edi = 1;
                while (slibrary[edi] != 0xffff)
                    edi = fulldioverschem(edi);
                if (ecx < 0 || edi + ecx > 750000)
                {
                    MessageBox.Show("No room to merge text.", "Merge");
                    fileStream.Close(); break;
                }
                while (ecx != 0)
                {
                    ushortvalue = (ushort)binReader.ReadInt16();
                    slibrary[edi] = ushortvalue;
                    edi++;
                    ecx--;
                }
                fileStream.Close();
                edi = 1;
                // For each existing symbol, every merged symbol whose words 7 and 8 both match
                // gets a new word 7 from GETUNIQUESYMBOLREFDX. REDOTRACKREF receives the existing
                // word 7, word 8 and the new value.
                while (edi != mergesymbolsaddress)
                {
                    int edx;
                    int esi = mergesymbolsaddress;
                    while (symboldata[esi] != 0xffff)
                    {
                        if (symboldata[edi + 7] == symboldata[esi + 7] &&
                            symboldata[edi + 8] == symboldata[esi + 8])
                        {
                            edx = GETUNIQUESYMBOLREFDX(symboldata[edi + 8]);
                            ecx = symboldata[edi + 8];
                            eax = symboldata[edi + 7];
                            REDOTRACKREF(eax, ecx, edx);
                            symboldata[esi + 7] = edx;
                        }
                        esi = fulldioversymbol(esi);
                    }
                    edi = fulldioversymbol(edi);
                }
                edi = 1;
                // For each existing track record whose 16-word header is "NET" followed by 13
                // words that c0_9q accepts, each merged record with an identical header gets a
                // fresh header copied from netnamenumber after getnextnetname.
                while (edi != mergetrackaddress)
                {
                    bool isnet = trackdata[edi] == 'N' && trackdata[edi + 1] == 'E' &&
                        trackdata[edi + 2] == 'T';
                    ecx = 1;
                    while (isnet && ecx <= 13)
                    {
                        if (c0_9q(trackdata[edi + 3 + ecx - 1]) == 0)
                            isnet = false;
                        ecx++;
                    }
                    if (isnet)
                    {
                        int esi = mergetrackaddress;
                        while (trackdata[esi] != 0xffff)
                        {
                            bool same = trackdata[esi] == 'N' && trackdata[esi + 1] == 'E' &&
                                trackdata[esi + 2] == 'T';
                            ecx = 1;
                            while (same && ecx <= 13)
                            {
                                if (c0_9q(trackdata[esi + ecx + 3 - 1]) == 0)
                                    same = false;
                                ecx++;
                            }
                            int ebx = edi;
                            eax = esi;
                            ecx = 1;
                            while (same && ecx <= 16)
                            {
                                if (trackdata[ebx] != trackdata[eax]) same = false;
                                ebx++;
                                eax++;
                                ecx++;
                            }
                            if (same)
                            {
                                getnextnetname();
                                eax = esi;
                                ecx = 1;
                                while (ecx <= 16)
                                {
                                    trackdata[eax] = netnamenumber[ecx - 1];
                                    eax++;
                                    ecx++;
                                }
                            }
                            // Skips the header and the 9-word points up to the 0xfffe to reach the
                            // next merged record.
                            esi += 16;
                            while (trackdata[esi] != 0xfffe) esi += 9;
                            esi++;
                        }
                    }
                    edi += 16;
                    while (trackdata[edi] != 0xfffe) edi += 9;
                    edi++;
                }
                REMOVEDOUBLESYMBOLS();
                lineuptracks();
                break;
            }
            // Runs after Cancel and after a failed room check too, leaving no current file name in
            // every case.
            schematicfname = "";
            adjustzoom();
            redraw();
            this.Focus();
        }

        private void librariesclick(object sender, System.EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.InitialDirectory = drivestring + "pcbcad52\\";
            openFileDialog1.Filter = "Library files |*.plb";
            openFileDialog1.ShowDialog();
            this.Focus();
        }

        /// <summary>
        /// Draws the text record at ebx, with its origin in words 0 and 1 and flags in word 2. The
        /// flags keep the colour entry in the low 8 bits, plus 0x2000 for hatch, 0x0800 for flip
        /// and 0x0400 to force yellow. Word 3 is the size, word 4 the angle and word 5 the width.
        /// Characters follow from word 6 up to a 0xff, each advancing textx by divsize(200).
        /// </summary>
        private void drawonetext(int ebx, PaintEventArgs e)
        {
            hatch = 0;
            if ((textdata[ebx + 2] & 0x2000) != 0) hatch = 1;
            thistextflip = 0;
            if ((textdata[ebx + 2] & 0x0800) != 0) thistextflip = 1;
            thistexthatch = 0;
            if ((textdata[ebx + 2] & 0x0400) != 0) thistexthatch = 1;
            int eax = textdata[ebx + 2] & 0xff;
            thistextcolor = colortable(eax);
            if (thistexthatch == 1) thistextcolor = Brushes.Yellow;
            textx = textdata[ebx];
            texty = textdata[ebx + 1];
            orgtextx = textdata[ebx];
            orgtexty = textdata[ebx + 1];
            toriginx1 = textdata[ebx];
            toriginy1 = textdata[ebx + 1];
            thistextwidth = textdata[ebx + 5];
            thistextsize = textdata[ebx + 3];
            tangle1 = textdata[ebx + 4];
            tangle2 = 0d;
            ebx += 6;
            while (textdata[ebx] != 0xff)
            {
                textchar(textdata[ebx], e);
                textx += divsize(200);
                ebx++;
            }
        }

        /// <summary>
        /// Draws the origin as a yellow cross about 50 pixels each way and 4 thick at any zoom.
        /// mpyzoom enlarges both sizes by the factor that drawline's scaling removes, with small
        /// rounding at zooms 1 and 2.
        /// </summary>
        private void redrawdisplayorigin(PaintEventArgs e)
        {
            int ax;
            int ay = mpyzoom(4);
            ax = mpyzoom(50);
            drawline(originx + ax, originy, originx - ax, originy, ay, Brushes.Yellow, e);
            drawline(originx, originy + ax, originx, originy - ax, ay, Brushes.Yellow, e);
        }
    }
}
