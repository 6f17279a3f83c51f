/*
 * Draws the selection line through the chosen letter buttons with a UI line renderer, taking its
 * colour and thickness from game parameters. SetPoints turns on the renderer and keeps a spare
 * point at index 0 that Update moves to the mouse while the button is held, so the line trails to
 * the pointer; OnEndDrag hides it again.
 */
using System.Collections.Generic;
using System.Linq;
using Crossword.Selector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;
using Zenject;

namespace Crossword
{
    public class LineController : MonoBehaviour
    {
        [Inject] private GameParamsScriptableObject _gameParamsScriptableObject;
        private List<Vector2> _pointList = new List<Vector2>();
        private UILineRenderer _uiLineRenderer;
        private Vector2[] _points;
        private bool _drawDirection;

        void Start()
        {
            _uiLineRenderer = GetComponent<UILineRenderer>();
            _uiLineRenderer.color = _gameParamsScriptableObject.GameParameters.SelectColor;
            _uiLineRenderer.lineThickness = _gameParamsScriptableObject.GameParameters.LineThickness;
        }

        public void SetPoints(IEnumerable<LetterButton> points, bool drawDirectionLine)
        {
            _uiLineRenderer.enabled = true;
            _pointList.Clear();
            foreach (var point in points)
            {
                _pointList.Add(new Vector2(point.transform.localPosition.x, point.transform.localPosition.y));
            }

            // Duplicates the first point so index 0 can become the free end that follows the
            // pointer; an empty points list throws here.
            _pointList.Insert(0, _pointList.First());
            _points = _pointList.ToArray();
            _uiLineRenderer.Points = _points;
            _drawDirection = drawDirectionLine;
        }


        public void OnDrag(PointerEventData eventData)
        {
        }

        private void Update()
        {
            if (_uiLineRenderer.m_points.Length > 0 && Input.GetMouseButton(0) && _drawDirection)
            {
                Vector3 pos = Input.mousePosition;
                // Converts screen position to local units: mouse (500,300), object at (400,200),
                // scale 2 gives (50,50); only the x scale is used.
                _points[0] = new Vector2(pos.x - transform.position.x, pos.y - transform.position.y) / transform.lossyScale.x;
                _uiLineRenderer.Points = _points;
                _uiLineRenderer.SetAllDirty();
            }
        }

        public void OnEndDrag()
        {
            _uiLineRenderer.enabled = false;
        }
    }
}
