/*
 * Generic list whose XML root element is named Object for XmlSerializer.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

[Serializable]
[XmlRoot("Object")]
public class MyList<T> : List<T>
{

}
