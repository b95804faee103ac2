/*
 * Drives one shared modal panel that shows either a single-button message, a yes/no question or a
 * loading screen, and reports button presses to whichever handler is in callback. Each Show method
 * and ShowLoading first calls HideDialog to switch every part off, then turns on only its own
 * controls, so one mode is visible at a time. isVisible mirrors that state.
 */
using UnityEngine;



public class Dialog : MonoBehaviour
{
    /// <summary>
    /// Receives true for the OK or Yes button and false for No.
    /// </summary>
    public delegate void Callback(bool response);

    /// <summary>
    /// Stays assigned after a press, so a later dialog reports to the same handler unless the
    /// caller replaces it.
    /// </summary>
    public Callback callback;
    public UILabel title;
    public UILabel body;
    public GameObject okButton;
    public GameObject yesButton;
    public GameObject noButton;
    public GameObject loadingScreen;
    public UILabel loadingText;
    public GameObject dialogPanel;

    private DialogType dialogType;
    private bool showingDialog;
    public bool isVisible { get { return showingDialog; } }



    void OnEnable()
    {
    }

    void Awake()
    {
        // OK and Yes share one handler, so both answer true.
        UIEventListener.Get(okButton).onClick += OnButtonYes;
        UIEventListener.Get(yesButton).onClick += OnButtonYes;
        UIEventListener.Get(noButton).onClick += OnButtonNo;
    }

    void Start()
    {
    }

    void OnButtonYes(GameObject go)
    {
        // The dialog is hidden before the callback runs, so a handler that opens another dialog is
        // not undone by this hide.
        HideDialog();

        if (callback != null)
        {
            callback(true);
        }

    }

    void OnButtonNo(GameObject go)
    {
        HideDialog();

        if (callback != null)
        {
            callback(false);
        }
    }

    public void HideDialog()
    {
        showingDialog = false;
        NGUITools.SetActive(this.dialogPanel, false);
        NGUITools.SetActive(okButton, false);
        NGUITools.SetActive(yesButton, false);
        NGUITools.SetActive(noButton, false);
        NGUITools.SetActive(loadingScreen, false);

    }

    void ShowDialog()
    {
        showingDialog = true;
    }

    public void Show(string titleText, string bodyText, string okText, bool autoClose = false)
    {
        HideDialog();
        ShowDialog();

        NGUITools.SetActive(this.dialogPanel, true);

        // With autoClose no button is shown and the OK text is left untouched, so the panel stays
        // up until a caller hides it.
        if (!autoClose) NGUITools.SetActive(okButton, true);
        this.title.text = titleText;
        this.body.text = bodyText;

        if (!autoClose)
            okButton.GetComponentInChildren<UILabel>().text = okText;

        // Gives the OK button input focus, even when autoClose leaves it hidden.
        UICamera.selectedObject = this.okButton;
    }

    public void Show(string titleText, string bodyText, string yesText, string noText)
    {
        HideDialog();
        ShowDialog();
        NGUITools.SetActive(this.dialogPanel, true);
        NGUITools.SetActive(this.yesButton, true);
        NGUITools.SetActive(this.noButton, true);

        this.title.text = titleText;
        this.body.text = bodyText;
        this.yesButton.GetComponentInChildren<UILabel>().text = yesText;
        this.noButton.GetComponentInChildren<UILabel>().text = noText;

        // Yes gets the initial input focus.
        UICamera.selectedObject = this.yesButton;
    }



    public void ShowLoading(string status)
    {
        HideDialog();
        ShowDialog();
        // Only the loading screen is switched on, not dialogPanel. It has no buttons, so it stays
        // up until HideLoading or another Show.
        NGUITools.SetActive(this.loadingScreen, true);
        this.loadingText.text = status;
    }

    public void HideLoading()
    {
        HideDialog();
    }

    public void UpdateLoadingScreenText(string status)
    {
        // Changes the status text without hiding anything, so it can be called repeatedly while
        // loading.
        this.loadingText.text = status;
    }



    public void BackToHome()
    {
        // Does nothing outside GameScene.
        if (Application.loadedLevelName == "GameScene")
        {
            Application.LoadLevel("MainMenu");
        }
    }
}
