/*
 * Shows the tutorial finger hint. Animate builds an endlessly looping DOTween sequence that moves
 * the finger through the given points, one second per hop, followed by a one-second pause.
 * ShowAnimator toggles the object and kills any running sequence. ShowLines clears all pooled
 * dotted lines and spawns one between each consecutive pair of points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using CALNELIA.Prefab.API;
using CALNELIA.Prefab.Manager;
using Test;
using UnityEngine;
using Random = System.Random;
using UnityEngine.UI;

namespace Crossword
{
    [RequireComponent(typeof(Image))]
    public class TutorialFingerAnimator : MonoBehaviour
    {
        [SerializeField] private Image _fingerImage;
        [SerializeField] private Transform _linesContent;
        [SerializeField] private Canvas _canvas;
        [SerializeField] private float _moveSpeed;
        private Sequence _seq;
        private List<Transform> _pointsList = new List<Transform>();

        public void ShowAnimator(bool state)
        {
            gameObject.SetActive(state);
            
            if(_seq == null)
                return;
                
            _seq.Kill();
            _seq = null;
        }

        public void Animate(List<Transform> transforms)
        {
            _pointsList.Clear();
            // An empty point list hides the finger instead of animating.
            if (transforms.Count == 0)
            {
                ShowAnimator(false);
                return;
            }
            _pointsList.AddRange(transforms);
            _seq = DOTween.Sequence();
            // The finger is placed on the first point, so the first one-second tween is a move to
            // where it already is.
            transform.position = transforms[0].position;

            foreach (var point in transforms)
            {
                var target = point.position;
                _seq.Append(transform.DOMove(target,1));
            }

            _seq.AppendInterval(1);
            // A loop count of -1 repeats the sequence until ShowAnimator kills it.
            _seq.SetLoops(-1).OnUpdate(() =>
            {
            });
        }

        public void ShowLines(List<Transform> transforms = null)
        {
            // Recycling happens before the null check, so calling with no points just clears the
            // lines.
            PrefabManager.Instance.RecycleAll(PrefabType.TextureLines);
            Transform prevTr = null;
            if (transforms == null) return;
            foreach (var point in transforms)
            {
                if (prevTr != null)
                {
                    var line = PrefabManager.Instance.Spawn<DotLine>(PrefabType.TextureLines);
                    line.transform.SetParent(_linesContent, false);
                    // The canvas scale factor is passed along with both endpoint transforms.
                    line.SetPositions(prevTr, point, _canvas.scaleFactor);
                }

                prevTr = point;
            }
        }
    }
}
