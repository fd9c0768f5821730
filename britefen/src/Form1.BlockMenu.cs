/*
 * Menu handlers for the text, symbol, block and copper-pour commands, all working directly on the
 * flat int arrays textdata, trackdata, symboldata and pourdata. Each array holds records from
 * index 1 and ends with a 65535 marker. Deleting shifts the later records down, and appending
 * writes at the marker and then writes a new marker. Handlers that edit data call copymaintozero
 * first. Validated dialogs loop back to a fresh dialog until input is in range or cancelled. The
 * move, repeat and origin commands only set mode and the status text, so the change happens on the
 * next left click.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Printing;


namespace britefen
{
	/// <summary>
	/// Form1 contains all main forms functions.
	/// </summary>

	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Edits the current text record at textmaxadd. A text record has six header words (x, y,
		/// flags with the layer in the low byte, size, angle, width) followed by its characters and
		/// a 255 terminator. The edited record is removed and appended again at the end, because
		/// the new string may be a different length.
		/// </summary>
		private void textattrclick(object sender, System.EventArgs e)
		{
			int k,flp;
			int[] help = new int[6];
			globaltextwidth=textdata[textmaxadd+5];							// text width
			globaltextsize=textdata[textmaxadd+3];
			globaltextangle=textdata[textmaxadd+4];
			globaltextlayer=textdata[textmaxadd+2]&0xff;
			k=textmaxadd+6;							// text pointer
			globaltextstring ="";
			// Rebuilds the stored string one character code per word, stopping at the 255
			// terminator.
			while (textdata[k] != 0xff)
			{
				globaltextstring+=(char)textdata[k];
				k++;
			}
			Form13 ckd;
		// Each retry jumps back here and builds a new dialog. It is filled from the globals, so
		// fields that already parsed keep the values the user typed.
		L0:ckd=new Form13();
			ckd.textBox1.Text = globaltextstring;
			ckd.textBox2.Text = System.Convert.ToString(globaltextwidth);
			ckd.textBox3.Text = System.Convert.ToString(globaltextsize);
			ckd.textBox5.Text = System.Convert.ToString(globaltextlayer);
			ckd.textBox1.MaxLength = 200;
			ckd.textBox2.MaxLength = 4;
			ckd.textBox3.MaxLength = 5;
			ckd.textBox5.MaxLength = 3;
			ckd.textBox4.Text = System.Convert.ToString(globaltextangle);
			ckd.textBox1.TabIndex = 0;
			ckd.textBox2.TabIndex = 1;
			ckd.textBox3.TabIndex = 2;
			ckd.textBox4.TabIndex = 3;
			ckd.textBox5.TabIndex = 4;
			ckd.textBox1.Focus();
			ckd.textBox1.Select();
			ckd.ShowDialog();
			// A dr of 0 means the dialog was cancelled, and nothing has been changed yet.
			if (ckd.dr==0) return;
			try
			{
				globaltextstring = ckd.textBox1.Text;
				globaltextwidth = System.Convert.ToInt32(ckd.textBox2.Text);
				globaltextsize = System.Convert.ToInt32(ckd.textBox3.Text);
				globaltextlayer = System.Convert.ToInt32(ckd.textBox5.Text);
				globaltextangle = System.Convert.ToInt32(ckd.textBox4.Text);
			}
			catch

			{
				MessageBox.Show("Bad number.");
				ckd.Close();
				goto L0;
			}
			// Allowed ranges: angle 0 to 359, width 1 to 2000, size 8 to 65535, layer 0 to 128.
			if (globaltextangle>359 || globaltextangle<0)
			{
				MessageBox.Show ("Angle out of range.");
				ckd.Close();
				goto L0;
			}
			if (globaltextwidth>2000 || globaltextwidth<1)
			{
				MessageBox.Show ("Width out of range.");
				ckd.Close();
				goto L0;
			}
			if (globaltextsize>65535 || globaltextsize<8)
			{
				MessageBox.Show ("Size out of range.");
				ckd.Close();
				goto L0;
			}
			if (globaltextlayer>128 || globaltextlayer<0)
			{
				MessageBox.Show ("Layer out of range.");
				ckd.Close();
				goto L0;
			}
			copymaintozero();									// ---> INFO
			// Keeps the high byte of the flags word and replaces only the layer byte. For example,
			// 0x0105 with layer 7 becomes 0x0107.
			textdata[textmaxadd+2]=(textdata[textmaxadd+2]&0xff00)|globaltextlayer;
			textdata[textmaxadd+3]=globaltextsize;
			textdata[textmaxadd+4]=globaltextangle;
			textdata[textmaxadd+5]=globaltextwidth;
			// Asks for room for six header words, the string and its terminator. The header words
			// above are already written when this check runs.
			flp=mmu(6+globaltextstring.Length+1,5);
			if (flp!=1)
			{
				MessageBox.Show("No room for text change.","Edit text");
				redraw();
				return;
			}
			// Saves the updated header, because erasetext below overwrites this record with the
			// ones that follow it.
			k=textmaxadd;
			for (int ebp=1;ebp<=6;ebp++)
			{
				help[ebp-1]=textdata[k];
				k++;
			}
			erasetext(textmaxadd);
			k=1;							// ptr to texts
			// Walks to the end marker: six header words, then past the string to the next record.
			while (textdata[k]!=65535)
			{
				k+=6;
				k=textdatapast255(k);
			}
			// The rewritten text is now the last record, so textmaxadd is moved to it.
			textmaxadd=k;
			for (int ebp=1;ebp<=6;ebp++)
			{
				textdata[k]=help[ebp-1];
				k++;
			}
			for (int ebp=1;ebp<=globaltextstring.Length;ebp++)
			{
				textdata[k]=globaltextstring[ebp-1];
				k++;
			}
			// The string terminator is followed by a new list end marker.
			textdata[k]=255;
			textdata[k+1]=65535;
			gettextattributes();								// ---> INFO
			textinfo();											// mode 3 only
			ckd.Close();
			redraw();
		}

		/// <summary>
		/// Centres the view on the current text's x and y.
		/// </summary>
		private void textcurrclick(object sender, System.EventArgs e)
		{
			middlex = textdata[textmaxadd];
			middley = textdata[textmaxadd + 1];
			settextoriginxy();
			redraw();
		}

		/// <summary>
		/// Removes the current text in the same way as erasetext. Records after it are copied down
		/// (six header words, characters, terminator) until the 65535 marker, and the marker is
		/// then written at the new end.
		/// </summary>
		private void textdelclick(object sender, System.EventArgs e)
		{
			copymaintozero();
			int edi,ebx;
			ebx=textmaxadd;				// targetptr2
			edi=textmaxadd+6;
			edi=textdatapast255(edi);
			while (textdata[edi]!=65535)
			{
				for (int k=1;k<=6;k++)
				{
					textdata[ebx]=textdata[edi];
					edi++;
					ebx++;
				}
				while (textdata[edi]!=255)
				{
					textdata[ebx]=textdata[edi];
					edi++;
					ebx++;
				}
				textdata[ebx]=255;
				edi++;
				ebx++;
			}
			textdata[ebx]=65535;
			// compgonemakemode0 runs after the record is gone.
			compgonemakemode0();
			redraw();
		}

		/// <summary>
		/// Toggles the set11 bits in the current text's flags word, so a second flip undoes the
		/// first.
		/// </summary>
		private void textflipclick(object sender, System.EventArgs e)
		{
			copymaintozero();
			textdata[textmaxadd+2]=textdata[textmaxadd+2]^set11;	// reverse text
			gettextattributes();							// ---> INFO
			textinfo();										// mode 3 only
			redraw();
		}

		/// <summary>
		/// Only enters the move-text mode; the move happens on the next left click.
		/// </summary>
		private void textmoveclick(object sender, System.EventArgs e)
		{
			mode=mode_movetext;
			statusbar1str = "Move cursor to position for text then click left mouse button.";
			sb1update();
		}

		private void textrepeatclick(object sender, System.EventArgs e)
		{
			mode=mode_repeattext;
			statusbar1str = "Move cursor to position for text repeat then click left mouse button.";
			sb1update();
		}

		/// <summary>
		/// Deletes the text record starting at ebx by copying every later record down over it.
		/// Callers that scan textdata must re-examine index ebx afterwards, because the next record
		/// now starts there.
		/// </summary>
		private void erasetext(int ebx)
		{
			int k,edi;
			int ebx2=ebx;				// targetptr2
			edi=ebx;					// eg textmaxadd
			edi+=6;
			edi=textdatapast255(edi);
            while (textdata[edi] != 65535)
            {
                for (k = 1; k <= 6; k++)
                {
                    textdata[ebx2] = textdata[edi];
                    edi++;
                    ebx2++;
                }
                while (textdata[edi] != 255)
                {
                    textdata[ebx2] = textdata[edi];
                    edi++;
                    ebx2++;
                }
                textdata[ebx2] = 255;
                edi++;
                ebx2++;
            }
            textdata[ebx2] = 65535;
        }

		/// <summary>
		/// Rotates the block a quarter turn anticlockwise. Track sections with flag 0x1000 at +3,
		/// and texts and symbols with flag 0x100 at +2, are turned about the block. So is each pour
		/// whose first corner passes dxcxinsideboxq. The block corners are turned last.
		/// </summary>
		private void blockanticlick(object sender, System.EventArgs e)
		{
			int j;
			// dummyanticlockwise is checked first, so a rotation that would take items out of
			// range changes nothing.
			if (dummyanticlockwise()!=0)
			{
				MessageBox.Show("Function out of range.","Blockmode.");
				return;
			}									// fail if any items go beyond limit
			copymaintozero();											// ---> INFO
			int edi=1;
			// Each track has a 16-word header, then 9-word sections up to 0xfffe, and one word is
			// skipped to reach the next track.
			while (trackdata[edi]!=65535)
			{
				edi+=16;				// target
				while (trackdata[edi]!=0xfffe)
				{
					if ((trackdata[edi+3]&0x1000)!=0x0)
					{
						globaldx=trackdata[edi];
						globalcx=trackdata[edi+1];
						anticlockwiseglobaldxcx();
						trackdata[edi]=globaldx;
						trackdata[edi+1]=globalcx;
					}
					edi+=9;
				}
				edi++;					// pass end
			}											// move all tracks anticlockwise
			edi=1;									// ptr to texts
			while (textdata[edi]!=65535)
			{
				if ((textdata[edi+2]&0x100)!=0x0)
				{
					globaldx=textdata[edi];
					globalcx=textdata[edi+1];
					anticlockwiseglobaldxcx();
					textdata[edi]=globaldx;
					textdata[edi+1]=globalcx;
					// Text angles turn by -90 and are passed through makeless360.
					textdata[edi+4]=makeless360(textdata[edi+4]-90);
				}
				edi+=6;								// to next label
				edi=textdatapast255(edi);				// to next label
			}							// move all texts anticlockwise
			edi=1;								// ptr to symbols
			while (symboldata[edi]!=65535)
			{
				// Unflagged symbols are skipped. fulldioversymbol returns the start of the next
				// symbol record.
				if ((symboldata[edi+2]&0x100)==0x0)
				{
					edi=fulldioversymbol(edi);
					continue;						// if not on move anticlockwise pass
				}
				globaldx=symboldata[edi];
				globalcx=symboldata[edi+1];
				anticlockwiseglobaldxcx();
				symboldata[edi]=globaldx;
				symboldata[edi+1]=globalcx;
				// Both angle fields, +10 and +11, turn by the same 90 degrees.
				j=symboldata[edi+10];
				j=makeless360(j-90);
				symboldata[edi+10]=j;
				j=symboldata[edi+11];
				j=makeless360(j-90);
				symboldata[edi+11]=j;
				edi=fulldioversymbol(edi);
			}
			edi=1;							// pours
			while (pourdata[edi]!=65535)
			{
				if (dxcxinsideboxq(pourdata[edi],pourdata[edi+1])!=0)
				{
					globaldx=pourdata[edi];
					globalcx=pourdata[edi+1];
					anticlockwiseglobaldxcx();
					pourdata[edi]=globaldx;
					pourdata[edi+1]=globalcx;
					globaldx=pourdata[edi+2];
					globalcx=pourdata[edi+3];
					anticlockwiseglobaldxcx();
					pourdata[edi+2]=globaldx;
					pourdata[edi+3]=globalcx;			// change
					// After rotation the corners may come out in reverse order, so x and y are
					// swapped back to keep +0 ≤ +2 and +1 ≤ +3. For example, x values of 40 and 20
					// become 20 and 40.
					if (pourdata[edi]>pourdata[edi+2])
					{
						j=pourdata[edi];
						int j2=pourdata[edi+2];
						pourdata[edi]=j2;
						pourdata[edi+2]=j;
					}
					if (pourdata[edi+1]>pourdata[edi+2+1])
					{
						j=pourdata[edi+1];
						int j2=pourdata[edi+2+1];
						pourdata[edi+1]=j2;
						pourdata[edi+2+1]=j;
					}
				}
				edi+=21;						// pass end
			}										// move all pours anti clock anticlockwise
			// The block corners are rotated as well, so the block frame stays on the rotated
			// items.
			globaldx=bstartx;
			globalcx=bstarty;
			anticlockwiseglobaldxcx();				// block anti clock anticlockwise
			bstartx=globaldx;
			bstarty=globalcx;
			globaldx=bendx;
			globalcx=bendy;
			anticlockwiseglobaldxcx();
			bendx=globaldx;
			bendy=globalcx;
			// lineuptracks runs after every item has moved.
			lineuptracks();
			redraw();
		}

		private void blockcurrclick(object sender, System.EventArgs e)
		{
			middlex=originx;
			middley=originy;
			redraw();
		}

		/// <summary>
		/// Deletes everything in the block after Form15 is confirmed: flagged texts, whole tracks
		/// that have any flagged section, flagged symbols, and pours whose first corner is inside
		/// the box.
		/// </summary>
		private void blockeraseclick(object sender, System.EventArgs e)
		{
			int ebx,ecx,edx;									// no parms, no return
			Form15 dig=new Form15();
			dig.ShowDialog();
			if (dig.dr==0) return;
			copymaintozero();									// ---> INFO
			statusbar1str="Erasing, please wait.";				// status bar
			redraw();											// redraw
                                                                // erase old texts in block marked in opaque
			ebx=1;
		// After erasetext the next record occupies ebx, so the scan resumes at the same index
		// without advancing.
		L2:while (textdata[ebx]!=65535)
			{
				if ((textdata[ebx+2]&0x100)!=0x0)
				{
					erasetext(ebx);
					goto L2;
				}
				ebx+=6;
				ebx=textdatapast255(ebx);
			}											// erase section tracks in block
			ebx=1;
		// A track is erased as a whole if even one of its sections has flag 0x1000.
		L4:if (trackdata[ebx]==65535)
			{
				goto L6;
			}
			edx=ebx+16;
			ecx=0;												// 0 = no deletes found
			while (trackdata[edx]!=0xfffe)
			{
				if ((trackdata[edx+3]&0x1000)!=0x0)
					ecx=1;
				edx+=9;											// target section
			}
			// On erase ebx is not advanced, so the record now at ebx is checked next. Otherwise
			// the loop steps over the header, the sections and the 0xfffe end word.
			if (ecx!=0)
			{
				erasetrack(ebx+16);
			}
			else
			{
				ebx+=16;
				while (trackdata[ebx]!=0xfffe)
					ebx+=9;
				ebx++;
			}
			goto L4;
		L6:ebx=1;
		// Same pattern for symbols: advance only when nothing was erased.
		L7:if (symboldata[ebx]==65535)
			{
				goto L8;
			}
			if ((symboldata[ebx+2]&0x100)!=0x0)
			{
				erasesymbol(ebx);
			}
			else ebx=fulldioversymbol(ebx);
			goto L7;
		L8:;
		L10:ebx=1;
		L11:if (pourdata[ebx]==65535)
			{
				goto L13;
			}							// erase all pours in view
			// A matching pour is removed by copying every later word down by 21, including the
			// 65535 marker. The scan then restarts from index 1 at L10.
			if (dxcxinsideboxq(pourdata[ebx],pourdata[ebx+1])!=0)
			{
				int edi=ebx;
				ebx+=21;						// next source
			L12:int k=pourdata[ebx];			// move source info 16 bytes
				pourdata[edi]=k;
				ebx++;					// next source
				edi++;					// next target
				if (k!=65535)
					goto L12;
				goto L10;
			}
			ebx+=21;
			goto L11;
		// Cleanup runs after all four lists have been pruned: lineuptracks, tidyupintlibrary,
		// redraw, then changefunction0.
		L13:lineuptracks();
			tidyupintlibrary();
			redraw();
			changefunction0();
		}

		/// <summary>
		/// Clockwise counterpart of blockanticlick. It uses dummyclockwise, clockwiseglobaldxcx and
		/// +90 for text and symbol angles, and reorders the pour corners the same way.
		/// </summary>
		private void blockclockclick(object sender, System.EventArgs e)
		{
			int j;
			if (dummyclockwise()!=0)
			{
				MessageBox.Show("Function out of range.","Blockmode.");
				return;
			}				// fail if any items go beyond limit
			copymaintozero();
			int edi=1;				// ptr to tracks
		L1:while (trackdata[edi]!=65535)
			{
				edi+=16;			// dx cx
			L2:if (trackdata[edi]!=0xfffe)
				{
					if ((trackdata[edi+3]&0x1000)!=0x0)
					{
						globaldx=trackdata[edi];
						globalcx=trackdata[edi+1];
						clockwiseglobaldxcx();
						trackdata[edi]=globaldx;
						trackdata[edi+1]=globalcx;
					}
					edi+=9;
					goto L2;		// move all tracks clockwise
				}
				edi++;				// pass end
				goto L1;
			}										// move all texts clockwise
			edi=1;						// ptr to texts
			while (textdata[edi]!=65535)
			{
				if ((textdata[edi+2]&0x100)!=0x0)
				{
					globaldx=textdata[edi];
					globalcx=textdata[edi+1];
					clockwiseglobaldxcx();
					textdata[edi]=globaldx;
					textdata[edi+1]=globalcx;
					textdata[edi+4]=makeless360(textdata[edi+4]+90);
				}									// change
				edi+=6;								// to next label
				edi=textdatapast255(edi);				// to next label
			}						// move all symbols clockwise
			edi=1;								// ptr to symbols
			while (symboldata[edi]!=65535)
			{
				if ((symboldata[edi+2]&0x100)!=0x0)
				{
					globaldx=symboldata[edi];
					globalcx=symboldata[edi+1];
					clockwiseglobaldxcx();
					symboldata[edi]=globaldx;
					symboldata[edi+1]=globalcx;
					j=symboldata[edi+10];
					j=makeless360(j+90);
					symboldata[edi+10]=j;
					j=symboldata[edi+11];
					j=makeless360(j+90);
					symboldata[edi+11]=j;
				}
				edi=fulldioversymbol(edi);
			}
			edi=1;							// pours
		L32:if (pourdata[edi]== 65535) goto L35;
			if (dxcxinsideboxq(pourdata[edi],pourdata[edi+1])!=0)
			{
				globaldx=pourdata[edi];
				globalcx=pourdata[edi+1];
				clockwiseglobaldxcx();
				pourdata[edi]=globaldx;
				pourdata[edi+1]=globalcx;
				globaldx=pourdata[edi+2];
				globalcx=pourdata[edi+3];
				clockwiseglobaldxcx();
				pourdata[edi+2]=globaldx;
				pourdata[edi+3]=globalcx;			// change
				if (pourdata[edi]>pourdata[edi+2])
				{
					j=pourdata[edi];
					int j2=pourdata[edi+2];
					pourdata[edi]=j2;
					pourdata[edi+2]=j;
				}
				if (pourdata[edi+1]>pourdata[edi+2+1])
				{
					j=pourdata[edi+1];
					int j2=pourdata[edi+2+1];
					pourdata[edi+1]=j2;
					pourdata[edi+2+1]=j;
				}
			}
			edi+=21;						// pass end
			goto L32;
		L35:globaldx=bstartx;
			globalcx=bstarty;				// block clock clockwise
			clockwiseglobaldxcx();
			bstartx=globaldx;
			bstarty=globalcx;
			globaldx=bendx;
			globalcx=bendy;
			clockwiseglobaldxcx();
			bendx=globaldx;
			bendy=globalcx;
			lineuptracks();
			redraw();
		}

		private void blockorgclick(object sender, System.EventArgs e)
		{
			statusbar1str = "Move cursor to position for origin then click left mouse button.";
			mode=mode_blockmodeorigin;
			sb1update();
		}

		/// <summary>
		/// Prints the design. In demo mode it refuses, then gathers options from Form35, the system
		/// print dialog and a resolution chooser.
		/// </summary>
		private void blockprintclick(object sender, System.EventArgs e)
		{
			string rv;
			if (demostring!="notdemo")
			{
				MessageBox.Show("Cant print in demo mode");
				return;
			}
			Form35 p=new Form35();
			p.radioButton3.Checked=true;
			p.ShowDialog();
			if (p.dr==0) 
				return;
			// zoom becomes 1, 2 or 3 by the first checked radio button. If none is checked,
			// control falls through with zoom 3.
			zoom=1;
			if (p.radioButton1.Checked)
				goto L0;
			zoom=2;
			if (p.radioButton2.Checked)
				goto L0;
			zoom=3;
			if (p.radioButton3.Checked)
				goto L0;
		L0:printpowerplaneq=0;
			if (p.checkBox1.Checked)
				printpowerplaneq=1;
			printmirroryq=0;
			if (p.checkBox2.Checked)
				printmirroryq=1;
			printmirrorxq=0;
			if (p.checkBox3.Checked)
				printmirrorxq=1;
			printinvertq=0;
			if (p.checkBox4.Checked)
				printinvertq=1;
			printlandscapeq=0;
			if (p.checkBox5.Checked)
				printlandscapeq=1;
			PrintDocument pd = new PrintDocument();
			PrintDialog pds=new PrintDialog();
			// The dialog result is compared by its name, so any result other than OK stops
			// printing.
			rv=pds.ShowDialog().ToString();
			if (rv!="OK") return;
			pd.PrinterSettings=pds.PrinterSettings;
			if(printlandscapeq!=0)
                pd.DefaultPageSettings.Landscape = true;
            else
                pd.DefaultPageSettings.Landscape = false;
            Form46 f = new Form46();
			// Every resolution the printer reports is listed in Form46. The chosen entry is
			// applied to the page settings before Form46's result is checked.
			PrinterResolution resol=pd.PrinterSettings.PrinterResolutions[0];
			for(int k=0;k<pd.PrinterSettings.PrinterResolutions.Count;k++)
			{
				resol=(PrinterResolution)pd.PrinterSettings.PrinterResolutions[k];
				f.comboBox1.Items.Add(resol);
				f.comboBox1.SelectedIndex=0;
			}
			f.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			f.ShowDialog();
			pd.DefaultPageSettings.PrinterResolution = (PrinterResolution)pd.PrinterSettings.PrinterResolutions[f.comboBox1.SelectedIndex];
			if (f.DialogResult!=DialogResult.OK)
				return;
			// pd_PrintPage draws each page once Print starts.
			pd.PrintPage+=new PrintPageEventHandler(pd_PrintPage);
			pd.Print();
		}

		private void blockrepeatclick(object sender, System.EventArgs e)
		{
			mode=mode_blockmoderepeat;
			statusbar1str = "Move cursor to position for block repeat then click left mouse button.";
			sb1update();
		}

		private void blockshiftclick(object sender, System.EventArgs e)
		{
			mode=mode_blockmodeshift;
			statusbar1str = "Move cursor to position for block shift then click left mouse button.";
			sb1update();
		}

		/// <summary>
		/// Clears bit 4 of the flags word on every flagged symbol. blockunmovableclick sets the
		/// same bit.
		/// </summary>
		private void blockmovableclick(object sender, System.EventArgs e)
		{
			int edi=1;
			while (symboldata[edi]!=65535)
			{
				if ((symboldata[edi+2]&0x100)!=0x0)
					symboldata[edi+2]=symboldata[edi+2]&0xfffb;
				edi=fulldioversymbol(edi);
			}
		}

		private void blockunmovableclick(object sender, System.EventArgs e)
		{
			int edi=1;
		L0:if (symboldata[edi]==65535)
			{
				return;
			}
			if ((symboldata[edi+2]&0x100)!=0x0)
				symboldata[edi+2]=symboldata[edi+2]|4;
			edi=fulldioversymbol(edi);
			goto L0;
		}

		/// <summary>
		/// Asks for a layer from 0 to alllayerkm1 and stores it in word +9 of every flagged symbol.
		/// </summary>
		private void blockpinpadclick(object sender, System.EventArgs e)
		{
			int edi,k;
		L0:Form26 p=new Form26();
			p.textBox1.Focus();
			p.textBox1.Select();
			p.ShowDialog();
			if (p.dr==0) return;
			try
			{
				edi = System.Convert.ToInt32(p.textBox1.Text);
			}
			catch

			{
				MessageBox.Show("Bad number.");
				goto L0;
			}
			if (edi>alllayerkm1 || edi<0)
			{
				MessageBox.Show ("Layer out of range.");
				goto L0;
			}
			copymaintozero();										// ---> INFO
			k=1;
			while (symboldata[k]!=65535)
			{
				if ((symboldata[k+2]&0x100)!=0x0)
					symboldata[k+9]=edi;
				k=fulldioversymbol(k);
			}
			redraw();
		}

		/// <summary>
		/// Adds a pour covering the block. A pour record is 21 words: x1, y1, x2, y2, layer, then
		/// 16 character words, all spaces here.
		/// </summary>
		private void copperpourclick(object sender, System.EventArgs e)
		{
			int k,edi,chars,maxlayer;
			// Room for the pour is checked before the dialog, so a full table never reaches it.
			if (mmu(42,8)!=1)
			{
				MessageBox.Show("No room for New pour","New copper pour.");
				return;
			}
		L0:Form6 p=new Form6();
			p.textBox1.MaxLength=3;
			p.textBox1.Focus();
			p.textBox1.Select();
			p.ShowDialog();
			if (p.dr==0) goto L6;
			try
			{
				maxlayer = System.Convert.ToInt32(p.textBox1.Text);
			}
			catch

			{
				MessageBox.Show("Bad number.");
				goto L0;
			}
			// Pours take layers 1 to alllayerkm1.
			if (maxlayer>alllayerkm1 || maxlayer<1)
			{
				MessageBox.Show ("Layer out of range.");
				goto L0;
			}						// battery power needs layer 0
			copymaintozero();										// ---> INFO
			// displaystartlayer is set one above the chosen layer.
			displaystartlayer=maxlayer+1;
			string s1="";
			chars=s1.Length;
			while (chars<16)
			{
				s1+=" ";
				chars=s1.Length;
			}
			k=1;						// ptr to pours
		// Steps 21 words at a time to the end marker, where the new pour is appended.
		L2:if (pourdata[k]!=65535)
			{
				k+=21;
				goto L2;
			}
			// The block corners themselves are put in order (start ≤ end), so the block stays
			// normalised after this call.
			if (bstartx>bendx)
			{
				int maxx=bstartx;
				int minx=bendx;
				bendx=maxx;
				bstartx=minx;
			}
			if (bstarty>bendy)
			{
				int maxx=bstarty;
				int minx=bendy;
				bendy=maxx;
				bstarty=minx;
			}
			pourdata[k]=bstartx;
			pourdata[k+1]=bstarty;
			pourdata[k+2]=bendx;
			pourdata[k+3]=bendy;
			pourdata[k+4]=maxlayer;
			k+=5;
			for (edi=1;edi<=16;edi++)
			{
				pourdata[k]=s1[edi-1];
				k++;
			}
			pourdata[k]=65535;
			redraw();
		L6:;
		}

		/// <summary>
		/// Deletes every pour whose first corner lies within bstartx..bendx and bstarty..bendy,
		/// assuming those corners are already ordered.
		/// </summary>
		private void erasecopperpourclick(object sender, System.EventArgs e)
		{
			int k,dx,cx,edi;
			copymaintozero();										// ---> INFO
		L0:for (k=1;pourdata[k]!=65535;k+=21)
			{
				dx=pourdata[k];
				cx=pourdata[k+1];
				if (dx<bstartx) continue;
				if (dx>bendx) goto L4;
				if (cx<bstarty) goto L4;
				if (cx>bendy) goto L4;
				// Shifts the rest of the list down over this record, including the marker, then
				// restarts the for loop from index 1.
				edi=k;
				k+=21;
			L2:if (pourdata[k]==65535)
				{
					pourdata[edi]=pourdata[k];
					goto L0;
				}
				pourdata[edi]=pourdata[k];
				k++;
				edi++;
				goto L2;
			L4:;
			}
			redraw();
		}

		/// <summary>
		/// Sets the via hole size (inner) and outer size for track sections inside the block. The
		/// dialog starts at 40 and viaouterk.
		/// </summary>
		private void changeviasizes_Click(object sender, System.EventArgs e)
		{
			int k;
			int inner=40;
			int outer=viaouterk;
		L0:Form12 p=new Form12();
			p.textBox1.Text=System.Convert.ToString(inner);
			p.textBox2.Text=System.Convert.ToString(outer);
			p.textBox1.MaxLength=3;
			p.textBox2.MaxLength=3;
			p.textBox1.Focus();
			p.textBox1.Select();
			p.ShowDialog();
			if (p.dr==0) return;
			try
			{
				inner = System.Convert.ToInt32(p.textBox1.Text);
				outer = System.Convert.ToInt32(p.textBox2.Text);
			}
			catch

			{
				MessageBox.Show("Bad number.");
				goto L0;
			}
			// The hole must be smaller than the outer size, and both must be 1 to 999. The inner ≥
			// outer test runs first.
			if (inner>=outer)
			{
				MessageBox.Show("Hole size must be smaller than via outer size.");
				goto L0;
			}
			if (inner<1 || inner>999)
			{
				MessageBox.Show ("Hole size out of range.");
				goto L0;
			}
			if (outer<1 || outer>999)
			{
				MessageBox.Show ("Via outer size out of range.");
				goto L0;
			}
			k=1;
		// At the list end both sizes are also kept in nexttrackviainner and nexttrackviaouter.
		L10:if (trackdata[k]==65535)
			{
				nexttrackviainner=inner;
				nexttrackviaouter=outer;
				redraw();
				return;
			}
			k+=16;					// target
		L12:if (trackdata[k]==0xfffe)
			{
				k++;
				goto L10;
			}
			globaldx=trackdata[k];
			globalcx=trackdata[k+1];
			// Only sections whose point passes dxcxinsideboxq get the new sizes, in words +7 and
			// +8.
			if (dxcxinsideboxq(globaldx,globalcx)!=0)
			{
				trackdata[k+7]=inner;
				trackdata[k+8]=outer;
			}
			k+=9;
			goto L12;						// target increments
		}

		/// <summary>
		/// Sets the current symbol's angle to a value from 0 to 359. A symbol whose library entry
		/// has a pad with flag 0x1000 may only use 0, 90, 180 or 270.
		/// </summary>
		private void symbolangleclick(object sender, System.EventArgs e)
		{
			int k,edi,oldang;
			oldang=symboldata[symbolmaxadd+10];
		L0:Form18 p=new Form18();
			k=symboldata[symbolmaxadd+10];
			p.textBox1.Text=System.Convert.ToString(k);
			p.textBox1.Select();
			p.textBox1.Focus();
			p.textBox1.AcceptsReturn=true;
			p.ShowDialog();
			if (p.dr==0) return;
			try
			{
				k = System.Convert.ToInt32(p.textBox1.Text);
			}
			catch

			{
				MessageBox.Show("Bad number.");
				goto L0;
			}
			if (k>359 || k<0)
			{
				MessageBox.Show ("Angle out of range.");
				goto L0;
			}
			copymaintozero();								// -----> info
			edi=symbolmaxadd;
			edi+=12;
			schemnamebuff="";
		// Collects the symbol's name from word +12 up to the 255 terminator into schemnamebuff,
		// then schem_name_existq looks it up in the library.
		L2:if (symboldata[edi]==255)
			{
				goto L3;
			}
			schemnamebuff+=(char)symboldata[edi];
			edi++; goto L2;
		L3:if (schem_name_existq()==0)
			{
				MessageBox.Show("Fatal error reading library","Symbol angle.");
				while (true)
				{
				}
			}
			// Starting from lastschemdi, this walks past the definition header and name, a
			// 65535-ended block, and then 6-word records each with a 255-ended string. It stops at
			// the pad list, whose 6-word entries end at 65535.
			edi=lastschemdi;					// start of symbol text name
			edi+=schdefdatawidth;
			edi=slibrarypast255(edi);
			while (slibrary[edi]!=65535)
				edi++;
			edi++;
			while (slibrary[edi]!=65535)
			{
				edi+=6;
				edi=slibrarypast255(edi);
			}
			edi++;
			while (slibrary[edi]!=65535)
			{
				if ((slibrary[edi+2]&0x1000)!=0x0)											// rectangular pad vias
				{
					if (k!=0 && k!=90 && k!=180 && k!=270)											// allowed angle
					{
						MessageBox.Show("Only angles 0/90/180/270 allowed if symbol has square/rectangular pads");
						changefunction0();
						return;
					}
				}
				edi+=6;
			}
			// Word +11 shifts by the same change as the angle. For example, an old angle of 90, a
			// new angle of 180 and a +11 of 100 gives 190.
			symboldata[symbolmaxadd+10]=k;
			symboldata[symbolmaxadd+11]=makeless360(symboldata[symbolmaxadd+11]-(oldang-k));
			lineuptracks();
			symbolinfo();
			redraw();
		}

		private void symbolcurrclick(object sender, System.EventArgs e)
		{
			symboloriginxy();
			middlex=symboldata[symbolmaxadd];
			middley=symboldata[symbolmaxadd+1];
			redraw();
		}

		/// <summary>
		/// Removes the current symbol by copying each later symbol down over it: 12 header words,
		/// then two strings that each end in 255. A new 65535 marker is written at the new end.
		/// </summary>
		private void symboldelclick(object sender, System.EventArgs e)
		{
			copymaintozero();									// ---> INFO
			int edi,eax,ebx;
			ebx=symbolmaxadd;				// target
			edi=fulldioversymbol(ebx);				// source
    L1: if (symboldata[edi]==65535)		// move a symbol
			{
				goto L4;
			}
			for (eax=1;eax<=12;eax++)
			{
				symboldata[ebx]=symboldata[edi];
				edi++;
				ebx++;
			}
		L2:eax=symboldata[edi];
			symboldata[ebx]=eax;
			edi++;
			ebx++;
			if (eax==255)
			{
				goto L3;
			}
			goto L2;			// move string
		L3 :eax=symboldata[edi];
			symboldata[ebx]=eax;
			edi++;
			ebx++;
			if (eax==255)
			{
				goto L1;
			}
			goto L3;						// move string
		L4: symboldata[ebx]=65535;

			lineuptracks();
			tidyupintlibrary();
			changefunction0();										// ---> INFOchange
			redraw();
		}

		private void symbolmoverefclick(object sender, System.EventArgs e)
		{
			statusbar1str = "Move Reference. Move cursor to position then click left mouse button.";
			mode=mode_movereference;
			sb1update();
		}

		private void symbolflipclick(object sender, System.EventArgs e)
		{
			copymaintozero();							// -----> info
			symboldata[symbolmaxadd+2]^=set11;
			lineuptracks();
			symbolinfo();										// mode 1 only
			redraw();
		}

		private void symbolmoveclick(object sender, System.EventArgs e)
		{
			statusbar1str = "Move cursor to position for symbol move then click left mouse button.";
			mode=mode_movesymbol;
			sb1update();
		}

		/// <summary>
		/// Clears bit 4 of the current symbol's flags, the same bit blockmovableclick clears.
		/// </summary>
		private void symbolmovableclick(object sender, System.EventArgs e)
		{
			symboldata[symbolmaxadd+2]=symboldata[symbolmaxadd+2]&0xfffb;
			symbolinfo();										// mode 1 only
			sb1update();
		}

		/// <summary>
		/// Changes the current symbol's reference number to a value from 1 to 65500. The new number
		/// must be unused among symbols with the same word +8. Tracks that pointed at the old
		/// number are then repointed.
		/// </summary>
		private void symbolrefnumberclick(object sender, System.EventArgs e)
		{
			int edi,eax,ebp,esi;
			int current=symboldata[symbolmaxadd+7];
			int copy=symboldata[symbolmaxadd+7];
			esi=symboldata[symbolmaxadd+8];
		L0:Form20 p=new Form20();
			p.textBox1.MaxLength=5;
			p.textBox1.Focus();
			p.textBox1.Select();
			p.ShowDialog();
			if (p.dr==0) return;
			try
			{
				current = System.Convert.ToInt32(p.textBox1.Text);
			}
			catch

			{
				MessageBox.Show("Bad number.");
				goto L0;
			}
			if (current<1 || current>65500)
			{
				MessageBox.Show ("Number out of range.");
				goto L0;
			}
			// An unchanged number exits before any data is touched.
			if (copy==current) return;
			edi=1;
		L2:if (symboldata[edi]==65535) goto L1;
			if (symboldata[edi+7]!=current ||(symboldata[edi+8]!=symboldata[symbolmaxadd+8]))
			{
				edi=fulldioversymbol(edi);
				goto L2;
			}
			MessageBox.Show("Number already in use.","Reference number");
			goto L0;
		L1:copymaintozero();										// ---> INFO
			edi=symbolmaxadd;
			symboldata[edi+7]=current;
			ebp=current;
			edi=1;
		L3:if (trackdata[edi]==65535)
			{
				goto L15;
			}
			edi+=16;					// target diopar4
		// A section is repointed when the low byte of +3 equals the symbol's +8 and +4 holds the
		// old number. For example, with +8 = 3 and a change from 5 to 12, a section with 3 and 5
		// becomes 12.
		L4:if ((trackdata[edi+3]&255)!=esi)
			{
				goto L5;
			}
			if (trackdata[edi+4]!=copy)
			{
				goto L5;
			}
			trackdata[edi+4]=ebp;
		L5:edi+=9;
			if (trackdata[edi]!=0xfffe)
			{
				goto L4;
			}
			edi++;
			goto L3;
		L15:symbolinfo();								// -----> info
			redraw();
		}

		/// <summary>
		/// Only enters the repeat-symbol mode; the copy happens on the next left click.
		/// </summary>
		private void symbolrepeatclick(object sender, System.EventArgs e)
		{
			statusbar1str = "Move cursor to position for symbol repeat then click left mouse button.";
			mode=mode_repeatsymbol;
			sb1update();
		}
	}
}
