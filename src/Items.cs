/*
 * Keeps an in-memory list of item ids with counts and saves it to ObscuredPrefs as text. Each
 * entry is binary-serialized, Base64-encoded and joined with "*", which never appears in Base64,
 * so LoadItems can split the string back into entries. Loading goes through a binder that accepts
 * only ItemInfo and throws for any other type name.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Items : MonoBehaviour
{
    [System.Serializable]
    public struct ItemInfo
    {
        public string id;
        public int count;
    }

    private sealed class ItemInfoBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(ItemInfo).FullName)
            {
                return typeof(ItemInfo);
            }
            // Any other type name in the saved data stops the load with a SerializationException
            // instead of creating that type.
            throw new SerializationException("Unexpected type in saved items: " + typeName);
        }
    }

    public List<ItemInfo> ItemsList = new List<ItemInfo>();

    /// <summary>
    /// Adds one of an item. An existing entry is replaced with count + 1 because ItemInfo is a
    /// struct, and changing a copy taken from the list would not alter the list; a new id starts at
    /// 1.
    /// </summary>
    public void addItem(string _id)
    {
        bool isitem = true;
        for (int i = 0; i < ItemsList.Count; i++)
        {
            if (ItemsList[i].id == _id)
            {
                isitem = false;
                ItemInfo item = new ItemInfo { id = _id, count = ItemsList[i].count + 1 };
                ItemsList[i] = item;
                break;
            }
        }

        if(isitem)
        {
            ItemInfo item = new ItemInfo { id = _id, count = 0 };
            item.count++;
            ItemsList.Add(item);
        }
    }
    /// <summary>
    /// Removes one of an item by storing count - 1; the entry stays in the list when its count
    /// reaches zero, and an unknown id changes nothing.
    /// </summary>
    public void deleteItem(string _id)
    {
        for (int i = 0; i < ItemsList.Count; i++)
        {
            if (ItemsList[i].id == _id)
            {
                ItemInfo item = new ItemInfo { id = _id, count = ItemsList[i].count - 1 };
                ItemsList[i] = item;
                break;
            }
        }
    }

    public void saveItems()
    {
        ObscuredPrefs.SetString("Items", generateStringData());
    }

    /// <summary>
    /// Three items give "A*B*C", with each part a Base64 entry; an empty list gives an empty
    /// string.
    /// </summary>
    public string generateStringData()
    {
        string strData = string.Empty;
        for (int i = 0; i < ItemsList.Count; i++)
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, ItemsList[i]);
            strData = strData + (System.Convert.ToBase64String(ms.GetBuffer()));
            if (i != ItemsList.Count - 1)
            {
                strData = strData + "*";
            }
        }

        return strData;
    }

    public void LoadItems()
    {
        string strData = ObscuredPrefs.GetString("Items");
        // With nothing saved the method adds no entries; otherwise the parsed entries are appended
        // to whatever ItemsList already holds.
        if (strData.Equals(string.Empty))
        {
            return;
        }
        string[] splitData = strData.Split("*".ToCharArray());
        for (int i = 0; i < splitData.Length; i++)
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new ItemInfoBinder();

            MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(splitData[i]));

            ItemInfo Iteminfo = (ItemInfo)bf.Deserialize(ms);

            ItemsList.Add(Iteminfo);
        }
    }

    /// <summary>
    /// Returns 0 for an id that has no entry.
    /// </summary>
    public int getItemCnt(string _id)
    {
        for (int i =0;i<ItemsList.Count;i++)
        {
            if(ItemsList[i].id == _id)
            {
                return ItemsList[i].count;
            }
        }
        return 0;
    }
}
