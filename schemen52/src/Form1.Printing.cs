/*
 * Adds net-labelled stub lines to the unconnected pins of the selected symbol, sets a symbol's
 * reference angle, finds line ends lying under pins without a connection, and renders the
 * schematic to a printer page. All of it works on shared form state: the flat integer arrays
 * trackdata, textdata, symboldata and slibrary, the print block bstartx..bendx/bstarty..bendy, and
 * scratch fields such as tx1, ty1, tx2, ty2, textx and texty that one method fills and the next
 * reads. Printing runs from pd_PrintPage to printredraw, which draws the segments, junction
 * squares and tags of each track, then free text, then symbols. Every segment is clipped to the
 * block by printtruncate and printtrunk before it is shifted and scaled onto paper. Because
 * coordinates pass through fields rather than parameters, the order of assignments before each
 * call matters.
 */
using System;
using System.Drawing;
using System.Reflection.Emit;
using System.Windows.Forms;

namespace schemen52
{
    public partial class Form1 : Form
    {        
        /// <summary>
        /// Works on the symbol selected by symbolmaxadd. It finds the extreme pins of the chosen
        /// subsymbol, then walks its pins in ascending pin-number order. Each pin whose position is
        /// not already a point of some track gets a prompt for a net name and a new two-point track
        /// with a tag at the far end. The view origin is saved first and restored at the end label
        /// on every path.
        /// </summary>
        private void addlinessymbolclick(object sender, EventArgs e)//Add line to symbol pins that are missing lines
        {
            int si,cl,j,l,m,n,temp;
            int ax,bx,dx,di;
            // temp is the subsymbol's index within the full symbol; it is used below as the number
            // of library subschematic records to skip.
            temp=whichsubsymbol(symbolmaxadd);
            ax=originx;
            bx=originy;
            // The symbol's library name starts 12 words into the full symbol's record and ends
            // with 0xff; it is copied into schemnamebuff for the library lookup.
            m=distartoffullsymbol(symbolmaxadd)+12;
            schemnamebuff="";
            while(symboldata[m]!=0xff)
            {
                schemnamebuff=schemnamebuff+((char)symboldata[m]);
                m++;
            }
            if(schem_name_existq()==0)
            {
                MessageBox.Show("Fatal error reading internal library.","addlinessymbolclick.");
                Application.Exit();
            }
            // The walk starts at the lastschemdi left by the lookup and applies dioversubschem
            // temp times to reach the matching subschematic. olddi keeps the start so the second
            // pass can repeat the walk.
            l=lastschemdi;
            int olddi=lastschemdi;
            n=0;
            while(n!=temp)
            {
                l=dioversubschem(l);
                n++;
            }
            // Skips the 8-word header and its 255-terminated field, then three 65535-terminated
            // sections, leaving l on the first pin record; printsy_sub reaches the pins through
            // the same layout.
            l+=8;
            l=slibrarypast255(l);
            while(slibrary[l]!=65535)
            {
                l++;
            }
            l++;
            while(slibrary[l]!=65535)
            {
                l++;
            }
            l++;
            while(slibrary[l]!=65535)
            {
                l++;
            }
            l++;//di now pointing to start
            // m is the write position for new track words; it is fetched again before the second
            // pass.
            m=track65535();
            // si and dx collect the smallest and largest pin x, and cl and cx2 the smallest and
            // largest pin y. The starting values are 65535 and 0, so any of them still unchanged
            // after the loop means no pin was measured.
            si=65535;dx=0;cl=65535;
            int cx2=0;
            // Each pin record has its pin number at offset 6 and a 255-terminated name after its
            // first 10 words, so the step is l+=10 followed by slibrarypast255.
            for(;slibrary[l]!=65535;l=slibrarypast255(l))//Find left/right/top/bottom pins
            {
                ref2type=symboldata[symbolmaxadd+8];
                ref2number=symboldata[symbolmaxadd+7];
                pin2number=slibrary[l+6];
                // getrefpindxcx fills refpindx and refpincx for pin2number on the symbol given by
                // ref2type and ref2number; a return of 0 for any one pin abandons the whole
                // command.
                j=getrefpindxcx();
                if(j==0) MessageBox.Show("Pin doesnt exist !");
                if(j==0) goto end;
                if(refpindx>dx) dx=refpindx;
                if(refpindx<si) si=refpindx;
                if(refpincx>cx2) cx2=refpincx;
                if(refpincx<cl) cl=refpincx;
                l+=10;
            }
            // Also rejects the case where the largest y is still 0.
            if(!((si!=65535)&&(dx!=0)&&(cl!=65535))||(cx2==0))
            {
                MessageBox.Show("Unable to locate pin to add line to");
            }
            else
            {
                l=olddi;
                n=0;
                while(n!=temp)
                {
                    l=dioversubschem(l);
                    n++;
                }
                l+=8;
                l=slibrarypast255(l);
                while(slibrary[l]!=65535)
                {
                    l++;
                }
                l++;
                while(slibrary[l]!=65535)
                {
                    l++;
                }
                l++;
                while(slibrary[l]!=65535)
                {
                    l++;
                }
                l++;
                // The outer loop visits pin numbers 0 to 65534, and the inner loop handles only
                // the pin whose number equals bp. Lines are therefore added in pin-number order
                // whatever the record order, and the pin list is rescanned for every bp.
                m=track65535();
                int bp,dp2;
                bp=0;dp2=l;
                for(bp=0;bp<65535;bp++)
                {
                    l=dp2;
                    for(;slibrary[l]!=65535;l=slibrarypast255(l))
                    {
                        // mmu is asked for room before each pin; any result other than 1 stops the
                        // command, and lines already written stay in trackdata.
                        if(mmu(mode_findreference,1)!=1)
                        {
                            MessageBox.Show("No room to add line.");
                            goto end;
                        }
                        ref2type=symboldata[symbolmaxadd+8];
                        ref2number=symboldata[symbolmaxadd+7];
                        pin2number=slibrary[l+6];
                        // Pins with other numbers are passed over in this round.
                        if(slibrary[l+6]!=bp) goto endforloop;
                        j=getrefpindxcx();
                        if(j==0) MessageBox.Show("Pin doesnt exist !");
                        if(j==0) goto end;
                        // Scans every track: it skips the 16-word title, then compares each 9-word
                        // point with the pin position. A match means the pin already has a line,
                        // and the pin is skipped via matched. A reset0 word ends a track and a
                        // 65535 word ends the list.
                        di=1;
                        while(trackdata[di]!=65535)
                        {
                            di+=16;
                            tryagain:
                            if(trackdata[di]!=refpindx) goto nomatch;
                            if(trackdata[di+1]!=refpincx) goto nomatch;
                            goto matched;
                            nomatch:
                            di=di+9;
                            if(trackdata[di]!=reset0) goto tryagain;
                            di++;
                        }
                        // Centres the view on the pin at zoom 2 and redraws before the dialog
                        // opens.
                        originx=refpindx;
                        originy=refpincx;
                        middlex=refpindx;
                        middley=refpincx;
                        zoom=2;
                        redraw();
							
						// The dialog returns here when an entered name is refused. textBox2 and
						// textBox3 show the pin number and pin name read-only; textBox1 takes a
						// net name of at most 16 characters.
						notglobal:
                        Form13 newForm = new Form13();
                        newForm.StartPosition = FormStartPosition.Manual;
                        newForm.Top = 0;
                        newForm.Left = 0;
                        
                        
                        
                        newForm.textBox1.MaxLength=16;
                        newForm.textBox1.Focus();
                        newForm.textBox1.SelectAll();
                        newForm.textBox1.Select();
                        newForm.textBox2.Text=Convert.ToString(pin2number);
                        newForm.textBox3.Text=refpinname;
                        newForm.textBox2.ReadOnly=true;
                        newForm.textBox3.ReadOnly=true;
                        newForm.ShowDialog();
                        // OK with checkBox1 ticked skips this pin without adding a line; a dr of 0
                        // cancels the rest of the command.
                        if((newForm.dr!=0)&&newForm.checkBox1.Checked) goto global;
                        if(newForm.dr==0) goto end;
                        // Blank names and names containing spaces are refused and the dialog
                        // reopens.
                        if(newForm.textBox1.Text.Length==0)
                        {
                            MessageBox.Show("Net name cant be blank.","Netname");
                            goto notglobal;
                        }
                        for(j=1;j<=newForm.textBox1.Text.Length;j++)
                        {
                            if(newForm.textBox1.Text[j-1]==' ')
                            {
                                MessageBox.Show("Net names cant have spaces in them.","Net name");
                                goto notglobal;
                            }
                        }
                        // Called before track data changes, as referenceangleclick does before
                        // symbol data changes.
                        copymaintozero();
                        // si2 scales with the name length and lengthens the stub below; a
                        // 3-character name gives 3*SCHEMNAMEBUFFLEN.
                        int si2=SCHEMNAMEBUFFLEN*newForm.textBox1.Text.Length;
                        // The name is padded with spaces to exactly 16 words, filling the track's
                        // 16-word title.
                        while(newForm.textBox1.Text.Length<16)
                        {
                            newForm.textBox1.Text=newForm.textBox1.Text+" ";
                        }
                        for(j=1;j<=16;j++)
                        {
                            trackdata[m]=newForm.textBox1.Text[j-1];
                            m++;
                        }
                        // The first point sits on the pin. It stores the coordinates, reset1, the
                        // symbol type plus set8 (the bit linesunderpinsclick treats as a connected
                        // end), the reference number and the pin number.
                        trackdata[m]=refpindx;
                        trackdata[m+1]=refpincx;
                        trackdata[m+2]=reset1;
                        trackdata[m+3]=ref2type+set8;
                        trackdata[m+4]=ref2number;
                        trackdata[m+5]=pin2number;
                        trackdata[m+6]=1;
                        trackdata[m+7]=mode_movetext;
                        trackdata[m+8]=mode_newsymbol;
                        m+=9;
                        // The far end is pushed outward from the side the pin lies on, tested in
                        // the order left, right, top, bottom, so a corner pin takes the first test
                        // that holds. Example: a leftmost pin at x=1000 with a 2-character name
                        // ends at x=1000-(2*SCHEMNAMEBUFFLEN+250), while a rightmost pin always
                        // gets +300 whatever the name length.
                        int dir=0;
                        if(refpindx==si)
                        {
                            trackdata[m]=refpindx-(si2+250);
                            trackdata[m+1]=refpincx;
                            dir=0;
                        }
                        else
                        if(refpindx==dx)
                        {
                            trackdata[m]=refpindx+300;
                            trackdata[m+1]=refpincx;
                            dir=0;
                        }
                        else
                        if(refpincx==cl)
                        {
                            trackdata[m]=refpindx;
                            trackdata[m+1]=refpincx-(si2+200);
                            dir=1;
                        }
                        else
                        if(refpincx==cx2)
                        {
                            trackdata[m]=refpindx;
                            trackdata[m+1]=refpincx+200+si2;
                            dir=3;
                        }
                        // A pin on none of the four extremes gets no outward direction, and its
                        // far end is set to LOWERLIMIT in both coordinates.
                        if((refpindx!=si)&&(refpindx!=dx)&&(refpincx!=cl)&&(refpincx!=cx2))
                        {
                            trackdata[m]=LOWERLIMIT;
                            trackdata[m+1]=LOWERLIMIT;
                        }
                        trackdata[m+2]=0;
                        // set9 marks this end as a tag, which printdrawtags draws; dir*4*set8
                        // stores the label direction alongside it.
                        trackdata[m+3]=set9+(dir*4*set8);
                        trackdata[m+4]=0;
                        trackdata[m+5]=0;
                        trackdata[m+6]=1;
                        trackdata[m+7]=mode_movetext;
                        trackdata[m+8]=mode_newsymbol;
                        m+=9;
                        // Closes the track with reset0 and writes the 65535 list end after it. m
                        // stays on the 65535 word, so the next added track overwrites it and
                        // writes a new one.
                        trackdata[m]=reset0;
                        m++;
                        trackdata[m]=65535;//end of track marker
						goto matched;		//Not needed but avoids warning
						global:
                    matched:
                        ;
                        endforloop:
                        l+=10;
                    }

                }
            }
            // Every exit, including cancel and errors, restores the saved origin and middle point,
            // resets the edit function and redraws.
            end:
            originx=ax;
            originy=bx;
            middlex=originx;
            middley=originy;
            changefunction0();
            redraw();
            return;
        }

