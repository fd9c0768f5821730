// Shared by the test projects: starts a program's Form1 against a temporary copy of the data folder
// and reaches the private members that the program's own handlers use.
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    // A fresh copy of the repo's pcbcad52/ folder, with HKLM\SOFTWARE\pcbcad52 "drive" pointing at it. The registry is
    // this test run's own (Mono keeps HKLM under MONO_REGISTRY_PATH), so the machine's value stays as it is.
    public static string PrepareDrive()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "pcbcad52", "schem.rf$")))
            dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        string drive = Path.Combine(Path.GetTempPath(), "pcbcad52-test-" + Guid.NewGuid().ToString("N")) + "/";
        Directory.CreateDirectory(drive + "pcbcad52");
        foreach (string file in Directory.GetFiles(Path.Combine(dir, "pcbcad52")))
            File.Copy(file, drive + "pcbcad52/" + Path.GetFileName(file));
        if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", drive + "registry");
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\pcbcad52"))
            key.SetValue("drive", drive);
        return drive;
    }

    // Builds the form as Main does, shows it and lets it paint.
    public static T Start<T>(Func<T> create) where T : Form
    {
        T form = create();
        form.Show();
        Pump();
        return form;
    }

    public static void Pump()
    {
        for (int i = 0; i < 5; i++)
            Application.DoEvents();
    }

    public static T Get<T>(object o, string name)
    {
        FieldInfo field = o.GetType().GetField(name, All);
        return (T)field.GetValue(field.IsStatic ? null : o);
    }

    public static void Set(object o, string name, object value)
    {
        o.GetType().GetField(name, All).SetValue(o, value);
    }

    public static object Call(object o, string name, params object[] args)
    {
        foreach (MethodInfo m in o.GetType().GetMethods(All))
            if (m.Name == name && m.GetParameters().Length == args.Length)
                return m.Invoke(m.IsStatic ? null : o, args);
        throw new MissingMethodException(o.GetType().Name, name);
    }

    // The mouse moves to a window point: the programs act on every second move, so two of them.
    public static void Move(Form form, int x, int y)
    {
        MouseEventArgs move = new MouseEventArgs(MouseButtons.None, 0, x, y, 0);
        Call(form, "Form_MouseMove", form, move);
        Call(form, "Form_MouseMove", form, move);
    }

    // A click as a hand gives it: the mouse moves to the point first (keys such as B read the point of the last move),
    // then the button goes down there.
    public static void Click(Form form, MouseEventArgs e)
    {
        Move(form, e.X, e.Y);
        Call(form, "Form_MouseDown", form, e);
    }

    // Answers the next dialog of type TForm (that matches, if given) once it shows: fill sets its controls and presses its button.
    public static void Answer<TForm>(Action<TForm> fill, Func<TForm, bool> matches = null) where TForm : Form
    {
        Timer timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms)
                if (f is TForm t && f.Visible && (matches == null || matches(t)))
                {
                    timer.Stop();
                    timer.Dispose();
                    fill(t);
                    return;
                }
        };
        timer.Start();
    }

    // Answers the next Open/Save file dialog (under Mono a Form of type DialogForm): types the path into the file name box and presses Open/Save.
    public static void AnswerFile(string path)
    {
        Answer<Form>(f =>
        {
            foreach (Control c in f.Controls)
                if (c is ComboBox box && box.DropDownStyle == ComboBoxStyle.DropDown)
                    box.Text = path;
            Press(f, "Open");
            Press(f, "Save");
        }, f => f.GetType().Name == "DialogForm");
    }

    // Presses the button whose text is given (a MessageBox under Mono is a Form with such buttons).
    public static void Press(Control form, string text)
    {
        foreach (Control c in form.Controls)
        {
            if (c is Button b && b.Text.Replace("&", "") == text)
            {
                b.PerformClick();
                return;
            }
            if (c.HasChildren)
                Press(c, text);
        }
    }
}
