/*
 * Holds editing, saving and routing helpers of Form1 that work on flat word arrays ended by a
 * 65535 marker: symboldata, trackdata (a 16-word name per track, then 9-word vertices, then
 * 65534), textdata, slibrary and pourdata. The symbol, track and library helpers scan or rewrite
 * these arrays in place, and commonsave writes them as counted ushort sections to a .pcb file with
 * a .pour companion. twolines walks line1 with Bresenham steps; for each point, zlines stores it
 * in px1/py1 and zlines2 walks line2, asking tracktwopoints about each of its points. The
 * void-sign methods step two positions outward from routex or routey, record each side's outcome
 * in VOIDFLAGS, and compare detours with zz_DECIDEX or zz_decidey. Many methods pass data through
 * shared fields such as the line1/line2 endpoints, COMBINEDCX and the route positions rather than
 * through parameters.
 */
namespace britefen
{
    #region

    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    #endregion

    /// <summary>
    ///     Summary description for Form1.
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// Finds the smallest value of 1 or more that no symbol with offset-8 word bx holds at
        /// offset 7. Each hit bumps takeaway and restarts the scan from the first symbol. For
        /// example, if two symbols with reference bx hold 2 and 1 in that order, the first pass
        /// hits 1 and bumps to 2, the second pass hits 2 and bumps to 3, and the third pass finds
        /// nothing and returns 3.
        /// </summary>
        private int GETUNIQUESYMBOLREFDX(int bx)
        {
            /*
            symboldata contains entire schematic symbols.
            Returns the lowest id not yet used by a symbol with reference bx.
            */
            int takeaway, bp, c;
            takeaway = 1;
            // Symbols start at index 1, and fulldioversymbol advances bp from one symbol's start
            // to the next.
            bp = 1;
            while (symboldata[bp] != 65535)
            {
                if (bx == symboldata[bp + 8] && takeaway == symboldata[bp + 7])
                {
                    takeaway++;
                    // The restart is needed because a symbol already passed may hold the new
                    // takeaway value.
                    bp = 1;
                    continue;
                }

                bp = fulldioversymbol(bp);
            }

            c = takeaway;
            return c;
        }

        /// <summary>
        /// Rewrites vertex references in every track from mergetrackaddress up to the 65535
        /// terminator. Any vertex whose offset-3 low byte equals bx and whose offset-4 word equals
        /// ax gets offset 4 set to dx. Tracks stored before mergetrackaddress are left untouched,
        /// so mergetrackaddress must point at the start of a track's name.
        /// </summary>
        private void REDOTRACKREF(int ax, int bx, int dx)
        {
            int bp, c;
            bp = mergetrackaddress; //track index of vertex
            while(true)
            {
                c = trackdata[bp];
                if(!(c == 65535))
                {
                    bp += 16; //skips the track name
                    do
                    {
                        // Only the low byte takes part in the match, so any upper bits in that
                        // word never block a rewrite.
                        c = trackdata[bp + 3] & 255; //check vertex path
                        if (c == bx && ax == trackdata[bp + 4]) trackdata[bp + 4] = dx;
                        bp += 9;
                        c = trackdata[bp];
                    } while (!(c == 65534));
                    
                    // Steps past the track's 65534 marker onto the next track's name or the 65535
                    // end of the list.
                    bp++; //has completed path
                }
                    
                else
                    break; //return
            }
        }

