/*
 * Groups image entries by Type and by Type plus SubType, and keeps a flat list of all of them for
 * display order. Init runs after data is filled; it registers keys through the base, then fills
 * the groups in data order. Sort moves a chosen entry to the front, followed by up to five random
 * picks from its SubType group and then random picks from the rest of its Type group, eight picks
 * at most.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImageInfoData : TemplateDict<string, ImageInfo>
{
    public override void Init()
    {
        base.Init();
        infos.Clear();
        for (int i = 0; i < data.Length; i++)
        {
            infos.Add(data[i]);
            DictionaryEx<string, List<ImageInfo>> subTypes = null;
            // A Type seen for the first time gets an empty SubType map, so the lookup below always
            // has one.
            if (!subTypeInfos.TryGetValue(data[i].Type, out subTypes))
            {
                subTypeInfos.Add(data[i].Type, new DictionaryEx<string, List<ImageInfo>>());
                subTypes = subTypeInfos[data[i].Type];
            }
            List<ImageInfo> subTypeList = null;
            if (subTypes.TryGetValue(data[i].SubType, out subTypeList))
            {
                subTypeList.Add(data[i]);
            }
            else
            {
                subTypes.Add(data[i].SubType, new List<ImageInfo>());
                subTypes[data[i].SubType].Add(data[i]);
            }
            List<ImageInfo> typeList;
            if (typeInfos.TryGetValue(data[i].Type, out typeList))
            {
                typeList.Add(data[i]);
                continue;
            }
            typeInfos.Add(data[i].Type, new List<ImageInfo>());
            typeInfos[data[i].Type].Add(data[i]);
        }
    }

    public void Sort(ImageInfo info)
    {
        int picked = 0;
        // The index lists hold the positions in each group that have not been picked yet.
        List<ImageInfo> subTypeList = this.subTypeInfos[info.Type][info.SubType];
        List<int> subTypeIndices = new List<int>();
        for (int i = 0; i < subTypeList.Count; i++)
        {
            subTypeIndices.Add(i);
        }
        List<int> typeIndices = new List<int>();
        List<ImageInfo> typeList = this.typeInfos[info.Type];
        for (int j = 0; j < typeList.Count; j++)
        {
            typeIndices.Add(j);
        }
        int subTypeCount = Mathf.Min(5, subTypeList.Count);
        for (int k = 0; k < subTypeCount; k++)
        {
            // Range with int bounds excludes the upper bound; each pick is inserted at 0, so later
            // picks sit ahead of earlier ones.
            int index = subTypeIndices[UnityEngine.Random.Range(0, subTypeIndices.Count)];
            subTypeIndices.Remove(index);
            ImageInfo item = subTypeList[index];
            // Dropping the pick's Type position keeps the Type loop below from drawing it again.
            typeIndices.Remove(typeList.IndexOf(item));
            infos.Remove(item);
            infos.Insert(0, item);
            picked++;
        }
        // Caps the list head at eight. For example, after five SubType picks with ten Type
        // entries, min(8 - 5, 10 - 5) = 3 more are moved; typeIndices no longer holds the picks.
        int typeCount = Mathf.Min(8 - picked, typeIndices.Count);
        for (int l = 0; l < typeCount; l++)
        {
            int typeIndex = typeIndices[UnityEngine.Random.Range(0, typeIndices.Count)];
            typeIndices.Remove(typeIndex);
            ImageInfo typeItem = typeList[typeIndex];
            this.infos.Remove(typeItem);
            // Inserted at index picked, so these land behind the SubType picks at the front.
            this.infos.Insert(picked, typeItem);
        }
        // The chosen entry ends at index 0 whether or not it was one of the picks.
        infos.Remove(info);
        infos.Insert(0, info);
    }

    public List<ImageInfo> infos = new List<ImageInfo>();

    public DictionaryEx<string, DictionaryEx<string, List<ImageInfo>>> subTypeInfos = new DictionaryEx<string, DictionaryEx<string, List<ImageInfo>>>();

    public DictionaryEx<string, List<ImageInfo>> typeInfos = new DictionaryEx<string, List<ImageInfo>>();
}
