/*
 * One image entry read from a Property element, with Name, Size, Type and SubType held as XML
 * attributes; Unity serializes the backing fields.
 */
using System;
using System.Xml.Serialization;
using Assets.Scripts.Launch.Template;
using UnityEngine;

[Serializable]
[XmlType("Property")]
public class ImageInfo : ITemplate<string>
{
	[XmlAttribute("Name")]
	public string Name
	{
		get
		{
			return this._Name;
		}
		set
		{
			this._Name = value;
		}
	}

	[XmlAttribute("Size")]
	public int Size
	{
		get
		{
			return this._Size;
		}
		set
		{
			this._Size = value;
		}
	}

	[XmlAttribute("Type")]
	public string Type
	{
		get
		{
			return this._Type;
		}
		set
		{
			this._Type = value;
		}
	}

	[XmlAttribute("SubType")]
	public string SubType
	{
		get
		{
			return this._SubType;
		}
		set
		{
			this._SubType = value;
		}
	}

	/// <summary>
	/// Name is the dataMap key, so a later entry with the same Name is logged and left out of the
	/// map.
	/// </summary>
	public string GetKey()
	{
		return this.Name;
	}

	public void Init()
	{
	}

	[SerializeField]
	private string _Name;

	[SerializeField]
	private int _Size;

	[SerializeField]
	private string _Type;

	[SerializeField]
	private string _SubType;
}
