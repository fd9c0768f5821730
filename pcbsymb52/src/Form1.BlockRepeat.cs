/*
 * Repeats or shifts the selected block across four flat int arrays (trackdata, textdata, condata,
 * padata), builds the context menu for the current mode and handles keyboard input. Each array
 * holds records from index 1 up to a NETNAMEMAPLEN end marker. Tracks are runs of 4-int entries
 * closed by a single reset0. Texts and cons have 6- and 10-int headers followed by characters up
 * to a 255. Pads are fixed 6-int records. A record is in the block when the set8 bit is set in its
 * third field; repeatblock and shiftblock move each one by the vector from originx/originy to the
 * given point, and setreforiginxy or settextoriginxy fill that origin.
 */
using System;
using System.Drawing;

using System.Windows.Forms;
using System.Drawing.Imaging;

namespace pcbsymb52
{
  public partial class Form1 : Form
  {
    /// <summary>
    /// Turns the value impmetric returns for xx - LOWERLIMIT into a whole part, a dot and a
    /// three-digit fraction, then adds "mm " when imp_metric is 0 and "in " otherwise; for example
    /// 12005 gives "12.005mm ". The zero padding is only added for remainders from 0 to 99.
    /// </summary>
    void realcoord(int xx)
    {// xx is um
	  // The result goes only into the shared globaltextstring, which is rebuilt from empty here,
	  // so a caller has to read it before the next call.
	  globaltextstring = "";
      int i = impmetric(xx - LOWERLIMIT);
      globaltextstring += Convert.ToString(i / 1000); globaltextstring += ".";
      i = i % 1000;
      if ((i > -1) && (i < 10)) globaltextstring += "00";
      if ((i > 9) && (i < 100)) globaltextstring += "0";
      globaltextstring += Convert.ToString(i);
      if (imp_metric == 0) globaltextstring += "mm "; else globaltextstring += "in ";
    }

