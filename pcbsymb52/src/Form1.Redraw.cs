/*
 * Repaints the symbol editor on each paint event. redraw7 refreshes the status strips and works
 * out the visible world rectangle from middlex, middley and the zoom. It then walks the track,
 * text, pad and pin arrays, each a flat int list ended by 65535. Next it overlays the block box,
 * origin, border, grid and rubber band, and finally rebuilds the menu strip for the current mode.
 * Every line goes through drawline, which maps world units to pixels around the window centre and
 * skips lines that lie wholly off screen. The text routines share fields such as textx, texty,
 * toriginx1, tangle1 and thistextsize, which drawonetext and drawonecon set before each character
 * is drawn.
 */
using System.Drawing;
using System.Windows.Forms;

namespace pcbsymb52
{
    public partial class Form1 : Form
    {
        // screen refresh
        private void redraw7(object sender, PaintEventArgs e)
        {
            // Mode 0 sets the first status message to a single space, so text left from an earlier
            // edit mode does not show in the idle display.
            if (mode == 0)
                statusbar1str = " ";

            zz1.Text = "F1=Edit line. F2=New line. F3=Edit pad. F4=New pad. F5=Edit text. F6=New text. F7=Edit pin. F8=New pin";
            // The status text is rebuilt on every paint, joining both strings with a bar, so a
            // message changed elsewhere appears at the next repaint.
            zz2.Text = statusbar1str + " | " + statusbar2str;

            zz1.ForeColor = Color.Black;
            zz1.BackColor = Color.White;
            sb1.Items.Add(zz1);
            zz2.ForeColor = Color.Black;
            zz2.BackColor = Color.White;
            sb2.Items.Add(zz2);

            this.Controls.Add(sb1);
            this.Controls.Add(sb2);

            // These values come from the form's outer size. drawline, grid and the bounds below
            // centre the view on half of each, so world point (middlex, middley) lands at the
            // middle of the form.
            ClientWidth = this.Width;
            ClientHeight = this.Height;

            this.BackColor = Color.Black;

            // The visible world extent is the view centre plus or minus half the window scaled by
            // mpyzoom, widened by a 1000-unit margin. If middlex is 32000 and mpyzoom returns
            // 8000, maxxeen becomes 41000. A bound past UPPERLIMIT is replaced by 49000, and one
            // under LOWERLIMIT by 15000.
            maxxeen = middlex + mpyzoom(ClientWidth / 2) + 1000;
            if (maxxeen > UPPERLIMIT)
                maxxeen = 49000;

            maxyeen = middley + mpyzoom(ClientHeight / 2) + 1000;
            if (maxyeen > UPPERLIMIT)
                maxyeen = 49000;

            minxeen = middlex - mpyzoom(ClientWidth / 2) - 1000;
            if (minxeen < LOWERLIMIT)
                minxeen = 15000;

            minyeen = middley - mpyzoom(ClientHeight / 2) - 1000;
            if (minyeen < LOWERLIMIT)
                minyeen = 15000;

            // This second set of bounds is the same window edge without the 1000 margin, clamped
            // the same way.
            maxxeen2 = middlex + mpyzoom(ClientWidth / 2);
            if (maxxeen2 > UPPERLIMIT)
                maxxeen2 = 49000;

            maxyeen2 = middley + mpyzoom(ClientHeight / 2);
            if (maxyeen2 > UPPERLIMIT)
                maxyeen2 = 49000;

            minxeen2 = middlex - mpyzoom(ClientWidth / 2);
            if (minxeen2 < LOWERLIMIT)
                minxeen2 = 15000;

            minyeen2 = middley - mpyzoom(ClientHeight / 2);
            if (minyeen2 < LOWERLIMIT)
                minyeen2 = 15000;

            // Starting at index 1, each track is a run of four-int points (x, y, layer flags,
            // width) closed by a single 65534, and the whole list ends with 65535. The hatch flag
            // is read once per track, from the set13 bit of its second point.
            int i, j;
            j = 1;
            while (trackdata[j] != 65535)
            {
                if ((trackdata[j + 4 + 2] & set13) != 0)
                    hatch = 1;
                else
                    hatch = 0;
                // Each pass draws the segment from the point at j to the point at j+4, using the
                // colour (low seven bits of the flags) and the width stored with the end point.
                while (trackdata[j + 4] != 65534)
                {
                    tx1 = trackdata[j];
                    ty1 = trackdata[j + 1];
                    tx2 = trackdata[4 + j];
                    ty2 = trackdata[4 + j + 1];
                    drawtrackcolor = colortable(trackdata[j + 4 + 2] & 127);
                    radius = trackdata[j + 4 + 3];
                    // The stored width is scaled with scalemx, the same scaling drawline applies
                    // to x offsets, before drawtrack receives it.
                    radius = scalemx(radius);
                    drawtrack(drawtrackcolor, radius, e);
                    j += 4;
                }
                // This skips the last point and the 65534 marker. For points at 1, 5 and 9 with
                // 65534 at 13, segments 1→5 and 5→9 are drawn, then j moves from 9 to 14, the next
                // track's first point.
                j += 5;
            }

            drawref(e);

            // A text record is a six-int header followed by character codes ended by 255. After
            // the header is skipped, textdatapast255 receives the first character's index.
            i = 1;
            while (textdata[i] != 65535)
            {
                drawonetext(i, e);
                i += 6;
                i = textdatapast255(i);
            }

            // Pads are fixed six-int records, so stepping by 6 reaches each pad until the 65535
            // terminator.
            i = 1;
            while (padata[i] != 65535)
            {
                drawonepad(i, e);
                i += 6;
            }

            // A pin record is a ten-int header plus a name ended by 255. condatapast255 returns
            // the index just after that 255, where the next record starts.
            j = 1;
            while (condata[j] != 65535)
            {
                drawonecon(j, e);
                j += 10;
                j = condatapast255(j);
            }

            // When blockboxonq is set, the block rectangle between (bstartx, bstarty) and (bendx,
            // bendy) is outlined in world units, one side per call.
            if (blockboxonq != 0)
            {
                drawline(bstartx, bstarty, bendx, bstarty, 1, Brushes.White, e);
                drawline(bendx, bstarty, bendx, bendy, 1, Brushes.White, e);
                drawline(bendx, bendy, bstartx, bendy, 1, Brushes.White, e);
                drawline(bstartx, bendy, bstartx, bstarty, 1, Brushes.White, e);
            }

            // The relative origin is drawn only when both coordinates are nonzero, so an origin
            // with either coordinate at 0 is not shown.
            if (originx != 0 && originy != 0)
                redrawdisplayorigin(e);
            box2(e);
            grid(e);

            // The rubber band is drawn only in modes 2 and 3, and only while rubber equals 2.
            if (mode == 3 || mode == 2)
            {
                if (rubber == 2)
                    drawrubber(e);
            }

            if (mode == 32) // block selection
            {
                drawline(bstartx, bstarty, bendx, bstarty, 1, Brushes.White, e);
                drawline(bstartx, bendy, bendx, bendy, 1, Brushes.White, e);
                drawline(bstartx, bstarty, bstartx, bendy, 1, Brushes.White, e);
                drawline(bendx, bstarty, bendx, bendy, 1, Brushes.White, e);
                // winker goes up by one on each paint in block selection and the mask keeps it
                // within 0 to 3, so 3 becomes 4 and then 0.
                winker++;
                winker &= 3;
            }

            // handle menu mostly
            ms1.Items.Clear();
            ToolStripMenuItem libbutton = new ToolStripMenuItem("Library Definitions");
            ms1.Items.Add(libbutton);
            libbutton.DropDownItems.Add("New library definition", null, libnewclick);
            libbutton.DropDownItems.Add("Get definition from library to edit", null, editfromlibclick);
            libbutton.DropDownItems.Add("Add to library or update library", null, libaddtoclick);
            libbutton.DropDownItems.Add("Delete from library", null, libdelclick);
            libbutton.DropDownItems.Add("Create new library", null, libcreateclick);
            libbutton.DropDownItems.Add("Scan library", null, libscanclick);
            libbutton.DropDownItems.Add("Check for duplicate definitions", null, repeatlibclick);
            ToolStripMenuItem b1button = new ToolStripMenuItem("Main Menu");
            ms1.Items.Add(b1button);
            b1button.DropDownItems.Add("F1 Edit track", null, f1edittrackclick);
            b1button.DropDownItems.Add("F2 New track", null, f2newtrackclick);
            b1button.DropDownItems.Add("F3 Edit pad", null, f3editpadclick);
            b1button.DropDownItems.Add("F4 New pad", null, f4newpadclick);
            b1button.DropDownItems.Add("F5 Edit text", null, f5edittextclick);
            b1button.DropDownItems.Add("F6 New text", null, f6newtextclick);
            b1button.DropDownItems.Add("F7 Edit pin", null, f7editpinclick);
            b1button.DropDownItems.Add("F8 New pin", null, f8newpinclick);
            b1button.DropDownItems.Add("F9 Blockmode", null, f9blockmodeclick);
            b1button.DropDownItems.Add("Edit reference", null, f10editrefclick);
            b1button.DropDownItems.Add("Status", null, f11statusclick);
            b1button.DropDownItems.Add("Realign definition", null, realigndefclick);
            b1button.DropDownItems.Add("Screen capture", null, screencapture);
            ToolStripMenuItem or1 = new ToolStripMenuItem("Options");
            ms1.Items.Add(or1);
            or1.DropDownItems.Add("Z Zoom", null, zoomclick);
            or1.DropDownItems.Add("U Unzoom", null, unzoomclick);
            or1.DropDownItems.Add("1-7 Zoom");
            or1.DropDownItems.Add("Focus on content", null, focusclick);
            or1.DropDownItems.Add("Grid", null, gridclick);
            or1.DropDownItems.Add("Relative origin", null, relorgclick);
            or1.DropDownItems.Add("Relative coordinates", null, relcoordsclick);
            or1.DropDownItems.Add("Absolute coordinates", null, abscoordsclick);
            or1.DropDownItems.Add("Imperial/Metric", null, impmetclick);

            ToolStripMenuItem defwizard = new ToolStripMenuItem("Definition wizard");
            ms1.Items.Add(defwizard);
            defwizard.DropDownItems.Add("SIL package", null, silpackageclick);
            defwizard.DropDownItems.Add("DIL package", null, dilpackageclick);
            defwizard.DropDownItems.Add("Circular package", null, circlepackageclick);
            defwizard.DropDownItems.Add("Quad package", null, quadpackageclick);
            defwizard.DropDownItems.Add("BGA package", null, bgapackageclick);



            // At most one of these menus is added, because each tests a different value of mode: 3
            // for tracks, 40 for pads, 5 for text, 4 for pins, 6 for references and 8 for block
            // mode.
            if (mode == 3)
            {
                ToolStripMenuItem tra1 = new ToolStripMenuItem("Tracks");
                ms1.Items.Add(tra1);
                tra1.DropDownItems.Add("Tr(a)ck layer", null, trackwholelayerclick);
                tra1.DropDownItems.Add("(B)ack one segment", null, trackbackclick);
                tra1.DropDownItems.Add("(C)urrent segment", null, trackcurrclick);
                tra1.DropDownItems.Add("(D)elete segment", null, trackdelclick);
                tra1.DropDownItems.Add("(E)nd segment", null, trackendclick);
                tra1.DropDownItems.Add("(H)ome segment", null, trackhomeclick);
                tra1.DropDownItems.Add("(I)nvert track", null, trackinvertclick);
                tra1.DropDownItems.Add("(J) make arc from track", null, trackcircleclick);
                tra1.DropDownItems.Add("(K)ill track", null, trackkillclick);
                tra1.DropDownItems.Add("(N)ext segment", null, tracknextclick);
                tra1.DropDownItems.Add("Segment (L)ayer", null, trackseglayerclick);
                tra1.DropDownItems.Add("(R)epeat track", null, trackrepeatclick);
                tra1.DropDownItems.Add("(S)hift track", null, trackshiftclick);
                tra1.DropDownItems.Add("(T)rack width", null, trackwidthclick);
                tra1.DropDownItems.Add("Segment (W)idth", null, tracksegwidthclick);
                tra1.DropDownItems.Add("(V) Resist on/off", null, trackresistclick);
                tra1.DropDownItems.Add("(Y) Copy Layer to all Tracks", null, trackcopyclick);
            }
            if (mode == 40)
            {
                ToolStripMenuItem pad1 = new ToolStripMenuItem("Pads");
                ms1.Items.Add(pad1);
                pad1.DropDownItems.Add("(A)ttributes", null, padattrclick);
                pad1.DropDownItems.Add("(C)urrent", null, padcurrclick);
                pad1.DropDownItems.Add("(D)elete", null, paddeleteclick);
                pad1.DropDownItems.Add("(M)ove", null, padmoveclick);
                pad1.DropDownItems.Add("(R)epeat", null, padrepeatclick);
                pad1.DropDownItems.Add("Repeat with place relative", null, padreprelclick);
                pad1.DropDownItems.Add("Copy current pad to all pads", null, padcopyclick);
                pad1.DropDownItems.Add("Add pin to this pad", null, pinpadclick);
                pad1.DropDownItems.Add("Copy this pad layer to all pads", null, padcopylayerclick);
                pad1.DropDownItems.Add("TQFP Copy current pad to all pads following previous pad width/height", null, padcopy2click);
            }
            if (mode == 5)
            {
                ToolStripMenuItem text1 = new ToolStripMenuItem("Text");
                ms1.Items.Add(text1);
                text1.DropDownItems.Add("(A)ttributes", null, textattrclick);
                text1.DropDownItems.Add("(C)urrent", null, textcurrclick);
                text1.DropDownItems.Add("(D)elete", null, textdelclick);
                text1.DropDownItems.Add("(F)lip", null, textflipclick);
                text1.DropDownItems.Add("(M)ove", null, textmoveclick);
                text1.DropDownItems.Add("(R)epeat", null, textrepeatclick);
            }
            if (mode == 4)
            {
                ToolStripMenuItem pin1 = new ToolStripMenuItem("Pins");
                ms1.Items.Add(pin1);
                pin1.DropDownItems.Add("Autopin", null, pinautopinclick);
                pin1.DropDownItems.Add("(A)ttributes", null, pinattrclick);
                pin1.DropDownItems.Add("(C)urrent", null, pincurrclick);
                pin1.DropDownItems.Add("(D)elete", null, pindelclick);
                pin1.DropDownItems.Add("Move P(i)n Number", null, pinmovepinnumberclick);
                pin1.DropDownItems.Add("Move Pin (N)ame", null, pinmovepinnameclick);
                pin1.DropDownItems.Add("(M)ove whole pin", null, pinmovewholepinclick);
                pin1.DropDownItems.Add("All (P)in size", null, pinallpinsizeclick);
                pin1.DropDownItems.Add("(R)epeat", null, pinrepeatclick);
                pin1.DropDownItems.Add("(S) Copy pin layer to all pins", null, pincopylayerallclick);
                pin1.DropDownItems.Add("Mirror in X direction", null, pinmirrorxclick);
                pin1.DropDownItems.Add("Mirror in Y direction", null, pinmirroryclick);
                pin1.DropDownItems.Add("Align pin with nearest pad", null, pinalignclick);
                pin1.DropDownItems.Add("Auto-Align pin number and text", null, pinalign2click);
            }
            if (mode == 6)
            {
                ToolStripMenuItem ref1 = new ToolStripMenuItem("References");
                ms1.Items.Add(ref1);
                ref1.DropDownItems.Add("(A)ttributes", null, refattrclick);
                ref1.DropDownItems.Add("(C)urrent", null, refcurrclick);
                ref1.DropDownItems.Add("(M)ove", null, refmoveclick);
                ref1.DropDownItems.Add("Change reference names", null, refchangeclick);
            }
            if (mode == 8)
            {
                ToolStripMenuItem blk1 = new ToolStripMenuItem("Blockmode");
                ms1.Items.Add(blk1);
                blk1.DropDownItems.Add("Rotate (A)nticlockwise", null, blockanticlick);
                blk1.DropDownItems.Add("(C)urrent", null, blockcurrclick);
                blk1.DropDownItems.Add("(E)rase", null, blockeraseclick);
                blk1.DropDownItems.Add("Rotate c(L)ockwise", null, blockclockclick);
                blk1.DropDownItems.Add("Set (O)rigin", null, blockorgclick);
                blk1.DropDownItems.Add("(P)rint", null, blockprintclick);
                blk1.DropDownItems.Add("(R)epeat block", null, blockrepeatclick);
                blk1.DropDownItems.Add("(S)hift block", null, blockshiftclick);
            }
            // Help takes its click handler directly and has no drop-down items. It is added last,
            // so it sits at the end of the strip.
            ToolStripMenuItem hlp1 = new ToolStripMenuItem("Help", null, helpclick);
            ms1.Items.Add(hlp1);

            this.Controls.Add(ms1);
        }

