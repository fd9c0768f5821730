/*
 * Implements the block operations on the design's flat word arrays (selecting, shifting and
 * repeating what lies in a rectangle), pin lookups on placed symbols, and placing a new symbol
 * from a library. Tracks, text, symbols, pours and library definitions are all stored from index 1
 * as variable-length records walked by sentinel words: 65535 ends a list, 65534 ends a track's
 * point list and 255 ends a string. The methods pass data through form fields rather than return
 * values. lastbx selects the symbol being examined, the hit2 fields and netnamenumber carry
 * results out, and oldtname carries the net name being merged. The b-prefixed box corners and
 * originx/originy define the block. A block repeat appends copies to each array, re-links the
 * copied tracks to touching nets and to symbol pins, and then runs lineuptracks.
 */
using System;

namespace britefen
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns 1 when the point lies inside the rectangle minxeen2..maxxeen2 by
        /// minyeen2..maxyeen2, and returns 0 as soon as one bound fails; a point exactly on an edge
        /// counts as inside.
        /// </summary>
        private int posonscreenq(int x, int y)
        {
            if (x > maxxeen2) return 0;
            if (x < minxeen2) return 0;
            if (y > maxyeen2) return 0;
            if (y < minyeen2) return 0;
            return 1;
        }

        /// <summary>
        /// Walks every placed symbol in storage order, pointing lastbx at each, and stops at the
        /// first one that has a pin close enough for snaponesymbol; that call leaves the chosen pin
        /// in snapx and snapy. The result is the nearest pin of the first qualifying symbol, not
        /// the nearest pin overall. Returns 0 with snapx and snapy untouched when no symbol
        /// qualifies.
        /// </summary>
        private int snappin(int x, int y)
        {
            int t1;
            t1 = 1;
            while (true)
            {
                if (symboldata[t1] == 65535) return 0;
                lastbx = t1;
                if (snaponesymbol(x, y) != 0) return 1;
                // fulldioversymbol gives the index of the next symbol record, so the loop ends on
                // the 65535 after the last one.
                t1 = fulldioversymbol(t1);
            }
        }

        /// <summary>
        /// Finds the symbol pin lying exactly at (netx, nety). Before testing each symbol it stores
        /// that symbol's reference type (+8) and reference number (+7) in hit2reftype and
        /// hit2refnumber. On a hit these fields, plus hit2pinnumber set by netonesymbol, describe
        /// the pin and the method returns 1. On a miss it returns 0 and the fields keep the values
        /// of the last symbol tested, so read them only after a 1.
        /// </summary>
        private int netsymbols(int netx, int nety)
        {
            int t1;

            hit2reftype = 0;
            hit2refnumber = 0;
            hit2pinnumber = 0;
            t1 = 1;
            lastbx = t1;

            while (true)
            {
                // lastbx serves as the loop cursor because netonesymbol reads the current symbol
                // from it.
                t1 = lastbx;
                if (symboldata[t1] == 65535) return 0;
                hit2reftype = symboldata[t1 + 8];
                hit2refnumber = symboldata[t1 + 7];

                if (netonesymbol(netx, nety) != 0) return 1;
                lastbx = fulldioversymbol(lastbx);
            }
        }

        /// <summary>
        /// Tests whether any pin of the symbol at lastbx lands exactly on (netx, nety) once the
        /// symbol's mirror, rotation and placement are applied. It looks up the symbol's definition
        /// by name, skips the definition's leading sections to reach the pin list, and transforms
        /// each pin in turn until one matches.
        /// </summary>
        private int netonesymbol(int netx, int nety)
        {
            int t1;

            // The symbol's name starts after its 12-word header and ends at the 255 marker.
            t1 = lastbx + 12;
            schemnamebuff = "";
            while (symboldata[t1] != 255)
            {
                schemnamebuff = schemnamebuff + ((char)(symboldata[t1])).ToString();
                t1 = t1 + 1;
            }
            // The lookup result is only used to report an error; the method carries on either way
            // and reads lastschemdi below as the definition's start.
            if (schem_name_existq() == 0)
            {
                System.Windows.Forms.MessageBox.Show("Fatal error reading internal library.", "Netonesymbol.");
            }

            t1 = lastbx;
            SYMBOLSTARTX = symboldata[t1];
            SYMBOLSTARTY = symboldata[t1 + 1];
            SYMBOLANGLE = symboldata[t1 + 10];
            SYMBOLFLIPPEDq = 0;
            // Bit 2048 of the flag word marks a mirrored symbol; it only negates the pin's x
            // before rotation.
            if ((symboldata[t1 + 2] & 2048) != 0) SYMBOLFLIPPEDq = 1;

            t1 = lastschemdi;
            // The definition's origin is subtracted from each pin, so pins are placed relative to
            // the symbol's anchor.
            SCHEMSTARTX = slibrary[t1];
            SCHEMSTARTy = slibrary[t1 + 1];
            // Skips the fixed header words and then the name, which ends at 255.
            t1 = t1 + schdefdatawidth;
            t1 = slibrarypast255(t1);

            // The first section holds groups of 4-word records, each group closed by 65534 and the
            // section closed by 65535; only the pin section at the end is used here.
            while (slibrary[t1] != 65535)
            {
                while (slibrary[t1] != 65534) t1 = t1 + 4;
                t1 = t1 + 1;
            }
            t1 = t1 + 1;

            // Second section: 6-word records, each followed by a 255-terminated string.
            while (slibrary[t1] != 65535)
            {
                t1 = t1 + 6;
                t1 = slibrarypast255(t1);
            }
            // Steps past the second section's 65535; the third section holds fixed 6-word records,
            // and its own 65535 is then skipped.
            t1 = t1 + 1;
            while (slibrary[t1] != 65535) t1 = t1 + 6;
            t1 = t1 + 1;

            // Pin records are 10 words plus a 255-terminated string, with x and y at +0 and +1 and
            // the pin number at +6. Example: pin (120, 50), origin (100, 40), mirrored, symbol at
            // (5000, 6000) gives tx1 = -20 and ty1 = 10; if the rotation leaves them unchanged,
            // the pin lands at (4980, 6010).
            while (slibrary[t1] != 65535)
            {
                tx1 = slibrary[t1] - SCHEMSTARTX;
                if (SYMBOLFLIPPEDq != 0) tx1 = -tx1;
                ty1 = slibrary[t1 + 1] - SCHEMSTARTy;
                // Rotation works on the tx1/ty1 fields about orgx, orgy; these are set to zero so
                // the pin turns about the symbol's anchor before it is moved into place.
                angle = SYMBOLANGLE;
                orgx = 0;
                orgy = 0;
                textcharrotatetx1ty1(angle);
                tx1 = tx1 + SYMBOLSTARTX;
                ty1 = ty1 + SYMBOLSTARTY;

                // Only exact equality counts here; snaponesymbol is the version that accepts a
                // tolerance.
                if (tx1 == netx && ty1 == nety)
                {
                    hit2pinnumber = slibrary[t1 + 6];
                    return 1;
                }

                t1 = t1 + 10;
                t1 = slibrarypast255(t1);
            }
            return 0;
        }

        /// <summary>
        /// Plays beep.wav from the program folder under drivestring; if that throws, it falls back
        /// to the console beep.
        /// </summary>
        private void beep()
        {
            try
            {
                System.Media.SoundPlayer s1 = new System.Media.SoundPlayer(drivestring + "pcbcad52\\beep.wav");
                s1.Play();
            }
            catch
            {
                System.Console.Beep();
            }
        }

        /// <summary>
        /// Looks for a point at (dx, cx) on a track whose 16-word name differs from oldtname and
        /// which lies on the given layer. On success it copies that track's name into netnamenumber
        /// and returns 1; otherwise it returns 0. oldtname must hold at least 16 characters, since
        /// each of those is indexed.
        /// </summary>
        private int dxcxnetq2(int dx, int cx, int layer)
        {
            int tn, k, za, othernet;
            int t1;

            t1 = 1;
            while (trackdata[t1] != 65535)
            {
                t1 = t1 + 16;
                do
                {
                    if (dx == trackdata[t1] && cx == trackdata[t1 + 1])
                    {
                        // startoftrack gives the track's first point; the name occupies the 16
                        // words before it.
                        tn = startoftrack(t1) - 16;
                        othernet = 0;
                        for (k = 0; k <= 15; k++)
                        {
                            if (trackdata[tn] != oldtname[k]) { othernet = 1; break; }
                            tn = tn + 1;
                        }

                        if (othernet != 0)
                        {
                            // The point's layer comes from gettracklayer; if that does not match,
                            // the low byte of the next point's +2 word is tried, unless this is
                            // the last point (the next word is 65534).
                            za = gettracklayer(t1);
                            if (za != layer && trackdata[t1 + 9] != 65534) za = trackdata[t1 + 9 + 2] & 255;
                            if (za == layer)
                            {
                                t1 = startoftrack(t1) - 16;
                                // cx is reused as a counter here; its argument value is no longer
                                // needed because the method returns straight after.
                                for (cx = 0; cx <= 15; cx++)
                                {
                                    netnamenumber[cx] = trackdata[t1];
                                    t1 = t1 + 1;
                                }
                                return 1;
                            }
                        }
                    }
                    // Points are 9 words each; the do-while tests a point before checking for
                    // 65534, so it assumes each track has at least one point.
                    t1 = t1 + 9;
                } while (trackdata[t1] != 65534);
                t1 = t1 + 1;
            }
            return 0;
        }

        /// <summary>
        /// Marks the block. It first clears all selection bits, then sets bit 4096 on each track
        /// point and bit 256 on each text and symbol record whose anchor (+0, +1) lies in the box
        /// according to dxcxinsideboxq. Tracks are selected point by point, so a track crossing the
        /// box edge ends up partly selected.
        /// </summary>
        private void selectitems()
        {
            int t1;
            deselectitems();

            t1 = 1;
            while (trackdata[t1] != 65535)
            {
                t1 = t1 + 16;
                while (trackdata[t1] != 65534)
                {
                    if (dxcxinsideboxq(trackdata[t1], trackdata[t1 + 1]) != 0) trackdata[t1 + 3] = trackdata[t1 + 3] | 4096;
                    t1 = t1 + 9;
                }
                t1 = t1 + 1;
            }

            t1 = 1;
            while (textdata[t1] != 65535)
            {
                if (dxcxinsideboxq(textdata[t1], textdata[t1 + 1]) != 0) textdata[t1 + 2] = textdata[t1 + 2] | 256;
                // Text records are 6 words followed by a 255-terminated string; textdatapast255
                // returns the index after the 255.
                t1 = textdatapast255(t1 + 6);
            }

            t1 = 1;
            while (symboldata[t1] != 65535)
            {
                if (dxcxinsideboxq(symboldata[t1], symboldata[t1 + 1]) != 0) symboldata[t1 + 2] = symboldata[t1 + 2] | 256;
                t1 = fulldioversymbol(t1);
            }
        }

        /// <summary>
        /// Clears the bits that selectitems sets: 61439 is 65535 minus 4096, and 65279 is 65535
        /// minus 256. The masks also drop any bits above the low 16.
        /// </summary>
        private void deselectitems()
        {
            int t1;
            t1 = 1;
            while (trackdata[t1] != 65535)
            {
                t1 = t1 + 16;
                while (trackdata[t1] != 65534)
                {
                    trackdata[t1 + 3] = trackdata[t1 + 3] & 61439;
                    t1 = t1 + 9;
                }
                t1 = t1 + 1;
            }

            t1 = 1;
            while (textdata[t1] != 65535)
            {
                textdata[t1 + 2] = textdata[t1 + 2] & 65279;
                t1 = textdatapast255(t1 + 6);
            }

            t1 = 1;
            while (symboldata[t1] != 65535)
            {
                symboldata[t1 + 2] = symboldata[t1 + 2] & 65279;
                t1 = fulldioversymbol(t1);
            }
        }

        /// <summary>
        /// Renames every track whose 16-word name equals oldtname to the name held in
        /// netnamenumber. This merges that net into the one found by dxcxnetq2 or dxcxnetq4. Names
        /// are compared word by word against oldtname's characters.
        /// </summary>
        private void combinenets()
        {
            int t1;
            int tn, k, samename;

            t1 = 1;
            while (trackdata[t1] != 65535)
            {
                tn = t1;
                samename = 1;
                for (k = 0; k <= 15; k++)
                {
                    if (oldtname[k] != trackdata[tn]) { samename = 0; break; }
                    tn = tn + 1;
                }

                if (samename != 0)
                {
                    tn = t1;
                    for (k = 0; k <= 15; k++)
                    {
                        trackdata[tn] = netnamenumber[k];
                        tn = tn + 1;
                    }
                }

                // Skips the name and the first point, then steps 9 words at a time to the 65534.
                // The first step happens before any check, so this stride relies on each track
                // having at least two points.
                t1 = t1 + 16 + 9;
                do
                {
                    t1 = t1 + 9;
                } while (trackdata[t1] != 65534);
                t1 = t1 + 1;
            }
        }

        /// <summary>
        /// Checks whether the track point at trackmaxadd touches a point with the same coordinates
        /// on a shared layer. On success it copies the touching track's name into netnamenumber and
        /// returns 1; otherwise it returns 0. Each side yields two layers (its own point's and its
        /// next point's), and a match between any pair counts.
        /// </summary>
        private int dxcxnetq4(int trackmaxadd)
        {
            int t1, t3;
            string buff, buf2;
            int k, layer1, layer2, layer3, layer4;
            bool skipfirst;

            t3 = 1;
            while (trackdata[t3] != 65535)
            {
                t1 = startoftrack(trackmaxadd) - 16;
                buff = "";
                buf2 = "";
                // Builds 17-word strings, made of the 16-word name plus the first point's x, for
                // the source track and the candidate; when they are equal, the candidate's first
                // point is not compared.
                for (k = 0; k <= 16; k++)
                {
                    buff = buff + ((char)(trackdata[t1 + k])).ToString();
                    buf2 = buf2 + ((char)(trackdata[t3 + k])).ToString();
                }
                t3 = t3 + 16;
                t1 = trackmaxadd;
                skipfirst = buff == buf2;

                do
                {
                    if (!skipfirst && trackdata[t1] == trackdata[t3] && trackdata[t1 + 1] == trackdata[t3 + 1])
                    {
                        // When the +2 word is 65533, the layer comes from the next point instead;
                        // layer2 and layer4 take the next point's layer whenever a next point
                        // exists.
                        layer1 = trackdata[t3 + 2] & 255;
                        if (trackdata[t3 + 2] == 65533) layer1 = trackdata[t3 + 9 + 2] & 255;
                        layer2 = trackdata[t3 + 2] & 255;
                        if (trackdata[t3 + 9] != 65534) layer2 = trackdata[t3 + 9 + 2] & 255;
                        layer3 = trackdata[t1 + 2] & 255;
                        if (trackdata[t1 + 2] == 65533) layer3 = trackdata[t1 + 9 + 2] & 255;
                        layer4 = trackdata[t1 + 2] & 255;
                        if (trackdata[t1 + 9] != 65534) layer4 = trackdata[t1 + 9 + 2] & 255;
                        if (layer1 == layer3 || layer1 == layer4 || layer2 == layer3 || layer2 == layer4)
                        {
                            t3 = startoftrack(t3) - 16;
                            for (k = 0; k <= 15; k++)
                            {
                                netnamenumber[k] = trackdata[t3];
                                t3 = t3 + 1;
                            }
                            return 1;
                        }
                    }
                    // skipfirst only ever affects the first point of a track.
                    skipfirst = false;
                    t3 = t3 + 9;
                } while (trackdata[t3] != 65534);
                t3 = t3 + 1;
            }
            return 0;
        }

        /// <summary>
        /// Moves the selected block by the distance from originx/originy to (tracksx, tracksy). If
        /// the move would put the new origin or any box corner off the field, it returns 1 and
        /// changes nothing. Otherwise it moves the selected track points, text and symbols, the
        /// pours whose first corner is in the box, the origin and the box itself, and returns 0.
        /// Example: originx 10000 and tracksx 10500 give blockshiftx 500; a box with bendx 54800
        /// would reach 55300, so the move is refused.
        /// </summary>
        private int shiftblock(int tracksx, int tracksy)
        {
            int t1;
            int niz = 0;

            blockshiftx = tracksx - originx;
            blockshifty = tracksy - originy;
            if (dummyshiftok() != 0)
            {
                System.Windows.Forms.MessageBox.Show("Function out of range.", "Blockmode");
                niz = 1;
            }
            else
            {
                // The origin moves with the block, so a later call measures from the new position.
                originx = originx + blockshiftx;
                originy = originy + blockshifty;

                t1 = 1;
                while (trackdata[t1] != 65535)
                {
                    t1 = t1 + 16;
                    while (trackdata[t1] != 65534)
                    {
                        if ((trackdata[t1 + 3] & 4096) != 0)
                        {
                            trackdata[t1] = trackdata[t1] + blockshiftx;
                            trackdata[t1 + 1] = trackdata[t1 + 1] + blockshifty;
                        }
                        t1 = t1 + 9;
                    }
                    t1 = t1 + 1;
                }

                t1 = 1;
                while (textdata[t1] != 65535)
                {
                    if ((textdata[t1 + 2] & 256) != 0)
                    {
                        textdata[t1] = textdata[t1] + blockshiftx;
                        textdata[t1 + 1] = textdata[t1 + 1] + blockshifty;
                    }
                    t1 = textdatapast255(t1 + 6);
                }

                t1 = 1;
                while (symboldata[t1] != 65535)
                {
                    if ((symboldata[t1 + 2] & 256) != 0)
                    {
                        symboldata[t1] = symboldata[t1] + blockshiftx;
                        symboldata[t1 + 1] = symboldata[t1 + 1] + blockshifty;
                    }
                    t1 = fulldioversymbol(t1);
                }

                t1 = 1;
                // Pours are picked by the box rather than by a selection bit, and only their first
                // corner (+0, +1) is tested; both corners move. Pour records are 21 words.
                while (pourdata[t1] != 65535)
                {
                    if (dxcxinsideboxq(pourdata[t1], pourdata[t1 + 1]) != 0)
                    {
                        pourdata[t1] = pourdata[t1] + blockshiftx;
                        pourdata[t1 + 1] = pourdata[t1 + 1] + blockshifty;
                        pourdata[t1 + 2] = pourdata[t1 + 2] + blockshiftx;
                        pourdata[t1 + 3] = pourdata[t1 + 3] + blockshifty;
                    }
                    t1 = t1 + 21;
                }

                // The box is moved last because the pour test above must use the box at its old
                // position.
                lineuptracks();
                bstartx = bstartx + blockshiftx;
                bendx = bendx + blockshiftx;
                bstarty = bstarty + blockshifty;
                bendy = bendy + blockshifty;
            }
            return niz;
        }

        /// <summary>
        /// Returns 1 when the shifted origin or any of the four shifted box corners falls outside
        /// the field checked by globaldxcxonfieldq, and 0 when all five points are on it. As a side
        /// effect it writes globaldx and globalcx.
        /// </summary>
        private int dummyshiftok()
        {
            globaldx = blockshiftx + originx;
            globalcx = blockshifty + originy;
            if (globaldxcxonfieldq() == 0) return 1;
            globaldx = bstartx + blockshiftx;
            globalcx = bstarty + blockshifty;
            if (globaldxcxonfieldq() == 0) return 1;
            globaldx = bstartx + blockshiftx;
            globalcx = bendy + blockshifty;
            if (globaldxcxonfieldq() == 0) return 1;
            globaldx = bendx + blockshiftx;
            globalcx = bstarty + blockshifty;
            if (globaldxcxonfieldq() == 0) return 1;
            globaldx = bendx + blockshiftx;
            globalcx = bendy + blockshifty;
            if (globaldxcxonfieldq() == 0) return 1;
            return 0;
        }

        /// <summary>
        /// Copies the selected block to the offset from originx/originy to (tracksx, tracksy). The
        /// copy only runs when dummyrepeat returns 1; a 0 reports out of range, and any other value
        /// fails silently, both returning 1. Copies are appended to each array: symbols get fresh
        /// reference numbers, fully enclosed tracks get fresh net names and are merged into any net
        /// they touch, track points are tied to symbol pins, and text and pours are duplicated.
        /// Returns 0 after a copy.
        /// </summary>
        private int repeatblock(int tracksx, int tracksy)
        {
            int t1, t2, t3, t4, t5, t6, u5, u6, tn, k, k2, k3, k4, inside, niz;

            niz = 0;
            u5 = dummyrepeat(tracksx, tracksy);
            if (u5 == 0)
            {
                System.Windows.Forms.MessageBox.Show("Function out of range.", "Blockmode."); niz = 1;
            }
            else if (u5 != 1)
            {
                niz = 1;
            }
            else
            {
                // This loop also reaches the copies it appends; they are not copied again because
                // their selection bit is cleared below.
                t1 = 1;
                while (symboldata[t1] != 65535)
                {
                    if ((symboldata[t1 + 2] & 256) != 0)
                    {
                        // Finds the current end marker, which is where the copy starts.
                        t4 = 1;
                        while (symboldata[t4] != 65535) t4 = fulldioversymbol(t4);
                        t2 = t1;
                        t3 = t4;
                        // Copies the 12-word header, then the name and the second string, each
                        // including its 255.
                        for (u5 = 1; u5 <= 12; u5++)
                        {
                            symboldata[t3] = symboldata[t2];
                            t2 = t2 + 1;
                            t3 = t3 + 1;
                        }
                        do
                        {
                            k = symboldata[t2];
                            symboldata[t3] = k;
                            t2 = t2 + 1;
                            t3 = t3 + 1;
                        } while (k != 255);
                        do
                        {
                            k = symboldata[t2];
                            symboldata[t3] = k;
                            t2 = t2 + 1;
                            t3 = t3 + 1;
                        } while (k != 255);

                        // The new end marker must be in place before getnextrefnumber walks the
                        // list.
                        symboldata[t3] = 65535;
                        // The copy is already in the list carrying the original's reference
                        // number, so the number returned differs from that one too.
                        getnextrefnumber(symboldata[t1 + 8]);

                        // Symbol and track offsets go through snapax; text and pours below use the
                        // raw offset.
                        u5 = snapax(tracksy - originy);
                        u6 = snapax(tracksx - originx);
                        symboldata[t4] = symboldata[t1] + u6;
                        symboldata[t4 + 1] = symboldata[t1 + 1] + u5;
                        // Clears bit 256 so the copy is unselected; without this the outer loop
                        // would reach the copy and duplicate it again.
                        symboldata[t4 + 2] = symboldata[t4 + 2] & 65279;
                        symboldata[t4 + 7] = nextrefnumber;
                    }
                    t1 = fulldioversymbol(t1);
                }

                // t6 is the write position: the track end marker, which each new copy overwrites.
                t1 = track65535();
                t6 = t1;
                t1 = 1;
                while (trackdata[t1] != 65535)
                {
                    t2 = t1;
                    t1 = t1 + 16;

                    // A track is considered only when its second point's +3 word carries selection
                    // bit 4096, and it is copied only if every point lies in the box; a track
                    // leaving the box is skipped.
                    if ((trackdata[t1 + 9 + 3] & 4096) != 0)
                    {
                        inside = 1;
                        do
                        {
                            if (dxcxinsideboxq(trackdata[t1], trackdata[t1 + 1]) == 0) { inside = 0; break; }
                            t1 = t1 + 9;
                        } while (trackdata[t1] != 65534);

                        if (inside != 0)
                        {
                            k = t6;
                            // getnextnetname leaves a fresh name in netnamenumber, which is
                            // written as the copy's 16-word name.
                            getnextnetname();
                            for (u5 = 0; u5 <= 15; u5++) { trackdata[k] = netnamenumber[u5]; k = k + 1; }
                            tn = k;

                            t1 = t2;
                            t1 = t1 + 16;
                            do
                            {
                                // Each 9-word point is copied and offset, and has bits 256 and
                                // 4096 cleared. Clearing 4096 leaves the copy unselected, so the
                                // outer loop passes over it. Clearing 256 unties it from pins, so
                                // the pin pass below can link it to the copied symbols.
                                for (u5 = 1; u5 <= 9; u5++) { trackdata[k + (u5 - 1)] = trackdata[t1]; t1 = t1 + 1; }

                                u5 = snapax(tracksy - originy);
                                u6 = snapax(tracksx - originx);
                                trackdata[k] = trackdata[k] + u6;
                                trackdata[k + 1] = trackdata[k + 1] + u5;
                                trackdata[k + 3] = trackdata[k + 3] & 65279;
                                trackdata[k + 3] = trackdata[k + 3] & 61439;

                                k = k + 9;
                            } while (trackdata[t1] != 65534);
                            // Closes the copy with 65534 and a new 65535; t6 points at that 65535
                            // so the next copy overwrites it.
                            trackdata[k] = 65534;
                            k = k + 1;
                            trackdata[k] = 65535;
                            t6 = k;
                            k = tn;

                            // For each copied point, loads the copy's current name into oldtname;
                            // if the point touches another net on a shared layer, the whole copy
                            // is renamed to that net. The name is reloaded every time because an
                            // earlier point may already have renamed the copy.
                            while (trackdata[k] != 65534)
                            {
                                k2 = k;
                                k3 = k2;
                                k3 = startoftrack(k3);
                                k3 = k3 - 16;
                                k4 = k3;
                                oldtname = "";
                                for (u5 = 1; u5 <= 16; u5++)
                                {
                                    oldtname = oldtname + ((char)trackdata[k4]).ToString();
                                    k4 = k4 + 1;
                                }
                                if (dxcxnetq4(k) != 0) combinenets();
                                k = k + 9;
                            }

                            // Resumes the walk at the original track's first point; the skip below
                            // then moves on to its 65534.
                            t2 = t2 + 16;
                            t1 = t2;
                        }
                    }

                    // Moves to this track's 65534 and past it; starting from a track's first
                    // point, the step happens before the check.
                    do
                    {
                        t1 = t1 + 9;
                    } while (trackdata[t1] != 65534);
                    t1 = t1 + 1;
                }

                // Ties any untied point (bit 256 of +3 clear) that lies exactly on a symbol pin to
                // that pin. The low byte of +3 takes the reference type, bit 256 is set and bit
                // 512 is cleared (65023 is 65535 minus 512), and +4 and +5 take the reference and
                // pin numbers. This pass covers every track, not just the copies.
                t1 = 1;
                while (trackdata[t1] != 65535)
                {
                    t1 = t1 + 16;
                    do
                    {
                        if ((trackdata[t1 + 3] & 256) == 0 && netsymbols(trackdata[t1], trackdata[t1 + 1]) != 0)
                        {
                            trackdata[t1 + 3] = (trackdata[t1 + 3] & 65280) + hit2reftype;
                            u5 = trackdata[t1 + 3];
                            u5 = u5 | 256;
                            u5 = u5 & 65023;
                            trackdata[t1 + 3] = u5;
                            trackdata[t1 + 4] = hit2refnumber;
                            trackdata[t1 + 5] = hit2pinnumber;
                        }
                        t1 = t1 + 9;
                    } while (trackdata[t1] != 65534);
                    t1 = t1 + 1;
                }

                t1 = 1;
                // Each text copy is appended at text65535(): the 6 header words with the raw
                // offset and bit 256 cleared, then the string with its 255, then a new end marker.
                // The loop passes over the cleared copies when it reaches them.
                while (textdata[t1] != 65535)
                {
                    if ((textdata[t1 + 2] & 256) != 0)
                    {
                        k = text65535();
                        t2 = t1;
                        t3 = k;
                        for (u5 = 1; u5 <= 6; u5++) { textdata[t3] = textdata[t2]; t2 = t2 + 1; t3 = t3 + 1; }
                        textdata[k] = textdata[t1] + (tracksx - originx);
                        textdata[k + 1] = textdata[t1 + 1] + (tracksy - originy);
                        textdata[k + 2] = textdata[t1 + 2] & 65279;
                        t2 = t1 + 6;
                        t3 = k + 6;

                        while (textdata[t2] != 255)
                        {
                            textdata[t3] = textdata[t2];
                            t2 = t2 + 1;
                            t3 = t3 + 1;
                        }

                        textdata[t3] = textdata[t2];
                        t3 = t3 + 1;
                        textdata[t3] = 65535;
                    }
                    t1 = textdatapast255(t1 + 6);
                }

                blockshiftx = tracksx - originx;
                blockshifty = tracksy - originy;

                // t4 marks the end of the original pours, so the loop stops before the copies it
                // appends.
                t1 = 1;
                while (pourdata[t1] != 65535) t1 = t1 + 21;
                t5 = t1;
                t4 = t5;
                t1 = 1;

                while (t1 != t4)
                {
                    // Uses the same box test as shiftblock. The copy gets shifted corners, an
                    // unchanged word +4 and 16 words set to 32, filling the 21-word record,
                    // followed by a new 65535.
                    if (dxcxinsideboxq(pourdata[t1], pourdata[t1 + 1]) != 0)
                    {
                        pourdata[t5] = pourdata[t1] + blockshiftx;
                        pourdata[t5 + 1] = pourdata[t1 + 1] + blockshifty;
                        pourdata[t5 + 2] = pourdata[t1 + 2] + blockshiftx;
                        pourdata[t5 + 3] = pourdata[t1 + 3] + blockshifty;
                        pourdata[t5 + 4] = pourdata[t1 + 4];

                        t5 = t5 + 5;
                        for (u5 = 1; u5 <= 16; u5++)
                        {
                            pourdata[t5] = 32;
                            t5 = t5 + 1;
                        }
                        pourdata[t5] = 65535;
                    }
                    t1 = t1 + 21;
                }

                lineuptracks();
            }
            return niz;
        }

        /// <summary>
        /// Lets the user pick a .plb library file and a definition in it, and copies that
        /// definition into slibrary unless one with the same name is already there. It then appends
        /// a symbol using that definition to symboldata at (tracksx, tracksy). The while loop runs
        /// once per dialog attempt: Cancel or any failure breaks out with 0, a wrong file extension
        /// reopens the dialog, and a placed symbol returns 1.
        /// </summary>
        private int newfromlibrary()
        {
            int i, j, k, i2, j2, k2, j7, sadd;
            int niz;

            niz = 0;
            changefunction0();
            while (true)
            {
                System.Windows.Forms.OpenFileDialog pcbopenfiledialog1 = new System.Windows.Forms.OpenFileDialog();
                pcbopenfiledialog1.InitialDirectory = drivestring + "pcbcad52\\";
                pcbopenfiledialog1.Filter = "PCB library files |*.plb";
                pcbopenfiledialog1.FileName = "schem.plb";
                if (System.Convert.ToString(pcbopenfiledialog1.ShowDialog()) == "Cancel") break;
                libraryfname = pcbopenfiledialog1.FileName;
                if (getfileextension(libraryfname) != ".plb") continue;
                if (loadtlibrary() != 1)
                {
                    System.Windows.Forms.MessageBox.Show("Error loading library.", "New Symbol"); break;
                }

                if (tlibrary[1] == 65535)
                {
                    System.Windows.Forms.MessageBox.Show("Library empty. No definition to edit.", "New Symbol."); break;
                }
                Form333 tmpForm = new Form333();
                tmpForm.reffname = drivestring + reffname;
                tmpForm.libraryfname = libraryfname;
                tmpForm.ShowDialog();
                // tmpForm.dr must be 1 for an accepted choice; dialogselection is a 0-based
                // definition index, or -1 for none.
                if (tmpForm.dr != 1) break;
                j7 = tmpForm.dialogselection;

                if (j7 == -1) break;
                i = 1;
                // Walks j7 definitions from the start of tlibrary, so lastschemdi2 ends on the
                // chosen one.
                while (j7 != 0) { i = tfulldioverschem(i); j7--; }
                lastschemdi2 = i;
                i = tfulldioverschem(i);
                // The size needed is the definition's length in words plus room for two name
                // buffers and a 12-word header; mmu must confirm that much space by returning 1.
                i = i - lastschemdi2;
                i = i + SCHEMNAMEBUFFLEN;
                i = i + 12;
                i = i + SCHEMNAMEBUFFLEN;

                if (mmu(i, 7) != 1)
                {
                    System.Windows.Forms.MessageBox.Show("No room in library for definition.", "New symbol."); break;
                }

                // Definition names in the library start 8 words into the definition and end at
                // 255.
                i = lastschemdi2 + 8;
                schemnamebuff = "";
                while (tlibrary[i] != 255)
                {
                    schemnamebuff = schemnamebuff + ((char)(tlibrary[i])).ToString();
                    i = i + 1;
                }

                // Copies only when the name is not yet in slibrary; otherwise the placement below
                // uses lastschemdi as the lookup left it.
                if (schem_name_existq() == 0)
                {
                    // The copy goes at the current end of slibrary and becomes lastschemdi.
                    i = 1;
                    while (slibrary[i] != 65535) i = fulldioverschem(i);
                    lastschemdi = i;
                    j = lastschemdi2;

                    for (k = 1; k <= schdefdatawidth; k++)
                    {
                        slibrary[i] = tlibrary[j];
                        j = j + 1;
                        i = i + 1;
                    }

                    // The copy keeps the section order that netonesymbol skips through: header,
                    // name to 255, the 4-word groups through 65535, the 6-word records with
                    // strings, the plain 6-word records, and the 10-word pin records with strings.
                    do
                    {
                        k = tlibrary[j];
                        slibrary[i] = k;
                        j = j + 1;
                        i = i + 1;
                    } while (k != 255);
                    do
                    {
                        k = tlibrary[j];
                        slibrary[i] = k;
                        j = j + 1;
                        i = i + 1;
                    } while (k != 65535);

                    while (tlibrary[j] != 65535)
                    {
                        for (k = 1; k <= 6; k++)
                        {
                            slibrary[i] = tlibrary[j];
                            j = j + 1;
                            i = i + 1;
                        }
                        do
                        {
                            k = tlibrary[j];
                            slibrary[i] = k;
                            j = j + 1;
                            i = i + 1;
                        } while (k != 255);
                    }
                    slibrary[i] = 65535;
                    j = j + 1;
                    i = i + 1;

                    while (tlibrary[j] != 65535)
                    {
                        for (k = 1; k <= 6; k++)
                        {
                            slibrary[i] = tlibrary[j];
                            j = j + 1;
                            i = i + 1;
                        }
                    }

                    slibrary[i] = 65535;
                    j = j + 1;
                    i = i + 1;
                    while (tlibrary[j] != 65535)
                    {
                        for (k = 1; k <= 10; k++)
                        {
                            slibrary[i] = tlibrary[j];
                            j = j + 1;
                            i = i + 1;
                        }
                        do
                        {
                            k = tlibrary[j];
                            slibrary[i] = k;
                            j = j + 1;
                            i = i + 1;
                        } while (k != 255);
                    }
                    // Closes the pin section and writes a second 65535 that ends slibrary.
                    slibrary[i] = 65535;
                    i = i + 1;
                    slibrary[i] = 65535;
                }

                // The new symbol goes at the end marker of symboldata; symbolmaxadd records that
                // position.
                i = 1;
                while (symboldata[i] != 65535) i = fulldioversymbol(i);
                symbolmaxadd = i;
                sadd = i;
                k2 = lastschemdi;
                i2 = slibrary[k2];
                j2 = slibrary[k2 + 1];
                getnextrefnumber(slibrary[k2 + 5]);
                k2 = lastschemdi;
                i = tracksx;
                j = tracksy;
                // i2 and j2 were read from the same words they are compared with, so both offsets
                // are zero and the symbol lands at (tracksx, tracksy), masked to 16 bits.
                k = i2;
                k = k - slibrary[k2];
                k = -(k + 1) + 1;
                i = i + k;
                k = j2;
                k = k - slibrary[k2 + 1];
                k = -(k + 1) + 1;
                j = j + k;
                i = i & 65535;
                j = j & 65535;
                // Header layout: +0/+1 position; +2 flags cleared (unselected, not mirrored);
                // +3..+6 from the definition; +7 the next free reference number; +8 the reference
                // type; +9..+11 zero, which includes the angle read from +10.
                symboldata[sadd] = i;
                symboldata[sadd + 1] = j;
                symboldata[sadd + 2] = 0;

                i = slibrary[k2 + 2];
                symboldata[sadd + 4] = i;
                j = slibrary[k2 + 3];
                symboldata[sadd + 5] = j;
                k = slibrary[k2 + 5];
                symboldata[sadd + 8] = k;
                symboldata[sadd + 7] = nextrefnumber;
                k = slibrary[k2 + 6];
                symboldata[sadd + 3] = k;
                k = slibrary[k2 + 7];
                symboldata[sadd + 6] = k;
                symboldata[sadd + 9] = 0;
                symboldata[sadd + 10] = 0;
                symboldata[sadd + 11] = 0;

                sadd = sadd + 12;
                i = lastschemdi + schdefdatawidth;

                // Copies the name with its 255, then adds an empty second string and the end
                // marker, matching the two strings that repeatblock copies.
                do
                {
                    k = slibrary[i];
                    symboldata[sadd] = k;
                    sadd = sadd + 1;
                    i = i + 1;
                } while (k != 255);

                symboldata[sadd] = 255;
                sadd = sadd + 1;
                symboldata[sadd] = 65535;
                niz = 1;
                break;
            }

            this.Focus();
            return niz;
        }

        /// <summary>
        /// Finds the smallest positive reference number not used by any symbol of reftype and
        /// leaves it in nextrefnumber. Each collision bumps the candidate and restarts the scan
        /// from the first symbol, so duplicates and unsorted numbers are handled. Example: with 1,
        /// 2 and 4 in use, 1 hits, 2 hits and 3 does not, so the result is 3.
        /// </summary>
        private void getnextrefnumber(int reftype)
        {
            int i, j;
            j = 1;
            i = 1;
            while (symboldata[i] != 65535)
            {
                if (reftype == symboldata[i + 8] && symboldata[i + 7] == j)
                {
                    j = j + 1;
                    i = 1;
                }
                else
                {
                    i = fulldioversymbol(i);
                }
            }
            nextrefnumber = j;
        }

        /// <summary>
        /// Places a symbol from a definition already in slibrary, chosen by name from a list, at
        /// (tracksx, tracksy) in the same way as newfromlibrary. Returns 1 when a symbol was added,
        /// and 0 for an empty library, a cancelled dialog or no selection.
        /// </summary>
        private int newfromlibraryfrom()
        {
            int i, j, k, i2, j7, k2, sadd;
            int niz;

            niz = 0;
            changefunction0();
            if (slibrary[1] == 65535)
            {
                System.Windows.Forms.MessageBox.Show("Library empty.", "New Symbol.");
            }
            else
            {
                Form19 tmpForm = new Form19();
                // Sorting first makes the list order match the order that the walk below counts
                // through.
                sortslibrary();
                i = 1;
                while (slibrary[i] != 65535)
                {
                    j = i + 8;
                    string str = "";
                    while (slibrary[j] != 255) { str += ((char)(slibrary[j])).ToString(); j = j + 1; }
                    tmpForm.listBox1.Items.Add(str);
                    i = fulldioverschem(i);
                }
                // At least one name exists at this point, because the library was not empty.
                tmpForm.listBox1.SelectedIndex = 0;
                tmpForm.ShowDialog();
                // Here any nonzero dr counts as accepted.
                if (tmpForm.dr != 0)
                {
                    j7 = tmpForm.listBox1.SelectedIndex;
                    if (j7 != -1)
                    {
                        i = 1;
                        while (j7 != 0) { i = fulldioverschem(i); j7--; }
                        lastschemdi = i;

                        i = 1;
                        while (symboldata[i] != 65535) i = fulldioversymbol(i);
                        symbolmaxadd = i;
                        sadd = i;
                        k2 = lastschemdi;
                        i2 = slibrary[k2];
                        j7 = slibrary[k2 + 1];
                        getnextrefnumber(slibrary[k2 + 5]);
                        k2 = lastschemdi;
                        i = tracksx;
                        j = tracksy;
                        // As in newfromlibrary, both offsets come out as zero.
                        k = i2;
                        k = k - slibrary[k2];
                        k = -(k + 1) + 1;
                        i = i + k;
                        k = j7;
                        k = k - slibrary[k2 + 1];
                        k = -(k + 1) + 1;
                        j = j + k;
                        i = i & 65535;
                        j = j & 65535;
                        symboldata[sadd] = i;
                        symboldata[sadd + 1] = j;
                        symboldata[sadd + 2] = 0;

                        i = slibrary[k2 + 2];
                        symboldata[sadd + 4] = i;
                        j = slibrary[k2 + 3];
                        symboldata[sadd + 5] = j;
                        k = slibrary[k2 + 5];
                        symboldata[sadd + 8] = k;
                        symboldata[sadd + 7] = nextrefnumber;
                        k = slibrary[k2 + 6];
                        symboldata[sadd + 3] = k;
                        k = slibrary[k2 + 7];
                        symboldata[sadd + 6] = k;
                        symboldata[sadd + 9] = 0;
                        symboldata[sadd + 10] = 0;
                        symboldata[sadd + 11] = 0;
                        sadd = sadd + 12;
                        i = lastschemdi + schdefdatawidth;

                        do
                        {
                            k = slibrary[i];
                            symboldata[sadd] = k;
                            sadd = sadd + 1;
                            i = i + 1;
                        } while (k != 255);

                        symboldata[sadd] = 255;
                        sadd = sadd + 1;
                        symboldata[sadd] = 65535;
                        niz = 1;
                    }
                }
            }

            this.Focus();
            return niz;
        }

        /// <summary>
        /// Finds the pin of the symbol at lastbx nearest to (netx, nety), measuring distance as x
        /// distance plus y distance, and accepts only pins within half of snapcapture() on each
        /// axis. The nearest pin goes to snapx and snapy and the method returns 1; otherwise it
        /// returns 0 with those untouched. Example: a capture of 40 gives 20, so a pin 5 across and
        /// 12 down (sum 17) qualifies, while one 25 across does not.
        /// </summary>
        private int snaponesymbol(int netx, int nety)
        {
            int t1, k, k2, k3;

            // k holds the best distance so far; starting at the largest int lets the first
            // qualifying pin win.
            k = 2147483647; // MAXINTEGER
            k2 = 0;
            t1 = lastbx + 12;
            schemnamebuff = "";
            while (symboldata[t1] != 255)
            {
                schemnamebuff = schemnamebuff + ((char)(symboldata[t1])).ToString();
                t1 = t1 + 1;
            }
            // Unlike netonesymbol, a missing definition here also asks the application to exit.
            if (schem_name_existq() == 0)
            {
                System.Windows.Forms.MessageBox.Show("Fatal error reading internal library.", "Netonesymbol.");
                System.Windows.Forms.Application.Exit();
            }

            t1 = lastbx;
            SYMBOLSTARTX = symboldata[t1];
            SYMBOLSTARTY = symboldata[t1 + 1];
            SYMBOLANGLE = symboldata[t1 + 10];
            SYMBOLFLIPPEDq = 0;
            if ((symboldata[t1 + 2] & 2048) != 0) SYMBOLFLIPPEDq = 1;

            // From here, the walk to the pin section and the pin transform are the same as in
            // netonesymbol.
            t1 = lastschemdi;
            SCHEMSTARTX = slibrary[t1];
            SCHEMSTARTy = slibrary[t1 + 1];
            t1 = t1 + schdefdatawidth;
            t1 = slibrarypast255(t1);

            while (slibrary[t1] != 65535)
            {
                while (slibrary[t1] != 65534) t1 = t1 + 4;
                t1 = t1 + 1;
            }
            t1 = t1 + 1;

            while (slibrary[t1] != 65535)
            {
                t1 = t1 + 6;
                t1 = slibrarypast255(t1);
            }
            t1 = t1 + 1;
            while (slibrary[t1] != 65535) t1 = t1 + 6;
            t1 = t1 + 1;

            while (slibrary[t1] != 65535)
            {
                tx1 = slibrary[t1] - SCHEMSTARTX;
                if (SYMBOLFLIPPEDq != 0) tx1 = -tx1;
                ty1 = slibrary[t1 + 1] - SCHEMSTARTy;
                angle = SYMBOLANGLE;
                orgx = 0;
                orgy = 0;
                textcharrotatetx1ty1(angle);
                tx1 = tx1 + SYMBOLSTARTX;
                ty1 = ty1 + SYMBOLSTARTY;

                k3 = snapcapture() / 2;
                // The tests are strict: a pin exactly half the capture away is rejected, and on a
                // tie the earlier pin is kept.
                if (abs(tx1 - netx) + abs(ty1 - nety) < k && abs(tx1 - netx) < k3 && abs(ty1 - nety) < k3)
                {
                    k = abs(tx1 - netx) + abs(ty1 - nety);
                    snapx = tx1;
                    snapy = ty1;
                    k2 = 1;
                }

                t1 = t1 + 10;
                t1 = slibrarypast255(t1);
            }
            return k2;
        }

        /// <summary>
        /// Returns 1 when (dx, cx) lies in the block box, edges included. Each axis is reordered so
        /// the larger corner is in t1, so the box may be dragged in any direction; for example,
        /// bstarty 300 and bendy 100 give the range 100..300.
        /// </summary>
        private int dxcxinsideboxq(int dx, int cx)
        {
            int t1, t2, t3;

            t1 = bstarty;
            t2 = bendy;
            if (t1 < t2) { t3 = t1; t1 = t2; t2 = t3; }
            if (cx < t2) return 0;
            if (cx > t1) return 0;
            t1 = bstartx;
            t2 = bendx;
            if (t1 < t2) { t3 = t1; t1 = t2; t2 = t3; }
            if (dx < t2) return 0;
            if (dx > t1) return 0;
            return 1;
        }

        /// <summary>
        /// Returns 1 only when both globaldx and globalcx are between 5000 and 55000 inclusive.
        /// </summary>
        private int globaldxcxonfieldq()
        {
            int niz;
            niz = 0;
            if (globalcx >= 5000 && globalcx <= 55000 && globaldx >= 5000 && globaldx <= 55000) niz = 1;
            return niz;
        }
    }
}
