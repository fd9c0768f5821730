/*
 * Turns keystrokes and right-click menus into schematic editing commands for the Form1 window,
 * choosing which commands apply from the current value of mode. keydown2 and cms_Opening route to
 * the same handler methods, so a command gives the same result from the keyboard or from the menu.
 * The handlers work on flat integer arrays (trackdata, textdata, symboldata) whose whole list ends
 * at a 65535 entry, where nets end at reset0 and a first track record is flagged with reset1. They
 * keep the current item in trackmaxadd or symbolmaxadd, and most of them set a new mode and status
 * text and leave the rest to a later mouse click. Track edits call copymaintozero before changing
 * trackdata, then settrackoriginxy, trackinfo and redraw.
 */
using System;
using System.Drawing.Printing;
using System.IO.Ports;
using System.Windows.Forms;

namespace schemen52
{
    /// <summary>
    /// Summary description for Form1.
    /// </summary>
    public partial class Form1 : System.Windows.Forms.Form
    {
        private void cms_Opening(object sender)
        {
            // A fresh menu is built on every call and then assigned to the form. Its items depend
            // only on mode at that moment, so the menu always matches the commands keydown2
            // accepts in the same mode.
            var cms = new ContextMenuStrip();
            var cms2 = new ContextMenuStrip();
            cms.Items.Clear();
            cms.Items.Add("No options");

            // Each block below is tied to one mode value. A mode that none of these tests match
            // gives a menu with no items.
            if (mode == 0)
            {
                // The header entry has no click handler, so choosing it does nothing.
                cms2.Items.Add("*** Main Menu ***");
                cms2.Items.Add("F1 Edit line", null, f1editlineclick);
                cms2.Items.Add("F2 New line", null, f2newlineclick);
                cms2.Items.Add("F5 Edit text", null, f3edittextclick);
                cms2.Items.Add("F6 New text", null, f4newtextclick);
                cms2.Items.Add("F7 Edit symbol", null, f5editsymbolclick);
                cms2.Items.Add("F8 New symbol", null, f6newsymbolclick);
                cms2.Items.Add("New symbol from already used list", null, newsymbolfromclick);
                cms2.Items.Add("F9 Blockmode", null, f7blockmodeclick);
                cms2.Items.Add("Locate symbol", null, f8locatesymbolclick);
                cms2.Items.Add("Clear schematic", null, clearschclick);
                cms2.Items.Add("Find single ended net", null, findsingleclick);
                cms2.Items.Add("Unconnected pin scan", null, unconnectedclick);
            }
            if (mode == 3)
            {
                // These handlers move along or change the net at trackmaxadd, so they are offered
                // only while a track is being edited in mode 3.
                cms2.Items.Add("*** Edit track ***");
                cms2.Items.Add("Tag angle", null, tracktagangleclick);
                cms2.Items.Add("Back", null, trackbackclick);
                cms2.Items.Add("Current", null, trackcurrclick);
                cms2.Items.Add("Delete segment", null, trackdelclick);
                cms2.Items.Add("Tag on/off", null, tracktagclick);
                cms2.Items.Add("Home", null, trackhomeclick);
                cms2.Items.Add("Invert", null, trackinvertclick);
                cms2.Items.Add("Kill whole line", null, trackkillclick);
                cms2.Items.Add("Next", null, tracknextclick);
                cms2.Items.Add("Repeat", null, trackrepeatclick);
                cms2.Items.Add("Repeat and increment net number", null, trackrepeat2click);
                cms2.Items.Add("Repeat and decrement net number", null, trackrepeat3click);
                cms2.Items.Add("Line name", null, tracklinenameclick);
            }
            if (mode == 5)
            {
                cms2.Items.Add("*** Edit text ***");
                cms2.Items.Add("Attributes", null, textattrclick);
                cms2.Items.Add("Current", null, textcurrclick);
                cms2.Items.Add("Delete", null, textdelclick);
                cms2.Items.Add("Flip", null, textflipclick);
                cms2.Items.Add("Move", null, textmoveclick);
                cms2.Items.Add("Repeat", null, textrepeatclick);
            }
            if (mode == 8)
            {
                cms2.Items.Add("*** Blockmode ***");
                cms2.Items.Add("Rotate anti-clockwise", null, blockanticlick);
                cms2.Items.Add("Current", null, blockcurrclick);
                cms2.Items.Add("Erase", null, blockeraseclick);
                cms2.Items.Add("Rotate clockwise", null, blockclockclick);
                cms2.Items.Add("Set origin", null, blockorgclick);
                cms2.Items.Add("Print", null, blockprintclick);
                cms2.Items.Add("Repeat", null, blockrepeatclick);
                cms2.Items.Add("Shift", null, blockshiftclick);
            }
            if (mode == mode_editsymbol)
            {
                cms2.Items.Add("*** Edit symbol ***");
                cms2.Items.Add("Angle", null, SYMBOLANGLEclick);
                cms2.Items.Add("Current", null, symbolcurrclick);
                cms2.Items.Add("Delete", null, symboldelclick);
                cms2.Items.Add("Mirror x", null, symbolmirrorxclick);
                cms2.Items.Add("Move", null, symbolmoveclick);
                cms2.Items.Add("Reference number", null, symbolrefnumberclick);
                cms2.Items.Add("Repeat", null, symbolrepeatclick);
                cms2.Items.Add("Pin swap", null, symbolpinswapclick);
                cms2.Items.Add("Update symbol", null, symbolupdateclick);
                cms2.Items.Add("Update all symbols", null, allsymbolupdateclick);
                cms2.Items.Add("Value", null, symbolvalueclick);
                cms2.Items.Add("Mirror y", null, symbolmirroryclick);
                cms2.Items.Add("Move reference", null, symbolmovereferenceclick);
                cms2.Items.Add("Move value", null, symbolmovevalueclick);
                cms2.Items.Add("Add lines to symbol", null, addlinessymbolclick);
                cms2.Items.Add("Reference angle", null, referenceangleclick);
                cms2.Items.Add("Disconnect whole symbol from track(s)", null, disconnectsymbolclick);
            }
            // Setting the form's ContextMenuStrip replaces the menu built on the previous call.
            ContextMenuStrip = cms2;
        }