        /// <summary>
        /// Removes repeated library entries whose names match. Names are read from offset
        /// schdefdatawidth up to a 255 word. Each entry in turn is compared with every other entry.
        /// On a match, the entry found at bp is overwritten by sliding all later entries down, and
        /// the whole search restarts from the first entry. For example, with entries A, B, A, the
        /// first A meets the third A, which is removed; the rerun finds no match and returns once
        /// takeaway reaches the 65535 terminator.
        /// </summary>
        private void REMOVEDOUBLESYMBOLS()
        {
            bool looping = true;
            while(looping)
            {
                looping = false;
                int bp,
                    takeaway,
                    c,
                    ax,
                    dx,
                    di6;
                bool same;

                takeaway = 1;
                while (!looping)
                {
                    if (slibrary[takeaway] == 65535) return;
                    bp = 1;
                    while (slibrary[bp] != 65535)
                    {
                        // ax and dx point at the first name words of the two entries being
                        // compared.
                        ax = takeaway + schdefdatawidth;
                        dx = bp + schdefdatawidth;
                        same = false;

                        if (ax != dx) //a symbol is not compared with itself
                        {
                            //looping until the names differ or end together
                            while (slibrary[ax] == slibrary[dx])
                            {
                                c = slibrary[ax];
                                ax++;
                                dx++;
                                if (c == 255)
                                {
                                    same = true;
                                    break;
                                }
                            }
                        }

                        if (!same)
                        {
                            bp = fulldioverschem(bp); //advances sch for next symbols
                            continue;
                        }

                        //removes the symbol at bp by moving the following symbols down
                        takeaway = bp;
                        takeaway = fulldioverschem(takeaway);
                        while (slibrary[takeaway] != 65535)
                        {
                            // The copy walks one entry section by section: the header words, the
                            // name up to 255, a run copied through its own 65535, then three
                            // 65535-ended lists of records. This layout has to agree with how
                            // fulldioverschem skips an entry, or the compacted list loses
                            // alignment.
                            for (di6 = 1; di6 <= schdefdatawidth; di6++)
                            {
                                slibrary[bp] = slibrary[takeaway];
                                takeaway++;
                                bp++;
                            }

                            do
                            {
                                c = slibrary[takeaway];
                                slibrary[bp] = c;
                                takeaway++;
                                bp++;
                            } while (c != 255);

                            do
                            {
                                c = slibrary[takeaway];
                                slibrary[bp] = c;
                                takeaway++;
                                bp++;
                            } while (c != 65535);

                            // These records are six words plus a 255-ended string each.
                            while (slibrary[takeaway] != 65535)
                            {
                                for (di6 = 1; di6 <= 6; di6++)
                                {
                                    slibrary[bp] = slibrary[takeaway];
                                    takeaway++;
                                    bp++;
                                }

                                do
                                {
                                    c = slibrary[takeaway];
                                    slibrary[bp] = c;
                                    takeaway++;
                                    bp++;
                                } while (c != 255);
                            }

                            // Writes the list's 65535 closer itself, then skips the source's copy
                            // of it.
                            slibrary[bp] = 65535;
                            takeaway++;
                            bp++;
                            while (slibrary[takeaway] != 65535)
                            {
                                // These records are a fixed six words each, with no string.
                                for (di6 = 1; di6 <= 6; di6++)
                                {
                                    slibrary[bp] = slibrary[takeaway];
                                    takeaway++;
                                    bp++;
                                }
                            }

                            slibrary[bp] = 65535;
                            takeaway++;
                            bp++;
                            while (slibrary[takeaway] != 65535)
                            {
                                // These records are ten words plus a 255-ended string each.
                                for (di6 = 1; di6 <= 10; di6++)
                                {
                                    slibrary[bp] = slibrary[takeaway];
                                    takeaway++;
                                    bp++;
                                }

                                do
                                {
                                    c = slibrary[takeaway];
                                    slibrary[bp] = c;
                                    takeaway++;
                                    bp++;
                                } while (c != 255);
                            }

                            slibrary[bp] = 65535;
                            takeaway++;
                            bp++;
                        }

                        // Ends the shortened list after the last moved entry; words beyond the new
                        // terminator keep their old values.
                        slibrary[bp] = 65535;
                        // Entry positions have moved, so the scan restarts from the first entry
                        // rather than continuing with stale pointers.
                        looping = true;
                        break;
                    }

                    // No duplicate was found for this entry, so the next entry becomes takeaway.
                    if(!looping)
                        takeaway = fulldioverschem(takeaway);
                }
            }
        }

        /// <summary>
        /// Returns 1 for character codes 48 to 57 ('0' to '9') and 0 for any other code.
        /// </summary>
        private int
            c0_9q(int ax) //checks the key is a digit 0-9
        {
            int
                di;

            di = 1;
            if (ax < 48 || ax > 57) di = 0;
            return di;
        }

        /// <summary>
        /// Scans the 9-word vertices of one track, starting at ubackadd and stopping at its 65534
        /// marker. Returns 1 if a vertex has dx at offset 0 and cx at offset 1, otherwise 0.
        /// ubackadd must point at the track's first vertex, or the 9-word stride falls out of step.
        /// </summary>
        private int
            cleardxcxhittrackq(int dx, int cx)
        {
            int ax, bp, di;
            bp = ubackadd;
            do
            {
                ax = trackdata[bp];
                if (ax == 65534)
                {
                    di = 0;
                    break;
                }

                if (dx == ax && trackdata[bp + 1] == cx)
                {
                    di = 1;
                    break;
                }

                bp += 9;
            } while (true);

            return di;
        }

        /// <summary>
        /// Wider form of the vertex hit test. It reads the 16-word name stored just before
        /// ubackadd, then searches every track in trackdata with that same name, not only the one
        /// at ubackadd. Returns 1 at the first vertex matching dxx and cxx, otherwise 0.
        /// </summary>
        private int
            cleardxcxhittrackq2006(int dxx, int cxx)
        {
            int bp, di;
            di = 0;
            bp = ubackadd - 16;
            string name = "";

            int i = 0;
            // Each of the 16 name words becomes one char, so two names are equal only if all 16
            // words match.
            while (i <= 15)
            {
                name = name + (char)trackdata[bp];
                bp++;
                i++;
            }

            string namecompare = "";
            bp = 1;
            while (di == 0)
            {
                // Reaching the 65535 end of the list without a hit leaves di at 0.
                if (trackdata[bp] == 65535)
                {
                    break;
                }

                namecompare = "";
                int k;
                for (k = 0; k <= 15; k++)
                {
                    namecompare = namecompare + (char)trackdata[bp];
                    bp++;
                }

                if (name != namecompare)
                {
                    while (trackdata[bp] != 65534) bp += 9;
                    bp++;
                    continue;
                }

                //now check dx and cx match in the track with the same name
                while (trackdata[bp] != 65534)
                {
                    if (trackdata[bp] == dxx && trackdata[bp + 1] == cxx)
                    {
                        di = 1;
                        break;
                    }

                    bp += 9;
                }

                // After a hit, di is 1, so the outer loop ends here with bp no longer needed.
                bp++;
            }

            return di;
        }

