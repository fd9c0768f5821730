/*
 * Checks stroke-font text for clearance against other board items on the layer in clearancelayer.
 * textcharclr builds one glyph stroke at a time into the line1 fields. It then runs five scans
 * (tracks, symbol pads, symbol strokes, vias, other text), each loading a candidate into the line2
 * fields and calling twolines, which reports an overlap through segerrorq. A hit sets clrerrsq and
 * ORs set10 into the flag word of both the offending item and the text record at esistart, so
 * esistart must be set before textcharclr runs. The file also finds vias on SMD pads, caps track
 * widths, and draws thick tracks and round pads by scanline fill. The scans share scratch fields
 * (tx1..ty2, orgx, orgy, angle, MAPLIBPTR, edistart) and overwrite them on every call.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using static System.Convert;
using static System.Math;
using static System.String;

namespace britefen {
	public partial class Form1 : Form {

		/// <summary>
		/// Checks one character of the text under test, read from the z-prefixed fields, stroke by
		/// stroke against everything in clearance. Bad character codes return without checking.
		/// Glyphs live in textdata2 at 32 words per printable character, so 'A' (65) becomes index
		/// 33 and starts at word 1056.
		/// </summary>
		void textcharclr( Form80 form80, int inputchar, int textwidth ) {
			int		di, si, x, y;
			int		minushalfwidth;
			int		kx;

			inputchar -= 32;
			if ( inputchar < 0 || inputchar > 96 ) return;
			di = inputchar * 32;
			int		tempw;
			tempw = 150;
			// Scaled half of a 150-unit cell width and half of a 200-unit cell height; every
			// stroke point is shifted by these two offsets.
			tempw = zdivsize( tempw );
			minushalfwidth = tempw / 2;
			tempw = 200;
			tempw = zdivsize( tempw );
			kx = tempw / 2;
			for ( ; ; ) {
				// Each word packs a glyph point: the low byte is x and the value divided by set8
				// is y. Words di and di+1 are the two ends of one stroke, and a low byte of 255
				// ends the glyph.
				si = textdata2[di] & 0xff;
				if ( si == 255 ) return;
				tx1 = zdivsize( si );
				tx1 += ztextx;
				tx1 -= minushalfwidth;
				orgx = ztoriginx1;
				orgy = ztoriginy1;
				angle = ztangle1;
				si = textdata2[di] / set8;
				ty1 = -zdivsize( si );
				ty1 += ztexty;
				ty1 += kx;
				si = textdata2[di + 1] & 255;
				si = zdivsize( si );
				si += ztextx;
				si -= minushalfwidth;
				x = si;
				si = textdata2[di + 1] / set8;
				si = -zdivsize( si );
				si += ztexty;
				si += kx;
				y = si;
				tx2 = x;
				ty2 = y;
				// Mirrors both x values about zorgtextx as 2*org - x, so with org 1000 an x of
				// 1030 becomes 970.
				if ( zthistextflip != 0 ) {
					tx1 -= zorgtextx;
					tx1 =- tx1;
					tx1 += zorgtextx;
					tx2 -= zorgtextx;
					tx2 =- tx2;
					tx2 += zorgtextx;
				}
				textcharrotatetx1ty1( ztangle1 );
				textcharrotatetx2ty2( ztangle1 );
				// The stroke is copied into line1 before the scans because they reuse tx1..ty2,
				// orgx, orgy and angle as scratch. Line1 then stays the same stroke for all five
				// checks.
				line1x1 = tx1;
				line1y1 = ty1;
				line1x2 = tx2;
				line1y2 = ty2;
				line1radius = textwidth / 2;
				line1shape = 0;
				// The status box and message pump run only when the bits of sicount selected by
				// alllayerkm1 are all zero. A mask of 63, for example, gives one update every 64
				// strokes.
				if ( (sicount & alllayerkm1) == 0 ) {
					form80.textBox1.Text = "Text " + Convert.ToString( sicount ) + " Layer " + Convert.ToString( clearancelayer );
					form80.Update();
					form80.Update();
					doevents();
				}

				// compclearance is reloaded from allclearance before every scan, so each scan
				// starts from the same value whatever the previous scan left in it.
				si = allclearance;
				compclearance = si;
				text_trk();

				si = allclearance;
				compclearance = si;
				text_spad();

				si = allclearance;
				compclearance = si;
				text_strk();

				si = allclearance;
				compclearance = si;
				text_via();

				si = allclearance;
				compclearance = si;
				text_text();

				sicount++;

				di += 2;
			}
		} // textcharclr()

		/// <summary>
		/// Checks the current stroke against every track segment on clearancelayer. Each trackdata
		/// record is a 16-word header followed by 9-word nodes ended by reset0, and the whole list
		/// ends with 0xffff.
		/// </summary>
		void text_trk() {
			int		di;
			int		si;
			di = 1;
	SECOND:
			if ( trackdata[di] == 0xffff ) goto FIFTH;
			di += 16;
	THIRD:
			if ( trackdata[di + 9] == reset0 ) { di = di + 9 + 1; goto SECOND; }
			si = trackdata[di + 9 + 2] & 255;
			// A segment from node di to node di+9 takes its layer and its width (word 6) from the
			// node that ends it.
			if ( si == clearancelayer ) goto FOURTH;
		TEXTTRK70:
			di += 9;
			goto THIRD;
	FOURTH:
			line2x1 = trackdata[di];
			line2y1 = trackdata[di + 1];
			line2x2 = trackdata[di + 9];
			line2y2 = trackdata[di + 9 + 1];
			si = trackdata[di + 9 + 6];
			line2radius = si / 2;
			line2shape = 0;
			twolines();
			if ( segerrorq != 0 ) goto TEXTERROR6;
			goto TEXTTRK70;
	TEXTERROR6:
			clrerrsq = 1;
			// On a hit, the ending node's layer word is flagged along with the text record.
			trackdata[di + 9 + 2] |= set10;
			textdata[esistart + 2] |= set10;
			goto TEXTTRK70;
	FIFTH:
			;
		} // text_trk()

		/// <summary>
		/// Checks each placed symbol's pads. cent holds 5-word entries ended by 0xffff, and
		/// MAPLIBPTR must stay on the current entry because textclearonesymbol reads
		/// cent[MAPLIBPTR+1] and cent[MAPLIBPTR+3] from it. edistart records the symbol so a hit
		/// can flag it.
		/// </summary>
		void text_spad() {
			MAPLIBPTR = 1;
	FIRSTONE:
			int		si;
			si = cent[MAPLIBPTR];
			if ( si == 0xffff ) return;
			edistart = si;
			textclearonesymbol( si );
			MAPLIBPTR += 5;
			goto FIRSTONE;
		} // text_spad()

		/// <summary>
		/// Reads the symbol's placement (origin, angle, pin pad layer, mirror bit set11), then
		/// checks each 6-word pad of its library entry until 0xffff.
		/// </summary>
		void textclearonesymbol( int di ) {
			int		k, l;

			SYMBOLSTARTX = symboldata[di];
			SYMBOLSTARTY = symboldata[di + 1];
			SYMBOLANGLE = symboldata[di + 10];
			symbolpinpadlayer = symboldata[di + 9];
			SYMBOLFLIPPEDq = 0;
			if ( (symboldata[di + 2] & set11) != 0 ) SYMBOLFLIPPEDq = 1;

			di = cent[MAPLIBPTR + 1];
			SCHEMSTARTX = slibrary[di];
			SCHEMSTARTy = slibrary[di + 1];
			di = cent[MAPLIBPTR + 3];
	SCHEMTOP:
			if ( slibrary[di] == 0xffff ) return;
			tx1 = slibrary[di] - SCHEMSTARTX;
			ty1 = slibrary[di + 1] - SCHEMSTARTy;
			// Library pad coordinates are taken relative to the library origin, mirrored if the
			// symbol is flipped, rotated about (0,0) by the symbol angle, then moved to the
			// placement origin.
			tx1 = NEGDXIFSFLIPPED( tx1 );
			angle = SYMBOLANGLE;
			orgx = 0;
			orgy = 0;
			textcharrotatetx1ty1( angle );
			tx1 += SYMBOLSTARTX;
			ty1 += SYMBOLSTARTY;
			// A pad position for which cleardxcxhittrackq is nonzero is skipped without a check.
			if ( cleardxcxhittrackq( tx1, ty1 ) != 0 ) goto TEXTPADCLEARERROR11;
			line2x1 = tx1;
			line2y1 = ty1;
			line2x2 = tx1;
			line2y2 = ty1;
			k = slibrary[di + 2] & 255;
			k = choosepinpadlayer( k, symbolpinpadlayer );
			// choosepinpadlayer may return 0x80, which is accepted on any layer; any other layer
			// must equal clearancelayer.
			if ( k != 0x80 && k != clearancelayer ) goto TEXTPADCLEARERROR11;
			line2x1 = tx1;
			line2y1 = ty1;
			line2x2 = tx1;
			line2y2 = ty1;
			// Words 4 and 5 are the pad's width k and height l. The pad becomes a segment along
			// its longer side, with a radius of half the shorter side. For k=60 and l=20: radius
			// 10, ends at x-20 and x+20, covering 60 by 20. The segment is then rotated about the
			// pad centre.
			k = slibrary[di + 4];
			l = slibrary[di + 5];
			// Bit set12 sets shape 1 and its absence sets shape 0; the geometry is the same in
			// both branches.
			if ( (slibrary[di + 2] & set12) != 0 ) {
				line2shape = 1;
				if ( k >= l ) line2radius = l / 2; else line2radius = k / 2;
				if ( k < l ) goto TEXTPADCLEAR1;
				ttx1 = line2x1 + (-k / 2) + (l / 2);
				tty1 = ty1;
				ttx2 = line2x1 + (k / 2) + (-l / 2);
				tty2 = line2y1;
				orgx = tx1;
				orgy = ty1;
				textcharrotatettx1tty1( angle );
				textcharrotatettx2tty2( angle );
				line2x1 = ttx1;
				line2y1 = tty1;
				line2x2 = ttx2;
				line2y2 = tty2;
				goto TEXTPADCLEAR2;
	TEXTPADCLEAR1:
				ttx1 = line2x1;
				tty1 = line2y1 + (-l / 2) + (k / 2);
				ttx2 = line2x1;
				tty2 = line2y1 + (l / 2) + (-k / 2);
				orgx = tx1;
				orgy = ty1;
				textcharrotatettx1tty1( angle );
				textcharrotatettx2tty2( angle );
				line2x1 = ttx1;
				line2y1 = tty1;
				line2x2 = ttx2;
				line2y2 = tty2;
	TEXTPADCLEAR2:
				;
			}
			if ( (slibrary[di + 2] & set12) == 0 ) {
				line2shape = 0;
				if ( k >= l ) line2radius = l / 2; else line2radius = k / 2;
				if ( k < l ) goto TEXTPADCLEAR3;
				ttx1 = line2x1 + (-k / 2) + (l / 2);
				tty1 = ty1;
				ttx2 = line2x1 + (k / 2) + (-l / 2);
				tty2 = line2y1;
				orgx = tx1;
				orgy = ty1;
				textcharrotatettx1tty1( angle );
				textcharrotatettx2tty2( angle );
				line2x1 = ttx1;
				line2y1 = tty1;
				line2x2 = ttx2;
				line2y2 = tty2;
				goto TEXTPADCLEAR4;
	TEXTPADCLEAR3:
				ttx1 = line2x1;
				tty1 = line2y1 + (-l / 2) + (k / 2);
				ttx2 = line2x1;
				tty2 = line2y1 + (l / 2) + (-k / 2);
				orgx = tx1;
				orgy = ty1;
				textcharrotatettx1tty1( angle );
				textcharrotatettx2tty2( angle );
				line2x1 = ttx1;
				line2y1 = tty1;
				line2x2 = ttx2;
				line2y2 = tty2;
	TEXTPADCLEAR4:
				;
			}
			// A hit flags both the symbol record and the text record.
			twolines();
			if ( segerrorq == 0 ) goto TEXTPADCLEAR16;
			clrerrsq = 1;
			symboldata[edistart + 2] |= set10;
			textdata[esistart + 2] |= set10;
	TEXTPADCLEAR16:
			;
	TEXTPADCLEARERROR11:
			di += 6;
			goto SCHEMTOP;
		} // textclearonesymbol()

		/// <summary>
		/// Walks the same cent entries as text_spad, but checks each symbol's drawn strokes instead
		/// of its pads.
		/// </summary>
		void text_strk() {
			int		k;
			MAPLIBPTR = 1;
	MAPTOP:
			k = cent[MAPLIBPTR];
			if ( k == 0xffff ) return;
			edistart = k;
			textwclearonesymbol( k );
			MAPLIBPTR += 5;
			goto MAPTOP;
		} // text_strk()

		/// <summary>
		/// The stroke list at cent[MAPLIBPTR+2] holds polylines of 4-word points (x, y, layer,
		/// width). Each polyline ends with reset0 and the list ends with 0xffff.
		/// </summary>
		void textwclearonesymbol( int di ) {
			int		k;
			int		si, ax;

			SYMBOLSTARTX = symboldata[di];
			SYMBOLSTARTY = symboldata[di + 1];
			SYMBOLANGLE = symboldata[di + 10];
			SYMBOLFLIPPEDq = 0;
			if ( (symboldata[di + 2] & set11) != 0 ) SYMBOLFLIPPEDq = 1;

			di = cent[MAPLIBPTR + 1];
			SCHEMSTARTX = slibrary[di];
			SCHEMSTARTy = slibrary[di + 1];
			di = cent[MAPLIBPTR + 2];
	SCHEMTOP:
			if ( slibrary[di] == 0xffff ) return;
			// A polyline's first point only starts it, so the second point is read without a
			// terminator check; each polyline therefore needs at least two points.
			di += 4;
	SECONDHALF:
			k = slibrary[di + 2] & 255;
			// Each segment's layer and width belong to the point that ends it, found at si = di -
			// 4 back to the previous point.
			if ( k != clearancelayer ) goto TEXTSTRKERROR5;
			si = di;
			si -= 4;
			ax = slibrary[si];
			tx1 = ax - SCHEMSTARTX;
			ax = slibrary[si + 1];
			ty1 = ax - SCHEMSTARTy;
			tx1 = NEGDXIFSFLIPPED( tx1 );
			angle = SYMBOLANGLE;
			orgx = 0;
			orgy = 0;
			textcharrotatetx1ty1( angle );
			ax = tx1 + SYMBOLSTARTX;
			tx1 = ax;
			ax = ty1 + SYMBOLSTARTY;
			ty1 = ax;
			// If either transformed endpoint makes cleardxcxhittrackq nonzero, the segment is
			// skipped.
			if ( cleardxcxhittrackq( tx1, ty1 ) != 0 ) goto TEXTSTRKERROR5;
			line2x1 = tx1;
			line2y1 = ty1;
			ax = slibrary[di];
			tx1 = ax - SCHEMSTARTX;
			ax = slibrary[di + 1];
			ty1 = ax - SCHEMSTARTy;
			tx1 = NEGDXIFSFLIPPED( tx1 );
			angle = SYMBOLANGLE;
			orgx = 0;
			orgy = 0;
			textcharrotatetx1ty1( angle );
			ax = tx1 + SYMBOLSTARTX;
			tx1 = ax;
			ax = ty1 + SYMBOLSTARTY;
			ty1 = ax;
			if ( cleardxcxhittrackq( tx1, ty1 ) != 0 ) goto TEXTSTRKERROR5;
			line2x2 = tx1;
			line2y2 = ty1;
			k = slibrary[di + 3];
			line2radius = k / 2;
			line2shape = 0;
			twolines();
			if ( segerrorq == 0 ) goto TEXTSTRKPASSED1;
			clrerrsq = 1;
			textdata[esistart + 2] |= set10;
			symboldata[edistart + 2] |= set10;
	TEXTSTRKPASSED1:
			;
	TEXTSTRKERROR5:
			di += 4;
			// reset0 ends the polyline, and di++ steps over it to the next polyline or the 0xffff
			// end.
			if ( slibrary[di] != reset0 ) goto SECONDHALF;
			di++;
			goto SCHEMTOP;
		} // textwclearonesymbol()

		/// <summary>
		/// Checks every via against the stroke on any layer, without filtering by clearancelayer.
		/// </summary>
		void text_via() {
			int		k, l;
			int		si;

			l = 1;
	NEXTCHECKREFERENCE:
			if ( trackdata[l] == 0xffff ) return;
			// Skips the header and the first node, since a track's first node has no incoming
			// segment and so no layer change.
			l = l + 16 + 9;
	SECONDVIA:
			if ( trackdata[l + 9] == reset0 ) goto LASTVIA;
			k = trackdata[l + 2] & 255;
			si = trackdata[l + 9 + 2] & 255;
			// A via sits at node l when the segment ending there and the segment leaving it (layer
			// from node l+9) are on different layers.
			if ( si == k ) goto SECONDVIANEXT;
			si = trackdata[l];
			line2x1 = si;
			line2x2 = si;
			si = trackdata[l + 1];
			line2y1 = si;
			line2y2 = si;
			line2radius = trackdata[l + 8] / 2;
			line2shape = 0;
			twolines();
			if ( segerrorq != 0 ) goto ERRORFOUND;
	SECONDVIANEXT:
			l += 9;
			goto SECONDVIA;
	ERRORFOUND:
			clrerrsq = 1;
			trackdata[l + 2] |= set10;
			textdata[esistart + 2] |= set10;
			goto SECONDVIANEXT;
	LASTVIA:
			l = l + 9 + 1;
			goto NEXTCHECKREFERENCE;
		} // text_via()

		/// <summary>
		/// Checks the stroke against every other text record on clearancelayer. Each record is x,
		/// y, flags, size, angle, width, then characters ended by 255; the list ends with 0xffff.
		/// </summary>
		void text_text() {
			int		si, save;
			int		k;

			k = 0;
			si = 1;
	FIRSTTEXT:
			if ( textdata[si] == 0xffff ) return;
			edistart = si;
			save = si;
			// Skips the text under test itself, plus any text on other layers.
			if ( esistart == edistart ) goto TEXTICLR11;
			k = textdata[si + 2] & 255;
			if ( k != clearancelayer ) goto TEXTICLR11;
			// The other text's values go into the fields without a z prefix, leaving the z fields
			// of the text under test untouched for textcharclr.
			thistextflip = 0;
			if ( (textdata[si + 2] & set11) != 0 ) thistextflip = 1;
			textx = textdata[si];
			texty = textdata[si + 1];
			orgtextx = textdata[si];
			orgtexty = textdata[si + 1];
			toriginx1 = textdata[si];
			toriginy1 = textdata[si + 1];
			thistextwidth = textdata[si + 5];
			thistextsize = textdata[si + 3];
			tangle1 = textdata[si + 4];
			si += 6;
	SECONDTEXT:
			if ( textdata[si] == 255 ) goto TEXTICLR11;
			textcharclr2( textdata[si], thistextwidth );
			// Each character cell advances x by a scaled 200 units.
			textx += divsize( 200 );
			si++;
			goto SECONDTEXT;
	// Both paths resume here to skip past the 255 terminator to the next record.
	TEXTICLR11:
			si = save;
			si += 6;
	NEXTTEXT:
			if ( textdata[si] == 255 ) goto TEXTICLRNEXTTEXT;
			si++;
			goto NEXTTEXT;
	TEXTICLRNEXTTEXT:
			si++;
			if ( textdata[si] != 0xffff ) goto FIRSTTEXT;
		} // text_text()

		/// <summary>
		/// Decodes one glyph of the other text the same way textcharclr does, but uses divsize and
		/// the fields without a z prefix. It fills only line2, so each of its strokes is compared
		/// against the stroke that textcharclr left in line1.
		/// </summary>
		void textcharclr2( int inputchar, int textwidth ) {
			int		di, si, x, y;
			int		minushalfwidth;
			int		kx;

			inputchar -= 32;
			if ( inputchar < 0 || inputchar > 96 ) return;
			di = inputchar * 32;
			int		tempw;
			tempw = 150;
			tempw = divsize( tempw );
			minushalfwidth = tempw / 2;
			tempw = 200;
			tempw = divsize( tempw );
			kx = tempw / 2;
			for ( ; ; ) {
				si = textdata2[di] & 0xff;
				if ( si == 255 ) return;
				tx1 = divsize( si );
				tx1 += textx;
				tx1 -= minushalfwidth;
				orgx = toriginx1;
				orgy = toriginy1;
				angle = (int)tangle1;
				si = textdata2[di] / set8;
				ty1 = -divsize( si );
				ty1 += texty;
				ty1 += kx;
				si = textdata2[di + 1] & 255;
				si = divsize( si );
				si += textx;
				si -= minushalfwidth;
				x = si;
				si = textdata2[di + 1] / set8;
				si = -divsize( si );
				si += texty;
				si += kx;
				y = si;
				tx2 = x;
				ty2 = y;
				if ( thistextflip != 0 ) {
					tx1 -= orgtextx;
					tx1 =- tx1;
					tx1 += orgtextx;
					tx2 -= orgtextx;
					tx2 =- tx2;
					tx2 += orgtextx;
				}
				textcharrotatetx1ty1( tangle1 );
				textcharrotatetx2ty2( tangle1 );
				line2x1 = tx1;
				line2y1 = ty1;
				line2x2 = tx2;
				line2y2 = ty2;
				line2radius = textwidth / 2;
				line2shape = 0;

				twolines();
				if ( segerrorq == 0 ) goto TEXTPCBOARDERROR19;
				clrerrsq = 1;
				// edistart is the other text and esistart the text under test, so both are
				// flagged.
				textdata[edistart + 2] |= set10;
				textdata[esistart + 2] |= set10;
	TEXTPCBOARDERROR19:
				di += 2;
			}
		} // textcharclr2()

		/// <summary>
		/// Finds the first track node tied to a reference pin whose pin layer differs from the
		/// layers of the segments at that node. It reports the node, selects it and centres the
		/// view on it.
		/// </summary>
		void smdpadclick( object sender, System.EventArgs e ) {
			changefunction0();

			int		thislayer;
			int		thislayer1, thislayer2;
			int		k, l;
			l = 1;
	SECOND:
			if ( trackdata[l] == 0xffff ) goto FIRST;

			l += 16;
	// Bit set8 in word 3 marks a node tied to a pin; word 3's low byte, word 4 and word 5 give the
	// pin's reference type, reference number and pin number.
	THIRD:
			if ( (trackdata[l + 3] & set8) == 0 ) goto FOURTH;

			k = l;
			thislayer1 = trackdata[k + 2] & 255;
			thislayer2 = trackdata[k + 2 + 9] & 255;
			// When word 2 equals reset1, both layers are taken from the next node. When this is
			// the record's last node, both are taken from this node.
			if ( trackdata[k + 2] == reset1 ) { thislayer1 = trackdata[k + 2 + 9] & 255; thislayer2 = thislayer1; }
			if ( trackdata[k + 9] == reset0 ) { thislayer1 = trackdata[k + 2] & 255; thislayer2 = thislayer1; }

			ref2type = trackdata[l + 3] & 255;
			ref2number = trackdata[l + 4];
			pin2number = trackdata[l + 5];
			thislayer = getrefpinlayer();
			// Pin layer 128 (0x80, any layer) passes, as does a pin layer that equals both segment
			// layers; anything else is reported.
			if ( thislayer == 128 ) goto SIXTH;
			if ( thislayer == thislayer1 ) { if ( thislayer == thislayer2 ) goto SIXTH; }

			goto FOUND_IT;
	SIXTH:
			goto FOURTH;
	FOUND_IT:
			MessageBox.Show( "Via found on SMD pad.", "Continuity Check" );
			// The selection steps back one node from the found one unless the found node's word 2
			// is reset1.
			trackmaxadd = l;
			if ( trackdata[trackmaxadd + 2] == reset1 ) goto SEVENTH;
			trackmaxadd -= 9;
	SEVENTH:
			gettrackattributes();
			trackinfo();
			mode = 3;
			middlex = trackdata[trackmaxadd];
			middley = trackdata[trackmaxadd + 1];
			settrackoriginxy();
			zoom = 3;
			redraw();
			return;
	FOURTH:
			l += 9;
			if ( trackdata[l] != reset0 ) goto THIRD;
			l++;
			goto SECOND;
	FIRST:
			MessageBox.Show( "No via's on SMD pads" );
		} // smdpadclick()

		/// <summary>
		/// Asks for a maximum width (default 75) and lowers every track segment wider than it.
		/// </summary>
		void settrackmaxwidth( object sender, System.EventArgs e ) {
			int		si;
			int		k;
			k = 1;
			Form107 form107 = new Form107();
			form107.textBox1.Text = "75";
			form107.textBox1.Focus();
			form107.textBox1.Select();
	NEXTENTRY:
			form107.ShowDialog();
			// A dr of 0 means the dialog was dismissed, so nothing changes.
			if ( form107.dr == 0 ) return;
			try {
				// Text that is not a number, or that overflows, throws, and the dialog is shown
				// again.
				k = ToInt32( form107.textBox1.Text );
			} catch( Exception ) {
				MessageBox.Show( "Bad number." );
				goto NEXTENTRY;
			}
			if ( k < 1 || k > 2000 ) {
				MessageBox.Show( "Track width out of range." );
				goto NEXTENTRY;
			}
			si = 1;
	FIRST:
			if ( trackdata[si] == 0xffff ) goto FIFTH;

			// The first node is skipped because widths (word 6) belong to the node that ends a
			// segment. With a limit of 50, a width of 80 becomes 50 and a width of 30 is kept.
			si = si + 16 + 9;
	THIRD:
			if ( trackdata[si] == reset0 ) goto FOURTH;

			if ( trackdata[si + 6] > k ) trackdata[si + 6] = k;

			si += 9;
			goto THIRD;
	FOURTH:
			si++;
			goto FIRST;
	FIFTH:
			;
			redraw();
		} // settrackmaxwidth()

		/// <summary>
		/// Sets findx1 and findx2 to the leftmost and rightmost x where the quadrilateral's outline
		/// crosses row yys. The edges are walked in the order p1, p2, p4, p3.
		/// </summary>
		void findx1x2( System.Windows.Forms.PaintEventArgs e, int yys, int p1x, int p1y, int p2x, int p2y, int p3x, int p3y, int p4x, int p4y ) {
			// If the row misses every edge, findx1 stays 65535, which drawtrack treats as an empty
			// row.
			findx1 = 65535;
			findx2 = 0;
			oneline( e, yys, p1x, p1y, p2x, p2y );
			oneline( e, yys, p2x, p2y, p4x, p4y );
			oneline( e, yys, p3x, p3y, p1x, p1y );
			oneline( e, yys, p4x, p4y, p3x, p3y );
		} // findx1x2()

		/// <summary>
		/// Walks the pixels of the line from p1 to p2 with an integer error term and widens
		/// findx1/findx2 by any pixel on row yys. From (0,0) to (2,5) it visits (0,0), (0,1),
		/// (0,2), (1,3), (1,4), (2,5).
		/// </summary>
		void oneline( System.Windows.Forms.PaintEventArgs e, int yys, int p1x, int p1y, int p2x, int p2y ) {
			int		k = 0;
			int		dx, dy;
			int		ny = p1y;
			int		nx = p1x;
			dx = abs( nx - p2x );
			dy = abs( ny - p2y );
			// The step directions are kept in the fields line1incx and line1incy, not in locals.
			line1incx = 1;
			if ( nx >= p2x ) line1incx = -1;
			line1incy = 1;
			if ( ny >= p2y ) line1incy = -1;
			int		j, incy;
			// There are four loops: steep lines step y each pixel and x sometimes, either
			// rightward or leftward; shallow lines step x each pixel and y sometimes, either
			// downward or upward.
			if ( dx >= dy ) goto LINE2;
			if ( line1incx != 1 ) goto LINE1;
			// j counts dy+1 pixels so that both endpoints are visited.
			j = dy + 1;
			incy = line1incy;
	LOOP01:
			if ( ny != yys ) goto ONELINE5;
			if ( nx > findx1 ) goto ONELINE8;
			findx1 = nx;
	ONELINE8:
			if ( nx < findx2 ) goto ONELINE5;
			findx2 = nx;
	ONELINE5:
			ny += incy;
			k += dx;
			if ( k < dy ) goto ONELINE9;
			k -= dy;
			nx += 1;
	ONELINE9:
			j -= 1;
			if ( j != 0 ) goto LOOP01;
			return;
	LINE1:
			j = dy + 1;
			incy = line1incy;
	LOOP02A:
			if ( ny != yys ) goto ONELINE7;
			if ( nx > findx1 ) goto ONELINE10;
			findx1 = nx;
	ONELINE10:
			if ( nx < findx2 ) goto ONELINE7;
			findx2 = nx;
	ONELINE7:
			ny += incy;
			k += dx;
			if ( k < dy ) goto ONELINE11;
			k -= dy;
			nx -= 1;
	ONELINE11:
			j -= 1;
			if ( j != 0 ) goto LOOP02A;
			return;
	LINE2:
			if ( line1incy != 1 ) goto LINE3;
			j = dx + 1;
			incy = line1incx;
	LOOP03A:
			if ( ny != yys ) goto ONELINE4;
			if ( nx > findx1 ) goto ONELINE12;
			findx1 = nx;
	ONELINE12:
			if ( nx < findx2 ) goto ONELINE4;
			findx2 = nx;
	ONELINE4:
			nx += incy;
			k += dy;
			if ( k < dx ) goto ONELINE13;
			k -= dx;
			ny += 1;
	ONELINE13:
			j -= 1;
			if ( j != 0 ) goto LOOP03A;
			return;
	LINE3:
			j = dx + 1;
			incy = line1incx;
	LOOP04A:
			if ( ny != yys ) goto ONELINE14;
			if ( nx > findx1 ) goto ONELINE16;
			findx1 = nx;
	ONELINE16:
			if ( nx < findx2 ) goto ONELINE14;
			findx2 = nx;
	ONELINE14:
			nx += incy;
			k += dy;
			if ( k < dx ) goto ONELINE17;
			k -= dx;
			ny -= 1;
	ONELINE17:
			j -= 1;
			if ( j != 0 ) goto LOOP04A;
			return;
		} // oneline()

		/// <summary>
		/// Fills the rectangle around the segment tx1,ty1 to tx2,ty2 in board units, with
		/// half-width radius2/2 and no round ends, one screen row at a time.
		/// </summary>
		void drawtrack( System.Windows.Forms.PaintEventArgs e, int radius2, Brush color ) {
			int		px, py, qx, qy;
			int		x1, x2, y1, y2, radius;
			int		ymin, ymax;
			int		i, dxx, dyy;
			int		p1x, p1y, p2x, p2y;

			radius = radius2 / 2;

			radius = scalemx( radius );
			// Board to screen: subtract the view centre, scale, then add half the client size.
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
			// Returns early when the whole segment, widened by the radius, lies off one side of
			// the client area.
			if ( ty1 + radius < 0 && ty2 + radius < 0 ) return;
			if ( ty1 - radius > ClientHeight && ty2 - radius > ClientHeight ) return;
			if ( tx1 + radius < 0 && tx2 + radius < 0 ) return;
			if ( tx1 - radius > ClientWidth && tx2 - radius > ClientWidth ) return;
			px = tx1;
			qx = tx2;
			py = ty1;
			qy = ty2;
			double	l, TBsinx, t;
			l = Sqrt( (double)( (px - qx) * (px - qx) + (py - qy) * (py - qy) ) );
			dxx = qx - px;
			dyy = qy - py;
			if ( px == qx ) if ( px == py ) if ( px == qy ) return;
			if ( l == 0 ) return;
			// Asin only returns angles whose cosine is non-negative. Flipping l's sign when dyy is
			// negative keeps (Sin θ, Cos θ) a unit vector along the segment, possibly reversed.
			if ( dyy < 0 ) l = -l;
			TBsinx = Asin( (double)( dxx / l ) );

			// Adding π/2 or 3π/2 turns that vector perpendicular. For (0,0) to (10,0) with radius
			// 3, θ is π/2 and the corners are (0,-3), (0,3), (10,-3) and (10,3).
			t = TBsinx + 1.5707963267948966d;
			x1 = (int)( px + Sin( t ) * radius );
			y1 = py + (int)( Cos( t ) * radius );

			t = TBsinx + 4.71238898038469d;
			p1x = (int)( px + Sin( t ) * radius );
			p1y = py + (int)( Cos( t ) * radius );

			t = TBsinx + 1.5707963267948966d;
			p2x = (int)( qx + Sin( t ) * radius );
			p2y = qy + (int)( Cos( t ) * radius );

			t = TBsinx + 4.71238898038469d;
			x2 = (int)( qx + Sin( t ) * radius );
			y2 = qy + (int)( Cos( t ) * radius );

			ymin = 0xffff;
			if ( y1 < ymin ) ymin = y1;
			if ( p1y < ymin ) ymin = p1y;
			if ( p2y < ymin ) ymin = p2y;
			if ( y2 < ymin ) ymin = y2;

			ymax = 0;
			if ( y1 > ymax ) ymax = y1;
			if ( p1y > ymax ) ymax = p1y;
			if ( p2y > ymax ) ymax = p2y;
			if ( y2 > ymax ) ymax = y2;

			Pen		pen1;
			pen1 = new Pen( color, 1 );

			// Each row between the corners' smallest and largest y is drawn from findx1 to findx2.
			for ( i = ymin; i <= ymax; i++ ) {
				findx1x2( e, i, x1, y1, p1x, p1y, p2x, p2y, x2, y2 );
				if ( findx1 != 0xffff && findx2 != 0 ) {
					e.Graphics.DrawLine( pen1, findx1, i, findx2, i );
				}
			}
		} // drawtrack()

		/// <summary>
		/// Fills a circle of radius radius2/2, scaled, at tx1,ty1 with two horizontal lines per row
		/// offset i. With radius 5, the rows at ±3 span x-4 to x+4.
		/// </summary>
		void trackpad( System.Windows.Forms.PaintEventArgs e, int radius2, Brush color ) {
			int		p1x, p2x, p1y, p2y;
			double	i, j, length;
			length = radius2 / 2;
			radius2 = scalemx( (int)length );
			tx1 -= middlex;
			ty1 -= middley;
			tx1 = scalemx( tx1 );
			ty1 = scalemy( ty1 );
			tx1 += ClientWidth / 2;
			ty1 += ClientHeight / 2;
			for ( i = 0.0; i < radius2; i++ ) {
				j = Sqrt( (double)radius2 * radius2 - i * i );
				p1x = (int)( tx1 - j );
				p2x = (int)( j + tx1 );
				p1y = (int)i + ty1;
				p2y = p1y;
				Pen		pen2 = new Pen( drawtrackcolor );
				e.Graphics.DrawLine( pen2, p1x, p1y, p2x, p2y );
				p1y = (int)( -i ) + ty1;
				p2y = p1y;
				e.Graphics.DrawLine( pen2, p1x, p1y, p2x, p2y );
			}
		} // trackpad()

		/// <summary>
		/// Draws a via at each node of one track, starting one node past bx, where the layer
		/// changes to the next node. It stops at reset0 on either node.
		/// </summary>
		void zzdrawvias( int bx, System.Windows.Forms.PaintEventArgs e ) {
			int		k, l;

			bx += 9;
	FIRST:
			if ( trackdata[bx] == reset0 ) return;

			if ( trackdata[bx + 9] == reset0 ) return;

			k = trackdata[bx + 2] & 255;
			l = trackdata[bx + 2 + 9] & 255;
			if ( k == l ) goto LAST;

			via( trackdata[bx], trackdata[bx + 1], trackdata[bx + 7], trackdata[bx + 8], e );
	LAST:
			bx += 9;
			goto FIRST;
		} // zzdrawvias()

		/// <summary>
		/// Sets the centre in tx1/ty1, then calls trackpad first with osize and then with isize.
		/// </summary>
		void zzvia( int x, int y, int isize, int osize, System.Windows.Forms.PaintEventArgs e ) {
			int		hole, size;

			hole = osize;
			size = isize;
			tx1 = x;
			ty1 = y;

			trackpad( e, hole, colortable( 0x80 ) );

			trackpad( e, size, Brushes.Black );
		} // zzvia()

		/// <summary>
		/// Releases the designer component container before the base form is disposed.
		/// </summary>
		protected override void Dispose ( bool disposing ) {
			if ( disposing && (components != null) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Layout is suspended while the form's size and scaling are set. Double buffering avoids
		/// flicker from the row-by-row drawing.
		/// </summary>
		void InitializeComponent () {
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF( 9F, 20F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 800, 450 );
			this.DoubleBuffered = true;
			this.Name = "Form1";
			this.Text = "Form1";
			this.ResumeLayout( false );
		}
	}
}
