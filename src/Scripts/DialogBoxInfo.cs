using UnityEngine;

// one localised dialog line, as DialogBoxManager reads it from the language table
public class DialogBoxInfo
{
    public string speachTextA = string.Empty;
    public string speachTextB = string.Empty;
    public Figure speaker;
    public AlignDialog alignDialog;
    public BoxStyle boxStyle;
    public TextStyle textStyle;
}