        /// <summary>
        /// The reference angle lives in the low two bits of
        /// symboldata[symbolmaxadd+mode_findedittrack2], as an index 0 to 3 matching the 0, 90, 180
        /// and 270 entries of the list.
        /// </summary>
        private void referenceangleclick(object sender, EventArgs e)//Add reference angle to a symbol and update screen with new angle
        {
            int j;
            int k = symboldata[symbolmaxadd + mode_findedittrack2] & 03;
            Form104 newForm = new Form104();
            newForm.comboBox1.Items.Add("0");
            newForm.comboBox1.Items.Add("90");
            newForm.comboBox1.Items.Add("180");
            newForm.comboBox1.Items.Add("270");
            newForm.comboBox1.SelectedIndex = k;
            newForm.comboBox1.Focus();
            newForm.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            newForm.ShowDialog();
            // A dr of 0 means the dialog was dismissed, and the symbol is left untouched.
            if (newForm.dr == 0) return;
            j = 0;
            // A selection outside 0 to 3 falls back to 0; the index is then stored, and symbolinfo
            // and redraw refresh the display.
            if ((newForm.comboBox1.SelectedIndex > (-1)) && (newForm.comboBox1.SelectedIndex < 4)) j = newForm.comboBox1.SelectedIndex;
            copymaintozero();
            symboldata[symbolmaxadd + mode_findedittrack2] = j;
            symbolinfo();
            redraw();
            return;
        }