        /// <summary>
        /// Mirrors an offset when eSYMBOLFLIPPEDq is nonzero; for example, 250 becomes -250, and 0
        /// stays 0.
        /// </summary>
        private int
            eNEGDXIFSFLIPPED(int dx)
        {
            if (eSYMBOLFLIPPEDq != 0) dx = -dx;
            return dx;
        }

        /// <summary>
        /// Returns the text from the last '.' to the end, dot included and in lower case, or an
        /// empty string when there is no dot. For example, "Board.V2.PCB" gives ".pcb".
        /// </summary>
        private string getfileextension(string ext) //ext = schematic file name
        {
            string f;
            int di;
            int lastdot;

            lastdot = -1; //-1
            for (di = 0; di <= ext.Length - 1; di++)
                if (ext[di] == '.')
                    lastdot = di;
            if (lastdot == -1) return ""; //file name without extension
            f = "";
            for (di = lastdot; di <= ext.Length - 1; di++)
                f += ext[di].ToString();
            f = f.ToLower();
            return f;
        }

        /// <summary>
        /// Asks for a .pcb name and saves. Cancelling returns 1, and a name with any other
        /// extension reopens the dialog. Each section is written as a 32-bit word count split into
        /// two ushorts (low, then high), followed by that many words from index 1. The sections go
        /// symbols, tracks, empty, text, empty, netlist. Pour data then goes to a .pour file of the
        /// same base name. Returns 0 after both files are written.
        /// </summary>
        private int
            commonsave()
        {

            int bp, di, value;
            SaveFileDialog saveFileDialog1;
            FileStream fileStream1;
            BinaryWriter binaryWriter1;

            FileStream fileStream2;
            BinaryWriter binaryWriter2;
            while (true)
            {
                saveFileDialog1 = new SaveFileDialog();
                saveFileDialog1.InitialDirectory = drivestring + "pcbcad52\\";
                saveFileDialog1.Filter = "PCB files |*.pcb";
                saveFileDialog1.FileName = schematicfname;
                if (Convert.ToString(saveFileDialog1.ShowDialog()) !=
                    "OK") //// Get the name, extension of the file to save.
                {
                    return 1;
                }

                schematicfname = saveFileDialog1.FileName;
                if (getfileextension(schematicfname) !=
                    ".pcb") //file must be a .pcb
                    continue;
                break;
            }

            fileStream1 = new FileStream(schematicfname, FileMode.Create,
                FileAccess.Write);
            binaryWriter1 = new BinaryWriter(fileStream1);
            //symbols
            for (di = 1; symboldata[di] != 65535; di = fulldioversymbol(di))
            {
                ;
            }

            // Adding one makes the count cover the terminator and the word after it. For example,
            // a terminator at 21 gives a count of 22, and words 1 to 22 are written.
            di++;
            // The count is split as di % 65536 then di / 65536; for example, 70000 is written as
            // 4464, then 1.
            binaryWriter1.Write((ushort)(di % 65536));
            binaryWriter1.Write((ushort)(di / 65536));
            for (bp = 1; bp <= di; bp++)
            {
                value = symboldata[bp];
                binaryWriter1.Write((ushort)value);
            }

            //tracks
            for (di = 1; trackdata[di] != 65535; di++)
            {
                ;
            }

            di++;
            binaryWriter1.Write((ushort)(di % 65536));
            binaryWriter1.Write((ushort)(di / 65536));
            for (bp = 1; bp <= di; bp++)
            {
                value = trackdata[bp];
                binaryWriter1.Write((ushort)value);
            }

            //empty section
            di = 1;
            binaryWriter1.Write((ushort)(di % 65536));
            binaryWriter1.Write((ushort)(di / 65536));
            binaryWriter1.Write((ushort)65535);

            //text
            for (di = 1; textdata[di] != 65535; di = textdatapast255(di))
            {
                di += 6;
            }

            di++;
            binaryWriter1.Write((ushort)(di % 65536));
            binaryWriter1.Write((ushort)(di / 65536));
            for (bp = 1; bp <= di; bp++)
            {
                value = textdata[bp];
                binaryWriter1.Write((ushort)value);
            }

            //empty section
            di = 1;
            binaryWriter1.Write((ushort)(di % 65536));
            binaryWriter1.Write((ushort)(di / 65536));
            binaryWriter1.Write((ushort)65535);

            //netlist
            for (di = 1; slibrary[di] != 65535; di = fulldioverschem(di))
            {
                ;
            }

            di++;
            binaryWriter1.Write((ushort)(di % 65536));
            binaryWriter1.Write((ushort)(di / 65536));
            for (bp = 1; bp <= di; bp++)
            {
                value = slibrary[bp];
                binaryWriter1.Write((ushort)value);
            }

            binaryWriter1.Close();
            fileStream1.Close();
            // Writes the pour file beside the .pcb by switching schematicfname's extension. It is
            // switched back at the end, so schematicfname names the .pcb again on return.
            ChangeFileExt(".pour");
            fileStream2 = new FileStream(schematicfname, FileMode.Create,
                FileAccess.Write);
            binaryWriter2 = new BinaryWriter(fileStream2);
            // Pour records are 21 words each. di stops on the terminator itself with no extra
            // step, so for two records (words 1 to 42) the count is 43 and words 1 to 43 are
            // written.
            for (di = 1; pourdata[di] != 65535;)
                di += 21;
            binaryWriter2.Write((ushort)(di % 65536));
            binaryWriter2.Write((ushort)(di / 65536));
            for (bp = 1; bp <= di; bp++)
            {
                value = pourdata[bp];
                binaryWriter2.Write((ushort)value);
            }

            binaryWriter2.Close();
            fileStream2.Close();
            ChangeFileExt(".pcb");
            return 0; //successful save
        }

