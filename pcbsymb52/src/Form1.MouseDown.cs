/*
 * Handles each mouse press on the drawing form and turns it into an edit of the symbol's track,
 * pin, text and pad data, depending on the current mode. The pixel position is taken relative to
 * the client centre, scaled by mpyzoom and added to the view centre middlex/middley to give
 * drawing coordinates. Most branches snap that point with snapax and check it against LOWERLIMIT
 * and UPPERLIMIT. They then write into trackdata, condata, textdata or padata, usually switch mode
 * to the matching edit mode, set statusbar1str and the display origin, and call Invalidate. Each
 * array is walked from index 1 in records, and NETNAMEMAPLEN marks the end of the list, so
 * appending means finding that marker, writing the record and writing the marker again after it.
 */
using System.Windows.Forms;

namespace pcbsymb52
{
	public partial class Form1 : System.Windows.Forms.Form
	{		
		/// <summary>
		/// A middle click pans the view. Right clicks and Ctrl-clicks stop after cms_Opening. Shift
		/// plus left also pans. Any other left click goes to the branch for the current mode.
		/// </summary>
		private void Form_MouseDown (object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Scratch indexes and counters shared by the branches; being locals, none keeps a
			// value from one click to the next.
			int  
				i,j,k,l,m,n,o,p,q,r,s,t,u,v,w,x,y,z ;
			// Raw pixel position of the press; it becomes a drawing-unit offset from the view
			// centre further down.
			int bufferint = e.X;
			int bufferint2 = e.Y;

            if (e.Button == MouseButtons.Middle)
			{
				// Recentres the view on the clicked point by scaling the pixel offset from the
				// client centre into drawing units. For example, a click 50 pixels left of centre
				// moves middlex by mpyzoom(-50).
				middlex += mpyzoom (bufferint - ClientWidth /2);
				middley += mpyzoom (bufferint2 - ClientHeight /2);
				// Here the new centre is clamped into range, whereas the Shift-click pan below
				// refuses a move that would leave the range.
				if (middlex > UPPERLIMIT) middlex =  UPPERLIMIT;
				if (middlex < LOWERLIMIT) middlex =  LOWERLIMIT;
				if (middley > UPPERLIMIT) middley =  UPPERLIMIT;
				if (middley < LOWERLIMIT) middley =  LOWERLIMIT;
				Invalidate();
			}		

			// Runs for every button, including middle and right, before the early returns below.
			cms_Opening (sender);
			
			// Right clicks and Ctrl-clicks end here, so no mode branch sees them. A middle click
			// carries on but matches nothing later, because every later branch tests for the left
			// button.
			if (e.Button == MouseButtons.Right) return;
			if ((ModifierKeys & Keys.Control) == Keys.Control ) return;
			// From here bufferint/bufferint2 hold the click as a drawing-unit offset from the view
			// centre; adding middlex/middley gives absolute drawing coordinates.
			bufferint -= ClientWidth /2;
			bufferint = mpyzoom (bufferint);
			bufferint2 -= ClientHeight /2;
			bufferint2 = mpyzoom (bufferint2);
			if (e.Button == MouseButtons.Left && (ModifierKeys & Keys.Shift) == Keys.Shift )
			{
				// If either new centre coordinate would leave the range, the whole pan is dropped
				// and the view does not move.
				if (middlex + bufferint > UPPERLIMIT || middlex + bufferint < LOWERLIMIT) return;
				if (middley + bufferint2 > UPPERLIMIT || middley + bufferint2 < LOWERLIMIT) return;
				middlex += bufferint;
				middley += bufferint2;
				Invalidate();
			}
			else if (mode == mode_newtrack && e.Button == MouseButtons.Left)
			{
				// First end of a new track, snapped to the grid. It is only kept in
				// tracksx/tracksy and shown as originx/originy; nothing is stored until the second
				// click.
				tracksx = snapax (bufferint+middlex);
				tracksy = snapax (bufferint2+middley);
				if (tracksx > UPPERLIMIT || tracksx < LOWERLIMIT || tracksy > UPPERLIMIT || tracksy < LOWERLIMIT)
				{
					MessageBox.Show ("Coordinates out of range." ,"New track");
					return;
				}
				mode = mode_newtrack2;
				statusbar1str = "New Track. Move cursor to second position then click left mouse button.";
				displayoriginoff() ;
				originx = tracksx;
				originy = tracksy;
				Invalidate();
			}
			else if (mode == mode_newtrack2 && e.Button == MouseButtons.Left)
			{	tracksx2 = snapax (bufferint+middlex);
				tracksy2 = snapax (bufferint2+middley);
				if (tracksx2 > UPPERLIMIT || tracksx2 < LOWERLIMIT || tracksy2 > UPPERLIMIT || tracksy2 < LOWERLIMIT)
				{
					MessageBox.Show ("Coordinates out of range." ,"New track");
					return;
				}
				copymaintozero();
				mode = mode_edittrack;
				// Writes the new track at the index track65535 returns. Each vertex takes four
				// ints: x, y, an attribute word and a width. The first vertex gets reset1 and
				// width 0; the second gets set13 plus the next layer and resist values, and
				// nexttrackwidth. reset0 closes the track and NETNAMEMAPLEN closes the list.
				r = track65535();
				trackdata[r] = snapax (tracksx);
				trackdata[r+1]= snapax (tracksy);
				trackdata[r+2]=reset1;
				trackdata[r+3]=0;
				trackdata[r+4]=snapax (tracksx2);
				trackdata[r+5]=snapax(tracksy2);
				trackdata[r+6]= set13 + nexttracklayer + nexttrackresist;
				trackdata[r+7]=nexttrackwidth;
				trackdata[r+8]= reset0;
				trackdata[r+9]= NETNAMEMAPLEN;

				// trackmaxadd points at the second vertex (r + 4), so the next click in edit mode
				// extends the track from there.
				trackmaxadd = r +4; 
				statusbar1str =  "Edit Track.";
				displayoriginoff() ;
				settrackoriginxy();
				gettrackattributes();
		        trackinfo();
				Invalidate();
			}
			else if (mode == mode_edittrack && e.Button == MouseButtons.Left)
			{
				statusbar1str = "Edit Track";
				// The raw, unsnapped position is range-checked; snapping happens only when the
				// vertex is stored.
				tracksx = bufferint+middlex;
				tracksy = bufferint2+middley;
				if (tracksx > UPPERLIMIT || tracksx < LOWERLIMIT || tracksy > UPPERLIMIT || tracksy < LOWERLIMIT)
				{
					MessageBox.Show("Coordinates out of range.", "Edit track");
					return;
				}
				// Asks mmu for room for 16 more ints before anything changes. On failure, hatching
				// is removed, changefunction0 is called and the data stays as it was.
				if (mmu (16,1) != 1)
				{
					MessageBox.Show("No room for new segment" ,"Edit Track.");
					unhatchtracks();
					changefunction0();
					Invalidate();
					return;
				}
				// trackmakeroom is called at the current vertex, and the new vertex is then
				// written four ints after it and becomes the current one. Each further click
				// therefore adds the next vertex after the last one placed.
				trackmakeroom(trackmaxadd) ;
				r = trackmaxadd + 4;
				trackmaxadd = r;
				trackdata[r]= snapax (tracksx);
				trackdata[r+1]= snapax (tracksy);
				trackdata[r+2]=nexttracklayer + nexttrackresist;
				trackdata[r+3]=nexttrackwidth;
				hatchtrackmaxadd();
				trackinfo();
				// When posonscreenq returns 0 for the new vertex, the view centre jumps onto it.
				if (posonscreenq(trackdata[trackmaxadd],trackdata[trackmaxadd+1]) == 0)
				{
					middlex = trackdata[trackmaxadd];
					middley = trackdata[trackmaxadd+1];
				}
				settrackoriginxy();
				Invalidate();
			}
			else if (mode == mode_findtrack && e.Button == MouseButtons.Left)
			{
				cursx = bufferint+middlex;
				cursy = bufferint2+middley;
				// Nearest-vertex search by Manhattan distance. k starts at NETNAMEMAPLEN, so only
				// smaller distances count, and the strict < keeps the first of equal distances. If
				// nothing is closer, m stays 1. Example: cursor (100,200) and vertex (130,180)
				// give 30 + 20 = 50.
				k = NETNAMEMAPLEN;
				m = 1;
				q = 1;
				while (trackdata[q] != NETNAMEMAPLEN)
				{
					l = abs(trackdata[q] - cursx) + abs(trackdata[q+1] - cursy);
					if (l < k)
					{
						m = q;
						k = l;
					}
					// Steps to the next vertex. A reset0 there ends the track, so one more step
					// lands on the next track's first vertex or on the NETNAMEMAPLEN end marker.
					q += 4;
					if (trackdata[q] == reset0) q += 1 ;
				}
				trackmaxadd = m;
				hatchtrackmaxadd();
				mode = mode_edittrack;
				statusbar1str =  "Edit track.";
				gettrackattributes();
				trackinfo();
				if (posonscreenq(trackdata[trackmaxadd],trackdata[trackmaxadd+1]) == 0)
				{
					middlex = trackdata[trackmaxadd];
					middley = trackdata[trackmaxadd+1];
				}
				settrackoriginxy();
				gettrackattributes();
				Invalidate();
			}
			else if (mode == mode_findedittrack2 && e.Button == MouseButtons.Left)
			{
				// Looks for a vertex exactly on the snapped point. It searches first from the
				// vertex after the current one to the end of the list, then from the start up to
				// the current one. Clicking again and again where several vertices meet therefore
				// steps through them in turn and comes back round.
				i = snapax (bufferint+middlex);
				j = snapax (bufferint2+middley);
				q = trackmaxadd;
				q += 4;
				while (true)
				{
					// A reset0 ends a track; the int after it is either the next track's first
					// vertex or the end of the list.
					if (trackdata[q] == reset0)
					{
						q += 1;
						if (trackdata[q] == NETNAMEMAPLEN ) break;
					}
					else
					{
						if (trackdata[q] == i && trackdata[q+1] == j)
						{
							unhatchtracks();
							trackmaxadd = q;
							hatchtrackmaxadd();
							mode = mode_edittrack;
							gettrackattributes();
							trackinfo();
							statusbar1str = "Edit track.";
							if (posonscreenq(trackdata[trackmaxadd],trackdata[trackmaxadd+1]) == 0)
							{
								middlex = trackdata[trackmaxadd];
								middley = trackdata[trackmaxadd+1];
							}
							settrackoriginxy();
							gettrackattributes();
							Invalidate();
							return;
						}
						q += 4;
					}
				}
				// The second pass wraps round from the start, and q <= trackmaxadd lets the
				// current vertex itself match again.
				q = 1;
				while (q <= trackmaxadd)
				{
					if (trackdata[q] == i && trackdata[q+1] == j)
					{
						unhatchtracks();
						trackmaxadd = q;
						hatchtrackmaxadd();
						mode = mode_edittrack;
						statusbar1str = "Edit track.";
						if (posonscreenq(trackdata[trackmaxadd],trackdata[trackmaxadd+1]) == 0)
						{
							middlex = trackdata[trackmaxadd];
							middley = trackdata[trackmaxadd+1];
						}
						settrackoriginxy();
						gettrackattributes();
						trackinfo();
						Invalidate();
						return;
					}
					q += 4;
					if (trackdata[q] == reset0) q += 1;
				}
				// No vertex lies exactly on the grid point, so this falls back to the nearest
				// vertex measured from the unsnapped cursor, with the same tie and default rules
				// as above.
				cursx = bufferint+middlex;
				cursy = bufferint2+middley;
				k = NETNAMEMAPLEN;
				m = 1;
				q = 1;
				while (trackdata[q] != NETNAMEMAPLEN)
				{
					l = abs(trackdata[q] - cursx) + abs(trackdata[q+1] - cursy);
					if (l < k)
					{
						m = q;
						k = l;
					}
					q += 4;
					if (trackdata[q] == reset0) q += 1;
				}
				unhatchtracks();
				trackmaxadd = m;
				hatchtrackmaxadd();
				mode = mode_edittrack;
				statusbar1str =  "Edit track.";
				if (posonscreenq(trackdata[trackmaxadd],trackdata[trackmaxadd+1]) == 0)
				{
					middlex = trackdata[trackmaxadd];
					middley = trackdata[trackmaxadd+1];
				}
				settrackoriginxy();
				gettrackattributes();
				trackinfo();
				Invalidate();
			}
			else if (mode == mode_newpin && e.Button == MouseButtons.Left)
			{//add new pin at mouse pointer	
				// Finds the end of the pin list. Each pin has ten fixed ints followed by a
				// variable part, and condatapast255 is given the index just past the fixed ints;
				// its result is the next pin's start.
				q = 1;
				while (condata[q] != NETNAMEMAPLEN)
				{
					q += 10;
					q = condatapast255(q);
				}
				n = snapax ( bufferint+middlex);
				o = snapax ( bufferint2+middley);
				if (n > UPPERLIMIT || n < LOWERLIMIT || o > UPPERLIMIT || o < LOWERLIMIT)
				{
					MessageBox.Show("Coordinates out of range.", "New Pin");
					return;
				}
				// copymaintozero is called only after the range check, just before condata is
				// changed.
				copymaintozero();
				conmaxadd = q;
				// Pin record: x, y, layer, size, pin-number position (+4,+5), number (+6), angle
				// (+7) and pin-name position (+8,+9). A pin placed at (1000,500) gets its number
				// position at (900,470) and its name position at (1100,500).
				condata[q]= n;
				condata[q+1]= o;
				condata[q+2]= nextpinlayer; 
				condata[q+3]= nextpinsize;
				condata[q+4]= n-100; 
				condata[q+5]= o-30;
				condata[q+6]= 0;
				condata[q+7]= nextpinangle;
				condata[q+8]= n+100;
				condata[q+9]=o; 
				q += 10;
				// The values 32222 and 255 form the new pin's variable part, with 255 closing it,
				// and the NETNAMEMAPLEN end marker goes after them.
				condata[q]= 32222; 
				condata[q+1]= 255;
				condata[q+2]= NETNAMEMAPLEN;
				// The pin number is filled in last, after the record and the end marker have been
				// written.
				condata[conmaxadd+6]=uniquepinnumber();
				
				mode = mode_editpin;
				displayoriginoff() ;
				setpinoriginxy();
				pininfo();
				statusbar1str = "Edit Pin.";
				Invalidate();
			}
			else if (mode == mode_findpin && e.Button == MouseButtons.Left)
			{
				cursy = bufferint2+middley;
				cursx = bufferint+middlex;
				k = NETNAMEMAPLEN;
				m = 1;
				q = 1;
				while (condata[q] != NETNAMEMAPLEN)
				{
					// Same nearest search as for tracks, by Manhattan distance over pin positions.
					// Ties keep the earlier pin, and m stays 1 when no pin is closer than
					// NETNAMEMAPLEN.
					l = abs(condata[q]-cursx) + abs(condata[q+1]-cursy);
					if (l < k)
					{
						m = q;
						k = l;
					}
					q += 10;
					q = condatapast255(q);
				}
				conmaxadd = m;
				mode = mode_editpin;
				statusbar1str = "Edit Pin.";
				getpinattributes();
				pininfo();
				if (posonscreenq(condata[conmaxadd],condata[conmaxadd+1]) == 0)
				{
					middlex = condata[conmaxadd];
					middley = condata[conmaxadd+1];
				}
				setpinoriginxy();
				Invalidate();
			}
			else if (mode == mode_moveconnection && e.Button == MouseButtons.Left)
			{//move pin to cursor.
				tracksx = snapax (bufferint+middlex);
				tracksy = snapax (bufferint2+middley);
				if (tracksx > UPPERLIMIT || tracksx < LOWERLIMIT || tracksy > UPPERLIMIT || tracksy < LOWERLIMIT)
				{
					MessageBox.Show ("Coordinates out of range.","Move Pin");
					return;
				}
				copymaintozero();
				// tracksx/tracksy become the move offset. The same offset is applied to the pin,
				// its number position and its name position, so their layout around the pin is
				// kept. Example: pin at (1000,500), click at (1200,500): offset (200,0), and the
				// number position moves from (900,470) to (1100,470).
				tracksx -= condata[conmaxadd];
				tracksy -= condata[conmaxadd+1];
				condata[conmaxadd]= (int) (condata[conmaxadd]+tracksx);
				condata[conmaxadd+1] = (int) (condata[conmaxadd+1]+tracksy);
				condata[conmaxadd+4]= (int) (condata[conmaxadd+4]+tracksx);
				condata[conmaxadd+5]= (int) (condata[conmaxadd+5]+tracksy);
				condata[conmaxadd+8]= (int) (condata[conmaxadd+8]+tracksx);
				condata[conmaxadd+9]= (int) (condata[conmaxadd+9]+tracksy);
				mode = mode_editpin;
				statusbar1str =  "Edit Pin";
				if (posonscreenq(condata[conmaxadd],condata[conmaxadd+1]) == 0)
				{
					middlex = condata[conmaxadd];
					middley = condata[conmaxadd+1];
				}
				setpinoriginxy();
				pininfo();
				Invalidate();
			}
			else if (mode == mode_movepinnumber && e.Button == MouseButtons.Left)
			{//move pin number to cursor.
				tracksx = snapax (bufferint+middlex);
				tracksy = snapax (bufferint2+middley);
				if (tracksx > UPPERLIMIT || tracksx < LOWERLIMIT || tracksy > UPPERLIMIT || tracksy < LOWERLIMIT)
				{
					MessageBox.Show("Coordinates out of range.", "Move Pin Number");
					return;
				}
				copymaintozero();
				// Only the number position (+4,+5) is set to the click; the pin and its name stay
				// where they are.
				tx1 = tracksx;
				ty1 = tracksy;
				condata[conmaxadd+4]=tx1;
				condata[conmaxadd+5]=ty1;
				mode = mode_editpin;
				statusbar1str =  "Edit Pin.";
				if (posonscreenq(condata[conmaxadd],condata[conmaxadd+1]) == 0)
				{
					middlex = condata[conmaxadd];
					middley = condata[conmaxadd+1];
				}
				setpinoriginxy();
				Invalidate();
			}
			else if ((mode == mode_movepinname) && (e.Button == MouseButtons.Left))
			{//move pin name to cursor.
				tracksx = snapax (bufferint+middlex);
				tracksy = snapax (bufferint2+middley);
				if (tracksx > UPPERLIMIT || tracksx < LOWERLIMIT || tracksy > UPPERLIMIT || tracksy < LOWERLIMIT)
				{
					MessageBox.Show("Coordinates out of range.", "Move Pin Name");
					return;
				}
				copymaintozero();
				displayoriginoff();
				// Only the name position (+8,+9) is set to the click; the pin and its number stay
				// put.
				tx1 = tracksx;
				ty1 = tracksy;
				condata[conmaxadd+8]=tx1;
				condata[conmaxadd+9]=ty1;
				mode = mode_editpin;
				statusbar1str = "Edit Pin";
				if (posonscreenq(condata[conmaxadd],condata[conmaxadd+1]) == 0)
				{
					middlex = condata[conmaxadd];
					middley = condata[conmaxadd+1];
				}
				setpinoriginxy();
				Invalidate();
			}
			else if (mode == mode_repeattrack && e.Button == MouseButtons.Left)
			{
				tracksx = snapax (bufferint+middlex);
				tracksy = snapax (bufferint2+middley);
				// Offset from the track's first vertex to the click, so the copy's first vertex
				// lands on the click.
				s = startoftrack (trackmaxadd);
				x = tracksx - trackdata[s];
				y = tracksy - trackdata[s+1];
				s = startoftrack (trackmaxadd);
				// Every shifted vertex is checked against the range before anything is written, so
				// a repeat that would go out of range changes nothing.
				while (trackdata[s] != reset0)
				{
					u = trackdata[s];
					t = trackdata[s+1];
					u += x;
					t += y;
					if (u > UPPERLIMIT || u < LOWERLIMIT || t > UPPERLIMIT || t < LOWERLIMIT)
					{
						MessageBox.Show ("Repeat out of range.", "Repeat Track");
						return ;
					}
					s += 4;
				}
				copymaintozero();
				// Counts the ints the copy needs, four per vertex, then adds 8 and asks mmu for
				// that much room. Example: a three-vertex track gives 12 + 8 = 20.
				s = startoftrack (trackmaxadd);
				t = 0;
				while (trackdata[s] != reset0)
				{
					s += 4;
					t +=4;
				}
				t += 8;
				if (mmu (t,1) != 1)
				{//no room.
					MessageBox.Show ("No room to repeat track." , "Repeat Track");
					mode = mode_edittrack;
					statusbar1str =  "Edit Track.";
					return;
				}
				unhatchtracks();
				rubberbandoff();
				displayoriginoff();
				// The copy is written from the index track65535 returns and becomes the current
				// track, with trackmaxadd on its first vertex.
				v = track65535();
				s = startoftrack (trackmaxadd);
				x = tracksx - trackdata[s];
				y = tracksy - trackdata[s+1];
				trackmaxadd = v;
				// Copies one vertex per pass: x and y shifted by the offset, then the attribute
				// word and width unchanged. The do-while stops at the source track's reset0, so at
				// least one vertex is always copied.
				do
				{
					t = trackdata[s];
					t += x;
					trackdata[v] = t;
					v += 1;
					s += 1;
					t = trackdata[s];
					t += y;
					trackdata[v] = t;
					v += 1;
					s += 1;
					for (t = 1; t <= 2; t++)
					{
						trackdata[v] = trackdata[s];
						v += 1;
						s += 1;
					}
				}
				while (trackdata[s] != reset0);
				// Closes the copied track with reset0 and ends the list with NETNAMEMAPLEN.
				trackdata[v] = reset0;
				trackdata[v+1] = NETNAMEMAPLEN ;
				hatchtrackmaxadd();
				mode = mode_edittrack;
				statusbar1str =  "Edit Track.";
				settrackoriginxy();
				Invalidate();
				// Replays the last mouse-move event so the move handling runs at once against the
				// new data.
				mousemove(laste);
			}
			else
			{
				if (mode == mode_shifttrack && e.Button == MouseButtons.Left)
				{
					tracksx = snapax (bufferint+middlex);
					tracksy = snapax (bufferint2+middley);
					// Unlike repeat, the offset here is taken from the current vertex, so that
					// vertex lands on the click and the rest of the track keeps its shape.
					// Example: current vertex (300,300), click (350,280): every vertex moves by
					// (50,-20).
					x = tracksx - trackdata[trackmaxadd];
					y = tracksy - trackdata[trackmaxadd+1];
					s = startoftrack (trackmaxadd);
					v = s;
					// The first pass only checks each shifted vertex from the track start up to
					// reset0. The second pass applies the offset, so a failed check leaves the
					// track untouched.
					do
					{
						u = x+ trackdata[s];
						t = y+ trackdata[s+1];
						if (u > UPPERLIMIT || u < LOWERLIMIT || t > UPPERLIMIT || t < LOWERLIMIT)
						{
							MessageBox.Show ("Track shift out of range.", "Shift track.");
							return ;
						}
						copymaintozero();
						rubberbandoff();
						displayoriginoff();
						s += 4;
					}
					while (trackdata[s] != reset0);
					s = v;
					do
					{
						trackdata[s] = x + trackdata[s] ;
						trackdata[s+1] = y + trackdata[s+1]; 
						s += 4;
					}
					while (trackdata[s] != reset0);
					mode = mode_edittrack;
					statusbar1str =  "Edit Track.";
					settrackoriginxy();
					Invalidate();
				}
				if (mode == mode_repeatpin && e.Button == MouseButtons.Left)
				{
					tracksx = snapax (bufferint+middlex);
					tracksy = snapax (bufferint2+middley);
					// Room is checked with mmu before anything is copied or moved. On failure the
					// mode returns to pin editing.
					if (mmu (112,3) != 1)
					{//no room.
						MessageBox.Show ("No room to repeat pin." , "Repeat Pin.");
						statusbar1str =  "Edit Pin.";
						mode = mode_editpin;
						return;
					}
					copymaintozero();
					displayoriginoff();
					// Finds the end of the pin list as for a new pin. The copy is written there
					// and becomes the current pin, while oldconmaxadd keeps the source.
					w = 1;
					while (condata[w] != NETNAMEMAPLEN)
					{
						w += 10;
						w = condatapast255 (w);
					}
					v = conmaxadd;
					oldconmaxadd = conmaxadd;
					conmaxadd = w;
					// Copies the ten fixed ints, then the variable part up to and including its
					// 255, then writes the NETNAMEMAPLEN end marker after it.
					for (t = 1; t <= 10; t++)
					{
						condata[w] = condata[v];
						v += 1;
						w += 1;
					}
					while (condata[v] != 255)
					{
						condata[w] = condata[v];
						v += 1;
						w += 1;
					}
					condata[w] = condata[v];
					w += 1;
					condata[w] = NETNAMEMAPLEN;
					// Offset from the copy's position, which is still the source's, to the click.
					// It is added to the pin position and to the number and name positions.
					u = tracksx - condata[conmaxadd];
					t = tracksy - condata[conmaxadd+1];
					s = conmaxadd;
					condata[s+0] += u;
					condata[s+1] += t;
					condata[s+8] += u;
					condata[s+9] += t;
					condata[s+4] += u;
					condata[s+5] += t;
					v = oldconmaxadd;
					condata[s+6] = condata[v+6];
					// The copy gets a pin number of its own from uniquepinnumber.
					condata[s+6] = uniquepinnumber();
					statusbar1str =  "Edit Pin.";
					mode = mode_editpin;
					if (posonscreenq(condata[conmaxadd],condata[conmaxadd+1]) == 0)
					{
						middlex = condata[conmaxadd];
						middley = condata[conmaxadd+1];
					}
					setpinoriginxy();
					Invalidate();
					mousemove(laste);
				}
				if (mode == mode_entertext && e.Button == MouseButtons.Left)
				{
					tracksx = snapax (bufferint+middlex);
					tracksy = snapax (bufferint2+middley);
					if (tracksx > UPPERLIMIT || tracksx < LOWERLIMIT || tracksy > UPPERLIMIT || tracksy < LOWERLIMIT)
					{
						MessageBox.Show ("Coordinates out of range." ,"New Text");
						return;
					}
					copymaintozero();
					// Form2 is shown modally. A dr of 0 means the dialog was cancelled;
					// changefunction0 is then called and nothing is stored.
					Form2  form2box = new Form2();
					form2box.textBox1.MaxLength = 200; // 19-9-2008 add maxlength textbox to stop input > 200 chars.
					form2box.textBox1.Focus();
					form2box.textBox1.SelectAll();
					form2box.ShowDialog();
					if (form2box.dr != 0 )
					{
						globaltextstring = form2box.textBox1.Text;
						// Empty text is handled like a cancel and stores nothing.
						if (globaltextstring.Length == 0)
						{
							changefunction0 ();
							return;
						}
						// Room is checked against a count built from the string length before
						// anything is written.
						if (mmu (globaltextstring.Length+1+mode_newseperator,5) != 1)
						{
							MessageBox.Show ("No room for new text." ,"New text.");
							changefunction0 ();
							return;
						}
					}
					if (form2box.dr == 0) 
					{
						changefunction0 ();
						return;
					}
					// Finds the end of the text list. Each record is six fixed ints followed by
					// its characters, and textdatapast255 steps over the characters.
					r = 1;
					while (textdata[r] != NETNAMEMAPLEN)
					{
						r = r + 6;
						r = textdatapast255 (r);
					}
					textmaxadd = r;
					// Text record: x, y, flip, size, angle and width, then one int per character
					// code, a closing 255 and the NETNAMEMAPLEN marker. For example, AB stores the
					// six fields followed by 65, 66, 255.
					textdata[r]= tracksx;
					textdata[r+1]= tracksy;
					textdata[r+2]= nexttextflip;
					textdata[r+3]= nexttextsize;
					textdata[r+4]= nexttextangle;
					textdata[r+5]= nexttextwidth;
					r += 6;
					for (t = 0; t < globaltextstring.Length; t++)
					{
						textdata[r]= globaltextstring[t];
						r += 1;
					}
					textdata[r]= 255 ;
					textdata[r+1]= NETNAMEMAPLEN;
					mode = mode_edittext;
					statusbar1str =  "Edit text.";
					displayoriginoff();
					settextoriginxy();
					textinfo();
					Invalidate();
				}
				else if (mode == mode_repeattext && e.Button == MouseButtons.Left)
				{
					tracksy = snapax (bufferint2+middley);
					tracksx = snapax (bufferint+middlex);
					if (tracksx > UPPERLIMIT || tracksx < LOWERLIMIT || tracksy > UPPERLIMIT || tracksy < LOWERLIMIT)
					{
						MessageBox.Show ("Coordinates out of range.", "Repeat Text");
						return;
					}
					copymaintozero();
					// t is the length of the current text record, from its start to the index
					// textdatapast255 returns past its characters. mmu is asked for that much
					// room.
					t = textmaxadd + 6;
					t = textdatapast255 (t);
					t = t - textmaxadd;
					if (mmu (t,5) != 1)
					{
						MessageBox.Show ("No room to repeat text." , "Edit Text.");
						statusbar1str =  "Edit text.";
						mode = mode_edittext;
						return;
					}
					displayoriginoff();
					x = tracksx - textdata[textmaxadd];
					y = tracksy - textdata[textmaxadd+1];
					// Copies the record to the end of the list as for pins: six fixed ints, the
					// characters up to 255, then 255 and NETNAMEMAPLEN. Only the copy's x and y
					// then move, by the offset from the source to the click.
					q = textmaxadd;
					p = 1;
					while (textdata[p] != NETNAMEMAPLEN)
					{
						p = p + 6;
						p = textdatapast255 (p);
					}
					oldtextmaxadd = textmaxadd;
					textmaxadd = p;
					for (t = 1; t <= 6; t++)
					{
						textdata[p] = textdata[q];
						q = q + 1;
						p = p + 1;
					}
					while ((textdata[q] != 255))
					{
						textdata[p] = textdata[q];
						q = q + 1;
						p = p + 1;
					}
					textdata[p] = 255;
					textdata[p+1] = NETNAMEMAPLEN;
					textdata[textmaxadd] = textdata[textmaxadd] + x;
					textdata[textmaxadd+1] = textdata[textmaxadd+1] + y;
					
					mode = mode_edittext;
					statusbar1str =  "Edit text.";
					settextoriginxy();
					Invalidate();
				}
				else if (mode == mode_findtext && e.Button == MouseButtons.Left)
				{
					cursy = bufferint2+middley;
					cursx = bufferint+middlex;
					// Nearest text by Manhattan distance from each record's x and y, with the same
					// tie and default rules as the track and pin searches.
					k = NETNAMEMAPLEN;
					m = 1;
					q = 1;
					while (textdata[q] != NETNAMEMAPLEN)
					{
						l = abs(textdata[q]-cursx) + abs(textdata[q+1]-cursy);
						if (l < k)
						{
							m = q;
							k = l;
						}
						q = q + 6;
						q = textdatapast255 (q);
					}
					textmaxadd = m;
					mode = mode_edittext;
					statusbar1str = "Edit Text.";
					gettextattributes();
					textinfo();
					if (posonscreenq(textdata[textmaxadd],textdata[textmaxadd+1]) == 0)
					{
						middlex = textdata[textmaxadd];
						middley = textdata[textmaxadd+1];
					}
					settextoriginxy();
					Invalidate();
				}
				else if (mode == mode_blockmode1 && e.Button == MouseButtons.Left)
				{//first corner of blockmode	
					// First corner of the block. Both corners start out equal, and
					// movingblockboxonq is set to 1 until the second click takes the opposite
					// corner.
					bstarty = snapax (bufferint2+middley);
					bstartx = snapax (bufferint+middlex);
					if (bstartx > UPPERLIMIT || bstartx < LOWERLIMIT || bstarty < LOWERLIMIT || bstarty > UPPERLIMIT)
					{
						MessageBox.Show ("Coordinates out of range.", "Blockmode.");
						changefunction0 ();
						return;
					}
					statusbar1str = "Move to opposite corner then press and release left mouse button.";
					mode = mode_blockmode2;
					bendx = bstartx;
					bendy = bstarty;
					movingblockboxonq = 1;
					oldbstartx = bstartx ;
					oldbstarty = bstarty ;
					oldxx = bstartx;
					oldyy = bstarty;
				}
				else if (mode == mode_blockmode2 && e.Button == MouseButtons.Left)
				{//second corner of blockmode	
					// Second corner. An out-of-range or zero-area click clears both box flags and
					// calls changefunction0.
					bendy = snapax (bufferint2+middley);
					bendx = snapax (bufferint+middlex);
					if (bendx > UPPERLIMIT || bendx < LOWERLIMIT || bendy < LOWERLIMIT || bendy > UPPERLIMIT)
					{
						MessageBox.Show ("Coordinates out of range.", "Blockmode.");
						movingblockboxonq = 0 ;
						blockboxonq = 0;
						changefunction0 ();
						Invalidate();
						return;
					}
					// Only a click on the very same point is refused; a box with equal x or equal
					// y alone still passes.
					if ( bstartx == bendx && bstarty == bendy)
					{
						MessageBox.Show ("Zero block area not allowed.", "Blockmode.");
						movingblockboxonq = 0 ;
						blockboxonq = 0;
						changefunction0 ();
						Invalidate();
						return ;
					}
					// When blockboxonq is nonzero, the corners are put in order so that
					// bstartx/bstarty hold the smaller values. Example: start (500,100) and end
					// (200,400) become start (200,100) and end (500,400).
					if (blockboxonq != 0)
					{
						if (bstartx >= bendx)
						{
							z = bstartx;
							s = bendx;
							bendx = z;
							bstartx = s;
						}
						if (bstarty >= bendy)
						{
							z = bstarty;
							s = bendy;
							bendy = z;
							bstarty = s;
						}
					}
					movingblockboxonq = 0;
					blockboxonq = 1;
					statusbar1str = "Blockmode.";
					mode = mode_blockmode3;
					// The view centre and origin move to the start corner, and the selection is
					// cleared and rebuilt for the new box.
					middlex = bstartx;
					middley = bstarty;
					originx = bstartx;
					originy = bstarty;
					deselectitems();
					selectitems();
					Invalidate();
				}
				else if (mode == mode_blockmodeshift && e.Button == MouseButtons.Left)
				{
					tracksy = snapax (bufferint2+middley);
					tracksx = snapax (bufferint+middlex);
					copymaintozero();
					// shiftblock gets the snapped click. The screen is redrawn here only when it
					// returns something other than 1.
					if (shiftblock (tracksx, tracksy) != 1 ) Invalidate();
					mode = mode_blockmode3;
					statusbar1str = "Blockmode.";
				}
				else if (mode == mode_blockmoderepeat && e.Button == MouseButtons.Left)
				{
					tracksy = snapax (bufferint2+middley);
					tracksx = snapax (bufferint+middlex);
					copymaintozero();
					// repeatblock gets the snapped click, and as with shiftblock, Invalidate is
					// called only when the result is not 1.
					k = repeatblock (tracksx, tracksy);
					mode = mode_blockmode3;
					statusbar1str = "Blockmode.";
					if (k != 1) Invalidate();
				}
				else if (mode == mode_movetext && e.Button == MouseButtons.Left)
				{
					tracksy = snapax (bufferint2+middley);
					tracksx = snapax (bufferint+middlex);
					if (tracksx > UPPERLIMIT || tracksx < LOWERLIMIT || tracksy > UPPERLIMIT || tracksy < LOWERLIMIT)
					{
						MessageBox.Show ("Coordinates out of range.", "Move Text");
						return;
					}
					copymaintozero();
					displayoriginoff();
					// Moves the current text to the snapped click; the characters and other fields
					// stay unchanged.
					textdata[textmaxadd] = tracksx;
					textdata[textmaxadd+1] = tracksy;
					statusbar1str = "Edit text.";
					mode = mode_edittext;
					settextoriginxy();
					Invalidate();
				}
				else
				{
					if (mode == mode_blockmodeorigin && e.Button == MouseButtons.Left)
					{//move blockmode offset.
						tracksy = snapax (bufferint2+middley);
						tracksx = snapax (bufferint+middlex);
						if (tracksx > UPPERLIMIT || tracksx < LOWERLIMIT || tracksy > UPPERLIMIT || tracksy < LOWERLIMIT)
						{
							MessageBox.Show ("Coordinates out of range.", "Blockmode.");
							return ;
						}
						// Sets the block origin to the click and goes back to mode_blockmode3.
						originx = tracksx;
						originy = tracksy;
						mode = mode_blockmode3;
						statusbar1str = "Blockmode.";
						Invalidate();
					}
					if (mode == mode_newpad  && e.Button == MouseButtons.Left)
					{
						// Pads are fixed six-int records with no variable part, so the end of the
						// list is found by stepping six at a time.
						q = 1;
						while (padata[q] != NETNAMEMAPLEN) q += 6;
						tracksx = (int) snapax(bufferint+middlex);
						tracksy =(int) snapax(bufferint2+middley);
						if (tracksx > UPPERLIMIT || tracksx < LOWERLIMIT || tracksy > UPPERLIMIT || tracksy < LOWERLIMIT)
						{
							MessageBox.Show ("Coordinates out of range.", "New Pad.");
							return;
						}
						copymaintozero();
						padmaxadd = q;
						// Pad record: x, y, layer and shape joined with bitwise OR, inner width,
						// outer x width and outer y width, followed by the NETNAMEMAPLEN end
						// marker.
						padata[q]= tracksx;
						padata[q+1]= tracksy;
						padata[q+2]= nextpadlayer | nextpadshape;
						padata[q+3]= nextpadwidthinner;
						padata[q+4]= nextpadwidthouterx;
						padata[q+5]= nextpadwidthoutery;
						padata[q+6]= NETNAMEMAPLEN;
						
						mode = mode_editpad;
						displayoriginoff() ;
						setpadoriginxy();
						padinfo();
						statusbar1str = "Edit Pad.";
						Invalidate();
					}
					else if (mode == mode_findeditpad && e.Button == MouseButtons.Left)
					{
						cursy = bufferint2+middley;
						cursx = bufferint+middlex;
						k = NETNAMEMAPLEN;
						m = 1;
						q = 1;
						while (padata[q] != NETNAMEMAPLEN)
						{
							// Nearest pad by Manhattan distance; ties keep the earlier pad, and m
							// stays 1 when none is closer than NETNAMEMAPLEN.
							l = abs(padata[q]-cursx) + abs(padata[q+1]-cursy);
							if (l < k)
							{
								m = q;
								k = l;
							}
							q = q + 6;
						}
						padmaxadd = m;
						mode = mode_editpad;
						statusbar1str = "Edit Pad.";
						setpadoriginxy();
						getpadattributes();
						padinfo();
						if (posonscreenq(padata[padmaxadd],padata[padmaxadd+1]) == 0)
						{
							middlex = padata[padmaxadd];
							middley = padata[padmaxadd+1];
						}
						setpadoriginxy();
						Invalidate();
					}
					else if (mode == mode_movepad  && e.Button == MouseButtons.Left)
					{
						tracksx = (int) snapax (bufferint+middlex);
						tracksy = (int) snapax (bufferint2+middley);
						if (tracksx > UPPERLIMIT || tracksx < LOWERLIMIT || tracksy > UPPERLIMIT || tracksy < LOWERLIMIT)
						{
							MessageBox.Show("Coordinates out of range.", "Move Pad.");
							return;
						}
						copymaintozero();
						displayoriginoff();
						// Only x and y of the current pad change; the size and shape fields are
						// kept.
						padata[padmaxadd]= (int) tracksx;
						padata[padmaxadd+1]= (int) tracksy;
						setpadoriginxy();
						mode = mode_editpad;
						statusbar1str = "Edit Pad.";
						padinfo();
						Invalidate();
					}
					else if (mode == mode_repeatpad && e.Button == MouseButtons.Left)
					{
						tracksx =snapax (bufferint+middlex);
						tracksy = snapax (bufferint2+middley);
						if (mmu (mode_movepinname,7) != 1) 
						{
							MessageBox.Show ("No room to repeat pad.","Repeat Pad.");
							statusbar1str = "Edit Pad.";
							mode = mode_editpad;
							return;
						}
						copymaintozero();
						displayoriginoff();
						w = 1;
						while (padata[w] != NETNAMEMAPLEN) w += 6;
						v = padmaxadd;
						oldpadmaxadd = padmaxadd;
						padmaxadd = w;
						// Copies the six ints to the end of the list and writes the end marker
						// again. Only the copy's x and y then shift, by the offset from the source
						// pad to the click.
						for (t = 1; t <= 6; t++)
						{
							padata[w] = padata[v];
							v = v + 1;
							w = w + 1;
						}
						padata[w] = NETNAMEMAPLEN;
						u = tracksx - padata[oldpadmaxadd];
						t = tracksy - padata[oldpadmaxadd+1];
						padata[padmaxadd] = padata[padmaxadd] + u;
						padata[padmaxadd+1] = padata[padmaxadd+1] + t;
						statusbar1str = "Edit Pad.";
						mode = mode_editpad;
						setpadoriginxy();
						padinfo();
						Invalidate();
					}
					else if (mode == mode_movereference  && e.Button == MouseButtons.Left)
					{
						tracksx = snapax (bufferint+middlex);
						tracksy = snapax (bufferint2+middley);
						if (tracksx > UPPERLIMIT || tracksx < LOWERLIMIT || tracksy > UPPERLIMIT || tracksy < LOWERLIMIT)
						{
							MessageBox.Show ("Coordinates out of range.", "Move Reference.");
							return;
						}
						copymaintozero();
						// Only refx and refy change; setreforiginxy is called afterwards with the
						// new values in place.
						refx = tracksx;
						refy = tracksy;
						setreforiginxy();
						mode = mode_reference;
						statusbar1str = "Edit Reference.";
						Invalidate();
					}
					else
					{
						if (mode == mode_relativeorigin  && e.Button == MouseButtons.Left)
						{
							tracksy = snapax (bufferint2+middley);
							tracksx = snapax (bufferint+middlex);
							if (tracksx > UPPERLIMIT || tracksx < LOWERLIMIT || tracksy > UPPERLIMIT || tracksy < LOWERLIMIT)
							{
								MessageBox.Show ("Coordinates out of range.", "Relative origin.");
								changefunction0 ();
								return;
							}
							// Stores the relative origin and then calls changefunction0, which
							// runs whether or not the click was in range.
							reloriginx = tracksx;
							reloriginy = tracksy;
							changefunction0();
							Invalidate();
						}
						// In the edit modes, a plain left click moves the current pad, text, pin
						// or reference to the snapped click, the same way the matching move modes
						// do.
						if (mode == mode_editpad  && e.Button == MouseButtons.Left)
						{
							tracksx = snapax (bufferint+middlex);
							tracksy = snapax (bufferint2+middley);
							if (tracksx > UPPERLIMIT || tracksx < LOWERLIMIT || tracksy > UPPERLIMIT || tracksy < LOWERLIMIT)
							{
								MessageBox.Show("Coordinates out of range.", "Move Pad.");
								return;
							}
							copymaintozero();
							displayoriginoff();
							padata[padmaxadd]= tracksx;
							padata[padmaxadd+1]= tracksy;
							setpadoriginxy();
							mode = mode_editpad;
							statusbar1str = "Edit Pad.";
							padinfo();
							Invalidate();
						}
						else if (mode == mode_edittext  && e.Button == MouseButtons.Left)
						{
							tracksy = snapax (bufferint2+middley);
							tracksx = snapax (bufferint+middlex);
							if (tracksx > UPPERLIMIT || tracksx < LOWERLIMIT || tracksy > UPPERLIMIT || tracksy < LOWERLIMIT)
							{
								MessageBox.Show("Coordinates out of range.", "Move Text");
								return;
							}
							copymaintozero();
							displayoriginoff();
							textdata[textmaxadd] = tracksx;
							textdata[textmaxadd+1] = tracksy;
							statusbar1str = "Edit text.";
							mode = mode_edittext;
							settextoriginxy();
							Invalidate();
						}
						else if (mode == mode_editpin  && e.Button == MouseButtons.Left)
						{
							tracksx = snapax (bufferint+middlex);
							tracksy = snapax (bufferint2+middley);
							if (tracksx > UPPERLIMIT || tracksx < LOWERLIMIT || tracksy > UPPERLIMIT || tracksy < LOWERLIMIT)
							{
								MessageBox.Show ("Coordinates out of range.",  "Move Pin");
								return;
							}
							copymaintozero();
							// As in mode_moveconnection, the offset from the pin's old position is
							// applied to the pin and to its number and name positions, so they
							// move together.
							tracksx -= condata[conmaxadd];
							tracksy -= condata[conmaxadd+1];
							condata[conmaxadd]= condata[conmaxadd]+tracksx;
							condata[conmaxadd+1] = condata[conmaxadd+1]+tracksy;
							condata[conmaxadd+4]= condata[conmaxadd+4]+tracksx;
							condata[conmaxadd+5]= condata[conmaxadd+5]+tracksy;
							condata[conmaxadd+8]= condata[conmaxadd+8]+tracksx;
							condata[conmaxadd+9]= condata[conmaxadd+9]+tracksy;
							mode = mode_editpin;
							statusbar1str = "Edit Pin";
							if (posonscreenq(condata[conmaxadd],condata[conmaxadd+1]) == 0)
							{
								middlex = condata[conmaxadd];
								middley = condata[conmaxadd+1];
							}
							setpinoriginxy();
							pininfo();
							Invalidate();
						}
						else if (mode == mode_reference  && e.Button == MouseButtons.Left)
						{
							tracksx = snapax (bufferint+middlex);
							tracksy = snapax (bufferint2+middley);
							if (tracksx > UPPERLIMIT || tracksx < LOWERLIMIT || tracksy > UPPERLIMIT || tracksy < LOWERLIMIT)
							{
								MessageBox.Show ("Coordinates out of range.", "Move Reference.");
								return;
							}
							copymaintozero();
							refx = tracksx;
							refy = tracksy;
							setreforiginxy();
							mode = mode_reference;
							statusbar1str = "Edit Reference.";
							Invalidate();
						}
						else if (mode == mode_blockmode3 && e.Button == MouseButtons.Left)
						{
							tracksy = snapax (bufferint2+middley);
							tracksx = snapax (bufferint+middlex);
							copymaintozero();
							// In mode_blockmode3, a left click passes the snapped point to
							// shiftblock, and the screen is redrawn only when the result is not 1.
							k = shiftblock (tracksx, tracksy);
							mode = mode_blockmode3;
							statusbar1str = "Blockmode.";
							if (k != 1) Invalidate();
						}
					}
				}
			}
		}
	}

}
