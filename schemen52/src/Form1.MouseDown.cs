/*
 * Handles mouse presses on the schematic canvas. A middle click, or a shift- or ctrl-left click,
 * recentres the view, and ctrl also sets zoom to 3. Every other left click is routed by the
 * current mode value to one step of an editing operation. Lines (tracks), texts and symbols are
 * kept in flat arrays (trackdata, textdata, symboldata) whose entries are written as ushort and
 * scanned from index 1 up to a 65535 end word. trackmaxadd, textmaxadd and symbolmaxadd hold the
 * address of the item being edited between clicks. Several operations need clicks in order: mode
 * 1, then 2, then 3 for a new line, and mode_blockmode1, then 32, then 8 for a block.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;
using System.Timers;

namespace schemen52
{
    public partial class Form1 :Form
    {
    /// <summary>
    /// After the right-button return, mousextmp and mouseytmp become offsets from the client centre
    /// scaled by mpyzoom, so adding middlex or middley gives drawing coordinates. Every mode branch
    /// below ends in a return, so at most one runs per press. Most branches snap the point, reject
    /// it outside LOWERLIMIT..UPPERLIMIT, ask mmu for room and call copymaintozero before writing,
    /// then set the next mode and status text and redraw.
    /// </summary>
    private void Form_MouseDown(object sender, MouseEventArgs e)
    {
        int x, y, dx, dy, tx, ty, i, j, k, ix, kk;

        int mousextmp = e.X;
        int mouseytmp = e.Y;

        // A middle click moves the view centre by the zoomed offset of the click from the
        // client-area centre: a click 100 pixels right of centre adds mpyzoom(100) to middlex. The
        // centre is then clamped to the limits. This block does not return, but the press falls
        // through every later branch because they all require the left button.
        if (e.Button == MouseButtons.Middle)
        {
            middlex += mpyzoom(mousextmp - ClientWidth / 2);
            middley += mpyzoom(mouseytmp - ClientHeight / 2);
            
                if (middlex > UPPERLIMIT) middlex = UPPERLIMIT;
                if (middlex < LOWERLIMIT) middlex = LOWERLIMIT;
                if (middley > UPPERLIMIT) middley = UPPERLIMIT;
                if (middley < LOWERLIMIT) middley = LOWERLIMIT;
                Invalidate();
           
        };

        // cms_Opening runs for every button, and before the right-button return, so the context
        // menu is prepared whichever button was pressed.
        cms_Opening(sender);

        if (e.Button == MouseButtons.Right)
        {
            return;
        };
        
        // Converted once here and reused by every branch below as an offset from the view centre
        // in drawing units.
        mousextmp -= ClientWidth / 2;
        mousextmp = mpyzoom(mousextmp);
        mouseytmp -= ClientHeight / 2;
        mouseytmp = mpyzoom(mouseytmp);

        /////// shift click or ctrl click sets the middle ///////////////
       
        if ((e.Button == MouseButtons.Left) && ((System.Windows.Forms.Control.ModifierKeys & Keys.Shift) == Keys.Shift))
        {
            // Shift-left recentres on the click unless the new centre would leave the allowed
            // range, in which case the click is ignored. Unlike the middle button, this rejects
            // rather than clamps. It returns before any mode branch, so a shift-click never starts
            // an edit.
            if ((middlex + mousextmp > UPPERLIMIT) || (middlex + mousextmp < LOWERLIMIT)) return;
            if ((middley + mouseytmp > UPPERLIMIT) ||  (middley + mouseytmp < LOWERLIMIT)) return;

            middlex += mousextmp;
            middley += mouseytmp;

            redraw();
            return;
        };

        // Ctrl-left does the same recentring and also forces zoom to 3. Shift is tested first, so
        // shift+ctrl acts as shift alone.
        if ((e.Button == MouseButtons.Left) && ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) != 0))
        {
            if ((middlex + mousextmp > UPPERLIMIT) || (middlex + mousextmp < LOWERLIMIT)) return;
            if ((middley + mouseytmp > UPPERLIMIT) || (middley + mouseytmp < LOWERLIMIT)) return;

            middlex += mousextmp;
            middley += mouseytmp;
            zoom = 3;
            redraw();
            return;
        };




        ////////////////////////////////////////////////

        if ((mode == 1) && (e.Button == MouseButtons.Left))
        {
            // Mode 1 is the first end of a new line. It only snaps the point and keeps it in
            // tracksx/tracksy and originx/originy; nothing is written to trackdata until the
            // second click in mode 2.
            tracksx = snapax(mousextmp + middlex);
            tracksy = snapax(mouseytmp + middley);

             if ((tracksx > UPPERLIMIT) || (tracksx < LOWERLIMIT) || (tracksy > UPPERLIMIT) || (tracksy < LOWERLIMIT))
            {
                System.Windows.Forms.MessageBox.Show("Coordinates out of range.", "New line");
                return;
            };

 

            // oldtname becomes mode_findeditpin + 1 spaces, the length the code uses for a track
            // netname, before the hit tests run.
            oldtname = "";
            for (i = 0; i <= mode_findeditpin; i++) oldtname +=" ";

            // The beep only signals that the start point lands on an existing net, wide net or net
            // symbol; the line is still started.
            if ((dxcxwidenetqq(tracksx, tracksy) != 0) || (netsymbols(tracksx, tracksy) != 0) || (dxcxnetq(tracksx, tracksy) != 0)) beep();

            mode = 2;
            statusbar1str = "New line. Move cursor to second position then click left mouse button.";
            originx  = (tracksx);
            originy  = (tracksy);
           
            redraw();
            return;
        };

        /////////////////////

        if ((mode == mode_newschoutline) && (e.Button == MouseButtons.Left))
        {
            // mode_newschoutline draws a sheet outline whose top-left corner is the snapped click,
            // plus a second frame and a title text.
            tracksx = snapax(mousextmp + middlex);
            tracksy = snapax(mouseytmp + middley);

            // mmu(900, 1) checks room for the track data only. Text room is checked separately
            // with mmu(1013, 5) after the tracks have been written.
            if (mmu(900, 1) != 1)
            {
                System.Windows.Forms.MessageBox.Show("No room for new A4 outline", "Outline.");
                return;
            }; 
           

            if ((tracksx > UPPERLIMIT) || (tracksx < LOWERLIMIT) || (tracksy > UPPERLIMIT) || (tracksy < LOWERLIMIT))
            {
                System.Windows.Forms.MessageBox.Show("Coordinates out of range.", "New track");
                return;
            };

            // Loops until the dialog gives a usable index. Index 4 (A4) is preselected, and the
            // chosen index becomes sheetnumber. sheetnumber picks a width and height from
            // sheetsizes at 2*sheetnumber and 2*sheetnumber+1.
            while(true) {
                Form200 dlgfileselect = new Form200();

                dlgfileselect.comboBox1.Items.Add("Just scale to fit A4 paper");
                dlgfileselect.comboBox1.Items.Add("A1");
                dlgfileselect.comboBox1.Items.Add("A2");
                dlgfileselect.comboBox1.Items.Add("A3");
                dlgfileselect.comboBox1.Items.Add("A4");
                dlgfileselect.comboBox1.Items.Add("A5");
                dlgfileselect.comboBox1.Items.Add("A6");
              
                dlgfileselect.comboBox1.SelectedIndex = 4;
               

                // Convert.ToString of the DialogResult is "OK" only for DialogResult.OK; any other
                // close aborts the outline.
                if (Convert.ToString(dlgfileselect.ShowDialog()) != "OK") return;

                try{
                    sheetnumber = Convert.ToInt32(dlgfileselect.comboBox1.SelectedIndex); 
                }catch{

                    System.Windows.Forms.MessageBox.Show("Bad number.");
                    continue; 
                }
                break;
            };

            // Index 0, "Just scale to fit A4 paper", draws nothing here.
            if (sheetnumber == 0) return;

            // If sheetsizes gives width W and height H, a click at (1000, 2000) makes the far
            // corner (1000+W, 2000+H). Only the upper limit is tested for that corner. On
            // overflow, newschoutline(sender, e) is called before returning.
            tx2 = tracksx + sheetsizes[sheetnumber * 2];
            ty2 = tracksy + sheetsizes[sheetnumber * 2 + 1];
            tx1 = tracksx;
            ty1 = tracksy;

            if ((tx2 > UPPERLIMIT) || (ty2 > UPPERLIMIT)) {
                System.Windows.Forms.MessageBox.Show("Sheet will over flow screen. Move left and up.");
                newschoutline(sender, e);
                return;
            };

            // Finds the 65535 end word of trackdata. The new track's netname words start there,
            // overwriting it.
            i = 1;
            while (trackdata[i] != 65535) i++;
            getnextnetname();

            for (j = 0; j <= mode_findeditpin; j++)
            {
                trackdata[i] = (ushort)netnamenumber[j];
                i++;// 1
            }

            trackdata[i] = (ushort)tx1;
            trackdata[i + 1] = (ushort)ty1; 
            trackdata[i + 2] = reset1; 
            trackdata[i + 3] = 0; 
            trackdata[i + 4] = 0; 
            trackdata[i + 5] = 0; 
            trackdata[i + 6] = 10; 
            trackdata[i + 7] = mode_newsymbol; 
            trackdata[i + 8] = 60; 
            i += 9;

            trackdata[i] = (ushort)tx2;
            trackdata[i + 1] = (ushort)ty1; 
            trackdata[i + 2] = 0; 
            trackdata[i + 3] = 0; 
            trackdata[i + 4] = 0; 
            trackdata[i + 5] = 0; 
            trackdata[i + 6] = 10;
            trackdata[i + 7] = mode_newsymbol; 
            trackdata[i + 8] = 60; 
            i += 9;

            trackdata[i] = (ushort)tx2; 
            trackdata[i + 1] = (ushort)ty2; 
            trackdata[i + 2] = 0; 
            trackdata[i + 3] = 0; 
            trackdata[i + 4] = 0; 
            trackdata[i + 5] = 0; 
            trackdata[i + 6] = 10;
            trackdata[i + 7] = mode_newsymbol;
            trackdata[i + 8] = 60;
            i += 9;

            trackdata[i] = (ushort)tx1;
            trackdata[i + 1] = (ushort)ty2;
            trackdata[i + 2] = 0;
            trackdata[i + 3] = 0; 
            trackdata[i + 4] = 0; 
            trackdata[i + 5] = 0; 
            trackdata[i + 6] = 10;
            trackdata[i + 7] = mode_newsymbol;
            trackdata[i + 8] = 60;
            i += 9;

            trackdata[i] = (ushort)tx1;
            trackdata[i + 1] = (ushort)ty1;
            trackdata[i + 2] = 0;
            trackdata[i + 3] = 0; 
            trackdata[i + 4] = 0; 
            trackdata[i + 5] = 0; 
            trackdata[i + 6] = 10;
            trackdata[i + 7] = mode_newsymbol;
            trackdata[i + 8] = 60;
            i += 9;

            trackdata[i] = (ushort)tx1;
            trackdata[i + 1] = (ushort)(ty2 - 600);
            trackdata[i + 2] = 0;
            trackdata[i + 3] = 0;
            trackdata[i + 4] = 0; 
            trackdata[i + 5] = 0; 
            trackdata[i + 6] = 10;
            trackdata[i + 7] = mode_newsymbol;
            trackdata[i + 8] = 60;
            i += 9;

            trackdata[i] = (ushort)tx2;
            trackdata[i + 1] = (ushort)(ty2 - 600);
            trackdata[i + 2] = 0;
            trackdata[i + 3] = 0; 
            trackdata[i + 4] = 0; 
            trackdata[i + 5] = 0; 
            trackdata[i + 6] = 10;
            trackdata[i + 7] = mode_newsymbol;
            trackdata[i + 8] = 60;
            i += 9;

            // reset0 closes this track's point list. The 65535 written next is overwritten at once
            // by the second track's netname, so trackdata stays terminated whichever track is
            // last.
            trackdata[i] = reset0; 
            i++;

            trackdata[i] = 65535;








            // The second track gets its own netname and is a closed rectangle 100 units outside
            // the first on every side; for example, tx1 = 1000 gives a left edge at 900.
            getnextnetname();

            for (j = 0; j <= mode_findeditpin; j++)
            {
                trackdata[i] = (ushort)netnamenumber[j];
                i++;// 1
            }

            trackdata[i] = (ushort)(tx1 - 100);
            trackdata[i + 1] = (ushort)(ty1 - 100);
            trackdata[i + 2] = reset1;
            trackdata[i + 3] = 0;
            trackdata[i + 4] = 0;
            trackdata[i + 5] = 0;
            trackdata[i + 6] = 10;
            trackdata[i + 7] = mode_newsymbol;
            trackdata[i + 8] = 60;
            i += 9;

            trackdata[i] = (ushort)(tx2 + 100);
            trackdata[i + 1] = (ushort)(ty1 - 100);
            trackdata[i + 2] = 0;
            trackdata[i + 3] = 0;
            trackdata[i + 4] = 0;
            trackdata[i + 5] = 0;
            trackdata[i + 6] = 10;
            trackdata[i + 7] = mode_newsymbol;
            trackdata[i + 8] = 60;
            i += 9;

            trackdata[i] = (ushort)(tx2 + 100);
            trackdata[i + 1] = (ushort)(ty2 + 100);
            trackdata[i + 2] = 0;
            trackdata[i + 3] = 0;
            trackdata[i + 4] = 0;
            trackdata[i + 5] = 0;
            trackdata[i + 6] = 10;
            trackdata[i + 7] = mode_newsymbol;
            trackdata[i + 8] = 60;
            i += 9;

            trackdata[i] = (ushort)(tx1 - 100);
            trackdata[i + 1] = (ushort)(ty2 + 100);
            trackdata[i + 2] = 0;
            trackdata[i + 3] = 0;
            trackdata[i + 4] = 0;
            trackdata[i + 5] = 0;
            trackdata[i + 6] = 10;
            trackdata[i + 7] = mode_newsymbol;
            trackdata[i + 8] = 60;
            i += 9;

            trackdata[i] = (ushort)(tx1 - 100);
            trackdata[i + 1] = (ushort)(ty1 - 100);
            trackdata[i + 2] = 0;
            trackdata[i + 3] = 0;
            trackdata[i + 4] = 0;
            trackdata[i + 5] = 0;
            trackdata[i + 6] = 10;
            trackdata[i + 7] = mode_newsymbol;
            trackdata[i + 8] = 60;
            i += 9;

            trackdata[i] = reset0;
            i++;

            trackdata[i] = 65535;

            // If there is no room for the title text, the two outline tracks already written stay
            // in trackdata.
            if (mmu(1013, 5) != 1)
            {
                System.Windows.Forms.MessageBox.Show("No room for new text.", "New text.");
                changefunction0();
                return;
            };

            // find end of textdata and define new text and write to textdata. 

            j = 1;
            // A text record is 6 header words (x, y, flip, size, angle, width), then one character
            // per word, then 255. The scan steps over the header and uses textdatapast255 to reach
            // the next record, stopping at the 65535 end word, where the new record goes.
            while (textdata[j] != 65535)
            {
                j += 6;
                j = textdatapast255(j);
            };
            textmaxadd = j;
            // The title text is placed 200 right of tx1 at ty2-250, between the strip line at
            // ty2-600 and the edge at ty2, with size 75.
            textdata[j] = (ushort)(tx1 + 200);
            textdata[j + 1] = (ushort)(ty2 - 250);
            textdata[j + 2] = 0;// flip
            textdata[j + 3] = 75;// size
            textdata[j + 4] = 0;// angle
            textdata[j + 5] = 10;// width
            j += 6;

            string schematicdate;
            // ToShortDateString uses the current culture's short date pattern, so the stored
            // characters depend on the machine's locale.
            DateTime dt = DateTime.Now;
            schematicdate = dt.ToShortDateString();


            string mm = "Schematic Name=" + schematicfname + " Revision 1.0  Date=" + schematicdate;

            // Each character takes one word. The record is closed with 255 and the array with
            // 65535, the layout the text scans expect.
            for (i = 0; i < mm.Length; i++)
            {
                textdata[j] = mm[i];
                j++;
            }

            textdata[j] = 255;
            textdata[j + 1] = 65535;
            
            redraw();
            return;
        };

        /////////////////////

        if ((mode == 2) && (e.Button == MouseButtons.Left))
        {
            // Mode 2 is the second end of a new line. It appends a two-point track from the point
            // saved in mode 1 to this click.
            tracksx2 = (snapax(mousextmp + middlex));
            tracksy2 = (snapax(mouseytmp + middley));

            if ((tracksx2 > UPPERLIMIT) || (tracksx2 < LOWERLIMIT) || (tracksy2 > UPPERLIMIT) || (tracksy2 < LOWERLIMIT))
            {
                System.Windows.Forms.MessageBox.Show("Coordinates out of range.", "New line");
                return;
            };

            // copymaintozero is called before the first array write, as in the other branches
            // below that change an array.
            copymaintozero();

            oldtname = "";
            for (i = 1; i <= 16; i++) oldtname += " ";

             if ((dxcxwidenetqq(tracksx2, tracksy2) != 0) || (netsymbols(tracksx2, tracksy2) != 0) || (dxcxnetq(tracksx2, tracksy2) != 0)) beep();
            
            // track65535 is used as the address of the end word. Placeholder words of 12345 fill
            // the netname area until getnextnetname supplies the real name below. The loop writes
            // mode_findeditpin + 1 words while i steps by 16; the code treats both as the netname
            // size.
            i = track65535();
            for (j = 0; j <= mode_findeditpin; j++)  trackdata[i + j] = 12345;
            i += 16;

            x = tracksx;
            y = tracksy;

            j = 0;
            // j becomes 1 when the point sits on a net symbol. Word 3 then carries hit2reftype
            // plus set8, and words 4 and 5 take hit2refnumber and hit2pinnumber, read straight
            // after the netsymbols call at that point.
            if (netsymbols(x, y) != 0) j = 1;

            trackdata[i] = (ushort)(x);
            trackdata[i + 1] = (ushort)(y);
            // The first point's flag word is reset1 and the second point's is set13. Both get 20
            // in word 7.
            trackdata[i + 2] = reset1;
            trackdata[i + 3] = (ushort)(hit2reftype + j * set8);
            trackdata[i + 4] = hit2refnumber;
            trackdata[i + 5] = hit2pinnumber;
            trackdata[i + 6] = 0;/// flags
            trackdata[i + 7] = 20;
            trackdata[i + 8] = mode_definitions;
            i += 9;

            trackmaxadd = i;

            // the second point.
            x = (tracksx2);
            y = (tracksy2);

            j = 0;
            if (netsymbols(x, y) != 0) j = 1;

            i = trackmaxadd;

            trackdata[i] = (ushort)(x);
            trackdata[i + 1] = (ushort)(y);
            trackdata[i + 2] = set13;
            trackdata[i + 3] = (ushort)(hit2reftype + j * set8);
            trackdata[i + 4] = hit2refnumber;
            trackdata[i + 5] = hit2pinnumber;
            trackdata[i + 6] = 0;/// flags
            trackdata[i + 7] = 20;
            trackdata[i + 8] = mode_definitions;
            i += 9;

            trackdata[i] = reset0;
            trackdata[i + 1] = 65535;

            // now assign an entry at the 16 bytes before all tracks in an end to end chain.
            // the 16 bytes is the netname.

            getnextnetname();

            // startoftrack is used here as the first point of the track holding trackmaxadd. The
            // netname lies in the 16 words before that point, so this overwrites the 12345
            // placeholders.
            i = (ushort)(startoftrack(trackmaxadd));

            i -= 16;

            for (j = 0; j <= mode_findeditpin; j++)
            {
                trackdata[i] = (ushort)netnamenumber[j];
                i++;// 1
            }

            // Walks every point of the new track. On each pass oldtname is read fresh from the
            // track's netname, dxcxwidenetq and dxcxnetq test the point, and combinenets runs when
            // dxcxnetq is nonzero. The walk stops when the word after the current point is reset0,
            // leaving trackmaxadd on the last point.
            trackmaxadd = startoftrack(trackmaxadd);

            while (true)
            {
                i = (ushort)(startoftrack(trackmaxadd) - 16);

                oldtname = "";
                for (j = 0; j <= mode_findeditpin; j++)
                {
                    oldtname += ((char)trackdata[i]).ToString();
                    i++;// 1
                }

                x = trackdata[trackmaxadd];
                y = trackdata[trackmaxadd + 1];
                dxcxwidenetq(x, y);
                if (dxcxnetq(x, y) != 0) combinenets();

                i = trackmaxadd + 9;
                if (trackdata[i] == reset0)
                {
                    break;
                };
                trackmaxadd = i;
            }

            /////////////

            statusbar1str = "Edit line.";

            // If the last point is off screen, the view is recentred on it.
            if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) == 0)
            {
                middlex = trackdata[trackmaxadd];
                middley = trackdata[trackmaxadd + 1];

            };

            // Mode 3 means the next left click inserts a point after trackmaxadd.
            settrackoriginxy();

            trackinfo();
            mode = 3;
            redraw();
            return;
        };
        ///////////////////

        // edit track
        if ((mode == 3) && (e.Button == MouseButtons.Left))
        {
            // Mode 3 inserts a point just after the selected one (trackmaxadd), so the segment to
            // the following point, if there is one, now passes through the click.
            statusbar1str = "Edit line.";

            tracksx = snapax(mousextmp + middlex);
            tracksy = snapax(mouseytmp + middley);

            if ((tracksx > UPPERLIMIT) || (tracksx < LOWERLIMIT) || (tracksy > UPPERLIMIT) || (tracksy < LOWERLIMIT))
            {
                System.Windows.Forms.MessageBox.Show("Coordinates out of range.", "Edit line");
                return;
            };

            // mmu is asked for mode_findreference words of room here.
            if (mmu(mode_findreference, 1) != 1)
            {
                System.Windows.Forms.MessageBox.Show("No room to add segment.", "Edit line.");
                statusbar1str = "Edit text.";
                return;
            };


            copymaintozero();

            // oldtname holds the current track's netname before any nets are combined.
            i = (ushort)(startoftrack(trackmaxadd) - 16);

            oldtname = "";
            for (j = 0; j <= mode_findeditpin; j++)
            {
                oldtname += ((char)trackdata[i]).ToString();
                i++;// 1
            }

            if ((dxcxwidenetqq(tracksx, tracksy) != 0) || (netsymbols(tracksx, tracksy) != 0) || (dxcxnetq(tracksx, tracksy) != 0)) beep();

            // find last track.
            i = track65535();

            // Shifts every word from trackmaxadd through the 65535 end word up by 9, copying from
            // the top down so no word is overwritten before it is read. Example: with the selected
            // point at 100 and the next at 109, words 100..108 stay, 109..117 hold a copy of the
            // selected point, and the old next point moves to 118.
            j = i + 9;
            while (true)
            {
                // move last track along.
                trackdata[j] = trackdata[i + 0];

                if (i == trackmaxadd) break;
                i--;
                j--;
            }

            i = trackmaxadd;

            x = (ushort)(tracksx);
            y = (ushort)(tracksy);

            // The copy at trackmaxadd + 9 is overwritten by the new point. Its flag word is 0, so
            // the track's first point keeps its reset1 flag. trackmaxadd then moves to the new
            // point.
            j = i + 9;
            trackdata[j] = (ushort)(x);
            trackdata[j + 1] = (ushort)(y);
            trackdata[j + 2] = 0;
            trackdata[j + 3] = 0;
            trackdata[j + 4] = 0;
            trackdata[j + 5] = 0;
            trackdata[j + 6] = 0;
            trackdata[j + 7] = 20;
            trackdata[j + 8] = mode_definitions;
            trackmaxadd = j;

            // Nets are merged first. Then word 3 is rebuilt as hit2reftype plus set8 when the new
            // point is on a net symbol, replacing the 0 just written.
            i = trackmaxadd;
            x = trackdata[i];
            y = trackdata[i + 1];
            dxcxwidenetq(x, y);
            if (dxcxnetq(x, y) != 0) combinenets();

            i = trackmaxadd;
            x = trackdata[i];
            y = trackdata[i + 1];

            j = 1;
            if (netsymbols(x, y) == 0) j = 0;

            trackdata[i + 3] = (ushort)(hit2reftype + set8 * j);
            trackdata[i + 4] = hit2refnumber;
            trackdata[i + 5] = hit2pinnumber;

            hatchtrackmaxadd();

            if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) == 0)
            {
                middlex = trackdata[trackmaxadd];
                middley = trackdata[trackmaxadd + 1];

            };

            settrackoriginxy();

            trackinfo();
            
            redraw();

            return;
        };

        ///////////////////

        // findedit
        if ((mode == 10) && (e.Button == MouseButtons.Left))
        {
            // Mode 10 selects the track point nearest the raw, unsnapped cursor by x distance plus
            // y distance. Each track is stepped as 16 netname words, then 9-word points up to
            // reset0, then one word past it. The strict < keeps the first of equally near points;
            // with no tracks at all, k stays 1.
            cursx = mousextmp + middlex;
            cursy = mouseytmp + middley;

            i = MAXINTEGER;
            k = 1;
            j = 1;
            while (trackdata[j] != 65535)
            {
                j += 16;
                while (true)
                {
                    kk = (int)(abs(trackdata[j] - cursx) + abs(trackdata[j + 1] - cursy));
                    if (kk < i)
                    {
                        k = j;
                        i = kk;
                    };
                    j += 9;
                    if (trackdata[j] == reset0)
                    {
                        j++; break;
                    };
                };
            };

            trackmaxadd = k;
            hatchtrackmaxadd();
            mode = 3;
            statusbar1str = "Edit line.";
            trackinfo();

            if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) == 0)
            {
                middlex = trackdata[trackmaxadd];
                middley = trackdata[trackmaxadd + 1];

            };

            settrackoriginxy();
            redraw();
            return;
        };
        /////////////////
        // edit track
        if ((mode == mode_findedittrack2) && (e.Button == MouseButtons.Left))
        {
            // mode_findedittrack2 selects a point lying exactly on the snapped click. The search
            // runs from the point after the current one to the end of trackdata, then restarts at
            // the first track and goes up to and including trackmaxadd. Repeated clicks on
            // coincident points therefore step through them in turn.
            tx = snapax(mousextmp + middlex);
            ty = snapax(mouseytmp + middley);

            // scan trackends after the current point

            i = trackmaxadd + 9;
            while (true)
            {
                while (true)
                {
                    if (trackdata[i] == reset0) break;
                    if ((trackdata[i] == tx) && (trackdata[i + 1] == ty))
                    {
                        unhatchtracks();
                        trackmaxadd = i;
                        hatchtrackmaxadd();
                        mode = 3;
                        settrackoriginxy();
                        trackinfo();

                        if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) == 0)
                        {
                            middlex = trackdata[trackmaxadd];
                            middley = trackdata[trackmaxadd + 1];

                        };
                        settrackoriginxy();

                        statusbar1str = "Edit line.";
                        redraw();
                        return;
                    };
                    i += 9;
                };
                // On reset0 the word is skipped. A 65535 next means the end of all tracks;
                // otherwise the next track's 16 netname words are skipped.
                i++;
                if (trackdata[i] == 65535) break;
                i += 16;
            };
            // This is the wrap-around part. It ends once i passes trackmaxadd, so the current
            // point itself is tested last and is reselected only if nothing else matches.
            i = 1;
            while (i <= trackmaxadd)
            {
                i += 16;
                while (true)
                {
                    if (i > trackmaxadd) break;
                    if ((trackdata[i] == tx) && (trackdata[i + 1] == ty))
                    {
                        unhatchtracks();
                        trackmaxadd = i;
                        hatchtrackmaxadd();
                        mode = 3;
                        trackinfo();

                        if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) == 0)
                        {
                            middlex = trackdata[trackmaxadd];
                            middley = trackdata[trackmaxadd + 1];

                        };
                        settrackoriginxy();

                        statusbar1str = "Edit line.";
                        redraw();
                        return;
                    };
                    i += 9;
                    if (trackdata[i] == reset0)
                    {
                        i++;
                        break;
                    };
                };
            }

            // With no exact match, it falls back to the nearest point by x plus y distance, as in
            // mode 10.
            cursx = mousextmp + middlex;
            cursy = mouseytmp + middley;

            i = MAXINTEGER;
            k = 1;
            j = 1;
            while (trackdata[j] != 65535)
            {
                j += 16;
                while (true)
                {
                    kk = (int)(abs(trackdata[j] - cursx) + abs(trackdata[j + 1] - cursy));
                    if (kk < i)
                    {
                        k = j;
                        i = kk;
                    };
                    j += 9;

                    if (trackdata[j] == reset0)
                    {
                        j++;
                        break;
                    };
                };
            };

            unhatchtracks();
            trackmaxadd = k;
            hatchtrackmaxadd();
            mode = 3;
            statusbar1str = "Edit line.";

            if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) == 0)
            {
                middlex = trackdata[trackmaxadd];
                middley = trackdata[trackmaxadd + 1];

            };

            settrackoriginxy();

            trackinfo();

            redraw();


            return;
        };
        ///// end find edit

        // repeat the track.
        if ((mode == mode_repeattrack) && (e.Button == MouseButtons.Left))
        {
            // mode_repeattrack copies the whole selected track so its first point lands on the
            // snapped click. Example: a first point at (1000, 2000) and a click at (1500, 1800)
            // give dx = 500 and dy = -200, so a point at (1200, 2000) is copied to (1700, 1800).
            tracksx = snapax(mousextmp + middlex);
            tracksy = snapax(mouseytmp + middley);

            i = startoftrack(trackmaxadd);
            dx = tracksx - trackdata[i];
            dy = tracksy - trackdata[i + 1];

            // check if tracks are off screen
            i = startoftrack(trackmaxadd);
            // Every shifted point is range-checked before anything is written, so a copy that
            // would leave the limits changes nothing.
            while (true)
            {
                if (trackdata[i] == reset0) break;

                x = trackdata[i];
                y = trackdata[i + 1];

                x += dx;
                y += dy;
              
                if ((x > UPPERLIMIT) || (x < LOWERLIMIT) || (y > UPPERLIMIT) || (y < LOWERLIMIT))
                {
                    System.Windows.Forms.MessageBox.Show("Repeat out of range.", "Repeat line");
                    return;
                };


                i += 9;
            }

            // calculate size of new add
            i = startoftrack(trackmaxadd);
            // Room asked for is 9 words per point, plus mode_movepinname, plus 16 for the netname.
            j = 0;
            while (true)
            {
                if (trackdata[i] == reset0) break;
                i += 9;
                j += 9;
            };
            j += mode_movepinname;
            j += 16;

            if (mmu(j, 1) != 1)
            {
                System.Windows.Forms.MessageBox.Show("No room to repeat line.", "Repeat line");
                mode = 3;
                statusbar1str = "Edit line.";

                redraw();
                return;
            };


            copymaintozero();

            unhatchtracks();

            // The copy is appended at the end word: the 16 netname words first, then each point
            // with dx and dy added to x and y and its other 7 words copied unchanged. k runs over
            // the source track, and the loop ends after the source point followed by reset0.
            i = track65535();
            // move new track to copy of first track.
            k = startoftrack(trackmaxadd);
            dx = tracksx - trackdata[k];
            dy = tracksy - trackdata[k + 1];

            k -= 16;// should be start of track.
            for (j = 1; j <= 16; j++)
            {
                trackdata[i] = trackdata[k];
                i++;
                k++;
            };
            trackmaxadd = i;

            while (true)
            {
                j = trackdata[k];
                j += dx;
                trackdata[i] = (ushort)j;
                i++; k++;
                j = trackdata[k];
                j += dy;
                trackdata[i] = (ushort)j;
                i++; k++;
                for (j = 1; j <= 7; j++)
                {
                    trackdata[i] = trackdata[k];
                    i++; k++;
                }
                if (trackdata[k] == reset0) break;
            };

            trackdata[i] = reset0;
            trackdata[i + 1] = 65535;

            // The copy then gets a fresh name from getnextnetname in place of the copied one.
            getnextnetname();

            // give the new track a new netname
            i = startoftrack(trackmaxadd) - 16;
            for (j = 0; j <= mode_findeditpin; j++)
            {
                trackdata[i] = (ushort)netnamenumber[j];
                i++;
            }

            trackmaxadd = startoftrack(trackmaxadd);

            // This is the same net-merging walk as in mode 2, with a beep for each point where
            // dxcxnetq is nonzero.
            while (true)
            {
                i = startoftrack(trackmaxadd) - 16;
                oldtname = "";
                for (j = 0; j <= mode_findeditpin; j++)
                {
                    oldtname += ((char)trackdata[i]).ToString();
                    i++;
                }

                x = trackdata[trackmaxadd];
                y = trackdata[trackmaxadd + 1];
                dxcxwidenetq(x, y);
                if (dxcxnetq(x, y) != 0)
                {
                    combinenets();

                    beep();
                };

                i = trackmaxadd + 9;
                if (trackdata[i] == reset0)
                {
                    break;
                };
                trackmaxadd = i;
            }
            /////////////////////////////
            // check track for symbol taps.
            i = startoftrack(trackmaxadd);
            // Rebuilds word 3 of every copied point. The 65280 mask keeps its upper eight bits and
            // reset8 is also applied. Then set8 is added when the point is on a net symbol, and
            // hit2reftype is added. Words 4 and 5 take hit2refnumber and hit2pinnumber.
            while (true)
            {
                if (trackdata[i] == reset0) break;

                x = trackdata[i];
                y = trackdata[i + 1];

                j = 0;
                if (netsymbols(x, y) != 0)
                {
                    j = 1;
                    beep();
                };

                kk = trackdata[i + 3];

                kk &= 65280;
                kk &= reset8;
                j *= set8;

                kk = kk + j + hit2reftype;

                trackdata[i + 3] = (ushort)kk;
                trackdata[i + 4] = hit2refnumber;
                trackdata[i + 5] = hit2pinnumber;


                i += 9;
            }

            trackmaxadd = startoftrack(trackmaxadd);

            unhatchtracks();
            hatchtrackmaxadd();
            mode = 3;
            statusbar1str = "Edit line.";

            if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) == 0)
            {
                middlex = trackdata[trackmaxadd];
                middley = trackdata[trackmaxadd + 1];
            };

            settrackoriginxy();

            // After recentring, every point of the copy whose word 3 has the set8 bit is masked
            // with reset9.
            i = startoftrack(trackmaxadd);
            while (trackdata[i] != reset0)
            {
                if ((trackdata[i + 3] & set8) != 0) trackdata[i + 3] = (ushort)(trackdata[i + 3] & reset9);
                i += 9;
            }



            trackinfo();
            redraw();

            // mousemove is called with laste before returning.
            mousemove(laste);
            
            return;
        }; // end repeat track

        
        // repeat the track with netname increment.
        if ((mode == mode_repeattrack2) && (e.Button == MouseButtons.Left))
        {
            // mode_repeattrack2 works like mode_repeattrack, but the copy gets the source netname
            // as changed by inccomplexnetname instead of a new name from getnextnetname.
            tracksx = snapax(mousextmp + middlex);
            tracksy = snapax(mouseytmp + middley);

            i = startoftrack(trackmaxadd);
            dx = tracksx - trackdata[i];
            dy = tracksy - trackdata[i + 1];

            // check if tracks are off screen
            i = startoftrack(trackmaxadd);
            while (true)
            {
                if (trackdata[i] == reset0) break;

                x = trackdata[i];
                y = trackdata[i + 1];

                x += dx;
                y += dy;
              
                if ((x > UPPERLIMIT) || (x < LOWERLIMIT) || (y > UPPERLIMIT) || (y < LOWERLIMIT))
                {
                    System.Windows.Forms.MessageBox.Show("Repeat out of range.", "Repeat line");
                    return;
                };


                i += 9;
            }

            // test for netname +1 -1
            
            // netname is at the 16 bytes before the first track coordinate.

            i = startoftrack(trackmaxadd) - 16;
            // The 16 netname words are read as characters into complexnetname. When
            // inccomplexnetname returns 0, the repeat is refused and the mode goes back to 3.
            complexnetname = "";
            for (j = 1; j <= 16; j++)
            {
                complexnetname += ((char)trackdata[i]).ToString();
                i++;
            }

            if (inccomplexnetname() == 0)
            {
                System.Windows.Forms.MessageBox.Show("Cant increment/decrement this netname.");
                mode = 3;
                return;
            }

            // Here copymaintozero runs before the room check, so it has already run if the repeat
            // is then refused for lack of room.
            copymaintozero();

            // calculate size of new add
            i = startoftrack(trackmaxadd);
            j = 0;
            while (true)
            {
                if (trackdata[i] == reset0) break;
                i += 9;
                j += 9;
            };
            j += mode_movepinname;
            j += 16;

            if (mmu(j, 1) != 1)
            {
                System.Windows.Forms.MessageBox.Show("No room to repeat line.", "Repeat line");
                mode = 3;
                statusbar1str = "Edit line.";

                redraw();
                return;
            };

            unhatchtracks();

            i = track65535();
            // move new track to copy of first track.
            k = startoftrack(trackmaxadd);
            dx = tracksx - trackdata[k];
            dy = tracksy - trackdata[k + 1];

            k -= 16;// should be start of track.
            for (j = 1; j <= 16; j++)
            {
                trackdata[i] = trackdata[k];
                i++;
                k++;
            };

            // The copied netname words are replaced by complexnetname right away. After the point
            // copy, complexnetname is written again to the 16 words before
            // startoftrack(trackmaxadd).
            i -= 16;
            for (j = 1; j <= 16; j++)
            {
                trackdata[i] = complexnetname[j - 1];
                i++;
            }

            trackmaxadd = i;

            while (true)
            {
                j = trackdata[k];
                j += dx;
                trackdata[i] = (ushort)j;
                i++; k++;
                j = trackdata[k];
                j += dy;
                trackdata[i] = (ushort)j;
                i++; k++;
                for (j = 1; j <= 7; j++)
                {
                    trackdata[i] = trackdata[k];
                    i++; k++;
                }
                if (trackdata[k] == reset0) break;
            };

            trackdata[i] = reset0;
            trackdata[i + 1] = 65535;

            ////////////////

            // give the new tracks the new name.
            i = startoftrack(trackmaxadd) - 16;
            for (j = 0; j <= mode_findeditpin; j++)
            {
                trackdata[i] = complexnetname[j];
                i++;
            }

            /////////////

            trackmaxadd = startoftrack(trackmaxadd);

            while (true)
            {
                i = startoftrack(trackmaxadd) - 16;
                oldtname = "";
                for (j = 0; j <= mode_findeditpin; j++)
                {
                    oldtname += ((char)trackdata[i]).ToString();
                    i++;
                }

                x = trackdata[trackmaxadd];
                y = trackdata[trackmaxadd + 1];
                dxcxwidenetq(x, y);
                if (dxcxnetq(x, y) != 0)
                {
                    combinenets();

                    beep();
                };

                i = trackmaxadd + 9;
                if (trackdata[i] == reset0)
                {
                    break;
                };
                trackmaxadd = i;
            }
            /////////////////////////////
            // check track for symbol taps.
            i = startoftrack(trackmaxadd);
            // Word 3 of each copied point is rebuilt exactly as in mode_repeattrack.
            while (true)
            {
                if (trackdata[i] == reset0) break;

                x = trackdata[i];
                y = trackdata[i + 1];

                j = 0;
                if (netsymbols(x, y) != 0)
                {
                    j = 1;
                    beep();
                };

                kk = trackdata[i + 3];

                kk &= 65280;
                kk &= reset8;
                j *= set8;

                kk = kk + j + hit2reftype;

                trackdata[i + 3] = (ushort)kk;
                trackdata[i + 4] = hit2refnumber;
                trackdata[i + 5] = hit2pinnumber;


                i += 9;
            }

            trackmaxadd = startoftrack(trackmaxadd);

            unhatchtracks();
            hatchtrackmaxadd();
            mode = 3;
            statusbar1str = "Edit line.";

            if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) == 0)
            {
                middlex = trackdata[trackmaxadd];
                middley = trackdata[trackmaxadd + 1];
            };

            settrackoriginxy();

            trackinfo();
            redraw();

            return;
        }; // end repeat track with increment.
        ////////////////////////

        if ((mode == 26) && (e.Button == MouseButtons.Left))
        {
            // Mode 26 places new text at the snapped click, typed in Form2 with at most 200
            // characters. A dr of 0 or an empty string cancels through changefunction0.
            tracksx = snapax(mousextmp + middlex);
            tracksy = snapax(mouseytmp + middley);

            if ((tracksx > UPPERLIMIT) || (tracksx < LOWERLIMIT) || (tracksy > UPPERLIMIT) || (tracksy < LOWERLIMIT))
            {
                System.Windows.Forms.MessageBox.Show("Coordinates out of range.", "New Text");
                return;
            };
          

            Form2 dlgfileselect = new Form2();
            dlgfileselect.textBox1.MaxLength = 200;
            dlgfileselect.textBox1.Focus();
            dlgfileselect.textBox1.SelectAll();
           

            dlgfileselect.ShowDialog();
            if (dlgfileselect.dr == 0)
            {
                changefunction0();
                return;
            };


            globaltextstring = dlgfileselect.textBox1.Text;

            if (globaltextstring.Length == 0)
            {
                changefunction0();
                return;
            };

            // Room asked for is the string length, plus 1 for the 255 terminator, plus 12.
            if (mmu(globaltextstring.Length + 1 + 12, 5) != 1)
            {
                System.Windows.Forms.MessageBox.Show("No room for new text.", "New text.");
                changefunction0();
                return;
            };

            copymaintozero();

            // find end of textdata and define new text and write to textdata. 

            j = 1;
            // This is the same end-of-textdata scan as for the sheet title; textmaxadd then
            // addresses the new record.
            while (textdata[j] != 65535)
            {
                j +=6;
                j = textdatapast255(j);
            };

            textmaxadd = j;
            // The header takes the current nexttextflip, nexttextsize, nexttextangle and
            // nexttextwidth settings.
            textdata[j] = tracksx; 
            textdata[j + 1] = tracksy; 
            textdata[j + 2] = nexttextflip; 
            textdata[j + 3] = nexttextsize; 
            textdata[j + 4] = nexttextangle;
            textdata[j + 5] = nexttextwidth;
            j += 6;
            
            for (i = 0; i < globaltextstring.Length; i++)
            {
                textdata[j] = globaltextstring[i];
                j++;
            }

            textdata[j] = 255;
            textdata[j + 1] = 65535;

            mode = 5; statusbar1str = "Edit text.";
            settextoriginxy();
            textinfo();
            // set13 is ORed into word 2 (the flip word) of the new text. The selection branches
            // below set the same bit in word 2 of the selected text or symbol.
            textdata[textmaxadd + 2] = (ushort)(textdata[textmaxadd + 2] | set13);
            redraw();
            return;
        };

        if ((mode == mode_repeattext) && (e.Button == MouseButtons.Left))
        {
            // mode_repeattext appends a copy of the selected text, moved so its anchor lands on
            // the click.
            tracksy = snapax(mouseytmp + middley);
            tracksx = snapax(mousextmp + middlex);

            if ((tracksx > UPPERLIMIT) || (tracksx < LOWERLIMIT) || (tracksy > UPPERLIMIT) || (tracksy < LOWERLIMIT))
            {
                System.Windows.Forms.MessageBox.Show("Coordinates out of range.", "Repeat Text");
                return;
            };



            // This is the record length. textdatapast255 returns the word after the 255, as the
            // scans rely on, so a header, 5 characters and the 255 give 12 words.
            i = textmaxadd + 6;
            i = textdatapast255(i);
            i -= textmaxadd;
            // size is i

            if (mmu(i, 5) != 1)
            {
                System.Windows.Forms.MessageBox.Show("No room to repeat text.", "Edit Text.");
                statusbar1str = "Edit text.";
                mode = 5;
                return;
            };

            copymaintozero();


            // delta x
            dx = tracksx - textdata[textmaxadd];
            // dx and dy are taken from the source anchor. The header and characters are copied to
            // the end, and the 255 and 65535 are written separately. Adding dx and dy to the
            // copy's x and y places it on the click. oldtextmaxadd keeps the source record's
            // address.
            dy = tracksy - textdata[textmaxadd + 1];


            k = textmaxadd;

            // find end of textdata.
            j = 1;
            while (textdata[j] != 65535)
            {
                j += 6;
                j = textdatapast255(j);
            };


            oldtextmaxadd = textmaxadd;
            textmaxadd = j;

            for (i = 1; i <= 6; i++)
            {
                textdata[j] = textdata[k];
                k++;
                j++;
            };


            while (textdata[k] != 255)
            {
                textdata[j] = textdata[k];
                k++;
                j++;
            };

            textdata[j] = 255;
            textdata[j + 1] = 65535;

            textdata[textmaxadd] = (ushort)(textdata[textmaxadd] + dx);
            textdata[textmaxadd + 1] = (ushort)(textdata[textmaxadd + 1] + dy);

            mode = 5;
            statusbar1str = "Edit text.";

            settextoriginxy();
            // unhatchtexts runs before the copy gets set13, so only the copy is marked.
            unhatchtexts();
            textdata[textmaxadd + 2] = (ushort)(textdata[textmaxadd + 2] | set13);

            redraw();
            return;
        };
        // end repeat text


        if ((mode == mode_findtext) && (e.Button == MouseButtons.Left))
        {
            // mode_findtext selects the text whose anchor is nearest the unsnapped cursor by x
            // plus y distance. Ties keep the first; an empty textdata leaves k at 1.
            cursy = mouseytmp + middley;
            cursx = mousextmp + middlex;

            i = MAXINTEGER;
            k = 1;
            j = 1;
            while (textdata[j] != 65535)
            {
                kk = (int)(abs(textdata[j] - cursx) + abs(textdata[j + 1] - cursy));
                if (kk < i)
                {
                    k = j;
                    i = kk;
                };
                j +=6;
                j = textdatapast255(j);
            };


            textmaxadd = k;
            mode = 5;
            statusbar1str = "Edit Text.";

            // gettextattributes and textinfo run on the new selection before the view is recentred
            // on an off-screen anchor.
            gettextattributes();

            textinfo();

            if (posonscreenq(textdata[textmaxadd], textdata[textmaxadd + 1]) == 0)
            {
                middlex = textdata[textmaxadd];
                middley = textdata[textmaxadd + 1];
            };

            settextoriginxy();

            i = textmaxadd;
            textdata[i + 2] = (ushort)(textdata[i + 2] | set13);

            redraw();
            return;
        };

        /////////////////


        if ((mode == mode_blockmode1) && (e.Button == MouseButtons.Left))
        {
            // mode_blockmode1 takes the first corner of a block. Both corners start at this point,
            // movingblockboxonq is set to 1, and the old* fields are seeded with it. Mode 32 then
            // waits for the opposite corner.
            bstarty = snapax(mouseytmp + middley);
            bstartx = snapax(mousextmp + middlex);

            if ((bstartx > UPPERLIMIT) || (bstartx < LOWERLIMIT) || (bstarty < LOWERLIMIT) || (bstarty > UPPERLIMIT))
            {
                System.Windows.Forms.MessageBox.Show("Coordinates out of range.", "Blockmode.");
                changefunction0();
                return;
            };

            statusbar1str = "Move to opposite corner then press and release left mouse button.";

            mode = 32;
            bendx = bstartx;
            bendy = bstarty;

            movingblockboxonq = 1;
            oldbstartx = bstartx; oldbstarty = bstarty; oldxx = bstartx; oldyy = bstarty;
            sb1update();


            return;



        };

        ///////////////////
        ///////////////////

        if (mode == 32 && e.Button == MouseButtons.Left)
        {
            bendy = snapax(mouseytmp + middley);
            bendx = snapax(mousextmp + middlex);

            if ((bendx > UPPERLIMIT) || (bendx < LOWERLIMIT) || (bendy < LOWERLIMIT) || (bendy > UPPERLIMIT))
            {
                System.Windows.Forms.MessageBox.Show("Coordinates out of range.", "Blockmode.");
                movingblockboxonq = 0;
                blockboxonq = 0;
                changefunction0();
                redraw();
                return;
            };

            // Only identical corners are rejected; a box with zero width but nonzero height
            // passes.
            if ((bstartx == bendx) && (bstarty == bendy))
            {
                System.Windows.Forms.MessageBox.Show("Zero block area not allowed.", "Blockmode.");
                movingblockboxonq = 0;
                blockboxonq = 0;
                changefunction0();
                redraw();
                return;
            };

            // When blockboxonq is already nonzero, the corners are swapped per axis so bstart
            // holds the smaller value. For example, start (500, 100) and end (200, 300) become
            // start (200, 100) and end (500, 300).
            if (blockboxonq != 0)
            {
                if (!(bstartx < bendx))
                {
                    k = bstartx;
                    j = bendx;
                    bendx = k;
                    bstartx = j;
                };

                if (!(bstarty < bendy))
                {
                    k = bstarty;
                    j = bendy;
                    bendy = k;
                    bstarty = j;
                };

            };

            // The view centre and origin move to bstart. deselectitems runs before selectitems
            // picks items for the new box, and mode 8 then treats left clicks as block shifts.
            movingblockboxonq = 0;
            blockboxonq = 1;


            statusbar1str = "Blockmode.";
            mode = 8;
            middlex = bstartx; middley = bstarty; originx = bstartx; originy = bstarty;
            deselectitems();
            selectitems();
            redraw();

            return;
        };
        ////////////////////////

        if ((mode == mode_blockmodeshift) && (e.Button == MouseButtons.Left))
        {
            // mode_blockmodeshift moves the selected block to the snapped point with shiftblock,
            // then runs lineuptrackssymbols. This branch has no range check.
            tracksy = snapax(mouseytmp + middley);
            tracksx = snapax(mousextmp + middlex);

            copymaintozero();

            shiftblock(tracksx, tracksy);

            mode = 8;
            statusbar1str = "Blockmode.";

            lineuptrackssymbols();

            redraw();

            return;
        };

        /////////////////////////////////
        if ((mode == mode_blockmoderepeat) && (e.Button == MouseButtons.Left))
        {
            // mode_blockmoderepeat follows the same pattern with repeatblock and then returns to
            // mode 8.
            tracksy = snapax(mouseytmp + middley);
            tracksx = snapax(mousextmp + middlex);
            statusbar1str = "Repeating. Please wait.";

            copymaintozero();

            repeatblock(tracksx, tracksy);

            mode = 8;
            statusbar1str = "Blockmode.";
            lineuptrackssymbols();
            redraw();
            return;
        };
        ////////////////////////

        if ((mode == mode_movetext) && (e.Button == MouseButtons.Left))
        {
            // mode_movetext moves the selected text's anchor to the click and returns to mode 5.
            tracksy = snapax(mouseytmp + middley);
            tracksx = snapax(mousextmp + middlex);

            if ((tracksx > UPPERLIMIT) || (tracksx < LOWERLIMIT) || (tracksy > UPPERLIMIT) || (tracksy < LOWERLIMIT))
            {
                System.Windows.Forms.MessageBox.Show("Coordinates out of range.", "Move Text");
                return;
            };

            copymaintozero();

            textdata[textmaxadd] = tracksx;
            textdata[textmaxadd + 1] = tracksy;

            statusbar1str = "Edit text.";
            mode = 5;
            settextoriginxy();
            redraw();
            return;
        };
        //////////////

        if ((mode == mode_blockmodeorigin) && (e.Button == MouseButtons.Left))
        {
            // mode_blockmodeorigin only sets originx/originy to the click, then returns to mode 8.
            tracksy = snapax(mouseytmp + middley);
            tracksx = snapax(mousextmp + middlex);

            if ((tracksx > UPPERLIMIT) || (tracksx < LOWERLIMIT) || (tracksy > UPPERLIMIT) || (tracksy < LOWERLIMIT))
            {
                System.Windows.Forms.MessageBox.Show("Coordinates out of range.", "Blockmode.");
                return;
            };

            originx = tracksx;
            originy = tracksy;

            mode = 8;
            redraw();

            statusbar1str = "Blockmode.";
            return;
        };

        /////////////



        if ((mode == mode_newsymbol) && (e.Button == MouseButtons.Left))
        {
            // mode_newsymbol: a 0 from newfromlibrary cancels. Otherwise the symbol at
            // symbolmaxadd gets set13, and tracks and symbols are lined up.
            tracksx = snapax(mousextmp + middlex);
            tracksy = snapax(mouseytmp + middley);

            if ((tracksx > UPPERLIMIT) || (tracksx < LOWERLIMIT) || (tracksy > UPPERLIMIT) || (tracksy < LOWERLIMIT))
            {
                System.Windows.Forms.MessageBox.Show("Coordinates out of range.", "New Symbol");
                return;
            };


            copymaintozero();

            if (newfromlibrary() == 0)
            {
                changefunction0();
                return;
            };

            statusbar1str = "Edit Symbol.";
            symboloriginxy();
            symbolinfo();
            mode = mode_editsymbol;
            symboldata[symbolmaxadd + 2] = (ushort)(symboldata[symbolmaxadd + 2] | set13);
            lineuptrackssymbols();
            redraw();
            return;
        };
        ////////////////



        if ((mode == mode_findsymbol) && (e.Button == MouseButtons.Left))
        {
            // mode_findsymbol picks the symbol block whose anchor is nearest by x plus y distance,
            // stepping block by block with dioversubsymbol. The start value of 0x1fffffff per axis
            // lets the first block win, and the sum 2*0x1fffffff still fits in an int.
            tracksx = snapax(mousextmp + middlex);
            tracksy = snapax(mouseytmp + middley);

            // find nearest symbol

            i = 1;
            int dxsy = 0x1fffffff;
            int dysy = 0x1fffffff;
            while (true)
            {
                if (symboldata[i] == 65535) break;

                j = i;

                int dabsx = (int)(abs(tracksx - symboldata[i]));
                int dabsy = (int)(abs(tracksy - symboldata[i + 1]));
                int sm1 = dabsx + dabsy;
                int sm2 = dxsy + dysy;
                if (sm1 < sm2)
                {
                    dxsy = dabsx;
                    dysy = dabsy;
                    symbolmaxadd = j;
                }

                i = (int)dioversubsymbol(i);
            };

            symboloriginxy();


            statusbar1str = "Edit Symbol";
            if (posonscreenq(symboldata[symbolmaxadd], symboldata[symbolmaxadd + 1]) == 0)
            {
                middlex = symboldata[symbolmaxadd];
                middley = symboldata[symbolmaxadd + 1];

            };

            symbolinfo();
            mode = mode_editsymbol;
            unhatchsymbols();


            // Finds the first block m of the full symbol that holds symbolmaxadd. Each outer pass
            // starts at a full symbol; the inner loop steps through its blocks until it meets
            // symbolmaxadd or the word before the next block is reset0. set13 goes on block m,
            // while symbolmaxadd stays on the nearest block.
            int m = 1;
            bool found = false;
            i = 1;
            while (!found)
            {
                if (symboldata[i] == 65535)
                {
                    System.Windows.Forms.MessageBox.Show("Error at find symbol");

                    Application.Exit();
                }
                m = i;

                while (true)
                {
                    if (i == symbolmaxadd)
                    {
                        found = true;
                        break;
                    }
                    i = (int)dioversubsymbol(i);
                    if (symboldata[i - 1] == reset0) break;
                }
            }

            symboldata[m + 2] = (ushort)(symboldata[m + 2] | set13);

            redraw();
            return;
        };
        //////////////////////

        if ((mode == mode_repeatsymbol) && (e.Button == MouseButtons.Left))
        {
            tracksx = snapax(mousextmp + middlex);
            tracksy = snapax(mouseytmp + middley);

            // mode_repeatsymbol appends a copy of the whole symbol holding the selected block. The
            // copy is rebuilt block by block from the library entry found by the name at offset 12
            // of the first block.
            x = distartoffullsymbol(symbolmaxadd);

            int fullsymboladd = x;

            symbolmaxadd = x;
            x += 12;
            schemnamebuff = "";
            while (true)
            {
                if (symboldata[x] == 255) break;
                schemnamebuff += ((char)symboldata[x]).ToString();
                x++;
            };

            // schem_name_existq looks up schemnamebuff, and the loop below uses lastschemdi as the
            // library entry's first block.
            if (schem_name_existq() == 0)
            {
                System.Windows.Forms.MessageBox.Show("Fatal error reading internal library.", "Netonesymbol.");

                Application.Exit();
            };

            j = fullsymboladd;
            i = (int)fulldioversymbol(j);

            // Room is the full symbol's length, from its first block up to fulldioversymbol.
            if (mmu(i - j, 6) != 1)
            {
                System.Windows.Forms.MessageBox.Show("No room to repeat symbol.", "Repeat Symbol.");

                statusbar1str = "Edit Symbol";

                return;
            };

            copymaintozero();

            // test for a symbol with more than one block

            x = fullsymboladd;
            int oflag = 0;

            // oflag is 1 when the word before the second position is not reset0, that is, when the
            // symbol has more than one block. A single-block copy keeps the original's flag word
            // and words 3 to 6. A multi-block copy gets a flag word of 0 and takes those words
            // from the library.
            x = (int)dioversubsymbol(x);

            if (symboldata[x - 1] != reset0)
            {
                oflag = 1;
            };

            // symbolmaxadd moves to the end word, where the copy starts.
            i = 1;
            while (symboldata[i] != 65535)
            {
                i = (int)fulldioversymbol(i);
            };
            symbolmaxadd = i;



            ix = lastschemdi;
            int oldsymboloriginx = (int)slibrary[ix];
            int oldsymboloriginy = (int)slibrary[ix + 1];

            // getnextrefnumber gets slibrary[ix + 5] of the first library block. Every block of
            // the copy gets the same nextrefnumber in word 7.
            getnextrefnumber(slibrary[ix + 5]);

            int iflag = 1;

            while (true)
            {
                x = tracksx;
                y = tracksy;

                ix = lastschemdi;
                // k = -(k + 1) + 1 is just -k, so each block lands at the click plus its library
                // offset from the first block. Example: library blocks at (100, 50) and (300, 50)
                // with a click at (2000, 1000) put the second block at (2200, 1000). The & 65535
                // keeps the result in 16 bits.
                k = oldsymboloriginx - slibrary[ix];
                k = (-(k + 1) + 1);
                x = (x + k) & 65535;

                k = oldsymboloriginy - slibrary[ix + 1];
                k = (-(k + 1) + 1);
                y = (y + k) & 65535;

                symboldata[i] = (ushort)x;
                symboldata[i + 1] = (ushort)y;

                j = fullsymboladd;
                symboldata[i + 2] = symboldata[j + 2];

                if (oflag != 0) symboldata[i + 2] = 0;

                x = slibrary[ix + 2];

                if (oflag == 0) x = symboldata[fullsymboladd + 4];

                symboldata[i + 4] = (ushort)x;

                y = slibrary[ix + 3];

                if (oflag == 0) y = symboldata[fullsymboladd + 5];

                symboldata[i + 5] = (ushort)y;

                k = slibrary[ix + 5];

                symboldata[i + 8] = (ushort)k;

                symboldata[i + 7] = nextrefnumber;

                k = slibrary[ix + 6];

                if (oflag == 0) k = symboldata[fullsymboladd + 3];

                symboldata[i + 3] = (ushort)k;

                k = slibrary[ix + 7];

                if (oflag == 0) k = symboldata[fullsymboladd + 6];

                symboldata[i + 6] = (ushort)k;

                symboldata[i + 9] = 0;
                symboldata[i + 10] = 0;

                // The word at offset mode_findedittrack2 is copied from the original first block,
                // words 9 and 10 are zeroed, and the header takes 12 words.
                symboldata[i + mode_findedittrack2] = symboldata[j + mode_findedittrack2];

                i += 12;

                j = fullsymboladd + 12;

                // Each block copies the original's first string through its 255. Only the first
                // block also copies the original's second string; later blocks get an empty one, a
                // lone 255.
                while (true)
                {
                    k = symboldata[j];

                    symboldata[i] = (ushort)k;

                    j++;
                    i++;
                    if (k == 255) break;
                }

                if (iflag != 0)
                {
                    j = fullsymboladd + 12;
                    j = symboldatapast255(j);

                    while (true)
                    {
                        k = symboldata[j];

                        symboldata[i] = (ushort)k;

                        j++;
                        i++;

                        if (k == 255) break;
                    }
                    iflag = 0;
                }
                else
                {
                    symboldata[i] = 255;
                    i++;
                }

                // Each block ends with a reset1 separator and a provisional 65535. dioversubschem
                // moves lastschemdi to the next library block, and the loop ends after the block
                // whose preceding library word is reset0.
                symboldata[i] = reset1;
                i++;
                symboldata[i] = 65535;

                ix = (int)dioversubschem(lastschemdi);

                lastschemdi = ix;

                if (slibrary[ix - 1] == reset0) break;
            }

            // The last reset1 separator becomes reset0 to close the full symbol, followed again by
            // 65535. lastschemdi is left past the library entry.
            i--;
            symboldata[i] = reset0;
            i++;
            symboldata[i] = 65535;


            statusbar1str = "Edit Symbol";

            if (posonscreenq(symboldata[symbolmaxadd], symboldata[symbolmaxadd + 1]) == 0)
            {
                middlex = symboldata[symbolmaxadd];
                middley = symboldata[symbolmaxadd + 1];

            };

            symboloriginxy();

            mode = mode_editsymbol;

            symbolinfo();

            unhatchsymbols();


            symboldata[symbolmaxadd + 2] = (ushort)(symboldata[symbolmaxadd + 2] | set13);

            lineuptrackssymbols();
            redraw();

            return;
        };
        //////////////////

        if ((mode == mode_editsymbol || mode == mode_movesymbol) && (e.Button == MouseButtons.Left))
        {
            // mode_editsymbol and mode_movesymbol move the selected block's anchor to the click,
            // then line up tracks to it.
            tracksy = snapax(mouseytmp + middley);
            tracksx = snapax(mousextmp + middlex);

            if ((tracksx > UPPERLIMIT) || (tracksx < LOWERLIMIT) || (tracksy > UPPERLIMIT) || (tracksy < LOWERLIMIT))
            {
                System.Windows.Forms.MessageBox.Show("Coordinates out of range.", "Move symbol.");
                return;
            };


            copymaintozero();

            symboldata[symbolmaxadd] = tracksx;
            symboldata[symbolmaxadd + 1] = tracksy;

            lineuptracks();
            lineuptrackssymbols();

            statusbar1str = "Edit Symbol";

            symboloriginxy();

            mode = mode_editsymbol;

            redraw();

            return;
        };
        /////////////

        if ((mode == mode_relativeorigin) && (e.Button == MouseButtons.Left))
        {
            tracksy = snapax(mouseytmp + middley);
            tracksx = snapax(mousextmp + middlex);

            if ((tracksx > UPPERLIMIT) || (tracksx < LOWERLIMIT) || (tracksy > UPPERLIMIT) || (tracksy < LOWERLIMIT))
            {
                System.Windows.Forms.MessageBox.Show("Coordinates out of range.", "Relative origin.");
                changefunction0();
                return;
            };


            // mode_relativeorigin stores the point in reloriginx/reloriginy and leaves through
            // changefunction0.
            reloriginx = tracksx;
            reloriginy = tracksy;

            changefunction0();

            redraw();
            return;
        };

        if ((mode == mode_movereference) && (e.Button == MouseButtons.Left))
        {
           
            statusbar1str = "";
            sb1update();


            // find the start of the full symbol and the block number of symbolmaxadd
            i = 1;
            // Finds the first block j of the full symbol holding symbolmaxadd and counts in k the
            // blocks before it. A block is a 12-word header, two 255-terminated strings and one
            // separator word. A reset0 separator ends the full symbol, and the next pass resets
            // the count.
            k = 0;
            j = 1;
            bool found = false;
            while (!found)
            {
                k = 0;
                j = i;
                while (true)
                {
                    if (i == symbolmaxadd)
                    {
                        found = true;
                        break;
                    };
                    i += 12;
                    i = symboldatapast255(i);
                    i = symboldatapast255(i);
                    kk = symboldata[i];
                    i++;
                    if (kk == reset0) break;
                    k++;
                };
            };

            tracksy = snapax(mouseytmp + middley);
            tracksx = snapax(mousextmp + middlex);

            if ((tracksx > UPPERLIMIT) || (tracksx < LOWERLIMIT) || (tracksy > UPPERLIMIT) || (tracksy < LOWERLIMIT))
            {
                System.Windows.Forms.MessageBox.Show("Coordinates out of range.", "Move Reference.");
                mode = mode_editsymbol;
                return;
            };


            copymaintozero();

            //////////////////////
            // calculation
            // schem x+symbol x-symbol x + newx 
            // schem y+symbol y-symbol y + newy 

            i = symbolmaxadd;
            SYMBOLSTARTX = symboldata[i];
            SYMBOLSTARTY = symboldata[i + 1];
            SYMBOLANGLE = symboldata[i + 2] & 3;

            i = j + 12;

            schemnamebuff = "";
            while (true)
            {
                if (symboldata[i] == 255) break;
                schemnamebuff += ((char)symboldata[i]).ToString();
                i++;
            };

            if (schem_name_existq() == 0)
            {
                System.Windows.Forms.MessageBox.Show("Fatal error reading internal library.", "Move Reference.");

                Application.Exit();
            };

            // Steps k blocks on from lastschemdi, so SCHEMSTARTX/Y come from the library block at
            // the same position as the selected block.
            i = lastschemdi;
            while (true)
            {
                if (k == 0) break;
                i = (int)dioversubschem(i);
                k--;
            };

            SCHEMSTARTX = slibrary[i];
            SCHEMSTARTY = slibrary[i + 1];

            // do the work
            i = symbolmaxadd;


            // The click is taken relative to the block anchor and passed through
            // simplefuncanglety1tx1 with angle forced to 0. Each axis is negated when bit 8 or 16
            // of the flag word is set. Adding then subtracting SYMBOLSTARTX cancels out, so words
            // 4 and 5 get that offset plus the library block origin. Example: anchor (1000, 1000)
            // and click (1100, 950) start the offsets at (100, -50).
            tx1 = tracksx - SYMBOLSTARTX;
            ty1 = tracksy - SYMBOLSTARTY;

            // The backangle result is overwritten by 0 on the next line.
            angle = backangle(SYMBOLANGLE);
            angle = 0;

            simplefuncanglety1tx1();

            if ((symboldata[symbolmaxadd + 2] & 8) != 0)
            {
                tx1 = -tx1;
            };

            if ((symboldata[symbolmaxadd + 2] & 16) != 0)
            {

                ty1 = -ty1;
            };

            tx1 += SYMBOLSTARTX;
            ty1 += SYMBOLSTARTY;

            tx1 -= SYMBOLSTARTX;
            tx1 += SCHEMSTARTX;
            ty1 -= SYMBOLSTARTY;
            ty1 += SCHEMSTARTY;

            symboldata[i + 4] = (ushort)tx1;
            symboldata[i + 5] = (ushort)ty1;

            mode = mode_editsymbol;
            redraw();
            return;



        };

        // mode_movevalue uses the same calculation for the value position, stored in words 3 and
        // 6. It is allowed only on a symbol's first block and uses the library entry's first block
        // directly.
        if ((mode == mode_movevalue) && (e.Button == MouseButtons.Left))
        {

            statusbar1str = "";
            sb1update();

            copymaintozero();


            //////////////////////
            // calculation
            // schem x+symbol x-symbol x + newx 
            // schem y+symbol y-symbol y + newy 

            // find the start of the full symbol of symbolmaxadd
            i = 1;
            // This is the same full-symbol search as in mode_movereference, without the block
            // count; j ends on the first block.
            j = 1;
            bool found = false;
            while (!found)
            {
                j = i;
                while (true)
                {
                    if (i == symbolmaxadd)
                    {
                        found = true;
                        break;
                    };
                    i += 12;
                    i = symboldatapast255(i);
                    i = symboldatapast255(i);
                    kk = symboldata[i];
                    i++;
                    if (kk == reset0) break;
                };
            };
        
            if (j != symbolmaxadd)
            {
                System.Windows.Forms.MessageBox.Show("Value can only be moved relative to first block in symbol");
                mode = mode_editsymbol;
                return;
            }

            tracksy = snapax(mouseytmp + middley);
            tracksx = snapax(mousextmp + middlex);

            if ((tracksx > UPPERLIMIT) || (tracksx < LOWERLIMIT) || (tracksy > UPPERLIMIT) || (tracksy < LOWERLIMIT))
            {
                System.Windows.Forms.MessageBox.Show("Coordinates out of range.", "Move value.");
                mode = mode_editsymbol;
                return;
            };

            i = j;
            SYMBOLSTARTX = (int)symboldata[i];
            SYMBOLSTARTY = (int)symboldata[i + 1];
            SYMBOLANGLE = (int)symboldata[i + 2] & 3;

            i = (int)(j + 12);

            schemnamebuff = "";
            while (true)
            {
                if (symboldata[i] == 255) break;
                schemnamebuff += ((char)symboldata[i]).ToString();
                i++;
            };

            if (schem_name_existq() == 0)
            {
                System.Windows.Forms.MessageBox.Show("Fatal error reading internal library.",
              "Move value.", MessageBoxButtons.OK);
                Application.Exit();
            };
            i = lastschemdi;

            SCHEMSTARTX = (int)slibrary[i];
            SCHEMSTARTY = (int)slibrary[i + 1];

            // do the work
            i = j;


            tx1 = (tracksx - SYMBOLSTARTX);
            ty1 = (tracksy - SYMBOLSTARTY);

            angle = backangle(SYMBOLANGLE);

            angle = 0;

            simplefuncanglety1tx1();


            if ((symboldata[symbolmaxadd + 2] & 8) != 0)
            {
                tx1 = -tx1;
            };

            if ((symboldata[symbolmaxadd + 2] & 16) != 0)
            {
                ty1 = -ty1;
            };

            tx1 += SYMBOLSTARTX;
            ty1 += SYMBOLSTARTY;

            tx1 -= SYMBOLSTARTX;
            tx1 += SCHEMSTARTX;
            ty1 -= SYMBOLSTARTY;
            ty1 += SCHEMSTARTY;

            symboldata[i + 3] = (ushort)tx1;
            symboldata[i + 6] = (ushort)ty1;
            mode = mode_editsymbol;
            redraw();

            return;
        };

        ///////////////////
        if ((mode == mode_newsymbolfrom) && (e.Button == MouseButtons.Left))
        {
            // mode_newsymbolfrom works like mode_newsymbol but calls newfromlibraryfrom.
            tracksx = snapax(mousextmp + middlex);
            tracksy = snapax(mouseytmp + middley);

            if ((tracksx > UPPERLIMIT) || (tracksx < LOWERLIMIT) || (tracksy > UPPERLIMIT) || (tracksy < LOWERLIMIT))
            {
                System.Windows.Forms.MessageBox.Show("Coordinates out of range.", "New Symbol");
                return;
            };

            copymaintozero();

            if (newfromlibraryfrom() == 0)
            {
                changefunction0();
                return;
            };

            statusbar1str = "Edit Symbol.";
            symboloriginxy();
            symbolinfo();
            mode = mode_editsymbol;
            symboldata[symbolmaxadd + 2] = (ushort)(symboldata[symbolmaxadd + 2] | set13);
            lineuptrackssymbols();
            redraw();
            return;
        };
        ///////


        if ((mode == 5) && (e.Button == MouseButtons.Left))
        {
            // In mode 5 (text editing), a left click moves the selected text's anchor to the
            // snapped point and stays in mode 5.
            tracksx = snapax(mousextmp + middlex);
            tracksy = snapax(mouseytmp + middley);

            if ((tracksx > UPPERLIMIT) || (tracksx < LOWERLIMIT) || (tracksy > UPPERLIMIT) || (tracksy < LOWERLIMIT))
            {
                System.Windows.Forms.MessageBox.Show("Coordinates out of range.", "New Symbol");
                return;
            };

            copymaintozero();

            textdata[textmaxadd] = tracksx;
            textdata[textmaxadd + 1] = tracksy;

            statusbar1str = "Edit Text.";

            settextoriginxy();

            textinfo();
            redraw();
            return;
        };
        ////////////////

        if ((mode == 8) && (e.Button == MouseButtons.Left))
        {
            // In mode 8 (block mode), a plain left click shifts the block to the snapped point
            // with shiftblock. Unlike mode_blockmodeshift, no lineuptrackssymbols call follows.
            tracksy = snapax(mouseytmp + middley);
            tracksx = snapax(mousextmp + middlex);

            copymaintozero();


            shiftblock(tracksx, tracksy);

            mode = 8;
            statusbar1str = "Blockmode.";

            redraw();

            return;
        };

    }
    }
}