    /// <summary>
    /// Appends one shifted copy of every selected track, text, con and pad, and returns 0 on
    /// success or 1 when dummyrepeat refuses. Each scan also reaches the copies it appends, and
    /// clearing set8 on them is what keeps them from being copied again.
    /// </summary>
    int repeatblock(int tracksx, int tracksy)
    {
	  int retcode = 0;
      int i, j, k, l, m, n;
      // A result of 0 shows the out-of-range message, any value other than 0 or 1 fails with no
      // message, and only 1 lets the copy go ahead.
      k = dummyrepeat(tracksx, tracksy);
      if (k == 0)
      {
        MessageBox.Show("Function out of range.", "Blockmode."); retcode = 1;
      }
      else if (k != 1) {retcode = 1;}
      else
      {
        statusbar1str = "Repeating. Please wait."; Invalidate();
        j = 1;
        // j steps from track to track; the inner loops leave it on the reset0 that closes the
        // current track.
        while (trackdata[j] != NETNAMEMAPLEN)
        {
          // The first entry of a track keeps reset1 in its third field (startoftrack walks back to
          // it), so the selection bit is read from the second entry at j + 4 + 2.
          if ((trackdata[j + 4 + 2] & set8) != 0)
          {
            // The copy is written from the index track65535 returns and is closed with reset0 and
            // NETNAMEMAPLEN after it.
            i = track65535();
            while (trackdata[j] != reset0)
            {
              for (k = 0; k <= 3; k++) trackdata[i + k] = trackdata[j + k];
              // Tracks move by the delta passed through snapax, while texts, cons and pads below
              // move by the raw delta; with origin (1000, 2000) and target (1500, 2600) the raw
              // delta is (500, 600).
              k = snapax(tracksy - originy);
              l = snapax(tracksx - originx);
              trackdata[i] += l;
              trackdata[i + 1] += k;
              trackdata[i + 2] = trackdata[j + 2];
              // The first entry's reset1 value is kept so startoftrack can still find the start of
              // the copy; set8 is cleared in every other entry.
              if (trackdata[j + 2] != reset1) trackdata[i + 2] &= reset8;
              j += 4;
              i += 4;
            }
            // This marker pair sits exactly where the next appended track will begin, so each
            // append overwrites it.
            trackdata[i] = reset0; trackdata[i + 1] = NETNAMEMAPLEN;
          }
          while (trackdata[j] != reset0) j++;
          // For a copied track j already sits on its reset0; otherwise the loop above skipped the
          // unselected entries. This step passes the terminator.
          j++;
        }
        j = 1;
        while (!(textdata[j] == NETNAMEMAPLEN))
        {
          if ((textdata[j + 2] & set8) != 0)
          {
            // Text header: ints 0 and 1 are the position and int 2 holds the flags; the characters
            // start at offset 6.
            i = text65535();
            m = j; n = i;
            for (k = 1; k <= 6; k++)
            {
              textdata[n] = textdata[m]; m++; n++;
            }
            // Overwrites the x and y that the header loop copied with the shifted values.
            textdata[i] = textdata[j] + (tracksx - originx);
            textdata[i + 1] = textdata[j + 1] + (tracksy - originy);
            // i, size, angle: copy, turn off set8 bit 
            textdata[i + 2] = textdata[j + 2] & reset8;
            m = j + 6; n = i + 6;
            // Characters are copied up to the 255, which is copied as well, so the copy stays
            // walkable by the same scan.
            while (textdata[m] != 255) { textdata[n] = textdata[m]; m++; n++; }
            textdata[n] = textdata[m]; n++; // ascii 255
            textdata[n] = NETNAMEMAPLEN;
          }
          j += 6;
          // j passes the 6-int header, then textdatapast255 moves it on from the string.
          j = textdatapast255(j);
        }
        j = 1;
        while (!(condata[j] == NETNAMEMAPLEN))
        {
          if ((condata[j + 2] & set8) != 0)
          {
            // Con record: a 10-int header, then characters up to a 255, appended from the index
            // con65535 returns.
            i = con65535();
            m = j; n = i;
            for (k = 1; k <= 10; k++)
            {
              condata[n] = condata[m]; n++; m++;
            }
            while (condata[m] != 255) { condata[n] = condata[m]; n++; m++; }
            condata[n] = condata[m]; n++; // ascii 255
            // The end marker is in place before uniquepinnumber runs, because that method walks
            // condata up to NETNAMEMAPLEN; at that point the copy still holds the original's pin
            // number at offset 6, which is already taken.
            condata[n] = NETNAMEMAPLEN;
            // The three coordinate pairs at offsets 0/1, 4/5 and 8/9 all move by the same delta,
            // so the con keeps its shape.
            condata[i] = condata[j] + (tracksx - originx);
            condata[i + 1] = condata[j + 1] + (tracksy - originy);
            condata[i + 2] = condata[j + 2] & reset8;
            condata[i + 4] = condata[j + 4] + (tracksx - originx);
            condata[i + 5] = condata[j + 5] + (tracksy - originy);
            // Gives the copy a pin number that no con uses yet, so the repeat does not duplicate
            // pin numbers.
            condata[i + 6] = uniquepinnumber();
            condata[i + 8] = condata[j + 8] + (tracksx - originx);
            condata[i + 9] = condata[j + 9] + (tracksy - originy);
          }
          j += 10;
          j = condatapast255(j);
        }
        j = 1;
  // Pads are fixed 6-int records with no string, so the end is found inline by stepping 6 at a
  // time.
  while (true)
        {
          if (padata[j] == NETNAMEMAPLEN) {
	break;
	}
          if ((padata[j + 2] & set8) != 0)
          {
            i = 1;
            while (padata[i] != NETNAMEMAPLEN) i += 6;
            for (k = 0; k <= 5; k++) padata[i + k] = padata[j + k];
            padata[i] = padata[j] + (tracksx - originx);
            padata[i + 1] = padata[j + 1] + (tracksy - originy);
            padata[i + 2] = padata[j + 2] & reset8;
            // The new record takes 6 ints, so the end marker goes right after it.
            padata[i + 6] = NETNAMEMAPLEN;
          }
          j += 6;
        }
      }
      return retcode;
    }

