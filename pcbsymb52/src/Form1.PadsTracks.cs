/*
 * Edits pads, tracks, pins and texts kept in flat integer arrays, and loads or saves the library,
 * reference and defaults files. Each array holds records from index 1 and ends with NETNAMEMAPLEN
 * after the last record. Pads take 6 words; track points take 4 words, with reset0 closing each
 * track; texts take 6 words and pins 10, each followed by a string ending in 255. Menu handlers
 * act on the record that padmaxadd, trackmaxadd or conmaxadd points at, and most call
 * copymaintozero before changing data. mmu and dummyrepeat check room and field limits before
 * records are added.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
namespace pcbsymb52 {
public partial class Form1 : Form {
	 /// <summary>
	 /// Builds the second status line for the current pad from the next-pad attributes and the
	 /// pad's own X and Y. A layer of 128 is shown as All, and a nonzero shape as Rect. realcoord
	 /// leaves its text in globaltextstring, so each call must be read before the next one.
	 /// </summary>
	 void padinfo(){int ax; string cx = "";
		 	cx += "Hole size=";
					cx += realcoord3(nextpadwidthinner) + " ";
			 	cx += " X-width=";
					cx += realcoord3(nextpadwidthouterx) + " ";
				 cx += " Y-width=";
					cx += realcoord3(nextpadwidthoutery) + " ";
					ax = nextpadlayer;
		 			if (ax == 128) cx += "Layer=All "; else
		 				cx += "Layer=" + Convert.ToString(ax) + " ";
		 			cx += "Shape=";
		 			if (nextpadshape != 0) cx += "Rect "; else
		 				cx += "Round ";
					ax = padmaxadd;
				 	realcoord(padata[ax]);
				 	cx += "X=" + globaltextstring + " ";
					realcoord(padata[ax + 1]);
				 	cx += "Y=" + globaltextstring + " ";
				statusbar2str = cx; return; }
	 void padcurrclick(object sender, EventArgs e){

		// Recentres the view on the current pad's X (word 0) and Y (word 1).
		middlex = padata[padmaxadd];
		 middley = padata[padmaxadd + 1];
		Invalidate();
		 }
	 void paddeleteclick(object sender, EventArgs e){
			 int ax; int bx; int cx; int dx;
		// Removes the current pad by copying every later 6-word record down by one record. With
		// pads at 1, 7 and 13 and the terminator at 19, deleting the pad at 7 copies 13..18 to
		// 7..12 and writes the terminator at 13.
		copymaintozero();
	 		displayoriginoff();
	 			cx=padmaxadd;
	 			// The terminator test runs only at record starts, because the inner loop always
	 			// copies exactly 6 words.
	 			for(dx=padmaxadd+6; !(padata[dx]==NETNAMEMAPLEN); ){
					for(bx=1; !(bx > 6); bx++){
						padata[cx]=padata[dx];
					 	dx++;
					 	cx++;}}
				padata[cx]=NETNAMEMAPLEN;
		compgonemakemode0();
		Invalidate();
		 }
	 void padmoveclick(object sender, EventArgs e){

		// These two handlers only set the mode; the pad is placed on a later left click.
		statusbar1str = "Move cursor to position then click left mouse button.";
		 mode = mode_movepad; sb1update();
		 }
	 void padrepeatclick(object sender, EventArgs e){

		statusbar1str = "Move cursor to position then click left mouse button.";
		 mode = mode_repeatpad; sb1update(); return; }
	 void padreprelclick(object sender, EventArgs e){
	 	 double ax; double bx;
		 int cx; int dx; int si; int di; int bp; int tx; int ur; int ex;
		 string ssx; int cense5;
		// Form29 chooses the units: radioButton1 means inches (cense5 0), otherwise millimetres.
		Form29 f29i=new Form29();
	 		f29i.radioButton1.Checked=true;
	 		f29i.ShowDialog(); if (f29i.dr==0) goto ab3;
	 		cense5=1; if (f29i.radioButton1.Checked) cense5=0;
			Form12 f12i;
	 		// Asks again until the shifts and the count are valid or the dialog is cancelled;
	 		// shifts must not be negative, and their sign comes from the radio buttons.
	 		for(;;){
	 			f12i=new Form12();
	 			if (cense5 == 0) f12i.label4.Text="Inches"; else
	 				f12i.label4.Text="Millimetres";
				f12i.textBox3.Text="1"; f12i.textBox3.MaxLength=5;
				f12i.textBox1.Text="0";
				f12i.textBox2.Text="0";
				f12i.radioButton1.Checked=true; f12i.radioButton3.Checked=true;
			f12i.ShowDialog(); if (f12i.dr==0) goto ab3;
		 	try{
		 	ax=Convert.ToDouble(f12i.textBox1.Text);
		 	bx=Convert.ToDouble(f12i.textBox2.Text);
		 	cx=Convert.ToInt32(f12i.textBox3.Text);}
		 	catch{ MessageBox.Show("Bad number."); continue;}
		 	if ((cx<1)) {MessageBox.Show("Repeats out of range"); continue;}
		 	if ((ax<0)) {MessageBox.Show("X shift out of range"); continue;}
		 	if ((bx<0)){MessageBox.Show("Y shift out of range"); continue;}
			 break;}
			if (f12i.radioButton2.Checked) ax=-ax;
			if (f12i.radioButton3.Checked) bx=-bx;
		 			tx=padmaxadd;
		 			copymaintozero();
			bp=0;
			do{
				// Each pass needs room for one more 6-word pad record in padata.
				if (!(mmu(mode_movepinname,7)==1)){
 					MessageBox.Show("No room to repeat pad.", "Repeat Pad.");
		 			statusbar1str = "Edit Pad.";
					 break;}
					// Copy n (bp+1) is offset n times the shift from the original pad at tx.
					// Inches scale by 1000 and millimetres by 39.37007874015748 (1000/25.4), so a
					// shift of 0.1 inch gives +100 and then +200.
					if (cense5 == 0){
		 				dx = (int)(padata[tx] + (ax) * 1000 * (bp + 1));
		 				si = (int)(padata[tx + 1] + (bx) * 1000 * (bp + 1)); } else {
		 				dx = (int)(padata[tx] +(ax) * 39.37007874015748 * (bp + 1));
		 				si =(int) (padata[tx + 1] + (bx) * 39.37007874015748 * (bp + 1));}
	// A copy that would land out of range stops the loop; copies already added stay.
	if ((dx < LOWERLIMIT) || (dx > UPPERLIMIT)){MessageBox.Show("Coordinates out of range.", "Repeat Pad.");
		 			statusbar1str = "Edit Pad.";
					 break;}
	if ((si < LOWERLIMIT) || (si > UPPERLIMIT)){MessageBox.Show("Coordinates out of range.", "Repeat Pad.");
		 			statusbar1str = "Edit Pad.";
					 break;}
		 			// Finds the terminator, appends a copy of the current pad and its attributes,
		 			// then backs up 6 words to overwrite the copy's X and Y.
		 			for(di = 1; !(padata[di]==NETNAMEMAPLEN); ) di += 6;
		 			ur=padmaxadd;
		 			for(ex=1; !(ex > 6); ex++){
					padata[di]=padata[ur];
		 			ur++;
					di++;}
		 			padata[di]=NETNAMEMAPLEN;
					di = di - 6; padata[di]=dx; padata[di + 1]=si; bp++;
		 } while (!(bp==cx));
		// Cancel from either dialog also lands here, so the origin and status line are refreshed
		// in every case.
		ab3:
		 		setpadoriginxy();
		 		padinfo();
		Invalidate();
		 }
		 /// <summary>
		 /// Makes the current pad's position the display origin.
		 /// </summary>
		 void setpadoriginxy(){

		originx=padata[padmaxadd];
		 originy=padata[padmaxadd+1]; }
	 void padcopyclick(object sender, EventArgs e){
			 int dx;
		// Copies words 2 to 5 of the current pad (flag word, hole and outer sizes) onto every pad,
		// the current one included. Positions stay as they are.
		copymaintozero();
	 			for(dx = 1; !(padata[dx]==NETNAMEMAPLEN); ){
					padata[dx+2]=padata[padmaxadd+2];
					padata[dx+3]=padata[padmaxadd+3];
					padata[dx+4]=padata[padmaxadd+4];
					padata[dx+5]=padata[padmaxadd+5];
		 		dx=dx+6; }
	 		 Invalidate();
		 }
		 /// <summary>
		 /// Returns 1 if room more words still fit below index 750000 in the array picked by rtype,
		 /// 0 if not, and 2 for an unknown rtype. It walks to the terminator, then adds room plus a
		 /// margin: 1 for tracks (1) and pins (3), 10 for texts (5), library (6) and pads (7). With
		 /// the pad terminator at 19, room 7 gives 36.
		 /// </summary>
		 int mmu(int room,int rtype){int dx; int di; int ret;
		 ret=1;
		 if (rtype==1){
			di=1; while (!(trackdata[di]==NETNAMEMAPLEN)){
				// Steps point by point from the track start until reset0, then past that word.
				for( ; ;){ di=di+4; if (trackdata[di]==reset0)break;}
				di++;}
				di=di+1+room; if (di>750000) ret=0;}
		 if (rtype==3){di=1; for( ; !(condata[di]==NETNAMEMAPLEN); ){
		 			di=di+10; di=condatapast255(di);}
				di=di+1+room; if (di>750000) ret=0;}
		 if (rtype==5){
				di=1;
	 			for( ; !(textdata[di]==NETNAMEMAPLEN); ){ di=di+6;
		   		di=textdatapast255(di);}
			 	di=di+room+10;
			 	if (di>750000) ret=0;}
		 if (rtype == 6){
		 		di = 1;
	 			for( ; !(slibrary[di] == NETNAMEMAPLEN); ) di = dioverschem(di);
			 	di = di + room + 10;
			 	if (di>750000) ret=0;}
		 if (rtype==7){
			di=1;
			while (!(padata[di]==NETNAMEMAPLEN)){di=di+6;}
				di=di+room+10;
				if (di>750000) ret=0;}
		if ((rtype!= 1) && (rtype != 3) && (rtype != 5) && (rtype != 6) && (rtype != 7)){
		MessageBox.Show("Fatal error at MMU.", "MMU.");
		ret=2;}
			return(ret); }
		 /// <summary>
		 /// Returns to mode 0 and clears the origin, hatch reference, status strings and block box.
		 /// Mode 3 also clears the track hatch bits and rubber band points.
		 /// </summary>
		 void changefunction0(){
		 if (mode == 0) return;
		 originx=0 ; originy=0 ; hatchref=0;
		 if (mode==3){unhatchtracks(); rbx1=0; rby1=0; rbx2=0; rby2=0;
			 rbx3 = 0; rby3 = 0;}
		 statusbar1str=""; statusbar2str="";
	 	if (blockboxonq!=0)
	 	{blockboxonq=0; }
		mode = 0;
		Invalidate(); return;}
		 /// <summary>
		 /// Clears the reset13 bits in each track's flag word, stored at start+6 (word 2 of the
		 /// track's second point).
		 /// </summary>
		 void unhatchtracks(){int dx;
		 	for(dx=1; !(trackdata[dx]==NETNAMEMAPLEN);){
		 	trackdata[dx+4+2]=trackdata[dx+4+2] & reset13;
				while (!(trackdata[dx]==reset0))dx=dx+4;
			dx++;}}
		 /// <summary>
		 /// Reads 16-bit words into slibrary from index 1. The UInt16 cast maps negative shorts to
		 /// 32768..65535, so NETNAMEMAPLEN and 255 compare as unsigned.
		 /// </summary>
		 int loadslibrary(){int ax; int bx; int dx; int ret;
		 ret=0;
		 FileStream fsi=new FileStream(libraryfname,FileMode.Open,FileAccess.Read);
		 BinaryReader bri=new BinaryReader(fsi);
	 		dx=1;
			// Each entry holds 8 header words and a name ending in 255, then a track block, then
			// text records (6 words and a string), then a pad block, then pin records (10 words
			// and a string). Each block ends with NETNAMEMAPLEN, which is stored. dioverschem
			// skips the same layout.
			for(;;){
			ax=(UInt16)bri.ReadInt16();
		 	if(ax==NETNAMEMAPLEN){break;}
				slibrary[dx]=ax;
				dx++;
			for(bx=1;!(bx>7);bx++){
			ax=(UInt16)bri.ReadInt16();
	 		 slibrary[dx]=ax;
		 		dx++;}
			 do{ax=(UInt16)bri.ReadInt16(); slibrary[dx]=ax; dx++;}while(!(ax==255));
			 do{ax=(UInt16)bri.ReadInt16(); slibrary[dx]=ax; dx++;}while(!(ax==NETNAMEMAPLEN));
			for(;;){ax=(UInt16)bri.ReadInt16(); slibrary[dx]=ax; dx++; if(ax==NETNAMEMAPLEN) break;
			for(bx=1;!(bx>5);bx++){
			ax=(UInt16)bri.ReadInt16();
	 		 slibrary[dx]=ax;
		 		dx++;}
			 do{ax=(UInt16)bri.ReadInt16(); slibrary[dx]=ax; dx++;}while(!(ax==255)); }
			 do{ax=(UInt16)bri.ReadInt16(); slibrary[dx]=ax; dx++;}while(!(ax==NETNAMEMAPLEN));
			for(;;){ax=(UInt16)bri.ReadInt16(); slibrary[dx]=ax; dx++; if(ax==NETNAMEMAPLEN) break;
			for(bx=1;!(bx>9);bx++){
			ax=(UInt16)bri.ReadInt16();
	 		 slibrary[dx]=ax;
		 		dx++;}
			 do{ax=(UInt16)bri.ReadInt16(); slibrary[dx]=ax; dx++;}while(!(ax==255)); }}
			// Returns 1 on completion.
			slibrary[dx]=NETNAMEMAPLEN;
		 ret=1; bri.Close(); fsi.Close(); return(ret); }
		 int loadref(){ int dx; int ax;
		 if (!(File.Exists(drivestring + "pcbcad52\\schem.rf$"))) {
			 MessageBox.Show("Reference file missing");
			 Application.Exit();
		 }
		 FileStream fsi=new FileStream(drivestring + "pcbcad52\\schem.rf$",FileMode.Open,FileAccess.Read);
		 BinaryReader bri=new BinaryReader(fsi);
		 // Each of the 104 words holds two reftypes entries: the low byte at an even index and the
		 // next byte (divided by set8) at the odd index, 208 entries in all.
		 for(dx = 0; !(dx > 103); dx++){
		 ax=(UInt16)bri.ReadInt16();
		 reftypes[dx*2] = ax & 255;
		 reftypes[dx * 2 + 1] = ax / set8 & 255;}
		 bri.Close(); fsi.Close();
		 	return(1);}
	 int saveref(){ int dx; int ax;
		 if (!(File.Exists(drivestring + "\\pcbcad52\\schem.rf$"))) {
			 MessageBox.Show("Reference file missing");
			 Application.Exit();
		 }
	FileStream fso=new FileStream(drivestring + "pcbcad52\\schem.rf$",FileMode.Create,FileAccess.Write);
		 BinaryWriter bwo=new BinaryWriter(fso);
	 		// Packs the pairs the way loadref splits them and rewrites the file.
	 		for(dx = 0; !(dx > 103); dx++){
				ax = reftypes[dx * 2];
				ax += set8*reftypes[dx * 2 + 1];
		 bwo.Write((short)ax);}
	 		bwo.Close(); fso.Close();
	 		return(1);}
	 void loaddeflt(){
		if (!(File.Exists(drivestring + "pcbcad52\\pcbsymb.def"))){
		 	MessageBox.Show("Defaults file missing.");
		 	Application.Exit();}
			FileStream fsi=new FileStream(drivestring + "pcbcad52\\pcbsymb.def",FileMode.Open,FileAccess.Read);
		 	BinaryReader bri=new BinaryReader(fsi);
			// Reads seven Int32 values in the exact order savedeflt writes them, gridonq twice.
			// Only bit 0 of imp_metric is kept.
			gridonq=bri.ReadInt32();
	 		snapmode=bri.ReadInt32();
			gridonq=bri.ReadInt32();
	 		fixangle=bri.ReadInt32();
			reloriginx=bri.ReadInt32();
			reloriginy=bri.ReadInt32();
	 		imp_metric=bri.ReadInt32() & 1;
			bri.Close(); fsi.Close();}
	 void savedeflt(){
			FileStream fso=new FileStream(drivestring + "pcbcad52\\pcbsymb.def",FileMode.Create,FileAccess.Write);
		 	BinaryWriter bwo=new BinaryWriter(fso);
			bwo.Write(gridonq);
	 		bwo.Write(snapmode);
			bwo.Write(gridonq);
			bwo.Write(fixangle);
			bwo.Write(reloriginx);
			bwo.Write(reloriginy);
			bwo.Write(imp_metric);
			bwo.Close(); fso.Close();
			}
	 void getpinattributes(){
	 		int dx;
			dx=conmaxadd;
			// Reads the current pin's size (word 3, 0..3), quarter-turn angle (word 7, 0..3) and
			// layer (low byte of word 2).
			nextpinsize=condata[dx+3] & 3;
			nextpinangle=condata[dx+7] & 3;
			nextpinlayer=condata[dx+2] & 255;
			}
	 void pininfo(){
	 		int ax; string cx="";
			ax=nextpinlayer; if (ax==128) cx += "Layer=All "; else
				cx += "Layer=" + Convert.ToString(ax) + " ";
			// Angle is in quarter turns, so 3 is shown as 270.
			ax=nextpinangle; cx += "Angle=" + Convert.ToString(ax*90) + " ";
			ax=nextpinsize; cx += "Size=" + Convert.ToString(ax) + " ";
			ax=conmaxadd;
			realcoord(condata[ax]); cx += "X=" + globaltextstring + " ";
			realcoord(condata[ax+1]); cx +="Y=" + globaltextstring + " ";
			statusbar2str=cx; return;}
		 void setpinoriginxy(){

		originx=condata[conmaxadd];
		 originy=condata[conmaxadd+1]; }
		 /// <summary>
		 /// Marks with set8 every track, text, pin and pad whose anchor lies inside the block box,
		 /// after clearing all marks. A track is tested only at its first point and marked in its
		 /// start+6 flag word.
		 /// </summary>
		 void selectitems(){int si; int dx;
		 deselectitems();
		 	for(si = 1; !(trackdata[si]==NETNAMEMAPLEN); ){
				if (dxcxinsideboxq(trackdata[si],trackdata[si+1])!=0)
					trackdata[si+4+2] = trackdata[si+4+2] | set8;
				while (!(trackdata[si]==reset0)) si+=4;
			si++;}
		 	for(si = 1; !(textdata[si]==NETNAMEMAPLEN); ){
				if (dxcxinsideboxq(textdata[si],textdata[si+1])!=0)
					textdata[si+2] |= set8;
			si=si+6;
			si=textdatapast255(si);}
		 	for(si = 1; !(condata[si]==NETNAMEMAPLEN); ){
				if (dxcxinsideboxq(condata[si],condata[si+1])!=0)
					condata[si+2] |= set8;
			si=si+10;
			si=condatapast255(si);}
		 	for(si = 1; !(padata[si]==NETNAMEMAPLEN); ){
				if (dxcxinsideboxq(padata[si], padata[si + 1]) != 0) padata[si + 2] |= set8;
			si=si+6;}}
		 /// <summary>
		 /// Clears the set8 mark on every record, using the same steps as selectitems.
		 /// </summary>
		 void deselectitems(){int si; int dx;
		 	for(si = 1; !(trackdata[si]==NETNAMEMAPLEN); ){
					trackdata[si+4+2] = trackdata[si+4+2] & reset8;
				while (!(trackdata[si]==reset0)) si+=4;
			si++;}
		 	for(si = 1; !(textdata[si]==NETNAMEMAPLEN); ){
					textdata[si+2] &= reset8;
			si=si+6;
			si=textdatapast255(si);}
		 	for(si = 1; !(condata[si]==NETNAMEMAPLEN); ){
					condata[si+2] &= reset8;
			si=si+10;
			si=condatapast255(si);}
		 	for(si = 1; !(padata[si]==NETNAMEMAPLEN); ){
					padata[si+2] &= reset8;
			si=si+6;}}
	/// <summary>
	/// Given the start of a library entry, returns the start of the next one. It skips the header
	/// and name, then the track, text, pad and pin blocks with their NETNAMEMAPLEN terminators.
	/// </summary>
	int dioverschem(int di){int dx;
		di += 8;
		di = slibrarypast255(di);
		for( ; !(slibrary[di]==NETNAMEMAPLEN); ){
		while (!(slibrary[di]==reset0)) di+=4; di++;}
		di++;
		for( ; !(slibrary[di]==NETNAMEMAPLEN); ){di+=6;di = slibrarypast255(di);}
		di++;
		for( ; !(slibrary[di]==NETNAMEMAPLEN); ) di+=6;
		di++;
		for( ; !(slibrary[di]==NETNAMEMAPLEN); ){ di+=10; di = slibrarypast255(di);}
		di++;
		return(di);}
		 /// <summary>
		 /// Returns the index just after the next 255 word.
		 /// </summary>
		 int slibrarypast255(int di){
		 for( ; !(slibrary[di]==255); di++);
		 di++;
		 return(di);}
		 void adjustzoom(){int ax; int cx;
	 		zoom=7;
			// Starts with an inverted box so the first point sets each bound.
			int dx=1; x1=UPPERLIMIT ; x2=LOWERLIMIT ; y1=UPPERLIMIT ; y2=LOWERLIMIT ;
			while (!(trackdata[dx]==NETNAMEMAPLEN)){
				while (!(trackdata[dx]==reset0)){
					if (trackdata[dx] < x1) x1 = trackdata[dx];
					if (trackdata[dx + 1] < y1) y1 = trackdata[dx + 1];
			if (trackdata[dx] > x2) x2 = trackdata[dx];
		 	if (trackdata[dx + 1] > y2) y2 = trackdata[dx + 1];
			dx=dx+4;}
			dx++;}
				// The reference point is always inside the box, so a drawing with no items gives a
				// zero-size box at it.
				if (refx<x1) x1=refx;
				if (refy<y1) y1=refy;
				if (refx>x2) x2=refx;
				if (refy >y2) y2 = refy;
			dx=1;
			while (!(padata[dx]==NETNAMEMAPLEN)){
					if (padata[dx] < x1) x1 = padata[dx];
					if (padata[dx + 1] < y1) y1 = padata[dx + 1];
			if (padata[dx] > x2) x2 = padata[dx];
		 	if (padata[dx+1] > y2) y2 = padata[dx + 1];
			dx=dx+6;}
		 	for(dx = 1; !(textdata[dx]==NETNAMEMAPLEN); ){
					if (textdata[dx] < x1) x1 = textdata[dx];
					if (textdata[dx + 1] < y1) y1 = textdata[dx + 1];
				if (textdata[dx] > x2) x2 = textdata[dx];
		 		if (textdata[dx+1] > y2) y2 = textdata[dx + 1];
			dx=dx+6;
			dx=textdatapast255(dx);}
		 	for(dx = 1; !(condata[dx]==NETNAMEMAPLEN); ){
					if (condata[dx] < x1) x1 = condata[dx];
					if (condata[dx + 1] < y1) y1 = condata[dx + 1];
			if (condata[dx] > x2) x2 = condata[dx];
		 	if (condata[dx+1] > y2) y2 = condata[dx + 1];
			dx=dx+10;
			dx=condatapast255(dx);}
			dx=1; zoom=1;
		 	// The loop variable is the zoom field itself. The first level from 1 to 7 whose
		 	// mpyzoom(Width) exceeds the box width is kept in ax, and likewise for height in cx.
		 	for(ax=0; !(zoom > 7); zoom++) if ((mpyzoom(Width)) > Math.Abs(x2 - x1)) { ax = zoom; break; }
			cx=1; zoom=1;
		 	for(dx=0; !(zoom > 7); zoom++) if ((mpyzoom(Height)) > Math.Abs(y2 - y1)) { cx = zoom; break; }
			// The larger of the two levels wins; the view is then centred on the box.
			zoom = cx; if (zoom < ax) zoom=ax;
			middlex=(x2-x1)/2+x1;
			middley=(y2-y1)/2+y1;}
	 /// <summary>
	 /// Returns 1 if the point lies inside the block box, edges included. The corners are swapped
	 /// into order first, so a box dragged in any direction works.
	 /// </summary>
	 int dxcxinsideboxq(int dx,int cx){int si,di;int ret; int bx;
		ret=0;
			si = bstarty; di = bendy;
		 if (si < di) { bx = si; si = di; di = bx; }
		 if ((cx < di) || (cx > si)) goto ab9;
			si = bstartx; di=bendx;
		 if (si < di) { bx = si; si = di; di = bx; }
		 if ((dx < di) || (dx > si)) goto ab9;
		 	ret=1;
		 	ab9:
		 return(ret);}
		 /// <summary>
		 /// Checks whether the selection, moved by the cursor's offset from the origin, stays on
		 /// the field and fits. Returns 0 if any moved corner or item goes off the field, 2 if an
		 /// array lacks room, otherwise 1.
		 /// </summary>
		 int dummyrepeat(int tracksx, int tracksy){int si;int dx; int ret; int bx;
			 int tx; int cx; int di; int eaxf;
		 	ret=0;
			bx=tracksx - originx; tx=tracksy - originy;
			globaldx=bstartx +bx; globalcx=bstarty + tx;
		 	if (globaldxcxonfieldq()==0) goto ab18;
			globaldx=bstartx+bx; globalcx=bendy+tx;
		 	if (globaldxcxonfieldq()==0) goto ab18;
			globaldx=bendx +bx; globalcx=bstarty+tx;
		 	if (globaldxcxonfieldq()==0) goto ab18;
			globaldx=bendx+bx; globalcx=bendy+tx;
		 	if (globaldxcxonfieldq()==0) goto ab18;
		 		// Counts the words the selected texts need: 6 header words, each character and the
		 		// 255 terminator.
		 		si=1; cx=0;
		 		for(; !(textdata[si]==NETNAMEMAPLEN); si=textdatapast255(si)){
				 	if ((textdata[si + 2] & set8) == 0) goto ab19;
						cx=cx+6;
						globaldx = textdata[si] + (tracksx - originx);
						globalcx = textdata[si + 1] + (tracksy - originy);
				 	if (globaldxcxonfieldq()==0) goto ab18;
				 	di=si+6;
				 	while (!(textdata[di]==255)){ di++; cx++; }
				cx++;
				ab19:
				si = si + 6; }
			if (!(mmu(cx,5)==1)){MessageBox.Show("No room for text.", "Blockmode."); ret=2; goto ab18; }
			 	si=1; cx=0;
		 		// Every point of a selected track is checked; each takes 4 words, plus 1 for its
		 		// reset0.
		 		while (!(trackdata[si]==NETNAMEMAPLEN)){
				if ((trackdata[si + 4 + 2] & set8) == 0) goto ab20;
					di=si;
					while (!(trackdata[di]==reset0)){
						globaldx = trackdata[di] + (tracksx - originx);
						globalcx = trackdata[di + 1] + (tracksy - originy);
				if (globaldxcxonfieldq()==0) goto ab18;
						di=di+4; cx=cx+4; }
				cx++;
		 		ab20:
					while (!(trackdata[si]==reset0))si=si+4;
				si++;}
			if (!(mmu(cx,1)==1)){MessageBox.Show("No room for track.", "Blockmode."); ret=2; goto ab18; }
			cx=0;
			si=1;
			for( ; !(condata[si]==NETNAMEMAPLEN); ){
				if ((condata[si + 2] & set8) == 0) goto ab22;
					globaldx = condata[si] + (tracksx - originx);
					globalcx = condata[si + 1] + (tracksy - originy);
				if (globaldxcxonfieldq()==0) goto ab18;
					di=si+10; cx=cx+10;
					while (!(condata[di]==255)){ di++; cx++; }
				cx++;
				ab22:
				si=si+10;
				si=condatapast255(si); }
			if (!(mmu(cx,3)==1)){MessageBox.Show("No room for pin.", "Blockmode."); ret=2; goto ab18; }
			cx=0; si=1;
			// Pads take a fixed 6 words each.
			while (!(padata[si]==NETNAMEMAPLEN)){
				if ((padata[si + 2] & set8) == 0) goto ab41;
				globaldx = padata[si] + (tracksx - originx);
				globalcx = padata[si + 1] + (tracksy - originy);
				if (globaldxcxonfieldq()==0) goto ab18;
						di=si+6; cx=cx+6; ab41:
				si=si+6;}
			if (!(mmu(cx,7)==1)){MessageBox.Show("No room for pad.", "Blockmode."); ret=2; goto ab18; }
		ret=1;
		 ab18: ;
		 return(ret); }
	 void getpadattributes(){int dx;
		 dx=padmaxadd;
		 nextpadwidthinner=padata[dx+3];
		 nextpadwidthouterx=padata[dx+4];
		 nextpadwidthoutery=padata[dx+5];
		 nextpadlayer=padata[dx+2] & 255;
		 // A nonzero set12 bit means a rectangular pad, as padinfo shows.
		 nextpadshape=padata[dx+2] & set12; return; }
	 void gettextattributes(){int dx;
		 dx=textmaxadd;
		 nexttextangle=textdata[dx+4] & 3;
		 nexttextlayer=textdata[dx+2] & 127;
		 nexttextwidth=textdata[dx+5];
		 nexttextsize=textdata[dx+3]; return; }
	 void gettrackattributes(){int dx;
		 // A segment's width, layer (low 7 bits) and resist bit (set9) sit on its end point. They
		 // are read from the next point if one exists, otherwise from the current point.
		 dx=trackmaxadd+4;
		  if (!(trackdata[dx]==reset0)){ nexttrackwidth=trackdata[dx+3];
		 nexttracklayer=trackdata[dx+2] & 127;
		 nexttrackresist=trackdata[dx+2] & set9;}
			else{
		 nexttrackwidth=trackdata[dx-4+3];
		 nexttracklayer=trackdata[dx-4+2] & 127;
		 nexttrackresist=trackdata[dx-4+2] & set9;
		 } return; }
	 /// <summary>
	 /// Returns 1 when globaldx and globalcx both lie within LOWERLIMIT..UPPERLIMIT, inclusive.
	 /// </summary>
	 int globaldxcxonfieldq(){int ret;
		ret=0;
		if (globalcx < LOWERLIMIT) goto ab13;
		 if (globalcx>UPPERLIMIT) goto ab13;
		 if (globaldx<LOWERLIMIT) goto ab13;
		 if (globaldx>UPPERLIMIT) goto ab13;
		ret=1;
		ab13: ;
		return(ret);}
	 void trackseglayerclick(object sender, EventArgs e){int ax; int dx;

		 	dx=trackmaxadd+4;
		 if (trackdata[dx]==reset0) ax=nexttracklayer;
		 	else ax=trackdata[dx+2] & 127;
	ab6:;
		Form10 f10i=new Form10();
		 f10i.textBox1.Focus();
		 f10i.textBox1.SelectAll();
		 f10i.textBox1.MaxLength=3;
		f10i.ShowDialog();
		 if (f10i.dr==0) return;
		 try{ ax=Convert.ToInt32(f10i.textBox1.Text);}
		 catch{MessageBox.Show("Bad number."); goto ab6;}
		// Valid layers are 0..127.
		if (ax<0 || ax>127) {MessageBox.Show("Track segment layer out of range."); goto ab6;}
		copymaintozero();
		dx=trackmaxadd+4;
		// Only the low byte is replaced, so the high-byte flags stay. At a track's end only
		// nexttracklayer changes.
		if (!(trackdata[dx]==reset0)) trackdata[dx+2]=(trackdata[dx+2] & 0xFF00)+ax;
		Invalidate();
		nexttracklayer=ax;
		 trackinfo();
			rubberbandoff();
		 	displayoriginoff();
		 	Invalidate();
		 	return;}
	 void tracknextclick(object sender, EventArgs e){
		 	// At the last point nothing changes; otherwise it moves to the next point and
		 	// recentres if that point is off screen.
		 	if (trackdata[trackmaxadd+4]==reset0) return;
		 	if (!(trackdata[trackmaxadd+4]==reset0)) trackmaxadd=trackmaxadd+4;
		 	gettrackattributes();
		 	trackinfo();
	 		if (posonscreenq(trackdata[trackmaxadd],trackdata[trackmaxadd+1])==0){
		 	middlex=trackdata[trackmaxadd];
		 	middley=trackdata[trackmaxadd+1];}
		 	settrackoriginxy();
		 	Invalidate();
			mousemove(laste); return; }
	 void trackrepeatclick(object sender, EventArgs e){

		 mode = mode_repeattrack;
		statusbar1str = "Repeat track. Move cursor to position then click left mouse button.";
		 sb1update(); return;}
	 void trackshiftclick(object sender, EventArgs e){

		 mode = mode_shifttrack;
		statusbar1str = "Shift track. Move cursor to position then click left mouse button.";
		 sb1update(); return;}
	 void trackwidthclick(object sender, EventArgs e){ int ax;

		 		ab4:;
		// The track start (word 2 equal to reset1) carries no segment, so its width is read from
		// the next point.
		ax=trackmaxadd; if (trackdata[ax+2]==reset1) ax=ax+4;

 		Form6 f6i=new Form6();
 		 globalwholetrackwidth=trackdata[ax+3];
		 f6i.textBox1.Text=Convert.ToString(globalwholetrackwidth);
		 f6i.textBox1.MaxLength=4;
		 f6i.textBox1.Focus();
		 f6i.textBox1.SelectAll();
		f6i.ShowDialog();
		 if (f6i.dr==0) return;
		 try{ globalwholetrackwidth=Convert.ToInt32(f6i.textBox1.Text);}
		 catch{MessageBox.Show("Bad number."); goto ab4;}
		if (globalwholetrackwidth>2000 || globalwholetrackwidth<1) {MessageBox.Show("Track width out of range."); goto ab4;}
		copymaintozero();
		// Walks back to the track start, then sets the width on every point up to reset0, changing
		// the whole track.
		ax=trackmaxadd;
		while (!(trackdata[ax+2]==reset1))ax=ax-4;
		ax=ax+4;
		while (!(trackdata[ax]==reset0)) {trackdata[ax+3]=globalwholetrackwidth;ax=ax+4;}
		 nexttrackwidth=globalwholetrackwidth;
		 gettrackattributes();
		 trackinfo();
		 Invalidate();
		 return;}
	 void tracksegwidthclick(object sender, EventArgs e){int ax; int dx;
		 ax=trackmaxadd;
		 // At the track's end the new width only becomes the default for the next segment.
		 if (trackdata[ax+4]==reset0) dx=nexttrackwidth;
		 	else dx=trackdata[ax+4+3];
	ab6:;
 		Form7 f7i=new Form7();
		 f7i.textBox1.Text=Convert.ToString(dx);
		 f7i.textBox1.MaxLength=4;
		 f7i.textBox1.Focus();
		 f7i.textBox1.SelectAll();
		f7i.ShowDialog();
		 if (f7i.dr==0) return;
		 try{ dx=Convert.ToInt32(f7i.textBox1.Text);}
		 catch{MessageBox.Show("Bad number."); goto ab6;}
		if (dx>2000 || dx<1) {MessageBox.Show("Track segment width out of range."); goto ab6;}
		 if (trackdata[trackmaxadd+4]==reset0) {nexttrackwidth=dx; trackinfo();}
		 	else{
		copymaintozero();
		trackdata[ax+4+3]=dx;
		 Invalidate();
		 gettrackattributes();
		 trackinfo();}
			return;}
	 void trackresistclick(object sender, EventArgs e){ int ax; int dx;
		 copymaintozero();
		 ax=trackmaxadd+4;
		 // The resist state is the set9 bit of the segment's end point, or the stored default at
		 // the track's end; radioButton2 means on.
		 if (trackdata[ax]==reset0) dx=nexttrackresist/set9;
		 	else dx=(trackdata[ax+2] & set9)/set9;
		Form11 f11i=new Form11();
		f11i.radioButton1.Checked=true;
		f11i.radioButton2.Checked=false;
		 if (dx !=0) { f11i.radioButton1.Checked=false;
		 	f11i.radioButton2.Checked=true;}
		f11i.ShowDialog();
		 if (f11i.dr==0) return;
		 dx=0; if (!f11i.radioButton1.Checked) dx=1;
		 if (trackdata[ax]==reset0) {nexttrackresist=dx*set9;
		 	trackinfo();}
			else {ax=trackmaxadd+4;
			 trackdata[ax+2] &= reset9;
		 	if (dx !=0) trackdata[ax+2] |= set9;
		 	trackinfo();
			Invalidate();}
			return;}
		 int sindx(int dx){int ex;
			while (!(dx<360)) dx-=360;
			 if (dx<90) ex=sintb[dx]; else
			 if (dx<180) ex=sintb[180-dx]; else
			 if (dx<270) ex=-sintb[dx-180]; else
			 {dx=360-dx; ex = -sintb[dx]; }
			return(ex);}
		 int cosdx(int dx){
			// cosine as sine shifted by 90 degrees: cosdx(300) is sindx(390), which reduces to
			// sintb[30].
			dx=sindx(dx + 90);
		 	return(dx);}
		 /// <summary>
		 /// Squares in double so large coordinates don't overflow int, and truncates the root:
		 /// (3,4) gives 5.
		 /// </summary>
		 int doublehypot(int ax,int bx){double cx; double dx;
			cx=(double)ax;
			 dx=(double)bx;
			 cx=((cx * cx) + (dx * dx));
			dx=Math.Sqrt(cx);
			return((int)(dx));}
		 /// <summary>
		 /// Removes the track containing point index ebx. It walks back to the start marker, finds
		 /// the reset0 after it, and copies the rest of the array down over the track.
		 /// </summary>
		 void deletetrack(int ebx){int dx;
			 copymaintozero();
			 for( ; !(trackdata[ebx+2]==reset1); ) ebx=ebx-4;
			dx=ebx;
			 while (!(trackdata[dx]==reset0)) dx++;
			dx++; 
			 while (!(trackdata[dx]==NETNAMEMAPLEN)){
				trackdata[ebx]=trackdata[dx];
			ebx++; dx++;}
			trackdata[ebx]=NETNAMEMAPLEN;}
		 /// <summary>
		 /// Returns 1 when the point lies within the visible bounds, edges included.
		 /// </summary>
		 int posonscreenq(int x,int y){int ret;
			 ret=1;
			 if (x>maxxeen2) ret=0;
			 if (x<minxeen2) ret=0;
			 if (y>maxyeen2) ret=0;
			 if (y<minyeen2) ret=0; return(ret);}
}
}