        /// <summary>
        /// Handles the key presses.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs" /> instance containing the event data.</param>
        private void keydown2(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Ctrl+Z and Ctrl+Y are tested first, so with Control held these letters never reach
            // the plain Z zoom branch further down.
            if (e.KeyCode == Keys.Z && (Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                controlzrestore();
            }
            else if (e.KeyCode == Keys.Y && (Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                controlyrestore();
            }
            else if (e.KeyCode == Keys.Escape && mode != 0)
            {
                // Escape returns to mode 0 only when some other mode is active. In mode 0 the key
                // falls through to the final else.
                changefunction0();
                redraw();
            }
            else if (e.KeyCode == Keys.F1)
            {
                // F1 Edit line.
                f1editlineclick(sender, e);
            }
            else if (e.KeyCode == Keys.F2)
            {
                // F2 New line.
                f2newlineclick(sender, e);
            }
            else if (e.KeyCode == Keys.F5)
            {
                // F5 Edit text.
                f3edittextclick(sender, e);
            }
            else if (e.KeyCode == Keys.F6)
            {
                // F6 New text.
                f4newtextclick(sender, e);
            }
            else if (e.KeyCode == Keys.F7)
            {
                // F7 edit symbol.
                f5editsymbolclick(sender, e);
            }
            else if (e.KeyCode == Keys.F8)
            {
                // F8 new symbol.
                f6newsymbolclick(sender, e);
            }
            else if (e.KeyCode == Keys.F9)
            {
                // F9 Blockmode.
                f7blockmodeclick(sender, e);
            }
            else if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Left || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                // Arrow keys pan by a quarter of the client area, scaled by mpyzoom. For example,
                // with ClientWidth 800, Right adds mpyzoom(200) to middlex. Diagonal movement
                // needs two key presses, because each event carries a single KeyCode.
                var tempx = middlex;
                var tempy = middley;
                if (e.KeyCode == Keys.Right)
                {
                    tempx = middlex + mpyzoom(ClientWidth / 4);
                }
                if (e.KeyCode == Keys.Left)
                {
                    tempx = middlex - mpyzoom(ClientWidth / 4);
                }
                if (e.KeyCode == Keys.Down)
                {
                    tempy = middley + mpyzoom(ClientHeight / 4);
                }
                if (e.KeyCode == Keys.Up)
                {
                    tempy = middley - mpyzoom(ClientHeight / 4);
                }

                // The new centre is clamped to LOWERLIMIT..UPPERLIMIT on each axis, so repeated
                // panning stops at the edge of the drawing area.
                if (tempx > UPPERLIMIT)
                {
                    tempx = UPPERLIMIT;
                }
                if (tempx < LOWERLIMIT)
                {
                    tempx = LOWERLIMIT;
                }
                if (tempy > UPPERLIMIT)
                {
                    tempy = UPPERLIMIT;
                }
                if (tempy < LOWERLIMIT)
                {
                    tempy = LOWERLIMIT;
                }
                // Redraw happens only when the clamped centre actually moved, so pressing an arrow
                // while already at a limit does no drawing.
                if (middlex != tempx || middley != tempy)
                {
                    middlex = tempx;
                    middley = tempy;
                    redraw();
                }
            }
            else if (e.KeyCode == Keys.Z && zoom != 1)
            {
                // Zoom stays in the range 1..7. Z at zoom 1 or U at zoom 7 fails its test and
                // continues down the chain to the final else.
                zoom--;
                redraw();
            }
            else if (e.KeyCode == Keys.U && zoom != 7)
            {
                zoom++;
                redraw();
            }
            else if (e.KeyCode == Keys.D1)
            {
                // The number keys 1 to 7 jump straight to that zoom level, whatever the current
                // mode.
                zoom = 1;
                redraw();
            }
            else if (e.KeyCode == Keys.D2)
            {
                zoom = 2;
                redraw();
            }
            else if (e.KeyCode == Keys.D3)
            {
                zoom = 3;
                redraw();
            }
            else if (e.KeyCode == Keys.D4)
            {
                zoom = 4;
                redraw();
            }
            else if (e.KeyCode == Keys.D5)
            {
                zoom = 5;
                redraw();
            }
            else if (e.KeyCode == Keys.D6)
            {
                zoom = 6;
                redraw();
            }

            else if (e.KeyCode == Keys.D7)
            {
                zoom = 7;
                redraw();
            }

            // Track.
            else if (mode == 3 && e.KeyCode == Keys.A)
            {
                // From here on each letter is tested together with mode. The same letter therefore
                // runs different commands in track, text, block and symbol modes, and does nothing
                // in a mode with no matching entry.
                tracktagangleclick(sender, e);
            }
            else if (mode == 3 && e.KeyCode == Keys.B)
            {
                trackbackclick(sender, e);
            }
            else if (mode == 3 && e.KeyCode == Keys.C)
            {
                trackcurrclick(sender, e);
            }
            else if (mode == 3 && (e.KeyCode == Keys.D || e.KeyCode == Keys.Delete))
            {
                trackdelclick(sender, e);
            }
            else if (mode == 3 && (e.KeyCode == Keys.E || e.KeyCode == Keys.End))
            {
                // E or End jumps to the last record of the net. This command has no matching
                // context-menu item.
                trackendclick(sender, e);
            }
            else if (mode == 3 && e.KeyCode == Keys.G)
            {
                tracktagclick(sender, e);
            }
            else if (mode == 3 && (e.KeyCode == Keys.H || e.KeyCode == Keys.Home))
            {
                trackhomeclick(sender, e);
            }
            else if (mode == 3 && e.KeyCode == Keys.I)
            {
                trackinvertclick(sender, e);
            }
            else if (mode == 3 && e.KeyCode == Keys.K)
            {
                trackkillclick(sender, e);
            }
            else if (mode == 3 && e.KeyCode == Keys.N)
            {
                tracknextclick(sender, e);
            }
            else if (mode == 3 && e.KeyCode == Keys.R)
            {
                trackrepeatclick(sender, e);
            }
            else if (mode == 3 && e.KeyCode == Keys.S)
            {
                trackrepeat2click(sender, e);
            }
            else if (mode == 3 && e.KeyCode == Keys.T)
            {
                trackrepeat3click(sender, e);
            }
            else if (mode == 3 && e.KeyCode == Keys.X)
            {
                tracklinenameclick(sender, e);
            }

            // Text.
            else if (mode == 5 && e.KeyCode == Keys.A)
            {
                textattrclick(sender, e);
            }
            else if (mode == 5 && e.KeyCode == Keys.C)
            {
                textcurrclick(sender, e);
            }
            else if (mode == 5 && (e.KeyCode == Keys.D || e.KeyCode == Keys.Delete))
            {
                textdelclick(sender, e);
            }
            else if (mode == 5 && e.KeyCode == Keys.F)
            {
                textflipclick(sender, e);
            }
            else if (mode == 5 && e.KeyCode == Keys.M)
            {
                textmoveclick(sender, e);
            }
            else if (mode == 5 && e.KeyCode == Keys.R)
            {
                textrepeatclick(sender, e);
            }

            // Blockmode.
            else if (mode == 8 && e.KeyCode == Keys.A)
            {
                blockanticlick(sender, e);
            }
            else if (mode == 8 && e.KeyCode == Keys.C)
            {
                blockcurrclick(sender, e);
            }
            else if (mode == 8 && e.KeyCode == Keys.E)
            {
                // In block mode both E and Delete erase the block.
                blockeraseclick(sender, e);
            }
            else if (mode == 8 && e.KeyCode == Keys.Delete)
            {
                blockeraseclick(sender, e);
            }
            else if (mode == 8 && e.KeyCode == Keys.L)
            {
                blockclockclick(sender, e);
            }
            else if (mode == 8 && e.KeyCode == Keys.O)
            {
                blockorgclick(sender, e);
            }
            else if (mode == 8 && e.KeyCode == Keys.P)
            {
                blockprintclick(sender, e);
            }
            else if (mode == 8 && e.KeyCode == Keys.R)
            {
                blockrepeatclick(sender, e);
            }
            else if (mode == 8 && e.KeyCode == Keys.S)
            {
                blockshiftclick(sender, e);
            }

            // Symbol.
            else if (mode == mode_editsymbol && e.KeyCode == Keys.A)
            {
                SYMBOLANGLEclick(sender, e);
            }
            else if (mode == mode_editsymbol && e.KeyCode == Keys.C)
            {
                symbolcurrclick(sender, e);
            }
            else if (mode == mode_editsymbol && (e.KeyCode == Keys.D || e.KeyCode == Keys.Delete))
            {
                symboldelclick(sender, e);
            }
            else if (mode == mode_editsymbol && e.KeyCode == Keys.I)
            {
                symbolmirrorxclick(sender, e);
            }
            else if (mode == mode_editsymbol && e.KeyCode == Keys.M)
            {
                symbolmoveclick(sender, e);
            }
            else if (mode == mode_editsymbol && e.KeyCode == Keys.N)
            {
                symbolrefnumberclick(sender, e);
            }
            else if (mode == mode_editsymbol && e.KeyCode == Keys.R)
            {
                symbolrepeatclick(sender, e);
            }
            else if (mode == mode_editsymbol && e.KeyCode == Keys.S)
            {
                symbolpinswapclick(sender, e);
            }
            else if (mode == mode_editsymbol && e.KeyCode == Keys.T)
            {
                symbolupdateclick(sender, e);
            }
            else if (mode == mode_editsymbol && e.KeyCode == Keys.V)
            {
                symbolvalueclick(sender, e);
            }
            else if (mode == mode_editsymbol && e.KeyCode == Keys.Y)
            {
                symbolmirroryclick(sender, e);
            }

            else
            {
                // Any key that matched no branch lands here, sets Handled, and clears mouser.
                // Every handled command falls out of the chain to set mouser to 1.
                e.Handled = true;
                mouser = 0;
                return;
            }
            mouser = 1;
        }

        // the main functions.

        /// <summary>
        /// Event handler for the Edit line option.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void f1editlineclick(object sender, EventArgs e)
        {
            // trackdata[1] holding 65535 means the track list ends at its first slot, so no net
            // exists.
            if (trackdata[1] == 65535)
            {
                MessageBox.Show("No line to Edit !", "Edit line");
                Focus();
            }
            else
            {
                // mode is read before changefunction0 runs, so the next mode depends on what the
                // user was doing when they asked. From track editing (3) it goes to
                // mode_findedittrack2, otherwise to 10.
                var tempmode = mode;
                changefunction0();
                if (tempmode == 3)
                    mode = mode_findedittrack2;
                else
                    mode = 10;

                // The edit itself starts later, when the left mouse button is pressed in the mode
                // set above.
                statusbar1str = "Move cursor to line to edit then press left mouse button.";
                sb1update();
            }
        }

        private void f2newlineclick(object sender, EventArgs e)
        {
            changefunction0();
            // mmu must return 1 for a new line to go ahead. Any other result shows the message and
            // leaves the handler, with mode still as changefunction0 left it.
            if (mmu(mode_keyreader, 1) != 1)
            {
                MessageBox.Show("No room for new line.", "New line.");
                return;
            }
            mode = 1;
            statusbar1str = "New line. Move cursor to start position then click.";
            sb1update();
        }

        /// <summary>
        /// Event handler for the Edit text option.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void f3edittextclick(object sender, EventArgs e)
        {
            changefunction0();
            // textdata[1] holding 65535 means the text list is empty.
            if (textdata[1] == 65535)
            {
                MessageBox.Show("No text to edit.", "Edit Text");
                Focus();
            }
            else
            {
                mode = mode_findtext;
                statusbar1str = "Move cursor to position then click left mouse button.";
                sb1update();
            }
        }

        /// <summary>
        /// Event handler for the New text option.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void f4newtextclick(object sender, EventArgs e)
        {
            changefunction0();

            statusbar1str = "New Text. Move cursor to position then click left mouse button.";
            // Entering mode 26 places the new text at the next left click.
            mode = 26;
            sb1update();
        }

        /// <summary>
        /// Event handler for the Edit symbol option.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void f5editsymbolclick(object sender, EventArgs e)
        {
            // When a symbol is already being edited, the no-redraw variant is used to leave that
            // mode.
            if (mode == mode_editsymbol)
                changefunction0noredraw();
            else
                changefunction0();
            // symboldata[1] holding 65535 means no symbols have been placed.
            if (symboldata[1] == 65535)
            {
                MessageBox.Show("No symbol to edit.", "Edit Symbol.");
                Focus();
            }
            else
            {
                statusbar1str = "Move cursor to symbol to edit then click left mouse button.";
                mode = mode_findsymbol;
                sb1update();
            }
        }

        /// <summary>
        /// Event handler for the New symbol option.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void f6newsymbolclick(object sender, EventArgs e)
        {
            changefunction0();
            statusbar1str = "Move cursor to position then click left mouse button.";
            mode = mode_newsymbol;
            sb1update();
        }

        /// <summary>
        /// Event handler for the Blockmode option.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void f7blockmodeclick(object sender, EventArgs e)
        {
            changefunction0();
            // Block selection starts in mode_blockmode1, which waits for the first corner click.
            mode = mode_blockmode1;
            statusbar1str = "Move cursor to corner of block then press and release left mouse button.";
            sb1update();
        }

        /// <summary>
        /// Event handler for the Locate symbol option.
        /// 
        /// Displays a dialog with a list of component types and a numeric indentifier.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void f8locatesymbolclick(object sender, EventArgs e)
        {
            // The loop below shows the dialog again after a bad number or a missing type choice.
            // Only Cancel (dr == 0) or a valid entry ends it.
            changefunction0();

            int di;
            int refnumber;
            int reftype;
            int x;
            int y;
            while (true)
            {
                var fm16 = new Form16();
                // The reference number defaults to 1 and is preselected, so typing a number
                // replaces it.
                fm16.textBox1.Text = "1";
                fm16.textBox1.Focus();
                fm16.textBox1.SelectAll();

                y = 0;
                // reftypes holds 26 names, each in its own 8-entry slot and ended by 255. The list
                // index of a name therefore equals its type code. For example, the third list
                // entry starts at reftypes[16] and has type 2.
                for (x = 1; x <= 26; x++)
                {
                    var str2 = "";
                    di = y;
                    while (reftypes[di] != 255)
                    {
                        // convert each item from unicode to a string
                        str2 = str2 + ((char)reftypes[di]);
                        di += 1;
                    }
                    // 8 entries per page, point to start of next page.
                    y += 8;
                    fm16.listBox1.Items.Add(str2);
                }
                // The first type is preselected, so SelectedIndex is normally 0 or more when the
                // dialog closes.
                fm16.listBox1.SelectedIndex = 0;
                fm16.ShowDialog();
                if (fm16.dr == 0)
                {
                    return;
                }
                try
                {
                    // get the reference number
                    refnumber = Convert.ToInt32(fm16.textBox1.Text);
                }
                catch
                {
                    MessageBox.Show("Bad number.");
                    continue;
                }
                // get the reference designator type
                reftype = fm16.listBox1.SelectedIndex;
                if (reftype >= 0)
                {
                    // the user made a selection
                    break;
                }
                MessageBox.Show("You must select a reference type.");
            }
            // The symbol list starts at index 1. Within an entry, +0/+1 hold the position, +7 the
            // reference number and +8 the type code. The first entry matching both type and number
            // is taken.
            y = 1;
            while (symboldata[y] != 65535)
            {
                if (reftype == symboldata[y + 8] && symboldata[y + 7] == refnumber)
                {
                    // found a matching symbol
                    symbolmaxadd = y;
                    // On a match the view centres on the symbol at zoom 3, and the form switches
                    // to symbol editing with symbolmaxadd pointing at the entry.
                    mode = mode_editsymbol;
                    zoom = 3;
                    middlex = symboldata[y];
                    middley = symboldata[y + 1];
                    symboloriginxy();
                    statusbar1str = "Edit Symbol";
                    symbolinfo();
                    unhatchsymbols();

                    // find the start of the symbol entry that holds symbolmaxadd and hatch it.
                    var minyvar = 1;
                    x = 1;
                    var found = false;
                    while (!found)
                    {
                        if (symboldata[x] == 65535)
                        {
                            MessageBox.Show("Error at find symbol");
                            Application.Exit();
                        }
                        minyvar = x;
                        while (true)
                        {
                            if (x == symbolmaxadd)
                            {
                                found = true;
                                break;
                            }

                            x = dioversubsymbol(x);

                            if (symboldata[x - 1] == reset0)
                            {
                                break;
                            }
                        }
                    }

                    // ORing set13 into the third word of the found entry marks it. unhatchsymbols
                    // ran just before, so only this symbol carries the mark.
                    symboldata[minyvar + 2] = symboldata[minyvar + 2] | set13;
                    symboloriginxy();
                    redraw();
                    return;
                }
                // fulldioversymbol returns the index of the next symbol entry. If the 65535 end is
                // reached without a match, the message below is shown.
                y = fulldioversymbol(y);
            }

            MessageBox.Show("Cant find component.", "Locate component.");
        }

        /// <summary>
        /// Event handler for the Clear schematic option.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clearschclick(object sender, EventArgs e)
        {
            changefunction0();
            if (systemempty() == 1)
            {
                return;
            }
            var fm4 = new Form4();
            fm4.ShowDialog();
            if (fm4.dr == 0)
            {
                return;
            }
            clearlot();
            resetcontrolz();
            redraw();
        }

        /// <summary>
        /// Event handler for the current status option.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void statusclick(object sender, EventArgs e)
        {
            // Each count below walks its list to the 65535 end. The percentage is the terminator's
            // index times 100, divided by 750000 with integer division. For example, an end index
            // of 75001 gives 7500100 / 750000 = 10%.
            changefunction0();

            // line
            int i;
            int numsegs = 0;
            i = 1;
            // A net is 16 name entries, then 9-entry records, then one reset0 entry. numsegs drops
            // by one per net and rises by one per record, so each net adds its record count minus
            // one. A net with 3 records adds 2.
            while (trackdata[i] != 65535)
            {
                i += 16; // next net
                numsegs--;
                while (trackdata[i] != reset0)
                {
                    i += 9;
                    numsegs++;
                }
                i += 1;
            }

            i = 1;
            // This pass only finds the index of the track terminator, which the percentage below
            // uses.
            while (trackdata[i] != 65535)
            {
                i += 1;
            }
            i *= 100;
            i /= 750000;
            var result = "Line segments used = ";
            result = result + Convert.ToString(i) + "% ";
            result = result + " (" + Convert.ToString(numsegs) + ")";

            numsegs = 0;
            i = 1;
            // A text item is 6 fixed entries followed by a string that textdatapast255 skips over.
            // numsegs counts items.
            while (textdata[i] != 65535)
            {
                i += 6;
                i = textdatapast255(i);
                numsegs++;
            }
            i = 1;
            while (textdata[i] != 65535)
            {
                i += 6;
                i = textdatapast255(i);
            }
            i *= 100;
            i /= 750000;
            var result2 = "Text used = ";
            result2 = result2 + Convert.ToString(i) + "% ";
            result2 = result2 + " (" + Convert.ToString(numsegs) + ")";

            numsegs = 0;
            i = 1;
            // The index left after the last fulldioversymbol step is the terminator's, and it
            // feeds the percentage directly.
            while (symboldata[i] != 65535)
            {
                i = fulldioversymbol(i);
                numsegs++;
            }
            i *= 100;
            i /= 750000;
            var result3 = "Symbols used = ";
            result3 = result3 + Convert.ToString(i) + "% ";
            result3 = result3 + " (" + Convert.ToString(numsegs) + ")";

            numsegs = 0;
            i = 1;
            // The library uses its own step function, fulldioverschem, but is measured against the
            // same 750000 capacity.
            while (slibrary[i] != 65535)
            {
                i = fulldioverschem(i);
                numsegs++;
            }
            i *= 100;
            i /= 750000;
            var result4 = "Library used = ";
            result4 = result4 + Convert.ToString(i) + "% ";
            result4 = result4 + " (" + Convert.ToString(numsegs) + ")";

            MessageBox.Show("Status\n" + result + "\n" + result2 + "\n" + result3 + "\n" + result4);
        }


        /// <summary>
        /// Event handler to find single track segments.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void findsingleclick(object sender, EventArgs e)
        {
            changefunction0();
            int i;
            int temp;
            int j;
            j = 1;
            while (trackdata[j] != 65535)
            {
                // for each net, get the 16 name entries
                i = 0;
                while (i <= 15)
                {
                    // The net's 16 name entries are copied into currname before no_of_connpoints
                    // is called. Afterwards j points at the net's first 9-entry record.
                    currname[i] = (ushort)trackdata[j];
                    j++;
                    i++;
                }
                temp = no_of_connpoints();
                // A connection-point count of exactly 1 selects the net. The search stops at the
                // first such net in list order.
                if (temp == 1)
                {
                    // found a single ended net
                    trackmaxadd = j;
                    // trackmaxadd is set to the first record, so the net opens in track edit mode
                    // (3), centred on that record at zoom 3.
                    mode = 3;
                    middlex = trackdata[trackmaxadd];
                    middley = trackdata[trackmaxadd + 1];
                    zoom = 3;
                    settrackoriginxy();
                    redraw();
                    trackinfo();
                    return;
                }
                while (trackdata[j] != reset0)
                {
                    // need to skip to the next net,so keep reading until we reach the next net.
                    // each segment is 9 entries
                    j += 9;
                }

                // skip to the next net
                j += 1;
            }
            MessageBox.Show("No single ended nets found.", "Find single ended net");
        }

        /// <summary>
        /// Finds all unconnected pins
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void unconnectedclick(object sender, EventArgs e)
        {
            changefunction0();
            int i = 1;
            while (symboldata[i] != 65535) // if we are not at the end of the symbol data
            {
                // A symbol's name starts 12 entries into its record and ends at 255. It is rebuilt
                // into schemnamebuff because schem_name_existq reads the name from there.
                var temp = i + 12; // symbol name start point
                schemnamebuff = "";
                while (symboldata[temp] != 255)
                {
                    // keep going until we reach a 255 terminator,
                    // converting each entry to a character.
                    schemnamebuff = schemnamebuff + ((char)symboldata[temp]);
                    temp += 1;
                }

                // schem_name_existq returning 0 means the library has no entry with this name,
                // which is treated as fatal. When the name is found, lastschemdi passed below
                // refers to the library entry for this symbol.
                if (schem_name_existq() == 0)
                {
                    MessageBox.Show("Fatal error reading library", "Unconnected pin scan.");
                    Application.Exit();
                }
                // A non-zero result from scansymbol ends the scan at this symbol. The origin is
                // reset on this exit as well as at normal completion.
                if (scansymbol(i, lastschemdi) != 0)
                {
                    originx = 0;
                    originy = 0;
                    return;
                }
                i = fulldioversymbol(i);
            }

            MessageBox.Show("Function complete", "Unconnected pin scan.");

            originx = 0;
            originy = 0;
        }

        // functions in trackinfowindow

        /// <summary>
        /// Event handler for the tag angle option.
        /// This sets the angle of the the track to 0,90,180 or 270 degrees.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tracktagangleclick(object sender, EventArgs e)
        {
            int i;
            while (true)
            {
                var tempdialog = new Form9();
                i = 0;
                // The current angle is read from two flag bits in the record's fourth word: set10
                // adds 1 and set11 adds 2, giving an index into 0/90/180/270. For example, both
                // bits set gives index 3, which selects "270".
                if ((trackdata[trackmaxadd + 3] & set10) != 0)
                {
                    i += 1;
                }
                if ((trackdata[trackmaxadd + 3] & set11) != 0)
                {
                    i += 2;
                }

                tempdialog.comboBox1.Items.Add("0");
                tempdialog.comboBox1.Items.Add("90");
                tempdialog.comboBox1.Items.Add("180");
                tempdialog.comboBox1.Items.Add("270");
                // highlight the current angle
                tempdialog.comboBox1.SelectedIndex = i;
                // DropDownList stops free typing, so the default case below is reached only if the
                // text is not one of the four items.
                tempdialog.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
                tempdialog.comboBox1.Focus();
                tempdialog.ShowDialog();

                if (tempdialog.dr == 0)
                {
                    return;
                }
                // copymaintozero runs after OK and before trackdata changes, as in the other track
                // edit handlers here.
                copymaintozero();

                var valid = true;
                switch (tempdialog.comboBox1.Text)
                {
                    case "0":
                        i = 0;
                        break;
                    case "90":
                        i = set10;
                        break;
                    case "180":
                        i = set11;
                        break;
                    case "270":
                        // 3072 is 1024 + 2048, the combined value of both angle bits.
                        i = 3072;
                        break;
                    default:
                        valid = false;
                        break;
                }
                if (valid)
                {
                    break;
                }

                MessageBox.Show("Angle out of range");
            }
            // clear the current angle bits.
            trackdata[trackmaxadd + 3] = trackdata[trackmaxadd + 3] & 62463;
            // set the new angle bits.
            trackdata[trackmaxadd + 3] = trackdata[trackmaxadd + 3] + i;
            // Redraw shows the new angle. The record's other words are left as they were.
            redraw();
        }

        /// <summary>
        /// Handles the click event of the back control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void trackbackclick(object sender, EventArgs e)
        {
            // if we are at the start of a new net
            if (trackdata[trackmaxadd + 2] == reset1)
            {
                return;
            }

            // if we are not at the start of a net then go back 1 track
            if (trackdata[trackmaxadd + 2] != reset1)
            {
                // One step back is 9 entries, the size of one track record.
                trackmaxadd -= 9;
            }
            // The view is re-centred only when the new record would be off screen, so small moves
            // inside the visible area keep the current view.
            if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) == 0)
            {
                // if we have gone off the screen then recenter.
                middlex = trackdata[trackmaxadd];
                middley = trackdata[trackmaxadd + 1];
            }
            settrackoriginxy();