        /// <summary>
        /// Walks every track point by point and stops at the first line end that lies on a pin
        /// without the set8 connection bit in word 3; a non-zero netsymbols result marks a point on
        /// a pin. The offending point is selected in mode 3 and centred, and if there is none a
        /// message says so.
        /// </summary>
        private void linesunderpinsclick(object sender, EventArgs e)//Show pins that without lines going into them
        {

            int cx, dx, cx2, dx2;
            changefunction0();
            // i starts each track on its 16-word title; the loop step of 9+1 jumps over the last
            // point and the reset0 after it.
            for (int i = 1; trackdata[i] != 65535; i += 9 + 1)
            {
                i += 16;

                nextstage:
                cx = trackdata[i];
                dx = trackdata[i + 1];
                cx2 = trackdata[i + 9 + 0];
                dx2 = trackdata[i + 9 + 1];

                // Both ends of each segment are tested, so interior points are seen twice. An
                // error on the far end first moves i onto that end so the right point is reported.
                if ((trackdata[i + 3] & set8) == 0) { if (netsymbols(cx, dx) != 0) goto error; }
                if ((trackdata[i + 9 + 3] & set8) != 0) goto noerror;
                if (netsymbols(cx2, dx2) == 0) goto noerror;
                i += 9;
            error:
                MessageBox.Show("Error: Line end is laying under pin without being connected to it");
                // trackmaxadd selects the offending point; the view is centred on it, and mode 3
                // with trackinfo shows its details.
                trackmaxadd = i;//Tell user which line is causing error
                middlex = trackdata[i];
                middley = trackdata[i + 1];
                originx = middlex;
                originy = middley;
                mode = 3;
                trackinfo();
                redraw();
                return;
            noerror:
                i += 9;
                if (trackdata[i + 9] != reset0) goto nextstage;

            }
            MessageBox.Show("No line ends under pins.");
        }

