/*
 * Moves a schematic between binary files and the in-memory word lists symboldata, trackdata,
 * textdata and slibrary, and paints it on the form. Each list holds 16-bit values from index 1 and
 * ends at the first 65535. commonload reads six length-prefixed sections into these lists, then
 * calls loadref, loaddeflt and sortslibrary; commonsave writes the same six-section layout back,
 * with the junction and footprint sections left empty. redraw7 works out the visible window, draws
 * nets, texts, boxes and the origin, and rebuilds the mode-dependent menus on every paint.
 * OnFormClosing and commonsave share the savecancelled flag, so a cancelled save dialog can stop
 * the form from closing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace schemen52
{
    public partial class Form1
    {
        /// <summary>
        /// Set to true by commonsave when its dialog is not confirmed. OnFormClosing clears it
        /// before calling commonsave and reads it afterwards to decide whether to cancel the close.
        /// </summary>
        private bool savecancelled;
        /// <summary>
        /// Fills reftypes from the reference file and returns 1. The open and read happen only
        /// after the existence check.
        /// </summary>
        private int loadref()
        {
            if (File.Exists(drivestring + reffname) == false)
            {
                System.Windows.Forms.MessageBox.Show("Reference file missing");
                System.Windows.Forms.Application.Exit();
            }
            drivestring = drivestring + "";
            drivestring = drivestring + "";
            int i, j;
            FileStream fs1 = new FileStream(drivestring + reffname, FileMode.Open, FileAccess.Read);
            BinaryReader br1 = new BinaryReader(fs1);
            j = 0;
            // j runs from 0 to 103, so 104 words are read and reftypes[0..207] is filled: the low
            // byte goes to the even slot and (word / set8) & 0xFF goes to the odd slot.
            while (j <= 103)
            {
                // The UInt16 cast keeps a stored word with its top bit set positive, so -1 from
                // ReadInt16 becomes 65535 and not a negative index value.
                i = (UInt16)(br1.ReadInt16());
                reftypes[j * 2] = (i & 0xFF);
                reftypes[j * 2 + 1] = (i / set8 & 0xFF);
                j++;
            }
            br1.Close();
            fs1.Close();
            return (1);
        }
        /// <summary>
        /// Reads seven Int32 values in fixed file order. The first lands in gridonq and is then
        /// replaced by the third, so only the third decides the grid setting.
        /// </summary>
        private void loaddeflt()
        {
            if (File.Exists(drivestring + "pcbcad52\\schemen.def") == false)
            {
                System.Windows.Forms.MessageBox.Show("Defaults file missing.");
                System.Windows.Forms.Application.Exit();
            }
            FileStream fs1 = new FileStream(drivestring + "pcbcad52\\schemen.def", FileMode.Open, FileAccess.Read);
            BinaryReader br1 = new BinaryReader(fs1);
            gridonq = br1.ReadInt32();
            snapmode = br1.ReadInt32();
            gridonq = br1.ReadInt32();
            fixangle = br1.ReadInt32();
            reloriginx = br1.ReadInt32();
            reloriginy = br1.ReadInt32();
            // Only the lowest bit is kept, so imp_metric is 0 or 1 (a stored 3 gives 1).
            imp_metric = (br1.ReadInt32()) & 1;
            br1.Close();
            fs1.Close();
        }
        /// <summary>
        /// Queues a repaint of the whole form instead of drawing directly, so all drawing happens
        /// inside the paint handler with a valid PaintEventArgs.
        /// </summary>
        private void redraw()
        {
            //	redraw...
            this.Invalidate();
        }

        /// <summary>
        /// Paint handler that draws the whole view and rebuilds the status bars and menus on every
        /// repaint, so menu contents follow the current mode.
        /// </summary>
        private void redraw7(object sender, PaintEventArgs e)
        {
            zz1.Text = "F1=Edit line. F2=New line. F5=Edit text. F6=New text. F7=Edit symbol. F8=New symbol";
            zz2.Text = statusbar1str + " | " + statusbar2str;
            zz1.ForeColor = Color.Black;
            zz1.BackColor = Color.White;
            sb1.Items.Add(zz1);
            zz2.ForeColor = Color.Black;
            zz2.BackColor = Color.White;
            sb2.Items.Add(zz2);
            this.Controls.Add(sb1);
            this.Controls.Add(sb2);
            ClientWidth = this.Width;
            ClientHeight = this.Height;
            this.BackColor = Color.Black;
            // The een bounds are the visible window in drawing units plus a 1000-unit margin. The
            // een2 bounds below have no margin. If mpyzoom(ClientWidth / 2) gave 4000 with middlex
            // 30000, maxxeen would be 35000 and maxxeen2 34000.
            maxxeen = middlex + mpyzoom(ClientWidth / 2) + 1000;
            // Values past UPPERLIMIT are replaced by the fixed 56000, and values below LOWERLIMIT
            // by 4000, not by the limits themselves.
            if (maxxeen > UPPERLIMIT) maxxeen = 56000;
            maxyeen = middley + mpyzoom(ClientHeight / 2) + 1000;
            if (maxyeen > UPPERLIMIT) maxyeen = 56000;
            minxeen = middlex - mpyzoom(ClientWidth / 2) - 1000;
            if (minxeen < LOWERLIMIT) minxeen = 4000;
            minyeen = middley - mpyzoom(ClientHeight / 2) - 1000;
            if (minyeen < LOWERLIMIT) minyeen = 4000;

            maxxeen2 = middlex + mpyzoom(ClientWidth / 2);
            if (maxxeen2 > UPPERLIMIT) maxxeen2 = 56000;
            maxyeen2 = middley + mpyzoom(ClientHeight / 2);
            if (maxyeen2 > UPPERLIMIT) maxyeen2 = 56000;
            minxeen2 = middlex - mpyzoom(ClientWidth / 2);
            if (minxeen2 < LOWERLIMIT) minxeen2 = 4000;
            minyeen2 = middley - mpyzoom(ClientHeight / 2);
            if (minyeen2 < LOWERLIMIT) minyeen2 = 4000;

            //actual view
            symbols(e);
            // Each net in trackdata is a 16-word header, then 9-word points with x and y in the
            // first two words, then a reset0 word. The list ends when a header slot holds 65535.
            int l = 1;
            while (trackdata[l] != 65535)
            {
                // Moves past the 16-word header to the first point, which tagaddress keeps for
                // drawtags.
                l = l + 16;    //skip first track address
                tagaddress = l;   //keep for the tag later
                // The hatch state for the whole net comes from bit set13 of word l+11, tested once
                // before any segment is drawn.
                if ((trackdata[l + 9 + 2] & set13) != 0)
                    hatch = 1; else hatch = 0;
                // Each pass draws the segment from the point at l to the point 9 words later and
                // stops when the word after that next point is reset0.
                while (trackdata[l + 9] != reset0)
                { //get dio and do a track
                    tx1 = trackdata[l];
                    ty1 = trackdata[l + 1];
                    tx2 = trackdata[9 + l];
                    ty2 = trackdata[9 + l + 1];
                    radius = scalemx(mode_findeditpin);
                    drawtrack(Brushes.White, radius,  e);
                    l = l + 9;
                }
                // l is on the last point here, so 9 skips that point and 1 skips the reset0 word,
                // leaving l on the next header or on the 65535 end mark.
                l = l + 9 + 1; //skip end of net thing
                drawintercepts(e);
                drawtags(e);
            }

            //  letters
            l = 1;
            // Each text entry has 6 fixed words, with x and y first, followed by a variable-length
            // run that textdatapast255 steps over.
            while (textdata[l] != 65535)
            {
                drawonetext(l, e);
                l = l + 6; //text and terminator
                l = textdatapast255(l); //in case of any windows text garbage
            }

            //block tool box
            if (blockboxonq != 0)
            {
                // Outlines the block rectangle with its corners at (bstartx, bstarty) and (bendx,
                // bendy).
                drawline(bstartx, bstarty, bendx, bstarty, 1, Brushes.White,  e);
                drawline(bendx, bstarty, bendx, bendy, 1, Brushes.White,  e);
                drawline(bendx, bendy, bstartx, bendy, 1, Brushes.White,  e);
                drawline(bstartx, bendy, bstartx, bstarty, 1, Brushes.White,  e);
            }

            //relative origin
            if (originx != 0 && originy != 0) redrawdisplayorigin(e);
            // The status strings are cleared after zz2.Text was already set in this paint, so the
            // blank text only appears on the next repaint.
            if (mode == 0)
            {
                statusbar1str = " ";
                statusbar2str = " ";
            }

            if (gridonq != 0) grid(e); // Draw grid onto screen
            box(e);
            if (mode == 3 || mode == 2)
            {
                if (rubber == 2) drawrubber(e);
            }

            // The removal box is drawn with the same corners as the block box, and winker cycles
            // 0, 1, 2, 3, 0 through the & 3 mask.
            if (mode == 32)
            { //drawing a removal box
                drawline(bstartx, bstarty, bendx, bstarty, 1, Brushes.White,  e);
                drawline(bstartx, bendy, bendx, bendy, 1, Brushes.White,  e);
                drawline(bstartx, bstarty, bstartx, bendy, 1, Brushes.White,  e);
                drawline(bendx, bstarty, bendx, bendy, 1, Brushes.White,  e);

                winker++;
                winker &= 3;
            }

            //help level 7
            ms1.Items.Clear();
            // The menu bar is emptied and rebuilt on each paint, so the Line, Text, Blockmode and
            // Symbol menus appear only while mode is 3, 5, 8 or mode_editsymbol.
            ms1.Items.Clear();
            ToolStripMenuItem q = new ToolStripMenuItem("Filing system");
            q.DropDownItems.Add("Directory", null, filedirclick);
            q.DropDownItems.Add("Load", null, fileloadclick);
            q.DropDownItems.Add("Save", null, filesaveclick);
            q.DropDownItems.Add("New schematic", null, filenewclick);
            q.DropDownItems.Add("Merge", null, filemergeclick);
            q.DropDownItems.Add("Libraries", null, librariesclick);
            q.DropDownItems.Add("Load previous file", null, kpreviousclick);
            q.DropDownItems.Add("Create netlist file", null, netlist);
            ms1.Items.Add(q);
            ToolStripMenuItem w = new ToolStripMenuItem("Main Menu");
            w.DropDownItems.Add("F1 Edit line", null, f1editlineclick);
            w.DropDownItems.Add("F2 New line", null, f2newlineclick);
            w.DropDownItems.Add("F5 Edit text", null, f3edittextclick);
            w.DropDownItems.Add("F6 New text", null, f4newtextclick);
            w.DropDownItems.Add("F7 Edit symbol", null, f5editsymbolclick);
            w.DropDownItems.Add("F8 New symbol", null, f6newsymbolclick);
            w.DropDownItems.Add("F9 Blockmode", null, f7blockmodeclick);
            w.DropDownItems.Add("Locate symbol", null, f8locatesymbolclick);
            w.DropDownItems.Add("Status", null, statusclick);
            w.DropDownItems.Add("Align symbols to grid", null, aligngridclick);
            w.DropDownItems.Add("Capture screen to file", null, screencapture);
            ms1.Items.Add(w);
            ToolStripMenuItem e7 = new ToolStripMenuItem("Options");
            // These three entries have no click handler and only show the zoom keys.
            e7.DropDownItems.Add("(Z)oom");
            e7.DropDownItems.Add("(U)nzoom");
            e7.DropDownItems.Add("1-7 zoom");
            e7.DropDownItems.Add("Focus on content", null, focusclick);
            e7.DropDownItems.Add("Grid", null, gridclick);
            e7.DropDownItems.Add("Relative origin", null, relorgclick);
            e7.DropDownItems.Add("Relative coordinates", null, relcoordsclick);
            e7.DropDownItems.Add("Absolute coordinates", null, abscoordsclick);
            e7.DropDownItems.Add("Imperial/metric", null, impmetclick);
            e7.DropDownItems.Add("Imperial/Metric Converter", null, impmetconvclick);
            e7.DropDownItems.Add("Create new schematic sheet", null, newschoutline);
            ms1.Items.Add(e7);
            if (mode == 3)
            {
                ToolStripMenuItem r = new ToolStripMenuItem("Line");
                r.DropDownItems.Add("T(a)g angle", null, tracktagangleclick);
                r.DropDownItems.Add("(B)ack one segment", null, trackbackclick);
                r.DropDownItems.Add("(C)urrent segment", null, trackcurrclick);
                r.DropDownItems.Add("(D)elete", null, trackdelclick);
                r.DropDownItems.Add("(E)nd", null, trackendclick);
                r.DropDownItems.Add("Ta(g) on/off", null, tracktagclick);
                r.DropDownItems.Add("(H)ome", null, trackhomeclick);
                r.DropDownItems.Add("(I)nvert line", null, trackinvertclick);
                r.DropDownItems.Add("(K)ill line", null, trackkillclick);
                r.DropDownItems.Add("(N)ext segment", null, tracknextclick);
                r.DropDownItems.Add("(R)epeat", null, trackrepeatclick);
                r.DropDownItems.Add("(S) Repeat and increment net number", null, trackrepeat2click);
                r.DropDownItems.Add("(T) Repeat and decrement net number", null, trackrepeat3click);
                r.DropDownItems.Add("(X) Line name", null, tracklinenameclick);
                ms1.Items.Add(r);
            }
            if (mode == 5)
            {
                ToolStripMenuItem t = new ToolStripMenuItem("Text");
                t.DropDownItems.Add("(A)ttributes", null, textattrclick);
                t.DropDownItems.Add("(C)urrent", null, textcurrclick);
                t.DropDownItems.Add("(D)elete", null, textdelclick);
                t.DropDownItems.Add("(F)lip", null, textflipclick);
                t.DropDownItems.Add("(M)ove", null, textmoveclick);
                t.DropDownItems.Add("(R)epeat", null, textrepeatclick);
                ms1.Items.Add(t);
            }
            if (mode == 8)
            {
                ToolStripMenuItem y = new ToolStripMenuItem("Blockmode");
                y.DropDownItems.Add("Rotate (A)nticlockwise", null, blockanticlick);
                y.DropDownItems.Add("(C)urrent", null, blockcurrclick);
                y.DropDownItems.Add("(E)rase", null, blockeraseclick);
                y.DropDownItems.Add("Rotate C(l)ockwise", null, blockclockclick);
                y.DropDownItems.Add("Set (O)rigin", null, blockorgclick);
                y.DropDownItems.Add("(P)rint", null, blockprintclick);
                y.DropDownItems.Add("(R)epeat", null, blockrepeatclick);
                y.DropDownItems.Add("(S)hift block", null, blockshiftclick);
                ms1.Items.Add(y);
            }
            if (mode == mode_editsymbol)
            {
                ToolStripMenuItem u = new ToolStripMenuItem("Symbol");
                u.DropDownItems.Add("(A)ngle", null, SYMBOLANGLEclick);
                u.DropDownItems.Add("(C)urrent", null, symbolcurrclick);
                u.DropDownItems.Add("(D)elete", null, symboldelclick);
                u.DropDownItems.Add("M(i)rror X", null, symbolmirrorxclick);
                u.DropDownItems.Add("(M)ove", null, symbolmoveclick);
                u.DropDownItems.Add("Ref (N)umber", null, symbolrefnumberclick);
                u.DropDownItems.Add("(R)epeat", null, symbolrepeatclick);
                u.DropDownItems.Add("Pin (S)wap", null, symbolpinswapclick);
                u.DropDownItems.Add("Upda(t)e", null, symbolupdateclick);
                u.DropDownItems.Add("Update all symbols", null, allsymbolupdateclick);
                u.DropDownItems.Add("(V)alue", null, symbolvalueclick);
                u.DropDownItems.Add("Mirror Y direction", null, symbolmirroryclick);
                u.DropDownItems.Add("Move reference", null, symbolmovereferenceclick);
                u.DropDownItems.Add("Move value", null, symbolmovevalueclick);
                u.DropDownItems.Add("Add lines to symbol", null, addlinessymbolclick);
                u.DropDownItems.Add("Reference angle", null, referenceangleclick);
                u.DropDownItems.Add("Disconnect whole symbol from track(s)", null, disconnectsymbolclick);
                ms1.Items.Add(u);
            }
            ToolStripMenuItem i, o, p;
            i = new ToolStripMenuItem("Design rules");
            i.DropDownItems.Add("Find single ended net", null, findsingleclick);
            i.DropDownItems.Add("Unconnected pin scan", null, unconnectedclick);
            i.DropDownItems.Add("Check for line ends under pins errors", null, linesunderpinsclick);
            i.DropDownItems.Add("Check for pin on pin errors", null, pinoverlapclick);
            ms1.Items.Add(i);
            o = new ToolStripMenuItem("Extra functions");
            o.DropDownItems.Add("Find netname", null, findnetname);
            ms1.Items.Add(o);
            p = new ToolStripMenuItem("Help", null, pcbcad52help);
            ms1.Items.Add(p);
            this.Controls.Add(ms1);
            //draw treelist
            treeview();
            shadowdraw(e);
        }
        /// <summary>
        /// Saves the previous-files list first, then asks about saving only when systemempty
        /// reports content. An empty drawing closes without a prompt.
        /// </summary>
        private void OnFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            savekpreviousfiles();

            int q;
            String answer = "";

            if (systemempty() == 0)
            {

                // Converting the DialogResult to a string gives its enum name, so the tests
                // compare against "Yes" and "Cancel".
                answer = Convert.ToString(System.Windows.Forms.MessageBox.Show("Save schematic ?", "Exit",
                        System.Windows.Forms.MessageBoxButtons.YesNoCancel));
                if (answer == "Yes")
                {
                    unhatchtracks();
                    unhatchtexts();
                    unhatchsymbols();
                    savecancelled = false;
                    commonsave();
                    // The user dismissed commonsave's file dialog, so the close is cancelled and
                    // nothing more is written.
                    if (savecancelled)
                    {
                        e.Cancel = true;
                        return;
                    }
                    savedeflt();
                    // Writes schematicfname one character at a time into the previous-file record
                    // under drivestring.
                    StreamWriter str = new StreamWriter(drivestring + previousfname);
                    q = 0;
                    while (q < schematicfname.Length)
                    {
                        str.Write(schematicfname[q]);
                        q++;
                    }
                    str.Close();
                    e.Cancel = false;
                }
                else if (answer == "Cancel")
                {
                    // Cancel keeps the form open. A "No" answer falls through and the form closes
                    // without saving.
                    e.Cancel = true;
                }
                else
                {
                }//no - do nothing
            }
            else
            {
            }
        }
        /// <summary>
        /// Resets the editor to an empty drawing by writing 65535 into slot 1 of each list, which
        /// is the empty state that systemempty tests.
        /// </summary>
        private void clearlot()
        {
            gridonq = 1;
            middlex = set15; middley = set15;
            trackdata[1] = 65535;
            textdata[1] = 65535;
            symboldata[1] = 65535;
            slibrary[1] = 65535;
            tlibrary[1] = 65535;
            trackmaxadd = 0;
            fixangle = 2;
            // This second assignment overrides the set15 centre set a few lines above, so
            // MIDDLELIMIT is the centre that is kept.
            middlex = MIDDLELIMIT; middley = MIDDLELIMIT;
            originx = 0; originy = 0;
            schemnamebuff = "";
            schematicfname = "";
            nexttextwidth = 10;
            nexttextangle = 0;
            nexttextsize = SCHEMNAMEBUFFLEN;
            nexttextflip = 0;
            zoom = 7;
        }
        /// <summary>
        /// Reads a schematic from schematicfname. Every section starts with a 32-bit count stored
        /// as two 16-bit words, low first, followed by that many words.
        /// </summary>
        private void commonload()
        {
            if (File.Exists(schematicfname) == false)
            {
                System.Windows.Forms.MessageBox.Show("File missing");
                System.Windows.Forms.Application.Exit();
                return;
            }
            int q, i, j;
            FileStream fs1 = new FileStream(schematicfname, FileMode.Open, FileAccess.Read);
            BinaryReader br1 = new BinaryReader(fs1);
            // Builds the count from the two words. Low 5 and high 1 give 5 + 65536 = 65541 words.
            i = (UInt16)(br1.ReadInt16());
            i += 65536 * (UInt16)(br1.ReadInt16());
            j = 1;
            //symbol
            while (j <= i)
            {
                q = (UInt16)(br1.ReadInt16());
                symboldata[j] = q;
                j++;
            }

            i = (UInt16)(br1.ReadInt16());
            i += 65536 * (UInt16)(br1.ReadInt16());
            j = 1;
            //track
            while (j <= i)
            {
                q = (UInt16)(br1.ReadInt16());
                trackdata[j] = q;
                j++;
            }

            // The junction section is read and discarded so the stream stays aligned with the text
            // section that follows.
            i = (UInt16)(br1.ReadInt16());
            i += 65536 * (UInt16)(br1.ReadInt16());
            j = 1;
            // junctions removed 09/96
            while (j <= i)
            {
                q = (UInt16)(br1.ReadInt16());
                j++;
            }

            i = (UInt16)(br1.ReadInt16());
            i += 65536 * (UInt16)(br1.ReadInt16());
            j = 1;
            //text
            while (j <= i)
            {
                q = (UInt16)(br1.ReadInt16());
                textdata[j] = q;
                j++;
            }

            i = (UInt16)(br1.ReadInt16());
            i += 65536 * (UInt16)(br1.ReadInt16());
            j = 1;
            // footprint data removed in favour of direct load later
            while (j <= i)
            {
                q = (UInt16)(br1.ReadInt16());
                j++;
            }

            // The library section is the last one and is copied into slibrary from index 1. The
            // earlier footprint section was also skipped word by word.
            i = (UInt16)(br1.ReadInt16());
            i += 65536 * (UInt16)(br1.ReadInt16());
            j = 1;
            //library data
            while (j <= i)
            {
                q = (UInt16)(br1.ReadInt16());
                slibrary[j] = q;
                j++;
            }

            br1.Close();
            fs1.Close();
            // Reference types and defaults are reloaded after every schematic load, and the
            // library is sorted before use.
            loadref(); loaddeflt();
            sortslibrary();
            numberofitems = -1; //pull out of library
        }

        /// <summary>
        /// Returns 1 only when the track, text and symbol lists all start with 65535, and 0
        /// otherwise. The library is not checked.
        /// </summary>
        private int systemempty()
        {
            int result = 0;
            if (trackdata[1] != 65535)
            {
                goto l0;
            }
            if (textdata[1] != 65535)
            {
                goto l0;
            }
            if (symboldata[1] != 65535)
            {
                goto l0;
            }
            result = 1;
        l0:
            return result;
        }
        /// <summary>
        /// Chooses a zoom and centre that fit everything: it takes the bounding box of all track
        /// points, symbol origins and text origins, then finds a zoom for each axis.
        /// </summary>
        private void adjustzoom()
        {
            zoom = 7;
            //convert to db1 coords and find edges on coord levels
            int q;
            q = 1;
            // Starting min at UPPERLIMIT and max at LOWERLIMIT lets the first coordinate seen set
            // both ends. With no content the box stays inverted and the centre becomes the
            // midpoint of the two limits.
            x1 = UPPERLIMIT; x2 = LOWERLIMIT; y1 = UPPERLIMIT; y2 = LOWERLIMIT;
            while (trackdata[q] != 65535)
            {
                // Walks nets the same way redraw7 does: a 16-word header, 9-word points up to
                // reset0, then one step past the reset0 word.
                q += 16;   //skip first track address
                while (trackdata[q] != reset0)
                { //get dio and do a track
                    if (trackdata[q] < x1) x1 = trackdata[q];
                    if (trackdata[q + 1] < y1) y1 = trackdata[q + 1];
                    if (trackdata[q] > x2) x2 = trackdata[q];
                    if (trackdata[q + 1] > y2) y2 = trackdata[q + 1];
                    q += 9;
                }
                q++;
            }
            //symbols
            q = 1;
            while (symboldata[q] != 65535)
            {
                if (symboldata[q] < x1) x1 = symboldata[q];
                if (symboldata[q + 1] < y1) y1 = symboldata[q + 1];
                if (symboldata[q] > x2) x2 = symboldata[q];
                if (symboldata[q + 1] > y2) y2 = symboldata[q + 1];
                // A symbol entry is 12 fixed words, two variable-length runs passed by
                // symboldatapast255, and one more word.
                q += 12;
                q = symboldatapast255(q);
                q = symboldatapast255(q);
                q++;
            }
            //text
            q = 1;
            while (textdata[q] != 65535)
            {
                if (textdata[q] < x1) x1 = textdata[q];
                if (textdata[q + 1] < y1) y1 = textdata[q + 1];
                if (textdata[q] > x2) x2 = textdata[q];
                if (textdata[q + 1] > y2) y2 = textdata[q + 1];
                q = q + 6;
                q = textdatapast255(q);
            }
            int u, v;
            u = 1;
            zoom = 1;
            // Takes the smallest zoom from 1 to 7 whose mpyzoom of the form width exceeds the x
            // extent. If no level fits, u stays 1.
            while (zoom <= 7)
                if (mpyzoom(this.Width) > Math.Abs(x2 - x1)) { u = zoom; break; } else zoom++;
            v = 1;
            zoom = 1;
            while (zoom <= 7)
                if (mpyzoom(this.Height) > Math.Abs(y2 - y1)) { v = zoom; break; } else zoom++;
            // The final zoom is the larger of the two axis results, so both axes fit when a level
            // was found for each.
            zoom = v;
            if (u > zoom) zoom = u;
            // Centre is the midpoint of the box: x1 10000 and x2 20000 give middlex 15000.
            middlex = (x2 - x1) / 2 + x1;
            middley = (y2 - y1) / 2 + y1;
        }
        /// <summary>
        /// Asks for a file name and writes the six sections in the order commonload reads them,
        /// then saves defaults and the previous-file record.
        /// </summary>
        private void commonsave()
        {
        l0:
            //handle option of saving in the default dir schematics
            int q, i, j;
            SaveFileDialog dlg1 = new SaveFileDialog();
            dlg1.InitialDirectory = drivestring + "pcbcad52\\";
            dlg1.Filter = "Schematic files |*.sch";
            dlg1.FileName = schematicfname;
            // A dismissed dialog sets savecancelled and returns before any file is opened, so
            // nothing is written.
            if (Convert.ToString(dlg1.ShowDialog()) != "OK") { savecancelled = true; return; }
            schematicfname = dlg1.FileName;
            //save with given fname
            if (getfileextension(schematicfname) != ".sch") goto l0;
            // FileMode.Create truncates an existing file of the same name.
            FileStream fs1 = new FileStream(schematicfname, FileMode.Create, FileAccess.Write);
            BinaryWriter br1 = new BinaryWriter(fs1);
            //calc total symbol data required
            q = 1;
            while (symboldata[q] != 65535) q = fulldioversymbol(q);
            // q is one past the terminator index, and words 1 through q are written. For an empty
            // list the count is 2, covering the 65535 in slot 1 and the word after it.
            q++;
            i = q & 65535; br1.Write((UInt16)i);
            i = q / 65536 & 65535; br1.Write((UInt16)i);
            j = 1;
            while (j <= q)
            {
                i = symboldata[j];
                br1.Write((UInt16)i);
                j++;
            }
            // Tracks are counted by scanning word by word to the first 65535, not net by net.
            q = 1;
            while (trackdata[q] != 65535) q++;
            q += 1;
            i = q & 65535; br1.Write((UInt16)i);
            i = q / 65536 & 65535; br1.Write((UInt16)i);
            j = 1;
            //write full data
            while (j <= q)
            {
                i = trackdata[j];
                br1.Write((UInt16)i);
                j++;
            }
            //write empty junction data
            j = 1;
            // The junction section is written as count 1 (low 1, high 0) followed by a single
            // 65535, which commonload reads and discards.
            i = j & 65535; br1.Write((UInt16)i);
            i = j / 65536 & 65535; br1.Write((UInt16)i);
            i = 65535; br1.Write((UInt16)i);
            q = 1;
            //text data
            while (textdata[q] != 65535)
            {
                q += 6;
                q = textdatapast255(q);
            }
            q += 1;
            i = q & 65535; br1.Write((UInt16)i);
            i = q / 65536 & 65535; br1.Write((UInt16)i);
            j = 1;
            //write full data
            while (j <= q)
            {
                i = textdata[j];
                br1.Write((UInt16)i);
                j++;
            }
            //write empty foot print buffer
            j = 1;
            i = j & 65535; br1.Write((UInt16)i);
            i = j / 65536 & 65535; br1.Write((UInt16)i);
            i = 65535; br1.Write((UInt16)i);
            // The library length is found by stepping whole entries with fulldioverschem up to the
            // 65535 end mark.
            q = 1;
            //schematic library data
            while (slibrary[q] != 65535) q = fulldioverschem(q);
            q += 1;
            i = q & 65535; br1.Write((UInt16)i);
            i = q / 65536 & 65535; br1.Write((UInt16)i);
            j = 1;
            while (j <= q)
            {
                i = slibrary[j];
                br1.Write((UInt16)i);
                j++;
            }
            br1.Close();
            fs1.Close();
            savedeflt();
            StreamWriter str = new StreamWriter(drivestring + previousfname);
            q = 0;
            while (q < schematicfname.Length)
            {
                str.Write(schematicfname[q]);
                q++;
            }
            str.Close();
        }
        /// <summary>
        /// Returns the smallest ax from 1 upward that no symbol uses together with bx, matching
        /// word 8 against bx and word 7 against ax.
        /// </summary>
        private int GETUNIQUESYMBOLREFDX(int bx)
        {
            int di, ax;
            ax = 1;
        loop1:
            di = 1;
            while (symboldata[di] != 65535)
            {
                if (bx != symboldata[di + 8]) goto is0;
                if (ax != symboldata[di + 7]) goto is0;
                // A clash raises ax and restarts the scan from the first symbol. Entries holding
                // (bx, 1) and (bx, 2) therefore give 3.
                ax++;
                goto loop1;
            is0:
                di = fulldioversymbol(di);
            }
            return ax;
        }
        /// <summary>
        /// Renumbers nets from mergetrackaddress to the end: on each point whose word 3 low byte
        /// equals bx and whose word 4 equals ax, word 4 becomes dx.
        /// </summary>
        private void redotrackref(int ax, int bx, int dx)
        {
            int cx, si;
            //net renumber routine for merging schematics
            si = mergetrackaddress;
        loop4:
            cx = trackdata[si];
            // A 65535 in a header slot ends the track list.
            if (cx == 65535) return;	//quit if there are no more nets
            si = si + 16;		//skip track address

        loop5:
            cx = trackdata[si + 3] & 255;	//byte show the net assignment
            // Points on other nets are left as they are, and only word 4 of a matching point is
            // changed.
            if (cx != bx) goto datareset;
            if (ax == trackdata[si + 4]) trackdata[si + 4] = dx;
        datareset:
            si = si + 9;  //then the full terminator dio
            cx = trackdata[si];
            if (cx != reset0) goto loop5;
            // After the last point, reset0 is stepped over, so si lands on the next net header.
            si = si + 1;  //skip the reset
            goto loop4;
        }
        /// <summary>
        /// Removes library entries whose key repeats another entry's key, then rescans from the
        /// start after each removal until no two keys match.
        /// </summary>
        private void removedoublesymbols()
        {
        restart:
            // For X = 1 to data length - 2 step 3
            int i, j, k, l, v;
            i = 1;
        l1: if (slibrary[i] == 65535) return;
            // For Y = 1 to data length - 2 step 3
            j = 1;
        loop5_2: if (slibrary[j] == 65535) goto endsearch4;
            // If X = Y   GOTONEXT
            k = i + SCHDEFDATAWIDTH; //start dio
            l = j + SCHDEFDATAWIDTH; //start dio
            // k and l are equal only when i and j are the same entry, which must not match itself.
            if (k == l) goto loop5_1;
            // PART1 = TRUE
            // For Z = 1 to 25
        loop5:
            if (slibrary[k] != slibrary[l]) goto loop5_1;
            v = slibrary[k];
            k = k + 1;
            l = l + 1;
            if (v != 255) goto loop5;
            //finished part1 ok
            i = j;
            //now copy back all from ypos found all after xpos
            i = fulldioverschem(i);
        loop7_2:
            if (slibrary[i] == 65535) goto be0;
        // Each moved entry is copied in its own layout: SCHDEFDATAWIDTH header words, a run ending
        // in 255, and a run ending in 65535.
        loop7_0:
            for (int count = 1; count <= SCHDEFDATAWIDTH; ++count)
            {
                slibrary[j] = slibrary[i];
                i = i + 1;
                j = j + 1;
            }
        loop7:
            l = slibrary[i];
            slibrary[j] = l;
            i = i + 1;
            j = j + 1;
            if (l != 255) goto loop7;
        loop3:
            l = slibrary[i];
            slibrary[j] = l;
            i = i + 1;
            j = j + 1;
            if (l != 65535) goto loop3;
        // The following sections each end with 65535: 6-word groups with a 255-ended run, plain
        // 6-word groups, 10-word groups with a 255-ended run, single words, and 3-word groups.
        b1:
            if (slibrary[i] == 65535) goto b4;
            for (k = 1; k <= 6; k++)
            {
                slibrary[j] = slibrary[i];
                i = i + 1;
                j = j + 1;
            }
        b3:
            l = slibrary[i];
            slibrary[j] = l;
            i = i + 1;
            j = j + 1;
            if (l != 255) goto b3;
            goto b1;
        b4:
            slibrary[j] = 65535;
            i = i + 1;
            j = j + 1;
        b5:
            if (slibrary[i] == 65535) goto b6;
            for (k = 1; k <= 6; k++)
            {
                slibrary[j] = slibrary[i];
                i = i + 1;
                j = j + 1;
            }
            goto b5;
        b6:
            slibrary[j] = 65535;
            i = i + 1;
            j = j + 1;
        b7:
            if (slibrary[i] == 65535) goto b8;
            for (k = 1; k <= 10; k++)
            {
                slibrary[j] = slibrary[i];
                i = i + 1;
                j = j + 1;
            }
        b9:
            l = slibrary[i];
            slibrary[j] = l;
            i = i + 1;
            j = j + 1;
            if (l != 255) goto b9;
            goto b7;
        b8:
            slibrary[j] = 65535;
            i = i + 1;
            j = j + 1;
        b10:
            if (slibrary[i] == 65535) goto b11;
            for (k = 1; k <= 1; k++)
            {
                slibrary[j] = slibrary[i];
                i = i + 1;
                j = j + 1;
            }
            goto b10;
        b11:
            slibrary[j] = 65535;
            i = i + 1;
            j = j + 1;
        b12:
            if (slibrary[i] == 65535) goto b13;
            for (k = 1; k <= 3; k++)
            {
                slibrary[j] = slibrary[i];
                i = i + 1;
                j = j + 1;
            }
            goto b12;
        b13:
            slibrary[j] = 65535;
            i = i + 1;
            j = j + 1;
            goto loop7_1;
        // One more word is copied. If it is reset0, the next position is checked for the list end,
        // otherwise copying continues with another header.
        loop7_1:
            slibrary[j] = slibrary[i];
            i = i + 1;
            j = j + 1;
            if (slibrary[i - 1] != reset0) goto loop7_0;
            goto loop7_2;
        be0:
            slibrary[j] = 65535;
            // The shortened list is closed with 65535 and the search starts again from the first
            // entry, because the positions after j have all moved.
            goto restart;

        // No match with entry j, so the next j is tried. When j reaches the end, the outer step
        // moves i to the next entry.
        loop5_1:
            j = fulldioverschem(j);
            goto loop5_2;
        endsearch4:
            i = fulldioverschem(i);
            goto l1;
        }
        /// <summary>
        /// Draws a yellow cross at the relative origin with arms mpyzoom(SCHEMNAMEBUFFLEN) long on
        /// each side and line width mpyzoom(4), so it scales with the zoom.
        /// </summary>
        private void redrawdisplayorigin(PaintEventArgs e)
        {
            int q;
            int sz = mpyzoom(4);
            q = mpyzoom(SCHEMNAMEBUFFLEN);
            drawline(originx + q, originy, originx - q, originy, sz, Brushes.Yellow, e);
            drawline(originx, originy + q, originx, originy - q, sz, Brushes.Yellow, e);
        }

    }
}
