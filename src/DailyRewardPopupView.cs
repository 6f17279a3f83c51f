/*
 * Runs a daily reward popup in which the player picks one of three gifts and then collects the
 * reward or asks for a doubled one. Awake names each gift object after its colour and binds each
 * gift button to ChooseGift with its own object. ChooseGift allows only one pick, renames the
 * picked object, hides the x2 option when no rewarded ad is available, starts both animators and
 * raises ChooseGiftEvent. The collect and x2 buttons only forward their clicks as events. SetData
 * fills in the reward text.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DailyRewardPopupView : UIScrollSnapBanner
{
    [SerializeField] private TextMeshProUGUI _titleText;
    [SerializeField] private TextMeshProUGUI _descriptionText;
    [SerializeField] private TextMeshProUGUI _rewardText;
    [SerializeField] private TextMeshProUGUI _collectButtonCaption;
    [SerializeField] private GameObject _x2Object;
    [SerializeField] private Button _collectButton;
    [SerializeField] private Button _x2Button;
    
    [SerializeField] private Button _roseGiftButton;
    [SerializeField] private Button _yellowGiftButton;
    [SerializeField] private Button _violetGiftButton;
    [SerializeField] private GameObject _roseGift;
    [SerializeField] private GameObject _yellowGift;
    [SerializeField] private GameObject _violetGift;
    [SerializeField] private Animator _giftsAnimator;
    [SerializeField] private Animator _popupAnimator;

    /// <summary>
    /// Both the gifts animator and the popup animator are fired with this one trigger.
    /// </summary>
    private const string triggerName = "start";
    /// <summary>
    /// The chosen gift takes this name in place of the colour name it got in Awake, while the other
    /// two gifts keep their colour names.
    /// </summary>
    private const string giftName = "gift";
    private const string roseName = "rose";
    private const string yellowName = "yellow";
    private const string violetName = "violet";

    /// <summary>
    /// Each event starts with an empty handler, so raising it with no subscribers does nothing.
    /// </summary>
    public event Action ChooseGiftEvent = () => { };
    public event Action CollectEvent = () => { };
    public event Action X2Event = () => { };

    private void Awake()
    {
        _roseGiftButton.onClick.AddListener(() => { ChooseGift(_roseGift); });
        _violetGiftButton.onClick.AddListener(() => { ChooseGift(_violetGift); });
        _yellowGiftButton.onClick.AddListener(() => { ChooseGift(_yellowGift); });

        _collectButton.onClick.AddListener(OnCollectEvent);
        _x2Button.onClick.AddListener(OnX2Event);

        _roseGift.name = roseName;
        _violetGift.name = violetName;
        _yellowGift.name = yellowName;


    }

    public void SetData(string reward)
    {
        _rewardText.text = reward;
    }

    private void ChooseGift(GameObject gift)
    {
        // Gift listeners are only added in Awake, so clearing them here means later gift clicks on
        // this instance do nothing and only the first pick counts.
        _roseGiftButton.onClick.RemoveAllListeners();
        _violetGiftButton.onClick.RemoveAllListeners();
        _yellowGiftButton.onClick.RemoveAllListeners();

        gift.name = giftName;

        // Once hidden here, the x2 object is not shown again by this class.
        if (!AppodealManager.Instance.IsExistReward())
        {
            _x2Object.SetActive(false);
        }

        // Rebind re-resolves the animator's bindings from object names in the hierarchy, so it has
        // to come after the rename above for anything bound to the name "gift" to act on the
        // chosen object.
        _giftsAnimator.Rebind();
        _giftsAnimator.SetTrigger(triggerName);
        _popupAnimator.SetTrigger(triggerName);

        ChooseGiftEvent?.Invoke();
    }

    private void OnCollectEvent()
    {
        CollectEvent?.Invoke();
    }

    private void OnX2Event()
    {
        X2Event?.Invoke();
    }
}
