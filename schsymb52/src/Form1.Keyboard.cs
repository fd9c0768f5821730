/*
 * Handles the function-key, menu and keyboard commands for a drawing held in flat int arrays that
 * start at index 1 and end with a NETNAMEMAPLEN cell. In trackdata, each line is a run of 4-int
 * point records followed by one reset0 cell, and its first record holds reset1 at offset 2. Most
 * handlers only check for data or room, then set `mode` and a status prompt, so that a later mouse
 * click does the work. keydown2 routes keys to these handlers and to per-mode commands. The line
 * commands move `trackmaxadd`, which indexes the current point record, and each one refreshes the
 * attributes, origin and view from it.
 */
using System;
using System.Windows.Forms;
using System.Media;
using Microsoft.Win32;
using System.Security.Policy;

namespace schsymb52
{
    /// <summary>
    /// Summary description for Form1.
    /// </summary>
    public partial class Form1 : System.Windows.Forms.Form
    {

/// <summary>
/// If the last command was a line edit (mode 3), the next mode is mode_findedittrack2 instead of
/// 10, so the previous mode is read before changefunction0 runs.
/// </summary>
private void f1editlineclick(object sender, System.EventArgs e)
{
// trackdata[1] holding the terminator means no line exists at all.
if (trackdata[1]==NETNAMEMAPLEN) {MessageBox.Show("No line to edit.","Edit line.");
if (mode!=0) changefunction0();this.Focus();return;}
// x keeps the mode in effect before changefunction0 runs, because the choice of next mode depends
// on it.
int x=mode;changefunction0();
if (x==3) mode=mode_findedittrack2;else mode=10;
statusbar1str="Move cursor to line to edit then press left mouse button.";
sb1update();
}

private void f2newlineclick(object sender, System.EventArgs e)
{
changefunction0();
// The command goes on only when mmu returns 1; any other result shows the no-room message and
// leaves the mode unchanged.
if (!(mmu(16,1)==1)) {MessageBox.Show("No room for new line.","New line.");return;}
mode=1;statusbar1str="New line. Move cursor to start position then click.";
sb1update();
}

private void f3editseparatorclick(object sender, System.EventArgs e)
{changefunction0();
if (seperdata[1]==NETNAMEMAPLEN) {MessageBox.Show("No seperator to edit.","Edit Seperator.");
this.Focus();return;}
statusbar1str="Find Seperator. Move cursor to seperator to edit then press left mouse button.";
mode=mode_findseperator;sb1update();
}

private void f4newseperatorclick(object sender, System.EventArgs e)
{
changefunction0();
if (!(mmu(4,2)==1)) {MessageBox.Show("No room for new seperator.","New seperator.");mode=0;return;}
statusbar1str="New Seperator. Move cursor to position and press left mouse button.";
mode=mode_newseperator;sb1update();
}

private void f5edittextclick(object sender, System.EventArgs e)
{
changefunction0();
if (textdata[1]==NETNAMEMAPLEN) 
{MessageBox.Show("No text to edit.","Edit text");this.Focus();return;}
mode=mode_findtext;
statusbar1str="Move cursor to text to edit then click left mouse button.";
sb1update();
}

private void f6newtextclick(object sender, System.EventArgs e)
{changefunction0();statusbar1str="New Text. Move cursor to position then click left mouse button.";
// Mode 26 is entered without a room check, unlike the other "new" commands.
mode=26;sb1update();
}

private void f7editpinclick(object sender, System.EventArgs e)
{changefunction0();
if (condata[1]==NETNAMEMAPLEN) 
{MessageBox.Show("No pin to edit.","Edit pin");statusbar1str=" ";this.Focus();return;}
mode=mode_findeditpin;statusbar1str="Find Pin. Move cursor to pin and press left mouse button";
sb1update();
}

private void f8newpinclick(object sender, System.EventArgs e)
{
changefunction0();
// Unlike the other "new" handlers, this one refuses only when mmu returns exactly 0.
if (mmu(120,3)==0) {MessageBox.Show("Not enough memory","New Pin");return;}
statusbar1str="New Pin. Move cursor to position then press left mouse button";
mode=mode_newpin;
sb1update();
}

private void f9blockmodeclick(object sender, System.EventArgs e)
{changefunction0();
mode=mode_blockmode1;
statusbar1str="Move cursor to corner of block then press and release left mouse button.";
sb1update();
}

private void editreferenceclick(object sender, System.EventArgs e)
{
changefunction0();
if (refdata[1]==NETNAMEMAPLEN) {MessageBox.Show("No Reference to edit.","Edit Reference.");this.Focus();return;}
statusbar1str="Move cursor to reference then click left mouse button.";
mode=mode_findreference;
this.sb1update();
}

private void newreferenceclick(object sender, System.EventArgs e)
{
changefunction0();
if (!(mmu(6,4)==1)) {MessageBox.Show("No room for new reference","New Reference.");changefunction0();return;}
statusbar1str="New Reference. Move cursor to position then click left mouse button.";
mode=mode_newreference;
this.sb1update();
}

private void editvalueclick(object sender, System.EventArgs e)
{
changefunction0();
statusbar1str="Edit Value.";
// The view is centred on the value's position before redrawing, and valuehatch marks it as
// selected.
mode=mode_editvalue;middlex=valuex;middley=valuey;
setvalueoriginxy();
valuehatch=1;
redraw();
}

/// <summary>
/// Shows one line per array: its used size as a percentage of 750000 cells, and in brackets a count
/// of its items. Each array is walked twice, once to count items and once to find its terminator
/// index.
/// </summary>
private void statusclick(object sender, System.EventArgs e)
{
changefunction0();
int i,j;
int l;

l=0;
j=1;
while (trackdata[j]!=NETNAMEMAPLEN)
{
// l is lowered once per line and raised once per point record, so it counts segments (points minus
// one per line); for example, two lines of 3 and 2 points give 2+1=3.
l--;
while (trackdata[j]!=reset0) {j+=4;l++;}
j++;
}

i=1;
while (trackdata[i]!=NETNAMEMAPLEN) i++;
// The terminator index is scaled against 750000, so index 375001 shows as 50%; integer division
// rounds down.
i=i*100/750000;
string s1="Line segments used = ";
s1=s1+Convert.ToString(i)+"% ";


s1=s1+" ("+Convert.ToString(l)+")";

l=0;
j=1;
// Text records are 6 cells plus whatever textdatapast255 skips, so they must be walked one by one
// instead of being counted by division.
while (textdata[j]!=NETNAMEMAPLEN) {j+=6;j=textdatapast255(j);l++;}
i=1;
while (textdata[i]!=NETNAMEMAPLEN) {i+=6;
i=textdatapast255(i);
}
i=i*100/750000;
string s2="Text used = ";s2=s2+Convert.ToString(i)+"% ";s2=s2+" ("+Convert.ToString(l)+")";

l=0;
j=1;
// Pin records are 10 fixed cells, followed by a variable tail that condatapast255 skips.
while (condata[j]!=NETNAMEMAPLEN) {j+=10;j=condatapast255(j);l++;}
i=1;
while (condata[i]!=NETNAMEMAPLEN) {i+=10;i=condatapast255(i);}
i=i*100/750000;
string s3="Pins used = ";s3=s3+Convert.ToString(i)+"% ";s3=s3+" ("+Convert.ToString(l)+")";

l=0;
j=1;
// References are fixed 3-cell records.
while (refdata[j]!=NETNAMEMAPLEN) {j+=3;l++;}
i=1;
while (refdata[i]!=NETNAMEMAPLEN) {i+=3;}
i=i*100/750000;
string s4="References used = ";s4=s4+Convert.ToString(i)+"% ";s4=s4+" ("+Convert.ToString(l)+")";

l=0;
j=1;
// Separators are single cells, so the count equals the terminator index minus one.
while (seperdata[j]!=NETNAMEMAPLEN) {j+=1;l++;}
i=1;
while (seperdata[i]!=NETNAMEMAPLEN) i=i+1;
i=i*100/750000;
string s5="Seperators used = ";s5=s5+Convert.ToString(i)+"% ";s5=s5+" ("+Convert.ToString(l)+")";

// fulldioverschem returns the index after each library entry, and the final i is the terminator
// index used for the percentage.
l=0;
i=1;
while (slibrary[i]!=NETNAMEMAPLEN)
{i=fulldioverschem(i);l++;}
i=i*100/750000;
string s6="Library used = ";s6=s6+Convert.ToString(i)+"% ";s6=s6+" ("+Convert.ToString(l)+")";

MessageBox.Show(s1+"\n"+s2+"\n"+s3+"\n"+s4+"\n"+s5+"\n"+s6,"Status");

}

/// <summary>
/// Shifts every stored coordinate so that the first pin's first coordinate pair lands on a multiple
/// of 100. At least one pin is needed as the reference.
/// </summary>
private void realigndefinitionclick(object sender, System.EventArgs e)
{
changefunction0();
if (condata[1]==NETNAMEMAPLEN) {MessageBox.Show("Need a pin to realign to");return;}

copymaintozero();
int i,j,k;
// This is the C# remainder by 100; for x=1234 and y=567, j=34 and k=67, so the pin moves to
// (1200,500). For negative values, the remainder is negative.
j=condata[1]-condata[1]/100*100;
k=condata[2]-condata[2]/100*100;
i=1;
// The inner loop shifts each 4-cell point record of a line, and the following i++ steps past that
// line's reset0 cell.
while (trackdata[i]!=NETNAMEMAPLEN)
{
do
{
trackdata[i]=trackdata[i]-j;
trackdata[i+1]=trackdata[i+1]-k;
i+=4;
} while (trackdata[i]!=reset0);
i++;
}
/*  text  */
i=1;
while (textdata[i]!=NETNAMEMAPLEN) {
// Offset 3 of a text record is raised to 25 whenever it is below 8.
textdata[i]=textdata[i]-j;textdata[i+1]=textdata[i+1]-k;if (textdata[i+3]<8) textdata[i+3]=25;i+=6;i=textdatapast255(i);}

/* pins  */

i=1;
// A pin record holds three coordinate pairs, at offsets 0, 4 and 8, and all of them are shifted.
while (condata[i]!=NETNAMEMAPLEN) {
condata[i]=condata[i]-j;condata[i+1]=condata[i+1]-k;
condata[i+4]=condata[i+4]-j;condata[i+5]=condata[i+5]-k;
condata[i+8]=condata[i+8]-j;condata[i+9]=condata[i+9]-k;
i+=10;i=condatapast255(i);}

/* refs  */

i=1;
while (refdata[i]!=NETNAMEMAPLEN) {
refdata[i]=refdata[i]-j;refdata[i+1]=refdata[i+1]-k;
i+=3;}

/*  seperators  */

i=1;
// A separator holds only a y value, so it is shifted by k alone.
while (seperdata[i]!=NETNAMEMAPLEN) {seperdata[i]=seperdata[i]-k;i++;}

// The value position and the display origin move by the same offset, so they stay in line with the
// shifted data.
valuex-=j;valuey-=k;originx-=j;originy-=k;
redraw();
}


/// <summary>
/// This only invalidates the form, so a new status string appears on the next paint.
/// </summary>
void sb1update()
{this.Invalidate();}

private void keydown2(object sender, System.Windows.Forms.KeyEventArgs e)
{
// Branches are tested in order, so Ctrl+Z and Ctrl+Y win over plain Z, and the global keys (F1–F9,
// arrows, Escape, Z, U, 1–7) win over the mode-specific letter keys below. Zoom stays within 1..7.
// The letter commands act only in their own mode: 3 for lines, 5 for text, 4 for pins, 6 for
// references, 7 for separators, 24 for the value and 8 for blocks.
if ((e.KeyCode==Keys.Z) && ((Control.ModifierKeys & Keys.Control)==Keys.Control)) controlzrestore();
else if ((e.KeyCode==Keys.Y) && ((Control.ModifierKeys & Keys.Control)==Keys.Control)) controlyrestore();

else if (e.KeyCode==Keys.F1) f1editlineclick(sender,e);
else if (e.KeyCode==Keys.F2) f2newlineclick(sender,e);
else if (e.KeyCode==Keys.F3) f3editseparatorclick(sender,e);
else if (e.KeyCode==Keys.F4) f4newseperatorclick(sender,e);
else if (e.KeyCode==Keys.F5) f5edittextclick(sender,e);
else if (e.KeyCode==Keys.F6) f6newtextclick(sender,e);
else if (e.KeyCode==Keys.F7) f7editpinclick(sender,e);
else if (e.KeyCode==Keys.F8) f8newpinclick(sender,e);
else if (e.KeyCode==Keys.F9) f9blockmodeclick(sender,e);

else if ((e.KeyCode==Keys.Right)||(e.KeyCode==Keys.Left)||(e.KeyCode==Keys.Up)||(e.KeyCode==Keys.Down))
 {
 // Arrow keys pan the view by a quarter of the client size, converted through mpyzoom for the
 // current zoom.
 int i=middlex,j=middley;
 if (e.KeyCode==Keys.Right) i=middlex+mpyzoom(ClientWidth/4);
 if (e.KeyCode==Keys.Left) i=middlex-mpyzoom(ClientWidth/4);
 if (e.KeyCode==Keys.Down) j=middley+mpyzoom(ClientHeight/4);
 if (e.KeyCode==Keys.Up) j=middley-mpyzoom(ClientHeight/4);
 // The new centre is clamped to LOWERLIMIT..UPPERLIMIT on both axes.
 if (i>UPPERLIMIT) i=UPPERLIMIT;
 if (i<LOWERLIMIT) i=LOWERLIMIT;
 if (j>UPPERLIMIT) j=UPPERLIMIT;
 if (j<LOWERLIMIT) j=LOWERLIMIT;
 // A pan that is fully blocked by the limits returns without redrawing.
 if ((middlex==i) && (middley==j)) return;
 middlex=i;middley=j;redraw();
 }
else if ((e.KeyCode==Keys.Escape) && (mode!=0)) {changefunction0();redraw();}

else if ((e.KeyCode==Keys.Z) && (zoom!=1)) {zoom-=1;redraw();}
else if ((e.KeyCode==Keys.U) && (zoom!=7)) {zoom+=1;redraw();}
else if (e.KeyCode==Keys.D1) {zoom=1;redraw();}
else if (e.KeyCode==Keys.D2) {zoom=2;redraw();}
else if (e.KeyCode==Keys.D3) {zoom=3;redraw();}
else if (e.KeyCode==Keys.D4) {zoom=4;redraw();}
else if (e.KeyCode==Keys.D5) {zoom=5;redraw();}
else if (e.KeyCode==Keys.D6) {zoom=6;redraw();}
else if (e.KeyCode==Keys.D7) {zoom=7;redraw();}




/*  trackmode=3  */
else if ((mode==3) && (e.KeyCode==Keys.B)) linebackclick(sender,e);
else if ((mode==3) && (e.KeyCode==Keys.C)) linecurrentclick(sender,e);
else if ((mode==3) && ((e.KeyCode==Keys.D) || (e.KeyCode==Keys.Delete))) linedeleteclick(sender,e);
else if ((mode==3) && ((e.KeyCode==Keys.E) || (e.KeyCode==Keys.End))) lineendclick(sender,e);
else if ((mode==3) && ((e.KeyCode==Keys.H) || (e.KeyCode==Keys.Home))) linehomeclick(sender,e);
else if ((mode==3) && (e.KeyCode==Keys.I)) lineinvertclick(sender,e);
else if ((mode==3) && (e.KeyCode==Keys.J)) linecircleclick(sender,e);
else if ((mode==3) && (e.KeyCode==Keys.K)) linekillclick(sender,e);
else if ((mode==3) && 	(e.KeyCode==Keys.N)) linenextclick(sender,e);
else if ((mode==3) && (e.KeyCode==Keys.R)) linerepeatclick(sender,e);
else if ((mode==3) && (e.KeyCode==Keys.S)) lineshiftclick(sender,e);
else if ((mode==3) && (e.KeyCode==Keys.T)) linelinewidthtclick(sender,e);
else if ((mode==3) && (e.KeyCode==Keys.W)) linesegmentwidthtclick(sender,e);

/*  mode=5 text */
else if ((mode==5) && (e.KeyCode==Keys.A)) textattrclick(sender,e);
else if ((mode==5) && (e.KeyCode==Keys.C)) textcurrentclick(sender,e);
else if ((mode==5) && ((e.KeyCode==Keys.D) || (e.KeyCode==Keys.Delete))) textdeleteclick(sender,e);
else if ((mode==5) && (e.KeyCode==Keys.F)) textflipclick(sender,e);
else if ((mode==5) && (e.KeyCode==Keys.M)) textmoveclick(sender,e);
else if ((mode==5) && (e.KeyCode==Keys.R)) textrepeatclick(sender,e);

/*  mode=4    */
else if ((mode==4) && (e.KeyCode==Keys.C)) pinscurrentclick(sender,e);
else if ((mode==4) && ((e.KeyCode==Keys.D) || (e.KeyCode==Keys.Delete))) pinsdeleteclick(sender,e);
else if ((mode==4) && (e.KeyCode==Keys.M)) pinsmovewholepinclick(sender,e);
else if ((mode==4) && (e.KeyCode==Keys.I)) pinsmovepinnumberclick(sender,e);
else if ((mode==4) && (e.KeyCode==Keys.A)) pinsattrclick(sender,e);
else if ((mode==4) && (e.KeyCode==Keys.N)) pinsmovepinnameclick(sender,e);
else if ((mode==4) && (e.KeyCode==Keys.P)) pinsallpinsizeclick(sender,e);
else if ((mode==4) && (e.KeyCode==Keys.R)) pinsrepeatclick(sender,e);

/*  mode=6  reference   */
else if ((mode==6) && (e.KeyCode==Keys.A)) refnamesclick(sender,e);
else if ((mode==6) && (e.KeyCode==Keys.C)) refcurrclick(sender,e);
else if ((mode==6) && ((e.KeyCode==Keys.D) || (e.KeyCode==Keys.Delete))) refdeleteclick(sender,e);
else if ((mode==6) && (e.KeyCode==Keys.M)) refmoveclick(sender,e);
else if ((mode==6) && (e.KeyCode==Keys.R)) refrepeatclick(sender,e);
else if ((mode==6) && (e.KeyCode==Keys.T)) reftypeclick(sender,e);

/*  mode=7 seperator  */
else if ((mode==7) && (e.KeyCode==Keys.C)) sepercurrclick(sender,e);
else if ((mode==7) && ((e.KeyCode==Keys.D) || (e.KeyCode==Keys.Delete))) seperdeleteclick(sender,e);
else if ((mode==7) && (e.KeyCode==Keys.R)) seperrepeatclick(sender,e);

/*  mode=value  */
else if ((mode==24) && (e.KeyCode==Keys.C)) valuecurrclick(sender,e);
else if ((mode==24) && (e.KeyCode==Keys.M)) valuemoveclick(sender,e);


/*  mode=8 mode block   */
else if ((mode==8) && (e.KeyCode==Keys.A)) blockanticlick(sender,e);
else if ((mode==8) && (e.KeyCode==Keys.C)) blockcurrclick(sender,e);
else if ((mode==8) && (e.KeyCode==Keys.E)) blockeraseclick(sender,e);
else if ((mode==8) && (e.KeyCode==Keys.Delete)) blockeraseclick(sender,e);
else if ((mode==8) && (e.KeyCode==Keys.L)) blockclockclick(sender,e);
else if ((mode==8) && (e.KeyCode==Keys.O)) blockoriginclick(sender,e);
else if ((mode==8) && (e.KeyCode==Keys.P)) blockprinterclick(sender,e);
else if ((mode==8) && (e.KeyCode==Keys.R)) blockrepeatclick(sender,e);
else if ((mode==8) && (e.KeyCode==Keys.S)) blockshiftclick(sender,e);



}

/// <summary>
/// Steps to the previous point of the current line. It does nothing on the first point, which is
/// the one marked reset1.
/// </summary>
private void linebackclick(object sender, System.EventArgs e)
{
			/* goto previous segment  */
if (trackdata[trackmaxadd+2]==reset1) return;
if (trackdata[trackmaxadd+2]!=reset1) trackmaxadd-=4;
gettrackattributes();
settrackoriginxy();
// The view is recentred only when posonscreenq reports the point off-screen (0). laste, the last
// mouse event, is then replayed to refresh the cursor state.
if (posonscreenq(trackdata[trackmaxadd],trackdata[trackmaxadd+1])==0)
{middlex=trackdata[trackmaxadd];middley=trackdata[trackmaxadd+1];}
trackinfo();
redraw();
mousemove(laste);
}

private void linecurrentclick(object sender, System.EventArgs e)
{
middlex=trackdata[trackmaxadd];middley=trackdata[trackmaxadd+1];
settrackoriginxy();
gettrackattributes();
trackinfo();
redraw();
}

/// <summary>
/// Removes the current point record. A line reduced below two points is deleted whole, and the mode
/// returns to 0.
/// </summary>
private void linedeleteclick(object sender, System.EventArgs e)
{
			/* delete segment  */
copymaintozero();
int i;
int j=trackmaxadd;
while (trackdata[j+2]!=reset1) j-=4;
// reset0 at j+8 means the line has exactly two records (at j and j+4), so removing one would leave
// a single point.
if (trackdata[j+8]==reset0) 
{deletetrack(j);compgonemakemode0();redraw();
}
else
{
displayoriginoff();
// When the first point is removed, the next record slides into its place and is marked reset1 to
// become the new start.
if (trackdata[trackmaxadd+2]==reset1)
{
j=trackmaxadd+4;i=trackmaxadd;
trackdataesitoedi65535(j,i);
trackdata[trackmaxadd+2]=reset1;
hatchtrackmaxadd();trackinfo();
gettrackattributes();
settrackoriginxy();
middlex=trackdata[trackmaxadd];middley=trackdata[trackmaxadd+1];
redraw();
}
else if (trackdata[trackmaxadd+4]==reset0) 
{
// When the last point is removed, trackmaxadd steps back so it still indexes a record instead of
// the reset0 cell.
j=trackmaxadd+4;i=trackmaxadd;
trackdataesitoedi65535(j,i);
trackmaxadd=trackmaxadd-4;
trackinfo();gettrackattributes();
hatchtrackmaxadd();
settrackoriginxy();
middlex=trackdata[trackmaxadd];middley=trackdata[trackmaxadd+1];
redraw();
}
else
{
// When a middle point is removed, trackmaxadd now indexes the record that followed it.
j=trackmaxadd+4;i=trackmaxadd;
trackdataesitoedi65535(j,i);
gettrackattributes();trackinfo();
hatchtrackmaxadd();settrackoriginxy();
middlex=trackdata[trackmaxadd];middley=trackdata[trackmaxadd+1];
redraw();
}
}
mousemove(laste);
}

/// <summary>
/// Removes a whole line from any of its records by copying everything after its reset0 down over
/// it, which keeps the array contiguous.
/// </summary>
void deletetrack(int ebx)
{
copymaintozero();
while (trackdata[ebx+2]!=reset1) ebx-=4;
int edi=ebx;
while (trackdata[edi]!=reset0) edi++;
// edi is moved past this line's reset0 cell, so that cell is removed too.
edi++;
while (trackdata[edi]!=NETNAMEMAPLEN)
 {
 trackdata[ebx]=trackdata[edi];ebx++;edi++;
 }
trackdata[ebx]=NETNAMEMAPLEN;
}

/// <summary>
/// Returns to the idle mode with the origin at 0,0 and both status strings blank.
/// </summary>
void compgonemakemode0()
{
mode=0;displayoriginoff();originx=0;originy=0;
statusbar1str=" ";
statusbar2str=" ";
}

/// <summary>
/// Copies cells from eesi down to eedi, up to and including a fresh terminator. Forward copying is
/// correct here only because callers pass eedi &lt; eesi.
/// </summary>
void trackdataesitoedi65535(int eesi,int eedi)
{
while (trackdata[eesi]!=NETNAMEMAPLEN)
{
trackdata[eedi]=trackdata[eesi];eesi++;eedi++;
}
trackdata[eedi]=NETNAMEMAPLEN;
}

/// <summary>
/// Jumps to the last point, the record whose next cell is reset0.
/// </summary>
private void lineendclick(object sender, System.EventArgs e)
{
			/* end of segment  */
if (trackdata[trackmaxadd+4]==reset0) return;
while (trackdata[trackmaxadd+4]!=reset0) trackmaxadd+=4;
gettrackattributes();trackinfo();settrackoriginxy();
if (posonscreenq(trackdata[trackmaxadd],trackdata[trackmaxadd+1])==0)
{middlex=trackdata[trackmaxadd];middley=trackdata[trackmaxadd+1];}
redraw();
mousemove(laste);
}

/// <summary>
/// Jumps to the first point, the record marked reset1.
/// </summary>
private void linehomeclick(object sender, System.EventArgs e)
{
			/* home of segment  */
if (trackdata[trackmaxadd+2]==reset1) return;
while (trackdata[trackmaxadd+2]!=reset1) trackmaxadd-=4;
gettrackattributes();trackinfo();settrackoriginxy();
if (posonscreenq(trackdata[trackmaxadd],trackdata[trackmaxadd+1])==0)
{middlex=trackdata[trackmaxadd];middley=trackdata[trackmaxadd+1];}
redraw();
mousemove(laste);
}

/// <summary>
/// Reverses the order of the current line's point records, then fixes the start marker, the
/// attribute cells and trackmaxadd to match.
/// </summary>
private void lineinvertclick(object sender, System.EventArgs e)
{
int i,j,k,l;
l=startoftrack(trackmaxadd);invertstartoftrack=l;
/* calculate no of segments   */
segscount=1;
// segscount counts point records, not segments; for example, a line with records at s, s+4 and s+8
// gives 3.
while (trackdata[l+4]!=reset0) {l+=4;segscount++;}
/*  is segments 0,2,4,6?, then easy   */
if ((segscount&1)==0)
{
// For an even count, the swaps start at the two middle records and work outward; with 4 records at
// s, the pairs (s+4,s+8) and then (s,s+12) are exchanged.
l=startoftrack(trackmaxadd);
l=l+(segscount/2)*4;
int esi=l;int edi=l-4;i=(segscount/2);
do
{
 int edi2=edi;int esi2=esi;
 for (int ecx=1;ecx<=4;ecx++)
 {
 j=trackdata[esi2];;k=trackdata[edi2];trackdata[esi2]=k;trackdata[edi2]=j;
 esi2++;edi2++;
 }
edi-=4;esi+=4;
i--;} while (i!=0);
invertphaseshift();invertmaxadd();
}
else
{
// For an odd count, the middle record stays in place and its neighbours are swapped outward; with
// 5 records, the middle is at s+8 and (n-1)/2=2 swaps are made.
k=segscount-1;k=k/2;k=k*4;l=startoftrack(trackmaxadd);l=l+k;
int esi=l+4;int edi=l-4;i=(segscount-1)/2;
do 
 {
 int edi2=edi;int esi2=esi;
 for (int ecx=1;ecx<=4;ecx++)
  {j=trackdata[esi2];k=trackdata[edi2];trackdata[esi2]=k;
  trackdata[edi2]=j;esi2++;edi2++;
  }
 esi+=4;edi-=4;
 i--;
 }while (i!=0);
invertphaseshift();invertmaxadd();
}
hatchtrackmaxadd();gettrackattributes();
redraw();mousemove(laste);
}

/// <summary>
/// After reversal, offsets 2 and 3 of each record are copied into the following record. The loop
/// starts with the next-to-last record and works back to the start, so no value is overwritten
/// before it is read. The first record then gets reset1 again.
/// </summary>
void invertphaseshift()
{
int j;
int i=trackmaxadd;
while (trackdata[i]!=reset0) i+=4;
// i stops on reset0, so stepping back 8 lands on the next-to-last record.
i-=8;
do
{j=trackdata[i+2];
trackdata[i+4+2]=j;
j=trackdata[i+3];
trackdata[i+4+3]=j;
if (i==invertstartoftrack) break;
i-=4;} while (true);

i=invertstartoftrack;
trackdata[i+2]=reset1;
}

/// <summary>
/// Moves trackmaxadd to the mirrored position in the reversed line: index i becomes segscount-1-i,
/// so with 5 records, index 1 becomes 3.
/// </summary>
void invertmaxadd()
{
int i,j;int eax;
eax=startoftrack(trackmaxadd);
i=0;
while (eax!=trackmaxadd) {eax+=4;i++;}
j=segscount-1;j=j-i;j=j*4;
eax=startoftrack(trackmaxadd);eax+=j;trackmaxadd=eax;
}

/// <summary>
/// Draws an arc as a new line appended after all the others. The radius is the distance between the
/// current line's first two points. The centre is at the smaller x and smaller y of those two
/// points.
/// </summary>
private void linecircleclick(object sender, System.EventArgs e)
{
/* ---------------   edit Circle   */
copymaintozero();
Form form1=new Form2777();int i,j;
// The dialog repeats until both angles parse and lie within 0..360; cancelling leaves without any
// change.
do
{
form1.ShowDialog();
if (Convert.ToString(form1.DialogResult)!="OK") return;
try
 {
 i=Convert.ToInt32(((Form2777)form1).textBox1.Text);
 }
catch {MessageBox.Show("Start degree's invalid");continue;}
if ((i<0) || (i>360)) {MessageBox.Show("Start degree's must be 0-360");continue;}
try
 {j=Convert.ToInt32(((Form2777)form1).textBox2.Text);
 }
catch {MessageBox.Show("End degree's invalid");continue;}
if ((j<0) || (j>360)) {MessageBox.Show("End degree's must be 0-360");continue;}
break;
} while (true);

if (!(mmu(360*4,1)==1)) {MessageBox.Show("No room for arc.","Edit track");return;}
unhatchtracks();

int eax;int x3,y3;
double ebx;int k3;
eax=startoftrack(trackmaxadd);
x3=(trackdata[eax]-trackdata[eax+4]);y3=(trackdata[eax+1]-trackdata[eax+4+1]);
x3=abs(x3);y3=abs(y3);
// For first points (0,0) and (30,40), k2=50 and the centre is (0,0).
int k2=sqrt(x3*x3+y3*y3);
int middlex1=trackdata[eax];if (trackdata[eax]>trackdata[eax+4]) middlex1=trackdata[eax+4];
int middley1=trackdata[eax+1];if (trackdata[eax+1]>trackdata[eax+4+1]) middley1=trackdata[eax+4+1];

// Gives the number of points, including both end angles. If the end is before the start, the range
// wraps: start 350 and end 10 give 10-350+1=-339, which becomes 21. A count of 1 is raised to 2.
int erdegreecount=j-i;erdegreecount++;
if (erdegreecount<=0) erdegreecount+=360;
if (erdegreecount<2) {erdegreecount=2;}

/*	address of end of current track  */
j=1;while (trackdata[j]!=NETNAMEMAPLEN) j++;
eax=startoftrack(trackmaxadd);
// The new line starts at the old terminator index, and trackmaxadd points at its first record.
int razor=1;trackmaxadd=j;
do
{
// The table values are divided by 255 after being multiplied by the radius, so the full table
// value maps to one radius.
k3=i;ebx=sindx2(k3);x3=k2;
ebx*=x3;ebx/=255;trackdata[j+1+0]=(int)ebx+middley1;
k3=i;ebx=cosdx2(k3);
x3=k2;ebx*=x3;ebx/=255;
trackdata[j+0+0]=(int)ebx+middlex1;
// Only the first point gets reset1, which marks it as the line's start.
if (razor==1) {trackdata[j+2]=reset1;razor=0;}
else trackdata[j+2]=0;
// Cells past the current record are written ahead and then overwritten by the next point. After
// the last point, they are overwritten by the reset0 and terminator cells.
trackdata[j+3]=0;trackdata[j+4]=0;trackdata[j+5]=0;
trackdata[j+6]=1;trackdata[j+7]=12;trackdata[j+8]=24;
j+=4;
i++;if (i>=360) i-=360;
erdegreecount--;} while (erdegreecount!=0);
trackdata[j]=reset0;trackdata[j+1]=NETNAMEMAPLEN;
hatchtrackmaxadd();settrackoriginxy();
redraw();
}

/// <summary>
/// Returns 1 only if the radius lies within 20..40000 and the whole square around (x1,y1) of that
/// half-width fits inside LOWERLIMIT..UPPERLIMIT.
/// </summary>
int trackcircleok(int tcradius,int x1,int y1)
{
int ok=0;
if ((tcradius>=20) && (tcradius<=40000)
 && (tcradius+x1<=UPPERLIMIT) && (x1-tcradius>=LOWERLIMIT)
 && (tcradius+y1<=UPPERLIMIT) && (y1-tcradius>=LOWERLIMIT))
 ok=1;
return(ok);
}

/// <summary>
/// Folds any angle of 0 or more into the 0..90 table by quadrant symmetry; for example, 150 reads
/// sintb[30], 200 gives -sintb[20] and 300 gives -sintb[60]. Values of 360 and above are reduced
/// first, so 90 reads sintb[90].
/// </summary>
private int sindx(int dx)
{
while (!(dx<360)) dx-=360;
int eax;
if (dx<90) eax=sintb[dx];
else if (dx<180) eax=sintb[180-dx];
else if (dx<270) eax=-sintb[dx-180];
else {dx=360-dx;eax=-sintb[dx];}
return(eax);
}

/// <summary>
/// Cosine is computed as the sine of the angle plus 90, so cosdx(0) reads sintb[90].
/// </summary>
private int cosdx(int dx)
{
dx=sindx(dx+90);
return(dx);
}

/// <summary>
/// Deletes the whole line that contains the current point, then returns to mode 0.
/// </summary>
private void linekillclick(object sender, System.EventArgs e)
{
			/* ---------------  delete track   */
copymaintozero();
deletetrack(trackmaxadd);
compgonemakemode0();
redraw();
}

/// <summary>
/// Steps to the next point. It does nothing on the last point, whose following cell is reset0.
/// </summary>
private void linenextclick(object sender, System.EventArgs e)
{
			/*---------------------  next segment  */
if (trackdata[trackmaxadd+4]==reset0) return;
if (trackdata[trackmaxadd+4]!=reset0) trackmaxadd+=4;
gettrackattributes();
trackinfo();
settrackoriginxy();
if (posonscreenq(trackdata[trackmaxadd],trackdata[trackmaxadd+1])==0)
{middlex=trackdata[trackmaxadd];middley=trackdata[trackmaxadd+1];}
redraw();
mousemove(laste);
}

/// <summary>
/// Only sets the mode and the prompt; the line is not moved or copied here.
/// </summary>
private void linerepeatclick(object sender, System.EventArgs e)
{
/* ---------  repeat track   */
mode=mode_repeattrack;
statusbar1str="Repeat line. Move cursor to position then click left mouse button.";
sb1update();
}

private void lineshiftclick(object sender, System.EventArgs e)
{
/*  --------   shift track   */
mode=mode_shifttrack;
statusbar1str="Shift line. Move cursor to position then click left mouse button.";
sb1update();
}
    }
}