    /// <summary>
    /// Puts the next-text settings and the position of the text at textmaxadd into statusbar2str as
    /// one line.
    /// </summary>
    void textinfo()
    {
      string str = "";
      int i, j;
      str += " Width=" + realcoord3(nexttextwidth) + " ";
      i = nexttextlayer;
      // A layer value of 128 is shown as "All"; any other value is printed as a number.
      if (i == 128) str += "Layer=All "; else str = str + "Layer=" + Convert.ToString(i) + " ";
      i = nexttextangle;
      // The angle is kept in quarter turns, so 3 is shown as "Angle=270".
      str = str + "Angle=" + Convert.ToString(i * 90) + " ";
      i = nexttextsize;
      str = str + "Size=" + Convert.ToString(i) + " ";
      j = textmaxadd;
      // textmaxadd indexes the current text record, whose first two ints are its x and y.
      str = str + "X=" + realcoord2(textdata[j]) + " Y=" + realcoord2(textdata[j + 1]) + " ";
      statusbar2str = str;
    }

    /// <summary>
    /// Walks the con records (10-int header plus string) and returns the index of the end marker,
    /// where the next con can be appended.
    /// </summary>
    int con65535()
    {
      int i = 1;
      while (condata[i] != NETNAMEMAPLEN) {
                                            i += 10;
                                            i = condatapast255(i);
      }
      return i;
    }

    /// <summary>
    /// Returns the smallest pin number from 1 up that no con holds at offset 6. Each match restarts
    /// the scan from the first record: for pins 1, 3, 2 it tries 1, 2, 3 and 4 and returns 4. For
    /// pins 2, 3 it returns 1.
    /// </summary>
    int uniquepinnumber()
    {
      int i, j;
      j = 1;
      i = 1;
      while (condata[i] != NETNAMEMAPLEN)
      {
        if (condata[i + 6] == j)
        {
          j++; i = 1;
        }
        else
        {
          i += 10;
          i = condatapast255(i);
        }
      }
      return j;
    }

    void rubberbandoff() // there is no rb any more
    {
    }

    /// <summary>
    /// Only queues a repaint of the form.
    /// </summary>
    void sb1update()
    {
      Invalidate();
    }

    /// <summary>
    /// Uses the reference point as the origin that the next repeat or shift measures from.
    /// </summary>
    void setreforiginxy()
    {
      originx = refx;
      originy = refy;
    }

    /// <summary>
    /// Uses the position of the text at textmaxadd as the origin that the next repeat or shift
    /// measures from.
    /// </summary>
    void settextoriginxy()
    {
      originx = textdata[textmaxadd];
      originy = textdata[textmaxadd + 1];
    }

    /// <summary>
    /// Moves the selected records in place by the vector from the origin to (tracksx, tracksy),
    /// then moves the origin, the block box and, when it lies inside the box, the reference point.
    /// Returns 0 on success or 1 after the out-of-range message.
    /// </summary>
    int shiftblock(int tracksx, int tracksy)
    {
	  int retcode = 0;
      int i, j;
      // blockshiftx and blockshifty have to be set first, because dummyshiftok reads them.
      blockshiftx = tracksx - originx; blockshifty = tracksy - originy;
      if (dummyshiftok() != 0)
      {
        MessageBox.Show("Function out of range.", "Blockmode"); retcode = 1;
      }
      else
      {
        // The origin moves with the block, so the next repeat or shift measures from its new
        // place.
        originx += blockshiftx; originy += blockshifty;
        // dxcxinsideboxq is given the reference point, which is also left in globaldx/globalcx;
        // the point moves only when it is inside the box.
        globaldx = refx; globalcx = refy;
        if (dxcxinsideboxq(globaldx, globalcx) != 0)
        {
          refx += blockshiftx;
          refy += blockshifty;
        }
        i = 1;
        while (trackdata[i] != NETNAMEMAPLEN)
        {
          // j holds the selection for the whole track, read from the second entry, so every entry
          // of a selected track moves, the first one included.
          if ((trackdata[i + 4 + 2] & set8) != 0) j = 1; else j = 0;
          while (trackdata[i] != reset0)
          {
            if (j != 0)
            {
              trackdata[i] = trackdata[i] + blockshiftx;
              trackdata[i + 1] = trackdata[i + 1] + blockshifty;
            }
            i += 4;
          }
          // Steps over the reset0 that closes the track.
          i++;
        }
        i = 1;
        while (!(textdata[i] == NETNAMEMAPLEN))
        {
          if ((textdata[i + 2] & set8) != 0)
          {
            textdata[i] += blockshiftx;
            textdata[i + 1] += blockshifty;
          }
          i += 6;
          i = textdatapast255(i);
        }
        i = 1;
        while (!(condata[i] == NETNAMEMAPLEN))
        {
          if ((condata[i + 2] & set8) != 0)
          {
            condata[i] += blockshiftx;
            condata[i + 1] += blockshifty;
            condata[i + 4] += blockshiftx;
            condata[i + 5] += blockshifty;
            condata[i + 8] += blockshiftx;
            condata[i + 9] += blockshifty;
          }
          i += 10;
          i = condatapast255(i);
        }
        i = 1;
        while (!(padata[i] == NETNAMEMAPLEN))
        {
          if ((padata[i + 2] & set8) != 0)
          {
            padata[i] = padata[i] + blockshiftx;
            padata[i + 1] = padata[i + 1] + blockshifty;
          }
          i += 6;
        }
        // The box corners move too, so the next dummyshiftok tests the box where it now is.
        bstartx += blockshiftx;
        bendx += blockshiftx;
        bstarty += blockshifty;
        bendy += blockshifty;
      }
      return retcode;
    }

