/*
 * Menu handlers that edit the selected track, text or symbol, plus helpers that count pin
 * connections on a net and check a placed symbol's pins. The data lives in flat int arrays
 * (trackdata, textdata, symboldata, slibrary, tlibrary) whose records are delimited by sentinel
 * words: 255 ends a character string in text and symbol data, 65534 ends a track or the last block
 * of a symbol or schematic, and 65535 ends a whole list. The current item is addressed by
 * trackmaxadd, textmaxadd or symbolmaxadd. Handlers that change data call copymaintozero before
 * their first write, then refresh with the info routines and redraw. Handlers that need a cursor
 * click only set mode and the status prompt and return.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.IO;
using System.Media;

namespace schemen52
	{
	public partial class Form1 : Form
	{
		void tracknextclick(object sender, EventArgs e)
		{
		// A 65534 in the next point slot means trackmaxadd is already on the track's last point,
		// so nothing changes; otherwise it steps forward one 9-word point.
		if (trackdata[trackmaxadd+9] == 65534)  return;
		if (trackdata[trackmaxadd+9] != 65534) trackmaxadd += 9;
		// The view recentres on the new point only when posonscreenq reports it off screen (0).
		if (posonscreenq(trackdata[trackmaxadd],trackdata[trackmaxadd + 1]) == 0)
			{
			middlex = trackdata[trackmaxadd];
			middley = trackdata[trackmaxadd + 1];
			}
		settrackoriginxy();
		trackinfo();
		redraw();
		mousemove(laste);
		}
		
void trackrepeatclick(object sender, EventArgs e)
{
mode = mode_repeattrack;
statusbar1str = "Move cursor to position to repeat line then click left mouse button.";
sb1update();
}

/// <summary>
/// This handler and the next both enter mode_repeattrack2 and differ only in the incdec value they
/// set: 0 here, 1 in the next one.
/// </summary>
void trackrepeat2click(object sender, EventArgs e)
{
incdec = 0;
mode = mode_repeattrack2;
statusbar1str = "Move cursor to position to repeat line then click left mouse button.";
sb1update();
}
void trackrepeat3click(object sender, EventArgs e)
{
incdec = 1;
mode = mode_repeattrack2;
statusbar1str = "Move cursor to position to repeat line then click left mouse button.";
sb1update();
}

/// <summary>
/// Renames a whole net. The current track is marked with set13, the mark spreads to every track
/// that shares a point coordinate with a marked track, and every marked track then gets the new
/// name.
/// </summary>
void tracklinenameclick(object sender, EventArgs e)
{
int i, j, k;
string s = "";

i = startoftrack(trackmaxadd)-16;

for(j=1;j<=16;j++)
	{
	if(trackdata[i] != 32) s += ((char)trackdata[i]).ToString();
	i ++;
	}

// The 16 name words sit just before the index that startoftrack returns; oldtname keeps them,
// padding spaces included, for display in the read-only box.
i = startoftrack(trackmaxadd)-16;
oldtname = "";
for(j=0;j<=15;j++)
	{
	oldtname += ((char)trackdata[i]).ToString();
	i ++;
	}
L0:
{}
Form7 f = new Form7();
f.textBox2.Text = oldtname;
f.textBox2.ReadOnly = true;
f.textBox1.Text = "";
f.textBox1.MaxLength = 16;
f.textBox1.Focus();
f.textBox1.SelectAll();
f.ShowDialog();
if(f.dr == 0) goto L9999;
// An empty name or one containing a space reopens the dialog; MaxLength caps the name at 16
// characters.
if(f.textBox1.Text.Length == 0)
	{
	MessageBox.Show("Net name cant be blank.","Netname");
	goto L0;
	}

for(j=1;j<=f.textBox1.Text.Length;j++)
	if(f.textBox1.Text[j - 1] == ' ')
		{
		MessageBox.Show("Net names cant have spaces in them.","Net name");
		goto L0;
		}


copymaintozero();

// The new name is padded with spaces (32) to 16 words, so GND is stored as G, N, D followed by
// thirteen spaces.
for(j=0;j<=15;j++) netnamenumber[j] = 32;
for(j=1;j<=f.textBox1.Text.Length;j++)netnamenumber[j - 1] = f.textBox1.Text[j -1];


unhatchtracks();

i = startoftrack(trackmaxadd);
// set13 in the word at startoftrack+11 marks a track as part of the net; the OR keeps the other
// bits of that word.
trackdata[i+9+2] = trackdata[i+9+2] | set13;

// Flood fill: for each marked track i and each unmarked track j, every point k of i is compared
// with every point of j. The first equal x,y pair marks j and restarts the scan at L10, so the
// fill ends only after a full pass marks nothing new.
L10:
{}
i = 1;
L1:
{}
if(trackdata[i] == 65535) goto L2;
i +=16;
// Unmarked i tracks are skipped; L53 advances i past their points to the next track start.
if((trackdata[i+9+2] & set13) == 0) goto L25;

j = 1;
L20:
{}
if(trackdata[j] == 65535) goto L25;
j +=16;
// A j track that is already marked needs no test.
if((trackdata[j+9+2] & set13) != 0) goto L30;

k = i;
L4:
{}
// All points of i were compared with j without a match, so j is skipped.
if(trackdata[k] == 65534) goto L30;

L3:
{}
if(trackdata[j] == 65534) goto L5;

if(trackdata[j] == trackdata[k] && trackdata[j+1] == trackdata[k + 1])
	{
	j = startoftrack(j);
	trackdata[j+9+2] = trackdata[j+9+2] | set13;
	goto L10;
	}
j += 9;
goto L3;

L30:
{}

L33:
{}
if(trackdata[j] == 65534) goto L34;
j +=9;
goto L33;
L34:
{}
j ++;
goto L20;
L25:

L53:
{}
if(trackdata[i] == 65534) goto L54;
i +=9;
goto L53;
L54:
{}
i ++;
goto L1;

L5:
{}
// No point of j equals point k, so j is rewound to its first point and i's next point is tried.
j = startoftrack(j);
k += 9;

goto L4;

L2:
{}

/* Go through again but this time replace all net names with new name */
i = 1;
L51:
{}
if(trackdata[i] == 65535) goto L52;

