/*
 * Edits the shared trackdata array and autoroutes its segments. The array holds a list of tracks,
 * each a 16-value header followed by 9-value point records (0 x, 1 y, 2 layer and markers, 3
 * flags, 6 width, 7 hole, 8 outer size) and closed by 0xfffe, with 0xffff ending the whole list.
 * The menu handlers change point fields or insert points, most after calling copymaintozero, then
 * redraw. The gridless route handlers pick eligible segments of the current track and pass them to
 * zz_ESIROUTE_ONE_SEGMENT. routeunotrack builds the routing matrix, then routeonesegment_2 tries
 * an x-first or y-first search on each layer, using pushtracks and poptracks to undo failed tries.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Microsoft.Win32;

using System.Reflection.Emit;

namespace britefen
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form
	{

private void trackallviasizeclick(object sender, System.EventArgs e)
{ 
// holesize and mask start at 12 and 24. Each retry rebuilds the dialog from the last values that
// parsed.
int holesize;
int mask;
holesize=12;
mask=24;
for(;;)
{ Form12 f12=new Form12();
f12.textBox1.Text=Convert.ToString(holesize);
f12.textBox2.Text=Convert.ToString(mask);
f12.textBox1.MaxLength=3;
f12.textBox2.MaxLength=3;
f12.textBox1.Focus();
f12.textBox1.Select();
// A dr of zero means the dialog was cancelled. Nothing has been changed yet, so returning here
// leaves the data untouched.
f12.ShowDialog(); if(f12.dr==0) return;
try{
// Convert.ToInt32 throws on text that is not a number; the catch shows a message and reopens the
// dialog.
holesize=Convert.ToInt32(f12.textBox1.Text);
mask=Convert.ToInt32(f12.textBox2.Text);
}catch
{ MessageBox.Show("Bad number.");continue;
}
// The loop breaks only when the hole is smaller than the outer size and both lie in 1..2000. For
// example, a hole of 30 with an outer size of 24 is rejected and the dialog reappears.
if(holesize>=mask)
{ MessageBox.Show("Hole size must be smaller than via outer size.");continue;
}
if((holesize<1) || (holesize>2000)) 
{ MessageBox.Show("Hole size out of range.");continue;
}
if((mask<1) || (mask>2000))
{ MessageBox.Show("Via outer size out of range.");continue;
}

break;
}
copymaintozero();
int ebx;
ebx=1;
// Walks every track from index 1. It skips the 16-value header, sets fields 7 and 8 on each point
// until 0xfffe, then steps past that terminator to the next header; 0xffff stops the walk.
while(trackdata[ebx]!=0xffff) 
{ ebx=ebx+16;
while(trackdata[ebx]!=0xfffe)
{ trackdata[ebx+7]=holesize;
trackdata[ebx+8]=mask;
ebx=ebx+9;
}
ebx++;
}
// The same sizes become the defaults for tracks drawn later.
nexttrackviainner=holesize;
nexttrackviaouter=mask;
trackinfo();
redraw();

}


private void trackwidthclick(object sender, System.EventArgs e)
{ int trackwid;
int ebx;
for(;;)
{ Form9 f9=new Form9();
f9.textBox1.MaxLength=4;

f9.textBox1.Focus();
f9.textBox1.Select();
f9.ShowDialog();
if(f9.dr==0) return;
try{
trackwid=Convert.ToInt32(f9.textBox1.Text);
}catch
{ MessageBox.Show("Bad number.");
continue;
}
if((trackwid<1) || (trackwid>2000)) 
{ MessageBox.Show("Number out of range.");
continue;
}
break;
}
copymaintozero();
// Only the current track changes. startoftrack gives its first point and the +9 skips it, so field
// 6 is written from the second point up to 0xfffe, and the first point keeps its width.
ebx=startoftrack(trackmaxadd)+ 9;
while(trackdata[ebx]!=0xfffe)
{ trackdata[ebx+6]=trackwid;
ebx=ebx+9;
}
nexttrackwidth=trackwid;
trackinfo();
redraw();
}

/// <summary>
/// When the next record is the 0xfffe terminator, the current point has no following point to flag,
/// so only the default is toggled. Otherwise bit set9 is toggled in both the default and field 2 of
/// the next point.
/// </summary>
private void trackresistclick(object sender, System.EventArgs e)
{ if(trackdata[trackmaxadd+9]==0xfffe)
{ nexttrackresist=nexttrackresist^set9;
trackinfo();
redraw();
return;
}
copymaintozero();
nexttrackresist=nexttrackresist^set9;
trackdata[trackmaxadd+9+ 2]=trackdata[trackmaxadd+9+ 2]^ set9;
trackinfo();
redraw();

}

private void trackroundcornerclick(object sender, System.EventArgs e)
{ copymaintozero();
int x1;
int y1;
int x2;
int y2;
int x3;
int y3;
int bx;
int ebx;
int edx;
int esi;
int radius;
int cx;
int dx;
int dist2;
int centrex;
int centrey;
// bx is the corner, with the previous point at bx-9 and the next at bx+9. The corner is refused if
// it is the first point (field 2 holds 0xfffd), if the low 7 bits of field 2 differ between the
// corner and the next point, if the corner is the last point, or if the corner has set8 in field
// 3.
bx=trackmaxadd;
if(trackdata[bx+2]==0xfffd) goto ndone;
esi=trackdata[bx+2]&127;
edx=trackdata[bx+2+9]&127;
if(esi!=edx) goto ndone;
if(trackdata[bx+9]==0xfffe) goto ndone;
if((trackdata[bx+3]&set8)!=0) goto ndone;
x1=trackdata[bx-9];
y1=trackdata[bx-9+1];
x2=trackdata[bx];
y2=trackdata[bx+1];
x3=trackdata[bx+9];
y3=trackdata[bx+9+1];

// One leg must be horizontal and the other vertical, in either order. Diagonal or straight-through
// joints reach ndone.
if(x1!=x2) if(x2==x3) if(y1==y2) 
if(y2!=y3) goto okdo;

if(x1==x2) if(x2!=x3) if(y1!=y2) 
if(y2==y3) goto okdo;

ndone:
MessageBox.Show("Unable to make a corner here.");
return;

okdo:
int dist1;
// dist1 becomes the horizontal leg's length and dist2 the vertical leg's, because the other
// difference on each axis is zero. For example, (0,0),(200,0),(200,-120) gives 200 and 120, so
// dist is 120, and after subtracting 25 the radius may be 25..95.
dist1=0;
if(Math.Abs(x2-x1)>dist1) dist1=Math.Abs(x2-x1);
if(Math.Abs(x2-x3)>dist1) dist1=Math.Abs(x2-x3);

dist2=0;
if(Math.Abs(y2-y1)>dist2) dist2=Math.Abs(y2-y1);
if(Math.Abs(y2-y3)>dist2) dist2=Math.Abs(y2-y3);

int dist;
dist=dist1;
if(dist2<dist1) dist=dist2;

if(dist<50) 
{ MessageBox.Show("Corner radius too short to work with. (<50 thou)");
return;
}
dist=dist-25;


string ss1;
for(;;)
{ Form31 f31=new Form31();
ss1="Corner radius 25 to "+Convert.ToString(dist);
f31.label1.Text=ss1;

f31.textBox1.Focus();
f31.textBox1.Select();
f31.ShowDialog();
if(f31.dr==0) return;
try{
radius=Convert.ToInt32(f31.textBox1.Text);
}catch
{ MessageBox.Show("Bad number.");
continue;
}
if((radius<25) || (radius>dist))
{ MessageBox.Show("Corner radius out of range.");
continue;
}
break;
}


// The corner's field 2 and width are read here, and every arc point takes them.
cx=trackdata[trackmaxadd+2];
dx=trackdata[trackmaxadd+6];
if(mmu(72,1)!=1)
{ MessageBox.Show("No room for new track segments","Track Corner.");
return;
}
// Everything from the corner up to the 0xffff terminator is copied 54 values (six records) higher.
// The copy works downward, so no value is overwritten before it is moved. The seven arc points
// then fill trackmaxadd..trackmaxadd+62, and the last one lands on the moved copy of the corner.
// The result is that the corner is replaced by seven points and the next point follows directly.
bx=track65535();
ebx=bx+54;



lp1:
esi=trackdata[bx];
trackdata[ebx]=esi;

bx--;
ebx--;
if(bx>=trackmaxadd) goto lp1;
bx=trackmaxadd;

// Each case puts the centre one radius inside the corner on both axes and sweeps 90 degrees in
// 15-degree steps, dividing by 255, the scale of the sine table. Here, with sintb holding scaled
// sines, angle 0 gives (x2-r, y2) on the incoming leg and angle 90 gives (x2, y2-r) on the
// outgoing leg.
centrex=x2-radius;
centrey=y2-radius;

if(x1<x2) if(x2==x3) if(y1==y2) if(y3<y2)
{
angle=0;
lpc1:
trackdata[bx]=sindx(angle)*radius/255+centrex;
trackdata[bx+1]=cosdx(angle)*radius/255+centrey;
// Every arc point has fields 3 to 5 cleared and gets hole 40 and outer size viaouterk, whatever
// the corner held.
trackdata[bx+2]=cx;
trackdata[bx+3]=0;
trackdata[bx+4]=0;
trackdata[bx+5]=0;
trackdata[bx+6]=dx;
trackdata[bx+7]=40;
trackdata[bx+8]=viaouterk;

bx=bx+9;
angle=angle+15;
if(angle<=90) goto lpc1;
goto done5;
}

bx=trackmaxadd;
centrex=x2-radius;
centrey=y2-radius;

// The cases differ in centre signs and start angle so that the sweep runs from the incoming leg to
// the outgoing leg. For example, case 7 starts at 360, which sindx reduces to 0, giving (x2+r,
// y2).
if(x1==x2) if(x3<x2) if(y2>y1) if(y2==y3)
{
angle=90;
lpc2:
trackdata[bx]=sindx(angle)*radius/255+centrex;
trackdata[bx+1]=cosdx(angle)*radius/255+centrey;
trackdata[bx+2]=cx;
trackdata[bx+3]=0;
trackdata[bx+4]=0;
trackdata[bx+5]=0;
trackdata[bx+6]=dx;
trackdata[bx+7]=40;
trackdata[bx+8]=viaouterk;

bx=bx+9;
angle=angle-15;
if(angle>=0) goto lpc2;
goto done5;
}


bx=trackmaxadd;
centrex=x2-radius;
centrey=y2+radius;

if(x1<x2) if(x2==x3) if(y1==y2) if(y3>y2)
{
angle=180;
lpc3:
trackdata[bx]=sindx(angle)*radius/255+centrex;
trackdata[bx+1]=cosdx(angle)*radius/255+centrey;
trackdata[bx+2]=cx;
trackdata[bx+3]=0;
trackdata[bx+4]=0;
trackdata[bx+5]=0;
trackdata[bx+6]=dx;
trackdata[bx+7]=40;
trackdata[bx+8]=viaouterk;

bx=bx+9;
angle=angle-15;
if(angle>=90) goto lpc3;
goto done5;
}


bx=trackmaxadd;
centrex=x2-radius;
centrey=y2+radius;

if(x1==x2) if(x3<x2) if(y2<y1) if(y2==y3)
{
angle=90;
lpc4:
trackdata[bx]=sindx(angle)*radius/255+centrex;
trackdata[bx+1]=cosdx(angle)*radius/255+centrey;
trackdata[bx+2]=cx;
trackdata[bx+3]=0;
trackdata[bx+4]=0;
trackdata[bx+5]=0;
trackdata[bx+6]=dx;
trackdata[bx+7]=40;
trackdata[bx+8]=viaouterk;

bx=bx+9;
angle=angle+15;
if(angle<=180) goto lpc4;
goto done5;
}


bx=trackmaxadd;
centrex=x2+radius;
centrey=y2+radius;

if(x1>x2) if(x2==x3) if(y1==y2) if(y3>y2)
{
angle=180;
lpc5:
trackdata[bx]=sindx(angle)*radius/255+centrex;
trackdata[bx+1]=cosdx(angle)*radius/255+centrey;
trackdata[bx+2]=cx;
trackdata[bx+3]=0;
trackdata[bx+4]=0;
trackdata[bx+5]=0;
trackdata[bx+6]=dx;
trackdata[bx+7]=40;
trackdata[bx+8]=viaouterk;

bx=bx+9;
angle=angle+15;
if(angle<=270) goto lpc5;
goto done5;
}



bx=trackmaxadd;
centrex=x2+radius;
centrey=y2+radius;

if(x1==x2) if(x2<x3) if(y2<y1) if(y2==y3)
{
angle=270;
lpc6:
trackdata[bx]=sindx(angle)*radius/255+centrex;
trackdata[bx+1]=cosdx(angle)*radius/255+centrey;
trackdata[bx+2]=cx;
trackdata[bx+3]=0;
trackdata[bx+4]=0;
trackdata[bx+5]=0;
trackdata[bx+6]=dx;
trackdata[bx+7]=40;
trackdata[bx+8]=viaouterk;

bx=bx+9;
angle=angle-15;
if(angle>=180) goto lpc6;
goto done5;
}


bx=trackmaxadd;
centrex=x2+radius;
centrey=y2-radius;

if(x1>x2) if(x2==x3) if(y1==y2) if(y3<y2)
{
angle=360;
lpc7:

trackdata[bx]=sindx(angle)*radius/255+centrex;
trackdata[bx+1]=cosdx(angle)*radius/255+centrey;
trackdata[bx+2]=cx;
trackdata[bx+3]=0;
trackdata[bx+4]=0;
trackdata[bx+5]=0;
trackdata[bx+6]=dx;
trackdata[bx+7]=40;
trackdata[bx+8]=viaouterk;

bx=bx+9;
angle=angle-15;
if(angle>=270) goto lpc7;
goto done5;
}

bx=trackmaxadd;
centrex=x2+radius;
centrey=y2-radius;

if(x1==x2) if(x2<x3) if(y2>y1) if(y2==y3)
{
angle=270;
lpc8:
trackdata[bx]=sindx(angle)*radius/255+centrex;
trackdata[bx+1]=cosdx(angle)*radius/255+centrey;
trackdata[bx+2]=cx;
trackdata[bx+3]=0;
trackdata[bx+4]=0;
trackdata[bx+5]=0;
trackdata[bx+6]=dx;
trackdata[bx+7]=40;
trackdata[bx+8]=viaouterk;

bx=bx+9;
angle=angle+15;
if(angle<=360) goto lpc8;
goto done5;
}
return;

done5:;
settrackoriginxy();
redraw();
}


private void routeonetrackgridless(object sender, System.EventArgs e)
{ copymaintozero();
int ebx;
// Routing is allowed only in mode 3.
if(mode!=3) { MessageBox.Show("You must be in edit track mode to route the track.","Autoroute");
return; }

maplib();


RESET_ROUTEB3();

// The route is refused when checkforlayer1_2onetrack is nonzero for the track's first point. After
// that check, trackmaxadd is moved to the first point so the loop starts there.
ebx=startoftrack(trackmaxadd);
if(checkforlayer1_2onetrack(ebx)!=0)
{ MessageBox.Show("Insufficent layers. Increase and try again.","Autoroute");
return;
}
trackmaxadd=startoftrack(trackmaxadd);


sidrawaddress=trackmaxadd;
// A segment runs from sidrawaddress to the next point. It is routed only when that point exists,
// the low byte of its field 2 is zero, and both ends carry set8 in field 3. The walk stops when
// sidrawaddress reaches 0xfffe.
lp1ea:
if(trackdata[sidrawaddress+9]==0xfffe) goto nexttrackea;
if((trackdata[sidrawaddress+9+2]&255)!=0) goto nexttrackea;
if((trackdata[sidrawaddress+3]&set8)==0) goto nexttrackea;
if((trackdata[sidrawaddress+9+3]&set8)==0) goto nexttrackea;

zz_ESIROUTE_ONE_SEGMENT(sidrawaddress);
nexttrackea:
sidrawaddress=sidrawaddress+9;
if(trackdata[sidrawaddress]!=0xfffe) goto lp1ea;


redraw();
}

private void routeoneseggridless(object sender, System.EventArgs e)
{ copymaintozero();
int ebx;
if(mode!=3) { MessageBox.Show("You must be in edit track mode to route the segment.","Autoroute");
return; }

maplib();


RESET_ROUTEB3();

ebx=startoftrack(trackmaxadd);
if(checkforlayer1_2onetrack(ebx)!=0)
{ MessageBox.Show("Insufficent layers. Increase and try again.","Autoroute");
return;
}



// Applies the same tests to the single segment that starts at the current point; trackmaxadd is
// left where it is.
sidrawaddress=trackmaxadd;
if(trackdata[sidrawaddress+9]==0xfffe) goto exit1;
if((trackdata[sidrawaddress+9+2]&255)!=0) goto exit1;
if((trackdata[sidrawaddress+3]&set8)==0) goto exit1;
if((trackdata[sidrawaddress+9+3]&set8)==0) goto exit1;
zz_ESIROUTE_ONE_SEGMENT(sidrawaddress);
exit1:

redraw();

}

private void trackcircleclick(object sender, System.EventArgs e)
{ copymaintozero();
int ebx;
int esi;
int arcstartdegrees;
int arcenddegrees;
int tc1;
double tc3;
int milscount;
tc1=0;
// The same dialog instance is shown again after each rejected entry.
Form2777 tc2777=new Form2777();
lp20dad:
tc2777.ShowDialog();
// Any result other than OK, such as Cancel, leaves without changes.
if(Convert.ToString(tc2777.DialogResult)!="OK") return;
try{
arcstartdegrees=Convert.ToInt32(tc2777.textBox1.Text);
}catch {
MessageBox.Show("Start degree's invalid");
goto lp20dad;
}
if((arcstartdegrees<0) || (arcstartdegrees>360))
{ MessageBox.Show("Start degree's must be 0-360");
goto lp20dad;
}
try{
arcenddegrees=Convert.ToInt32(tc2777.textBox2.Text);
}catch {
MessageBox.Show("End degree's invalid");
goto lp20dad;
}
if((arcenddegrees<0) || (arcenddegrees>360))
{ MessageBox.Show("End degree's must be 0-360");
goto lp20dad;
}
tc1=1;
// 3240 values is room for 360 points of 9 values each.
if(mmu(3240,tc1)!=1)
{ MessageBox.Show("No room for arc.","Edit track");
return;
}
unhatchtracks();
int temp1,x1,x2,x3,y1,y2,y3,st1,radius;
ebx=startoftrack(trackmaxadd);


// The radius is the distance between the track's first two points. x3 and y3 become the negated
// absolute differences, and squaring removes the sign. The centre (x1, y1) takes the smaller x and
// the smaller y of the two points independently.
x3=trackdata[ebx];
y3=trackdata[ebx+1];
x2=trackdata[ebx+9];
y2=trackdata[ebx+10];


if(x2>x3) x3=x3-x2;
else x3=x2-x3;
if(y2>y3) y3=y3-y2;
else y3=y2-y3;

radius=sqrt((x3*x3)+(y3*y3));
x1=trackdata[ebx];
if(trackdata[ebx]>trackdata[ebx+9])
x1=trackdata[ebx+9];
y1=trackdata[ebx+1];
if(trackdata[ebx+1]>trackdata[ebx+9+1])
y1=trackdata[ebx+9+1];


// The point count is end minus start plus one, with 360 added when that is not positive, and a
// minimum of 2. For example, 0 to 90 gives 91 points, and 350 to 10 gives -339+360=21, covering
// angles 350..370 taken modulo 360. Equal start and end angles give 2 points.
milscount=arcenddegrees-arcstartdegrees;
milscount++;
if(milscount<=0)
milscount=milscount+360;
if(milscount<2) milscount=2;


// temp1 stops on the 0xffff that closes the list. The arc is appended there as a new track,
// beginning with a copy of the current track's header.
temp1=0;
lp6c:
temp1++;
if(trackdata[temp1]!=65535) goto lp6c;
esi=startoftrack(trackmaxadd);
esi=esi-16;
st1=16;
lp2c:
trackdata[temp1]=trackdata[esi];
temp1++;
esi++;
st1--;
if(st1!=0) goto lp2c;


// st1 gives the first point 0xfffd in field 2, the track-start marker that deletetrack searches
// for. Later points get 0 in field 2, width 1, hole 12 and outer 24.
st1=1;
trackmaxadd=temp1;
ebx=arcstartdegrees;
lp1:
tc1=ebx%360;
// The cosdx2 and sindx2 values are scaled by radius/255 as doubles, then truncated to int before
// the centre is added.
tc3=cosdx2(tc1);
tc3=tc3*radius;
tc3=tc3/255;
trackdata[temp1]=(int)tc3+x1;
tc3=sindx2(tc1);
tc3=tc3*radius;
tc3=tc3/255;
trackdata[temp1+1]=(int)tc3+y1;
if(st1==1)
{ trackdata[temp1+2]=0xfffd;
st1=0;
}else trackdata[temp1+2]=0;
trackdata[temp1+3]=0;
trackdata[temp1+4]=0;
trackdata[temp1+5]=0;
trackdata[temp1+6]=1;
trackdata[temp1+7]=12;
trackdata[temp1+8]=24;
temp1=temp1+9;
ebx++;
milscount--;
if(milscount!=0) goto lp1;

// Closes the new track with 0xfffe and the list with 0xffff, which restores the terminator
// overwritten by the header copy.
trackdata[temp1]=0xfffe;
trackdata[temp1+1]=0xffff;

hatchtrackmaxadd();
settrackoriginxy();
redraw();
}



int trackcircleok(int tcradius,int x1,int y1)
{
// Returns 1 only when the radius is 20..52500 and x1±radius and y1±radius all stay within
// LOWERLIMIT..UPPERLIMIT; otherwise it returns 0.
int ebx;
ebx=0;
if(tcradius<20) goto ng;
if(tcradius>52500) goto ng;
if((tcradius+x1)>UPPERLIMIT) goto ng;
if((x1-tcradius)<LOWERLIMIT) goto ng;
if((tcradius+y1)>UPPERLIMIT) goto ng;
if((y1-tcradius)<LOWERLIMIT) goto ng;
ebx=1;
ng:
return ebx;
}

void trackdataesitoedi65535(int eesi,int eedi)
{
// Copies forward up to the 65535 terminator, then writes that terminator at the destination. When
// the ranges overlap, the destination must lie below the source.
while(trackdata[eesi]!=65535)
{ trackdata[eedi]=trackdata[eesi];
eesi++;
eedi++;
}
trackdata[eedi]=65535;
}


void setupresolution()
{
// The grid step is 100, or 50 when autorouteresolution is nonzero. matrixbitwidth is the number of
// steps across the coordinate range plus one; for example, a range of 10000 at step 100 gives 101.
matrixres=100;
if(autorouteresolution!=0) matrixres=50;
matrixbitwidth=((UPPERLIMIT-LOWERLIMIT)/matrixres)+1;
}


void routeunotrack()
{
// The width is the smaller of the two pad sizes at the segment's ends, unless AUTOROUTEWIDTH is
// nonzero, in which case that value is used.
getwidth=getsizeofpad(sidrawaddress);
getwidth2=getsizeofpad(sidrawaddress+9);
if(AUTOROUTEWIDTH!=0)
{ getwidth=AUTOROUTEWIDTH;
getwidth2=getwidth;
}

if(getwidth2<getwidth) getwidth=getwidth2;

int ebx;
ebx=sidrawaddress;
routestartx=trackdata[ebx];
routestarty=trackdata[ebx+1];
ROUTEENDX=trackdata[ebx+9];
ROUTEENDY=trackdata[ebx+9+1];

// A failed route sets set11 in field 3 of the segment's start point. MAKETRACKMINLENGTH_2 runs
// either way.
makematrix_2();
routeonesegment_2();
if(badrouteq!=0)
trackdata[ebx+3]=trackdata[ebx+3]|set11;
MAKETRACKMINLENGTH_2();
}


void makematrix_2()
{
// The matrix is cleared first, so marks from an earlier route are gone before symbols and tracks
// are added.
clearmatrix_2();

matrixsymbols_2();

matrixtracks_2c();
}


void routeonesegment_2()
{
int ebx;
int eax;
int edx;
int eaxdiffedx;
int ebxdiffedx;

ebx=sidrawaddress;
// badrouteq is reset here and set to 1 only when both search orders fail.
badrouteq=0;

if(displayroutingenabled!=0)
{
middlex=trackdata[ebx];
middley=trackdata[ebx+1];
redraw();
}

route1si=ebx;

getstartendlayers();


eax=trackdata[ebx];
edx=trackdata[ebx+9];
eaxdiffedx=Math.Abs(eax-edx);
eax=trackdata[ebx+1];
edx=trackdata[ebx+9+1];
ebxdiffedx=Math.Abs(eax-edx);

// Endpoints exactly one grid step apart along one axis are joined without a search. If one end has
// layer 128, the other end's layer is used; if both are 128, layer 1 is used; two different layers
// other than 128 fall through to the search. For example, a start of 128 and an end of 2 gives
// layer 2.
if(ebxdiffedx==matrixres)
if(eaxdiffedx==0) goto ru2allornone;
if(ebxdiffedx==0)
if(eaxdiffedx==matrixres) goto ru2allornone;
goto ru2b;


ru2allornone:
if(startlayer==endlayer)
{
if(startlayer!=128) eax=startlayer;
else eax=1;
}
else
{ if(startlayer==128) eax=endlayer;
else
if(endlayer==128) eax=startlayer;
else
goto ru2b;
}
// The chosen layer and the width go into fields 2 and 6 of the end point.
trackdata[ebx+9+2]=eax;
trackdata[ebx+9+6]=getwidth;
goto routedone;



ru2b:
ru2c:
eax=trackdata[ebx];
edx=trackdata[ebx+9];
eaxdiffedx=Math.Abs(eax-edx);
eax=trackdata[ebx+1];
edx=trackdata[ebx+9+1];
ebxdiffedx=Math.Abs(eax-edx);

// The axis with the larger distance is searched first. For example, dx 300 and dy 800 tries
// yautoroute_2 first.
if(eaxdiffedx<ebxdiffedx) goto doyfirst;
if(xautoroute_2()!=0) goto routedone;
if(yautoroute_2()!=0) goto routedone;
goto doallornone;

doyfirst:
if(yautoroute_2()!=0) goto routedone;
if(xautoroute_2()!=0) goto routedone;


doallornone:
badrouteq=1;
routedone:;
if(displayroutingenabled!=0) redraw();
}


void deletetrack(int ebx)
{
// Steps back to the point whose field 2 is 0xfffd, then to the header 16 values before it.
// Everything after the track's 0xfffe, up to and including the final 0xffff, is copied down over
// that header, which removes the track in place.
int esi;
while(trackdata[ebx+2]!=0xfffd) ebx=ebx-9;
esi=ebx;
ebx=ebx-16;
while(trackdata[esi]!=0xfffe) esi++;
esi++;

lp1:
trackdata[ebx]=trackdata[esi];
ebx++;
esi++;
if(trackdata[esi-1]!=0xffff) goto lp1;
}


void compgonemakemode0()
{
// Resets the editing state: mode 0, origin at 0,0 and empty status strings.
mode=0;
originx=0;
originy=0;
statusbar1str="";
statusbar2str="";
}


/// <summary>
/// Only values at or above 360 are reduced, so dx must not be negative. Quadrant symmetry maps the
/// angle onto sintb; for example, 200 returns -sintb[20] and 120 returns sintb[60].
/// </summary>
int sindx(int dx)
{ while(dx>=360) dx=dx-360;
if(dx<90) return sintb[dx];
if(dx<180) return sintb[(180-dx)];
if(dx<270) return -sintb[(dx-180)];
return -sintb[(360-dx)];
}



/// <summary>
/// Computes cosine as sine shifted by 90 degrees. For example, cosdx(0) becomes sindx(90), which
/// returns sintb[90] through the second branch.
/// </summary>
int cosdx(int dx)
{ return sindx(dx+90);
}


void clearmatrix_2()
{
// A fixed 2004005 entries are cleared from index 0.
Array.Clear(matrix,0,2004005);
}



/// <summary>
/// Symbol records start at index 1. After each symbol is drawn into the matrix, fulldioversymbol
/// gives the index of the next, and 0xffff ends the list.
/// </summary>
void matrixsymbols_2()
{ lastbx=1;
while(symboldata[lastbx]!=0xffff)
{ drawonemsymbol_2();
{ lastbx=fulldioversymbol(lastbx);
}
}
}


void matrixtracks_2c()
{ int ebx;
int esi;
// esi is the header of the track being routed, and that track is not marked in the matrix. The
// walk jumps past its header and first point, then moves point by point to its 0xfffe and one more
// value to the next header. For every other track, the walk continues 10 past the index that
// matrixonetrack_2 returns.
esi=sidrawaddress;
esi=startoftrack(esi)-16;
ebx=1;
lp1:
if(trackdata[ebx]==0xffff) return;
if(ebx==esi) goto projection;
ebx=matrixonetrack_2(ebx);
ebx=ebx+9+1;
goto lp1;

projection:
ebx=ebx+16+9;
lp2:
ebx=ebx+9;
if(trackdata[ebx]!=0xfffe) goto lp2;
ebx++;
goto lp1;
}


int xautoroute_2()
{
// Every try snapshots the tracks with pushtracks and restores them with poptracks if it fails. For
// each PAL_LAYER from 1 to NO_AUTOROUTELAYERS, seven moves are tried in turn: one step in +x, +y,
// -y and -x, then two steps in +x, +y and -y, where the two-step moves first check that both cells
// are free.
pushtracks();
PAL_LAYER=1;
ahlpb:
int ebx;
int eax;
int ecx;
ebx=route1si;
SETSTARTLAYERPAL();
initdir();
eax=routex;
ecx=routey;

eax=dxdirp(eax);
if(dxcxmatrixposfree(eax,ecx)==0) goto doneplus1;
routex=eax;
ROUTEADDSEG_2();
route1si=ebx;
// A try succeeds only when route1_2 is nonzero and can_i_do_last returns 0.
if(route1_2()==0) goto doneplus1;
if(can_i_do_last()==0) goto routeconnected;

doneplus1:
poptracks();
pushtracks();
SETSTARTLAYERPAL();
initdir();
eax=routex;
ecx=routey;
ecx=cxdirp(ecx);
if(dxcxmatrixposfree(eax,ecx)==0) goto doneminus2;
routey=ecx;
ROUTEADDSEG_2();
route1si=ebx;
if(route1_2()==0) goto doneminus2;
if(can_i_do_last()==0) goto routeconnected;

doneminus2:
poptracks();
pushtracks();
SETSTARTLAYERPAL();
initdir();
eax=routex;
ecx=routey;
ecx=cxdirm(ecx);
if(dxcxmatrixposfree(eax,ecx)==0) goto doneplus2;
routey=ecx;
ROUTEADDSEG_2();
route1si=ebx;
if(route1_2()==0) goto doneplus2;
if(can_i_do_last()==0) goto routeconnected;

doneplus2:
poptracks();
pushtracks();
SETSTARTLAYERPAL();
initdir();
eax=routex;
ecx=routey;
eax=dxdirm(eax);
if(dxcxmatrixposfree(eax,ecx)==0) goto doneidk1;
routex=eax;
ROUTEADDSEG_2();
route1si=ebx;
if(route1_2()==0) goto doneidk1;
if(can_i_do_last()==0) goto routeconnected;

doneidk1:
poptracks();
pushtracks();
SETSTARTLAYERPAL();
initdir();
eax=routex;
ecx=routey;
matrixdxcx(eax,ecx);
eax=dxdirp(eax);
if(dxcxmatrixposfree(eax,ecx)==0) goto doneidk2;
matrixdxcx(eax,ecx);
eax=dxdirp(eax);
if(dxcxmatrixposfree(eax,ecx)==0) goto doneidk2;
eax=routex;
eax=dxdirp(eax);
routex=eax;
ROUTEADDSEG_2();
eax=dxdirp(eax);
routex=eax;
ROUTEADDSEG_2();
route1si=ebx;
if(route1_2()==0) goto doneidk2;
if(can_i_do_last()==0) goto routeconnected;

doneidk2:
poptracks();
pushtracks();
SETSTARTLAYERPAL();
initdir();
eax=routex;
ecx=routey;
matrixdxcx(eax,ecx);
ecx=cxdirp(ecx);
if(dxcxmatrixposfree(eax,ecx)==0) goto doneidm1;
matrixdxcx(eax,ecx);
ecx=cxdirp(ecx);
if(dxcxmatrixposfree(eax,ecx)==0) goto doneidm1;
ecx=routey;
ecx=cxdirp(ecx);
routey=ecx;
ROUTEADDSEG_2();
ecx=cxdirp(ecx);
routey=ecx;
ROUTEADDSEG_2();
route1si=ebx;
if(route1_2()==0) goto doneidm1;
if(can_i_do_last()==0) goto routeconnected;

doneidm1:
poptracks();
pushtracks();
SETSTARTLAYERPAL();
initdir();
eax=routex;
ecx=routey;
matrixdxcx(eax,ecx);
ecx=cxdirm(ecx);
if(dxcxmatrixposfree(eax,ecx)==0) goto doneidm2;
matrixdxcx(eax,ecx);
ecx=cxdirm(ecx);
if(dxcxmatrixposfree(eax,ecx)==0) goto doneidm2;
ecx=routey;
ecx=cxdirm(ecx);
routey=ecx;
ROUTEADDSEG_2();
ecx=cxdirm(ecx);
routey=ecx;
ROUTEADDSEG_2();
route1si=ebx;
if(route1_2()==0) goto doneidm2;
if(can_i_do_last()==0) goto routeconnected;

doneidm2:
poptracks();

PAL_LAYER++;
if(PAL_LAYER<=NO_AUTOROUTELAYERS) goto ahlpb;
return 0;

routeconnected:
return 1;
}


/// <summary>
/// Starting after route1si, moves to the first point with set8 in field 3. It returns 0, meaning
/// connected, when endlayer is 128 or that point's low byte of field 2 equals endlayer. Otherwise
/// it runs MAKESEGLAYER0_2 and RUBBERSEG_2 and returns 1, which callers treat as a failed try.
/// </summary>
int can_i_do_last()
{
int ebx;
int eax;
ebx=route1si;

ca_atlplp:
ebx=ebx+9;
if((trackdata[ebx+3]&set8)==0) goto ca_atlplp;

ca_lplp:
if(endlayer==128) goto dolast1;
eax=trackdata[ebx+2]&255;
if(eax==endlayer) goto dolast1;

MAKESEGLAYER0_2();
RUBBERSEG_2();

return 1;
dolast1:
return 0;
}


int yautoroute_2()
{
int ebx;
// Mirrors xautoroute_2 in y-first order: one step in +y, +x, -x and -y, then two steps in +y, +x
// and -x. It uses route3_4 as the path search, and its snapshot is taken at the top of each layer
// pass.
PAL_LAYER=1;
egdhlpb:
ebx=route1si;

pushtracks();
SETSTARTLAYERPAL();
initdir();


int esi,edi;
edi=routex;
esi=routey;

esi=cxdirp(esi);
if(dxcxmatrixposfree(edi,esi)==0) goto doneidp2;
routey=esi;
ROUTEADDSEG_2();
route1si=ebx;
if(route3_4()==0) goto doneidp2;
if(can_i_do_last()==0) goto egroutepathconnected;

doneidp2:
poptracks();
pushtracks();
SETSTARTLAYERPAL();
initdir();
edi=routex;
esi=routey;
edi=dxdirp(edi);
if(dxcxmatrixposfree(edi,esi)==0) goto donex2;
routex=edi;
ROUTEADDSEG_2();
route1si=ebx;
if(route3_4()==0) goto donex2;
if(can_i_do_last()==0) goto egroutepathconnected;

donex2:
poptracks();
pushtracks();
SETSTARTLAYERPAL();
initdir();
edi=routex;
esi=routey;
edi=dxdirm(edi);
if(dxcxmatrixposfree(edi,esi)==0) goto donex1;
routex=edi;
ROUTEADDSEG_2();
route1si=ebx;
if(route3_4()==0) goto donex1;
if(can_i_do_last()==0) goto egroutepathconnected;

donex1:
poptracks();
pushtracks();
SETSTARTLAYERPAL();
initdir();
edi=routex;
esi=routey;
esi=cxdirm(esi);
if(dxcxmatrixposfree(edi,esi)==0) goto doneidm2;
routey=esi;
ROUTEADDSEG_2();
route1si=ebx;
if(route3_4()==0) goto doneidm2;
if(can_i_do_last()==0) goto egroutepathconnected;

doneidm2:
poptracks();
pushtracks();
SETSTARTLAYERPAL();
initdir();
edi=routex;
esi=routey;
matrixdxcx(edi,esi);
esi=cxdirp(esi);
if(dxcxmatrixposfree(edi,esi)==0) goto doneidm1;
matrixdxcx(edi,esi);
esi=cxdirp(esi);
if(dxcxmatrixposfree(edi,esi)==0) goto doneidm1;
esi=routey;
esi=cxdirp(esi);
routey=esi;
ROUTEADDSEG_2();
esi=cxdirp(esi);
routey=esi;
ROUTEADDSEG_2();
route1si=ebx;
if(route3_4()==0) goto doneidm1;
if(can_i_do_last()==0) goto egroutepathconnected;

doneidm1:
poptracks();
pushtracks();
SETSTARTLAYERPAL();
initdir();
edi=routex;
esi=routey;
matrixdxcx(edi,esi);
edi=dxdirp(edi);
if(dxcxmatrixposfree(edi,esi)==0) goto doneidp1;
matrixdxcx(edi,esi);
edi=dxdirp(edi);
if(dxcxmatrixposfree(edi,esi)==0) goto doneidp1;
edi=routex;
edi=dxdirp(edi);
routex=edi;
ROUTEADDSEG_2();
edi=dxdirp(edi);
routex=edi;
ROUTEADDSEG_2();
route1si=ebx;
if(route3_4()==0) goto doneidp1;
if(can_i_do_last()==0) goto egroutepathconnected;



doneidp1:
poptracks();
pushtracks();
SETSTARTLAYERPAL();
initdir();
edi=routex;
esi=routey;
matrixdxcx(edi,esi);
edi=dxdirm(edi);
if(dxcxmatrixposfree(edi,esi)==0) goto doneidm3;
matrixdxcx(edi,esi);
edi=dxdirm(edi);
if(dxcxmatrixposfree(edi,esi)==0) goto doneidm3;
edi=routex;
edi=dxdirm(edi);
routex=edi;
ROUTEADDSEG_2();
edi=dxdirm(edi);
routex=edi;
ROUTEADDSEG_2();
route1si=ebx;
if(route3_4()==0) goto doneidm3;
if(can_i_do_last()==0) goto egroutepathconnected;

doneidm3:
poptracks();

PAL_LAYER++;
if(PAL_LAYER<=NO_AUTOROUTELAYERS) goto egdhlpb;
return 0;

egroutepathconnected:
return 1;
}
}
}
