/*
 * Shows a single popup text panel and slides it out again, keeping its UIPanel disabled while
 * hidden. Show enables the panel and plays the move-in animation, then sets the label and plays a
 * sound. Hide plays the move-out animation, and Event_OnOutEnd turns the panel off again. The
 * _isShown flag makes repeated Show or Hide calls no-ops.
 */
using UnityEngine;

namespace Assets.Scripts.Frontend_Logic.HUD
{
    public class IG_HUD_PureTextPanel : MonoBehaviour {
        public UILabel Text;

        bool _isShown = false;

        private UIPanel panel;

        void Awake()
        {
            // The panel starts disabled so nothing draws until the first Show.
            panel = GetComponent<UIPanel>();
            if(panel)
            {
                panel.enabled = false;
            }
        }

        public void Show(string text)
        {
            if (panel)
            {
                panel.enabled = true;
            }

            // A second Show while already shown returns here, before the label is set, so the new
            // text is ignored.
            if (_isShown) return;
            _isShown = true;
            gameObject.animation.Play("pause_popup");
            transform.localPosition = new Vector3(0f, 0f, 0f);
            Text.text = text;
            SoundData.Play(SoundData.SoundType.Popup);
        }

        public void Hide()
        {
            if (!_isShown) return;
            _isShown = false;
            gameObject.animation.Play("pause_popup_moveout");
            SoundData.Play(SoundData.SoundType.Popdown);
        }

        void Event_OnOutEnd()
        {
            if (panel)
            {
                panel.enabled = false;
            }
        }
    }
}
