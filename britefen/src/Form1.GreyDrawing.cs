/*
 * Draws the displayed layer's pours, net tracks, vias and symbol outlines and text, mostly in
 * black and widened by ppwidth, plus a coloured symbol pass with pins, and holds menu handlers and
 * autorouter steps. Every drawing routine walks flat int arrays (pourdata, trackdata, symboldata,
 * slibrary, textdata) whose records end at 65535, 255 or reset0 words. State passes between
 * helpers through form fields such as tx1..ty2, textx/texty, orgx/orgy and the SYMBOL* and SCHEM*
 * placement values, not through parameters, so each helper must run after the step that fills the
 * fields it reads. Board points become screen points by subtracting middlex/middley, scaling with
 * scalemx/scalemy and adding half the client size. The displayed layer is (displaystartlayer - 1)
 * & alllayerkm1, which toplayerclick sets, and the power plane net names set in ppnetnamesclick
 * keep matching nets out of the grey track pass.
 */
namespace britefen
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Printing;
    using System.Windows.Forms;

    public partial class Form1 : Form
    {
        /// <summary>
        /// Paints copper pours from pourdata, which holds 21-word records from index 1. Each pour
        /// is drawn as one thick horizontal stroke whose pen width equals the pour's height, in the
        /// colour colortable gives for its layer.
        /// </summary>
        private void greyfill(PaintEventArgs e)
        {
            int num = 1;
            // A record whose first word is 65535 ends the list. Only words 0 to 4 are read: two
            // corners as x, y, x, y, then the layer.
            while (this.pourdata[num] != 65535)
            {
                if (this.layerenabled(this.pourdata[num + 4]) != 0)
                {
                    // Pours on enabled layers other than the displayed one are skipped, so this
                    // loop draws only the displayed layer's pours.
                    if (this.pourdata[num + 4] != (this.displaystartlayer - 1 & this.alllayerkm1))
                    {
                        num += 21;
                        continue;
                    }
                    this.x1 = this.pourdata[num];
                    this.x2 = this.pourdata[num + 2];
                    // The stroke runs through the vertical middle of the pour. With y values 100
                    // and 140 the line sits at y 120, and the pen width set below is 40 before
                    // scaling, so the stroke covers the whole band from x1 to x2.
                    this.y1 = this.pourdata[num + 1] + (Math.Abs(this.pourdata[num + 3] - this.pourdata[num + 1]) / 2);
                    this.y2 = this.y1;
                    this.radius = Math.Abs(this.pourdata[num + 1] - this.pourdata[num + 3]);
                    this.radius = this.scalemx(this.radius);
                    // Board to screen: offset from the view centre, scale, then shift by half the
                    // client size so the view centre lands mid-window.
                    this.x1 = this.scalemx(this.x1 - this.middlex);
                    this.y1 = this.scalemy(this.y1 - this.middley);
                    this.x2 = this.scalemx(this.x2 - this.middlex);
                    this.y2 = this.scalemy(this.y2 - this.middley);
                    this.x1 += this.ClientWidth / 2;
                    this.y1 += this.ClientHeight / 2;
                    this.x2 += this.ClientWidth / 2;
                    this.y2 += this.ClientHeight / 2;
                    e.Graphics.DrawLine(new Pen(this.colortable(this.pourdata[num + 4]), this.radius), this.x1, this.y1, this.x2, this.y2);
                }
                num += 21;
            }
            // num2 is the displayed layer. The second pass selects records with the same test as
            // the first loop and draws them again with the same colour and size.
            int num2 = this.displaystartlayer - 1 & this.alllayerkm1;
            num = 1;
            while (this.pourdata[num] != 65535)
            {
                if ((this.layerenabled(this.pourdata[num + 4]) != 0) && (this.pourdata[num + 4] == num2))
                {
                    this.x1 = this.pourdata[num];
                    this.x2 = this.pourdata[num + 2];
                    this.y1 = this.pourdata[num + 1] + (Math.Abs(this.pourdata[num + 3] - this.pourdata[num + 1]) / 2);
                    this.y2 = this.y1;
                    this.radius = Math.Abs(this.pourdata[num + 1] - this.pourdata[num + 3]);
                    this.radius = this.scalemx(this.radius);
                    this.x1 = this.scalemx(this.x1 - this.middlex);
                    this.y1 = this.scalemy(this.y1 - this.middley);
                    this.x2 = this.scalemx(this.x2 - this.middlex);
                    this.y2 = this.scalemy(this.y2 - this.middley);
                    this.x1 += this.ClientWidth / 2;
                    this.y1 += this.ClientHeight / 2;
                    this.x2 += this.ClientWidth / 2;
                    this.y2 += this.ClientHeight / 2;
                    e.Graphics.DrawLine(new Pen(this.colortable(this.pourdata[num + 4]), this.radius), this.x1, this.y1, this.x2, this.y2);
                }
                num += 21;
            }
        }

        /// <summary>
        /// Fills a black disc of scaled diameter osize centred on the board point (x, y), using the
        /// same board-to-screen mapping as greyfill. Half the diameter is subtracted because
        /// FillEllipse takes the top-left corner of the bounding box.
        /// </summary>
        private void greyvia(int x, int y, int isize, int osize, PaintEventArgs e)
        {
            int num = osize;
            int num2 = isize;
            num = this.scalemx(num);
            num2 = this.scalemx(num2);
            x -= this.middlex;
            y -= this.middley;
            x = this.scalemx(x);
            y = this.scalemy(y);
            x += this.ClientWidth / 2;
            y += this.ClientHeight / 2;
            e.Graphics.FillEllipse(Brushes.Black, x - (num / 2), y - (num / 2), num, num);
        }

        /// <summary>
        /// Walks symboldata from index 1, one placed symbol at a time, until the word at lastbx is
        /// 65535. fulldioversymbol gives the start of the next symbol. For each symbol the library
        /// name is rebuilt and the symbol is drawn by greysy_sub, which reads lastbx as the current
        /// record.
        /// </summary>
        private void greysymbols(PaintEventArgs e)
        {
            this.hatch = 0;
            this.lastbx = 1;
            while (true)
            {
                int num2;
                int num = this.lastbx;
                if (this.symboldata[num] == 65535) return;
                this.symbolerror = 0;
                // symbolerror is cleared for every symbol and then set from the set10 bit of the
                // flags word at offset 2, so the flag never carries over from the previous symbol.
                if ((this.symboldata[num + 2] & this.set10) != 0) this.symbolerror = 1;
                // The name starts at word 12 of the symbol record, one character per word, and
                // ends at a 255 word. For example, words 82, 49, 255 give "R1".
                num2 = this.lastbx + 12;
                this.schemnamebuff = "";
                while (this.symboldata[num2] != 255)
                {
                    this.schemnamebuff += ((char)this.symboldata[num2]).ToString();
                    num2++;
                }
                // schem_name_existq works from schemnamebuff. A zero result means no library entry
                // matched, and the user is shown a fatal message before Application.Exit is
                // called.
                if (this.schem_name_existq() == 0)
                {
                    MessageBox.Show("Fatal error reading library", "Draw symbols.");
                    Application.Exit();
                }
                this.greysy_sub(e);
                this.lastbx = this.fulldioversymbol(this.lastbx);
            }
        }

        /// <summary>
        /// Copies the placement of the symbol at lastbx and the header of the library entry at
        /// lastschemdi into the shared SYMBOL* and SCHEM* fields. It then walks the entry body in
        /// fixed order: header, a 255-ended name passed over by slibrarypast255, track groups,
        /// text, then 6-word pad records up to 65535.
        /// </summary>
        private void greysy_sub(PaintEventArgs e)
        {
            int num2;
            int num = this.lastbx;
            this.SYMBOLSTARTX = this.symboldata[num];
            this.SYMBOLSTARTY = this.symboldata[num + 1];
            this.SYMBOLANGLE = this.symboldata[num + 10];
            this.SYMBOLFLIPPEDq = 0;
            // Mirroring comes from the set11 bit of the flags word. The track and text helpers
            // read SYMBOLFLIPPEDq to mirror x.
            if ((this.symboldata[num + 2] & this.set11) != 0) this.SYMBOLFLIPPEDq = 1;
            this.symbolpinpadlayer = this.symboldata[num + 9];
            num = this.lastschemdi;
            this.SCHEMSTARTX = this.slibrary[num];
            this.SCHEMSTARTy = this.slibrary[num + 1];
            // Word 4 packs two values: its low byte is the reference size, and the byte left after
            // dividing by set8 is the reference width. A width of zero is raised to 1.
            this.globalrefsize = this.slibrary[num + 4] & 0xFF;
            this.globalrefwidth = (this.slibrary[num + 4] / this.set8) & 0xFF;
            if (this.globalrefwidth == 0) this.globalrefwidth = 1;
            num = this.lastschemdi + this.schdefdatawidth;
            num = this.slibrarypast255(num);
            // Each helper returns the index just after its section's terminator, so these calls
            // must stay in this order to land on the next section.
            num = this.greydrawsymboltracks(num, e);
            num = this.greydrawsymboltext(num, e);
            while (this.slibrary[num] != 65535)
            {
                if (this.symbolpadsenabled != 0)
                {
                    num2 = this.slibrary[num + 2] & 0xFF;
                    num2 = this.choosepinpadlayer(num2, this.symbolpinpadlayer);
                    // No layerenabled test guards the pad here, unlike sy_sub, so every pad is
                    // drawn while symbolpadsenabled is non-zero.
                    this.greysdraw_sensible_pad(num, e);
                }
                num += 6;
            }
            num++;
        }

        /// <summary>
        /// Draws every track group of a library entry until a 65535 word. Returns the index one
        /// past that word, which is where the text section begins.
        /// </summary>
        private int greydrawsymboltracks(int di, PaintEventArgs e)
        {
            while (this.slibrary[di] != 65535)
            {
                di = this.greydrawsymboltrack(di, e);
            }
            return (di + 1);
        }

        /// <summary>
        /// Draws one polyline of 4-word points (x, y, flags with the layer in the low byte, width)
        /// ending at a reset0 word. Each pass takes the previous point at di - 4 and the current
        /// one at di, so n points give n - 1 segments. The returned index is one past the
        /// terminator.
        /// </summary>
        private int greydrawsymboltrack(int di, PaintEventArgs e)
        {
            di += 4;
            do
            {
                int num = di - 4;
                this.tx1 = this.slibrary[num];
                this.ty1 = this.slibrary[num + 1];
                // Library points are made relative to the entry's origin, mirrored if the symbol
                // is flipped, turned about 0,0 by the symbol angle, then moved to the placement.
                // With origin (1000, 2000), point (1100, 2050) and placement (5000, 3000), the
                // result is (5100, 3050) when neither mirror nor angle moves it.
                this.tx1 -= this.SCHEMSTARTX;
                this.ty1 -= this.SCHEMSTARTy;
                this.tx1 = this.NEGDXIFSFLIPPED(this.tx1);
                // orgx and orgy are the centre used by the rotation helper, so they are reset to 0
                // before each rotation of a relative point.
                this.orgx = 0;
                this.orgy = 0;
                this.angle = this.SYMBOLANGLE;
                this.textcharrotatetx1ty1(this.angle);
                this.tx1 += this.SYMBOLSTARTX;
                this.ty1 += this.SYMBOLSTARTY;
                this.tx2 = this.slibrary[di];
                this.ty2 = this.slibrary[di + 1];
                this.tx2 -= this.SCHEMSTARTX;
                this.ty2 -= this.SCHEMSTARTy;
                this.tx2 = this.NEGDXIFSFLIPPED(this.tx2);
                this.angle = this.SYMBOLANGLE;
                this.orgx = 0;
                this.orgy = 0;
                this.textcharrotatetx2ty2(this.angle);
                this.tx2 += this.SYMBOLSTARTX;
                this.ty2 += this.SYMBOLSTARTY;
                this.radius = this.slibrary[di + 3];
                // The layer byte and width come from the segment's second point. Segments whose
                // layer byte is 0 are skipped; the rest are drawn black with the width plus 2 *
                // ppwidth.
                int num2 = this.slibrary[di + 2] & 0xFF;
                if (num2 != 0) this.drawtrack(Brushes.Black, this.radius + (this.ppwidth * 2), e);
                di += 4;
            }
            while (this.slibrary[di] != this.reset0);
            return (di + 1);
        }

        /// <summary>
        /// Draws every text item of a library entry until a 65535 word and returns the index past
        /// it. Each item is 6 words (x, y, flags with the layer in the low byte, size, angle code,
        /// width) followed by characters ending at 255.
        /// </summary>
        private int greydrawsymboltext(int di, PaintEventArgs e)
        {
            int num;
            while (this.slibrary[di] != 65535)
            {
                int num2;
                int num4;
                int num3;
                this.thistextsize = this.slibrary[di + 3];
                this.thistextwidth = this.slibrary[di + 5];
                this.thistextcolor = this.colortable(this.slibrary[di + 2] & 0xFF);
                num = this.slibrary[di + 2] & 0xFF;
                this.thistextflip = 0;
                if ((this.slibrary[di + 2] & this.set11) != 0) this.thistextflip = 1;
                // The text origin is the stored point moved from the entry's origin to the symbol
                // placement, without mirror or rotation. greytextchar2 applies the symbol's flip
                // and angle later, about toriginx2/toriginy2.
                num3 = this.slibrary[di];
                num3 -= this.SCHEMSTARTX;
                num3 += this.SYMBOLSTARTX;
                num4 = this.slibrary[di + 1];
                num4 -= this.SCHEMSTARTy;
                num4 += this.SYMBOLSTARTY;
                this.textx = num3;
                this.texty = num4;
                this.orgtextx = num3;
                this.orgtexty = num4;
                num3 = this.slibrary[di];
                num3 -= this.SCHEMSTARTX;
                num3 += this.SYMBOLSTARTX;
                this.toriginx1 = num3;
                num4 = this.slibrary[di + 1];
                num4 -= this.SCHEMSTARTy;
                num4 += this.SYMBOLSTARTY;
                this.toriginy1 = num4;
                // Only the low two bits of the angle word count, each step being 90 degrees: 2
                // gives 180 and 7 gives 270.
                this.tangle1 = (this.slibrary[di + 4] & 3) * 90;
                this.toriginx2 = this.SYMBOLSTARTX;
                this.toriginy2 = this.SYMBOLSTARTY;
                this.tangle2 = this.SYMBOLANGLE;
                di += 6;
                while (true)
                {
                    // Characters are consumed even when the layer byte is 0, so di still moves
                    // past the 255 and the next item is found; only the drawing is suppressed.
                    num2 = this.slibrary[di++];
                    if (num2 == 255)
                    {
                        break;
                    }
                    if (num != 0) this.greytextchar2(num2, e);
                    // Characters sit divsize(200) apart along x before any rotation.
                    this.textx += this.divsize(200);
                }
            }
            return (di + 1);
        }

        /// <summary>
        /// Draws one free text item from textdata at ebx through greytextchar, in black, with the
        /// width plus 2 * ppwidth. tangle1 takes word 4 as stored, not as a 0..3 code times 90, and
        /// tangle2 is 0, so there is no second transform.
        /// </summary>
        private void greydrawonetext(int ebx, PaintEventArgs e)
        {
            this.hatch = 0;
            this.thistextflip = 0;
            if ((this.textdata[ebx + 2] & this.set11) != 0) this.thistextflip = 1;
            int num = this.textdata[ebx + 2] & 0xFF;
            this.thistextcolor = Brushes.Black;
            this.textx = this.textdata[ebx];
            this.texty = this.textdata[ebx + 1];
            this.orgtextx = this.textdata[ebx];
            this.orgtexty = this.textdata[ebx + 1];
            this.toriginx1 = this.textdata[ebx];
            this.toriginy1 = this.textdata[ebx + 1];
            this.thistextwidth = this.textdata[ebx + 5] + (this.ppwidth * 2);
            this.thistextsize = this.textdata[ebx + 3];
            this.tangle1 = this.textdata[ebx + 4];
            this.tangle2 = 0.0;
            ebx += 6;
            while (this.textdata[ebx] != 255)
            {
                this.greytextchar(this.textdata[ebx], e);
                this.textx += this.divsize(200);
                ebx++;
            }
        }

        /// <summary>
        /// Draws one character as straight strokes from the font table textdata2. Each printable
        /// code owns a 0x20-word slot. Every stroke uses two words, each packing x in its low byte
        /// and y in the part above set8, and a low byte of 0xFF ends the character.
        /// </summary>
        private void greytextchar(int inputchar, PaintEventArgs e)
        {
            int num5;
            // Codes are shifted so that space is slot 0, and anything above 0x80 draws nothing.
            // For example, 'A' (0x41) becomes 0x21, and its strokes start at word 0x21 * 0x20 =
            // 1056.
            inputchar -= 0x20;
            if (inputchar > 0x60) return;
            int num = inputchar;
            num *= 0x20;
            // num2 and num3 are half of divsize(150) and divsize(200). Subtracting num2 from x,
            // and adding num3 to the negated font y, centres the glyph cell on textx, texty; a
            // larger font y gives a smaller output y.
            int num2 = 150;
            num2 = this.divsize(num2);
            num2 /= 2;
            int num3 = 200;
            num3 = this.divsize(num3);
            num3 /= 2;
            int num6 = 0;
            int num7 = 0;
            while (true)
            {
                num5 = this.textdata2[num] & 0xFF;
                if (num5 == 0xFF) return;
                this.tx1 = this.divsize(num5);
                this.tx1 += this.textx;
                this.tx1 -= num2;
                this.orgx = this.toriginx1;
                this.orgy = this.toriginy1;
                this.angle = (int)this.tangle1;
                this.ty1 = -this.divsize(this.textdata2[num] / this.set8);
                this.ty1 += this.texty;
                this.ty1 += num3;
                num5 = this.textdata2[num + 1] & 0xFF;
                num5 = this.divsize(num5);
                num5 += this.textx;
                num5 -= num2;
                num6 = num5;
                num5 = this.textdata2[num + 1] / this.set8;
                num5 = -this.divsize(num5);
                num5 += this.texty;
                num5 += num3;
                num7 = num5;
                this.tx2 = num6;
                this.ty2 = num7;
                // Flipped text mirrors both stroke ends about orgtextx: x 120 with orgtextx 100
                // becomes 80.
                if (this.thistextflip != 0)
                {
                    this.tx1 -= this.orgtextx;
                    this.tx1 = -this.tx1;
                    this.tx1 += this.orgtextx;
                    this.tx2 -= this.orgtextx;
                    this.tx2 = -this.tx2;
                    this.tx2 += this.orgtextx;
                }
                // Rotation is about toriginx1/toriginy1, copied into orgx/orgy above, by the
                // text's own angle.
                this.textcharrotatetx1ty1(this.angle);
                this.textcharrotatetx2ty2(this.angle);
                this.drawline(this.tx1, this.ty1, this.tx2, this.ty2, this.thistextwidth, this.thistextcolor, e);
                num += 2;
            }
        }

        /// <summary>
        /// Variant of greytextchar for symbol text. After the same glyph decoding and text flip, it
        /// applies the text's own angle about toriginx1/toriginy1 through funcanglety1tx1 and
        /// funcanglety2tx2. It then applies the symbol's mirror and angle about the placement point
        /// toriginx2/toriginy2, and always draws black with the width plus 2 * ppwidth.
        /// </summary>
        private void greytextchar2(int inputchar, PaintEventArgs e)
        {
            int num5;
            inputchar -= 0x20;
            if (inputchar > 0x60) return;
            int num = inputchar;
            num *= 0x20;
            int num2 = 150;
            num2 = this.divsize(num2);
            num2 /= 2;
            int num3 = 200;
            num3 = this.divsize(num3);
            num3 /= 2;
            int num6 = 0;
            int num7 = 0;
            while (true)
            {
                num5 = this.textdata2[num] & 0xFF;
                if (num5 == 0xFF) return;
                this.tx1 = this.divsize(num5);
                this.tx1 += this.textx;
                this.tx1 -= num2;
                this.orgx = this.toriginx1;
                this.orgy = this.toriginy1;
                this.angle = (int)this.tangle1;
                this.ty1 = -this.divsize(this.textdata2[num] / this.set8);
                this.ty1 += this.texty;
                this.ty1 += num3;
                num5 = this.textdata2[num + 1] & 0xFF;
                num5 = this.divsize(num5);
                num5 += this.textx;
                num5 -= num2;
                num6 = num5;
                num5 = this.textdata2[num + 1] / this.set8;
                num5 = -this.divsize(num5);
                num5 += this.texty;
                num5 += num3;
                num7 = num5;
                this.tx2 = num6;
                this.ty2 = num7;
                if (this.thistextflip != 0)
                {
                    this.tx1 -= this.orgtextx;
                    this.tx1 = -this.tx1;
                    this.tx1 += this.orgtextx;
                    this.tx2 -= this.orgtextx;
                    this.tx2 = -this.tx2;
                    this.tx2 += this.orgtextx;
                }
                this.funcanglety1tx1();
                this.funcanglety2tx2();
                // The symbol mirror acts after the text's own rotation, about the placement x:
                // with toriginx2 at 5000, x 5030 becomes 4970.
                if (this.SYMBOLFLIPPEDq != 0)
                {
                    num5 = this.tx1;
                    num5 -= this.toriginx2;
                    num5 = -num5;
                    this.tx1 = num5 + this.toriginx2;
                    num5 = this.tx2;
                    num5 -= this.toriginx2;
                    num5 = -num5;
                    this.tx2 = num5 + this.toriginx2;
                }
                // orgx/orgy switch to the placement point, so the second rotation turns the text
                // together with the whole symbol.
                this.orgx = this.toriginx2;
                this.orgy = this.toriginy2;
                this.angle = (int)this.tangle2;
                this.textcharrotatetx1ty1(this.tangle2);
                this.textcharrotatetx2ty2(this.tangle2);
                this.drawline(this.tx1, this.ty1, this.tx2, this.ty2, this.thistextwidth + (this.ppwidth * 2), Brushes.Black, e);
                num += 2;
            }
        }

        /// <summary>
        /// Walks every net in trackdata. Each net is a 16-word name, one character per word, then
        /// 9-word point records ending at reset0, and 65535 follows the last net. Each segment's
        /// layer (low byte of word 2) and width (word 6) are read from its second point.
        /// </summary>
        private void greynettracks(PaintEventArgs e)
        {
            int num4;
            int num = 1;
            while (true)
            {
                if (this.trackdata[num] == 65535) return;
                int num2 = num;
                string str = "";
                int num3 = 1;
                while (num3 <= 0x10)
                {
                    str += ((char)this.trackdata[num2]).ToString();
                    num2++;
                    num3++;
                }
                num += 0x10;
                this.hatch = 0;
                do
                {
                    num4 = this.trackdata[num + 9 + 2] & 0xFF;
                    // A segment is drawn only when it is on the displayed layer, that layer is
                    // enabled and non-zero, and the net is not that layer's power plane net.
                    // powerplanenets entries are padded to 16 characters, so they can equal the
                    // 16-character name built above.
                    if ((num4 == ((this.displaystartlayer - 1) & this.alllayerkm1)) && (this.layerenabled(num4) != 0) && (num4 != 0) && (this.powerplanenets[num4 - 1] != str))
                    {
                        this.radius = this.trackdata[num + 9 + 6];
                        this.tx1 = this.trackdata[num];
                        this.ty1 = this.trackdata[num + 1];
                        this.tx2 = this.trackdata[num + 9];
                        this.ty2 = this.trackdata[num + 1 + 9];
                        this.drawtrack(Brushes.Black, this.radius + (this.ppwidth * 2), e);
                    }
                    // Vias at both ends are drawn for segments on any non-zero layer, not only the
                    // displayed one, still leaving out that layer's power plane net.
                    if ((num4 != 0) && (this.powerplanenets[num4 - 1] != str))
                    {
                        this.greydrawvias(num, e);
                        this.greydrawvias(num + 9, e);
                    }
                    num += 9;
                }
                while (this.trackdata[num + 9] != this.reset0);
                // Adds 9 for the last point and 1 for the reset0 word, landing on the next net's
                // name or on 65535.
                num += 10;
            }
        }

        /// <summary>
        /// Coloured counterpart of greysymbols: the same walk over symboldata and the same
        /// library-name check, but each symbol is drawn by sy_sub.
        /// </summary>
        private void symbols(PaintEventArgs e)
        {
            this.hatch = 0;
            this.lastbx = 1;
            while (true)
            {
                int num2;
                int num = this.lastbx;
                if ((this.symboldata[num] == 65535)) return;
                this.symbolerror = 0;
                if ((this.symboldata[num + 2] & this.set10) != 0) this.symbolerror = 1;
                num2 = this.lastbx + 12;
                this.schemnamebuff = "";
                while ((this.symboldata[num2] != 255))
                {
                    this.schemnamebuff += ((char)this.symboldata[num2]).ToString();
                    num2++;
                }
                if ((this.schem_name_existq() == 0))
                {
                    MessageBox.Show("Fatal error reading library", "Draw symbols.");
                    Application.Exit();
                }
                this.sy_sub(e);
                this.lastbx = this.fulldioversymbol(this.lastbx);
            }
        }

        /// <summary>
        /// Draws one placed symbol in colour. It performs the same header, track and text steps as
        /// greysy_sub through drawsymboltracks and drawsymboltext. Then it draws pads on enabled
        /// layers only, then pin marks, names and numbers, and finally the component reference.
        /// </summary>
        private void sy_sub(PaintEventArgs e)
        {
            int num6;
            int num5;
            int num4;
            int num3;
            int num2;
            int num = this.lastbx;
            this.SYMBOLSTARTX = this.symboldata[num];
            this.SYMBOLSTARTY = this.symboldata[num + 1];
            this.SYMBOLANGLE = this.symboldata[num + 10];
            this.SYMBOLFLIPPEDq = 0;
            if ((this.symboldata[num + 2] & this.set11) != 0) this.SYMBOLFLIPPEDq = 1;
            this.symbolpinpadlayer = this.symboldata[num + 9];
            num = this.lastschemdi;
            this.SCHEMSTARTX = this.slibrary[num];
            this.SCHEMSTARTy = this.slibrary[num + 1];
            this.globalrefsize = this.slibrary[num + 4] & 0xFF;
            this.globalrefwidth = (this.slibrary[num + 4] / this.set8) & 0xFF;
            if (this.globalrefwidth == 0) this.globalrefwidth = 1;
            num = this.lastschemdi + this.schdefdatawidth;
            num = this.slibrarypast255(num);
            num = this.drawsymboltracks(num, e);
            num = this.drawsymboltext(num, e);
            while (this.slibrary[num] != 65535)
            {
                if (this.symbolpadsenabled != 0)
                {
                    num2 = this.slibrary[num + 2] & 0xFF;
                    num2 = this.choosepinpadlayer(num2, this.symbolpinpadlayer);
                    // A pad is drawn only when the layer that choosepinpadlayer picks from the
                    // pad's layer byte and the symbol's pin pad layer is enabled.
                    if (this.layerenabled(num2) != 0) this.sdraw_sensible_pad(num, e);
                }
                num += 6;
            }
            // Steps past the pads' 65535 word to the pin records, which also end at 65535.
            num++;
            while (this.slibrary[num] != 65535)
            {
                this.tx1 = this.slibrary[num];
                this.ty1 = this.slibrary[num + 1];
                this.tx1 -= this.SCHEMSTARTX;
                this.ty1 -= this.SCHEMSTARTy;
                // Pin marks use the full transform: relative to the entry origin, mirrored, turned
                // by the symbol angle about 0,0, then moved to the placement.
                this.tx1 = this.NEGDXIFSFLIPPED(this.tx1);
                this.angle = this.SYMBOLANGLE;
                this.orgx = 0;
                this.orgy = 0;
                this.textcharrotatetx1ty1(this.angle);
                this.tx1 += this.SYMBOLSTARTX;
                this.ty1 += this.SYMBOLSTARTY;
                // The size code is the low two bits of word 3: 0 to 3 give 15, 30, 45 or 60.
                this.thistextsize = ((this.slibrary[num + 3] & 3) + 1) * 15;
                // Pin marks and pin text are drawn only at zoom 6 or below. At other zoom levels
                // the records are still stepped over, so the walk stays aligned.
                if (this.zoom <= 6)
                {
                    if (this.pinsenabled != 0)
                    {
                        // The enabled test uses the pin's own layer byte, while the colour comes
                        // from the layer that choosepinpadlayer picks.
                        if (this.layerenabled(this.slibrary[num + 2] & 0xFF) != 0)
                        {
                            num2 = this.slibrary[num + 2] & 0xFF;
                            num2 = this.choosepinpadlayer(num2, this.symbolpinpadlayer);
                            this.drawcrossdxcx(this.colortable(num2), this.tx1, this.ty1, e);
                        }
                    }
                    if (this.pinnameenabled != 0)
                    {
                        this.thistextflip = 0;
                        // In the pin record, the name position is at words 8 and 9, the angle code
                        // is in word 7, and the characters run from word 10 to a 255 word. Only
                        // translation to the placement happens here; toriginx2, toriginy2 and
                        // tangle2 are set to the placement and symbol angle before w1textchar2
                        // runs.
                        num4 = num;
                        num3 = this.slibrary[num4 + 8];
                        num3 -= this.SCHEMSTARTX;
                        num3 += this.SYMBOLSTARTX;
                        num5 = this.slibrary[num4 + 9];
                        num5 -= this.SCHEMSTARTy;
                        num5 += this.SYMBOLSTARTY;
                        this.textx = num3;
                        this.texty = num5;
                        this.orgtextx = num3;
                        this.orgtexty = num5;
                        num3 = this.slibrary[num4 + 8];
                        num3 -= this.SCHEMSTARTX;
                        num3 += this.SYMBOLSTARTX;
                        this.toriginx1 = num3;
                        num5 = this.slibrary[num4 + 9];
                        num5 -= this.SCHEMSTARTy;
                        num5 += this.SYMBOLSTARTY;
                        this.toriginy1 = num5;
                        this.tangle1 = (this.slibrary[num4 + 7] & 3) * 90;
                        num4 += 10;
                        this.toriginx2 = this.SYMBOLSTARTX;
                        this.toriginy2 = this.SYMBOLSTARTY;
                        this.tangle2 = this.SYMBOLANGLE;
                        while (true)
                        {
                            num6 = this.slibrary[num4];
                            num4++;
                            if (num6 == 255)
                            {
                                break;
                            }
                            this.w1textchar2(num6, 1, e);
                            this.textx += this.divsize(200);
                        }
                    }
                    if (this.pinnumberenabled != 0)
                    {
                        // The pin number's position is at words 4 and 5 and its value at word 6,
                        // which is handed to pinsax2dec. It shares the angle code in word 7 with
                        // the pin name.
                        num4 = num;
                        this.thistextflip = 0;
                        num3 = this.slibrary[num4 + 4];
                        num3 -= this.SCHEMSTARTX;
                        num3 += this.SYMBOLSTARTX;
                        num5 = this.slibrary[num4 + 5];
                        num5 -= this.SCHEMSTARTy;
                        num5 += this.SYMBOLSTARTY;
                        this.textx = num3;
                        this.texty = num5;
                        this.orgtextx = num3;
                        this.orgtexty = num5;
                        num3 = this.slibrary[num4 + 4];
                        num3 -= this.SCHEMSTARTX;
                        num3 += this.SYMBOLSTARTX;
                        this.toriginx1 = num3;
                        num5 = this.slibrary[num4 + 5];
                        num5 -= this.SCHEMSTARTy;
                        num5 += this.SYMBOLSTARTY;
                        this.toriginy1 = num5;
                        this.tangle1 = (this.slibrary[num4 + 7] & 3) * 90;
                        this.toriginx2 = this.SYMBOLSTARTX;
                        this.toriginy2 = this.SYMBOLSTARTY;
                        this.tangle2 = this.SYMBOLANGLE;
                        this.pinsax2dec(this.slibrary[num4 + 6], 1, e);
                    }
                }
                // A pin record is 10 fixed words followed by its 255-ended name. After adding 10,
                // slibrarypast255 is called from the start of that name to reach the next record.
                num += 10;
                num = this.slibrarypast255(num);
            }
            if (this.componentrefenabled != 0) this.drawreference(e);
        }

        /// <summary>
        /// Takes the track index that find_shortest returns, where 0 means none is left. It centres
        /// the view on that track's first point and runs gettrackattributes, trackinfo,
        /// hatchtrackmaxadd and settrackoriginxy for it before switching to mode 3 and redrawing.
        /// </summary>
        private void tracknextrouteclick(object sender, EventArgs e)
        {
            this.changefunction0();
            int num = this.find_shortest();
            if (num == 0)
            {
                MessageBox.Show("No more rubberbanded tracks.", "Next net to route.");
            }
            else
            {
                this.copymaintozero();
                this.trackmaxadd = num;
                // middlex/middley are the view centre used by every board-to-screen mapping, so
                // this puts the chosen track's first point in the middle of the window.
                this.middlex = this.trackdata[num];
                this.middley = this.trackdata[num + 1];
                this.gettrackattributes();
                this.trackinfo();
                this.hatchtrackmaxadd();
                this.settrackoriginxy();
                this.mode = 3;
                this.redraw();
            }
        }

        private void newsymbolfromclick(object sender, EventArgs e)
        {
            this.changefunction0();
            // slibrary[1] holding 65535 means the first entry slot is already the end marker, so
            // there is nothing to copy from. Otherwise only the mode and prompt change here; the
            // click itself is not processed in this handler.
            if (this.slibrary[1] == 65535)
            {
                MessageBox.Show("Library empty.", "New Symbol.");
            }
            else
            {
                this.statusbar1str = "Move cursor to position for new symbol then click left mouse button.";
                this.mode = this.mode_newsymbolfrom;
                this.sb1update();
            }
        }

        /// <summary>
        /// Sets the mode and prompt for choosing a relative origin; no coordinates are taken here.
        /// </summary>
        private void relorgclick(object sender, EventArgs e)
        {
            this.changefunction0();
            this.mode = this.mode_relativeorigin;
            this.statusbar1str = "Move cursor to position for origin then press left mouse button.";
            this.sb1update();
        }

        private void abscoordsclick(object sender, EventArgs e)
        {
            this.abs_rel = 1;
        }

        private void relcoordsclick(object sender, EventArgs e)
        {
            this.abs_rel = 0;
        }

        private void impmetclick(object sender, EventArgs e)
        {
            // Only bit 0 is kept before it is flipped, so 0 gives 1, 1 gives 0, and a stray 2 also
            // becomes 1.
            this.imp_metric = (this.imp_metric & 1) ^ 1;
        }

        /// <summary>
        /// Shows the same Form311 dialog again and again as a two-way converter until it returns
        /// with dr 0. With radioButton1 checked, textBox1 is read as thousandths of an inch and
        /// millimetres go to textBox2, so 100 gives 2.54. Otherwise textBox2 is read as
        /// millimetres, and 2.54 gives 100 in textBox1.
        /// </summary>
        private void impmetconvclick(object sender, EventArgs e)
        {
            Form311 form = new Form311();
            form.radioButton1.Checked = true;
            while (true)
            {
                double num;
                form.ShowDialog();
                if (form.dr == 0)
                {
                    form.Close();
                    break;
                }
                if (form.radioButton1.Checked)
                {
                    try
                    {
                        num = Convert.ToDouble(form.textBox1.Text);
                    }
                    catch
                    {
                        MessageBox.Show("Bad number.");
                        continue;
                    }
                    num = (num * 25.4) / 1000.0;
                    form.textBox2.Text = Convert.ToString(num);
                }
                else
                {
                    try
                    {
                        num = Convert.ToDouble(form.textBox2.Text);
                    }
                    catch
                    {
                        MessageBox.Show("Bad number.");
                        continue;
                    }
                    num = (num * 1000.0) / 25.4;
                    form.textBox1.Text = Convert.ToString(num);
                }
            }
        }

        /// <summary>
        /// Opens Form39 with 1 in the first two boxes and the third box read-only. Nothing is read
        /// back from the form after it closes.
        /// </summary>
        private void twcclick(object sender, EventArgs e)
        {
            Form39 form = new Form39();
            form.textBox1.Text = "1";
            form.textBox2.Text = "1";
            form.textBox3.ReadOnly = true;
            form.textBox1.Focus();
            form.textBox1.Select();
            form.ShowDialog();
        }

        /// <summary>
        /// Asks for a new displayed layer, showing the current one as (displaystartlayer - 1) &amp;
        /// alllayerkm1. The entry is stored one higher and masked, so the same expression reads it
        /// back. If alllayerkm1 is an all-ones mask such as 127, entering 127 stores 0, and (0 - 1)
        /// &amp; 127 gives 127 again.
        /// </summary>
        private void toplayerclick(object sender, EventArgs e)
        {
            int num;
            while (true)
            {
                Form32 form = new Form32();
                form.textBox1.Text = Convert.ToString((this.displaystartlayer - 1) & this.alllayerkm1);
                form.textBox1.ReadOnly = true;
                form.textBox2.Text = "";
                form.textBox2.MaxLength = 3;
                form.textBox2.Focus();
                form.textBox2.Select();
                form.ShowDialog();
                if (form.dr == 0) return;
                // Non-numeric input and values outside 0..alllayerkm1 both show a message and open
                // a fresh dialog. Cancelling with dr 0 leaves the layer unchanged.
                try
                {
                    num = Convert.ToInt32(form.textBox2.Text);
                }
                catch
                {
                    MessageBox.Show("Bad number.");
                    continue;
                }
                if ((num >= 0) && (num <= this.alllayerkm1))
                {
                    this.displaystartlayer = (num + 1) & this.alllayerkm1;
                    this.redraw();
                    return;
                }
                MessageBox.Show("Layer out of range.");
            }
        }

        /// <summary>
        /// Edits the copper pour underlap ppwidth and the power plane net name of each layer
        /// 0..alllayerkm2 in a grid, one row per layer labelled from Layer 1. Stored names are
        /// padded with spaces to 16 characters, so the grid shows them with the spaces removed.
        /// </summary>
        private void ppnetnamesclick(object sender, EventArgs e)
        {
            int num;
            string text1;
            int num2;
            Window37 window = new Window37();
            window.textBox1.MaxLength = 4;
            window.textBox1.Text = Convert.ToString(this.ppwidth);
            window.maxlayers = 0x80;
            window.dg1.ColumnCount = 2;
            DataGridViewCellStyle style = new DataGridViewCellStyle();
            style.BackColor = Color.Aqua;
            style.Font = new Font("Verdana", 10f, FontStyle.Bold);
            window.dg1.ColumnHeadersDefaultCellStyle = style;
            window.dg1.Columns[0].Name = "Layer";
            window.dg1.Columns[1].Name = "Netname";
            window.dg1.Columns[0].Width = 200;
            window.dg1.Columns[1].Width = 200;
            window.Width = 1000;
            window.Height = 650;
            ((DataGridViewTextBoxColumn)window.dg1.Columns[1]).MaxInputLength = 0x10;
            string[] values = new string[2];
            for (num = 0; num <= this.alllayerkm2; num++)
            {
                string str1 = "Layer " + Convert.ToString(num + 1);
                string text = this.powerplanenets[num];
                string str2 = "";
                for (int num3 = 0; num3 <= (text.Length - 1); num3++)
                {
                    if (text[num3] != ' ') str2 += text[num3].ToString();
                }
                values[0] = str1;
                values[1] = str2;
                window.dg1.Rows.Add(values);
                window.dg1.Columns["Layer"].ReadOnly = true;
                window.dg1.Columns["Netname"].ReadOnly = false;
            }
            // The dialog is shown again until the input passes: ppwidth must parse and lie in
            // 0..1000, and no name may contain a space. Cancelling skips all checks but still
            // redraws.
            while (true)
            {
                window.ShowDialog();
                if (window.dr != 0)
                {
                    try
                    {
                        this.ppwidth = Convert.ToInt32(window.textBox1.Text);
                    }
                    catch
                    {
                        MessageBox.Show("Bad number.");
                        continue;
                    }
                    if ((this.ppwidth >= 0) && (this.ppwidth <= 1000))
                    {
                        bool spacefound = false;
                        // Stops at the first layer with a space and names it as layer num + 1,
                        // matching the grid labels.
                        for (num = 0; (num <= this.alllayerkm2) && !spacefound; num++)
                        {
                            try
                            {
                                // An empty cell's Value can be null, so ToString throws and the
                                // catch treats the name as empty.
                                text1 = window.dg1.Rows[num].Cells[1].Value.ToString();
                            }
                            catch
                            {
                                text1 = "";
                            }
                            for (num2 = 0; num2 <= (text1.Length - 1); num2++)
                            {
                                if (text1[num2] == ' ')
                                {
                                    MessageBox.Show("Spaces not allowed in netnames at Layer " + Convert.ToString(num + 1));
                                    spacefound = true;
                                    break;
                                }
                            }
                        }
                        if (spacefound) continue;
                        for (num = 0; num <= this.alllayerkm2; num++)
                        {
                            try
                            {
                                text1 = window.dg1.Rows[num].Cells[1].Value.ToString();
                            }
                            catch
                            {
                                text1 = "";
                            }
                            while (text1.Length < 0x10) text1 += " ";
                            this.powerplanenets[num] = text1;
                        }
                        break;
                    }
                    MessageBox.Show("Copper pour underlap out of range");
                    continue;
                }
                break;
            }
            this.redraw();
        }

        /// <summary>
        /// Reports the board size as the bounding box of every track point in trackdata, in inches
        /// and millimetres. Minimums start at 65535 and maximums at 0, so any stored coordinate
        /// narrows them.
        /// </summary>
        private void pcbsizeclick(object sender, EventArgs e)
        {
            int num;
            int num2;
            int num3;
            int num5;
            int num7;
            int num8;
            int num10;
            int num11;
            int num4 = 65535;
            int num6 = 65535;
            int num9 = 0;
            int num12 = 0;
            if (this.trackdata[1] == 65535)
            {
                MessageBox.Show("No tracks to calculate size from !");
            }
            else
            {
                num = 1;
                while (this.trackdata[num] != 65535)
                {
                    // Skips the 16-word net name, then reads 9-word point records until reset0.
                    // The extra increment after the inner loop steps over that terminator.
                    num += 0x10;
                    while (this.trackdata[num] != this.reset0)
                    {
                        num5 = this.trackdata[num];
                        num7 = this.trackdata[num + 1];
                        if (num5 > num9) num9 = num5;
                        if (num5 < num4) num4 = num5;
                        if (num7 > num12) num12 = num7;
                        if (num7 < num6) num6 = num7;
                        num += 9;
                    }
                    num++;
                }
                // Coordinates count in thousandths of an inch, so a width of 2050 shows as 2.050
                // inches. The millimetre figure is width * 254 / 10 in thousandths of a
                // millimetre, so 2050 becomes 52070 and shows as 52.070 mm.
                num2 = num9 - num4;
                num3 = num12 - num6;
                num5 = ((num9 - num4) * 254) / 10;
                num7 = ((num12 - num6) * 254) / 10;
                num8 = num2 / 1000;
                num10 = num2 % 1000;
                num11 = num3 / 1000;
                int num13 = num3 % 1000;
                int num14 = num5 / 1000;
                int num15 = num5 % 1000;
                int num16 = num7 / 1000;
                int num17 = num7 % 1000;
                // PadLeft(3, '0') keeps the leading zeros of the fraction, so a remainder of 50
                // prints as .050 rather than .50.
                MessageBox.Show(string.Concat(new object[] { "Width inches = ", Convert.ToString(num8), ".", Convert.ToString(num10).PadLeft(3, '0'), " Height inches = ", Convert.ToString(num11), ".", Convert.ToString(num13).PadLeft(3, '0'), "\nWidth mm = ", Convert.ToString(num14), ".", Convert.ToString(num15).PadLeft(3, '0'), " Height mm = ", Convert.ToString(num16), ".", Convert.ToString(num17).PadLeft(3, '0') }));
            }
        }

        /// <summary>
        /// Moves every segment of the track at trackmaxadd onto one chosen layer 0..alllayerkm1 and
        /// makes that the layer for the next track.
        /// </summary>
        private void trackwholelayerclick(object sender, EventArgs e)
        {
            int num;
            int num2;
            while (true)
            {
                Form4 form = new Form4();
                form.textBox1.MaxLength = 3;
                form.textBox1.Focus();
                form.textBox1.Select();
                form.ShowDialog();
                if (form.dr == 0)
                {
                    return;
                }
                try
                {
                    num = Convert.ToInt32(form.textBox1.Text);
                }
                catch
                {
                    MessageBox.Show("Bad number.");
                    continue;
                }
                if ((num >= 0) && (num <= this.alllayerkm1))
                {
                    break;
                }
                MessageBox.Show("Track layer out of range.");
            }
            this.copymaintozero();
            // The +9 skips one 9-word point record, because a segment's layer is held on its end
            // point. The high byte of word 2 is kept and the low byte replaced, so 0x2103 moved to
            // layer 5 becomes 0x2105.
            num2 = this.startoftrack(this.trackmaxadd) + 9;
            while (this.trackdata[num2] != this.reset0)
            {
                this.trackdata[num2 + 2] = (this.trackdata[num2 + 2] & 0xFF00) + num;
                num2 += 9;
            }
            this.nexttracklayer = num;
            this.trackinfo();
            this.redraw();
        }

        /// <summary>
        /// For each net, ANDs word 2 of its second point, the first segment's flags, with reset13.
        /// It then skips the remaining points to reset0 and the terminator; later segments' flags
        /// are not touched.
        /// </summary>
        private void unhatchtracks()
        {
            int num = 1;
            while (this.trackdata[num] != 65535)
            {
                num += 0x10;
                int num2 = this.trackdata[num + 9 + 2];
                num2 &= this.reset13;
                this.trackdata[num + 9 + 2] = num2;
                while (this.trackdata[num] != this.reset0)
                {
                    num += 9;
                }
                num++;
            }
        }

        /// <summary>
        /// Runs the autorouter. After the preparation calls, it stops with a message when
        /// checkforlayer1_2 reports non-zero; otherwise it routes every pending segment. When
        /// AUTOROUTEPASSES is non-zero, a second pass runs after RESET_ROUTEB3, with INVERTLOT
        /// called immediately before and after it.
        /// </summary>
        private void zz_autoroute()
        {
            this.changefunction0();
            this.copymaintozero();
            this.maplib();
            this.RESET_ROUTEB3();
            if (this.checkforlayer1_2() != 0)
            {
                MessageBox.Show("Insufficent layers. Increase and try again.", "Autoroute");
            }
            else
            {
                this.zz_ROUTEBOARD_2();
                if (this.AUTOROUTEPASSES != 0)
                {
                    this.RESET_ROUTEB3();
                    this.INVERTLOT();
                    this.zz_ROUTEBOARD_2();
                    this.INVERTLOT();
                }
            }
        }

        /// <summary>
        /// Routes segments one at a time until find_track returns 0, updating the window title
        /// after each one with the count left and the percentage routed.
        /// </summary>
        private void zz_ROUTEBOARD_2()
        {
            while (true)
            {
                int num = this.find_track();
                if (num == 0) return;
                this.zz_ESIROUTE_ONE_SEGMENT(num);
                this.Text = "Left to route " + Convert.ToString(this.trackslefttoroute()) + " Routed " + Convert.ToString(this.percentrouted()) + "%";
            }
        }

        /// <summary>
        /// Loads the routing fields for the segment at sidrawaddress. The net name comes from the
        /// 16 words before its track's first point, and start and end come from its two points,
        /// also copied to the MISS_* fields. badrouteq is cleared first and set to 1 only when both
        /// routing directions fail.
        /// </summary>
        private void zz_ROUTEONESEGMENT_2()
        {
            int num;
            int num3;
            int num4;
            int num2 = this.startoftrack(this.sidrawaddress) - 0x10;
            int num5 = num2;
            this.atctname = "";
            for (num3 = 1; num3 <= 0x10; num3++)
            {
                this.atctname += ((char)this.trackdata[num5]).ToString();
                num5++;
            }
            num4 = this.sidrawaddress;
            this.routestartx = this.trackdata[num4];
            this.routestarty = this.trackdata[num4 + 1];
            this.ROUTEENDX = this.trackdata[num4 + 9];
            this.ROUTEENDY = this.trackdata[num4 + 1 + 9];
            num4 = this.sidrawaddress;
            this.MISS_X1 = this.trackdata[num4];
            this.MISS_Y1 = this.trackdata[num4 + 1];
            this.MISS_X2 = this.trackdata[num4 + 9];
            this.MISS_Y2 = this.trackdata[num4 + 1 + 9];
            this.badrouteq = 0;
            this.route1si = num4;
            this.getstartendlayers();
            num = Math.Abs(this.trackdata[num4] - this.trackdata[num4 + 9]);
            num3 = Math.Abs(this.trackdata[num4 + 1] - this.trackdata[num4 + 9 + 1]);
            // The longer axis is tried first. From (1000, 1000) to (4000, 1500), dx 3000 is at
            // least dy 500, so zz_XAUTOROUTE_2 runs before zz_YAUTOROUTE_2; a tie also goes to X
            // first.
            if (num >= num3)
            {
                if (this.zz_XAUTOROUTE_2() != 0) return;
                if (this.zz_YAUTOROUTE_2() != 0) return;
            }
            else
            {
                if (this.zz_YAUTOROUTE_2() != 0) return;
                if (this.zz_XAUTOROUTE_2() != 0) return;
            }
            this.badrouteq = 1;
        }

        /// <summary>
        /// Steps a route toward its end using a fixed order of tries. Returns 1 when the route
        /// finishes on an accepted end layer. Otherwise it calls RUBBERSEG_2 and MAKESEGLAYER0_2
        /// and returns 0.
        /// </summary>
        private int zz_ROUTE1_2_150()
        {
            while (true)
            {
                int num = this.zz_dxleft();
                // While zz_dxleft is 300 or more, the four calls are tried in order and stop at
                // the first success, which restarts the outer loop. If all four fail, the route
                // gives up.
                if (num >= 300)
                {
                    if ((this.zz_FASTx() != 0) || (this.zz_ROUTEDIFFx_2() != 0) || (this.zz_leginLAYER() != 0) || (this.zz_VOIDSIGNY() != 0)) continue;
                    break;
                }
                // 0 = still routing, 1 = start again, 2 = give up on this segment
                int state = 0;
                while (true)
                {
                    // Below 300, this loop keeps going while zz_cxleft is non-zero, trying y moves
                    // before x moves. When none of them works, zz_leginLAYER decides between
                    // restarting and giving up.
                    int num2 = this.zz_cxleft();
                    if (num2 == 0) break;
                    if (this.zz_FASTy() != 0) continue;
                    if (this.zz_ROUTEDIFFy_2() != 0) continue;
                    if (this.zz_FASTx() != 0) continue;
                    if (this.zz_ROUTEDIFFx_2() != 0) continue;
                    state = (this.zz_leginLAYER() != 0) ? 1 : 2;
                    break;
                }
                // Once zz_cxleft reaches 0, only x moves are tried, with zz_SORTendlayer called
                // before each zz_dxleft check.
                while (state == 0)
                {
                    this.zz_SORTendlayer();
                    num = this.zz_dxleft();
                    if (num == 0) break;
                    if (this.zz_FASTx() != 0) continue;
                    if (this.zz_ROUTEDIFFx_2() != 0) continue;
                    state = (this.zz_leginLAYER() != 0) ? 1 : 2;
                }
                if (state == 1) continue;
                if (state == 0)
                {
                    this.zz_SORTendlayer();
                    // An endlayer of 0x80, or one equal to the current layer, is accepted. The
                    // layer and getwidth are written to words 2 and 6 of the point at routemaxadd,
                    // the same places greynettracks reads a segment's layer and width from.
                    if ((this.endlayer == 0x80) || (this.endlayer == this.layer))
                    {
                        int num3 = this.routemaxadd;
                        this.trackdata[num3 + 2] = this.layer;
                        this.trackdata[num3 + 6] = this.getwidth;
                        return 1;
                    }
                }
                break;
            }
            this.RUBBERSEG_2();
            this.MAKESEGLAYER0_2();
            return 0;
        }
    }
}
