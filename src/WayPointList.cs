/*
 * Stores an ordered list of waypoint nodes and draws them as editor gizmos: a sphere at each node
 * and a line to the next one. The path is drawn while the object is selected, and on every gizmo
 * pass while AlwaysDraw is true.
 */
using UnityEngine;
using Assets.Scripts.Utility;

public class WayPointList : MonoBehaviour {
    [System.Serializable]
    public class WayPointNode
    {
        public Transform wayPointTransform;
        public bool idleOnReach;
    };

    public WayPointNode[] presetNodes;
    /// <summary>
    /// Color.clear marks that no path color has been picked yet.
    /// </summary>
    private Color randomColor = Color.clear;
    private Color[] colorList = {
                                    Color.blue,
                                    Color.cyan,
                                    Color.green,
                                    Color.red,
                                    Color.white,
                                    Color.yellow 
                                };
    /// <summary>
    /// Returns and replaces the presetNodes array reference itself.
    /// </summary>
    public WayPointNode[] InnerObjectsArrayList
    {
        get { return presetNodes; }
        set { presetNodes = value; }
    }

    private void DrawPathCore()
    {
        if (randomColor == Color.clear)
        {
            // Random.Range with int arguments excludes the upper bound, so one of the six colors
            // is picked and then kept for later draws.
            randomColor = colorList[Random.Range(0, colorList.Length)];
        }

        Gizmos.color = randomColor;
        if (InnerObjectsArrayList != null)
        {
            for (int index = 0; index < InnerObjectsArrayList.Length; ++index)
            {
                // The first node gets a sphere of radius 1.0 and later nodes get 0.2; a node with
                // no transform gets neither a sphere nor a line.
                float pos_x = (index == 0) ? 1.0f : 0.2f;
                if (InnerObjectsArrayList[index] != null && InnerObjectsArrayList[index].wayPointTransform != null)
                {
                    Gizmos.DrawSphere(InnerObjectsArrayList[index].wayPointTransform.position, pos_x);

                    if (index + 1 < InnerObjectsArrayList.Length)
                    {
                        if (InnerObjectsArrayList[index + 1].wayPointTransform != null)
                        {
                            Gizmos.DrawLine(InnerObjectsArrayList[index].wayPointTransform.position, InnerObjectsArrayList[index + 1].wayPointTransform.position);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        DrawPathCore();
    }

    /// <summary>
    /// A plain C# property, so Unity does not serialize it and it starts false.
    /// </summary>
    public bool AlwaysDraw
    {
        get;
        set;
    }

    void OnDrawGizmos()
    {
        if (AlwaysDraw)
        {
            DrawPathCore();
        }
    }
}
