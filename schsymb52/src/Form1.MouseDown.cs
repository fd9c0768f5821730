/*
 * Turns each mouse press on the drawing form into either a view change or an edit of the symbol's
 * data arrays, picking the action from the button, the Shift or Control key and the current value
 * of mode. The click is first made relative to the centre of the client area and scaled by
 * mpyzoom. Most branches then add middlex/middley, snap the point with snapax and reject it if it
 * falls outside LOWERLIMIT..UPPERLIMIT. Tracks, pins, texts, references and separators are kept in
 * flat int arrays (trackdata, condata, textdata, refdata, seperdata). Each array is scanned from
 * index 1 up to a NETNAMEMAPLEN end marker, new items go just before that marker, and the item
 * being edited is held in trackmaxadd, conmaxadd, textmaxadd, refmaxadd or sepermaxadd. Most
 * branches end by setting a new mode and status text and calling redraw, so the next click carries
 * on the same editing sequence.
 */
using System.Windows.Forms;

namespace schsymb52
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Runs on every mouse press. The middle button and Shift+left only change the view; other
		/// left clicks act according to mode. Most mode tests form an else-if chain, but two groups
		/// further down are separate if statements, so a mode set by one branch can be matched by a
		/// later test in the same press.
		/// </summary>
		private void Form_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Single-letter locals are scratch values that each branch reuses with its own
			// meaning.
			int i,j,k,l,m,n,o,p,q,r,s,t,u,v,w,x,y,z,aa;
			// ab and ac start as the click position in client pixels.
			int ab=e.X;
			int ac=e.Y;
			if (e.Button==System.Windows.Forms.MouseButtons.Middle)
			{
				// The middle button recentres the view on the clicked point. ClientWidth>>1 is
				// half the client width, so the pixel offset from the centre is scaled to drawing
				// units by mpyzoom. Example: a width of 800 and e.X of 600 give an offset of 100
				// pixels before scaling.
				middlex+=mpyzoom(ab-(ClientWidth>>1));
				middley+=mpyzoom(ac-(ClientHeight>>1));

				// The new centre is clamped to the limits here, whereas the Shift+left pan below
				// drops an out-of-range move.
				if (middlex>UPPERLIMIT) middlex=UPPERLIMIT;
				if (middlex<LOWERLIMIT) middlex=LOWERLIMIT;
				if (middley>UPPERLIMIT) middley=UPPERLIMIT;
				if (middley<LOWERLIMIT) middley=LOWERLIMIT;
				this.Invalidate();
			}

			// cms_Opening is called on every press, before any button filtering.
			cms_Opening(sender);

			// Right presses go no further unless mode is 0. Left presses with Control held stop
			// here entirely.
			if (e.Button==System.Windows.Forms.MouseButtons.Right && mode!=0) return;
			if (e.Button==System.Windows.Forms.MouseButtons.Left && 
				(System.Windows.Forms.Control.ModifierKeys & Keys.Control) == Keys.Control)
				return;

			// From here on, ab and ac are offsets in drawing units from the view centre, so
			// (ab+middlex, ac+middley) is the clicked drawing position.
			ab-=(ClientWidth>>1);
			ab=mpyzoom(ab);

			ac-=(ClientHeight>>1);
			ac=mpyzoom(ac);

			// Shift+left makes the clicked point the new view centre. If that point lies outside
			// the limits, the pan is dropped rather than clamped.
			if (e.Button==System.Windows.Forms.MouseButtons.Left && (System.Windows.Forms.Control.ModifierKeys & Keys.Shift) == Keys.Shift)
			{
				if (middlex+ab>UPPERLIMIT || middlex+ab<LOWERLIMIT) return;
				if (middley+ac>UPPERLIMIT || middley+ac<LOWERLIMIT) return;
				middlex+=ab;
				middley+=ac;
				this.Invalidate();
			}
			else if (mode==1 && e.Button==System.Windows.Forms.MouseButtons.Left)
			{
				// Mode 1 takes the first end of a new line. Nothing goes into trackdata yet: the
				// point is kept in tracksx/tracksy and as the origin, and mode 2 waits for the
				// second click.
				tracksx=snapax(ab+middlex);
				tracksy=snapax(ac+middley);
				if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
				{
					System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
						"New line.");
					return;
				}

				mode=2;
				statusbar1str = "New line. Move cursor to second position then click left mouse button.";
				originx=tracksx;
				originy=tracksy;

				this.Invalidate();
			}
			else if (mode==2 && e.Button==System.Windows.Forms.MouseButtons.Left)
			{

				// Mode 2 writes the two-point line. Each track point takes four words: x, y, a
				// flag word and a width.
				tracksx2=snapax(ab+middlex);
				tracksy2=snapax(ac+middley);
					
				if (tracksx2>UPPERLIMIT || tracksx2<LOWERLIMIT || tracksy2>UPPERLIMIT || tracksy2<LOWERLIMIT)
				{
					System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
						"New line.");
					return;
				}

				// copymaintozero is called before trackdata is written, as in the other branches
				// below that change item data.
				copymaintozero();
				mode=3;

				// track65535 gives the index at which a new track is appended.
				s=track65535();

				// The first point gets flag word reset1 and width 0.
				trackdata[s] = snapax(tracksx);
				trackdata[s + 1] = snapax(tracksy);
				trackdata[s + 2] = reset1;
				trackdata[s + 3] = 0;
				s+=4;

				// trackmaxadd points at the second point, which gets set13 and the current
				// nexttrackwidth, so editing continues from the line's far end.
				trackmaxadd=s;
				trackdata[s] = snapax(tracksx2);
				trackdata[s + 1] = snapax(tracksy2);
				trackdata[s + 2] = set13;
				trackdata[s + 3] = nexttrackwidth;
				s+=4;

				// A reset0 word closes the track and NETNAMEMAPLEN marks the end of the array.
				// Every scanning loop in this method stops on these two values.
				trackdata[s] = reset0;
				trackdata[s + 1] = NETNAMEMAPLEN;

				statusbar1str="Edit line.";
				displayoriginoff();
				settrackoriginxy();
				trackinfo();
				redraw();
			}	
			else if (mode==3 && e.Button==System.Windows.Forms.MouseButtons.Left)
			{
				statusbar1str="Edit line";
				// Mode 3 appends a segment after the point at trackmaxadd. The range check uses
				// the unsnapped position; snapax is applied only when storing.
				tracksx=ab+middlex;
				tracksy=ac+middley;

				if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
				{
					System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
						"Edit line.");
					return;
				}

				// mmu must return 1 for the 16 words requested from the track array (selector 1).
				// Otherwise the edit is abandoned: highlighting is cleared and changefunction0 is
				// called.
				if (mmu(16,1)!=1)
				{
					System.Windows.Forms.MessageBox.Show("No room for new segment",
						"Edit line.");
					unhatchtracks();
					changefunction0();
					redraw();
					return;
				}

				copymaintozero();
				displayoriginoff();
				// trackmakeroom is called on the current point, and the new point is then written
				// four words after it, with flag word 0. The new point becomes the current point.
				trackmakeroom(trackmaxadd);

				s=trackmaxadd+4;

				trackmaxadd=s;
				trackdata[s]=snapax(tracksx);
				trackdata[s+1]=snapax(tracksy);
				trackdata[s+2]=0;
				trackdata[s+3]=nexttrackwidth;

				hatchtrackmaxadd();

				trackinfo();
				settrackoriginxy();

				// posonscreenq returns 0 when the point is off screen, and the view is then
				// recentred on it. The same check follows most of the track selections below.
				if (posonscreenq(trackdata[trackmaxadd],trackdata[trackmaxadd+1])==0)
				{
					middlex=trackdata[trackmaxadd];
					middley=trackdata[trackmaxadd+1];
				}

				redraw();
			}
			else if (mode==10 && e.Button==System.Windows.Forms.MouseButtons.Left)
			{
				// Mode 10 selects the track point nearest the cursor by Manhattan distance
				// |dx|+|dy|. Example: cursor (100,50) and point (130,10) give 30+40 = 70. Only a
				// strictly smaller distance replaces the best, so the first of several equal
				// points wins; with no points, n stays 1.
				cursx=(ab+middlex);
				cursy=(ac+middley);

				l=MAXINTEGER;
				n=1;
				r=1;

				while (trackdata[r]!=NETNAMEMAPLEN)
				{
					m=abs(trackdata[r]-cursx)+abs(trackdata[r+1]-cursy);
								
					if (m<l)
					{
						n=r;
						l=m;
					}

					// Step to the next 4-word point; a reset0 word between tracks costs one extra
					// index.
					r+=4;
					if (trackdata[r]==reset0) r++;
				}

				trackmaxadd=n;
				hatchtrackmaxadd();

				mode=3;
				statusbar1str="Edit line.";
				trackinfo();
				settrackoriginxy();
				if (posonscreenq(trackdata[trackmaxadd],trackdata[trackmaxadd+1])==0)
				{
					middlex=trackdata[trackmaxadd];
					middley=trackdata[trackmaxadd+1];
				}

				gettrackattributes();
				redraw();
			}
			else if (mode==mode_findedittrack2 && e.Button==System.Windows.Forms.MouseButtons.Left)
			{
				// mode_findedittrack2 first looks for a point exactly at the snapped click. The
				// search runs forward from the point after the current one to the end of the
				// array.
				i=snapax(ab+middlex);
				j=snapax(ac+middley);
				r=trackmaxadd;
				r+=4;

				while (true)
				{
					// A reset0 separator is stepped over. If NETNAMEMAPLEN comes right after it,
					// the forward search ends.
					if (trackdata[r]==reset0)
					{
						r++;
						if (trackdata[r]==NETNAMEMAPLEN) break;
						continue;
					}
					if (trackdata[r]==i && trackdata[r+1]==j)
					{
						unhatchtracks();
						trackmaxadd=r;
						hatchtrackmaxadd();

						mode=3;
						trackinfo();
						statusbar1str="Edit line.";
						settrackoriginxy();
						if (posonscreenq(trackdata[trackmaxadd],trackdata[trackmaxadd+1])==0)
						{
							middlex=trackdata[trackmaxadd];
							middley=trackdata[trackmaxadd+1];
						}

						gettrackattributes();
						redraw();
						return;
					}
					r+=4;
				}

				// If nothing matched after the current point, search again from the start up to
				// and including the current point. Repeated clicks on stacked points therefore
				// cycle through them. This path recentres the view without the on-screen test.
				r=1;
				while (r<=trackmaxadd)
				{
					if (trackdata[r]==i && trackdata[r+1]==j)
					{
						unhatchtracks();
						trackmaxadd=r;
						hatchtrackmaxadd();

						mode=3;
						trackinfo();
						statusbar1str="Edit line.";
						settrackoriginxy();
						middlex=trackdata[trackmaxadd];
						middley=trackdata[trackmaxadd+1];

						gettrackattributes();
						redraw();
						return;
					}
					r+=4;
					if (trackdata[r]==reset0) r++;
				}

				// With no exact match anywhere, fall back to the nearest point by Manhattan
				// distance, as in mode 10.
				cursx=(ab+middlex);
				cursy=(ac+middley);

				l=MAXINTEGER;
				n=1;
				r=1;

				while (trackdata[r]!=NETNAMEMAPLEN)
				{
					m=abs(trackdata[r]-cursx)+abs(trackdata[r+1]-cursy);
								
					if (m<l)
					{
						n=r;
						l=m;
					}

					r+=4;
					if (trackdata[r]==reset0) r++;
				}

				unhatchtracks();
				trackmaxadd=n;
				hatchtrackmaxadd();

				mode=3;
				statusbar1str="Edit line.";
				trackinfo();
				settrackoriginxy();
				if (posonscreenq(trackdata[trackmaxadd],trackdata[trackmaxadd+1])==0)
				{
					middlex=trackdata[trackmaxadd];
					middley=trackdata[trackmaxadd+1];
				}
								
				gettrackattributes();
				redraw();
			}
			else if (mode==mode_newseperator && e.Button==System.Windows.Forms.MouseButtons.Left)
			{
				// seperdata holds one word per separator, its y value, followed by NETNAMEMAPLEN.
				// r stops on that marker, so the new separator takes its place.
				r=1;
				while (seperdata[r]!=NETNAMEMAPLEN) r++;

				// Only the vertical position is used; the click's x is ignored.
				k=ac+middley;
				k=snapax(k);
				if (k>UPPERLIMIT || k<LOWERLIMIT)
				{
					System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
						"New Seperator");
					return;
				}

				copymaintozero();

				seperdata[r]=k;
				seperdata[r+1]=NETNAMEMAPLEN;
				sepermaxadd=r;
				seperoriginxy();
				mode=7;
				statusbar1str="Edit Seperator.";
				seperhatchadd=sepermaxadd;
				redraw();
			}
			else if (mode==mode_newpin && e.Button==System.Windows.Forms.MouseButtons.Left)
			{
				// A new pin is appended after the last pin record. Each record has ten fixed words
				// and then a variable part that ends with 255; condatapast255 steps over that
				// part.
				copymaintozero();

				r=1;
				while (condata[r]!=NETNAMEMAPLEN)
				{
					r+=10;
					r=condatapast255(r);
				}

				o=snapax(ab+middlex);
				p=snapax(ac+middley);

				if (o>UPPERLIMIT || o<LOWERLIMIT || p>UPPERLIMIT || p<LOWERLIMIT)
				{
					System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
						"New Pin.");
					return;
				}

				// Record as written here: x, y, flags 0, nextpinsize, the position that
				// mode_movepinnumber moves (+4/+5), uniquepinnumber's result (+6), nextpinangle
				// (+7), and the position that mode_movepinname moves (+8/+9). Example: a pin at
				// (1000,2000) gets +4/+5 = (900,1950) and +8/+9 = (1100,2000).
				conmaxadd=r;
				condata[r]=o;
				condata[r+1]=p;
				condata[r+2]=0;
				condata[r+3]=nextpinsize;
				condata[r+4]=o-100;
				condata[r+5]=p-50;
				condata[r+6]=0;
				condata[r+7]=nextpinangle;
				condata[r+8]=o+100;
				condata[r+9]=p;

				// The variable part here is a single word holding mode_keyreader, then the 255
				// terminator, then the array's end marker.
				r+=10;
				condata[r]=mode_keyreader;
				condata[r+1]=255;
				condata[r+2]=NETNAMEMAPLEN;

				// The number is assigned only after the record and end marker exist, and
				// autoadjustpinatconmaxadd then runs on the new pin.
				condata[conmaxadd+6]=uniquepinnumber();
				autoadjustpinatconmaxadd();

				mode=4;
				pininfo();
				setpinoriginxy();
				if (posonscreenq(condata[conmaxadd],condata[conmaxadd+1])==0)
				{
					middlex=condata[conmaxadd];
					middley=condata[conmaxadd+1];
				}
				statusbar1str="Edit Pin.";
				// set13 is OR'd into the new pin's flag word. The pin, text and reference find
				// branches do the same for the item they choose.
				condata[conmaxadd+2]=condata[conmaxadd+2] | set13;
				redraw();
			}
			else if (mode==mode_findseperator && e.Button==System.Windows.Forms.MouseButtons.Left)
			{
				// Nearest separator by vertical distance only. Entries are one word each, so r
				// steps by 1. The view jumps to the chosen separator with x fixed at MIDDLELIMIT.
				cursy=(ac+middley);

				l=MAXINTEGER;
				n=1;
				r=1;

				while (seperdata[r]!=NETNAMEMAPLEN)
				{
					m=abs(seperdata[r]-cursy);
					if (m<l)
					{
						n=r;
						l=m;
					}
					r++;
				}

				sepermaxadd=n;
				middley=seperdata[sepermaxadd];
				middlex=MIDDLELIMIT;
				mode=7;
				statusbar1str="Edit Seperator.";
				seperoriginxy();
				seperhatchadd=sepermaxadd;
				redraw();
			}
			else if (mode==mode_findeditpin && e.Button==System.Windows.Forms.MouseButtons.Left)
			{
				// Nearest pin anchor by Manhattan distance. Pin records vary in length, so each
				// step is ten words followed by condatapast255.
				cursy=(ac+middley);
				cursx=(ab+middlex);

				l=MAXINTEGER;
				n=1;
				r=1;

				while (condata[r]!=NETNAMEMAPLEN)
				{
					m=abs(condata[r]-cursx)+abs(condata[r+1]-cursy);
								
					if (m<l)
					{
						n=r;
						l=m;
					}

					r+=10;
					r=condatapast255(r);
				}

				conmaxadd=n;
				mode=4;
				statusbar1str="Edit Pin.";

				getpinattributes();
				pininfo();
				setpinoriginxy();
				middlex=condata[conmaxadd];
				middley=condata[conmaxadd+1];

				// Other pins are unhatched before set13 is OR'd into the chosen pin's flag word.
				unhatchpins();

				condata[conmaxadd+2]=condata[conmaxadd+2] | set13;
				redraw();
			}
			else if (mode==16 && e.Button==System.Windows.Forms.MouseButtons.Left)
			{
				// Mode 16 moves the current pin. tracksx/tracksy become the offset from the pin's
				// anchor, and the same offset is added to both label positions so they keep their
				// placement. Example: an anchor at (1000,2000) clicked to (1200,2000) moves all
				// three points by 200 in x.
				tracksx=snapax(ab+middlex);
				tracksy=snapax(ac+middley);

				if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
				{
					System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
						"Move Pin.");
					return;
				}

				copymaintozero();
				displayoriginoff();

				tracksx-=condata[conmaxadd];
				tracksy-=condata[conmaxadd+1];

				condata[conmaxadd]=condata[conmaxadd]+tracksx;
				condata[conmaxadd+1]=condata[conmaxadd+1]+tracksy;
				condata[conmaxadd+4]=condata[conmaxadd+4]+tracksx;
				condata[conmaxadd+5]=condata[conmaxadd+5]+tracksy;
				condata[conmaxadd+8]=condata[conmaxadd+8]+tracksx;
				condata[conmaxadd+9]=condata[conmaxadd+9]+tracksy;
				setpinoriginxy();

				mode=4;
				statusbar1str="Edit Pin";
				redraw();
			}
			else if (mode==mode_movepinnumber && e.Button==System.Windows.Forms.MouseButtons.Left)
			{
				// Only the +4/+5 position is replaced; the pin anchor stays where it is.
				tracksx=snapax(ab+middlex);
				tracksy=snapax(ac+middley);

				if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
				{
					System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
						"Move Pin Number.");
					return;
				}

				copymaintozero();
				displayoriginoff();
				tx1=tracksx;
				ty1=tracksy;

				condata[conmaxadd+4]=tx1;
				condata[conmaxadd+5]=ty1;

				mode=4;
				statusbar1str="Edit Pin.";
				redraw();
			}
			else if (mode==mode_movepinname && e.Button==System.Windows.Forms.MouseButtons.Left)
			{
				// Only the +8/+9 position is replaced; the pin anchor stays where it is.
				tracksx=snapax(ab+middlex);
				tracksy=snapax(ac+middley);

				if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
				{
					System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
						"Move Pin Name.");
					return;
				}

				copymaintozero();
				displayoriginoff();
				tx1=tracksx;
				ty1=tracksy;

				condata[conmaxadd+8]=tx1;
				condata[conmaxadd+9]=ty1;

				mode=4;
				statusbar1str="Edit Pin";
				redraw();
			}
			else if (mode==mode_repeattrack && e.Button==System.Windows.Forms.MouseButtons.Left)
			{
				// Repeat line copies the whole track that contains trackmaxadd so that its first
				// point lands on the click. y and z hold that offset.
				tracksx=snapax(ab+middlex);
				tracksy=snapax(ac+middley);

				t=startoftrack(trackmaxadd);
				y=tracksx-trackdata[t];
				z=tracksy-trackdata[t+1];

				t=startoftrack(trackmaxadd);
				while (trackdata[t]!=reset0)  // check all repeats are within limits
				{
					// Every translated point is checked before anything is written, so a rejected
					// repeat leaves trackdata unchanged.
					v=trackdata[t];
					u=trackdata[t+1];
					v+=y;
					u+=z;
					if (v>UPPERLIMIT || v<LOWERLIMIT || u>UPPERLIMIT || u<LOWERLIMIT)
					{
						System.Windows.Forms.MessageBox.Show("Repeat out of range.",
							"Repeat line.");
						return;
					}
					t+=4;
				}

				copymaintozero();

				t=startoftrack(trackmaxadd);
				// u counts 4 words per point plus 8 more. Example: a three-point track asks mmu
				// for 12+8 = 20 words.
				u=0;
				while (trackdata[t]!=reset0)  // check can make room for repeat
				{
					t+=4;
					u+=4;
				}
				u+=8;
				if (mmu(u,1)!=1)
				{
					System.Windows.Forms.MessageBox.Show("No room to repeat line.",
						"Repeat line.");

					mode=3;
					statusbar1str="Edit line.";
					redraw();
					return;
				}

				displayoriginoff();

				// The offset is recomputed from startoftrack. The copy is written at the append
				// index from track65535, and trackmaxadd moves to the copy's first point.
				unhatchtracks();
				w=track65535();
				t=startoftrack(trackmaxadd);
				y=tracksx-trackdata[t];
				z=tracksy-trackdata[t+1];

				trackmaxadd=w;

				// For each point, x and y are shifted by the offset and the flag word and width
				// are copied unchanged. The do-while always copies at least one point.
				do
				{
					u=trackdata[t];
					u+=y;
					trackdata[w]=u;
					w++;
					t++;

					u=trackdata[t];
					u+=z;
					trackdata[w]=u;
					w++;
					t++;

					for (u=1;u<=2;u++)
					{
						trackdata[w]=trackdata[t];
						w++;
						t++;
					}
				}
				while(trackdata[t]!=reset0);

				// Close the copy with reset0 and re-mark the end of the array.
				trackdata[w]=reset0;
				trackdata[w+1]=NETNAMEMAPLEN;

				unhatchtracks();
				hatchtrackmaxadd();

				mode=3;
				statusbar1str="Edit line.";
				trackinfo();
				settrackoriginxy();

				if (posonscreenq(trackdata[trackmaxadd],trackdata[trackmaxadd+1])==0)
				{
					middlex=trackdata[trackmaxadd];
					middley=trackdata[trackmaxadd+1];
				}

				redraw();
				mousemove(laste);
			}
			else
			{
				// This test and the next two are separate if statements, so after the shift branch
				// sets mode 3, the later tests still run against the new mode.
				if (mode==mode_shifttrack && e.Button==System.Windows.Forms.MouseButtons.Left)
				{
					tracksx=snapax(ab+middlex);
					tracksy=snapax(ac+middley);

					// Shift line moves every point of the current track by the offset that puts
					// the selected point, not the first one, on the click. A first pass
					// range-checks all moved points; only then does a second pass write them.
					y=tracksx-trackdata[trackmaxadd];
					z=tracksy-trackdata[trackmaxadd+1];

					t=startoftrack(trackmaxadd);
					w=t;
					do
					{
						v=y+trackdata[t];
						u=z+trackdata[t+1];
						if (v>UPPERLIMIT || v<LOWERLIMIT || u>UPPERLIMIT || u<LOWERLIMIT)
						{
							System.Windows.Forms.MessageBox.Show("Line shift out of range.",
								"Shift line.");
							return;
						}
						copymaintozero();
						t+=4;
					}
					while(trackdata[t]!=reset0);

					t=w;
					do
					{
						trackdata[t]=trackdata[t]+y;
						trackdata[t+1]=trackdata[t+1]+z;
						t+=4;
					}
					while(trackdata[t]!=reset0);

					mode=3;
					statusbar1str="Edit line.";
					settrackoriginxy();
					trackinfo();
					redraw();
					mousemove(laste);
				}

				// Repeat pin asks mmu for 112 words in the pin array (selector 3). On failure the
				// mode returns to 4 without a redraw.
				if (mode==mode_repeatpin && e.Button==System.Windows.Forms.MouseButtons.Left)
				{
					tracksx=snapax(ab+middlex);
					tracksy=snapax(ac+middley);

					if (mmu(104+8,3)!=1)
					{
						System.Windows.Forms.MessageBox.Show("No room to repeat pin.",
							"Repeat Pin.");
						statusbar1str="Edit Pin.";
						mode=4;
						return;
					}
					copymaintozero();
					displayoriginoff();
																
					x=1;
					while (condata[x]!=NETNAMEMAPLEN)
					{
						x+=10;
						x=condatapast255(x);
					}

					// conmaxadd moves to the new copy, while oldconmaxadd keeps the source pin.
					w=conmaxadd;
					oldconmaxadd=conmaxadd;
					conmaxadd=x;

					// 0-9
					for (u=1;u<=10;u++)
					{
						condata[x]=condata[w];
						w++;
						x++;
					}

					// pin pads
					while (condata[w]!=255)
					{
						condata[x]=condata[w];
						w++;
						x++;
					}

					// Copy the 255 terminator that stopped the loop, then mark the new end of the
					// array.
					condata[x]=condata[w];
					x++;

					condata[x] = NETNAMEMAPLEN; // end of conmaxage dummy

					// 0, 1, 8, 9, 4, 5
					v=tracksx-condata[conmaxadd];
					// v and u move the copy so its anchor lands on the click. The two label
					// positions take the same offset.
					u=tracksy-condata[conmaxadd+1];

					t=conmaxadd;

					condata[t] = condata[t] + v;
					condata[t + 1] = condata[t + 1] + u;
					condata[t + 8] = condata[t + 8] + v;
					condata[t + 9] = condata[t + 9] + u;
					condata[t + 4] = condata[t + 4] + v;
					condata[t + 5] = condata[t + 5] + u;

					// change pin numbers
					w=oldconmaxadd;
					condata[t+6]=condata[w+6];
					// The copy ends up with a fresh number from uniquepinnumber.
					condata[t+6]=uniquepinnumber();

					statusbar1str="Edit Pin.";
					setpinoriginxy();
					mode=4;

					unhatchpins();

					condata[conmaxadd+2]=condata[conmaxadd+2] | set13;

					redraw();
					return;
				}

				if (mode==mode_newreference && e.Button==System.Windows.Forms.MouseButtons.Left)
				{
					tracksx=snapax(ab+middlex);
					tracksy=snapax(ac+middley);

					if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
					{
						System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
							"New reference");
						return;
					}

					copymaintozero();

					// refdata entries are three words each (x, y, flags). The new entry replaces
					// the end marker, which moves three words further on.
					w=1;
					while (refdata[w]!=NETNAMEMAPLEN) w+=3;

					refdata[w]=tracksx;
					refdata[w+1]=tracksy;
					refdata[w+2]=0;
					refdata[w+3]=NETNAMEMAPLEN;
					refmaxadd=w;

					mode=6;
					displayoriginoff();
					originx=tracksx;
					originy=tracksy;
					statusbar1str="Edit Reference.";
					// set13 is OR'd into the new reference's flag word.
					refdata[refmaxadd + 2] = refdata[refmaxadd + 2] | set13;

					redraw();
					return;
				}

				if (mode==mode_repeatreference && e.Button==System.Windows.Forms.MouseButtons.Left)
				{
					tracksx=snapax(ab+middlex);
					tracksy=snapax(ac+middley);

					if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
					{
						System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
							"Repeat reference");
						return;
					}

					copymaintozero();

					// Repeat reference copies all three words of the current entry to the end and
					// then overwrites x and y with the click. The flag word is carried over before
					// set13 is added.
					q=1;
					while (refdata[q]!=NETNAMEMAPLEN) q+=3;

					r=refmaxadd;
					refmaxadd=q;
					for (u=1;u<=3;u++)
					{
						refdata[q]=refdata[r];
						q++;
						r++;
					}
					refdata[q]=NETNAMEMAPLEN;

					refdata[refmaxadd]=tracksx;
					refdata[refmaxadd+1]=tracksy;

					originx=tracksx;
					originy=tracksy;

					mode=6;
					statusbar1str="Edit Reference.";
					unhatchrefs();

					refdata[refmaxadd + 2] = refdata[refmaxadd + 2] | set13;
					redraw();
				}
				else if (mode==mode_movevalue && e.Button==System.Windows.Forms.MouseButtons.Left)
				{
					tracksx=snapax(ab+middlex);
					tracksy=snapax(ac+middley);

					if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
					{
						System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
							"Move value.");
						return;
					}

					copymaintozero();
					// The value label position is a single pair, valuex/valuey, not an array
					// entry.
					valuex=tracksx;
					valuey=tracksy;
					mode=mode_editvalue;
					statusbar1str="Edit value.";
					valueoriginxy();
					redraw();
				}
				else if (mode==26 && e.Button==System.Windows.Forms.MouseButtons.Left)
				{
					tracksx=snapax(ab+middlex);
					tracksy=snapax(ac+middley);

					if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
					{
						System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
							"New Text");
						return;
					}

					// Mode 26 asks for the text in Form2. A dr of 0 abandons the click; an empty
					// string leaves through changefunction0 without storing anything.
					Form2 dg=new Form2();
					dg.textBox1.Select();
					dg.textBox1.MaxLength=200;
					dg.ShowDialog();

					if (dg.dr==0) return;

					globaltextstring=dg.textBox1.Text;

					if (globaltextstring.Length==0)
					{
						changefunction0();
						redraw();
						return;
					}

					// Room is requested in the text array (selector 5), sized from the string
					// length plus one plus mode_newseperator.
					if (mmu(globaltextstring.Length+1+mode_newseperator,5)!=1)
					{
						System.Windows.Forms.MessageBox.Show("No room for new text.",
							"New text.");
						changefunction0();
						return;
					}

					copymaintozero();

					// Walk past each text record (six header words, then characters through 255)
					// until the end marker.
					s=1;
					while (textdata[s]!=NETNAMEMAPLEN)
					{ 
						s+=6;
						s=textdatapast255(s);
					}
					textmaxadd=s;

					// Header: x, y, nexttextflip, nexttextsize, nexttextangle, nexttextwidth. Then
					// come one word per UTF-16 character code, a 255 terminator and the end
					// marker. Example: "AB" takes 6+2+1 = 9 words before the marker.
					textdata[s]=tracksx;
					textdata[s+1]=tracksy;
					textdata[s+2]=nexttextflip;
					textdata[s+3]=nexttextsize;
					textdata[s+4]=nexttextangle;
					textdata[s+5]=nexttextwidth;

					s+=6;

					for (u=0;u<globaltextstring.Length;u++)
					{
						textdata[s]=globaltextstring[u];
						s++;
					}

					textdata[s] = 255;
					textdata[s + 1] = NETNAMEMAPLEN;

					mode=5;
					statusbar1str="Edit text.";
					displayoriginoff();
					settextoriginxy();
					textinfo();
					textdata[textmaxadd + 2] = textdata[textmaxadd + 2] | set13;
					redraw();
				}
				else if (mode==mode_findreference && e.Button==System.Windows.Forms.MouseButtons.Left)
				{
					cursy=(ac+middley);
					cursx=(ab+middlex);

					l=MAXINTEGER;
					n=1;
					r=1;

					while (refdata[r]!=NETNAMEMAPLEN)
					{
						m=abs(refdata[r]-cursx)+abs(refdata[r+1]-cursy);
																								
						if (m<l)
						{
							n=r;
							l=m;
						}
						r+=3;
					}

					refmaxadd=n;

					mode=6;
					statusbar1str="Edit Reference.";
					setreforiginxy();
					middlex=refdata[refmaxadd];
					middley=refdata[refmaxadd+1];
					refdata[refmaxadd+2]=refdata[refmaxadd+2] | set13;
					redraw();
				}
				else if (mode==mode_repeattext && e.Button==System.Windows.Forms.MouseButtons.Left)
				{
					tracksy=snapax(ac+middley);
					tracksx=snapax(ab+middlex);

					if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
					{
						System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
							"Repeat Text");
						return;
					}

					// u is the length of the current text record including its 255. For "AB",
					// textmaxadd+6 is stepped past the terminator to textmaxadd+9, so u is 9.
					u=textmaxadd+6;
					u=textdatapast255(u);
					u-=textmaxadd;

					if (mmu(u,5)!=1)
					{
						System.Windows.Forms.MessageBox.Show("No room to repeat text.",
							"Edit Text.");

						statusbar1str="Edit text.";
						mode=5;
						redraw();
						return;
					}

					copymaintozero();
					displayoriginoff();

					// y and z shift the copy so its anchor lands on the click.
					y=tracksx-textdata[textmaxadd];
					z=tracksy-textdata[textmaxadd+1];

					r=textmaxadd;
	
					q=1;
					while (textdata[q]!=NETNAMEMAPLEN)
					{
						q+=6;
						q=textdatapast255(q);
					}
					oldtextmaxadd=textmaxadd;
					textmaxadd=q;

					// Copy the six header words, then the characters up to the 255. The terminator
					// and end marker are then written fresh.
					for (u=1;u<=6;u++)
					{
						textdata[q]=textdata[r];
						r++;
						q++;
					}

					while (textdata[r]!=255)
					{
						textdata[q]=textdata[r];
						r++;
						q++;
					}

					textdata[q] = 255;
					textdata[q + 1] = NETNAMEMAPLEN;

					textdata[textmaxadd]=textdata[textmaxadd]+y;
					textdata[textmaxadd+1]=textdata[textmaxadd+1]+z;

					mode=5;
					statusbar1str="Edit text.";
					settextoriginxy();

					unhatchtexts();
					textdata[textmaxadd+2]=textdata[textmaxadd+2] | set13;
					redraw();
				}
				else if (mode==mode_findtext && e.Button==System.Windows.Forms.MouseButtons.Left)
				{
					// Nearest text anchor by Manhattan distance, stepping over each
					// variable-length record.
					cursy=(ac+middley);
					cursx=(ab+middlex);

					l=MAXINTEGER;
					n=1;
					r=1;

					while (textdata[r]!=NETNAMEMAPLEN)
					{
						m=abs(textdata[r]-cursx)+abs(textdata[r+1]-cursy);
								
						if (m<l)
						{
							n=r;
							l=m;
						}

						r+=6;
						r=textdatapast255(r);
					}

					textmaxadd=n;
					mode=5;
					statusbar1str="Edit Text.";
					displayoriginoff();

					gettextattributes();
					textinfo();
					settextoriginxy();
																		
					middlex=textdata[textmaxadd];
					middley=textdata[textmaxadd+1];
					textdata[textmaxadd+2]=textdata[textmaxadd+2] | set13;
																		
					redraw();
				}
				else if (mode==mode_blockmode1 && e.Button==System.Windows.Forms.MouseButtons.Left)
				{
					// This click sets the first corner of a block, and mode 32 then waits for the
					// opposite corner. bendx/bendy start equal to the first corner, so the box
					// begins with zero size.
					bstarty=snapax(ac+middley);
					bstartx=snapax(ab+middlex);

					if (bstartx>UPPERLIMIT || bstartx<LOWERLIMIT || bstarty<LOWERLIMIT || bstarty>UPPERLIMIT)
					{
						System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
							"Blockmode.");
						changefunction0();
						redraw();
						return;
					}

					statusbar1str="Move to opposite corner then press and release left mouse button.";
					mode=32;
					oldbstartx=bstartx;
					oldbstarty=bstarty;
					oldxx=bstartx;
					oldyy=bstarty;
					bendx=bstartx;
					bendy=bstarty;
					redraw();
				}
				else if (mode==mode_blockmodeshift && e.Button==System.Windows.Forms.MouseButtons.Left)
				{
					// shiftblock is called with the snapped click. A result of 1 returns without a
					// redraw; mode goes back to 8 either way.
					tracksy=snapax(ac+middley);
					tracksx=snapax(ab+middlex);

					copymaintozero();
					if (shiftblock(tracksx,tracksy)==1) 
					{
						mode=8; 
						statusbar1str="Blockmode.";
						return;
					}

					mode=8;
					statusbar1str="Blockmode.";
					redraw();
				}
				else if (mode==mode_blockmoderepeat && e.Button==System.Windows.Forms.MouseButtons.Left)
				{
					copymaintozero();
					tracksy=snapax(ac+middley);
					tracksx=snapax(ab+middlex);
					// The result of repeatblock only picks which path runs; both paths set mode 8
					// and redraw.
					if (repeatblock(tracksx,tracksy)==1)
					{
						mode=8; 
						statusbar1str="Blockmode.";
						redraw();
						return;
					}
					mode=8;
					statusbar1str="Blockmode.";
					redraw();
				}
				else if (mode==mode_movetext && e.Button==System.Windows.Forms.MouseButtons.Left)
				{
					tracksy=snapax(ac+middley);
					tracksx=snapax(ab+middlex);

					if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
					{
						System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
							"Move Text");
						return;
					}

					copymaintozero();
					displayoriginoff();
					textdata[textmaxadd]=tracksx;
					textdata[textmaxadd+1]=tracksy;
					statusbar1str="Edit text.";
					mode=5;
					settextoriginxy();
					redraw();
				}
				else if (mode==mode_movereference && e.Button==System.Windows.Forms.MouseButtons.Left)
				{
					tracksy=snapax(ac+middley);
					tracksx=snapax(ab+middlex);

					if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
					{
						System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
							"Move reference.");
						return;
					}

					copymaintozero();
					displayoriginoff();
					refdata[refmaxadd]=tracksx;
					refdata[refmaxadd+1]=tracksy;
					statusbar1str="Edit reference.";
					mode=6;
					setreforiginxy();
					redraw();
				}
				else
				{
					// These are separate if statements again. After mode_blockmodeorigin sets mode
					// 8, the mode==8 test further down also runs in the same press.
					if (mode==mode_blockmodeorigin && e.Button==System.Windows.Forms.MouseButtons.Left)
					{
						tracksy=snapax(ac+middley);
						tracksx=snapax(ab+middlex);

						if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
						{
							System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
								"Blockmode.");
							return;
						}

						// Only the block origin moves; no item data changes.
						originx=tracksx;
						originy=tracksy;
						mode=8;
						statusbar1str="Blockmode.";
						redraw();
					}

					if (mode==mode_relativeorigin && e.Button==System.Windows.Forms.MouseButtons.Left)
					{
						tracksy=snapax(ac+middley);
						tracksx=snapax(ab+middlex);

						if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
						{
							System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
								"Relative origin.");
							changefunction0();
																				
							redraw();
							return;
						}
						// The relative origin is stored, and changefunction0 resets the mode
						// whether or not the point was in range.
						reloriginx=tracksx;
						reloriginy=tracksy;
								
						changefunction0();
						redraw();
					}

					// Mode 32 takes the opposite block corner. A corner that is out of range, or
					// equal to the first corner, cancels block mode and clears blockboxonq.
					if (mode==32 && e.Button==System.Windows.Forms.MouseButtons.Left)
					{
						bendy=snapax(ac+middley);
						bendx=snapax(ab+middlex);

						if (bendx>UPPERLIMIT || bendx<LOWERLIMIT || bendy<LOWERLIMIT || bendy>UPPERLIMIT)
						{
							System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
								"Blockmode.");
							blockboxonq=0;
							changefunction0();
							redraw();
							return;
						}

						if (bstartx==bendx && bstarty==bendy)
						{
							System.Windows.Forms.MessageBox.Show("Zero block area not allowed.",
								"Blockmode.");
							blockboxonq=0;
							changefunction0();
							redraw();
							return;
						}

						// With blockboxonq set, the corners are swapped so that start holds the
						// smaller x and y. Example: start (500,300) and end (100,400) become start
						// (100,300) and end (500,400).
						if (blockboxonq!=0)
						{
							if (bstartx>=bendx)     
							{
								aa=bstartx;
								t=bendx;
								bendx=aa;
								bstartx=t;
							}
							if (bstarty>=bendy)
							{
								aa=bstarty;
								t=bendy;
								bendy=aa;
								bstarty=t;
							}
						}

						blockboxonq=1;

						statusbar1str="Blockmode.";
						mode=8;
						// The view and origin move to the start corner, and the selection is
						// rebuilt by calling deselectitems before selectitems.
						middlex=bstartx;                 
						middley=bstarty;
						originx=bstartx;                 
						originy=bstarty;

						deselectitems();
						selectitems();

						redraw();
					}
					else if (mode==5 && e.Button==System.Windows.Forms.MouseButtons.Left)
					{
						// In mode 5 a left click moves the current text's anchor to the snapped
						// point.
						tracksx=snapax(ab+middlex);
						tracksy=snapax(ac+middley);

						if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
						{
							System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
								"New Symbol");
							return;
						}

						copymaintozero();
				
						textdata[textmaxadd]=tracksx;
						textdata[textmaxadd + 1] = tracksy;

						statusbar1str="Edit Text.";
						settextoriginxy();
						textinfo();
						redraw();
					}
					else if (mode==4 && e.Button==System.Windows.Forms.MouseButtons.Left)
					{
						// A mode 4 click moves the current pin and both its label positions,
						// exactly as mode 16 does.
						tracksx=snapax(ab+middlex);
						tracksy=snapax(ac+middley);

						if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
						{
							System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
								"New Symbol");
							return;
						}

						copymaintozero();
						displayoriginoff();

						tracksx-=condata[conmaxadd];
						tracksy-=condata[conmaxadd+1];

						condata[conmaxadd]=condata[conmaxadd]+tracksx;
						condata[conmaxadd+1]=condata[conmaxadd+1]+tracksy;
						condata[conmaxadd+4]=condata[conmaxadd+4]+tracksx;
						condata[conmaxadd+5]=condata[conmaxadd+5]+tracksy;
						condata[conmaxadd+8]=condata[conmaxadd+8]+tracksx;
						condata[conmaxadd+9]=condata[conmaxadd+9]+tracksy;
						setpinoriginxy();

						mode=4;
						statusbar1str="Edit Pin";
						redraw();
					}
					else if (mode==6 && e.Button==System.Windows.Forms.MouseButtons.Left)
					{
						// A mode 6 click moves the current reference to the snapped point.
						tracksx=snapax(ab+middlex);
						tracksy=snapax(ac+middley);

						if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
						{
							System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
								"New Symbol");
							return;
						}

						copymaintozero();
						refdata[refmaxadd]=tracksx;
						refdata[refmaxadd+1]=tracksy;

						statusbar1str="Edit Reference.";
						setreforiginxy();
						redraw();
					}
					else if (mode==mode_editvalue && e.Button==System.Windows.Forms.MouseButtons.Left)
					{
						// A mode_editvalue click moves the value label to the snapped point.
						tracksx=snapax(ab+middlex);
						tracksy=snapax(ac+middley);

						if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
						{
							System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
								"New Symbol");
							return;
						}

						copymaintozero();
						valuex=tracksx;
						valuey=tracksy;
						statusbar1str="Edit Value.";
						setvalueoriginxy();
						redraw();
					}
					else if (mode==7 && e.Button==System.Windows.Forms.MouseButtons.Left)
					{
						// Mode 7 checks both coordinates but stores only the y of the current
						// separator.
						tracksx=snapax(ab+middlex);
						tracksy=snapax(ac+middley);

						if (tracksx>UPPERLIMIT || tracksx<LOWERLIMIT || tracksy>UPPERLIMIT || tracksy<LOWERLIMIT)
						{
							System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
								"Move seperator");
							return;
						}

						copymaintozero();
						seperdata[sepermaxadd]=tracksy;
						statusbar1str="Edit Seperator.";
						seperoriginxy();
						mode=7;
						statusbar1str="Edit Seperator.";
						seperhatchadd=sepermaxadd;
						redraw();
					}
					else if (mode==8 && e.Button==System.Windows.Forms.MouseButtons.Left)
					{
						// Mode 8 passes the click to shiftblock, as mode_blockmodeshift does.
						tracksy=snapax(ac+middley);
						tracksx=snapax(ab+middlex);

						copymaintozero();
						if (shiftblock(tracksx,tracksy)==1) 
						{
							mode=8; 
							statusbar1str="Blockmode.";
							return;
						}
																			
						mode=8;
						statusbar1str="Blockmode.";
						redraw();
					}
					else if (mode==mode_repeatseperator && e.Button==System.Windows.Forms.MouseButtons.Left)
					{
						// Repeat separator appends a new y value in the same way as
						// mode_newseperator.
						r=1;
						while (seperdata[r]!=NETNAMEMAPLEN) r++;

						k=ac+middley;
						k=snapax(k);
						if (k>UPPERLIMIT || k<LOWERLIMIT)
						{
							System.Windows.Forms.MessageBox.Show("Coordinates out of range.",
								"Repeat Seperator");
							return;
						}

						copymaintozero();

						seperdata[r]=k;
						seperdata[r+1]=NETNAMEMAPLEN;
						sepermaxadd=r;
						seperoriginxy();
						mode=7;
						statusbar1str="Edit Seperator.";
						seperhatchadd=sepermaxadd;
						redraw();
					}
				}
			}
		}
	}
}