        // border around the drawing area
        private void box(PaintEventArgs e)
        {
            // Outlines the square from LOWERLIMIT to UPPERLIMIT on both axes at width 1, each side
            // starting where the previous one ended. Writing through the shared x1, y1, x2, y2 and
            // radius fields replaces their earlier values.
            radius = 1;
            x1 = LOWERLIMIT;
            y1 = LOWERLIMIT;
            x2 = LOWERLIMIT;
            y2 = UPPERLIMIT;
            drawline(x1, y1, x2, y2, radius, Brushes.White, e);
            x1 = LOWERLIMIT;
            y1 = UPPERLIMIT;
            x2 = UPPERLIMIT;
            y2 = UPPERLIMIT;
            drawline(x1, y1, x2, y2, radius, Brushes.White, e);
            x1 = UPPERLIMIT;
            y1 = UPPERLIMIT;
            x2 = UPPERLIMIT;
            y2 = LOWERLIMIT;
            drawline(x1, y1, x2, y2, radius, Brushes.White, e);
            x1 = UPPERLIMIT;
            y1 = LOWERLIMIT;
            x2 = LOWERLIMIT;
            y2 = LOWERLIMIT;
            drawline(x1, y1, x2, y2, radius, Brushes.White, e);
        }

        /// <summary>
        /// Fills col with RGB byte triples. Entry 0 is white, followed by groups of five colours
        /// (red, green, blue, cyan, magenta) at intensity 255 - j, with j rising by 3 per group. i
        /// grows by 15 per pass and the loop stops once it exceeds 769, after 52 groups that write
        /// up to index 782, so col needs 783 bytes. The first red is (252, 0, 0) and the last group
        /// uses 99; because j peaks at 156, its reset to 3 is never reached.
        /// </summary>
        private void setupcol()
        {
            col[0] = 255;
            col[1] = 255;
            col[2] = 255;
            int i, j;
            i = 3;
            j = 3;
            do
            {
                col[i] = (byte)(255 - j);
                col[i + 1] = 0;
                col[i + 2] = 0;
                i += 3;
                col[i] = 0;
                col[i + 1] = (byte)(255 - j);
                col[i + 2] = 0;
                i += 3;
                col[i] = 0;
                col[i + 1] = 0;
                col[i + 2] = (byte)(255 - j);
                i += 3;
                col[i] = 0;
                col[i + 1] = (byte)(255 - j);
                col[i + 2] = (byte)(255 - j);
                i += 3;
                col[i] = (byte)(255 - j);
                col[i + 1] = 0;
                col[i + 2] = (byte)(255 - j);
                i += 3;

                j += 3;
                if (j > 255)
                    j = 3;
            } while (i <= 769);
        }

