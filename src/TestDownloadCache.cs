/*
 * Holds a bundle URL, an asset name and a version number as inspector fields, with no behavior.
 */
using UnityEngine;

public class TestDownloadCache : MonoBehaviour
{
    public string BundleURL;
    public string AssetName;
    public int version = 1;
}
