// How the four pcbcad52 programs' main windows get the keys back after a dialog. Under Mono a dialog or message box
// closed from the keyboard (Enter, Escape) hands the keys to no window: the main window takes them back as soon as it
// is the top open form again, and at a click in its drawing area.
using System.Windows.Forms;

public static class KeysBack
{
    public static void Keep(Form form)
    {
        form.MouseDown += (s, e) => form.Focus();
        int forms = 1;
        Application.Idle += (s, e) =>
        {
            FormCollection open = Application.OpenForms;
            if (open.Count > 0 && open.Count < forms && open[open.Count - 1] == form) form.Focus();
            forms = open.Count;
        };
    }
}
