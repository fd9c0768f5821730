/*
 * Paints the board and rebuilds the menu strip on each paint, and holds the mode-reset and
 * net-tidying routines that the menus call. redraw7 works out the visible board window from
 * middlex, middley and the zoom. It draws the greyed layers before the live tracks, texts and
 * symbols, then the block box, grid and cursor aids on top. The menu strip is rebuilt from scratch
 * unless a drop-down is open, with one extra menu picked by the current mode, so resetting the
 * mode through changefunction0 and repainting changes which menu appears. The net-tidying routines
 * walk trackdata as variable-length track records ended by a 65535 sentinel.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;                             

namespace britefen 
{    
	public partial class Form1 : System.Windows.Forms.Form
	{                 
		/// <summary>
		/// Paint handler that draws the whole view in layers, so whatever is drawn later lies over
		/// what came before; status strips, menus and the tree view are refreshed here too.
		/// </summary>
		private void redraw7(object sender, PaintEventArgs e)
		{

			zz1.Text=
			
              "F1=Edit line. F2=New line. F3=Edit separator. F4=New separator. F5=Edit text. F6=New text. F7=Edit symbol. F8=New symbol.";
			zz2.Text=statusbar1str + " | " + statusbar2str;
			zz1.ForeColor=Color.Black;    
			zz1.BackColor=Color.White;
			sb1.Items.Clear();
			sb1.Items.Add(zz1);

			zz2.ForeColor=Color.Black;    
			zz2.BackColor=Color.White;
			sb2.Items.Clear();
			sb2.Items.Add(zz2);

			this.Controls.Add(sb1);
			this.Controls.Add(sb2);
			
			// In mode 0 the strings are blanked only after zz2 has taken their text, so a message
			// set in standard mode shows for one paint and is empty on the next.
			if(mode==0) {
				statusbar1str=" ";
				statusbar2str=" ";
			}

			ClientWidth=this.Width; 
		    ClientHeight=this.Height; 
			this.BackColor=Color.Black;   

			// Visible window in board units: half the client size, scaled by mpyzoom, either side
			// of the view centre, widened by 1000 on each side. A bound past UPPERLIMIT or
			// LOWERLIMIT is set to 56000 or 4000, not to the limit itself; the ...2 set below is
			// the same window without the 1000 margin.
			maxxeen=middlex + mpyzoom(ClientWidth/2) + 1000; if(maxxeen>UPPERLIMIT) maxxeen=56000;
			maxyeen=middley + mpyzoom(ClientHeight/2) + 1000; if(maxyeen>UPPERLIMIT) maxyeen=56000;
			minxeen=middlex - mpyzoom(ClientWidth/2) - 1000; if(minxeen<LOWERLIMIT) minxeen=4000;
			minyeen=middley - mpyzoom(ClientHeight/2) - 1000; if(minyeen<LOWERLIMIT) minyeen=4000;

			maxxeen2=middlex + mpyzoom(ClientWidth/2);  if(maxxeen2>UPPERLIMIT) maxxeen2=56000;
			maxyeen2=middley + mpyzoom(ClientHeight/2);  if(maxyeen2>UPPERLIMIT) maxyeen2=56000;
			minxeen2=middlex - mpyzoom(ClientWidth/2);  if(minxeen2<LOWERLIMIT) minxeen2=4000;
			minyeen2=middley - mpyzoom(ClientHeight/2);  if(minyeen2<LOWERLIMIT) minyeen2=4000;	

			// Greyed content goes first so the live tracks, texts and symbols painted later cover
			// it.
			greyfill(e);
			greynettracks(e);
			greysymbols(e);

			// textdata records start at index 1 and run until a 65535 sentinel; the low byte of
			// the record's third word is its layer. Only texts on layer displaystartlayer-1 are
			// greyed here, and layer 0 never is.
			int k=1; int l;
			while(textdata[k] != 65535) 
			{
				l=textdata[k+2] & 255;
				if(l==(displaystartlayer-1))
				{
					l=textdata[k+2] & 255;    
					if(layerenabled(l)!=0) if(l!=0) greydrawonetext(k,e);  
				}
				// k+=6 steps past the record's fixed words and textdatapast255 returns the index
				// where the next record starts, which the loop test then reads.
				k+=6; k=textdatapast255(k);    
			}
			
			if(tracksenabled!=0) nettracks(e);

			// Unlike the grey pass above, this draws texts on every enabled layer, layer 0
			// included.
			if(textenabled!=0) {
				k=1;    
				while(textdata[k] != 65535) 
				{
					l=textdata[k+2] & 255;
					if(layerenabled(l)!=0) drawonetext(k,e); 
					k+=6; k=textdatapast255(k); 
				}
			}

			if(symbolsenabled!=0) symbols(e);
			
			// The origin marker needs both coordinates non-zero; changefunction0 zeroes them,
			// which hides it.
			if(originx!=0 && originy!=0) redrawdisplayorigin(e);
			// Four edges of the block rectangle, corner to corner in order, from (bstartx,bstarty)
			// to (bendx,bendy).
			if(blockboxonq!=0) 
			{
				drawline(bstartx,bstarty,bendx,bstarty,1,Brushes.White,e);
				drawline(bendx,bstarty,bendx,bendy,1,Brushes.White,e);
				drawline(bendx,bendy,bstartx,bendy,1,Brushes.White,e);
				drawline(bstartx,bendy,bstartx,bstarty,1,Brushes.White,e);
			}
            box(e);
			if(gridonq!=0) grid(e);
			
			foreach(ToolStripMenuItem open in ms1.Items) if(open.DropDown.Visible) goto menubuilt; // an open menu keeps its items till the next paint
			// Every item but the last is removed; that last one goes only after Filing system has
			// been added, so the strip holds at least one item throughout the rebuild.
			while(ms1.Items.Count>1)
			{
				ms1.Items.RemoveAt(0);
			}

			ToolStripMenuItem aa=new ToolStripMenuItem("Filing system");
			ms1.Items.Add(aa);
			ms1.Items.RemoveAt(0);  

			aa.DropDownItems.Add("Directory",null,filedirclick);
			aa.DropDownItems.Add("Load",null,fileloadclick);
			aa.DropDownItems.Add("Save",null,filesaveclick);
			aa.DropDownItems.Add("New pcb",null,filenewclick);
			aa.DropDownItems.Add("Merge",null,filemergeclick);
			aa.DropDownItems.Add("Libraries",null,librariesclick);             
			aa.DropDownItems.Add("Load previous file",null,kpreviousclick);

			ToolStripMenuItem bb=new ToolStripMenuItem("Main menu");
			ms1.Items.Add(bb);              

			bb.DropDownItems.Add("F1 Edit track",null,f1edittrackclick);
			bb.DropDownItems.Add("F2 New track",null,f2newtrackclick);
			bb.DropDownItems.Add("F5 Edit text",null,f3edittextclick);
			bb.DropDownItems.Add("F6 New text",null,f4newtextclick);
			bb.DropDownItems.Add("F7 Edit symbol",null,f5editsymbolclick);
			bb.DropDownItems.Add("F8 New symbol",null,f6newsymbolclick);
			bb.DropDownItems.Add("F9 Blockmode",null,blockmodeclick);

			bb.DropDownItems.Add("Locate symbol",null,locatesymbolclick);
			bb.DropDownItems.Add("Clear pcb",null,clearpcbclick);
			bb.DropDownItems.Add("Align symbols to grid",null,alignsymbolsgridclick); 
			bb.DropDownItems.Add("Status",null,statusclick);
			bb.DropDownItems.Add("Capture screen to file",null,screencapture);

			ToolStripMenuItem cc=new ToolStripMenuItem("Options");
			ms1.Items.Add(cc);
           
			cc.DropDownItems.Add("(Z)oom",null,zoomclick);
			cc.DropDownItems.Add("(U)nzoom",null,unzoomclick);    
			// Has no click handler, so it acts only as a label for the digit keys.
			cc.DropDownItems.Add("(1-9) Zoom");
			cc.DropDownItems.Add("Focus on content",null,focusclick);
			cc.DropDownItems.Add("Ctrl G - Grid",null,gridclick);
			cc.DropDownItems.Add("Display/Printer switches",null,printerswitchesclick);
			cc.DropDownItems.Add("Relative origin",null,relorgclick);
			cc.DropDownItems.Add("Relative coordinates",null,relcoordsclick);
			cc.DropDownItems.Add("Absolute coordinates",null,abscoordsclick);
			cc.DropDownItems.Add("Imperial/Metric",null,impmetclick);
			cc.DropDownItems.Add("Imperial/Metric converter",null,impmetconvclick);
			cc.DropDownItems.Add("Track width calculator",null,twcclick);    
			cc.DropDownItems.Add("Track top layer view",null,toplayerclick);
			cc.DropDownItems.Add("Copper pour net names",null,ppnetnamesclick);
			cc.DropDownItems.Add("Display pcb size",null,pcbsizeclick);
			
			// The mode picks an extra menu placed between Options and Optimise/Route: Track for
			// mode 3, Text for 5, Blockmode for 8 and Symbol for mode_editsymbol.
			if(mode==3)
			{
				ToolStripMenuItem ss=new ToolStripMenuItem("Track");
				ms1.Items.Add(ss);

				ss.DropDownItems.Add("Tr(a)ck layer",null,trackwholelayerclick);
				ss.DropDownItems.Add("(B)ack one segment",null,trackbackclick);                 
				ss.DropDownItems.Add("(C)urrent segment",null,trackcurrclick);
				ss.DropDownItems.Add("(D)elete segment",null,trackdelclick);
				ss.DropDownItems.Add("(E)nd segment",null,trackendclick);
				ss.DropDownItems.Add("Autoroute se(g)ment",null,trackroutesegclick);
				ss.DropDownItems.Add("(H)ome segment",null,trackhomeclick);
				ss.DropDownItems.Add("(I)nvert track",null,trackinvertclick);
				ss.DropDownItems.Add("(J) Autoroute track",null,autoroutesegclick);
				ss.DropDownItems.Add("(K)ill whole track",null,trackkillclick);
				ss.DropDownItems.Add("Change segment (L)ayer",null,trackseglayerclick);
				ss.DropDownItems.Add("(N)ext segment",null,tracknextclick);
				ss.DropDownItems.Add("(O) Next segment clearance error",null,trackclrclick);
				ss.DropDownItems.Add("(Q) Next track to route",null,tracknextrouteclick);
				ss.DropDownItems.Add("(R)epeat track",null,trackrepeatclick);
				ss.DropDownItems.Add("Change (T)rack width",null,trackwidthclick);
				ss.DropDownItems.Add("Resist on/off",null,trackresistclick);
				ss.DropDownItems.Add("Change segment (W)idth",null,tracksegwidthclick);
				ss.DropDownItems.Add("(X) track net name",null,tracknetnameclick);
				ss.DropDownItems.Add("(Y) Highlight off",null,trackhighlightclick);
				ss.DropDownItems.Add("Rubberband track",null,trackrubberclick);
				ss.DropDownItems.Add("Change via size",null,trackviasizeclick);
				ss.DropDownItems.Add("Exchange layers on all tracks",null,trackexchangeclick);
				ss.DropDownItems.Add("Set all via size",null,trackallviasizeclick);
				ss.DropDownItems.Add("Round track corner",null,trackroundcornerclick);
				ss.DropDownItems.Add("Rubberband track then optimise it",null,opttrackclick);
				ss.DropDownItems.Add("Make arc from track",null,trackcircleclick);
				ss.DropDownItems.Add("Route one track gridless",null,routeonetrackgridless);
				ss.DropDownItems.Add("Route one segment gridless",null,routeoneseggridless);
			}

			if(mode==5)
			{
				ToolStripMenuItem zz= new ToolStripMenuItem("Text");
				ms1.Items.Add(zz);

				zz.DropDownItems.Add("(A)ttributes",null,textattrclick);
				zz.DropDownItems.Add("(C)urrent",null,textcurrclick);
				zz.DropDownItems.Add("(D)elete",null,textdelclick);
				zz.DropDownItems.Add("(F)lip",null,textflipclick);
				zz.DropDownItems.Add("(M)ove",null,textmoveclick);
				zz.DropDownItems.Add("(R)epeat",null,textrepeatclick);
			}

			if(mode==8)
			{
				ToolStripMenuItem ee=new ToolStripMenuItem("Blockmode");
				ms1.Items.Add(ee);

				ee.DropDownItems.Add("Rotate (A)nticlockwise",null,blockanticlick);
				ee.DropDownItems.Add("(C)urrent",null,blockcurrclick);
				ee.DropDownItems.Add("(E)rase",null,blockeraseclick);
				ee.DropDownItems.Add("Rotate C(l)ockwise",null,blockclockclick);
				ee.DropDownItems.Add("Set (O)rigin",null,blockorgclick);
				ee.DropDownItems.Add("(P)rint",null,blockprintclick);
				ee.DropDownItems.Add("(R)epeat",null,blockrepeatclick);
				ee.DropDownItems.Add("(S)hift",null,blockshiftclick);   
				ee.DropDownItems.Add("Block movable",null,blockmovableclick);
				ee.DropDownItems.Add("Block unmovable",null,blockunmovableclick);         
				ee.DropDownItems.Add("Change Pin/Pad Layers",null,blockpinpadclick);    
				ee.DropDownItems.Add("Add copper pour",null,copperpourclick); 
				ee.DropDownItems.Add("Erase copper pour inside block",null,erasecopperpourclick);   
				ee.DropDownItems.Add("Change via sizes inside block",null,changeviasizes_Click);   
            }

			if(mode==mode_editsymbol)
			{
				ToolStripMenuItem ff=new ToolStripMenuItem("Symbol");
				ms1.Items.Add(ff);

				ff.DropDownItems.Add("(A)ngle",null,symbolangleclick);
				ff.DropDownItems.Add("(C)urrent",null,symbolcurrclick);
				ff.DropDownItems.Add("(D)elete",null,symboldelclick);
				ff.DropDownItems.Add("Mov(e) Reference",null,symbolmoverefclick);
				ff.DropDownItems.Add("(F)lip",null,symbolflipclick);
				ff.DropDownItems.Add("(M)ove",null,symbolmoveclick);
				ff.DropDownItems.Add("Movable",null,symbolmovableclick);
				ff.DropDownItems.Add("Change Ref (N)umber",null,symbolrefnumberclick);
				ff.DropDownItems.Add("(R)epeat",null,symbolrepeatclick);
			    ff.DropDownItems.Add("Pin (S)wap",null,symbolswap2click);  
				ff.DropDownItems.Add("Upda(t)e symbol from Library",null,symbolupdateclick);
				ff.DropDownItems.Add("Update all symbols from Library",null,allsymbolupdateclick);
				ff.DropDownItems.Add("Unmovable",null,symbolunmovableclick);
				ff.DropDownItems.Add("Line up Symbols Vertically",null,symbollineupclick);
				ff.DropDownItems.Add("Repeat and Place Relative",null,symbolplacerelclick);
				ff.DropDownItems.Add("Override Pin/Pad Layer",null,symboloverrideclick);
				ff.DropDownItems.Add("Next clearance error",null,symbolclrerrorclick);
				ff.DropDownItems.Add("Reference angle",null,referenceangle);
			}
		   
			ToolStripMenuItem optimiseroute=new ToolStripMenuItem("Optimise/Route");
			ms1.Items.Add(optimiseroute);
			optimiseroute.DropDownItems.Add("Autoroute/Autoplace Options",null,autorouteoptionsclick);
			optimiseroute.DropDownItems.Add("Autoroute",null,autorouteclick);
			optimiseroute.DropDownItems.Add("Autoroute short tracks only",null,autorouteshortclick);
			optimiseroute.DropDownItems.Add("Autoroute method 2",null,autoroute2click);
			optimiseroute.DropDownItems.Add("Place and autoroute",null,placeandrouteclick);
			optimiseroute.DropDownItems.Add("Mitre",null,mitreclick);
			optimiseroute.DropDownItems.Add("Net length",null,netlengthclick);
			optimiseroute.DropDownItems.Add("% routed",null,percentroutedclick);
			optimiseroute.DropDownItems.Add("Autoplace to corner",null,autoplacecornerclick);
			optimiseroute.DropDownItems.Add("Swap autoplace",null,swapautoplaceclick);
			optimiseroute.DropDownItems.Add("Auto-autoplace",null,autoautoplaceclick);			
			optimiseroute.DropDownItems.Add("Rotational autoplace",null,rotautoclick);			
			optimiseroute.DropDownItems.Add("Orientate all symbols to angle 0",null,orientclick);
			optimiseroute.DropDownItems.Add("Optimise net",null,optnetclick);
			optimiseroute.DropDownItems.Add("Rubberband all tracks",null,rubberclick);
			optimiseroute.DropDownItems.Add("2 layers x/y biased",null,layer2biasclick);
			optimiseroute.DropDownItems.Add("Insert vertical",null,insvertclick);
			optimiseroute.DropDownItems.Add("Insert horizontal",null,inshorclick);

			ToolStripMenuItem ii= new ToolStripMenuItem("Design rules");
			ms1.Items.Add(ii);

			ii.DropDownItems.Add("Start clearance check",null,clearstartclick);
			ii.DropDownItems.Add("Set clearance",null,clearancesclick);
			ii.DropDownItems.Add("Unhighlight clearance errors",null,clearunhighlightclick);
			// A blank entry with no handler, separating the clearance items from the other checks.
			ii.DropDownItems.Add("  ");
			ii.DropDownItems.Add("Continuity check",null,contcheckclick);
			ii.DropDownItems.Add("Track layers out of range",null,tracksoutofrangeclick);
			ii.DropDownItems.Add("Via holes out of range click",null,viasoutofrangeclick);
			ii.DropDownItems.Add("Check copper pours within outline.",null,checkcopperpours);
			ii.DropDownItems.Add("Check split nets are joined",null,netscontiguous);
			ii.DropDownItems.Add("Check pcb 'outline' track is there",null,outlinethereq);
			ii.DropDownItems.Add("Check no via's on SMD pads",null,smdpadclick);
			
			ToolStripMenuItem jj= new ToolStripMenuItem("Extra functions");
			ms1.Items.Add(jj);
			jj.DropDownItems.Add("Gridless autorouter",null,gridlessclick);         
			jj.DropDownItems.Add("Different optimise net",null,optnet2click);
			jj.DropDownItems.Add("Shape based swap autoplace",null,fastp2);
			jj.DropDownItems.Add("Round off all 90 degree corners",null,roundallclick); 
			jj.DropDownItems.Add("Gerber import (PCBcad52 files only)",null,gerberimportclick);
			jj.DropDownItems.Add("Forward annotate",null,forwardannotateclick);  
			jj.DropDownItems.Add("Forward annotate current pcb",null,forwardannotateclick2);  
			jj.DropDownItems.Add("Make all vias minimum of 60/40 thou of an inch",null,viaminclick);  
			jj.DropDownItems.Add("Find netname",null,findnetnameclick);  
			jj.DropDownItems.Add("Legacy symbol angle",null,legacyclick);
			jj.DropDownItems.Add("Fix split nets",null,fixsplitnetsclick);
			jj.DropDownItems.Add("Auto create outline around pcb (rectangle)",null,pcboutlineclick);
			jj.DropDownItems.Add("Auto via whole pcb",null,autoviaclick);
			jj.DropDownItems.Add("Set tracks minimum width",null,settrackminwidth);
			jj.DropDownItems.Add("Set tracks maximum width",null,settrackmaxwidth);
			jj.DropDownItems.Add("Create new pcb outline",null,newpcboutline);
			jj.DropDownItems.Add("Swap autoplace incremental",null,fastpone);

			// Help is a top-level entry with its own click handler and no drop-down.
			ToolStripMenuItem ll=new ToolStripMenuItem("Help",null,pcbcad52help);
			ms1.Items.Add(ll);

			// This trailing blank item is the one the next rebuild keeps until Filing system
			// replaces it.
			ToolStripMenuItem mm=new ToolStripMenuItem(" ");
			ms1.Items.Add(mm);
			// Painting resumes here whether the menus were rebuilt or kept because a drop-down was
			// open.
			menubuilt:
			treeview(e);

			// The rubber band is drawn in modes 2 and 3, and only while rubber equals 2.
			if(mode==3 || mode==2)
			{
				if(rubber==2) drawrubber(e);
			}

			// Mode 32 redraws the block rectangle edge by edge on every paint.
			if(mode==32)
			{
				drawline(bstartx,bstarty,bendx,bstarty,1,Brushes.White,e);
				drawline(bstartx,bendy,bendx,bendy,1,Brushes.White,e);
				drawline(bstartx,bstarty,bstartx,bendy,1,Brushes.White,e);
				drawline(bendx,bstarty,bendx,bendy,1,Brushes.White,e);
				// winker counts 0,1,2,3 and wraps: from 3, 3+1 gives 4, and 4 & 3 gives 0.
				winker=winker+1;
				winker=winker & 3;

			}
			
			// The crosshair and shadow come last so nothing else is drawn over them.
			if(crosshair!=0) straightdraw(e);          				
			shadowdraw(e); 	           
		}

		/// <summary>
		/// Lets Windows handle pending messages, paints included, while a long task is still
		/// running.
		/// </summary>
		void doevents()
		{
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// Resets origin, track-mode state, status strings and the block box, sets mode 0 and
		/// repaints, which also rebuilds the menus without a mode-specific menu. When already in
		/// mode 0 it does nothing, not even a repaint.
		/// </summary>
		void changefunction0()           // Switch to standard mode
		{                                 
			if(mode==0) return;

			originx=0; originy=0;
			
			if(mode==3)
			{
				unhatchtracks();
				// The rbx/rby points are cleared only when leaving track mode.
				rbx1=0;rby1=0;rbx2=0;rby2=0;rbx3=0;rby3=0;
			}         

			statusbar1str=""; statusbar2str="";
			if(blockboxonq!=0) 
			{
				blockboxonq=0;
			}
			mode=0;
            redraw();
		}

		/// <summary>
		/// Same reset as changefunction0, except that it leaves rbx1..rby3 unchanged and does not
		/// repaint, so the screen keeps the old mode's menus until the next paint.
		/// </summary>
		void changefunction0noredraw()           // Switch to standard mode
		{                                 
			if(mode==0) return;

			originx=0; originy=0;
			
			if(mode==3)
			{
				unhatchtracks();
			}         

			statusbar1str=""; statusbar2str="";
			if(blockboxonq!=0) 
			{
				blockboxonq=0;
			}
			mode=0;
		}

		/// <summary>
		/// Status bar text is set only in redraw7 from statusbar1str and statusbar2str, so updating
		/// the bar means repainting.
		/// </summary>
		void sb1update()
		{
			redraw();
		} 
		/// <summary>
		/// Leaves any editing mode first, then runs zz_autoroute and reports the routed percentage
		/// before refitting the zoom and repainting.
		/// </summary>
		void gridlessclick(object sender, EventArgs e)
		{
			changefunction0();
		          
			zz_autoroute();                   
			
			MessageBox.Show("Autorouted " +  Convert.ToString(percentrouted()) + "%","Autoroute.");
			
			adjustzoom();
			redraw();   
		}   

		/// <summary>
		/// Runs in order: rubberband all tracks, remove duplicates, two optimise passes, a shell
		/// sort pass, then refits the zoom and shows the total net length.
		/// </summary>
		void optnet2click(object sender, EventArgs e)     //  Tidy nets to stop crossovers.
		{
			changefunction0();        

			rubberbandlot();
			undupelot();
			matrixoptimisenet();
			// The second pass starts from the result of the first.
			matrixoptimisenet();    
			matrixshellsortnet();

			adjustzoom();
			
			// The message that follows reads inchesstring after toinches has been given the summed
			// net lengths.
			toinches(getnetlengths());
			
			MessageBox.Show("Net length = "+inchesstring);
			
			redraw();
		}
		
		/// <summary>
		/// Calls array1 on each track that has more than one segment with the set8 bit in its
		/// fourth word.
		/// </summary>
		void matrixoptimisenet()
		{
			int k=1; int l,ll;

			// Find next track.
			
			while(trackdata[k] != 65535)
			{
				// A record has 16 header words from k, then 9-word segments until a word equal to
				// reset0; ll counts the flagged segments.
				l=k;
				l+=16;ll=0;    
				while(trackdata[l] !=reset0)
				{
					if((trackdata[l+3] & set8)!=0) ll++;
					l+=9;
				}

				if(ll>1)
				array1(k);

				// Skips to the end marker. For a track at k=1 with two segments: k becomes 17,
				// then 26, then 35, where the marker stands, and k++ moves the next track to 36.
				k+=16;
				while(trackdata[k] !=reset0) k+=9;

				k++;  // One after 65534 - the last segment of a track.
			}
		}
		
		/// <summary>
		/// Same record walk as matrixoptimisenet, but calls shellsorttrack on each track with two
		/// or more set8-flagged segments.
		/// </summary>
		void matrixshellsortnet()
		{
			int k=1; int l,ll;

			// Find next track.
			
			while(trackdata[k] != 65535)
			{
				// Counts this track's segments whose fourth word has the set8 bit set.
				l=k;
				l+=16;ll=0;    
				while(trackdata[l] !=reset0)
				{
					if((trackdata[l+3] & set8)!=0) ll++;
					l+=9;
				}

				if(ll>1)
				shellsorttrack(k);

				// Jumps past the 16 header words and each 9-word segment to the end marker; the
				// k++ below then lands on the next record or on the 65535 sentinel.
				k+=16;
				while(trackdata[k] !=reset0) k+=9;

				k++;  // One after 65534 - the last segment of a track.
			}
		}
		
	}
}