        /// <summary>
        /// Draws the block onto a single page, since HasMorePages is left at its default of false.
        /// </summary>
        private void pd_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)//Print event handler
        {
            printredraw(e);//Self explanatory
        }
        private void printredraw(System.Drawing.Printing.PrintPageEventArgs e)// Print routine
        {
            // Each drawing unit becomes one tenth of a page unit, so the values from printscalemx
            // and printscalemy are in these finer units.
            e.Graphics.ScaleTransform(0.1f, 0.1f);//Rescale to printer
           
            // The bounds tests below need bstartx<=bendx and bstarty<=bendy, so the block corners
            // are put in order first.
            correctblockcoords();
            int i = 1;//Draw all connextions, intercepts and tags
            while (trackdata[i] != 65535)
            {
                // Each track is a 16-word title, then 9-word points, then a reset0 word, and
                // consecutive points form the segments. tagaddress keeps the first point for the
                // intercept and tag passes that run after the segments.
                i += 16;//Skip title line
                tagaddress = i;
                while (trackdata[i+9]!=reset0)//End of track
                {
                    tx1=trackdata[i];//Draw each track
                    ty1=trackdata[i+1];
                    tx2=trackdata[9+i];
                    ty2=trackdata[9+i+1];
                    // Every track is drawn with the same pen width, the scaled value of 5.
                    radius=printscalemx(5);
                    printdrawtrack(e);
                    i+=9;
                }
                i+=9+1;
                printdrawintercepts(e);//Process highlighted routine
                printdrawtags(e);//Draw the xyz tags
            }
            // A text record is 6 header words followed by characters ending at 255, so the next
            // record is reached by skipping 6 words and then past the 255.
            i=1;//Draw all text
            while(textdata[i]!=65535)
            {
                printdrawonetext(e,i);
                i+=6;
                i=textdatapast255(i);
            }
            printsymbols(e);//Draw symbols if enabled
            return;
        }
        //end of printredraw routine
        //Another print part
        private void printdrawtrack(System.Drawing.Printing.PrintPageEventArgs e)//Draw one track on printer
        {
            // Draws the segment tx1,ty1 to tx2,ty2 with radius as the pen width, which the caller
            // has already scaled. Clipping first pulls the ends inside the block, and a segment
            // still wholly beyond one edge is dropped.
            printtruncate();
            if (tx1 < bstartx && tx2 < bstartx) return;
            if (tx1 > bendx && tx2 > bendx) return;
            if (ty1 < bstarty && ty2 < bstarty) return;
            if (ty1 > bendy && ty2 > bendy) return;

            // Shifts the segment so the block's start corner lands at the paper origin, then
            // scales it to page units.
            adjusttx1ty1tx2ty2();
            tx1 = printscalemx(tx1);
            ty1 = printscalemy(ty1);
            tx2 = printscalemx(tx2);
            ty2 = printscalemy(ty2);
            //Rescale as display could be 800x460 and paper 3000 by 2000 etc

            System.Drawing.Pen MyPen;
            MyPen = new System.Drawing.Pen(System.Drawing.Color.Black);
            MyPen.Width = (float)radius;
            e.Graphics.DrawLine(MyPen, (float)tx1, (float)ty1, (float)tx2, (float)ty2);
            MyPen.Dispose();
            return;

        }
        /// <summary>
        /// Swaps the block corners on each axis so start is not greater than end; for example,
        /// bstartx=900 and bendx=100 become 100 and 900.
        /// </summary>
        private void correctblockcoords()//Start is less than end always
        {
            int temp;
            if (bstartx > bendx)
            {
                temp = bstartx;
                bstartx = bendx;
                bendx = temp;
            }
            if (bstarty > bendy)
            {
                temp = bstarty;
                bstarty = bendy;
                bendy = temp;
            }
            return;

        }
        /// <summary>
        /// Shifts the segment ends so the block's start corner is at 0,0; it runs after clipping
        /// and before scaling.
        /// </summary>
        private void adjusttx1ty1tx2ty2()//Printable area starts at paper origin
        {
            tx1 -= bstartx;
            tx2 -= bstartx;
            ty1 -= bstarty;
            ty2 -= bstarty;
            return;
        }
        /// <summary>
        /// Works like printdrawtrack but takes its ends, width and colour as parameters. The ends
        /// still pass through tx1..ty2 because printtruncate works on those fields. Coordinates are
        /// scaled with the nonrad variants, and the width is scaled here.
        /// </summary>
        private void printdrawline(System.Drawing.Printing.PrintPageEventArgs e, int x1, int y1, int x2, int y2, int radius, System.Drawing.Color color)//Draw line on printer with specified rad and clr
        {
            tx1 = x1;
            ty1 = y1;
            tx2 = x2;
            ty2 = y2;
            printtruncate();
            x1 = tx1;
            y1 = ty1;

            x2 = tx2;
            y2 = ty2;
            //Line drawing begins here
            if (x1 < bstartx && x2 < bstartx) return;
            if (x1 > bendx && x2 > bendx) return;
            if (y1 < bstarty && y2 < bstarty) return;
            if (y1 > bendy && y2 > bendy) return;

            x1 -= bstartx;
            y1 -= bstarty;
            x2 -= bstartx;
            y2 -= bstarty;
            //Recale to paper printable size
            radius = printscalemx(radius);
            x1 = printscalemxnonrad(x1);
            y1 = printscalemynonrad(y1);
            x2 = printscalemxnonrad(x2);
            y2 = printscalemynonrad(y2);

            //Now draw line
            System.Drawing.Pen MyPen;
            MyPen = new System.Drawing.Pen(color);
            MyPen.Width = (float)radius;
            e.Graphics.DrawLine(MyPen, (float)x1, (float)y1, (float)x2, (float)y2);
            MyPen.Dispose();
            // Widths above 3 get a filled circle of the pen width at each end, giving round line
            // ends; for radius 10 at x1=500 the circle spans 495 to 505.
            if (radius > 3)
            {
                System.Drawing.Brush MyBrush;
                MyBrush = new System.Drawing.SolidBrush(color);
                //Make nice round ends if rad>3 enough to see
                e.Graphics.FillEllipse(MyBrush, x1 - radius / 2, y1 - radius / 2, radius, radius);
                e.Graphics.FillEllipse(MyBrush, x2 - radius / 2, y2 - radius / 2, radius, radius);
                MyBrush.Dispose();
            }


            return;
        }
        /// <summary>
        /// Draws one character from the vector font with a fixed stroke width of 4. Each glyph in
        /// textdata2 takes 32 words, and each pair of words is one stroke whose low byte is x and
        /// whose value divided by set8 is y. A low byte of 255 ends the glyph, and only codes 32 to
        /// 128 are drawn.
        /// </summary>
        private void printw1textchar(System.Drawing.Printing.PrintPageEventArgs e, int inputchar)//Draw char 'character' on print page
        {

            inputchar -= 32; if (inputchar < 0 || inputchar > 96) return;//Only lib is 96 vectorized chars  //Character
            int si2, al, bx, ax;
            int hi;
            int xoffset, yoffset;
            // hi indexes the glyph. xoffset and yoffset are half of the 150 by 200 cell after
            // divsize, so the glyph is centred on textx,texty.
            hi = inputchar * 32;
            xoffset = 150;
            xoffset = divsize(xoffset);
            xoffset /= 2;
            yoffset = 200;
            yoffset = divsize(yoffset);
            yoffset /= 2;
            for (; ; )//For all vectors in char
            {
                si2 = textdata2[hi];
                al = si2 & 255;
                if (al == 255) goto endprintw1textchar;

                tx1 = al;
                tx1 = divsize(tx1);
                tx1 += textx;
                tx1 -= xoffset;

                orgx = toriginx1;
                orgy = toriginy1;
                angle = tangle1;
                al = textdata2[hi];
                al = al / set8;
                ty1 = al;
                ty1 = divsize(ty1);
                // Glyph y is negated, because the font's y axis runs opposite to the sheet's.
                ty1 = -ty1;
                ty1 += texty;
                ty1 += yoffset;

                al = textdata2[hi + 1];
                al &= 255;
                al = divsize(al);
                al += textx;
                al -= xoffset;
                bx = al;
                al = textdata2[hi + 1];
                al = al / set8;
                al = divsize(al);
                al = -al;
                al += texty;
                al += yoffset;
                ax = al;
                tx2 = bx;
                ty2 = ax;

                // Flipped text mirrors each x about orgtextx, the text's starting x.
                if (thistextflip != 0)
                {
                    tx1 -= orgtextx;
                    tx1 = -tx1;
                    tx1 += orgtextx;
                    tx2 -= orgtextx;
                    tx2 = -tx2;
                    tx2 += orgtextx;
                }
                // Two rotations apply. The first is about toriginx1,toriginy1 by tangle1, the
                // text's own angle; the second is about toriginx2,toriginy2 by tangle2.
                funcanglety1tx1();
                funcanglety2tx2();

                orgx = toriginx2;
                orgy = toriginy2;
                angle = tangle2;
                funcanglety1tx1();
                funcanglety2tx2();
                radius = 1;
                printdrawline(e,tx1, ty1, tx2, ty2, 4, System.Drawing.Color.Black);//Draw vector char

                hi += 2;
            }
        endprintw1textchar:
            return;
        }
        /// <summary>
        /// Prints ax as decimal digits without leading zeros, moving textx on by divsize(200) after
        /// each digit. The first non-zero place decides which label the chain enters: for 345 the
        /// ten-thousands and thousands give 0, and the hundreds give 3. Control then jumps to three
        /// and prints 3, 4, 5. A value of 0 prints a single 0.
        /// </summary>
        private void printpinsax2dec(System.Drawing.Printing.PrintPageEventArgs e, int ax)//Draw pin number
        {
            int cx, dx;
            cx = 10000;
            dx = (int)(ax / cx);
            ax %= cx;//Convert to 5 digit decimal
            // Five-digit values print the ten-thousands digit and fall through all the remaining
            // places.
            if (dx != 0)
            {
            }
            else
            {
                cx = 1000;
                dx = (int)(ax / cx);
                ax %= cx;
                if (dx != 0) goto four;
                cx = 100;
                dx = (int)(ax / cx);
                ax %= cx;
                if (dx != 0) goto three;
                cx = 10;
                dx = (int)(ax / cx);
                ax %= cx;
                if (dx != 0) goto two;
                dx = ax;
                printw1textchar(e, dx + 48);//Print digit
                return;
            }
            printw1textchar(e, dx + 48);
            textx += divsize(200);
            cx = 1000;
            dx = (int)(ax / cx);
            ax %= cx;
        four:
            printw1textchar(e, dx + 48);
            textx += divsize(200);
            cx = 100;
            dx = (int)(ax / cx);
            ax %= cx;
        three:
            printw1textchar(e, dx + 48);
            textx += divsize(200);
            cx = 10;
            dx = (int)(ax / cx);
            ax %= cx;
        two:
            printw1textchar(e, dx + 48);
            textx += divsize(200);
            dx = ax;
            printw1textchar(e, dx + 48);
            return;
        }

