/*
 * Builds a grid occupancy matrix for autorouting and grows a route through it. Symbol records,
 * existing track segments and vias are stamped into the matrix, and a route is then stepped
 * between two grid-aligned ends. Each matrix cell is two 64-bit words, with one bit for each of
 * layers 1 to 127; setting both words to all ones blocks the cell on every layer. route1_2 and
 * route3_4 move routex and routey one matrixres step at a time toward finalx and finaly, and
 * record each move with ROUTEADDSEG_2. Much state passes between methods through fields such as
 * tx1, ty1, tx2, ty2, layer, autocompradius and the symbol placement values, so call order
 * matters. opttrackclick separately prunes and optimises the points of the current track.
 */
using System;
using System.Windows.Forms;

namespace britefen
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Stamps one symbol's tracks and pads into the matrix. The record at symboldata[lastbx]
		/// holds the board start in words 0 and 1, a flip flag in bit 0x800 of word 2, a pad layer
		/// override in word 9, the angle in word 10, and a 255-terminated name from word 12. That
		/// name selects the slibrary record at lastschemdi. This record supplies the library
		/// origin, the tracks, a skipped list of 6-word entries each followed by a string, and then
		/// 6-word pads; each list ends in 65535.
		/// </summary>
		private void drawonemsymbol_2()
		{
			int index = lastbx;
			SYMBOLSTARTX = symboldata[index];
			SYMBOLSTARTY = symboldata[index + 1];
			SYMBOLANGLE = symboldata[index + 10];
			overridepinpadlayer = symboldata[index + 9];
			SYMBOLFLIPPEDq = 0;
			if ((symboldata[index + 2] & 0x800) != 0)
			{
				SYMBOLFLIPPEDq = 1;
			}
			index += 12;
			schemnamebuff = "";
			while (symboldata[index] != 255)
			{
				schemnamebuff += ((char)symboldata[index]).ToString();
				index++;
			}
			if (schem_name_existq() == 0)
			{
				MessageBox.Show("Fatal error at DRAWONEMSYMBOL_2");
				Application.Exit();
			}
			index = lastschemdi;
			SCHEMSTARTX = slibrary[index];
			SCHEMSTARTy = slibrary[index + 1];
			// Words 0 and 1 are the library origin; after 8 header words, slibrarypast255 steps
			// over the name.
			index += 8;
			index = slibrarypast255(index);
			index = drawsymboltracks_2(index);
			while (slibrary[index] != 65535)
			{
				index += 6;
				index = slibrarypast255(index);
			}
			// Steps over the 65535 that ends the skipped entries, landing on the first pad.
			index++;
			while (slibrary[index] != 65535)
			{
				int padx = slibrary[index];
				int pady = slibrary[index + 1];
				// Pad words are x, y, layer in the low byte of word 2, drill in word 3, and sizes
				// in words 4 and 5. At 90 or 270 degrees the sizes swap so smdx stays along board
				// x; for example, 270/90 = 3.
				autocompradius = slibrary[index + 4];
				smdx = slibrary[index + 4];
				smdy = slibrary[index + 5];
				int quadrant = SYMBOLANGLE / 90;
				if (quadrant == 1 || quadrant == 3)
				{
					smdx = slibrary[index + 5];
					smdy = slibrary[index + 4];
				}
				sdrawsimplepad_2(padx, pady, index);
				index += 6;
			}
		}
		/// <summary>
		/// Stamps one track: vias first, then each segment between consecutive 9-word points after
		/// the 16-word header. A segment takes its layer from the low byte of the end point's word
		/// 2, and autocompradius from half of that point's word 6. Layer 0 segments are skipped.
		/// Returns the index of the last point, the one followed by 65534.
		/// </summary>
		private int matrixonetrack_2(int si)
		{
			trackvias_2(si);
			si += 16;
			while (true)
			{
				tx1 = trackdata[si];
				ty1 = trackdata[si + 1];
				tx2 = trackdata[si + 9];
				ty2 = trackdata[si + 9 + 1];
				int segmentlayer = trackdata[si + 9 + 2] & 0xFF;
				if (segmentlayer != 0)
				{
					layer = segmentlayer;
					autocompradius = trackdata[si + 9 + 6] / 2;
					matrixtrackseg_2();
				}
				si += 9;
				if (trackdata[si + 9] == 65534)
				{
					break;
				}
			}
			return si;
		}
		/// <summary>
		/// Takes the route ends from the point at route1si and the point 9 words later, snapping
		/// both to the grid. routemaxadd keeps the end point's index; the routers later write layer
		/// and width there.
		/// </summary>
		private void initdir()
		{
			int start = route1si;
			routemaxadd = start + 9;
			routex = alignwithgrid(trackdata[start]);
			routey = alignwithgrid(trackdata[start + 1]);
			finalx = alignwithgrid(trackdata[start + 9]);
			finaly = alignwithgrid(trackdata[start + 9 + 1]);
		}
		/// <summary>
		/// Routes x first. Phase one steps along x until within 150 units of finalx; a blocked step
		/// tries nigellayer, unless MINIMISEVIASq is set, and then voidsigny. Phase two closes y,
		/// and phase three closes x down to one grid step. A phase that cannot move calls
		/// MAKESEGLAYER0_2 and RUBBERSEG_2 and returns 0. Passing all three phases writes layer and
		/// width into the end record and returns 1.
		/// </summary>
		private int route1_2()
		{
			while (true)
			{
				// With matrixres 50 this leaves at most 3 grid steps (150 units); with 100, at
				// most one.
				int distance = abs(routex - finalx);
				if (distance < 151)
				{
					break;
				}
				if (routediffx_2() != 0)
				{
					continue;
				}
				if (MINIMISEVIASq != 0)
				{
					if (voidsigny() != 0)
					{
						continue;
					}
				}
				else if (nigellayer() != 0 || voidsigny() != 0)
				{
					continue;
				}
				MAKESEGLAYER0_2();
				RUBBERSEG_2();
				return 0;
			}
			// Each y step may first switch to the end layer. routediffx_2 is also tried, so a
			// blocked y step can still make progress in x.
			while (cxleft() != 0)
			{
				SORTendlayer();
				if (routediffy_2() == 0 && routediffx_2() == 0 && nigellayer() == 0)
				{
					MAKESEGLAYER0_2();
					RUBBERSEG_2();
					return 0;
				}
			}
			while (dxleft() > 1)
			{
				SORTendlayer();
				if (routediffx_2() == 0)
				{
					MAKESEGLAYER0_2();
					RUBBERSEG_2();
					return 0;
				}
			}
			// Word 2 of the end record gets the route layer, words 6 and 8 get the width, and word
			// 7 gets half the width.
			int segment = routemaxadd;
			trackdata[segment + 2] = layer;
			trackdata[segment + 6] = getwidth;
			trackdata[segment + 7] = getwidth / 2;
			trackdata[segment + 8] = getwidth;
			return 1;
		}
		/// <summary>
		/// Mirror of route1_2 with y first. Phase one closes y, using dcnigellayer or voidsignx
		/// when a step is blocked. Phase two runs while x steps remain, and phase three closes y
		/// down to one grid step. Here the distance test uses cxleft() times matrixres rather than
		/// the raw difference.
		/// </summary>
		private int route3_4()
		{
			while (true)
			{
				int distance = cxleft() * matrixres;
				if (distance < 151)
				{
					break;
				}
				if (routediffy_2() != 0)
				{
					continue;
				}
				if ((MINIMISEVIASq & 1) != 0)
				{
					if (dcnigellayer() != 0 || voidsignx() != 0)
					{
						continue;
					}
				}
				else if (voidsignx() != 0)
				{
					continue;
				}
				RUBBERSEG_2();
				MAKESEGLAYER0_2();
				return 0;
			}
			while (dxleft() != 0)
			{
				SORTendlayer();
				if (routediffx_2() == 0 && routediffy_2() == 0 && dcnigellayer() == 0)
				{
					RUBBERSEG_2();
					MAKESEGLAYER0_2();
					return 0;
				}
			}
			while (cxleft() > 1)
			{
				SORTendlayer();
				if (routediffy_2() == 0)
				{
					RUBBERSEG_2();
					MAKESEGLAYER0_2();
					return 0;
				}
			}
			trackdata[routemaxadd + 2] = layer;
			trackdata[routemaxadd + 6] = getwidth;
			trackdata[routemaxadd + 7] = getwidth / 2;
			trackdata[routemaxadd + 8] = getwidth;
			return 1;
		}
		/// <summary>
		/// Draws each symbol track until the 65535 that ends the list, and returns the index just
		/// past it.
		/// </summary>
		private int drawsymboltracks_2(int di)
		{
			while (slibrary[di] != 65535)
			{
				di = drawsymboltrack_2(di);
			}
			return di + 1;
		}
		/// <summary>
		/// Moves a pad from library to board coordinates in four steps: subtract the library
		/// origin, negate x through NEGDXIFSFLIPPED, rotate about 0,0 by the symbol angle, then add
		/// the symbol start. A pad lying exactly on the route's start or end is left unmarked,
		/// keeping that cell open.
		/// </summary>
		private void sdrawsimplepad_2(int dx, int cx, int di)
		{
			dx -= SCHEMSTARTX;
			cx -= SCHEMSTARTy;
			dx = NEGDXIFSFLIPPED(dx);
			angle = SYMBOLANGLE;
			tx1 = dx;
			ty1 = cx;
			orgx = 0;
			orgy = 0;
			textcharrotatetx1ty1(angle);
			tx1 += SYMBOLSTARTX;
			ty1 += SYMBOLSTARTY;
			if (dxcxseq(tx1, ty1) != 0)
			{
				return;
			}
			int padlayer = slibrary[di + 2] & 0xFF;
			// The override replaces the pad layer unless the pad is on 128, which stays an
			// all-layer pad.
			if (overridepinpadlayer > 0 && padlayer != 128)
			{
				padlayer = overridepinpadlayer;
			}
			int drill = slibrary[di + 3];
			// Layer-128 and drilled pads block every layer; any other pad marks only its own
			// layer, sized by smdx and smdy.
			if (padlayer == 128 || drill != 0)
			{
				allmatrixdxcx_2(tx1, ty1);
				return;
			}
			layer = padlayer;
			fillsmd(tx1, ty1);
		}
		/// <summary>
		/// Puts a via wherever consecutive points change layer. Checking starts at the second point
		/// (16 header words plus one 9-word point) and stops when the next point is 65534. The via
		/// blocks all layers at the earlier point, using autocompradius from that point's word 8.
		/// </summary>
		private void trackvias_2(int si)
		{
			si = si + 16 + 9;
			while (true)
			{
				if (trackdata[si + 9] == 65534)
				{
					break;
				}
				int firstlayer = trackdata[si + 2] & 0xFF;
				int secondlayer = trackdata[si + 9 + 2] & 0xFF;
				if (secondlayer != firstlayer)
				{
					int viax = trackdata[si];
					int viay = trackdata[si + 1];
					autocompradius = trackdata[si + 8];
					allmatrixdxcx_2(viax, viay);
				}
				si += 9;
			}
		}
		private void matrixtrackseg_2()
		{
			if (layer != 0)
			{
				zxdraw2();
			}
		}
		/// <summary>
		/// Rounds to a multiple of matrixres. At 50, 1276 becomes 1300 and 1275 becomes 1250; at
		/// 100, 1350 becomes 1400 and 1349 becomes 1300. Any other resolution returns ax unchanged.
		/// </summary>
		private int alignwithgrid(int ax)
		{
			int remainder = ax % matrixres;
			if (matrixres == 50)
			{
				if (remainder > 25)
				{
					ax = (ax / matrixres + 1) * matrixres;
				}
				else
				{
					ax = ax / matrixres * matrixres;
				}
			}
			if (matrixres == 100)
			{
				if (remainder > 49)
				{
					ax = (ax / matrixres + 1) * matrixres;
				}
				else
				{
					ax = ax / matrixres * matrixres;
				}
			}
			return ax;
		}
		/// <summary>
		/// Steps routex one grid step toward finalx when dxcxmatrixposfree reports the cell free,
		/// adds the segment and returns 1. Returns 0 without moving when routex already equals
		/// finalx or the cell is taken.
		/// </summary>
		private int routediffx_2()
		{
			if (routex == finalx)
			{
				return 0;
			}
			int newx;
			int newy;
			if (routex > finalx)
			{
				newx = routex - matrixres;
				newy = routey;
				if (dxcxmatrixposfree(newx, newy) == 0)
				{
					return 0;
				}
				routex = newx;
				ROUTEADDSEG_2();
			}
			else
			{
				newx = routex + matrixres;
				newy = routey;
				if (dxcxmatrixposfree(newx, newy) == 0)
				{
					return 0;
				}
				routex = newx;
				ROUTEADDSEG_2();
			}
			return 1;
		}
		/// <summary>
		/// Searches along column routex in two directions at once, upward with NEWPOS1y growing and
		/// downward with NEWPOS2y shrinking. The goal is a free cell from which an x step toward
		/// finalx is free. Bits 1 and 2 mark a side as blocked, and bits 4 and 8 mark a side as
		/// found. A side keeps moving until one of its bits is set.
		/// </summary>
		private int zvoidsigny()
		{
			int result;
			VOIDFLAGS = 0;
			NEWPOS1y = routey;
			NEWPOS2y = routey;
			while (true)
			{
				int x;
				if ((VOIDFLAGS & 1) == 0)
				{
					x = routex;
					if (dxcxmatrixposfree(x, NEWPOS1y) == 0)
					{
						VOIDFLAGS |= 1;
					}
					else if (dxcxcaniroutediffx_2(x, NEWPOS1y) != 0)
					{
						VOIDFLAGS |= 4;
					}
					else
					{
						NEWPOS1y += matrixres;
					}
				}
				if ((VOIDFLAGS & 2) == 0)
				{
					x = routex;
					if (dxcxmatrixposfree(x, NEWPOS2y) == 0)
					{
						VOIDFLAGS |= 2;
					}
					else if (dxcxcaniroutediffx_2(x, NEWPOS2y) != 0)
					{
						VOIDFLAGS |= 8;
					}
					else
					{
						NEWPOS2y -= matrixres;
					}
				}
				if (VOIDFLAGS == 0 || VOIDFLAGS == 1 || VOIDFLAGS == 2)
				{
					continue;
				}
				// Both sides are blocked, so there is no detour.
				if (VOIDFLAGS == 3)
				{
					result = 0;
				}
				else if (VOIDFLAGS == 4)
				{
					// Only the upper side has found a cell. While its cost is not below the lower
					// side's, the lower side keeps searching. Example: with routey 1000 and finaly
					// 2000, NEWPOS1y 1200 costs 800+200=1000 and NEWPOS2y 900 costs 1100+100=1200,
					// so the upper cell is taken.
					decidey();
					if (decidesi >= decidedi)
					{
						continue;
					}
					routey = NEWPOS1y;
					ROUTEADDSEG_2();
					result = 1;
				}
				else if (VOIDFLAGS == 6)
				{
					routey = NEWPOS1y;
					ROUTEADDSEG_2();
					result = 1;
				}
				else if (VOIDFLAGS == 8)
				{
					// The lower side has found a cell while the upper side still searches;
					// searching continues while the upper side is cheaper.
					decidey();
					if (decidesi < decidedi)
					{
						continue;
					}
					routey = NEWPOS2y;
					ROUTEADDSEG_2();
					result = 1;
				}
				else if (VOIDFLAGS == 9)
				{
					routey = NEWPOS2y;
					ROUTEADDSEG_2();
					result = 1;
				}
				else if (VOIDFLAGS == 12)
				{
					// Both sides found a cell; the cheaper one wins, and a tie goes to NEWPOS2y.
					decidey();
					if (decidesi < decidedi)
					{
						routey = NEWPOS1y;
					}
					else
					{
						routey = NEWPOS2y;
					}
					ROUTEADDSEG_2();
					result = 1;
				}
				else
				{
					// Any other mix of flags shows a fatal message, requests exit and returns 0.
					MessageBox.Show("Fatal error at voids");
					Application.Exit();
					result = 0;
				}
				break;
			}
			return result;
		}
		/// <summary>
		/// Only acts when MINIMISEVIASq is 0 and a via is allowed here. Cycles through layers with
		/// GET_AUTONEXTLAYER, trying an x step on each. Returns 1 with layer left at the layer that
		/// worked. Returns 0 once the cycle is back to the start layer, with layer restored.
		/// </summary>
		private int nigellayer()
		{
			if (MINIMISEVIASq != 0)
			{
				return 0;
			}
			int x = routex;
			int y = routey;
			if (dxcxviamatrixposfree(x, y) == 0)
			{
				return 0;
			}
			yorglayer = layer;
			while (true)
			{
				layer = GET_AUTONEXTLAYER();
				if (layer == yorglayer)
				{
					break;
				}
				if (routediffx_2() != 0)
				{
					return 1;
				}
			}
			return 0;
		}
		/// <summary>
		/// The remaining y distance, passed through divres; route3_4 multiplies the result by
		/// matrixres before comparing it with 151.
		/// </summary>
		private int cxleft()
		{
			int distance = abs(routey - finaly);
			return divres(distance);
		}
		private int dxleft()
		{
			int distance = abs(routex - finalx);
			return divres(distance);
		}
		/// <summary>
		/// Switches to endlayer once the route is at least 100 units from its start and the current
		/// cell is empty on every layer. Nothing changes when endlayer is 128 or already equals
		/// layer.
		/// </summary>
		private void SORTendlayer()
		{
			if (endlayer != 128 && endlayer != layer)
			{
				int distance = doublehypot(routex - routestartx, routey - routestarty);
				if (distance >= 100 && vdxcxmatrixposfree(routex, routey) != 0)
				{
					layer = endlayer;
				}
			}
		}
		private int routediffy_2()
		{
			if (routey == finaly)
			{
				return 0;
			}
			int newx;
			int newy;
			if (routey > finaly)
			{
				newx = routex;
				newy = routey - matrixres;
				if (dxcxmatrixposfree(newx, newy) == 0)
				{
					return 0;
				}
				routey = newy;
				ROUTEADDSEG_2();
			}
			else
			{
				newx = routex;
				newy = routey + matrixres;
				if (dxcxmatrixposfree(newx, newy) == 0)
				{
					return 0;
				}
				routey = newy;
				ROUTEADDSEG_2();
			}
			return 1;
		}
		/// <summary>
		/// Mirror of zvoidsigny along row routey: newpos1x moves right and NEWPOS2X moves left.
		/// Each stops on a blocked cell or on one from which a y step toward finaly is free. Flag
		/// handling and tie rules match zvoidsigny, with costs from decidex.
		/// </summary>
		private int zvoidsignx()
		{
			int result;
			VOIDFLAGS = 0;
			newpos1x = routex;
			NEWPOS2X = routex;
			while (true)
			{
				int x;
				if ((VOIDFLAGS & 1) == 0)
				{
					x = newpos1x;
					if (dxcxmatrixposfree(x, routey) == 0)
					{
						VOIDFLAGS |= 1;
					}
					else if (dxcxcaniroutediffy_2(x, routey) != 0)
					{
						VOIDFLAGS |= 4;
					}
					else
					{
						newpos1x += matrixres;
					}
				}
				if ((VOIDFLAGS & 2) == 0)
				{
					x = NEWPOS2X;
					if (dxcxmatrixposfree(x, routey) == 0)
					{
						VOIDFLAGS |= 2;
					}
					else if (dxcxcaniroutediffy_2(x, routey) != 0)
					{
						VOIDFLAGS |= 8;
					}
					else
					{
						NEWPOS2X -= matrixres;
					}
				}
				if (VOIDFLAGS == 0 || VOIDFLAGS == 2 || VOIDFLAGS == 1)
				{
					continue;
				}
				if (VOIDFLAGS == 3)
				{
					result = 0;
				}
				else if (VOIDFLAGS == 4)
				{
					decidex();
					if (decidesi >= decidedi)
					{
						continue;
					}
					routex = newpos1x;
					ROUTEADDSEG_2();
					result = 1;
				}
				else if (VOIDFLAGS == 6)
				{
					routex = newpos1x;
					ROUTEADDSEG_2();
					result = 1;
				}
				else if (VOIDFLAGS == 8)
				{
					decidex();
					if (decidesi < decidedi)
					{
						continue;
					}
					routex = NEWPOS2X;
					ROUTEADDSEG_2();
					result = 1;
				}
				else if (VOIDFLAGS == 9)
				{
					routex = NEWPOS2X;
					ROUTEADDSEG_2();
					result = 1;
				}
				else if (VOIDFLAGS == 12)
				{
					decidex();
					if (decidesi < decidedi)
					{
						routex = newpos1x;
					}
					else
					{
						routex = NEWPOS2X;
					}
					ROUTEADDSEG_2();
					result = 1;
				}
				else
				{
					MessageBox.Show("Fatal error at voids");
					Application.Exit();
					result = 0;
				}
				break;
			}
			return result;
		}
		/// <summary>
		/// Same as nigellayer, but tries a y step on each layer.
		/// </summary>
		private int dcnigellayer()
		{
			if (MINIMISEVIASq != 0)
			{
				return 0;
			}
			int x = routex;
			int y = routey;
			if (dxcxviamatrixposfree(x, y) == 0)
			{
				return 0;
			}
			yorglayer = layer;
			while (true)
			{
				layer = GET_AUTONEXTLAYER();
				if (layer == yorglayer)
				{
					return 0;
				}
				if (routediffy_2() != 0)
				{
					return 1;
				}
			}
		}
		/// <summary>
		/// Handles one symbol track made of 4-word points: x, y, layer in the low byte of word 2,
		/// and width in word 3, ending at 65534. Each segment runs from the previous point to the
		/// current one; both ends are moved to board coordinates as pads are, and the segment takes
		/// the current point's layer and width. Segments touching the route's start or end, or on
		/// layer 0, are not marked. Returns the index past the 65534.
		/// </summary>
		private int drawsymboltrack_2(int di)
		{
			di += 4;
			while (true)
			{
				layer = slibrary[di + 2] & 0xFF;
				int dx = slibrary[di - 4];
				int dy = slibrary[di - 4 + 1];
				dx -= SCHEMSTARTX;
				dy -= SCHEMSTARTy;
				dx = NEGDXIFSFLIPPED(dx);
				orgx = 0;
				orgy = 0;
				tx1 = dx;
				ty1 = dy;
				angle = SYMBOLANGLE;
				textcharrotatetx1ty1(angle);
				tx1 += SYMBOLSTARTX;
				ty1 += SYMBOLSTARTY;
				dx = slibrary[di] - SCHEMSTARTX;
				dy = slibrary[di + 1] - SCHEMSTARTy;
				dx = NEGDXIFSFLIPPED(dx);
				orgx = 0;
				orgy = 0;
				angle = SYMBOLANGLE;
				tx2 = dx;
				ty2 = dy;
				textcharrotatetx2ty2(angle);
				tx2 += SYMBOLSTARTX;
				ty2 += SYMBOLSTARTY;
				if (dxcxseq(tx1, ty1) == 0 && dxcxseq(tx2, ty2) == 0 && (slibrary[di + 2] & 0xFF) != 0)
				{
					autocompradius = slibrary[di + 3];
					matrixtrackseg_2();
				}
				di += 4;
				if (slibrary[di] == 65534)
				{
					break;
				}
			}
			return di + 1;
		}
		private int dxcxseq(int dx, int cx)
		{
			int result;
			if (dx == routestartx && cx == routestarty)
			{
				result = 1;
			}
			else if (dx == ROUTEENDX && cx == ROUTEENDY)
			{
				result = 1;
			}
			else
			{
				result = 0;
			}
			return result;
		}
		/// <summary>
		/// Blocks the cell on all layers. If half of autocompradius plus allclearance plus half of
		/// getwidth exceeds one grid step, the 8 neighbours are blocked too. Example at 50: radius
		/// 60, clearance 10 and width 20 give 30+10+10 = 50, which is not over 50, so only the
		/// centre is blocked.
		/// </summary>
		private void allmatrixdxcx_2(int dx, int cx)
		{
			allmatrixdxcx(dx, cx);
			if (matrixres == 100 && autocompradius / 2 + allclearance + getwidth / 2 > 100)
			{
				allmatrixdxcx(dx + matrixres, cx);
				allmatrixdxcx(dx - matrixres, cx);
				allmatrixdxcx(dx, cx + matrixres);
				allmatrixdxcx(dx, cx - matrixres);
				allmatrixdxcx(dx + matrixres, cx + matrixres);
				allmatrixdxcx(dx + matrixres, cx - matrixres);
				allmatrixdxcx(dx - matrixres, cx + matrixres);
				allmatrixdxcx(dx - matrixres, cx - matrixres);
			}
			if (matrixres == 50 && autocompradius / 2 + allclearance + getwidth / 2 > 50)
			{
				allmatrixdxcx(dx + matrixres, cx);
				allmatrixdxcx(dx - matrixres, cx);
				allmatrixdxcx(dx, cx + matrixres);
				allmatrixdxcx(dx, cx - matrixres);
				allmatrixdxcx(dx + matrixres, cx + matrixres);
				allmatrixdxcx(dx + matrixres, cx - matrixres);
				allmatrixdxcx(dx - matrixres, cx + matrixres);
				allmatrixdxcx(dx - matrixres, cx - matrixres);
			}
		}
		/// <summary>
		/// Marks an SMD pad on the current layer at its centre. A size over one grid step in x also
		/// marks the cells to its left and right; in y, the cells above and below. At resolutions
		/// other than 50 and 100 nothing is marked.
		/// </summary>
		private void fillsmd(int tx1, int ty1)
		{
			if (matrixres == 100)
			{
				if (smdx < 100)
				{
					matrixdxcx(tx1, ty1);
				}
				if (smdx > 100)
				{
					matrixdxcx(tx1, ty1);
					matrixdxcx(tx1 + matrixres, ty1);
					matrixdxcx(tx1 - matrixres, ty1);
				}
				if (smdy < 100)
				{
					matrixdxcx(tx1, ty1);
				}
				if (smdy > 100)
				{
					matrixdxcx(tx1, ty1);
					matrixdxcx(tx1, ty1 + matrixres);
					matrixdxcx(tx1, ty1 - matrixres);
				}
			}
			if (matrixres == 50)
			{
				if (smdx < 50)
				{
					matrixdxcx(tx1, ty1);
				}
				if (smdx > 50)
				{
					matrixdxcx(tx1, ty1);
					matrixdxcx(tx1 + matrixres, ty1);
					matrixdxcx(tx1 - matrixres, ty1);
				}
				if (smdy < 50)
				{
					matrixdxcx(tx1, ty1);
				}
				if (smdy > 50)
				{
					matrixdxcx(tx1, ty1);
					matrixdxcx(tx1, ty1 + matrixres);
					matrixdxcx(tx1, ty1 - matrixres);
				}
			}
		}
		/// <summary>
		/// Returns 1 when a step from (dx,cx) toward finalx lands on a free cell. Returns 0 when dx
		/// equals finalx or that cell is taken.
		/// </summary>
		private int dxcxcaniroutediffx_2(int dx, int cx)
		{
			if (dx == finalx)
			{
				return 0;
			}
			if (dx < finalx)
			{
				dx += matrixres;
				if (dxcxmatrixposfree(dx, cx) == 0)
				{
					return 0;
				}
			}
			else
			{
				dx -= matrixres;
				if (dxcxmatrixposfree(dx, cx) == 0)
				{
					return 0;
				}
			}
			return 1;
		}
		/// <summary>
		/// Cost of each x detour: the distance from routex out to the candidate plus the distance
		/// from there to finalx.
		/// </summary>
		private void decidex()
		{
			decidesi = abs(finalx - newpos1x) + abs(routex - newpos1x);
			decidedi = abs(finalx - NEWPOS2X) + abs(routex - NEWPOS2X);
		}
		private void decidey()
		{
			decidesi = abs(finaly - NEWPOS1y) + abs(routey - NEWPOS1y);
			decidedi = abs(finaly - NEWPOS2y) + abs(routey - NEWPOS2y);
		}
		/// <summary>
		/// Walks from (tx1,ty1) to (tx2,ty2) one unit at a time along the longer axis, carrying the
		/// shorter axis whenever the error reaches the major delta. Both ends are marked, then
		/// every matrixres-th unit along the way. Example at 50 from y 0 to 200: marks 0 and 200,
		/// plus 49, 99, 149 and 199. A zero-length line marks nothing.
		/// </summary>
		private void zxdraw2()
		{
			int error = 0;
			int y = ty1;
			int x = tx1;
			if (x == tx2 && y == ty2)
			{
				return;
			}
			int deltax = abs(x - tx2);
			int deltay = abs(y - ty2);
			int stepx = 1;
			if (x >= tx2)
			{
				stepx = -1;
			}
			int stepy = 1;
			if (y >= ty2)
			{
				stepy = -1;
			}
			matrixdxcx_2(tx1, ty1);
			matrixdxcx_2(tx2, ty2);
			int count;
			if (deltax < deltay)
			{
				if (stepx == 1)
				{
					count = deltay + 1;
					rescount = matrixres;
					while (true)
					{
						rescount--;
						if (rescount == 0)
						{
							matrixdxcx_2(x, y);
							rescount = matrixres;
						}
						y += stepy;
						error += deltax;
						if (error >= deltay)
						{
							error -= deltay;
							x++;
						}
						count--;
						if (count == 0)
						{
							break;
						}
					}
					return;
				}
				count = deltay + 1;
				rescount = matrixres;
				while (true)
				{
					rescount--;
					if (rescount == 0)
					{
						matrixdxcx_2(x, y);
						rescount = matrixres;
					}
					y += stepy;
					error += deltax;
					if (error >= deltay)
					{
						error -= deltay;
						x--;
					}
					count--;
					if (count == 0)
					{
						break;
					}
				}
			}
			else
			{
				if (stepy == 1)
				{
					count = deltax + 1;
					rescount = matrixres;
					while (true)
					{
						rescount--;
						if (rescount == 0)
						{
							matrixdxcx_2(x, y);
							rescount = matrixres;
						}
						x += stepx;
						error += deltay;
						if (error >= deltax)
						{
							error -= deltax;
							y++;
						}
						count--;
						if (count == 0)
						{
							break;
						}
					}
					return;
				}
				count = deltax + 1;
				rescount = matrixres;
				while (true)
				{
					rescount--;
					if (rescount == 0)
					{
						matrixdxcx_2(x, y);
						rescount = matrixres;
					}
					x += stepx;
					error += deltay;
					if (error >= deltax)
					{
						error -= deltax;
						y--;
					}
					count--;
					if (count == 0)
					{
						break;
					}
				}
			}
		}
		/// <summary>
		/// A via is allowed only at least 100 units from both the route start and the route end,
		/// and on a cell empty on every layer.
		/// </summary>
		private int dxcxviamatrixposfree(int dx, int cx)
		{
			int offx = dx - routestartx;
			int offy = cx - routestarty;
			int distance = doublehypot(offx, offy);
			if (distance < 100)
			{
				return 0;
			}
			offx = dx - ROUTEENDX;
			offy = cx - ROUTEENDY;
			distance = doublehypot(offx, offy);
			if (distance < 100)
			{
				return 0;
			}
			if (vdxcxmatrixposfree(dx, cx) == 0)
			{
				return 0;
			}
			return 1;
		}
		/// <summary>
		/// Coordinates outside 5000..55000 count as blocked. The cell's two words sit at twice
		/// matrixesi; the cell is free only if neither word has any layer bit set.
		/// </summary>
		private int vdxcxmatrixposfree(int dx, int cx)
		{
			if (cx < 5000 || cx > 55000 || dx < 5000 || dx > 55000)
			{
				return 0;
			}
			dx = divres(dx - LOWERLIMIT);
			cx = divres(cx - LOWERLIMIT);
			int cell = matrixesi(dx, cx);
			cell *= 2;
			ulong bits = matrix[cell] | matrix[cell + 1];
			if (bits == 0L)
			{
				return 1;
			}
			return 0;
		}
		private int dxcxcaniroutediffy_2(int dx, int cx)
		{
			if (cx == finaly)
			{
				return 0;
			}
			if (cx < finaly)
			{
				cx += matrixres;
				if (dxcxmatrixposfree(dx, cx) == 0)
				{
					return 0;
				}
			}
			else
			{
				cx -= matrixres;
				if (dxcxmatrixposfree(dx, cx) == 0)
				{
					return 0;
				}
			}
			return 1;
		}
		/// <summary>
		/// Sets every layer bit of the cell; coordinates outside 5000..55000 are ignored.
		/// </summary>
		private void allmatrixdxcx(int dx, int cx)
		{
			if (cx < 5000 || cx > 55000 || dx < 5000 || dx > 55000)
			{
				return;
			}
			cx -= LOWERLIMIT;
			dx -= LOWERLIMIT;
			dx = divres(dx);
			cx = divres(cx);
			int cell = matrixesi(dx, cx);
			cell *= 2;
			matrix[cell] = ulong.MaxValue;
			matrix[cell + 1] = ulong.MaxValue;
		}
		/// <summary>
		/// Sets bit (layer-1) mod 64 in the cell's first word for layers 1 to 64, and in the second
		/// word for layers 65 to 127. For example, layer 70 gives 69, which is bit 5 of the second
		/// word. Layer 0, layer 128 and out-of-range coordinates are ignored.
		/// </summary>
		private void matrixdxcx(int dx, int cx)
		{
			if (layer >= 1 && layer < 128 && cx >= 5000 && cx <= 55000 && dx >= 5000 && dx <= 55000)
			{
				dx = divres(dx - LOWERLIMIT);
				cx = divres(cx - LOWERLIMIT);
				int cell = matrixesi(dx, cx);
				cell *= 2;
				ulong bit = 1uL;
				cx = layer - 1 & 0x3F;
				bit <<= cx;
				dx = layer - 1 >> 6;
				dx &= 1;
				cell += dx;
				matrix[cell] |= bit;
			}
		}
		/// <summary>
		/// At resolutions other than 100, a radius of 23 or more also marks the eight surrounding
		/// cells.
		/// </summary>
		private void matrixdxcx_2(int dx, int cx)
		{
			matrixdxcx(dx, cx);
			if (matrixres != 100 && autocompradius >= 23)
			{
				ring1dxcx(dx, cx);
			}
		}
		private void ring1dxcx(int dx, int cx)
		{
			matrixdxcx(dx + matrixres, cx);
			matrixdxcx(dx - matrixres, cx);
			matrixdxcx(dx, cx + matrixres);
			matrixdxcx(dx, cx - matrixres);
			matrixdxcx(dx + matrixres, cx + matrixres);
			matrixdxcx(dx + matrixres, cx - matrixres);
			matrixdxcx(dx - matrixres, cx + matrixres);
			matrixdxcx(dx - matrixres, cx - matrixres);
		}
		/// <summary>
		/// Removes points from the current track one at a time while twoconnsq holds; each removed
		/// point is one whose word 3 lacks bit 0x100. A removal shifts the rest of trackdata down 9
		/// words: 9-word points up to each 65534, the 65534 itself, then the next 16-word block,
		/// until the final 65535 is copied.
		/// </summary>
		private void opttrackclick(object sender, EventArgs e)
		{
			int pos = startoftrack(trackmaxadd);
			trackmaxadd = pos;
			while (true)
			{
				pos = trackmaxadd;
				if (twoconnsq(pos) == 0)
				{
					break;
				}
				while (trackdata[pos] != 65534 && (trackdata[pos + 3] & 0x100) != 0)
				{
					pos += 9;
				}
				if (trackdata[pos] == 65534)
				{
					break;
				}
				int dest = pos;
				int src = pos + 9;
				while (true)
				{
					while (trackdata[src] != 65534)
					{
						for (int i = 1; i <= 9; i++)
						{
							trackdata[dest] = trackdata[src];
							src++;
							dest++;
						}
					}
					trackdata[dest] = trackdata[src];
					src++;
					dest++;
					if (trackdata[src] == 65535)
					{
						trackdata[dest] = trackdata[src];
						break;
					}
					for (int i = 1; i <= 16; i++)
					{
						trackdata[dest] = trackdata[src];
						src++;
						dest++;
					}
				}
			}
			// Marks the first point with 65533 in word 2, and resets word 2 to 0 and word 6 to 1
			// on every later point.
			pos = trackmaxadd;
			trackdata[pos + 2] = 65533;
			for (pos += 9; trackdata[pos] != 65534; pos += 9)
			{
				trackdata[pos + 2] = 0;
				trackdata[pos + 6] = 1;
			}
			netswappedq = 0;
			pos = trackmaxadd;
			int first = pos;
			// Passes of optimise_x over each point that has a successor repeat until a whole pass
			// leaves netswappedq at 0.
			if (twoconnsq(pos) != 0)
			{
				while (true)
				{
					netswappedq = 0;
					while (trackdata[pos + 9] != 65534)
					{
						optimise_x(pos);
						pos += 9;
					}
					if (netswappedq == 0)
					{
						break;
					}
					pos = first;
				}
			}
			pos = trackmaxadd;
			// A single optimise_s pass runs over each point that is followed by at least two more.
			if (twoconnsq(pos) != 0)
			{
				while (trackdata[pos + 9] != 65534 && trackdata[pos + 18] != 65534)
				{
					optimise_s(pos);
					pos += 9;
				}
			}
			pos = trackmaxadd;
			trackdata[pos + 2] = 65533;
			for (pos += 9; trackdata[pos] != 65534; pos += 9)
			{
				trackdata[pos + 2] = 0;
				trackdata[pos + 6] = 1;
			}
			settrackoriginxy();
			redraw();
		}
	}
}