        /// <summary>
        /// Scans forward from zx to the next 255 and returns the index after it. If condata[13] is
        /// 255, a call with zx 11 returns 14, and a 255 at zx itself gives zx + 1.
        /// </summary>
        private int condatapast255(int zx)
        {
            while (condata[zx] != 255)
                zx++;
            return zx + 1;
        }


        /// <summary>
        /// Each point is offset from (middlex, middley), scaled by scalemx or scalemy, then shifted
        /// by half the window. If scalemx maps 500 to 250 on an 800-wide window, x 32500 with
        /// middlex 32000 lands at pixel 650. The width goes through scalemx as well.
        /// </summary>
        private void drawline(int x1, int y1, int x2, int y2, int radius, Brush color, PaintEventArgs e)
        {
            radius = scalemx(radius);
            x1 = x1 - middlex;
            y1 = y1 - middley;
            x2 = x2 - middlex;
            y2 = y2 - middley;
            x1 = scalemx(x1);
            y1 = scalemy(y1);
            x2 = scalemx(x2);
            y2 = scalemy(y2);
            x1 = x1 + ClientWidth / 2;
            y1 = y1 + ClientHeight / 2;
            x2 = x2 + ClientWidth / 2;
            y2 = y2 + ClientHeight / 2;

            // A line is skipped only when both ends lie beyond the same window edge by more than
            // the width, so a line crossing the window is still drawn.
            if ((y1 + radius < 0) && (y2 + radius < 0))
                return;
            if ((y1 - radius > ClientHeight) && (y2 - radius > ClientHeight))
                return; // lines outside window not drawn

            if ((x1 + radius < 0) && (x2 + radius < 0))
                return;
            if ((x1 - radius > ClientWidth) && (x2 - radius > ClientWidth))
                return;

            Pen p = new Pen(color, radius);
            e.Graphics.DrawLine(p, x1, y1, x2, y2);

            // Lines wider than 3 pixels get a filled circle of the line width centred on each end,
            // which rounds the ends and the joints between segments.
            if (radius > 3)
            {
                e.Graphics.FillEllipse(color, x1 - radius / 2, y1 - radius / 2, radius, radius);
                e.Graphics.FillEllipse(color, x2 - radius / 2, y2 - radius / 2, radius, radius);
            }
        }