    /// <summary>
    /// Returns 0 only when the target point and all four shifted corners of the block box pass
    /// globaldxcxonfieldq, and 1 at the first point that fails. Each point is handed over through
    /// globaldx/globalcx.
    /// </summary>
    int dummyshiftok()
    {
      int retcode = 1;
      bool ok;
      // blockshiftx + originx is the target point that was given to shiftblock.
      globaldx = blockshiftx + originx; globalcx = blockshifty + originy;
      ok = globaldxcxonfieldq() != 0;
      if (ok) { globaldx = bstartx + blockshiftx; globalcx = bstarty + blockshifty; ok = globaldxcxonfieldq() != 0; }
      if (ok) { globaldx = bstartx + blockshiftx; globalcx = bendy + blockshifty; ok = globaldxcxonfieldq() != 0; }
      if (ok) { globaldx = bendx + blockshiftx; globalcx = bstarty + blockshifty; ok = globaldxcxonfieldq() != 0; }
      if (ok) { globaldx = bendx + blockshiftx; globalcx = bendy + blockshifty; ok = globaldxcxonfieldq() != 0; }
      if (ok) retcode = 0;
      return retcode;
    }

    /// <summary>
    /// Steps back 4 ints at a time from entry zx until it finds the entry whose third field is
    /// reset1, the first entry of that track. zx must lie on an entry boundary inside a track.
    /// </summary>
    int startoftrack(int zx)
    {
      while (trackdata[zx + 2] != reset1) zx -= 4;
      return zx;
    }

    /// <summary>
    /// Returns the index of the textdata end marker by skipping each 6-int header and the string up
    /// to its 255.
    /// </summary>
    int text65535()
    {
      int i = 1;
      while (!(textdata[i] == NETNAMEMAPLEN))
      {
        i += 6;
        while (!(textdata[i] == 255)) i++;
        // Steps over the 255 to the next record.
        i++;
      }
      return i;
    }

    /// <summary>
    /// Moves everything from roomfor through the end marker up by 4 ints, working from the top down
    /// so no value is overwritten before it has been moved. With the marker at 21 and roomfor 13,
    /// index 21 goes to 25, and so on down to 13 going to 17. The four ints at 13 to 16 still hold
    /// their old values.
    /// </summary>
    void trackmakeroom(int roomfor)
    {
      int zi = track65535();
      int zj = zi + 4;
      while (!(zi < roomfor))
      {
        trackdata[zj] = trackdata[zi];
        zj--; zi--;
      }
    }

