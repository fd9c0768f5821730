/*
 * Holds pad and pin helpers and menu handlers for the symbol editor, all working on flat int
 * arrays that start at index 1 and end with a 0xffff stop mark. padata holds 6-word pad records;
 * condata holds pin records of ten words (pad x, pad y, layer, size, number x, number y, pin
 * number, alignment, text x, text y) followed by a text run ended by 0xff. The query methods scan
 * these arrays and return a position or a flag. Autopin rebuilds condata from padata, and the SIL
 * package wizard writes new pads, pins and an outline into padata, condata and trackdata. Handlers
 * that edit data call copymaintozero first and Invalidate last so the form repaints.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace pcbsymb52
{
    public partial class Form1 : System.Windows.Forms.Form
    {

        /// <summary>
        /// A pad counts as pinned when some pin record has the same x and y; layers are not
        /// compared. If padata is empty, the outer loop never runs and the result is 0.
        /// </summary>
        int padhaspin()
        {
            //returns the location of the first pad without a pin, 0 if every pad has a pin.

            for (int esi = 1; padata[esi] != 0xffff; esi += 6)
            {
                // Reset for each pad so that a match found for an earlier pad does not carry over.
                bool found = false;

                for (int di = 1; condata[di] != 0xffff; di = condatapast255(di))
                {
                    // Offsets 0 and 1 of a pad record and of a pin record are both the pad's x and
                    // y, so equal coordinates tie a pin to a pad.
                    if (padata[esi] == condata[di] &&
                        padata[esi + 1] == condata[di + 1])
                    {
                        found = true;
                        break;
                    }
                    // Moves di to offset 10, the start of the pin's 0xff-ended text, before the
                    // loop's condatapast255 step is applied; the break above leaves the loop
                    // before this step.
                    di = di + 9 + 1;
                }

                if (!found)
                    return esi;
            }

            return 0;
        }

        /// <summary>
        /// Returns the padata index of the first pad that has a coordinate-matching pin on a
        /// different layer. Pads without any pin are not reported here, because padhaspin covers
        /// them.
        /// </summary>
        int padpinlayer()
        {
            //returns the location of the first pad whose pin is on another layer, 0 if none.

            int esi = 1;

            while (padata[esi] != 0xffff)
            {
                for (int di = 1; condata[di] != 0xffff; di = condatapast255(di))
                {
                    if (padata[esi] == condata[di] &&
                        padata[esi + 1] == condata[di + 1])
                    {
                        // Only the low byte of each layer word is compared, so any bits above 255
                        // (the wizard adds wo to the pad's layer) do not cause a mismatch.
                        int padlayer = padata[esi + 2] & 255;
                        int pinlayer = condata[di + 2] & 255;

                        if (padlayer != pinlayer)
                            return esi;
                    }
                    di = di + 9 + 1;
                }

                esi = esi + 6;
            }

            return 0;
        }

        /// <summary>
        /// Walks the schematic library entry by entry and compares each entry's name, which starts
        /// 8 words into the entry, with schemnamebuff. The comparison is an exact, case-sensitive
        /// string match.
        /// </summary>
        int schem_name_existq()		//returns 1 if the string 'schemnamebuff' found in the library.
        {
            int returnval;
            int di;
            string stringcell = "";


            di = 1;                         // point at beginning.
            while (true)
            {
                if (slibrary[di] == 0xffff) 		// if stop mark, finish looking.
                {
                    returnval = 0;
                    break;
                }

                // On a match this keeps the matching entry's start. Without a match it keeps the
                // last entry examined, and if the library is empty it is not changed.
                lastschemdi = di;			// store old value of di in global so we
                                                //can update the library with the new entry
                                                //but in the old location.

                int esi = di + 8;
                stringcell = "";
                while (true)
                {
                    if (slibrary[esi] == 0xff)
                        break;                 // if the name is finished, continue.

                    // Each library word becomes one char, so a name is read as one character per
                    // word up to the 0xff mark.
                    stringcell = stringcell + ((char)slibrary[esi]).ToString();
                    esi++;
                }

                if (schemnamebuff == stringcell)    	// if the schemname matches the name in the library we have found it.
                {
                    returnval = 1;
                    break;
                }

                // dioverschem supplies the start of the next entry; the loop ends only on a match
                // or on the 0xffff stop mark.
                di = dioverschem(di);                   //	jump to the next schematic.
            }



            return returnval;
        }


        int systemempty()
        {
            // Returns 1 only when the first word of trackdata, textdata, condata and padata is a
            // stop mark, meaning all four lists are empty; otherwise it returns 0.
            int sempty = 0;
            //returns 1 if everything is empty,     

            if (trackdata[1] == 0xffff &&
                textdata[1] == 0xffff &&
                condata[1] == 0xffff &&
                padata[1] == 0xffff)
                sempty = 1;		//<---------- if all data fields empty.

            return sempty;
        }




        /// <summary>
        /// Compares every pin record with every other pin record by the pin number at offset 6. It
        /// stops at the first shared number and stores it in globalduplicatepinnumber; with fewer
        /// than two pins it returns 0 and leaves that field unchanged.
        /// </summary>
        int twoconsameq()
        {
            //returns 1 if two pins share a pin number, and stores that number.
            int ax = 0;


            for (int p1 = 1; condata[p1] != 0xffff; p1 = condatapast255(p1))
            {
                for (int p2 = 1; condata[p2] != 0xffff; p2 = condatapast255(p2))
                {
                    // p1 != p2 keeps a record from matching itself, so the test fires only when
                    // two distinct pins carry the same number.
                    if (
                        p1 != p2 &&
                        (condata[p2 + 6] == condata[p1 + 6])
                        )
                    {
                        globalduplicatepinnumber = condata[p2 + 6];
                        ax = 1;
                        return ax;
                    }
                    p2 = p2 + 9 + 1;
                }
                p1 = p1 + 9 + 1;
            }


            return ax;
        }



        /// <summary>
        /// Re-places the number and text positions of the pin record at conmaxadd according to that
        /// pin's alignment, then repaints.
        /// </summary>
        private void pinalign2click(object sender, System.EventArgs e)
        {
            copymaintozero();
            autoadjustpinatconmaxadd();
            Invalidate();
        }




        /// <summary>
        /// Uses the alignment at offset 7 to choose an axis: 0 and 2 move the x positions (offsets
        /// 4 and 8), and 1 and 3 move the y positions (offsets 5 and 9). Any other value leaves the
        /// record unchanged. A position already on the pin's inward side is pushed 75 units out. A
        /// position on the outward side is moved so that its near edge sits 75 units from the pin,
        /// using an estimated width of (size + 1) * 15 per character.
        /// </summary>
        private void autoadjustpinatconmaxadd()
        {
            // Alignment word of the pin: 0 left, 1 bottom, 2 right, 3 top, following the branch
            // comments below.
            int rx = condata[conmaxadd + 7];    // type
            int di;

            if (rx == 0)
            {									// left align
                di = condata[conmaxadd + 4];
                // Example: pin x 1000, size 0, pin number 12 gives lengthdec = 1, so di = 1000 -
                // 15 - 75 = 910. A number that was to the right of the pin is instead set to 1075
                // by the next test.
                if (!(di > condata[conmaxadd])) 		// pin wide pos.
                    di = condata[conmaxadd] - ((condata[conmaxadd + 3] + 1) * 15 * lengthdec(condata[conmaxadd + 6])) - 75;

                // This test runs after the one above, so it applies only to a position that
                // started right of the pin, because a recomputed one is already left of it.
                if (di > condata[conmaxadd]) 
                    di = condata[conmaxadd] + 75;

                condata[conmaxadd + 4] = di;

                // the pin side as well:
                di = condata[conmaxadd + 8];

                // Same rule for the text position, using the text length from lengthstringcondata;
                // a pin with empty text gets -1 there, which moves the text 15 * (size + 1) toward
                // the pin.
                if (!(di > condata[conmaxadd])) 
                    di = condata[conmaxadd] - ((condata[conmaxadd + 3] + 1) * 15 * lengthstringcondata(conmaxadd)) - 75;

                if (di > condata[conmaxadd]) 
                    di = condata[conmaxadd] + 75;

                condata[conmaxadd + 8] = di;
            }




            if (rx == 2)
            {									// right align
                di = condata[conmaxadd + 4];
                // Mirror of the left case: a position right of the pin is set to pin x plus the
                // estimated width plus 75, and one left of it is set to pin x - 75.
                if (di > condata[conmaxadd])
                    di = condata[conmaxadd] + ((condata[conmaxadd + 3] + 1) * 15 * lengthdec(condata[conmaxadd + 6])) + 75;

                if (!(di > condata[conmaxadd]))
                    di = condata[conmaxadd] - 75;

                condata[conmaxadd + 4] = di;


                di = condata[conmaxadd + 8];

                if (di > condata[conmaxadd])
                    di = condata[conmaxadd] + ((condata[conmaxadd + 3] + 1) * 15 * lengthstringcondata(conmaxadd)) + 75;

                if (!(di > condata[conmaxadd]))
                    di = condata[conmaxadd] - 75;

                condata[conmaxadd + 8] = di;


            }


            int ax;

            if (rx == 1)
            {									// bottom  align
                ax = condata[conmaxadd + 5];

                // Bottom alignment works on y in the same way as the left case works on x: a
                // position at or below the pin y moves down by the width estimate plus 75, and one
                // above it is set to pin y + 75.
                if (!(ax > condata[conmaxadd + 1]))
                    ax = condata[conmaxadd + 1] - ((condata[conmaxadd + 3] + 1) * 15 * lengthdec(condata[conmaxadd + 6]) + 75);

                if (ax > condata[conmaxadd + 1])
                    ax = condata[conmaxadd + 1] + 75;

                condata[conmaxadd + 5] = ax;

                ax = condata[conmaxadd + 9];

                if (!(ax > condata[conmaxadd + 1]))
                    ax = condata[conmaxadd + 1] - (((condata[conmaxadd + 3] + 1) * 15) * lengthstringcondata(conmaxadd) + 75);

                if (ax > condata[conmaxadd + 1])
                    ax = condata[conmaxadd + 1] + 75;


                condata[conmaxadd + 9] = ax;


            }


            if (rx == 3)
            {									//top align
                ax = condata[conmaxadd + 5];

                // Top alignment mirrors the bottom case on the y axis.
                if (ax > condata[conmaxadd + 1])
                    ax = condata[conmaxadd + 1] + ((condata[conmaxadd + 3] + 1) * 15 * lengthdec(condata[conmaxadd + 6]) + 75);

                if (!(ax > condata[conmaxadd + 1]))
                    ax = condata[conmaxadd + 1] - 75;

                condata[conmaxadd + 5] = ax;

                ax = condata[conmaxadd + 9];

                if (ax > condata[conmaxadd + 1])
                    ax = condata[conmaxadd + 1] + ((condata[conmaxadd + 3] + 1) * 15 * lengthstringcondata(conmaxadd) + 75);

                if (!(ax > condata[conmaxadd + 1]))
                    ax = condata[conmaxadd + 1] - 75;




                condata[conmaxadd + 9] = ax;
            }

        }



        /// <summary>
        /// Returns the decimal digit count of ax minus one, for example 7 gives 0, 12 gives 1 and
        /// 123 gives 2. Zero and negative values give -1. Callers multiply this by a character
        /// width.
        /// </summary>
        int lengthdec(int ax)
        {
            int ans = -1;
            while (ax > 0)
            {
                ax = ax / 10;
                ans++;
            }



            return ans;
        }

        /// <summary>
        /// Counts the words of a pin record's text from offset 10 up to the 0xff mark, minus one,
        /// so a 3-character name gives 2 and an empty name gives -1, matching lengthdec's
        /// convention.
        /// </summary>
        int lengthstringcondata(int si)
        {

            int ax = -1;

            si += 10;


            while (condata[si] != 0xff)
            {
                ax++;
                si++;
            }

            return ax;
        }

        /// <summary>
        /// Discards every existing pin and creates one pin per pad location, numbered from 1 in
        /// padata order. Each pin's number position is pushed pinradius units outward when its pad
        /// lies on the left-most, right-most, top-most or bottom-most coordinate.
        /// </summary>
        void pinautopinclick(object sender, System.EventArgs e)
        {
            changefunction0();

            // With no pads there is nothing to pin, so the handler returns before copymaintozero
            // and before touching condata.
            if (padata[1] == 0xffff)
            {
                MessageBox.Show("No pad to pin.", "Autopin");
                Invalidate();
                return;
            }

            copymaintozero();

            int pinradius;				// element 'pindistance'.
            int pinsizeToForce;

            while (true)		//<------------user entry--------------
            {
                Form15 dbox = new Form15();
                dbox.textBox1.Text = "75";		//distance to force pin from pad.
                dbox.textBox2.Text = "0";		//pin size to force.
                dbox.textBox1.MaxLength = 4;
                dbox.textBox2.MaxLength = 1;

                dbox.textBox1.Focus();
                dbox.textBox1.SelectAll();

                dbox.ShowDialog();

                // dr of 0 from the dialog means cancel; no data has been changed at this point.
                if (dbox.dr == 0)
                {
                    Invalidate();
                    return;
                }

                // Convert.ToInt32 throws on empty, non-numeric or overflowing text; the catch
                // shows a message and reopens the dialog with the entered text.
                try
                {
                    pinradius = Convert.ToInt32(dbox.textBox1.Text);
                    pinsizeToForce = Convert.ToInt32(dbox.textBox2.Text);
                }
                catch
                {
                    MessageBox.Show("Bad number.");
                    continue;
                }

                // Accepts pin sizes 0 to 3 and distances 0 to 2000; the 4- and 1-character limits
                // on the text boxes restrict input only in length, so these checks enforce the
                // ranges.
                if (pinsizeToForce < 0 || pinsizeToForce > 3)
                {
                    MessageBox.Show("Pin size out of range");
                    continue;
                }

                if (pinradius < 0 || pinradius > 2000)
                {
                    MessageBox.Show("Pin distance out of range");
                    continue;
                }


                break;
            }


            //left pads get pins to the left etc.


            int leftMostPad = 0xffff;
            // Extremes are found on pad centres. Larger y counts as top, so topMostPad starts at 0
            // and bottomMostPad at 0xffff.
            int rightMostPad = 0;

            int topMostPad = 0;
            int bottomMostPad = 0xffff;

            int padLocation = 1;

            while (padata[padLocation] != 0xffff)
            {
                if (padata[padLocation] < leftMostPad)
                    leftMostPad = padata[padLocation];
                if (padata[padLocation] > rightMostPad)
                    rightMostPad = padata[padLocation];
                if (padata[padLocation + 1] > topMostPad)
                    topMostPad = padata[padLocation + 1];
                if (padata[padLocation + 1] < bottomMostPad)
                    bottomMostPad = padata[padLocation + 1];

                padLocation += 6;
            }


            //beginning of insert pins.

            int di;
            int esi;

            //this code for new pin insert.
            padLocation = 1;

            esi = 1;


            // Writing a stop mark at the start empties condata, so the new pins replace all old
            // ones rather than adding to them.
            condata[1] = 0xffff;

            int newPinNumber;

            newPinNumber = 1;

            while (true)
            {
                // When a later pad shares this pad's x and y, this pad is skipped. As a result
                // only the last pad at each location gets a pin, and stacked pads share a single
                // pin.
                if (duplicateq(padata[padLocation], padata[padLocation + 1], padLocation) > 0)
                    padLocation += 6;
                else
                {
                    // A zero result from mmu(120, 3) ends insertion; the pins written so far stay
                    // in condata.
                    if (mmu(120, 3) == 0)
                    {
                        MessageBox.Show("No room for new pin", "Autopin");
                        statusbar1str = "";
                        break;
                    }



                    // The left-most and right-most tests take priority and move only x. Only pads
                    // on neither side can have y moved up or down. Example: pads at x 100 to 500
                    // with radius 75 put the number of a pad at x 100 at x 25, and a pad between
                    // the extremes in both axes keeps its number on the pad.
                    di = padata[padLocation];
                    int di1 = padata[padLocation + 1];

                    // left most pad:
                    if (di == leftMostPad)
                        di = di - pinradius;

                    // right most pad:
                    else if (di == rightMostPad)
                        di = di + pinradius;

                    else
                    {
                        // top most pad
                        if (di1 == topMostPad)
                            di1 = di1 + pinradius;

                        // bottom most pad:
                        if (di1 == bottomMostPad)
                            di1 = di1 - pinradius;
                    }



                    // pin x location	=	di
                    // pin y location	=	di1

                    condata[esi] = padata[padLocation];			//we are restoring the pad 
                    condata[esi + 1] = padata[padLocation + 1];		//x and y coordinates.

                    // The pin takes the low byte of the pad's layer word, dropping any higher
                    // bits.
                    condata[esi + 2] = padata[padLocation + 2] & 255;

                    // duplicate2q counts the current pad too, so a result above 1 means stacked
                    // pads at this location; the pin then gets layer 128 instead.
                    if (duplicate2q(padata[padLocation], padata[padLocation + 1]) > 1)
                    {
                        condata[esi + 2] = 128;
                    }


                    condata[esi + 3] = pinsizeToForce; 		//size of the pin to put.

                    condata[esi + 4] = di;					// set pin x & y
                    condata[esi + 5] = di1;
                    condata[esi + 6] = newPinNumber;
                    condata[esi + 7] = 0;					// vert text align
                    condata[esi + 8] = padata[padLocation];
                    condata[esi + 9] = padata[padLocation + 1];
                    condata[esi + 10] = 0xff;
                    // A stop mark is written after each record and overwritten by the next one, so
                    // condata stays terminated if insertion stops early. The next record starts 11
                    // words on: ten fields plus the empty text's 0xff at offset 10.
                    condata[esi + mode_findedittrack2] = 0xffff;	// stop mark after


                    padLocation = padLocation + 6;			//update data register.
                    esi = esi + 10 + 1;
                    newPinNumber++;

                    // Stops before a pin number could equal the 0xffff stop mark.
                    if (newPinNumber == 0xffff)			//new pin number matches the
                        break;						//stop mark, so break.
                }
                if (padata[padLocation] == 0xffff)
                    break;
            }

            Invalidate();
        }





        /// <summary>
        /// Counts pads after the record at esi that share x and y; the record itself and earlier
        /// pads are not counted, so the last pad at a location gets 0.
        /// </summary>
        int duplicateq(int x, int y, int esi)
        {
            //returns how many later pads share the location.

            int sempty = 0;


            // Skips the pad at esi so it is not counted against itself.
            esi = esi + 6;

            while (true)
            {
                if (padata[esi] == 0xffff) break;
                if (padata[esi] == x &&
                        padata[esi + 1] == y)
                    sempty++;

                esi = esi + 6;
            }


            return sempty;
        }

        /// <summary>
        /// Counts every pad at x, y, including the one being asked about, so for an existing pad
        /// the result is at least 1.
        /// </summary>
        int duplicate2q(int x, int y)
        {
            //returns how many pads share the location.

            int sempty = 0;

            int esi;

            esi = 1;					// point at beginning of padata.

            while (true)
            {
                if (padata[esi] == 0xffff) break;
                if (padata[esi] == x &&
                        padata[esi + 1] == y)
                    sempty++;

                esi = esi + 6;
            }


            return sempty;
        }


        void zoomclick(object sender, EventArgs e)
        {
            // Lower zoom values appear to be closer in; zoom stays within 1 to 7 across these two
            // handlers, and a press at the limit does nothing.
            if (zoom > 1)
            {
                zoom--;
                Invalidate();
            }
        }

        void unzoomclick(object sender, EventArgs e)
        {
            if (zoom < 7)
            {
                zoom++;
                Invalidate();
            }
        }

        void focusclick(object sender, EventArgs e)
        {
            // adjustzoom sets the view, and Invalidate repaints with it.
            adjustzoom();
            Invalidate();
        }

        void relorgclick(object sender, EventArgs e)
        {
            changefunction0();
            // Only sets the mode and prompts; the origin itself is taken by the mouse handling
            // when mode_relativeorigin is active.
            mode = mode_relativeorigin;
            statusbar1str = "Move cursor to position for origin then press left mouse button.";
            sb1update();
        }




        void abscoordsclick(object sender, EventArgs e)
        {
            // abs_rel 1 selects absolute coordinates and 0 selects relative ones, matching the
            // handler names.
            abs_rel = 1;
        }

        void relcoordsclick(object sender, EventArgs e)
        {
            abs_rel = 0;
        }



        /// <summary>
        /// Example: 0 becomes 1 and 1 becomes 0; a stray value such as 3 is first masked to 1 and
        /// then becomes 0.
        /// </summary>
        void impmetclick(object sender, EventArgs e)
        {
            imp_metric &= 1;										// strip out the upper bits.
            imp_metric = (imp_metric + 1) & 1;		// toggle between 0 and 1.
            statusbar2str = " ";
            Invalidate();
        }


        void gridclick(object sender, EventArgs e)
        {
            Form4 dbox = new Form4();

            // Snap modes 0 to 6 map to radio buttons 1 to 7; a value outside that range leaves no
            // button preset.
            if (snapmode == 0) dbox.radioButton1.Checked = true;
            if (snapmode == 1) dbox.radioButton2.Checked = true;
            if (snapmode == 2) dbox.radioButton3.Checked = true;
            if (snapmode == 3) dbox.radioButton4.Checked = true;
            if (snapmode == 4) dbox.radioButton5.Checked = true;
            if (snapmode == 5) dbox.radioButton6.Checked = true;
            if (snapmode == 6) dbox.radioButton7.Checked = true;

            dbox.ShowDialog();

            // Cancel keeps the old snap mode; after OK, a checked button sets the mode and no
            // checked button leaves it unchanged.
            if (dbox.dr == 0)
                return;

            if (dbox.radioButton1.Checked == true) snapmode = 0;
            if (dbox.radioButton2.Checked == true) snapmode = 1;
            if (dbox.radioButton3.Checked == true) snapmode = 2;
            if (dbox.radioButton4.Checked == true) snapmode = 3;
            if (dbox.radioButton5.Checked == true) snapmode = 4;
            if (dbox.radioButton6.Checked == true) snapmode = 5;
            if (dbox.radioButton7.Checked == true) snapmode = 6;
        }



        /// <summary>
        /// Copies the library file into zlibrary word for word, checking the structure only to know
        /// where each part ends. Each part is an 8-word header, then an 0xff-ended name, a
        /// 0xffff-ended section, pad entries, a second 0xffff-ended section and pin entries. The
        /// method itself only returns 1; a file that ends early makes ReadInt16 throw
        /// EndOfStreamException to the caller.
        /// </summary>
        int loadzlibrary(string libraryfname)
        {
            //for passing the library.zsl data onto the library array.
            int ax;
            int esi;
            int retVal = 0;

            FileStream fileStream = new FileStream(libraryfname, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(fileStream);

            esi = 1;


            while (true)                        // look for 0xffff
            {
                // Words are read as little-endian 16-bit values, and the ushort cast turns 0xffff
                // into 65535 instead of -1, so the comparison with 0xffff works.
                ax = (ushort)reader.ReadInt16();

                if (ax == 0xffff)           // end of library mark??
                    break;

                zlibrary[esi] = ax;
                esi++;


                // The first header word was stored above; these are the remaining 7.
                for (int x = 1; x <= 7; x++)              // get the rest of the name
                {
                    ax = (ushort)reader.ReadInt16();
                    zlibrary[esi] = ax;
                    esi++;
                }

                // Any word equal to 0xff ends this run and is stored as its last word.
                while (true)                               // look for end mark 0xff
                {
                    ax = (ushort)reader.ReadInt16();
                    zlibrary[esi] = ax;
                    esi++;

                    if (ax == 0xff)           // if 0xff then its the end of this part.
                        break;
                }

                while (true)                               // look for stop mark 0xffff
                {
                    ax = (ushort)reader.ReadInt16();
                    zlibrary[esi] = ax;
                    esi++;

                    if (ax == 0xffff)
                        break;
                }

                // Each pad entry is a first word, 5 more words and an 0xff-ended run; a first word
                // of 0xffff ends the pad list and is stored.
                while (true)                               // get the padata part.
                {
                    ax = (ushort)reader.ReadInt16();
                    zlibrary[esi] = ax;
                    esi++;

                    if (ax == 0xffff)                                    // if 0xffff then stop reading that part.
                        break;

                    // Together with the first word this gives the 6 words of a pad record.
                    for (int x = 1; x <= 5; x++)               // put the element data
                    {                                           // into the library.
                        ax = (ushort)reader.ReadInt16();
                        zlibrary[esi] = ax;
                        esi++;
                    }

                    // Unlike padata in memory, each pad entry in the file also carries a trailing
                    // 0xff-ended run, and it is copied too.
                    while (true)                               // look for end mark
                    {
                        ax = (ushort)reader.ReadInt16();
                        zlibrary[esi] = ax;
                        esi++;

                        if (ax == 0xff) break;
                    }
                }
                                                                // after this point condata part is next

                while (true)                                    // find stop mark, if found then break.
                {
                    ax = (ushort)reader.ReadInt16();
                    zlibrary[esi] = ax;
                    esi++;

                    if (ax == 0xffff)
                        break;
                }

                // Pin entries follow the same pattern with a first word, 9 more words and an
                // 0xff-ended text, matching the 10 fields of a condata record.
                while (true)                                    // get the condata part.
                {
                    ax = (ushort)reader.ReadInt16();
                    zlibrary[esi] = ax;
                    esi++;

                    if (ax == 0xffff)
                        break;

                    for (int x = 1; x <= 9; x++)
                    {
                        ax = (ushort)reader.ReadInt16();
                        zlibrary[esi] = ax;
                        esi++;
                    }


                    while (true)                               // look for end mark
                    {
                        ax = (ushort)reader.ReadInt16();
                        zlibrary[esi] = ax;
                        esi++;

                        if (ax == 0xff) break;
                    }
                }

            }

            // The 0xffff that ended the file's part list is not stored, so this write supplies the
            // library's stop mark.
            zlibrary[esi] = 0xffff;            // push a stopmark on the end of the library data.

            retVal = 1;            // return 1 if success.

            reader.Close();
            fileStream.Close();
            return retVal;
        }








        /// <summary>
        /// Wizard that builds a single-row package: it clears the current design, asks for units
        /// and package parameters, and writes nop pads in a vertical column, one pin per pad and a
        /// rectangular outline. After previewing, the user can print, redo with changed values or
        /// keep the result. The Form27 dialog is reused on each pass, so earlier entries stay
        /// filled in.
        /// </summary>
        private void silpackageclick(object sender, System.EventArgs e)
        {
            changefunction0();
            copymaintozero();
            // Runs before either dialog, so cancelling the wizard still leaves the design cleared.
            clearlot();
            Invalidate();

            double numPadsIn25mils;
            int nop;
            int n;
            string name;

            int wo;

            int zo;

            double fpad_width;
            double fpad_height;
            double fhole_size;

            int selectmetric;


            Form29 dbox1 = new Form29();

            dbox1.radioButton1.Checked = true;

            dbox1.ShowDialog();


            if (dbox1.dr == 0)
            {
                return;
            }


            selectmetric = 1;
            // Radio button 1 chooses inches (selectmetric 0); otherwise millimetres.
            if (dbox1.radioButton1.Checked == true)
            {
                selectmetric = 0;
            }


            Form27 dbox = new Form27();
            dbox.StartPosition = FormStartPosition.CenterScreen;


            if (selectmetric == 0)
                dbox.label9.Text = "Inches";
            else
                dbox.label9.Text = "Millimetres";


            if (selectmetric == 0)						// when imperial/metric selected.
            {
                dbox.textBox1.Text = "0.1";
                dbox.textBox2.Text = "128";

                dbox.textBox6.Text = "8";

                dbox.textBox7.Text = "Name";
            }
            else
            {
                dbox.textBox1.Text = "2.54";
                dbox.textBox2.Text = "128";
                dbox.textBox6.Text = "8";
                dbox.textBox7.Text = "Name";
            }



            // The size lists have entries 0 to 2000 and the chosen entry's index is the size used.
            // In inches the label is the index itself; in millimetres it is the index times 25.4,
            // truncated, so index 100 is labelled 2540.
            if (selectmetric == 0)					// for mode selection:
            {
                for (int x = 0; x <= 2000; x++)	// 0-2000 presently a weird
                {										// limit to make things simple.
                    name = decstring(x);

                    dbox.comboBox1.Items.Add(name);
                    dbox.comboBox2.Items.Add(name);
                    dbox.comboBox3.Items.Add(name);
                }

                dbox.comboBox1.SelectedIndex = 75;
                dbox.comboBox2.SelectedIndex = 75;
                dbox.comboBox3.SelectedIndex = 40;
            }
            else
            {
                for (int x = 0; x <= 2000; x++)	// 0-2000 presently a weird
                {										// limit to make things simple.
                    zo = (int)((x * 2.54) * 10.0);
                    name = decstring(zo);

                    dbox.comboBox1.Items.Add(name);
                    dbox.comboBox2.Items.Add(name);
                    dbox.comboBox3.Items.Add(name);

                }
                dbox.comboBox1.SelectedIndex = 100;
                dbox.comboBox2.SelectedIndex = 75;
                dbox.comboBox3.SelectedIndex = 40;
            }


            dbox.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            dbox.comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
            dbox.comboBox3.DropDownStyle = ComboBoxStyle.DropDownList;

            dbox.radioButton1.Checked = true;





            // Reads 26 package names of up to 8 words each from reftypes; an 0xff word ends a name
            // early.
            for (int x = 0; x <= 25; x++)		// get package names for the listbox
            {
                name = "";

                int c = 0;
                while (c < 8)
                {
                    // Stops before the 0xff so it is not added as a character.
                    if (reftypes[x * 8 + c] == 0xff) break;

                    name = name + ((char)reftypes[x * 8 + c]).ToString();

                    c++;
                }


                dbox.listBox1.Items.Add(name);
            }

            dbox.listBox1.SelectedIndex = 0;				// direct index 0 at begininning




            dbox.textBox1.Focus();
            dbox.textBox1.SelectAll();

            // Each pass rebuilds pads, pins and outline from the dialog values, so choosing to
            // redo in the preview returns here and overwrites the previous result.
            while (true)
            {
                dbox.ShowDialog();

                if (dbox.dr == 0)
                {
                    dbox.Close();
                    return;
                }

                // The list position becomes reftype directly, so the list order must match the
                // order of names in reftypes.
                int dialogselection = dbox.listBox1.SelectedIndex;

                reftype = dialogselection;

                schemnamebuff = dbox.textBox7.Text;		// grab schem name to use.



                double fpitch;
                int phint;

                int pwint;
                int padhint;
                int hsint;

                try
                {
                    fpitch = Convert.ToDouble(dbox.textBox1.Text);		// here for verification
                    phint = Convert.ToInt32(dbox.textBox2.Text);	// checking and graphics etc.
                    // The combo boxes are drop-down lists, so their indexes are the sizes; index 0
                    // is rejected below as zero width or height.
                    fpad_width = (double)dbox.comboBox1.SelectedIndex;
                    fpad_height = (double)dbox.comboBox2.SelectedIndex;
                    fhole_size = (double)dbox.comboBox3.SelectedIndex;
                    nop = Convert.ToInt32(dbox.textBox6.Text);		// here for verification


                }
                catch
                {
                    MessageBox.Show("Bad number.");

                    continue;
                }




                if (fpitch <= 0)
                {
                    MessageBox.Show("Vertical pitch out of range.");

                    continue;
                }

                // The layer must be 1 to 128 and the pad count 1 to 100; the hole must be smaller
                // than both pad width and pad height.
                if (phint > 128 || phint < 1)
                {
                    MessageBox.Show("Layer out of range.");

                    continue;
                }

                if (fpad_width <= 0.0)
                {
                    MessageBox.Show("Pad width out of range.");

                    continue;
                }

                if (fpad_height <= 0.0)
                {
                    MessageBox.Show("Pad height out of range.");

                    continue;
                }

                if (fhole_size < 0)
                {
                    MessageBox.Show("Hole size out of range.");

                    continue;
                }

                if (fhole_size >= fpad_width || fhole_size >= fpad_height)
                {
                    MessageBox.Show("Hole size greater than width or height.");

                    continue;
                }

                if (nop > 100 || nop < 1)
                {
                    MessageBox.Show("Number of pads out of range.");

                    continue;
                }




                if (selectmetric == 0)
                {
                    // Pitch is converted to drawing units of 1000 per inch: 0.1 inch gives 100.
                    // Here the result is truncated to a whole number.
                    numPadsIn25mils = (int)(fpitch * 1000.0);
                    pwint = (int)fpad_width;
                    padhint = (int)fpad_height;
                    hsint = (int)fhole_size;

                }
                else
                {		//metric
                    // Millimetres become the same units (2.54 mm gives 100), but the value is not
                    // truncated, so fractional pitches affect each pad's rounded y.
                    numPadsIn25mils = (fpitch * 100.0) / 2.54;
                    pwint = (int)fpad_width;
                    padhint = (int)fpad_height;
                    hsint = (int)fhole_size;
                }


                if (pwint > 2000)
                {
                    System.Windows.Forms.MessageBox.Show("Pad width out of range");

                    continue;
                }
                if (padhint > 2000)
                {
                    System.Windows.Forms.MessageBox.Show("Pad height out of range");

                    continue;
                }
                if (hsint > 2000)
                {
                    System.Windows.Forms.MessageBox.Show("Hole size out of range");

                    continue;
                }


                // Radio button 1 adds set12 to each pad's layer word; the pins keep the plain
                // layer.
                wo = 0;
                if (dbox.radioButton1.Checked == true)
                    wo = set12;

                int di = 1;
                int conptr = 1;
                int cx;

                int middlex, middley;


                int newx;
                int newy;


                cx = 1;


                // Pad n is centred at MIDDLELIMIT in x and MIDDLELIMIT + n * pitch + 100 in y.
                // Example: with pitch 100 the third pad (n = 2) sits 300 above MIDDLELIMIT.
                for (n = 0; n < nop; n++)									 // N.P.L
                {
                    middlex = MIDDLELIMIT;
                    middley = MIDDLELIMIT;

                    if (mmu(mode_newseperator, 7) != 1)
                    {
                        MessageBox.Show("No room for new pad.", "New pad.");
                        return;
                    }

                    newx = middlex;
                    newy = (int)(middley + ((n * numPadsIn25mils) + 100.0));

                    // A pad outside LOWERLIMIT to UPPERLIMIT clears everything written so far and
                    // ends the wizard.
                    if (newx > UPPERLIMIT || newx < LOWERLIMIT || newy > UPPERLIMIT || newy < LOWERLIMIT)
                    {
                        MessageBox.Show("Pad out of bounds.");

                        clearlot();
                        Invalidate();
                        return;
                    }

                    // Writing from di = 1 on every pass replaces the previous pass's pads; the
                    // stop mark at di + 6 is overwritten by the next pad.
                    padata[di] = newx;					// offx
                    padata[di + 1] = newy;			// offy
                    padata[di + 2] = phint + wo;
                    padata[di + 3] = hsint;
                    padata[di + 4] = pwint;
                    padata[di + 5] = padhint;
                    padata[di + 6] = 0xffff;
                    di = di + 6;

                    if (mmu(mode_shifttrack, 3) != 1)
                    {
                        MessageBox.Show("No room for new pin.", "New pin.", MessageBoxButtons.OK);
                        return;
                    }

                    // The pin sits on its pad at layer phint, with its number 50 units left of the
                    // pad centre and its text 50 units beyond the pad's right edge; alignment 0 is
                    // the left case of autoadjustpinatconmaxadd.
                    condata[conptr] = middlex;
                    condata[conptr + 1] = (int)(middley + ((n * numPadsIn25mils) + 100.0));
                    condata[conptr + 2] = phint;		// layer.
                    condata[conptr + 3] = 0;		// size
                    condata[conptr + 4] = middlex - 50;	// offx
                    condata[conptr + 5] = (int)(middley + ((n * numPadsIn25mils) + 100.0));			// offy
                    condata[conptr + 6] = cx;		// pin num 
                    condata[conptr + 7] = 0;		// alignment.
                    condata[conptr + 8] = middlex + pwint / 2 + 50;		// offx
                    condata[conptr + 9] = (int)(middley + ((n * numPadsIn25mils) + 100.0));		// offy
                    conptr = conptr + 9 + 1;

                    // The empty text mark and the stop mark are written after every pin, so
                    // condata stays terminated if a later pad fails.
                    condata[conptr] = 0xff;		// put stop marks to finish
                    conptr++;
                    condata[conptr] = 0xffff;

                    cx++;											// inc pin count
                }



                //find the extent of the pads.

                int minx = 0xffff;
                int miny = 0xffff;
                int maxx = 0;
                int maxy = 0;
                int edgex, edgey;

                di = 1;
                while (padata[di] != 0xffff)
                {
                    // Each pad's box is widened by 25 on every side, so the outline keeps a
                    // 25-unit margin around the pads.
                    edgex = padata[di] - padata[di + 4] / 2 - 25;
                    edgey = padata[di + 1] - padata[di + 5] / 2 - 25;

                    if (minx > edgex) minx = edgex;
                    if (miny > edgey) miny = edgey;

                    edgex = padata[di] + padata[di + 4] / 2 + 25;
                    edgey = padata[di + 1] + padata[di + 5] / 2 + 25;

                    if (maxx < edgex) maxx = edgex;
                    if (maxy < edgey) maxy = edgey;

                    di += 6;
                }



                //set vector rectangle

                trackdata[1] = minx;		//move to x,
                // The six points trace the margin box from (minx, miny + 50) up the left side,
                // across the top, down the right side and back along the bottom, with the corner
                // at (minx, miny) cut by 50 units on each side.
                trackdata[2] = miny + 50;		//move to y.
                trackdata[3] = reset1;		//start option.
                trackdata[4] = 0;			//layer.

                trackdata[5] = minx;		//move to x
                trackdata[6] = maxy;		//move to y,
                trackdata[7] = 0;			//stroke option
                trackdata[8] = 5;			//layer

                trackdata[9] = maxx;		//move to x
                trackdata[10] = maxy;		//move to y
                trackdata[11] = 0;			//stroke option
                trackdata[12] = 5;			//layer.

                trackdata[13] = maxx;		//move to x,
                trackdata[14] = miny;		//move to y
                trackdata[15] = 0;			//stroke option
                trackdata[16] = 5;			//layer.

                trackdata[17] = minx + 50;		//move to x
                trackdata[18] = miny;		//move to y
                trackdata[19] = 0;			//stroke option
                trackdata[20] = 5;			//layer.

                trackdata[21] = minx;		//move to x
                trackdata[22] = miny + 50;		//move to y
                trackdata[23] = 0;			//stroke option
                trackdata[24] = 5;			//layer.

                trackdata[25] = reset0;		//end element mark.
                trackdata[26] = 0xffff;		//stopmark & end.



                // One call per pin index with the outline's left edge; the pins were just written
                // in pad order.
                for (int x = 0; x < nop; x++)		//adjust pins sideways.
                {
                    smadjustpinnoposleft(x, minx);
                }






                refy = MIDDLELIMIT;
                refx = MIDDLELIMIT;

                // Shifts the reference point half a pad width left of the column centre.
                refx -= pwint / 2;					// force center over pad again.


                adjustzoom();
                Invalidate();

                Form32 dbox2 = new Form32();

                dbox2.ShowDialog();


                // dr 2 prints and then reopens the parameter dialog, and dr 1 reopens it without
                // printing; any other result closes the wizard and keeps the last package built.
                if (dbox2.dr == 2)
                {
                    wizardprint();						// <-------print option.
                    continue;
                }

                if (dbox2.dr == 1)
                {
                    continue;
                }

                dbox.Close();
                break;
            }

        }
    }
}