        // display grid if it is switched on
        private void grid(PaintEventArgs e)
        {
            // Grid dots start one step inside LOWERLIMIT and stay below UPPERLIMIT on both axes.
            // The step is 2000 units when zoom is 5 or more and 100 otherwise, and screen
            // positions use the same centre-and-scale mapping as drawline.
            int i, j, k, l, m;

            int n = this.Width;
            m = this.Height;

            if (gridonq == 0)
                return;

            if (zoom >= 5)
                i = 2000;
            else
                i = 100;

            l = n / 2;
            x1 = LOWERLIMIT + i;
            y1 = LOWERLIMIT + i;
            while (true)
            {
                // k is the row's screen y. Once k passes the bottom edge m the grid is finished,
                // while rows with negative k are skipped but still stepped through.
                k = scalemy(y1 - middley);
                k = k + m / 2;
                if (k > m)
                    return;

                if (k >= 0)
                {
                    // Columns advance until the screen x passes n or x1 reaches UPPERLIMIT. Only
                    // positions with x above 0 get a dot, drawn as a one-pixel line at pen width
                    // 2.
                    do
                    {
                        j = scalemx(x1 - middlex) + l;
                        if (j > n)
                            break;

                        if (j > 0)
                        {
                            Pen p = new Pen(Color.White, 2);
                            e.Graphics.DrawLine(p, j, k, j + 1, k);
                        }

                        x1 += i;
                    } while (x1 < UPPERLIMIT);
                }

                // x1 is reset for the next row; the shared x1 and y1 fields keep the grid's last
                // position afterwards.
                x1 = LOWERLIMIT + i;
                y1 += i;

                if (y1 >= UPPERLIMIT)
                    break;
            }
        }

