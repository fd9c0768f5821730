/*
 * Runs the right-click menu and the track commands of the layout editor, changing the integer
 * arrays trackdata, textdata and symboldata in place. In trackdata, a track is a 16-word header
 * holding its net name one character per word, followed by 9-word point records that end with
 * 65534, and the whole array ends with 65535. The first point of a track has 65533 in word 2. Each
 * later point keeps its segment's layer in the low byte of word 2 with flag bits above it, the
 * width in word 6, and via sizes in words 7 and 8. Every handler shares trackmaxadd, the current
 * point: navigation moves it by 9, edits act on it or on the point after it, and then the view is
 * re-centred if needed and settrackoriginxy, trackinfo and redraw run. Most editing handlers call
 * copymaintozero before changing data, and dummyrepeat checks whether a marked block fits at a new
 * position.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace britefen
{
  public partial class Form1 : Form
  {
    /// <summary>
    /// Tests whether the marked block, shifted so that originx/originy lands on (tracksx, tracksy),
    /// would fit. It returns 0 as soon as any shifted point fails globaldxcxonfieldq. It returns 2
    /// after a "No room" message when mmu refuses the space needed to copy the marked text, tracks
    /// or symbols, and 1 otherwise. Each point is passed through the shared fields globaldx and
    /// globalcx, so both must be set before every globaldxcxonfieldq call.
    /// </summary>
    private int dummyrepeat(int tracksx, int tracksy)
    {
      // This is the shift applied to everything: an origin of (100,50) and a target of (130,40)
      // give a shift of (30,-10).
      int local3 = tracksx - this.originx;
      int num5 = tracksy - this.originy;
      // The four corners of the block rectangle are tested first, so a block that would land off
      // the field fails before any per-item scan.
      this.globaldx = this.bstartx + local3;
      this.globalcx = this.bstarty + num5;
      if (this.globaldxcxonfieldq() == 0)
        return 0;
      this.globaldx = this.bstartx + local3;
      this.globalcx = this.bendy + num5;
      if (this.globaldxcxonfieldq() == 0)
        return 0;
      this.globaldx = this.bendx + local3;
      this.globalcx = this.bstarty + num5;
      if (this.globaldxcxonfieldq() == 0)
        return 0;
      this.globaldx = this.bendx + local3;
      this.globalcx = this.bendy + num5;
      if (this.globaldxcxonfieldq() == 0)
        return 0;
      // local2 counts the words the marked text records will need. Each record flagged with 256 in
      // word 2 costs 6 header words, one word per character and one for the 255 terminator, so a
      // 3-character text costs 10.
      int local2 = 0;
      // The body adds 6 to the index, and then textdatapast255 gives the next record's address
      // from there.
      for (int index1 = 1; this.textdata[index1] != 65535; index1 = this.textdatapast255(index1))
      {
        if ((this.textdata[index1 + 2] & 256) != 0)
        {
          local2 += 6;
          this.globaldx = this.textdata[index1] + (tracksx - this.originx);
          this.globalcx = this.textdata[index1 + 1] + (tracksy - this.originy);
          if (this.globaldxcxonfieldq() == 0)
            return 0;
          // Characters start right after the 6-word header and run up to the 255 terminator.
          int local4 = index1 + 6;
          while (this.textdata[local4] != 255)
          {
            ++local4;
            ++local2;
          }
          ++local2;
        }
        index1 += 6;
      }
      // mmu is asked for the total, with a second argument that differs per data kind. Any result
      // other than 1 means there is no room, and the method stops with 2.
      if (this.mmu(local2, 5) != 1)
      {
        MessageBox.Show("No room for text.", "Blockmode.");
        return 2;
      }
      int index2 = 1;
      int local1 = 0;
      // Tracks are sized the same way. A track counts as marked when its second point has 256 in
      // word 2, and it costs 16 header words, 9 per point and 1 for its 65534 terminator, so a
      // 3-point track needs 44 words.
      while (this.trackdata[index2] != 65535)
      {
        index2 += 16;
        if ((this.trackdata[index2 + 9 + 2] & 256) != 0)
        {
          local1 += 16;
          int index3 = index2;
          // Every point of a marked track, the start point included, is checked at its shifted
          // position.
          while (this.trackdata[index3] != 65534)
          {
            this.globaldx = this.trackdata[index3] + (tracksx - this.originx);
            this.globalcx = this.trackdata[index3 + 1] + (tracksy - this.originy);
            if (this.globaldxcxonfieldq() == 0)
              return 0;
            index3 += 9;
            local1 += 9;
          }
          ++local1;
        }
        // Marked and unmarked tracks alike are skipped to their terminator and then past it, onto
        // the next header or the 65535 end.
        while (this.trackdata[index2] != 65534)
          index2 += 9;
        ++index2;
      }
      if (this.mmu(local1, 1) != 1)
      {
        MessageBox.Show("No room for track.", "Blockmode.");
        return 2;
      }
      int index4 = 1;
      int num4 = 0;
      // Symbols use fulldioversymbol to find each record's end, and a marked symbol's size is the
      // distance that call moves the index. Only the symbol's position in words 0 and 1 is
      // checked.
      while (this.symboldata[index4] != 65535)
      {
        if ((this.symboldata[index4 + 2] & 256) != 0)
        {
          int local6 = index4;
          this.globaldx = this.symboldata[index4] + (tracksx - this.originx);
          this.globalcx = this.symboldata[index4 + 1] + (tracksy - this.originy);
          if (this.globaldxcxonfieldq() == 0)
            return 0;
          index4 = this.fulldioversymbol(index4);
          num4 += index4 - local6;
        }
        else
          index4 = this.fulldioversymbol(index4);
      }
      if (this.mmu(num4, 6) != 1)
      {
        MessageBox.Show("No room for symbol.", "Blockmode.");
        return 2;
      }
      return 1;
    }

    /// <summary>
    /// Returns the address of the 65535 word that ends the text list, or 1 when there are no texts.
    /// Each record is skipped as 6 header words followed by characters up to the 255 terminator.
    /// </summary>
    private int text65535()
    {
      int index = 1;
      while (this.textdata[index] != 65535)
      {
        index += 6;
        while (this.textdata[index] != 255)
          ++index;
        ++index;
      }
      return index;
    }

    /// <summary>
    /// Gives the layer (the low byte) for the segment at point si. A start point holds 65533
    /// instead of a layer, so its value is read from the following point.
    /// </summary>
    private int gettracklayer(int si)
    {
      return this.trackdata[si + 2] == 65533 ? this.trackdata[si + 9 + 2] & 255 : this.trackdata[si + 2] & 255;
    }

    /// <summary>
    /// Replaces the form's context menu with a new one whose items depend on mode: 0 for the main
    /// menu, 3 for track editing, 5 for text, 8 for block mode and 41 for symbols. Any other mode
    /// gets an empty menu. The first item of each set is a label with no handler.
    /// </summary>
    private void cms_Opening(object sender)
    {
      ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
      if (this.mode == 0)
      {
        contextMenuStrip.Items.Add("*** Main Menu ***");
        contextMenuStrip.Items.Add("F1 Edit track", (Image) null, new EventHandler(this.f1edittrackclick));
        contextMenuStrip.Items.Add("F2 New track", (Image) null, new EventHandler(this.f2newtrackclick));
        contextMenuStrip.Items.Add("F5 Edit text", (Image) null, new EventHandler(this.f3edittextclick));
        contextMenuStrip.Items.Add("F6 New text", (Image) null, new EventHandler(this.f4newtextclick));
        contextMenuStrip.Items.Add("F7 Edit symbol", (Image) null, new EventHandler(this.f5editsymbolclick));
        contextMenuStrip.Items.Add("F8 New symbol", (Image) null, new EventHandler(this.f6newsymbolclick));
        contextMenuStrip.Items.Add("New symbol from already used list", (Image) null, new EventHandler(this.newsymbolfromclick));
        contextMenuStrip.Items.Add("F9 Blockmode", (Image) null, new EventHandler(this.blockmodeclick));
        contextMenuStrip.Items.Add("Locate symbol", (Image) null, new EventHandler(this.locatesymbolclick));
        contextMenuStrip.Items.Add("Clear pcb", (Image) null, new EventHandler(this.clearpcbclick));
        contextMenuStrip.Items.Add("Align symbols to grid", (Image) null, new EventHandler(this.alignsymbolsgridclick));
        contextMenuStrip.Items.Add("Status", (Image) null, new EventHandler(this.statusclick));
      }
      if (this.mode == 3)
      {
        contextMenuStrip.Items.Add("*** Edit track ***");
        contextMenuStrip.Items.Add("Track layer", (Image) null, new EventHandler(this.trackwholelayerclick));
        contextMenuStrip.Items.Add("Back", (Image) null, new EventHandler(this.trackbackclick));
        contextMenuStrip.Items.Add("Current", (Image) null, new EventHandler(this.trackcurrclick));
        contextMenuStrip.Items.Add("Delete segment", (Image) null, new EventHandler(this.trackdelclick));
        contextMenuStrip.Items.Add("End", (Image) null, new EventHandler(this.trackendclick));
        contextMenuStrip.Items.Add("Autoroute segment", (Image) null, new EventHandler(this.trackroutesegclick));
        contextMenuStrip.Items.Add("Home", (Image) null, new EventHandler(this.trackhomeclick));
        contextMenuStrip.Items.Add("Invert", (Image) null, new EventHandler(this.trackinvertclick));
        contextMenuStrip.Items.Add("Autoroute track", (Image) null, new EventHandler(this.autoroutesegclick));
        contextMenuStrip.Items.Add("Kill whole track", (Image) null, new EventHandler(this.trackkillclick));
        contextMenuStrip.Items.Add("Segment layer", (Image) null, new EventHandler(this.trackseglayerclick));
        contextMenuStrip.Items.Add("Next", (Image) null, new EventHandler(this.tracknextclick));
        contextMenuStrip.Items.Add("Next clearance error", (Image) null, new EventHandler(this.trackclrclick));
        contextMenuStrip.Items.Add("Next track to route", (Image) null, new EventHandler(this.tracknextrouteclick));
        contextMenuStrip.Items.Add("Repeat", (Image) null, new EventHandler(this.trackrepeatclick));
        contextMenuStrip.Items.Add("Track width", (Image) null, new EventHandler(this.trackwidthclick));
        contextMenuStrip.Items.Add("Resist on/off", (Image) null, new EventHandler(this.trackresistclick));
        contextMenuStrip.Items.Add("Track segment width", (Image) null, new EventHandler(this.tracksegwidthclick));
        contextMenuStrip.Items.Add("Track net name", (Image) null, new EventHandler(this.tracknetnameclick));
        contextMenuStrip.Items.Add("Highlight off", (Image) null, new EventHandler(this.trackhighlightclick));
        contextMenuStrip.Items.Add("Ruberband track", (Image) null, new EventHandler(this.trackrubberclick));
        contextMenuStrip.Items.Add("Change via size", (Image) null, new EventHandler(this.trackviasizeclick));
        contextMenuStrip.Items.Add("Exchange layers on all tracks", (Image) null, new EventHandler(this.trackexchangeclick));
        contextMenuStrip.Items.Add("Set all via size", (Image) null, new EventHandler(this.trackallviasizeclick));
        contextMenuStrip.Items.Add("Round off track corners", (Image) null, new EventHandler(this.trackroundcornerclick));
        contextMenuStrip.Items.Add("Route one track gridless", (Image) null, new EventHandler(this.routeonetrackgridless));
        contextMenuStrip.Items.Add("Route one segment gridless", (Image) null, new EventHandler(this.routeoneseggridless));
        contextMenuStrip.Items.Add("Make arc from track", (Image) null, new EventHandler(this.trackcircleclick));
        contextMenuStrip.Items.Add("Rubberband track then optimise it", (Image) null, new EventHandler(this.opttrackclick));
      }
      if (this.mode == 5)
      {
        contextMenuStrip.Items.Add("*** Edit text ***");
        contextMenuStrip.Items.Add("Attributes", (Image) null, new EventHandler(this.textattrclick));
        contextMenuStrip.Items.Add("Current", (Image) null, new EventHandler(this.textcurrclick));
        contextMenuStrip.Items.Add("Delete", (Image) null, new EventHandler(this.textdelclick));
        contextMenuStrip.Items.Add("Flip", (Image) null, new EventHandler(this.textflipclick));
        contextMenuStrip.Items.Add("Move", (Image) null, new EventHandler(this.textmoveclick));
        contextMenuStrip.Items.Add("Repeat", (Image) null, new EventHandler(this.textrepeatclick));
      }
      if (this.mode == 8)
      {
        contextMenuStrip.Items.Add("*** Blockmode ***");
        contextMenuStrip.Items.Add("Rotate anticlockwise", (Image) null, new EventHandler(this.blockanticlick));
        contextMenuStrip.Items.Add("Current", (Image) null, new EventHandler(this.blockcurrclick));
        contextMenuStrip.Items.Add("Erase", (Image) null, new EventHandler(this.blockeraseclick));
        contextMenuStrip.Items.Add("Rotate clockwise", (Image) null, new EventHandler(this.blockclockclick));
        contextMenuStrip.Items.Add("Set origin", (Image) null, new EventHandler(this.blockorgclick));
        contextMenuStrip.Items.Add("Print", (Image) null, new EventHandler(this.blockprintclick));
        contextMenuStrip.Items.Add("Repeat", (Image) null, new EventHandler(this.blockrepeatclick));
        contextMenuStrip.Items.Add("Shift", (Image) null, new EventHandler(this.blockshiftclick));
        contextMenuStrip.Items.Add("Block movable", (Image) null, new EventHandler(this.blockmovableclick));
        contextMenuStrip.Items.Add("Block unmovable", (Image) null, new EventHandler(this.blockunmovableclick));
        contextMenuStrip.Items.Add("Change pin/pad layers", (Image) null, new EventHandler(this.blockpinpadclick));
        contextMenuStrip.Items.Add("Add copper pour", (Image) null, new EventHandler(this.copperpourclick));
        contextMenuStrip.Items.Add("Erase copper pours inside block", (Image) null, new EventHandler(this.erasecopperpourclick));
        contextMenuStrip.Items.Add("Change via sizes inside block", (Image) null, new EventHandler(this.changeviasizes_Click));
      }
      if (this.mode == 41)
      {
        contextMenuStrip.Items.Add("*** Symbol ***");
        contextMenuStrip.Items.Add("Angle", (Image) null, new EventHandler(this.symbolangleclick));
        contextMenuStrip.Items.Add("Current", (Image) null, new EventHandler(this.symbolcurrclick));
        contextMenuStrip.Items.Add("Delete", (Image) null, new EventHandler(this.symboldelclick));
        contextMenuStrip.Items.Add("Move reference", (Image) null, new EventHandler(this.symbolmoverefclick));
        contextMenuStrip.Items.Add("Flip", (Image) null, new EventHandler(this.symbolflipclick));
        contextMenuStrip.Items.Add("Move", (Image) null, new EventHandler(this.symbolmoveclick));
        contextMenuStrip.Items.Add("Movable", (Image) null, new EventHandler(this.symbolmovableclick));
        contextMenuStrip.Items.Add("Change reference number", (Image) null, new EventHandler(this.symbolrefnumberclick));
        contextMenuStrip.Items.Add("Repeat", (Image) null, new EventHandler(this.symbolrepeatclick));
        contextMenuStrip.Items.Add("Pin swap", (Image) null, new EventHandler(this.symbolswap2click));
        contextMenuStrip.Items.Add("Update symbol", (Image) null, new EventHandler(this.symbolupdateclick));
        contextMenuStrip.Items.Add("Update all symbols", (Image) null, new EventHandler(this.allsymbolupdateclick));
        contextMenuStrip.Items.Add("Unmovable", (Image) null, new EventHandler(this.symbolunmovableclick));
        contextMenuStrip.Items.Add("Line up symbols vertically", (Image) null, new EventHandler(this.symbollineupclick));
        contextMenuStrip.Items.Add("Repeat and Place Relative", (Image) null, new EventHandler(this.symbolplacerelclick));
        contextMenuStrip.Items.Add("Override pin/pad layer", (Image) null, new EventHandler(this.symboloverrideclick));
        contextMenuStrip.Items.Add("Next symbol clearance error", (Image) null, new EventHandler(this.symbolclrerrorclick));
        contextMenuStrip.Items.Add("Reference angle", (Image) null, new EventHandler(this.referenceangle));
      }
      this.ContextMenuStrip = contextMenuStrip;
    }

    /// <summary>
    /// Moves the current point back one record, and does nothing at the start point.
    /// </summary>
    private void trackbackclick(object sender, EventArgs e)
    {
      if (this.trackdata[this.trackmaxadd + 2] == 65533)
        return;
      if (this.trackdata[this.trackmaxadd + 2] != 65533)
        this.trackmaxadd -= 9;
      // posonscreenq returns 0 when the point is off screen, and the view is then re-centred on it
      // through middlex/middley.
      if (this.posonscreenq(this.trackdata[this.trackmaxadd], this.trackdata[this.trackmaxadd + 1]) == 0)
      {
        this.middlex = this.trackdata[this.trackmaxadd];
        this.middley = this.trackdata[this.trackmaxadd + 1];
      }
      this.settrackoriginxy();
      this.gettrackattributes();
      this.trackinfo();
      this.redraw();
      // Passes the last stored mouse event back through mousemove once the current point has
      // changed.
      this.mousemove(this.laste);
    }

    /// <summary>
    /// Always re-centres the view on the current point, unlike the navigation handlers, which do so
    /// only when it is off screen.
    /// </summary>
    private void trackcurrclick(object sender, EventArgs e)
    {
      this.gettrackattributes();
      this.trackinfo();
      this.settrackoriginxy();
      this.middlex = this.trackdata[this.trackmaxadd];
      this.middley = this.trackdata[this.trackmaxadd + 1];
      this.redraw();
    }

    /// <summary>
    /// Deletes the current point, or the whole track when only one segment would remain.
    /// </summary>
    private void trackdelclick(object sender, EventArgs e)
    {
      this.copymaintozero();
      int num;
      // Steps back 9 words at a time to the start point, which is marked by 65533 in word 2.
      for (num = this.trackmaxadd; this.trackdata[num + 2] != 65533; num -= 9)
        ;
      // A 65534 at start + 18 means the track has exactly two points. Removing one would leave no
      // segment, so the whole track is deleted.
      if (this.trackdata[num + 18] == 65534)
      {
        this.deletetrack(num);
        this.compgonemakemode0();
        this.redraw();
      }
      else if (this.trackdata[this.trackmaxadd + 2] == 65533)
      {
        // For the start point, trackdataesitoedi65535 is given the next point's address and the
        // current one. The code then treats the slot at trackmaxadd as the former second point, so
        // that slot gets the 65533 start marker and the point after it gets 8192 ORed into word 2.
        int dest = this.trackmaxadd + 9;
        int src = this.trackmaxadd;
        this.trackdataesitoedi65535(dest, src);
        this.trackdata[this.trackmaxadd + 2] = 65533;
        this.trackdata[this.trackmaxadd + 9 + 2] = this.trackdata[this.trackmaxadd + 9 + 2] | 8192;
        this.trackinfo();
        if (this.posonscreenq(this.trackdata[this.trackmaxadd], this.trackdata[this.trackmaxadd + 1]) == 0)
        {
          this.middlex = this.trackdata[this.trackmaxadd];
          this.middley = this.trackdata[this.trackmaxadd + 1];
        }
        this.settrackoriginxy();
        this.hatchtrackmaxadd();
        this.redraw();
      }
      else if (this.trackdata[this.trackmaxadd + 9] == 65534)
      {
        // For the last point, the same call is made and the current point then steps back to the
        // new last point.
        int dest = this.trackmaxadd + 9;
        int src = this.trackmaxadd;
        this.trackdataesitoedi65535(dest, src);
        this.trackmaxadd -= 9;
        this.trackinfo();
        if (this.posonscreenq(this.trackdata[this.trackmaxadd], this.trackdata[this.trackmaxadd + 1]) == 0)
        {
          this.middlex = this.trackdata[this.trackmaxadd];
          this.middley = this.trackdata[this.trackmaxadd + 1];
        }
        this.settrackoriginxy();
        this.hatchtrackmaxadd();
        this.redraw();
      }
      else
      {
        // For a middle point, trackmaxadd stays where it is, so the point that followed becomes
        // current.
        int dest = this.trackmaxadd + 9;
        int src = this.trackmaxadd;
        this.trackdataesitoedi65535(dest, src);
        if (this.posonscreenq(this.trackdata[this.trackmaxadd], this.trackdata[this.trackmaxadd + 1]) == 0)
        {
          this.middlex = this.trackdata[this.trackmaxadd];
          this.middley = this.trackdata[this.trackmaxadd + 1];
        }
        this.settrackoriginxy();
        this.trackinfo();
        this.hatchtrackmaxadd();
        this.redraw();
      }
      this.mousemove(this.laste);
    }

    /// <summary>
    /// Moves to the last point of the track, the one followed by 65534.
    /// </summary>
    private void trackendclick(object sender, EventArgs e)
    {
      if (this.trackdata[this.trackmaxadd + 9] == 65534)
        return;
      while (this.trackdata[this.trackmaxadd + 9] != 65534)
        this.trackmaxadd += 9;
      if (this.posonscreenq(this.trackdata[this.trackmaxadd], this.trackdata[this.trackmaxadd + 1]) == 0)
      {
        this.middlex = this.trackdata[this.trackmaxadd];
        this.middley = this.trackdata[this.trackmaxadd + 1];
      }
      this.settrackoriginxy();
      this.gettrackattributes();
      this.trackinfo();
      this.redraw();
      this.mousemove(this.laste);
    }

    /// <summary>
    /// Autoroutes the single segment from the current point to the next. It is only tried when the
    /// next point exists, has a layer byte of 0 and a width of 1 (the state trackrubberclick leaves
    /// segments in), and both endpoints have bit 256 in word 3.
    /// </summary>
    private void trackroutesegclick(object sender, EventArgs e)
    {
      this.setupresolution();
      this.copymaintozero();
      this.RESET_ROUTEB3();
      // routeunotrack works from sidrawaddress, so that field must be set before the call.
      this.sidrawaddress = this.trackmaxadd;
      if (this.trackdata[this.trackmaxadd + 9] == 65534 || (this.trackdata[this.trackmaxadd + 9 + 2] & 255) != 0 || this.trackdata[this.trackmaxadd + 9 + 6] != 1 || (this.trackdata[this.trackmaxadd + 3] & 256) == 0 || (this.trackdata[this.trackmaxadd + 9 + 3] & 256) == 0)
        return;
      this.routeunotrack();
      this.redraw();
    }

    /// <summary>
    /// Jumps to the first point of the track, and does nothing if already there.
    /// </summary>
    private void trackhomeclick(object sender, EventArgs e)
    {
      if (this.trackdata[this.trackmaxadd + 2] == 65533)
        return;
      this.trackmaxadd = this.startoftrack(this.trackmaxadd);
      if (this.posonscreenq(this.trackdata[this.trackmaxadd], this.trackdata[this.trackmaxadd + 1]) == 0)
      {
        this.middlex = this.trackdata[this.trackmaxadd];
        this.middley = this.trackdata[this.trackmaxadd + 1];
      }
      this.settrackoriginxy();
      this.gettrackattributes();
      this.trackinfo();
      this.redraw();
      this.mousemove(this.laste);
    }

    /// <summary>
    /// Reverses the order of the current track's points by swapping whole 9-word records in pairs
    /// around the middle.
    /// </summary>
    private void trackinvertclick(object sender, EventArgs e)
    {
      this.copymaintozero();
      int si1 = this.startoftrack(this.trackmaxadd);
      this.invertstartoftrack = si1;
      // segscount counts points, not segments: it starts at 1 for the start point and adds one for
      // each following point.
      this.segscount = 1;
      int index;
      for (; this.trackdata[si1 + 9] != 65534; si1 += 9)
        ++this.segscount;
      int num;
      int num1;
      int num2;
      // With an odd count the middle record stays put. For 5 points at offsets 0, 9, 18, 27 and
      // 36, the swaps are 27 with 9, then 36 with 0.
      if ((this.segscount & 1) == 1)
      {
        num = (this.segscount - 1) / 2;
        int index1 = num * 9;
        int index2 = this.startoftrack(this.trackmaxadd) + index1;
        num1 = index2 + 9;
        num2 = index2 - 9;
        for (int index3 = (this.segscount - 1) / 2; index3 != 0; --index3)
        {
          int index4 = num1;
          int index5 = num2;
          for (int index6 = 1; index6 <= 9; ++index6)
          {
            int trackdata1 = this.trackdata[index4];
            int trackdata2 = this.trackdata[index5];
            this.trackdata[index4] = trackdata2;
            this.trackdata[index5] = trackdata1;
            ++index4;
            ++index5;
          }
          num1 += 9;
          num2 -= 9;
        }
        this.aqinvertphaseshift();
      }
      else
      {
        // With an even count, for 4 points the swaps are 18 with 9, then 27 with 0.
        num = this.segscount / 2;
        index = this.startoftrack(this.trackmaxadd) + num * 9;
        num1 = index;
        num2 = index - 9;
        for (int index7 = this.segscount / 2; index7 != 0; --index7)
        {
          int index8 = num1;
          int index9 = num2;
          for (int index10 = 1; index10 <= 9; ++index10)
          {
            int trackdata3 = this.trackdata[index8];
            int trackdata4 = this.trackdata[index9];
            this.trackdata[index8] = trackdata4;
            this.trackdata[index9] = trackdata3;
            ++index8;
            ++index9;
          }
          num1 += 9;
          num2 -= 9;
        }
        this.aqinvertphaseshift();
      }
      // Whole records were swapped, so word 2 moved with its start marker and segment attributes.
      // aqinvertphaseshift has already run on the reversed records, and aqinvertmaxadd follows.
      this.aqinvertmaxadd();
      this.hatchtrackmaxadd();
      this.gettrackattributes();
      this.trackinfo();
      this.settrackoriginxy();
      this.redraw();
      this.mousemove(this.laste);
    }

    /// <summary>
    /// Autoroutes every eligible segment of the current track, walking sidrawaddress from the start
    /// point. Unlike the single-segment version, it does not check the width word.
    /// </summary>
    private void autoroutesegclick(object sender, EventArgs e)
    {
      this.copymaintozero();
      this.setupresolution();
      this.RESET_ROUTEB3();
      this.trackmaxadd = this.startoftrack(this.trackmaxadd);
      this.sidrawaddress = this.trackmaxadd;
      do
      {
        if (this.trackdata[this.sidrawaddress + 9] != 65534 && (this.trackdata[this.sidrawaddress + 9 + 2] & 255) == 0 && (this.trackdata[this.sidrawaddress + 3] & 256) != 0 && (this.trackdata[this.sidrawaddress + 9 + 3] & 256) != 0)
          this.routeunotrack();
        // When the next word is 65534, the address still moves onto the terminator, which ends the
        // do-while.
        this.sidrawaddress += 9;
      }
      while (this.trackdata[this.sidrawaddress] != 65534);
      this.redraw();
    }

    /// <summary>
    /// Sets the layer of the segment after the current point. At the last point there is no such
    /// segment, so only nexttracklayer, used for the next segment drawn, changes.
    /// </summary>
    private void trackseglayerclick(object sender, EventArgs e)
    {
      int index;
      int Number;
      while (true)
      {
        index = this.trackmaxadd + 9;
        Number = this.trackdata[index] != 65534 ? this.trackdata[index + 2] & 255 : this.nexttracklayer;
        Form5 form5 = new Form5();
        form5.textBox1.Text = Convert.ToString(Number);
        form5.textBox1.MaxLength = 3;
        form5.textBox1.Focus();
        form5.textBox1.Select();
        form5.ShowDialog();
        // A dr of 0 means the dialog was cancelled. Unparsable text or a layer outside 0-127
        // reopens the dialog.
        if (form5.dr == 0)
          return;
        try
        {
          Number = Convert.ToInt32(form5.textBox1.Text);
        }
        catch
        {
          MessageBox.Show("Bad number.");
          continue;
        }
        if (Number < 0 || Number > 127)
        {
          MessageBox.Show("Track layer out of range.");
        }
        else
          break;
      }
      if (this.trackdata[index] == 65534)
      {
        this.nexttracklayer = Number;
        this.trackinfo();
        this.redraw();
      }
      else
      {
        this.copymaintozero();
        // Keeps the high-byte flags and replaces the layer byte: 261 (flags 256, layer 5) set to
        // layer 3 becomes 259.
        this.trackdata[index + 2] = (this.trackdata[index + 2] & 65280) + Number;
        this.nexttracklayer = Number;
        this.trackinfo();
        this.redraw();
      }
    }

    private void trackkillclick(object sender, EventArgs e)
    {
      // MessageBox returns DialogResult.Yes, whose string form is "Yes". Any other answer leaves
      // the track untouched.
      if (Convert.ToString((object) MessageBox.Show("Are you sure ?", "Delete whole track", MessageBoxButtons.YesNo)) != "Yes")
        return;
      this.copymaintozero();
      this.deletetrack(this.trackmaxadd);
      this.compgonemakemode0();
      this.redraw();
    }

    /// <summary>
    /// Moves one point forward, and does nothing at the last point.
    /// </summary>
    private void tracknextclick(object sender, EventArgs e)
    {
      if (this.trackdata[this.trackmaxadd + 9] == 65534)
        return;
      if (this.trackdata[this.trackmaxadd + 9] != 65534)
        this.trackmaxadd += 9;
      this.gettrackattributes();
      this.trackinfo();
      if (this.posonscreenq(this.trackdata[this.trackmaxadd], this.trackdata[this.trackmaxadd + 1]) == 0)
      {
        this.middlex = this.trackdata[this.trackmaxadd];
        this.middley = this.trackdata[this.trackmaxadd + 1];
      }
      this.settrackoriginxy();
      this.redraw();
      this.mousemove(this.laste);
    }

    /// <summary>
    /// Jumps to the first segment in the whole drawing that has 1024 (the clearance-error flag) set
    /// in word 2, always scanning from the first track. trackhighlightclick clears that bit, which
    /// is how repeated use reaches later errors.
    /// </summary>
    private void trackclrclick(object sender, EventArgs e)
    {
      this.changefunction0();
      int index = 1;
      while (this.trackdata[index] != 65535)
      {
        // Skips the 16-word header and the start point, since only later points carry segment
        // flags.
        for (index = index + 16 + 9; this.trackdata[index] != 65534; index += 9)
        {
          if ((this.trackdata[index + 2] & 1024) != 0)
          {
            // The point before the flagged one becomes current, so the flagged segment is the one
            // after it, as the other segment commands expect.
            this.trackmaxadd = index - 9;
            this.middlex = this.trackdata[this.trackmaxadd];
            this.middley = this.trackdata[this.trackmaxadd + 1];
            this.mode = 3;
            this.settrackoriginxy();
            this.statusbar1str = "Edit Track.";
            this.redraw();
            return;
          }
        }
        // Steps past the 65534 terminator onto the next header or the 65535 end.
        ++index;
      }
      MessageBox.Show("No more track clearance errors.");
    }

    /// <summary>
    /// Only switches to mode 19, and the repeat itself happens on the next left click.
    /// </summary>
    private void trackrepeatclick(object sender, EventArgs e)
    {
      this.changefunction0();
      this.mode = 19;
      this.statusbar1str = "Repeat Track. Move cursor to position then click left mouse button.";
      this.sb1update();
    }

    /// <summary>
    /// Sets the width (1-2000) of the segment after the current point, stored in word 6 of that
    /// segment's end point. At the last point, only nexttrackwidth changes.
    /// </summary>
    private void tracksegwidthclick(object sender, EventArgs e)
    {
      while (true)
      {
        Form10 form10 = new Form10();
        form10.textBox1.MaxLength = 4;
        form10.textBox1.Focus();
        form10.textBox1.Select();
        form10.ShowDialog();
        int int32_1;
        if (form10.dr != 0)
        {
          try
          {
            int32_1 = Convert.ToInt32(form10.textBox1.Text);
          }
          catch
          {
            MessageBox.Show("Bad number.");
            continue;
          }
          if (int32_1 >= 1 && int32_1 <= 2000)
          {
            int index1 = this.trackmaxadd + 9;
            if (this.trackdata[index1] == 65534)
            {
              this.nexttrackwidth = int32_1;
              this.trackinfo();
            }
            else
            {
              this.trackdata[index1 + 6] = int32_1;
              this.nexttrackwidth = int32_1;
              this.trackinfo();
            }
            this.redraw();
            break;
          }
          MessageBox.Show("Number out of range.");
        }
        else
          break;
      }
    }

    /// <summary>
    /// Edits the net name, stored one character per word in the 16 words before the track's start
    /// point.
    /// </summary>
    private void tracknetnameclick(object sender, EventArgs e)
    {
      this.copymaintozero();
      int index3 = this.startoftrack(this.trackmaxadd) - 16;
      // oldtname is rebuilt from those 16 words, trailing pad spaces included, and shown in
      // textBox2.
      this.oldtname = "";
      for (int index4 = 0; index4 <= 15; ++index4)
      {
        this.oldtname += ((char) this.trackdata[index3]).ToString();
        ++index3;
      }
      while (true)
      {
        Form11 form11 = new Form11();
        form11.textBox2.Text = this.oldtname;
        form11.textBox1.Text = "";
        form11.textBox2.Enabled = true;
        form11.textBox1.MaxLength = 16;
        form11.textBox1.Focus();
        form11.textBox1.Select();
        form11.ShowDialog();
        if (form11.dr != 0)
        {
          // An empty name, or one containing a space, reopens the dialog, while cancelling leaves
          // the name unchanged.
          if (form11.textBox1.Text.Length == 0)
          {
            MessageBox.Show("Net name cant be blank.");
            continue;
          }
          bool hasspace = false;
          for (int index2 = 0; index2 <= form11.textBox1.Text.Length - 1; ++index2)
          {
            if (form11.textBox1.Text[index2] == ' ')
            {
              MessageBox.Show("Net names cant have spaces in them.");
              hasspace = true;
              break;
            }
          }
          if (hasspace)
            continue;
          int num2;
          // Names shorter than 16 characters are padded with 32 (space), and MaxLength 16 keeps
          // input within the 16-word slot.
          for (num2 = 0; num2 <= 15; ++num2)
            this.netnamenumber[num2] = 32;
          for (int index2 = 1; index2 <= form11.textBox1.Text.Length; ++index2)
            this.netnamenumber[index2 - 1] = form11.textBox1.Text[index2 - 1];
          int index4 = this.startoftrack(this.trackmaxadd) - 16;
          for (int index2 = 0; index2 <= 15; ++index2)
          {
            this.trackdata[index4] = this.netnamenumber[index2];
            ++index4;
          }
          if (this.posonscreenq(this.trackdata[this.trackmaxadd], this.trackdata[this.trackmaxadd + 1]) == 0)
          {
            this.middlex = this.trackdata[this.trackmaxadd];
            this.middley = this.trackdata[this.trackmaxadd + 1];
          }
          this.settrackoriginxy();
          this.trackinfo();
          break;
        }
        break;
      }
      this.redraw();
    }

    /// <summary>
    /// Clears bit 1024, the clearance-error flag that trackclrclick looks for, on the segment after
    /// the current point. 64511 is 65535 with only that bit removed.
    /// </summary>
    private void trackhighlightclick(object sender, EventArgs e)
    {
      if (this.trackdata[this.trackmaxadd + 9] == 65534)
        return;
      this.trackdata[this.trackmaxadd + 9 + 2] = this.trackdata[this.trackmaxadd + 9 + 2] & 64511;
      this.redraw();
    }

    /// <summary>
    /// Turns the current track into a rubber band. Points without bit 256 in word 3 are removed,
    /// leaving straight segments between the remaining points, each set to layer 0 with all word-2
    /// flags cleared and width 1.
    /// </summary>
    private void trackrubberclick(object sender, EventArgs e)
    {
      this.copymaintozero();
      int index = this.startoftrack(this.trackmaxadd);
      this.trackmaxadd = index;
      while (true)
      {
        index = this.trackmaxadd;
        // The loop stops as soon as twoconnsq reports 0 for the start point, which can happen
        // before any removal.
        if (this.twoconnsq(index) == 0)
          break;
        // Looks for the first point whose word 3 lacks bit 256, and if there is none the
        // compaction is finished.
        while (this.trackdata[index] != 65534 && (this.trackdata[index + 3] & 256) != 0)
          index += 9;
        if (this.trackdata[index] == 65534)
          break;
        // Removes that point by copying everything after it 9 words down. The copy moves whole
        // points until 65534, then the terminator, then either the final 65535 or the next track's
        // 16-word header and its points, repeating to the end of the array.
        int num1 = index;
        int si = index + 9;
        while (true)
        {
          while (this.trackdata[si] != 65534)
          {
            for (int index1 = 1; index1 <= 9; ++index1)
            {
              this.trackdata[num1] = this.trackdata[si];
              ++si;
              ++num1;
            }
          }
          this.trackdata[num1] = this.trackdata[si];
          ++si;
          ++num1;
          if (this.trackdata[si] == 65535)
          {
            this.trackdata[num1] = this.trackdata[si];
            break;
          }
          for (int index1 = 1; index1 <= 16; ++index1)
          {
            this.trackdata[num1] = this.trackdata[si];
            ++si;
            ++num1;
          }
        }
      }
      int num2 = this.trackmaxadd;
      // The start marker is rewritten, and every later point becomes a layer-0, width-1 segment,
      // the form the single-segment autoroute requires.
      this.trackdata[num2 + 2] = 65533;
      int index2 = num2 + 9;
      while (this.trackdata[index2] != 65534)
      {
        this.trackdata[index2 + 2] = 0;
        this.trackdata[index2 + 6] = 1;
        index2 += 9;
      }
      this.settrackoriginxy();
      this.redraw();
    }

    /// <summary>
    /// Edits the via hole size (word 7) and outer size (word 8) at the current point, and also
    /// makes them the defaults for new vias.
    /// </summary>
    private void trackviasizeclick(object sender, EventArgs e)
    {
      int num1 = this.trackdata[this.trackmaxadd + 7];
      int num2 = this.trackdata[this.trackmaxadd + 8];
      while (true)
      {
        Form12 form12 = new Form12();
        form12.textBox1.Text = Convert.ToString(num1);
        form12.textBox2.Text = Convert.ToString(num2);
        form12.textBox1.MaxLength = 3;
        form12.textBox2.MaxLength = 3;
        form12.textBox1.Focus();
        form12.textBox1.Select();
        form12.ShowDialog();
        if (form12.dr != 0)
        {
          try
          {
            num1 = Convert.ToInt32(form12.textBox1.Text);
            num2 = Convert.ToInt32(form12.textBox2.Text);
          }
          catch
          {
            MessageBox.Show("Bad number.");
            continue;
          }
          // Checks run in this order: the hole must be smaller than the outer size, then each must
          // be 1-999. For example 20/40 is accepted, while 40/40 and 0/40 are rejected, and any
          // failure reopens the dialog.
          if (num1 >= num2)
          {
            MessageBox.Show("Hole size must be smaller than via outer size.");
          }
          else if (num1 < 1 || num1 > 999)
          {
            MessageBox.Show("Hole size out of range.");
          }
          else
          {
            if (num2 >= 1 && num2 <= 999)
              break;
            MessageBox.Show("Via outer size out of range.");
          }
        }
        else
          return;
      }
      this.copymaintozero();
      this.trackdata[this.trackmaxadd + 7] = num1;
      this.trackdata[this.trackmaxadd + 8] = num2;
      this.nexttrackviainner = num1;
      this.nexttrackviaouter = num2;
      this.trackinfo();
      this.redraw();
    }

    /// <summary>
    /// Swaps two layers across every track, moving segments on the first layer to the second and
    /// the reverse. Both values must be 1-127, and the pass over all tracks runs once after valid
    /// input.
    /// </summary>
    private void trackexchangeclick(object sender, EventArgs e)
    {
      this.changefunction0();
      this.copymaintozero();
      int index1 = 1;
      int num1;
      while (true)
      {
        Form41 form41 = new Form41();
        form41.textBox1.MaxLength = 3;
        form41.textBox2.MaxLength = 3;
        form41.textBox1.Text = "1";
        form41.textBox2.Text = "2";
        form41.textBox1.Focus();
        form41.textBox1.Select();
        form41.ShowDialog();
        if (form41.dr != 0)
        {
          try
          {
            num1 = Convert.ToInt32(form41.textBox1.Text);
          }
          catch
          {
            MessageBox.Show("Bad number.");
            continue;
          }
          int int32;
          try
          {
            int32 = Convert.ToInt32(form41.textBox2.Text);
          }
          catch
          {
            MessageBox.Show("Bad number.");
            continue;
          }
          if (num1 >= 128 || num1 < 1)
          {
            MessageBox.Show("Layer 1 out of range.");
          }
          else
          {
            if (int32 >= 128 || int32 < 1)
            {
              MessageBox.Show("Layer 2 out of range.");
            }
            else
            {
              while (this.trackdata[index1] != 65535)
              {
                // Start points are skipped because they hold the 65533 marker. The low 7 bits are
                // compared, and the rewrite keeps only the high byte plus the new layer, so
                // swapping 1 and 2 turns 258 into 257.
                for (index1 = index1 + 16 + 9; this.trackdata[index1] != 65534; index1 += 9)
                {
                  int num4 = this.trackdata[index1 + 2] & 127;
                  if (num4 == num1)
                  {
                    int num3 = this.trackdata[index1 + 2] & 65280;
                    int num5 = num3 + int32;
                    this.trackdata[index1 + 2] = num5;
                  }
                  else if (num4 == int32)
                  {
                    int num3 = this.trackdata[index1 + 2] & 65280;
                    int num5 = num3 + num1;
                    this.trackdata[index1 + 2] = num5;
                  }
                }
                ++index1;
              }
              this.redraw();
              break;
            }
          }
        }
        else
          break;
      }
    }
  }
}
