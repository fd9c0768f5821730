/*
 * Implements the symbol editor's block, pin, pad, track, text, status and printing commands over
 * flat int arrays (condata, trackdata, textdata, padata), each starting at index 1 and ending with
 * a NETNAMEMAPLEN word. The block rotate handlers first trial-rotate the four block corners and
 * give up if any would leave the field. Only after that do they turn every record whose set8 bit
 * is set a quarter turn about originx/originy, passing each point through the shared
 * globaldx/globalcx pair. The erase helpers compact an array by sliding later records down over
 * the removed one. Many menu handlers only call changefunction0, set mode and the status text, and
 * leave the work to the next mouse click; handlers that edit the arrays call copymaintozero before
 * the first change.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace pcbsymb52
{
    public partial class Form1 : Form
    {

/// <summary>
/// Rotates the marked block a quarter turn with anticlockwiseglobaldxcx. Each point is loaded into
/// globaldx/globalcx, rotated in place and stored back, so the order load, rotate, store must hold
/// for every coordinate pair.
/// </summary>
void blockanticlick(object sender, System.EventArgs e)
{
    // A nonzero result means some rotated corner would fall off the field, so the whole command is
    // refused and no data is touched.
    if ((dummyanticlockwise() != 0))
    {
        MessageBox.Show("Function out of range.", "Blockmode.");
    }
    else
    {
        copymaintozero();
        // The reference point is rotated only when it lies inside the block; otherwise it stays
        // where it is.
        globaldx = refx; globalcx = refy;
        if ((dxcxinsideboxq(globaldx, globalcx) != 0))
        {
            anticlockwiseglobaldxcx();
            refx = globaldx; refy = globalcx;
        }

        // The block corners are rotated too, so the marked box still covers the rotated contents
        // on screen.
        globaldx = bstartx; globalcx = bstarty;
        anticlockwiseglobaldxcx();
        bstartx = globaldx; bstarty = globalcx;
        globaldx = bendx; globalcx = bendy;
        anticlockwiseglobaldxcx();
        bendx = globaldx; bendy = globalcx;
        int xx, yy;
        // A pin record is 10 fixed words followed by a variable tail ending in 255. The body adds
        // 10 and condatapast255 then steps over the tail to the next record.
        for (int k = 1; condata[k] != NETNAMEMAPLEN; k = condatapast255(k))
        {
            if ((condata[k + 2] & set8) != 0)
            {
                globaldx = condata[k]; globalcx = condata[k + 1];
                int xxa = globaldx; int yya = globalcx;
                // A pin carries three coordinate pairs, at offsets 0–1, 4–5 and 8–9, and all three
                // turn about the same origin.
                anticlockwiseglobaldxcx();
                condata[k] = globaldx; condata[k + 1] = globalcx;
                globaldx = condata[k + 4]; globalcx = condata[k + 5];
                xxa = globaldx; yya = globalcx;
                anticlockwiseglobaldxcx();
                condata[k + 4] = globaldx; condata[k + 5] = globalcx;
                globaldx = condata[k + 8]; globalcx = condata[k + 9];
                xxa = globaldx; yya = globalcx;
                anticlockwiseglobaldxcx();
                condata[k + 8] = globaldx; condata[k + 9] = globalcx;
                // The orientation lives in 0..3 and wraps by masking with 3, so an anticlockwise
                // turn from 0 gives (0 - 1) & 3 = 3.
                condata[k + 7] = (condata[k + 7] - 1) & 3;
            }
            k += 10; // next pin
        }
        // A track is a run of 4-word vertices (x, y and two more words) ended by a reset0 word.
        // The loop has no step clause because each branch moves k past that terminator itself.
        for (int k = 1; trackdata[k] != NETNAMEMAPLEN; )
        {
            // The flag is read from the third word of the track's second vertex (k + 4 + 2), not
            // from the first.
            if ((trackdata[k + 2 + 4] & set8) != 0)
            {
                while (trackdata[k] != reset0)
                {
                    globaldx = trackdata[k]; globalcx = trackdata[k + 1];
                    anticlockwiseglobaldxcx();
                    trackdata[k] = globaldx; trackdata[k + 1] = globalcx; k += 4;
                }
                // Step over the reset0 terminator to the first word of the next track.
                k += 1;
                continue;
            }
            while (trackdata[k] != reset0) k += 4;
            k += 1;
        }

        // A text record is 6 fixed words and a tail ending in 255, walked the same way as pins.
        for (int k = 1; textdata[k] != NETNAMEMAPLEN; k = textdatapast255(k))
        {
            if ((textdata[k + 2] & set8) != 0)
            {
                globaldx = textdata[k]; globalcx = textdata[k + 1];
                anticlockwiseglobaldxcx();
                textdata[k] = globaldx; textdata[k + 1] = globalcx;
                // Text orientation wraps in 0..3 exactly like the pin orientation above.
                textdata[k + 4] = (textdata[k + 4] - 1) & 3;
            }
            k += 6;
        }
        // Pads are fixed 6-word records with no tail, so k simply advances by 6.
        for (int k = 1; padata[k] != NETNAMEMAPLEN;)
        {
            if ((padata[k + 2] & set8) != 0)
            {
                globaldx = padata[k]; globalcx = padata[k + 1];
                anticlockwiseglobaldxcx();
                padata[k] = globaldx; padata[k + 1] = globalcx;
            }
            k += 6;
        }

        // A quarter turn swaps a pad's two sizes at offsets 4 and 5. For example, width 60 and
        // depth 40 become width 40 and depth 60, while the hole at offset 3 is left unchanged.
        for (int k = 1; padata[k] != NETNAMEMAPLEN;)
        {
            if ((padata[k + 2] & set8) != 0)
            {
                xx = padata[k + 4]; yy = padata[k + 5];
                padata[k + 4] = yy; padata[k + 5] = xx;
            }
            k += 6;
        }
        Invalidate();
    }
}

/// <summary>
/// Dry run for the anticlockwise turn: rotates each of the four block corners into
/// globaldx/globalcx only, without touching bstartx/bstarty/bendx/bendy. Returns 1 as soon as
/// globaldxcxonfieldq reports a corner off the field, and 0 when all four fit.
/// </summary>
int dummyanticlockwise()
{
    int al = 1;
    globaldx = bstartx; globalcx = bstarty;
    anticlockwiseglobaldxcx();
    if (globaldxcxonfieldq() == 0)
    { return (al); }
    globaldx = bstartx; globalcx = bendy;
    anticlockwiseglobaldxcx();
    if (globaldxcxonfieldq() == 0)
    { return (al); }
    globaldx = bendx; globalcx = bstarty;
    anticlockwiseglobaldxcx();
    if (globaldxcxonfieldq() == 0)
    { return (al); }
    globaldx = bendx; globalcx = bendy;
    anticlockwiseglobaldxcx();
    if (globaldxcxonfieldq() == 0)
    { return (al); }
    al = 0;
    return (al);
}

/// <summary>
/// Turns (globaldx, globalcx) about (originx, originy): the offset (dx, dy) becomes (dy, -dx). For
/// example, with origin (100,100) the point (110,100) becomes (100,90) and (100,110) becomes
/// (110,100). It is the inverse of clockwiseglobaldxcx.
/// </summary>
void anticlockwiseglobaldxcx()
{
    int ax = globaldx;
    ax -= originx;
    ax = -ax;
    ax += originy;
    int temp = ax;
    ax = globalcx;
    globalcx = temp;
    ax -= originy;
    ax += originx;
    globaldx = ax;
}

/// <summary>
/// Centres the view on the current origin by copying it into middlex/middley before repainting.
/// </summary>
void blockcurrclick(object sender, System.EventArgs e)
{
    middlex = originx;
    middley = originy;
    Invalidate();
}

/// <summary>
/// Deletes every record whose set8 bit is set from the text, track, pin and pad lists, in that
/// order.
/// </summary>
void blockeraseclick(object sender, System.EventArgs e)
{
    copymaintozero();
    int k = 1;
    while (true)
    {
        if (textdata[k] == NETNAMEMAPLEN)
            break;
        if ((textdata[k + 2] & set8) != 0)
        {
            // erasetext slides the next record down to index k, so k must not advance here; the
            // loop re-tests the same index.
            erasetext(k);
            continue;
        }
        k += 6; // next text
        k = textdatapast255(k);
    }
    k = 1;
    // The track loop uses the same second-vertex flag as the rotate handlers, and re-tests k after
    // erasetrack for the same reason as above.
    while (trackdata[k] != NETNAMEMAPLEN)
    {
        if ((trackdata[k + 4 + 2] & set8) != 0)
        {
            erasetrack(k);
            continue;
        }
        while (trackdata[k] != reset0) k += 4;
        k += 1;
    }
    k = 1;
    while (true)
    {
        if (condata[k] == NETNAMEMAPLEN)
            break;
        if ((condata[k + 2] & set8) != 0)
        {
            erasecon(k);
            continue;
        }
        k += 10; // next pin
        k = condatapast255(k);
    }
    k = 1;
    // Pads are erased the same way. k advances by 6 only when the pad at k is kept.
    while (padata[k] != NETNAMEMAPLEN)
    {
        if ((padata[k + 2] & set8) != 0)
        {
            erasepad(k);
        }
        else
            k += 6; // next pad
    }

    Invalidate();
}

/// <summary>
/// Clockwise counterpart of blockanticlick. It uses dummyclockwise for the range check and
/// clockwiseglobaldxcx for each point, and it steps pin and text orientations up instead of down.
/// </summary>
void blockclockclick(object sender, System.EventArgs e)
{
    if (dummyclockwise() != 0)
    {
        MessageBox.Show("Function out of range.", "Blockmode.");
    }
    else
    {
        copymaintozero();
        globaldx = refx; globalcx = refy;
        if ((dxcxinsideboxq(globaldx, globalcx) != 0))
        {
            clockwiseglobaldxcx();
            refx = globaldx; refy = globalcx;
        }

        globaldx = bstartx; globalcx = bstarty;
        clockwiseglobaldxcx();
        bstartx = globaldx; bstarty = globalcx;
        globaldx = bendx; globalcx = bendy;
        clockwiseglobaldxcx();
        bendx = globaldx; bendy = globalcx;
        int xx, yy;
        for (int k = 1; condata[k] != NETNAMEMAPLEN; k = condatapast255(k))
        {
            if ((condata[k + 2] & set8) != 0)
            {
                globaldx = condata[k]; globalcx = condata[k + 1];
                int xxa = globaldx; int yya = globalcx;
                clockwiseglobaldxcx();
                condata[k] = globaldx; condata[k + 1] = globalcx;
                globaldx = condata[k + 4]; globalcx = condata[k + 5];
                xxa = globaldx; yya = globalcx;
                clockwiseglobaldxcx();
                condata[k + 4] = globaldx; condata[k + 5] = globalcx;
                globaldx = condata[k + 8]; globalcx = condata[k + 9];
                xxa = globaldx; yya = globalcx;
                clockwiseglobaldxcx();
                condata[k + 8] = globaldx; condata[k + 9] = globalcx;
                // Orientation steps up and wraps, so 3 becomes (3 + 1) & 3 = 0.
                condata[k + 7] = (condata[k + 7] + 1) & 3;
            }
            k += 10; // next pin
        }
        for (int k = 1; trackdata[k] != NETNAMEMAPLEN; )
        {
            if ((trackdata[k + 4 + 2] & set8) != 0)
            {
                while (trackdata[k] != reset0)
                {
                    globaldx = trackdata[k]; globalcx = trackdata[k + 1];
                    clockwiseglobaldxcx();
                    trackdata[k] = globaldx; trackdata[k + 1] = globalcx; k += 4;
                }
                k += 1;
                continue;
            }
            while (trackdata[k] != reset0) k += 4;
            k += 1;
        }
        for (int k = 1; textdata[k] != NETNAMEMAPLEN; k = textdatapast255(k))
        {
            if ((textdata[k + 2] & set8) != 0)
            {
                globaldx = textdata[k]; globalcx = textdata[k + 1];
                clockwiseglobaldxcx();
                textdata[k] = globaldx; textdata[k + 1] = globalcx;
                textdata[k + 4] = (textdata[k + 4] + 1) & 3;
            }
            k += 6;
        }

        for (int k = 1; padata[k] != NETNAMEMAPLEN;)
        {
            if ((padata[k + 2] & set8) != 0)
            {
                globaldx = padata[k]; globalcx = padata[k + 1];
                clockwiseglobaldxcx();
                padata[k] = globaldx; padata[k + 1] = globalcx;
            }
            k += 6;
        }

        for (int k = 1; padata[k] != NETNAMEMAPLEN;)
        {
            if ((padata[k + 2] & set8) != 0)
            {
                xx = padata[k + 4]; yy = padata[k + 5];
                padata[k + 4] = yy; padata[k + 5] = xx;
            }
            k += 6;
        }
        Invalidate();
    }
}

/// <summary>
/// Only arms mode_blockmodeorigin and prompts; the status text asks for the click that sets the
/// origin.
/// </summary>
void blockorgclick(object sender, System.EventArgs e)
{
    statusbar1str = "Move cursor to position for origin then click left mouse button.";
    mode = mode_blockmodeorigin;
    sb1update();
}

/// <summary>
/// Prints through pd_PrintPage after three dialogs: a zoom choice (1, 2 or 3), the printer dialog
/// and a resolution picker. Cancelling any of them returns without printing.
/// </summary>
void blockprintclick(object sender, System.EventArgs e)
{
    Form23 f23 = new Form23();
    // The third zoom option is preselected, so zoom becomes 3 unless the user picks another.
    f23.radioButton3.Checked = true;
    f23.ShowDialog();
    if (f23.dr == 0)
    {
        return;
    }
    if (f23.radioButton1.Checked)
        zoom = 1;
    if (f23.radioButton2.Checked)
        zoom = 2;
    if (f23.radioButton3.Checked)
        zoom = 3;
    PrintDocument pd = new PrintDocument();
    string result;
    PrintDialog pDialog = new PrintDialog();
    DialogResult dialogResult = pDialog.ShowDialog();
    result = dialogResult.ToString();
    // The dialog result is compared through its enum name, so any result other than OK ends the
    // command.
    if (result != "OK")
        return;
    pd.PrinterSettings = pDialog.PrinterSettings;


    Form46 f46 = new Form46();
    PrinterResolution pr = pd.PrinterSettings.PrinterResolutions[0];
    f46.comboBox1.Items.Clear();
    // The combo box holds the PrinterResolution objects in collection order, so a selected index
    // maps straight back to PrinterResolutions.
    for (int ix = 0; ix < pd.PrinterSettings.PrinterResolutions.Count; ix++)
    {
        pr = pd.PrinterSettings.PrinterResolutions[ix];
        f46.comboBox1.Items.Add(pr);
        f46.comboBox1.SelectedIndex = 0;

    }
    f46.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
    f46.ShowDialog();

    if (f46.DialogResult != DialogResult.OK)
        return;

    // The chosen resolution is applied to DefaultPageSettings, which each printed page inherits.
    pd.DefaultPageSettings.PrinterResolution = pd.PrinterSettings.PrinterResolutions[f46.comboBox1.SelectedIndex];
    pd.PrintPage += new PrintPageEventHandler(
        this.pd_PrintPage);
    pd.Print();
    return;

}

/// <summary>
/// Arms mode_blockmoderepeat; the status text asks for the click that places the repeat.
/// </summary>
void blockrepeatclick(object sender, System.EventArgs e)
{
    mode = mode_blockmoderepeat;
    statusbar1str = "Move cursor to position then click left mouse button.";
    sb1update();
}

/// <summary>
/// Arms mode_blockmodeshift; the status text asks for the click that sets the new position.
/// </summary>
void blockshiftclick(object sender, System.EventArgs e)
{
    mode = mode_blockmodeshift;
    statusbar1str = "Move cursor to position then click left mouse button.";
    sb1update();
}

/// <summary>
/// Turns (globaldx, globalcx) about (originx, originy): the offset (dx, dy) becomes (-dy, dx). With
/// origin (100,100), the point (110,100) becomes (100,110).
/// </summary>
void clockwiseglobaldxcx()
{
    int ax = globaldx;
    ax -= originx;
    ax += originy;
    int temp = ax;
    ax = globalcx;
    globalcx = temp;
    ax -= originy;
    ax = -ax;
    ax += originx;
    globaldx = ax;
}

/// <summary>
/// Dry run for the clockwise turn, checking the four block corners the same way dummyanticlockwise
/// does: 1 means refuse, 0 means every corner stays on the field.
/// </summary>
int dummyclockwise()
{
    int al = 1;
    globaldx = bstartx; globalcx = bstarty;
    clockwiseglobaldxcx();
    if (globaldxcxonfieldq() == 0)
    { return al; }
    globaldx = bstartx; globalcx = bendy;
    clockwiseglobaldxcx();
    if (globaldxcxonfieldq() == 0)
    { return al; }
    globaldx = bendx; globalcx = bstarty;
    clockwiseglobaldxcx();
    if (globaldxcxonfieldq() == 0)
    { return al; }
    globaldx = bendx; globalcx = bendy;
    clockwiseglobaldxcx();
    if (globaldxcxonfieldq() == 0)
    { return al; }
    al = 0;
    return al;
}

/// <summary>
/// Removes the pin record that starts at zx. Each later record (10 fixed words plus its tail
/// through 255) is copied down by whole records. When zx is the last record the loop does nothing
/// and the terminator is written at zx.
/// </summary>
void erasecon(int zx)
{

    int j = zx;
    int i = zx + 10;
    i = condatapast255(i);
    while (condata[i] != NETNAMEMAPLEN)
    {
        for (int x = 1; x <= 10; x++)
        {
            condata[j] = condata[i];
            i++;
            j++;
        }
        while (condata[i] != 255)
        {
            condata[j] = condata[i];
            i++;
            j++;
        }
        // The 255 that closes the tail is copied too, so the moved record keeps its end marker.
        condata[j] = condata[i];
        i++;
        j++;
    }
    // The list is shorter now, so the NETNAMEMAPLEN terminator is rewritten right after the last
    // moved record.
    condata[j] = NETNAMEMAPLEN;
}

/// <summary>
/// Removes the 6-word pad at esi by shifting every later pad down 6 words, then rewrites the
/// terminator.
/// </summary>
void erasepad(int esi)
{

    int i = esi;
    esi += 6;
    while (padata[esi] != NETNAMEMAPLEN)
    {
        for (int x = 1; x <= 6; x++)
        {
            padata[i] = padata[esi];
            esi++;
            i++;
        }
    }
    padata[i] = NETNAMEMAPLEN;
}

/// <summary>
/// Removes the text record at ebx, which has 6 fixed words and a tail ending in 255, by copying
/// later records down whole. The closing 255 is written directly rather than copied.
/// </summary>
void erasetext(int ebx)
{

    int j = ebx;
    int i = ebx;
    i += 6;
    i = textdatapast255(i);
    while (textdata[i] != NETNAMEMAPLEN)
    {
        for (int x = 1; x <= 6; x++)
        {
            textdata[j] = textdata[i];
            i++;
            j++;
        }
        while (textdata[i] != 255)
        {
            textdata[j] = textdata[i];
            i++;
            j++;
        }
        textdata[j] = 255;
        i++;
        j++;
    }
    textdata[j] = NETNAMEMAPLEN;
}

/// <summary>
/// Removes a whole track. It finds the track's first word and the word after its reset0 terminator,
/// copies everything from there to the list terminator down word by word, and then rewrites
/// NETNAMEMAPLEN.
/// </summary>
void erasetrack(int ebx)
{
    ebx = startoftrack(ebx);
    int i = ebx;
    ebx = endoftrack(ebx);
    int result = ebx;
    while (trackdata[result] != NETNAMEMAPLEN)
    {
        trackdata[i] = trackdata[result];
        result += 1;
        i += 1;
    }
    trackdata[i] = NETNAMEMAPLEN;
}

/// <summary>
/// Returns the index just past a track's reset0 terminator. For a track at 1 with vertices at 1, 5
/// and 9, the terminator is at 13 and the result is 14.
/// </summary>
int endoftrack(int ebx)
{
    while (trackdata[ebx] != reset0) ebx += 4;
    ebx += 1;
    return ebx;
}

/// <summary>
/// Refuses when the track list is empty; otherwise it arms a track-picking mode.
/// </summary>
void f1edittrackclick(object sender, System.EventArgs e)
{

    if (trackdata[1] == NETNAMEMAPLEN)
    {
        System.Windows.Forms.MessageBox.Show("No track to edit.",
            "Edit track.");
        if (mode != 0) changefunction0();
        Focus();
        return;
    }
    // The old mode is saved before changefunction0 runs. A previous mode of 3 selects
    // mode_findedittrack2, and any other value selects mode 10.
    int temp = mode;
    changefunction0();
    if (temp == 3)
        mode = mode_findedittrack2;
    else
        mode = 10;
    statusbar1str = "Move cursor to track to edit then press left mouse button.";
    sb1update();
}

/// <summary>
/// Arms new-track placement only when mmu(16, 1) returns 1; any other result reports that there is
/// no room.
/// </summary>
void f2newtrackclick(object sender, System.EventArgs e)
{

    changefunction0();
    if (mmu(16, 1) != 1)
    {
        System.Windows.Forms.MessageBox.Show("No room for new track.", "New track.");
        return;
    }
    mode = 1;
    statusbar1str = "New track. Move cursor to start position then click.";
    sb1update();
}

/// <summary>
/// Refuses when the pad list is empty; otherwise it waits for a click on a pad.
/// </summary>
void f3editpadclick(object sender, System.EventArgs e)
{
    changefunction0();
    if (padata[1] == NETNAMEMAPLEN)
    {
        System.Windows.Forms.MessageBox.Show("No pad to edit.", "Edit pad."); Focus();
        return;
    }
    mode = mode_findeditpad;
    statusbar1str = "Move cursor to pad then press left mouse button.";
    sb1update();
}

/// <summary>
/// mmu is called with mode_movepinname and 7, and anything other than 1 refuses the new pad.
/// </summary>
void f4newpadclick(object sender, System.EventArgs e)
{
    changefunction0();
    if (mmu(mode_movepinname, 7) != 1)
    {
        System.Windows.Forms.MessageBox.Show("No room for new pad.",
            "New pad.");
        return;
    }
    statusbar1str = "Move cursor to position for new pad then click left mouse button.";
    mode = mode_newpad;
    sb1update();
}

/// <summary>
/// Refuses when the text list is empty; otherwise it waits for a click on a text.
/// </summary>
void f5edittextclick(object sender, System.EventArgs e)
{
    changefunction0();
    if (textdata[1] == NETNAMEMAPLEN)
    {
        System.Windows.Forms.MessageBox.Show("No text to edit.", "Edit Text");
        Focus();
        return;
    }
    mode = mode_findtext;
    statusbar1str = "Move cursor to text then click left mouse button.";
    sb1update();
}

/// <summary>
/// Arms mode 26 with no capacity check before placing new text.
/// </summary>
void f6newtextclick(object sender, System.EventArgs e)
{
    changefunction0();
    statusbar1str = "Move cursor to position for new text then click left mouse button.";
    mode = 26;
    sb1update();
}

/// <summary>
/// Refuses when the pin list is empty, clearing the status text; otherwise it arms mode 15 to pick
/// a pin.
/// </summary>
void f7editpinclick(object sender, System.EventArgs e)
{
    changefunction0();
    if (condata[1] == NETNAMEMAPLEN)
    {
        System.Windows.Forms.MessageBox.Show("No pin to edit.", "Edit Pin");
        statusbar1str = "";
        Invalidate();
        Focus();
        return;
    }
    mode = 15;
    statusbar1str = "Move cursor to pin and press left mouse button";
    sb1update();
}

/// <summary>
/// Here only a result of 0 from mmu refuses, unlike the tests against 1 for tracks and pads.
/// </summary>
void f8newpinclick(object sender, System.EventArgs e)
{
    changefunction0();
    if (mmu(120, 3) == 0)
    {
        MessageBox.Show("Not enough memory", "New Pin");
        statusbar1str = " ";
        Invalidate();
        return;
    }
    statusbar1str = "Move cursor to position for new pin then press left mouse button";
    mode = mode_newpin;
    sb1update();
}

/// <summary>
/// Starts block marking at its first stage, mode_blockmode1, which waits for the first corner.
/// </summary>
void f9blockmodeclick(object sender, System.EventArgs e)
{
    changefunction0();
    mode = mode_blockmode1;
    statusbar1str = "Move cursor to corner of block then press and release left mouse button.";
    sb1update();
}

/// <summary>
/// Enters reference editing in mode 6. The view is recentred on refx/refy only when posonscreenq
/// reports that the point is off screen.
/// </summary>
void f10editrefclick(object sender, System.EventArgs e)
{
    changefunction0();
    mode = 6;
    statusbar1str = "Edit Reference.";
    if (posonscreenq(refx, refy) == 0)
    {
        middlex = refx; middley = refy;
    }
    hatchref = 1;
    setreforiginxy();
    Invalidate();
}

/// <summary>
/// Shows usage for each list. The percentage is the index of the list's terminator times 100,
/// divided by 750000 with integer truncation, so index 7500 shows as 1%.
/// </summary>
void f11statusclick(object sender, System.EventArgs e)
{
    changefunction0();
    int k = 0;
    int j = 1;
    // k counts segments, not vertices: each track subtracts 1 and then adds 1 per vertex. Tracks
    // with 3 and 2 vertices give 2 + 1 = 3.
    for (; trackdata[j] != NETNAMEMAPLEN; )
    {
        k -= 1;
        while (trackdata[j] != reset0)
        {
            j += 4;
            k += 1;
        }
        j += 1;
    }

    int i = 1;
    while (trackdata[i] != NETNAMEMAPLEN) i += 1;
    i = (i * 100) / 750000;
    string result = "Track segments used = ";
    result = result + Convert.ToString(i) + "% ";
    result = result + " (" + Convert.ToString(k) + ")";

    k = 0;
    j = 1;
    // Text and pin counts are whole records. A second loop walks the same list again only to find
    // the terminator index for the percentage.
    while (textdata[j] != NETNAMEMAPLEN)
    {
        j += 6;
        j = textdatapast255(j);
        k += 1;
    }
    i = 1;
    while (textdata[i] != NETNAMEMAPLEN)
    {
        i += 6;
        i = textdatapast255(i);
    }
    i = (i * 100) / 750000;
    string bresult = "Text used = ";
    bresult = bresult + Convert.ToString(i) + "% ";
    bresult = bresult + " (" + Convert.ToString(k) + ")";
    k = 0;
    i = 1;
    for (; padata[i] != NETNAMEMAPLEN; )
    {
        i += 6;
        k += 1;
    }
    i = (i * 100) / 750000;
    string eresult = "Pads used = ";
    eresult = eresult + Convert.ToString(i) + "% ";
    eresult = eresult + " (" + Convert.ToString(k) + ")";
    k = 0;
    j = 1;
    while (condata[j] != NETNAMEMAPLEN)
    {
        j += 10;
        j = condatapast255(j);
        k += 1;
    }
    i = 1;
    while (condata[i] != NETNAMEMAPLEN)
    {
        i += 10;
        i = condatapast255(i);
    }
    i = (i * 100) / 750000;
    string fresult = "Pins used = ";
    fresult = fresult + Convert.ToString(i) + "% ";
    fresult = fresult + " (" + Convert.ToString(k) + ")";
    k = 0;
    i = 1;
    // Library entries are counted by letting dioverschem move i from one entry to the next until
    // the terminator.
    while (slibrary[i] != NETNAMEMAPLEN)
    {
        i = dioverschem(i);
        k += 1;
    }
    i = (i * 100) / 750000;
    string gresult = "Library used = ";
    gresult = gresult + Convert.ToString(i) + "% ";
    gresult = gresult + " (" + Convert.ToString(k) + ")";
    MessageBox.Show("Status\n" + result + "\n" + bresult + "\n" + eresult
          + "\n" + fresult + "\n" + gresult + "\n");
}

/// <summary>
/// Shifts every track, text, pin, pad and the reference point, whether marked or not, so the first
/// pin lands on a multiple of 100.
/// </summary>
void realignclick(object sender, System.EventArgs e)
{
    copymaintozero();
    changefunction0();
    if (condata[1] == NETNAMEMAPLEN)
    {
        MessageBox.Show("Need a pin to realign to");
        return;
    }
    int i;
    // j and k are the first pin's x and y remainders modulo 100. For a pin at (1234, 567) they are
    // 34 and 67, and subtracting them moves that pin to (1200, 500).
    int j = condata[1] - ((condata[1] / 100) * 100);
    int k = condata[2] - ((condata[2] / 100) * 100);
    i = 1;
    while (trackdata[i] != NETNAMEMAPLEN)
    {
        // The do-while shifts a track's first vertex before testing for reset0, so each track is
        // taken to hold at least one vertex.
        do
        {
            trackdata[i] = trackdata[i] - j;
            trackdata[i + 1] = trackdata[i + 1] - k;
            i += 4;
        } while (trackdata[i] != reset0);
        i += 1;
    }
    i = 1;
    for (; textdata[i] != NETNAMEMAPLEN; i = textdatapast255(i))
    {
        textdata[i] = textdata[i] - j;
        textdata[i + 1] = textdata[i + 1] - k;
        // Text whose size word at offset 3 is below 8 gets mode_movevalue written there.
        if (textdata[i + 3] < 8)
            textdata[i + 3] = mode_movevalue;
        i += 6;
    }
    i = 1;
    for (; condata[i] != NETNAMEMAPLEN; i = condatapast255(i))
    {
        condata[i] = condata[i] - j;
        condata[i + 1] = condata[i + 1] - k;
        condata[i + 4] = condata[i + 4] - j;
        condata[i + 5] = condata[i + 5] - k;
        condata[i + 8] = condata[i + 8] - j;
        condata[i + 9] = condata[i + 9] - k;
        i += 10;
    }

    refx -= j;
    refy -= k;
    // globalrefsize below 8 is raised to mode_movevalue in the same way as the text sizes.
    if (globalrefsize < 8) globalrefsize = mode_movevalue;

    i = 1;
    while (padata[i] != NETNAMEMAPLEN)
    {
        padata[i] -= j;
        padata[i + 1] -= k;
        i += 6;
    }
    Invalidate();
}

/// <summary>
/// Edits the current pad at padmaxadd: layer, the set12 option, hole, width and depth. It first
/// asks for inches or millimetres and then repeats the editor until the input validates or the user
/// cancels.
/// </summary>
void padattrclick(object sender, EventArgs e)
{
    int ix, dx;
    double ax, bx, cx;
    int pp;
    int i, j;
    string result;
    Form29 f29 = new Form29();
    f29.radioButton1.Checked = true;
    f29.ShowDialog();
    if (f29.dr == 0)
        return;
    pp = 1;
    if (f29.radioButton1.Checked)
        pp = 0;

    Form8 f8 = new Form8();
    if (pp == 0)
        f8.label1.Text = "Inches";
    else
        f8.label1.Text = "Millimetres";
    // Word 2 holds the layer in its low byte and an option in bit set12. Words 3, 4 and 5 are
    // hole, width and depth.
    ix = padata[padmaxadd + 2] & 255;
    dx = padata[padmaxadd + 2] & set12;
    ax = padata[padmaxadd + 3];
    bx = padata[padmaxadd + 4];
    cx = padata[padmaxadd + 5];

    // Values are capped at 2000 because they are used below as indexes into combo lists of 2001
    // items.
    if (ax > 2000)
        ax = 2000;
    if (bx > 2000)
        bx = 2000;
    if (cx > 2000)
        cx = 2000;

    if (pp == 0)
    {
        f8.textBox1.Text = Convert.ToString(ix);
        // Item i reads as i/1000 inches (decstring(1234) is "1.234"), so a selected index is the
        // stored value itself.
        for (i = 0; i <= 2000; i++)
        {
            result = decstring(i);
            f8.comboBox1.Items.Add(result);
            f8.comboBox2.Items.Add(result);
            f8.comboBox3.Items.Add(result);
        }
        f8.comboBox1.Text = Convert.ToString(f8.comboBox1.Items[(int)bx]);
        f8.comboBox2.Text = Convert.ToString(f8.comboBox2.Items[(int)cx]);
        f8.comboBox3.Text = Convert.ToString(f8.comboBox3.Items[(int)ax]);
    }
    else
    {
        f8.textBox1.Text = Convert.ToString(ix);
        for (i = 0; i <= 2000; i++)
        {
            // Millimetre items show i × 25.4 in thousandths, so 100 appears as "2.54" where the
            // inch list shows "0.1". The indexes stay equal to the stored values in both units.
            j = (int)((i * 2.54) * 10);
            result = decstring(j);
            f8.comboBox1.Items.Add(result);
            f8.comboBox2.Items.Add(result);
            f8.comboBox3.Items.Add(result);
        }
        f8.comboBox1.Text = Convert.ToString(f8.comboBox1.Items[(int)bx]);
        f8.comboBox2.Text = Convert.ToString(f8.comboBox2.Items[(int)cx]);
        f8.comboBox3.Text = Convert.ToString(f8.comboBox3.Items[(int)ax]);
    }

    f8.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
    f8.comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
    f8.comboBox3.DropDownStyle = ComboBoxStyle.DropDownList;

    f8.textBox1.Text = Convert.ToString(ix);
    f8.textBox1.MaxLength = 3;
    f8.radioButton2.Checked = true;
    f8.radioButton1.Checked = false;
    if (dx == 0)
    {
        f8.radioButton2.Checked = false;
        f8.radioButton1.Checked = true;
    }

    f8.textBox1.SelectAll();

    f8.textBox1.Focus();
    // The same dialog is shown again after each rejected entry. A cancel (dr == 0) leaves the pad
    // unchanged.
    for (; ; )
    {
        f8.ShowDialog();
        if (f8.dr == 0)
        {
            f8.Close();
            return;
        }

        try
        {
            ix = Convert.ToInt32(f8.textBox1.Text);
            bx = f8.comboBox1.SelectedIndex;
            cx = f8.comboBox2.SelectedIndex;
            ax = f8.comboBox3.SelectedIndex;
        }
        catch
        {
            MessageBox.Show("Bad number.");
            continue;
        }
        // The layer must be in 1..128, width and depth above 0, and the hole non-negative and
        // smaller than both width and depth.
        if (ix < 1 || ix > 128)
        {
            System.Windows.Forms.MessageBox.Show("Pad layer out of range.");
        }
        else if (bx <= 0)
        {
            System.Windows.Forms.MessageBox.Show("Pad width out of range.");
        }
        else if (cx <= 0)
        {
            System.Windows.Forms.MessageBox.Show("Pad depth out of range.");
        }
        else if (ax >= bx || ax >= cx || ax < 0)
        {
            System.Windows.Forms.MessageBox.Show("Hole size out of range.");
        }
        else if (bx > 2000)
        {
            System.Windows.Forms.MessageBox.Show("Pad width out of range");
        }
        else if (cx > 2000)
        {
            System.Windows.Forms.MessageBox.Show("Pad height out of range");
        }
        else if (ax > 2000)
        {
            System.Windows.Forms.MessageBox.Show("Pad hole size out of range");
        }
        else
        {
            break;
        }
    }
    dx = set12;
    if (f8.radioButton1.Checked) dx = 0;




    copymaintozero();
    displayoriginoff();
    // Keeps bits 8–15 of word 2 and puts the layer in the low byte. The set12 bit is then cleared
    // and set again only if the option was chosen.
    padata[padmaxadd + 2] = (padata[padmaxadd + 2] & (0xFF00)) + (int)ix;
    padata[padmaxadd + 2] = padata[padmaxadd + 2] & reset12;
    if (dx != 0)
        padata[padmaxadd + 2] = padata[padmaxadd + 2] | set12;
    padata[padmaxadd + 3] = (int)ax;
    padata[padmaxadd + 4] = (int)bx;  // pad width
    padata[padmaxadd + 5] = (int)cx;    // pad depth
    getpadattributes();
    padinfo();
    setpadoriginxy();
    Invalidate();
    f8.Close();
}

/// <summary>
/// Formats a thousandths count as a decimal. The leading part is ax/10000, added only when nonzero,
/// followed by the thousands digit, a point and three digits. For example, 12345 becomes "12.345".
/// </summary>
public string decstring(int ax)
{
    string result = "";
    int i;
    i = ax / 10000;
    ax %= 10000;
    if (i != 0)
        result += Convert.ToString(i);
    i = ax / 1000;
    ax %= 1000;
    result += Convert.ToString(i);
    i = ax / 100;
    ax %= 100;
    result += ".";
    result += Convert.ToString(i);
    i = ax / 10;
    ax %= 10;
    result += Convert.ToString(i);
    result += Convert.ToString(ax);
    string str = "";
    // Trailing zeros and then a bare point are dropped: 1200 gives "1.2", 1000 gives "1" and 0
    // gives "0". The zero loop stops at the point because '.' is not '0'.
    while (result[result.Length - 1] == '0')
    {
        str = "";
        for (int j = 0; j <= result.Length - 2; j++)
            str += result[j];
        result = str;
    }
    if (result[result.Length - 1] == '.')
    {
        str = "";
        for (int j = 0; j <= result.Length - 2; j++)
            str += result[j];
        result = str;
    }

    return result;
}

/// <summary>
/// Centres the view on the current pin at conmaxadd and refreshes the pin's origin.
/// </summary>
void pincurrclick(object sender, System.EventArgs e)
{
    middlex = condata[conmaxadd];
    middley = condata[conmaxadd + 1];
    setpinoriginxy();
    Invalidate();
}

/// <summary>
/// Deletes the current pin and then calls compgonemakemode0.
/// </summary>
void pindelclick(object sender, System.EventArgs e)
{
    copymaintozero();
    erasecon(conmaxadd);
    compgonemakemode0();
    Invalidate();
}

void pinmovewholepinclick(object sender, System.EventArgs e)
{
    statusbar1str = "Move Pin. Move cursor to new position then click left mouse button.";
    mode = 16;
    sb1update();
}

void pinmovepinnumberclick(object sender, System.EventArgs e)
{
    statusbar1str = "Move Pin Number. Move cursor to new position then click left mouse button.";
    mode = mode_movepinnumber;
    sb1update();
}

void pinmovepinnameclick(object sender, System.EventArgs e)
{
    statusbar1str = "Move Pin Name. Move cursor to new position then click left mouse button.";
    mode = mode_movepinname;
    sb1update();
}

/// <summary>
/// Asks for a pin size until an integer from 0 to 3 is entered or the user cancels, then writes it
/// into every pin.
/// </summary>
void pinallpinsizeclick(object sender, System.EventArgs e)
{
    int i, j = 1;

    for (; ; )
    {
        Form16 f16 = new Form16();
        f16.textBox1.Text = "0";
        f16.textBox1.Focus();
        f16.textBox1.SelectAll();
        f16.ShowDialog();
        if (f16.dr == 0)
        {
            return;
        }
        try
        {
            j = Convert.ToInt32(f16.textBox1.Text);
        }
        catch
        {
            MessageBox.Show("Bad number.");
            continue;
        }

        if (j >= 0 && j <= 3)
        {
            break;
        }

        MessageBox.Show("Pin size out of range.");
    }
    copymaintozero();
    i = 1;
    // Word 3 of each pin record receives the size, whether or not the pin is in a block.
    while (condata[i] != NETNAMEMAPLEN)
    {
        condata[i + 3] = j;
        i += 10;
        i = condatapast255(i);
    }
    getpinattributes();
    pininfo();
    Invalidate();
}

void pinrepeatclick(object sender, System.EventArgs e)
{
    mode = mode_repeatpin;
    statusbar1str = "Repeat Pin. Move cursor to position then click left mouse button.";
    sb1update();
}

/// <summary>
/// Copies the current pin's layer, the low byte of word 2, to every pin. Masking with 65280 keeps
/// only bits 8–15 before the layer is ORed in.
/// </summary>
void pincopypinlayerclick(object sender, System.EventArgs e)
{
    copymaintozero();
    int al = condata[conmaxadd + 2] & 255;
    for (int i = 1; condata[i] != NETNAMEMAPLEN; i = condatapast255(i))
    {
        condata[i + 2] = condata[i + 2] & 65280;
        condata[i + 2] = condata[i + 2] | al;
        i += 10; // next pin
    }
    Invalidate();
}

/// <summary>
/// Reflects the current pin's points at offsets 4 and 8 about the pin's own x: the new x is 2·x0 −
/// x. With pin x 100, an x of 130 becomes 70.
/// </summary>
void pinmirrorxclick(object sender, System.EventArgs e)
{
    copymaintozero();
    int i;
    int j = conmaxadd;
    i = condata[j + 4] - condata[j];
    condata[j + 4] = condata[j + 4] - (2 * i);
    i = condata[j + 8] - condata[j];
    condata[j + 8] = condata[j + 8] - (2 * i);
    Invalidate();
}

/// <summary>
/// The same reflection about the pin's y for the points at offsets 5 and 9: with pin y 200, a y of
/// 180 becomes 220.
/// </summary>
void pinmirroryclick(object sender, System.EventArgs e)
{
    copymaintozero();
    int i;
    int j = conmaxadd;
    i = condata[j + 5] - condata[j + 1];
    condata[j + 5] = condata[j + 5] - (2 * i);
    i = condata[j + 9] - condata[j + 1];
    condata[j + 9] = condata[j + 9] - (2 * i);
    Invalidate();
}

}
}