// Here i is the start of the name, so i+16+9+2 is the same flag word that the fill tested.
if((trackdata[i + 16+9+2] & set13)!=0)
	{
	k = i;
	for(j=0;j<=15;j++)
		{
		trackdata[k] = netnamenumber[j];
		k++;
		}
	}

i +=16;

L50:
{}
if(trackdata[i] == 65534)
	{
	i ++;
	goto L51;
	}
i +=9;
goto L50;

L52:
{}

unhatchtracks();
hatchtrackmaxadd();
// The view recentres on the current point if it is off screen, as in tracknextclick.
if(posonscreenq(trackdata[trackmaxadd],trackdata[trackmaxadd + 1]) == 0)
	{
	middlex = trackdata[trackmaxadd];
	middley = trackdata[trackmaxadd + 1];
	}
settrackoriginxy();
trackinfo();

L9999:
{}
redraw();
}

/// <summary>
/// Edits the current text's string, size, width and angle. In the header, word +3 is the size, the
/// low two bits of +4 are the angle and +5 is the width; the string follows at +6 and ends with
/// 255.
/// </summary>
void textattrclick(object sender, EventArgs e)
{
int i ,j;
int[] textbuff = new int[400];
globaltextwidth = textdata[textmaxadd + 5];
globaltextsize = textdata[textmaxadd + 3];
globaltextangle = textdata[textmaxadd+4] & 3;
i = textmaxadd + 6;
globaltextstring = "";
while(textdata[i] != 255)
	{
	globaltextstring += ((char)textdata[i]).ToString();
	i ++;
	}
Form10 f = new Form10();
f.textBox3.MaxLength = 5;
f.textBox4.MaxLength = 4;
f.textBox1.MaxLength = 200;
f.textBox1.Text = globaltextstring;
f.comboBox1.Items.Add("0");
f.comboBox1.Items.Add("90");
f.comboBox1.Items.Add("180");
f.comboBox1.Items.Add("270");
// The angle code 0..3 doubles as the combo index for 0, 90, 180 and 270 degrees.
f.comboBox1.SelectedIndex = globaltextangle;
f.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
f.textBox3.Text = Convert.ToString(globaltextsize);
f.textBox4.Text = Convert.ToString(globaltextwidth);
f.textBox1.Focus();
f.textBox1.SelectAll();
// Every validation failure jumps back here and shows the same dialog again, with the user's
// entries kept.
L3:
{}
f.ShowDialog();
if(f.dr == 0) return;
switch(f.comboBox1.Text)
	{
	case "0":
	globaltextangle = 0;
	break;
	case "90":
	globaltextangle = 1;
	break;
	case "180":
	globaltextangle = 2;
	break;
	case "270":
	globaltextangle = 3;
	break;
	default:
	MessageBox.Show("Angle out of range");
	goto L3;
	}

try
	{
	globaltextstring = f.textBox1.Text;
	globaltextsize= Convert.ToInt32(f.textBox3.Text);
	globaltextwidth = Convert.ToInt32(f.textBox4.Text);
	}
catch
	{
	MessageBox.Show("Bad number.");
	goto L3;
	}



// Size must be 8..65535 and width 1..2000; a non-numeric entry has already looped back through the
// catch.
if(globaltextsize < 8 || globaltextsize > 65535) {MessageBox.Show("Size out of range."); goto L3;}
if(globaltextwidth < 1 || globaltextwidth > 2000) {MessageBox.Show("Width out of range."); goto L3; }
if(globaltextstring.Length == 0) {MessageBox.Show("Text string too short."); goto L3; }

copymaintozero();
textdata[textmaxadd + 5] = globaltextwidth;
textdata[textmaxadd + 3] = globaltextsize;
// Only the low two bits change: flags 6 with angle 3 give (6 & 65532) + 3 = 7.
textdata[textmaxadd+4] = (textdata[textmaxadd+4] & 65532) + globaltextangle;

// mmu must return 1 for the 6 header words, the string and its 255. If it does not, the size,
// width and angle written above stay while the string keeps its old value.
if(mmu(6+globaltextstring.Length+1,5) != 1)
	{
	MessageBox.Show("No room for text change.","New text");
	redraw();
	return;
	}

// The header is saved first because erasetext removes the record. The record is then rebuilt at
// the end of the list with the new string, so the edited text moves to the last position and
// textmaxadd follows it.
i = textmaxadd;
for(j=0;j<=5;j++)
	{
	textbuff[j] = (ushort)textdata[i];
	i ++;
	}
erasetext(textmaxadd);

// Each record is 6 header words plus a 255-terminated string; textdatapast255 returns the index
// after the 255, which is the next record or the 65535 terminator.
i = 1;
while(textdata[i] != 65535)
	{
	i += 6;
	i = textdatapast255(i);
	}
textmaxadd = i;
for(j=0;j<=5;j++)
	{
textdata[i] = textbuff[j];
i ++;
	}

for(j=0;j<=globaltextstring.Length-1;j++)
	{
	textdata[i] = globaltextstring[j];
	i ++;
	}
textdata[i] = 255;
// The 65535 after the 255 restores the list terminator.
textdata[i+1] = 65535;

gettextattributes();
textinfo();
redraw();
}