        /// <summary>
        /// Writes netnamesonq through the BinaryWriter overload for its type into a file with the
        /// .netnamesonq extension. schematicfname still carries that extension after return, so a
        /// caller that needs the .pcb name must change it back.
        /// </summary>
        private int
            savenetnamesonq()
        {
            FileStream fileStream1;
            BinaryWriter binaryWriter1;
            ChangeFileExt(".netnamesonq");
            fileStream1 = new FileStream(schematicfname, FileMode.Create,
                FileAccess.Write);
            binaryWriter1 = new BinaryWriter(fileStream1);
            binaryWriter1.Write(netnamesonq);
            binaryWriter1.Close();
            fileStream1.Close();
            return 0;
        }

        /// <summary>
        /// Same sign flip as eNEGDXIFSFLIPPED, but governed by SYMBOLFLIPPEDq.
        /// </summary>
        private int
            NEGDXIFSFLIPPED(int ax)
        {
            if (SYMBOLFLIPPEDq != 0) ax = -ax;
            return ax;
        }

        /// <summary>
        /// Draws an X centred on (dx, cx): one diagonal from (dx-b, cx-b) to (dx+b, cx+b) and one
        /// from (dx-b, cx+b) to (dx+b, cx-b), where b is divsize(100). The shared fields x1, y1,
        /// xx1, yy1 and the others are overwritten along the way.
        /// </summary>
        private void drawcrossdxcx(Brush ax, int dx, int cx, PaintEventArgs e) //draws a cross at dx, cx
        {
            int bales;
            bales = divsize(100);
            x1 = dx - bales;
            x2 = bales + dx;
            y1 = cx - bales;
            y2 = cx + bales;
            xx1 = dx - bales;
            xx2 = dx + bales;
            yy1 = cx + bales;
            yy2 = cx - bales;
            
            // The 10-wide black strokes go down first so the 5-wide strokes in brush ax sit on
            // top, leaving a black outline; reversing the order would hide the colour.
            drawline(x1, y1, x2, y2, 10, System.Drawing.Brushes.Black, e);
            drawline(xx1, yy1, xx2, yy2, 10, System.Drawing.Brushes.Black, e);
            drawline(x1, y1, x2, y2, 5, ax, e);
            drawline(xx1, yy1, xx2, yy2, 5, ax, e);
        }

        /// <summary>
        /// Squares in double so values such as 50000, whose square exceeds the int range, do not
        /// overflow. The result is truncated: (3,4) gives 5, and (1,1) gives 1.414, returned as 1.
        /// </summary>
        private int
            doublehypot(int ax, int bx)
        {
            double sa, sb;
            sa = ax;
            sb = bx;
            sa = sa * sa + sb * sb;
            double hypotenuse = Math.Sqrt(sa);
            return (int)hypotenuse;
        }

        /// <summary>
        /// Writes entries 0 through alllayerkm2 inclusive of powerplanenets (alllayerkm2 + 1
        /// values) to a .gerbernets file. schematicfname keeps that extension after return.
        /// </summary>
        private void
            savegerbernets()
        {
            FileStream fileStream1;
            BinaryWriter binaryWriter1;
            int i;
            ChangeFileExt(".gerbernets");
            fileStream1 = new FileStream(schematicfname, FileMode.Create,
                FileAccess.Write);
            binaryWriter1 = new BinaryWriter(fileStream1);
            for (i = 0; i <= alllayerkm2;
                i++)
                binaryWriter1.Write(powerplanenets[i]);
            binaryWriter1.Close();
            fileStream1.Close();
            return;
        }

        /// <summary>
        /// Returns 1 when dx lies within line1x1 plus or minus (bp + COMBINEDCX) and cx within
        /// line1y1 plus or minus (bpp + COMBINEDCX), edges included; otherwise returns 0. The
        /// parameter cx is reused to hold the result. For example, with line1x1 = 1000, COMBINEDCX
        /// = 50 and bp = 20, the x window is 930 to 1070.
        /// </summary>
        private int zz_AUTWOPOINTS(int cx, int dx, int bp, int bpp)
        {
            int ax;
            int bx;
            bp += COMBINEDCX;
            bx = line1x1;
            ax = bx - bp;
            bx += bp;
            if (ax > dx || dx > bx)
            {
                /*  AUTWOPOINTSF1  */
                cx = 0;
            }
            else
            {
                bpp += COMBINEDCX;
                bx = line1y1;
                ax = bx - bpp;
                bx += bpp;
                if (ax <= cx && cx <= bx)
                    cx = 1;
                else
                    cx = 0;
            }

            return cx;
        }