        // the box around the screen
        private void box2(PaintEventArgs e)
        {
            // Draws the same four width-1 sides as box and also overwrites the shared coordinate
            // and radius fields; redraw7 calls this one.
            radius = 1;
            x1 = LOWERLIMIT;
            y1 = LOWERLIMIT;
            x2 = LOWERLIMIT;
            y2 = UPPERLIMIT;
            drawline(x1, y1, x2, y2, radius, Brushes.White, e);
            x1 = LOWERLIMIT;
            y1 = UPPERLIMIT;
            x2 = UPPERLIMIT;
            y2 = UPPERLIMIT;
            drawline(x1, y1, x2, y2, radius, Brushes.White, e);
            x1 = UPPERLIMIT;
            y1 = UPPERLIMIT;
            x2 = UPPERLIMIT;
            y2 = LOWERLIMIT;
            drawline(x1, y1, x2, y2, radius, Brushes.White, e);
            x1 = UPPERLIMIT;
            y1 = LOWERLIMIT;
            x2 = LOWERLIMIT;
            y2 = LOWERLIMIT;
            drawline(x1, y1, x2, y2, radius, Brushes.White, e);
        }

        // outputdec onto screen
        private void drawonecon(int bx, PaintEventArgs e)
        {
            // Pin record fields read here: x and y at 0 and 1, layer flags at 2, size at 3, number
            // position at 4 and 5, pin number at 6, angle at 7 and name position at 8 and 9,
            // followed by the name ended by 255. The colour comes from the low eight bits of the
            // flags.
            int i, j, k;
            Brush dec2color = colortable(condata[bx + 2] & 255);
            hatch = 0;
            // Hatching requires both the set13 bit and a colour other than black.
            if (((condata[bx + 2] & set13) != 0) && (dec2color != Brushes.Black))
                hatch = 1;
            // A size of 3 gives thistextsize 60, so divsize(100) is 30 and the cross extends 30
            // units each way from the pin point.
            thistextsize = (condata[bx + 3] + 1) * 15;
            j = divsize(100);
            x1 = condata[bx] - j;
            x2 = condata[bx] + j;
            y1 = condata[bx + 1] - j;
            y2 = condata[bx + 1] + j;
            xx1 = condata[bx] - j;
            xx2 = condata[bx] + j;
            yy1 = condata[bx + 1] + j;
            yy2 = condata[bx + 1] - j;
            // Each diagonal is drawn black at width 4 first and then in the layer colour at width
            // 2 on top, which gives the cross a dark outline; in the reverse order the colour
            // would be covered.
            drawline(xx1, yy1, xx2, yy2, 4, Brushes.Black, e);
            drawline(x1, y1, x2, y2, 4, Brushes.Black, e);
            drawline(x1, y1, x2, y2, 2, dec2color, e);
            drawline(xx1, yy1, xx2, yy2, 2, dec2color, e);

            // The name is drawn from its own position with flip off and width 1. Each character
            // moves textx by divsize(200), which is 60 units at size 60.
            thistextwidth = 1; // hardcoded
            textx = condata[bx + 8];
            texty = condata[bx + 9];
            orgtextx = condata[bx + 8];
            orgtexty = condata[bx + 9];
            tangle1 = condata[bx + 7] & 3;
            toriginx1 = condata[bx + 8];
            toriginy1 = condata[bx + 9];
            k = bx;
            bx += 10;
            while (true)
            {
                if (condata[bx] == 255)
                    break;
                thistextflip = 0;
                w1textchar(condata[bx], dec2color, 1, e);
                bx++;
                i = 200;
                i = divsize(i);
                textx += i;
            }
            // bx is restored because the name loop advanced it. The pin number is then drawn at
            // its own position with the same angle.
            bx = k;
            thistextflip = 0;
            thistextwidth = 1; // hardcoded
            textx = condata[bx + 4];
            texty = condata[bx + 5];
            orgtextx = condata[bx + 4];
            orgtexty = condata[bx + 5];
            tangle1 = condata[bx + 7] & 3;
            toriginx1 = condata[bx + 4];
            toriginy1 = condata[bx + 5];
            pinsax2dec(condata[bx + 6], dec2color, e);
            // hatch is cleared so that later drawing does not inherit this pin's setting.
            hatch = 0;
        }

