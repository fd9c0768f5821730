/*
 * Renders symbol tracks and stroke-font characters, edits the packed nine-word track records in
 * trackdata, and handles mouse movement. drawsymboltrack and textchar2 pass endpoints through
 * shared fields (tx1, ty1, tx2, ty2, orgx, orgy, angle) into the rotate and draw helpers, so each
 * helper's inputs must be set just before it is called. The track routines walk nine-word records
 * from a start index and stop at reset0, at a 65535 word, or at a record whose offset 3 has bit
 * 256 set. Mouse moves are converted to snapped design coordinates, shown in the window title, and
 * copied into the rubber-band fields before a repaint is requested.
 */
using System;
using System.Windows.Forms;


namespace britefen
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Reads four-word records (x, y, layer byte, radius) starting at di. Each segment runs
        /// from the previous record's point to the current one and uses the current record's layer
        /// and radius. Returns the index just past the reset0 word that ends the list.
        /// </summary>
        int drawsymboltrack(int di, PaintEventArgs e)
        {

            int k;

            // di points at the segment's end record and di - 4 at its start. The do-while draws at
            // least one segment, so the list needs two records before its terminator.
            di += 4;

            do
            {
                k = di - 4;

                tx1 = slibrary[k];
                ty1 = slibrary[k + 1];

                tx1 -= SCHEMSTARTX;
                ty1 -= SCHEMSTARTy;
                // Points are taken relative to the schematic origin, mirrored, rotated about 0,0
                // by SYMBOLANGLE and then moved to the symbol's placement.
                tx1 = NEGDXIFSFLIPPED(tx1);

                orgx = 0;
                orgy = 0;
                angle = SYMBOLANGLE;
                textcharrotatetx1ty1(angle);
                tx1 += SYMBOLSTARTX;
                ty1 += SYMBOLSTARTY;



                tx2 = slibrary[di];
                ty2 = slibrary[di + 1];
                tx2 -= SCHEMSTARTX;
                ty2 -= SCHEMSTARTy;
                tx2 = NEGDXIFSFLIPPED(tx2);

                angle = SYMBOLANGLE;
                orgx = 0;
                orgy = 0;
                textcharrotatetx2ty2(angle);
                tx2 += SYMBOLSTARTX;
                ty2 += SYMBOLSTARTY;



                // Offset 3 of the end record gives the width, and offset 2 gives the layer for
                // colour and visibility.
                radius = slibrary[di + 3];


                // An error state overrides the layer colour, but layer visibility is still
                // checked.
                if (symbolerror != 0)

                    drawtrackcolor = errorbrush();

                else
                {
                    k = slibrary[di + 2] & 255;
                    drawtrackcolor = colortable(k);

                }




                if (layerenabled(slibrary[di + 2] & 255) != 0)
                {
                    if (symboltracksenabled != 0)

                        drawtrack(drawtrackcolor, radius, e);
                }

                di += 4;
            }
            while (slibrary[di] != reset0);


            // The returned index lets the caller resume reading slibrary after this track list.
            return di + 1;


        }



        /// <summary>
        /// Draws one character from the stroke table textdata2, where each glyph has a block of 32
        /// words. Each stroke takes two words, and each word packs x in its low byte and y in the
        /// byte above it. For example, 'A' (65) becomes 33, so its block starts at 33 * 32 = 1056.
        /// </summary>
        private void textchar2 (int inputchar, PaintEventArgs e)
        {
            int  ri;

            inputchar -= 32;

            // Only codes 32 to 128 have glyphs. Anything else draws nothing.
            if (inputchar < 0 || inputchar > 96) return;

            ri = inputchar * 32;

            int k;  // temp var


            int xx;
            int yy;

            int bitdata;


            // p and o are half of the scaled 150 by 200 cell. They centre the glyph on textx and
            // texty.
            int p = 150;
            
            p = divsize(p);
            p /= 2;

            int o = 200;

            o = divsize(o);
            o /= 2;



            while (true)
            {
                k = textdata2[ri] & 255;
                // A low byte of 255 ends the glyph, so a glyph holds at most 16 strokes.
                if (k == 255) return;




                tx1 = divsize(k);




                tx1 += textx;


                tx1 -= p;


                // These shared fields hold the text's own origin and angle while the points are
                // scaled and flipped. They are set again to the second origin before the second
                // rotation.
                orgx = toriginx1;
                orgy = toriginy1;





                angle = (int)tangle1;

                // Y is negated because glyph y grows upward, while y on the board grows the other
                // way.
                ty1 = -divsize(textdata2[ri] / 256);




                ty1 += texty;

                ty1 += o;



                bitdata = textdata2[ri + 1];




                k = bitdata & 255;

                k = divsize(k);
                k += textx;

                k -= p;

                xx = k;


                k = bitdata / 256;

                k = -divsize(k);
                k += texty;
                k += o;

                yy = k;


                tx2 = xx;
                ty2 = yy;



                // Mirrored text reflects both ends of the stroke about orgtextx.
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


                // A flipped symbol then reflects the stroke again, this time about the symbol
                // origin toriginx2.
                if (SYMBOLFLIPPEDq != 0)
                {
                    k = tx1;
                    k -= toriginx2;
                    k = -k;
                    tx1 = k;
                    tx1 += toriginx2;

                    k = tx2;
                    k -= toriginx2;
                    k = -k;
                    tx2 = k;
                    tx2 += toriginx2;

                }


                // The second transform rotates by the symbol angle about the symbol origin, after
                // the text transform.
                orgx = toriginx2;
                orgy = toriginy2;


                angle = (int)tangle2;


                {
                    textcharrotatetx1ty1(tangle2);

                    textcharrotatetx2ty2(tangle2);
                }




                drawline(tx1,
                         ty1,
                         tx2,
                         ty2,
                        thistextwidth,
                        thistextcolor,
                        e);


                // Moves on to the next two-word stroke.
                ri += 2;
            }


        }




        /// <summary>
        /// Skips the record at route1si. It then clears offset 2 and sets offset 6 to 1 in each
        /// following record, up to and including the first one whose offset 3 has bit 256 set. If
        /// no such record exists, the loop runs past the segment.
        /// </summary>
        private void MAKESEGLAYER0_2()
        {

            int rri;

            rri = route1si;


            do
            {
                rri += 9;

                trackdata[rri + 2] = 0;
                trackdata[rri + 6] = 1;
            }
            while ((trackdata[rri + 3] & 256) == 0);


        }


        /// <summary>
        /// Starting at route1si, removes the second record again and again until that record
        /// carries the segment-end flag or fewer than three records remain. The segment ends up as
        /// its first record followed by its end record.
        /// </summary>
        private void RUBBERSEG_2()
        {
            int t2;

            int rri;
            int rri2;
            int dst;



            rri = route1si;

            while (true)
            {
                // Stops when fewer than three records are left.
                if (trackdata[rri] == reset0) return;

                if (trackdata[rri + 9] == reset0) return;

                if (trackdata[rri + 18] == reset0) return;

                if ((trackdata[rri + 9 + 3] & 256) != 0) return;  // SEG END flag

                // Copies the rest of the list, including the 65535 terminator, down by nine words,
                // which overwrites the middle record. rri is not advanced, so the new middle
                // record is tested next.
                rri2 = rri + 18;
                dst = rri + 9;

                do
                {
                    t2 = trackdata[rri2];

                    trackdata[dst] = t2;

                    rri2++;
                    dst++;
                }
                while (t2 != 65535);
            }


        }


        /// <summary>
        /// A layer other than 128 is used in order: startlayer first, then endlayer. If both are
        /// 128, PAL_LAYER is used.
        /// </summary>
        private void SETSTARTLAYERPAL()
        {
            if (startlayer != 128)
                layer = startlayer;

            else if (startlayer == 128 && endlayer != 128)
                layer = endlayer;

            else if (startlayer != 128 && endlayer == 128)
                layer = startlayer;

            else
                layer = PAL_LAYER;
        }



        /// <summary>
        /// Slides a three-record window from sidrawaddress and removes a middle point when it lies
        /// on a straight run. For example, (0,0), (0,50), (0,100) share x, so (0,50) is dropped and
        /// (0,0), (0,100) remain.
        /// </summary>
        private void MAKETRACKMINLENGTH_2()
        {
            int a, b, c, d, e;
            bool straight;

            int rri1;



            rri1 = sidrawaddress;


            while (true)
            {
                a = rri1;
                if (trackdata[a] == reset0) return;

                b = a + 9;
                if (trackdata[b] == reset0) return;

                c = a + 18;
                if (trackdata[c] == reset0) return;



                // A middle record that ends a segment is kept, and the window moves on by one
                // record.
                if ((trackdata[b + 3] & 256) != 0)
                {
                    rri1 += 9;
                    continue;
                }



                d = trackdata[a];
                e = trackdata[b];

                // For the run to count as straight, all three x values (or else all three y
                // values) must match. The middle and last records must also have the same low byte
                // at offset 2. The first record's byte is not compared.
                straight = d == e && d == trackdata[c]
                    && (trackdata[b + 2] & 255) == (trackdata[c + 2] & 255);


                if (!straight)
                {
                    d = trackdata[a + 1];
                    e = trackdata[b + 1];

                    straight = d == e && d == trackdata[c + 1]
                        && (trackdata[b + 2] & 255) == (trackdata[c + 2] & 255);
                }


                if (!straight)
                {
                    rri1 += 9;
                    continue;
                }


                // drop the middle point of a straight run
                do
                {
                    // Shifts the tail down over b. rri1 stays put, so the same first point is
                    // checked against its new neighbours.
                    e = trackdata[c];
                    trackdata[b] = e;
                    c++;
                    b++;
                }
                while (e != 65535);
            }



        }



        /// <summary>
        /// Cycles through the autoroute layers. For example, with NO_AUTOROUTELAYERS = 2, layer 1
        /// gives 2 and layer 2 wraps to 1.
        /// </summary>
        private int GET_AUTONEXTLAYER()
        {
            if (layer >= NO_AUTOROUTELAYERS) return (1);

            return (layer + 1);
        }

        private void Form_MouseMove(object sender, MouseEventArgs e)
        {
            // Only every second move event is handled, which halves the title and repaint work.
            toggler++;
            if ((toggler & 1) != 0) return;

            mousemove(e);
        }

        /// <summary>
        /// Converts the pointer to design coordinates, then rebuilds the title and rubber-band
        /// state.
        /// </summary>
        private void mousemove(MouseEventArgs e)
        {
            laste = e;

            int x, y;

            int ansl;

            string temps_string = "";




            int p = e.X;
            int q = e.Y;

            // Width and Height are the form's outer size, and their halves are used as the view
            // centre.
            ClientWidth = this.Width;
            ClientHeight = this.Height;





            mousemovex = p;
            mousemovey = q;


            // The offset from the centre is scaled by zoom, moved by middlex and middley, and then
            // snapped to the grid.
            x = p - ClientWidth / 2;
            x = mpyzoom(x);

            y = q - ClientHeight / 2;
            y = mpyzoom(y);

            x += middlex;
            y += middley;

            x = snapax(x);
            y = snapax(y);



            temps_string += "PCBcad52 Turbo - PCB Entry ";

            temps_string += "'" + schematicfname + "' ";



            // Snap modes 1 to 6 match the divisors in snapcapture. Any other mode adds no label.
            if (snapmode == 6) temps_string += "Full-Grid ";
            if (snapmode == 5) temps_string += "Half-Grid ";
            if (snapmode == 4) temps_string += "Third-Grid ";
            if (snapmode == 3) temps_string += "Quarter-Grid ";
            if (snapmode == 2) temps_string += "Fifth-Grid ";
            if (snapmode == 1) temps_string += "Tenth-Grid ";
            if (snapmode == 0) temps_string += "Freehand ";


            temps_string += "Zoom=" + Convert.ToString(zoom) + " ";



            if (abs_rel!=0) temps_string += "Abs ";
            if (abs_rel==0) temps_string += "Rel ";


            if (abs_rel != 0)
            {

                if (x > LOWERLIMIT && x < UPPERLIMIT &&
                    y > LOWERLIMIT && y < UPPERLIMIT)
                {
                    // Absolute readout is measured from LOWERLIMIT. impmetric's result is in
                    // thousandths: 12345 shows as 12.345 and 5 as 0.005.
                    ansl = impmetric(x - LOWERLIMIT);

                    temps_string += "X=" + Convert.ToString(ansl / 1000) + ".";

                    ansl %= 1000;
                    // Pads the fraction to three digits.
                    if ((ansl > -1) && (ansl < 10)) temps_string += "00";
                    if ((ansl > 9) && (ansl < 100)) temps_string += "0";

                    temps_string += Convert.ToString(ansl);
                    if (imp_metric == 0) temps_string += "mm ";
                    else temps_string += "in ";


                    ansl = impmetric(y - LOWERLIMIT);
                    temps_string += "Y=" + Convert.ToString(ansl / 1000) + ".";
                    ansl %= 1000;
                    if ((ansl > -1) && (ansl < 10)) temps_string += "00";
                    if ((ansl > 9) && (ansl < 100)) temps_string += "0";

                    temps_string += Convert.ToString(ansl);

                    if (imp_metric == 0) temps_string += "mm ";
                    else temps_string += "in ";

                }



            }


              if (abs_rel == 0) 
              {

                if (x > LOWERLIMIT && x < UPPERLIMIT &&
                    y > LOWERLIMIT && y < UPPERLIMIT)
                {
                    ansl = impmetric(x - reloriginx);


                    // Between -1 and 0, ansl / 1000 is 0 and loses the sign, so "-" is added by
                    // hand. For example, -250 shows as -0.250. For -1250 the sign comes from -1,
                    // and abs supplies the fraction .250.
                    temps_string += "X=" + ((ansl < 0 && ansl > -1000) ? "-" : "") + Convert.ToString(ansl / 1000) + ".";


                    ansl = abs(ansl);

                    ansl %= 1000;
                    if ((ansl > -1) && (ansl < 10)) temps_string += "00";
                    if ((ansl > 9) && (ansl < 100)) temps_string += "0";

                    temps_string += Convert.ToString(ansl);
                    if (imp_metric == 0) temps_string += "mm ";
                    else temps_string += "in ";


                    ansl = impmetric(y - reloriginy);

                    temps_string += "Y=" + ((ansl < 0 && ansl > -1000) ? "-" : "") + Convert.ToString(ansl / 1000) + ".";

                    ansl = abs(ansl);

                    ansl %= 1000;
                    if ((ansl > -1) && (ansl < 10)) temps_string += "00";
                    if ((ansl > 9) && (ansl < 100)) temps_string += "0";

                    temps_string += Convert.ToString(ansl);

                    if (imp_metric == 0) temps_string += "mm ";
                    else temps_string += "in ";



                }


              }




            // The title bar serves as the status line.
            this.Text = temps_string;







            if (x > LOWERLIMIT && x < UPPERLIMIT &&
                y > LOWERLIMIT && y < UPPERLIMIT     )
            {
                // In mode 3 with rubberq set, the previous band points are put back and rubber is
                // set to 1 before a repaint is requested.
                if (mode == 3 && rubberq == 1)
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






                // When no record follows trackmaxadd, the band runs from the last point to the
                // pointer. A 65535 third point means there is no third point.
                if (mode == 3 && trackdata[trackmaxadd + 9] == reset0)
                {
                    rbx1 = trackdata[trackmaxadd];
                    rby1 = trackdata[trackmaxadd + 1];

                    rbx2 = snapax(x);
                    rby2 = snapax(y);

                    rbx3 = 65535;
                    rby3 = 65535;


                    rubbertracksx = snapax(x);
                    rubbertracksy = snapax(y);

                    rubber = 2;



                    oldrbx1 = rbx1;
                    oldrby1 = rby1;

                    oldrbx2 = rbx2;
                    oldrby2 = rby2;

                    oldrbx3 = rbx3;
                    oldrby3 = rby3;



                }

                else if (mode == 3 && trackdata[trackmaxadd + 9] != reset0)
                {
                    // FIRST SEG

                    rbx1 = trackdata[trackmaxadd];
                    rby1 = trackdata[trackmaxadd + 1];

                    // When a record follows, the band runs through the pointer to that next point,
                    // so the segment bends between its neighbours.
                    rbx3 = trackdata[trackmaxadd + 9];
                    rby3 = trackdata[trackmaxadd + 9 + 1];


                    rbx2 = snapax(x);
                    rby2 = snapax(y);


                    rubbertracksx = snapax(x);
                    rubbertracksy = snapax(y);

                    rubber = 2;


                    // The points are saved so the next move can restore them as the old band.
                    oldrbx1 = rbx1;
                    oldrby1 = rby1;

                    oldrbx2 = rbx2;
                    oldrby2 = rby2;

                    oldrbx3 = rbx3;
                    oldrby3 = rby3;





                }

                else rubberq = 1;
            }



            if (x > LOWERLIMIT && x < UPPERLIMIT &&
                y > LOWERLIMIT && y < UPPERLIMIT     
                )
            {
                // Mode 2 draws a band from the track start (tracksx, tracksy) to the pointer.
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


                    rbx2 = snapax(x);
                    rby2 = snapax(y);

                    rbx3 = 65535;
                    rby3 = 65535;

                    rubbertracksx = snapax(x);
                    rubbertracksy = snapax(y);

                    rubber = 2;

                    this.Invalidate();

                    oldrbx1 = rbx1;
                    oldrby1 = rby1;

                    oldrbx2 = rbx2;
                    oldrby2 = rby2;

                    oldrbx3 = rbx3;
                    oldrby3 = rby3;


                }


                // Set whenever the pointer is inside the limits, whatever the mode.
                rubberq = 1;



            }




            // In mode 32, bendx and bendy follow the snapped pointer.
            if (mode == 32)
            {
                bendx = x;
                bendy = y;

                this.Invalidate();
            }

            redraw();
        }


        /// <summary>
        /// Returns the snap step within a 100-unit cell: 10, 20, 25, 33, 50 or 100 for modes 1 to
        /// 6, and otherwise 1.
        /// </summary>
        private int snapcapture()
        {
            int div = 1;

            if (snapmode != 0)
            {
                if (snapmode == 1) div = 10;
                if (snapmode == 2) div = 20;
                if (snapmode == 3) div = 25;
                if (snapmode == 4) div = 33;
                if (snapmode == 5) div = 50;
                if (snapmode == 6) div = 100;
            }

            return div;
        }


        /// <summary>
        /// Rounds the part of ax below the hundred to the nearest step, rounding up once the
        /// remainder reaches half a step. For example, 1237 with a step of 25 gives frac 37, rem 12
        /// and steps 1, so the result is 1225 + 25 = 1250. For negative ax the remainder is
        /// negative and never rounds up.
        /// </summary>
        private int snapax(int ax)
        {
            int div;
            int frac, rem, steps;

            div = snapcapture();

            if (snapmode != 0)
            {
                frac = ax % 100;
                ax = ax / 100 * 100;

                rem = frac % div;
                steps = frac / div;

                ax += steps * div;

                if (rem >= div / 2) ax += div;

                // Three steps of 33 reach 99, so 99 is moved on to the next whole hundred. For
                // example, 1298 becomes 1299 and then 1300.
                if (div == 33 && ax % 100 == 99) ax++;
            }

            return ax;
        }
    }
}
