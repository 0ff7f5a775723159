using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item slots. item_state is the selected item, with "_up" when it is zoomed.
/// </summary>
public class ItemManager : MonoBehaviour
{
    public UISprite[] item_sprite;                      // per slot; its sprite is the item's close-up
    public ItemSetting item_setting = new ItemSetting();

    public string item_state { get; set; }
    public string[] box_state { get; set; }             // the item in each slot
    public bool btn_active { get; private set; }        // the slots can be pressed

    public void InitItem()
    {
        box_state = new string[item_sprite.Length];
        for (int i = 0; i < box_state.Length; i++)
        {
            box_state[i] = string.Empty;
            item_sprite[i].spriteName = string.Empty;
        }
        item_state = string.Empty;
        btn_active = true;
    }

    /// <summary>
    /// Puts the item in the first empty slot.
    /// </summary>
    public void ItemEnable(string item_name, bool use)
    {
        for (int i = 0; i < box_state.Length; i++)
        {
            if (box_state[i] == string.Empty)
            {
                box_state[i] = item_name;
                item_sprite[i].spriteName = item_name;
                return;
            }
        }
    }

    /// <summary>
    /// Takes the item out; the slots after it move up.
    /// </summary>
    public void ItemDisable(string item_name)
    {
        int num = Array.IndexOf(box_state, item_name);
        if (num == -1) return;

        for (int i = num; i < box_state.Length - 1; i++)
        {
            box_state[i] = box_state[i + 1];
            item_sprite[i].spriteName = item_sprite[i + 1].spriteName;
        }
        box_state[box_state.Length - 1] = string.Empty;
        item_sprite[box_state.Length - 1].spriteName = string.Empty;

        if (item_state.Replace("_up", string.Empty) == item_name)
        {
            item_state = string.Empty;
        }
    }

    public bool ItemHaving(string item_name)
    {
        return Array.IndexOf(box_state, item_name) != -1;
    }

    public void ItemBtnActive(bool active)
    {
        btn_active = active;
    }

    /// <summary>
    /// Selects the slot's item; selecting it again zooms it ("_up"), and again selects it.
    /// An empty slot selects nothing.
    /// </summary>
    public void ChangeItemState(int item_num, string state)
    {
        string select = box_state[item_num] + state;

        if (select == string.Empty)
        {
            item_state = string.Empty;
        }
        else if (item_state == select)
        {
            item_state = select + "_up";
        }
        else
        {
            item_state = select;
        }
    }
}

[Serializable]
public class ItemSetting
{
    public ItemDataList data = new ItemDataList();
}

[Serializable]
public class ItemDataList : List<ItemData>
{
}

[Serializable]
public class ItemData
{
    public string sprite_name;          // the item's name
    public string text;                 // its description
}
