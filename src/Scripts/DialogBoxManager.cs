using UnityEngine;
using System.Collections.Generic;

// holds the dialog lines of the chosen language, read from Resources/Dialogs_<language>.txt:
// one line per dialog, tab separated: key, speaker, align, box style, text style, text A, text B (optional)
public class DialogBoxManager
{
    public static readonly DialogBoxManager Instance = new DialogBoxManager();

    private Dictionary<string, DialogBoxInfo> dialogs = new Dictionary<string, DialogBoxInfo>();

    public void LoadLanguage(DialogLanguage language)
    {
        dialogs.Clear();
        TextAsset asset = Resources.Load("Dialogs_" + language, typeof(TextAsset)) as TextAsset;

        foreach (string line in asset.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            string[] cells = line.Split('\t');
            DialogBoxInfo info = new DialogBoxInfo();
            info.speaker = (Figure) System.Enum.Parse(typeof(Figure), cells[1]);
            info.alignDialog = (AlignDialog) System.Enum.Parse(typeof(AlignDialog), cells[2]);
            info.boxStyle = (BoxStyle) System.Enum.Parse(typeof(BoxStyle), cells[3]);
            info.textStyle = (TextStyle) System.Enum.Parse(typeof(TextStyle), cells[4]);
            info.speachTextA = cells[5];
            if (cells.Length > 6)
                info.speachTextB = cells[6];
            dialogs[cells[0]] = info;
        }
    }

    // a key without a line gives an empty standard box, so the message box still builds
    public DialogBoxInfo GetDialogInfo(string key)
    {
        DialogBoxInfo info;
        if (!dialogs.TryGetValue(key, out info))
            info = new DialogBoxInfo();
        return info;
    }
}
