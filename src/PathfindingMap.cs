/*
 * Builds a grid over the scene with one int per unit cell, holding the layer of a collider found
 * at that cell, and gathers the scene's waypoint transforms. Awake reads the scene size from
 * SceneConfigure, keeps the children of "Waypoints" that pass checkWayPointIsValid, and collects
 * each CoinCivilianEayPath's children into a list sorted by name. checkWayPointIsValid reaches the
 * grid through GetSceneMap, which builds it on first use, so the grid can already exist during
 * Awake and Start only builds it if it is still null. Other code reads cells through
 * GetPathfindingMapInfo, which checks bounds, or through the raw array.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

/// <summary>
/// This component find out the obstacon in the scene (walls), and return map infomation.
/// </summary>
public class PathfindingMap : MonoBehaviour
{
    /// <summary>
    /// Values match Unity layer numbers so they can be compared with gameObject.layer values stored
    /// in the map; Walls marks blocked cells in checkWayPointIsValid, and Ground is masked out of
    /// the collider check.
    /// </summary>
    public enum UserLayer
    {
        Walls = 8,
        Ground = 9,
        Waypoints = 10,
        NGUI_Slice = 11,
        PlayerSpawner_Obsolete = 12,
        Player = 13,
        Enemies = 14,
        FogLightEffective = 15,
        VIP = 16,
        Door = 17,
        DoorActivation = 18,
        Item = 19,
        BurningTorch = 20,
        GUICamera = 21,
        DoorTouchArea = 22,
        ScoreNumber = 23,
        CloseUpCamera = 24,
        WallsOutside = 25,
        ChestTouchArea = 26,
        FangTouchArea = 27,
        ShadowWalls = 28
    }

    /// <summary>
    /// Grid size in cells, copied from SceneConfigure in Awake; it sets the array dimensions and
    /// every loop and bounds check over the map.
    /// </summary>
    private int sceneSizeX;
    private int sceneSizeZ;

    /// <summary>
    /// sceneMap[x, z] holds the layer of the collider found in that cell, or 0 when none was found;
    /// it stays null until CreatePathfindingMap runs.
    /// </summary>
    private int[,] sceneMap;
    /// <summary>
    /// Set while building the map; its x component gives the cell width for the sphere radius and
    /// for both horizontal axes in the gizmos.
    /// </summary>
    private Vector3 scaleToCheck;

    private List<Transform> wayPointList;
    private List<Transform> minionWayPath;

    /// <summary>
    /// One list per CoinCivilianEayPath component; stays null when the container or the components
    /// are missing.
    /// </summary>
    private List<Transform>[] coinCivilianWayPaths;

    public int SceneSizeX
    {
        get { return sceneSizeX; }
    }

    public int SceneSizeZ
    {
        get { return sceneSizeZ; }
    }

    /// <summary>
    /// The scene size must be read first, because the waypoint checks below use it for bounds and
    /// may build the map.
    /// </summary>
    void Awake()
    {
        SceneConfigure sc = SceneConfigure.Instance;
        sceneSizeX = sc.sceneSizeX;
        sceneSizeZ = sc.sceneSizeZ;


        GameObject waypoint = GameObject.Find("Waypoints");
        // GetComponentsInChildren includes the root object itself and descendants at any depth, so
        // the root is skipped by the check below.
        Transform[] wps = waypoint.transform.GetComponentsInChildren<Transform>();
        wayPointList = new List<Transform>();

        for (int i = 0; i < wps.Length; i++)
        {
            if (wps[i].gameObject != waypoint)
            {
                // Passing true also requires the point to lie inside the game-area rectangle.
                if (checkWayPointIsValid(wps[i], true))
                    wayPointList.Add(wps[i]);
            }
        }

        // Find coin civilian waypaths
        GameObject coinCivilianWaypaths = GameObject.Find("CoinCivilianWayPaths");
        if (coinCivilianWaypaths)
        {
            CoinCivilianEayPath[] allCivilianWayPaths = coinCivilianWaypaths.transform.GetComponentsInChildren<CoinCivilianEayPath>();
            if(allCivilianWayPaths != null && allCivilianWayPaths.Length > 0)
            {
                coinCivilianWayPaths = new List<Transform>[allCivilianWayPaths.Length];

                for (int i = 0; i < allCivilianWayPaths.Length; i++)
                {
                    waypoint = allCivilianWayPaths[i].gameObject;
                    wps = waypoint.transform.GetComponentsInChildren<Transform>();

                    coinCivilianWayPaths[i] = new List<Transform>();

                    for (int j = 0; j < wps.Length; j++)
                    {
                        if (wps[j].gameObject != waypoint)
                        {
                            // Both branches add the point, so every descendant is kept whatever
                            // the check returns; the call can still build the map.
                            if (checkWayPointIsValid(wps[j], false))
                                coinCivilianWayPaths[i].Add(wps[j]);
                            else
                            {
                                // 不是在地图上的点仍然加入
                                coinCivilianWayPaths[i].Add(wps[j]);
                            }                         
                        }
                    }

                    // Ordering comes from string comparison of names, so "WP10" sorts before
                    // "WP2".
                    coinCivilianWayPaths[i].Sort((Transform a, Transform b) =>
                    {
                        return a.name.CompareTo(b.name);
                    });
                }
            }
        }
    }

    /// <summary>
    /// Check if the waypoints in the scene are valid.
    /// </summary>
    /// <param name="wp"></param>
    /// <param name="checkIsInScene"></param>
    /// <returns></returns>
    bool checkWayPointIsValid(Transform wp, bool checkIsInScene)
    {
        // A position maps to a cell by subtracting 0.5 and truncating: x 3.7 gives (int)3.2 = 3.
        // The range 1.5 to size-1.5 keeps the index between 1 and size-2, and && runs the array
        // lookup only after the range checks pass.
        Vector3 pos = wp.position;

        bool isInRect = true;

        // Without a SceneConfigure instance the rectangle test is skipped and counts as passed;
        // the rectangle is tested in the x/z plane.
        if (checkIsInScene && SceneConfigure.Instance != null)
        {
            isInRect = SceneConfigure.Instance.gameAreaRect.Contains(new Vector2(pos.x, pos.z));
        }

        // inside the scene bounds && isInRect && not wall
        if (IsInRange(pos.x, 1.5f, sceneSizeX - 1.5f) &&
           IsInRange(pos.z, 1.5f, sceneSizeZ - 1.5f) && isInRect && (GetSceneMap()[(int)(pos.x - 0.5f), (int)(pos.z - 0.5f)] != (int)UserLayer.Walls))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Inclusive at both ends; it returns false for every value when fromValue exceeds toValue.
    /// </summary>
    public bool IsInRange(float testValue, float fromValue, float toValue)
    {
        if (testValue >= fromValue && testValue <= toValue)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// IsInEpsilon(5.05, 5, 0.1) tests the range 4.9 to 5.1 and returns true.
    /// </summary>
    public bool IsInEpsilon(float testValue, float targetValue, float epsilon)
    {
        return IsInRange(testValue, targetValue - epsilon, targetValue + epsilon);
    }

    void Start()
    {
        // Awake may already have built the map through the waypoint checks, so it is only built
        // here if still missing.
        if (sceneMap == null)
        {
            CreatePathfindingMap();
        }

        // this implementation will keep sound playing even if the app goes background (e.g.switching to launcher by home button)
        Application.runInBackground = true;
    }

    void Update()
    {

    }

    /// <summary>
    /// Draw markers for the map cells on layer 6 in the editor.
    /// </summary>
    void OnDrawGizmos()
    {
        // Runs in the editor; before the map exists it returns at the first cell, and otherwise it
        // draws a vertical line from y -1 to 10 at the center of each cell holding the value 6.
        for (int i = 0; i < sceneSizeX; i++)
        {
            for (int j = 0; j < sceneSizeZ; j++)
            {
                if (sceneMap != null)
                {
                    int layer = sceneMap[i, j];
                    if (layer == 6)
                    {
                        Gizmos.DrawLine(new Vector3((0.5f + i) * scaleToCheck.x, -1, (0.5f + j) * scaleToCheck.x), new Vector3((0.5f + i) * scaleToCheck.x, 10, (0.5f + j) * scaleToCheck.x));
                    }
                }
                else
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Tests each cell center (i+0.5, 1, j+0.5), scaled by LevelGeometry's localScale when
    /// WallObjects exists, with a sphere just under half a cell wide that ignores Ground. Scale
    /// (2,1,2) at cell (3,4) gives center (7,1,9) and radius 0.98.
    /// </summary>
    void CreatePathfindingMap()
    {
        sceneMap = new int[sceneSizeX, sceneSizeZ];

        // collider check
        for (int i = 0; i < sceneSizeX; i++)
        {
            for (int j = 0; j < sceneSizeZ; j++)
            {
                Vector3 pos = new Vector3(0.5f + i, 1, 0.5f + j);

                if(GameObject.Find("WallObjects") != null)
                {
                    scaleToCheck = GameObject.Find("LevelGeometry").transform.localScale;
                }
                else
                {
                    scaleToCheck = Vector3.one;
                }
          
                pos.Scale(scaleToCheck);

                Collider[] colliders = Physics.OverlapSphere(pos, scaleToCheck.x * 0.49f, ~(1 << (int)UserLayer.Ground));
                if (colliders.Length > 0)
                {
                    // Only the first collider in the result is recorded; cells with none keep the
                    // default 0.
                    sceneMap[i, j] = colliders[0].gameObject.layer;
                }
            }
        }
    }

    /// <summary>
    /// Return the value of the map.
    /// </summary>
    /// <returns>
    /// The layer of the collider found at the cell, 0 if none, -1 if out of bounds.
    /// </returns>
    public int GetPathfindingMapInfo(int x, int z)
    {
        // Expects the map to exist already; indexes outside the grid return -1 instead of
        // throwing.
        if (x >= 0 && x < sceneSizeX && z >= 0 && z < sceneSizeZ)
        {
            return sceneMap[x, z];
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Builds the map on first call and returns the array itself, so writes by callers change the
    /// shared map.
    /// </summary>
    public int[,] GetSceneMap()
    {
        if (sceneMap == null)
        {
            CreatePathfindingMap();
        }

        return sceneMap;
    }

    /// <summary>
    /// Returns the list instance, not a copy.
    /// </summary>
    public List<Transform> GetWayPoints()
    {
        return wayPointList;
    }

    public List<Transform> GetMinionWayPath()
    {
        return minionWayPath;
    }

    public List<Transform> GetCoinCivilianWayPath()
    {
        if (coinCivilianWayPaths == null)
            return null;

        // Unity's integer Random.Range excludes the maximum, so any path from 0 to Length-1 can be
        // picked.
        return coinCivilianWayPaths[UnityEngine.Random.Range(0, coinCivilianWayPaths.Length)];
    }

}