        /// <summary>
        /// Tests whether line2 passes near line1's start point. zz_MANIPULATE first orders line2 so
        /// the walk begins at its end closer to line1's start. Then a square of half-width
        /// COMBINEDCX + line2radius around (line1x1, line1y1) is built, and line2 is walked point
        /// by point until one falls inside (returns 1) or the end is passed (returns 0). COMBINEDCX
        /// is used as it stands, so it must already hold the current radii and clearance.
        /// </summary>
        private int zz_AUTWOLINES()
        {
            int ax, bx, cx, dx, si, di;
            zz_MANIPULATE();
            ax = COMBINEDCX + line2radius;
            B1MAXX = line1x1 + ax;
            b1minx = line1x1 - ax;
            B1MAXY = line1y1 + ax;
            B1MINY = line1y1 - ax;
            di = 0;
            cx = line2y1;
            dx = line2x1;
            ax = Math.Abs(dx - line2x2);
            bx = Math.Abs(cx - line2y2);
            line2INCX = 1;
            if (dx >= line2x2) line2INCX = -1;
            line2INCY = 1;
            if (cx >= line2y2) line2INCY = -1;
            // Bresenham steps along the axis with the larger change. si counts major+1 points so
            // both ends are tested. di gathers the minor change each step and moves the minor axis
            // once it reaches the major change.
            if (ax < bx)
            {
                si = bx + 1;
                do
                {
                    //point of line2 inside the box around line1 start
                    if (dx >= b1minx && cx >= B1MINY && dx <= B1MAXX && cx <= B1MAXY) return 1;
                    cx += line2INCY;
                    di += ax;
                    if (di >= bx)
                    {
                        di -= bx;
                        dx += line2INCX;
                    }

                    si--;
                } while (si != 0);

                return 0;
            }

            si = ax + 1;
            do
            {
                if (dx >= b1minx && cx >= B1MINY && dx <= B1MAXX && cx <= B1MAXY) return 1;
                dx += line2INCX;
                di += bx;
                if (di >= ax)
                {
                    di -= ax;
                    cx += line2INCY;
                }

                si--;
            } while (si != 0);

            return 0;
        }

        /// <summary>
        /// Clears segerrorq, then sets it to 1 if the two tracks come closer than their widths plus
        /// compclearance. When tracksexactlyq returns nonzero, the test is skipped and segerrorq
        /// stays 0. A cheap bounding-box test on x, then on y, rejects far-apart pairs; only
        /// overlapping pairs have each point of line1 checked against line2 through zlines.
        /// </summary>
        private void twolines() //bresenham's line
        {
            int ax, bx, cx, dx, si, di, cx2, dx2;
            segerrorq = 0;
            if (tracksexactlyq() != 0) return;

            si = compclearance;
            ax = line1radius;
            // A nonzero shape doubles the reach used for the bounding box.
            if (line1shape != 0) ax = line1radius * 2;
            bx = line2radius;
            if (line2shape != 0) bx = line2radius * 2;

            //x extents must overlap
            dx = line1x1;
            cx = line1x2;
            // Orders the pair so dx holds the larger coordinate and cx the smaller before the
            // boxes are widened.
            if (dx < cx)
            {
                dx = line1x2;
                cx = line1x1;
            }

            dx += ax;
            dx += si;
            cx -= ax;
            cx -= si;
            dx2 = line2x1;
            cx2 = line2x2;
            if (dx2 < cx2)
            {
                cx2 = line2x1;
                dx2 = line2x2;
            }

            dx2 += bx;
            dx2 += si;
            cx2 -= bx;
            cx2 -= si;
            // Disjoint x ranges mean no clash. For example, line1 x 0 to 100 with reach 10 and
            // clearance 5 spans -15 to 115, while line2 x 200 to 300 spans 185 to 315, so the
            // method returns here.
            if (dx2 < cx) return;
            if (dx < cx2) return;

            //y extents must overlap
            dx = line1y1;
            cx = line1y2;
            if (dx < cx)
            {
                cx = line1y1;
                dx = line1y2;
            }

            dx += ax;
            dx += si;
            cx -= ax;
            cx -= si;
            dx2 = line2y1;
            cx2 = line2y2;
            if (dx2 < cx2)
            {
                cx2 = line2y1;
                dx2 = line2y2;
            }

            dx2 += bx;
            dx2 += si;
            cx2 -= bx;
            cx2 -= si;
            if (dx2 < cx) return;
            if (dx < cx2) return;

            di = 0;
            cx = line1y1;
            dx = line1x1;
            ax = Math.Abs(dx - line1x2);
            bx = Math.Abs(cx - line1y2);
            line1incx = 1;
            if (dx >= line1x2) line1incx = -1;
            line1incy = 1;
            if (cx >= line1y2) line1incy = -1;
            // Walks line1 from (line1x1, line1y1). For example, a walk from (0,0) to (2,5) has y
            // as the major axis and visits (0,0), (0,1), (0,2), (1,3), (1,4) and (2,5): at the
            // third step di reaches 6, which is at least 5, so di becomes 1 and x advances.
            if (ax < bx)
            {
                si = bx + 1;
                do
                {
                    // Stops at the first line1 point that zlines reports as hitting line2.
                    if (zlines(dx, cx) != 0)
                    {
                        segerrorq = 1;
                        return;
                    }

                    cx += line1incy;
                    di += ax;
                    if (di >= bx)
                    {
                        di -= bx;
                        dx += line1incx;
                    }

                    si--;
                } while (si != 0);

                return;
            }

            si = ax + 1;
            do
            {
                if (zlines(dx, cx) != 0)
                {
                    segerrorq = 1;
                    return;
                }

                dx += line1incx;
                di += bx;
                if (di >= ax)
                {
                    di -= ax;
                    cx += line1incy;
                }

                si--;
            } while (si != 0);
        }

