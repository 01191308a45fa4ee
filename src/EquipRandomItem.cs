using UnityEngine;

/// <summary>
/// Example script that creates a random item from the database and equips it.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
    public InvEquipment equipment;

    void OnClick()
    {
        if (equipment == null) return;
        // Draws only from the first database in InvDatabase.list.
        var items = InvDatabase.list[0].items;
        if (items.Count == 0) return;

        int qualityNum = 12;
        // The int maximum is exclusive, giving 0 to Count-1.
        int index = Random.Range(0, items.Count);
        InvBaseItem bi = items[index];
        InvGameItem item = new InvGameItem(index, bi);
        // Quality is 0 to 11, as in EquipItems.
        item.quality = (InvGameItem.Quality)Random.Range(0, qualityNum);
        item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
        equipment.Equip(item);
    }
}
