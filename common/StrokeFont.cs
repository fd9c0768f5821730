// The stroke font that the four pcbcad52 programs draw text with (their textdata2).
// Each glyph of ASCII 0x20..0x7F is a list of polylines in a 150 x 200 cell, y up:
// "x,y x,y x,y;x,y x,y" in units of 10 (x 0..15, y 0..20, baseline 4, capitals up to 18).
// Table() lays it out as the programs read it: 32 words a glyph at (ch - 0x20) * 32,
// each stroke a pair of words x | y << 8, ended by a word whose low byte is 0xFF.
public static class StrokeFont
{
    static readonly string[] glyphs =
    {
        "",
    };

    public static int[] Table()
    {
        int[] table = new int[97 * 32];
        for (int i = 0; i < table.Length; i += 32)
            table[i] = 0xFF;
        for (int g = 0; g < glyphs.Length; g++)
        {
            int w = g * 32;
            foreach (string line in glyphs[g].Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                string[] points = line.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                for (int p = 1; p < points.Length; p++)
                {
                    table[w++] = Word(points[p - 1]);
                    table[w++] = Word(points[p]);
                }
            }
            table[w] = 0xFF;
        }
        return table;
    }

    static int Word(string point)
    {
        string[] xy = point.Split(',');
        return int.Parse(xy[0]) * 10 | int.Parse(xy[1]) * 10 << 8;
    }
}
