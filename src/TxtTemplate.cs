/*
 * Key-value text row whose public Key and Value properties TemplateDict.BuildIni fills by
 * reflection; GetKey returns the key used for dataMap.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using Assets.Scripts.Launch.Template;

[Serializable]
public class TxtTemplate : ITemplate<string>
{
	public string Key
	{
		get
		{
			return this._Key;
		}
		set
		{
			this._Key = value;
		}
	}

	public string Value
	{
		get
		{
			return this._Value;
		}
		set
		{
			this._Value = value;
		}
	}

	public virtual string GetKey()
	{
		return this._Key;
	}

	public virtual void Init()
	{
	}

	[SerializeField]
	private string _Key;

	[SerializeField]
	private string _Value;
}
