// Stand-in for the native dialog plugin (DialogManager): a dialog prints its text and waits for
// the user's answer, which the host passes in through Answer. A select dialog's callback gets the
// answer; a submit dialog has one button, so its callback gets true on either answer. Dialogs
// opened while another is open stack up; Answer answers the newest.
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogManager
{
    private static readonly DialogManager s_Instance = new DialogManager();

    private readonly object m_Lock = new object();
    private readonly List<OpenDialog> m_Open = new List<OpenDialog>();
    private string m_DecideLabel = "Yes";
    private string m_CancelLabel = "No";
    private string m_CloseLabel = "Close";

    private DialogManager()
    {
    }

    public static DialogManager Instance
    {
        get { return s_Instance; }
    }

    /// <summary>Labels of the select dialog's two buttons and the submit dialog's button.</summary>
    public void SetLabel(string decide, string cancel, string close)
    {
        m_DecideLabel = decide;
        m_CancelLabel = cancel;
        m_CloseLabel = close;
    }

    public void ShowSelectDialog(string message, Action<bool> callback)
    {
        Open(message + " [" + m_DecideLabel + " / " + m_CancelLabel + "]", true, callback);
    }

    public void ShowSubmitDialog(string message, Action<bool> callback)
    {
        Open(message + " [" + m_CloseLabel + "]", false, callback);
    }

    public void ShowSubmitDialog(string title, string message, Action<bool> callback)
    {
        Open(title + ": " + message + " [" + m_CloseLabel + "]", false, callback);
    }

    /// <summary>
    /// The user's answer to the newest open dialog (the host's `answer yes|no`); its callback
    /// runs on the main thread. With no dialog open, this logs that and does nothing.
    /// </summary>
    public void Answer(bool yes)
    {
        OpenDialog answered;
        OpenDialog next = null;
        lock (m_Lock)
        {
            if (m_Open.Count == 0)
            {
                Debug.Log("[Dialog] no dialog is open");
                return;
            }
            answered = m_Open[m_Open.Count - 1];
            m_Open.RemoveAt(m_Open.Count - 1);
            if (m_Open.Count > 0)
            {
                next = m_Open[m_Open.Count - 1];
            }
        }

        bool result = answered.IsSelect ? yes : true;
        Debug.Log("[Dialog] answered " + (yes ? "yes" : "no"));
        if (next != null)
        {
            Debug.Log("[Dialog] " + next.Text);
        }
        if (answered.Callback != null)
        {
            Engine.Post(() => answered.Callback(result));
        }
    }

    private void Open(string text, bool isSelect, Action<bool> callback)
    {
        lock (m_Lock)
        {
            m_Open.Add(new OpenDialog(text, isSelect, callback));
        }
        Debug.Log("[Dialog] " + text);
    }

    private sealed class OpenDialog
    {
        public OpenDialog(string text, bool isSelect, Action<bool> callback)
        {
            Text = text;
            IsSelect = isSelect;
            Callback = callback;
        }

        public string Text { get; }

        public bool IsSelect { get; }

        public Action<bool> Callback { get; }
    }
}