            trackinfo();

            redraw();
            // The last stored mouse event is replayed, so cursor-dependent drawing follows the new
            // position without the mouse moving.
            mousemove(laste);
        }

        /// <summary>
        /// Handles the click event of the curr control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void trackcurrclick(object sender, EventArgs e)
        {
            // Unlike the other moves, this one always centres on the current record, whether or
            // not it is on screen.
            settrackoriginxy();
            middlex = trackdata[trackmaxadd];
            middley = trackdata[trackmaxadd + 1];
            redraw();
            trackinfo();
        }

        /// <summary>
        /// Handles the click event of the del control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void trackdelclick(object sender, EventArgs e)
        {
            copymaintozero();

            int i;
            int myev1;
            i = trackmaxadd;
            // find the start of the net by searching for a 65533
            // trackmaxadd stores the last track we were working with.
            while (trackdata[i + 2] != reset1)
            {
                i -= 9;
            }

            // i is the net's first record. If reset0 sits two records later, the net has only two
            // records, the smallest net the code forms one segment from, so the whole net is
            // removed.
            if (trackdata[i + 18] == reset0)
            {
                // the net has only one segment so
                // delete the entire net.
                deletetrack(trackmaxadd);
                // compgonemakemode0 runs after the net is removed, since trackmaxadd no longer
                // points at a live record.
                compgonemakemode0();
                redraw();
            }
            else if (trackdata[trackmaxadd + 2] == reset1)
            {
                // if we are on the first segment of the net
                i = trackmaxadd + 9;
                myev1 = trackmaxadd;
                // shift the next segment up to the current segment to delete it.
                trackdataesitoedi65535(i, myev1);

                // The record moved into the first place must carry the reset1 start flag. The
                // record after it gets set13 ORed into its flag word.
                trackdata[trackmaxadd + 2] = reset1;
                trackdata[trackmaxadd + 9 + 2] = trackdata[trackmaxadd + 9 + 2] | set13;

                // if we are going off the screen
                if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) == 0)
                {
                    middlex = trackdata[trackmaxadd];
                    middley = trackdata[trackmaxadd + 1];
                }

