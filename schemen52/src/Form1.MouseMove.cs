/*
 * Turns mouse movement into snapped schematic coordinates and writes them, with grid, zoom and
 * unit settings, into the window title. It also updates the rubber-band points that drawing uses
 * in modes 2 and 3. Helpers walk the shared flat int arrays by fixed word counts, where a 255 ends
 * a string and a 65535 ends a list, and several of them AND a flags word with reset13.
 * pinoverlapq2 resolves a placed symbol's pins to world positions for duplicate checks, and
 * sortslibrary reorders library entries. snapax, impmetric and anglefix supply the coordinate
 * maths.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace schemen52
{
    public partial class Form1 : Form
    {
        //Pin-dupe check.
        //This avoids false connections being generated
        //In the PCB netlist stage
        //eg if a resistor is printed on top of an existing
        //resistor, all the pins will be notified as duplicated
        //thus the netlist check can stop False-connections
        //showing up in the netlist and messing up the PCB entry stage.

        private int pinoverlapq2(int pointer)
        {
            int eesi;
            // Appends one 4-word record per pin of the symbol at lastbx to pindupearray, starting
            // at pointer: world x, world y, the symbol's start index and the current sub-part
            // index. Returns the index just past the last record, where a 65535 then sits, or -1
            // once fewer than 10 slots remain. Example: pointer 1 with two pins writes indices
            // 1–8, puts 65535 at 9 and returns 9.
            int symbolstart = lastbx;

            lastbx2 = lastbx;
            eesi = lastbx + 12;
            schemnamebuff = "";

            // The symbol name is stored one character per int after the 12-word record and ends at
            // 255.
            while (symboldata[eesi] != 255)
            {
                schemnamebuff += ((char)symboldata[eesi]).ToString();
                eesi++;
            }

            // A zero result means the name was not found in the library, so an error is shown and
            // the application is asked to exit.
            if (schem_name_existq() == 0)
            {
                MessageBox.Show("Fatal error reading internal library.", "Netonesymbol.");
                Application.Exit();
            }

            do
            {
                eesi = lastbx2;
                SYMBOLSTARTX = symboldata[eesi];
                SYMBOLSTARTY = symboldata[eesi + 1];
                // The low two bits of the flags word give the rotation step; bit value 8 mirrors
                // in x and bit value 16 mirrors in y.
                SYMBOLANGLE = symboldata[eesi + 2] & 3;
                symbolmirroredx = symboldata[eesi + 2] & 8;
                symbolmirroredy = symboldata[eesi + 2] & 16;

                // Pin offsets are measured from the library entry's own origin, held in its first
                // two words.
                eesi = lastschemdi;
                SCHEMSTARTX = slibrary[eesi];
                SCHEMSTARTY = slibrary[eesi + 1];
                // Skips the 8-word header, the 255-terminated name and the first 65535-terminated
                // section.
                eesi += 8;
                eesi = slibrarypast255(eesi);
                eesi = slibrarypast65535(eesi);

                // Skips 6-word items that each carry a 255-terminated string, then a list of plain
                // 6-word items, to reach the pin list.
                while (slibrary[eesi] != 65535)
                {
                    eesi += 6;
                    eesi = slibrarypast255(eesi);
                }
                eesi++;

                while (slibrary[eesi] != 65535) eesi += 6;
                eesi++;

                // Each pin entry is 10 words plus a 255-terminated string; only its first two
                // words, the pin position, are used.
                while (slibrary[eesi] != 65535)
                {
                    tx1 = slibrary[eesi] - SCHEMSTARTX;
                    ty1 = slibrary[eesi + 1] - SCHEMSTARTY;

                    // Mirroring is applied before rotation, and the rotated offset is then shifted
                    // to the placement point.
                    if (symbolmirroredx != 0) tx1 = -tx1;
                    if (symbolmirroredy != 0) ty1 = -ty1;

                    angle = SYMBOLANGLE;
                    simplefuncanglety1tx1();

                    tx1 += SYMBOLSTARTX;
                    ty1 += SYMBOLSTARTY;

                    pindupearray[pointer] = tx1;
                    pindupearray[pointer + 1] = ty1;
                    pindupearray[pointer + 2] = symbolstart;
                    pindupearray[pointer + 3] = lastbx2;
                    // The 65535 end marker is overwritten by the next pin's x, so the list stays
                    // terminated after every append.
                    pindupearray[pointer + 4] = 65535;
                    pointer += 4;

                    if (pointer >= pindupearray.Length - 10) return -1;

                    eesi += 10;
                    eesi = slibrarypast255(eesi);
                }

                // Moves both the library index and the placement index to the next sub-part; a
                // reset0 just before the new placement index ends the symbol.
                lastschemdi = dioversubschem(lastschemdi);
                lastbx2 = dioversubsymbol(lastbx2);
            }
            while (symboldata[lastbx2 - 1] != reset0);

            return pointer;
        }

        /// <summary>
        /// Draws a thick segment given in world units. Both ends are moved relative to the view
        /// centre (middlex, middley), scaled, and offset to the middle of the client area; the
        /// width is scaled the same way.
        /// </summary>
        private void drawlinehatch(int x1, int y1, int x2, int y2, int radius, Brush color, PaintEventArgs e)
        {
            radius = scalemx(radius);
            x1 -= middlex;
            y1 -= middley;
            x2 -= middlex;
            y2 -= middley;
            x1 = scalemx(x1);
            y1 = scalemy(y1);
            x2 = scalemx(x2);
            y2 = scalemy(y2);
            x1 += ClientWidth / 2;
            y1 += ClientHeight / 2;
            x2 += ClientWidth / 2;
            y2 += ClientHeight / 2;

            // Skips segments whose two ends both lie beyond the same edge by more than the width,
            // so off-screen segments are not drawn.
            if ((y1+radius<0)&&(y2+radius<0)) return;
            if ((y1-radius>ClientHeight)&&(y2-radius>ClientHeight)) return;
            
            if ((x1+radius<0)&&(x2+radius<0)) return;
            if ((x1-radius>ClientWidth)&&(x2-radius>ClientWidth)) return;

            // Any nonzero hatch draws in red, whatever brush was passed in.
            if (hatch!=0) color=Brushes.Red;
            Pen p = new Pen(color, radius);
            e.Graphics.DrawLine(p, x1, y1, x2, y2);
            // Widths above 3 pixels get a filled circle at each end, giving round ends so joined
            // segments meet without notches.
            if (radius > 3)
            {
                e.Graphics.FillEllipse(color, x1 - radius / 2, y1 - radius / 2, radius, radius);
                e.Graphics.FillEllipse(color, x2 - radius / 2, y2 - radius / 2, radius, radius);
            }
        }

        /// <summary>
        /// Walks every text record from index 1 up to the 65535 list end and keeps only the bits of
        /// its flags word (offset 2) that reset13 keeps; each record is 6 words followed by a
        /// 255-terminated string.
        /// </summary>
        private void unhatchtexts()
        {
            int edi;
            edi = 1;
            while (!(textdata[edi] == 65535))
            {
                int bx = textdata[edi + 2];

                int cx = reset13;

                bx &= cx;

                textdata[edi + 2] = (int)bx;

                edi += 6;

                edi = textdatapast255(edi);
            }
        }

        /// <summary>
        /// Does the same pass over placed symbols; each record is 12 words, two 255-terminated
        /// strings and one more word, matching the layout pinoverlapq2 reads the name from.
        /// </summary>
        private void unhatchsymbols()
        {
            int edi;

            edi = 1;
            while (!(symboldata[edi] == 65535))
            {
                int bx = symboldata[edi + 2];

                int cx = reset13;

                bx &= cx;

                symboldata[edi + 2] = (int)bx;

                edi += 12;

                edi = symboldatapast255(edi);
                edi = symboldatapast255(edi);
                edi++;
            }
        }

        /// <summary>
        /// Copies trackdata forward from eesi to eedi up to the 65535 end marker; the marker stops
        /// the loop, so it is written afterwards.
        /// </summary>
        private void trackdataesitoedi65535(int eesi, int eedi)
        {
            while (!(trackdata[eesi] == 65535))
            {
                trackdata[ eedi]= trackdata[  eesi];
                eesi++;
                eedi++;
            }
            trackdata[eedi]=65535;
        }

        /// <summary>
        /// Steps back in 9-word vertex records from zx until one whose third word equals reset1 and
        /// returns that index; zx must lie inside a track that has such a record.
        /// </summary>
        private int startoftrack(int zx)
        {
            while (!(trackdata[zx+2] == reset1)) zx-=9;
            return zx;
        }

        /// <summary>
        /// Each track is a 16-word header followed by 9-word vertex records ended by reset0; the
        /// flags word 11 past the header is masked with reset13, then the vertices are skipped.
        /// </summary>
        private void unhatchtracks()
        {
            int edi = 1;
            while (!(trackdata[edi]==65535))
            {
                edi += 2 + 2 + 2 + 2 + 2 + 2 + 2 + 2;
                int bp = trackdata[edi + 9 + 2];

                int bx = reset13;

                bp &= bx;

                trackdata[edi + 9 + 2] = bp;
                while (!(trackdata[edi]==reset0)) edi+= 9;
                // Steps over the reset0 end marker onto the next track's header.
                edi++;
            }
        }

        /// <summary>
        /// Selection-sorts library entries into slibrarysort by the single word at offset 8, the
        /// first word of the name. Each pass copies all sub-parts of the entry with the smallest
        /// key, taking the first one on ties because the test is strict. It then closes the gap by
        /// shifting slibrary down up to index 750000. When slibrary is empty, the sorted copy is
        /// written back. Example: keys 70, 65, 66 come out as 65, 66, 70.
        /// </summary>
        private void sortslibrary()
        {
            int eesi, eedi, value;

            slibrarysort[1] = 65535;
            eedi = 1;

            for (; ;)
            {
                eesi = 1;
                if (slibrary[eesi] == 65535) break;

                // If no remaining key is below 65535, edi2 stays 1 and the first remaining entry
                // is taken.
                int bp2 = 65535;
                int edi2 = 1;
                int ecx2;

                for (; ;)
                {
                    if (slibrary[eesi] == 65535) break;
                    eesi += 8;
                    if (slibrary[eesi] < bp2)
                    {
                        edi2 = eesi - 8;
                        bp2 = slibrary[eesi];
                    }
                    eesi -= 8;
                    eesi = fulldioverschem(eesi);
                }

                eesi = edi2;
                // A sub-part is 8 header words, a 255-terminated name, six 65535-terminated
                // sections and one trailing word; a trailing reset0 ends the entry.
                do
                {
                    for (ecx2 = 1; ecx2 <= 8; ecx2++)
                    {
                        slibrarysort[eedi] = slibrary[eesi];
                        eesi++;
                        eedi++;
                    }

                    do
                    {
                        value = slibrary[eesi];
                        slibrarysort[eedi] = value;
                        eesi++;
                        eedi++;
                    }
                    while (value != 255);

                    for (int section = 0; section < 6; section++)
                    {
                        do
                        {
                            value = slibrary[eesi];
                            slibrarysort[eedi] = value;
                            eesi++;
                            eedi++;
                        }
                        while (value != 65535);
                    }

                    value = slibrary[eesi];
                    slibrarysort[eedi] = value;
                    eesi++;
                    eedi++;
                }
                while (value != reset0);

                // Kept as the end marker; the next copied entry overwrites it.
                slibrarysort[eedi] = 65535;

                // Removes the copied entry by shifting the rest of slibrary down over it.
                eesi = fulldioverschem(edi2);
                ecx2 = edi2;
                do
                {
                    slibrary[ecx2] = slibrary[eesi];
                    eesi++;
                    ecx2++;
                }
                while (eesi < 750000);
            }

            for (eesi=1; eesi<750000;eesi++)
                        slibrary[eesi]=slibrarysort[eesi];
        }

        /// <summary>
        /// Draws every placed symbol. Each record's name is looked up in the library, sy_sub draws
        /// it with the same PaintEventArgs, and fulldioversymbol moves to the next record until
        /// 65535.
        /// </summary>
        private void symbols(PaintEventArgs e)
        {
            lastbx = 1;

            for (; ;)
            {
                /* One symbol at a time */
                int bx = lastbx;
                int blast;
                if ((symboldata[bx]) == 65535) return;

                blast = lastbx + 12;

                schemnamebuff = "";


                while (symboldata[blast] != 255)
                {
                    schemnamebuff += ((char)symboldata[blast]).ToString();
                    blast++;

                }

                if (schem_name_existq() == 0)
                {
                    MessageBox.Show("Fatal error reading library", "Draw symbols.");
                    Application.Exit();
                }

                sy_sub(e);

               lastbx = fulldioversymbol(lastbx);

            }
        }

        /// <summary>
        /// toggler counts events and only even counts go through, so every second mouse-move event
        /// is handled; for example, 1 is skipped and 2 is processed.
        /// </summary>
        private void Form_MouseMove(object sender, MouseEventArgs e)
        {
            toggler++;
            
            if ((toggler&1)!=0) return; 

            mousemove(e);
        }

        /// <summary>
        /// Converts the pointer to world units: it takes the offset from the form's centre, scales
        /// it by mpyzoom, shifts it by the view centre and snaps it to the grid. The same xx and yy
        /// drive both the title readout and the rubber-band points.
        /// </summary>
        private void mousemove(MouseEventArgs e)
        {
            laste = e;
            int xx, yy;
            int a, b;
            string buff = "";

            int xxx = e.X;
            int yyy = e.Y;

            mousemovex = e.X;
            mousemovey = e.Y;



            // ClientWidth and ClientHeight are refreshed from the form's Width and Height on each
            // handled move, and drawlinehatch centres on them.
            ClientWidth = this.Width;

            ClientHeight = this.Height;


            xx = xxx - ClientWidth / 2;

            xx = mpyzoom(xx);


            yy = yyy - ClientHeight / 2;

            yy = mpyzoom(yy);



            xx += middlex;
            yy += middley;

            xx = snapax(xx);
            yy = snapax(yy);
      
            
            buff += "PCBcad52 Turbo - Schematic Entry ";

            buff += "'" + schematicfname + "' ";

            if (snapmode == 6) buff += "Full-Grid ";
            if (snapmode == 5) buff += "Half-Grid ";
            if (snapmode == 4) buff += "Third-Grid ";
            if (snapmode == 3) buff += "Quarter-Grid ";
            if (snapmode == 2) buff += "Fifth-Grid ";
            if (snapmode == 1) buff += "Tenth-Grid ";
            if (snapmode == 0) buff += "Freehand ";

            buff = buff + "Zoom=" + Convert.ToString(zoom) + " ";

            if (abs_rel != 0) buff += "Abs ";
            if (abs_rel == 0) buff += "Rel ";
            // The absolute readout measures from LOWERLIMIT and is shown only inside the limits.
            // The converted value is split by 1000 into a whole part and a three-digit zero-padded
            // remainder: 12345 shows as 12.345, and 12007 as 12.007.
            if (abs_rel != 0)
            {
                if ((xx > LOWERLIMIT) && (xx < UPPERLIMIT) && (yy > LOWERLIMIT) && (yy < UPPERLIMIT))
                {
                    a = impmetric(xx - LOWERLIMIT);
                    buff = buff + "X=" + Convert.ToString(a / 1000 ) + ".";
                    a = a % 1000;

                    if ((a > -1) && (a < 10)) buff+=("00");
                    if ((a > 9) && (a < 100)) buff+=("0");
                    

                    buff += Convert.ToString(a);

                    if (imp_metric == 0) buff += "mm "; else buff += "in ";



                    b = impmetric(yy - LOWERLIMIT);
                    buff = buff + "Y=" + Convert.ToString(b / 1000) + ".";

                    b = b % 1000;

                    if ((b < 10) && (b > -1)) buff+=("00");
                    if ((b > 9) && (b < 100)) buff+=("0");
                    
                    buff += Convert.ToString(b);

                    if (imp_metric == 0) buff += "mm "; else buff += "in ";
                }
            }
            // The relative readout measures from reloriginx and reloriginy. Integer division drops
            // the sign of values between -1000 and 0, so the minus is added by hand, and abs keeps
            // it off the fraction: -500 shows as -0.500 and -1500 as -1.500.
            if (abs_rel == 0)
            {
                if ((xx > LOWERLIMIT) && (xx < UPPERLIMIT) && (yy > LOWERLIMIT) && (yy < UPPERLIMIT))
                {
                    a = impmetric(xx - reloriginx);
                    buff = buff + "X=" + ((a < 0 && a > -1000) ? "-" : "") + Convert.ToString(a/1000) + ".";
                    a= abs(a);
                    a = a % 1000;
                    if ((a > -1) && (a < 10)) buff+=("00");
                    if ((a > 9) && (a < 100)) buff+=("0");
                    buff += Convert.ToString(a);
                    if (imp_metric == 0) buff += "mm "; else buff += "in ";
           
                    b = impmetric(yy - reloriginy);
                    buff = buff + "Y=" + ((b < 0 && b > -1000) ? "-" : "") + Convert.ToString(b / 1000) + "." ;
                    b = abs(b);
                    b = b % 1000;
                    if ((b > -1) && (b < 10)) buff+=("00");
                    if ((b > 9) && (b < 100)) buff+=("0");
                    buff += Convert.ToString(b);
                    if (imp_metric == 0) buff += "mm "; else buff += "in ";
                }
            }

            this.Text=buff;
    
            if (((xx > LOWERLIMIT) && (xx < UPPERLIMIT)) && ((yy > LOWERLIMIT) && (yy < UPPERLIMIT)))
            {
                // In mode 3 with rubberq set, the previous band points are restored with rubber 1
                // and a repaint is requested before the new points are set below.
                if ((mode == 3) && (rubberq == 1))
                {
                    rbx1 = oldrbx1;

                    rby1 = oldrby1;

                    rbx2 = oldrbx2;

                    rby2 = oldrby2;

                    rbx3 = oldrbx3;

                    rby3 = oldrby3;

                    rubber = 1;


                    this.Invalidate();

                }
            }



            if (((xx > LOWERLIMIT) && (xx < UPPERLIMIT)) && ((yy > LOWERLIMIT) && (yy < UPPERLIMIT)))
            {
                // A reset0 right after the vertex at trackmaxadd means no vertex follows, so the
                // band runs from that vertex to the cursor, and rbx3 and rby3 get 0xFFFF instead
                // of a third point.
                if (mode == 3 && trackdata[trackmaxadd + 9] == reset0)
                {
                    rbx1 = trackdata[trackmaxadd];
                    rby1 = trackdata[trackmaxadd + 1];
                    rbx2 = snapax(xx);

                    rby2 = snapax(yy);

                    rbx3 = 0xFFFF;
                    rby3 = 0xFFFF;

                    rubbertracksx = snapax(xx);

                    rubbertracksy = snapax(yy);

                    rubber = 2;
                    // These saved copies are what the next mode-3 or mode-2 event restores.
                    oldrbx1 = rbx1;

                    oldrby1 = rby1;

                    oldrbx2 = rbx2;

                    oldrby2 = rby2;

                    oldrbx3 = rbx3;

                    oldrby3 = rby3;
                }

                else if (mode == 3 && !(trackdata[trackmaxadd + 9] == reset0))
                {
                    // Otherwise the band runs from the vertex to the cursor and on to the
                    // following vertex 9 words later.
                    rbx1 = trackdata[trackmaxadd];
                    rby1 = trackdata[trackmaxadd + 1];

                    rbx3 = trackdata[trackmaxadd + 9];
                    rby3 = trackdata[trackmaxadd + 9 + 1];


                    rbx2 = snapax(xx);

                    rby2 = snapax(yy);

                    rubbertracksx = snapax(xx);

                    rubbertracksy = snapax(yy);
                    rubber = 2;
                    oldrbx1 = rbx1;

                    oldrby1 = rby1;

                    oldrbx2 = rbx2;

                    oldrby2 = rby2;

                    oldrbx3 = rbx3;

                    oldrby3 = rby3;
                }
                else
                {
                    // Any other mode sets rubberq, so a later mode-3 event first restores the
                    // saved band.
                    rubberq = 1;
                }
            }



            if ((xx > LOWERLIMIT) && (xx < UPPERLIMIT) && (yy > LOWERLIMIT) && (yy < UPPERLIMIT))
            {
                // Mode 2 draws a two-point band from the track start (tracksx, tracksy) to the
                // snapped cursor; the restored values are overwritten at once, and the new points
                // are saved for the next event.
                if (mode == 2)
                {
                    rbx1 = oldrbx1;

                    rby1 = oldrby1;

                    rbx2 = oldrbx2;

                    rby2 = oldrby2;

                    rbx3 = oldrbx3;

                    rby3 = oldrby3;

                    rubber = 1;

                    rbx1 = tracksx;
                    rby1 = tracksy;
                    rbx2 = snapax(xx);
                    rby2 = snapax(yy);
                    rbx3 = 0xFFFF;
                    rby3 = 0xFFFF;
                    rubbertracksx = snapax(xx);
                    rubbertracksy = snapax(yy);
                    rubber = 2;
                    this.Invalidate();
                    oldrbx1 = rbx1;
                    oldrby1 = rby1;
                    oldrbx2 = rbx2;
                    oldrby2 = rby2;
                    oldrbx3 = rbx3;
                    oldrby3 = rby3;
  
                }
                rubberq = 1;
            }

            // Mode 32 moves the bend point with the snapped cursor and repaints.
            if (mode == 32)
            {
                bendx = xx;
                bendy = yy;

                this.Invalidate();
            }
        }

        /// <summary>
        /// Orders the two endpoints for anglefix: trackflipphase 0 keeps (ax, bx) first and any
        /// other value swaps them, which decides which end gets the corner.
        /// </summary>
        private void setflipcoords(int ax, int bx, int cx, int dx)
        {
            if (trackflipphase == 0)
            {
                flipipx1 = ax;
                flipipy1 = bx;
                flipipx2 = cx;
                flipipy2 = dx;
            }
            else
            {
                flipipx1 = cx;
                flipipy1 = dx;
                flipipx2 = ax;
                flipipy2 = bx;
            }
        }
        
        /// <summary>
        /// Finds the corner for a two-leg line from flipip1 to flipip2. fixx1 and fixy1 stay 0 for
        /// horizontal or vertical lines, for exact 45° lines in mode 0, and when fixangle is
        /// neither 0 nor 1. Mode 0 puts a diagonal leg first: from (0,0), the corner toward (3,10)
        /// is (3,3), and toward (10,-3) it is (3,-3). Mode 1 goes horizontal first, giving the
        /// corner (x2, y1).
        /// </summary>
        private void anglefix()
        {
            fixx1 = 0;
            fixy1 = 0;

            if (fixangle == 0)
            {
                if (flipipx1 == flipipx2) return;
                if (flipipy1 == flipipy2) return;

                int ipsa= flipipx2 - flipipx1;


                int aa = abs(ipsa);

                int aaa= flipipy2 - flipipy1;


                int aaaa = abs(aaa);
                if (aaaa == aa) return;

                if (aa < aaaa)
                {
                    int v;
                    v = aa;
                    if (aaa<0) v=-v;

                    v += flipipy1;
                    fixy1 = v;
                    fixx1 = flipipx1 + ipsa;
                }
                else
                {
                    int v;
                    v = aaaa;
                    if (ipsa<0) v = -v;
                    v += flipipx1;

                    fixx1 = v;
                    fixy1 = flipipy1 + aaa;
                }
            }

            if (fixangle == 1)
            {
                if (flipipx1 == flipipx2) return;
                if (flipipy1 == flipipy2) return;

                fixx1 = flipipx2;
                fixy1 = flipipy1;

            }
        }

        /// <summary>
        /// Snaps within each hundred: ax%100 is rounded to the nearest multiple of the step, with
        /// halves rounding up, and added back to the hundreds. With half-grid (step 50), 1273 gives
        /// 1250 and 1276 gives 1300. Steps that do not divide 100 restart at every hundred.
        /// Negative input truncates, so -1276 gives -1250. Snapmode 0 returns ax unchanged.
        /// </summary>
        private int snapax(int ax)
        {
            int xx = 1;

            if (snapmode == 0)
            {//do nothing
            }
            else
            {

                if (snapmode == 1) xx = 10;
                if (snapmode == 2) xx = 20;
                if (snapmode == 3) xx = mode_movevalue;
                if (snapmode == 4) xx = mode_blockmodeshift;
                if (snapmode == 5) xx = 50;
                if (snapmode == 6) xx = 100;



                int a = ax % 100;
                ax = ax / 100 * 100;

                int b = a % xx;
                
                int c = a / xx;

                ax += c * xx;
                if (b >= xx / 2) ax += xx;
                // With the mode_blockmodeshift step, a result ending in 99 is moved up to the next
                // hundred, so 99 becomes 100.
                if (xx == mode_blockmodeshift)
                    if (ax % 100 == 99) ax++;
            }
            return ax;
        }
        /// <summary>
        /// imp_metric 1 returns the value unchanged; any other value multiplies it by 25.4 with
        /// integer truncation, so 1000 becomes 25400 and 3 becomes 76. mousemove labels the result
        /// mm when imp_metric is 0.
        /// </summary>
        private int impmetric(int xx)
        {
            int temp;
            if (imp_metric == 1)
                temp = xx;
            else
                temp = xx * 254 / 10;
return(temp);
        }
    }
}
