/*
 * Handles menu commands that edit the 26 reference names, separators, the value label and a
 * rectangular block, and prints that block. Elements live in flat numeric arrays (refdata,
 * condata, trackdata, textdata, seperdata) that are read from index 1 and end with 0xffff; a track
 * is a run of points ended by 0xfffe. Bit 0x100 of a record's flag word picks the connections,
 * tracks and text a block operation touches, while references and the value label are picked by
 * position inside the block. Rotations pass each point through the shared fields globaldx/globalcx
 * about originx/originy: a dry run on the four block corners must succeed before copymaintozero
 * runs and the arrays are rewritten in place. Several handlers only set mode and status text and
 * leave the work to a later mouse click, and printing goes PrintDialog, resolution dialog,
 * pd_PrintPage, then printredraw, which clips, shifts and scales each element to the block.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace schsymb52
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Lets the user edit the 26 reference-name slots held in reftypes, each 8 bytes wide: up
        /// to 7 character bytes followed by a 0xff terminator. Edits are built in reftypes2 and
        /// reach reftypes only after the dialog is accepted with no duplicated names.
        /// </summary>
        private void refnamesclick(object sender, System.EventArgs e)
        {
            int j, k;
            Form13 frm13inst=new Form13();
            // Seven characters per box leaves room for the 0xff terminator inside each 8-byte
            // slot.
            frm13inst.textBox1.MaxLength=7;
            frm13inst.textBox2.MaxLength=7;
            frm13inst.textBox3.MaxLength=7;
            frm13inst.textBox4.MaxLength=7;
            frm13inst.textBox5.MaxLength=7;
            frm13inst.textBox6.MaxLength=7;
            frm13inst.textBox7.MaxLength=7;
            frm13inst.textBox8.MaxLength=7;
            frm13inst.textBox9.MaxLength=7;
            frm13inst.textBox10.MaxLength=7;
            frm13inst.textBox11.MaxLength=7;
            frm13inst.textBox12.MaxLength=7;
            frm13inst.textBox13.MaxLength=7;
            frm13inst.textBox14.MaxLength=7;
            frm13inst.textBox15.MaxLength=7;
            frm13inst.textBox16.MaxLength=7;
            frm13inst.textBox17.MaxLength=7;
            frm13inst.textBox18.MaxLength=7;
            frm13inst.textBox19.MaxLength=7;
            frm13inst.textBox20.MaxLength=7;
            frm13inst.textBox21.MaxLength=7;
            frm13inst.textBox22.MaxLength=7;
            frm13inst.textBox23.MaxLength=7;
            frm13inst.textBox24.MaxLength=7;
            frm13inst.textBox25.MaxLength=7;
            frm13inst.textBox26.MaxLength=7;
            
            // Slot i starts at byte i*8, so textBox1 reads from 0, textBox2 from 8 and textBox26
            // from 200. Each loop appends bytes as chars until it meets 0xff, so a slot whose
            // first byte is 0xff gives an empty box.
            j=0;
            frm13inst.textBox1.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox1.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8;
            frm13inst.textBox2.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox2.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8;
            frm13inst.textBox3.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox3.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8;
            frm13inst.textBox4.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox4.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8;
            frm13inst.textBox5.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox5.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8;
            frm13inst.textBox6.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox6.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8;
            frm13inst.textBox7.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox7.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8;
            frm13inst.textBox8.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox8.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8;
            frm13inst.textBox9.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox9.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8+8;
            frm13inst.textBox10.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox10.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8+8+8;
            frm13inst.textBox11.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox11.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8+8+8+8;
            frm13inst.textBox12.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox12.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8+8+8+8+8;
            frm13inst.textBox13.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox13.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8+8+8+8+8+8;
            frm13inst.textBox14.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox14.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
            frm13inst.textBox15.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox15.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
            frm13inst.textBox16.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox16.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
            frm13inst.textBox17.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox17.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
            frm13inst.textBox18.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox18.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
            frm13inst.textBox19.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox19.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
            frm13inst.textBox20.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox20.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
            frm13inst.textBox21.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox21.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
            frm13inst.textBox22.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox22.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
            frm13inst.textBox23.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox23.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
            frm13inst.textBox24.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox24.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
            frm13inst.textBox25.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox25.Text+=((char)reftypes[j]).ToString(); j++;
            }
            j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
            frm13inst.textBox26.Text="";
            while(!(reftypes[j]==0xff))
            {
                frm13inst.textBox26.Text+=((char)reftypes[j]).ToString(); j++;
            }
            
            int m, n;
            bool duplicated;
            // The same form instance is shown again after a duplicate, so the boxes keep what the
            // user typed and only the clash needs correcting.
            do
            {
                duplicated=false;
                
                frm13inst.textBox1.SelectAll();
                frm13inst.ShowDialog();
                
                // A dr of 0 returns before anything is copied into reftypes, so reftypes keeps its
                // old contents even if an earlier round already filled reftypes2.
                if(frm13inst.dr==0)
                return;
                
                // Each box is written back into its 8-byte slot of reftypes2 as one byte per char
                // and then terminated with 255. With at most 7 chars the terminator lands no
                // further than slot offset 7, inside the slot.
                j=0;
                for(k=0;k<=frm13inst.textBox1.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox1.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8;
                for(k=0;k<=frm13inst.textBox2.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox2.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8;
                for(k=0;k<=frm13inst.textBox3.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox3.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8;
                for(k=0;k<=frm13inst.textBox4.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox4.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8;
                for(k=0;k<=frm13inst.textBox5.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox5.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox6.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox6.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox7.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox7.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox8.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox8.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox9.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox9.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox10.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox10.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox11.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox11.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox12.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox12.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox13.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox13.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox14.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox14.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox15.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox15.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox16.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox16.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox17.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox17.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox18.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox18.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox19.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox19.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox20.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox20.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox21.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox21.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox22.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox22.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox23.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox23.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox24.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox24.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox25.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox25.Text[k]; j++;
                }
                reftypes2[j]=255; 
                j=0+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8+8;
                for(k=0;k<=frm13inst.textBox26.Text.Length-1; k++)
                {
                    reftypes2[j]=(byte)frm13inst.textBox26.Text[k]; j++;
                }
                reftypes2[j]=255; 
                
                // Compares every ordered pair of different slots, rebuilding both strings from
                // reftypes2 each time. Two empty slots never clash, and an empty slot never
                // matches a non-empty one. Equal non-empty names, e.g. "R" in slot 0 and slot 3,
                // show the warning and set duplicated, which ends both loops and reopens the
                // dialog.
                for(j=0;j<26 && !duplicated; j++)
                {
                    for(k=0;k<26;k++)
                    {
                        if(j==k) 
                        {
                            continue;
                        }
                        m=(j*8);
                        String t1="";
                        while(!(reftypes2[m]==255))
                        {
                            t1+=((char)reftypes2[m]).ToString(); m++;
                        }
                        n=(k*8);
                        String t2="";
                        while(!(reftypes2[n]==255))
                        {
                            t2+=((char)reftypes2[n]).ToString(); n++;
                        }
                        if(t1=="" && t2=="") 
                        continue;
                        if(t1!=t2)
                        continue;
                        MessageBox.Show("Not recommended, reference duplicated: "+t1);
                        duplicated=true;
                        break;
                    }
                }
            }
            while(duplicated);
            
            // (25+1)*8 = 208 bytes are copied, exactly the 26 slots.
            for(j=0;j<(25+1)*8; j++)
            reftypes[j]=reftypes2[j];
            
            redraw();
        }
        /// <summary>
        /// A separator holds only a y value (printredraw draws each one as a horizontal line). So
        /// middley takes the value at seperdata[sepermaxadd] while middlex is fixed at MIDDLELIMIT.
        /// </summary>
        private void sepercurrclick(object Sender, System.EventArgs e)
        {
            middley=seperdata[sepermaxadd];
            middlex=MIDDLELIMIT;
            seperoriginxy(); redraw();
        }
        
        /// <summary>
        /// Removes the separator at index sepermaxadd by shifting every later entry down one place.
        /// The 0xffff terminator is copied as well, and the loop stops once it has landed at k1.
        /// For example, [a, b, 0xffff] with sepermaxadd at a becomes [b, 0xffff, 0xffff]. If
        /// sepermaxadd already points at the terminator, nothing moves.
        /// </summary>
        private void seperdeleteclick(object Sender, System.EventArgs e)
        {
            int k1, k2;
            
            k1=sepermaxadd;
            k2=k1+1;
            while(!(seperdata[k1]==0xffff))
            {
                seperdata[k1]=seperdata[k2];
                k2++; k1++;
            }
            
            redraw();  changefunction0();
        }
        
        /// <summary>
        /// Moves the view middle point onto the value label's position, then lets valueoriginxy
        /// work from it before redrawing.
        /// </summary>
        private void valuecurrclick(object Sender, System.EventArgs e)
        {
            middlex=valuex; middley=valuey;
            valueoriginxy(); redraw();
        }
        
        /// <summary>
        /// Only switches mode to mode_movevalue and updates the status bar; the label moves when a
        /// later left click is handled in that mode.
        /// </summary>
        private void valuemoveclick(object Sender, System.EventArgs e)
        {
            
            statusbar1str="Move Value. Move cursor to new position then click left mouse button.";
            mode=mode_movevalue;
            sb1update();
        }

        /// <summary>
        /// changefunction0 runs before the room check, so it happens even when the command is
        /// refused. mmu(2,2) must return 1 for repeat mode to be entered; any other result leaves
        /// mode unchanged.
        /// </summary>
        private void seperrepeatclick(object Sender, System.EventArgs e)
        {
            changefunction0();
            
            if( (mmu(2,2))!=1)
            {
                MessageBox.Show("No room for new seperator.", "Repeat seperator");
                return;
            }
            
            mode=mode_repeatseperator;
            statusbar1str="Repeat seperator. Move cursor to position then click left mouse button.";
            sb1update();
        }
        
        
        /// <summary>
        /// Rotates the block contents a quarter turn about (originx, originy) using
        /// anticlockwiseglobaldxcx. The corner dry run comes first, so a refused rotation leaves
        /// every array untouched; copymaintozero is called only once the rotation will go ahead.
        /// </summary>
        private void blockanticlick(object Sender, System.EventArgs e)
        {
            
            if(dummyanticlockwise()!=0)
            {
                MessageBox.Show("Function out of range.", "Blockmode.");
                return;
            }
            
            copymaintozero();
            
            // Reference records are 3 shorts from index 1. A reference is rotated when its
            // position lies inside the block according to dxcxinsideboxq, not according to a flag
            // bit.
            int k1;
            k1=1;
            while(!(refdata[k1]==0xffff))
            {
                globaldx=refdata[k1];
                globalcx=refdata[k1+1];
                if(dxcxinsideboxq(globaldx, globalcx)!=0)
                {
                    anticlockwiseglobaldxcx();
                    refdata[k1]=globaldx;
                    refdata[k1+1]=globalcx;
                }
                k1=k1+3;
            }
            
            // The value label follows the same inside-the-block rule as references.
            globaldx=valuex;
            globalcx=valuey;
            if(dxcxinsideboxq(globaldx, globalcx)!=0)
            {
                anticlockwiseglobaldxcx();
                valuex=globaldx;
                valuey=globalcx;
            }
            
            
            // Both block corners are rotated too, so the block stays over the moved contents.
            // Afterwards bstartx may exceed bendx (or bstarty exceed bendy); correctblockcoords
            // puts this right before printing.
            globaldx=bstartx;
            globalcx=bstarty;
            anticlockwiseglobaldxcx();
            bstartx=globaldx;
            bstarty=globalcx;
            globaldx=bendx;
            globalcx=bendy;
            anticlockwiseglobaldxcx();
            bendx=globaldx;
            bendy=globalcx;
            
            
            // Connection records are 10 shorts with the flag word at k1+2. The three points at
            // offsets 0, 4 and 8 are rotated, and the value at k1+7 steps down one within 0..3:
            // e.g. 0 becomes (0-1)&3 = 3, so four turns bring it back.
            k1=1;
            while(!(condata[k1]==0xffff))
            {
                if((condata[k1+2]&0x100)!=0)
                {
                    globaldx=condata[k1];
                    globalcx=condata[k1+1];
                    int par51=globaldx;
                    int par52=globalcx;
                    anticlockwiseglobaldxcx();
                    condata[k1]=globaldx;
                    condata[k1+1]=globalcx;
                    globaldx=condata[k1+4];
                    globalcx=condata[k1+5];
                    par51=globaldx;
                    par52=globalcx;
                    anticlockwiseglobaldxcx();
                    condata[k1+4]=globaldx;
                    condata[k1+5]=globalcx;
                    globaldx=condata[k1+8];
                    globalcx=condata[k1+9];
                    par51=globaldx;
                    par52=globalcx;
                    anticlockwiseglobaldxcx();
                    condata[k1+8]=globaldx;
                    condata[k1+9]=globalcx;
                    
                    condata[k1+7]=(short)((condata[k1+7]-1)&3);
                    
                }
                k1=k1+10;
                // The next connection record is read at the index returned by condatapast255, not
                // simply at k1+10.
                k1=condatapast255(k1);
            }
            
            
            // A track is a run of 4-short points ended by 0xfffe, with its flag read at k1+4+2,
            // i.e. offset 2 of its second point. For a selected track, the first two shorts of
            // every point are rotated. The closing k1++ steps over the 0xfffe so k1 lands on the
            // next track or on 0xffff.
            k1=1;
            while(!(trackdata[k1]==0xffff))
            {
                if((trackdata[k1+4+2]&0x100)!=0)
                {
                    while(!(trackdata[k1]==0xfffe))
                    {
                        globaldx=trackdata[k1];
                        globalcx=trackdata[k1+1];
                        anticlockwiseglobaldxcx();
                        trackdata[k1]=globaldx;
                        trackdata[k1+1]=globalcx;
                        k1=k1+4;			
                    }
                    k1++;
                }
                else
                {
                    // Unselected tracks are skipped point by point, ending at the same next-track
                    // position.
                    while(!(trackdata[k1]==0xfffe))
                    k1=k1+4;
                    k1++;
                }
            }
            
            
            
            // Text records are 6 shorts with the flag word at k1+2 and a 0..3 direction at k1+4,
            // stepped down the same way as for connections.
            k1=1;
            while(!(textdata[k1]==0xffff))
            {
                if((textdata[k1+2]&0x100)!=0)
                {
                    globaldx=textdata[k1];
                    globalcx=textdata[k1+1];
                    anticlockwiseglobaldxcx();
                    textdata[k1]=globaldx;
                    textdata[k1+1]=globalcx;
                    
                    textdata[k1+4]=(byte)((textdata[k1+4]-1)&3);
                    
                }
                k1=k1+6;
                k1=textdatapast255(k1);
            }
            
            redraw();
        }

        /// <summary>
        /// Returns 1 as soon as any block corner, once rotated by anticlockwiseglobaldxcx, fails
        /// globaldxcxonfieldq; otherwise returns 0. All four corner combinations are tried because
        /// the extremes of a turned rectangle are its corners. globaldx and globalcx are left
        /// holding the last corner tested.
        /// </summary>
        private int dummyanticlockwise()
        {
            int Sf;
            Sf=1;
            
            globaldx=bstartx;
            globalcx=bstarty;
            anticlockwiseglobaldxcx();
            if(globaldxcxonfieldq()==0) 
            return(Sf);
            globaldx=bstartx;
            globalcx=bendy;
            anticlockwiseglobaldxcx();
            if(globaldxcxonfieldq()==0) 
            return(Sf);
            globaldx=bendx;
            globalcx=bstarty;
            anticlockwiseglobaldxcx();
            if(globaldxcxonfieldq()==0) 
            return Sf;
            globaldx=bendx;
            globalcx=bendy;
            anticlockwiseglobaldxcx();
            if(globaldxcxonfieldq()==0) 
            return(Sf);
            
            Sf=0;
            return(Sf);
        }
        
        /// <summary>
        /// Turns (globaldx, globalcx) a quarter turn about (originx, originy). With dx = x-originx
        /// and dy = y-originy, the new point is (originx+dy, originy-dx); for origin (100,100), the
        /// point (110,100) becomes (100,90). t1 holds the new y so globalcx is overwritten only
        /// after its old value has been read into Sf.
        /// </summary>
        private void anticlockwiseglobaldxcx()
        {
            int Sf;
            Sf=globaldx;
            Sf-=originx;
            Sf=-Sf;
            Sf+=originy;
            int t1=Sf;
            Sf=globalcx;
            globalcx=t1;
            Sf-=originy;
            Sf+=originx;
            globaldx=Sf;
        }
        
        /// <summary>
        /// Moves the view middle point onto the block's rotation origin.
        /// </summary>
        private void blockcurrclick(object Sender, System.EventArgs e)
        {
            middlex=originx;
            middley=originy;
            redraw();
        }

        /// <summary>
        /// Deletes the flagged items from each array, calling copymaintozero before anything is
        /// removed. After an erase k1 is not advanced, so the record now sitting at k1 is tested
        /// next. This depends on each erase call removing the record at k1; otherwise the loop
        /// would not end.
        /// </summary>
        private void blockeraseclick(object Sender, System.EventArgs e)
        {
            copymaintozero();
            
            int k1;
            
            
            k1=1;
            while(!(textdata[k1]==0xffff))
            {
                if((textdata[k1+2]&0x100)!=0)
                {
                    erasetext(k1);
                    continue;
                }
                k1=k1+6;
                k1=textdatapast255(k1);
            }
            
            
            k1=1;
            while(!(trackdata[k1]==0xffff))
            {
                if((trackdata[k1+4+2]&0x100)!=0)
                {
                    erasetrack(k1);
                    continue;
                }
                while(!(trackdata[k1]==0xfffe))
                k1=k1+4;
                k1++;
            }
            

            k1=1;
            while(!(condata[k1]==0xffff))
            {
                if((condata[k1+2]&0x100)!=0)
                {
                    erasecon(k1);
                    continue;
                }
                k1=k1+10;
                k1=condatapast255(k1);
            }
            

            // References are erased by their own 0x100 flag at k1+2, whereas rotation picks them
            // by position inside the block.
            k1=1;
            while(!(refdata[k1]==0xffff))
            {
                if((refdata[k1+2]&0x100)!=0)
                {
                    eraseref(k1);
                    continue;
                }
                k1=k1+3;
            }
            
            redraw();
        }

        /// <summary>
        /// Clockwise twin of blockanticlick, with the same dry run, copymaintozero, inside-block
        /// rule for references and value, and flag rule for connections, tracks and text.
        /// Directions here step up instead, e.g. 3 becomes (3+1)&amp;3 = 0.
        /// </summary>
        private void blockclockclick(object Sender, System.EventArgs e)
        {
            
            if(dummyclockwise()!=0)
            {
                MessageBox.Show("Function out of range.", "Blockmode.");
                return;
            }
            
            copymaintozero();
            
            
            int k1;
            k1=1;
            while(!(refdata[k1]==0xffff))
            {
                globaldx=refdata[k1];
                globalcx=refdata[k1+1];
                if(dxcxinsideboxq(globaldx, globalcx)!=0)
                {
                    clockwiseglobaldxcx();
                    refdata[k1]=globaldx;
                    refdata[k1+1]=globalcx;
                }
                k1=k1+3;
            }
            
            globaldx=valuex;
            globalcx=valuey;
            if(dxcxinsideboxq(globaldx, globalcx)!=0)
            {
                clockwiseglobaldxcx();
                valuex=globaldx;
                valuey=globalcx;
            }
            
            
            globaldx=bstartx;
            globalcx=bstarty;
            clockwiseglobaldxcx();
            bstartx=globaldx;
            bstarty=globalcx;
            globaldx=bendx;
            globalcx=bendy;
            clockwiseglobaldxcx();
            bendx=globaldx;
            bendy=globalcx;
            
            
            k1=1;
            while(!(condata[k1]==0xffff))
            {
                if((condata[k1+2]&0x100)!=0)
                {
                    globaldx=condata[k1];
                    globalcx=condata[k1+1];
                    int par51=globaldx;
                    int par52=globalcx;
                    clockwiseglobaldxcx();
                    condata[k1]=globaldx;
                    condata[k1+1]=globalcx;
                    globaldx=condata[k1+4];
                    globalcx=condata[k1+5];
                    par51=globaldx;
                    par52=globalcx;
                    clockwiseglobaldxcx();
                    condata[k1+4]=globaldx;
                    condata[k1+5]=globalcx;
                    globaldx=condata[k1+8];
                    globalcx=condata[k1+9];
                    par51=globaldx;
                    par52=globalcx;
                    clockwiseglobaldxcx();
                    condata[k1+8]=globaldx;
                    condata[k1+9]=globalcx;
                    
                    condata[k1+7]=(short)((condata[k1+7]+1)&3);
                    
                }
                k1=k1+10;
                k1=condatapast255(k1);
            }
            
            
            k1=1;
            while(!(trackdata[k1]==0xffff))
            {
                if((trackdata[k1+4+2]&0x100)!=0)
                {
                    while(!(trackdata[k1]==0xfffe))
                    {
                        globaldx=trackdata[k1];
                        globalcx=trackdata[k1+1];
                        clockwiseglobaldxcx();
                        trackdata[k1]=globaldx;
                        trackdata[k1+1]=globalcx;
                        k1=k1+4;			
                    }
                    k1++;
                }
                else
                {
                    while(!(trackdata[k1]==0xfffe))
                    k1=k1+4;
                    k1++;
                }
            }
            
            
            
            k1=1;
            while(!(textdata[k1]==0xffff))
            {
                if((textdata[k1+2]&0x100)!=0)
                {
                    globaldx=textdata[k1];
                    globalcx=textdata[k1+1];
                    clockwiseglobaldxcx();
                    textdata[k1]=globaldx;
                    textdata[k1+1]=globalcx;
                    
                    textdata[k1+4]=(byte)((textdata[k1+4]+1)&3);
                    
                }
                k1=k1+6;
                k1=textdatapast255(k1);
            }
            
            redraw();
        }

        /// <summary>
        /// Only arms mode_blockmodeorigin; the status text asks for the left click that sets the
        /// origin.
        /// </summary>
        private void blockoriginclick(object Sender, System.EventArgs e)
        {
            statusbar1str="Move cursor to position for origin then click left mouse button.";
            mode=mode_blockmodeorigin;
            sb1update();
        }

        /// <summary>
        /// Only arms mode_blockmoderepeat; the work is done when a later left click is handled in
        /// that mode.
        /// </summary>
        private void blockrepeatclick(object Sender, System.EventArgs e)
        {
            mode=mode_blockmoderepeat;
            statusbar1str="Move cursor to position then click left mouse button.";
            sb1update();
        }

        /// <summary>
        /// Only arms mode_blockmodeshift; the work is done when a later left click is handled in
        /// that mode.
        /// </summary>
        private void blockshiftclick(object Sender, System.EventArgs e)
        {
            mode=mode_blockmodeshift;
            statusbar1str="Move cursor to position then click left mouse button.";
            sb1update();
        }

        /// <summary>
        /// Prints through a chain of two dialogs: the printer dialog, then Form46 listing the
        /// chosen printer's resolutions. Cancelling either dialog returns without printing. The
        /// picked resolution goes into DefaultPageSettings, and pd_PrintPage draws the page.
        /// </summary>
        private void blockprinterclick(object Sender, System.EventArgs e)
        {
            String result;
            
            System.Drawing.Printing.PrintDocument pd1=new System.Drawing.Printing.PrintDocument();
            PrintDialog printDialog1 = new PrintDialog();
            result=printDialog1.ShowDialog().ToString();
            
            
            // The dialog result is compared by its name text, so anything other than OK stops
            // here.
            if(result!="OK") 
            return;


            pd1.PrinterSettings=printDialog1.PrinterSettings;
            
            Form46 formprof1=new Form46();
            System.Drawing.Printing.PrinterResolution pr1=pd1.PrinterSettings.PrinterResolutions[0];
            
            for(int k1=0; k1<pd1.PrinterSettings.PrinterResolutions.Count; k1++)
            {
                pr1=pd1.PrinterSettings.PrinterResolutions[k1];
                formprof1.comboBox1.Items.Add(pr1);
                formprof1.comboBox1.SelectedIndex=0;
            }
            
            // DropDownList limits the choice to the listed resolutions, added in collection order,
            // so SelectedIndex can index PrinterResolutions directly.
            formprof1.comboBox1.DropDownStyle=ComboBoxStyle.DropDownList;
            formprof1.ShowDialog();
            
            if(formprof1.DialogResult!=DialogResult.OK)
            return;

            pd1.DefaultPageSettings.PrinterResolution=pd1.PrinterSettings.PrinterResolutions[formprof1.comboBox1.SelectedIndex];
            
            
            // pd_PrintPage never sets HasMorePages, so a single page is printed.
            pd1.PrintPage+=new System.Drawing.Printing.PrintPageEventHandler(pd_PrintPage);
            pd1.Print();
        }
        
        /// <summary>
        /// Clockwise twin of dummyanticlockwise: returns 1 if any rotated corner leaves the field,
        /// 0 otherwise.
        /// </summary>
        private int dummyclockwise()
        {
            int Sf;
            Sf=1;
            
            globaldx=bstartx;
            globalcx=bstarty;
            clockwiseglobaldxcx();
            if(globaldxcxonfieldq()==0) 
            return(Sf);
            globaldx=bstartx;
            globalcx=bendy;
            clockwiseglobaldxcx();
            if(globaldxcxonfieldq()==0) 
            return(Sf);
            globaldx=bendx;
            globalcx=bstarty;
            clockwiseglobaldxcx();
            if(globaldxcxonfieldq()==0) 
            return(Sf);
            globaldx=bendx;
            globalcx=bendy;
            clockwiseglobaldxcx();
            if(globaldxcxonfieldq()==0) 
            return(Sf);
            
            Sf=0;
            return(Sf);
        }
        
        /// <summary>
        /// Quarter turn opposite to anticlockwiseglobaldxcx: the new point is (originx-dy,
        /// originy+dx). With origin (100,100), the point (110,100) becomes (100,110), and (100,90)
        /// goes back to (110,100).
        /// </summary>
        private void clockwiseglobaldxcx()
        {
            int Sf;
            
            Sf=globaldx;
            Sf-=originx;
            Sf+=originy;
            int t1=Sf;
            Sf=globalcx;
            globalcx=t1;
            Sf-=originy;
            Sf=-Sf;
            Sf+=originx;
            globaldx=Sf;
        }
        
        
        private void pd_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            printredraw(e);
        }
        
        /// <summary>
        /// Prints the block's contents clipped to the block. correctblockcoords must run first
        /// because the clip tests assume bstartx&lt;=bendx and bstarty&lt;=bendy, which a rotation
        /// can break. Drawing order is tracks, separators, connections, references, value, then
        /// text.
        /// </summary>
        private void printredraw(System.Drawing.Printing.PrintPageEventArgs e)
        {
            
            correctblockcoords();
            
            
            int k1;
            k1=1;
            // Within a track, points k1 and k1+4 form one segment while the point after k1 is not
            // 0xfffe. The width is taken from offset 3 of the second point and scaled with
            // scalemx. After the last segment, k1+4+1 skips the final point and the 0xfffe.
            while(!(trackdata[k1]==0xffff))
            {
                while(!(trackdata[k1+4]==0xfffe))
                {
                    tx1=trackdata[k1];
                    ty1=trackdata[k1+1];
                    tx2=trackdata[4+k1];
                    ty2=trackdata[4+k1+1];
                    radius=trackdata[k1+4+3];
                    radius=scalemx(radius);
                    printdrawtrack(e);
                    k1=k1+4;
                }    
                k1=k1+4+1;			
            }
            
            k1=1;
            // Each separator's single y value becomes a horizontal line from LOWERLIMIT to x 48000
            // with an unscaled width of 1, clipped to the block like a track.
            while(!(seperdata[k1]==0xffff))
            {
                ty1=seperdata[k1];
                ty2=ty1;
                tx1=LOWERLIMIT;
                tx2=48000;
                radius=1;
                printdrawtrack(e);
                k1++;
            }
            
            k1=1;
            while(!(condata[k1]==0xffff))
            {
                printdrawonecon(k1, e);
                k1=k1+10;
                k1=condatapast255(k1);
            }
            
            k1=1;
            while(!(refdata[k1]==0xffff))
            {
                printdrawoneref(k1, e);
                k1=k1+3;
            }	
            
            printdisplayvaluestring(e);
            
            k1=1;
            while(!(textdata[k1]==0xffff))
            {
                printdrawonetext(k1, e);
                k1=k1+6;
                k1=textdatapast255(k1);
            }
        }	
        
        /// <summary>
        /// Draws the segment (tx1,ty1)-(tx2,ty2) with width radius. Ends are first pulled into the
        /// block by printtruncate, and a segment whose two ends both lie beyond the same block edge
        /// is dropped.
        /// </summary>
        private void printdrawtrack(System.Drawing.Printing.PrintPageEventArgs e)
        {
            
            printtruncate();
            
            if((tx1<bstartx)&&
            (tx2<bstartx))
            return;
            
            if(tx1>bendx&&
            tx2>bendx)
            return;
            
            if((ty1<bstarty)&&
            (ty2<bstarty))
            return;
            
            if(ty1>bendy&&
            ty2>bendy)
            return;
            
            // The shift to block-relative coordinates must follow the edge tests, which compare
            // absolute coordinates. After scaling, the block's start corner lands at the graphics
            // origin.
            adjusttx1ty1tx2ty2();
            tx1=scalemx(tx1);
            ty1=scalemy(ty1);
            tx2=scalemx(tx2);
            ty2=scalemy(ty2);
            
            Pen pen1=new Pen(Color.Black);
            
            pen1.Width=radius;
            e.Graphics.DrawLine(pen1, tx1, ty1, tx2, ty2);
            
            pen1.Dispose();
            
            SolidBrush sb1=new SolidBrush(Color.Black);
            
            
            
            // Filled circles of diameter radius round off both ends. radius/2 uses integer
            // division, e.g. radius 5 places each circle's corner 2 units up and left of its end
            // point.
            e.Graphics.FillEllipse(sb1, tx1-radius/2, ty1-radius/2, radius, radius);
            e.Graphics.FillEllipse(sb1, tx2-radius/2, ty2-radius/2, radius, radius);
            
            return;
        }	
        
        /// <summary>
        /// Swaps start and end on each axis where needed so bstartx&lt;=bendx and
        /// bstarty&lt;=bendy; e.g. bstartx 300 and bendx 100 become 100 and 300.
        /// </summary>
        private void correctblockcoords()
        {
            int Sf;
            
            if(bstartx>bendx)
            {
                Sf=bstartx;
                bstartx=bendx;
                bendx=Sf;
            }
            
            if(bstarty>bendy)
            {
                Sf=bstarty;
                bstarty=bendy;
                bendy=Sf;
            }
        }
        
        private void adjusttx1ty1tx2ty2()
        {
            tx1-=bstartx;
            tx2-=bstartx;
            ty1-=bstarty;
            ty2-=bstarty;
        }
        
        /// <summary>
        /// Clips each end of the current segment that lies outside the block. The start goes to
        /// printtrunk as (x1,y1) with the end as (x2,y2); then the end goes in with the possibly
        /// clipped start as its partner. An end takes printtrunk's x1,y1 only when it returns 0;
        /// otherwise it stays put and may be dropped by the edge tests in printdrawtrack.
        /// </summary>
        private void printtruncate()
        {
            if(printtrackonscreenq(tx1, ty1)!=1)
            {
                x1=tx1;
                y1=ty1;
                x2=tx2;
                y2=ty2;
                
                if(printtrunk()==0)
                {
                    tx1=x1;
                    ty1=y1;
                }
            }
            
            
            if(printtrackonscreenq(tx2, ty2)==1)
            return;
            
            x1=tx2;
            y1=ty2;
            x2=tx1;
            y2=ty1;
            
            if(printtrunk()==0)
            {
                tx2=x1;
                ty2=y1;
            }
        }
        
        /// <summary>
        /// Returns 1 when (x, y) lies in the half-open block bstartx &lt;= x &lt; bendx and bstarty
        /// &lt;= y &lt; bendy, else 0. With bstartx 0 and bendx 100, x 0 is inside and x 100 is
        /// outside.
        /// </summary>
        private int printtrackonscreenq(int x, int y)
        {
            int Sf; 
            if((x<bendx)&&
            (x>=bstartx)&&
            (y<bendy)&&
            (y>=bstarty))
            Sf=1;
            else
            Sf=0;
            return(Sf);
        }
        
    }
}