    /// <summary>
    /// Builds a new strip for the current mode. A mode that matches none of the tests below gets a
    /// strip with no items.
    /// </summary>
    void cms_Opening(object sender)
    {
      ContextMenuStrip cms = new ContextMenuStrip();
      if (mode == 0)
      {
        // The heading item in each menu has no handler, so clicking it does nothing.
        cms.Items.Add("*** Main Menu ***");
        cms.Items.Add("F1 Edit track", null, new EventHandler(f1edittrackclick));
        cms.Items.Add("F2 New track", null, new EventHandler(f2newtrackclick));
        cms.Items.Add("F3 Edit pad", null, new EventHandler(f3editpadclick));
        cms.Items.Add("F4 New pad", null, new EventHandler(f4newpadclick));
        cms.Items.Add("F5 Edit text", null, new EventHandler(f5edittextclick));
        cms.Items.Add("F6 New text", null, new EventHandler(f6newtextclick));
        cms.Items.Add("F7 Edit pin", null, new EventHandler(f7editpinclick));
        cms.Items.Add("F8 New pin", null, new EventHandler(f8newpinclick));
        cms.Items.Add("F9 Blockmode", null, new EventHandler(f9blockmodeclick));
        cms.Items.Add("Edit reference", null, new EventHandler(f10editrefclick));
        cms.Items.Add("Status", null, new EventHandler(f11statusclick));
        cms.Items.Add("Re-align definition", null, new EventHandler(realignclick));
      }
      if (mode == 3)
      {
        cms.Items.Add("*** Edit track ***");
        cms.Items.Add("Track layer", null, new EventHandler(trackwholelayerclick));
        cms.Items.Add("Back one segment", null, new EventHandler(trackbackclick));
        cms.Items.Add("Current segment", null, new EventHandler(trackcurrclick));
        cms.Items.Add("Delete segment", null, new EventHandler(trackdelclick));
        cms.Items.Add("End segment", null, new EventHandler(trackendclick));
        cms.Items.Add("Home segment", null, new EventHandler(trackhomeclick));
        cms.Items.Add("Invert track", null, new EventHandler(trackinvertclick));
        cms.Items.Add("Make arc from track", null, new EventHandler(trackcircleclick));
        cms.Items.Add("Kill whole track", null, new EventHandler(trackkillclick));
        cms.Items.Add("Next segment", null, new EventHandler(tracknextclick));
        cms.Items.Add("Segment layer", null, new EventHandler(trackseglayerclick));
        cms.Items.Add("Repeat track", null, new EventHandler(trackrepeatclick));
        cms.Items.Add("Shift track", null, new EventHandler(trackshiftclick));
        cms.Items.Add("Track width", null, new EventHandler(trackwidthclick));
        cms.Items.Add("Segment width", null, new EventHandler(tracksegwidthclick));
        cms.Items.Add("Resist on/off", null, new EventHandler(trackresistclick));
        cms.Items.Add("Copy layer to all tracks", null, new EventHandler(trackcopyclick));
      }
      // The pad menu is chosen through mode_editpad, while the other menus compare mode with a
      // literal.
      if (mode == mode_editpad)
      {
        cms.Items.Add("*** Edit pad ***");
        cms.Items.Add("Attributes", null, new EventHandler(padattrclick));
        cms.Items.Add("Current", null, new EventHandler(padcurrclick));
        cms.Items.Add("Delete", null, new EventHandler(paddeleteclick));
        cms.Items.Add("Move", null, new EventHandler(padmoveclick));
        cms.Items.Add("Repeat", null, new EventHandler(padrepeatclick));
        cms.Items.Add("Repeat with place relative", null, new EventHandler(padreprelclick));
        cms.Items.Add("Copy current pad to all pads", null, new EventHandler(padcopyclick));
        cms.Items.Add("Add pin to current pad", null, new EventHandler(pinpadclick));
        cms.Items.Add("Copy this pad layer to all pads", null, new EventHandler(padcopylayerclick));
        cms.Items.Add("TQFP Copy current pads to all pads following previous pad with/height", null, new EventHandler(padcopy2click));
      }
      if (mode == 5)
      {
        cms.Items.Add("*** Edit text ***");
        cms.Items.Add("Attributes", null, new EventHandler(textattrclick));
        cms.Items.Add("Current", null, new EventHandler(textcurrclick));
        cms.Items.Add("Delete", null, new EventHandler(textdelclick));
        cms.Items.Add("Flip", null, new EventHandler(textflipclick));
        cms.Items.Add("Move", null, new EventHandler(textmoveclick));
        cms.Items.Add("Repeat", null, new EventHandler(textrepeatclick));
      }
      if (mode == 4)
      {
        cms.Items.Add("*** Edit pin ***");
        cms.Items.Add("Auto pin", null, new EventHandler(pinautopinclick));
        cms.Items.Add("Attributes", null, new EventHandler(pinattrclick));
        cms.Items.Add("Current", null, new EventHandler(pincurrclick));
        cms.Items.Add("Delete", null, new EventHandler(pindelclick));
        cms.Items.Add("Move pin number", null, new EventHandler(pinmovepinnumberclick));
        cms.Items.Add("Move pin name", null, new EventHandler(pinmovepinnameclick));
        cms.Items.Add("Move whole pin", null, new EventHandler(pinmovewholepinclick));
        cms.Items.Add("All pin size", null, new EventHandler(pinallpinsizeclick));
        cms.Items.Add("Repeat", null, new EventHandler(pinrepeatclick));
        cms.Items.Add("Copy pin layer to all pins", null, new EventHandler(pincopylayerallclick));
        cms.Items.Add("Mirror in x direction", null, new EventHandler(pinmirrorxclick));
        cms.Items.Add("Mirror in y direction", null, new EventHandler(pinmirroryclick));
        cms.Items.Add("Align pin with nearest pad", null, new EventHandler(pinalignclick));
        cms.Items.Add("Auto align pin number and text", null, new EventHandler(pinalign2click));
      }
      if (mode == 6)
      {
        cms.Items.Add("*** Edit reference ***");
        cms.Items.Add("Attributes", null, new EventHandler(refattrclick));
        cms.Items.Add("Current", null, new EventHandler(refcurrclick));
        cms.Items.Add("Move", null, new EventHandler(refmoveclick));
        cms.Items.Add("Change reference names", null, new EventHandler(refchangeclick));
      }
      if (mode == 8)
      {
        cms.Items.Add("*** Blockmode ***");
        cms.Items.Add("Rotate anti-clockwise", null, new EventHandler(blockanticlick));
        cms.Items.Add("Current", null, new EventHandler(blockcurrclick));
        cms.Items.Add("Erase", null, new EventHandler(blockeraseclick));
        cms.Items.Add("Rotate clockwise", null, new EventHandler(blockclockclick));
        cms.Items.Add("Set origin", null, new EventHandler(blockorgclick));
        cms.Items.Add("Print", null, new EventHandler(blockprintclick));
        cms.Items.Add("Repeat", null, new EventHandler(blockrepeatclick));
        cms.Items.Add("Shift", null, new EventHandler(blockshiftclick));
      }
      // Assigning the form's ContextMenuStrip replaces the previous one, so a right click shows
      // the menu built for the latest mode.
      ContextMenuStrip = cms;
    }

