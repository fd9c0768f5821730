/*
 * Draws the shadow layer of tracks, pads, connectors, text and references, and reads Gerber copper
 * and drill files one character at a time. The shadow drawers shift each shape by
 * SCHEMSTARTX/SCHEMSTARTy and shadowx/shadowy, then shadowdrawline or shadowdrawtrack maps it to
 * the screen, skips it if it is off screen, and strokes it. Text is drawn as stroke glyphs from
 * textdata2. The caller must set textx, texty, orgtextx, toriginx1/toriginy1, tangle1 and
 * thistextflip before each character. The file readers keep one look-ahead character in
 * gerberbyte: getgerber peeks at it and getnextgerber advances. Coordinates collect in
 * gerberx/gerbery until actionline or drillactionline draws them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
namespace britefen
{
	public partial class Form1 : System.Windows.Forms.Form
	{
        /// <summary>
        /// Strokes the segment held in the shared fields tx1,ty1 to tx2,ty2 and overwrites those
        /// fields with screen coordinates, so callers must reload them before reusing them. The pen
        /// width is the scaled radius.
        /// </summary>
        private  void shadowdrawtrack(System.Windows.Forms.PaintEventArgs e, System.Drawing.Brush color, int radius)
		{
			radius = scalemx( radius );
			// Points are taken relative to middlex/middley, scaled, and then re-centred on the
			// client area, so middlex/middley lands at the middle of the window.
			tx1 -= middlex;
			ty1 -= middley;
			tx2 -= middlex;
			ty2 -= middley;
			
			tx1 = scalemx( tx1 );
			ty1 = scalemy( ty1 );
			tx2 = scalemx( tx2 );
			ty2 = scalemy( ty2 );
			
			
			tx1 += ClientWidth / 2;
			ty1 += ClientHeight / 2;
			tx2 += ClientWidth / 2;
			ty2 += ClientHeight / 2;
			// Skips the segment only when both ends lie beyond the same window edge, with the pen
			// width as margin. For example, with radius 4, ty1 = -10 and ty2 = -5, both ends sit
			// above the top edge and nothing is drawn.
			if( ty1 + radius < 0 && ty2 + radius < 0 )return;
			if( ty1 - radius > ClientHeight && ty2 - radius > ClientHeight )return;
			if( tx1 + radius < 0 && tx2 + radius < 0 )return;
			if( tx1 - radius > ClientWidth && tx2 - radius > ClientWidth )return;
			
            Pen tPen = new Pen(color, (float)radius);
            e.Graphics.DrawLine(tPen, tx1, ty1, tx2, ty2);
            // Pens wider than 3 pixels get filled circles of the pen's diameter at both ends,
            // which gives rounded caps; thinner lines are left square-ended.
            if( radius > 3 ) {
                e.Graphics.FillEllipse(color, tx1 - (radius / 2), ty1 - (radius / 2), radius, radius);
                e.Graphics.FillEllipse(color, tx2 - (radius / 2), ty2 - (radius / 2), radius, radius);
            }
		}

        /// <summary>
        /// Draws the shadow reference marker: an X of two diagonals with half-size mode_movevalue
        /// centred on shadowrefx/shadowrefy, then the reference-type label and the number 123 to
        /// its right.
        /// </summary>
        private void shadowdrawref(System.Windows.Forms.PaintEventArgs e)
		{
			int ebx;
			int eax;
			int ecx;
			int ax = mode_movevalue;
			eax = shadowrefx - ax;
			x1 = eax;
			eax = shadowrefx + ax;
			x2 = eax;
			eax = shadowrefy - ax;
			y1 = eax;
			eax = shadowrefy + ax;
			y2 = eax;
            // The same schematic-to-shadow shift is applied to every shadow shape before it goes
            // to shadowdrawline, which does the screen scaling.
            x1 -= SCHEMSTARTX;
			y1 -= SCHEMSTARTy;
			x2 -= SCHEMSTARTX;
			y2 -= SCHEMSTARTy;
            x1 += shadowx;
            x2 += shadowx;
            y1 += shadowy;
            y2 += shadowy;
            shadowdrawline(e, x1, y1, x2, y2, 1, Brushes.White);
            // Second diagonal: y1 and y2 are swapped compared with the first, so the two lines
            // cross at the reference point.
            eax = shadowrefx - ax;
			x1 = eax;
			eax = shadowrefx + ax;
			x2 = eax;
			eax = shadowrefy + ax;
			y1 = eax;
			eax = shadowrefy - ax;
			y2 = eax;
            x1 -= SCHEMSTARTX;
			y1 -= SCHEMSTARTy;
			x2 -= SCHEMSTARTX;
			y2 -= SCHEMSTARTy;
            x1 += shadowx;
            x2 += shadowx;
            y1 += shadowy;
            y2 += shadowy;
            shadowdrawline(e, x1, y1, x2, y2, 1, Brushes.White);
            thistextsize = globalrefsize;
			thistextwidth = globalrefwidth;
			textx = shadowrefx;
			texty = shadowrefy;
			orgtextx = shadowrefx;
			orgtexty = shadowrefy;
            tangle1 = 0;
            // reftypes holds one row of 8 character codes per reference type, ended by 255. The
            // row for the type starts at type*8.
            ebx = shadowreftype;
			ebx *= 8;
			for(;;) {
				ecx = reftypes[ebx];
				if( ecx == 255 )break;
				thistextflip = 0;
                shadoww1textchar(e, ecx, Brushes.White, globalrefwidth);
                // Each character advances the pen position by divsize(200), so glyphs are spaced
                // evenly along x before any rotation.
                ax = 200;
				ax = divsize( ax );
				textx += ax;
				ebx++;
			}
			eax = 123;
            shadowpinsax2decradius(e, eax, Brushes.White, globalrefwidth);
        }

        /// <summary>
        /// Draws one text record from shadowtextdata starting at index ebx. Layout: [0] x, [1] y,
        /// [2] flags (the set11 bit mirrors the text, the alllayerkm1 bits pick the layer colour),
        /// [3] size, [4] angle in its low 2 bits, [5] stroke width, then character codes up to a
        /// 255 terminator.
        /// </summary>
        private void shadowdrawonetext(System.Windows.Forms.PaintEventArgs e, int ebx)
		{
			thistextflip = 0;
            if ((shadowtextdata[ebx + 2] & set11) != 0) thistextflip = 1;
			textx = shadowtextdata[ebx+0];
			texty = shadowtextdata[ebx+1];
			orgtextx = shadowtextdata[ebx+0];
			orgtexty = shadowtextdata[ebx+1];
			// toriginx1/toriginy1 stay at the text's start point for every character, so the whole
			// string rotates about that point rather than about each glyph.
			toriginx1 = shadowtextdata[ebx+0];
			toriginy1 = shadowtextdata[ebx+1];
			thistextwidth = shadowtextdata[ebx+5];
			thistextsize = shadowtextdata[ebx+3];
            tangle1 = shadowtextdata[ebx + 4] & 3;
            thistextlayer = shadowtextdata[ebx + 2] & alllayerkm1;
            ebx += 6;
			for(;;) {
				if( shadowtextdata[ebx] == 255 )break;
                shadowtextchar(e, shadowtextdata[ebx]);
                int ax = 200;
				ax = divsize( ax );
				textx += ax;
				ebx++;
			}
		}

        /// <summary>
        /// Draws one character as line strokes. The character code minus 32 selects a 32-entry
        /// glyph in textdata2, so codes 32 to 128 are drawn and others are ignored. Each glyph
        /// entry holds x in its low byte and y as value/set8, and consecutive pairs of entries form
        /// one stroke until an entry whose low byte is 255.
        /// </summary>
        private void shadowtextchar(System.Windows.Forms.PaintEventArgs e, int inputchar)
		{
			int eax;
			int ebx;
			inputchar -= 32;
			if( inputchar > 96 || inputchar < 0 )return;
			ebx = inputchar;
			ebx *= 32;
			int edx;
			int esi;
			int edi;
			int ax;
			// edi packs two centring offsets into one int: the high 16 bits hold half of
			// divsize(150) for x, and the low 16 bits hold half of divsize(200) for y. Both halves
			// must stay non-negative and below 65536 for the unpacking below to work.
			ax = 150;
			ax = divsize( ax );
			ax /= 2;
			edi = ax;
			edi *= 65536;
			ax = 200;
			ax = divsize( ax );
			ax /= 2;
			edi += ax;
			for(;;) {
				eax = textdata2[ebx];
				eax &= 255;
				if( eax == 255 )return;
				tx1 = divsize( eax );
				tx1 += textx;
				tx1 -= edi / 65536;
				orgx = toriginx1;
				orgy = toriginy1;
				angle = (int)tangle1;
				// Glyph y grows upward, so it is negated to match the screen's downward y before
				// the text position is added.
				ty1 = textdata2[ebx] / set8;
				ty1 = -divsize( ty1 );
				ty1 += texty;
				ty1 += (edi & 65535);
				eax = textdata2[ebx+1];
				eax &= 255;
				eax = divsize( eax );
				eax += textx;
				eax -= edi / 65536;
				esi = eax;
				eax = textdata2[ebx+1];
				eax /= set8;
				eax = -divsize( eax );
				eax += texty;
				eax += (edi & 65535);
				edx = eax;
				tx2 = esi;
				ty2 = edx;
				// Mirroring reflects both stroke ends about orgtextx, the text start, so a flipped
				// string runs leftward from the same anchor.
				if( thistextflip != 0 ) {
					tx1 -= orgtextx;
					tx1 = -tx1;
					tx1 += orgtextx;
					tx2 -= orgtextx;
					tx2 = -tx2;
					tx2 += orgtextx;
				}
				// These calls read orgx/orgy/angle, which were set just above, and rotate tx1/ty1
				// and tx2/ty2 in place.
				funcanglety1tx1();
				funcanglety2tx2();

                tx1 -= SCHEMSTARTX;
                ty1 -= SCHEMSTARTy;
                tx2 -= SCHEMSTARTX;
                ty2 -= SCHEMSTARTy;
                tx1 += shadowx;
                tx2 += shadowx;
                ty1 += shadowy;
                ty2 += shadowy;
                shadowdrawline(e, tx1, ty1, tx2, ty2, thistextwidth, colortable(thistextlayer));
                // Steps to the next pair of entries; strokes do not share endpoints with the
                // previous stroke.
                ebx += 2;
			}
		}

        /// <summary>
        /// Returns the index just past the 255 that ends the record starting at ebx. For example,
        /// if ebx points at entries 65, 66, 255, the result is ebx+3. It is used to walk from one
        /// variable-length record to the next.
        /// </summary>
        private int shadowtextdatapast255(int ebx)
		{
			for(;;) {
				if( shadowtextdata[ebx] == 255 )break;
				ebx++;
			}
			ebx++;
			return ebx;
		}


        /// <summary>
        /// Same walk as shadowtextdatapast255, but over shadowcondata.
        /// </summary>
        private int shadowcondatapast255(int zx)
		{
			for(;;) {
				if( shadowcondata[zx] == 255 )break;
				zx++;
			}
			return ++zx;
		}


        /// <summary>
        /// Draws one pad record from shadowpadata. Layout: [0] x, [1] y, [2] flags whose low byte
        /// is the colour and whose set12 bit selects a rectangle, [3] hole diameter, [4] width, [5]
        /// height. The pad is drawn in its colour and the hole is then painted black over its
        /// centre.
        /// </summary>
        private void shadowdrawonepad(System.Windows.Forms.PaintEventArgs e, int ebx)
		{
			int eax;
			int ecx;
			int edx = shadowpadata[ebx+0];
			int esi = shadowpadata[ebx+1];
            edx -= SCHEMSTARTX;
			esi -= SCHEMSTARTy;
            tx2 -= SCHEMSTARTX;
			ty2 -= SCHEMSTARTy;
            edx += shadowx;
            tx2 += shadowx;
            esi += shadowy;
            ty2 += shadowy;

            eax = shadowpadata[ebx+4];
            int edi = shadowpadata[ebx + 3];
            ecx = shadowpadata[ebx + 5];
            eax = scalemx(eax);
            edi = scalemx(edi);
            ecx = scalemx(ecx);
            Brush col = colortable(shadowpadata[ebx + 2] & 255);

            // edx/esi go through the same screen mapping as shadowdrawline, done inline because
            // the pad is drawn with ellipses as well as lines.
            edx -= middlex;
            esi -= middley;
            edx = scalemx(edx);
            esi = scalemy(esi);
            edx += ClientWidth / 2;
            esi += ClientHeight / 2;
            // The larger of width and height is used as the margin for off-screen culling; here
            // any one edge test is enough to skip the pad.
            int ax = eax;
            if( ax < ecx )ax = ecx;
            if( esi + ax < 0 )return;
			if( esi - ax > ClientHeight )return;
			if( edx + ax < 0 )return;
			if( edx - ax > ClientWidth )return;
			// Rectangle: a horizontal line of length eax drawn with a pen ecx thick fills the
			// width-by-height box.
			if( (shadowpadata[ebx+2] & set12) != 0 ) {
				Pen tPen = new Pen(col, (float)ecx);
                e.Graphics.DrawLine(tPen,edx-eax/2,esi,edx+eax/2,esi);
			}
			if( (shadowpadata[ebx+2] & set12) == 0 ) {
				// Rounded pad wider than tall: a horizontal bar shortened by half the height at
				// each end, plus two circles of diameter ecx. The right circle spans from
				// edx+eax/2-ecx to edx+eax/2, so the outline ends exactly at the pad's half-width.
				if( eax >= ecx ) {
					if( eax == ecx )++eax;
					Pen tPen = new Pen(col, (float)ecx);
                    e.Graphics.DrawLine(tPen, edx - eax / 2 + ecx / 2, esi, edx + eax / 2 - ecx / 2, esi);
                    e.Graphics.FillEllipse(col, edx - eax / 2, esi - ecx / 2, ecx, ecx);
                    e.Graphics.FillEllipse(col, (edx + eax / 2) - ecx, esi - (ecx / 2), ecx, ecx);
                } else {
					Pen tPen = new Pen(col, (float)eax);
					e.Graphics.DrawLine(tPen, edx, esi - ecx / 2 + eax / 2, edx, esi + ecx / 2 - eax / 2);
                    e.Graphics.FillEllipse(col, edx - eax / 2, esi - ecx / 2, eax, eax);
                    e.Graphics.FillEllipse(col, edx - eax / 2, (esi + ecx / 2) - eax, eax, eax);
                }
            }
            e.Graphics.FillEllipse(Brushes.Black, edx - (edi / 2), esi - (edi / 2), edi, edi);
        }

        /// <summary>
        /// Draws one connector record from shadowcondata. Layout: [0],[1] centre, [2] colour in its
        /// low byte, [3] size index, [4],[5] number position, [6] number value, [7] angle in its
        /// low 2 bits, [8],[9] label position, then label characters up to 255.
        /// </summary>
        private void shadowdrawonecon(System.Windows.Forms.PaintEventArgs e, int bx)
		{
			int esi;
            Brush col = colortable(shadowcondata[bx + 2] & 255);
            // Size index n gives thistextsize (n+1)*15; for example, index 0 gives 15 and index 2
            // gives 45.
            thistextsize = shadowcondata[bx + 3] + 1;
            thistextsize *= 15;
            esi = divsize(100);
            x1 = shadowcondata[bx] - esi;
            x2 = shadowcondata[bx] + esi;
            y1 = shadowcondata[bx + 1] - esi;
            y2 = shadowcondata[bx + 1] + esi;
            // xx/yy hold the second diagonal with y ends swapped, so the two segments form an X of
            // half-size divsize(100) around the centre.
            xx1 = shadowcondata[bx] - esi;
            xx2 = shadowcondata[bx] + esi;
            yy1 = shadowcondata[bx + 1] + esi;
            yy2 = shadowcondata[bx + 1] - esi;
            x1 -= SCHEMSTARTX;
			y1 -= SCHEMSTARTy;
			x2 -= SCHEMSTARTX;
			y2 -= SCHEMSTARTy;
            x1 += shadowx;
            x2 += shadowx;
            y1 += shadowy;
            y2 += shadowy;

            xx1 -= SCHEMSTARTX;
            yy1 -= SCHEMSTARTy;
            xx2 -= SCHEMSTARTX;
            yy2 -= SCHEMSTARTy;
            xx1 += shadowx;
            xx2 += shadowx;
            yy1 += shadowy;
            yy2 += shadowy;
            // Both diagonals are drawn 4 wide in black first, then 2 wide in the connector colour
            // on top; this order leaves a black outline around a coloured X.
            shadowdrawline(e, xx1, yy1, xx2, yy2,4, Brushes.Black);
            shadowdrawline(e, x1, y1, x2, y2, 4, Brushes.Black);
            shadowdrawline(e, x1, y1, x2, y2, 2, col);
            shadowdrawline(e, xx1, yy1, xx2, yy2, 2, col);
            // The record's start index is kept in edi because bx is advanced through the label
            // characters and is needed again for the number fields.
            int edi = bx;
			thistextwidth = 1;
			textx = shadowcondata[bx+8];
			texty = shadowcondata[bx+9];
			orgtextx = shadowcondata[bx+8];
			orgtexty = shadowcondata[bx+9];
            tangle1 = shadowcondata[bx + 7] & 3;
            toriginx1 = shadowcondata[bx + 8];
			toriginy1 = shadowcondata[bx + 9];
			bx += 10;
			for(;;) {
				if( shadowcondata[bx] == 255 )break;
				thistextflip = 0;
                shadoww1textchar(e, shadowcondata[bx], col, 1);
                bx++;
				esi = 200;
				esi = divsize( esi );
				textx += esi;
			}
			bx = edi;
			thistextflip = 0;
			thistextwidth = 1;
			textx = shadowcondata[bx+4];
			texty = shadowcondata[bx+5];
			orgtextx = shadowcondata[bx+4];
			orgtexty = shadowcondata[bx+5];
            tangle1 = shadowcondata[bx + 7] & 3;
            toriginx1 = shadowcondata[bx + 4];
			toriginy1 = shadowcondata[bx + 5];
            shadowpinsax2dec(e, shadowcondata[bx + 6], col);
            hatch = 0;
        }

        /// <summary>
        /// Draws ax as decimal digits without leading zeros, advancing textx by divsize(200) after
        /// each digit except the last. Dividing by 10 must reach exactly 10, so AUTOPLACEENTRIES
        /// has to be 10 times a power of ten, and values of 10*AUTOPLACEENTRIES or more give a
        /// leading digit above 9. For example, with a divider of 1000 and ax 45, the 0s for the
        /// thousands and hundreds are skipped, then 4 and 5 are drawn.
        /// </summary>
        private void shadowpinsax2dec(System.Windows.Forms.PaintEventArgs e, int ax, Brush color)
		{
			int edx;
			int divider = AUTOPLACEENTRIES;
			bool leading = true;
			for(;;) {
				edx = ax / divider;
				ax %= divider;
				if( edx != 0 )leading = false;
				if( !leading ) {
                    shadoww1textchar(e, edx + 48, color, 1);
                    textx += divsize( 200 );
				}
				if( divider == 10 )break;
				divider /= 10;
			}
            // The units digit is always drawn, so a value of 0 still shows "0".
            shadoww1textchar(e, ax + 48, color, 1);
        }
        /// <summary>
        /// Screen mapping, culling and drawing as in shadowdrawtrack, but on the parameters. The
        /// parameters hide the x1/y1/x2/y2 fields, so the caller's shared fields are left
        /// unchanged.
        /// </summary>
        private void shadowdrawline( System.Windows.Forms.PaintEventArgs e, int x1, int y1, int x2, int y2, int radius, System.Drawing.Brush color )
		{
			radius = scalemx( radius );
			x1 = x1 - middlex;
			y1 = y1 - middley;
			x2 = x2 - middlex;
			y2 = y2 - middley;
			x1 = scalemx( x1 );
			y1 = scalemy( y1 );
			x2 = scalemx( x2 );
			y2 = scalemy( y2 );
			
			x1 += ClientWidth / 2;
			y1 += ClientHeight / 2;
			x2 += ClientWidth / 2;
			y2 += ClientHeight / 2;
			if( y1 + radius < 0 && y2 + radius < 0 )return;
			if( y1 - radius > ClientHeight && y2 - radius > ClientHeight )return;
			if( x1 + radius < 0 && x2 + radius < 0 )return;
			if( x1 - radius > ClientWidth && x2 - radius > ClientWidth )return;

            Pen tPen = new Pen(color, (float)radius);
            e.Graphics.DrawLine(tPen,x1, y1, x2, y2);
			if( radius > 3 ) {
                e.Graphics.FillEllipse(color, (x1 - (radius / 2)), (y1 - (radius / 2)), radius, radius);
                e.Graphics.FillEllipse(color, (x2 - (radius / 2)), (y2 - (radius / 2)), radius, radius);
            }
		}
        /// <summary>
        /// Same glyph stroking as shadowtextchar, but the colour and pen radius come from the
        /// caller instead of the text layer and width fields.
        /// </summary>
        private void shadoww1textchar(System.Windows.Forms.PaintEventArgs e, int inputchar, System.Drawing.Brush color, int radius)
		{
			int ebx;
			int eax;
			int edx;
			int esi;
            inputchar -= 32;
			if( inputchar > 96 || inputchar < 0 )return;
			ebx = inputchar;
			ebx *= 32;
			int edi;
			int ax;
			ax = 150;
			ax = divsize( ax );
			ax /= 2;
			edi = ax;
			edi *= 65536;
			ax = 200;
			ax = divsize( ax );
			ax /= 2;
			edi += ax;
			for(;;) {
				eax = textdata2[ebx];
				eax &= 255;
				if( eax == 255 )return;
				tx1 = divsize( eax );
				tx1 += textx;
				tx1 -= edi / 65536;
				orgx = toriginx1;
				orgy = toriginy1;
				angle = (int)tangle1;
				ty1 = textdata2[ebx] / set8;
				ty1 = -divsize( ty1 );
				ty1 += texty;
				ty1 += (edi & 65535);
				eax = textdata2[ebx+1];
				eax &= 255;
				eax = divsize( eax );
				eax += textx;
				eax -= edi / 65536;
				esi = eax;
				eax = textdata2[ebx+1];
				eax /= set8;
				eax = -divsize( eax );
				eax += texty;
				eax += (edi & 65535);
				edx = eax;
				tx2 = esi;
				ty2 = edx;
				if( thistextflip != 0 ) {
					tx1 -= orgtextx;
					tx1 = -tx1;
					tx1 += orgtextx;
					tx2 -= orgtextx;
					tx2 = -tx2;
					tx2 += orgtextx;
				}
				funcanglety1tx1();
				funcanglety2tx2();

                tx1 -= SCHEMSTARTX;
                ty1 -= SCHEMSTARTy;
                tx2 -= SCHEMSTARTX;
                ty2 -= SCHEMSTARTy;
                tx1 += shadowx;
                tx2 += shadowx;
                ty1 += shadowy;
                ty2 += shadowy;
                shadowdrawline(e, tx1, ty1, tx2, ty2, radius, color);
                ebx += 2;
			}
		}

        private void shadowpinsax2decradius(System.Windows.Forms.PaintEventArgs e, int ax, System.Drawing.Brush color, int radius)
		{
			int edx;
			int divider = AUTOPLACEENTRIES;
			bool leading = true;
			for(;;) {
				edx = ax / divider;
				ax %= divider;
				if( edx != 0 )leading = false;
				if( !leading ) {
                    shadoww1textchar(e, edx + 48, color, radius);
                    textx += divsize( 200 );
				}
				if( divider == 10 )break;
				divider /= 10;
			}
            shadoww1textchar(e, ax + 48, color, radius);
        }



        /// <summary>
        /// Each wheel step of set6 delta units changes zoom by one level. Rolling the wheel forward
        /// (positive Delta) lowers zoom. The result is clamped to 1 to 9 and the view is then
        /// redrawn.
        /// </summary>
        private void MouseWheel2(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int delta = e.Delta;
			delta /= set6;
			zoom -= delta;
			if( zoom > 9 )zoom = 9;
			if( zoom < 1 )zoom = 1;
			redraw();
		}		
		
		/// <summary>
		/// Opens manual.htm in the pcbcad52 folder under drivestring with the shell's default
		/// handler for .htm files.
		/// </summary>
		public void pcbcad52help(object sender, System.EventArgs e) {
			System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(drivestring + "pcbcad52\\manual.htm");
			info.UseShellExecute = true;
			System.Diagnostics.Process.Start(info);
		}
		
		/// <summary>
		/// Parses a Gerber copper file and draws as it goes. It returns 1 after an error has been
		/// reported to the user, or 0 at end of file. Dispatch is on the ASCII code of the current
		/// character: M (77), X (88), Y (89), D (68), '*' (42), '%' (37) and G (71). CR and LF are
		/// skipped.
		/// </summary>
		private int gerbercopperlayer(System.IO.StreamReader sw) {
			int eax;
			int ebx;
			int edx;
			int esi;

			gerberx = 0;
			gerbery = 0;
			getnextgerber( sw );
			for(;;) {
				eax = getgerber();
				if( eax == 255 )break;
				// The number after M is read and ignored; gcommand is reset so no drawing is
				// pending.
				if( eax == 77 ) {
					getnextgerber( sw );
					numbertoax( sw );
					gcommand = 0;
					continue;
				}
				if( eax == 88 ) {
					getnextgerber( sw );
					eax = numbertoax( sw );
					// LOWERLIMIT is added to every coordinate, so a file value of 1000 is stored
					// as 1000+LOWERLIMIT.
					eax += LOWERLIMIT;
					gerberx = eax;
					continue;
				}
				if( eax == 89 ) {
					getnextgerber( sw );
					eax = numbertoax( sw );
					eax += LOWERLIMIT;
					gerbery = eax;
					continue;
				}
				if( eax == 68 ) {
					getnextgerber( sw );
					eax = numbertoax( sw );
					// Values below 10 are operation codes run at once by actionline. Values of 10
					// and up select an aperture whose holesizes slot is the value minus 10, so D10
					// uses slot 0.
					if( eax < 10 ) {
						gcommand = eax;
						if( actionline() != 0 )return 1;
						continue;
					}
					gsize = eax - 10;
					continue;
				}
				// The '*' block end makes the current point the start of the next stroke, so a
				// later D01 draws from here.
				if( eax == 42 ) {
					getnextgerber( sw );
					lastgerberx = gerberx;
					lastgerbery = gerbery;
					continue;
				}
				// Only %ADD aperture definitions are parsed. Any other '%' block, and every G
				// line, falls through to the skip-to-CR loop below.
				if( eax == 37 ) {
					getnextgerber( sw );
					eax = getgerber();
					if( eax == 65 ) {
						getnextgerber( sw );
						eax = getgerber();
						if( eax == 68 ) {
							getnextgerber( sw );
							eax = getgerber();
							if( eax != 68 ) {
								System.Windows.Forms.MessageBox.Show("Fatal error 2. ADD error in gerberfile.", "Gerber Viewer.");
								return 1;
							}
							getnextgerber( sw );
							ebx = numbertoax( sw );
							if( ebx >= 999 ) {
								System.Windows.Forms.MessageBox.Show("Fatal error 3. D number >= 999." + System.Convert.ToString(ebx) + " ", "Gerber Viewer");
								return 1;
							}
							ebx -= 10;
							eax = getgerber();
							if( eax != 67 && eax != 82 && eax != 79 ) {
								System.Windows.Forms.MessageBox.Show("Fatal error 4. Circle/Rectangle/Obround error in gerberfile.", "Gerber Viewer.");
								return 1;
							}
							// Shape 0 means circle (C); rectangle (R) and obround (O) both store
							// 1.
							if( eax == 67 )edx = 0; else edx = 1;
							getnextgerber( sw );
							eax = getgerber();
							if( eax != 44 ) {
								System.Windows.Forms.MessageBox.Show("Fatal error 5. Circle/Rectangle/Obround comma missing error in gerberfile.", "Gerber Viewer.");
								return 1;
							}
							getnextgerber( sw );
							esi = getdpnumber( sw );
							// Each aperture uses two holesizes entries: [(D-10)*2+1] holds the
							// size in thousandths from getdpnumber, and [(D-10)*2+2] holds the
							// shape.
							holesizes[ebx*2+2] = edx;
							holesizes[ebx*2+1] = esi;
							continue;
						}
					}
				} else if( eax != 71 ) {
					if( eax != 13 && eax != 10 ) {
						System.Windows.Forms.MessageBox.Show("Fatal error 1. Illegal data in gerberfile.", "Gerber Viewer.");
						return 1;
					}
					getnextgerber( sw );
					continue;
				}
				// Skips the rest of the line up to CR or end of file, then consumes the CR. A
				// following LF is then taken by the CR/LF branch.
				do {
					getnextgerber( sw );
					eax = getgerber();
				} while( eax != 13 && eax != 255 );
				getnextgerber( sw );
				
			} //End loop for() 
			return 0;
		}

		/// <summary>
		/// Parses a drill file and draws each hole. It returns 1 after a reported error, or 0 at
		/// end of file. Tool lines such as T3C1.250 are read as definitions until the first '%' is
		/// seen; after that, T only selects currdrillsize.
		/// </summary>
		private int gerberdrillayer(System.IO.StreamReader sw) {
			int eax;
			int ebx;
			int esi;
			int edi;
			gerberx = 0;
			gerbery = 0;
			lastgerberx = 0;
			lastgerbery = 0;
			gcommand = 0;
			int flag_m30;
			flag_m30 = 0;
			getnextgerber( sw );
		
			for(;;) {
				eax = getgerber();
				if( eax == 255 ) break ;
				// ';' starts a comment that runs to LF.
				if( eax == 59 ) {
					do {
						getnextgerber( sw );
						eax = getgerber();
					} while( eax != 10 && eax != 255 );
					getnextgerber( sw );
					continue;
				}
				if( eax == 77 ) {
					getnextgerber( sw );
					overnumber( sw );
					continue;
				}
				if( eax == 88 ) {
					getnextgerber( sw );
					eax = numbertoax( sw );
					eax += LOWERLIMIT;
					gerberx = eax;
					continue;
				}
				if( eax == 89 ) {
					getnextgerber( sw );
					eax = numbertoax( sw );
					eax += LOWERLIMIT;
					gerbery = eax;
					continue;
				}
				if( eax == 84 ) {
					if( flag_m30 != 0 ) {
						getnextgerber( sw );
						eax = numbertoax( sw );
						currdrillsize = eax;
						continue;
					}
					getnextgerber( sw );
					eax = numbertoax( sw );
					if( eax >= 999 ) {
						System.Windows.Forms.MessageBox.Show("Fatal error. T number >= 999.", "Gerber Viewer.");
						return 1;
					}
					if( eax < 1 ) {
						System.Windows.Forms.MessageBox.Show("Fatal error. T number <1.", "Gerber Viewer.");
						return 1;
					}
					ebx = eax;
					eax = getgerber();
					if( eax != 67 ) {
						System.Windows.Forms.MessageBox.Show("Fatal error. Expected C.", "Gerber Viewer.");
						return 1;
					}
					getnextgerber( sw );
					eax = numbertoax( sw );
					esi = eax;
					if( ebx > 99 ) {
						System.Windows.Forms.MessageBox.Show("Fatal error. T number pre DP is > 99.", "Gerber Viewer.");
						return 1;
					}
					eax = getgerber();
					if( eax != 46 ) {
						System.Windows.Forms.MessageBox.Show("Fatal error. Expected DP.", "Gerber Viewer.");
						return 1;
					}
					getnextgerber( sw );
					eax = numbertoax( sw );
					edi = eax;
					if( ebx > 999 ) {
						System.Windows.Forms.MessageBox.Show("Fatal error. T number post DP is > 999.", "Gerber Viewer.");
						return 1;
					}
					// The size is stored as the integer part times 1000 plus the digits after the
					// point as read. For example, T3C1.250 gives 1*1000 + 250 = 1250 in
					// drillholesizes[3].
					esi *= 1000;
					esi += edi;
					drillholesizes[ebx] = esi;
					eax = getgerber();
					if( eax != 13 ) {
						System.Windows.Forms.MessageBox.Show("Fatal error. Expected 13.", "Gerber Viewer.");
						return 1;
					}
					getnextgerber( sw );
					eax = getgerber();
					if( eax != 10 ) {
						System.Windows.Forms.MessageBox.Show("Fatal error. Expected 10.", "Gerber Viewer.");
						return 1;
					}
					getnextgerber( sw );
					continue;
				}
				if( eax == 37 ) {
					flag_m30 = 1;
					getnextgerber( sw );
					continue;
				}
				// Each CR ends a line: the hole at the collected X/Y is drawn, then X/Y are reset
				// to 0, so a line without coordinates draws nothing.
				if( eax == 13 ) {
					getnextgerber( sw );
					if (drillactionline() != 0) return 1;
					gerberx = 0;
					gerbery = 0;
					continue;
				}
				if( eax != 10 ) {
					System.Windows.Forms.MessageBox.Show("Illegal data in drill file.", "Gerber Viewer.");
					return 1;
				}
				getnextgerber( sw );
				
			} //End loop for() 

			return 0;
		}
		
		/// <summary>
		/// Advances the look-ahead character; end of stream becomes 255, which every parsing loop
		/// treats as end of file.
		/// </summary>
		private void getnextgerber(System.IO.StreamReader sw) {
            if ((gerberbyte = sw.Read()) == -1) gerberbyte = 255;
		}
		
		/// <summary>
		/// Returns the current look-ahead without consuming it, so a parser can test a character
		/// before deciding to advance.
		/// </summary>
		private int getgerber() {
            return gerberbyte;
		}
		
		/// <summary>
		/// Reads an unsigned decimal integer starting at the current character and stops at the
		/// first non-digit, which is left as the look-ahead. For example, "1250Y" builds 1, 12,
		/// 125, 1250 and stops at Y. A leading '-' is not a digit, so it takes the error path.
		/// </summary>
		private int numbertoax(System.IO.StreamReader sw) {
			int eax;
			int esi;
			int So;
			int No;
			
			esi = 0;
			
			eax = getgerber();
			if( c0_9q( eax ) == 0 ) {
				System.Windows.Forms.MessageBox.Show("Fatal error. Number expected but not found.", "Gerber Viewer.");
                // Application.Exit returns to its caller, so this method still returns 0 and
                // parsing goes on until the message loops close.
                System.Windows.Forms.Application.Exit();
			} else {
				for(;;) {
					eax = getgerber();
					So = eax;
					if( c0_9q( So ) == 0 )break;
					eax = esi;
					eax *= 10;
					No = eax;
					eax = So;
					// '& 15' turns the ASCII digits '0' to '9' (48 to 57) into 0 to 9.
					eax &= 15;
					So = eax;
					eax += No;
					esi = eax;
					getnextgerber( sw );
					
				} //End loop for() 
			} //End if() else
			
			eax = esi;
			return eax;
		}
		
		/// <summary>
		/// Reads a number of the form xx.yyy as thousandths, with at most 2 integer digits;
		/// fraction digits beyond 3 are dropped. For example, "1.5" pads to "01" and "500", giving
		/// 1500. It returns 1 after reporting a syntax error.
		/// </summary>
		private int getdpnumber(System.IO.StreamReader sw) {
			int eax;
			int So;
			int ecx;
			
			string xx = "";
			for(;;) {
				eax = getgerber();
				So = eax;
				if( c0_9q( So ) == 0 )break;
                xx += ((char)So).ToString();
                
				getnextgerber( sw );
				
			} //End loop for() 
            if (xx.Length == 0) {
				System.Windows.Forms.MessageBox.Show("Syntax error in gerber data xx in xx.xxx missing");
				return 1;
			}
			if( xx.Length > 2 ) {
				System.Windows.Forms.MessageBox.Show("xx in xx.xxx is too long");
				return 1;
			}
			xx = xx.PadLeft(2, '0');
            if (So != 46) {
				System.Windows.Forms.MessageBox.Show("Decimal point missing");
				return 1;
			}
			getnextgerber(sw);
			string xx2 = "";
			for(;;) {
				eax = getgerber();
				So = eax;
				if( c0_9q( So ) == 0 )break;
                xx2 += ((char)So).ToString();
                getnextgerber(sw);
			} //End loop for() 
            xx2 = xx2.PadRight(3, '0');
			ecx = (xx[1] & 15) * 1000;
			ecx += (xx[0] & 15) * 10000;
			ecx += (xx2[0] & 15) * 100;
			ecx += (xx2[1] & 15) * 10;
			ecx += (xx2[2] & 15);
			// Skips to CR or end of file, then consumes two more characters (the CR and the one
			// after it). The first character after the fraction is skipped unchecked.
			while(true) {
				getnextgerber( sw );
				eax = getgerber();
				if( eax != 13 && eax != 255 )continue;
				getnextgerber( sw );
				getnextgerber( sw );
				eax = ecx;
				return eax;
				
			} //End loop for() 
		}

		/// <summary>
		/// Reads any number of integer digits, a '.', and exactly three fraction digits, giving the
		/// value in thousandths. For example, "2.540" gives 2540. It then skips the line like
		/// getdpnumber and returns 1 after a reported error.
		/// </summary>
		private int getdpnumber2(System.IO.StreamReader sw) {
			int eax;
			int ecx;
			ecx = 0;
			for(;;) {
				eax = getgerber();
				if( eax == 46 )break;
				if( c0_9q( eax ) != 1 ) {
					System.Windows.Forms.MessageBox.Show("Unexpected character in getdpnumber");
					return 1;
				}
				eax &= 15;
				ecx *= 10;
				ecx += eax;
				getnextgerber( sw );
				
			} //End loop for() 
			getnextgerber( sw );
			for( int digit = 0; digit < 3; digit++ ) {
				eax = getgerber();
				if( c0_9q( eax ) == 0 ) {
					System.Windows.Forms.MessageBox.Show("Unexpected number format at getdpnumber");
					return 1;
				}
				eax &= 15;
				ecx *= 10;
				ecx += eax;
				getnextgerber( sw );
			}
			do {
				getnextgerber( sw );
				eax = getgerber();
			} while( eax != 13 && eax != 255 );
			getnextgerber( sw );
			getnextgerber( sw );
			eax = ecx;
			return eax;
		}


        /// <summary>
        /// Runs the pending Gerber operation. gcommand 1 draws a track from the last block-end
        /// point to the current point with the selected aperture's size and shape. gcommand 3 draws
        /// a pad at the current point. Other codes draw nothing. Y values pass through gerberflip
        /// before drawing.
        /// </summary>
        private int actionline()
		{
			if( gcommand == 1 ) {
                tx1 = lastgerberx;
				ty1 = lastgerbery;
				tx2 = gerberx;
				ty2 = gerbery;
				ty1 = gerberflip( ty1 );
				ty2 = gerberflip( ty2 );
				radius = holesizes[gsize*2+1];
				trackshape = holesizes[gsize*2+2];
				if( gerberdrawtrack() != 0 )return 1;
				masternumber += 1;
				// The status bar is refreshed once every 256 symbols, when the low 8 bits of the
				// count wrap to 0.
				if( (masternumber & 255) == 0 ) {
					statusbar1str = "Symbol - " + System.Convert.ToString(masternumber);
					sb1update();
				}
				return 0;
			} //End gcommand==1 if
			
			
			
			
			if( gcommand == 3 ) {
                circlex = gerberx;
                circley = gerbery;
                circley = gerberflip( circley );
				if( gerberdraw_sensible_pad() != 0 )return 1;
				masternumber += 1;
				if( (masternumber & 255) == 0 ) {
					statusbar1str = "Symbol - " + System.Convert.ToString(masternumber);
                    sb1update();
                }
			} //End gcommand==3 if
			
			
			return 0;
		}

        /// <summary>
        /// Draws a drill hole at the collected point and counts it like actionline. The point (0,0)
        /// is the reset value set after each line, so it is treated as no coordinate and skipped.
        /// </summary>
        private int drillactionline() {
			if( gerberx==0 && gerbery==0 ) {
			} else {
				circlex = gerberx;
				circley = gerbery;
				circley = gerberflip( circley );
                if (draw_sensible_dpad() != 0) return 1;
				masternumber += 1;
				if( (masternumber & 255) == 0 ) {
					statusbar1str = "Symbol - " + System.Convert.ToString(masternumber);
					sb1update();
				}
			}
			return 0;

		}


		
		/// <summary>
		/// Consumes a decimal integer like numbertoax but discards it. It is used for M codes in
		/// drill files, whose values are not needed.
		/// </summary>
		private void overnumber(System.IO.StreamReader sw) {
			int eax;
			int esi;
			int So;
			int No;
			
			eax = getgerber();
			if( c0_9q( eax ) == 0 ) {
				System.Windows.Forms.MessageBox.Show("Fatal error. Number expected in gerber file.", "Gerber Viewer.");
                System.Windows.Forms.Application.Exit();
            } else {
				esi = 0;
				for(;;) {
					eax = getgerber();
					So = eax;
					if( c0_9q( So ) == 0 )break;
					eax = esi;
					eax *= 10;
					No = eax;
					eax = So;
					eax &= 15;
					So = eax;
					eax += No;
					esi = eax;
					getnextgerber( sw );
					
				} //End loop for() 
			} //End if() else
		}

    }
}
