namespace britefen
{
  using System;
  using System.IO;

  public partial class Form1 : System.Windows.Forms.Form
  {
    void symbolswap2click(object sender,System.EventArgs e)
    {//sb1
    copymaintozero();
    Form21 form21;
    int i,j;
    int pin1,pin2;
    while(true)
    {
    form21=new Form21();
    form21.textBox1.Text="1"; form21.textBox2.Text="2";
    form21.textBox1.Focus(); form21.textBox1.Select();
    form21.ShowDialog();
    if (form21.dr==0) return;
    try{pin1=Convert.ToInt32(form21.textBox1.Text);
          pin2=Convert.ToInt32(form21.textBox2.Text);}
       catch {System.Windows.Forms.MessageBox.Show("Bad number."); continue;}
    // Both pins must lie in 0 to reset15. A bad entry shows the dialog again.
    if ((pin1<0)||(pin1>reset15)) System.Windows.Forms.MessageBox.Show("Pin number out of range.");
     else if ((pin2<0)||(pin2>reset15)) System.Windows.Forms.MessageBox.Show("Pin number out of range.");
     else break;
    }
    // The symbol name begins at word +12 and ends in 255.
    j=symbolmaxadd+12;
    schemnamebuff="";
    while (symboldata[j]!=255)
       {schemnamebuff=schemnamebuff+((char)symboldata[j]).ToString(); j++;}
    // The library entry for a symbol on the board must exist, otherwise the program exits.
    if (schem_name_existq()==0)
    {System.Windows.Forms.MessageBox.Show("Fatal error reading internal library.","Pin Swap.");System.Windows.Forms.Application.Exit();}
    lastschemdi2=lastschemdi; //lastschemdi points to the structure for the item in slibrary
    // Walk past the header, the name and the sections ended by 65535 marks, so that j lands on the
    // first pin record.
    j=lastschemdi2+schdefdatawidth; j=slibrarypast255(j);//65535 here
    while(slibrary[j]!=65535) j++;
    for(j++;slibrary[j]!=65535;j=slibrarypast255(j))
      j=j+6;j++;
    while (slibrary[j]!=65535) j=j+6;  j++;
    // Each pin record is 10 words followed by a 255-terminated name, and word +6 holds its pin
    // number. If the scan reaches the 65535 end mark without a match, the pin does not exist on
    // this schematic.
    for(i=j;slibrary[i]!=65535;i=slibrarypast255(i)) {if (slibrary[i+6]==pin1) {j=i;break;} i=i+10;}
        if (slibrary[i]==65535)
      {System.Windows.Forms.MessageBox.Show("Pin does not exist.","Pin Swap."); return;}
    lastschemdi2=lastschemdi; //lastschemdi points to the structure for the item in slibrary
    j=lastschemdi2+schdefdatawidth; j=slibrarypast255(j);//65535 here
    while(slibrary[j]!=65535) j++;
    for(j++;slibrary[j]!=65535;j=slibrarypast255(j))
      j=j+6;j++;
    while (slibrary[j]!=65535) j=j+6;  j++;
    for(i=j;slibrary[i]!=65535;i=slibrarypast255(i)) {if (slibrary[i+6]==pin2) {j=i;break;} i=i+10;}
        if (slibrary[i]==65535)
      {System.Windows.Forms.MessageBox.Show("Pin does not exist.","Pin Swap."); return;}
    i=symbolmaxadd;j=1;
    while(trackdata[j]!=65535)
    {   j=j+16;
        while(true)
        {
         // This loop runs at most once. Each break drops a connection that does not belong to the
         // current symbol.
         while(true)
         {//com_roo8 is the first byte of the connectivity ref type
          // Only connections with the set8 bit refer to a symbol. Their low byte must equal the
          // symbol's word +8 and word +4 its word +7.
          if ((trackdata[j+3]&set8)==0) break;
          if ((trackdata[j+3]&255)!=symboldata[i+8]) break;
          if (trackdata[j+4]!=symboldata[i+7]) break;
          // Pin1 is tested before pin2 and each test breaks, so a connection just changed to pin2
          // is not swapped back in the same pass.
          if(trackdata[j+5]==pin1){trackdata[j+5]=pin2;break;}
          if(trackdata[j+5]==pin2){trackdata[j+5]=pin1;break;}
          break;
         }
         j=j+9;
         if (trackdata[j]==reset0) {j++;break;} //if skip then finished
        }
    }
    lineuptracks();
    redraw();
    }
    