        /// <summary>
        /// Writes ax in decimal without leading zeros. The ten-thousands digit comes first, then
        /// 1000, 100 and 10, and the units digit is drawn even when it is 0, so zero prints as "0".
        /// For 205 the first two digits are skipped, then 2, 0 and 5 are drawn, with textx
        /// advancing after every digit except the last.
        /// </summary>
        private void pinsax2dec(int ax, Brush color, PaintEventArgs e)
        {
            int i = ax / 10000;
            ax = ax % 10000;
            bool shown = i != 0;
            if (shown)
            {
                w1textchar(i + 48, color, 1, e);
                textx += divsize(200);
            }
            int divisor = 1000;
            while (divisor >= 10)
            {
                i = ax / divisor;
                ax = ax % divisor;
                if (i != 0)
                    shown = true;
                if (shown)
                {
                    w1textchar(i + 48, color, 1, e);
                    textx += divsize(200);
                }
                divisor /= 10;
            }
            i = ax;
            w1textchar(i + 48, color, 1, e);
        }

        /// <summary>
        /// Scales ax by thistextsize / 200 using integer division, so 200 yields the size itself;
        /// at size 60, divsize(100) is 30 and divsize(150) is 45. A size under 8 is raised to 8 in
        /// the shared field, so the change persists for later calls.
        /// </summary>
        private int divsize(int ax)
        {
            if (thistextsize < 8)
                thistextsize = 8;
            ax = thistextsize * ax;
            return (ax / 200);
        }