        /// <summary>
        /// Text record words are: 0 and 1 position, 2 flags with set11 meaning flipped, 3 size, 4
        /// angle in the low two bits, and 5 stroke width. Free text has no owning symbol, so
        /// tangle2 is set to 0.
        /// </summary>
        private void printdrawonetext(System.Drawing.Printing.PrintPageEventArgs e, int ebx)//Draw a text line with size and angle page print
        {
            thistextflip = 0;
            if ((textdata[ebx + 2] & set11) != 0) thistextflip = 1;
            textx = textdata[ebx];
            texty = textdata[ebx + 1];
            orgtextx = textdata[ebx];
            orgtexty = textdata[ebx + 1];

            toriginx1 = textdata[ebx];
            toriginy1 = textdata[ebx + 1];
            thistextwidth = textdata[ebx + 5];
            thistextsize = textdata[ebx + 3];
            tangle1 = textdata[ebx + 4] & 3;

            tangle2 = 0;
            ebx += 6;
            for (; ; )
            {
                // Characters follow the 6 header words up to a 255, and each moves textx on by
                // divsize(200).
                if (textdata[ebx] == 255) return;
                printtextchar(e,textdata[ebx]);
                textx += divsize(200);
                ebx++;
            }
        }
	/// <summary>
	/// Decodes strokes the same way as printw1textchar, but the stroke width comes from the text
	/// record's thistextwidth instead of the fixed 4.
	/// </summary>
	private void printtextchar(System.Drawing.Printing.PrintPageEventArgs e, int inputchar)//Draw textchar on printer
        {

            inputchar -= 32; if (inputchar < 0 || inputchar > 96) return;//Only lib is 96 vectorized chars  //Character
            int si2, al, bx, ax;
            int hi;
            int xoffset, yoffset;
            hi = inputchar * 32;
            xoffset = 150;
            xoffset = divsize(xoffset);
            xoffset /= 2;
            yoffset = 200;
            yoffset = divsize(yoffset);
            yoffset /= 2;

            for (; ; )//For all vectors in char
            {
                si2 = textdata2[hi];
                al = si2 & 255;
                if (al == 255) goto end;

                tx1 = al;
                tx1 = divsize(tx1);
                tx1 += textx;
                tx1 -= xoffset;

                orgx = toriginx1;
                orgy = toriginy1;
                angle = tangle1;
                al = textdata2[hi];
                al = al / set8;
                ty1 = al;
                ty1 = divsize(ty1);
                ty1 = -ty1;
                ty1 += texty;
                ty1 += yoffset;

                al = textdata2[hi + 1];
                al &= 255;
                al = divsize(al);
                al += textx;
                al -= xoffset;
                bx = al;
                al = textdata2[hi + 1];
                al = al / set8;
                al = divsize(al);
                al = -al;
                al += texty;
                al += yoffset;
                ax = al;
                tx2 = bx;
                ty2 = ax;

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

                orgx = toriginx2;
                orgy = toriginy2;
                angle = tangle2;
                funcanglety1tx1();
                funcanglety2tx2();

                printdrawline(e,tx1, ty1, tx2, ty2, thistextwidth, System.Drawing.Color.Black);//Draw vector char

                hi += 2;
            }
        end:
            return;
        }