void textcurrclick(object sender, EventArgs e)
{
middlex = textdata[textmaxadd];
middley = textdata[textmaxadd + 1];
settextoriginxy();
redraw();
}

/// <summary>
/// Deletes the current text by copying every later record down over it, first the 6 header words
/// and then the string with its 255. The list shrinks in place and is closed with 65535.
/// </summary>
void textdelclick(object sender, EventArgs e)
{
copymaintozero();

int i, j, k;
j = textmaxadd;
i = textmaxadd + 6;

i = textdatapast255(i);

for(;;)
	{
	if(textdata[i] == 65535) break;
	for(k=1;k<=6;k++)
		{
		textdata[j] = textdata[i];
		i ++;
		j ++;
		}
	while(textdata[i] != 255)
		{
		textdata[j] = textdata[i];
		i ++;
		j ++;
		}
	textdata[j] = 255;
	i ++;
	j ++;
	}
textdata[j] = 65535;
compgonemakemode0();
redraw();
}
void textflipclick(object sender, EventArgs e)
{
copymaintozero();
// XOR toggles set11 in header word +2, so flipping twice restores the original.
textdata[textmaxadd+2] = textdata[textmaxadd+2] ^ set11;
gettextattributes();
textinfo();
redraw();
}

void textmoveclick(object sender, EventArgs e)
{
mode = mode_movetext;
statusbar1str = "Move cursor to position for text then click left mouse button.";
sb1update();
}

void textrepeatclick(object sender, EventArgs e)
{
mode = mode_repeattext;
statusbar1str = "Move cursor to position to repeat text then click left mouse button.";
sb1update();
}


void SYMBOLANGLEclick(object sender, EventArgs e)
{
int i;
// The angle is held in the low two bits of the symbol's word +2; bits 8 and 16 of the same word
// are the x and y mirror flags that scansymbol reads.
i = symboldata[symbolmaxadd + 2] & 3;

L3:
{}
Form11 f = new Form11();
f.comboBox1.Items.Add("0");
f.comboBox1.Items.Add("90");
f.comboBox1.Items.Add("180");
f.comboBox1.Items.Add("270");
f.comboBox1.SelectedIndex = i;
f.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
f.comboBox1.Focus();
f.ShowDialog();
if(f.dr == 0) return;
switch(f.comboBox1.Text)
	{
	case "0":
	i = 0;
	goto L0;
	case "90":
	i = 1;
	goto L0;
	case "180":
	i = 2;
	goto L0;
	case "270":
	i = 3;
	goto L0;
	}
MessageBox.Show("Angle out of range");
goto L3;


L0:
{}
copymaintozero();
// (x & 65532) + i replaces only the angle bits.
symboldata[symbolmaxadd + 2] = (symboldata[symbolmaxadd + 2] & 65532) + i;

lineuptracks();

redraw();
symbolinfo();
}
void symbolcurrclick(object sender, EventArgs e)
{
middlex = symboldata[symbolmaxadd];
middley = symboldata[symbolmaxadd + 1];
symboloriginxy();
redraw();
}
/// <summary>
/// Removes the whole current symbol by compacting later symbols over it. Each block is 12 header
/// words, a name ending in 255, a value ending in 255, then one word: 65534 ends the symbol, and
/// any other value means another block follows.
/// </summary>
void symboldelclick(object sender, EventArgs e)
{
copymaintozero();

int i, j, k;
// distartoffullsymbol moves to the first block, so deleting from any block removes the whole part;
// fulldioversymbol gives the start of the next symbol.
i = distartoffullsymbol(symbolmaxadd);
k = fulldioversymbol(i);
for(;;)
	{
	if(symboldata[k] == 65535) break;
	L0:
	{}
	for(j=1;j<=12;j++)
		{
		symboldata[i] = symboldata[k];
		k ++;
		i ++;
		}
	L3:
	{}
	j = symboldata[k];
	symboldata[i] = j;
	k ++;
	i ++;
	if(j != 255) goto L3;
	L4:
	{}
	j = symboldata[k];
	symboldata[i] = j;
	k ++;
	i ++;
	if(j != 255) goto L4;
	j = symboldata[k];
	symboldata[i] = j;
	k ++;
	i ++;
	if(j != 65534) goto L0;
	}

symboldata[i] = 65535;

lineuptracks();
tidyupintlibrary();
changefunction0();
redraw();

}