    void symbolunmovableclick(object sender,System.EventArgs e)
    {//sb1h
    // Bit 4 of word +2 marks the symbol unmovable. Line-up skips symbols carrying it.
    symboldata[symbolmaxadd+2]=symboldata[symbolmaxadd+2] | 4;
    symbolinfo();
    sb1update();
    }
    void symbollineupclick(object sender,System.EventArgs e)
    {//sb1i
    int pitch,minx,miny,x,y,i,j,k;
    Form23 form23;

    while(true)
    {
    form23=new Form23();
    form23.textBox1.Focus(); form23.textBox1.Select();
    form23.ShowDialog();
    if (form23.dr==0) return;
    try{pitch=Convert.ToInt32(form23.textBox1.Text);}
       catch {System.Windows.Forms.MessageBox.Show("Bad number."); continue;}
    // Accepted pitch is 100 to 4000. The dialog repeats until the value is valid or it is
    // cancelled.
    if ((pitch<100)||(pitch>4000)) System.Windows.Forms.MessageBox.Show("Pitch out of range.");
     else break;
    }
    copymaintozero();
    minx=symboldata[symbolmaxadd];
    miny=symboldata[symbolmaxadd+1];
    x=minx;y=miny;
    j=symbolmaxadd+12;
    for(i=1;symboldata[i]!=65535;i=fulldioversymbol(i))
    {   for(k=j;symboldata[k]!=255;k++) if (symboldata[k]!=symboldata[k-j+i+12]) goto skip0;
        if(symboldata[k]!=symboldata[k-j+i+12]) goto skip0;
        if((symboldata[i+2]&4)!=0) goto skip0 ;//cant move unmovable
        if(i==symbolmaxadd) goto skip0;//cant move current 
        y=y+pitch;
        // Fill a column downward from the current symbol, then start a new column 1500 to the
        // right. For example, with pitch 500 and miny 1000 the moved symbols go to y 1500, 2000
        // and so on. After a wrap the first one sits at miny itself. Stop once x reaches
        // UPPERLIMIT.
        if (y>=UPPERLIMIT)
        {x=x+1500;y=miny;if (x>=UPPERLIMIT) break;}
        symboldata[i]=x;
        symboldata[i+1]=y;
        skip0:;
    }
    lineuptracks();
    redraw();
    }
    void symbolplacerelclick(object sender,System.EventArgs e)
    {//sb1j
    copymaintozero();
    Form30 form30;
    Form44 form44;
    int i,j,k,number,units;
    string string1;
    double shifty,shiftx;
    int start,end,x,y;
    number=1;
    form44=new Form44();
    form44.radioButton1.Checked=true;
    form44.ShowDialog();
    if (form44.dr==0) return;
    units=1;if (form44.radioButton1.Checked) units=0;//inch=0,mm
    while(true)
    {
    form30=new Form30();
    if (units==0) form30.label1.Text="Inches"; else form30.label1.Text="Millimeters";
    if (units==0)
    {for(i=0;i<=LOWERLIMIT;i++)
      {string1=decstring(i);
       form30.comboBox1.Items.Add(string1);
       form30.comboBox2.Items.Add(string1);
      }
     form30.comboBox1.SelectedIndex=0; form30.comboBox2.SelectedIndex=0;
    }
    else
    {for(i=0;i<=LOWERLIMIT;i++)
      {j=(int)(i*2.54*10);
       string1=decstring(j);
       form30.comboBox1.Items.Add(string1);
       form30.comboBox2.Items.Add(string1);
      }
     form30.comboBox1.SelectedIndex=0; form30.comboBox2.SelectedIndex=0;
    }
    form30.comboBox1.DropDownStyle=System.Windows.Forms.ComboBoxStyle.DropDownList;
    form30.comboBox2.DropDownStyle=System.Windows.Forms.ComboBoxStyle.DropDownList;
    form30.radioButton1.Checked=true; form30.radioButton3.Checked=true;
    form30.textBox1.Text="1";
    form30.textBox1.Focus();
    form30.textBox1.Select();
    form30.ShowDialog();
    if (form30.dr==0) return;
    // The shift is the list index, not the displayed text, so the inch and mm lists give the same
    // internal step. The mm list only relabels each entry: index 3 shows decstring(76), from
    // 3*25.4.
    try{shiftx=form30.comboBox1.SelectedIndex;
         shifty=form30.comboBox2.SelectedIndex;number=Convert.ToInt32(form30.textBox1.Text);}
       catch {System.Windows.Forms.MessageBox.Show("Bad number."); continue;}
    // At least one repeat is needed. Direction comes from the radio buttons, with radioButton2
    // negating x and radioButton3 negating y.
    if (number<1) System.Windows.Forms.MessageBox.Show("Repeats out of range");
    else if (shiftx<0) System.Windows.Forms.MessageBox.Show("X shift out of range");
    else if (shifty<0) System.Windows.Forms.MessageBox.Show("Y shift out of range");
    else break;
    }
    if (form30.radioButton2.Checked) shiftx=-shiftx;
    if (form30.radioButton3.Checked) shifty=-shifty;
    i=(int)shiftx;
    j=(int)shifty;
    while(true)
    {//add symbol
        k=symbolmaxadd;//save base of symbol to be copied
        start=symbolmaxadd;
        end=fulldioversymbol(symbolmaxadd);
        end=end+2;//this will copy 65535 65535 too
        // Without room, only the message is shown and no copy is made.
        if (mmu(2*(end-start),6)!=1)
        {System.Windows.Forms.MessageBox.Show("No room for New Symbol");}
        else
        {start=symbolmaxadd;
         end=symboldata65535();
         // The next copy is taken from this new copy, so shifts add up: shift 5 with 3 repeats
         // places copies at +5, +10 and +15.
         symbolmaxadd=end;//for next copy
         // A symbol is 12 fixed words, then two 255-terminated strings, then the 65535 list end.
         for(x=1;x<=12;x++)
             {symboldata[end]=symboldata[start];
              start++;end++;}//move x,y,angle,label structure
         while(true)
         {//move string,just copy 255,255 too
          y=symboldata[start];symboldata[end]=y; start++;end++;
          if(y==255) break;
         }//end while
         while(true)
         {//move string
          y=symboldata[start];symboldata[end]=y; start++;end++;
          if(y==255) break;
         }//end while
         symboldata[end]=65535;
         //end of copy symbol
         symboldata[symbolmaxadd]=symboldata[symbolmaxadd]+i;//shift new x and y base
         symboldata[symbolmaxadd+1]=symboldata[symbolmaxadd+1]+j;//
         // A copy off the board is dropped by writing the end mark over its first word, and the
         // selection goes back to the symbol it was copied from. Copying then stops.
         if ((symboldata[symbolmaxadd]<LOWERLIMIT)||(symboldata[symbolmaxadd]>UPPERLIMIT)
             ||(symboldata[symbolmaxadd+1]<LOWERLIMIT)||(symboldata[symbolmaxadd+1]>UPPERLIMIT))
         {symboldata[symbolmaxadd]=65535;symbolmaxadd=k;}
         else
         {//change base of all reference tracks
          number=number-1;
          if (number!=0) continue;
         }
         lineuptracks();
         symboloriginxy();
         symbolinfo();
         redraw();
         break;//loop until no room or numberofcopies=0
        }//end if/else
        break;
        }//end while
    }
    
    
    void symboloverrideclick(object sender,System.EventArgs e)
    {//sb1k
    Form22 form22;
    int i;
    while(true)
    {
    form22=new Form22();
    // The layer number, at most 3 digits, must lie in 0 to alllayerkm1 and goes into word +9.
    form22.textBox1.MaxLength=3;
    form22.textBox1.Focus(); form22.textBox1.Select();
    form22.ShowDialog();
    if (form22.dr==0) return;
    try
     {i=Convert.ToInt32(form22.textBox1.Text);}
    catch {System.Windows.Forms.MessageBox.Show("Bad number."); continue;}
    if ((i<0)||(i>alllayerkm1)) System.Windows.Forms.MessageBox.Show("Layer out of range.");
     else break;
    }
    copymaintozero();
    symboldata[symbolmaxadd+9]=i;
    symbolinfo();
    redraw();
    }//end override
    
    
    void symbolupdateclick(object sender,System.EventArgs e)
    {//sb1l
    copymaintozero();
    int i,j,k,l,m,n,p,q;
//next loop for all library fnames
        string path=drivestring+@"pcbcad52\";
        DirectoryInfo directory = new DirectoryInfo(path);
        FileInfo [] files = directory.GetFiles("*.plb");//look for library files
        foreach (FileInfo myfile in files)
        {//next find library in which symbol occurs
        libraryfname=Convert.ToString(myfile);
        j=symbolmaxadd+12;//the packages schematic symbol name
        schemnamebuff="";
        while (symboldata[j]!=255)
         {schemnamebuff=schemnamebuff+((char)symboldata[j]).ToString(); j++;}
        // Any load or room error leaves through skip0, skipping the redraw and the success
        // message.
        if (loadtlibrary()!=1) {System.Windows.Forms.MessageBox.Show("Error loading tlibrary.","Update symbol");goto skip0;}
//tschem is library, schemnamebuff is symbol,lastschemdi2 is address of ref type
        if (tlibrary[1]==65535) continue;//if library empty then try next one
        if (tschem_name_existq()==0) continue;//symbol not in this library
        if (schem_name_existq()==0) continue;//symbol not in this library
//lastschemdi points into slibrary,lastschemdi2 points into tlibrary
        j=lastschemdi;k=lastschemdi2;//compare ref types
        // Only an entry with the same reference type (word +5) may replace the one in use,
        // otherwise the whole update is abandoned.
        if (slibrary[j+5]!=tlibrary[k+5])
          {System.Windows.Forms.MessageBox.Show("Reference type is different from original.","Update symbol.");goto skip0;}
 //room in array?
k=tfulldioverschem(lastschemdi2)-lastschemdi2;
if (mmu(k, 7)!=1)
{System.Windows.Forms.MessageBox.Show("No room to update symbol.","Update symbol.");goto skip0;}
//delete schematic
        k=lastschemdi;//delete what we found in slibrary
        j=fulldioverschem(lastschemdi);
        while(slibrary[j]!=65535)
         {//downward copy to fill gap
          for(l=1;l<=schdefdatawidth;l++) {slibrary[k]=slibrary[j];j++;k++;}
          while(true)//name
           {//downward copy to fill gap
            n=slibrary[j];slibrary[k]=n;j++;k++;
            if(n==255) break;
           }//end while
          while(true)//end of name
           {//downward copy to fill gap
            n=slibrary[j];slibrary[k]=n;j++;k++;
            if(n==65535) break;
           }//end while
          while(slibrary[j]!=65535)
           { //downward copy to fill gap
            for(l=1;l<=6;l++) {slibrary[k]=slibrary[j];j++;k++;}
              while(true) //label name
              {//downward copy to fill gap
               m=slibrary[j];slibrary[k]=m;j++;k++;
               if(m==255) break;
              }//end while
           }//end while
         slibrary[k]=65535;j++;k++;//end of connection
         while(slibrary[j]!=65535)
         { //downward copy to fill gap
          for(l=1;l<=6;l++) {slibrary[k]=slibrary[j];j++;k++;}
         }//end while
         slibrary[k]=65535;j++;k++;//end of connection
         while(slibrary[j]!=65535)
         { 
          for(l=1;l<=10;l++) {slibrary[k]=slibrary[j];j++;k++;}
          while(true)//needs another address change
           {//downward copy to fill gap
            n=slibrary[j];slibrary[k]=n;j++;k++;
            if (n==255) break;
           }//end while
         }//end while
         slibrary[k]=65535;j++;k++;//end of line refs
         }//end while
        slibrary[k]=65535;//end marker for symbol
//add schematic
        k=1;while(slibrary[k]!=65535) k=fulldioverschem(k);
        j=lastschemdi2;
        for(l=1;l<=schdefdatawidth;l++) {slibrary[k]=tlibrary[j];j++;k++;}
        while(true)//name
           {//downward copy to fill gap
            n=tlibrary[j];slibrary[k]=n;j++;k++;
            if(n==255) break;
           }//end while
          while(true)//end of name
           {//downward copy to fill gap
            n=tlibrary[j];slibrary[k]=n;j++;k++;
            if(n==65535) break;
           }//end while
          while(tlibrary[j]!=65535)
           { //downward copy to fill gap
            for(l=1;l<=6;l++) {slibrary[k]=tlibrary[j];j++;k++;}
              while(true) //label name
              {//downward copy to fill gap
               m=tlibrary[j];slibrary[k]=m;j++;k++;
               if(m==255) break;
              }//end while
           }//end while
         slibrary[k]=65535;j++;k++;//end of connection
         while(tlibrary[j]!=65535)
         { //downward copy to fill gap
          for(l=1;l<=6;l++) {slibrary[k]=tlibrary[j];j++;k++;}
         }//end while
         slibrary[k]=65535;j++;k++;//end of connection
         while(tlibrary[j]!=65535)
         { 
          for(l=1;l<=10;l++) {slibrary[k]=tlibrary[j];j++;k++;}
          while(true)//needs another address change
           {//downward copy to fill gap
            n=tlibrary[j];slibrary[k]=n;j++;k++;
            if (n==255) break;
           }//end while
         }//end while
         // Two end marks: one ends the line references, the other ends the list.
         slibrary[k]=65535;//more than one mark
         slibrary[k+1]=65535;//one more mark
//update symbols natsym to the new references
        for(q=1;symboldata[q]!=65535;q=fulldioversymbol(q))
        {//for each symbol
         i=q;k=1;//packages natsym symbol start in symboldata
         l=k;//beginning of reference
         j=i+12;//start of symbol name in symboldata
         k=k+schdefdatawidth;//start of natsym in slibrary
         while(true)
         {//next chrs in symboldata must equal next chrs in natsym
          n=symboldata[j];if (n==255) break;
          if (n!=slibrary[k]) goto skip;//not same
          j++;k++;
         }//end while
         if (slibrary[k]!=255) goto skip;//the names are not the same
         k=l;//address of natsym name
         j=i;
         // A symbol whose name matches up to and including the 255 terminator takes the entry's
         // word +5 as its word +8.
         symboldata[j+8]=slibrary[k+5];//the natsym for the symbol
         skip:;
        }//end for
        // Only the first library file that holds the symbol is used. Running out of files without
        // reaching here means it was found nowhere.
        goto skip2;
        }
        System.Windows.Forms.MessageBox.Show("Cant find symbol in any library");goto skip0;
        skip2:;
        lineuptracks();
        redraw();
        System.Windows.Forms.MessageBox.Show("Symbol updated OK.");
        skip0:;
        this.Focus();
        }//end sec1l
    