        /// <summary>
        /// Hands the line1 point to zlines2 through px1/py1 and returns its 1-or-0 verdict.
        /// </summary>
        private int zlines(int dx, int cx)
        {
            int ax;

            px1 = dx;
            py1 = cx;
            ax = zlines2();
            return ax;
        }

        /// <summary>
        /// Walks line2 with the same Bresenham stepping and returns 1 at the first point where
        /// tracktwopoints reports a hit. After a miss, tracktwopointsax is used as a step count:
        /// below 2 it takes one normal step; otherwise it jumps that many points at once. A jump
        /// that reaches or passes the remaining point count ends the walk with 0.
        /// </summary>
        private int zlines2()
        {
            int di = 0;
            int cx = line2y1;
            int dx = line2x1;
            int ax = Math.Abs(dx - line2x2);
            int bx,
                si,
                skip;
            bx = Math.Abs(cx - line2y2);
            line2INCX = 1;
            if (dx >= line2x2) line2INCX = -1;
            line2INCY = 1;
            if (cx >= line2y2) line2INCY = -1;
            // The combined reach of both tracks plus clearance, also read by zz_AUTWOPOINTS and
            // zz_AUTWOLINES.
            COMBINEDCX = line1radius + line2radius + compclearance;
            if (ax < bx)
            {
                si = bx + 1;
                while (true)
                {
                    if (tracktwopoints(dx, cx) != 0) return 1;
                    if (tracktwopointsax >= si) return 0;
                    if (tracktwopointsax < 2)
                    {
                        cx += line2INCY;
                        di += ax;
                        if (di >= bx)
                        {
                            di -= bx;
                            dx += line2INCX;
                        }

                        si--;
                        if (si == 0) return 0;
                    }
                    else
                    {
                        si -= tracktwopointsax;
                        cx += tracktwopointsax * line2INCY;
                        if (bx != 0)
                        {
                            // Advances the minor axis and error exactly as that many single steps
                            // would. For example, with ax 2, bx 5, di 0 and a jump of 3, skip is
                            // 6, so di becomes 1 and dx moves by 1, the same as the three steps
                            // traced in twolines.
                            skip = tracktwopointsax * ax + di;
                            di = skip % bx;
                            dx += skip / bx * line2INCX;
                        }
                    }
                }
            }

            // Same walk with x as the major axis, used when the x change is at least the y change.
            si = ax + 1;
            while (true)
            {
                if (tracktwopoints(dx, cx) != 0) return 1;
                if (tracktwopointsax >= si) return 0;
                if (tracktwopointsax < 2)
                {
                    dx += line2INCX;
                    di += bx;
                    if (di >= ax)
                    {
                        di -= ax;
                        cx += line2INCY;
                    }

                    si--;
                    if (si == 0) return 0;
                }
                else
                {
                    si -= tracktwopointsax;
                    dx += tracktwopointsax * line2INCX;
                    if (ax != 0)
                    {
                        skip = tracktwopointsax * bx + di;
                        di = skip % ax;
                        cx += skip / ax * line2INCY;
                    }
                }
            }
        }

        /// <summary>
        /// Steps forward from route1si in 9-word vertices (the vertex at route1si itself is never
        /// tested) until one has the set8 bit in its offset-3 word. Nothing stops the scan at a
        /// 65534 marker, so such a vertex must exist. When endlayer is neither 128 nor equal to
        /// that vertex's offset-2 low byte, it calls MAKESEGLAYER0_2 then RUBBERSEG_2 and returns
        /// 1; otherwise it returns 0.
        /// </summary>
        private int zz_CAN_I_DO_LAST()
        {
            int ax, di;
            di = route1si;
            do
            {
                di += 9;
                ax = trackdata[di + 3] & set8; //256
            } while (ax == 0);

            ax = trackdata[di + 2] & 255;
            if (endlayer != 128)
            {
                if (ax != endlayer)
                {
                    //MAKE SEG LAYER 0
                    MAKESEGLAYER0_2();
                    RUBBERSEG_2();
                    di = 1;
                }
                else
                {
                    di = 0;
                }
            }
            else
            {
                di = 0;
            }

            return di;
        }

        /// <summary>
        /// Swaps line2's endpoints when its end is nearer, by |dx| + |dy|, to line1's start than
        /// its start is; a tie keeps the order. For example, with line1 starting at (0,0), line2
        /// from (100,0) to (10,0) gives distances 100 and 10, so it becomes (10,0) to (100,0).
        /// </summary>
        private void zz_MANIPULATE()
        {
            int ax, bx, cx, dx;
            cx = line1x1;
            dx = line1y1;
            bx = Math.Abs(line2x1 - cx);
            bx += Math.Abs(line2y1 - dx);
            ax = Math.Abs(line2x2 - cx);
            ax += Math.Abs(line2y2 - dx);
            if (ax < bx)
            {
                dx = line2x1;
                cx = line2x2;
                line2x1 = cx;
                line2x2 = dx;
                dx = line2y1;
                cx = line2y2;
                line2y1 = cx;
                line2y2 = dx;
            }
        }

