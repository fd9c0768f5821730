/*
 * Copies a selected block of symbols, tracks and text to a new position, places new symbols from a
 * schematic library, and keeps the word arrays symboldata, trackdata, textdata, slibrary and
 * tlibrary in their record layouts. Every walk starts at index 1 and stops at a 65535 word; new
 * records are written over that terminator, and a new 65535 is written after them. repeatblock
 * runs only after dummyrepeat has checked the field and the free space, and it ends by calling
 * lineuptracks, which moves attached track points onto the pins recorded in the pass before it.
 * Both library commands end with the same placement code, which builds a symbol from the
 * definition at lastschemdi.
 */
using System.Windows.Forms;
using System.IO;
using System;

namespace schemen52
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Copies every selected symbol, track and text by the offset from originx,originy to
		/// tracksx,tracksy and appends the copies to their arrays. Returns 0 on success and 1 when
		/// dummyrepeat refuses. Only the off-field case (dummyrepeat returns 0) shows a message
		/// here, because the no-room cases (return 2) have already shown theirs.
		/// </summary>
		int repeatblock (int tracksx, int tracksy)
		{
			int retval=0;


			int ebx,esi,temp1,temp2,temp3,temp4,di,ah,ecx;
			int ebp;
			int eax;

			eax=dummyrepeat(tracksx,tracksy);
			if (eax==0)
			{
				MessageBox.Show("Function out of range.", "Blockmode.");
				retval= 1;
				goto gtfo1;
			}
			if (eax!=1)
			{
				retval= 1;
				goto gtfo1;
			}
						
			//8492N
			//do the symbols first
			esi=1;							//no prelim header skip
			// Copies are appended to symboldata while this walk is still running, so the loop
			// reaches them later; it passes over them because their word 2 is masked with reset8
			// below, which leaves set8 clear.
			while (symboldata [esi]!=65535)
			{
				if ((symboldata[esi+2] & set8)==0) goto asave2492;
			//copy this symbol then move on
				//find out num of symbols
				ebx=1;
				while (symboldata[ebx]!=65535) ebx=fulldioversymbol(ebx);
				//save this in ebp
				ebp=ebx;
			//ebx=total symbols
			//now copy whole block
				temp2=esi;
				// The copy starts at the current 65535 terminator, so it overwrites that
				// terminator and a new one is written after the copy.
				temp3=ebp;
			// A subsymbol is 12 header words, two word strings each ended by 255, and one
			// separator word; a separator of reset0 marks the last subsymbol and ends the copy.
			L2:     temp1=1;
			while (temp1<=12)
			{
				symboldata[temp3] = symboldata[temp2];              //copy 12 words
				temp2 = temp2 + 1;											//not packed
				temp3 = temp3 + 1;											//not packed
				temp1 = temp1 + 1;
			}

			L5:     ah = symboldata[temp2];
			symboldata [temp3]=ah;
			temp2 = temp2 + 1;
			temp3 = temp3 + 1;   //as this is in the word structure
			if (ah!=255) goto L5;

		L6:			ah = symboldata [temp2];
			symboldata [temp3] = ah;
			temp2 = temp2 + 1;
			temp3 = temp3 + 1;  //no packing
			if (ah!=255) goto L6;
					
			symboldata[temp3] = symboldata[temp2];       //to copy final separator
			temp2++;
			temp3++;
						
			if (symboldata[temp2-1] != reset0) goto L2;
			
			symboldata[temp3]=65535;         //terminator
			// nextrefnumber becomes the lowest reference number that is free for this symbol's
			// type (word 8); every copied subsymbol gets it below.
			getnextrefnumber(symboldata[esi+8]);

			L7:     ;		//8493N
			// Symbols move by the snapped offset, while text further down moves by the raw offset.
			eax = snapax (tracksy-originy);											//Y
			ecx = snapax (tracksx-originx);											//X
			symboldata[ebp]= symboldata [esi] + ecx;
			symboldata[ebp+1] = symboldata [esi+1] + eax;
			// Only the copy is masked, so the source keeps its flags and the copy is not copied
			// again when the walk reaches it.
			symboldata[ebp+2] = symboldata [ebp+2] & reset8;
		    symboldata[ebp+7] = nextrefnumber;
			esi = dioversubsymbol(esi);
			ebp = dioversubsymbol(ebp);
			// After the last subsymbol, esi already points at the start of the next source symbol,
			// so continue goes on from there without calling fulldioversymbol.
			if (symboldata[ebp-1] != reset0) goto L7;
			continue;
		//8492A:

		asave2492:
				esi = fulldioversymbol(esi);
			} // end of (symboldata[esi] != 65535)
				
			
			//done
			

			ebx=track65535();
			// di is where the next copied track is written; it is later moved onto each new 65535
			// terminator.
			di=ebx;

			esi=1;          //search for selected tracks
			// A track is a 16-word header followed by 9-word records and ends with a reset0 word;
			// its selection is set12 in word 3 of the second record.
			while (trackdata[esi] != 65535)
			{
				ebx=esi;
				esi = esi + 16;															//skip header
				if ((trackdata[esi + 9 + 3] & set12) == 0) goto L16; //if not selected
				

			// Every record point must lie inside the block box; a single point outside sends the
			// track to L16, which skips the rest of it.
			L8:				if (dxcxinsideboxq(trackdata[esi], trackdata[esi + 1]) == 0) goto L16;
				esi = esi + 9; //jump to next section
				
				if (trackdata[esi] != reset0) goto L8; // if not finished
				//now create a new netname at the start of di
				ebp = di;
				// The new track's header words 0 to mode_findeditpin are taken from netnamenumber
				// as getnextnetname leaves it.
				getnextnetname();
				temp1=0;
				while (temp1<=mode_findeditpin)
				{
					trackdata[ebp] = netnamenumber[temp1];								//all word sized
					ebp = ebp + 1;														//all word sized
					temp1++;
				}
				//am saving start of next track segment at di
				temp2=ebp;
				esi=ebx;  //mov esi
				esi = esi + 16;														//skip header

			// Copies one 9-word record, shifts its point by the snapped offset, and masks word 3
			// with reset8 and reset12 so the copy is unselected and the outer loop skips it later.
			L11:    temp1=1;															//copy track bits
				while (temp1<=9)
				{
					trackdata[ebp + (temp1 - 1)] = trackdata[esi];						//word
					esi++;                                     //word
					temp1++;
				}

				eax=snapax(tracksy-originy);											//Y
				ecx=snapax(tracksx-originx);											//X
				trackdata[ebp]=trackdata[ebp]+ecx;            // apply dx
				trackdata[ebp+1]=trackdata[ebp+1]+eax;				// apply cx
				trackdata[ebp+3] = trackdata[ebp+3] & reset8;			// clear select bit
				trackdata[ebp+3] = trackdata[ebp+3] & reset12;

				ebp = ebp + 9;
				if (trackdata[esi] != reset0) goto L11;											//still more
				// reset0 closes the copied track and 65535 closes the array; di is left on that
				// 65535, so the next copy overwrites it.
				trackdata[ebp++] = reset0;                         //terminate this segment
				trackdata[ebp] = 65535;                          //terminate track
				di=ebp;
				

				// For each point of the new track, the 16 header words of the track holding it are
				// turned into oldtname, one char per word; where dxcxnetq reports a net at that
				// point, combinenets is called with oldtname already set.
				ebp=temp2;    //all word sized
				while (trackdata[ebp]!=reset0)
				{
					temp3=ebp;
					temp4=temp3;    //8492N
					temp4=startoftrack(temp4);
					temp4 = temp4 - 16;
					esi = temp4;
					temp3 = 0;
					oldtname="";
					temp1=1;
					while (temp1 <= 16)
					{
						oldtname=oldtname + ((Char) trackdata[esi]).ToString();
						temp3++;
						esi++;
						temp1++;
					}


					if (dxcxnetq(trackdata[ebp],trackdata[ebp + 1])==0) goto asave5496;
					combinenets();
			//5496A:
					asave5496: ebp = ebp + 9;
				} // end of (trackdata[ebp] != reset0)


				// Moves esi back to the first record of the source track, so L16 steps to its
				// reset0 end and then past it.
				ebx = ebx + 16;
				esi = ebx;


		//1505A:
		L16:
			esi = esi + 9; 
			if (trackdata[esi] != reset0) goto L16;
			esi++;
			
		} // end of (trackdata[esi] != 65535)

		
	
		// A second pass over every track record: a point not yet flagged set8 that netsymbols
		// reports as lying on a symbol is attached to that pin.
		ebx=1;
		while (trackdata[ebx]!=65535)
		{
			
				// skip next bit
			ebx = ebx + 16;
				

			//4505A:
			L17:    if ((trackdata[ebx + 3] & set8) != 0) goto L18;         //if route already finished then skip this
			if (netsymbols(trackdata[ebx],trackdata[ebx+1]) == 0) goto L18;
			// The mask 65280 keeps the high byte of word 3 and puts hit2reftype in the low byte;
			// set8 is then set and reset9 applied, and words 4 and 5 store hit2refnumber and
			// hit2pinnumber, which lineuptracks reads back.
			trackdata[ebx + 3] = (trackdata[ebx + 3] & 65280) + hit2reftype;      //1492N
			eax = trackdata[ebx + 3];
			eax = eax | set8;
			eax = eax & reset9;
			trackdata[ebx + 3] = eax;
			trackdata[ebx + 4] = hit2refnumber;
			trackdata[ebx + 5] = hit2pinnumber;
				
						
		//4505B:
		L18:    ebx = ebx + 9;
			if (trackdata[ebx] != reset0) goto L17;											//still more in this segment
			ebx++;
						
		} //end of (trackdata[ebx] != 65535)
					
					
		// Each selected text record (6 header words, then chars up to 255) is copied to the end
		// position returned by text65535.
		esi = 1;     //search for selected ones 1513A:
		while (textdata[esi] != 65535)
		{
			if ((textdata[esi + 2] & set8) == 0) goto asave1513;							//if not selected
					
			//create space for it

					
			di=text65535();											//difference 8494B:


			ebp = esi;
			temp3 = di;
			temp1=1;
			while (temp1<=6)
			{
				textdata[temp3] = textdata[ebp];												//copy header data
				ebp= ebp + 1;																		//copy header data
				temp3 = temp3 + 1;																//copy header data
				temp1++;
			}
			// Text moves by the raw offset, without snapax.
			textdata[di] = textdata[esi] + tracksx - originx;								//X
			textdata[di+1] = textdata[esi+1] + tracksy - originy;							//Y
			textdata[di + 2] = textdata[esi + 2] & reset8;		//clear select bit


			// Copies the characters and the 255 end mark, then writes a new 65535 after them.
			ebp = esi + 6;
			temp3 = di + 6;
			while (textdata[ebp] != 255)
			{
				textdata[temp3] = textdata[ebp];
				ebp = ebp + 1;
				temp3 = temp3 + 1;
			}

			textdata[temp3] = textdata[ebp];
			temp3 = temp3 + 1;
			textdata[temp3] = 65535;
						
		asave1513:
			esi = textdatapast255(esi + 6);								//8494B
		} // end of (textdata[esi] != 65535)



			
		// Moves every attached track point onto its pin, including points attached in the pass
		// above.
		lineuptracks();

		gtfo1:

			return (retval);
		}

	
		
	/// <summary>
	/// Checks that moving the block by (tracksx-originx, tracksy-originy) fits. Returns 0 with no
	/// message when any tested point is off the field, 2 after showing a no-room message, and 1
	/// when everything fits.
	/// </summary>
	int dummyrepeat (int tracksx, int tracksy)
	{
		int retval=0;
		int ecx,ebx,ebp,esi;
		int eax;

			// The four corners of the block box, each shifted by the offset, are tested in turn
			// through globaldx and globalcx, which globaldxcxonfieldq reads.
			ebx=tracksx-originx;															//X
			ecx=tracksy-originy;															//Y
			globaldx=bstartx+ebx;
			globalcx=bstarty+ecx;
			eax=globaldxcxonfieldq();
			if (eax==0) goto agetlost;

			globaldx = bstartx + ebx;
			globalcx = bendy + ecx;
			eax = globaldxcxonfieldq();
			if (eax == 0) goto agetlost;

			globaldx = bendx + ebx;
			globalcx = bstarty + ecx;
			eax = globaldxcxonfieldq();
			if (eax == 0) goto agetlost;

			globaldx = bendx + ebx;
			globalcx = bendy + ecx;
			eax = globaldxcxonfieldq();
			if (eax == 0) goto agetlost;

			// now test for space for text

			esi = 1;
			// ebx counts the words the copied text will need: 6 header words, one per character
			// and one for the 255, so a 5-character text adds 12.
			ebx = 0; 

			while (textdata[esi] != 65535)
		{
				if ((textdata[esi + 2] & set8) == 0) goto L4;						//if not selected
				ebx = ebx + 6;


				
				globaldx=textdata[esi]+tracksx-originx;						//X
				globalcx=textdata[esi+1]+tracksy-originy;						//Y
				eax = globaldxcxonfieldq();
				if (eax == 0) goto agetlost;

				ebp = esi + 6;
				while (textdata[ebp] != 255)
			{
				ebp = ebp + 1;
				ebx = ebx + 1;
			}

				ebx = ebx + 1;

			L4:     esi = textdatapast255(esi + 6);
		} //end of (textdata[esi] != 65535)
				
				
		// mmu receives the word count and a second argument of 5 for text, 1 for lines and 6 for
		// symbols; a return of 1 is taken as enough room.
		if (mmu ( ebx , 5 ) == 1)
		{
			ebx = 0;
			goto L6;
		}
				
			

			MessageBox.Show("No room for text.", "Blockmode.");
				retval= 2;
				goto gtfo3;  //8493H //basically displaced error message

	L6:

			// now test for space for lines
			esi=1;			//esi = track pointer
			// A selected track needs 16 header words, 9 per record and 1 for its reset0 end, so a
			// track of 3 records adds 44; every one of its points must still be on the field after
			// the move.
			ebx=0  ;
				while (trackdata[esi]!=65535)
				{
						
						// skip outer header
					esi = esi + 16;
						

		//7505
				if ((trackdata[esi + 9 + 3] & set12) == 0) goto L8;			//if not selected
			ebx = ebx + 16;
			ebp = esi;
						while (trackdata[ebp] != reset0)
						{
						
							globaldx = trackdata[ebp] + tracksx - originx;					//X
							globalcx = trackdata[ebp + 1] + tracksy - originy;					//Y
							eax = globaldxcxonfieldq();
							if (eax == 0) goto agetlost;

							ebp = ebp + 9;
							ebx = ebx + 9;
						} // end of (trackdata[ebp] != reset0)
						
				
			//so move on to the next track
			ebx = ebx + 1;             //1
			
		//8495
		L8:             while (trackdata[esi] != reset0) esi = esi + 9;
			esi++;

			} // end of (trackdata[esi] != 65535)
									
			//8493
			eax = mmu(ebx, 1);

			if (eax == 1)
				goto L10;

			MessageBox.Show("No room for line.", "Blockmode.");

			retval = 2;
			goto gtfo3;

	L10:

	//deal with symbols ///////////////////////////////////////////////////////
			ecx=1;
			// A selected symbol's size is the distance fulldioversymbol moves past it, so all its
			// subsymbols are counted; only its origin point is tested on the field.
			ebx=0;
			while (symboldata [ecx]!=65535)
			{
				if ((symboldata[ecx+2] & set8)==0) 
					goto L14;											//if not selected
			//add to counter
				esi=ecx;
				//test for that symbol
				
				globaldx=symboldata[ecx]+tracksx-originx;						//X
				globalcx=symboldata[ecx+1]+tracksy-originy;						//Y
				eax = globaldxcxonfieldq();
				if (eax == 0) goto agetlost;
				
				ecx=fulldioversymbol(ecx);
				//add symbol size difference to ebx
				ebx=ebx+( ecx - esi );
				continue;
			L14:            ecx=fulldioversymbol(ecx);
			} // end of (symboldata[ecx] != 65535)
			
			//done adding symbol overhead
			
			//now test block for this

			eax=mmu(ebx,6);
			if (eax==1) goto L15;

			MessageBox.Show("No room for symbol.", "Blockmode.");
				retval= 2;
				goto gtfo3;

	L15:
			retval = 1;

	// Off-field tests jump here with retval still 0.
	agetlost:  
	gtfo3:

			return(retval);
		}

		
	
		void sb1update()
		{
			redraw();
		}


	/// <summary>
	/// For every track record flagged set8, reads the pin stored in word 3 (low byte) and words 4
	/// and 5, and moves the point onto it. When getrefpindxcx returns 0, set8 is masked off instead
	/// and the point stays where it is.
	/// </summary>
	void lineuptracks()
	{
		int esi;

		esi=1;

				// search for previously placed tracks
		while (trackdata[esi]!=65535)
		{
				// skip obsolete header
			esi = esi + 16;
				
			L1:     if ((trackdata[esi + 3] & set8) == 0) goto L2;								//if route not finished
			ref2type = trackdata[esi + 3] & 255;
			ref2number = trackdata[esi + 4];
			pin2number = trackdata[esi + 5];
			
			if (getrefpindxcx() == 0) goto L3;

			trackdata[esi] = refpindx;													//X
			trackdata[esi + 1] = refpincx;												//3213AA Y
			goto L2;

		L3:             trackdata[esi + 3] = trackdata[esi + 3] & reset8;											//3213AD
		L2:     esi = esi + 9;
			if (trackdata[esi] != reset0) goto L1;										//still more in this segment
			esi++;

		} // end of (trackdata[esi] != 65535)

	}

	/// <summary>
	/// Finds the smallest number from 1 upward that no symbol of type reftype (word 8) uses as its
	/// reference (word 7), and stores it in nextrefnumber. Each clash raises the candidate and
	/// restarts the scan from the first symbol; with 1, 2 and 4 in use, 1 and 2 clash and 3 is
	/// chosen.
	/// </summary>
	void getnextrefnumber(int reftype)
	{
		int retval, temp3, ecx, esi;

		temp3 = 1;
		L5:     
		esi = 1;

		while (symboldata[esi] != 65535)
		{
			if (reftype != symboldata[esi + 8])
				goto L2;										//ref type

			ecx = temp3;
			if (symboldata[esi + 7] == ecx)
				goto L3; //if same then add 1

		L2:     esi = fulldioversymbol(esi);
		} //end of symbol

		retval = temp3;
		goto L6;

	L3:     temp3 = temp3 + 1;
		goto L5;
		
	L6:     ;
		nextrefnumber=retval;
	}
		



	/// <summary>
	/// Returns 1 when the low 16 bits of ax are a character code from '0' to '9' (48 to 57), else
	/// 0; the ushort casts drop the higher bits, so 65584 counts as 48 and -1 becomes 65535.
	/// </summary>
	int numberq(int ax)
	{
		int retval=0;
										// but just returns 1 or 0
		if ((ushort) ax <(ushort) 48) goto L1;
		if ((ushort) ax <= (ushort) 57) retval=1;          //58-47
	L1:
		return(retval);
	}

		/// <summary>
		/// Adds one to the decimal digit string in netnamenumber whose last digit is at index
		/// mode_findeditpin, carrying leftward: a digit that passes '9' (57) becomes '0' (48) and
		/// the digit before it is incremented, so ...19 becomes ...20.
		/// </summary>
		void incit ()
		{
			int esi;
			esi = mode_findeditpin;

		L1:     netnamenumber[esi] = netnamenumber[esi] + 1;
			if (netnamenumber[esi] <= 57)return;
			netnamenumber[esi]=48;
			esi--;
			goto L1;
		}



		int backangle(int angle)
		{
			// Only the low two bits of angle index backangles, so an angle of 5 reads entry 1.
			return (backangles[angle&3]);
		}


	//8496N
	Int32 newfromlibraryfrom ()
		{
			// Lets the user pick a definition already held in slibrary, then appends a symbol
			// built from it at tracksx, tracksy. Returns 1 when a symbol was added and 0 for an
			// empty library or a cancelled dialog.
			changefunction0();
			Int32 retval=0;
		int [] pack=new int[2];

			int ebx,esi,temp3,ebp,ecx,edi;


			if (slibrary [1]==65535)
			{
				MessageBox.Show("Library empty.", "New Symbol.");
				goto done_new3;
			}
			int newsym_edx,schemname_esi;
			string showtext;
			Form33 schemselect_form=new Form33();
			// The list is filled in slibrary order after sortslibrary, so a list index maps to a
			// definition by stepping fulldioverschem that many times.
			sortslibrary();                                                    //sort bubble
			esi=1;
			while (slibrary[esi]!=65535)
			{
				schemname_esi = esi + 8;
				showtext = "";
				while (slibrary[schemname_esi]!=255) 
				{
					showtext = showtext + ((Char) slibrary[schemname_esi]).ToString();
					schemname_esi++;
				}
				schemselect_form.listBox1.Items.Add(showtext);
				esi=fulldioverschem(esi);
			}
			schemselect_form.listBox1.SelectedIndex = 0;
			schemselect_form.ShowDialog();
			schemselect_form.listBox1.Focus();
			// A dr of 0 means the dialog was cancelled.
			if (schemselect_form.dr == 0) goto done_new3;

			newsym_edx = schemselect_form.listBox1.SelectedIndex;
			if (newsym_edx < 0)goto done_new3;
			esi=1;
			while (newsym_edx!=0)
			{
				esi=fulldioverschem(esi);
				newsym_edx--;
			}

			lastschemdi=esi;

			// symbolmaxadd and edi are set to the current 65535 terminator of symboldata, where
			// the new symbol is written.
			esi=1;
			while (symboldata[esi]!=65535) esi=fulldioversymbol(esi);
			symbolmaxadd=esi;																	//8492COK
			edi=symbolmaxadd;


			esi=lastschemdi;
			// pack keeps the first subdefinition's X,Y, so the later subsymbols keep their offsets
			// from it.
			pack[0]=slibrary[esi];																//8492COK  												
			pack[1]=slibrary[esi+1];
			getnextrefnumber(slibrary[esi+5]);

			ebp=1;
		// Each pass builds one subsymbol at tracks - (pack - this origin), negating with ~x+1.
		// With tracksx 100, pack[0] 40 and origin 50, X is 100 + 10 = 110. The & 65535 keeps 16
		// bits, so a negative result such as -5 wraps to 65531.
		L8:     esi=lastschemdi;
			ecx=tracksx;
			ebx=tracksy;
			temp3=pack[0];
			temp3=temp3-slibrary[esi];
			temp3=~temp3;
			temp3=temp3+1;
			ecx=ecx+temp3;
			temp3=pack[1];
			temp3=temp3-slibrary[esi+1];
			temp3=~temp3;
			temp3=temp3+1;
			ebx=ebx+temp3;
			ecx=ecx & 65535;
			ebx=ebx & 65535;
			// Header words 0 and 1 hold the position and word 2 is cleared; words 3 to 6 come from
			// definition words 6, 2, 3 and 7, word 7 is the reference number shared by every
			// subsymbol, word 8 is the type, and words 9 to 11 are zero.
			symboldata[edi]=ecx;                                        //8492COK
			symboldata[edi+1]=ebx;                                      //8492COK
			symboldata[edi+2]=0;                                        //8492COK
			ecx=slibrary[esi+2];
			symboldata[edi+4]=ecx;                                        //8492COK
			ebx=slibrary[esi+3];
			symboldata[edi+5]=ebx;                                        //8492COK
			temp3=slibrary[esi+5];
			symboldata[edi+8]=temp3;                                      //8492COK
			symboldata[edi+7]=nextrefnumber;                              //8492COK
			temp3=slibrary[esi+6];
			symboldata[edi+3]=temp3;                                      //8492COK
			temp3=slibrary[esi+7];
			symboldata[edi+6]=temp3;                                      //8492COK
			symboldata[edi+9]=0;                                        //8492COK
			symboldata[edi+10]=0;
			symboldata[edi+11]=0;
			edi=edi+12;
			
			// ebp is 1 only for the first subsymbol: only that subsymbol gets the definition's
			// name (from word 8 up to its 255) and a second string holding mode_findsymbol; later
			// subsymbols get two empty strings, each just a 255.
			if (ebp==0) 
				goto L9;                                       //8492COK
			
		//8492B:           
			esi=lastschemdi+8;
		L10:    temp3=slibrary[esi];
			symboldata[edi]=temp3;                                      //8492COK
			edi=edi+1;
			esi=esi+1;
			if ((temp3)!=255) goto L10;
			goto L11;

		L9:     symboldata[edi]=255;
			edi=edi+1;
	
			
		L11:    if(ebp==0) 
				goto L12;                //8492COK
		//8492AA:
			symboldata[edi]=mode_findsymbol;                         //8492COK
			edi=edi+1;
			symboldata[edi]=255;                                        //8492COK
			edi=edi+1;
			goto L14;
		L12:    symboldata[edi]=255;                                        //8492COK
			edi=edi+1;

		L14:    ebp=0;
			// reset1 separates subsymbols, and 65535 is written after it in case this is the last
			// one; dioversubschem moves lastschemdi to the next subdefinition, and the word before
			// it tells whether another follows.
			symboldata[edi]=reset1;                                      //8492COK
			edi=edi+1;
			symboldata[edi]=65535;                                      //8492COK
			lastschemdi=dioversubschem(lastschemdi);                           //check this twice
			if (slibrary[lastschemdi-1]!=reset0) goto L8;                       //couple-o-run checks
			// After the last subsymbol, its reset1 separator is overwritten with reset0, the end
			// mark that the copy and erase loops stop on.
			edi=edi-1;
			symboldata[edi]=reset0;                                      //8492COK
			edi=edi+1;
			symboldata[edi]=65535;                                      //8492COK


			retval = 1;

		done_new3:  
			Focus();
			return(retval);
		}
		

		
	/// <summary>
	/// Tests the shifted origin and the four shifted block corners; returns 0 when all of them are
	/// on the field and 1 as soon as one is not, which is the reverse of dummyrepeat's success
	/// value.
	/// </summary>
	int dummyshiftok()
	{
		int eax,ebx,ecx,retval;

		retval = 1;
				
				
				ebx=blockshiftx+originx;													//X
				ecx=blockshifty+originy;													//Y
				globaldx=ebx;
				globalcx=ecx;
				eax = globaldxcxonfieldq();
				if (eax==0) goto lseg6399;

				globaldx = bstartx + blockshiftx;
				globalcx = bstarty + blockshifty;
				eax = globaldxcxonfieldq();
				if (eax == 0) goto lseg6399;

				globaldx = bstartx + blockshiftx;
				globalcx = bendy + blockshifty;
				eax = globaldxcxonfieldq();
				if (eax == 0) goto lseg6399;

				globaldx = bendx + blockshiftx;
				globalcx = bstarty + blockshifty;
				eax = globaldxcxonfieldq();
				if (eax == 0) goto lseg6399;

				globaldx = bendx + blockshiftx;
				globalcx = bendy + blockshifty;
				eax = globaldxcxonfieldq();
				if (eax == 0) goto lseg6399;



				retval = 0;


		lseg6399:       ;  //8498A:
			return(retval);
		}

		
	/// <summary>
	/// Returns 1 when dx,cx lies inside the block box, edges included. The start and end values may
	/// come in either order, so each pair is sorted with eax as the larger: bstarty 50 and bendy 10
	/// accept cx from 10 to 50.
	/// </summary>
	int dxcxinsideboxq(int dx, int cx)
	{
		int eax,ebp, retval;

			retval = 0;
			eax=bstarty;
			ebp=bendy;
			if (eax>=ebp) goto L1;
			int temp;
			temp=eax;
			eax=ebp;
			ebp=temp;           //8492N

		L1:             if (cx < ebp) goto lseg6304;
			if (cx > eax) goto lseg6304;
					
			eax=bstartx;
			ebp=bendx;
			if (eax>=ebp) goto L2;
			temp=eax;
			eax=ebp;
			ebp=temp;           //8492N
		L2:             if (dx < ebp) goto lseg6304;
			if (dx > eax) goto lseg6304;


			retval = 1;
		lseg6304:       ;//q9
			return(retval);
		}



		/// <summary>
		/// Walks text records (6 header words, chars, 255) from index 1 and returns the index of
		/// the 65535 terminator, where a new record can be written.
		/// </summary>
		int text65535()
		{
			int edi;

			edi = 1;
		L4:     if (textdata[edi] != 65535) goto L2;
			return (edi);
		L2:     edi = edi + 6;

		L3:     if (textdata[edi] != 255)
			{
				edi = edi + 1;
				goto L3;
			}

			edi = edi + 1;
			goto L4;
		}

		/// <summary>
		/// Removes the text record at ebx by moving every later record down onto it, copying 6
		/// header words, the chars and a 255 each time, then writes 65535 at the new end.
		/// </summary>
		void erasetext(int ebx)
		{
			int ah,esi,edi;

			edi = ebx;
			esi = ebx;
			// textdatapast255, started from the char part, gives the start of the next record,
			// which is the first one moved.
			esi = esi + 6;
			esi = textdatapast255(esi);

			while (textdata[esi] != 65535)
			{
				ah = 1;
				while (ah <= 6)
				{
					textdata[edi] = textdata[esi];													//not packed
					esi++;                                                           //not packed
					edi++;                                                           //not packed
					ah++;
				}

				while (textdata[esi] != 255)
				{
					textdata[edi] = textdata[esi];													//not packed
					esi++;                                                           //not packed
					edi++;                                                           //not packed
				}

				textdata[edi] = 255;
				esi++;                                                               //not packed
				edi++;                                                               //not packed
			}

			textdata[edi] = 65535;
		}


	/// <summary>
	/// Removes the track that contains ebx: edi is the start of its 16-word header and esi the word
	/// after its reset0 end. All later words are moved down one by one up to the 65535 terminator,
	/// which is written again.
	/// </summary>
	void erasetrack(int ebx)
	{
		int esi;

		int edi = startoftrack(ebx);
		edi = edi - 16;
			
		// ebx must sit on a record boundary of the track, because endoftrack steps in 9s looking
		// for reset0.
		esi = endoftrack(ebx);         //ebx-track start

		while (trackdata[esi] != 65535)
		{
			trackdata[edi] = trackdata[esi];
			esi++;
			edi++;
		} //done erasing

		trackdata[edi] = 65535;
	}


	/// <summary>
	/// Steps through 9-word records until the reset0 end word and returns the index after it;
	/// starting at the first record, 100, of a 2-record track, reset0 is at 118 and 119 is
	/// returned.
	/// </summary>
	int endoftrack(int ebx)
	{
		while (trackdata[ebx] != reset0) ebx = ebx + 9;
		ebx++;

		return (ebx);
	}



	/// <summary>
	/// Removes the symbol starting at si: fullsioversymbol gives the start of the next symbol, and
	/// each later subsymbol (12 words, two strings ended by 255, one separator) is moved down until
	/// the 65535 terminator, which is then written at the new end.
	/// </summary>
	void erasesymbol(int si)
	{
		int edi,ah,temp;

		edi = si;
		si = fullsioversymbol(si);


		//move next one (or the terminator)
		L1:     if (symboldata[si] == 65535) goto L5;
			temp = 1;
			while (temp <= 12)
			{
				symboldata[edi] = symboldata[si];									//pre-packed symbolt data, could not pack it
				si= si + 1;																//pre-packed symbolt data, could not pack it
				edi= edi + 1;														//pre-packed symbolt data, could not pack it
				temp++;
			}

		L2:     ah = symboldata[si];												//pre-packed symbolt data, could not pack it
			symboldata [edi]=ah;
			si = si + 1;
			edi = edi + 1;
			if (ah!=255) goto L2;


		L3:     ah = symboldata[si];												//pre-packed symbolt data, could not pack it
			symboldata [edi]=ah;
			si = si + 1;
			edi = edi + 1;
			if (ah!=255) goto L3;

			
			symboldata[edi] = symboldata[si];										//pre-packed symbolt data, could not pack it		
			si++;
			edi++;

			goto L1;

		L5:     symboldata[edi] = 65535;
	}





	/// <summary>
	/// Deletes every slibrary definition whose name no symbol in symboldata carries. The array is
	/// compacted after each deletion and the scan restarts from the start, until a full pass
	/// removes nothing.
	/// </summary>
	void tidyupintlibrary()
	{
		int ch,esi,edi;
		int ecx;	
		int temp1;
		int edxsave;
		int eaxtemp;

		L6:     esi=1;

		L10:    edi=esi;
			if (slibrary[edi]==65535) goto L4;

			// Compares the definition name at offset SCHDEFDATAWIDTH with each symbol's name at
			// word 12; both must reach 255 at the same place to match, and a single match keeps
			// the definition.
			edxsave=1;
		L2:     if (symboldata[edxsave]==65535) goto L9;
			temp1=edxsave+12;
			edi=esi+SCHDEFDATAWIDTH;
		L3:     if (slibrary[edi]==255) goto L11;
			if (slibrary[edi]!=symboldata[temp1]) goto L5;
			edi++;
			temp1++;
			goto L3;
		L11:    if (symboldata[temp1]!=255) goto L5;
			esi=fulldioverschem(esi);                             //definition in use
			goto L10;
		L5:     edxsave=fulldioversymbol(edxsave);
			goto L2;

		//no symbol uses this definition, so remove it
		L9:     ecx=esi;
			edi=ecx;
			ecx=fulldioverschem(ecx);
			temp1=ecx;
			ecx=edi;

			edi=temp1;
		// Each subdefinition is copied section by section: 8 header words, the name to 255, words
		// to 65535, then lists of 6-word records with a 255-ended string, plain 6-word records,
		// 10-word records with a string, 1-word records and 3-word records, each list closed by
		// 65535, and finally its separator word.
		L12:    if (slibrary[edi]==65535) goto L13;

			eaxtemp=1;
		L14:    if (eaxtemp>8) goto L15;
			slibrary[ecx]=slibrary[edi];
			edi++;
			ecx++;
			eaxtemp++;
			goto L14;
		L15:    ch=slibrary[edi];
			slibrary[ecx]=ch;
			edi++;
			ecx++;
			if (ch!=255) goto L15;
		L16:    ch=slibrary[edi];
			slibrary[ecx]=ch;
			edi++;
			ecx++;
			if (ch!=65535) goto L16;
		L17:    if (slibrary[edi]==65535) goto L18;

			eaxtemp=1;
		L19:    if (eaxtemp>6) goto L20;
			slibrary[ecx]=slibrary[edi];
			edi++;
			ecx++;
			eaxtemp++;
			goto L19;

		L20:    ch=slibrary[edi];
			slibrary[ecx]=ch;
			edi++;
			ecx++;
			if (ch!=255) goto L20;
			goto L17;

		L18:    slibrary[ecx]=65535;
			edi++;
			ecx++;
		L21:    if (slibrary[edi]==65535) goto L22;

			eaxtemp=1;
		L23:    if (eaxtemp>6) goto L24;
			slibrary[ecx]=slibrary[edi];
			edi++;
			ecx++;
			eaxtemp++;
			goto L23;
		L24:    goto L21;

		L22:    slibrary[ecx]=65535;
			edi++;
			ecx++;
		L25:    if (slibrary[edi]==65535) goto L26;

			eaxtemp=1;
		L27:    if (eaxtemp>10) goto L28;
			slibrary[ecx]=slibrary[edi];
			edi++;
			ecx++;
			eaxtemp++;
			goto L27;
		L28:    ch=slibrary[edi];
			slibrary[ecx]=ch;
			edi++;
			ecx++;
			if (ch!=255) goto L28;
			goto L25;

		L26:    slibrary[ecx]=65535;
			edi++;
			ecx++;
		L29:    if (slibrary[edi]==65535) goto L30;

			eaxtemp=1;
		L31:    if (eaxtemp>1) goto L32;
			slibrary[ecx]=slibrary[edi];
			edi++;
			ecx++;
			eaxtemp++;
			goto L31;
		L32:    goto L29;

		L30:    slibrary[ecx]=65535;
			edi++;
			ecx++;

		L33:    if (slibrary[edi]==65535) goto L34;
			eaxtemp=1;
		L35:    if (eaxtemp>3) goto L36;
			slibrary[ecx]=slibrary[edi];
			edi++;
			ecx++;
			eaxtemp++;
			goto L35;

		L36:    goto L33;

		L34:    slibrary[ecx]=65535;
			edi++;
			ecx++;
			ch=slibrary[edi];
			slibrary[ecx]=ch;
			edi++;
			ecx++;
			goto L12;

		// Writes the new terminator and restarts, because every index after the removed definition
		// has changed.
		L13:    slibrary[ecx]=65535;
			goto L6;

		L4:     ;
		}                                                    //8486A
		

		
		
		int char0_9(char ax)
		{
			int retval=1;

			if (ax < '0') retval=0;
			if (ax > '9') retval=0;
		
			return(retval);
		}



		//8496
		int newfromlibrary()
		{
			// Asks for a .slb file, loads it into tlibrary, lets the user pick a definition, and
			// copies it into slibrary unless schem_name_existq finds that name there; it then adds
			// a symbol from it at tracksx, tracksy. The while loop is left with break, and a file
			// without the .slb extension reopens the dialog. Returns 1 when a symbol was added.
			changefunction0();
			int retval=0;
			int ebx,esi,ebp,ecx,temp3,edi;
			int [] pack=new int[2];

			while (true)
			{

				// Create a new instance of the OpenFileDialog class.
				OpenFileDialog openFileDialog1 = new OpenFileDialog() ;

				// Set the initial directory, filter, and RestoreDirectory
				openFileDialog1.InitialDirectory =drivestring + "pcbcad52\\";
				openFileDialog1.Filter = "Schematic library files |*.slb";
				openFileDialog1.FileName = "schem.slb";
					
				
				

				// The DialogResult is compared by its name, so Cancel ends the command.
				if (Convert.ToString(openFileDialog1.ShowDialog() )== "Cancel") break;
				
				
				// Retrieve the filename from the FileOpen dialog
				libraryfname=openFileDialog1.FileName;

				if (getfileextension(libraryfname)!=".slb") 
				{
					continue;
				}
				

				if ( loadtlibrary()!=1)
				{
					MessageBox.Show("Error loading library.", "Definitions");
					break;
				}

				if (tlibrary[1]==65535)
				{
					MessageBox.Show("Library empty. No definition to edit.", "New Symbol.");
					break;
				}


				// Create the definition selection form
				Form3 selectdefbox_form=new Form3 ();
				selectdefbox_form.drivestring = drivestring;
				selectdefbox_form.reffname = drivestring + reffname; 
				selectdefbox_form.libraryfname = libraryfname;
					

				selectdefbox_form.Width = 1400;
				selectdefbox_form.Height = 600;
				selectdefbox_form.listBox1.Height = 450;
				selectdefbox_form.listBox1.Width = 300;
				selectdefbox_form.button1.Top = 500;
				selectdefbox_form.button2.Top = 500;
				selectdefbox_form.button1.Left = 0;
				selectdefbox_form.button2.Left = 200;
				selectdefbox_form.button1.Width = 100;
				selectdefbox_form.button2.Width = 100;
				selectdefbox_form.button1.Height = 50;
				selectdefbox_form.button2.Height = 50;
				
				
				
				selectdefbox_form.ShowDialog();						 //mode_selectdef
					
					
				//8493 selectdef return
				if (selectdefbox_form.dr!=1) break;

				// dialogselection is the chosen index; the definition is reached by stepping
				// tfulldioverschem that many times from index 1.
				ebx=selectdefbox_form.dialogselection;
				if (selectdefbox_form.dialogselection<0) break;
				esi=1;
				while (ebx!=0)
				{
					esi=tfulldioverschem(esi);
					ebx--;
				}

			lastschemdi2=esi;

			// Steps subdefinition by subdefinition until the word before the position is 65534,
			// the definition's end. The room asked of mmu is the definition's length plus
			// SCHEMNAMEBUFFLEN, 12 and 100 words.
			L1:     esi=tdioversubschem(esi);
				if (tlibrary[esi-1]!=65534) goto L1;          //new couple-o-run check test
				esi=esi-lastschemdi2;
				esi=esi+SCHEMNAMEBUFFLEN;
				esi=esi+12;
				esi=esi+100;


				if (mmu(esi,7)==1)goto L2;


			MessageBox.Show("No room in library for definition.", "New symbol.");

			break;

			// schemnamebuff receives the definition name, one char per word, and schem_name_existq
			// then looks that name up.
			L2:     temp3=lastschemdi2+8;   //get new schemname
			schemnamebuff="";
			while (tlibrary[temp3]!=255)
			{
				schemnamebuff=schemnamebuff + ((Char) tlibrary[temp3]).ToString();
				temp3++;
			}  

				if(schem_name_existq()==0) 
			{
				// The definition is appended at slibrary's terminator, and lastschemdi is set to
				// its start. Each subdefinition is copied in the layout that loadtlibrary reads
				// and tidyupintlibrary moves, until a separator of reset0 ends the definition.
				esi=1;
				while (slibrary[esi]!=65535) esi=fulldioverschem(esi);
				lastschemdi=esi;
				edi=esi;
				esi=lastschemdi2;
			L3:     ebx=1;
				while (ebx<=8)
				{
					slibrary[edi]=tlibrary[esi];									//movsw could not use it
					esi=esi+1;																//movsw could not use it
					edi=edi+1;												//movsw could not use it
					ebx++;
				}

			L4:     ecx=tlibrary[esi];
				slibrary[edi]=ecx;													//movsw could not use it
				esi=esi+1;
				edi=edi+1;
				if (ecx!=255) goto L4;
				
			L5:     ecx=tlibrary[esi];
				slibrary[edi]=ecx;
				esi=esi+1;
				edi=edi+1;
				if (ecx!=65535) goto L5;

			L6:     if (tlibrary[esi]==65535) goto L7;
					
				ebx=1;
			L8:     if (ebx>6) goto L9;
				slibrary[edi]=tlibrary[esi];											//movsw could not use it
				esi=esi+1;
				edi=edi+1;
				ebx++;
				goto L8;

			L9:     ecx=tlibrary[esi];
				slibrary[edi]=ecx;													//movsw could not use it
				esi=esi+1;
				edi=edi+1;
				if (ecx!=255) goto L9;
				goto L6;	

			L7:     slibrary[edi]=65535;
				esi=esi+1;
				edi=edi+1;

			L10:    if (tlibrary[esi]==65535) goto L11;
					
				ebx=1;
			L12:    if (ebx>6) goto L13;
				slibrary[edi]=tlibrary[esi];
				esi=esi+1;
				edi=edi+1;
				ebx++;
				goto L12;
			L13:    goto L10;

			L11:    slibrary[edi]=65535;
				esi=esi+1;
				edi=edi+1;
			L14:    if (tlibrary[esi]==65535) goto L15;
					
				ebx=1;
			L16:    if (ebx>10) goto L17;
				slibrary[edi]=tlibrary[esi];
				esi=esi+1;
				edi=edi+1;
				ebx++;
				goto L16;

			L17:    ecx=tlibrary[esi];
				slibrary[edi]=ecx;
				esi=esi+1;
				edi=edi+1;
				if (ecx!=255) goto L17;
				goto L14;

			L15:    slibrary[edi]=65535;
				esi=esi+1;
				edi=edi+1;
			L18:    if (tlibrary[esi]==65535) goto L19;
		
				ebx=1;
			L20:    if (ebx>1) goto L21;
				slibrary[edi]=tlibrary[esi];
				esi=esi+1;
				edi=edi+1;
				ebx++;
				goto L20;

			L21:    goto L18;

			L19:    slibrary[edi]=65535;
				esi=esi+1;
				edi=edi+1;
			L22:    if (tlibrary[esi]==65535) goto L23;
	
				ebx=1;
			L24:    if (ebx>3) goto L25;
				slibrary[edi]=tlibrary[esi];
				esi=esi+1;
				edi=edi+1;
				ebx++;
				goto L24;
			L25:    goto L22;

			L23:    slibrary[edi]=65535;
				esi=esi+1;
				edi=edi+1;
				ecx=tlibrary[esi];
				slibrary[edi]=ecx;
				esi=esi+1;
				edi=edi+1;
				if (ecx!=reset0) goto L3;

				// Writes slibrary's new terminator after the copied definition.
				slibrary[edi]=65535;
		} //end of (schemnameexistq)
			
			// From here the symbol is built just as in newfromlibraryfrom, from the definition at
			// lastschemdi.
			esi=1;
			while (symboldata[esi]!=65535) esi=fulldioversymbol(esi);
			symbolmaxadd=esi;															//8492XOXO
			edi=symbolmaxadd;

			
			esi=lastschemdi;
			pack[0]=slibrary[esi];
			pack[1]=slibrary[esi+1];
			getnextrefnumber(slibrary[esi+5]);

			ebp=1;
		L30:    esi=lastschemdi;
			ecx=tracksx;
			ebx=tracksy;
			temp3=pack[0];
			temp3=temp3-slibrary[esi];
			temp3=~temp3;
			temp3=temp3+1;
			ecx=ecx+temp3;
			temp3=pack[1];
			temp3=temp3-slibrary[esi+1];
			temp3=~temp3;
			temp3=temp3+1;
			ebx=ebx+temp3;
			ecx=ecx & 65535;
			ebx=ebx & 65535;
			symboldata[edi]=ecx;                                        //XOXO
			symboldata[edi+1]=ebx;                                      //XOXO
			symboldata[edi+2]=0;                                        //XOXO
			ecx=slibrary[esi+2];
			symboldata[edi+4]=ecx;                                        //XOXO
			ebx=slibrary[esi+3];
			symboldata[edi+5]=ebx;                                        //XOXO
			temp3=slibrary[esi+5];
			symboldata[edi+8]=temp3;                                      //XOXO
			symboldata[edi+7]=nextrefnumber;                              //XOXO
			temp3=slibrary[esi+6];
			symboldata[edi+3]=temp3;                                      //XOXO
			temp3=slibrary[esi+7];
			symboldata[edi+6]=temp3;                                      //XOXO
			symboldata[edi+9]=0;                                        //XOXO
			symboldata[edi+10]=0;                                        //XOXO
			symboldata[edi+11]=0;
			edi=edi+12;
			
			if (ebp==0) 
				goto L31;                                      //XOXO
			
		//8492B:           
			esi=lastschemdi+8;
		L32:    temp3=slibrary[esi];
			symboldata[edi]=temp3;                                      //XOXO
			edi=edi+1;
			esi=esi+1;
			if ((temp3)!=255) goto L32;
			goto L33;

		L31:    symboldata[edi]=255;
			edi=edi+1;
	
			
		L33:    if(ebp==0) 
				goto L34;                //XOXO
		//8492AA:
			symboldata[edi]=mode_findsymbol;                        //XOXO
			edi=edi+1;
			symboldata[edi]=255;                                        //XOXO
			edi=edi+1;
			goto L36;
		L34:    symboldata[edi]=255;                                        //XOXO
			edi=edi+1;

		L36:    ebp=0;
			symboldata[edi]=reset1;                                      //XOXO
			edi=edi+1;
			symboldata[edi]=65535;                                      //XOXO
			lastschemdi=dioversubschem(lastschemdi);                           //check this twice
			if (slibrary[lastschemdi-1]!=reset0) goto L30;                       //couple-o-run checks
			edi=edi-1;
			symboldata[edi]=reset0;                                      //XOXO
			edi=edi+1;
			symboldata[edi]=65535;                                      //XOXO

			retval=1;

				break;

			} // aby end of while (true)


		// Every exit from the loop passes here, so focus returns to the main form.
		Focus();

		return(retval);
		}
	




		/// <summary>
		/// Steps through subsymbols with sioversubsymbol until the word before si is 65534, and
		/// returns the start of the next symbol.
		/// </summary>
		int fullsioversymbol(int si)
		{
			
			L1:     si = sioversubsymbol(si);
			if (symboldata[si-1]!=65534) goto L1;

			return(si);
		}

		
		/// <summary>
		/// Reads libraryfname as little-endian 16-bit words into tlibrary from index 1, following
		/// the record layout so that each subdefinition is read to its end. A 65535 where a
		/// subdefinition would start ends the data. A file that ends early makes ReadUInt16 throw
		/// EndOfStreamException, so the only value returned is 1.
		/// </summary>
		int loadtlibrary()
		{
			int retval=0;
			int temp3,ebx,ecx;
			System.IO.FileStream fs = new System.IO.FileStream(libraryfname, System.IO.FileMode.Open ,System.IO.FileAccess.Read);		
				
			BinaryReader  b = new BinaryReader(fs);

			ebx=1;
			while (true)  
			{	
				// This is either the first word of a subdefinition or the library's end mark; 8
				// header words are read in all.
				ecx=(int)b.ReadUInt16();
				
				if (ecx==65535)break;																	//packed terminator

				tlibrary[ebx]=ecx;
				ebx=ebx+1;
				temp3=1;
			L1:     if (temp3>7) goto L2;
				ecx=(int)b.ReadUInt16();
				
				tlibrary[ebx]=ecx;
				ebx=ebx+1;
				temp3++;
				goto L1;
				
			L2:     ecx=(int)b.ReadUInt16();
				
				tlibrary[ebx]=ecx;
				ebx=ebx+1;
				if (ecx!=255) goto L2;
				
			L3:     ecx=(int)b.ReadUInt16();
				
				tlibrary[ebx]=ecx;
				ebx=ebx+1;
				if (ecx!=65535) goto L3;
			
			// Each record in this list is 6 words and a string ended by 255; a first word of 65535
			// ends the list.
			L4:     ecx=(int)b.ReadUInt16();
				
				tlibrary[ebx]=ecx;											//packed
				ebx=ebx+1;
				if (ecx==65535) goto L5;

				temp3=1;
			L6:     if (temp3>5) goto L7;
				ecx=(int)b.ReadUInt16();
				
				tlibrary[ebx]=ecx;
				ebx=ebx+1;
				temp3++;
				goto L6;
			
			L7:     ecx=(int)b.ReadUInt16();
				tlibrary[ebx]=ecx;
				ebx=ebx+1;
				if (ecx!=255) goto L7;
				goto L4;

			// The next list is read as plain words up to its 65535.
			L5:     ecx=(int)b.ReadUInt16();
			
				tlibrary[ebx]=ecx;
				ebx=ebx+1;
				if (ecx!=65535) goto L5;
			
			// These records are 10 words, each followed by a string ended by 255.
			L8:     ecx=(int)b.ReadUInt16();
				
				tlibrary[ebx]=ecx;
				ebx=ebx+1;
				if (ecx==65535) goto L9;
				temp3=1;
			L10:    if (temp3>9) goto L11;
				ecx=(int)b.ReadUInt16();
				
				tlibrary[ebx]=ecx;
				ebx=ebx+1;
				temp3=temp3+1;
				goto L10;
				
			L11:    ecx=(int)b.ReadUInt16();
				
				tlibrary[ebx]=ecx;
				ebx=ebx+1;
				if (ecx!=255) goto L11;
				goto L8;

			// Two more word lists ended by 65535 follow, then one separator word.
			L9:     ecx=(int)b.ReadUInt16();
				
				tlibrary[ebx]=ecx;
				ebx=ebx+1;
				if (ecx!=65535) goto L9;
			
			L12:    ecx=(int)b.ReadUInt16();
				
				tlibrary[ebx]=ecx;
				ebx=ebx+1;
				if (ecx!=65535) goto L12;

				ecx=(int)b.ReadUInt16();
				tlibrary[ebx]=ecx;
				ebx=ebx+1;
			}
			// tlibrary is closed with 65535; callers test index 1 for this mark to detect an empty
			// library.
			tlibrary[ebx]=65535;
			retval=1;
			b.Close();
			fs.Close();


		//8496a:
			return(retval);
		}

		

}	

}
