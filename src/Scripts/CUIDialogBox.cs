using UnityEngine;

// the talk box as the shop talk and the talk events know it: a CUIMessageBox under its scene name
public class CUIDialogBox : CUIMessageBox
{
    internal void setDialogActivity(bool active)
    {
        setMessageActivity(active);
    }

    // an interrupted talk leaves the screen at once
    internal void blockDialog(bool block)
    {
        if (block)
            setMessageActivity(false);
    }
}