void symbolmirrorxclick(object sender, EventArgs e)
{
copymaintozero();
// 08 is decimal 8 in C#, the x-mirror bit read by scansymbol; XOR toggles it.
symboldata[symbolmaxadd + 2] = symboldata[symbolmaxadd + 2] ^ 08;
lineuptracks();
statusbar1str = "Edit Symbol";
symboloriginxy();
mode = mode_editsymbol;
symbolinfo();
redraw();
}

void symbolmoveclick(object sender, EventArgs e)
{
statusbar1str = "Move cursor to position for symbol then click left mouse button.";
mode = mode_movesymbol;
sb1update();
}

/// <summary>
/// Changes the reference number, word +7, in every block of the current symbol and moves track
/// connections from the old number to the new one.
/// </summary>
void symbolrefnumberclick(object sender, EventArgs e)
{
int i,j;


int l = symboldata[symbolmaxadd+7];
int l1 = symboldata[symbolmaxadd+7];
int l2 = symboldata[symbolmaxadd+8];

L0:
{}
Form12 f = new Form12();
f.textBox1.MaxLength = 5;
f.textBox1.Text = Convert.ToString(l);
f.textBox1.Focus();
f.textBox1.SelectAll();
f.ShowDialog();
if(f.dr == 0) return;

try
	{
	l = Convert.ToInt32(f.textBox1.Text);
	}
catch
	{
	MessageBox.Show("Bad number.");
	goto L0;
	}

if(l < 1 || l > 65500)
	{
	MessageBox.Show("Number out of range.");
	goto L0;
	}
// An unchanged number exits. Otherwise the number must be unique among symbols of the same
// reference type (word +8); a second symbol of that type already numbered 7 blocks a change to 7.
if(l1 == l) return;
i = 1;
while(symboldata[i] != 65535)
	{
	if(symboldata[i + 7] == l && symboldata[i+8] == symboldata[symbolmaxadd+8])
		{
		MessageBox.Show("Number already in use.","Reference number");
		goto L0;
		}
	i = fulldioversymbol(i);
	}


copymaintozero();
i = distartoffullsymbol(symbolmaxadd);
// dioversubsymbol returns the start of the next block; a 65534 just before it means the last block
// has been written.
L20:
{}
symboldata[i + 7] = l;
i = dioversubsymbol(i);
if(symboldata[i-1] != 65534) goto L20;

j = l;
/* change track refnumbers */
i = 1;
L50:
{}
if(trackdata[i] == 65535) goto L51;
i +=16;

L60:
{}
if((trackdata[i+3] & 255) != l2) goto L71;
if(trackdata[i+4] != l1) goto L71;
trackdata[i+4] = j;
L71:
{}
i +=9;
if(trackdata[i] != 65534) goto L60;
i ++;
goto L50;

L51:
{}
symbolinfo();
redraw();
}

void symbolrepeatclick(object sender, EventArgs e)
{
statusbar1str = "Move cursor to position to repeat symbol then click left mouse button.";
mode = mode_repeatsymbol;
sb1update();
}