    /// <summary>
    /// Handles keys as one else-if chain in which the first match wins: undo/redo, F1 to F9, arrow
    /// panning, Escape back to mode 0, Z/U zoom steps within 1 to 9, digits 1 to 9 for a set zoom,
    /// and then letters that only act in the mode they are paired with. Keys.D1 to D9 are the digit
    /// keys; Keys.D is the letter.
    /// </summary>
    void keydown2(object sender, KeyEventArgs e)
    {
      // Ctrl+Z and Ctrl+Y are tested before the plain Z zoom branch and the mode-3 Y branch, which
      // check only KeyCode and would otherwise also catch these keys.
      if (e.KeyCode == Keys.Z && (Control.ModifierKeys & Keys.Control) == Keys.Control) // control z restore
      {
        controlzrestore();
      }
      else if (e.KeyCode == Keys.Y && (Control.ModifierKeys & Keys.Control) == Keys.Control) // control yrestore
      {
        controlyrestore();
      }
      else if (e.KeyCode == Keys.F1) {f1edittrackclick(sender, e);}
      else if (e.KeyCode == Keys.F2) {f2newtrackclick(sender, e);}
      else if (e.KeyCode == Keys.F3) {f3editpadclick(sender, e);}
      else if (e.KeyCode == Keys.F4) {f4newpadclick(sender, e);}
      else if (e.KeyCode == Keys.F5) {f5edittextclick(sender, e);}
      else if (e.KeyCode == Keys.F6) {f6newtextclick(sender, e);}
      else if (e.KeyCode == Keys.F7) {f7editpinclick(sender, e);}
      else if (e.KeyCode == Keys.F8) {f8newpinclick(sender, e);}
      else if (e.KeyCode == Keys.F9) {f9blockmodeclick(sender, e);}
      else if ((e.KeyCode == Keys.Right) || (e.KeyCode == Keys.Left) || (e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down))
      {
        // Each arrow moves the view centre by a quarter of the client width or height scaled by
        // mpyzoom.
        int mx = middlex, my = middley;
        if (e.KeyCode == Keys.Right) mx = middlex + mpyzoom(ClientWidth / 4);
        if (e.KeyCode == Keys.Left) mx = middlex - mpyzoom(ClientWidth / 4);
        if (e.KeyCode == Keys.Down) my = middley + mpyzoom(ClientHeight / 4);
        if (e.KeyCode == Keys.Up) my = middley - mpyzoom(ClientHeight / 4);
        // The centre is clamped to LOWERLIMIT..UPPERLIMIT on both axes.
        if (mx > UPPERLIMIT) mx = UPPERLIMIT;
        if (mx < LOWERLIMIT) mx = LOWERLIMIT;
        if (my > UPPERLIMIT) my = UPPERLIMIT;
        if (my < LOWERLIMIT) my = LOWERLIMIT;
        // When clamping leaves the centre where it was, for example at UPPERLIMIT already, the
        // method returns without repainting.
        if ((middlex == mx) && (middley == my)) return;
        middlex = mx; middley = my; Invalidate();
      } // right left up down
      else if ((e.KeyCode == Keys.Escape) && (mode != 0)) {changefunction0(); Invalidate();}
      else if ((e.KeyCode == Keys.Z) && (zoom != 1)) { zoom--; Invalidate(); }
      else if ((e.KeyCode == Keys.U) && (zoom != 9)) { zoom++; Invalidate(); }
      else if (e.KeyCode == Keys.D1) { zoom = 1; Invalidate(); }
      else if (e.KeyCode == Keys.D2) { zoom = 2; Invalidate(); }
      else if (e.KeyCode == Keys.D3) { zoom = 3; Invalidate(); }
      else if (e.KeyCode == Keys.D4) { zoom = 4; Invalidate(); }
      else if (e.KeyCode == Keys.D5) { zoom = 5; Invalidate(); }
      else if (e.KeyCode == Keys.D6) { zoom = 6; Invalidate(); }
      else if (e.KeyCode == Keys.D7) { zoom = 7; Invalidate(); }
      else if (e.KeyCode == Keys.D8) { zoom = 8; Invalidate(); }
      else if (e.KeyCode == Keys.D9) { zoom = 9; Invalidate(); }
    // mode specific
      // track
      else if ((mode == 3) && (e.KeyCode == Keys.A)) { trackwholelayerclick(sender, e); } 
      else if ((mode == 3) && (e.KeyCode == Keys.B)) { trackbackclick(sender, e); } 
      else if ((mode == 3) && (e.KeyCode == Keys.C)) { trackcurrclick(sender, e); } 
      else if ((mode == 3) && ((e.KeyCode == Keys.D) || (e.KeyCode == Keys.Delete))) { trackdelclick(sender, e); } 
      else if ((mode == 3) && ((e.KeyCode == Keys.E)  || (e.KeyCode == Keys.End))) { trackendclick(sender, e); } 
      else if ((mode == 3) && ((e.KeyCode == Keys.H) || (e.KeyCode == Keys.Home))) { trackhomeclick(sender, e); } 
      else if ((mode == 3) && (e.KeyCode == Keys.I)) { trackinvertclick(sender, e); } 
      else if ((mode == 3) && (e.KeyCode == Keys.J)) { trackcircleclick(sender, e); }
      else if ((mode == 3) && (e.KeyCode == Keys.L)) { trackseglayerclick(sender, e); }
      else if ((mode == 3) && (e.KeyCode == Keys.K)) { trackkillclick(sender, e); }
      else if ((mode == 3) && (e.KeyCode == Keys.N)) { tracknextclick(sender, e);} 
      else if ((mode == 3) && (e.KeyCode == Keys.R)) { trackrepeatclick(sender, e);} 
      else if ((mode == 3) && (e.KeyCode == Keys.S)) { trackshiftclick(sender, e);} 
      else if ((mode == 3) && (e.KeyCode == Keys.T)) { trackwidthclick(sender, e);} 
      else if ((mode == 3) && (e.KeyCode == Keys.V)) { trackresistclick(sender, e);} 
      else if ((mode == 3) && (e.KeyCode == Keys.W)) { tracksegwidthclick(sender, e);} 
      else if ((mode == 3) && (e.KeyCode == Keys.Y)) { trackcopyclick(sender, e);} 
      // text
      else if ((mode == 5) && (e.KeyCode == Keys.A)) { textattrclick(sender, e); } 
      else if ((mode == 5) && (e.KeyCode == Keys.C)) { textcurrclick(sender, e); } 
      else if ((mode == 5) && ((e.KeyCode == Keys.D) || (e.KeyCode == Keys.Delete))) { textdelclick(sender, e); } 
      else if ((mode == 5) && (e.KeyCode == Keys.F)) { textflipclick(sender, e); } 
      else if ((mode == 5) && (e.KeyCode == Keys.M)) { textmoveclick(sender, e); } 
      else if ((mode == 5) && (e.KeyCode == Keys.R)) { textrepeatclick(sender, e); } 
      // pin
      else if ((mode == 4) && (e.KeyCode == Keys.A)) { pinattrclick(sender, e); } 
      else if ((mode == 4) && (e.KeyCode == Keys.C)) { pincurrclick(sender, e); } 
      else if ((mode == 4) && ((e.KeyCode == Keys.D) || (e.KeyCode == Keys.Delete))) { pindelclick(sender, e); } 
      else if ((mode == 4) && (e.KeyCode == Keys.M)) { pinmovewholepinclick(sender, e); } 
      else if ((mode == 4) && (e.KeyCode == Keys.I)) { pinmovepinnumberclick(sender, e); } 
      else if ((mode == 4) && (e.KeyCode == Keys.N)) { pinmovepinnameclick(sender, e); } 
      else if ((mode == 4) && (e.KeyCode == Keys.P)) { pinallpinsizeclick(sender, e); } 
      else if ((mode == 4) && (e.KeyCode == Keys.R)) { pinrepeatclick(sender, e); } 
      else if ((mode == 4) && (e.KeyCode == Keys.S)) { pincopylayerallclick(sender, e); } 
      // reference
      else if ((mode == 6) && (e.KeyCode == Keys.A)) { refattrclick(sender, e); } 
      else if ((mode == 6) && (e.KeyCode == Keys.C)) { refcurrclick(sender, e); } 
      else if ((mode == 6) && (e.KeyCode == Keys.M)) { refmoveclick(sender, e); } 
      // blockmode
      else if ((mode == 8) && (e.KeyCode == Keys.A)) { blockanticlick(sender, e); } 
      else if ((mode == 8) && (e.KeyCode == Keys.C)) { blockcurrclick(sender, e); } 
      else if ((mode == 8) && (e.KeyCode == Keys.E)) { blockeraseclick(sender, e); } 
      else if ((mode == 8) && (e.KeyCode == Keys.Delete)) { blockeraseclick(sender, e); } 
      else if ((mode == 8) && (e.KeyCode == Keys.L)) { blockclockclick(sender, e); } 
      else if ((mode == 8) && (e.KeyCode == Keys.O)) { blockorgclick(sender, e); } 
      else if ((mode == 8) && (e.KeyCode == Keys.P)) { blockprintclick(sender, e); } 
      else if ((mode == 8) && (e.KeyCode == Keys.R)) { blockrepeatclick(sender, e); } 
      else if ((mode == 8) && (e.KeyCode == Keys.S)) { blockshiftclick(sender, e); } 
      // pad
      else if ((mode == mode_editpad) && (e.KeyCode == Keys.C)) { padcurrclick(sender, e); } 
      else if ((mode == mode_editpad) && ((e.KeyCode == Keys.D) || (e.KeyCode == Keys.Delete))) { paddeleteclick(sender, e); } 
      else if ((mode == mode_editpad) && ( e.KeyCode == Keys.M)) { padmoveclick(sender, e); } 
      else if ((mode == mode_editpad) && (e.KeyCode == Keys.R)) { padrepeatclick(sender, e); } 
      else if ((mode == mode_editpad) && (e.KeyCode == Keys.A)) { padattrclick(sender, e); } 
    } // keydown2
  }
}