        /// <summary>
        /// Switches layer to endlayer only if endlayer is not 128, differs from layer, the route
        /// has moved at least 100 units straight-line from its start, and zz_DXCXVIAMATRIXPOSFREE
        /// is nonzero at (routex, routey). For example, a move of 60 by 80 gives exactly 100 and
        /// passes the distance test.
        /// </summary>
        private void zz_SORTENDLAYER()
        {
            int ax;
            if (endlayer == 128) return;
            if (endlayer == layer) return;
            ax = doublehypot(routex - routestartx, routey - routestarty);
            if (ax < 100) return;
            if (zz_DXCXVIAMATRIXPOSFREE(routex, routey) == 0) return;
            layer = endlayer;
        }

        /// <summary>
        /// Scores each candidate x as the distance from routex to it plus the distance from it to
        /// finalx: decidesi for newpos1x and decidedi for NEWPOS2X. For example, with routex 100,
        /// finalx 300, newpos1x 150 and NEWPOS2X 40, decidesi is 200 and decidedi is 320.
        /// </summary>
        private void zz_DECIDEX()
        {
            int ax = Math.Abs(finalx - newpos1x);
            int bx = Math.Abs(routex - newpos1x);
            decidesi = ax + bx;
            ax = Math.Abs(finalx - NEWPOS2X);
            bx = Math.Abs(routex - NEWPOS2X);
            decidedi = ax + bx;
        }

        /// <summary>
        /// The y counterpart of zz_DECIDEX, scoring NEWPOS1y and NEWPOS2y against routey and
        /// finaly.
        /// </summary>
        private void zz_decidey()
        {
            int ax = Math.Abs(finaly - NEWPOS1y);
            int bx = Math.Abs(routey - NEWPOS1y);
            decidesi = ax + bx;
            ax = Math.Abs(finaly - NEWPOS2y);
            bx = Math.Abs(routey - NEWPOS2y);
            decidedi = ax + bx;
        }

        /// <summary>
        /// Searches along row routey in both directions at once: newpos1x moves up from routex and
        /// NEWPOS2X moves down. Each round, a still-active side is marked blocked (bit 1 or 2) when
        /// zz_POSFREEFOR_RTRACKX returns 0, marked found (bit 4 or 8) when zz_DXCXCANIROUTEDIFFY_2
        /// is nonzero, and otherwise moves one unit. Each side sets at most one bit and then stops
        /// testing, so VOIDFLAGS takes one of the nine combinations in the switch. Only the
        /// positions are recorded; no segment is added.
        /// </summary>
        private void zz_GHVOIDSIGNX()
        {
            int ax, bx, cx;
            VOIDFLAGS = 0;
            newpos1x = routex;
            NEWPOS2X = routex;
            while (true)
            {
                if ((VOIDFLAGS & 1) == 0)
                {
                    bx = routey;
                    ax = newpos1x; //one way
                    cx = 0;
                    if (zz_POSFREEFOR_RTRACKX(cx, bx, ax) == 0)
                        VOIDFLAGS |= 1;
                    else if (zz_DXCXCANIROUTEDIFFY_2(ax, bx) != 0)
                        VOIDFLAGS |= 4;
                    else
                        newpos1x++;
                }

                if ((VOIDFLAGS & 2) == 0) //other way
                {
                    bx = routey;
                    ax = NEWPOS2X;
                    cx = 0;
                    if (zz_POSFREEFOR_RTRACKX(cx, bx, ax) == 0)
                        VOIDFLAGS |= 2;
                    else if (zz_DXCXCANIROUTEDIFFY_2(ax, bx) != 0)
                        VOIDFLAGS |= 8;
                    else
                        NEWPOS2X--;
                }

                cx = VOIDFLAGS;
                switch (cx)
                {
                    case 0:

                    case 1:

                    case 2:
                        continue; //back for next round in loop. 
                    // Both sides have settled, whether blocked or found.
                    case 3:
                    case 6:
                    case 9:
                    case 12:
                        break;
                    // Only the upper side has found a way while the lower side still searches. The
                    // search keeps going unless the upper side's detour already scores lower, and
                    // the score is recomputed each round as NEWPOS2X moves.
                    case 4:
                        zz_DECIDEX();
                        if (decidesi >= decidedi)
                            continue; //back for next round in loop	
                        break;
                    case 8:
                        zz_DECIDEX();
                        if (decidesi < decidedi)
                            continue; //back for next round in loop		
                        break;
                    default:
                        System.Windows.Forms.MessageBox.Show("Fatal error at voids");
                        while (true)
                        {
                        }
                }

                break;
            }

            // Each side that moved is pulled back one unit toward routex; for example, newpos1x
            // flagged at 103 after starting at 100 ends at 102, while a side that never moved
            // stays at routex.
            cx = newpos1x - routex;
            if (cx >= 1) newpos1x--;
            cx = routex - NEWPOS2X;
            if (cx >= 1) NEWPOS2X++;
        }

