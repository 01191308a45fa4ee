using UnityEngine;

public class ComboKillsUI : MonoBehaviour
{
    public UILabel labelComboKill;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetComboKill(int myScore, int targetScore)
    {
        // Shown as "myScore / targetScore", for example "3 / 10".
        labelComboKill.text = string.Format("{0} / {1}", myScore, targetScore);
    }
}
