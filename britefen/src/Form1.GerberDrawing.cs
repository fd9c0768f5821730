/*
 * Adds imported Gerber tracks and pads to the shared layout arrays, and holds a few form-level
 * helpers: screen capture, coordinate formatting, pad painting, the recent-files list and copying
 * the current state into the numbered snapshot arrays. Each builder (gerberdrawtrack,
 * gerberdraw_sensible_pad, draw_sensible_dpad) first asks mmu for room. It then finds the current
 * end of an array by its 65535 terminator, writes a fixed-layout record over that terminator and
 * writes new terminators after it. The inputs come from shared fields such as tx1, ty1, tx2, ty2,
 * radius, circlex, circley and masternumber, which the caller must set first. The pad entries
 * written here use the same word layout that greysdraw_sensible_pad reads when it paints a pad.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace britefen
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Returns 0 on success and 1 when mmu reports no room, in which case nothing has been
        /// written. With trackshape 0 it appends a two-point track to trackdata. Otherwise it makes
        /// a library definition named after masternumber, holding one rectangular pad, plus a
        /// symbol that places that definition at the lower-left corner of the tx/ty box.
        /// </summary>
        private int gerberdrawtrack()
        {
            // All three capacity checks run before any write, so a failure never leaves a
            // half-written record.
            if (mmu(100, 7) != 1)
            {
                MessageBox.Show("No room for new library definition");
                return 1;
            }
            if (mmu(100, 6) != 1)
            {
                MessageBox.Show("No room for new symbol");
                return 1;
            }
            if (mmu(100, 1) != 1)
            {
                MessageBox.Show("No room for new track");
                return 1;
            }

            if (trackshape == 0)
            {
                // k is the index of the trackdata terminator, and the new track overwrites it.
                int k = track65535();
                string name = Convert.ToString(masternumber);
                getnextnetname();
                oldtname = "";
                int j = 0;
                // Copies the 16 words of netnamenumber (indices 0 to 15), which getnextnetname has
                // just filled, as the track's net name.
                while (j <= 15)
                {
                    trackdata[k] = (ushort)netnamenumber[j];
                    k++;
                    j++;
                }
                // First vertex, 9 words: x, y, reset1, three zeros, radius, 40, viaouterk. The
                // second vertex below has the same layout but carries masterlayer in its third
                // word.
                trackdata[k] = tx1;
                trackdata[k + 1] = ty1;
                trackdata[k + 2] = reset1;
                trackdata[k + 3] = 0;
                trackdata[k + 4] = 0;
                trackdata[k + 5] = 0;
                trackdata[k + 6] = radius;
                trackdata[k + 7] = 40;
                trackdata[k + 8] = viaouterk;
                k += 9;
                trackdata[k] = tx2;
                trackdata[k + 1] = ty2;
                trackdata[k + 2] = masterlayer;
                trackdata[k + 3] = 0;
                trackdata[k + 4] = 0;
                trackdata[k + 5] = 0;
                trackdata[k + 6] = radius;
                trackdata[k + 7] = 40;
                trackdata[k + 8] = viaouterk;
                k += 9;
                // reset0 ends the vertex list, and 65535 restores the array terminator after the
                // new track.
                trackdata[k] = reset0;
                k += 1;
                trackdata[k] = 65535;
                k += 1;
                return 0;
            }

            // The library definition header is 8 words. It uses the smaller of each coordinate
            // pair, so it does not depend on the tx/ty order here.
            int i = slibrary65535();
            slibrary[i] = lowest(tx1, tx2);
            slibrary[i + 1] = lowest(ty1, ty2);
            slibrary[i + 2] = LOWERLIMIT;
            slibrary[i + 3] = LOWERLIMIT;
            slibrary[i + 4] = 8;
            slibrary[i + 5] = 0;
            slibrary[i + 6] = LOWERLIMIT;
            slibrary[i + 7] = LOWERLIMIT;
            i += 8;
            string s = Convert.ToString(masternumber);
            int j2 = 0;
            // The name is masternumber written as decimal digit characters, one per word, and it
            // ends with 255. For example, 42 gives '4', '2', 255.
            while (j2 <= s.Length - 1)
            {
                slibrary[i] = s[j2];
                i++;
                j2++;
            }
            slibrary[i] = 255;
            i += 1;
            slibrary[i] = 65535;
            i += 1;
            slibrary[i] = 65535;
            i += 1;
            // The pad below needs tx1 <= tx2 and ty1 <= ty2, so the shared fields are sorted in
            // place first. Callers see the swapped values afterwards.
            sorttx12ty12();
            if (trackshape != 0)
            {
                // The longer side decides the orientation. Example: tx1=100, tx2=300, ty1=50,
                // ty2=60, radius=20 gives the horizontal case, with centre (200,55), length
                // 200+20=220 and width 20.
                if (abs(tx1 - tx2) > abs(ty2 - ty1))
                {
                    slibrary[i] = tx1 + abs(tx2 - tx1) / 2;
                    slibrary[i + 1] = ty1 + abs(ty2 - ty1) / 2;
                    // Adding set12 to the layer word marks the entry so that
                    // greysdraw_sensible_pad draws it as a flat-ended bar, without round caps.
                    slibrary[i + 2] = masterlayer + set12;
                    slibrary[i + 3] = 0;
                    slibrary[i + 4] = abs(tx1 - tx2) + radius;
                    slibrary[i + 5] = radius;
                    i += 6;
                }
                else
                {
                    slibrary[i] = tx1 + abs(tx2 - tx1) / 2;
                    slibrary[i + 1] = ty1 + abs(ty2 - ty1) / 2;
                    slibrary[i + 2] = masterlayer + set12;
                    slibrary[i + 3] = 0;
                    slibrary[i + 4] = radius;
                    slibrary[i + 5] = abs(ty1 - ty2) + radius;
                    i += 6;
                }
            }
            // Three 65535 words close the pad list and mark the new end of slibrary.
            slibrary[i] = 65535;
            i += 1;
            slibrary[i] = 65535;
            i += 1;
            slibrary[i] = 65535;
            // The symbol record is 12 header words: position, 0, four fixed extents, masternumber
            // and four zeros. Then come the same digit name, 255, 255 and the 65535 terminator.
            int h = symboldata65535();
            symboldata[h] = lowest(tx1, tx2);
            symboldata[h + 1] = lowest(ty1, ty2);
            symboldata[h + 2] = 0;
            symboldata[h + 3] = 5100;
            symboldata[h + 4] = 5100;
            symboldata[h + 5] = 54900;
            symboldata[h + 6] = 54900;
            symboldata[h + 7] = masternumber;
            symboldata[h + 8] = 0;
            symboldata[h + 9] = 0;
            symboldata[h + 10] = 0;
            symboldata[h + 11] = 0;
            h += 12;
            string s2 = Convert.ToString(masternumber);
            int k2 = 0;
            while (k2 <= s2.Length - 1)
            {
                symboldata[h] = s2[k2];
                h++;
                k2++;
            }
            symboldata[h] = 255;
            h += 1;
            symboldata[h] = 255;
            h += 1;
            symboldata[h] = 65535;
            return 0;
        }

        /// <summary>
        /// Builds a one-pad library definition and a symbol at (circlex, circley), sized from the
        /// holesizes table. It returns 1 without writing if either mmu check fails, and 0
        /// otherwise.
        /// </summary>
        private int gerberdraw_sensible_pad()
        {
            if (mmu(100, 7) != 1)
            {
                MessageBox.Show("No room for new library definition");
                return 1;
            }
            if (mmu(100, 6) != 1)
            {
                MessageBox.Show("No room for new symbol");
                return 1;
            }
            // holesizes holds pairs starting at index 1: [gsize*2+1] is the pad size and
            // [gsize*2+2] a shape flag. Example: gsize=3 reads holesizes[7] and holesizes[8].
            int radius2 = holesizes[gsize * 2 + 1];
            int p = holesizes[gsize * 2 + 2];
            int k = slibrary65535();
            slibrary[k] = circlex;
            slibrary[k + 1] = circley;
            // This header differs from the track version: its fourth word is UPPERLIMIT, not
            // LOWERLIMIT.
            slibrary[k + 2] = LOWERLIMIT;
            slibrary[k + 3] = UPPERLIMIT;
            slibrary[k + 4] = 8;
            slibrary[k + 5] = 0;
            slibrary[k + 6] = LOWERLIMIT;
            slibrary[k + 7] = LOWERLIMIT;
            k += 8;
            string s = Convert.ToString(masternumber);
            int j = 0;
            while (j <= s.Length - 1)
            {
                slibrary[k] = s[j];
                k++;
                j++;
            }
            slibrary[k] = 255;
            k += 1;
            slibrary[k] = 65535;
            k += 1;
            slibrary[k] = 65535;
            k += 1;
            // The two branches differ only in the layer word. A nonzero p adds set12, so the pad
            // is painted as a square-ended bar. A zero p leaves it out, so it gets round ends,
            // which gives a circle because length and width are equal.
            if (p != 0)
            {
                slibrary[k] = circlex;
                slibrary[k + 1] = circley;
                slibrary[k + 2] = masterlayer + set12;
                slibrary[k + 3] = 0;
                slibrary[k + 4] = radius2;
                slibrary[k + 5] = radius2;
                k += 6;
            }
            if (p == 0)
            {
                slibrary[k] = circlex;
                slibrary[k + 1] = circley;
                slibrary[k + 2] = masterlayer;
                slibrary[k + 3] = 0;
                slibrary[k + 4] = radius2;
                slibrary[k + 5] = radius2;
                k += 6;
            }
            slibrary[k] = 65535;
            k += 1;
            slibrary[k] = 65535;
            k += 1;
            slibrary[k] = 65535;
            // The symbol extents here (5100, LOWERLIMIT, UPPERLIMIT, 5100) differ from those
            // gerberdrawtrack writes.
            int i = symboldata65535();
            symboldata[i] = circlex;
            symboldata[i + 1] = circley;
            symboldata[i + 2] = 0;
            symboldata[i + 3] = 5100;
            symboldata[i + 4] = LOWERLIMIT;
            symboldata[i + 5] = UPPERLIMIT;
            symboldata[i + 6] = 5100;
            symboldata[i + 7] = masternumber;
            symboldata[i + 8] = 0;
            symboldata[i + 9] = 0;
            symboldata[i + 10] = 0;
            symboldata[i + 11] = 0;
            i += 12;
            string s2 = Convert.ToString(masternumber);
            int h = 0;
            while (h <= s2.Length - 1)
            {
                symboldata[i] = s2[h];
                i++;
                h++;
            }
            symboldata[i] = 255;
            i += 1;
            symboldata[i] = 255;
            i += 1;
            symboldata[i] = 65535;
            return 0;
        }

        /// <summary>
        /// Same record sequence as gerberdraw_sensible_pad, but for a drilled pad whose size comes
        /// from drillholesizes[currdrillsize]. It returns 1 without writing when mmu reports no
        /// room.
        /// </summary>
        private int draw_sensible_dpad()
        {
            if (mmu(100, 7) != 1)
            {
                MessageBox.Show("No room for new library definition");
                return 1;
            }
            if (mmu(100, 6) != 1)
            {
                MessageBox.Show("No room for new symbol");
                return 1;
            }
            int holeradius = drillholesizes[currdrillsize];
            int k = slibrary65535();
            slibrary[k] = circlex;
            slibrary[k + 1] = circley;
            slibrary[k + 2] = LOWERLIMIT;
            slibrary[k + 3] = UPPERLIMIT;
            slibrary[k + 4] = 8;
            slibrary[k + 5] = 0;
            slibrary[k + 6] = LOWERLIMIT;
            slibrary[k + 7] = LOWERLIMIT;
            k += 8;
            string s = Convert.ToString(masternumber);
            int j = 0;
            while (j <= s.Length - 1)
            {
                slibrary[k] = s[j];
                k++;
                j++;
            }
            slibrary[k] = 255;
            k += 1;
            slibrary[k] = 65535;
            k += 1;
            slibrary[k] = 65535;
            k += 1;
            // Word 3 holds the hole size, which greysdraw_sensible_pad fills as a disc. Both pad
            // dimensions are 10 larger than the hole. Example: holeradius 30 gives a 40 by 40 pad
            // with a 30 hole. No set12 is added, so the pad is painted round.
            slibrary[k] = circlex;
            slibrary[k + 1] = circley;
            slibrary[k + 2] = masterlayer;
            slibrary[k + 3] = holeradius;
            slibrary[k + 4] = holeradius + 10;
            slibrary[k + 5] = holeradius + 10;
            k += 6;
            slibrary[k] = 65535;
            k += 1;
            slibrary[k] = 65535;
            k += 1;
            slibrary[k] = 65535;
            int i = symboldata65535();
            symboldata[i] = circlex;
            symboldata[i + 1] = circley;
            symboldata[i + 2] = 0;
            symboldata[i + 3] = 5100;
            symboldata[i + 4] = LOWERLIMIT;
            symboldata[i + 5] = UPPERLIMIT;
            symboldata[i + 6] = 5100;
            symboldata[i + 7] = masternumber;
            symboldata[i + 8] = 0;
            symboldata[i + 9] = 0;
            symboldata[i + 10] = 0;
            symboldata[i + 11] = 0;
            i += 12;
            string s2 = Convert.ToString(masternumber);
            int h = 0;
            while (h <= s2.Length - 1)
            {
                symboldata[i] = s2[h];
                i++;
                h++;
            }
            symboldata[i] = 255;
            i += 1;
            symboldata[i] = 255;
            i += 1;
            symboldata[i] = 65535;
            return 0;
        }

        /// <summary>
        /// Returns the index of the first 65535 word reached by walking the library from index 1,
        /// where each step moves to the next position that fulldioverschem returns. New definitions
        /// are written from this index and overwrite the terminator. The walk needs a reachable
        /// terminator.
        /// </summary>
        private int slibrary65535()
        {
            int j = 1;
            while (slibrary[j] != 65535)
            {
                j = fulldioverschem(j);
            }
            return j;
        }

        /// <summary>
        /// Returns the smaller argument, or bx when they are equal.
        /// </summary>
        private int lowest(int ax, int bx)
        {
            if (ax < bx) return ax;
            return bx;
        }

        /// <summary>
        /// Orders the shared corner fields in place so that tx1 &lt;= tx2 and ty1 &lt;= ty2. Each
        /// axis is handled on its own, so a box given from any corner becomes lower-left to
        /// upper-right.
        /// </summary>
        private void sorttx12ty12()
        {
            int i;
            if (tx1 > tx2)
            {
                i = tx2;
                tx2 = tx1;
                tx1 = i;
            }
            if (ty1 > ty2)
            {
                i = ty2;
                ty2 = ty1;
                ty1 = i;
            }
        }

        /// <summary>
        /// Grabs the screen area of AllScreens[0] into a bitmap the size of the form, then asks for
        /// a .jpg name and saves it as JPEG. Pixels outside the bitmap's Width and Height are
        /// dropped.
        /// </summary>
        private void screencapture(object sender, EventArgs e)
        {
            try
            {
                Bitmap image = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
                Rectangle allScreen = System.Windows.Forms.Screen.AllScreens[0].Bounds;
                Graphics k = Graphics.FromImage(image);
                k.CopyFromScreen(allScreen.Left, allScreen.Top, 0, 0, allScreen.Size);
                string fname;
                // Loops until the user cancels, which leaves without saving, or gives a name
                // ending in .jpg that is not PCB.BMP. A wrong extension simply reopens the dialog.
                while (true)
                {
                    fname = "";
                    string s = "";
                    SaveFileDialog p = new SaveFileDialog();
                    p.InitialDirectory = drivestring + "pcbcad52\\";
                    p.Filter = "JPG files |*.jpg";
                    p.FileName = "";
                    // The dialog result is compared by its enum name, so only the OK result
                    // continues.
                    if (Convert.ToString(p.ShowDialog()) != "OK") return;
                    fname = p.FileName;
                    if (getfileextension(fname) != ".jpg")
                    {
                        continue;
                    }
                    s = "";
                    int j = 1;
                    // Keeps only the text after the last ':' or '\\', that is, the bare file name,
                    // so the system-name check ignores the folder. Example: C:\\x\\pcb.bmp gives
                    // pcb.bmp.
                    while (j <= fname.Length)
                    {
                        if (fname[j - 1] == ':' || fname[j - 1] == '\\')
                        {
                            s = "";
                        }
                        else
                        {
                            s += fname[j - 1].ToString();
                        }
                        j++;
                    }
                    if (s.ToUpper() == "PCB.BMP")
                    {
                        MessageBox.Show("PCB.BMP is a system file, choose another name");
                        continue;
                    }
                    break;
                }
                try
                {
                    // FileMode.Create overwrites an existing file. A failure at this point shows
                    // the whole exception text, while earlier failures fall to the outer handler,
                    // which shows only the message.
                    using (FileStream fs = new FileStream(fname, FileMode.Create)) image.Save(fs, ImageFormat.Jpeg);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Save error. " + Convert.ToString(ex));
                }
            }
            catch (Exception ex2)
            {
                MessageBox.Show(ex2.Message);
            }
        }

        /// <summary>
        /// Formats a position for display. The value is shifted by LOWERLIMIT, converted by
        /// impmetric, and then printed as thousandths with a three-digit fraction and a unit.
        /// Example: 12005 gives 12 and remainder 5, padded to "12.005mm ". The unit is "mm " when
        /// imp_metric is 0 and "in " otherwise.
        /// </summary>
        private string realcoord2(int xx)
        {
            int i;
            string str = "";
            i = impmetric(xx - LOWERLIMIT);
            str = str + Convert.ToString(i / 1000) + ".";
            i %= 1000;
            // Zero padding is added only for remainders from 0 to 99.
            if (i > -1 && i < 10) str += "00";
            if (i > 9 && i < 100) str += "0";
            str += Convert.ToString(i);
            if (imp_metric == 0) str += "mm "; else str += "in ";
            return str;
        }

        /// <summary>
        /// Same formatting as realcoord2, but it applies no LOWERLIMIT offset, for values already
        /// relative to zero.
        /// </summary>
        private string realcoord3(int xx)
        {
            int i;
            string str = "";
            i = impmetric(xx);
            str = str + Convert.ToString(i / 1000) + ".";
            i %= 1000;
            if (i > -1 && i < 10) str += "00";
            if (i > 9 && i < 100) str += "0";
            str += Convert.ToString(i);
            if (imp_metric == 0) str += "mm "; else str += "in ";
            return str;
        }

        /// <summary>
        /// Repaints whenever the form size changes.
        /// </summary>
        private void resize(object sender, EventArgs e)
        {
            redraw();
        }

        /// <summary>
        /// Paints one pad entry of slibrary starting at index ebx, laid out as x, y, layer flags,
        /// hole, length and width, in black. The position goes through these steps:
        /// schematic-relative coordinates, a mirror via NEGDXIFSFLIPPED, rotation by SYMBOLANGLE
        /// about the origin, a move to the symbol position, and then view offset, zoom and centring
        /// in the client area. The method overwrites the shared fields tx1, ty1, ttx1, tty1, ttx2,
        /// tty2, orgx, orgy and angle.
        /// </summary>
        private void greysdraw_sensible_pad(int ebx, PaintEventArgs e)
        {
            int l, w, h, p1;
            Brush col = Brushes.Black;
            tx1 = slibrary[ebx] - SCHEMSTARTX;
            ty1 = slibrary[ebx + 1] - SCHEMSTARTy;
            tx1 = NEGDXIFSFLIPPED(tx1);
            angle = SYMBOLANGLE;
            orgx = 0;
            orgy = 0;
            textcharrotatetx1ty1(angle);
            tx1 += SYMBOLSTARTX;
            ty1 += SYMBOLSTARTY;
            // Both dimensions grow by ppwidth on each side before scaling.
            w = slibrary[ebx + 5] + ppwidth * 2;
            l = slibrary[ebx + 4] + ppwidth * 2;
            h = slibrary[ebx + 3];
            l = scalemx(l);
            h = scalemx(h);
            w = scalemx(w);
            p1 = slibrary[ebx + 2] & 255;
            p1 = choosepinpadlayer(p1, symbolpinpadlayer);
            tx1 -= middlex;
            ty1 -= middley;
            tx1 = scalemx(tx1);
            ty1 = scalemy(ty1);
            tx1 += ClientWidth / 2;
            ty1 += ClientHeight / 2;
            // Skips the pad when its centre lies further off screen than its larger extent along
            // each axis.
            if (ty1 + w < 0) return;
            if (ty1 - w > ClientHeight) return;
            if (tx1 + l < 0) return;
            if (tx1 - l > ClientWidth) return;

            // Set12 pads are drawn as one pen stroke as wide as the short side and as long as the
            // long side. A pen line has flat ends, so the result is a rectangle.
            if ((slibrary[ebx + 2] & set12) != 0)
            {
                if (l >= w)
                {
                    ttx1 = tx1 - l / 2;
                    tty1 = ty1;
                    ttx2 = tx1 + l / 2;
                    tty2 = ty1;
                    // Rotation of the stroke ends uses the pad centre as its origin, so the pad
                    // turns in place.
                    orgx = tx1;
                    orgy = ty1;
                    textcharrotatettx1tty1(angle);
                    textcharrotatettx2tty2(angle);
                    Pen pn = new Pen(col);
                    pn.Width = w;
                    e.Graphics.DrawLine(pn, ttx1, tty1, ttx2, tty2);
                    pn.Dispose();
                    // A nonzero hole size draws a filled disc of that diameter at the pad centre.
                    if (h != 0)
                    {
                        SolidBrush br = new SolidBrush(Color.Black);
                        e.Graphics.FillEllipse(br, tx1 - h / 2, ty1 - h / 2, h, h);
                    }
                }
                else
                {
                    ttx1 = tx1;
                    tty1 = ty1 - w / 2;
                    ttx2 = tx1;
                    tty2 = ty1 + w / 2;
                    orgx = tx1;
                    orgy = ty1;
                    textcharrotatettx1tty1(angle);
                    textcharrotatettx2tty2(angle);
                    Pen pn2 = new Pen(col);
                    pn2.Width = l;
                    e.Graphics.DrawLine(pn2, ttx1, tty1, ttx2, tty2);
                    pn2.Dispose();
                    if (h != 0)
                    {
                        SolidBrush br2 = new SolidBrush(Color.Black);
                        e.Graphics.FillEllipse(br2, tx1 - h / 2, ty1 - h / 2, h, h);
                    }
                    return;
                }
            }
            // Pads without set12 get round ends. The stroke is shortened by half the width at each
            // end, and a circle of the width's diameter caps each end. Example: l=100, w=40 gives
            // ends 30 from the centre, with caps reaching 50, so the total length is still 100.
            if ((slibrary[ebx + 2] & set12) == 0)
            {
                if (l >= w)
                {
                    ttx1 = tx1 - l / 2 + w / 2;
                    tty1 = ty1;
                    ttx2 = tx1 + l / 2 - w / 2;
                    tty2 = ty1;
                    orgx = tx1;
                    orgy = ty1;
                    textcharrotatettx1tty1(angle);
                    textcharrotatettx2tty2(angle);
                    Pen pn3 = new Pen(col);
                    pn3.Width = w;
                    e.Graphics.DrawLine(pn3, ttx1, tty1, ttx2, tty2);
                    pn3.Dispose();
                    e.Graphics.FillEllipse(col, ttx1 - w / 2, tty1 - w / 2, w, w);
                    e.Graphics.FillEllipse(col, ttx2 - w / 2, tty2 - w / 2, w, w);
                    if (h != 0)
                    {
                        SolidBrush br3 = new SolidBrush(Color.Black);
                        e.Graphics.FillEllipse(br3, tx1 - h / 2, ty1 - h / 2, h, h);
                    }
                }
                else
                {
                    ttx1 = tx1;
                    tty1 = ty1 - w / 2 + l / 2;
                    ttx2 = tx1;
                    tty2 = ty1 + w / 2 - l / 2;
                    orgx = tx1;
                    orgy = ty1;
                    textcharrotatettx1tty1(angle);
                    textcharrotatettx2tty2(angle);
                    Pen pn4 = new Pen(col);
                    pn4.Width = l;
                    e.Graphics.DrawLine(pn4, ttx1, tty1, ttx2, tty2);
                    pn4.Dispose();
                    e.Graphics.FillEllipse(col, ttx1 - l / 2, tty1 - l / 2, l, l);
                    e.Graphics.FillEllipse(col, ttx2 - l / 2, tty2 - l / 2, l, l);
                    if (h != 0)
                    {
                        SolidBrush br4 = new SolidBrush(Color.Black);
                        e.Graphics.FillEllipse(br4, tx1 - h / 2, ty1 - h / 2, h, h);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Fills kpreviousfiles from the recent-files store, reading up to 20 length-prefixed
        /// strings. When the file is missing, the array is left untouched.
        /// </summary>
        private void loadkpreviousfiles()
        {
            int i = 0;
            if (!File.Exists(drivestring + "pcbcad52\\pcbpreviousfiles"))
            {
                return;
            }
            FileStream fs = new FileStream(drivestring + "pcbcad52\\pcbpreviousfiles", FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);
            i = 0;
            while (i < 20)
            {
                // A read that fails, for example past the end of a shorter file, is ignored, and
                // that slot keeps its earlier value.
                try
                {
                    kpreviousfiles[i] = br.ReadString();
                }
                catch
                {
                    // eat exception
                }
                i++;
            }
            br.Close();
            fs.Close();
        }

        /// <summary>
        /// Rewrites the store with all 20 entries, replacing its contents.
        /// BinaryWriter.Write(string) throws on null, so every slot must hold a string, and empty
        /// is allowed.
        /// </summary>
        private void savekpreviousfiles()
        {
            FileStream fs = new FileStream(drivestring + "pcbcad52\\pcbpreviousfiles", FileMode.Create, FileAccess.Write);
            BinaryWriter bw = new BinaryWriter(fs);
            int i = 0;
            for (i = 0; i < 20; i++)
                bw.Write(kpreviousfiles[i]);
            bw.Close();
            fs.Close();
        }

        /// <summary>
        /// Puts fname at the front of the recent list and drops any earlier copy of it. Example: a,
        /// b, c with b added becomes b, a, c.
        /// </summary>
        private void kpreviousfileadd(string fname)
        {
            int j = 0;
            // Blanks every existing copy of fname, so duplicates never build up.
            for (int i = 0; i < 20; i++)
                if (kpreviousfiles[i] == fname)
                    kpreviousfiles[i] = "";
            string[] temp = new string[20];
            for (int i = 0; i < 20; i++)
                temp[i] = "";
            j = 0;
            // Packs the non-empty names to the front in their old order, and the slots after them
            // become empty strings.
            for (int i = 0; i < 20; i++)
                if (kpreviousfiles[i] != "")
                {
                    temp[j] = kpreviousfiles[i];
                    j++;
                }
            for (int i = 0; i < 20; i++)
                kpreviousfiles[i] = temp[i];
            // Shifts each entry from index mode_movepinname down to 0 one place later. This frees
            // slot 0 and overwrites slot mode_movepinname+1. mode_movepinname must be between 0
            // and 18 to stay inside the 20 slots.
            j = mode_movepinname;
            do
            {
                kpreviousfiles[j + 1] = kpreviousfiles[j];
                j--;
            } while (j != -1);
            kpreviousfiles[0] = fname;
        }

        /// <summary>
        /// Opens a file from the recent list. First it runs the Form2 dialog when systemempty() is
        /// 0, and if Form2 reports dr 0 it only redraws and records the current schematicfname.
        /// </summary>
        private void kpreviousclick(object sender, EventArgs e)
        {
            changefunction0();
            if (systemempty() == 0)
            {
                Form2 f2 = new Form2();
                f2.ShowDialog();
                if (f2.dr == 0)
                {
                    redraw();
                    Focus();
                    kpreviousfileadd(schematicfname);
                    return;
                }
            }
            Form55 f55 = new Form55();
            for (int i = 0; i < 20; i++)
            {
                if (kpreviousfiles[i] != "")
                    f55.listBox1.Items.Add(kpreviousfiles[i]);
            }
            f55.ShowDialog();
            // Cancelling, or closing without a selection, changes nothing.
            if (f55.DialogResult != DialogResult.OK) return;
            if (f55.listBox1.SelectedIndex < 0) return;
            schematicfname = Convert.ToString(f55.listBox1.SelectedItem);
            // schematicfname already holds the selection at this point. A missing file has its
            // list entries blanked in memory, but the list is not saved here.
            if (!File.Exists(schematicfname))
            {
                for (int i = 0; i < 20; i++)
                    if (kpreviousfiles[i] == schematicfname)
                        kpreviousfiles[i] = "";
                MessageBox.Show("File no longer exists");
                return;
            }
            // After loading, resetcontrolz makes every snapshot copy match the new data. The view
            // then resets to zoom 7, centred on MIDDLELIMIT, before the redraw.
            commonload();
            resetcontrolz();
            zoom = 7;
            middlex = MIDDLELIMIT;
            middley = MIDDLELIMIT;
            adjustzoom();
            redraw();
            Focus();
            kpreviousfileadd(schematicfname);
        }

        /// <summary>
        /// Starts placing a new board outline. It checks track capacity through mmu(mode_keyreader,
        /// 1), then switches mode and shows a prompt on the status bar. No outline data is written
        /// here.
        /// </summary>
        private void newpcboutline(object sender, EventArgs e)
        {
            copymaintozero();
            changefunction0();
            if (mmu(mode_keyreader, 1) != 1)
            {
                MessageBox.Show("No room for New Track", "New Track.");
                return;
            }
            mode = mode_newpcboutline;
            statusbar1str = "Move cursor to top left hand side start position for new pcb outline then click left mouse button.";
            sb1update();
        }

        /// <summary>
        /// Makes every numbered copy (00 to 99) and every m copy (m00 to m44) of symboldata,
        /// trackdata, textdata, pourdata and slibrary equal to the current arrays. Each copy must
        /// be at least as long as its source, or Array.Copy throws.
        /// </summary>
        private void resetcontrolz()
        {
            Array.Copy(symboldata, symboldata00, symboldata.Length);
            Array.Copy(symboldata, symboldata11, symboldata.Length);
            Array.Copy(symboldata, symboldata22, symboldata.Length);
            Array.Copy(symboldata, symboldata33, symboldata.Length);
            Array.Copy(symboldata, symboldata44, symboldata.Length);
            Array.Copy(symboldata, symboldata55, symboldata.Length);
            Array.Copy(symboldata, symboldata66, symboldata.Length);
            Array.Copy(symboldata, symboldata77, symboldata.Length);
            Array.Copy(symboldata, symboldata88, symboldata.Length);
            Array.Copy(symboldata, symboldata99, symboldata.Length);
            Array.Copy(trackdata, trackdata00, trackdata.Length);
            Array.Copy(trackdata, trackdata11, trackdata.Length);
            Array.Copy(trackdata, trackdata22, trackdata.Length);
            Array.Copy(trackdata, trackdata33, trackdata.Length);
            Array.Copy(trackdata, trackdata44, trackdata.Length);
            Array.Copy(trackdata, trackdata55, trackdata.Length);
            Array.Copy(trackdata, trackdata66, trackdata.Length);
            Array.Copy(trackdata, trackdata77, trackdata.Length);
            Array.Copy(trackdata, trackdata88, trackdata.Length);
            Array.Copy(trackdata, trackdata99, trackdata.Length);
            Array.Copy(textdata, textdata00, textdata.Length);
            Array.Copy(textdata, textdata11, textdata.Length);
            Array.Copy(textdata, textdata22, textdata.Length);
            Array.Copy(textdata, textdata33, textdata.Length);
            Array.Copy(textdata, textdata44, textdata.Length);
            Array.Copy(textdata, textdata55, textdata.Length);
            Array.Copy(textdata, textdata66, textdata.Length);
            Array.Copy(textdata, textdata77, textdata.Length);
            Array.Copy(textdata, textdata88, textdata.Length);
            Array.Copy(textdata, textdata99, textdata.Length);
            Array.Copy(pourdata, pourdata00, pourdata.Length);
            Array.Copy(pourdata, pourdata11, pourdata.Length);
            Array.Copy(pourdata, pourdata22, pourdata.Length);
            Array.Copy(pourdata, pourdata33, pourdata.Length);
            Array.Copy(pourdata, pourdata44, pourdata.Length);
            Array.Copy(pourdata, pourdata55, pourdata.Length);
            Array.Copy(pourdata, pourdata66, pourdata.Length);
            Array.Copy(pourdata, pourdata77, pourdata.Length);
            Array.Copy(pourdata, pourdata88, pourdata.Length);
            Array.Copy(pourdata, pourdata99, pourdata.Length);
            Array.Copy(slibrary, slibrary00, slibrary.Length);
            Array.Copy(slibrary, slibrary11, slibrary.Length);
            Array.Copy(slibrary, slibrary22, slibrary.Length);
            Array.Copy(slibrary, slibrary33, slibrary.Length);
            Array.Copy(slibrary, slibrary44, slibrary.Length);
            Array.Copy(slibrary, slibrary55, slibrary.Length);
            Array.Copy(slibrary, slibrary66, slibrary.Length);
            Array.Copy(slibrary, slibrary77, slibrary.Length);
            Array.Copy(slibrary, slibrary88, slibrary.Length);
            Array.Copy(slibrary, slibrary99, slibrary.Length);
            Array.Copy(symboldata, symboldatam00, symboldata.Length);
            Array.Copy(symboldata, symboldatam11, symboldata.Length);
            Array.Copy(symboldata, symboldatam22, symboldata.Length);
            Array.Copy(symboldata, symboldatam33, symboldata.Length);
            Array.Copy(symboldata, symboldatam44, symboldata.Length);
            // Once copied, word 0 of each symboldatam copy is set to 255, so those copies differ
            // from the live symboldata at that one word.
            symboldatam00[0] = 255;
            symboldatam11[0] = 255;
            symboldatam22[0] = 255;
            symboldatam33[0] = 255;
            symboldatam44[0] = 255;
            Array.Copy(trackdata, trackdatam00, trackdata.Length);
            Array.Copy(trackdata, trackdatam11, trackdata.Length);
            Array.Copy(trackdata, trackdatam22, trackdata.Length);
            Array.Copy(trackdata, trackdatam33, trackdata.Length);
            Array.Copy(trackdata, trackdatam44, trackdata.Length);
            Array.Copy(textdata, textdatam00, textdata.Length);
            Array.Copy(textdata, textdatam11, textdata.Length);
            Array.Copy(textdata, textdatam22, textdata.Length);
            Array.Copy(textdata, textdatam33, textdata.Length);
            Array.Copy(textdata, textdatam44, textdata.Length);
            Array.Copy(pourdata, pourdatam00, pourdata.Length);
            Array.Copy(pourdata, pourdatam11, pourdata.Length);
            Array.Copy(pourdata, pourdatam22, pourdata.Length);
            Array.Copy(pourdata, pourdatam33, pourdata.Length);
            Array.Copy(pourdata, pourdatam44, pourdata.Length);
            Array.Copy(slibrary, slibrarym00, slibrary.Length);
            Array.Copy(slibrary, slibrarym11, slibrary.Length);
            Array.Copy(slibrary, slibrarym22, slibrary.Length);
            Array.Copy(slibrary, slibrarym33, slibrary.Length);
            Array.Copy(slibrary, slibrarym44, slibrary.Length);
        }
    }
}
