/*
 * Handles every mouse-button press on the drawing view and picks an action from the button, the
 * modifier keys and the current mode value. The middle button, and the left button with Shift or
 * Ctrl, move the view centre held in middlex and middley. Any other left click becomes a snapped
 * world coordinate, is checked against LOWERLIMIT and UPPERLIMIT, and edits the shared flat arrays
 * trackdata, textdata or symboldata by index. Most editing branches call copymaintozero before
 * changing data, then set the current-item index, mode and statusbar1str and redraw. Early exits
 * jump to the label at the end.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace britefen {
    public partial class Form1 : Form {
        private void Form_MouseDown(object sender, MouseEventArgs e) {
            // Scratch integers shared by all branches, and each branch gives them its own meaning.
            // For example, q walks trackdata in the search branches while o and m hold the best
            // index found and its distance.
            int k, l, m, n, o, p, q, r, s, t, u, v, w, x, y, z, aa, ab, ac, ad, ae, af, ag, ah;

            // Raw client-area pixel position of the click. Later steps turn it into an offset from
            // the window centre and then into world units.
            int xxxx = e.X;
            int yyyy = e.Y;

            if (e.Button == MouseButtons.Middle) {
                // The middle button recentres the view on the clicked point. The pixel offset from
                // the window centre is scaled by mpyzoom and added to the centre, then each axis
                // is clamped to the allowed range, so a click that would pass a limit leaves that
                // axis pinned at the limit.
                middlex += mpyzoom(xxxx - ClientWidth/2);
                middley += mpyzoom(yyyy - ClientHeight/2);
                if (middlex > UPPERLIMIT) middlex = UPPERLIMIT;
                if (middlex < LOWERLIMIT) middlex = LOWERLIMIT;
                if (middley > UPPERLIMIT) middley = UPPERLIMIT;
                if (middley < LOWERLIMIT) middley = LOWERLIMIT;
                // Invalidate only queues a repaint. The press then continues below, but every
                // later action also needs the left button, so a middle click changes nothing else.
                this.Invalidate();
            } /* mouse middle button */
            
            // cms_Opening runs for every button before the right-button test. A right press does
            // nothing further in this handler, and the else below covers left and middle presses.
            cms_Opening(sender);
            if (e.Button == MouseButtons.Right) {
            }

            else {
            
            // From here on, xxxx and yyyy are world-unit offsets from the view centre, so adding
            // middlex and middley gives the world coordinate of the click, as every branch below
            // does.
            xxxx -= ClientWidth/2;
            xxxx = mpyzoom(xxxx);
            yyyy -= ClientHeight/2;
            yyyy = mpyzoom(yyyy);

            // Shift is tested before Ctrl, so Shift+Ctrl+left takes this branch. Unlike the middle
            // button, a target outside the limits is not clamped: the whole click is ignored.
            if (e.Button == MouseButtons.Left && (Control.ModifierKeys & Keys.Shift) == Keys.Shift) {
                /* shift left mouse down */
                if (middlex+xxxx > UPPERLIMIT || middlex+xxxx < LOWERLIMIT) goto Form1_MouseDownb;
                if (middley+yyyy > UPPERLIMIT || middley+yyyy < LOWERLIMIT) goto Form1_MouseDownb;
                // Both axes are checked before either is changed, so a rejected click leaves the
                // view centre exactly as it was.
                middlex += xxxx;
                middley += yyyy;
                redraw();
            } /* shift left mouse down */
            else if (e.Button == MouseButtons.Left && ((Control.ModifierKeys & Keys.Control) != 0)) { /* control left mouse down */
                if (middlex+xxxx > UPPERLIMIT || middlex+xxxx < LOWERLIMIT) goto Form1_MouseDownb;
                if (middley+yyyy > UPPERLIMIT || middley+yyyy < LOWERLIMIT) goto Form1_MouseDownb;
                middlex += xxxx;
                middley += yyyy;
                // Ctrl+left recentres like Shift+left and also sets zoom to 3 before redrawing.
                zoom = 3;
                redraw();
            } /* control left mouse down */
            else if (mode == mode_findedittrack2 && e.Button == MouseButtons.Left) {
                // First pass of the find-track search. k and l are the snapped click point, and
                // the scan starts at the record after the current one, looking for a record whose
                // x and y equal it exactly. Because it starts past the current record, repeated
                // clicks on a point shared by several records step through them in order.
                k = snapax(xxxx + middlex);
                l = snapax(yyyy + middley);
                // Track layout walked here: a header of TRACKSTART_SLIP words (read elsewhere as a
                // 16-character name), then records of TRACK_RECORDLENGTH words with x at offset 0
                // and y at offset 1, then a reset0 word. A 0xffff right after reset0 ends the
                // array.
                for (q = trackmaxadd + TRACK_RECORDLENGTH; ; ) {
                    if (trackdata[q] == reset0) {
                        q++;
                        // Reaching the array end without a match falls through to the wrap-around
                        // pass at L1.
                        if (trackdata[q] == 0xffff) goto L1; /* After we exit do straight seek. */
                        q += TRACKSTART_SLIP;
                        continue;
                    }
                    if (trackdata[q] == k && trackdata[q+1] == l) {
                        // On a match the old hatching is removed before trackmaxadd changes and
                        // the new record is hatched after. The view recentres on the record only
                        // when posonscreenq reports it off screen.
                        unhatchtracks();
                        trackmaxadd = q;
                        hatchtrackmaxadd();
                        mode = MODE_EDITTRACK;
                        trackinfo();
                        statusbar1str = "Edit track.";
                        if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd+1]) == NO) {
                            middlex = trackdata[trackmaxadd];
                            middley = trackdata[trackmaxadd+1];
                        }
                        settrackoriginxy();
                        gettrackattributes();
                        redraw();
                        goto Form1_MouseDownb;
                    }
                    q += TRACK_RECORDLENGTH;
                }

                // The second pass wraps to the first track and checks records up to and including
                // the current one. Passing trackmaxadd means there is no exact match anywhere, so
                // control goes to the nearest-point search at L4. If only the current record
                // matches, it is selected again.
                L1: for (q = 1; ; ) {
                    q += TRACKSTART_SLIP;
                    while (true) {
                        if (q > trackmaxadd) goto L4;
                        if (trackdata[q] == k && trackdata[q+1] == l) {
                            unhatchtracks();
                            trackmaxadd = q;
                            hatchtrackmaxadd();
                            mode = MODE_EDITTRACK;
                            trackinfo();
                            statusbar1str = "Edit track.";
                            if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd+1]) == NO) {
                                middlex = trackdata[trackmaxadd];
                                middley = trackdata[trackmaxadd+1];
                            }
                            settrackoriginxy();
                            gettrackattributes();
                            redraw();
                            goto Form1_MouseDownb;
                        }
                        q += TRACK_RECORDLENGTH;
                        if (trackdata[q] == reset0) { q++; break; }
                    } /* segment level */
                } /* track level */
                // Fallback when no record lies exactly on the snapped point: pick the record
                // nearest the unsnapped click, measured as |dx|+|dy|. The strict < keeps the first
                // of equal candidates. For a click at (100,100), a record at (110,95) scores 15
                // and beats one at (80,100), which scores 20.
                L4: cursx = xxxx+middlex;
                cursy = yyyy+middley;
                m = MAXINTEGER; /* Closest track in terms of dist x + dist y */
                o = 1; /* Location of it. */
                // Walks every track: skip the header, visit each record, and after reset0 step q
                // onto the next header or onto the 0xffff end mark tested by the loop condition.
                for (q = 1; trackdata[q] != 0xffff; ) {
                    q += TRACKSTART_SLIP;
                    for (; ; ) {
                        z = abs(trackdata[q]-cursx);
                        n = abs(trackdata[q+1]-cursy);
                        n += z;
                        if (n < m) {
                            o = q;
                            m = n;
                        }
                        q += TRACK_RECORDLENGTH;
                        if (trackdata[q] == reset0) { q++; break; }
                    } /* track level */
                } /* overall loop */
                // The highlight moves the same way as for an exact match: unhatch, change
                // trackmaxadd, then hatch the new record.
                unhatchtracks();
                trackmaxadd = o;
                hatchtrackmaxadd();
                mode = MODE_EDITTRACK;
                statusbar1str = "Edit track.";
                trackinfo();
                if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd+1]) == NO) {
                    middlex = trackdata[trackmaxadd];
                    middley = trackdata[trackmaxadd+1];
                }
                settrackoriginxy();
                gettrackattributes();
                redraw();
            } /* Edit Track mode Find track. */
            else if (mode == MODE_NEWTRACK && e.Button == MouseButtons.Left) {
                // First point of a new track. If snappin returns non-zero, snapx and snapy are
                // used as the point; otherwise both axes are snapped with snapax. Only the point
                // is recorded and the mode advanced here, and nothing is written to trackdata
                // until the second click.
                if (snappin(xxxx+middlex, yyyy+middley) != 0) { tracksx = snapx; tracksy = snapy;} else { tracksx = snapax(xxxx+middlex); tracksy = snapax(yyyy+middley); }
                if (!( tracksx <= UPPERLIMIT && tracksx >= LOWERLIMIT &&
                       tracksy <= UPPERLIMIT && tracksy >= LOWERLIMIT )) {
                    MessageBox.Show("Coordinates out of range.", "New track");
                } else {
                    // originx and originy keep the start point while the mode waits for the second
                    // click. A non-zero netsymbols result here only sounds a beep.
                    mode = MODE_NEWTRACK2;
                    statusbar1str = "New Track. Move cursor to second position then click left mouse button.";
                    originx = tracksx;
                    originy = tracksy;
                    if (netsymbols(tracksx, tracksy) != 0) beep();
                    redraw();
                } /* within absolute limits */
            } /* new track begin */
            else if (mode == mode_newpcboutline && e.Button == MouseButtons.Left) {
                // PCB outline: the clicked point becomes one corner of a rectangle whose width and
                // height are typed in. mmu must return 1 first; otherwise the no-room message is
                // shown and nothing is added.
                if (snappin(xxxx+middlex, yyyy+middley) != 0) { tracksx = snapx; tracksy = snapy;} else { tracksx = snapax(xxxx+middlex); tracksy = snapax(yyyy+middley); }
                if (!(mmu(90, 1) == 1)) {
                    MessageBox.Show("No room for new pcb outline", "PCB outline.");
                    goto Form1_MouseDownb;
                }
                if (!( tracksx <= UPPERLIMIT && tracksx >= LOWERLIMIT &&
                       tracksy <= UPPERLIMIT && tracksy >= LOWERLIMIT )) {
                    MessageBox.Show("Coordinates out of range.", "New track");
                } else {
                    // Form44 picks the unit, with radioButton1 meaning inches. Form3 then asks for
                    // width and height, and a dr of 0 from either dialog cancels the whole
                    // outline.
                    Form44 dlg44 = new Form44();
                    dlg44.radioButton1.Checked = true;
                    dlg44.ShowDialog(); if (dlg44.dr == 0) goto Form1_MouseDownb;
                    mode = 1; if (dlg44.radioButton1.Checked) mode = 0;
                    Form3 dlg3 = new Form3();
                    if (mode == 0) dlg3.label1.Text = "Inches"; else dlg3.label1.Text = "Millimeters";
                    double xxx, yyy;
                    // The size dialog repeats until both fields parse as numbers and the far
                    // corner stays within UPPERLIMIT. A parse failure or a too-large size shows a
                    // message and reopens the dialog.
                    for (; ; ) {
                        dlg3.ShowDialog(); if (dlg3.dr == 0) goto Form1_MouseDownb;
                        xxx = 0.0; yyy = 0.0;
                        try {
                            xxx = Convert.ToDouble(dlg3.textBox1.Text);
                            yyy = Convert.ToDouble(dlg3.textBox2.Text);
                        }
                        catch {
                            MessageBox.Show("Bad number.");
                            continue;
                        }
                        // Sizes are scaled to thousandths of an inch: inches are multiplied by
                        // 1000 and millimetres by 39.370079…, which is 1000/25.4. For example, 2.5
                        // inches adds 2500, and 10 mm adds 393.7; with a start x of 1000 the int
                        // cast truncates that to tx2 = 1393.
                        if (mode == 0) xxx *= 1000.0; else xxx *= 39.370079040527344;
                        if (mode == 0) yyy *= 1000.0; else yyy *= 39.370079040527344;
                        tx1 = tracksx;
                        ty1 = tracksy;
                        tx2 = (int)(tracksx+xxx);
                        ty2 = (int)(tracksy+yyy);
                        
                        if (tx2 > UPPERLIMIT) { MessageBox.Show("Width too big."); continue; }
                        if (ty2 > UPPERLIMIT) { MessageBox.Show("Height too big."); continue; }
                        break;
                    }
                    // v is moved to the first word equal to 0xffff, and the new outline track is
                    // written from there, overwriting that end mark.
                    for (v = 1; trackdata[v] != 0xffff; v++) { }
                    getnextnetname();
                    String tttt = "outline         ";
                    // The header is the 16 characters of "outline" padded with spaces, one
                    // character per word.
                    for (t = 0; t <= 15; t++) { trackdata[v] = tttt[t]; v++; }
                    // Five 9-word records trace a closed rectangle: (tx1,ty1), (tx2,ty1),
                    // (tx2,ty2), (tx1,ty2) and back to (tx1,ty1). The first record carries reset1
                    // in its third word and the others carry 0. Every record gets 10, 40 and
                    // viaouterk in its last three words.
                    trackdata[v] = tx1; trackdata[v+1] = ty1; trackdata[v+2] = reset1; trackdata[v+3] = 0; trackdata[v+4] = 0; trackdata[v+5] = 0;
                    trackdata[v+6] = 10; trackdata[v+7] = 40; trackdata[v+8] = viaouterk; v += 9;
                    trackdata[v] = tx2; trackdata[v+1] = ty1; trackdata[v+2] = 0; trackdata[v+3] = 0; trackdata[v+4] = 0; trackdata[v+5] = 0;
                    trackdata[v+6] = 10; trackdata[v+7] = 40; trackdata[v+8] = viaouterk; v += 9;
                    trackdata[v] = tx2; trackdata[v+1] = ty2; trackdata[v+2] = 0; trackdata[v+3] = 0; trackdata[v+4] = 0; trackdata[v+5] = 0;
                    trackdata[v+6] = 10; trackdata[v+7] = 40; trackdata[v+8] = viaouterk; v += 9;
                    trackdata[v] = tx1; trackdata[v+1] = ty2; trackdata[v+2] = 0; trackdata[v+3] = 0; trackdata[v+4] = 0; trackdata[v+5] = 0;
                    trackdata[v+6] = 10; trackdata[v+7] = 40; trackdata[v+8] = viaouterk; v += 9;
                    trackdata[v] = tx1; trackdata[v+1] = ty1; trackdata[v+2] = 0; trackdata[v+3] = 0; trackdata[v+4] = 0; trackdata[v+5] = 0;
                    trackdata[v+6] = 10; trackdata[v+7] = 40; trackdata[v+8] = viaouterk; v += 9;
                    // reset0 closes the track, and 0xffff restores the array end mark right after
                    // it.
                    trackdata[v] = reset0; trackdata[v+1] = 0xffff;
                    redraw();
                } /* within absolute limits */
            } /* New pcb outline begin */
            else if (mode == MODE_NEWTRACK2 && e.Button == MouseButtons.Left) {
                // Second click of a new track: snap the end point, then ask about merging with an
                // existing net before anything is written.
                int mnm = 0; /* Merge uknown */
                if (snappin(xxxx+middlex, yyyy+middley) != 0) { tracksx2 = snapx; tracksy2 = snapy;} else { tracksx2 = snapax(xxxx+middlex); tracksy2 = snapax(yyyy+middley); }
                if (!( tracksx2 <= UPPERLIMIT && tracksx2 >= LOWERLIMIT &&
                       tracksy2 <= UPPERLIMIT && tracksy2 >= LOWERLIMIT )) {
                    MessageBox.Show("Coordinates out of range.", "New track");
                } else {
                    // copymaintozero runs before any data changes. oldtname is filled from
                    // netnamenumber just after getnextnetname runs.
                    copymaintozero();
                    getnextnetname();
                    oldtname = "";
                    for (t = 0; t <= 15; t++) oldtname +=((char)netnamenumber[t]).ToString();
                    globalmerge = 0;
                    // dxcxnetq2 tests the start point on nexttracklayer first. If it returns
                    // anything other than NO, Form29 asks the user: dr 2 abandons the track
                    // through changefunction0, dr 0 turns merging on and dr 1 turns it off. The
                    // end point is asked about only when merging is still off.
                    if (dxcxnetq2(tracksx, tracksy, nexttracklayer) != NO) {
                        Form29 dlg29 = new Form29();
                        dlg29.ShowDialog();
                        if (dlg29.dr == 2) { changefunction0(); goto Form1_MouseDownb; }
                        if (dlg29.dr == 0) mnm = YES;
                        if (dlg29.dr == 1) mnm = 0;
                        globalmerge = mnm;
                    }
                    if (globalmerge == 0) if (dxcxnetq2(tracksx2, tracksy2, nexttracklayer) != NO) {
                        Form29 dlg29 = new Form29();
                        dlg29.ShowDialog();
                        if (dlg29.dr == 2) { changefunction0(); goto Form1_MouseDownb; }
                        if (dlg29.dr == 0) mnm = YES;
                        if (dlg29.dr == 1) mnm = 0;
                        globalmerge = mnm;
                    }
                    // The new track is built from the index returned by track65535. It gets a
                    // 16-word header, a first record with reset1 in its layer word, a second
                    // record with nexttracklayer | nexttrackresist, then reset0 and 0xffff. The
                    // header words are overwritten with the net name further down.
                    r = track65535();
                    for (t = 0; t <= 15; t++) trackdata[r+t] = 12345;
                    r += 16;
                    u = tracksx;
                    t = tracksy;
                    v = 0;
                    // The netsymbols result for each point decides whether the set8 flag is added
                    // to the fourth word. hit2reftype, hit2refnumber and hit2pinnumber are stored
                    // right after that call for the same point.
                    if (netsymbols(u, t) != 0) v = YES;
                    trackdata[r] = u;
                    trackdata[r+1] = t;
                    trackdata[r+2] = reset1;
                    trackdata[r+3] = hit2reftype + v*set8;
                    trackdata[r+4] = hit2refnumber;
                    trackdata[r+5] = hit2pinnumber;
                    trackdata[r+6] = nexttrackwidth;
                    trackdata[r+7] = nexttrackviainner;
                    trackdata[r+8] = nexttrackviaouter;
                    r += 9;
                    // trackmaxadd is set to the second record's index here. Both the header write
                    // and the merge loop below find the track start from it with startoftrack.
                    trackmaxadd = r;
                    u = tracksx2;
                    t = tracksy2;
                    v = 0;
                    if (netsymbols(u, t) != 0) { v = YES; beep(); }
                    r = trackmaxadd;
                    trackdata[r] = u;
                    trackdata[r+1] = t;
                    trackdata[r+2] = nexttracklayer | nexttrackresist;
                    trackdata[r+3] = hit2reftype + v*set8;
                    trackdata[r+4] = hit2refnumber;
                    trackdata[r+5] = hit2pinnumber;
                    trackdata[r+6] = nexttrackwidth;
                    trackdata[r+7] = nexttrackviainner;
                    trackdata[r+8] = nexttrackviaouter;
                    r += 9;
                    trackdata[r] = reset0;
                    trackdata[r+1] = 0xffff;
                    // getnextnetname is called again, and its netnamenumber is copied into the
                    // header, which sits 16 words before the first record.
                    getnextnetname();
                    r = startoftrack(trackmaxadd);
                    r -= 16;
                    for (t = 0; t <= 15; t++) {
                        trackdata[r] = netnamenumber[t];
                        r++;
                    }
                    // Merge pass: visit each record of the new track from the first. When merging
                    // was chosen and dxcxnetq2 finds a net at a record's point, combinenets runs.
                    // oldtname is re-read from the header on every pass so it holds the header's
                    // current text.
                    trackmaxadd = startoftrack(trackmaxadd);
                    for (; ;) {
                        r = startoftrack(trackmaxadd)-16;
                        oldtname="";
                        for (t = 0; t <= 15; t++) {
                            oldtname += ((char)trackdata[r]).ToString();
                            r++;
                        }
                        u=trackdata[trackmaxadd];
                        t=trackdata[trackmaxadd+1];
                        if (globalmerge != 0) if (dxcxnetq2(u, t, nexttracklayer) != NO) combinenets();
                        r = trackmaxadd+TRACK_RECORDLENGTH;
                        // The loop stops on the last record, before reset0, so trackmaxadd ends on
                        // the track's end point and the next edit click extends from there.
                        if (trackdata[r] == reset0) break;  trackmaxadd = r;
                    }
                    hatchtrackmaxadd();
                    statusbar1str = "Edit Track.";
                    // The view is recentred on the current record only when posonscreenq says it
                    // is off screen. The mode then switches to track editing so the next click
                    // adds to this track.
                    if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd+1]) == NO) {
                        middlex = trackdata[trackmaxadd];
                        middley = trackdata[trackmaxadd+1];
                    }
                    settrackoriginxy();
                    trackinfo();
                    mode = MODE_EDITTRACK;
                    redraw();
                } /* within absolute limits */
            } /* New track end */
            else if (mode == MODE_EDITTRACK && e.Button == MouseButtons.Left) { /* add on from last end to new location */
                // Extend the current track: a new record is inserted directly after the one at
                // trackmaxadd, which need not be the last record, at the snapped click point.
                statusbar1str = "Edit Track";
                if (snappin(xxxx+middlex, yyyy+middley) != 0) { tracksx = snapx; tracksy = snapy;} else { tracksx = snapax(xxxx+middlex); tracksy = snapax(yyyy+middley); }
                if (!( tracksx <= UPPERLIMIT && tracksx >= LOWERLIMIT &&
                       tracksy <= UPPERLIMIT && tracksy >= LOWERLIMIT )) {
                    MessageBox.Show("Coordinates out of range.", "Edit track");
                } else {
                    // Merging is asked about only for the new point, and dr 2 from Form29 abandons
                    // the edit.
                    copymaintozero();
                    v = startoftrack(trackmaxadd)-16;
                    oldtname = "";
                    for (t = 0; t <= 15; t++) {
                        oldtname +=((char)trackdata[v]).ToString();
                        v++;
                    }
                    globalmerge = 0;
                    int mnm = 0; /* merge yes/no */
                    if (dxcxnetq2(tracksx, tracksy, nexttracklayer) != NO) {
                        Form29 dlg29 = new Form29();
                        dlg29.ShowDialog();
                        if (dlg29.dr == 2) { changefunction0(); goto Form1_MouseDownb; }
                        if (dlg29.dr == 0) mnm = YES;
                        if (dlg29.dr == 1) mnm = 0;
                        globalmerge = mnm;
                    }
                    // mmu must return YES before the insert; otherwise a message is shown and
                    // nothing is changed.
                    if (mmu(mode_findreference, 1) != YES) {
                        MessageBox.Show("No room to add segment.", "Edit Track.");
                        statusbar1str = "Edit text.";
                        redraw();
                    } else {
                        r = startoftrack(trackmaxadd)-16;
                        oldtname="";
                        for (t = 0; t <= 15; t++) {
                            oldtname +=((char)trackdata[r]).ToString();
                            r++;
                        }
                        // Opens a gap of one record after trackmaxadd by copying words backward,
                        // each moved TRACK_RECORDLENGTH words higher, from the index returned by
                        // track65535 down to trackmaxadd. Copying from the top down moves each
                        // word before anything overwrites it. With trackmaxadd 20, a record length
                        // of 9 and the copy starting at 50, word 50 goes to 59 and so on down to
                        // word 20 going to 29; the new record then overwrites words 29 to 37.
                        q = track65535();
                        p = q+TRACK_RECORDLENGTH;
                        r = trackmaxadd;
                        for (; ; ) {
                            trackdata[p] = trackdata[q];
                            // The test comes after the copy, so the word at trackmaxadd is itself
                            // copied up before the loop stops.
                            if (r == q) break;
                            q--;
                            p--;
                        }
                        r = trackmaxadd+TRACK_RECORDLENGTH;
                        // The new record takes the click point and the next-track layer,
                        // resistance, width and via values. Words 3 to 5 start at 0 and are filled
                        // after the net checks below.
                        trackdata[r] = tracksx; trackdata[r+1] = tracksy; trackdata[r+2] = nexttracklayer+nexttrackresist; trackdata[r+3] = 0;
                        trackdata[r+4] = 0; trackdata[r+5] = 0;
                        trackdata[r+6] = nexttrackwidth; trackdata[r+7] = nexttrackviainner; trackdata[r+8] = nexttrackviaouter;
                        trackmaxadd = r;
                        r = trackmaxadd;
                        u=trackdata[r];
                        t=trackdata[r+1];
                        // combinenets runs when merging was chosen and the new point touches a net
                        // on nexttracklayer. The point is then re-read from trackmaxadd before
                        // netsymbols sets its flag and reference words.
                        if (globalmerge != 0) if (dxcxnetq2(u, t, nexttracklayer) != NO) combinenets();
                        r = trackmaxadd;
                        u=trackdata[r];
                        t=trackdata[r+1];
                        v = 0;
                        if (netsymbols(u, t) != 0) {
                            v = YES;
                            beep();
                        }
                        trackdata[r+3] = hit2reftype+set8*v;
                        trackdata[r+4] = hit2refnumber;
                        trackdata[r+5] = hit2pinnumber;
                        hatchtrackmaxadd();
                        trackinfo();
                        settrackoriginxy();
                        if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd+1]) == NO) {
                            middlex = trackdata[trackmaxadd];
                            middley = trackdata[trackmaxadd+1];
                        }
                        settrackoriginxy();
                        redraw();
                    }
                } /* within absolute limits */
            } /* New track over end */
            else if (mode == MODE_SELECTTRACK && e.Button == MouseButtons.Left) {
                // Select track: pick the record nearest the click by |dx|+|dy|, as in the find
                // fallback, and make it the current record for editing.
                cursx = xxxx+middlex;
                cursy = yyyy+middley;
                m = MAXINTEGER; /* Closest track in terms of dist x + dist y */
                o = 1; /* Location of it. */
                for (q = 1; trackdata[q] != 0xffff; ) {
                    q += TRACKSTART_SLIP;
                    for (; ; ) {
                        z = abs(trackdata[q]-cursx);
                        n = abs(trackdata[q+1]-cursy);
                        n += z;
                        if (n < m) {
                            o = q;
                            m = n;
                        }
                        q += TRACK_RECORDLENGTH;
                        if (trackdata[q] == reset0) { q++; break; }
                    } /* track level */
                } /* overall loop */
                // The chosen record becomes trackmaxadd, is hatched and is made the current record
                // for track editing.
                trackmaxadd = o;
                hatchtrackmaxadd();
                mode = MODE_EDITTRACK;
                statusbar1str = "Edit track.";
                trackinfo();
                if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd+1]) == NO) {
                    middlex = trackdata[trackmaxadd];
                    middley = trackdata[trackmaxadd+1];
                }
                settrackoriginxy();
                gettrackattributes();
                redraw();
            } /* Select track complete. */
            /* Block mode */
            else if (mode == MODE_BLOCKMODESTART && e.Button == MouseButtons.Left) {
                // Second block corner. The block is refused when the corner is out of range or
                // shares an x or y with the first corner, since that box would have no area. Both
                // refusals clear blockboxonq and leave block mode through changefunction0.
                bendy = snapax(yyyy + middley);
                bendx = snapax(xxxx + middlex);
                if (!(bendx <= UPPERLIMIT && bendx >= LOWERLIMIT &&
                      bendy <= UPPERLIMIT && bendy >= LOWERLIMIT)) {
                    MessageBox.Show("Coordinates out of range.", "Blockmode.");
                    blockboxonq = 0;
                    changefunction0();
                    redraw();
                } else if (bstartx == bendx || bstarty == bendy) {
                    MessageBox.Show("Zero block area not allowed.", "Blockmode.");
                    blockboxonq = 0;
                    changefunction0();
                    redraw();
                } else {
                    // The corners are swapped so bstartx,bstarty hold the smaller x and y and
                    // bendx,bendy the larger. For example, a first corner of (500,800) and a
                    // second of (200,300) become start (200,300) and end (500,800).
                    if (blockboxonq != 0) {
                        if (bstartx >= bendx) {
                            z = bstartx; s = bendx; bendx = z; bstartx = s;
                        }
                        if (bstarty >= bendy) {
                            z = bstarty; s = bendy; bendy = z; bstarty = s;
                        }
                    }
                    blockboxonq = YES;
                    statusbar1str = "Blockmode.";
                    mode = MODE_FBM;
                    // The view centre and the origin move to the start corner. The current
                    // selection is cleared before items in the box are selected.
                    middlex = bstartx;
                    middley = bstarty;
                    originx = bstartx;
                    originy = bstarty;
                    deselectitems();
                    selectitems();
                    redraw();
                }
            }
            /* repeat track */
            else if (mode == mode_repeattrack && e.Button == MouseButtons.Left) {
                // Repeat track: copy the current track so that its first point lands on the
                // snapped click. x and y are the offset from the current track's first record to
                // the click.
                copymaintozero();
                if (snappin(xxxx + middlex, yyyy + middley) != 0) { tracksx = snapx; tracksy = snapy; } else { tracksx = snapax(xxxx + middlex); tracksy = snapax(yyyy + middley); }

                s = startoftrack(trackmaxadd);
                x = tracksx - trackdata[s];
                y = tracksy - trackdata[s + 1];

                // The first pass only checks that every shifted point stays within the limits. An
                // out-of-range point stops the repeat before any space is requested or any data
                // written.
                s = startoftrack(trackmaxadd);
                for (; ; ) {
                    if (trackdata[s] == reset0) break;
                    u = trackdata[s];
                    t = trackdata[s + 1];
                    u += x;
                    t += y;
                    if (!(u <= UPPERLIMIT && u >= LOWERLIMIT && t <= UPPERLIMIT && t >= LOWERLIMIT)) {
                        MessageBox.Show("Repeat out of range.", "Repeat Track");
                        goto Form1_MouseDownb;
                    }
                    s += TRACK_RECORDLENGTH;
                }

                s = startoftrack(trackmaxadd);
                // t counts the record words of the current track. It is then grown by
                // mode_movepinname and the header length to form the size passed to mmu.
                t = 0; while (trackdata[s] != reset0) { s += TRACK_RECORDLENGTH; t += TRACK_RECORDLENGTH; }
                t += mode_movepinname;
                t += TRACKSTART_SLIP;
                if (mmu(t, 1) != YES) {
                    MessageBox.Show("No room to repeat track.", "Repeat Track");
                    mode = MODE_EDITTRACK;
                    statusbar1str = "Edit Track.";
                } else {
                    unhatchtracks();
                    // v is the index returned by track65535, where the copy begins. The header is
                    // copied first, then each record with x and y shifted and its remaining
                    // TRACK_RECORDLENGTH − 2 words copied unchanged, stopping at the source's
                    // reset0.
                    v = track65535(); /* end of this new data for track. current end of track data needs blank point between */

                    s = startoftrack(trackmaxadd);
                    x = tracksx - trackdata[s];
                    y = tracksy - trackdata[s + 1];

                    s -= TRACKSTART_SLIP;
                    for (t = 1; t <= TRACKSTART_SLIP; t++) {
                        trackdata[v++] = trackdata[s++];
                    }
                    trackmaxadd = v;
                    for (; ; ) {
                        t = trackdata[s]; /* x */
                        t += x;
                        trackdata[v++] = t;
                        t = trackdata[++s]; /* y */
                        t += y;
                        trackdata[v++] = t;
                        ++s;
                        for (t = 3; t <= TRACK_RECORDLENGTH; t++) {
                            trackdata[v++] = trackdata[s++];
                        }
                        // The test looks at the source word after the record just copied, so a
                        // one-record track copies exactly one record.
                        if (trackdata[s] == reset0) break;
                    }
                    trackdata[v] = reset0;
                    trackdata[v+1] = 0xffff;

                    // The copied header is overwritten with the name from a new getnextnetname
                    // call.
                    getnextnetname();
                    v = startoftrack(trackmaxadd)-16;
                    for (t = 0; t <= 15; t++) {
                        trackdata[v++] = netnamenumber[t];
                    }

                    // Merge pass over the new track, as in new-track creation, except that
                    // dxcxnetq4 decides for each record without asking the user.
                    trackmaxadd = startoftrack(trackmaxadd);
                    for (; ; ) {
                        v = startoftrack(trackmaxadd)-16;
                        oldtname="";
                        for (t = 0; t <= 15; t++) {
                            oldtname +=((char)trackdata[v]).ToString();
                            v++;
                        }
                        if (dxcxnetq4(trackmaxadd) != 0) {
                            combinenets();
                        }
                        r = trackmaxadd+TRACK_RECORDLENGTH;
                        if (trackdata[r] == reset0) break;  trackmaxadd = r;
                    }
                    r = startoftrack(trackmaxadd);
                    for (; ; ) {
                        if (trackdata[r] == reset0) break;
                        u = trackdata[r];
                        t = trackdata[r+1];
                        v = 0;
                        if (netsymbols(u, t) != 0) {
                            v = YES;
                            beep();
                        }
                        // The fourth word keeps only its high byte, further masked by reset8, so
                        // 0x1234 becomes 0x1200 before that mask. It then gets set8 when
                        // netsymbols found something at the point, plus the new hit2reftype.
                        z = trackdata[r+3]; z &= 0xff00;
                        z &= reset8;
                        v *= set8;
                        z = (z + v) + hit2reftype;
                        trackdata[r+3] = z;
                        trackdata[r+4] = hit2refnumber;
                        trackdata[r+5] = hit2pinnumber;
                        r += TRACK_RECORDLENGTH;
                    }
                    trackmaxadd = startoftrack(trackmaxadd);
                    hatchtrackmaxadd();
                    mode = MODE_EDITTRACK;
                    statusbar1str = "Edit Track.";
                    if (posonscreenq(trackdata[trackmaxadd], trackdata[trackmaxadd + 1]) == NO) {
                        middlex = trackdata[trackmaxadd];
                        middley = trackdata[trackmaxadd + 1];
                    }
                    settrackoriginxy();
                    trackinfo();
                    redraw();
                    // After the redraw, mousemove replays the last mouse move event, laste.
                    mousemove(laste);
                }
            }
            else if (mode == MODE_NEWTEXTBASE && e.Button == MouseButtons.Left) {
                // New text: the anchor is grid-snapped only, without snappin. Form14 then takes a
                // string of up to 200 characters, and an empty string or a cancel leaves through
                // changefunction0.
                tracksx = snapax(xxxx+middlex);
                tracksy = snapax(yyyy+middley);
                if (!( tracksx <= UPPERLIMIT && tracksx >= LOWERLIMIT &&
                       tracksy <= UPPERLIMIT && tracksy >= LOWERLIMIT )) {
                    MessageBox.Show("Coordinates out of range.", "New Text");
                } else {
                    Form14 dlg14 = new Form14();
                    dlg14.textBox1.MaxLength = 200;
                    dlg14.textBox1.Focus();
                    dlg14.textBox1.Select();
                    dlg14.ShowDialog();
                    if (dlg14.dr != 0) { globaltextstring = dlg14.textBox1.Text;
                        if (globaltextstring.Length == 0) { changefunction0(); goto Form1_MouseDownb; }
                        // mmu must return YES for the string length plus 13; the same test is
                        // repeated below before writing.
                        if (mmu(globaltextstring.Length+1+12, 5) != YES) {
                            MessageBox.Show("No room for new text.", "New text.");
                            changefunction0(); goto Form1_MouseDownb;
                        }
                    }
                    if (dlg14.dr == 0) { changefunction0(); }
                    else {
                        if (mmu(globaltextstring.Length + 1 + 12, 5) != YES) {
                            MessageBox.Show("No room for new text.", "New text.");
                            changefunction0();
                        } else {
                            copymaintozero();
                            // Walk the text records to the 0xffff end mark. Each record is
                            // TEXTSTART_SLIP header words followed by characters, and
                            // textdatapast255 moves the index past the 255 that ends them.
                            for (r = 1; ; ) {
                                if (textdata[r] == 0xffff) break;
                                r += TEXTSTART_SLIP;
                                r = textdatapast255(r);
                            }
                            textmaxadd = r;
                            // Header words are x, y, layer plus flip, size, angle and width,
                            // followed by one word per character, a 255 terminator and a new
                            // 0xffff. For "R1" at (1000,2000) this writes the six header words,
                            // 'R', '1', 255 and 0xffff.
                            textdata[r] = tracksx; textdata[r + 1] = tracksy; textdata[r + 2] = nexttextlayer + nexttextflip;
                            textdata[r + 3] = nexttextsize; textdata[r + 4] = nexttextangle; textdata[r + 5] = nexttextwidth;
                            r += TEXTSTART_SLIP;
                            for (t = 0; t <= globaltextstring.Length - 1; t++) { textdata[r] = globaltextstring[t]; r++; }
                            textdata[r] = 255; textdata[r + 1] = 0xffff;
                            mode = MODE_EDITTEXT;
                            statusbar1str = "Edit text."; gettextattributes(); textinfo();
                            settextoriginxy();
                            redraw();
                        }
                    }
                } /* within absolute limits */
            } /* new text */
            else if (mode == mode_repeattext && e.Button == MouseButtons.Left) {
                tracksy = snapax(yyyy + middley);
                tracksx = snapax(xxxx + middlex);
                if (!(tracksx <= UPPERLIMIT && tracksx >= LOWERLIMIT &&
                      tracksy <= UPPERLIMIT && tracksy >= LOWERLIMIT)) {
                    MessageBox.Show("Coordinates out of range.", "Repeat Text");
                } else {
                    // t becomes the word count of the current text record, from its header to just
                    // past its 255, and is the size passed to mmu.
                    t = textmaxadd + TEXTSTART_SLIP;
                    t = textdatapast255(t);
                    t -= textmaxadd;
                    if (mmu(t, 5) != YES) {
                        MessageBox.Show("No room to repeat text.", "Edit Text.");
                        statusbar1str = "Edit text.";
                        mode = MODE_EDITTEXT;
                    } else {
                        copymaintozero();
                        // x and y move the copy from the original anchor to the click. A text at
                        // (100,100) repeated at (300,50) gets x = 200 and y = −50.
                        x = tracksx - textdata[textmaxadd];
                        y = tracksy - textdata[textmaxadd + 1];

                        q = textmaxadd;
                        for (p = 1; ; ) {
                            if (textdata[p] == 0xffff) break;
                            p += TEXTSTART_SLIP;
                            p = textdatapast255(p);
                        }
                        oldtextmaxadd = textmaxadd;
                        textmaxadd = p;
                        // The header and characters are copied to the array end. Only the copy's
                        // anchor is shifted afterwards, and oldtextmaxadd keeps the original's
                        // index.
                        for (t = 1; t <= TEXTSTART_SLIP; t++) {
                            textdata[p++] = textdata[q++];
                        }
                        // The copy stops at the source's 0xff, which is the 255 terminator and is
                        // not copied itself; the next line writes it again with a new 0xffff after
                        // it.
                        while (textdata[q] != 0xff) {
                            textdata[p++] = textdata[q++];
                        }
                        textdata[p] = 255; textdata[p + 1] = 0xffff;
                        textdata[textmaxadd] += x;
                        textdata[textmaxadd + 1] += y;
                        mode = MODE_EDITTEXT;
                        statusbar1str = "Edit text.";
                        settextoriginxy();
                        redraw();
                    }
                } /* within absolute limits */
            } /* Repeat text */
            else if (mode == mode_findtext && e.Button == MouseButtons.Left) {
                // Find text: the anchor nearest the unsnapped click by |dx|+|dy| becomes
                // textmaxadd. The strict < keeps the first of equal candidates.
                cursy = yyyy + middley;
                cursx = xxxx + middlex;
                m = MAXINTEGER; /* Closest text in terms of dist x + dist y */
                o = 1; /* Location of it. */
                for (q = 1; ; ) {
                    if (textdata[q] == 0xffff) break;
                    z = abs(textdata[q] - cursx);
                    n = abs(textdata[q+1] - cursy);
                    n += z;
                    if (n < m) {
                        o = q;
                        m = n;
                    }
                    q += TEXTSTART_SLIP;
                    q = textdatapast255(q);
                } /* overall loop */
                textmaxadd = o;
                mode = MODE_EDITTEXT;
                statusbar1str = "Edit Text.";
                gettextattributes();
                textinfo();
                if (posonscreenq(textdata[textmaxadd], textdata[textmaxadd + 1]) == NO) {
                    middlex = textdata[textmaxadd];
                    middley = textdata[textmaxadd + 1];
                }
                settextoriginxy();
                redraw();
            } /* Find text. */
            else if (mode == mode_blockmode1 && e.Button == MouseButtons.Left) {
                // First block corner: both corners start at the click, so the box has no size
                // until the second click in MODE_BLOCKMODESTART. The old* fields are seeded with
                // the same point.
                bstarty = snapax(yyyy + middley);
                bstartx = snapax(xxxx + middlex);
                if (!(bstartx <= UPPERLIMIT && bstartx >= LOWERLIMIT &&
                      bstarty <= UPPERLIMIT && bstarty >= LOWERLIMIT)) {
                    MessageBox.Show("Coordinates out of range.", "Blockmode.");
                    changefunction0();
                } else {
                    bendx = bstartx;
                    bendy = bstarty;
                    statusbar1str = "Move to opposite corner then press and release left mouse button.";
                    mode = MODE_BLOCKMODESTART;
                    oldbstartx = bstartx;
                    oldbstarty = bstarty;
                    oldxx = bstartx;
                    oldyy = bstarty;
                    sb1update();
                }
            } /* Block start corner */
            else if (mode == mode_blockmodeshift && e.Button == MouseButtons.Left) {
                // Shift block: shiftblock is given the snapped click without a range check here,
                // then lineuptracks runs before the redraw.
                tracksy = snapax(yyyy + middley);
                tracksx = snapax(xxxx + middlex);
                copymaintozero();
                shiftblock(tracksx, tracksy);
                mode = MODE_FBM;
                statusbar1str = "Blockmode.";
                lineuptracks();
                redraw();
            } /* Shift block */
            else if (mode == mode_blockmoderepeat && e.Button == MouseButtons.Left) {
                tracksy = snapax(yyyy + middley);
                tracksx = snapax(xxxx + middlex);
                // The wait message is set and sb1update is called before repeatblock starts.
                statusbar1str = "Repeating. Please wait.";
                sb1update();
                copymaintozero();
                repeatblock(tracksx, tracksy);
                mode = MODE_FBM;
                statusbar1str = "Blockmode.";
                lineuptracks();
                redraw();
            } /* Repeat block */
            else if (mode == mode_movetext && e.Button == MouseButtons.Left) {
                tracksy = snapax(yyyy + middley);
                tracksx = snapax(xxxx + middlex);
                if (!(tracksx <= UPPERLIMIT && tracksx >= LOWERLIMIT &&
                      tracksy <= UPPERLIMIT && tracksy >= LOWERLIMIT)) {
                    MessageBox.Show("Coordinates out of range.", "Move Text");
                } else {
                    copymaintozero();
                    // Move text: only the two anchor words change, and the characters and other
                    // header words stay as they are.
                    textdata[textmaxadd] = tracksx;
                    textdata[textmaxadd + 1] = tracksy;
                    statusbar1str = "Edit text.";
                    mode = MODE_EDITTEXT;
                    settextoriginxy();
                    redraw();
                }
            } /* Move text */
            else {
            if (mode == mode_blockmodeorigin && e.Button == MouseButtons.Left) {
                tracksy = snapax(yyyy+middley);
                tracksx = snapax(xxxx+middlex);
                if (!( tracksx <= UPPERLIMIT && tracksx >= LOWERLIMIT &&
                       tracksy <= UPPERLIMIT && tracksy >= LOWERLIMIT )) {
                    MessageBox.Show("Coordinates out of range.", "Blockmode.");
                    goto Form1_MouseDownb;
                }
                // Block origin: the snapped point becomes originx,originy, and block mode resumes.
                originx = tracksx;
                originy = tracksy;
                mode = MODE_FBM;
                statusbar1str = "Blockmode.";
                redraw();
            } /* Origin blockmode */
            if (mode == MODE_NEWSYMBOLDI && e.Button == MouseButtons.Left) {
                tracksx = snapax(xxxx+middlex);
                tracksy = snapax(yyyy+middley);
                if (!( tracksx <= UPPERLIMIT && tracksx >= LOWERLIMIT &&
                       tracksy <= UPPERLIMIT && tracksy >= LOWERLIMIT )) {
                    MessageBox.Show("Coordinates out of range.", "New Symbol");
                } else {
                    copymaintozero();
                    // If newfromlibrary returns 0, the placement is abandoned through
                    // changefunction0. Otherwise the new symbol at symbolmaxadd is aligned with
                    // lineuptrackssymbols.
                    if (newfromlibrary() == 0) { changefunction0(); goto Form1_MouseDownb; }
                    statusbar1str = "Edit Symbol.";
                    symboloriginxy();
                    symbolinfo();
                    mode = mode_editsymbol;
                    lineuptrackssymbols(symbolmaxadd);
                    redraw();
                }
            }
            /* New symbol (digital i) */
            else if (mode == mode_findsymbol && e.Button == MouseButtons.Left) {
                tracksx = snapax(xxxx+middlex);
                tracksy = snapax(yyyy+middley);
                // Find symbol: aa and ab hold the best x and y distances so far, starting at
                // 536870911 each so that their sum still fits in an int. A symbol wins when its
                // |dx|+|dy| is strictly smaller, and fulldioversymbol steps to the next symbol.
                // With no symbols, symbolmaxadd stays as it was.
                s = 1; aa = 536870911; ab = 536870911;
                for (; ; ) {
                    if (symboldata[s] == 0xffff) break;
                    ae = s;
                    ac = (int) abs(tracksx-symboldata[s]);
                    ad = (int) abs(tracksy-symboldata[s+1]);
                    z = ac+ad;
                    t = aa+ab;
                    if (z < t) { aa = ac; ab = ad; symbolmaxadd = ae; }
                    s = fulldioversymbol(s);
                }
                statusbar1str = "Edit Symbol";
                if (posonscreenq(symboldata[symbolmaxadd], symboldata[symbolmaxadd + 1]) == NO) {
                    middlex = symboldata[symbolmaxadd];
                    middley = symboldata[symbolmaxadd + 1];
                }
                symboloriginxy();
                symbolinfo();
                mode = mode_editsymbol;
                redraw();
            }
            else if (mode == mode_repeatsymbol && e.Button == MouseButtons.Left) {
                tracksx = snapax(xxxx+middlex);
                tracksy = snapax(yyyy+middley);
                // Repeat symbol: the next reference number is derived from the value at offset 8.
                // The whole symbol's length, from symbolmaxadd to fulldioversymbol's result, is
                // the size passed to mmu.
                getnextrefnumber(symboldata[symbolmaxadd + 8]);
                v = symbolmaxadd;
                w = fulldioversymbol(v);
                if (mmu(w - v, 6) != YES) {
                    MessageBox.Show("No room to repeat symbol.", "Repeat Symbol.");
                    statusbar1str = "Edit Symbol";
                    redraw();
                } else {
                    copymaintozero();
                    v = symbolmaxadd;
                    af = tracksx - symboldata[symbolmaxadd]; ag = tracksy-symboldata[symbolmaxadd+1];
                    // The copy is appended at the 0xffff end. The SYMBOL_RECORDSIZE header goes
                    // first, its anchor is then shifted by af,ag and offset 7 gets nextrefnumber.
                    // Two 255-terminated strings follow, copied with their terminators, and then a
                    // new 0xffff.
                    for (w = 1; ; ) {
                        if (symboldata[w] == 0xffff) break;
                        w = fulldioversymbol(w);
                    }
                    symbolmaxadd = w;
                    for (t = 1; t <= SYMBOL_RECORDSIZE; t++) {
                        symboldata[w++] = symboldata[v++];
                    }
                    ah = w;
                    ah -= SYMBOL_RECORDSIZE;
                    symboldata[ah] += af;
                    symboldata[ah+1] += ag;
                    symboldata[ah+7] = nextrefnumber;
                    for (; ; ) {
                        z = symboldata[v]; symboldata[w] = z; v++; w++;
                        if (z == 255) break;
                    }
                    for (; ; ) {
                        z = symboldata[v]; symboldata[w] = z; v++; w++;
                        if (z == 255) break;
                    }
                    symboldata[w] = 0xffff;
                    statusbar1str = "Edit Symbol";
                    symboloriginxy();
                    if (posonscreenq(symboldata[symbolmaxadd], symboldata[symbolmaxadd + 1]) == NO) {
                        middlex = symboldata[symbolmaxadd];
                        middley = symboldata[symbolmaxadd + 1];
                    }
                    mode = mode_editsymbol;
                    lineuptrackssymbols(symbolmaxadd);
                    symbolinfo();
                    redraw();
                }
            }
            else if (mode == mode_movesymbol && e.Button == MouseButtons.Left) {
                tracksy = snapax(yyyy + middley);
                tracksx = snapax(xxxx + middlex);
                if (!(tracksx <= UPPERLIMIT && tracksx >= LOWERLIMIT &&
                      tracksy <= UPPERLIMIT && tracksy >= LOWERLIMIT)) {
                    MessageBox.Show("Coordinates out of range.", "Move symbol.");
                } else {
                    copymaintozero();
                    symboldata[symbolmaxadd] = tracksx;
                    symboldata[symbolmaxadd + 1] = tracksy;
                    lineuptracks();
                    statusbar1str = "Edit Symbol";
                    mode = mode_editsymbol;
                    symboloriginxy();
                    // Unlike most branches, moving a symbol always recentres the view on it, not
                    // only when it is off screen.
                    middlex = symboldata[symbolmaxadd];
                    middley = symboldata[symbolmaxadd + 1];
                    symbolinfo();
                    redraw();
                }
            }
            else if (mode == mode_relativeorigin && e.Button == MouseButtons.Left) {
                tracksy = snapax(yyyy + middley);
                tracksx = snapax(xxxx + middlex);
                if (!(tracksx <= UPPERLIMIT && tracksx >= LOWERLIMIT &&
                      tracksy <= UPPERLIMIT && tracksy >= LOWERLIMIT)) {
                    MessageBox.Show("Coordinates out of range.", "Relative origin.");
                    changefunction0();
                } else {
                    // reloriginx,reloriginy take the snapped point, and changefunction0 runs in
                    // both outcomes.
                    reloriginx = tracksx;
                    reloriginy = tracksy;
                    changefunction0();
                    redraw();
                }
            }

            else if (mode == mode_movereference && e.Button == MouseButtons.Left) {
                // Move reference: the click is turned into a position in the library symbol's
                // frame and stored at offsets 4 and 5 of the current symbol.
                statusbar1str = "";
                tracksy = snapax(yyyy + middley);
                tracksx = snapax(xxxx + middlex);
                if (!(tracksx <= UPPERLIMIT && tracksx >= LOWERLIMIT &&
                      tracksy <= UPPERLIMIT && tracksy >= LOWERLIMIT)) {
                    MessageBox.Show("Coordinates out of range.", "Move Reference.");
                    mode = mode_editsymbol;
                    goto Form1_MouseDownb;
                }
                copymaintozero();
                w = symbolmaxadd;
                // The symbol anchor, the angle at offset 10 and the set11 flip bit are read. The
                // name stored from offset 12 up to its 255 is then collected into schemnamebuff,
                // and the application exits if schem_name_existq returns NO.
                SYMBOLSTARTX = symboldata[w]; SYMBOLSTARTY = symboldata[w + 1]; SYMBOLANGLE = symboldata[w + 10];
                SYMBOLFLIPPEDq = 0;
                if ((symboldata[w + 2] & set11) != 0) SYMBOLFLIPPEDq = YES;
                w += 12;
                schemnamebuff = "";
                for (; ; ) {
                    if (symboldata[w] == 255) break;
                    schemnamebuff += ((char)symboldata[w]).ToString();
                    w++;
                }
                if (schem_name_existq() == NO) {
                    MessageBox.Show("Fatal error reading internal library.", "Move Reference.");
                    System.Windows.Forms.Application.Exit();
                }
                // lastschemdi is read right after schem_name_existq and indexes slibrary for the
                // library start point.
                w = lastschemdi;
                SCHEMSTARTX = slibrary[w]; SCHEMSTARTy = slibrary[w + 1];
                w = symbolmaxadd;
                // The offset from the symbol anchor is rotated by the negated angle with orgx and
                // orgy zeroed, then mirrored in x when the symbol is flipped. Adding and then
                // subtracting SYMBOLSTARTX and SYMBOLSTARTY cancels out, so the result is that
                // offset plus the library start. For example, anchor (1000,1000), angle 0,
                // unflipped, click (1200,900) and library start (50,60) give (250,−40).
                tx1 = tracksx - SYMBOLSTARTX; ty1 = tracksy - SYMBOLSTARTY;
                orgx = 0; orgy = 0;
                textcharrotatetx1ty1(-SYMBOLANGLE);
                if (SYMBOLFLIPPEDq != NO) tx1 = -tx1;
                tx1 += SYMBOLSTARTX; ty1 += SYMBOLSTARTY;
                tx1 -= SYMBOLSTARTX;
                tx1 += SCHEMSTARTX;
                ty1 -= SYMBOLSTARTY;
                ty1 += SCHEMSTARTy;
                symboldata[w + 4] = tx1;
                symboldata[w + 5] = ty1;
                mode = mode_editsymbol;
                redraw();
            }
            else if (mode == mode_insertvertical && e.Button == MouseButtons.Left) {
                // Insert vertical: every track point, text anchor and symbol anchor whose x is at
                // least the snapped x gains 100. A click at x = 500 moves points at 500 and 700 to
                // 600 and 800 and leaves a point at 499 alone.
                tracksy = snapax(yyyy + middley);
                tracksx = snapax(xxxx + middlex);
                if (!(tracksx <= UPPERLIMIT && tracksx >= LOWERLIMIT &&
                      tracksy <= UPPERLIMIT && tracksy >= LOWERLIMIT)) {
                    MessageBox.Show("Coordinates out of range.", "Insert vertical.");
                    mode = mode_editsymbol;
                } else {
                    statusbar1str = "Insert vertical.";
                    copymaintozero();
                    // Track walk: skip the header, adjust each record until reset0, then step past
                    // reset0 onto the next header or the 0xffff end.
                    for (v = 1; trackdata[v] != 0xffff; ) { v += TRACKSTART_SLIP;
                        for (; ; ) {
                            if (trackdata[v] == reset0) break;
                            if (trackdata[v] >= tracksx) trackdata[v] += 100;
                            v += TRACK_RECORDLENGTH;
                        } /* endl loop */
                        v++;
                    }
                    for (v = 1; textdata[v] != 0xffff; ) {
                        if (textdata[v] >= tracksx) textdata[v] += 100;
                        v += TEXTSTART_SLIP;
                        v = textdatapast255(v);
                    }
                    // Symbols are stepped over by their header size and then by
                    // twicesymboldatapast255, which passes the two 255-terminated strings each
                    // symbol carries.
                    for (v = 1; symboldata[v] != 0xffff; ) {
                        if (symboldata[v] >= tracksx) symboldata[v] += 100;
                        v += SYMBOL_RECORDSIZE;
                        v = twicesymboldatapast255(v);
                    }
                    lineuptracks();
                    redraw();
                }
            }
            else if (mode == mode_inserthorizontal && e.Button == MouseButtons.Left) {
                // Insert horizontal works the same way on y: every y at least the snapped y gains
                // 100.
                tracksy = snapax(yyyy + middley);
                tracksx = snapax(xxxx + middlex);
                if (!(tracksx <= UPPERLIMIT && tracksx >= LOWERLIMIT &&
                      tracksy <= UPPERLIMIT && tracksy >= LOWERLIMIT)) {
                    MessageBox.Show("Coordinates out of range.", "Insert horizontal.");
                    mode = mode_editsymbol;
                } else {
                    copymaintozero();
                    statusbar1str = "Insert horizontal.";
                    for (v = 1; trackdata[v] != 0xffff; ) { v += TRACKSTART_SLIP;
                        for (; ; ) {
                            if (trackdata[v] == reset0) break;
                            if (trackdata[v + 1] >= tracksy) trackdata[v+1] += 100;
                            v += TRACK_RECORDLENGTH;
                        } /* endl loop */
                        v++;
                    }
                    for (v = 1; textdata[v] != 0xffff; ) {
                        if (textdata[v + 1] >= tracksy) textdata[v + 1] += 100;
                        v += TEXTSTART_SLIP;
                        v = textdatapast255(v);
                    }
                    for (v = 1; symboldata[v] != 0xffff; ) {
                        if (symboldata[v + 1] >= tracksy) symboldata[v + 1] += 100;
                        v += SYMBOL_RECORDSIZE;
                        v = twicesymboldatapast255(v);
                    }
                    lineuptracks();
                    redraw();
                }
            }

            /* New symbol (digital i from 'library' schem) */
            else if (mode == mode_newsymbolfrom && e.Button == MouseButtons.Left) {
                tracksx = snapax(xxxx + middlex);
                tracksy = snapax(yyyy + middley);
                if (!(tracksx <= UPPERLIMIT && tracksx >= LOWERLIMIT &&
                      tracksy <= UPPERLIMIT && tracksy >= LOWERLIMIT)) {
                    MessageBox.Show("Coordinates out of range.", "New Symbol");
                } else {
                    copymaintozero();
                    if (newfromlibraryfrom() == 0) { changefunction0(); goto Form1_MouseDownb; }
                    statusbar1str = "Edit Symbol.";
                    symboloriginxy();
                    symbolinfo();
                    mode = mode_editsymbol;
                    lineuptrackssymbols(symbolmaxadd);
                    redraw();
                }
            }
            else if (mode == mode_editsymbol && e.Button == MouseButtons.Left) {
                // In symbol-edit mode a left click moves the current symbol's anchor to the
                // snapped point and aligns tracks. It also sets the set13 bit in the symbol's
                // offset-2 word.
                tracksx = snapax(xxxx + middlex);
                tracksy = snapax(yyyy + middley);
                if (!(tracksx <= UPPERLIMIT && tracksx >= LOWERLIMIT &&
                      tracksy <= UPPERLIMIT && tracksy >= LOWERLIMIT)) {
                    MessageBox.Show("Coordinates out of range.", "New Symbol");
                } else {
                    copymaintozero();
                    symboldata[symbolmaxadd] = tracksx;
                    symboldata[symbolmaxadd+1] = tracksy;
                    lineuptracks();
                    lineuptrackssymbols(symbolmaxadd);
                    statusbar1str = "Edit Symbol.";
                    symboloriginxy();
                    symbolinfo();
                    mode = mode_editsymbol;
                    symboldata[symbolmaxadd+2] |= set13;
                    redraw();
                }                
            }
            else if (mode == MODE_EDITTEXT && e.Button == MouseButtons.Left) {
                // In text-edit mode a left click moves the current text's anchor to the snapped
                // point.
                tracksx = snapax(xxxx + middlex);
                tracksy = snapax(yyyy + middley);
                if (!(tracksx <= UPPERLIMIT && tracksx >= LOWERLIMIT &&
                        tracksy <= UPPERLIMIT && tracksy >= LOWERLIMIT)) {
                    MessageBox.Show("Coordinates out of range.", "New Symbol");
                } else {
                    copymaintozero();
                    textdata[textmaxadd] = tracksx;
                    textdata[textmaxadd + 1] = tracksy;
                    statusbar1str = "Edit Text.";
                    settextoriginxy();
                    textinfo();
                    redraw();
                }
            }
            else if (mode == MODE_FBM && e.Button == MouseButtons.Left) {
                // In block mode a plain left click shifts the block with shiftblock, as the
                // shift-block mode does, but without calling lineuptracks.
                tracksy = snapax(yyyy + middley);
                tracksx = snapax(xxxx + middlex);
                copymaintozero();
                shiftblock(tracksx, tracksy);
                mode = MODE_FBM;
                statusbar1str = "Blockmode.";
                redraw();
            } /* end of down click when in MODE_FBM */
            }

            }
            // Target of every goto exit: cancels, refusals and completed finds all leave the
            // handler here.
            Form1_MouseDownb:;
        } /* Open form1 mouse down */ 
    }
}
