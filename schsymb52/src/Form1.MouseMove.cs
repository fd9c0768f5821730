/*
 * Turns each mouse move into a snapped, zoomed drawing coordinate, shows it with the grid, zoom
 * and coordinate mode in the window title, and updates the rubber-band preview for the active
 * drawing mode. The previous rubber-band points are kept by storerubber, so the next move can
 * redraw them with rubber=1 before new ones are set. setflipcoords and anglefix then work out a
 * corner point for a segment between two points.
 */
using System;
using System.Windows.Forms;

namespace schsymb52
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		private void mousemove(System.Windows.Forms.MouseEventArgs e)
		{
			laste = e;
			ClientWidth = this.Width;
			ClientHeight = this.Height;
			// Offsets are measured from the window centre, scaled by mpyzoom, shifted by
			// middlex/middley and then snapped to the grid.
			int x = mpyzoom(e.X - ClientWidth / 2);
			int y = mpyzoom(e.Y - ClientHeight / 2);
			x = snapax(x + middlex);
			y = snapax(y + middley);

			string title = "PCBcad52 Turbo - Edit Schematic Definitions ";
			title += "Definition name '" + schemnamebuff + "' ";
			switch (snapmode)
			{
				case 6: title += "Full-Grid "; break;
				case 5: title += "Half-Grid "; break;
				case 4: title += "Third-Grid "; break;
				case 3: title += "Quarter-Grid "; break;
				case 2: title += "Fifth-Grid "; break;
				case 1: title += "Tenth-Grid "; break;
				case 0: title += "Freehand "; break;
			}
			title += "Zoom=" + Convert.ToString(zoom) + " ";
			title += abs_rel != 0 ? "Abs " : "Rel ";

			bool inside = x > LOWERLIMIT && x < UPPERLIMIT && y > LOWERLIMIT && y < UPPERLIMIT;
			if (inside)
			{
				bool absolute = abs_rel != 0;
				// In absolute mode coordinates count from LOWERLIMIT; otherwise they count from
				// the relative origin.
				int originx = absolute ? LOWERLIMIT : reloriginx;
				int originy = absolute ? LOWERLIMIT : reloriginy;
				title += coordtext("X=", impmetric(x - originx), absolute);
				title += coordtext("Y=", impmetric(y - originy), absolute);
			}
			this.Text = title;

			if (inside)
			{
				// On a move after the first, the stored points are put back with rubber=1 and a
				// repaint is requested before the new points replace them.
				if (mode == 3 && rubberq == 1)
				{
					rbx1 = oldrbx1;
					rby1 = oldrby1;
					rbx2 = oldrbx2;
					rby2 = oldrby2;
					rbx3 = oldrbx3;
					rby3 = oldrby3;
					rubber = 1;
					this.Invalidate();
				}
				if (mode == 3)
				{
					rbx1 = trackdata[trackmaxadd];
					rby1 = trackdata[trackmaxadd + 1];
					// When the word at trackmaxadd+4 equals reset0 there is no third point, so
					// rbx3/rby3 get NETNAMEMAPLEN instead.
					if (trackdata[trackmaxadd + 4] == reset0)
					{
						rbx2 = snapax(x);
						rby2 = snapax(y);
						rbx3 = NETNAMEMAPLEN;
						rby3 = NETNAMEMAPLEN;
					}
					else
					{
						rbx3 = trackdata[trackmaxadd + 4];
						rby3 = trackdata[trackmaxadd + 5];
						rbx2 = snapax(x);
						rby2 = snapax(y);
					}
					rubbertracksx = snapax(x);
					rubbertracksy = snapax(y);
					rubber = 2;
					storerubber();
				}
				if (mode == 2)
				{
					rbx1 = tracksx;
					rby1 = tracksy;
					rbx2 = snapax(x);
					rby2 = snapax(y);
					rbx3 = NETNAMEMAPLEN;
					rby3 = NETNAMEMAPLEN;
					rubbertracksx = snapax(x);
					rubbertracksy = snapax(y);
					rubber = 2;
					this.Invalidate();
					storerubber();
				}
				rubberq = 1;
			}

			// The bend point follows the cursor even outside the limits.
			if (mode == 32)
			{
				bendx = x;
				bendy = y;
				this.Invalidate();
			}
		}

		private string coordtext(string label, int value, bool absolute)
		{
			string text = label;
			// Values are in thousandths. From -999 to -1, value/1000 is 0 and drops the sign, so
			// it is added here. In relative mode -250 shows as "-0.250".
			if (value < 0 && value > -1000) text += "-";
			text += Convert.ToString(value / 1000) + ".";
			int frac = absolute ? value % 1000 : abs(value) % 1000;
			// The fraction is padded to three digits, so 1005 shows as "1.005".
			if (frac > -1 && frac < 10) text += "00";
			if (frac > 9 && frac < 100) text += "0";
			text += Convert.ToString(frac);
			text += imp_metric == 0 ? "mm " : "in ";
			return text;
		}

		private void storerubber()
		{
			oldrbx1 = rbx1;
			oldrby1 = rby1;
			oldrbx2 = rbx2;
			oldrby2 = rby2;
			oldrbx3 = rbx3;
			oldrby3 = rby3;
		}

		private void setflipcoords(int ax, int bx, int cx, int dx)
		{
			// In any phase other than 0, the two endpoints are swapped.
			if (trackflipphase == 0)
			{
				flipipx1 = ax;
				flipipy1 = bx;
				flipipx2 = cx;
				flipipy2 = dx;
			}
			else
			{
				flipipx1 = cx;
				flipipy1 = dx;
				flipipx2 = ax;
				flipipy2 = bx;
			}
		}

		/// <summary>
		/// fixx1/fixy1 stay 0 when no corner is needed: the segment is axis-aligned, exactly
		/// diagonal, or fixangle is not 0 or 1.
		/// </summary>
		private void anglefix()
		{
			fixx1 = 0;
			fixy1 = 0;
			if (fixangle != 0 && fixangle != 1) return;
			if (flipipx1 == flipipx2 || flipipy1 == flipipy2) return;
			if (fixangle == 1)
			{
				fixx1 = flipipx2;
				fixy1 = flipipy1;
				return;
			}
			int dx = flipipx2 - flipipx1;
			int adx = abs(dx);
			int dy = flipipy2 - flipipy1;
			int ady = abs(dy);
			if (adx == ady) return;
			// The shorter delta is covered diagonally first. From (0,0) to (10,4), adx=10 > ady=4,
			// so the corner is (4,4).
			if (adx < ady)
			{
				fixx1 = flipipx1 + dx;
				fixy1 = flipipy1 + (dy < 0 ? -adx : adx);
			}
			else
			{
				fixx1 = flipipx1 + (dx < 0 ? -ady : ady);
				fixy1 = flipipy1 + dy;
			}
		}
	}
}