/// <summary>
/// Swaps two pin numbers on every track point attached to the current symbol, once both pins are
/// found in the symbol's library schematic.
/// </summary>
void symbolpinswapclick(object sender, EventArgs e)
{
int pin1, pin2;
int i, j;
L0:
{}
Form15 f = new Form15();
f.textBox1.Text = "1";
f.textBox2.Text = "2";
f.textBox1.Focus();
f.textBox1.SelectAll();
f.ShowDialog();
if(f.dr == 0) return;

try
	{
	pin1 = Convert.ToInt32(f.textBox1.Text);
	pin2 = Convert.ToInt32(f.textBox2.Text);
	}
catch
	{
	MessageBox.Show("Bad number.");
	goto L0;
	}


i = symbolmaxadd;
i = distartoffullsymbol(i);
i += 12;
schemnamebuff = "";
while(symboldata[i] != 255)
	{
	schemnamebuff += ((char)symboldata[i]).ToString();
	i ++;
	}
// The first block's name must be found by schem_name_existq; lastschemdi, read next, is then taken
// as the start of the schematic.
if(schem_name_existq() == 0)
	{
	MessageBox.Show("Fatal error reading internal library.","Pin Swap.");
	Application.Exit();
	}

lastschemdi2 = lastschemdi;
// Each schematic block is skipped to its pin list: 8 header words and a 255-ended name, tracks up
// to 65535, text records of 6 words plus a string up to 65535, then 6-word records up to 65535.
// Each pin is 10 words plus a 255-ended string, with its number at +6.
L2:
{}
i = lastschemdi2 + 8;
i = slibrarypast255(i);
L3:
{}
j = slibrary[i];
i ++;
if(j != 65535) goto L3;
while(slibrary[i] != 65535)
	{
	i += 6;
	i = slibrarypast255(i);
	}
i ++;
while(slibrary[i] != 65535) i += 6;
i ++;
L4:
{}
if(slibrary[i] == 65535) goto L8;
if(slibrary[i+6] == pin1) goto L9;

i += 10;
i = slibrarypast255(i);

goto L4;

// When the pin is not in this block, the search moves to the next block; after the last block
// (65534 before the new start) the pin is reported missing.
L8:
{}
lastschemdi2 = dioversubschem(lastschemdi2);
i = lastschemdi2;
if(slibrary[i-1] != 65534) goto L2;


L5:
{}
MessageBox.Show("Pin does not exist","Pin Swap.");
return;



// pin1 was found; pin2 is searched the same way over all blocks.
L9:
{}
lastschemdi2 = lastschemdi;
L10:
{}
i = lastschemdi2 + 8;
i = slibrarypast255(i);
L11:
{}
j = slibrary[i];
i ++;
if(j != 65535) goto L11;
while(slibrary[i] != 65535)
	{
	i += 6;
	i = slibrarypast255(i);
	}
i ++;
while(slibrary[i] != 65535) i += 6;
i ++;
while(slibrary[i] != 65535)
	{
	if(slibrary[i+6] == pin2) goto L14;
	i += 10;
	i = slibrarypast255(i);
	}
lastschemdi2 = dioversubschem(lastschemdi2);
if(slibrary[lastschemdi2-1] != 65534) goto L10;

goto L5; /* pin doesnt exist */

L14:
{}
copymaintozero();
/* change all tracks attached to symbol and swap pins */
j = symbolmaxadd;
i = 1;
while(trackdata[i] != 65535)
	{
	i +=16;
	L30:
	{}
	// Only points with bit 256 set are pin connections, and they must match this symbol's type
	// (+8) and number (+7). A point on pin1 moves to pin2 and one on pin2 moves to pin1; other
	// pins are unchanged.
	if((trackdata[i+3] & 256) == 0) goto L31;
	if((trackdata[i+3] & 255) != symboldata[j+8]) goto L31;
	if(trackdata[i+4] != symboldata[j+7]) goto L31;
	if(trackdata[i+5] == pin1)
		{
		trackdata[i+5] = pin2;
		goto L31;
		}
	if(trackdata[i+5] == pin2)
		{
		trackdata[i+5] = pin1;
		goto L31;
		}


	L31:
	{}
	i +=9;
	if(trackdata[i] != 65534) goto L30;
	i ++;
	}

lineuptracks();
redraw();

}


/// <summary>
/// Replaces the value string of the symbol's first block. The old value's gap is closed and a gap
/// of the new length is opened, which shifts everything after it in symboldata.
/// </summary>
void symbolvalueclick(object sender, EventArgs e)
{
string s;
int i, j, k, l;


Form14 f = new Form14();

i = symbolmaxadd;
i +=12;
i = symboldatapast255(i);
s = "";
while(symboldata[i] != 255)
	{
	s += ((char)symboldata[i]).ToString();
	i ++;
	}

f.textBox1.MaxLength = 100;
f.textBox1.Text = s;
f.textBox1.Focus();
f.textBox1.SelectAll();
f.ShowDialog();
if(f.dr == 0) return;
// Room for 100 words, the maximum value length, is requested before anything is written.
if(mmu(100,6) != 1)
	{
	MessageBox.Show("No room to change value.","Symbol Value.",MessageBoxButtons.OK);
	return;
	}
copymaintozero();

s = f.textBox1.Text;

symbolmaxadd = distartoffullsymbol(symbolmaxadd);
i = symbolmaxadd;
j = i;
k = i;

// k ends one word past the list's 65535 terminator, the last word that the shifts move.
L2:
{}
k = fulldioversymbol(k);
if(symboldata[k] != 65535) goto L2;
k ++;

/* move stuff after value back out of the way */

i += 12;
i = symboldatapast255(i);
j = i;
// The old characters are dropped by copying from the value's 255 down to j, the value start,
// through word k; removing 10k moves everything after it three words down.
L3:
{}
if(symboldata[i] == 255) goto L4;
i ++;
goto L3;
L4:
{}
l = symboldata[i];
symboldata[j] = l;
if(i == k) goto L5;
i ++;
j ++;
goto L4;

L5:
{}

/* put new value in */
j = s.Length;
// k is the value start, which now holds the kept 255.
k = symbolmaxadd + 12;
k = symboldatapast255(k);
i = symbolmaxadd;

L51:
{}
if(symboldata[i] == 65535) goto L52;
i = fulldioversymbol(i);
goto L51;
L52:
{}
i ++;
// Copying backwards from one past the terminator down to k, with each word moved s.Length up,
// opens the gap without overwriting unread words; the new characters then fill it before the 255.
j = i + j;

L53:
{}
l = symboldata[i];
symboldata[j] = l;
if(i == k) goto L54;
i--;
j--;
goto L53;
L54:
{}
j = 1;
while(j <= s.Length)
	{
	symboldata[k] = s[j-1];
	k ++;
	j ++;
	}



symbolinfo();
redraw();
}
void symbolmirroryclick(object sender, EventArgs e)
{
copymaintozero();
symboldata[symbolmaxadd + 2] = symboldata[symbolmaxadd + 2] ^ 16;
lineuptracks();
statusbar1str = "Edit Symbol";
symboloriginxy();
mode = mode_editsymbol;
symbolinfo();
redraw();
}