        void allsymbolupdateclick(object sender,System.EventArgs e)
    {//all sec1m
    copymaintozero();
    // Let pending window messages run before the long loop, which then reports progress in the
    // title bar.
    System.Windows.Forms.Application.DoEvents();
    int i,j,k,l,m,n,p,q,r;
    string string1;
    string path=drivestring+@"pcbcad52\";
    DirectoryInfo directory = new DirectoryInfo(path);
    FileInfo [] files = directory.GetFiles("*.plb");//look for library files
    changefunction0();
    string1="";
//next loop for all library fnames
    r=1;
    // Each step moves r past the 12 fixed words (added at skip2) and then past the symbol's two
    // 255-terminated strings.
    for(;symboldata[r]!=65535;r=symboldatapast255(r),r=symboldatapast255(r))
    {
    foreach (FileInfo myfile in files)
        {//next find library in which symbol occurs
        libraryfname=Convert.ToString(myfile);
        j=r+12;//the packages schematic symbol name
        schemnamebuff="";
        while (symboldata[j]!=255)
         {schemnamebuff=schemnamebuff+((char)symboldata[j]).ToString(); j++;}
        string1=schemnamebuff;
        // Reference type names are 8 words apart in reftypes and end in 255. For example, word +8
        // = 3 reads from reftypes[24].
        i=symboldata[r+8]*8;
        string string3;
            string3="";
            while(reftypes[i]!=255)
            {string3=string3+((char)reftypes[i]).ToString();i++;}
            string string2;
            string2=Convert.ToString(symboldata[r+7]);
            this.Text="Updating "+schemnamebuff+" "+string3+"_"+string2;
        // An error on one symbol abandons all the remaining ones and skips the redraw and the OK
        // message.
        if (loadtlibrary()!=1) {System.Windows.Forms.MessageBox.Show("Error loading tlibrary.","Update symbol");goto skip0;}
//tschem is library, schemnamebuff is symbol,lastschemdi2 is address of ref type
        if (tlibrary[1]==65535) continue;//if library empty then try next one
        if (tschem_name_existq()==0) continue;//symbol not in this library
        if (schem_name_existq()==0) continue;//symbol not in this library
//lastschemdi points into slibrary,lastschemdi2 points into tlibrary
        j=lastschemdi;k=lastschemdi2;//compare ref types
        if (slibrary[j+5]!=tlibrary[k+5])
          {System.Windows.Forms.MessageBox.Show("Reference type is different from original.","Update symbol.");goto skip0;}
 //room in array?
k=tfulldioverschem(lastschemdi2)-lastschemdi2;
if (mmu(k, 7)!=1)
{System.Windows.Forms.MessageBox.Show("No room to update symbol.","Update symbol.");goto skip0;}
//delete schematic
        k=lastschemdi;//delete what we found in slibrary
        j=fulldioverschem(lastschemdi);
        while(slibrary[j]!=65535)
         {//downward copy to fill gap
          for(l=1;l<=schdefdatawidth;l++) {slibrary[k]=slibrary[j];j++;k++;}
          while(true)//name
           {//downward copy to fill gap
            n=slibrary[j];slibrary[k]=n;j++;k++;
            if(n==255) break;
           }//end while
          while(true)//end of name
           {//downward copy to fill gap
            n=slibrary[j];slibrary[k]=n;j++;k++;
            if(n==65535) break;
           }//end while
          while(slibrary[j]!=65535)
           { //downward copy to fill gap
            for(l=1;l<=6;l++) {slibrary[k]=slibrary[j];j++;k++;}
              while(true) //label name
              {//downward copy to fill gap
               m=slibrary[j];slibrary[k]=m;j++;k++;
               if(m==255) break;
              }//end while
           }//end while
         slibrary[k]=65535;j++;k++;//end of connection
         while(slibrary[j]!=65535)
         { //downward copy to fill gap
          for(l=1;l<=6;l++) {slibrary[k]=slibrary[j];j++;k++;}
         }//end while
         slibrary[k]=65535;j++;k++;//end of connection
         while(slibrary[j]!=65535)
         { 
          for(l=1;l<=10;l++) {slibrary[k]=slibrary[j];j++;k++;}
          while(true)//needs another address change
           {//downward copy to fill gap
            n=slibrary[j];slibrary[k]=n;j++;k++;
            if (n==255) break;
           }//end while
         }//end while
         slibrary[k]=65535;j++;k++;//end of line refs
         }//end while
        slibrary[k]=65535;//end marker for symbol
//add schematic
        k=1;while(slibrary[k]!=65535) k=fulldioverschem(k);
        j=lastschemdi2;
        for(l=1;l<=schdefdatawidth;l++) {slibrary[k]=tlibrary[j];j++;k++;}
        while(true)//name
           {//downward copy to fill gap
            n=tlibrary[j];slibrary[k]=n;j++;k++;
            if(n==255) break;
           }//end while
          while(true)//end of name
           {//downward copy to fill gap
            n=tlibrary[j];slibrary[k]=n;j++;k++;
            if(n==65535) break;
           }//end while
          while(tlibrary[j]!=65535)
           { //downward copy to fill gap
            for(l=1;l<=6;l++) {slibrary[k]=tlibrary[j];j++;k++;}
              while(true) //label name
              {//downward copy to fill gap
               m=tlibrary[j];slibrary[k]=m;j++;k++;
               if(m==255) break;
              }//end while
           }//end while
         slibrary[k]=65535;j++;k++;//end of connection
         while(tlibrary[j]!=65535)
         { //downward copy to fill gap
          for(l=1;l<=6;l++) {slibrary[k]=tlibrary[j];j++;k++;}
         }//end while
         slibrary[k]=65535;j++;k++;//end of connection
         while(tlibrary[j]!=65535)
         { 
          for(l=1;l<=10;l++) {slibrary[k]=tlibrary[j];j++;k++;}
          while(true)//needs another address change
           {//downward copy to fill gap
            n=tlibrary[j];slibrary[k]=n;j++;k++;
            if (n==255) break;
           }//end while
         }//end while
         slibrary[k]=65535;//more than one mark
         slibrary[k+1]=65535;//one more mark
//update symbols natsym to the new references
        for(q=1;symboldata[q]!=65535;q=fulldioversymbol(q))
        {//for each symbol
         i=q;k=1;//packages natsym symbol start in symboldata
         l=k;//beginning of reference
         j=i+12;//start of symbol name in symboldata
         k=k+schdefdatawidth;//start of natsym in slibrary
         while(true)
         {//next chrs in symboldata must equal next chrs in natsym
          n=symboldata[j];if (n==255) break;
          if (n!=slibrary[k]) goto skip;//not same
          j++;k++;
         }//end while
         if (slibrary[k]!=255) goto skip;//the names are not the same
         k=l;//address of natsym name
         j=i;
         symboldata[j+8]=slibrary[k+5];//the natsym for the symbol
         skip:;
        }//end for
        goto skip2;
        }
        System.Windows.Forms.MessageBox.Show("Cant find "+string1+" in any library");goto skip0;
        skip2:;
        r=r+12;
      }//next natsym name in symboldata
        lineuptracks();
        redraw();
        System.Windows.Forms.MessageBox.Show("Symbol(s) updated OK.");
        skip0:;
        this.Focus();
        }//end sec1m
        
