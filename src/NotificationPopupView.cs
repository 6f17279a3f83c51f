using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-game banner for an invite, on its own canvas outside the popup stack. It hides by itself
/// after a while or when tapped; CloseEvent is raised every time it hides.
/// </summary>
public class NotificationPopupView : MonoBehaviour
{
    [SerializeField] private GameObject _banner;
    [SerializeField] private Button _bannerButton;
    [SerializeField] private Image _image;
    [SerializeField] private TextMeshProUGUI _titleText;
    [SerializeField] private TextMeshProUGUI _bodyText;
    [SerializeField] private float _showTime = 3f;

    /// <summary>
    /// Counts shows, so the timer of an earlier show does not hide a later one.
    /// </summary>
    private int _showCount;

    public event Action CloseEvent = () => { };
    public event Action ClickEvent = () => { };

    public bool IsOpen { get; private set; }

    private void Awake()
    {
        _bannerButton.onClick.AddListener(OnClick);
    }

    public void SetImage(Sprite sprite)
    {
        _image.sprite = sprite;
    }

    public void SetData(string title, string body)
    {
        _titleText.text = title;
        _bodyText.text = body;
    }

    public void ShowPopup()
    {
        IsOpen = true;
        _banner.SetActive(true);
        StartCoroutine(HideLater(++_showCount));
    }

    private IEnumerator HideLater(int showCount)
    {
        yield return new WaitForSeconds(_showTime);
        if (showCount == _showCount)
        {
            Hide();
        }
    }

    private void OnClick()
    {
        ClickEvent();
        Hide();
    }

    private void Hide()
    {
        if (!IsOpen)
        {
            return;
        }

        IsOpen = false;
        _banner.SetActive(false);
        CloseEvent();
    }
}