        /// <summary>
        /// Walks from x1,y1 towards x2,y2 one grid step at a time, in the manner of Bresenham's
        /// line algorithm, until a point falls inside the block. On success x1,y1 become that point
        /// and 0 is returned. If the two ends coincide, or the walk never enters the block, it
        /// returns 1 and leaves x1,y1 unchanged.
        /// </summary>
        private int printtrunk()//Truncate lines going off edge of sheet
        {

            int dx, cx, bx, xdist, ydist;
            int ax = 0;
            int x1temp, y1temp;
            x1temp = x1;
            y1temp = y1;
            if (x1temp != x2) goto _1;
            if (y1temp == y2) goto _largecursor;
        _1:
            xdist = abs(x1 - x2);
            ydist = abs(y1 - y2);
            // bx and cx are the unit steps in x and y. The longer distance sets the step count and
            // is the axis that moves on every step.
            bx = 1;
            if (x1temp >= x2) bx = -1;
            cx = 1;
            if (y1temp >= y2) cx = -1;
            if (xdist >= ydist) goto oops;
            // In the y-major walk, y moves on each step and ax accumulates xdist; x moves by one
            // whenever ax reaches ydist.
            dx = ydist;
        fod1:
            if (x1temp >= bendx) goto offscreen;
            if (x1temp < bstartx) goto offscreen;
            if (y1temp >= bendy) goto offscreen;
            if (y1temp >= bstarty) goto onscreen;
        offscreen:
            y1temp += cx;
            ax += xdist;
            if (ax < ydist) goto _2;
            ax -= ydist;
            x1temp += bx;
        _2:
            dx--;
            if (dx != 0) goto fod1;
            goto _largecursor;
        // The x-major walk works the same way. Example with the block starting at x=5, y=0: from
        // 0,0 to 10,4 the points tried are 0,0 1,0 2,0 3,1 4,1, then 5,2, which is returned as the
        // new start.
        oops:
            dx = xdist;
        fod2:
            if (x1temp >= bendx) goto offscreen2;
            if (x1temp < bstartx) goto offscreen2;
            if (y1temp >= bendy) goto offscreen2;
            if (y1temp >= bstarty) goto onscreen;
        offscreen2:
            x1temp += bx;
            ax += ydist;
            if (ax < xdist) goto _3;
            ax -= xdist;
            y1temp += cx;
        _3:
            dx--;
            if (dx != 0) goto fod2;
        _largecursor:
            ax = 1;
            goto end;
        onscreen:
            x1 = x1temp;
            y1 = y1temp;
            ax = 0;
        end:
            return ax;
        }
        /// <summary>
        /// Clips both ends of tx1,ty1 to tx2,ty2 into the block, using x1..y2 as printtrunk's
        /// inputs. An end outside is replaced by the first inside point on the walk towards the
        /// other end, and the second end is walked towards the first end as already moved. If no
        /// inside point is found, the end is kept, and the callers' bounds tests drop the segment
        /// when both ends lie past one edge.
        /// </summary>
        private void printtruncate()//Work out distance and angle between x1 y1 and x2 y2 and truncate x1 y1 etc accordingly
        {
            int j, k;
            j = printtrackonscreenq(tx1, ty1);
            if (j == 1) goto xytruncated;
            x1 = tx1;
            y1 = ty1;
            x2 = tx2;
            y2 = ty2;
            k = printtrunk();
            if (k != 0) goto xytruncated;
            tx1 = x1;
            ty1 = y1;
        xytruncated:
            j = printtrackonscreenq(tx2, ty2);
            if (j == 1) goto xyfirst;
            x1 = tx2;
            y1 = ty2;
            x2 = tx1;
            y2 = ty1;
            k = printtrunk();
            if (k != 0) goto reset2;
            tx2 = x1;
            ty2 = y1;
        reset2:
        xyfirst:
            return;
        }
        /// <summary>
        /// Returns 1 for a point inside the block and 0 otherwise; start edges count as inside and
        /// end edges do not.
        /// </summary>
        private int printtrackonscreenq(int x, int y)//Check coords are on screen
        {
            int ax;

            if (x >= bendx) goto no;
            if (x < bstartx) goto no;
            if (y >= bendy) goto no;
            if (y < bstarty) goto no;
            ax = 1;
            goto end;
        no:
            ax = 0;
        end:
            return ax;
        }
        /// <summary>
        /// Walks each point of the current track from tagaddress. Any point whose word 3 has
        /// neither bit of mask 768 set is passed to printdrawintercepts2 to look for a junction.
        /// </summary>
        private void printdrawintercepts(System.Drawing.Printing.PrintPageEventArgs e)//Draw redlines
        {
            int ebx;
            ebx = tagaddress;
            while (trackdata[ebx] != reset0)
            {
                if ((trackdata[ebx + 3] & 768) == 0) printdrawintercepts2(e,ebx);
                ebx += 9;
            }
            return;
        }
        /// <summary>
        /// A point inside the block (edges included) gets a square when another track point with
        /// both mask 768 bits clear has the exact same coordinates. The scan stops at the first
        /// match, so at most one square is drawn per point.
        /// </summary>
        private void printdrawintercepts2(System.Drawing.Printing.PrintPageEventArgs e,int ebx)//Draw redlines
        {
            int ax, bx;
            ax = trackdata[ebx];
            bx = trackdata[ebx + 1];
            if (ax < bstartx) return;
            if (ax > bendx) return;
            if (bx < bstarty) return;
            if (bx > bendy) return;
            //ok
            int esi;
            esi = 1;
            // Uses the same layout walk as printredraw: it skips each 16-word title, steps 9 words
            // per point, and steps over the reset0 word.
            while (trackdata[esi] != 65535)
            {
                esi += 16;
                while (trackdata[esi] != reset0)
                {
                    if (trackdata[esi] != ax) goto pass;
                    if (trackdata[esi + 1] != bx) goto pass;
                    if ((trackdata[esi + 3] & 768) != 0) goto pass;
                    if (ebx == esi) goto pass;//No connect to self


                    printsquare(e, ax, bx, mode_newsymbol);

                    return;

                pass:
                    esi += 9;
                }
                esi++;
            }
            return;
        }
        /// <summary>
        /// Points of the current track with the set9 bit in word 3 are tags. The area under each
        /// tag is blanked first, then printdisplaytag draws it from tagaddress2.
        /// </summary>
        private void printdrawtags(System.Drawing.Printing.PrintPageEventArgs e)//Draw xyz tags
        {
            int ebx;
            ebx = tagaddress;
            while (trackdata[ebx] != reset0)
            {
                if ((trackdata[ebx + 3] & set9) != 0)
                {
                    tagaddress2 = ebx;
                    printblankouttag(e, trackdata[ebx], trackdata[ebx + 1]);
                    printdisplaytag(e);
                }
                ebx += 9;
            }
            return;
        }
        /// <summary>
        /// Walks the placed symbols from symboldata[1] until a 65535 word. Each is looked up in the
        /// library by the 255-terminated name 12 words into its record, printed by printsy_sub, and
        /// left for the next full symbol via fulldioversymbol. A name not found in the library
        /// calls Application.Exit.
        /// </summary>
        private void printsymbols(System.Drawing.Printing.PrintPageEventArgs e)//Print the symbols
        {
            lastbx = 1;
        symstartsymlist:
            int ebx;
            int esi = lastbx;
            if (symboldata[esi] == 65535) return;
            ebx = lastbx + 12;
            schemnamebuff = "";
            while (symboldata[ebx] != 255)
            {
                schemnamebuff = schemnamebuff + ((char)symboldata[ebx]);
                ebx++;
            }
            if (schem_name_existq() == 0)
            {
                MessageBox.Show("Fatal error reading library", "Draw symbols.");
                Application.Exit();
            }
            printsy_sub(e);
            lastbx = fulldioversymbol(lastbx);
            goto symstartsymlist;
        }
        /// <summary>
        /// Prints one full symbol a subsymbol at a time. lastbx2 walks the placed subsymbol
        /// records, and lastschemdi walks the matching library subschematics in step.
        /// </summary>
        private void printsy_sub(System.Drawing.Printing.PrintPageEventArgs e)//Spawn 1 symbol
        {
            int bx, cx, di, ebp;
            hatch = 0;
            lastbx2 = lastbx;
            hatch = 0;
        restartpt6:
            int esi;
            esi = lastbx2;
            // Placement record words are 0 and 1 for position and 2 for flags: angle in bits 0-1,
            // mirror in x at 8, mirror in y at 16. The library subschematic's own origin is
            // subtracted from every library coordinate before mirroring and rotating.
            SYMBOLSTARTX = symboldata[esi];
            SYMBOLSTARTY = symboldata[esi + 1];
            SYMBOLANGLE = symboldata[esi + 2] & 3;
            symbolmirroredx = symboldata[esi + 2] & 8;
            symbolmirroredy = symboldata[esi + 2] & 16;
            esi = lastschemdi;
            SCHEMSTARTX = slibrary[esi];
            SCHEMSTARTY = slibrary[esi + 1];
            ebp = distartoffullsymbol(lastbx2);
            // The value is printed only for the first subsymbol, the one whose full-symbol start
            // is itself; the reference is printed for every subsymbol.
            if (ebp == lastbx2) if (valueenabled != 0) printdrawvalue(e);
            if (componentrefenabled != 0) printdrawreference(e);//Do reference first
            esi = lastschemdi;
            esi += 8;
            esi = slibrarypast255(esi);//ESI now start of vectors
            // Graphics tracks and text come first, then a section of 6-word records skipped up to
            // its 65535, which leaves esi on the first pin record.
            esi=printdrawsymboltracks(e, esi);
            esi=printdrawsymboltext(e, esi);
            while (slibrary[esi] != 65535)//ESI now start of pins
            {
                esi += 6;
            }
            esi += 1;
        restartpp6:
            while (slibrary[esi] != 65535)//END
            {
                // The pin position is offset from the library origin, mirrored, rotated by the
                // symbol angle, then moved to the placement point.
                tx1 = slibrary[esi];
                ty1 = slibrary[esi + 1];
                tx1 -= SCHEMSTARTX;//Pin conversion
                ty1 -= SCHEMSTARTY;
                if (symbolmirroredx != 0) tx1 = -tx1;
                if (symbolmirroredy != 0) ty1 = -ty1;
                angle = SYMBOLANGLE;
                simplefuncanglety1tx1();
                tx1 += SYMBOLSTARTX;
                ty1 += SYMBOLSTARTY;
                // Text size comes from the low two bits of pin word 3; a value of 2 gives
                // 3*mode_movevalue.
                thistextsize = ((slibrary[esi + 3] & 3) + 1) * mode_movevalue;
                if (pinsenabled != 0) printdrawcrossdxcx(e, tx1, ty1);
                if (pinnameenabled == 0) goto skipped6;
                thistextflip = 0;
                ebp = esi;
                // Pin name words 8 and 9 are only translated here, and mirroring is applied below.
                // toriginx2, toriginy2 and tangle2 carry the symbol's position and angle for the
                // character drawing.
                bx = slibrary[ebp + 8];
                bx -= SCHEMSTARTX;
                bx += SYMBOLSTARTX;
                cx = slibrary[ebp + 9];
                cx -= SCHEMSTARTY;
                cx += SYMBOLSTARTY;

                textx = bx;
                texty = cx;
                orgtextx = bx;
                orgtexty = cx;

                bx = slibrary[ebp + 8];
                bx -= SCHEMSTARTX;
                bx += SYMBOLSTARTX;
                toriginx1 = bx;
                cx = slibrary[ebp + 9];
                cx -= SCHEMSTARTY;
                cx += SYMBOLSTARTY;
                toriginy1 = cx;
                tangle1 = slibrary[ebp + 7] & 3;
                toriginx2 = SYMBOLSTARTX;
                toriginy2 = SYMBOLSTARTY;
                tangle2 = SYMBOLANGLE;

                ebp += 10;
                // Mirroring in x reflects about the placement point, giving 2*SYMBOLSTARTX-textx.
                // Names at angle 0 or 2 also move their start by one less than the name length
                // times divsize(200), subtracted for 0 and added for 2. A 4-character name moves
                // by divsize(600), and names at angles 1 and 3 are only reflected.
                if (symbolmirroredx != 0)
                {
                    if (tangle1 == 0)
                    {
                        di = 0;
                        for (int q = ebp; slibrary[q] != 255; q++) di++;
                        if (di > 0) di--;
                        textx = textx - 2 * (textx - SYMBOLSTARTX);
                        textx -= divsize(di * 200);
                        orgtextx = textx;
                        toriginx1 = textx;
                    }
                    if (tangle1 == 2)
                    {
                        di = 0;
                        for (int q = ebp; slibrary[q] != 255; q++) di++;
                        if (di > 0) di--;
                        textx = textx - 2 * (textx - SYMBOLSTARTX);
                        textx += divsize(di * 200);
                        orgtextx = textx;
                        toriginx1 = textx;
                    }
                    if (tangle1 == 1)
                    {
                        textx = textx - 2 * (textx - SYMBOLSTARTX);
                        orgtextx = textx;
                        toriginx1 = textx;
                    }
                    if (tangle1 == 3)
                    {
                        textx = textx - 2 * (textx - SYMBOLSTARTX);
                        orgtextx = textx;
                        toriginx1 = textx;
                    }
                }
                // Mirroring in y reflects about SYMBOLSTARTY. Here names at angle 1 or 3 are the
                // ones shifted along the axis, subtracted for 1 and added for 3, using the same
                // name-length rule.
                if (symbolmirroredy != 0)
                {
                    if (tangle1 == 0)
                    {
                        texty = texty - 2 * (texty - SYMBOLSTARTY);
                        orgtexty = texty;
                        toriginy1 = texty;
                    }
                    if (tangle1 == 2)
                    {
                        texty = texty - 2 * (texty - SYMBOLSTARTY);
                        orgtexty = texty;
                        toriginy1 = texty;
                    }
                    if (tangle1 == 1)
                    {
                        di = 0;
                        for (int q = ebp; slibrary[q] != 255; q++) di++;
                        if (di > 0) di--;
                        texty = texty - 2 * (texty - SYMBOLSTARTY);
                        texty -= divsize(di * 200);
                        orgtexty = texty;
                        toriginy1 = texty;
                    }
                    if (tangle1 == 3)
                    {
                        di = 0;
                        for (int q = ebp; slibrary[q] != 255; q++) di++;
                        if (di > 0) di--;
                        texty = texty - 2 * (texty - SYMBOLSTARTY);
                        texty += divsize(di * 200);
                        orgtexty = texty;
                        toriginy1 = texty;
                    }
                }
                // Name characters run up to a 255 word, and each moves textx on by divsize(200).
                for (; ; )//Draw pin name
                {
                    bx = slibrary[ebp];
                    ebp++;
                    if (bx == 255) break;
                    printw1textchar2(e, bx);
                    textx += divsize(200);
                }
            skipped6:
                if (pinnumberenabled == 0) goto skipped7;
                ebp = esi;
                ebp = esi;

                bx = slibrary[ebp + 4];
                bx -= SCHEMSTARTX;
                bx += SYMBOLSTARTX;
                cx = slibrary[ebp + 5];
                cx -= SCHEMSTARTY;
                cx += SYMBOLSTARTY;

                textx = bx;
                texty = cx;
                orgtextx = bx;
                orgtexty = cx;

                bx = slibrary[ebp + 4];
                bx -= SCHEMSTARTX;
                bx += SYMBOLSTARTX;
                toriginx1 = bx;

                cx = slibrary[ebp + 5];
                cx -= SCHEMSTARTY;
                cx += SYMBOLSTARTY;
                toriginy1 = cx;
                tangle1 = slibrary[ebp + 7] & 3;
                toriginx2 = SYMBOLSTARTX;
                toriginy2 = SYMBOLSTARTY;
                tangle2 = SYMBOLANGLE;
                if (symbolmirroredx != 0)
                {
                    if (tangle1 == 0)
                    {
                        textx = textx - 2 * (textx - SYMBOLSTARTX);
                        di = lengthdec(slibrary[ebp + 6]);
                        textx -= divsize(di * 200);
                        orgtextx = textx;
                        toriginx1 = textx;
                    }
                    if (tangle1 == 1)
                    {
                        di = lengthdec(slibrary[ebp + 6]);
                        textx = textx - 2 * (textx - SYMBOLSTARTX);
                        orgtextx = textx;
                        toriginx1 = textx;
                    }
                    if (tangle1 == 3)
                    {
                        di = lengthdec(slibrary[ebp + 6]);
                        textx = textx - 2 * (textx - SYMBOLSTARTX);
                        orgtextx = textx;
                        toriginx1 = textx;
                    }
                    if (tangle1 == 2)
                    {
                        di = lengthdec(slibrary[ebp + 6]);
                        textx = textx - 2 * (textx - SYMBOLSTARTX);
                        textx += divsize(di * 200);
                        orgtextx = textx;
                        toriginx1 = textx;
                    }
                }
                if (symbolmirroredy != 0)
                {
                    if (tangle1 == 0)
                    {
                        texty = texty - 2 * (texty - SYMBOLSTARTY);
                        orgtexty = texty;
                        toriginy1 = texty;
                    }
                    if (tangle1 == 2)
                    {
                        texty = texty - 2 * (texty - SYMBOLSTARTY);
                        orgtexty = texty;
                        toriginy1 = texty;
                    }
                    if (tangle1 == 3)
                    {
                        texty = texty - 2 * (texty - SYMBOLSTARTY);
                        di = lengthdec(slibrary[ebp + 6]);
                        texty += divsize(di * 200);
                        orgtexty = texty;
                        toriginy1 = texty;
                    }
                    if (tangle1 == 1)
                    {
                        texty = texty - 2 * (texty - SYMBOLSTARTY);
                        di = lengthdec(slibrary[ebp + 6]);
                        texty -= divsize(di * 200);
                        orgtexty = texty;
                        toriginy1 = texty;
                    }
                }
                printpinsax2dec(e, slibrary[ebp + 6]);
            skipped7:
                esi += 10;
                esi = slibrarypast255(esi);
                goto restartpp6;
            }
            // Advances both walkers. A reset0 word just before the new library position ends the
            // full symbol; otherwise the next subsymbol is printed.
            lastbx2 = dioversubsymbol(lastbx2);
            lastschemdi = dioversubschem(lastschemdi);
            esi = lastschemdi;
            if (slibrary[esi - 1] != reset0) goto restartpt6;
            return;
        }
        /// <summary>
        /// Draws a chain of 4-word library line records, where words 0 and 1 are a point and word 3
        /// is a width. Each point joins the previous one, with the width taken from the later
        /// record, after the same offset, mirroring, rotation about 0,0 and placement as pins. A
        /// reset0 where the next record would start ends the chain, and the index just past it is
        /// returned.
        /// </summary>
        private int printdrawsymboltrack(System.Drawing.Printing.PrintPageEventArgs e, int di)//Draw vector lines
        {
            di += 4;
        restartlibline:
            int esi = di - 4;
            tx1 = slibrary[esi];
            ty1 = slibrary[esi + 1];
            tx1 -= SCHEMSTARTX;
            ty1 -= SCHEMSTARTY;
            if (symbolmirroredx != 0) tx1 = -tx1;
            if (symbolmirroredy != 0) ty1 = -ty1;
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
            angle = SYMBOLANGLE;
            if (symbolmirroredx != 0) tx2 = -tx2;
            if (symbolmirroredy != 0) ty2 = -ty2;
            orgx = 0;
            orgy = 0;
            funcanglety2tx2();
            tx2 += SYMBOLSTARTX;
            ty2 += SYMBOLSTARTY;
            radius = slibrary[di + 3];
            radius = printscalemx(radius);
            //enough conversion - draw line on printer
            printdrawtrack(e);
            di += 4;
            if (slibrary[di] == reset0)
            {
                di++;
                return di;
            }
            goto restartlibline;
        }
    }
}