                settrackoriginxy();

                trackinfo();

                hatchtrackmaxadd();
                redraw();
            } else if (trackdata[trackmaxadd + 9] == reset0)
            {
                // we are at the end of the net, so delete the last segment.
                i = trackmaxadd + 9;
                myev1 = trackmaxadd;
                // Removing the last record moves the reset0 entry into trackmaxadd. Stepping back
                // 9 entries leaves the cursor on the new last record.
                trackdataesitoedi65535(i, myev1);

                trackmaxadd -= 9;
                if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) == 0)
                {
                    middlex = trackdata[trackmaxadd];
                    middley = trackdata[trackmaxadd + 1];
                }

                settrackoriginxy();

                trackinfo();

                hatchtrackmaxadd();
                redraw();
            }
            else
            {
                // this is an middle segment in the net
                i = trackmaxadd + 9;
                myev1 = trackmaxadd;
                // After removing a middle record, trackmaxadd stays put and now points at the
                // record that followed the deleted one.
                trackdataesitoedi65535(i, myev1);

                if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) == 0)
                {
                    middlex = trackdata[trackmaxadd];
                    middley = trackdata[trackmaxadd + 1];
                }

                settrackoriginxy();
                trackinfo();

                hatchtrackmaxadd();
                redraw();
            }
            mousemove(laste);
        }

        /// <summary>
        /// Handles the click event of the end control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void trackendclick(object sender, EventArgs e)
        {
            // we are at the end
            if (trackdata[trackmaxadd + 9] == reset0)
            {
                return;
            }

            // Steps forward 9 entries at a time until the next record position holds the net's
            // reset0 end marker.
            while (trackdata[trackmaxadd + 9] != reset0)
            {
                trackmaxadd += 9;
            }

            if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) == 0)
            {
                middlex = trackdata[trackmaxadd];
                middley = trackdata[trackmaxadd + 1];
            }

            settrackoriginxy();

            trackinfo();

            redraw();
            mousemove(laste);
        }

        /// <summary>
        /// Handles the click event of the tag control.
        /// 
        /// Toggle the tag graphics.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tracktagclick(object sender, EventArgs e)
        {
            // A record with set8 set is never toggled. For the others, XOR with set9 flips that
            // single bit, so pressing twice restores the original state.
            if ((trackdata[trackmaxadd + 3] & set8) != 0)
            {
                return;
            }
            copymaintozero();
            trackdata[trackmaxadd + 3] = trackdata[trackmaxadd + 3] ^ set9;
            if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) == 0)
            {
                middlex = trackdata[trackmaxadd];
                middley = trackdata[trackmaxadd + 1];
            }

            settrackoriginxy();

            redraw();
        }

        /// <summary>
        /// Handles the click event of the home control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void trackhomeclick(object sender, EventArgs e)
        {
            if (trackdata[trackmaxadd + 2] == reset1)
            {
                // we are at the start of a net
                return;
            }

            // find the first segment of the net
            trackmaxadd = startoftrack(trackmaxadd);

            if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) == 0)
            {
                middlex = trackdata[trackmaxadd];
                middley = trackdata[trackmaxadd + 1];
            }

            settrackoriginxy();
            trackinfo();

            redraw();
            mousemove(laste);
        }

        /// <summary>
        /// Handles the click event of the invert control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void trackinvertclick(object sender, EventArgs e)
        {
            copymaintozero();

            // reverses the order of the segments in the net.
            int middle;
            int i;
            int j;
            // search for the net start
            var temp = startoftrack(trackmaxadd);
            // invertstartoftrack and segscount are fields, so they keep the net's start and record
            // count for invertphaseshift and invertmaxadd below.
            invertstartoftrack = temp;
            segscount = 1;

            // go through each segment in the net
            while (trackdata[temp + 9] != reset0)
            {
                temp += 9;
                segscount++;
            }

            int swap;
            int temp3;
            int temp4;

            int temp5;
            int temp6;

            // With an even count, temp3 and temp4 start as the two middle records. For example,
            // with 4 records at s, s+9, s+18 and s+27, the swaps are (s+18, s+9) and then (s+27,
            // s).
            if ((segscount & 1) != 1)
            {
                // even number of segments: swap pairs outwards from the middle
                temp = startoftrack(trackmaxadd) + ((segscount / 2) * 9);
                temp3 = temp;
                temp4 = temp - 9;
                i = segscount / 2;
            }
            else
            {
                // odd number of segments: the middle segment stays in place
                temp = ((segscount - 1) / 2) * 9;
                temp = startoftrack(trackmaxadd) + temp;
                temp3 = temp + 9;
                temp4 = temp - 9;
                i = (segscount - 1) / 2;
            }

            do
            {
                temp5 = temp3;
                temp6 = temp4;
                j = 1;
                // All 9 entries of the two records are exchanged, so position, flags and the other
                // fields move together.
                while (j <= 9)
                {
                    middle = trackdata[temp5];
                    swap = trackdata[temp6];
                    trackdata[temp5] = swap;
                    trackdata[temp6] = middle;
                    temp5 += 1;
                    temp6 += 1;
                    j++;
                }
                temp3 += 9;
                temp4 -= 9;
                i--;
            }
            while (i != 0);

            // The record order is now reversed. The following calls adjust state for the new
            // order, move the cursor, and re-mark the current record before the redraw.
            invertphaseshift();
            invertmaxadd();
            hatchtrackmaxadd();
            redraw();
            mousemove(laste);
        }

        /// <summary>
        /// Handles the click event of the kill control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void trackkillclick(object sender, EventArgs e)
        {
            copymaintozero();
            // deletetrack removes the whole net holding trackmaxadd, whatever record the cursor is
            // on. compgonemakemode0 then runs because the cursor no longer points at a live
            // record.
            deletetrack(trackmaxadd);
            compgonemakemode0();
            redraw();
        }
    }
}
