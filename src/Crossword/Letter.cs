/*
 * A single crossword grid cell that shows one letter and its state: empty, opened, hinted, golden
 * (carrying coins) or marked with an x3 bonus. Cells are pooled: Reinit clears every flag, tween
 * and overlay before reuse, then SetLetter fills in a letter. The x3 and coin overlays each have
 * three variants, and SetSpecial, SetCoin and Reset re-pick the variant from the current flags,
 * hiding them once the cell is opened. Tweens run through DOTween, and letters and coins that fly
 * off the grid are handed back to the PrefabManager pool when their move ends.
 */
using DG.Tweening;
using CALNELIA.Common.Utilities;
using CALNELIA.Prefab.API;
using CALNELIA.Prefab.Manager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Crossword
{
    public class Letter : MonoBehaviour
    {
        public bool IsEmpty
        {
            get { return m_isEmpty; }
        }

        public bool IsOpened
        {
            get { return m_isShown; }
        }

        public string Text
        {
            get { return m_text.text; }
        }

        public bool IsGolden
        {
            get { return _isGolden; }
        }

        public bool IsHintOpened
        {
            get { return _isHintOpened; }
        }

        /// <summary>
        /// Holds the running shake so later animations can stop it; AnimateColor kills it but does
        /// not store its own sequence here.
        /// </summary>
        private Sequence _tweener;

        /// <summary>
        /// Used only by ToString; grid placement is kept in m_gridPos.
        /// </summary>
        private Vector2 _coords;
        private bool m_isEmpty = true;
        private bool m_isShown;
        private bool _isGolden;
        private bool _isHintOpened;
        private Vector2 m_gridPos;
        public Vector2 GridPos => m_gridPos;
        [SerializeField] private TextMeshProUGUI m_text;
        [SerializeField] private Image m_background;
        [SerializeField] private GameObject _border;
        [SerializeField] private Color m_defaultColor;
        [SerializeField] private Color m_finishedColor;
        [SerializeField] private LayoutElement _layoutElement;

        [SerializeField] private GameObject _x3Node;
        [SerializeField] private GameObject _x3NodeOne;
        [SerializeField] private GameObject _x3NodeTwo;
        [SerializeField] private GameObject _x3NodeThree;

        [SerializeField] private GameObject _coinsNode;
        [SerializeField] private GameObject _coinsNodeOne;
        [SerializeField] private GameObject _coinsNodeTwo;
        [SerializeField] private GameObject _coinsNodeThree;

        private bool _hasSpecialElement;
        private Sequence _moveSequence;
        /// <summary>
        /// Fully transparent black, used as the start colour when fading the text in.
        /// </summary>
        private static Color BlackAlpha = new Color(0, 0, 0, 0);


        public void Reinit(Transform parent, int x, int y)
        {
            // Passing false keeps local position and scale rather than world ones, so the cell
            // fits the new parent's layout.
            transform.SetParent(parent, false);
            EnableLayoutElement(false);
            transform.localScale = Vector3.one;
            m_isEmpty = true;
            _isGolden = false;
            m_isShown = false;
            _isHintOpened = false;
            _border.SetActive(false);
            m_text.gameObject.SetActive(false);
            m_background.gameObject.SetActive(false);
            if (_tweener != null)
            {
                // Kill(true) completes the tween before killing it, so the pooled cell does not
                // keep a half-animated scale or colour.
                _tweener.Kill(true);
                _tweener = null;
            }

            if (_moveSequence != null)
            {
                _moveSequence.Kill(true);
                _moveSequence = null;
            }

            gameObject.SetActive(true);

            m_gridPos = new Vector2(x, y);
            _x3Node.SetActive(false);
            _x3NodeOne.SetActive(false);
            _x3NodeTwo.SetActive(false);
            _x3NodeThree.SetActive(false);
            _hasSpecialElement = false;

            _coinsNode.SetActive(false);
            _coinsNodeOne.SetActive(false);
            _coinsNodeTwo.SetActive(false);
            _coinsNodeThree.SetActive(false);
        }

        public void EnableLayoutElement(bool state)
        {
            _layoutElement.enabled = state;
        }

        public void SetLetter(char letter, Vector2 coords, bool isGolden = false)
        {
            m_text.text = letter.ToString();
            _coords = coords;
            m_background.gameObject.SetActive(true);
            m_background.color = m_defaultColor;
            ShowBorder(false);
            // The golden flag is set before SetCoin, which reads it through the hint and special
            // checks only; the coin overlay is shown for golden letters.
            _isGolden = isGolden;

            if (isGolden)
            {
                SetCoin();
            }
        }


        public void MarkLetterAsOpened()
        {
            if (IsOpened)
            {
                return;
            }
            
            m_isShown = true;
            ShowBorder(false);
            // Reset runs after m_isShown is set, so its SetCoin call sees an opened cell and hides
            // the coin overlay of a golden letter.
            Reset();
        }

        public void OpenLetterWithAnimation()
        {
            MarkLetterAsOpened();
        }

        public void OpenLetterSilent()
        {
            MarkLetterAsOpened();
            // The silent path sets the final colours at once with no tween.
            OpenLetter();
        }

        /// <summary>
        /// Timeline with the default time of 0.25: for 0.25 s the text fades from transparent to
        /// the given colour while scaling to 2, then for the next 0.25 s it scales back to 1 and
        /// turns black, 0.5 s in total. The caller receives the sequence to chain or wait on.
        /// </summary>
        public Sequence AnimateColor(Color color, float time = 0.25f)
        {
            if (_tweener != null)
            {
                _tweener.Kill(true);
                _tweener = null;
            }

            var seq = DOTween.Sequence();

            m_background.color = m_finishedColor;
            _x3Node.SetActive(false);
            
            
            m_text.gameObject.SetActive(true);
            m_text.color = BlackAlpha;
            seq.Join(m_text.DOColor(color, time));
            seq.Join(m_text.gameObject.transform.DOScale(2f,time));
            
            seq.Join(m_background.DOColor(m_finishedColor, time));
            // Append starts a new step after the joined tweens, and the Join below runs alongside
            // this step.
            seq.Append(m_text.gameObject.transform.DOScale(1,time));
            
            seq.Join(m_text.DOColor(Color.black, time));
            return seq;
        }

        public void AnimateShake()
        {
            if (_tweener != null)
            {
                _tweener.Kill(true);
                _tweener = null;
            }

            var seq = _tweener = DOTween.Sequence();
            // Position and rotation shakes are joined, so both run together for 1.5 s.
            seq.Join(transform.DOShakePosition(1.5f, 2f, 10, 90, false, true));
            seq.Join(transform.DOShakeRotation(1.5f, 20f, 10, 90, true));
        }

        private void OpenLetter()
        {
            m_text.gameObject.SetActive(true);
            m_background.color = m_finishedColor;
            m_text.color = Color.black;
        }

        public void ShowBack(bool state)
        {
            m_background.gameObject.SetActive(state);
            m_background.color = m_defaultColor;
        }

        public void ShowBorder(bool state)
        {
            // Hiding always happens, while showing is refused below for hinted or opened cells.
            if (!state)
            {
                _border.SetActive(false);
            }

            if (IsHintOpened || IsOpened)
            {
                return;
            }

            _border.SetActive(state);
        }

        public void ShowText(bool state)
        {
            m_text.gameObject.SetActive(state);
        }

        public override string ToString()
        {
            return "letter " + Text + " is Opened: " + IsOpened + " isGolden: " + _isGolden + "position = " +
                   _coords;
        }

        public void ShowHint()
        {
            if (IsOpened || IsHintOpened)
            {
                return;
            }

            _isHintOpened = true;
            // The text starts as transparent white and becomes visible only when the 1 s fade
            // starts.
            m_text.color = new Color(1f, 1f, 1f, 0f);
            m_text.DOColor(new Color(1f, 1f, 1f, 1f), 1f).OnStart(() =>
            {
                m_text.gameObject.SetActive(true);
            });
            // Re-running the overlay setup after _isHintOpened is set switches the x3 and coin
            // overlays to their hinted variants.
            if (_hasSpecialElement)
            {
                SetSpecial();
            }

            if (_isGolden)
            {
                SetCoin();
            }
        }


        public void SetSpecial()
        {
            if (IsOpened)
            {
                _x3Node.SetActive(false);
                return;
            }

            _hasSpecialElement = true;
            _x3Node.SetActive(true);
            _x3NodeOne.SetActive(false);
            _x3NodeTwo.SetActive(false);
            _x3NodeThree.SetActive(false);

            // Only one of the three x3 variants is shown: hinted wins over golden, golden over
            // plain.
            if (_isHintOpened)
            {
                _x3NodeThree.SetActive(true);
            }
            else if (_isGolden)
            {
                _x3NodeTwo.SetActive(true);
                // Called after _hasSpecialElement is set, so the coin overlay picks its special
                // variant.
                SetCoin();
            }
            else
            {
                _x3NodeOne.SetActive(true);
            }
        }


        public void SetCoin()
        {
            if (IsOpened)
            {
                _coinsNode.SetActive(false);
                return;
            }

            _coinsNode.SetActive(true);
            _coinsNodeOne.SetActive(false);
            _coinsNodeTwo.SetActive(false);
            _coinsNodeThree.SetActive(false);

            // Hinted wins over special, special over plain, the same order used for the x3
            // overlay.
            if (_isHintOpened)
            {
                _coinsNodeThree.SetActive(true);
            }
            else if (_hasSpecialElement)
            {
                _coinsNodeTwo.SetActive(true);
            }
            else
            {
                _coinsNodeOne.SetActive(true);
            }
        }

        public void ResetHard()
        {
        }

        public void Reset()
        {
            // Clears the x3 bonus for good, since _hasSpecialElement is reset and later hints will
            // not restore it.
            _x3Node.SetActive(false);
            _x3NodeOne.SetActive(false);
            _x3NodeTwo.SetActive(false);
            _x3NodeThree.SetActive(false);
            _hasSpecialElement = false;
            if (_isGolden)
            {
                SetCoin();
            }
        }

        public void AnimateMoveTo(float delay, Transform to)
        {
            // Overwrites _moveSequence without killing an earlier one; Reinit kills whichever is
            // stored.
            _moveSequence = DOTween.Sequence();
            gameObject.SetActive(true);
            ShowBack(true);
            transform.localScale = Vector3.one;
            _moveSequence.Join(transform
                .DOMove(to.position, 1f, false).OnComplete(() =>
                {
                    // Unity's equality treats a destroyed object as null, so a cell destroyed
                    // mid-flight is not recycled.
                    if (gameObject != null)
                    {
                        Singleton<PrefabManager>.Instance.Recycle(gameObject);
                    }
                }).SetDelay(delay * 0.1f));
            // Scaling to 0.2 takes 0.8 s against the 1 s move, so the letter reaches its smallest
            // size before it arrives.
            _moveSequence.Join(transform.DOScale(0.2f, 0.8f).SetDelay(delay * 0.1f).SetEase(Ease.InQuad));
        }

        public void CollectCoins(Transform baseTransform,Transform to, float delay)
        {
            var seq = DOTween.Sequence();
            var coins = Singleton<PrefabManager>.Instance.Spawn(PrefabType.Coin, baseTransform);
            coins.SetActive(true);
            coins.transform.localScale = Vector3.one;
            // The coin starts where this cell's plain coin overlay sits, even if another variant
            // is shown.
            coins.transform.position = _coinsNodeOne.transform.position;

            RectTransform rt = coins.GetComponent<RectTransform>();
            
            rt.sizeDelta = new Vector2(100, 100);
            rt.anchorMin = new Vector2(0.5f, 0.5f);
            rt.anchorMax = new Vector2(0.5f, 0.5f);
            seq.Join(coins.transform.DOMove(to.position, 1f, false).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                if (coins != null)
                {
                    Singleton<PrefabManager>.Instance.Recycle(coins);
                }
            }));
            seq.Join(coins.transform.DOScale(0.25f, 1f));
            // Unlike AnimateMoveTo, the delay here is in seconds, not scaled by 0.1.
            seq.SetDelay(delay);
        }

        public void TextColor(Color color)
        {
            m_text.color = color;
        }

        public void SetBgColorFinished()
        {
            m_background.color = m_finishedColor;
        }
    }
}
