/*
 * Loads table rows into a ScriptableObject and indexes them by key. TemplateData is the untyped
 * base whose virtual members do nothing or report no rows; TemplateDict<K, T> fills data from XML
 * through PluginXmlUtil or from CRLF-separated lines, and Init then maps each row's key to it for
 * the lookup and query methods. Rows must implement ITemplate<K>, because keys and per-row Init
 * come from that cast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using Assets.Scripts.Launch.Template;
using UnityEngine;

[Serializable]
public class TemplateData : ScriptableObject
{
    public virtual void Build(TextAsset text)
    {
    }

    public virtual void BuildString(string text)
    {
    }

    public virtual void BuildIni(string text)
    {
    }

    public virtual void Init()
    {
    }

    public virtual void InitTemplates()
    {
    }

    public virtual IEnumerable<object> GetData()
    {
        yield break;
    }

    public virtual object[] GetAll()
    {
        return null;
    }

    public virtual bool isEmpty()
    {
        return true;
    }
}

public class TemplateDict<K, T> : TemplateData where T : class
{

    public override void Init()
    {
        // InstanceDic points back at this object, and GetData, GetTemplate and Query read through
        // it; with null data the map is left untouched.
        this.InstanceDic = this;
        if (InstanceDic.data != null)
        {
            this.InitInternal();
        }
    }

    public override void Build(TextAsset text)
    {
        this.InstanceDic = this;
        // The text must have an Object root whose children deserialize as T, for example Property
        // elements for ImageInfo.
        MyList<T> list = PluginXmlUtil.Deserialize(typeof(MyList<T>), text.text) as MyList<T>;
        this.data = list.ToArray();
    }

    public override void BuildString(string text)
    {
        this.InstanceDic = this;
        MyList<T> list = PluginXmlUtil.Deserialize(typeof(MyList<T>), text) as MyList<T>;
        this.data = list.ToArray();
    }

    /// <summary>
    /// Fills rows by reflection, so T needs settable string properties named Key and Value, as
    /// TxtTemplate has. Lines split on CRLF only, and empty lines are dropped.
    /// </summary>
    public override void BuildIni(string text)
    {
        List<T> list = new List<T>();
        // If any '=' occurs, every line is read as key=value and lines without a pair are skipped;
        // otherwise each line becomes both key and value.
        if (text.Contains("="))
        {
            string[] lines = text.Split(new string[]
            {
                "\r\n"
            }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < lines.Length; i++)
            {
                T t = Activator.CreateInstance<T>();
                Type type = t.GetType();
                // At most two parts: "a=b=c" yields key "a" and value "b=c", and "[n]" in a value
                // becomes a newline.
                string[] pair = lines[i].Split(new string[]
                {
                    "="
                }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (pair.Length == 2)
                {
                    PropertyInfo keyProperty = type.GetProperty("Key");
                    keyProperty.SetValue(t, pair[0], null);
                    PropertyInfo valueProperty = type.GetProperty("Value");
                    valueProperty.SetValue(t, pair[1].Replace("[n]", "\n"), null);
                    list.Add(t);
                }

            }
        }
        else
        {
            string[] lines = text.Split(new string[]
            {
                "\r\n"
            }, StringSplitOptions.RemoveEmptyEntries);
            for (int k = 0; k < lines.Length; k++)
            {
                T t = Activator.CreateInstance<T>();
                Type type = t.GetType();
                PropertyInfo keyProperty = type.GetProperty("Key");
                keyProperty.SetValue(t, lines[k], null);
                PropertyInfo valueProperty = type.GetProperty("Value");
                valueProperty.SetValue(t, lines[k], null);
                list.Add(t);
            }
        }
        this.data = list.ToArray();
    }

    public override IEnumerable<object> GetData()
    {
        if (this.InstanceDic.data == null)
        {
            yield break;
        }
        T[] Datas = this.InstanceDic.data;
        for (int i = 0; i < Datas.Length; i++)
        {
            yield return Datas[i];
        }
        yield break;
    }

    public override bool isEmpty()
    {
        if (this.data != null)
        {
            return this.data.Length == 0;
        }
        return true;
    }

    /// <summary>
    /// Keeps the first row for each key; later duplicates are logged with a 1-based row number and
    /// get no OnRowFinished call. Keys a, b, a warn at row 3. OnFinished runs once after every row.
    /// </summary>
    protected bool InitInternal()
    {
        this.InstanceDic.dataMap.Clear();
        int row = 0;
        foreach (T t in this.InstanceDic.data)
        {
            row++;
            K key = ((ITemplate<K>)t).GetKey();
            if (this.InstanceDic.dataMap.ContainsKey(key))
            {
                LogSystem.LogWarning(string.Format("Dumplicated key {0} at {1} template, row {2}，<color=#FF00000>请相关策划注意！！！</color>", key, typeof(T).Name, row));
            }
            else
            {
                this.InstanceDic.dataMap.Add(key, t);
                this.OnRowFinished(t);
            }
        }
        this.OnFinished();
        return true;
    }
    public override void InitTemplates()
    {
        // Walks data, not dataMap, so rows skipped as duplicates are initialized too.
        foreach (T t in this.data)
        {
            ((ITemplate<K>)t).Init();
        }
    }

    protected virtual void OnRowFinished(T template)
    {
    }

    protected virtual void OnFinished()
    {
    }

    /// <summary>
    /// Returns null for an unknown key; the warning is left out when the key prints as an empty
    /// string.
    /// </summary>
    public T GetTemplate(K entry)
    {
        T result = default(T);
        if (!this.InstanceDic.dataMap.TryGetValue(entry, out result) && !string.IsNullOrEmpty(entry.ToString()))
        {
            LogSystem.LogWarning(string.Format("Can't find data with {0} at {1} template，<color=#FF00000>请相关策划注意！！！</color>", entry, typeof(T)));
        }
        return result;
    }

    public override T[] GetAll()
    {
        return this.data;
    }

    public bool HasTemplate(K entry)
    {
        return this.dataMap.ContainsKey(entry);
    }

    /// <summary>
    /// Covers only rows kept in dataMap; a null func does nothing.
    /// </summary>
    public void Visit(Action<T> func)
    {
        if (this.dataMap != null && func != null)
        {
            foreach (T t in this.dataMap.Values)
            {
                func(t);
            }
        }
    }

    /// <summary>
    /// Returns an empty array, never null, when nothing matches or func is null.
    /// </summary>
    public T[] QueryAll(Func<T, bool> func)
    {
        List<T> list = new List<T>();
        if (this.dataMap != null && func != null)
        {
            foreach (T t in this.dataMap.Values)
            {
                if (func(t))
                {
                    list.Add(t);
                }
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Returns the first match in the map's enumeration order, or null if none.
    /// </summary>
    public T Query(Func<T, bool> func)
    {
        if (this.dataMap != null && func != null)
        {
            foreach (T t in this.InstanceDic.dataMap.Values)
            {
                if (func(t))
                {
                    return t;
                }
            }
        }
        return default(T);
    }

    /// <summary>
    /// Rows in source order, duplicates included; GetAll hands out this same array.
    /// </summary>
    public T[] data;

    protected TemplateDict<K, T> InstanceDic;

    private Dictionary<K, T> dataMap = new Dictionary<K, T>();
}
