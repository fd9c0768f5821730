using System.Drawing;
using System.Windows.Forms;


namespace schemen52
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Draws the four border edges between the LOWERLIMIT and UPPERLIMIT corners through
		/// drawline, so the border is offset and zoomed like everything else. It overwrites the x1,
		/// y1, x2, y2 fields.
		/// </summary>
		private void box(PaintEventArgs e)
		{
			//draw the 4 lines around the border
			//simple way to do it manually
			x1 = LOWERLIMIT;
			y1 = LOWERLIMIT;
			x2 = LOWERLIMIT;
			y2 = UPPERLIMIT;
			drawline(x1, y1, x2, y2, 1, Brushes.White, e);
			x1 = LOWERLIMIT;
			y1 = UPPERLIMIT;
			x2 = UPPERLIMIT;
			y2 = UPPERLIMIT;
			drawline(x1, y1, x2, y2, 1, Brushes.White, e);
			x1 = UPPERLIMIT;
			y1 = UPPERLIMIT;
			x2 = UPPERLIMIT;
			y2 = LOWERLIMIT;
			drawline(x1, y1, x2, y2, 1, Brushes.White, e);
			x1 = UPPERLIMIT;
			y1 = LOWERLIMIT;
			x2 = LOWERLIMIT;
			y2 = LOWERLIMIT;
			drawline(x1, y1, x2, y2, 1, Brushes.White, e);
		}

		/// <summary>
		/// Draws one dot per grid point. Spacing is 2000 units, or 100 when zoom is below 4. Points
		/// run from 5000 + dgrid up to just under 55000; with dgrid 2000 that is 7000, 9000 ...
		/// 53000 on each axis.
		/// </summary>
		private void grid(PaintEventArgs e)
		{
			int dgrid, x;
			int maxx = this.Width;

			int y, maxy;
			maxy = this.Height;


			if (this.gridonq == 0)
				return;


			dgrid = 2000;
			if (this.zoom < 4)
				dgrid = 100;

			// add in the middlex/middley to supply correct "rotation"
			// of the screen.

			int middlex_y_0 = maxx / 2;
			x1 = 5000 + dgrid;
			y1 = 5000 + dgrid;

			do
			{
				// Rows are visited in ascending y and halving keeps the order, so once one row is
				// below the form every later row is too, and the method returns.
				y = scalemy(y1 - middley);
				y += maxy / 2;

				if (y > maxy)
					return;

				if (y >= 0)
				{
					do
					{
						x = scalemx(x1 - middlex) + middlex_y_0;

						// Only ends this row; x1 is reset below before the next row starts.
						if (x > maxx)
							break;

						if (x > 0)
						{
							Pen newpen = new Pen(Color.White, 2.0f);
							// A two-pixel-wide pen over one pixel of length gives a small dot.
							e.Graphics.DrawLine(newpen, x, y, x + 1, y);
						}

						x1 = x1 + dgrid;
					}
					while (x1 < 55000);
				}

				x1 = 5000 + dgrid;
				y1 = y1 + dgrid;
			}
			while (y1 < 55000);
		}

		/// <summary>
		/// Turns a screen distance back into world units: zoom 2 to 6 multiply by 2, 4, 8, 16, 32,
		/// zoom 7 multiplies by set6, and any other zoom returns ax unchanged.
		/// </summary>
		private int mpyzoom(int ax)
		{
			if (zoom == 2)
			{
				// zoom=2:
				// scales = 1/2
				ax *= 2;// shl ax, 1
				return ax;
			}
			else if (zoom == 3)
			{
				// zoom=3:
				// scales = 1/4
				ax *= 4;// shl ax, 2
				return ax;
			}
			else if (zoom == 4)
			{
				// zoom=4:
				// scales = 1/8
				ax *= 8; // shl ax, 3
				return ax;
			}
			else if (zoom == 5)
			{
				// zoom=5:
				// scales = 1/16
				ax *= 16; // shl ax, 4
				return ax;
			}
			else if (zoom == 6)
			{
				// zoom=6:
				// scales = 1/32
				ax *= 32;  // shl ax, 5
				return ax;
			}
			else if (zoom == 7)
			{
				// zoom=7:
				// scales = 1/64
				ax *= set6;  // shl ax, 6
				return ax;
			}
			return ax;
		}

		/// <summary>
		/// Halves x (zoom - 1) times, truncating toward zero, e.g. zoom 3: -7 gives -3, then -1. A
		/// result of 0 becomes 1 so a scaled radius never gives a zero-width pen, which also moves
		/// a point at the view centre by one pixel.
		/// </summary>
		private int scalemx(int x)
		{
			int ax;

			int bx = zoom;
			while (bx > 1)
			{
				x /= 2;
				bx--;
			}

			if (x == 0)
				x++;

			ax = x;
			return ax;
		}

		/// <summary>
		/// Same halving as scalemx without the 0-to-1 bump, so a coordinate at the view centre
		/// stays exactly at the centre.
		/// </summary>
		private int scalemxnonrad(int x)
		{
			int ax;

			int bx = zoom;
			while (bx > 1)
			{
				x /= 2;
				bx--;
			}

			ax = x;
			return ax;
		}

		private int scalemy(int y)
		{
			int ax;

			int bx = zoom;
			while (bx > 1)
			{
				y /= 2;
				bx--;
			}

			if (y == 0)
				y = 1;

			ax = y;
			return ax;
		}

		/// <summary>
		/// Reads world coordinates from tx1..ty2 and overwrites them with screen coordinates, so
		/// callers must reload all four before the next call. Tests A to D skip the track only when
		/// both ends lie more than radius beyond the same edge.
		/// </summary>
		private void drawtrack(Brush color, int radius, PaintEventArgs e)
		{
			tx1 = tx1 - middlex;
			ty1 = ty1 - middley;
			tx2 = tx2 - middlex;
			ty2 = ty2 - middley;
			tx1 = scalemx(tx1);
			ty1 = scalemy(ty1);
			tx2 = scalemx(tx2);
			ty2 = scalemy(ty2);

			tx1 = tx1 + ClientWidth / 2;
			ty1 = ty1 + ClientHeight / 2;
			tx2 = tx2 + ClientWidth / 2;
			ty2 = ty2 + ClientHeight / 2;

			// A
			if (ty1 + radius < 0 && ty2 + radius < 0)
				return;

			// B
			if (ty1 - radius > ClientHeight && ty2 - radius > ClientHeight)
				return;

			// C
			if (tx1 + radius < 0 && tx2 + radius < 0)
				return;

			// D
			if (tx1 - radius > ClientWidth && tx2 - radius > ClientWidth)
				return;


			if (hatch != 0)
				color = Brushes.Red;

			Pen newpen = new Pen(color, radius);
			newpen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			newpen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			e.Graphics.DrawLine(newpen, tx1, ty1, tx2, ty2);
		}

		/// <summary>
		/// The radius goes through scalemx and so is never below 1. The y values are halved with
		/// the x helper, which is the same arithmetic.
		/// </summary>
		private void drawline(int x1, int y1, int x2, int y2, int radius, Brush color, PaintEventArgs e)
		{
			radius = scalemx(radius);

			x1 -= middlex;
			y1 -= middley;
			x2 -= middlex;
			y2 -= middley;

			x1 = scalemxnonrad(x1);
			y1 = scalemxnonrad(y1);
			x2 = scalemxnonrad(x2);
			y2 = scalemxnonrad(y2);


			x1 += ClientWidth / 2;
			y1 += ClientHeight / 2;
			x2 += ClientWidth / 2;
			y2 += ClientHeight / 2;

			// A
			if (y1 + radius < 0 && y2 + radius < 0)
				return;


			// B
			if (y1 - radius > ClientHeight && y2 - radius > ClientHeight)
				return;


			// C
			if (x1 + radius < 0 && x2 + radius < 0)
				return;


			// D
			if (x1 - radius > ClientWidth && x2 - radius > ClientWidth)
				return;



			// don't draw a single pixel, or the radius is lost.
			if (x1 == x2 && y1 == y2)
				x1++;


			Pen newpen = new Pen(color, radius);
			newpen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			newpen.EndCap = System.Drawing.Drawing2D.LineCap.Round;

			e.Graphics.DrawLine(newpen, x1, y1, x2, y2);

		}

		/// <summary>
		/// trackdata starts at index 1 and is a list of nets ending with 65535. Each net is a
		/// 16-word header, then 9-word records, then a reset0 word.
		/// </summary>
		private void lineuptrackssymbols()
		{
			int ebx;

			int di = this.symbolmaxadd + 8;

			int dx = symboldata[di];
			int cx = symboldata[di - 1];

			ebx = 1;
			// This first pass changes nothing; it only walks the same layout as the second pass.
			while (trackdata[ebx] != 65535)
			{
				ebx += 16;
				do
				{
					ebx += 9;
				}
				while (trackdata[ebx] != reset0);
				ebx++;
			}

			ebx = 1;
			while (trackdata[ebx] != 65535)
			{

				ebx = ebx + 16;

				do
				{
					// On a hit, word +3 keeps its masked high byte, has hit2reftype added and
					// 0x0100 set, and words +4 and +5 take hit2refnumber and hit2pinnumber as they
					// stand after the call.
					int eax = netsymbols(trackdata[ebx], trackdata[ebx + 1]);
					if (eax == 0)
					{
						// lose the tag reference flag but leave all else.
						trackdata[ebx + 3] = trackdata[ebx + 3] & reset8;
					}
					else
					{
						// retain all byte 2 values already seen,
						// and also add in hit2type.

						int esi = trackdata[ebx + 3] & 0xff00;


						esi = esi & reset8;
						esi = esi + hit2reftype;



						esi = esi | 0x0100;
						trackdata[ebx + 3] = esi;
						trackdata[ebx + 4] = hit2refnumber;
						trackdata[ebx + 5] = hit2pinnumber;
					}

					ebx = ebx + 9;
				}
				while (trackdata[ebx] != reset0);

				ebx++;
			}
		}

		// handle the 1 pixel wide track overwriting 'L' shapes
		// and makes them disappear. So i need to draw an 'L' shape at least.
		private void drawintercepts(PaintEventArgs e)
		{
			// Walks the 9-word records from tagaddress up to reset0. The test below masks with
			// 0x0300, because + binds tighter than &.
			int ebx = this.tagaddress;
			while (this.trackdata[ebx] != reset0) // loop through all tracks
			{
				// skip if this is a 45-degree track.
				// no point examining 45-degree tracks for intercepts.
				// and we can clearly see a single 45-degree track can pass
				// freely around a single square-angle corners etc.
				// and not cause any 'overwrite' issues when viewing the netlist.

				if ((trackdata[ebx + 3] & 0x0200 + 0x0100) == 0)
				{
					// current tag [ebx].  ie trackdata in question
					drawintercepts2(ebx, e);

					// now examine intercepts from 1-pixel-width
					// horz/vert track crossing vertical tracks
					drawintercepts3(ebx, e);
				}

				ebx = ebx + 9;
			}
		}

		/// <summary>
		/// Tests the point (dx, cx) against each consecutive pair of points from startoftrack. A
		/// square is drawn when the point lies strictly inside a horizontal or vertical segment, so
		/// segment ends never match. The loop stops when the next record is reset0, giving one
		/// segment fewer than points.
		/// </summary>
		private void drawintercepts3(int ebx, PaintEventArgs e)
		{
			// looks for full-length vertical tracks e.g. {10,20},{10,40},{10,20}
			// and draws a square at {10,40} if a horizontal track passes through {10,40}.
			// whereas it doesn't do this kind of thing when say what is actually an 'L'
			// shape e.g {10,20},{10,40},{20,40}.

			int MIDY;

			// Step 2) for each 1-pixel-width horz
			// track, see if it intercepts vertical tracks (same width)

			int dx = trackdata[ebx];
			int cx = trackdata[ebx + 1];

			int aa = startoftrack(ebx);
			while (trackdata[aa + 9] != reset0)
			{
				// tracks were:
				// (ax,ay)-(bx,by) all integers
				int ax = trackdata[aa];
				int bx;
				int ay = trackdata[aa + 1];


				bx = trackdata[aa + 9];
				int by = trackdata[aa + 1 + 9];

				// Sorting each axis lets the strict inside tests work whichever way the segment
				// was entered.
				if (ax > bx)
				{
					MIDY = ax;
					ax = bx;
					bx = MIDY;
				}

				if (ay > by)
				{
					MIDY = ay;
					ay = by;
					by = MIDY;
				}


				// now stable and sorted.
				// now next i search for horizontal
				// intercepts on a vertical track.
				// (one of them needs to be one-pixel in height)

				if (ay == by && cx == ay)
				{
					// if horz track intersects
					// vertical track then draw a square.
					if (dx > ax && dx < bx)
						square(dx, cx, mode_newsymbol, e);
				}

				if (ax == bx && dx == ax)
				{
					if (cx > ay && cx < by)
						square(dx, cx, mode_newsymbol, e);
				}

				aa = aa + 9;
			}
		}

		/// <summary>
		/// Searches every record of every net for another record at the same coordinates with the
		/// 0x0300 bits clear. It draws at most one square and then returns.
		/// </summary>
		private void drawintercepts2(int ebx, PaintEventArgs e)
		{
			// current tag [ebx].  ie trackdata in question

			// set up the coordinates of that trackdata
			// for the search looking for 1-pixel-wide tracks
			// that might intersect it.

			int dx = trackdata[ebx];
			int cx = trackdata[ebx + 1];

			// get next outer loop track..
			// prevents 'L' shapes being ruined when the next track overlaps.
			int di = 1;
			while (trackdata[di] != 65535)
			{
				for (di += 16; trackdata[di] != reset0; di += 9)
				{
					// we only worry about the first 2 bytes of this extract from the
					//tags when we look at trackdata horizontal and vertical 1 pixel widths...
					if (!(trackdata[di] == dx))
						continue;

					if (!(trackdata[di + 1] == cx))
						continue;

					// if graphically length=0 and width=0 track is 1 pixel * 1 pixel
					// so it skips that track and moves onto nex track.
					// this is an 'isorigintestq'
					if ((trackdata[di + 3] & 0x0200 + 0x0100) != 0)
						continue;


					// if we return to where we started from
					// then they cannot be intercebtive.
					if (ebx == di)
						continue;

					square(dx, cx, mode_newsymbol, e);
					return;
				}

				// Steps past the reset0 word that ended this net's records.
				di++;
			}
		}

		private void drawtags(PaintEventArgs e)
		{
			int di = this.tagaddress;

			while (this.trackdata[di] != reset0)
			{
				if ((trackdata[di + 3] & set9) != 0) // 9th bit set for a tag word instead of a never-written tag
				{
					// tagaddress2 has to be set first, because blankouttag and displaytag both
					// read it.
					tagaddress2 = di;
					blankouttag(trackdata[di], trackdata[di + 1], e);
					displaytag(e);
				}
				di += 9;
				// iterate all tags   
			}

		}

		/// <summary>
		/// The angle is word +3 divided by set10, keeping the low two bits. The name is 16 words
		/// read from 16 before tagaddress. Each character advances by divsize(200), which equals
		/// thistextsize once that is 8 or more.
		/// </summary>
		private void displaytag(PaintEventArgs e)
		{
			int al;

			int esi = tagaddress2;

			tangle1 = trackdata[esi + 3];
			tangle1 /= set10; // get into bitmask range
			tangle1 &= 3;

			esi = tagaddress - 16;			   // point to text written value of track name

			orgtextx = tagdx;
			toriginx1 = tagdx;
			textx = tagdx;

			orgtexty = tagcx;
			toriginy1 = tagcx;
			texty = tagcx;

			tangle2 = 0;
			thistextflip = 0;
			thistextsize = SCHEMNAMEBUFFLEN;

			// save the hatch, tag text is drawn unhatched
			int save_hatch = hatch;
			// Hatch is cleared so w1textchar is not drawn red, and it is restored after the loop.
			hatch = 0;

			int cx = 1;
			for (; cx <= 16; cx++)
			{
				al = trackdata[esi];
				esi++;

				w1textchar(al, Brushes.White, e);
				textx = textx + (divsize(200));
			}

			// restore original hatch
			hatch = save_hatch;
		}

		/// <summary>
		/// Counts characters up to the first space, at most 16. E.g. a 3-letter name gives tagdx2 =
		/// tagdx + 3 * SCHEMNAMEBUFFLEN - (SCHEMNAMEBUFFLEN - 1).
		/// </summary>
		private void blankouttag(int dx, int cx, PaintEventArgs e)
		{
			tagdx = dx;
			tagcx = cx;
			tagdx1 = dx;
			tagcx1 = cx;
			tagcx2 = cx;

			int esi = tagaddress - 16;
			cx = 16;
			dx = 0;
			while (true)
			{
				if (!(trackdata[esi] == 32))
				{
					dx++;	// exact length of text to be displayed after this test is true		  
					esi++;
					cx--;
					if (cx != 0) continue;
				}
				break;
			}

			// multiply dx x 50
			tagdx2 = tagdx + dx * SCHEMNAMEBUFFLEN;

			tagdx2 -= SCHEMNAMEBUFFLEN - 1; // bit more of an overhang stylized look


			// we have coordinates. now sort out angles etc
			tx1 = tagdx1;
			tx2 = tagdx2;
			ty1 = tagcx1;
			ty2 = tagcx2;
			radius = 95;

			esi = tagaddress2; // tag address of the track we are writing the tag-name for...		 


			angle = trackdata[esi + 3];
			angle /= set10;
			angle &= 3;

			orgx = tagdx;
			orgy = tagcx;
			funcanglety1tx1();
			funcanglety2tx2();


			Brush white = Brushes.White;
			if (hatch != 0)
				white = Brushes.Red;

			// The wider outline must be drawn before the fill below. The fill is 5 narrower,
			// leaving a white or red rim.
			drawline(tx1, ty1, tx2, ty2, radius + 5, white, e);




			// for a fill overwrite tag background text
			System.Drawing.Color newcolour = Color.FromArgb(255, 0, 160, 160);
			Brush bblue = new SolidBrush(newcolour);

			if (hatch == 0)
				drawline(tx1, ty1, tx2, ty2, radius, bblue, e);
			else
				drawline(tx1, ty1, tx2, ty2, radius, Brushes.Red, e);
		}

		private void blankouttagold(int dx, int cx, PaintEventArgs e)
		{
			tagdx = dx;
			tagcx = cx;


			dx -= SCHEMNAMEBUFFLEN;

			tagdx1 = dx;
			tagcx1 = cx;
			tagcx2 = cx;

			int esi = tagaddress - 16;
			cx = 16;
			dx = 0;
			while (true)
			{
				if (!(trackdata[esi] == 32))
				{
					dx++;	// exact length of text to be displayed after this test is true		  
					esi++;
					cx--;
					if (cx != 0) continue;
				}
				break;
			}

			// multiply dx x 50
			tagdx2 = tagdx + dx * SCHEMNAMEBUFFLEN;


			// we have coordinates. now sort out angles etc
			tx1 = tagdx1;
			tx2 = tagdx2;

			// hey im still in the pre-jigger about angles at this point
			ty1 = tagcx1 + SCHEMNAMEBUFFLEN;
			ty2 = tagcx2 - SCHEMNAMEBUFFLEN;
			radius = 100;

			esi = tagaddress2; // tag address of the track we are writing the tag-name for...		 

			angle = trackdata[esi + 3];
			angle /= set10;
			angle &= 3;

			orgx = tagdx;
			orgy = tagcx;
			funcanglety1tx1();
			funcanglety2tx2();


			tx1 = tx1 - middlex;
			ty1 = ty1 - middley;
			tx2 = tx2 - middlex;
			ty2 = ty2 - middley;
			tx1 = scalemx(tx1);
			ty1 = scalemy(ty1);
			tx2 = scalemx(tx2);
			ty2 = scalemy(ty2);
			tx1 = tx1 + ClientWidth / 2;
			ty1 = ty1 + ClientHeight / 2;
			tx2 = tx2 + ClientWidth / 2;
			ty2 = ty2 + ClientHeight / 2;



			// hack to prevent it getting lost when the width forms a massive long complex
			// number..that it cannot cope with and it gets lost.
			// Here a quick halve the value every time until less than the limit.
			while (abs(tx1) > reset15)
				tx1 /= 2;

			while (abs(tx2) > reset15)
				tx2 /= 2;

			while (abs(ty1) > reset15)
				ty1 /= 2;

			while (abs(ty2) > reset15)
				ty2 /= 2;








			int MIDX;
			// The ends are ordered so abs(ty2 - ty1) is the pen width and the line runs through
			// the middle of the box.
			if (tx1 >= tx2)
			{
				MIDX = tx1;
				tx1 = tx2;
				tx2 = MIDX;
			}
			if (ty1 >= ty2)
			{
				MIDX = ty1;
				ty1 = ty2;
				ty2 = MIDX;
			}


			Pen newpen = new Pen(Brushes.Red, abs(ty2 - ty1));
			e.Graphics.DrawLine(newpen, tx1, ty1 + abs(ty2 - ty1) / 2, tx2, ty1 + abs(ty2 - ty1) / 2);


			tx1 = tagdx1;
			ty1 = tagcx1 - SCHEMNAMEBUFFLEN;
			funcanglety1tx1();
			point1x = tx1;
			point1y = ty1;


			tx1 = tagdx2;
			ty1 = tagcx1 - SCHEMNAMEBUFFLEN;
			funcanglety1tx1();
			point2x = tx1;
			point2y = ty1;


			tx1 = tagdx1;
			ty1 = tagcx1 + SCHEMNAMEBUFFLEN;
			funcanglety1tx1();
			point3x = tx1;
			point3y = ty1;


			tx1 = tagdx2;
			ty1 = tagcx1 + SCHEMNAMEBUFFLEN;
			funcanglety1tx1();
			point4x = tx1;
			point4y = ty1;


			radius = scalemx(5);
			// for a fill overwrite tag background text
			Brush white = Brushes.White;
			if (hatch != 0)
				white = Brushes.Red;


			tx1 = point1x;
			ty1 = point1y;
			tx2 = point2x;
			ty2 = point2y;
			drawtrack(white, radius, e);

			tx1 = point2x;
			ty1 = point2y;
			tx2 = point4x;
			ty2 = point4y;
			drawtrack(white, radius, e);

			tx1 = point1x;
			ty1 = point1y;
			tx2 = point3x;
			ty2 = point3y;
			drawtrack(white, radius, e);

			tx1 = point3x;
			ty1 = point3y;
			tx2 = point4x;
			ty2 = point4y;
			drawtrack(white, radius, e);
		}

		/// <summary>
		/// Record layout: +0 x, +1 y, +2 flags (0x2000 hatch, 0x0800 flip), +3 size, +4 angle in
		/// the low two bits, +5 stroke width, then characters from +6 up to 0x00ff. The hatch field
		/// is left set after return.
		/// </summary>
		private void drawonetext(int ebx, PaintEventArgs e)
		{
			hatch = 0;
			if ((textdata[ebx + 2] & 0x2000) != 0)
				hatch = 1;

			thistextflip = 0;
			if ((textdata[ebx + 2] & 0x0800) != 0)
				thistextflip = 1;

			textx = textdata[ebx];
			texty = textdata[ebx + 1];
			orgtextx = textdata[ebx];
			orgtexty = textdata[ebx + 1];
			toriginx1 = textdata[ebx];
			toriginy1 = textdata[ebx + 1];
			thistextwidth = textdata[ebx + 5];
			thistextsize = textdata[ebx + 3];
			tangle1 = (textdata[ebx + 4] & 3);
			tangle2 = 0;
			ebx += 6;

			while (textdata[ebx] != 0x00ff)
			{
				if (hatch == 0)
					textchar(textdata[ebx], Brushes.White, e);
				else
					textchar(textdata[ebx], Brushes.Red, e);

				textx = textx + (divsize(200));
				ebx++;
			}
		}

		/// <summary>
		/// Accepts codes 32 to 128. Each glyph takes 32 words of textdata2, and each stroke takes
		/// two words: the low byte is x and the word divided by set8 is y. A low byte of 0x00ff
		/// ends the glyph.
		/// </summary>
		private void textchar(int inputchar, Brush color, PaintEventArgs e)
		{
			inputchar -= 32;

			if (inputchar < 0 || inputchar > 96)
				return;

			if (inputchar < 0)
				return;

			int esi = inputchar * 32;

			int bx, cx;
			int limitx = 150;
			// Centring offsets are half of 150 and 200 scaled to the text size, e.g. size 100
			// gives limitx 37 and limity 50.
			limitx = divsize(limitx);
			limitx /= 2;
			int limity = 200;
			limity = divsize(limity);
			limity /= 2;

			while (true)
			{
				int a1 = textdata2[esi] & 0x00ff;

				if (a1 == 0x00ff)
					return;	// last track character data read from library


				tx1 = divsize(a1); // ax is letter coordinate 1
				tx1 += textx;		// add in x start coordinate of text
				tx1 -= limitx;		// fudge to match scaling of text local as well as coordinates

				orgx = toriginx1;
				orgy = toriginy1;
				angle = tangle1;

				int a2 = textdata2[esi] / set8;
				// Glyph y is negated so the letters grow upward on screen.
				ty1 = -divsize(a2);
				ty1 += texty;
				ty1 += limity;


				int a3 = textdata2[esi + 1] & 0x00ff;
				a3 = divsize(a3);
				a3 += textx;
				a3 -= limitx;
				bx = a3;

				int a4 = textdata2[esi + 1] / set8;
				a4 = -divsize(a4);
				a4 += texty;
				a4 += limity;
				cx = a4;

				tx2 = bx;
				ty2 = cx;


				// web test of reverse print collision avoid
				// reverse the tracks using x reflection
				if (thistextflip != 0)
				{
					// hey im not convinced this 'swapping' idea
					// is going to work - but it does!
					// first we do a reflection swap about textcoordx
					tx1 -= orgtextx;
					tx1 = -tx1;
					tx1 += orgtextx;

					tx2 -= orgtextx;
					tx2 = -tx2;
					tx2 += orgtextx;
				}


				// The mirror is applied before any rotation. Then comes a turn about toriginx1 by
				// tangle1, then one about toriginx2 by tangle2; changing this order moves the
				// glyphs.
				funcanglety1tx1();
				funcanglety2tx2();

				orgx = toriginx2;
				orgy = toriginy2;
				angle = tangle2;


				funcanglety1tx1();
				funcanglety2tx2();

				drawline(tx1, ty1, tx2, ty2, thistextwidth, color, e);
				esi += 2;
			}
		}

		// this is actually ... move pointer to futures
		// find next 255 instead of just this one
		// and then jump the renewed pointer forwards by one
		// to point past the 255 encountered
		private int textdatapast255(int ebx)
		{
			while (!(textdata[ebx] == 0x00ff))
				ebx++;
			ebx++;

			return ebx;
		}

		private int abs(int ax)
		{
			if (ax < 0)
				ax = -ax;

			return ax;
		}

		private void square(int dx, int cx, int radius, PaintEventArgs e)
		{
			radius = scalemx(radius) / 2;

			dx = scalemx(dx - middlex) + ClientWidth / 2;
			cx = scalemy(cx - middley) + ClientHeight / 2;

			Color newcolour = Color.White;
			if (hatch != 0)
				newcolour = Color.Red;

			Pen newpen = new Pen(newcolour, radius * 2);
			e.Graphics.DrawLine(newpen, dx - radius, cx, dx + radius, cx);
		}

		private void w1textchar(int inputchar, Brush color, PaintEventArgs e)
		{
			// very similar to textchar, but instead we use
			// 8 width instead of the calculated width
			//  and we call drawlinehatch instead of drawline

			inputchar -= 32;
			if (inputchar < 0 || inputchar > 96)
				return;

			if (inputchar < 0)
				return;

			int esi = inputchar * 32;

			int bx, cx;
			int limitx = 150;
			limitx = divsize(limitx);
			limitx /= 2;
			int limity = 200;
			limity = divsize(limity);
			limity /= 2;

			while (true)
			{
				int a1 = textdata2[esi] & 0x00ff;

				if (a1 == 0x00ff)
					return;	// last track character data read from library


				tx1 = divsize(a1); // ax is letter coordinate 1
				tx1 += textx;		// add in x start coordinate of text
				tx1 -= limitx;		// fudge to match scaling of text local as well as coordinates

				orgx = toriginx1;
				orgy = toriginy1;
				angle = tangle1;

				int a2 = textdata2[esi] / set8;
				ty1 = -divsize(a2);
				ty1 += texty;
				ty1 += limity;


				int a3 = textdata2[esi + 1] & 0x00ff;
				a3 = divsize(a3);
				a3 += textx;
				a3 -= limitx;
				bx = a3;

				int a4 = textdata2[esi + 1] / set8;
				a4 = -divsize(a4);
				a4 += texty;
				a4 += limity;
				cx = a4;

				tx2 = bx;
				ty2 = cx;


				// web test of reverse print collision avoid
				// reverse the tracks using x reflection
				if (thistextflip != 0)
				{
					// hey im not convinced this 'swapping' idea
					// is going to work - but it does!
					// first we do a reflection swap about textcoordx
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

				drawlinehatch(tx1, ty1, tx2, ty2, 8, color, e);
				esi += 2;
			}
		}

		/// <summary>
		/// Scales ax by thistextsize / 200, multiplying first to keep precision, e.g. size 100 and
		/// 150 give 75. Sizes below 8 are raised to 8 in the field itself.
		/// </summary>
		private int divsize(int ax)
		{
			if (thistextsize < 8)
				thistextsize = 8;

			ax *= thistextsize;

			return ax / 200; // ie ax ie text height in non-shifted library units
		}

		// redesigned after pondering 4-bit angle
		// returning to LSB as binary digit 2**0
		// before it set bits 2 and 3 to zero and worked with more than 2 angles
		// when 4-bit code for +skew was given.
		private void funcanglety1tx1()
		{
			angle &= 3;
			if (angle == 0)
				return;

			int t;

			if (angle == 1)
			{
				// 90-rotate about specified x-coords
				tx1 -= orgx;

				tx1 += orgy;
				// y''=tx1+orgy
				t = ty1;
				ty1 = tx1;
				tx1 = t;

				tx1 -= orgy;
				tx1 = -tx1;
				tx1 += orgx;
				// x''=orgx-tx1
			}
			else if (angle == 2)
			{
				// 180 rotate

				// x''=orgx-tx1
				tx1 -= orgx;
				tx1 = -tx1;
				tx1 += orgx;

				// y''=0-ty1+orgy
				ty1 -= orgy;
				ty1 = -ty1;
				ty1 += orgy;

			}
			else if (angle == 3)
			{
				// neg 90 degree rotate

				tx1 -= orgx;
				tx1 = -tx1;
				tx1 += orgy;

				t = ty1;
				ty1 = tx1;
				tx1 = t;

				tx1 -= orgy;

				tx1 += orgx;
			}
		}

		/// <summary>
		/// Same quarter-turn rotation as funcanglety1tx1, applied to (tx2, ty2).
		/// </summary>
		private void funcanglety2tx2()
		{
			angle &= 3;
			if (angle == 0)
				return;

			int t;

			if (angle == 1)
			{
				// 90-rotate about specified x-coords
				tx2 -= orgx;

				tx2 += orgy;
				// y''=tx2+orgy
				t = ty2;
				ty2 = tx2;
				tx2 = t;

				tx2 -= orgy;
				tx2 = -tx2;
				tx2 += orgx;
				// x''=orgx-tx2
			}
			else if (angle == 2)
			{
				// 180 rotate

				// x''=orgx-tx2
				tx2 -= orgx;
				tx2 = -tx2;
				tx2 += orgx;

				// y''=0-ty2+orgy
				ty2 -= orgy;
				ty2 = -ty2;
				ty2 += orgy;

			}
			else if (angle == 3)
			{
				// neg 90 degree rotate

				tx2 -= orgx;
				tx2 = -tx2;
				tx2 += orgy;

				t = ty2;
				ty2 = tx2;
				tx2 = t;

				tx2 -= orgy;

				tx2 += orgx;
			}
		}

		/// <summary>
		/// Returns 1 when an entry's name, read from offset 8 up to 0x00ff, equals schemnamebuff,
		/// leaving lastschemdi at that entry. Otherwise it returns 0, with lastschemdi at the last
		/// entry walked.
		/// </summary>
		private int schem_name_existq()
		{
			int esi = 1;

			int di;
			int ax;

			while (slibrary[esi] != 0x0000ffff)
			{
				lastschemdi = esi;
				di = esi;
				di += 8;
				string SCHEMXBUFF = "";


				while (slibrary[di] != 0x00ff)
				{
					SCHEMXBUFF += ((char)slibrary[di]).ToString();
					di++;
				}


				int ax1 = 1;
				if (schemnamebuff == SCHEMXBUFF)
				{
					ax1 = 0;
				}


				ax = ax1;
				if (ax == 0)
					return 1;

				esi = fulldioverschem(esi);
			}

			return 0;
		}

		// Method of
		// int dioversubschem(int di)
		// which moves pointer di past the subschem information
		// and positions it at the next subschem or end of all subschems.
		private int dioversubschem(int di)
		{
			// Sections after the name, each ended by 65535: 4-word groups each ending in reset0;
			// 6-word items each followed by a 255-ended string; 6-word items; 10-word items each
			// with a 255-ended string; single words; 3-word items. One more word is skipped after
			// the last.
			di += 8;	// 8 bytes header info about schematic
			di = slibrarypast255(di);

			// locate next 1 in code, we are past the symbol and schematic name
			while (slibrary[di] != 65535)
			{
				while (slibrary[di] != reset0)
					di += 4;

				di++;
			}
			di++;

			for (; slibrary[di] != 65535; di = slibrarypast255(di))
			{
				di += 6;
			}
			di++;

			while (slibrary[di] != 65535)
				di += 6;
			di++;



			for (; slibrary[di] != 65535; di = slibrarypast255(di))
			{
				di += 10;
			}
			di++;

			while (slibrary[di] != 65535)
				di++;
			di++;

			while (slibrary[di] != 65535)
				di += 3;
			di += 1;
			di++;

			return di;
		}



		private int symboldatapast255(int ebx)
		{
			while (!(symboldata[ebx] == 0x00ff))
				ebx++;
			ebx++;

			return ebx;
		}

		/// <summary>
		/// Looks for a pin at (netx, nety): each pin's offset from the schematic start is mirrored,
		/// then rotated by the symbol angle, then moved to the symbol start. A hit stores the pin
		/// number from word +6 and returns 1.
		/// </summary>
		private int netonesymbol(int netx, int nety)
		{
			lastbx2 = lastbx;

			int esi = lastbx + 12;

			schemnamebuff = "";
			while (symboldata[esi] != 0x00ff)
			{
				schemnamebuff += ((char)symboldata[esi]).ToString();
				esi++;
			}

			// ASIDE LoadSchemLibrary() has been successully called already so this should never come into play should it?
			if (schem_name_existq() == 0)
			{
				System.Windows.Forms.MessageBox.Show("Fatal error reading internal library.", "Netonesymbol.");
				System.Windows.Forms.Application.Exit();
			}



			do
			{
				esi = lastbx2;

				SYMBOLSTARTX = symboldata[esi];
				SYMBOLSTARTY = symboldata[esi + 1];
				SYMBOLANGLE = (symboldata[esi + 2] & 0x0003);
				symbolmirroredx = (symboldata[esi + 2] & 0x0008);
				symbolmirroredy = (symboldata[esi + 2] & 0x0010);


				// esi now pointing at schem track start 100,100
				esi = lastschemdi;
				SCHEMSTARTX = slibrary[esi];
				SCHEMSTARTY = slibrary[esi + 1];


				esi += 8;

				esi = slibrarypast255(esi);
				esi = slibrarypast65535(esi);

				// pointing past schematic name, and once past the track list, and to the
				// symbol filename by itself...
				for (; slibrary[esi] != 65535; esi = slibrarypast255(esi))
				{
					esi += 6;
				}
				esi++;

				// skip 255 x 2..
				while (slibrary[esi] != 65535)
					esi += 6;

				esi++;



				int ax;
				while (true)
				{
					// for each branch symbol in the library, see if that symbol hit its network
					if (slibrary[esi] == 65535)
					{
						ax = 0;
						break;
					}

					// SCHEM

					tx1 = slibrary[esi] - SCHEMSTARTX;
					ty1 = slibrary[esi + 1] - SCHEMSTARTY;

					// SYMBOL

					if (symbolmirroredx != 0)
						tx1 = -tx1;

					if (symbolmirroredy != 0)
						ty1 = -ty1;



					angle = SYMBOLANGLE;
					simplefuncanglety1tx1();

					tx1 += SYMBOLSTARTX;
					ty1 += SYMBOLSTARTY;

					if (tx1 == netx)
					{
						if (ty1 == nety)
						{
							ax = 1;
							hit2pinnumber = slibrary[esi + 6];
							return ax;
						}
					}

					esi += 10;
					esi = slibrarypast255(esi);
				}

				// so now we know the symbols name
				// check lastschemnamebuff for match with
				// rest of the file...

				lastschemdi = dioversubschem(lastschemdi);

				lastbx2 = dioversubsymbol(lastbx2);
			}
			while (symboldata[lastbx2 - 1] != reset0);

			return 0;
		}

		// moves the pointed to the end of a 'library structure'
		private int fulldioverschem(int di)
		{

			// One sub-schematic per pass, as in dioversubschem. The loop repeats while the extra
			// word skipped at the end equals reset1.
			do
			{
				di += 8;
				di = slibrarypast255(di);

				// locate next 1 in code, we are past the symbol and schematic name
				while (slibrary[di] != 65535)
				{
					while (slibrary[di] != reset0)
						di += 4;

					di++;
				}
				di++;

				for (; slibrary[di] != 65535; di = slibrarypast255(di))
				{
					di += 6;
				}
				di++;

				while (slibrary[di] != 65535)
					di += 6;
				di++;


				for (; slibrary[di] != 65535; di = slibrarypast255(di))
				{
					di += 10;
				}
				di++;

				while (slibrary[di] != 65535)
					di++;
				di++;

				while (slibrary[di] != 65535)
					di += 3;
				di += 1;
				di++;
			}
			while (slibrary[di - 1] == reset1);



			return di; // schem header information structure (not ending 0000ffff) is at fpos di now.
		}
	}
}