        /// <summary>
        /// Runs the same two-way search as zz_GHVOIDSIGNX, but on success moves routex to the
        /// chosen side, calls ROUTEADDSEG_2 and returns 1. It returns 0 only when both sides are
        /// blocked (case 3). No step-back is applied, so routex lands on the flagged position
        /// itself.
        /// </summary>
        private int
            zz_VOIDSIGNX()
        {
            int bx, cx, ax;
            int bp = 0;

            VOIDFLAGS = 0x0; //prep VOIFLAGS
            newpos1x = routex;
            NEWPOS2X = routex;
            VOIDFLAGS = 0x0;
            while (true)
            {
                if ((VOIDFLAGS & 1) == 0)
                {
                    ax = newpos1x;
                    cx = routey;
                    bx = 0;
                    if (zz_POSFREEFOR_RTRACKX(bx, cx, ax) == 0)
                        VOIDFLAGS |= 1;
                    else if (zz_DXCXCANIROUTEDIFFY_2(ax, cx) != 0)
                        VOIDFLAGS |= 4;
                    else
                        newpos1x++;
                }

                if ((VOIDFLAGS & 2) == 0)
                {
                    ax = NEWPOS2X;
                    cx = routey;
                    bx = 0;
                    if (zz_POSFREEFOR_RTRACKX(bx, cx, ax) == 0)
                        VOIDFLAGS |= 2;
                    else if (zz_DXCXCANIROUTEDIFFY_2(ax, cx) != 0)
                        VOIDFLAGS |= 8;
                    else
                        NEWPOS2X--;
                }

                cx = VOIDFLAGS;
                switch (cx)
                {
                    case 0:

                    case 1:

                    case 2:
                        continue;

                    // Both sides blocked: routex is left unchanged and no segment is added.
                    case 3:
                        break;

                    case 4:
                        zz_DECIDEX(); //sort lengths between choice left or right
                        if (decidesi >= decidedi) continue;
                        routex = newpos1x;
                        ROUTEADDSEG_2();
                        bp = 1;
                        break;

                    // Flags 6 mean the upper side found a way and the lower side is blocked, so
                    // the upper side is taken without comparing scores.
                    case 6:
                        routex = newpos1x;
                        ROUTEADDSEG_2();
                        bp = 1;
                        break;

                    case 8:
                        zz_DECIDEX(); //sort lengths between choice left or right
                        if (decidesi < decidedi) continue;
                        routex = NEWPOS2X;
                        ROUTEADDSEG_2();
                        bp = 1;
                        break;

                    // Flags 9 mean the lower side found a way and the upper side is blocked.
                    case 9:
                        routex = NEWPOS2X;
                        ROUTEADDSEG_2();
                        bp = 1;
                        break;

                    // Both sides found a way; the lower score wins, and a tie goes to NEWPOS2X.
                    case 12:
                        zz_DECIDEX();
                        if (decidesi < decidedi)
                            routex = newpos1x;
                        else
                            routex = NEWPOS2X;
                        ROUTEADDSEG_2();
                        bp = 1;
                        break;

                    default:
                        System.Windows.Forms.MessageBox.Show("Fatal error at voids");
                        while (true)
                        {
                        }
                }

                break;
            }

            return bp;
        }

        /// <summary>
        /// The y-axis mirror of zz_GHVOIDSIGNX. It moves NEWPOS1y up and NEWPOS2y down from routey
        /// along column routex, using zz_POSFREEFOR_RTRACKY, zz_DXCXCANIROUTEDIFFX_2 and
        /// zz_decidey, with the same VOIDFLAGS meanings and the same final step back toward routey.
        /// </summary>
        private void
            zz_HVOIDSIGNY()
        {
            int ax, bx, cx;
            VOIDFLAGS = 0;
            NEWPOS1y = routey;
            NEWPOS2y = routey;
            while (true)
            {
                if ((VOIDFLAGS & 1) == 0)
                {
                    ax = NEWPOS1y; //one way
                    cx = routex;
                    bx = 0;
                    if (zz_POSFREEFOR_RTRACKY(bx, ax, cx) == 0)
                        VOIDFLAGS |= 1;
                    else if (zz_DXCXCANIROUTEDIFFX_2(cx, ax) != 0)
                        VOIDFLAGS |= 4;
                    else
                        NEWPOS1y++;
                }

                if ((VOIDFLAGS & 2) == 0) //other way
                {
                    ax = NEWPOS2y;
                    cx = routex;
                    bx = 0;
                    if (zz_POSFREEFOR_RTRACKY(bx, ax, cx) == 0)
                        VOIDFLAGS |= 2;
                    else if (zz_DXCXCANIROUTEDIFFX_2(cx, ax) != 0)
                        VOIDFLAGS |= 8;
                    else
                        NEWPOS2y--;
                }

                cx = VOIDFLAGS;
                switch (cx)
                {
                    case 0:

                    case 1:

                    case 2:
                        continue; //back for next round in loop. 
                    case 3:
                    case 6:
                    case 9:
                    case 12:
                        break;
                    case 4:
                        zz_decidey();
                        if (decidesi >= decidedi)
                            continue; //back for next round in loop	
                        break;
                    case 8:
                        zz_decidey();
                        if (decidesi < decidedi)
                            continue; //back for next round in loop		
                        break;
                    default:
                        System.Windows.Forms.MessageBox.Show("Fatal error at voids");
                        while (true)
                        {
                        }
                }

                break;
            }

            // A side that moved is stepped one unit back toward routey, as in the x version.
            bx = NEWPOS1y - routey;
            if (bx >= 1) NEWPOS1y--;
            bx = routey - NEWPOS2y;
            if (bx >= 1) NEWPOS2y++;
        }
    }
}