/// <summary>
/// Reloads the current symbol's schematic from a .slb file in the pcbcad52 folder under
/// drivestring, replaces the internal copy in slibrary and refreshes every symbol's reference type.
/// </summary>
void symbolupdateclick(object sender, EventArgs e)
{
copymaintozero();

int i, j, j1, j2, l;
string s;
s = drivestring + "pcbcad52\\";
DirectoryInfo d = new DirectoryInfo(s);
FileInfo[] f = d.GetFiles("*.slb");
foreach(FileInfo fil in f)
	{
	libraryfname = Convert.ToString(fil);
	symbolmaxadd = distartoffullsymbol(symbolmaxadd);
	i = symbolmaxadd;
	i += 12;
	schemnamebuff = "";
	while(symboldata[i] != 255)
		{
		schemnamebuff += ((char)symboldata[i]).ToString();
		i ++;
		}
	// A file is skipped when the name, its tlibrary or the schematic in it is not found. Later
	// code reads lastschemdi and lastschemdi2 as the schematic starts in slibrary and tlibrary.
	if(schem_name_existq() == 0) continue;
	if (loadtlibrary() != 1)
		{
		MessageBox.Show("Error loading tlibrary.","Update symbol");
		goto L9999;
		}
	if(tlibrary[1] == 65535) continue;
	if(tschem_name_existq() == 0)  continue;
	i = lastschemdi;
	j = lastschemdi2;
	// Word +5 of the schematic header is the reference type. It and the block count must match so
	// that the blocks of existing symbols still map one to one.
	if(slibrary[i+5] != tlibrary[j+5])
		{
		MessageBox.Show("Reference type is different from original.","Update symbol.",MessageBoxButtons.OK);
		goto L9999;
		}


	// The room requested is the new schematic's length in words.
	j = tfulldioverschem(lastschemdi2)-lastschemdi2;
	if(mmu(j,7) != 1)
		{
		MessageBox.Show("No room to update symbol.","Update symbol.",MessageBoxButtons.OK);
		goto L9999;
		}
	j = lastschemdi;
	j1 = 0;
	L2:
	{}
	j = dioversubschem(j);
	j1++;
	if(slibrary[j-1] != 65534) goto L2;


	j = lastschemdi2;
	j2 = 0;
	L3:
	{}
	j = tdioversubschem(j);
	j2++;
	if(tlibrary[j-1] != 65534) goto L3;
	
	if(j2 != j1)
		{
		MessageBox.Show("Number of blocks is not the same as original.","Update symbol.",MessageBoxButtons.OK);
		goto L9999;
		}

	/* Copy tschem on top of schem in internal library */
	j = lastschemdi;
	i = fulldioverschem(lastschemdi);
	for(;;)
		{
		if(slibrary[i] == 65535) break;

		for(j1=1;j1<=8;j1++)
			{
			slibrary[j] = slibrary[i];
			i ++;
			j ++;
			}
		L6:
		{}
		l = slibrary[i];
		slibrary[j] = l;
		i ++;
		j ++;
		if(l != 255) goto L6;

		L7:
		{}
		l = slibrary[i];
		slibrary[j] = l;
		i ++;
		j ++;
		if(l != 65535) goto L7;
		while(slibrary[i] != 65535)
			{
			for(j1=1;j1<=6;j1++)
				{
				slibrary[j] = slibrary[i];
				i ++;
				j ++;
				}
			L11:
			{}
			l = slibrary[i];
			slibrary[j] = l;
			i ++;
			j ++;
			if(l != 255) goto L11;
			}
		slibrary[j] = 65535;
		i ++;
		j ++;
		while(slibrary[i] != 65535)
			{
			for(j1=1;j1<=6;j1++)
				{
				slibrary[j] = slibrary[i];
				i ++;
				j ++;
				}
			}
	
		slibrary[j] = 65535;
		i ++;
		j ++;
		while(slibrary[i] != 65535)
			{
			for(j1=1;j1<=10;j1++)
				{
				slibrary[j] = slibrary[i];
				i ++;
				j ++;
				}
			L20:
			{}
			l = slibrary[i];
			slibrary[j] = l;
			i ++;
			j ++;
			if(l != 255) goto L20;
			}
	
		// After the pins come a list of 1-word records and a list of 3-word records, each ended by
		// 65535, and then a block-end word that is 65534 on the last block.
		slibrary[j] = 65535;
		i ++;
		j ++;
		while(slibrary[i] != 65535)
			{
			for(j1=1;j1<=1;j1++)
				{
				slibrary[j] = slibrary[i];
				i ++;
				j ++;
				}
			}
		slibrary[j] = 65535;
		i ++;
		j ++;
		while(slibrary[i] != 65535)
			{
			for(j1=1;j1<=3;j1++)
				{
				slibrary[j] = slibrary[i];
				i ++;
				j ++;
				}
			}
		slibrary[j] = 65535;
		i ++;
		j ++;
		l = slibrary[i];
		slibrary[j] = l;
		i ++;
		j ++;
		}
	slibrary[j] = 65535;

	// The new copy from tlibrary is appended at the end of slibrary, block by block, until a 65534
	// block-end.
	j = 1;
	while(slibrary[j] != 65535)
		j = fulldioverschem(j);

	i = lastschemdi2;
	L32:
	{}



	for(j1=1;j1<=8;j1++)
		{
		slibrary[j] = tlibrary[i];
		i ++;
		j ++;
		}
	L35:
	{}
	l = tlibrary[i];
	slibrary[j] = l;
	i ++;
	j ++;
	if(l != 255) goto L35;

	L36:
	{}
	l = tlibrary[i];
	slibrary[j] = l;
	i ++;
	j ++;
	if(l != 65535) goto L36;
	while(tlibrary[i] != 65535)
		{
		for(j1=1;j1<=6;j1++)
			{
			slibrary[j] = tlibrary[i];
			i ++;
			j ++;
			}
		L40:
		{}
		l = tlibrary[i];
		slibrary[j] = l;
		i ++;
		j ++;
		if(l != 255) goto L40;
		}
	slibrary[j] = 65535;
	i ++;
	j ++;
	while(tlibrary[i] != 65535)
		{
		for(j1=1;j1<=6;j1++)
			{
			slibrary[j] = tlibrary[i];
			i ++;
			j ++;
			}
		}

	slibrary[j] = 65535;
	i ++;
	j ++;
	while(tlibrary[i] != 65535)
		{
		for(j1=1;j1<=10;j1++)
			{
			slibrary[j] = tlibrary[i];
			i ++;
			j ++;
			}
		L49:
		{}
		l = tlibrary[i];
		slibrary[j] = l;
		i ++;
		j ++;
		if(l != 255) goto L49;
		}

	slibrary[j] = 65535;
	i ++;
	j ++;
	while(tlibrary[i] != 65535)
		{
		for(j1=1;j1<=1;j1++)
			{
			slibrary[j] = tlibrary[i];
			i ++;
			j ++;
			}
		}
	slibrary[j] = 65535;
	i ++;
	j ++;
	while(tlibrary[i] != 65535)
		{
		for(j1=1;j1<=3;j1++)
			{
			slibrary[j] = tlibrary[i];
			i ++;
			j ++;
			}
		}
	slibrary[j] = 65535;
	i ++;
	j ++;
	l = tlibrary[i];
	slibrary[j] = l;
	i ++;
	j ++;
	if(l != 65534) goto L32;

	
	slibrary[j] = 65535;

	/* Update all symbol pins now they have moved */
	i = 1;
	// Schematics may have moved, so each symbol is matched by name to its schematic (the name is
	// at +12 in the symbol and +8 in the schematic). Each block's reference type at +8 is then
	// copied from word +5 of the matching schematic block.
	while(symboldata[i] != 65535)
		{
		l = i;
		j = 1;
		L60:
		{}
		j1 = j;
		i = l+12;
		j += 8;
		for(;;)
			{
			j2 = symboldata[i];
			if(j2 == 255) goto L62;
			if(j2 != slibrary[j]) break;
			i ++;
			j ++;
			}
		L61:
		{}
		j = fulldioverschem(j1);
		goto L60;

		L62:
		{}
		// The match must end at 255 on both sides, so a name that is only a prefix of another does
		// not match.
		if(slibrary[j] != 255) goto L61;
		j = j1;
		i = l;

		L63:
		{}
		symboldata[i+8] = slibrary[j+5];
		j = dioversubschem(j);
		i = dioversubsymbol(i);
		if(symboldata[i-1] != 65534) goto L63;
		}
	// Reached after the first library is applied, so the remaining files are not read.
	goto L65;
	}
	MessageBox.Show("Cant find symbol in any library.");
	goto L66;
	
L65:
{}
lineuptracks();
redraw();
MessageBox.Show("Symbol updated OK.");
	
L9999:
{}
L66:
{}
this.Focus();
}

