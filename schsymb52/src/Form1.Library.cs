/*
 * Handles the library commands of a symbol editor: creating an empty .slb library, listing and
 * deleting definitions, browsing definitions into the edit buffers, and checking the pcbcad52
 * folder's .slb files for repeated definition names. A library sits in an int array indexed from
 * 1. Each definition has an 8-word header, a name ended by 255, then track, text, pad, pin,
 * separator and reference sections, each ended by NETNAMEMAPLEN, then a trailing word that says
 * whether another header block of the same definition follows. A NETNAMEMAPLEN where a header
 * would start ends the library. The duplicate check keeps the outer file in tlibrary and loads
 * each inner file into zlibrary, so the nested scans never share a buffer. The remaining handlers
 * cover zoom (kept within 1 to 7), snap mode, coordinate modes, saving defaults on close, screen
 * capture, and filling closed tracks through getpointxy.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Diagnostics;
		
namespace schsymb52
{
	public partial class Form1 : System.Windows.Forms.Form
	{

/// <summary>
/// Lets the user pick a .slb file, lists its definition names in Form5 and deletes the chosen one.
/// It then saves and relists, so several deletions can be made in one session. It ends on cancel,
/// on an empty library, or on a load or save error.
/// </summary>
private void libdelfromclick(object sender, System.EventArgs e) {
// Delete schematic definition from library
	int di,di_before,x;
	string name_string;
	changefunction0();
	
	// Reprompts until a file with a .slb extension is chosen; Cancel leaves without loading. The
	// chosen name stays in libraryfname for loadslibrary and saveslibrary.
	while(true){
	OpenFileDialog objopenfile1 = new OpenFileDialog();    
		objopenfile1.InitialDirectory=drivestring+"pcbcad52\\";
	objopenfile1.Filter = "Schematic library files (*.slb)|*.slb";
	if(Convert.ToString(objopenfile1.ShowDialog())=="Cancel")goto skipout;
	libraryfname = objopenfile1.FileName;
	if(getfileextension(libraryfname)!=".slb"){
		MessageBox.Show("Must be .slb file","Definitions");
	}
	else{
	break;
	}
	}
		if(loadslibrary()!=1){   
		MessageBox.Show("Error loading library.","Definitions");
		}
		else{

outterloop:;
		
		// A NETNAMEMAPLEN at index 1 means the end marker sits where the first header would be, so
		// there is nothing to list.
		if(slibrary[1]==NETNAMEMAPLEN){
		MessageBox.Show("Library empty. No definition to edit.","Definitions.");
		}
		else{
		
		x=1;
		//show the schematic symbols in library in listview
		//load the schematic symbol names inside listview

		loop:;
		// A new Form5 is built on each pass, so after a deletion or an empty selection the list is
		// refilled from the current slibrary.
		Form5 objForm5 = new Form5();
		objForm5.StartPosition = FormStartPosition.CenterScreen;
		

		di_before=1;
		// A name starts 8 words past its header start and ends at a 255 word. fulldioverschem2
		// then jumps to the next definition, and the end marker at a header position stops the
		// listing.
		while(!(slibrary[di_before]==NETNAMEMAPLEN)){
		di=di_before+8;
		name_string="";
		while(!(slibrary[di]==255)){
			name_string+=((char)slibrary[di]).ToString();
			di++;
		}
		objForm5.listBox1.Items.Add(name_string);
		di_before=fulldioverschem2(di_before);
		}

		objForm5.ShowDialog();
		
		if(objForm5.dr==0)goto skipout;
		
		x=objForm5.listBox1.SelectedIndex;
		// With nothing selected the dialog is shown again rather than deleting anything.
		if(x==-1)goto loop;

		// The list index is turned back into a position by stepping fulldioverschem from 1; e.g.
		// index 2 steps twice and lands on the third definition. These steps must land on the same
		// starts that fulldioverschem2 gave the list.
		di=1;
		while(!(x==0)){
		di=fulldioverschem(di);
		x--;
		}

		//di=position of item being deleted.
		deleteschem(di);

		if(saveslibrary()!=1){        
		MessageBox.Show("Error saving library.","Definitions");
		goto skipout;
		}
		
		
		// Coming back here rereads slibrary[1], so deleting the last definition ends with the
		// empty-library message.
		goto outterloop;

		}
		}
skipout:
    this.Focus();

}


/// <summary>
/// Returns the index of the next definition's header. It skips the 8-word header, the 255-ended
/// name, the tracks word by word, text entries of 6 words plus a 255-ended string, pads in steps of
/// 6, pins of 10 words plus a string, separators word by word and references in steps of 3.
/// </summary>
int fulldioverschem2(int di) {
// di=present position
// return di at start of next header
outterloop:;

di+=8;
// skip header

di=slibrarypast255(di);  //skip name
while(!(slibrary[di]==NETNAMEMAPLEN))di++;  //skip tracks
// Each di++ after a section steps past the NETNAMEMAPLEN that closes it.
di++;

while(!(slibrary[di]==NETNAMEMAPLEN)){    //skip text
	di+=6;
	di=slibrarypast255(di);
	}
di++;

while(!(slibrary[di]==NETNAMEMAPLEN))di+=6;    //skip pads
di++;

while(!(slibrary[di]==NETNAMEMAPLEN)){    // skip pins
	di+=10;
	di=slibrarypast255(di);
	}
di++;

while(!(slibrary[di]==NETNAMEMAPLEN))di++;    // skip seperators
di++;

while(!(slibrary[di]==NETNAMEMAPLEN))di+=3;   // skip references
di++;

// This steps past the word after the references; if that word equals reset1, another header block
// of the same definition follows and is skipped as well.
di++;

if(slibrary[di-1]==reset1 )goto outterloop;   

return di;
}



/// <summary>
/// Creates a library holding only the end marker, which is how an empty library looks to the
/// loaders and to the slibrary[1] checks. Non-.slb names reprompt silently, and an existing file is
/// refused rather than overwritten.
/// </summary>
private void libnewlibclick(object sender, System.EventArgs e) {
// create a schematic library file from scratch

while(true){
SaveFileDialog objsavefile1 = new SaveFileDialog();    
	objsavefile1.InitialDirectory=drivestring+"pcbcad52\\";
objsavefile1.Filter = "Schematic library files |*.slb";
if(Convert.ToString(objsavefile1.ShowDialog())=="Cancel")goto skipout;
	libraryfname = objsavefile1.FileName;
	if(getfileextension(libraryfname)!=".slb"){
continue;
	}
	if(File.Exists(libraryfname) ){
		MessageBox.Show("Library already exists !.","New Library.");
		}
	else{
	break;
	}
}
	BinaryWriter writer = new BinaryWriter(File.Open(libraryfname,FileMode.Create));
	ushort w1;
	// This single ushort is the whole file.
	w1=NETNAMEMAPLEN;
	writer.Write(w1);
	writer.Close();
	
skipout:
    this.Focus();

}



/// <summary>
/// Browses one library a definition at a time. Each definition is loaded into the edit buffers and
/// drawn, and Form22 then picks next, previous, or leave with the symbol kept.
/// </summary>
private void libscanlibclick(object sender, System.EventArgs e) {


// scan the library for all symbols in a digital schematic library.
changefunction0();
// When systemempty returns 0, Form4 is shown first, and a dr of 0 there leaves without browsing.
if(systemempty()==0){
	Form4 objForm4 = new Form4();
	objForm4.ShowDialog();
	if(objForm4.dr==0)goto skipout;
	}

while(true){
	OpenFileDialog objopenfile1 = new OpenFileDialog();    
		objopenfile1.InitialDirectory=drivestring+"pcbcad52\\";
	objopenfile1.Filter = "Schematic library files |*.slb";
	objopenfile1.FileName="schem.slb";
	// Cancel breaks out to skipout. A load error or an empty library also reaches the break below
	// after its message, so each command browses one library.
	if(Convert.ToString(objopenfile1.ShowDialog())=="Cancel")break;
	libraryfname = objopenfile1.FileName;
	if(getfileextension(libraryfname)!=".slb"){
		continue;
	}


	if(loadslibrary()!=1){   
	MessageBox.Show("Error loading library.","Scan library");
	}
	else{
	if(slibrary[1]==NETNAMEMAPLEN){
	MessageBox.Show("Library empty. No definition to edit.","Scan library");
	}
	else{

	int x;
	x=1;
	// dialogselection counts the definitions to skip from the start and is used up to 0 here; e.g.
	// 2 gives the third definition's start.
	while(!(dialogselection==0)){
		x=fulldioverschem(x);
		dialogselection--;
	}
	//x=position in schematic library of record
	lastschemdi=x;



	Form22 objForm22;

	objForm22 = new Form22();
	objForm22.radioButton1.Checked=true;
	
outterloop:;

	// each loop, extract the x,y , origin, reference type etc and the name of the symbol
	
	while(true){
	// Each pass calls clearlot before the copy steps below, which append to wherever each buffer
	// currently ends.
	clearlot();

	int val;
	int di;
	x=lastschemdi;
	
	// x=position at start of a definition
	di=x+8;
	schemnamebuff="";
	while(!(slibrary[di]==255)){
		schemnamebuff+=((char)slibrary[di]).ToString();
		di++;
	}

	// Header words 0 and 1 become middlex and middley, the point getpointxy centres on screen.
	// Word 5 is reftype, and words 6 and 7 are valuex and valuey.
	val=slibrary[x];
	originx=val;  // seems obsolete
	middlex=val;
	val=slibrary[x+1];
	originy=val;   // seems obsolete
	middley=val;
	reftype=slibrary[x+5];
	valuex=slibrary[x+6];
	valuey=slibrary[x+7];

loop10:;
	// loop10 runs once per header block. Later blocks join onto the same buffers, which is why
	// each copy first searches for the buffer's current end marker.
	x+=8;
	x=slibrarypast255(x);

	di=1;
	// The copy includes the closing NETNAMEMAPLEN, so trackdata stays terminated.
	while(!(trackdata[di]==NETNAMEMAPLEN)){
	di++;
	}
	while(true){    // copy track data
	val=slibrary[x];
	trackdata[di]=val;
	x+=1;
	di+=1;
	if(val==NETNAMEMAPLEN)break;
	}

	di=1;
	// The end search steps the same way text entries are stored: 6 words plus a 255-ended string.
	// The copy below writes its own NETNAMEMAPLEN after the last entry.
	while(!(textdata[di]==NETNAMEMAPLEN)){
	di+=6;
	di=textdatapast255(di);   
	}

	while(!(slibrary[x]==NETNAMEMAPLEN)){
	for(val=1;val<=6;val++){
		textdata[di]=slibrary[x];
		x+=1;
		di+=1;
	}

	while(true){
	val=slibrary[x];
	textdata[di]=val;
	x+=1;
	di+=1;
	if(val==255)break;}   //copy text_string
	} // text data
	textdata[di]=NETNAMEMAPLEN;   //text data
	x+=1;


	di=1;
	while(!(paddata[di]==NETNAMEMAPLEN)){
	di++;
	}

	while(true){    // copy pad data
	val=slibrary[x];
	paddata[di]=val;
	x+=1;
	di+=1;
	if(val==NETNAMEMAPLEN)break;
	}


	di=1;
	// condata entries are 10 words plus a 255-ended pin string and are appended in the same way as
	// the text entries.
	while(!(condata[di]==NETNAMEMAPLEN)){
	di+=10;
	di=condatapast255(di);
	}


	while(!(slibrary[x]==NETNAMEMAPLEN)){
	for(val=1;val<=10;val++){
		condata[di]=slibrary[x];
		x+=1;
		di+=1;
	}

	while(true){
	val=slibrary[x];
	condata[di]=val;
	x+=1;
	di+=1;
	if(val==255)break;}   //copy pin_string

	} // pin data




	condata[di]=NETNAMEMAPLEN;   //pin data
	x+=1;

	di=1;
    while(!(seperdata[di]==NETNAMEMAPLEN))di++;





	while(true){    // copy seperator data
	val=slibrary[x];
	seperdata[di]=val;
	x+=1;
	di+=1;
	if(val==NETNAMEMAPLEN)break;
	}
	
	di=1;
	while(!(refdata[di]==NETNAMEMAPLEN))di+=3;

	while(true){    // copy reference data
	val=slibrary[x];
	refdata[di]=val;
	x+=1;
	di+=1;
	if(val==NETNAMEMAPLEN)break;
	}
	// The word after the references: reset0 ends the definition, and any other value means another
	// header block follows.
	val=slibrary[x];
	x+=1;
	if(val!=reset0)goto loop10;


	schemnamebuff="";
	di=lastschemdi+8;
	while(!(slibrary[di]==255)){
		schemnamebuff+=((char)slibrary[di]).ToString();
		di++;
	}
	adjustzoom();
	statusbar2str=schemnamebuff;
	redraw();
	
	while(true){
	// Form22 is reused across passes, so the chosen radio button carries over; radioButton1 (next)
	// was set as the default.
	objForm22.StartPosition = FormStartPosition.Manual;
	objForm22.Left=0;
	objForm22.Top=0;
	objForm22.ShowDialog();
	// A dismissed dialog, or no handled button checked, clears the buffers and leaves.
	// radioButton3 leaves with the definition still loaded.
	if(objForm22.dr!=0){
	if(objForm22.radioButton1.Checked)goto incrementview;
	if(objForm22.radioButton2.Checked)goto decrementview;
	if(objForm22.radioButton3.Checked)goto skipout;
	}
	
	clearlot();
	redraw();
	goto skipout;

incrementview:;
		// If the next start holds the end marker, the user is told and the same dialog is shown
		// again without reloading.
		x=fulldioverschem(lastschemdi);
		if(!(slibrary[x]==NETNAMEMAPLEN))goto againX;
		MessageBox.Show("At end of library.","View/Select.");
		continue;
againX:;
		lastschemdi=x;
		goto outterloop;

decrementview:;
	
	if(lastschemdi==1){
	  MessageBox.Show("At start of library.","View/Select.");
	    continue;
      }

	// Walks forward from 1, keeping the last start before lastschemdi; e.g. with starts 1, 40 and
	// 95 and lastschemdi 95, yz ends at 40.
	x=1;
	int yz;
	yz=1;
	while(!(x==lastschemdi)){
		yz=x;
		x=fulldioverschem(x);
	}
	lastschemdi=yz;
	goto outterloop;


		}
	}
	}
	}
	break;
}
skipout:;
	statusbar2str="";
	redraw();
    this.Focus();

}


/// <summary>
/// Checks the .slb files in the pcbcad52 folder for definition names that occur more than once
/// among them. It reports the first repeat with both file names and stops there.
/// </summary>
private void repeatlibclick(object sender, System.EventArgs e) {
int val;
int di;
int di_before=0;
string name_string;
string[] fileNames;
fileNames = Directory.GetFiles(drivestring+"pcbcad52","*.slb");
foreach (string file in fileNames ) {
    	// tlibrary holds the file being walked here, while repeatlibclick2 loads files into
    	// zlibrary, so its scans leave this walk intact.
    	if(loadtlibrary(file)==0){ 
		MessageBox.Show("Error loading library");
		return;  // exit because this is usually enough time to trash other libraries
		}
	    
		di=1;
		while(!(tlibrary[di]==NETNAMEMAPLEN)){

		// code to dio deals with one dio only
		di_before=di;
		di+=8;
		name_string="";
		while(!(tlibrary[di]==255)){
			name_string+=((char)tlibrary[di]).ToString();
			di++;
		}
	
	// The count includes this definition itself, so only a value above 1 is a repeat. majorfname
	// holds the file in which the count passed 1.
	val=repeatlibclick2(name_string);
	if(val>1){
	MessageBox.Show("Definition = "+name_string+"\nDuplicate found in = "+
	file +" \nand "+majorfname);
	return;
	}

		// Each of the six sections is skipped word by word up to its NETNAMEMAPLEN. The trailing
		// word decides whether another block follows, and only the first block's name is checked.
		di=di_before;			// back to start of di

outterloop:;
		di+=8;   // skip header
		while(!(tlibrary[di]==255))di++;
		di++;   // skip name

which1:;
		val=tlibrary[di];
		di++;
		if(val!=NETNAMEMAPLEN)goto which1;
		// tracks

which2:;
		val=tlibrary[di];
		di++;
		if(val!=NETNAMEMAPLEN)goto which2;
		// text

which3:;
		val=tlibrary[di];
		di++;
		if(val!=NETNAMEMAPLEN)goto which3;
		// pad

which4:;
		val=tlibrary[di];
		di++;
		if(val!=NETNAMEMAPLEN)goto which4;
		// pin

which5:;
		val=tlibrary[di];
		di++;
		if(val!=NETNAMEMAPLEN)goto which5;
		// seperators

which6:;
		val=tlibrary[di];
		di++;
		if(val!=NETNAMEMAPLEN)goto which6;
		// references

		val=tlibrary[di];
		di++;
		if(val!=reset0)goto outterloop; // end with FFFE
		}
}
MessageBox.Show("No duplicates found");
}

/// <summary>
/// Reads a library file into tlibrary from index 1 using the layout the walkers expect. Text
/// entries are 6 words plus a string and pins are 10 words plus a string. A NETNAMEMAPLEN read
/// where a header would start ends the read.
/// </summary>
int loadtlibrary(string libraryfname) {
int x;
int success=0;
int etwo;

FileStream fs = new FileStream(	libraryfname, FileMode.Open, FileAccess.Read);
BinaryReader reader = new BinaryReader(fs);
int mx;

mx=1;

outterloop:;
// The cast to ushort makes each word 0 to 65535, so a word read as -2 compares as 65534.
etwo=(ushort)reader.ReadInt16();
	if(etwo==NETNAMEMAPLEN){
		goto skipout;
	}
tlibrary[mx]=etwo;
mx+=1;
for(x=1;x<=7;x++){
etwo=(ushort)reader.ReadInt16();
tlibrary[mx]=etwo;
mx+=1;
}

loopname:;
etwo=(ushort)reader.ReadInt16();
tlibrary[mx]=etwo;
mx+=1;
		if(etwo!=255){
		goto loopname;
		}

// track data
looptrack:;
etwo=(ushort)reader.ReadInt16();
tlibrary[mx]=etwo;
mx+=1;
if(etwo!=NETNAMEMAPLEN){
// track data finishes with a NETNAMEMAPLEN
	goto looptrack;
	}

loop10:;
		etwo=(ushort)reader.ReadInt16();
		tlibrary[mx]=etwo;
		mx+=1;
		// The entry's first word is tested for the end marker; if it is not the marker, 5 more
		// words complete the 6-word fixed part before the string.
		if(etwo!=NETNAMEMAPLEN){
		// text data finishes with a NETNAMEMAPLEN
		for(x=1;x<=5;x++){
			etwo=(ushort)reader.ReadInt16();
			tlibrary[mx]=etwo;
			mx+=1;
		}
	loop2:;

			etwo=(ushort)reader.ReadInt16();
			tlibrary[mx]=etwo;
			mx+=1;
			if(etwo!=255){
			goto loop2;
			}
			goto loop10;
	}

// pad data
looppad:;
etwo=(ushort)reader.ReadInt16();
tlibrary[mx]=etwo;
mx+=1;
if(etwo!=NETNAMEMAPLEN){
// pad data finishes with a NETNAMEMAPLEN
	goto looppad;
	}

	// pin data
whlee:;
etwo=(ushort)reader.ReadInt16();
tlibrary[mx]=etwo;
mx+=1;
if(etwo!=NETNAMEMAPLEN){
// pin data finishes with a NETNAMEMAPLEN
for(x=1;x<=9;x++){
	etwo=(ushort)reader.ReadInt16();
	tlibrary[mx]=etwo;
	mx+=1;
}
	loop3:;

		etwo=(ushort)reader.ReadInt16();
		tlibrary[mx]=etwo;
		mx+=1;
		if(etwo != 255){
			goto loop3;
		}
		goto whlee;
	}

whleee:;
etwo=(ushort)reader.ReadInt16();
tlibrary[mx]=etwo;
mx+=1;
if(etwo!=NETNAMEMAPLEN){
// seperator data finishes with a NETNAMEMAPLEN
	goto whleee;
	}

// reference data
whleeee:;
etwo=(ushort)reader.ReadInt16();
tlibrary[mx]=etwo;
mx+=1;
if(etwo!=NETNAMEMAPLEN){
// reference data finishes with a NETNAMEMAPLEN
	goto whleeee;
	}

etwo=(ushort)reader.ReadInt16();
tlibrary[mx]=etwo;
mx+=1;




// continue with next drawing in library
goto outterloop;

skipout:;
// The marker goes at mx, where the next header would start, so the walks stop there.
tlibrary[mx]=NETNAMEMAPLEN;
success=1;

reader.Close();
fs.Close();

return(success);

}


/// <summary>
/// Counts definitions named defname across the folder's .slb files, loading each file into
/// zlibrary. It returns as soon as the count passes 1 and records that file in majorfname. A load
/// failure stops the scan with the count so far.
/// </summary>
int repeatlibclick2(string defname) {
int x, val;
int count;
string name_string;
string [] fileNames;
int di_before;

count=0;
di_before=0;
fileNames = Directory.GetFiles(drivestring+"pcbcad52","*.slb");
foreach (string file in fileNames ) {
		if(loadzlibrary(file)==0){
			MessageBox.Show("Error loading library");
			break;
		}

		di_before=1;
		while(!(zlibrary[di_before]==NETNAMEMAPLEN)){
		x=di_before;

		// code to dio deals with one dio only
		x+=8;
		name_string="";
		while(!(zlibrary[x]==255)){
			name_string+=((char)zlibrary[x]).ToString();
			x++;
		}
		
		// Names compare exactly, case included.
		if(name_string==defname)count++;
		if(count>1){
		majorfname=file;

		return(count);
		}
		x=di_before;
		
outterloop:;
		x+=8;   // skip header
		while(!(zlibrary[x]==255))x++;
		x++;   // skip name

which1:;
		val=zlibrary[x];
		x++;
		if(val!=NETNAMEMAPLEN)goto which1;
		// tracks

which2:;
		val=zlibrary[x];
		x++;
		if(val!=NETNAMEMAPLEN)goto which2;
		// text

which3:;
		val=zlibrary[x];
		x++;
		if(val!=NETNAMEMAPLEN)goto which3;
		// pad

which4:;
		val=zlibrary[x];
		x++;
		if(val!=NETNAMEMAPLEN)goto which4;
		// pin

which5:;
		val=zlibrary[x];
		x++;
		if(val!=NETNAMEMAPLEN)goto which5;
		// seperators

which6:;
		val=zlibrary[x];
		x++;
		if(val!=NETNAMEMAPLEN)goto which6;
		// references

		val=zlibrary[x];
		x++;
		if(val!=reset0)goto outterloop; // end with FFFE
		// After the definition's last block, di_before moves to the next header.
		di_before=x;
		}
}
return(count);
}

/// <summary>
/// Works like loadtlibrary but fills zlibrary, so repeatlibclick2 can scan while tlibrary holds the
/// file being checked.
/// </summary>
int loadzlibrary(string libraryfname) {
int x;
int success=0;
int etwo;

FileStream fs = new FileStream(	libraryfname, FileMode.Open, FileAccess.Read);
BinaryReader reader = new BinaryReader(fs);
int mx;

mx=1;

outterloop:;
etwo=(ushort)reader.ReadInt16();
	if(etwo==NETNAMEMAPLEN){
		goto skipout;
	}
zlibrary[mx]=etwo;
mx+=1;
for(x=1;x<=7;x++){
etwo=(ushort)reader.ReadInt16();
zlibrary[mx]=etwo;
mx+=1;
}
loopname:;
etwo=(ushort)reader.ReadInt16();
zlibrary[mx]=etwo;
mx+=1;
		if(etwo!=255){
		goto loopname;
		}

// track data
looptrack:;
etwo=(ushort)reader.ReadInt16();
zlibrary[mx]=etwo;
mx+=1;
if(etwo!=NETNAMEMAPLEN){
// track data finishes with a NETNAMEMAPLEN
	goto looptrack;
	}

loop10:;
		etwo=(ushort)reader.ReadInt16();
		zlibrary[mx]=etwo;
		mx+=1;
		if(etwo!=NETNAMEMAPLEN){
		// text data finishes with a NETNAMEMAPLEN
		for(x=1;x<=5;x++){
			etwo=(ushort)reader.ReadInt16();
			zlibrary[mx]=etwo;
			mx+=1;
		}
	loop2:;

			etwo=(ushort)reader.ReadInt16();
			zlibrary[mx]=etwo;
			mx+=1;
			if(etwo!=255){
			goto loop2;
			}
			goto loop10;
	}

	// pad data
looppad:;
etwo=(ushort)reader.ReadInt16();
zlibrary[mx]=etwo;
mx+=1;
if(etwo!=NETNAMEMAPLEN){
// pad data finishes with a NETNAMEMAPLEN
	goto looppad;
	}

	// pin data
whlee:;
etwo=(ushort)reader.ReadInt16();
zlibrary[mx]=etwo;
mx+=1;
if(etwo!=NETNAMEMAPLEN){
// pin data finishes with a NETNAMEMAPLEN
for(x=1;x<=9;x++){
	etwo=(ushort)reader.ReadInt16();
	zlibrary[mx]=etwo;
	mx+=1;
}
	loop3:;
		etwo=(ushort)reader.ReadInt16();
		zlibrary[mx]=etwo;
		mx+=1;
		if(etwo != 255){
			goto loop3;
		}
		goto whlee;
	}

whleee:;
etwo=(ushort)reader.ReadInt16();
zlibrary[mx]=etwo;
mx+=1;
if(etwo!=NETNAMEMAPLEN){
// seperator data finishes with a NETNAMEMAPLEN
	goto whleee;
	}

// reference data
whleeee:;
etwo=(ushort)reader.ReadInt16();
zlibrary[mx]=etwo;
mx+=1;
if(etwo!=NETNAMEMAPLEN){
// reference data finishes with a NETNAMEMAPLEN
	goto whleeee;
	}

etwo=(ushort)reader.ReadInt16();
zlibrary[mx]=etwo;
mx+=1;


// continue with next drawing in library
goto outterloop;

skipout:;
zlibrary[mx]=NETNAMEMAPLEN;
success=1;

reader.Close();
fs.Close();

return(success);

}


/// <summary>
/// zoomclick, unzoomclick and MouseWheel2 keep zoom within 1 to 7, and each redraws only after a
/// change.
/// </summary>
private void zoomclick(object sender, System.EventArgs e) {
if(zoom>1){
zoom--;
redraw();
}
}


private void unzoomclick(object sender, System.EventArgs e) {
if(zoom<7){
zoom++;
redraw();
}
}

/// <summary>
/// snapmode values 0 to 6 map to radioButton1 to radioButton7 in both directions; a dr of 0 leaves
/// snapmode unchanged.
/// </summary>
private void grid1click(object sender, System.EventArgs e) {
Form14 objForm14 = new Form14();
if(snapmode==0)objForm14.radioButton1.Checked=true;
if(snapmode==1)objForm14.radioButton2.Checked=true;
if(snapmode==2)objForm14.radioButton3.Checked=true;
if(snapmode==3)objForm14.radioButton4.Checked=true;
if(snapmode==4)objForm14.radioButton5.Checked=true;
if(snapmode==5)objForm14.radioButton6.Checked=true;
if(snapmode==6)objForm14.radioButton7.Checked=true;


objForm14.ShowDialog();
if(objForm14.dr==0)return;

if(objForm14.radioButton1.Checked)snapmode=0;
if(objForm14.radioButton2.Checked)snapmode=1;
if(objForm14.radioButton3.Checked)snapmode=2;
if(objForm14.radioButton4.Checked)snapmode=3;
if(objForm14.radioButton5.Checked)snapmode=4;
if(objForm14.radioButton6.Checked)snapmode=5;
if(objForm14.radioButton7.Checked)snapmode=6;
}


/// <summary>
/// Only sets the mode; the mouse handlers act on mode_relativeorigin when the button is pressed.
/// </summary>
private void relativeoriginclick(object sender, System.EventArgs e) {
// works in conjunction with mousedown etc
changefunction0();
mode=mode_relativeorigin;
statusbar1str="Move cursor to position then press left mouse button.";
sb1update();
}

private void absolutecoordsclick(object sender, System.EventArgs e) {
abs_rel=1;   // absolute
}


private void relativecoordsclick(object sender, System.EventArgs e) {
abs_rel=0;    // relative to last absolute or pin 1
}




/// <summary>
/// Toggles between 0 and 1. The first mask folds any other value first; e.g. 5 becomes 1, then 2,
/// then 0.
/// </summary>
private void impmetclick(object sender, System.EventArgs e) {
imp_metric=imp_metric&1;   // in case it does not = 1 or 0
imp_metric++;
imp_metric=imp_metric&1;
}


private void focusclick(object sender, System.EventArgs e) {
adjustzoom();
redraw();
}


private void autoadjustpinclick(object sender, System.EventArgs e) {
autoadjustpinatconmaxadd();
getpinattributes();
pininfo();
redraw();
}



/// <summary>
/// UseShellExecute lets the shell open the manual with the default program for .htm files.
/// </summary>
public void pcbcad52help(object sender, System.EventArgs e) {
Process.Start(new ProcessStartInfo(drivestring+"pcbcad52\\manual.htm"){ UseShellExecute = true });
}



private void OnFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
{
savedeflt();
}

/// <summary>
/// The write order is the file's layout: gridonq, snapmode, gridonq again, fixangle, reloriginx,
/// reloriginy, imp_metric. Each field uses the BinaryWriter overload for its declared type, so a
/// reader must use the same order and types. FileMode.Create replaces the earlier file.
/// </summary>
private void savedeflt(){

FileStream fs = new FileStream(drivestring+"pcbcad52\\schsymb.def",
				    FileMode.Create,FileAccess.Write);
	BinaryWriter writer = new BinaryWriter(fs);
	
	writer.Write(gridonq);
	writer.Write(snapmode);
	writer.Write(gridonq);
	writer.Write(fixangle);
	writer.Write(reloriginx);
	writer.Write(reloriginy);

	writer.Write(imp_metric);
	writer.Close();
	fs.Close();
}


private void sf4editreferenceclick(object sender, System.EventArgs e) {
changefunction0();
// An empty refdata starts with the end marker.
if(refdata[1]==NETNAMEMAPLEN){
	MessageBox.Show("No Reference to edit.","Edit Reference.");
	this.Focus();
	}
	else{
statusbar1str="Move cursor to reference then click left mouse button.";
mode=mode_findreference;
sb1update();
}
}

private void sf5newreferenceclick(object sender, System.EventArgs e) {

// add reference text to schematic definition
changefunction0();


	// mmu must report room before the placement mode is set. On failure, changefunction0 runs
	// again and the handler returns.
	if(mmu(6,4)!=1){   // 6 byte block and 4 byte chunk 
	    MessageBox.Show("No room for new reference","New Reference.");
				changefunction0();
			return;
			}

statusbar1str="New Reference. Move cursor to position then click left mouse button.";
mode=mode_newreference;
sb1update();

}

/// <summary>
/// Integer division means a delta smaller than set6 changes nothing. A positive delta lowers zoom,
/// as zoomclick does, and the result is clamped to 1 to 7.
/// </summary>
private void MouseWheel2(object sender, MouseEventArgs e) {
int zoomchange=e.Delta/set6;
zoom-=zoomchange;
if(zoom>7)zoom=7;
if(zoom<1)zoom=1;
redraw();
}


private void resize(object sender, System.EventArgs e) {
redraw();
}


/// <summary>
/// Copies from the first monitor's top-left corner into a bitmap the size of this form, so the
/// saved image is that form-sized area of the screen.
/// </summary>
private void screencapture(object sender, System.EventArgs e) {
try{

   // Create a new bitmap.
   var bmpScreenshot = new Bitmap(this.Width,
                            this.Height,
                            System.Drawing.Imaging.PixelFormat.Format32bppArgb);

   // Create a graphics object from the bitmap.
	Rectangle monitorBounds = Screen.AllScreens[0].Bounds;
	Graphics graph = Graphics.FromImage(bmpScreenshot);
	graph.CopyFromScreen(
    monitorBounds.Left,	
    monitorBounds.Top,
    0,
    0,
    monitorBounds.Size);

	string screen_capture_filename;

while(true){
   SaveFileDialog objsavefile1 = new SaveFileDialog(); 
   screen_capture_filename="";
   string filename="";
objsavefile1.InitialDirectory=drivestring+"pcbcad52\\";
   objsavefile1.Filter = "JPG files |*.jpg";
   objsavefile1.FileName = "";
// Any result other than OK leaves without saving, and a name without a .jpg extension reprompts.
if(Convert.ToString(objsavefile1.ShowDialog())!="OK")return;
screen_capture_filename=objsavefile1.FileName;
if(getfileextension(screen_capture_filename)!=".jpg"){
continue;}
	filename="";
	// Keeps only the text after the last ':' or '\' by restarting filename at each one; e.g.
	// C:\cad\PCB.BMP gives PCB.BMP.
	for(int snooker=1;snooker<= screen_capture_filename.Length;snooker++){
	if(screen_capture_filename[snooker-1]==':' ||
		 screen_capture_filename[snooker-1]=='\\' ){
		 filename="";
		 }
		else{
		 filename+=screen_capture_filename[snooker-1].ToString();

		}
		}

	if(filename.ToUpper()=="PCB.BMP"){
	MessageBox.Show("PCB.BMP is a system file, choose another name");
	}
	else{
	break;
	}
	}

	try{
	// Save errors show the full exception text; other failures reach the outer catch, which shows
	// only the message.
	using(FileStream fs=new FileStream(screen_capture_filename,FileMode.Create)) bmpScreenshot.Save(fs,System.Drawing.Imaging.ImageFormat.Jpeg);
	}
	catch(Exception save_screen_capture_error){
		   	MessageBox.Show("Save error. " +
			Convert.ToString(save_screen_capture_error));
	
			}



   } catch (Exception r) {
       MessageBox.Show(r.Message);
       }
}


/// <summary>
/// Each track is a run of 4-word points ended by a reset0 word. Each track's start goes to
/// fillsymboltrack, then the walk steps past the reset0 and stops at the NETNAMEMAPLEN that ends
/// the list.
/// </summary>
void fillsymboltracks(int di, PaintEventArgs e) {
// only fill if filled

while(!(trackdata[di]==NETNAMEMAPLEN)){

fillsymboltrack(di, e);

while(!(trackdata[di]==reset0))di+=4;
di+=1;
}
}


/// <summary>
/// Fills a track only when its first and last points share both x and y. The points are mapped
/// through getpointxy, and the polygon is filled with a colour whose three channels are all set6.
/// </summary>
void fillsymboltrack(int di, PaintEventArgs e) {

List<System.Drawing.Point> MyPoints = new List<System.Drawing.Point>();
int old_di;

old_di=di;
int x,y;
x=trackdata[di];
y=trackdata[di+1];
while(!(trackdata[di]==reset0))di+=4;
// Steps back from the reset0 word to the start of the last point.
di-=4;
int x2,y2;
x2=trackdata[di];
y2=trackdata[di+1];


if(x==x2)if(y==y2){

di=old_di;
while(!(trackdata[di]==reset0)){
getpointxy(trackdata[di],trackdata[di+1]);
System.Drawing.Point MyPoint = new System.Drawing.Point(tx1,ty1);
MyPoints.Add(MyPoint);
di+=4;
}


System.Drawing.Point[] MyPointArray = MyPoints.ToArray();
var myBrush = new SolidBrush(Color.FromArgb(set6, set6, set6)); 
e.Graphics.FillPolygon(myBrush, MyPointArray);
	}
// close polygon
}

// ALL SCALING FOR ALL DRAWINGS TAKEN INTO ACCOUNT BY GETPOINTXY
// not just normal screens
void getpointxy(int x1, int y1) {
// Maps a symbol point to the screen by offsetting it from middlex and middley, scaling with
// scalemx and adding half the client size; e.g. x1 equal to middlex lands at ClientWidth/2.
// Callers read tx1 and ty1 right after the call.
tx1=x1;
ty1=y1;
tx1-=middlex;
tx1=scalemx(tx1);
tx1+=ClientWidth/2;
ty1-=middley;
ty1=scalemx(ty1);
ty1+=ClientHeight/2;
}





/// <summary>
/// Same flow as libnewlibclick; only the message for an existing file differs.
/// </summary>
private void libcreateclick(object sender, System.EventArgs e) {
// create a schematic library file from scratch

while(true){
SaveFileDialog objsavefile1 = new SaveFileDialog();    
	objsavefile1.InitialDirectory=drivestring+"pcbcad52\\";
objsavefile1.Filter = "Schematic library files |*.slb";
if(Convert.ToString(objsavefile1.ShowDialog())=="Cancel")goto skipout;
	libraryfname = objsavefile1.FileName;
	if(getfileextension(libraryfname)!=".slb"){
continue;
	}
	if(File.Exists(libraryfname) ){
		MessageBox.Show("Library already exists !. Use a different name.",
					"New Library.");
		}
	else{
	break;
	}
}
	BinaryWriter writer = new BinaryWriter(File.Open(libraryfname,FileMode.Create));
	ushort w1;
	w1=NETNAMEMAPLEN;
	writer.Write(w1);
	writer.Close();
	
skipout:
    this.Focus();

}



}
}
