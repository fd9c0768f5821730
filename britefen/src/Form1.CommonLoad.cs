/*
 * Loads a board from its .pcb and .pour files, saves and restores display and autoroute settings,
 * and handles the track, text, symbol, block and clear commands. Every list in symboldata,
 * trackdata, textdata, pourdata, slibrary and tlibrary starts at index 1 and ends at a 65535 word;
 * the walker methods step over variable-length records by skipping 255-terminated strings. After
 * loading, lineuptracks calls getrefpindxcx, which calls znetonesymbol, which calls
 * schem_name_existq, to move each pin-connected track point onto its symbol's pin. These helpers
 * pass values through shared fields such as lastbx, lastschemdi, ref2type, ref2number, pin2number,
 * tx1 and ty1, so each caller must set those fields before the call. The menu handlers call
 * changefunction0 first, then set mode and the status bar prompt.
 */
namespace britefen {
	public partial class Form1 : System.Windows.Forms.Form {
		/// <summary>
		/// Scales ax by thistextsize/200, raising thistextsize to at least 8 first; for example
		/// thistextsize 20 and ax 100 give 2000/200 = 10. The integer division truncates.
		/// </summary>
		private int divsize(int ax) {
			if(thistextsize < 8) thistextsize=8;
			ax=thistextsize * ax;
			return ax / 200;
		}
		/// <summary>
		/// Same scaling as divsize, but uses and clamps zthistextsize.
		/// </summary>
		private int zdivsize(int ax) {
			if(zthistextsize < 8) zthistextsize=8;
			ax=zthistextsize * ax;
			return ax / 200;
		}
		/// <summary>
		/// Walks the schematic library records looking for one whose name, stored schdefdatawidth
		/// words into the record and ended by 255, equals schemnamebuff. Returns 1 on a match and 0
		/// at the 65535 end mark. lastschemdi holds the start of the last record visited, so after
		/// a return of 1 it points at the matching record; callers read it from there.
		/// </summary>
		private int schem_name_existq( ) {
			int index=1;
			int stindex;
			string schemname;
			for(;;) {
				if(slibrary[index] == 65535) return 0;
				lastschemdi=index;
				stindex=index + schdefdatawidth;
				schemname="";
				while(slibrary[stindex] != 255) {
					schemname=schemname + ((char)slibrary[stindex]).ToString();
					stindex++;
				}
				if(schemnamebuff == schemname) return 1;
				index=fulldioverschem(index);
			}
		}
		/// <summary>
		/// Returns the start of the next tlibrary record, using the same layout walk as
		/// fulldioverschem.
		/// </summary>
		private int tfulldioverschem(int di) {
			di=di + schdefdatawidth;
			// Skips the record's 255-terminated name.
			di=tlibrarypast255(di);
			while(tlibrary[di] != 65535) {
				while(tlibrary[di] != reset0) di=di + 4;
				di++;
			}
			di++;
			while(tlibrary[di] != 65535) {
				di=di + 6;
				di=tlibrarypast255(di);
			}
			di++;
			while(tlibrary[di] != 65535) di=di + 6;
			di++;
			while(tlibrary[di] != 65535) {
				di=di + 10;
				di=tlibrarypast255(di);
			}
			return di + 1;
		}
		/// <summary>
		/// Returns the index just past the next 255 word in tlibrary.
		/// </summary>
		private int tlibrarypast255(int di) {
			while(tlibrary[di] != 255) di++;
			return di + 1;
		}
		/// <summary>
		/// Returns the start of the next slibrary record. After the fixed header and the name, four
		/// sections follow, each ended by 65535: runs of 4-word entries each ended by a reset0
		/// word; 6-word entries each followed by a 255-terminated string; plain 6-word entries; and
		/// 10-word pin entries each followed by a 255-terminated string.
		/// </summary>
		private int fulldioverschem(int di) {
			di=di + schdefdatawidth;
			di=slibrarypast255(di);
			while(slibrary[di] != 65535) {
				while(slibrary[di] != reset0) di=di + 4;
				di++;
			}
			di++;
			while(slibrary[di] != 65535) {
				di=di + 6;
				di=slibrarypast255(di);
			}
			di++;
			while(slibrary[di] != 65535) di=di + 6;
			di++;
			while(slibrary[di] != 65535) {
				di=di + 10;
				di=slibrarypast255(di);
			}
			// Steps past the final 65535 to the next record's first word.
			return di + 1;
		}
		/// <summary>
		/// A symbol record has 12 fixed words followed by two 255-terminated strings, its name and
		/// then its value.
		/// </summary>
		private int fulldioversymbol(int di) {
			di=di + 12;
			return twicesymboldatapast255(di);
		}
		private int twicesymboldatapast255(int ebx) {
			while(symboldata[ebx] != 255) ebx++;
			ebx++;
			while(symboldata[ebx] != 255) ebx++;
			return ebx + 1;
		}
		/// <summary>
		/// Finds the board position of pin pin2number on the symbol at lastbx and stores it in
		/// refpindx (X) and refpincx (Y). The symbol's name selects its schematic library record;
		/// the pin's offset from that record's origin is mirrored if the symbol is flipped, turned
		/// by the symbol's angle, then added to the symbol's position. Returns 0 if the record has
		/// no such pin.
		/// </summary>
		private int znetonesymbol( ) {
			int di;
			di=lastbx + 12;
			schemnamebuff="";
			while(symboldata[di] != 255) {
				schemnamebuff=schemnamebuff + ((char)symboldata[di]).ToString();
				di++;
			}
			if(schem_name_existq() == 0) {
				// When no record matches, a message is shown and application exit is requested.
				System.Windows.Forms.MessageBox.Show("Fatal error reading internal library.","znetonesymbol.");
				System.Windows.Forms.Application.Exit();
			}
			di=lastbx;
			SYMBOLSTARTX=symboldata[di];
			SYMBOLSTARTY=symboldata[di + 1];
			SYMBOLANGLE=symboldata[di + 10];
			SYMBOLFLIPPEDq=0;
			// The set11 bit in the flags word marks a flipped symbol; symbolinfo reads the same
			// bit.
			if((symboldata[di + 2] & set11) != 0) SYMBOLFLIPPEDq=1;
			di=lastschemdi;
			SCHEMSTARTX=slibrary[di];
			SCHEMSTARTy=slibrary[di + 1];
			di=di + schdefdatawidth;
			// Skips the name and the first three sections to reach the 10-word pin entries; word 6
			// of each entry holds the pin number.
			di=slibrarypast255(di);
			while(slibrary[di] != 65535) {
				while(slibrary[di] != reset0) di=di + 4;
				di++;
			}
			di++;
			while(slibrary[di] != 65535) {
				di=di + 6;
				di=slibrarypast255(di);
			}
			di++;
			while(slibrary[di] != 65535) di=di + 6;
			di++;
			for(;;) {
				if(slibrary[di] == 65535) return 0;
				if(pin2number == slibrary[di + 6]) break;
				di=di + 10;
				di=slibrarypast255(di);
			}
			// For example, a pin at library X 120 with a record origin at X 100 gives tx1 = 20, or
			// -20 if the symbol is flipped.
			tx1=slibrary[di] - SCHEMSTARTX;
			if(SYMBOLFLIPPEDq != 0) tx1=-tx1;
			ty1=slibrary[di + 1] - SCHEMSTARTy;
			angle=SYMBOLANGLE;
			// Rotation is done about (0,0), so the offset is turned before the symbol position is
			// added.
			orgx=0;
			orgy=0;
			textcharrotatetx1ty1(angle);
			refpindx=tx1 + SYMBOLSTARTX;
			refpincx=ty1 + SYMBOLSTARTY;
			return 1;
		}
		/// <summary>
		/// Returns the index just past the next 255 word in slibrary.
		/// </summary>
		private int slibrarypast255(int di) {
			while(slibrary[di] != 255) di++;
			return di + 1;
		}
		/// <summary>
		/// Turns (tx1,ty1) about (0,0) by angle quarter turns, using only the low two bits of
		/// angle. Angle 1 maps (x,y) to (-y,x), angle 2 to (-x,-y), and angle 3 to (y,-x); for
		/// example, (3,1) at angle 1 becomes (-1,3).
		/// </summary>
		private void simplefuncanglety1tx1( ) {
			angle &= 3;
			int temp;
			if(angle == 1) {
				temp=tx1;
				tx1=ty1;
				ty1=temp;
				tx1=-tx1;
			}
			if(angle == 2) {
				tx1=-tx1;
				ty1=-ty1;
			}
			if(angle == 3) {
				tx1=-tx1;
				temp=tx1;
				tx1=ty1;
				ty1=temp;
			}
		}
		/// <summary>
		/// Turns (tx1,ty1) about (orgx,orgy) by the same quarter-turn mapping as
		/// simplefuncanglety1tx1, applied to the offset from the origin. Example at angle 1 with
		/// origin (10,10): point (12,10) has offset (2,0), which becomes (0,2), giving (10,12).
		/// </summary>
		private void funcanglety1tx1( ) {
			angle &= 3;
			if(angle == 0) return;
			int temp;
			if(angle == 1) {
				tx1=tx1 - orgx;
				tx1=tx1 + orgy;
				temp=ty1;
				ty1=tx1;
				tx1=temp;
				tx1=tx1 - orgy;
				tx1=-tx1;
				tx1=tx1 + orgx;
			} else if(angle == 2) {
				tx1=tx1 - orgx;
				tx1=-tx1;
				tx1=tx1 + orgx;
				ty1=ty1 - orgy;
				ty1=-ty1;
				ty1=ty1 + orgy;
			} else if(angle == 3) {
				tx1=tx1 - orgx;
				tx1=-tx1;
				tx1=tx1 + orgy;
				temp=ty1;
				ty1=tx1;
				tx1=temp;
				tx1=tx1 - orgy;
				tx1=tx1 + orgx;
			}
		}
		/// <summary>
		/// Same rotation as funcanglety1tx1, applied to tx2 and ty2.
		/// </summary>
		private void funcanglety2tx2( ) {
			angle &= 3;
			if(angle == 0) return;
			int temp;
			if(angle == 1) {
				tx2=tx2 - orgx;
				tx2=tx2 + orgy;
				temp=ty2;
				ty2=tx2;
				tx2=temp;
				tx2=tx2 - orgy;
				tx2=-tx2;
				tx2=tx2 + orgx;
			} else if(angle == 2) {
				tx2=tx2 - orgx;
				tx2=-tx2;
				tx2=tx2 + orgx;
				ty2=ty2 - orgy;
				ty2=-ty2;
				ty2=ty2 + orgy;
			} else if(angle == 3) {
				tx2=tx2 - orgx;
				tx2=-tx2;
				tx2=tx2 + orgy;
				temp=ty2;
				ty2=tx2;
				tx2=temp;
				tx2=tx2 - orgy;
				tx2=tx2 + orgx;
			}
		}
		/// <summary>
		/// Resets the board to empty by writing 65535 into word 1 of each list, then restores
		/// default view and editing settings.
		/// </summary>
		private void clearlot( ) {
			gridonq=1;
			middlex=set15;
			middley=set15;
			trackdata[1]=65535;
			textdata[1]=65535;
			symboldata[1]=65535;
			pourdata[1]=65535;
			slibrary[1]=65535;
			tlibrary[1]=65535;
			trackmaxadd=0;
			// These values overwrite the set15 values assigned just above.
			middlex=MIDDLELIMIT;
			middley=MIDDLELIMIT;
			originx=0;
			originy=0;
			schemnamebuff="";
			schematicfname="";
			zoom=9;
			// Every power plane net name, from index 0 through alllayerkm2 inclusive, becomes
			// "GND" padded with spaces to 16 characters.
			for(int index=0;index <= alllayerkm2;index++) {
				string padded="GND";
				while(padded.Length != 16) padded=padded + " ";
				powerplanenets[index]=padded;
			}
			ppwidth=mode_movevalue;
			tracksenabled=1;
			textenabled=1;
			padsenabled=1;
			symbolsenabled=1;
			symboltextenabled=1;
			pinnameenabled=1;
			pinnumberenabled=1;
			pinsenabled=1;
			componentrefenabled=1;
			displayroutingenabled=0;
			layersenabled0=0xffffffffffffffff;
			layersenabled1=0xffffffffffffffff;
			gridonq=1;
			placewidth=100;
			snapmode=6;
			gridon=1;
			fixangle=2;
			NO_AUTOROUTELAYERS=2;
			autorouteresolution=0;
			MINIMISEVIASq=0;
			allclearance=mode_repeattrack;
			displaystartlayer=1;
			AUTOROUTEPASSES=1;
			symboltracksenabled=1;
			symbolpadsenabled=1;
			reloriginx=LOWERLIMIT;
			reloriginy=LOWERLIMIT;
			imp_metric=0;
			AUTOROUTEWIDTH=75;
			abs_rel=1;
		}
		/// <summary>
		/// Writes the current settings to the schematicfname file after ChangeFileExt(".pcbendef"),
		/// overwriting any existing file. The field order must match what loaddeflt reads: ten
		/// 32-bit values, the two 64-bit layer masks, then eighteen more 32-bit values. Adding,
		/// removing or reordering a field breaks files saved earlier.
		/// </summary>
		private void savedeflt( ) {
			// fixangle is set to 2 before writing, so the saved value is always 2.
			fixangle=2;
			ChangeFileExt(".pcbendef");
			System.IO.FileStream fs1=new System.IO.FileStream(schematicfname,System.IO.FileMode.Create,System.IO.FileAccess.Write);
			System.IO.BinaryWriter w1=new System.IO.BinaryWriter(fs1);
			w1.Write(tracksenabled);
			w1.Write(textenabled);
			w1.Write(padsenabled);
			w1.Write(symbolsenabled);
			w1.Write(symboltextenabled);
			w1.Write(pinnameenabled);
			w1.Write(pinnumberenabled);
			w1.Write(pinsenabled);
			w1.Write(componentrefenabled);
			w1.Write(displayroutingenabled);
			w1.Write(layersenabled0);
			w1.Write(layersenabled1);
			w1.Write(gridonq);
			w1.Write(placewidth);
			w1.Write(snapmode);
			w1.Write(gridon);
			w1.Write(fixangle);
			w1.Write(NO_AUTOROUTELAYERS);
			w1.Write(autorouteresolution);
			w1.Write(MINIMISEVIASq);
			w1.Write(allclearance);
			w1.Write(displaystartlayer);
			w1.Write(AUTOROUTEPASSES);
			w1.Write(symboltracksenabled);
			w1.Write(symbolpadsenabled);
			w1.Write(reloriginx);
			w1.Write(reloriginy);
			w1.Write(imp_metric);
			w1.Write(AUTOROUTEWIDTH);
			w1.Write(abs_rel);
			w1.Close();
			fs1.Close();
		}
		/// <summary>
		/// Reads 104 16-bit words from drivestring + reffname. It splits each word into its low 8
		/// bits and its value divided by set8 masked to 8 bits, filling reftypes[0..207]. Other
		/// code reads these as 26 slots of 8 words, each holding a 255-terminated reference-type
		/// name.
		/// </summary>
		private int loadref( ) {
			int di,ax;
			if(System.IO.File.Exists(drivestring + reffname) == false) {
				System.Windows.Forms.MessageBox.Show("Reference file missing");
				System.Windows.Forms.Application.Exit();
			}
			System.IO.FileStream fs=new System.IO.FileStream(drivestring+reffname,System.IO.FileMode.Open,System.IO.FileAccess.Read);
			System.IO.BinaryReader r1=new System.IO.BinaryReader(fs);
			di=0;
			while(di <= 103) {
				ax=(ushort)r1.ReadInt16();
				reftypes[di*2]=ax & 255;
				reftypes[di*2 + 1]=(ax / set8) & 255;
				di++;
			}
			r1.Close();
			fs.Close();
			return 1;
		}
		/// <summary>
		/// Sets every setting to its default, then overrides them from the .pcbendef file if it
		/// exists. Returns 1 when the file is absent and the defaults stay, and 0 after reading.
		/// The reads must follow the order and widths written by savedeflt.
		/// </summary>
		private int loaddeflt( ) {
			tracksenabled=1;
			textenabled=1;
			padsenabled=1;
			symbolsenabled=1;
			symboltextenabled=1;
			pinnameenabled=1;
			pinnumberenabled=1;
			pinsenabled=1;
			componentrefenabled=1;
			displayroutingenabled=0;
			layersenabled0=0xffffffffffffffff;
			layersenabled1=0xffffffffffffffff;
			gridonq=1;
			placewidth=100;
			snapmode=6;
			gridon=1;
			fixangle=2;
			NO_AUTOROUTELAYERS=2;
			autorouteresolution=0;
			MINIMISEVIASq=0;
			allclearance=15;
			displaystartlayer=1;
			AUTOROUTEPASSES=1;
			symboltracksenabled=1;
			symbolpadsenabled=1;
			reloriginx=LOWERLIMIT;
			reloriginy=LOWERLIMIT;
			imp_metric=0;
			AUTOROUTEWIDTH=20;
			abs_rel=1;
			ChangeFileExt(".pcbendef");
			if(System.IO.File.Exists(schematicfname) == false) return 1;
			System.IO.FileStream fs=new System.IO.FileStream(schematicfname,System.IO.FileMode.Open,System.IO.FileAccess.Read);
			System.IO.BinaryReader r1=new System.IO.BinaryReader(fs);
			tracksenabled=r1.ReadInt32();
			textenabled=r1.ReadInt32();
			padsenabled=r1.ReadInt32();
			symbolsenabled=r1.ReadInt32();
			symboltextenabled=r1.ReadInt32();
			pinnameenabled=r1.ReadInt32();
			pinnumberenabled=r1.ReadInt32();
			pinsenabled=r1.ReadInt32();
			componentrefenabled=r1.ReadInt32();
			displayroutingenabled=r1.ReadInt32();
			layersenabled0=r1.ReadUInt64();
			layersenabled1=r1.ReadUInt64();
			gridonq=r1.ReadInt32();
			placewidth=r1.ReadInt32();
			snapmode=r1.ReadInt32();
			gridon=r1.ReadInt32();
			fixangle=r1.ReadInt32();
			NO_AUTOROUTELAYERS=r1.ReadInt32();
			autorouteresolution=r1.ReadInt32();
			MINIMISEVIASq=r1.ReadInt32();
			allclearance=r1.ReadInt32();
			displaystartlayer=r1.ReadInt32();
			AUTOROUTEPASSES=r1.ReadInt32();
			symboltracksenabled=r1.ReadInt32();
			symbolpadsenabled=r1.ReadInt32();
			reloriginx=r1.ReadInt32();
			reloriginy=r1.ReadInt32();
			// Masking keeps imp_metric at 0 or 1, which realcoord and impmetric test.
			imp_metric=r1.ReadInt32() & 1;
			AUTOROUTEWIDTH=r1.ReadInt32();
			abs_rel=r1.ReadInt32();
			r1.Close();
			fs.Close();
			return 0;
		}
		/// <summary>
		/// Reads the .pcb file as six blocks. Each block starts with a 32-bit word count, stored as
		/// a low 16-bit word then a high one, followed by that many 16-bit words. The blocks fill
		/// symboldata, trackdata, (skipped), textdata, (skipped) and slibrary from index 1; the two
		/// skipped blocks are read and discarded so the stream stays aligned. No 65535 end mark is
		/// added here, so the list walkers depend on the words as stored.
		/// </summary>
		private void commonload( ) {
			ChangeFileExt(".pcb");
			// A missing file shows a message, requests exit and returns before any list is
			// touched.
			if(System.IO.File.Exists(schematicfname) == false) {
				System.Windows.Forms.MessageBox.Show(schematicfname + " File missing");
				System.Windows.Forms.Application.Exit();
				return;
			}
			System.IO.FileStream fs=new System.IO.FileStream(schematicfname,System.IO.FileMode.Open,System.IO.FileAccess.Read);
			System.IO.BinaryReader r1=new System.IO.BinaryReader(fs);
			int dx=(ushort)r1.ReadInt16();
			int num=dx;
			dx=(ushort)r1.ReadInt16();
			// For example, the words 5 and 1 give 5 + 1*65536 = 65541 words.
			num=num + dx * 65536;
			int index=1;
			while(index <= num) {
				dx=(ushort)r1.ReadInt16();
				symboldata[index]=dx;
				index++;
			}
			dx=(ushort)r1.ReadInt16();
			num=dx;
			dx=(ushort)r1.ReadInt16();
			num=num + dx * 65536;
			index=1;
			while(index <= num) {
				dx=(ushort)r1.ReadInt16();
				trackdata[index]=dx;
				index++;
			}
			dx=(ushort)r1.ReadInt16();
			num=dx;
			dx=(ushort)r1.ReadInt16();
			num=num + dx * 65536;
			index=1;
			while(index <= num) {
				dx=(ushort)r1.ReadInt16();
				index++;
			}
			dx=(ushort)r1.ReadInt16();
			num=dx;
			dx=(ushort)r1.ReadInt16();
			num=num + dx * 65536;
			index=1;
			while(index <= num) {
				dx=(ushort)r1.ReadInt16();
				textdata[index]=dx;
				index++;
			}
			dx=(ushort)r1.ReadInt16();
			num=dx;
			dx=(ushort)r1.ReadInt16();
			num=num + dx * 65536;
			index=1;
			while(index <= num) {
				dx=(ushort)r1.ReadInt16();
				index++;
			}
			dx=(ushort)r1.ReadInt16();
			num=dx;
			dx=(ushort)r1.ReadInt16();
			num=num + dx * 65536;
			index=1;
			while(index <= num) {
				dx=(ushort)r1.ReadInt16();
				slibrary[index]=dx;
				index++;
			}
			r1.Close();
			fs.Close();
			ChangeFileExt(".pour");
			// If the pour file is missing, the pour list is emptied rather than left with earlier
			// contents.
			if(System.IO.File.Exists(schematicfname) == false) {
				System.Windows.Forms.MessageBox.Show("Pour file missing");
				pourdata[1]=65535;
			} else {
				System.IO.FileStream pourfs=new System.IO.FileStream(schematicfname,System.IO.FileMode.Open,System.IO.FileAccess.Read);
				System.IO.BinaryReader pourr1=new System.IO.BinaryReader(pourfs);
				dx=(ushort)pourr1.ReadInt16();
				num=dx;
				dx=(ushort)pourr1.ReadInt16();
				num=num + dx * 65536;
				index=1;
				while(index <= num) {
					dx=(ushort)pourr1.ReadInt16();
					pourdata[index]=dx;
					index++;
				}
				pourr1.Close();
				pourfs.Close();
			}
			// The .pcb extension is restored so schematicfname names the board file again.
			ChangeFileExt(".pcb");
			removeduplicatessymbols();
			// Moves each pin-connected track point onto the current position of its pin.
			lineuptracks();
			numberofitems=0;
		}
		/// <summary>
		/// Each track is a 16-word header followed by 9-word segments; the run ends at a reset0
		/// word, which the final index++ skips. For a segment whose word 3 has the set8 bit set,
		/// word 3's low 8 bits, word 4 and word 5 give the reference type, reference number and pin
		/// number, and words 0 and 1 are replaced with that pin's position.
		/// </summary>
		private void lineuptracks( ) {
			int index=1;
			while(trackdata[index] != 65535) {
				index=index + 16;
				for(;;) {
					if((trackdata[index + 3] & set8) == 0) {
					} else {
						ref2type=trackdata[index + 3] & 255;
						ref2number=trackdata[index + 4];
						pin2number=trackdata[index + 5];
						if(getrefpindxcx() != 0) {
							trackdata[index]=refpindx;
							trackdata[index + 1]=refpincx;
						} else {
							// If the symbol or pin cannot be found, the connection bit is cleared
							// so the segment becomes a free end.
							trackdata[index + 3] = trackdata[index + 3] & reset8;
						}
					}
					index=index + 9;
					if(trackdata[index] == reset0) break;
				}
				index++;
			}
		}
		/// <summary>
		/// Finds the first symbol whose word 8 equals ref2type and word 7 equals ref2number,
		/// records it in lastbx, and lets znetonesymbol compute refpindx and refpincx. Returns 0 if
		/// no such symbol or pin exists.
		/// </summary>
		private int getrefpindxcx( ) {
			int nextdi=1;
			for(;;) {
				if(symboldata[nextdi] == 65535) return 0;
				if(ref2type != symboldata[nextdi + 8]) {
				} else if(ref2number == symboldata[nextdi + 7]) break;
				nextdi=fulldioversymbol(nextdi);
			}
			lastbx=nextdi;
			if(znetonesymbol() == 0) return 0;
			return 1;
		}
		/// <summary>
		/// Starts track edit mode, or reports that there are no tracks. mode is saved before
		/// changefunction0 so the earlier mode can be tested: from mode 3 the search uses
		/// mode_findedittrack2, otherwise mode 10.
		/// </summary>
		private void f1edittrackclick(object sender,System.EventArgs e) {
			if(trackdata[1] == 65535) {
				System.Windows.Forms.MessageBox.Show("No Track to Edit !","Edit track");
				if(mode != 0) changefunction0();
				this.Focus();
				return;
			}
			int tempmode=mode;
			changefunction0();
			if(tempmode == 3) {
				mode=mode_findedittrack2;
			} else {
				mode=10;
			}
			statusbar1str="Move cursor to track to edit then press left mouse button.";
			sb1update();
		}
		private void f2newtrackclick(object sender,System.EventArgs e) {
			changefunction0();
			// Asks mmu whether the track list has room for mode_keyreader more words before
			// entering new-track mode 1.
			if(mmu(mode_keyreader,1) != 1) {
				System.Windows.Forms.MessageBox.Show("No room for New Track","New Track.");
				return;
			}
			mode=1;
			statusbar1str="Move cursor to start position for new track then click left mouse button.";
			sb1update();
		}
		/// <summary>
		/// Checks whether room more words fit in the list chosen by rtype: 1 tracks, 5 text, 6
		/// symbols, 7 schematic library, 8 pours. It finds the end mark and adds room plus a
		/// margin: 1 for tracks, 10 for the others. Returns 1 if the total is within the limit
		/// (750000, or 1000000 for pours) and 0 if not. Example: track end at 749990 with room 20
		/// gives 750011, so 0. Any other rtype shows an error, requests exit and returns 2.
		/// </summary>
		private int mmu(int room,int rtype) {
			int answer;
			int mmuexit=1;
			if(rtype == 1) {
				answer=track65535();
				answer=answer + 1 + room;
				if(answer > 750000) mmuexit=0;
			} else if(rtype == 5) {
				answer=1;
				// Text records are 6 words followed by a 255-terminated string.
				while(textdata[answer] != 65535) {
					answer=answer + 6;
					answer=textdatapast255(answer);
				}
				answer=answer + room + 10;
				if(answer > 750000) mmuexit=0;
			} else if(rtype == 7) {
				answer=1;
				while(slibrary[answer] != 65535) answer=fulldioverschem(answer);
				answer=answer + room + 10;
				if(answer > 750000) mmuexit=0;
			} else if(rtype == 6) {
				answer=1;
				while(symboldata[answer] != 65535) answer=fulldioversymbol(answer);
				answer=answer + room + 10;
				if(answer > 750000) mmuexit=0;
			} else if(rtype == 8) {
				answer=1;
				while(pourdata[answer] != 65535) answer=answer + 21;
				answer=answer + room + 10;
				if(answer > 1000000) mmuexit=0;
			} else {
				System.Windows.Forms.MessageBox.Show("Fatal error at mmu","MMU");
				System.Windows.Forms.Application.Exit();
				mmuexit=2;
			}
			return mmuexit;
		}
		/// <summary>
		/// Returns the index of the 65535 word that ends trackdata. Each track takes the 16-word
		/// header plus its first segment, then further 9-word segments until reset0, then that
		/// reset0 word; a track therefore always has at least one segment.
		/// </summary>
		private int track65535( ) {
			int answer;
			answer=1;
			while(trackdata[answer] != 65535) {
				answer=answer + 16 + 9;
				while(trackdata[answer] != reset0) answer=answer + 9;
				answer++;
			}
			return answer;
		}
		private void f3edittextclick(object sender,System.EventArgs e) {
			changefunction0();
			if(textdata[1] == 65535) {
				System.Windows.Forms.MessageBox.Show("No text to edit.","Edit Text");
				this.Focus();
				return;
			}
			mode=mode_findtext;
			statusbar1str="Move cursor to text to edit then click left mouse button.";
			sb1update();
		}
		private void f4newtextclick(object sender,System.EventArgs e) {
			changefunction0();
			statusbar1str="Move cursor to position for new text then click left mouse button.";
			mode=26;
			sb1update();
		}
		private void f5editsymbolclick(object sender,System.EventArgs e) {
			// If a symbol is already being edited, the no-redraw variant is used.
			if(mode == mode_editsymbol) changefunction0noredraw(); else changefunction0();
			if(symboldata[1] == 65535) {
				System.Windows.Forms.MessageBox.Show("No symbol to edit.","Edit Symbol.");
				this.Focus();
				return;
			}
			statusbar1str="Move cursor to symbol to edit then click left mouse button.";
			mode=mode_findsymbol;
			sb1update();
		}
		private void f6newsymbolclick(object sender,System.EventArgs e) {
			changefunction0();
			statusbar1str="Move cursor to position for new symbol then click left mouse button.";
			mode=40;
			sb1update();
		}
		/// <summary>
		/// Shows Form8 with the 26 reference-type names and a number box, then selects the symbol
		/// with that type and number. The dialog is shown again after an invalid number or when no
		/// type is selected. A dr of 0 cancels. On success the view is centred on the symbol at
		/// zoom 4 and symbol edit mode starts.
		/// </summary>
		private void locatesymbolclick(object sender,System.EventArgs e) {
			changefunction0();
			int bigx=0;
			int lc;
			int temp11;
			for(;;) {
				Form8 locform=new Form8();
				locform.textBox1.Text="1";
				locform.textBox1.Focus();
				locform.textBox1.Select();
				bigx=0;
				lc=1;
				while(lc <= 26) {
					string temp="";
					int ebp=bigx;
					while(reftypes[ebp] != 255) {
						temp=temp + ((char)reftypes[ebp]).ToString();
						ebp++;
					}
					// Names sit in 8-word slots, so slot n starts at n*8.
					bigx=bigx + 8;
					locform.listBox1.Items.Add(temp);
					lc++;
				}
				locform.listBox1.SelectedIndex=0;
				locform.ShowDialog();
				if(locform.dr == 0) return;
				try {
					bigx=System.Convert.ToInt32(locform.textBox1.Text);
				} catch {
					System.Windows.Forms.MessageBox.Show("Bad number.");
					continue;
				}
				temp11=locform.listBox1.SelectedIndex;
				if(temp11 >= 0) break;
				System.Windows.Forms.MessageBox.Show("You must select a reference type.");
			}
			lc=1;
			while(symboldata[lc] != 65535) {
				// The list index is compared directly with the symbol's type word, so list order
				// must match the reftypes slot order.
				if(temp11 == symboldata[lc+8] && symboldata[lc+7] == bigx) {
					symbolmaxadd=lc;
					mode=mode_editsymbol;
					middlex=symboldata[lc];
					middley=symboldata[lc+1];
					symboloriginxy();
					statusbar1str="Edit Symbol";
					symbolinfo();
					zoom=4;
					redraw();
					return;
				}
				lc=fulldioversymbol(lc);
			}
			System.Windows.Forms.MessageBox.Show("Cant find component.","Locate component.");
		}
		private void symboloriginxy( ) {
			originx=symboldata[symbolmaxadd];
			originy=symboldata[symbolmaxadd + 1];
		}
		/// <summary>
		/// Builds status bar 2 text for the symbol at symbolmaxadd: angle, reference type name and
		/// number, name, value, the movable bit (4 in the flags word), pin/pad layer override (word
		/// 9, 0 meaning none), flipped bit, and position.
		/// </summary>
		private void symbolinfo( ) {
			int dx;
			string temp="";
			dx=symbolmaxadd;
			int angl=symboldata[dx + 10];
			temp=temp + "Angle=" + System.Convert.ToString(angl) + " ";
			dx=symbolmaxadd;
			int dy=symboldata[dx + 8];
			dy *= 8;
			while(reftypes[dy] != 255) {
				temp=temp + ((char)reftypes[dy]).ToString();
				dy++;
			}
			dx=symbolmaxadd;
			temp=temp + System.Convert.ToString(symboldata[dx + 7]);
			temp=temp + " ";
			dx=symbolmaxadd + 12;
			temp=temp + " Name=";
			while(symboldata[dx] != 255) {
				temp=temp + ((char)symboldata[dx]).ToString();
				dx++;
			}
			temp=temp + " ";
			dx=symbolmaxadd + 12;
			// The value string starts right after the name's 255 terminator.
			dx=symboldatapast255(dx);
			temp=temp + " Value=";
			while(symboldata[dx] != 255) {
				temp=temp + ((char)symboldata[dx]).ToString();
				dx++;
			}
			temp=temp + " ";
			temp=temp + " ";
			if((symboldata[symbolmaxadd+2] & 4) != 0) temp=temp + "unmovable "; else temp=temp + "movable ";
			dy=symboldata[symbolmaxadd+9];
			if(dy == 0) temp=temp + " No pin/pad layer over-ride. "; else temp=temp + " Pin/pad layer over-ride=" + System.Convert.ToString(dy) + " ";
			if((symboldata[symbolmaxadd+2] & set11) != 0) temp=temp + "Flipped ";
			realcoord(symboldata[symbolmaxadd]);
			temp=temp + "X=" + globaltextstring + " ";
			realcoord(symboldata[symbolmaxadd+1]);
			temp=temp + "Y=" + globaltextstring + " ";
			statusbar2str=temp;
		}
		private int symboldatapast255(int ebx) {
			while(symboldata[ebx] != 255) ebx++;
			return ebx + 1;
		}
		/// <summary>
		/// Formats coordinate xx into globaltextstring with three decimals and a unit. In absolute
		/// mode it is measured from LOWERLIMIT; in relative mode from reloriginx, which is also
		/// used for Y. For example, with imp_metric 0 an offset of 1000 becomes 25400 and prints
		/// "25.400mm ".
		/// </summary>
		private void realcoord(int xx) {
			globaltextstring="";
			if(abs_rel != 0) {
				xx=impmetric(xx - LOWERLIMIT);
				globaltextstring=globaltextstring + System.Convert.ToString(xx / 1000) + ".";
				xx=(xx % 1000)+ 0;
				// Pads the fraction to three digits, so 5 prints as "005".
				if(xx > -1 && xx < 10) globaltextstring=globaltextstring + "00";
				if(xx > 9 && xx < 100) globaltextstring=globaltextstring + "0";
				globaltextstring=globaltextstring + System.Convert.ToString(xx);
				if(imp_metric == 0) globaltextstring=globaltextstring + "mm "; else globaltextstring=globaltextstring + "in ";
			}
			if(abs_rel == 0) {
				xx=impmetric(xx - reloriginx);
				// Integer division truncates toward zero, so -500/1000 is 0. The sign is added
				// explicitly for values between -1000 and 0, giving "-0.500"; for -1500,
				// -1500/1000 already gives "-1".
				globaltextstring=globaltextstring + ((xx < 0 && xx > -1000) ? "-" : "") + System.Convert.ToString(xx / 1000) + ".";
				// The fraction is taken from the absolute value so it has no minus sign.
				xx=abs(xx);
				xx=(xx % 1000)+ 0;
				if(xx > -1 && xx < 10) globaltextstring=globaltextstring + "00";
				if(xx > 9 && xx < 100) globaltextstring=globaltextstring + "0";
				globaltextstring=globaltextstring + System.Convert.ToString(xx);
				if(imp_metric == 0) globaltextstring=globaltextstring + "mm "; else globaltextstring=globaltextstring + "in ";
			}
		}
		/// <summary>
		/// With imp_metric 1 the value is returned unchanged; otherwise it is multiplied by 2.54,
		/// for example 100 gives 254.
		/// </summary>
		private int impmetric(int xx) {
			if(imp_metric == 1) return xx;
			return (xx*254) / 10;
		}
		private void blockmodeclick(object sender,System.EventArgs e) {
			changefunction0();
			mode=mode_blockmode1;
			statusbar1str="Move cursor to corner of block then press and release left mouse button.";
			sb1update();
		}
		/// <summary>
		/// Clears the board only if it holds tracks, text or symbols, and only after Form7 returns
		/// a nonzero dr.
		/// </summary>
		private void clearpcbclick(object sender,System.EventArgs e) {
			changefunction0();
			if(systemempty() != 1) {
				Form7 myform1=new Form7();
				myform1.ShowDialog();
				if(myform1.dr == 0) return;
				clearlot();
				resetcontrolz();
				redraw();
			}
		}
		/// <summary>
		/// Returns 1 only when the track, text and symbol lists are all empty; pours and library
		/// records are not checked.
		/// </summary>
		private int systemempty( ) {
			int answer=0;
			do {
				if(trackdata[1] != 65535) break;
				if(textdata[1] != 65535) break;
				if(symboldata[1] != 65535) break;
				answer=1;
			} while(false);
			return answer;
		}
		/// <summary>
		/// Finds the symbol matching ref2type and ref2number and returns the layer chosen for its
		/// pin pin2number. Reaching the end of the list shows an error and requests exit.
		/// </summary>
		private int getrefpinlayer( ) {
			int di=1;
			for(;;) {
				lastbx=di;
				if(symboldata[di] == 65535) {
					System.Windows.Forms.MessageBox.Show("Fatal error GETREFPINLAYER","");
					System.Windows.Forms.Application.Exit();
				}
				if(symboldata[di + 8] != ref2type) {
				} else if(symboldata[di + 7] == ref2number) break;
				di=fulldioversymbol(di);
			}
			return wznetonesymbol();
		}
		/// <summary>
		/// Looks up the symbol's library record by name and finds pin pin2number. The pin entry's
		/// word 2 (low 8 bits) and the symbol's word 9 override go to choosepinpadlayer, whose
		/// result is returned. Returns 65535 if the pin is absent.
		/// </summary>
		private int wznetonesymbol( ) {
			int answer,layers;
			int es=symboldata[lastbx + 9];
			int di=lastbx + 12;
			schemnamebuff="";
			while(symboldata[di] != 255) {
				schemnamebuff=schemnamebuff + ((char)symboldata[di]).ToString();
				di++;
			}
			if(schem_name_existq() == 0) {
				System.Windows.Forms.MessageBox.Show("Fatal error at WZNETONESYMBOL");
				System.Windows.Forms.Application.Exit();
			}
			di=lastschemdi + schdefdatawidth;
			di=netover(di);
			for(;;) {
				if(slibrary[di] == 65535) break;
				if(slibrary[di + 6] != pin2number) {
				} else {
					answer=slibrary[di + 2] & 255;
					layers=es;
					return choosepinpadlayer(answer,layers);
				}
				di=di + 10;
				di=slibrarypast255(di);
			}
			return 65535;
		}
		/// <summary>
		/// Given the index of a library record's name, skips the name and the first three sections
		/// and returns the index of the first pin entry.
		/// </summary>
		private int netover(int di) {
			di=slibrarypast255(di);
			while(slibrary[di] != 65535) {
				while(slibrary[di] != reset0) di=di + 4;
				di++;
			}
			di++;
			while(slibrary[di] != 65535) {
				di=di + 6;
				di=slibrarypast255(di);
			}
			di++;
			while(slibrary[di] != 65535) di=di + 6;
			return di + 1;
		}
		/// <summary>
		/// Loads the next-track settings (width, layer, resist bit, via sizes) from the segment
		/// after trackmaxadd. If that segment is the reset0 end word, it loads them from the
		/// segment at trackmaxadd instead.
		/// </summary>
		private void gettrackattributes( ) {
			int di=trackmaxadd + 9;
			if(trackdata[di] != reset0) {
				nexttrackwidth=trackdata[di + 6];
				nexttracklayer=trackdata[di + 2] & 255;
				nexttrackresist=trackdata[di + 2] & set9;
				nexttrackviainner=trackdata[di + 7];
				nexttrackviaouter=trackdata[di + 8];
			} else {
				nexttrackwidth=trackdata[di + 6 - 9];
				nexttracklayer=trackdata[di + 2 - 9] & 255;
				nexttrackresist=trackdata[di + 2 - 9] & set9;
				nexttrackviainner=trackdata[di + 7 - 9];
				nexttrackviaouter=trackdata[di + 8 - 9];
			}
		}
		private void gettextattributes( ) {
			int di=textmaxadd;
			nexttextlayer=textdata[di + 2] & 255;
			nexttextwidth=textdata[di + 5];
			nexttextangle=textdata[di + 4];
			nexttextsize=textdata[di + 3];
			nexttextflip=textdata[di + 2] & set11;
		}
		/// <summary>
		/// Angle is stored in quarter turns, so 1 shows as 90.
		/// </summary>
		private void textinfo( ) {
			string temp="";
			temp=temp + " Layer=" + System.Convert.ToString(nexttextlayer) + " ";
			temp=temp + " Width=" + realcoord3(nexttextwidth) + " ";
			temp=temp + "Angle=" + System.Convert.ToString(nexttextangle * 90) + " ";
			temp=temp + "Size=" + System.Convert.ToString(nexttextsize) + " ";
			if(nexttextflip != 0) temp=temp + "Flipped ";
			statusbar2str=temp;
		}
		private void settextoriginxy( ) {
			originx=textdata[textmaxadd];
			originy=textdata[textmaxadd + 1];
		}
		/// <summary>
		/// Builds status bar 2 text for the segment at trackmaxadd: net name from the 16-word
		/// header (spaces dropped), pin connection if any, and layer, width and resist. Those three
		/// come from the following segment, or from the nexttrack values when it is the end word.
		/// Via sizes come from the segment itself.
		/// </summary>
		private void trackinfo( ) {
			string temp;
			int ebp;
			int dx=startoftrack(trackmaxadd) - 16;
			temp="Netname=";
			int lc=1;
			while(lc <= 16) {
				if((ushort)trackdata[dx] != 32) temp=temp + ((char)trackdata[dx]).ToString();
				dx++;
				lc++;
			}
			temp=temp + " ";
			if((trackdata[trackmaxadd+3]&set8) != 0) {
				temp=temp + "Connected to ";
				ebp=trackdata[trackmaxadd+3]&255;
				ebp=ebp*8;
				while(reftypes[ebp] != 255) {
					temp=temp + ((char)reftypes[ebp]).ToString();
					ebp++;
				}
				temp=temp + System.Convert.ToString(trackdata[trackmaxadd+4]);
				temp=temp + " Pin";
				temp=temp + System.Convert.ToString(trackdata[trackmaxadd+5]);
			}
			dx=trackmaxadd;
			if(trackdata[dx + 9]==reset0) ebp=nexttracklayer; else ebp=trackdata[dx + 9 + 2]&255;
			temp=temp + " Layer=" + System.Convert.ToString(ebp) + " ";
			dx=trackmaxadd;
			if(trackdata[dx + 9]==reset0) ebp=nexttrackwidth; else ebp=trackdata[dx + 9 + 6];
			temp=temp + " Width=" + realcoord3(ebp);
			temp=temp + " Via outer=" + realcoord3(trackdata[dx + 8]) + " ";
			temp=temp + "Via inner=" + realcoord3(trackdata[dx + 7]) + " ";
			dx=trackmaxadd;
			if(trackdata[dx + 9]==reset0) ebp=nexttrackresist; else ebp=trackdata[dx + 9 + 2]&set9;
			// A nonzero set9 bit shows as Resist=OFF.
			ebp /= set9;
			if(ebp == 0) temp=temp + " Resist=ON"; else temp=temp + " Resist=OFF";
			statusbar2str=temp;
		}
		private void settrackoriginxy( ) {
			originx=trackdata[trackmaxadd];
			originy=trackdata[trackmaxadd + 1];
		}
		/// <summary>
		/// Walks back 9 words at a time to the track's first segment, the one whose word 2 equals
		/// reset1; the header lies 16 words before it.
		/// </summary>
		private int startoftrack(int zx) {
			while(trackdata[zx + 2] != reset1) zx=zx - 9;
			return zx;
		}
		/// <summary>
		/// Rounds each symbol's X and Y toward zero to a multiple of 100, for example 1234 becomes
		/// 1200, then re-snaps connected track points to the moved pins. copymaintozero is called
		/// before anything changes.
		/// </summary>
		private void alignsymbolsgridclick(object sender,System.EventArgs e) {
			changefunction0();
			copymaintozero();
			int index=1;
			while(symboldata[index] != 65535) {
				int temp=symboldata[index];
				temp /= 100;
				temp *= 100;
				symboldata[index]=temp;
				temp=symboldata[index + 1];
				temp /= 100;
				temp *= 100;
				symboldata[index + 1]=temp;
				index=fulldioversymbol(index);
			}
			lineuptracks();
			redraw();
		}
	}
}
