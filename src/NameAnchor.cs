/*
 * Shows or hides a nickname label by polling DataDictionary's NickName about once per second
 * rather than every frame.
 */
using UnityEngine;

public class NameAnchor : MonoBehaviour
{
    public GameObject NameAnchorObject;

    public UILabel NickNameLabel;

    float _timer;

    void Awake()
    {
        NameAnchorObject.SetActive(false);
    }

    void Update()
    {
        _timer += Time.deltaTime;

        // The timer is set back to zero instead of reduced by one, so time left over from the
        // frame that crossed one second is dropped.
        if (_timer > 1f)
        {
            _timer = 0f;

            if (!string.IsNullOrEmpty(DataDictionary.Instance.NickName))
            {
                NameAnchorObject.SetActive(true);

                NickNameLabel.text = DataDictionary.Instance.NickName;
            }
            else
            {
                NameAnchorObject.SetActive(false);

                NickNameLabel.text = string.Empty;
            }
        }
    }
}
