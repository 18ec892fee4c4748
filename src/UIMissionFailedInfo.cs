/*
 * Mission-failed panel; Set hides the message when the text is null or empty, then activates the
 * panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public sealed class UIMissionFailedInfo : PanelElementUI
{
    public Text FailedText;

    public void Set(string text)
    {
        bool status = (!String.IsNullOrEmpty(text));
        FailedText.enabled = status;
        if (status)
            FailedText.text = text;
        Active(true);
    }
}
