/*
 * On click, slides fromPanel out to the right and toPanel in from the left over moveDuration.
 * Update interpolates both local positions, then snaps toPanel and deactivates fromPanel.
 */
using UnityEngine;

public class GoToPanel : MonoBehaviour
{
    public GameObject toPanel;
    public GameObject fromPanel;
    public float panelWidth = 960;
    public float moveDuration = 0.5f;

    float moveTimer;
    Vector3 startPos_toPanel = Vector3.zero;
    Vector3 endPos_toPanel = Vector3.zero;
    Vector3 startPos_fromPanel = Vector3.zero;
    Vector3 endPos_fromPanel = Vector3.zero;
    bool enableMove;

    void Update()
    {
        if (true == enableMove)
        {
            moveTimer += Time.deltaTime;
            if (moveTimer > moveDuration)
            {
                enableMove = false;
                moveTimer = 0f;
                toPanel.transform.localPosition = endPos_toPanel;
                fromPanel.SetActiveRecursively(false);
            }
            else
            {
                fromPanel.transform.localPosition = Vector3.Lerp(startPos_fromPanel, endPos_fromPanel, moveTimer / moveDuration);
                toPanel.transform.localPosition = Vector3.Lerp(startPos_toPanel, endPos_toPanel, moveTimer / moveDuration);
            }
        }
    }

    void OnClick()
    {
        if (GameConfiguration.CheckDelayInput())
        {
            return;
        }

        // With custom anchors the width follows the aspect ratio at a 640-unit height: a 1136×640
        // screen gives 640 × 1136 / 640 = 1136; otherwise it is 960.
        panelWidth = GameConfiguration.UseCustomAnchorInNgui ? 640f * Screen.width / Screen.height : 960f;

        enableMove = true;
        moveTimer = 0f;
        toPanel.SetActiveRecursively(true);

        // toPanel ends where fromPanel was and starts one panel width to the left; fromPanel moves
        // one width to the right, and both keep their y and z.
        Vector3 currentPos = fromPanel.transform.localPosition;
        startPos_fromPanel = currentPos;
        endPos_toPanel = currentPos;
        currentPos.x = panelWidth;
        endPos_fromPanel = currentPos;
        currentPos.x = -1f * panelWidth;
        startPos_toPanel = currentPos;
    }
}
