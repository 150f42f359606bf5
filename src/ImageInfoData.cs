using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Groups rows by Type, and by Type then SubType, with each list in data order.
/// </summary>
public class ImageInfoData : TemplateDict<string, ImageInfo>
{
    public override void Init()
    {
        base.Init();
        // Only infos is cleared here; both groupings keep whatever they already held.
        infos.Clear();
        for (int i = 0; i < data.Length; i++)
        {
            infos.Add(data[i]);
            DictionaryEx<string, List<ImageInfo>> item = null;
            if (!subTypeInfos.TryGetValue(data[i].Type, out item))
            {
                subTypeInfos.Add(data[i].Type, new DictionaryEx<string, List<ImageInfo>>());
                item = subTypeInfos[data[i].Type];
            }
            List<ImageInfo> temp = null;
            if (item.TryGetValue(data[i].SubType, out temp))
            {
                temp.Add(data[i]);
            }
            else
            {
                item.Add(data[i].SubType, new List<ImageInfo>());
                item[data[i].SubType].Add(data[i]);
            }
            List<ImageInfo> info;
            if (typeInfos.TryGetValue(data[i].Type, out info))
            {
                info.Add(data[i]);
                continue;
            }
            typeInfos.Add(data[i].Type, new List<ImageInfo>());
            typeInfos[data[i].Type].Add(data[i]);
        }
    }

    /// <summary>
    /// Pulls entries of the same SubType, then of the same Type, toward the front of infos, and
    /// finally puts info at index 0. The Type and SubType must already have groups, or the lookups
    /// throw.
    /// </summary>
    public void Sort(ImageInfo info)
    {
        int num = 0;
        List<ImageInfo> list = new List<ImageInfo>();
        list = this.subTypeInfos[info.Type][info.SubType];
        List<int> list2 = new List<int>();
        for (int i = 0; i < list.Count; i++)
        {
            list2.Add(i);
        }
        List<int> list3 = new List<int>();
        List<ImageInfo> list4 = new List<ImageInfo>();
        list4 = this.typeInfos[info.Type];
        for (int j = 0; j < list4.Count; j++)
        {
            list3.Add(j);
        }
        int num2 = Mathf.Min(5, list.Count);
        for (int k = 0; k < num2; k++)
        {
            int index = list2[UnityEngine.Random.Range(0, list2.Count)];
            list2.Remove(index);
            ImageInfo item = list[index];
            list3.Remove(list4.IndexOf(item));
            infos.Remove(item);
            infos.Insert(0, item);
            num++;
        }
        // Caps the list head at eight. For example, after five SubType picks with ten Type
        // entries, min(8 - 5, 10 - 5) = 3 more are moved; list3 no longer holds the picks.
        int num3 = Mathf.Min(8 - num, list3.Count);
        for (int l = 0; l < num3; l++)
        {
            int index2 = list3[UnityEngine.Random.Range(0, list3.Count)];
            list3.Remove(index2);
            ImageInfo item2 = list4[index2];
            this.infos.Remove(item2);
            // Inserted at index num, so these land behind the SubType picks at the front.
            this.infos.Insert(num, item2);
        }
        // Done last so the requested picture always ends at index 0.
        infos.Remove(info);
        infos.Insert(0, info);
    }

    /// <summary>
    /// Display order, rebuilt by Init and reordered by Sort.
    /// </summary>
    public List<ImageInfo> infos = new List<ImageInfo>();

    public DictionaryEx<string, DictionaryEx<string, List<ImageInfo>>> subTypeInfos = new DictionaryEx<string, DictionaryEx<string, List<ImageInfo>>>();

    public DictionaryEx<string, List<ImageInfo>> typeInfos = new DictionaryEx<string, List<ImageInfo>>();
}
