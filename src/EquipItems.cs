/*
 * Equips the items whose ids are listed, each with a random quality and level, adding an
 * InvEquipment component first if none exists. Ids not found in the database are logged and
 * skipped. The component then removes itself, so this runs once per object.
 */
using UnityEngine;

/// <summary>
/// Example script that will equip the item with the specified ID on Start. This script is just an example.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
    public int[] itemIDs;

    void Start()
    {
        if (itemIDs != null && itemIDs.Length > 0)
        {
            InvEquipment eq = GetComponent<InvEquipment>();

            if (eq == null)
            {
                eq = gameObject.AddComponent<InvEquipment>();
            }

            // Random.Range with ints excludes the upper bound, so quality is 0 to 11.
            int qualityNum = 12;

            for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
            {
                int id = itemIDs[i];
                InvBaseItem bi = InvDatabase.FindByID(id);

                if (bi != null)
                {
                    InvGameItem item = new InvGameItem(id, bi);
                    item.quality = (InvGameItem.Quality)Random.Range(0, qualityNum);
                    item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
                    eq.Equip(item);
                }
                else
                {
                    Debug.LogWarning("Can't resolve the item ID of " + id);
                }
            }
        }
        // Runs even when itemIDs is null or empty, so the component is always removed after Start.
        Destroy(this);
    }
}