    void symbolclrerrorclick(object sender,System.EventArgs e)
    {//sb1n
    int i;
    i=1;
    while(symboldata[i]!=65535)
    {
        // Select the first symbol with the set10 flag, centre the view on it and open it for
        // editing.
        if((symboldata[i+2]&set10)!=0)
        {symbolmaxadd=i;
         middlex=symboldata[symbolmaxadd];middley=symboldata[symbolmaxadd+1];
         symboloriginxy();
         symbolinfo();mode=mode_editsymbol;redraw();
         return;}
        i=fulldioversymbol(i);
    }
    System.Windows.Forms.MessageBox.Show("No more symbol clearance errors"); return;
    }
   
    void referenceangle(object sender,System.EventArgs e)
    {//sb1s
    Window103 window103;
    int i;
    while(true)
    {
     window103=new Window103();
     window103.textBox1.Text=Convert.ToString(symboldata[symbolmaxadd+11]);
     window103.ShowDialog();
     if (window103.dr==0) {return;}
     try{i=Convert.ToInt32(window103.textBox1.Text);}
        catch {System.Windows.Forms.MessageBox.Show("Bad number."); continue;}
     // The reference angle, 0 to 359, is kept in word +11.
     if ((i<0)||(i>359)) System.Windows.Forms.MessageBox.Show("Angle out of range.");
     else break;
    }
    copymaintozero();
    symboldata[symbolmaxadd+11]=i;
    symbolinfo();
    redraw();
    }
    void autorouteoptionsclick(object sender,System.EventArgs e)
    {//sb1t
    Form24 form24;
    // The fields are assigned before validation, so a rejected entry leaves them changed. Cancel
    // puts back the values saved here.
    int savedlayers=NO_AUTOROUTELAYERS, savedpasses=AUTOROUTEPASSES;
    int savedwidth=AUTOROUTEWIDTH, savedplacewidth=placewidth;
    while(true)
    {
        form24=new Form24();
        form24.textBox1.MaxLength=3;
        form24.textBox2.MaxLength=1;
        form24.textBox1.Text=Convert.ToString(NO_AUTOROUTELAYERS);
        // Passes are shown counting from 1 and stored counting from 0, so the 1 or 2 typed in
        // becomes 0 or 1.
        form24.textBox2.Text=Convert.ToString(AUTOROUTEPASSES+1);
        form24.textBox3.MaxLength=5;
        form24.textBox3.Text=Convert.ToString(AUTOROUTEWIDTH);
        form24.checkBox1.Checked=false;if (MINIMISEVIASq!=0)
        form24.checkBox1.Checked=true;
        form24.checkBox2.Checked=false;if (autorouteresolution!=0)
        form24.checkBox2.Checked=true;
        form24.checkBox3.Checked=false;if (autoplacetohalfgrid!=0)
        form24.checkBox3.Checked=true;
        form24.textBox4.MaxLength=4;
        form24.textBox4.Text=Convert.ToString(placewidth);
        form24.textBox1.Focus();form24.textBox1.Select();
        form24.ShowDialog();
        if (form24.dr==0)
        {NO_AUTOROUTELAYERS=savedlayers;AUTOROUTEPASSES=savedpasses;
         AUTOROUTEWIDTH=savedwidth;placewidth=savedplacewidth;return;}
        if (form24.checkBox1.Checked)
            MINIMISEVIASq=1; else MINIMISEVIASq=0;
        if (form24.checkBox2.Checked)
            autorouteresolution=1; else autorouteresolution=0;
        try
            {NO_AUTOROUTELAYERS=Convert.ToInt32(form24.textBox1.Text);
             AUTOROUTEPASSES=Convert.ToInt32(form24.textBox2.Text)-1;
             AUTOROUTEWIDTH=Convert.ToInt32(form24.textBox3.Text);
             placewidth=Convert.ToInt32(form24.textBox4.Text);
            }
        catch {System.Windows.Forms.MessageBox.Show("Bad number."); continue;}
        autoplacetohalfgrid=0;if (form24.checkBox3.Checked) autoplacetohalfgrid=1;
        // Place width and track width must lie in 0 to 2000, and layers in 1 to alllayerkm1.
        if ((placewidth<0)||(placewidth>2000))
            System.Windows.Forms.MessageBox.Show("Auto place width out of range.");
        else if ((NO_AUTOROUTELAYERS<1)||(NO_AUTOROUTELAYERS>alllayerkm1))
            System.Windows.Forms.MessageBox.Show("Number of layers out of range.");
        else if ((AUTOROUTEPASSES<0)||(AUTOROUTEPASSES>1))//0..1
            System.Windows.Forms.MessageBox.Show("Number of passes out of range.");
        else if ((AUTOROUTEWIDTH<0)||(AUTOROUTEWIDTH>2000))
            System.Windows.Forms.MessageBox.Show("Track width out of range.");
        else break;
    }
    }
    void autorouteclick(object sender,System.EventArgs e)
    {//sb1u
    changefunction0();
    copymaintozero();
    setupresolution();
    RESET_ROUTEB3();
    // A zero return means the layers are sufficient.
    if (checkforlayer1_2()==0) {}
    else {System.Windows.Forms.MessageBox.Show("Insufficient autoroute layers. Increase and try again.","Autoroute"); return;}
    routeboard_2();
    if (AUTOROUTEPASSES==0){}
    else
    {
     // The second pass runs between a pair of INVERTLOT calls.
     RESET_ROUTEB3();
     INVERTLOT();
     routeboard_2();
     INVERTLOT();
    }
    adjustzoom();
    redraw();
    this.Text="";
System.Windows.Forms.MessageBox.Show("Autorouted "+Convert.ToString(percentrouted())+"%","Autoroute.");
    }//autoroute
    
    void autoroute2click(object sender,System.EventArgs e)
    {//sb1v
    copymaintozero();
    changefunction0();
    // Every path, including the error exit, reaches the INVERTLOT at skip0, so the calls always
    // come in pairs.
    INVERTLOT();
    setupresolution();
        RESET_ROUTEB3();
        if (checkforlayer1_2()==0) {}
    else {System.Windows.Forms.MessageBox.Show("Insufficient autoroute layers. Increase and try again.","Autoroute"); goto skip0;}
        routeboard_2();
        if (AUTOROUTEPASSES==0){}
        else
        {
     RESET_ROUTEB3();
     INVERTLOT();
     routeboard_2();
     INVERTLOT();
    }
    adjustzoom();
    redraw();
    this.Text="";
System.Windows.Forms.MessageBox.Show("Autorouted "+Convert.ToString(percentrouted())+"%","Autoroute.");
skip0:;INVERTLOT();
    }//autoroute
    
    void placeandrouteclick(object sender,System.EventArgs e)
    {//sb1w
    copymaintozero();
    specialplaceroute();
    }
  }//form1
}
