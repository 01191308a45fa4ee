/*
 * Hides the object on wake, then about once a second shows it only while IsVip(1) returns false.
 */
using UnityEngine;

public class VipAnchor : MonoBehaviour
{
    public GameObject VipAnchorObject;
    private float _timer = 0f;

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
        _timer += Time.deltaTime;
        if (_timer > 1)
        {
            // Resetting to zero drops any time past one second.
            _timer = 0;
            VipAnchorObject.SetActive(!DataDictionary.Instance.IsVip(1));
        }
    }

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        VipAnchorObject.SetActive(false);
    }
}