        /// <summary>
        /// Rotates (tx1, ty1) about (orgx, orgy) by angle quarter turns and writes the masked angle
        /// back. With (dx, dy) as the offset, angle 1 gives (-dy, dx), 2 gives (-dx, -dy) and 3
        /// gives (dy, -dx). About (0, 0), the point (10, 0) becomes (0, 10), (-10, 0) or (0, -10).
        /// </summary>
        private void funcanglety1tx1()
        {
            angle = angle & 3;
            if (angle == 0) return;

            int temporg;
            if (angle == 1)
            {
                tx1 = tx1 - orgx;
                tx1 = tx1 + orgy;
                temporg = ty1;
                ty1 = tx1;
                tx1 = temporg;
                tx1 = tx1 - orgy;
                tx1 = -tx1;
                tx1 = tx1 + orgx;
            }
            else if (angle == 2)
            {
                tx1 -= orgx;
                tx1 = -tx1;
                tx1 = tx1 + orgx;
                ty1 = ty1 - orgy;
                ty1 = -ty1;
                ty1 = ty1 + orgy;
            }
            else if (angle == 3)
            {
                tx1 = tx1 - orgx;
                tx1 = -tx1;
                tx1 = tx1 + orgy;
                temporg = ty1;
                ty1 = tx1;
                tx1 = temporg;
                tx1 = tx1 - orgy;
                tx1 = tx1 + orgx;
            }
            // if angle 0 no change
        }

