/*
 * Base MonoBehaviour for data components, with InitData as an overridable no-op hook.
 */
using System.Xml.Serialization;
using UnityEngine;

public class IData : MonoBehaviour
{
    public virtual void InitData()
    { }
}