/// <summary>
/// Returns to mode 0 without a redraw by clearing the origin, hatching, status strings and block
/// box; does nothing if mode is already 0.
/// </summary>
void changefunction0noredraw()
	{
	if(mode == 0) return;
	originx = 0;
	originy = 0;
	unhatchtracks();
	unhatchtexts();
	unhatchsymbols();
	statusbar1str = "";
	statusbar2str = "";
	blockboxonq = 0;
	mode = 0;
	}
/// <summary>
/// Counts pin connections on the net named by currname. For each track whose 16 name words equal
/// currname, every point with bit 256 in word +3 adds one; two such tracks with 3 and 2 of these
/// points give 5.
/// </summary>
int no_of_connpoints()
{
int j, k, l, i;

i = 1;
l = 0;
L0:
{}
if(trackdata[i] == 65535) goto L1;
j = i;
k = 0;
L3:
{}
if(k > 15) goto L4;
if((ushort)trackdata[j] != currname[k]) goto L5;
j ++;
k ++;
goto L3;

L4:
{}
/* currname matches net name, now count the pins that are on this track */
j = i + 16;
L6:
{}
if(trackdata[j] == 65534) goto L5;
if((trackdata[j+3] & 256) != 0) l ++;
j += 9;
goto L6;


L5:
{}
// Whether or not the name matched, i skips the name and all 9-word points to the word after 65534,
// which is the next track.
i += 16;
L30:
{}
if(trackdata[i] != 65534) goto L52;
i ++;
goto L0;

L52:
{}
i += 9;
goto L30;
/* i now points to next track */

L1:
{}
return l;
}