        /// <summary>
        /// Applies the same quarter-turn rotation to (tx2, ty2), so both ends of a stroke turn
        /// about one origin; textchar sets orgx, orgy and angle before calling the pair.
        /// </summary>
        private void funcanglety2tx2()
        {
            angle = angle & 3;
            if (angle == 0) return;

            int temporg;
            if (angle == 1)
            {
                tx2 = tx2 - orgx;
                tx2 = tx2 + orgy;
                temporg = ty2;
                ty2 = tx2;
                tx2 = temporg;
                tx2 = tx2 - orgy;
                tx2 = -tx2;
                tx2 = tx2 + orgx;
            }
            else if (angle == 2)
            {
                tx2 -= orgx;
                tx2 = -tx2;
                tx2 = tx2 + orgx;
                ty2 = ty2 - orgy;
                ty2 = -ty2;
                ty2 = ty2 + orgy;
            }
            else if (angle == 3)
            {
                tx2 = tx2 - orgx;
                tx2 = -tx2;
                tx2 = tx2 + orgy;
                temporg = ty2;
                ty2 = tx2;
                tx2 = temporg;
                tx2 = tx2 - orgy;
                tx2 = tx2 + orgx;
            }
            // if angle 0 no change
        }

        // onetext is one whole text group
        private void drawonetext(int ebx, PaintEventArgs e)
        {
            // Text record fields: x and y at 0 and 1, flags at 2 (low seven bits are the layer,
            // set13 hatch, set11 flip), size at 3, angle at 4 and stroke width at 5, followed by
            // codes ended by 255. The start point is the position, the flip axis and the rotation
            // origin.
            hatch = 0;
            if ((textdata[ebx + 2] & set13) != 0)
                hatch = 1; // hatch text

            thistextflip = 0;
            if ((textdata[ebx + 2] & set11) != 0)
                thistextflip = 1; // flip text

            textx = textdata[ebx];
            texty = textdata[ebx + 1];
            orgtextx = textdata[ebx];
            orgtexty = textdata[ebx + 1];
            toriginx1 = textdata[ebx];
            toriginy1 = textdata[ebx + 1];
            thistextwidth = textdata[ebx + 5];
            thistextsize = textdata[ebx + 3];
            tangle1 = textdata[ebx + 4] & 3;
            thistextlayer = textdata[ebx + 2] & 127;
            ebx += 6;
            // Characters are placed along unrotated x, each advancing textx by divsize(200).
            // textchar rotates every stroke about the fixed start point, so the whole string turns
            // as one piece.
            while (true)
            {
                if (textdata[ebx] == 255)
                    break;
                textchar(textdata[ebx], e);
                textx += divsize(200);
                ebx++;
            }
        }

        private void textchar(int inputchar, PaintEventArgs e)
        {
            // Only codes 32 to 128 are drawn. Each glyph takes 32 ints in textdata2 starting at
            // (code - 32) * 32, read in pairs that give a stroke's two ends, with x in the low
            // byte and y as value / set8. The loop stops only at a low byte of 255.
            inputchar -= 32;
            if (inputchar < 0 || inputchar > 96)
                return;

            int eax, cx, dx;
            int i = inputchar;
            i *= 32;
            int j = 150;

            // j and k are half the scaled cell width (150) and height (200), used to centre the
            // glyph on textx and texty. At size 200, j is 75 and k is 100, so a low byte of 0
            // lands at textx - 75.
            j = divsize(j);
            j /= 2;

            int k = 200;
            k = divsize(k);
            k /= 2;

            while (true)
            {
                eax = textdata2[i] & 255;
                if (eax == 255) return;
                eax = divsize(eax);
                eax += textx;
                eax -= j;
                tx1 = eax;
                orgx = toriginx1;
                orgy = toriginy1;
                angle = tangle1;
                eax = textdata2[i] / set8;
                // Glyph y is negated after scaling, so it runs opposite to world y.
                eax = -divsize(eax);
                eax += texty;
                eax += k;
                ty1 = eax;
                eax = textdata2[i + 1] & 255;
                eax = divsize(eax);
                eax += textx;
                eax -= j;
                cx = eax; // tx2
                eax = textdata2[i + 1] / set8;
                eax = -divsize(eax);
                eax += texty;
                eax += k;
                dx = eax; // ty2
                tx2 = cx;
                ty2 = dx;
                // Flipping mirrors both ends about the text's start x before rotation, so a
                // rotated, flipped string is mirrored within its own frame.
                if (thistextflip != 0) // flip text horizontally
                {
                    tx1 = tx1 - orgtextx;
                    tx1 = -tx1;
                    tx1 = tx1 + orgtextx;
                    tx2 = tx2 - orgtextx;
                    tx2 = -tx2;
                    tx2 = tx2 + orgtextx;
                }

                funcanglety1tx1();
                funcanglety2tx2();
                // Each stroke uses the record's width and layer colour, and drawline scales that
                // width, so stroke thickness follows the zoom.
                drawline(tx1, ty1, tx2, ty2, thistextwidth, colortable(thistextlayer), e);
                i += 2;
            }
        }
    }
}
