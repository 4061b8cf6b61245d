/*
 * Shows an on-screen log that survives scene loads and is reachable through the static Instaice
 * field. A button toggles the log panel. AddLog appends a line and rewrites the whole text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogViewItem : MonoBehaviour {
    public static LogViewItem Instaice;
    public Transform tranLogContent;
    public Transform tranLogView;
    public Text txtLog;
    public Button btnShowOrHide;

    private string logInfo;

    public void Awake()
    {
        MonoBehaviour.DontDestroyOnLoad (this.gameObject);

        LogViewItem.Instaice = this;

        btnShowOrHide.onClick.RemoveAllListeners ();
        btnShowOrHide.onClick.AddListener (new UnityEngine.Events.UnityAction (() => {
             ShowOrHide();   
        }));
    }

    public void AddLog(string log)
    {
        // logInfo starts as null, and string concatenation treats null as empty. The full
        // accumulated text is reassigned on every call.
        logInfo = logInfo + log + "\n";
        txtLog.text = logInfo;
    }

    void ShowOrHide()
    {
        tranLogView.gameObject.SetActive(!tranLogView.gameObject.activeSelf);
    }
}
