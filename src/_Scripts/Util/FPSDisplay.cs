/*
 * Shows a frame-rate overlay at the top-left of the screen that persists across scenes. The text
 * is coloured by speed.
 */
using UnityEngine;

namespace Assets._Scripts.Util
{
    public class FPSDisplay : MonoBehaviour {
        float _deltaTime = 0.0f;
        private Color _textColor;

        #region Unity lifecycle
        void Awake(){
            DontDestroyOnLoad (gameObject);
        }

        void Update()
        {
            // Exponential moving average with weight 0.1. For example, an average of 0.020 s and a
            // 0.030 s frame give 0.021 s.
            _deltaTime += (Time.deltaTime - _deltaTime) * 0.1f;
        }
        #endregion

        void OnGUI()
        {
            int w = Screen.width, h = Screen.height;

            GUIStyle style = new GUIStyle();
            float msec = _deltaTime * 1000.0f;
            float fps = 1.0f / _deltaTime;
            Rect rect = new Rect(0, 0, w, h * 2f / 100f);
            style.alignment = TextAnchor.UpperLeft;
            style.fontSize = h * 3 / 100;
            _textColor = Color.green;

            // Below 30 fps the text is red, from 30 up to just under 50 it is yellow, and
            // otherwise it is green.
            if (fps < 30) {
                _textColor = Color.red;
            } else if (fps < 50) {
                _textColor = Color.yellow;
            }

            style.normal.textColor = _textColor;
            // Arguments are swapped in the format string, producing text like "60 fps (16.7 ms)".
            string text = string.Format("{1:0.} fps ({0:0.0} ms)", msec, fps);
            GUI.Label(rect, text, style);
        }
    }
}