/// <summary>
/// Checks each pin of a placed symbol. For each block from lastbx and the matching schematic block
/// from lastschemdi, each pin is moved into board coordinates and passed to scancheck. A 0 from
/// scancheck centres and zooms on the pin and shows Form6; if that dialog returns dr 0 the scan
/// stops and returns 1, otherwise 0 is returned after the last block.
/// </summary>
int scansymbol(int lastbx, int lastschemdi)
{
int l, k1, l1, l2, l3, l4,l5, l6, l7, l8, l9, l10;
l9 = lastbx;
L10:
{}
l = l9;

k1 = symboldata[l];
l1 = symboldata[l+1];
l2 = symboldata[l+2] & 3;
l3 = symboldata[l+2] & 8;
l4 = symboldata[l+2] & 16;
l = lastschemdi;
// The first two header words of the schematic block are its origin, which is subtracted from each
// pin.
l5 = slibrary[l];
l6 = slibrary[l+1];
l = lastschemdi + 8;
l = slibrarypast255(l);
/* l now points to the start of schematic tracks */

l = scandrawsymboltracks(l);
l = scandrawsymboltext(l);
/* l now points to pins */

while(slibrary[l] != 65535) l += 6;
l ++;


L3:
{}
while(slibrary[l] != 65535)
	{

	tx1 = slibrary[l];
	ty1 = slibrary[l+1];
	/* tx1, ty1 are x,y position of start of pin in schematic coords */
	tx1 -= l5;
	ty1 -= l6;
	if(l3 != 0) tx1 = -tx1;
	if(l4 != 0) ty1 = -ty1;
	orgx = 0;
	orgy = 0;
	angle = l2;
	funcanglety1tx1();
	/* tx1, ty1 are start of pin in pcb coords relative to symbol origin */
	tx1 += k1;
	ty1 += l1;
	if(scancheck(tx1, ty1) == 0)
		{

		middlex = tx1;
		// The pin becomes the origin, the view centre is offset 250 in y from it, and zoom is set
		// to 2 before the dialog opens.
		middley = ty1 + 250;
		originx = tx1;
		originy = ty1;
		zoom = 2;
		redraw();

		Form6 f = new Form6();
		f.StartPosition = FormStartPosition.Manual;
		f.Left = 0;
		f.Top = 0;
		f.ShowDialog();
		if(f.dr == 0) goto L9995;
		}
	l += 10;
	l = slibrarypast255(l);
	goto L3;
	}

l9 = dioversubsymbol(l9);
// Both indexes advance one block in step; a 65534 before the new schematic block means the last
// block has been checked.
lastschemdi = dioversubschem(lastschemdi);
l = lastschemdi;
if(slibrary[l-1] != 65534) goto L10;

return 0;


L9995:
{}
return 1;

}
	}
}
