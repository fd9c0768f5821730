using System;
using System.Windows.Forms;
namespace britefen
{
public partial class Form1: Form
{

/// <summary>
/// Pushes the current design onto the undo stack: slot 00 is the newest copy and 99 the oldest,
/// with ten levels in all. Whatever was in 99 is lost.
/// </summary>
void copymaintozero()
{
// Slots are shifted oldest first, so each copy reads a slot before that slot is overwritten.
// Running the blocks in the other order would spread one copy through every slot. All the copies
// of one array are allocated with the same length, so the length used here applies to each of
// them.
Array.Copy(symboldata88, symboldata99, symboldata33.Length);
Array.Copy(trackdata88, trackdata99, trackdata33.Length);
Array.Copy(textdata88, textdata99, textdata33.Length);
Array.Copy(slibrary88, slibrary99, slibrary33.Length);
Array.Copy(pourdata88, pourdata99, pourdata33.Length);

Array.Copy(symboldata77, symboldata88, symboldata33.Length);
Array.Copy(trackdata77, trackdata88, trackdata33.Length);
Array.Copy(textdata77, textdata88, textdata33.Length);
Array.Copy(slibrary77, slibrary88, slibrary33.Length);
Array.Copy(pourdata77, pourdata88, pourdata33.Length);

Array.Copy(symboldata66, symboldata77, symboldata33.Length);
Array.Copy(trackdata66, trackdata77, trackdata33.Length);
Array.Copy(textdata66, textdata77, textdata33.Length);
Array.Copy(slibrary66, slibrary77, slibrary33.Length);
Array.Copy(pourdata66, pourdata77, pourdata33.Length);

Array.Copy(symboldata55, symboldata66, symboldata33.Length);
Array.Copy(trackdata55, trackdata66, trackdata33.Length);
Array.Copy(textdata55, textdata66, textdata33.Length);
Array.Copy(slibrary55, slibrary66, slibrary33.Length);
Array.Copy(pourdata55, pourdata66, pourdata33.Length);

Array.Copy(symboldata44, symboldata55, symboldata33.Length);
Array.Copy(trackdata44, trackdata55, trackdata33.Length);
Array.Copy(textdata44, textdata55, textdata33.Length);
Array.Copy(slibrary44, slibrary55, slibrary33.Length);
Array.Copy(pourdata44, pourdata55, pourdata33.Length);

Array.Copy(symboldata33, symboldata44, symboldata33.Length);
Array.Copy(trackdata33, trackdata44, trackdata33.Length);
Array.Copy(textdata33, textdata44, textdata33.Length);
Array.Copy(slibrary33, slibrary44, slibrary33.Length);
Array.Copy(pourdata33, pourdata44, pourdata33.Length);

Array.Copy(symboldata22, symboldata33, symboldata22.Length);
Array.Copy(trackdata22, trackdata33, trackdata22.Length);
Array.Copy(textdata22, textdata33, textdata22.Length);
Array.Copy(slibrary22, slibrary33, slibrary22.Length);
Array.Copy(pourdata22, pourdata33, pourdata22.Length);

Array.Copy(symboldata11, symboldata22, symboldata11.Length);
Array.Copy(trackdata11, trackdata22, trackdata11.Length);
Array.Copy(textdata11, textdata22, textdata11.Length);
Array.Copy(slibrary11, slibrary22, slibrary11.Length);
Array.Copy(pourdata11, pourdata22, pourdata11.Length);

Array.Copy(symboldata00, symboldata11, symboldata00.Length);
Array.Copy(trackdata00, trackdata11, trackdata00.Length);
Array.Copy(textdata00, textdata11, textdata00.Length);
Array.Copy(slibrary00, slibrary11, slibrary00.Length);
Array.Copy(pourdata00, pourdata11, pourdata00.Length);

// Slot 00 is written last, after 00 has already moved down to 11.
Array.Copy(symboldata, symboldata00, symboldata.Length);
Array.Copy(trackdata, trackdata00, trackdata.Length);
Array.Copy(textdata, textdata00, textdata.Length);
Array.Copy(slibrary, slibrary00, slibrary.Length);
Array.Copy(pourdata, pourdata00, pourdata.Length);
}

/// <summary>
/// Undo. The current design goes onto the redo stack (m00 newest to m44 oldest), and slot 00 comes
/// back as the current design. Every undo slot then moves up one place.
/// </summary>
void copyzerotomain()
{
// Like the undo push, this shifts oldest first. The old m44 is dropped.
Array.Copy(symboldatam33, symboldatam44, symboldata.Length);
Array.Copy(trackdatam33, trackdatam44, trackdata.Length);
Array.Copy(textdatam33, textdatam44, textdata.Length);
Array.Copy(slibrarym33, slibrarym44, slibrary.Length);
Array.Copy(pourdatam33, pourdatam44, pourdata.Length);

Array.Copy(symboldatam22, symboldatam33, symboldata.Length);
Array.Copy(trackdatam22, trackdatam33, trackdata.Length);
Array.Copy(textdatam22, textdatam33, textdata.Length);
Array.Copy(slibrarym22, slibrarym33, slibrary.Length);
Array.Copy(pourdatam22, pourdatam33, pourdata.Length);

Array.Copy(symboldatam11, symboldatam22, symboldata.Length);
Array.Copy(trackdatam11, trackdatam22, trackdata.Length);
Array.Copy(textdatam11, textdatam22, textdata.Length);
Array.Copy(slibrarym11, slibrarym22, slibrary.Length);
Array.Copy(pourdatam11, pourdatam22, pourdata.Length);

Array.Copy(symboldatam00, symboldatam11, symboldata.Length);
Array.Copy(trackdatam00, trackdatam11, trackdata.Length);
Array.Copy(textdatam00, textdatam11, textdata.Length);
Array.Copy(slibrarym00, slibrarym11, slibrary.Length);
Array.Copy(pourdatam00, pourdatam11, pourdata.Length);

Array.Copy(symboldata, symboldatam00, symboldata.Length);
Array.Copy(trackdata, trackdatam00, trackdata.Length);
Array.Copy(textdata, textdatam00, textdata.Length);
Array.Copy(slibrary, slibrarym00, slibrary.Length);
Array.Copy(pourdata, pourdatam00, pourdata.Length);

// Word 0 is not part of the records, which start at 1. In m00 it marks that the redo slot holds a
// design; copyzerotomainy treats 255 there as "nothing to redo".
symboldatam00[0] = 0;

// This must come before 11 moves into 00, or the design to restore would already be overwritten.
Array.Copy(symboldata00, symboldata, symboldata.Length);
Array.Copy(trackdata00, trackdata, trackdata.Length);
Array.Copy(textdata00, textdata, textdata.Length);
Array.Copy(slibrary00, slibrary, slibrary.Length);
Array.Copy(pourdata00, pourdata, pourdata.Length);

Array.Copy(symboldata11, symboldata00, symboldata.Length);
Array.Copy(trackdata11, trackdata00, trackdata.Length);
Array.Copy(textdata11, textdata00, textdata.Length);
Array.Copy(slibrary11, slibrary00, slibrary.Length);
Array.Copy(pourdata11, pourdata00, pourdata.Length);

Array.Copy(symboldata22, symboldata11, symboldata.Length);
Array.Copy(trackdata22, trackdata11, trackdata.Length);
Array.Copy(textdata22, textdata11, textdata.Length);
Array.Copy(slibrary22, slibrary11, slibrary.Length);
Array.Copy(pourdata22, pourdata11, pourdata.Length);

Array.Copy(symboldata33, symboldata22, symboldata.Length);
Array.Copy(trackdata33, trackdata22, trackdata.Length);
Array.Copy(textdata33, textdata22, textdata.Length);
Array.Copy(slibrary33, slibrary22, slibrary.Length);
Array.Copy(pourdata33, pourdata22, pourdata.Length);

Array.Copy(symboldata44, symboldata33, symboldata.Length);
Array.Copy(trackdata44, trackdata33, trackdata.Length);
Array.Copy(textdata44, textdata33, textdata.Length);
Array.Copy(slibrary44, slibrary33, slibrary.Length);
Array.Copy(pourdata44, pourdata33, pourdata.Length);

Array.Copy(symboldata55, symboldata44, symboldata.Length);
Array.Copy(trackdata55, trackdata44, trackdata.Length);
Array.Copy(textdata55, textdata44, textdata.Length);
Array.Copy(slibrary55, slibrary44, slibrary.Length);
Array.Copy(pourdata55, pourdata44, pourdata.Length);

Array.Copy(symboldata66, symboldata55, symboldata.Length);
Array.Copy(trackdata66, trackdata55, trackdata.Length);
Array.Copy(textdata66, textdata55, textdata.Length);
Array.Copy(slibrary66, slibrary55, slibrary.Length);
Array.Copy(pourdata66, pourdata55, pourdata.Length);

Array.Copy(symboldata77, symboldata66, symboldata.Length);
Array.Copy(trackdata77, trackdata66, trackdata.Length);
Array.Copy(textdata77, textdata66, textdata.Length);
Array.Copy(slibrary77, slibrary66, slibrary.Length);
Array.Copy(pourdata77, pourdata66, pourdata.Length);

Array.Copy(symboldata88, symboldata77, symboldata.Length);
Array.Copy(trackdata88, trackdata77, trackdata.Length);
Array.Copy(textdata88, textdata77, textdata.Length);
Array.Copy(slibrary88, slibrary77, slibrary.Length);
Array.Copy(pourdata88, pourdata77, pourdata.Length);

// Slot 99 is copied down but not cleared, so after an undo slots 88 and 99 hold the same design.
Array.Copy(symboldata99, symboldata88, symboldata.Length);
Array.Copy(trackdata99, trackdata88, trackdata.Length);
Array.Copy(textdata99, textdata88, textdata.Length);
Array.Copy(slibrary99, slibrary88, slibrary.Length);
Array.Copy(pourdata99, pourdata88, pourdata.Length);
}

/// <summary>
/// Redo. It returns at once when m00 is flagged empty.
/// </summary>
void copyzerotomainy()
{
if(symboldatam00[0]==255) return;
// The current design is pushed onto the undo stack first, so the redo can itself be undone.
copymaintozero();
Array.Copy(symboldatam00, symboldata, symboldata.Length);
Array.Copy(trackdatam00, trackdata, trackdata.Length);
Array.Copy(textdatam00, textdata, textdata.Length);
Array.Copy(slibrarym00, slibrary, slibrary.Length);
Array.Copy(pourdatam00, pourdata, pourdata.Length);

Array.Copy(symboldatam11, symboldatam00, symboldata.Length);
Array.Copy(trackdatam11, trackdatam00, trackdata.Length);
Array.Copy(textdatam11, textdatam00, textdata.Length);
Array.Copy(slibrarym11, slibrarym00, slibrary.Length);
Array.Copy(pourdatam11, pourdatam00, pourdata.Length);

Array.Copy(symboldatam22, symboldatam11, symboldata.Length);
Array.Copy(trackdatam22, trackdatam11, trackdata.Length);
Array.Copy(textdatam22, textdatam11, textdata.Length);
Array.Copy(slibrarym22, slibrarym11, slibrary.Length);
Array.Copy(pourdatam22, pourdatam11, pourdata.Length);

Array.Copy(symboldatam33, symboldatam22, symboldata.Length);
Array.Copy(trackdatam33, trackdatam22, trackdata.Length);
Array.Copy(textdatam33, textdatam22, textdata.Length);
Array.Copy(slibrarym33, slibrarym22, slibrary.Length);
Array.Copy(pourdatam33, pourdatam22, pourdata.Length);

// m44 keeps its contents, so m33 and m44 are equal afterwards.
Array.Copy(symboldatam44, symboldatam33, symboldata.Length);
Array.Copy(trackdatam44, trackdatam33, trackdata.Length);
Array.Copy(textdatam44, textdatam33, textdata.Length);
Array.Copy(slibrarym44, slibrarym33, slibrary.Length);
Array.Copy(pourdatam44, pourdatam33, pourdata.Length);
}


void controlzrestore()
{
copyzerotomain();
mode=3; // so that we can recover on changefunction0();
changefunction0();
redraw();
}

void controlyrestore()
{
copyzerotomainy();
mode=3; // so that we can recover on changefunction0();
changefunction0();
redraw();
}


/// <summary>
/// Placement improvement. Unlocked parts with the same reference type, the same angle bits and
/// identical text from word 12 to its 255 terminator swap places in pairs. A swap is kept only when
/// getnetlengths falls. Passes repeat until a whole pass keeps no swap.
/// </summary>
void fastp3()
{
changefunction0();
int p1,s,su,sv,sw,pp;
// count parts
p1=1;
int ok=0;
// Counts the symbols. Fewer than 3 leaves nothing worth exchanging.
while(symboldata[p1]!=65535)
   {
   ok=ok+1;
   p1=fulldioversymbol(p1);
   }
if(ok<3) return;
if(ok>10000) return; // too many parts to begin with
rubberbandlot();
undupelot(); // initially get superposed symbols out of the way
autooptimise();
spinner();
factorialoptnet();
pp=getnetlengths();
fastporglength=pp;
fastnetlen2=pp;
loadfastlen=track65535()+1;
do
{
// select parts that are not locked
p1=1;
// Cleared at the start of each pass; any kept swap sets it, and that forces another pass.
fastplacesort=0; // assume no improvement is found
while(true)
   {
   if(symboldata[p1]==65535) break;
   // Bit 4 of word 2 marks a locked symbol.
   if((symboldata[p1+2]&4)!=0){p1=fulldioversymbol(p1);continue;} // locked - do not move
   s=p1;
   while(true)
      {
      p1=fulldioversymbol(p1);
      if(symboldata[p1]==65535) break;
      pp=symboldata[s+8];
      if((symboldata[p1+2]&4)!=0)continue;// second symbol locked - do not move
      if((symboldata[s+2]&4)!=0)continue;// first symbol locked - do not move
      if(symboldata[p1+8]!=pp)continue;// want the same reference type
      // Only the set11 bits of word 2 are compared here, so other flag bits such as the lock bit
      // can differ.
      su=symboldata[p1+2]&set11;
      sv=symboldata[s+2]&set11;
      if(su!=sv)continue; // original symbol angles are different not want
      sv=p1+12;
      sw=s+12;
      // The texts match only if both reach 255 at the same offset with every word before it equal.
      while(true)
         {
         su=symboldata[sv];
         if(su!=symboldata[sw])break;
         if(su==255)
            {
            // symbol is candidate for exchange.
            fastnetlen1=getnetlengths();
            savefasttracks(); // will save current parts orientation and place
            // The swap exchanges words 0, 1 and 10 and the word at offset mode_findedittrack2. It
            // is applied again below to undo it.
            su=symboldata[p1];
            sv=symboldata[s];
            symboldata[p1]=sv;
            symboldata[s]=su;
            su=symboldata[p1+1];
            sv=symboldata[s+1];
            symboldata[p1+1]=sv;
            symboldata[s+1]=su;
            su=symboldata[p1+10];
            sv=symboldata[s+10];
            symboldata[p1+10]=sv;
            symboldata[s+10]=su;
            su=symboldata[p1+mode_findedittrack2];
            sv=symboldata[s+mode_findedittrack2];
            symboldata[p1+mode_findedittrack2]=sv;
            symboldata[s+mode_findedittrack2]=su;
            // the two symbols have been exchanged, all with the same reference type and angle
            // and the symbol close for the two is exactly the same
            // line up the directly similar parts at about the same angle-not checked
            flineuptracks(p1,s);
            autooptimise();
            spinner();
            factorialoptnet(); // end result might not be factorial
            fastnetlen2=getnetlengths();
            // Only a strict decrease counts. An equal length is swapped back, so a pass with no
            // change ends the loop.
            if(fastnetlen2<fastnetlen1) goto poppy; // worthwhile
            fastnetlen2=fastnetlen1; // next time we need to better this
            su=symboldata[p1];
            sv=symboldata[s];
            symboldata[p1]=sv;
            symboldata[s]=su;
            su=symboldata[p1+1];
            sv=symboldata[s+1];
            symboldata[p1+1]=sv;
            symboldata[s+1]=su;
            su=symboldata[p1+10];
            sv=symboldata[s+10];
            symboldata[p1+10]=sv;
            symboldata[s+10]=su;
            su=symboldata[p1+mode_findedittrack2];
            sv=symboldata[s+mode_findedittrack2];
            symboldata[p1+mode_findedittrack2]=sv;
            symboldata[s+mode_findedittrack2]=su;
            // Restores the tracks saved by savefasttracks before the swap and the optimising
            // calls.
            loadfasttracks(); // restores to former shape
            goto out1;
            poppy: // keep the exchange
            fastplacesort=1; // improvement found - go round again
            out1:;
            // This leaves only the text comparison. The scan then goes on with the next candidate
            // partner of s.
            break;
            }
         sv++;
         sw++;
         }
      }
   // The next s is the symbol after s, not after the last candidate tried.
   p1=fulldioversymbol(s);
   }
}
while(fastplacesort!=0);
return;
}

void pushtracks()
{
}

void poptracks()
{
}


/// <summary>
/// Searches along y from routey, one matrixres step at a time, for a place to move the route. It
/// takes the side nearer finaly, adds a segment and returns 1, or returns 0.
/// </summary>
int prevoidsigny()
{
// from dxcxdone we recognised that we are at the end
int r2=routey;
int r3=routey;
int fx=routex;
// first go up from current position
int fy=routey;
bool stopped=false;
while(fy<UPPERLIMIT)
   {
   if(dxcxmatrixposfree(fx,fy)==0) // create the necessary matrix blank area
      {
      // 1000000 marks the side as blocked. It lies far beyond the range, so the distance test
      // below never prefers it while the other side has a real position.
      fy=1000000;
      stopped=true;
      break;
      }
   if(dxcxcaniroutediffx_2(fx,fy)!=0){stopped=true;break;}
   fy=fy+matrixres;
   }
// The upward scan reached UPPERLIMIT without meeting a stop.
if(!stopped) return 0; // highest obstruction impossible to get round

r3=fy;

// go down from current position
fy=routey;
while(fy>LOWERLIMIT)
   {
   if(dxcxmatrixposfree(fx,fy)==0) // create the necessary matrix blank area
      {
      fy=1000000;
      break;
      }
   if(dxcxcaniroutediffx_2(fx,fy)!=0)break;
   fy=fy-matrixres;
   }
r2=fy;

// both r2 and r3 now contain distances
if(abs(r2-finaly)>abs(r3-finaly))fy=r3;
else fy=r2;

// The nearer side to finaly wins, and ties go to r2. For example, with finaly=100, r2=80 and
// r3=120, r2 is chosen.
routey=fy;

// Only both sides blocked can reach this. Even then routey has already been written.
if(fy==1000000)return 0; // golly it cannot be done
 
ROUTEADDSEG_2();
return 1;
}


/// <summary>
/// Like prevoidsigny, but a side stopped by a position that is not free is flagged (af up, bf down)
/// instead of being given a sentinel. Running out of range on either side returns 0.
/// </summary>
int voidsigny()
{
// find the route that inserts the least number of vias
int a1=routey;
int a2=routey;
            
int fx=routex;
// first go up from current position
int fy=routey;
int af=0;
int bf=0;
while(fy<UPPERLIMIT)
   {
   if(dxcxmatrixposfree(fx,fy)==0) // create the necessary matrix blank area
      {
      af=1;
      break;
      }
   if(dxcxcaniroutediffx_2(fx,fy)!=0)break;
   fy=fy+matrixres;
   }
if(fy>=UPPERLIMIT) return 0; // highest obstruction impossible to get round

a2=fy;

// go down from current position
fy=routey;
while(fy>LOWERLIMIT)
   {
   if(dxcxmatrixposfree(fx,fy)==0) // create the necessary matrix blank area
      {
      bf=1;
      break;
      }
   if(dxcxcaniroutediffx_2(fx,fy)!=0)break;
   fy=fy-matrixres;
   }
if(fy<=LOWERLIMIT) return 0;
a1=fy;

// When one side is flagged, the other side is used. When neither is flagged, the one nearer finaly
// wins, and ties go to a1 (down).
if(af==1 && bf==0) fy=a1;
if(af==0 && bf==1) fy=a2;
// if both must there is no way through - do something else
if(af==0 && bf==0)
{

// both a1 and a2 now contain distances
if(abs(a1-finaly)>abs(a2-finaly))fy=a2;
else fy=a1;
}
routey=fy;

// Both sides flagged: routey has been moved, but no segment is added.
if(af==1 && bf==1)return 0; // golly it cannot be done
 
ROUTEADDSEG_2();
return 1;
}


/// <summary>
/// The x-direction twin of voidsigny. It uses dxcxcaniroutediffy_2 and finalx, and "up" means
/// increasing x.
/// </summary>
int voidsignx()
{
// find the route that inserts the least number of vias
int a1=routex;
int a2=routex;

int fy=routey;
// first go up from current position
int fx=routex;
int af=0;
int bf=0;
while(fx<UPPERLIMIT)
   {
   if(dxcxmatrixposfree(fx,fy)==0) // create the necessary matrix blank area
      {
      af=1;
      break;
      }
   if(dxcxcaniroutediffy_2(fx,fy)!=0)break;
   fx=fx+matrixres;
   }
if(fx>=UPPERLIMIT) return 0; // highest obstruction impossible to get round

a2=fx;

// go down from current position
fx=routex;
while(fx>LOWERLIMIT)
   {
   if(dxcxmatrixposfree(fx,fy)==0) // create the necessary matrix blank area
      {
      bf=1;
      break;
      }
   if(dxcxcaniroutediffy_2(fx,fy)!=0)break;
   fx=fx-matrixres;
   }
if(fx<=LOWERLIMIT) return 0;
a1=fx;

if(af==1 && bf==0) fx=a1;
if(af==0 && bf==1) fx=a2;
// if both must there is no way through - do something else
if(af==0 && bf==0)
{

// both a1 and a2 now contain distances
if(abs(a1-finalx)>abs(a2-finalx))fx=a2;
else fx=a1;
}
routex=fx;
if(af==1 && bf==1)return 0; // golly it cannot be done
 
ROUTEADDSEG_2();
return 1;

}

/// <summary>
/// Steps cx by one matrixres toward finaly. For example, with matrixres=10, cx=50 and
/// finaly&lt;routey, the result is 40. It is unchanged when finaly equals routey.
/// </summary>
int cxdirp(int cx)
{
if(finaly==routey)return cx;
cx=cx+matrixres;
if(finaly<routey)cx=cx-matrixres*2;
return cx;
}

/// <summary>
/// The x version of cxdirp, stepping toward finalx.
/// </summary>
int dxdirp(int dx)
{
    if(finalx==routex)return dx;
    dx=dx+matrixres;
    if(finalx<routex)dx=dx-matrixres*2;
    return dx;
}

/// <summary>
/// Steps cx by one matrixres away from finaly, or leaves it unchanged when finaly equals routey.
/// </summary>
int cxdirm(int cx)
{
    if(finaly==routey)return cx;
    cx=cx-matrixres;
    if(finaly<routey)cx=cx+matrixres*2;
    return cx;
}

/// <summary>
/// Steps dx by one matrixres away from finalx, or leaves it unchanged when finalx equals routex.
/// </summary>
int dxdirm(int dx)
{
    if(finalx==routex)return dx;
    dx=dx-matrixres;
    if(finalx<routex)dx=dx+matrixres*2;
    return dx;
}


/// <summary>
/// Forward annotation. It loads the schematic and the PCB, drops PCB symbols absent from the
/// schematic, adds the schematic's new ones, rebuilds the nets, and copies the schematic values
/// into the PCB symbols.
/// </summary>
void forwardcommon()
{
// the schematic has been changed. now we import the revised symbol refernce and value data into the corresponding pcb symbols
ChangeFileExt(".sch");
schcommonload();
ChangeFileExt(".pcb");
// By this point the name carries the .pcb extension, so this tests for the layout file.
if(System.IO.File.Exists(schematicfname)==false)
{
MessageBox.Show("PCB file missing.");
// Cleared so that the next forwardannotateclick2 goes through forwardannotateclick again.
schematicfname="";
redraw();
Focus();
return;
}
commonload();
loaddeflt();
loadgerbernets(); 
loadpp();
loadnetnamesonq();
ChangeFileExt(".pcb");

// we must remember outline traces till the end
int ya,vb;
// trace around once
int q1=1;
// eb is the write position in outlinetrackdata, which starts at 1 like the other arrays.
int eb=1;

// The saved list starts empty, so an outline-free design writes back nothing but a terminator.
outlinetrackdata[eb]=65535;
while(trackdata[q1]!=65535) // trace around once
{
ya=q1;
q1=q1+16;
// A track counts as an outline when none of its records has set8 in word 3 and no record after the
// first has a nonzero low byte in word 2. Each track is a 16-word header followed by 9-word
// records ending in reset0.
if((trackdata[q1+3]&set8)!=0)goto out1;
q1=q1+9;
while(trackdata[q1]!=reset0)
   {
   if((trackdata[q1+3]&set8)!=0)goto out1;
   if((trackdata[q1+2]&0xff)!=0)goto out1; // only want simple traces
   q1=q1+9;
   }
// got an outline copy it into outlinedat at position 1
q1=ya;
// Copies the 16-word header and then the records.
for(vb=0;vb<16;vb++)
   {
   outlinetrackdata[eb]=trackdata[q1];
   q1++;
   eb++;
   }
while(trackdata[q1]!=reset0)
   {
   outlinetrackdata[eb]=trackdata[q1];
   q1++;
   eb++;
   }
outlinetrackdata[eb]=reset0;
// eb stays on the 65535, so the next outline overwrites it and the list stays terminated after
// each copy.
eb++;outlinetrackdata[eb]=65535;

out1:;
// The search starts past the header and the first record, so every track must have at least one
// record.
q1=ya+16+9;
while(trackdata[q1]!=reset0)q1++;
q1++;
}

// remove pcb symbols that are not in the schematic
loop3:;
q1=1;
// A missing symbol is removed by sliding everything after it down, terminator included. The scan
// then restarts, because the positions have shifted.
while(symboldata[q1]!=65535)
   {
   if(pcbinsch(q1)==0) // found symbol in pcb layout not in schematic
      {
      eb=q1;
      q1=fulldioversymbol(q1);
      loop4:;
      vb=symboldata[q1];
      symboldata[eb]=vb;
      q1++;
      eb++;
      if(vb!=65535)goto loop4;
      goto loop3;
      }
   q1=fulldioversymbol(q1);
   }


// find schematic symbols that are not in pcb data
loop1:;
q1=1;
string s;
while(schsymboldata[q1]!=65535)
   {
   if(schinpcb(q1)==0) // found symbol in schematic not in pcb
      {
      // A nonzero result means the symbol could not be added. Its text from word 12 up to 255 is
      // shown.
      if(addschematicsymbol(q1)!=0)
         {
         eb=q1+12;
         s="";
         while(schsymboldata[eb]!=255)
            {
            s=s+((char)schsymboldata[eb]).ToString();
            eb++;
            }
         MessageBox.Show("Cant find symbol "+s+" in PCB libraries\n Or sch and pcb symbols have different reference types.");
         // This skips the rest, including the value update, redraw and resetcontrolz.
         goto loopend9;
         }
      // Restarts from the first schematic symbol after each addition.
      goto loop1;
      }
   loop11:;
   // A schematic entry is 12 words, reference text and value text. The word after them is reset0
   // at the end of the entry; any other word means another block of the same shape follows.
   q1=q1+12;
   q1=schsymboldatapast255(q1);// skip schematic ref data
   q1=schsymboldatapast255(q1);// skip schematic val data
   q1++;
   if(schsymboldata[q1-1]!=reset0)goto loop11;
   }
deletenets1();
deletenets3();
addnewnets();

removelongends();
removelongstarts();
removetrackuppers();

// we have made a track end into a dangle. now pick up new net on the outline - if the dangling end lies on top of one of the dangle outlines
// rename any pcb traces with names that appear in the schematic
renamenetnames(); // in traces/wires
// we have now removed track errors- look for split nets 
fixsplitnets();












// now deal with outlinetrace
// lets put them back in pcb trackdata
q1=track65535();
// The saved outlines are appended over the terminator of trackdata, and the 65535 copied last ends
// the list.
eb=q1;
q1=1;
do
{
vb=outlinetrackdata[q1];
trackdata[eb]=vb;
q1++;
eb++;
}
while(vb!=65535);








// find all schematic symbols in pcb
q1=1; // point to pcb symboldata
eb=1; // temp sdata
int f,f2,f3;
int refno=0;
int reftype=0;
// A PCB symbol is 12 words followed by reference text and value text, each ending in 255. The loop
// steps over both texts after the 12 words.
for(;symboldata[q1]!=65535;q1=symboldatapast255(q1),q1=symboldatapast255(q1))
   {
   f=1;// point to schsymboldata
   while(schsymboldata[f]!=65535)
      {
      refno=symboldata[q1+7];
      reftype=symboldata[q1+8];
      // The match is on reference number (word 7) and reference type (word 8).
      if(symboldata[q1+7]!=schsymboldata[f+7])goto out2;// not same ref number - no use 
      if(symboldata[q1+8]!=schsymboldata[f+8])goto out2;// not same ref type 
      // might be the right symbol
      // but lets get on
      f2=q1;
      // The PCB symbol's 12 words and reference text are kept. Its value text is replaced by the
      // schematic's.
      for(f3=1;f3<=12;f3++)
         {
         sdata[eb]=symboldata[f2];
         f2++;
         eb++;
         }
      loop12:;
      vb=symboldata[f2];
      sdata[eb]=vb;
      f2++;
      eb++;
      if(vb!=255)goto loop12;
      f=f+12;
      f=schsymboldatapast255(f);// skip schematic ref data
      loop13:;
      vb=schsymboldata[f];
      sdata[eb]=vb;
      eb++;
      f++;
      if(vb!=255)goto loop13;
      // Written after each symbol so sdata is always terminated. The next symbol overwrites it.
      sdata[eb]=65535;
      // The limit is tested only after the copy.
      if(eb>=750000)
         {
         MessageBox.Show("Out of memory updating symbol values","Forward annotate"); 
         goto loopduffness2;
         }
      goto out4;
      out2:;
      f=f+12;
      f=schsymboldatapast255(f);// skip schematic ref data
      f=schsymboldatapast255(f);// skip schematic val data
      vb=schsymboldata[f];
      f++;
      if(vb!=reset0)goto out2;
      }
   // didnt find symbol at all - not good
   MessageBox.Show("Cant find symbol in symboldata Ref number="+Convert.ToString(refno)+" Ref type="+Convert.ToString(reftype),"Forward annotate"); 
   // On either error, symboldata is left as it was, because the copy back is skipped. Track lineup
   // and redraw still run.
   goto loopduffness2;
   out4:;
   q1=q1+12;
   }
// we have now found all symbols 
// copy sdata back to symboldata
q1=1;
// Copies through the 65535 terminator inclusive.
loop8:;
vb=sdata[q1];
symboldata[q1]=vb;
q1++;
if(vb!=65535)goto loop8;
loopduffness2:;// we can get here after an error
lineuptracksafterforwardannotate();
tidyupintlibrary();
adjustzoom();
redraw();
resetcontrolz();

loopend9:;
Focus();
}


/// <summary>
/// Reuses the remembered schematic when there is one. Otherwise it goes through
/// forwardannotateclick.
/// </summary>
void forwardannotateclick2(object sender, EventArgs e)
{
if(schematicfname=="")
   {
   forwardannotateclick(sender, e);
   return;
   }
forwardcommon();
}



/// <summary>
/// Checks each pour's words 0 to 3 against the extremes of all track points, not only the outline
/// tracks. With no tracks, down=65535 and right=0, so any pour fails.
/// </summary>
void checkcopperpours(object sender, EventArgs e)
{
int down=65535;
int right=0;
int up=65535;
int left=0;

int t=1;
int b,b0,b1;
while(trackdata[t]!=65535)
   {
   t=t+16;
   while(trackdata[t]!=reset0)
      {
      // For example, word 0 values of 100 and 900 give down=100 and right=900.
      if(trackdata[t]<down)down=trackdata[t];
      if(trackdata[t]>right)right=trackdata[t];
      if(trackdata[t+1]<up)up=trackdata[t+1];
      if(trackdata[t+1]>left)left=trackdata[t+1];
      t=t+9;
      }
   t++;
   }

// check all pours
t=1;
while(pourdata[t]!=65535)
   {
   b=pourdata[t+4];
   b0=pourdata[t];
   b1=pourdata[t+1];
   // Pours are 21-word records: words 0 to 3 are bounds and word 4 is the layer. The first failing
   // pour stops the check.
   if(pourdata[t]<down)goto shout;
   if(pourdata[t+1]<up)goto shout;
   if(pourdata[t+2]>right)goto shout;
   if(pourdata[t+3]>left)goto shout;
   t=t+21;
   }


MessageBox.Show("Copper pours correctly within PCB outline");
return;
shout:;
// Shows layer b+1 centred on the pour's first point at zoom 4.
displaystartlayer=b+1;
middlex=b0;
middley=b1;
zoom=4;
Invalidate();
MessageBox.Show("Copper pour outside outline. Layer "+Convert.ToString(b)," ",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
}


/// <summary>
/// Shows each track's 16-word header as text, with its count of 9-word records.
/// </summary>
void dumptracks()
{
string s="";
MessageBox.Show("start");
int k=1;
int i;
while(trackdata[k]!=65535)
   {
   s="";
   for(i=0;i<16;i++)s=s+((char)trackdata[k+i]).ToString();
   k=k+16;
   int j=0;
   while(trackdata[k]!=reset0)
      {
      k=k+9;j++;
      }
   MessageBox.Show(s+" "+Convert.ToString(j));
   k++;
   }
}


/// <summary>
/// Lists the reference type (low byte of word 3), reference number (word 4) and pin number (word 5)
/// of every record of each track.
/// </summary>
void dumptracks2()
{
string s="";
MessageBox.Show("Pin numbers");
int k=1;
int i;
while(trackdata[k]!=65535)
   {
   s="";
   for(i=0;i<16;i++)s=s+((char)trackdata[k+i]).ToString();
   k=k+16;
   string y="";
   while(trackdata[k]!=reset0)
   {
   y=y+"reftype="+Convert.ToString(trackdata[k+3]&0xff)+" ";
   y=y+"ref no="+Convert.ToString(trackdata[k+4])+" ";
   y=y+"pin no="+Convert.ToString(trackdata[k+5])+" \n";

   k=k+9;
   }
   MessageBox.Show(y);
   k++;
   }
}
}
}
